using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Util;
using Telerik.WinControls.UI;
using AccounsSummary = Lanvibex.OblaNor.AccounsSummary;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Account
{
    /// <summary>
    /// Account statement (Telerik grids): the account and trade date, the open and the closed
    /// positions (FX, PRI and option grids; the PRI and option grids only in those modes), and
    /// the balance summary. Subclasses fill the grids and the summary for their dates.
    /// </summary>
    class FXAccountDailyStmtFormV2 : FXBaseForm
    {
        protected readonly FXLabel lblAccont = new FXLabel();
        protected readonly FXLabel lblAccountValue = new FXLabel();
        protected readonly FXLabel lblTradeDate = new FXLabel();
        protected readonly FXLabel lblTradeDateValue = new FXLabel();
        protected readonly FXTRadGrid gridOpen = new FXTRadGrid();
        protected readonly FXTRadGrid gridClose = new FXTRadGrid();
        protected readonly FXTRadGrid gridPRIOpen = new FXTRadGrid();
        protected readonly FXTRadGrid gridPRIClosed = new FXTRadGrid();
        protected readonly FXTRadGrid gridGenOptionOpen = new FXTRadGrid();
        protected readonly FXTRadGrid gridGenOptionClose = new FXTRadGrid();
        protected readonly FXTRadGrid gridSummary = new FXTRadGrid();

        /// <summary>
        /// True when the statement is of the server's current trade date (market prices are live).
        /// </summary>
        protected bool isCurrentTradeDate;

        protected List<AccounsSummary.FXAccountSummaryData> listSummaryData = new List<AccounsSummary.FXAccountSummaryData>();

        private readonly FlowLayoutPanel panelGrids = new FlowLayoutPanel();

        public FXAccountDailyStmtFormV2()
        {
            Text = "Account Statement";
            ClientSize = new Size(900, 600);

            // Four columns keep both label pairs on one row.
            TableLayoutPanel header = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 4, Padding = new Padding(6) };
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
            AddGrid("Open Positions", gridOpen, true);
            AddGrid("PRI Open Positions", gridPRIOpen, ServerProperties.Instance.IsPRIMode);
            AddGrid("Option Open Positions", gridGenOptionOpen, ServerProperties.Instance.IsGenOptionMode);
            AddGrid("Closed Positions", gridClose, true);
            AddGrid("PRI Closed Positions", gridPRIClosed, ServerProperties.Instance.IsPRIMode);
            AddGrid("Option Closed Positions", gridGenOptionClose, ServerProperties.Instance.IsGenOptionMode);
            AddGrid("Summary", gridSummary, true);
            // Keeps every label and grid 25 pixels narrower than the panel's client area. For
            // example, a panel 900 wide gives each child a width of 875. This runs only on size
            // changes.
            panelGrids.SizeChanged += (sender, e) =>
            {
                foreach (Control c in panelGrids.Controls)
                {
                    c.Width = panelGrids.ClientSize.Width - 25;
                }
            };

            Controls.Add(panelGrids);
            Controls.Add(header);
        }

        private void AddGrid(string title, FXTRadGrid grid, bool visible)
        {
            FXLabel label = new FXLabel { Text = RS.T(title), AutoSize = true, Margin = new Padding(3, 10, 3, 3), Visible = visible };
            grid.Visible = visible;
            grid.Height = 60;
            // These grids offer no blank row for adding data and no grouping panel.
            grid.AllowAddNewRow = false;
            grid.ShowGroupPanel = false;
            panelGrids.Controls.Add(label);
            panelGrids.Controls.Add(grid);
        }

        private static FXGridColumn Column(string name, string title, CommonFormat format)
        {
            // The second flag is true only for numFloatingPL and numPL. A null format leaves the
            // column unformatted.
            return new FXGridColumn(new GridViewDataColumn(name) { HeaderText = RS.T(title) }, name == "numFloatingPL" || name == "numPL") { Format = format };
        }

        /// <summary>
        /// The columns of the position grids and of the summary.
        /// </summary>
        protected void PrepareDataGrid()
        {
            FXTRadGrid[] openGrids = { gridOpen, gridPRIOpen, gridGenOptionOpen };
            FXTRadGrid[] closeGrids = { gridClose, gridPRIClosed, gridGenOptionClose };
            foreach (FXTRadGrid grid in openGrids)
            {
                List<FXGridColumn> columns = new List<FXGridColumn>
                {
                    Column("nTicket", "Ticket No.", null), Column("sProductName", "Product", null), Column("sBuySell", "Buy/Sell", null),
                    Column("numLot", "Lot", CommonFormat.LotSizeFormat), Column("numOpenPrice", "Open Price", null),
                    Column("numMarketPrice", "Market Price", null), Column("numFloatingPL", "Floating P/L", null), Column("dtCreate", "Open Date", null),
                };
                TelerikGridHelper.PreparePositionDataGrid(grid, columns, false);
                TelerikGridHelper.PreparePositionCellAppearanceDelegate(grid, columns);
            }
            foreach (FXTRadGrid grid in closeGrids)
            {
                List<FXGridColumn> columns = new List<FXGridColumn>
                {
                    Column("nTicket", "Ticket No.", null), Column("sProductName", "Product", null), Column("sBuySell", "Buy/Sell", null),
                    Column("numLot", "Lot", CommonFormat.LotSizeFormat), Column("numOpenPrice", "Open Price", null),
                    Column("numPrice", "Settle Price", null), Column("dtOpenProcessed", "Open Date", null), Column("dtCreate", "Settle Date", null),
                };
                TelerikGridHelper.PreparePositionDataGrid(grid, columns, false);
                TelerikGridHelper.PreparePositionCellAppearanceDelegate(grid, columns);
            }
            // The summary binds to rows that expose Title and Value members.
            TelerikGridHelper.PreparePositionDataGrid(gridSummary, new[] { Column("Title", "Item", null), Column("Value", "Amount", null) }, false);
        }

        /// <summary>
        /// Makes the grid tall enough for its rows, so the page scrolls instead of the grids.
        /// </summary>
        protected void UpdateGridSize(RadGridView grid)
        {
            // This allows one header row plus the data rows, each row height plus a 1-pixel gap,
            // plus 6 pixels. For example, 3 rows of height 20 give (3 + 1) * 21 + 6 = 90.
            grid.Height = (grid.ChildRows.Count + 1) * (grid.TableElement.RowHeight + 1) + 6;
        }

        protected void PrepareSummary(List<AccounsSummary.FXAccountSummaryData> summaryList)
        {
            gridSummary.DataSource = summaryList;
            UpdateGridSize(gridSummary);
        }
    }
}
