using System.Collections.Generic;
using System.Windows.Forms;
using belriNo;
using velveVan.FEModule;

namespace Lanvibex.MideNia.Quote
{
    /// <summary>
    /// The quote window of servers with quote tabs: one tab per quote type the server names, each
    /// quoting that type's products; the first tab is the full list.
    /// </summary>
    public class FXQuoteTabFormV2 : FXQuoteFormV2
    {
        private readonly TabControl tabQuoteType = new TabControl();

        public FXQuoteTabFormV2()
        {
            tabQuoteType.Dock = DockStyle.Top;
            tabQuoteType.Height = 24;
            foreach (string quoteType in FEModule.FEControlManager.ListQuoteType ?? new List<string>())
            {
                tabQuoteType.TabPages.Add(quoteType, quoteType);
            }
            tabQuoteType.SelectedIndexChanged += (sender, e) =>
            {
                LoadProducts();
                Lanvibex.Util.FormHelper.RequestCustomQuote();
            };
            Controls.Add(tabQuoteType);
        }

        /// <summary>
        /// The index of the tab shown, or -1 when the server names no quote type.
        /// </summary>
        public int WatchingQuoteType()
        {
            return tabQuoteType.SelectedIndex;
        }

        protected override List<FXClientProductParam> GetProductParams()
        {
            FEQuoteTabDetail detail;
            if (WatchingQuoteType() > 0 && FEModule.FEControlManager.DictQuoteType.TryGetValue(tabQuoteType.SelectedTab.Name, out detail))
            {
                return detail.ListAllProduct;
            }
            return base.GetProductParams();
        }
    }
}
