using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlgoTrade.LiveTrade;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.Menu;
using Lanvibex.OblaNor.Position;
using velveVan.FEModule;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// The orders that programs running in signal mode want to place, grouped by program. Each
    /// waits for the user: Confirm sends it to the trade server, Reject drops it. A signal leaves
    /// its program's list either way.
    /// </summary>
    public class FXAlgoTradeSignalForm : FXBaseForm
    {
        /// <summary>
        /// Item wraps the order for display. List is the program's own signal list, and it is
        /// locked whenever it is read or changed here.
        /// </summary>
        private class Signal
        {
            public FXOpenOrderConfirmItem Item;
            public List<FXConsolidateOrderModel> List;
            public string Strategy;
        }

        private readonly DataGridView grid;
        private readonly List<Signal> signals = new List<Signal>();

        /// <summary>Raised when the last waiting signal was confirmed or rejected.</summary>
        public event AllOrdersConfirmedHandler AllOrdersConfirmed;

        public FXAlgoTradeSignalForm()
        {
            this.Key = FXMenuItemKey.ViewAATSignal;
            Text = RS.T("Algo Trade Signal");
            Size = new Size(760, 260);
            grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            foreach (string column in new[] { "Strategy", "Execute Type", "Product", "Buy/Sell", "Size", "Limit", "Stop", "Take Profit", "Stop Loss", "To Settle" })
                grid.Columns.Add(column, RS.T(column));
            Button btnConfirm = new Button { Text = RS.T("Confirm"), AutoSize = true };
            Button btnReject = new Button { Text = RS.T("Reject"), AutoSize = true };
            // SelectedSignals is a copy, because Confirm and Remove rebuild the rows. Confirm is
            // async void, so each send starts without waiting for the previous one.
            btnConfirm.Click += (s, e) => { foreach (Signal signal in SelectedSignals()) Confirm(signal); };
            btnReject.Click += (s, e) => { foreach (Signal signal in SelectedSignals()) Remove(signal); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { btnReject, btnConfirm });
            Controls.Add(grid);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Shows the waiting signals of one program: signalOrderList is the program's own list, so
        /// its earlier rows are replaced.
        /// </summary>
        public void AddSignalOrders(List<FXConsolidateOrderModel> signalOrderList, LanvibexAlgoTradeWrapper wrapper, string strategyName)
        {
            // Matched by list reference, so only this program's earlier signals are replaced.
            signals.RemoveAll(s => s.List == signalOrderList);
            // Locked on the same object that Remove locks before changing the list.
            lock (signalOrderList)
            {
                foreach (FXConsolidateOrderModel order in signalOrderList)
                    signals.Add(new Signal { Item = new FXOpenOrderConfirmItem(order), List = signalOrderList, Strategy = strategyName });
            }
            UpdateGrid();
        }

        private IEnumerable<Signal> SelectedSignals()
        {
            return grid.SelectedRows.Cast<DataGridViewRow>().Select(r => (Signal)r.Tag).ToList();
        }

        private void UpdateGrid()
        {
            // A full rebuild, which also drops the current row selection.
            grid.Rows.Clear();
            foreach (Signal s in signals)
            {
                FXOpenOrderConfirmItem i = s.Item;
                int row = grid.Rows.Add(s.Strategy, i.sExecuteType, i.sProductName, i.sBuySell, i.nSize, i.numLimitPrice, i.numStopPrice, i.numTakeProfit, i.numStopLoss, i.sToSettleInfo);
                // The Tag leads SelectedSignals back from a row to its Signal.
                grid.Rows[row].Tag = s;
            }
        }

        private void Remove(Signal signal)
        {
            // Also takes the order out of the program's own list.
            lock (signal.List)
                signal.List.Remove(signal.Item.Order);
            signals.Remove(signal);
            UpdateGrid();
            if (signals.Count == 0 && AllOrdersConfirmed != null)
                AllOrdersConfirmed(this);
        }

        /// <summary>Sends the signal's order as the program would have sent it in automatic mode.</summary>
        private async void Confirm(Signal signal)
        {
            FXSignalConsolidateOrderModel order = signal.Item.Order as FXSignalConsolidateOrderModel;
            // Removed before sending, so a failed send does not leave the signal waiting.
            Remove(signal);
            try
            {
                // The await resumes on the UI thread, where the message boxes below are shown.
                FXResponse response = await Send(order);
                // Send returns null for the signal kinds it does not handle.
                if (response == null)
                    MessageBox.Show(this, RS.T("This signal cannot be sent."), Text);
                else if (!string.IsNullOrEmpty(response.Message))
                    MessageBox.Show(this, RS.T(response.Message), Text);
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Failed to send a signal order", ex);
                MessageBox.Show(this, ex.Message, Text);
            }
        }

        /// <summary>
        /// The main window keeps the one signal form for every program, so closing it only hides
        /// it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Other close reasons, such as the application exiting, still close the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        /// <summary>The market open or settle of a signal; null for the kinds not sent from here.</summary>
        private static Task<FXResponse> Send(FXSignalConsolidateOrderModel order)
        {
            // When no deviation level is given, 0 is used.
            int nPriceDev = order.nMaxDevLevel ?? 0;
            // With no price the order goes at the latest price. A given price is sent as
            // PROVIDED_PRICE_WITH_VAR together with nPriceDev.
            PriceType priceType = order.numPrice == null ? PriceType.LATEST_PRICE : PriceType.PROVIDED_PRICE_WITH_VAR;
            switch (order.SignalTradeOrderType)
            {
                case FXSignalConsolidateOrderModel.SignalTradeType.MarketOpen:
                    // Any side other than SELL's type is sent as BUY.
                    OrderSide side = order.nSide == OrderSide.SELL.Type ? OrderSide.SELL : OrderSide.BUY;
                    // A take profit or stop loss that is null, zero or negative is sent as null.
                    // nSize.Value throws when nSize is null.
                    return FEModule.TradeManager.OpenMarketOrder(order.sProductName, order.nSize.Value, side, FEModule.User.sUserCode, order.sReference, -1, order.numPrice,
                        order.numTakeProfit > 0 ? order.numTakeProfit : null, order.numStopLoss > 0 ? order.numStopLoss : null, null, null, null, nPriceDev,
                        priceType, order.nOrderType ?? 0, true, SourceType.ALGO_TRADE, order.sRemark);
                case FXSignalConsolidateOrderModel.SignalTradeType.MarketSettle:
                    // The settle reuses the open order's own reference, not the signal's.
                    FXOrderConsolidate open = FEModule.FEControlManager.GetOutstandingOrderByID(order.nID.Value);
                    return FEModule.TradeManager.CloseMarketOrder(open, order.nSize.Value, order.numPrice, false, null, null, open.sReference, nPriceDev,
                        priceType, true, SourceType.ALGO_TRADE, order.sRemark);
            }
            return Task.FromResult<FXResponse>(null);
        }
    }
}
