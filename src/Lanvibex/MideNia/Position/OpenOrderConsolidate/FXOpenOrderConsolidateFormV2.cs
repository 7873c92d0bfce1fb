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
using Lanvibex.MideNia.Tickets;
using Lanvibex.MideNia.Tickets.ReplyTickets;
using Lanvibex.OblaNor.Position;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Preference;
using Lanvibex.Util;
using Telerik.WinControls.UI;
using velveVan.FEModule;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Position.OpenOrderConsolidate
{
    /// <summary>
    /// The client's open positions and pending limit orders, with their floating P/L; the action
    /// button of a row settles the position at market, or cancels the limit order.
    /// </summary>
    public class FXOpenOrderConsolidateFormV2 : FXPositionBaseFormV2, IFEOrderListener
    {
        private readonly FXTRadGrid grid = new FXTRadGrid();
        private List<FXOrderConsolidateItem> items = new List<FXOrderConsolidateItem>();

        protected override FXTRadGrid Grid { get { return grid; } }
        protected override FXPositionPrefV2 Pref { get { return preference as FXPositionPrefV2; } }

        public FXOpenOrderConsolidateFormV2()
        {
            Text = RS.T("Trades");
            ClientSize = new Size(900, 260);
            grid.AllowAddNewRow = false;
            grid.ShowGroupPanel = false;
            grid.Dock = DockStyle.Fill;
            columnList.AddRange(new[]
            {
                new FXGridColumn(new GridViewCommandColumn("sAction") { HeaderText = RS.T("Action") }) { CellFormatting = TelerikGridHelper.FXPositionFormOrderButtonFormatting },
                Column("nTicket", "Ticket No."), Column("sProductName", "Product"), Column("sBuySell", "Buy/Sell"),
                new FXGridColumn(new GridViewDataColumn("numLot") { HeaderText = RS.T("Lot") }) { Format = CommonFormat.LotSizeFormat },
                Column("numOpenPrice", "Open Price"), Column("numLimitPrice", "Limit Price"), Column("numMarketPrice", "Market Price"),
                new FXGridColumn(new GridViewDataColumn("numFloatingPL") { HeaderText = RS.T("Floating P/L") }, true),
                Column("numStopLoss", "Stop Loss"), Column("numTakeProfit", "Take Profit"), Column("dtCreate", "Date"),
            });
            TelerikGridHelper.PreparePositionDataGrid(grid, columnList);
            TelerikGridHelper.PreparePositionCellAppearanceDelegate(grid, columnList);
            grid.CommandCellClick += async (sender, e) => await OnActionClick((FXOrderConsolidateItem)e.Row.DataBoundItem);
            Controls.Add(grid);
        }

        public List<FXOrderConsolidateItem> Items
        {
            get { return items; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ApplyPrefAndListen();
            FEModule.FEControlManager.AddOrderListener(this);
            // Rows come from the list already held in memory, so loading needs no server call.
            RefreshList();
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
        /// Reloads the rows from the positions and limit orders the engine holds.
        /// </summary>
        public void RefreshList()
        {
            // Only open positions and limit orders are shown. The whole item list is replaced, so
            // rows from before are dropped.
            items = FEModule.FEControlManager.OpenOrderFXList
                .Where(o => o.IsOutstandingOrder || o.IsLimitOrder)
                .Select(o => new FXOrderConsolidateItem(o, 0)).ToList();
            foreach (FXOrderConsolidateItem item in items)
            {
                // Floating P/L is computed when the list is built, and again on each
                // OrderPLChanged.
                item.UpdateFloatingPL();
            }
            grid.DataSource = items;
        }

        private async Task OnActionClick(FXOrderConsolidateItem item)
        {
            // Rows whose action is disabled ignore the click without a message.
            if (item == null || !item.isActionEnabled)
            {
                return;
            }
            // Localized texts must keep their {n} placeholders, or string.Format throws a
            // FormatException.
            string question = item.Order.IsLimitOrder
                ? string.Format(RS.T("Cancel the limit order {0} {1} {2} at {3}?"), item.sBuySell, item.numLot, item.sProductName, item.numLimitPrice)
                : string.Format(RS.T("Settle {0} {1} {2} at market?"), item.sBuySell, item.numLot, item.sProductName);
            // Nothing is sent unless the user confirms.
            if (!Confirm(question))
            {
                return;
            }
            IReplyTableV2 reply = await DoAction(item);
            ShowReply(reply);
        }

        private bool Confirm(string question)
        {
            using (var msg = MessageBoxHelper.GetMessageBox(question, RS.T("Confirm"), MessageBoxIcon.Question, this))
            {
                msg.SetCustomButtons(new List<FXBaseButton>
                {
                    new FXGeneralButton { AutoSize = true, Text = RS.T("Cancel"), DialogResult = DialogResult.Cancel },
                    new FXConfirmButton { AutoSize = true, Text = RS.T("Confirm"), DialogResult = DialogResult.OK },
                });
                // Any result other than OK, including closing the box, counts as no.
                return msg.ShowDialog(this) == DialogResult.OK;
            }
        }

        /// <summary>
        /// Settles the position of the row at market (all of it), or cancels its limit order,
        /// and gives the server's reply.
        /// </summary>
        public async Task<IReplyTableV2> DoAction(FXOrderConsolidateItem item)
        {
            FXOrderConsolidate order = (FXOrderConsolidate)item.Order;
            try
            {
                if (order.IsLimitOrder)
                {
                    FXResponse response = await FEModule.TradeManager.CancelLimitOpen(order, true);
                    // When no LimitOrderReply comes back, one is built from the response code and
                    // message, so the ticket always has a reply to show.
                    LimitOrderReply reply = response.ObjResponse as LimitOrderReply ?? new LimitOrderReply { Reply = response.Reply, Result = response.Reply, Message = response.Message };
                    // Any side other than BUY's type is shown as SELL; a null order type is shown
                    // as 0.
                    FXLimitOpenReplyTicketV2 table = new FXLimitOpenReplyTicketV2(order.nSide == OrderSide.BUY.Type ? OrderSide.BUY : OrderSide.SELL,
                        order.sProductName, order.numLimitPrice, order.numStopPrice, order.numTakeProfit, order.numStopLoss, order.nOrderType ?? 0, order.nTicket);
                    table.AddReplies(new KeyValuePair<string, decimal>(order.sClientCode, order.nSize ?? 0), reply);
                    return table;
                }
                else
                {
                    // The outstanding size comes first, then the full size, then 0. With
                    // nOutstandingSize null and nSize 5, 5 is settled.
                    decimal size = order.nOutstandingSize ?? order.nSize ?? 0;
                    FXResponse response = await FEModule.TradeManager.CloseMarketOrder(order, size, null, null, null, null, null, 0, PriceType.LATEST_PRICE, true);
                    MarketOrderReply reply = response.ObjResponse as MarketOrderReply ?? new MarketOrderReply { Reply = response.Reply, Message = response.Message };
                    FXMarketSettleReplyTicketV2 table = new FXMarketSettleReplyTicketV2();
                    table.AddReplies(new[] { order }, new[] { size }, new[] { reply });
                    return table;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Warning, "Order action failed", ex);
                // A null result makes ShowReply report a connection failure.
                return null;
            }
        }

        /// <summary>
        /// The reply in a message, as far as the main preference's reply dialog setting wants.
        /// </summary>
        private void ShowReply(IReplyTableV2 reply)
        {
            if (reply == null)
            {
                MessageBoxHelper.ShowError(RS.T("Connection fail or server maintainance"), this);
                return;
            }
            ShowReplyDialog show = FEPreferenceManager.MainPreference().ShowReplyDialog;
            // Success means every row holds the localized "Success" text. A reply with no rows
            // counts as success.
            bool success = reply.Values.All(row => Array.IndexOf(row, RS.T("Success")) >= 0);
            // HIDE_ALL hides failures too; HIDE_SUCCESS hides only a reply where every row
            // succeeded.
            if (show == ShowReplyDialog.HIDE_ALL || (show == ShowReplyDialog.HIDE_SUCCESS && success))
            {
                return;
            }
            List<string> lines = new List<string>();
            foreach (object[] row in reply.Values)
            {
                // Titles and cells are paired up to the shorter of the two: 3 titles and 4 cells
                // give 3 lines.
                for (int i = 0; i < reply.Titles.Length && i < row.Length; i++)
                {
                    lines.Add(reply.Titles[i] + ": " + row[i]);
                }
            }
            using (var msg = MessageBoxHelper.GetMessageBox(string.Join(Environment.NewLine, lines), RS.T("Reply"), success ? MessageBoxIcon.Information : MessageBoxIcon.Error, this))
            {
                msg.ShowDialog(this);
            }
        }

        #region IFEOrderListener

        public void OrderListChanged()
        {
            if (IsHandleCreated && !IsDisposed)
            {
                // The list is rebuilt on the UI thread, since this call may come from another
                // thread.
                BeginInvoke(new Action(RefreshList));
            }
        }

        public void OrderPLChanged()
        {
            if (IsHandleCreated && !IsDisposed)
            {
                // A P/L change only recomputes the current rows and repaints; the list is not
                // rebuilt.
                BeginInvoke(new Action(() =>
                {
                    foreach (FXOrderConsolidateItem item in items)
                    {
                        item.UpdateFloatingPL();
                    }
                    grid.Refresh();
                }));
            }
        }

        #endregion
    }
}
