using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using belriNo;
using jaldaNia;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.Quote;
using Lanvibex.Preference;
using Lanvibex.Util;
using QuoteClient;
using velveVan.FEModule;
using velveVan.Trade;
using velveVan.Trade.Listener;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Quote
{
    /// <summary>
    /// Trading panels of the products kept in the window's preference (the client's first
    /// products at first): the bid and ask as large buttons that open at market with the panel's
    /// lot size, after a confirmation when the preference asks for one.
    /// </summary>
    public class FXAdvancedQuoteGroupFormV2 : FXBaseForm, QuoteListener
    {
        private const int DEFAULT_PANELS = 4;

        private readonly FlowLayoutPanel panelGroup = new FlowLayoutPanel();
        private readonly List<FXAdvancedQuotePanel> panels = new List<FXAdvancedQuotePanel>();

        private FXAdvancedQuoteGroupPref Pref
        {
            // Without a preference of this type, a fresh default is read on every access. Nothing
            // written to it is kept.
            get { return preference as FXAdvancedQuoteGroupPref ?? new FXAdvancedQuoteGroupPref(); }
        }

        public FXAdvancedQuoteGroupFormV2()
        {
            Text = RS.T("Advanced Quote");
            ClientSize = new Size(460, 380);
            panelGroup.Dock = DockStyle.Fill;
            panelGroup.AutoScroll = true;
            Controls.Add(panelGroup);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FXUserInfo user = FEModule.User;
            // Only products that are both visible and tradable for the client can be chosen in a
            // panel.
            List<FXClientProductParam> products = FEModule.FEControlManager.GetProductParamList()
                .Where(p => p.sClientCode == user.sUserCode && p.nVisibility != 0 && p.nTradability != 0).OrderBy(p => p.nSort ?? 0).ToList();
            List<string> list = Pref.AdvQuoteList;
            // An empty saved list means nothing was kept yet. The first four products by sort
            // order are shown.
            if (list.Count == 0)
            {
                list = products.Take(DEFAULT_PANELS).Select(p => p.sQSDescription).ToList();
            }
            foreach (string qsDescription in list)
            {
                // A saved product no longer in the list falls back to the first product.
                FXAdvancedQuotePanel panel = new FXAdvancedQuotePanel(this, products, qsDescription);
                panels.Add(panel);
                panelGroup.Controls.Add(panel);
            }
            UpdateColor(panelGroup);
            // The listener is added only after the panels exist, because each quote walks the
            // panel list.
            FEModule.TradeManager.AddQuoteListener(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (FEModule.TradeManager != null)
            {
                FEModule.TradeManager.RemoveQuoteListener(this);
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Keeps the products of the panels in the preference.
        /// </summary>
        private void SaveProducts()
        {
            // Products are kept only in a preference of the window's own type. A default from Pref
            // would be thrown away.
            if (preference is FXAdvancedQuoteGroupPref)
            {
                ((FXAdvancedQuoteGroupPref)preference).AdvQuoteList = panels.Select(p => p.QSDescription).ToList();
            }
        }

        private async void OpenOrder(FXAdvancedQuotePanel panel, OrderSide side)
        {
            FXClientProductParam param = panel.Product;
            // The lot is read before the confirmation, so the order uses the size named in the
            // question.
            decimal size = panel.Lot;
            if (Pref.ShowConfirm)
            {
                string question = string.Format(RS.T("{0} {1} {2} at market?"), RS.T(side == OrderSide.BUY ? "Buy" : "Sell"), size, param.sDescription);
                if (MessageBox.Show(this, question, RS.T("Confirm"), MessageBoxButtons.OKCancel) != DialogResult.OK)
                {
                    return;
                }
            }
            try
            {
                FXResponse response = await FEModule.TradeManager.OpenMarketOrder(param.sQSDescription, size, side, param.sClientCode, null, -1,
                    null, null, null, null, null, null, ServerProperties.Instance.MaxDevMaximumPip, PriceType.LATEST_PRICE, 0);
                MarketOrderReply reply = response.ObjResponse as MarketOrderReply;
                // Either Reply or Result equal to 1 counts as success. A response of any other
                // type counts as failure.
                bool success = reply != null && (reply.Reply == 1 || reply.Result == 1);
                ShowReplyDialog show = Pref.ShowReplyDialog;
                // SHOW_ALL shows every reply, and HIDE_SUCCESS shows only failures. Any other
                // setting shows none.
                if (show == ShowReplyDialog.SHOW_ALL || (show == ShowReplyDialog.HIDE_SUCCESS && !success))
                {
                    // Without a MarketOrderReply, the response's own message is shown. A ticket
                    // number is appended when the reply has one.
                    string message = reply == null ? response.Message : reply.Message + (reply.Ticket.HasValue ? " #" + reply.Ticket : "");
                    MessageBoxHelper.GetMessageBox(RS.T(message ?? ""), RS.T("Reply"), success ? MessageBoxIcon.Information : MessageBoxIcon.Error, this).ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the awaited call, ends here. Nothing else
                // would catch it.
                Logger.Log(EventLogLevel.Warning, "Advanced quote order failed", ex);
                MessageBoxHelper.ShowError(RS.T("Connection fail or server maintainance"), this);
            }
        }

        #region QuoteListener

        public void OnQuoteChange(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuotePriceUpdate> newQuoteList)
        {
            // BeginInvoke needs a window handle, so quotes before load or after disposal are
            // dropped.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            BeginInvoke(new Action(() =>
            {
                foreach (FXAdvancedQuotePanel panel in panels)
                {
                    QuotePriceUpdate update;
                    // A panel whose product has no entry in the map keeps its last prices.
                    if (fullQuoteMap.TryGetValue(panel.QSDescription, out update))
                    {
                        panel.Quote.Update(update);
                        ((FXAdvancedQuoteListener)panel).OnQuoteChanged(panel.Quote);
                    }
                }
            }));
        }

        public void OnQuoteServerConnected() { }

        public void OnQuoteServerLost()
        {
            BeginInvoke(new Action(() => panels.ForEach(p => ((FXAdvancedQuoteListener)p).OnQuoteServerLost())));
        }

        public void OnQuoteServerResumed()
        {
            BeginInvoke(new Action(() => panels.ForEach(p => ((FXAdvancedQuoteListener)p).OnQuoteServerResumed())));
        }

        #endregion

        /// <summary>
        /// One product's panel: the product, the lot size, and the bid (sell) and ask (buy).
        /// </summary>
        private class FXAdvancedQuotePanel : Panel, FXAdvancedQuoteListener
        {
            private readonly FXAdvancedQuoteGroupFormV2 owner;
            private readonly List<FXClientProductParam> products;
            private readonly ComboBox cboProduct = new ComboBox();
            private readonly NumericUpDown numLot = new NumericUpDown();
            private readonly FXAdvancedQuoteButton btnSell = new FXAdvancedQuoteButton();
            private readonly FXAdvancedQuoteButton btnBuy = new FXAdvancedQuoteButton();

            public FXProductQuote Quote { get; private set; }

            public FXAdvancedQuotePanel(FXAdvancedQuoteGroupFormV2 owner, List<FXClientProductParam> products, string qsDescription)
            {
                this.owner = owner;
                this.products = products;
                Size = new Size(210, 150);
                Margin = new Padding(4);
                BorderStyle = BorderStyle.FixedSingle;

                cboProduct.DropDownStyle = ComboBoxStyle.DropDownList;
                cboProduct.SetBounds(5, 5, 120, 22);
                cboProduct.Items.AddRange(products.Select(p => (object)p.sDescription).ToArray());
                numLot.SetBounds(130, 5, 70, 22);
                btnSell.SetBounds(5, 35, 95, 105);
                btnBuy.SetBounds(105, 35, 95, 105);
                btnSell.Text = RS.T("Sell");
                btnBuy.Text = RS.T("Buy");
                btnSell.Click += (sender, e) => owner.OpenOrder(this, OrderSide.SELL);
                btnBuy.Click += (sender, e) => owner.OpenOrder(this, OrderSide.BUY);
                cboProduct.SelectedIndexChanged += (sender, e) => OnProductChanged();
                Controls.AddRange(new Control[] { cboProduct, numLot, btnSell, btnBuy });

                int index = products.FindIndex(p => p.sQSDescription == qsDescription);
                // A saved product not found falls back to the first product, and -1 is left only
                // when there are no products. Setting the index runs OnProductChanged, which
                // builds Quote and the lot limits.
                cboProduct.SelectedIndex = index >= 0 ? index : (products.Count > 0 ? 0 : -1);
            }

            public FXClientProductParam Product
            {
                get { return products[cboProduct.SelectedIndex]; }
            }

            public string QSDescription
            {
                // With no selection this gives an empty string instead of indexing the list with
                // -1.
                get { return cboProduct.SelectedIndex < 0 ? "" : Product.sQSDescription; }
            }

            public decimal Lot
            {
                get { return numLot.Value; }
            }

            private void OnProductChanged()
            {
                FXClientProductParam param = Product;
                // A fresh quote per product keeps the old product's prices from carrying over.
                Quote = new FXProductQuote(param.nMarketCode.Value, param.sDescription);
                // The lot limits come from the product. Defaults are 2 decimals, 0.01 to 100 lots,
                // and a step of 0.01.
                numLot.DecimalPlaces = param.nDecimalTrade ?? 2;
                numLot.Minimum = param.numMinTrade ?? 0.01m;
                numLot.Maximum = param.numMaxTrade ?? 100m;
                numLot.Increment = param.numMinTradeMultiple ?? 0.01m;
                // NumericUpDown rejects a value outside its range, so 1 lot is clamped into it. A
                // minimum of 2 gives 2, and a maximum of 0.5 gives 0.5.
                numLot.Value = Math.Min(numLot.Maximum, Math.Max(numLot.Minimum, 1m));
                btnSell.DecimalPlaces = btnBuy.DecimalPlaces = param.nDecimal ?? 0;
                // The buttons show no price until the first quote for the new product.
                btnSell.Price = btnBuy.Price = null;
                // Each product change is saved at once.
                owner.SaveProducts();
            }

            void FXAdvancedQuoteListener.OnQuoteChanged(FXProductQuote quote)
            {
                btnSell.Price = quote.Bid;
                btnBuy.Price = quote.Ask;
                // Trading stays possible only while the quote is active.
                btnSell.Enabled = btnBuy.Enabled = quote.IsActive;
            }

            void FXAdvancedQuoteListener.OnQuoteServerLost()
            {
                btnSell.Enabled = btnBuy.Enabled = false;
            }

            void FXAdvancedQuoteListener.OnQuoteServerResumed()
            {
                // The buttons are enabled on resume until the next quote sets them from IsActive.
                btnSell.Enabled = btnBuy.Enabled = true;
            }
        }
    }
}
