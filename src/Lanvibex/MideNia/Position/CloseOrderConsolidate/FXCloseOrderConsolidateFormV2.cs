using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using belriNo;
using jaldaNia;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.OblaNor.Position;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Util;
using Telerik.WinControls.UI;
using velveVan;
using velveVan.FEModule;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Position.CloseOrderConsolidate
{
    /// <summary>
    /// The client's closed positions between two dates (today's by default, kept up to date as
    /// positions are settled), with their profit or loss.
    /// </summary>
    public class FXCloseOrderConsolidateFormV2 : FXPositionBaseFormV2, IFEOrderListener
    {
        private readonly FXTRadGrid grid = new FXTRadGrid();
        private readonly DateTimePicker dtFrom = new DateTimePicker();
        private readonly DateTimePicker dtTo = new DateTimePicker();
        private readonly FXConfirmButton btnSearch = new FXConfirmButton();
        private List<FXHistoryConsolidateItem> items = new List<FXHistoryConsolidateItem>();

        protected override FXTRadGrid Grid { get { return grid; } }
        protected override FXPositionPrefV2 Pref { get { return preference as FXPositionPrefV2; } }

        public FXCloseOrderConsolidateFormV2()
        {
            Text = RS.T("History");
            ClientSize = new Size(900, 260);
            grid.AllowAddNewRow = false;
            grid.ShowGroupPanel = false;
            grid.Dock = DockStyle.Fill;
            columnList.AddRange(new[]
            {
                Column("nTicket", "Ticket No."), Column("sProductName", "Product"), Column("sBuySell", "Buy/Sell"),
                new FXGridColumn(new GridViewDataColumn("numLot") { HeaderText = RS.T("Lot") }) { Format = CommonFormat.LotSizeFormat },
                Column("numOpenPrice", "Open Price"), Column("numPrice", "Settle Price"),
                new FXGridColumn(new GridViewDataColumn("numPL") { HeaderText = RS.T("Profit/Loss") }, true),
                Column("numCommission", "Commission"), Column("dtOpenProcessed", "Open Date"), Column("dtCreate", "Settle Date"),
            });
            TelerikGridHelper.PreparePositionDataGrid(grid, columnList);
            TelerikGridHelper.PreparePositionCellAppearanceDelegate(grid, columnList);

            FlowLayoutPanel panelRange = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(4) };
            dtFrom.Format = dtTo.Format = DateTimePickerFormat.Short;
            dtFrom.Width = dtTo.Width = 100;
            // By default the range is today only.
            dtFrom.Value = dtTo.Value = DateTime.Today;
            btnSearch.Text = RS.T("Search");
            btnSearch.AutoSize = true;
            btnSearch.Click += async (sender, e) => await RefreshList();
            panelRange.Controls.AddRange(new Control[]
            {
                new FXLabel { Text = RS.T("From"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, dtFrom,
                new FXLabel { Text = RS.T("To"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, dtTo, btnSearch,
            });
            // The grid (Fill) is added before the panel (Top); WinForms docks later-added controls
            // first, so the panel takes the top and the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(panelRange);
        }

        public List<FXHistoryConsolidateItem> Items
        {
            get { return items; }
        }

        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ApplyPrefAndListen();
            FEModule.FEControlManager.AddOrderListener(this);
            await RefreshList();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (FEModule.FEControlManager != null)
            {
                FEModule.FEControlManager.RemoveOrderListener(this);
            }
            RemoveGridColumnListener();
            base.OnClosed(e);
        }

        /// <summary>
        /// Reloads the settlements of the chosen dates from the server.
        /// </summary>
        public async Task RefreshList()
        {
            try
            {
                // The end is the last second of the To day. From and To both set to 5 March give 5
                // March 00:00:00 to 5 March 23:59:59.
                FXResponse response = await FEModule.TradeManager.GetConsolidateHistoricalOrderList(dtFrom.Value.Date, dtTo.Value.Date.AddDays(1).AddSeconds(-1));
                // The window may have closed during the await. On a failure reply the previous
                // rows stay as they were.
                if (IsDisposed || response.Reply != WorkerConstant.SUCCESS_CODE)
                {
                    return;
                }
                // Only closed orders are kept, newest settlement first. If ObjResponse is not this
                // list type, the cast throws and the catch below logs it.
                items = ((List<FXOrderConsolidateHistorical>)response.ObjResponse)
                    .Where(o => o.IsClose).OrderByDescending(o => o.dtCreate)
                    .Select(o => new FXHistoryConsolidateItem(o, 0)).ToList();
                grid.DataSource = items;
            }
            catch (Exception ex)
            {
                // A failed refresh is only logged; the grid keeps its last rows.
                Logger.Log(EventLogLevel.Warning, "Closed positions refresh failed", ex);
            }
        }

        #region IFEOrderListener

        public void OrderListChanged()
        {
            // New settlements only fall on today, so a range that ends before today is not
            // reloaded. The call is posted to the UI thread.
            if (IsHandleCreated && !IsDisposed && dtTo.Value.Date >= DateTime.Today)
            {
                BeginInvoke(new Action(async () => await RefreshList()));
            }
        }

        public void OrderPLChanged()
        {
        }

        #endregion
    }
}
