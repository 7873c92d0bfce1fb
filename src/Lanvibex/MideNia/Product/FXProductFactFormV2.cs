using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using belriNo;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.AccounsSummary;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Util;
using Telerik.WinControls.UI;
using velveVan.FEModule;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Product
{
    /// <summary>
    /// The trading terms of a product for the client: contract size, prices' decimals, trade
    /// sizes, margin, interest and commission, and the limit order types allowed.
    /// </summary>
    public class FXProductFactFormV2 : FXBaseForm
    {
        private readonly ComboBox cboProduct = new ComboBox();
        private readonly FXTRadGrid grid = new FXTRadGrid();
        private readonly List<FXClientProductParam> products;

        public FXProductFactFormV2()
        {
            Text = RS.T("Product Fact");
            ClientSize = new Size(420, 420);
            FXUserInfo user = FEModule.User;
            // Only the logged-in client's visible products are listed, ordered by nSort with a
            // missing sort taken as 0. With no user, the list is empty.
            products = FEModule.FEControlManager.GetProductParamList()
                .Where(p => user != null && p.sClientCode == user.sUserCode && p.nVisibility != 0).OrderBy(p => p.nSort ?? 0).ToList();

            cboProduct.DropDownStyle = ComboBoxStyle.DropDownList;
            cboProduct.Dock = DockStyle.Top;
            cboProduct.Items.AddRange(products.Select(p => (object)p.sDescription).ToArray());
            // The rows are rebuilt for each product chosen.
            cboProduct.SelectedIndexChanged += (sender, e) => grid.DataSource = GetFacts(products[cboProduct.SelectedIndex]);

            grid.AllowAddNewRow = false;
            grid.ShowGroupPanel = false;
            grid.Dock = DockStyle.Fill;
            TelerikGridHelper.PreparePositionDataGrid(grid, new[]
            {
                new FXGridColumn(new GridViewDataColumn("Title") { HeaderText = RS.T("Item") }),
                new FXGridColumn(new GridViewDataColumn("Value") { HeaderText = RS.T("Value") }),
            }, false);
            Controls.Add(grid);
            // The combo is added after the grid because docking is laid out from the last control
            // added. The combo takes the top and the filled grid gets the rest.
            Controls.Add(cboProduct);
            // Selecting the first product fills the grid through the handler above. With no
            // products, the grid stays empty.
            if (products.Count > 0)
            {
                cboProduct.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// A null nullable field shows as an empty value.
        /// </summary>
        public static List<FXAccountSummaryData> GetFacts(FXClientProductParam p)
        {
            // nLimitOpenPerm, taken as 0 when missing, is split into order types, each shown by
            // its localized description.
            string limitTypes = string.Join(", ", FEUtilWorker.GetOrderType(p.nLimitOpenPerm ?? 0).Select(t => RS.T(FXOrderType.GetOrderType(t).sDesc)));
            return new List<FXAccountSummaryData>
            {
                new FXAccountSummaryData(RS.T("Product"), p.sDescription),
                new FXAccountSummaryData(RS.T("Quote Code"), p.sQSDescription),
                new FXAccountSummaryData(RS.T("Contract Size"), p.nContractSize.ToString()),
                new FXAccountSummaryData(RS.T("Decimal Places"), p.nDecimal.ToString()),
                new FXAccountSummaryData(RS.T("Spread (points)"), p.nPriceSpread.ToString()),
                new FXAccountSummaryData(RS.T("Minimum Lot"), p.numMinTrade.ToString()),
                new FXAccountSummaryData(RS.T("Lot Step"), p.numMinTradeMultiple.ToString()),
                new FXAccountSummaryData(RS.T("Maximum Lot"), p.numMaxTrade.ToString()),
                new FXAccountSummaryData(RS.T("Margin %"), p.numMarginPct.ToString()),
                new FXAccountSummaryData(RS.T("Buy Interest"), p.numBuyInterest.ToString()),
                new FXAccountSummaryData(RS.T("Sell Interest"), p.numSellInterest.ToString()),
                new FXAccountSummaryData(RS.T("Commission"), p.numDayCommission.ToString()),
                new FXAccountSummaryData(RS.T("Limit Order Types"), limitTypes),
            };
        }
    }
}
