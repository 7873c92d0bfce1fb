using System;
using System.Runtime.CompilerServices;
using System.Threading;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using belriNo;
using belriNo.Abstractmodel;
using velveVan;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using zalleVan.Common;
using static AlgoTrade.Program;

namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// The order pool of the live host: every getter reads the order chosen by SelectOrder, and
    /// sets error 4105 when none is selected.
    /// </summary>
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        /// <summary>
        /// The thread that last loaded the bars; DrawArrow draws only on it.
        /// </summary>
        private int DataBarThreadId;

        /// <summary>
        /// The script command of an order: 0/1 for a position (buy/sell), 2-7 for a pending order,
        /// told apart by which of its limit and stop prices are set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MInt GetOrderType(FXConsolidateOrderModel order)
        {
            bool buy = order.nSide == velveVan.Trade.OrderSide.BUY.Type;
            if (order.IsLimitOrder || order.IsLimitSettle)
            {
                if (order.numLimitPrice != null && order.numStopPrice != null)
                    return (int)(buy ? OrderTypes.BuyStopLimit : OrderTypes.SellStopLimit);
                if (order.numStopPrice != null)
                    return (int)(buy ? OrderTypes.BuyStop : OrderTypes.SellStop);
                return (int)(buy ? OrderTypes.BuyLimit : OrderTypes.SellLimit);
            }
            return (int)(buy ? OrderTypes.Buy : OrderTypes.Sell);
        }

        private bool IsOrderSelected()
        {
            this._LastError = this.SelectedOrder == null ? 4105 : 0; // No order selected
            return this.SelectedOrder != null;
        }

        /// <summary>
        /// A position or closed order is known by its order number, a pending order by its ticket
        /// negated, the forms SelectOrder and the order functions take.
        /// </summary>
        public override MInt GetOrderTicket()
        {
            if (!IsOrderSelected())
                return 0;
            if (SelectedOrder.IsLimitOrder || SelectedOrder.IsLimitSettle)
                return -SelectedOrder.nTicket.GetValueOrDefault();
            return SelectedOrder.nOrder.GetValueOrDefault();
        }

        /// <summary>
        /// The magic number the order was sent with (its reference), 0 without one.
        /// </summary>
        public override MInt GetOrderID()
        {
            int magic;
            if (!IsOrderSelected() || !int.TryParse(SelectedOrder.sReference, out magic))
                return 0;
            return magic;
        }

        public override MInt GetOrderType()
        {
            return IsOrderSelected() ? GetOrderType(SelectedOrder) : (MInt)(-1);
        }

        public override MString GetOrderProductDesc()
        {
            return IsOrderSelected() ? SelectedOrder.sProductName : (string)null;
        }

        public override MDouble GetOrderLotSize()
        {
            return IsOrderSelected() ? (double)SelectedOrder.nSize.GetValueOrDefault() : 0;
        }

        /// <summary>
        /// A pending order opens at its limit (else stop) price, a closed one at its open price.
        /// </summary>
        public override MDouble GetOpenOrderPrice()
        {
            if (!IsOrderSelected())
                return 0;
            if (SelectedOrder.IsLimitOrder || SelectedOrder.IsLimitSettle)
                return (double)(SelectedOrder.numLimitPrice ?? SelectedOrder.numStopPrice).GetValueOrDefault();
            if (SelectedOrder.IsClose)
                return (double)SelectedOrder.numOpenPrice.GetValueOrDefault();
            return (double)SelectedOrder.numPrice.GetValueOrDefault();
        }

        public override MDateTime GetOpenOrderTime()
        {
            if (!IsOrderSelected())
                return 0;
            DateTime? opened = SelectedOrder.IsClose ? SelectedOrder.dtOpenProcessed : (SelectedOrder.dtProcessed ?? SelectedOrder.dtCreate);
            return opened.HasValue ? new MDateTime(opened.Value) : new MDateTime(0);
        }

        public override MDouble GetOrderCommission()
        {
            return IsOrderSelected() ? (double)SelectedOrder.numCommission.GetValueOrDefault() : 0;
        }

        /// <summary>
        /// Orders here carry no expiry time, so this is always 0, as for an order without one.
        /// </summary>
        public override MDateTime GetOrderExpiry()
        {
            IsOrderSelected();
            return new MDateTime(0);
        }

        public override MDouble GetOrderStopLoss()
        {
            return IsOrderSelected() ? (double)SelectedOrder.numStopLoss.GetValueOrDefault() : 0;
        }

        public override MDouble GetOrderTakeProfit()
        {
            return IsOrderSelected() ? (double)SelectedOrder.numTakeProfit.GetValueOrDefault() : 0;
        }

        /// <summary>
        /// A closed order reports its realised P/L, an open one its floating P/L.
        /// </summary>
        public override MDouble GetOrderPL()
        {
            if (!IsOrderSelected())
                return 0;
            return (double)(SelectedOrder.IsClose ? SelectedOrder.numPL : SelectedOrder.numFloatingPL).GetValueOrDefault();
        }

        /// <summary>
        /// A closed order reports the price it closed at, an open one the market price it would
        /// close at now.
        /// </summary>
        public override MDouble GetOrderClosePrice()
        {
            if (!IsOrderSelected())
                return 0;
            return (double)(SelectedOrder.IsClose ? SelectedOrder.numPrice : SelectedOrder.numMarketPrice).GetValueOrDefault();
        }

        public override MDateTime GetOrderCloseTime()
        {
            if (!IsOrderSelected() || !SelectedOrder.IsClose || !SelectedOrder.dtProcessed.HasValue)
                return new MDateTime(0);
            return new MDateTime(SelectedOrder.dtProcessed.Value);
        }

        public override MString GetOrderRemark()
        {
            return IsOrderSelected() ? SelectedOrder.sRemark : (string)null;
        }

        /// <summary>
        /// The margin the platform holds for an order of volume lots of product in the direction
        /// of cmd (even commands buy, odd ones sell).
        /// </summary>
        private MDouble GetOrderMargin(MString product, MInt cmd, MDouble volume)
        {
            FEControlManager manager = FEModule.FEControlManager;
            FXClientProductParam param = manager.GetProductParam(FEModule.User.sUserCode, (string)product);
            if (param == null)
                return 0;
            int side = ((int)cmd % 2 == 0) ? velveVan.Trade.OrderSide.BUY.Type : velveVan.Trade.OrderSide.SELL.Type;
            return (double)FXCalcWorker.GetProductNecessaryMargin(param.nMarketCode.Value, side, (decimal)volume, param,
                manager.BranchCurrency, FEModule.TradeManager.ControlManager, manager.BranchSetting, manager.QSManager.StreamProductTradingList);
        }

        /// <summary>
        /// The index buffers a custom indicator filled when run by GetStudyCustom.
        /// </summary>
        internal MDouble[][] GetStudyResult()
        {
            return m_resultSetList.ToArray();
        }

        /// <summary>
        /// The chart interval a script period stands for: the running chart's for 0 or less.
        /// </summary>
        private MInt ConvertToRawPeriodValue(MInt period)
        {
            return period <= 0 ? ChartInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)period);
        }

        /// <summary>
        /// Gives the chart data the product's decimal places before its bars go to the indicator.
        /// </summary>
        private void LoadChartDataToBuffers(ChartData data, int nDecimal)
        {
            data.SetDecimalPoint(nDecimal);
        }

        /// <summary>
        /// A market order that was netted into an existing position carries that position's order
        /// number, and its arrow is keyed by it.
        /// </summary>
        private static bool IsSameDirection(FXOrderConsolidate order)
        {
            return order.nOpenOrder.HasValue;
        }
    }
}
