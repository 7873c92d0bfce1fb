using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using belriNo;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Util;
using Telerik.WinControls.UI;
using velveVan.FEModule;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Position.PortfolioSummary
{
    /// <summary>
    /// The client's open positions summed up by product: the lots bought and sold, the net lots,
    /// their average open prices and the floating P/L.
    /// </summary>
    public class FXPortfolioSummaryFormV2 : FXBaseForm, IFEOrderListener
    {
        private readonly FXTRadGrid grid = new FXTRadGrid();

        /// <summary>
        /// One product's row of the summary.
        /// </summary>
        public class PortfolioRow
        {
            public string sProductName { get; set; }
            public decimal numBuyLot { get; set; }
            public decimal? numBuyAvgPrice { get; set; }
            public decimal numSellLot { get; set; }
            public decimal? numSellAvgPrice { get; set; }
            public decimal numNetLot { get; set; }
            public decimal? numFloatingPL { get; set; }
        }

        public FXPortfolioSummaryFormV2()
        {
            Text = RS.T("Portfolio Summary");
            ClientSize = new Size(760, 240);
            grid.AllowAddNewRow = false;
            grid.ShowGroupPanel = false;
            grid.Dock = DockStyle.Fill;
            List<FXGridColumn> columns = new List<FXGridColumn>
            {
                Column("sProductName", "Product"), Column("numBuyLot", "Buy Lot"), Column("numBuyAvgPrice", "Avg. Buy Price"),
                Column("numSellLot", "Sell Lot"), Column("numSellAvgPrice", "Avg. Sell Price"), Column("numNetLot", "Net Lot"),
                new FXGridColumn(new GridViewDataColumn("numFloatingPL") { HeaderText = RS.T("Floating P/L") }, true),
            };
            TelerikGridHelper.PreparePositionDataGrid(grid, columns, false);
            Controls.Add(grid);
        }

        private static FXGridColumn Column(string name, string title)
        {
            return new FXGridColumn(new GridViewDataColumn(name) { HeaderText = RS.T(title) });
        }

        /// <summary>
        /// The rows of the summary, one per product with open positions.
        /// </summary>
        public static List<PortfolioRow> GetRows()
        {
            List<PortfolioRow> rows = new List<PortfolioRow>();
            // Only outstanding orders count, and they group by product name, so there is one row
            // per name.
            foreach (var product in FEModule.FEControlManager.OpenOrderFXList.Where(o => o.IsOutstandingOrder).GroupBy(o => o.sProductName))
            {
                List<FXOrderConsolidate> buys = product.Where(o => o.nSide == OrderSide.BUY.Type).ToList();
                // Any side other than BUY counts as a sell.
                List<FXOrderConsolidate> sells = product.Where(o => o.nSide != OrderSide.BUY.Type).ToList();
                // A missing size counts as zero lots.
                decimal buyLot = buys.Sum(o => o.nSize ?? 0), sellLot = sells.Sum(o => o.nSize ?? 0);
                // The averages are weighted by lot and rounded to the decimals of the group's
                // first order, or 5 when it has none. For example, buy 1 lot at 1.1000 and 3 at
                // 1.1040 gives (1.1000 + 3.3120) / 4 = 1.1030. An average is null when its side
                // has no lots, which also keeps the division off zero. Floating P/L takes the
                // manager's live figure for the order's ID first, then the order's own value, then
                // zero.
                rows.Add(new PortfolioRow
                {
                    sProductName = product.Key,
                    numBuyLot = buyLot,
                    numBuyAvgPrice = buyLot == 0 ? (decimal?)null : Math.Round(buys.Sum(o => (o.numPrice ?? 0) * (o.nSize ?? 0)) / buyLot, product.First().nDecimal ?? 5),
                    numSellLot = sellLot,
                    numSellAvgPrice = sellLot == 0 ? (decimal?)null : Math.Round(sells.Sum(o => (o.numPrice ?? 0) * (o.nSize ?? 0)) / sellLot, product.First().nDecimal ?? 5),
                    numNetLot = buyLot - sellLot,
                    numFloatingPL = product.Sum(o => (o.nID.HasValue ? FEModule.FEControlManager.GetOrderFloatingPL(o.nID.Value) : null) ?? o.numFloatingPL ?? 0),
                });
            }
            return rows;
        }

        private void RefreshList()
        {
            grid.DataSource = GetRows();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FEModule.FEControlManager.AddOrderListener(this);
            // The list is filled once here. Later changes come through the listener calls.
            RefreshList();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (FEModule.FEControlManager != null)
            {
                FEModule.FEControlManager.RemoveOrderListener(this);
            }
            base.OnClosed(e);
        }

        public void OrderListChanged()
        {
            // BeginInvoke runs the refresh on the form's UI thread and needs a window handle.
            // Without a handle, or after disposal, the call is dropped.
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new Action(RefreshList));
            }
        }

        public void OrderPLChanged()
        {
            // A P/L change rebuilds every row, since each row carries the floating P/L.
            OrderListChanged();
        }
    }
}
