using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapfor.Net.Ui;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.AccounsSummary;
using Lanvibex.OblaNor.DapforGrid;
using Lanvibex.Util;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Account
{
    /// <summary>
    /// Account statement (Dapfor grids): the account and trade date, the open and the closed
    /// positions (FX, PRI and option grids; the PRI and option grids only in those modes), and
    /// the balance summary. Subclasses fill the grids and the summary for their dates.
    /// </summary>
    class FXAccountDailyStmtForm : FXBaseForm
    {
        protected readonly FXLabel lblAccont = new FXLabel();
        protected readonly FXLabel lblAccountValue = new FXLabel();
        protected readonly FXLabel lblTradeDate = new FXLabel();
        protected readonly FXLabel lblTradeDateValue = new FXLabel();
        protected readonly FXTGrid gridOpen = new FXTGrid();
        protected readonly FXTGrid gridClose = new FXTGrid();
        protected readonly FXTGrid gridPRIOpen = new FXTGrid();
        protected readonly FXTGrid gridPRIClosed = new FXTGrid();
        protected readonly FXTGrid gridGenOptionOpen = new FXTGrid();
        protected readonly FXTGrid gridGenOptionClose = new FXTGrid();
        protected readonly FXTGrid gridSummary = new FXTGrid();

        /// <summary>
        /// True when the statement is of the server's current trade date (market prices are live).
        /// </summary>
        protected bool isCurrentTradeDate;

        /// <summary>
        /// This holds the last summary list shown. Subclasses replace it when new data arrives.
        /// </summary>
        protected List<FXAccountSummaryData> listSummaryData = new List<FXAccountSummaryData>();

        private readonly FlowLayoutPanel panelGrids = new FlowLayoutPanel();

        public FXAccountDailyStmtForm()
        {
            Text = "Account Statement";
            ClientSize = new Size(900, 600);

            FlowLayoutPanel header = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6) };
            foreach (FXLabel label in new[] { lblAccont, lblAccountValue, lblTradeDate, lblTradeDateValue })
            {
                label.AutoSize = true;
                label.Margin = new Padding(3, 3, 20, 3);
                header.Controls.Add(label);
            }

            panelGrids.Dock = DockStyle.Fill;
            panelGrids.FlowDirection = FlowDirection.TopDown;
            panelGrids.WrapContents = false;
            panelGrids.AutoScroll = true;
            // Grids are added in display order: open grids, closed grids, then the summary. Each
            // title label sits directly above its grid.
            AddGrid("Open Positions", gridOpen, true);
            // Mode visibility is fixed when the form is built. A later change to the server
            // properties does not show or hide these grids.
            AddGrid("PRI Open Positions", gridPRIOpen, ServerProperties.Instance.IsPRIMode);
            AddGrid("Option Open Positions", gridGenOptionOpen, ServerProperties.Instance.IsGenOptionMode);
            AddGrid("Closed Positions", gridClose, true);
            AddGrid("PRI Closed Positions", gridPRIClosed, ServerProperties.Instance.IsPRIMode);
            AddGrid("Option Closed Positions", gridGenOptionClose, ServerProperties.Instance.IsGenOptionMode);
            AddGrid("Summary", gridSummary, true);

            Controls.Add(panelGrids);
            // The header is added after the filling panel, so the top-docked header is laid out
            // first and the panel takes the remaining space.
            Controls.Add(header);
        }

        private void AddGrid(string title, FXTGrid grid, bool visible)
        {
            FXLabel label = new FXLabel { Text = RS.T(title), AutoSize = true, Margin = new Padding(3, 10, 3, 3), Visible = visible };
            grid.Visible = visible;
            // This is only a start height. UpdateGridSize resizes each grid once it is bound.
            grid.Height = 60;
            panelGrids.Controls.Add(label);
            panelGrids.Controls.Add(grid);
        }

        private static FXGridColumn Column(string id, string title)
        {
            // The second flag is true only for the numFloatingPL and numPL columns.
            return new FXGridColumn(new Column(id, RS.T(title)), id == "numFloatingPL" || id == "numPL");
        }

        /// <summary>
        /// The columns of the position grids and of the summary.
        /// </summary>
        protected void PrepareDataGrid()
        {
            // The three open grids share one column layout, so a subclass can bind any of them to
            // the same item type.
            foreach (FXTGrid grid in new[] { gridOpen, gridPRIOpen, gridGenOptionOpen })
            {
                List<FXGridColumn> columns = new List<FXGridColumn>
                {
                    Column("nTicket", "Ticket No."), Column("sProductName", "Product"), Column("sBuySell", "Buy/Sell"), Column("numLot", "Lot"),
                    Column("numOpenPrice", "Open Price"), Column("numMarketPrice", "Market Price"), Column("numFloatingPL", "Floating P/L"), Column("dtCreate", "Open Date"),
                };
                // Each grid gets its own new Header, so no header is shared between grids.
                DapforGridHelper.PreparePositionDataGrid(grid, columns, new Header(), this);
                DapforGridHelper.PreparePositionCellAppearanceDelegate(grid, columns, false);
            }
            foreach (FXTGrid grid in new[] { gridClose, gridPRIClosed, gridGenOptionClose })
            {
                List<FXGridColumn> columns = new List<FXGridColumn>
                {
                    Column("nTicket", "Ticket No."), Column("sProductName", "Product"), Column("sBuySell", "Buy/Sell"), Column("numLot", "Lot"),
                    Column("numOpenPrice", "Open Price"), Column("numPrice", "Settle Price"), Column("dtOpenProcessed", "Open Date"), Column("dtCreate", "Settle Date"),
                };
                DapforGridHelper.PreparePositionDataGrid(grid, columns, new Header(), this);
                DapforGridHelper.PreparePositionCellAppearanceDelegate(grid, columns, false);
            }
            // The summary binds to rows that expose Title and Value members.
            DapforGridHelper.PreparePositionDataGrid(gridSummary, new[] { Column("Title", "Item"), Column("Value", "Amount") }, new Header(), this);
        }

        /// <summary>
        /// Makes the grid as large as its rows and columns, so the page scrolls instead of the grids.
        /// </summary>
        protected void UpdateGridSize(Grid grid)
        {
            grid.AdjustSize(true, true);
        }

        protected void PrepareSummary(List<FXAccountSummaryData> summaryList)
        {
            gridSummary.DataSource = summaryList;
            UpdateGridSize(gridSummary);
        }
    }
}
