using System;
using System.Linq;
using belriNo.Abstractmodel;
using Lanvibex.Util;
using QuoteClient;
using velveVan.FEModule;
using RS = Localization.Localizer;

namespace Lanvibex.OblaNor.Position
{
    /// <summary>
    /// A row of the positions grid for one consolidated order (nPos is its place in the list).
    /// The floating profit and loss follows the engine's live value; the settle action is enabled
    /// while the order is not pending.
    /// </summary>
    public class FXOrderConsolidateItem : FXPositionGridData
    {
        protected FXConsolidateOrderModel order;
        public int nPos;

        public FXOrderConsolidateItem(FXConsolidateOrderModel order, int nPos)
        {
            this.order = order;
            this.nPos = nPos;
            positionType = order.IsClose ? FXPositionType.CLOSE_POSITION : FXPositionType.OPEN_POSITION;
            nOrderStatus = order.nOrderStatusType.GetValueOrDefault();
            numFloatingPL = order.numFloatingPL;
        }

        public FXConsolidateOrderModel Order { get { return order; } }

        public bool isActionEnabled
        {
            get
            {
                return positionType == FXPositionType.POSITION ? !OrderHelper.IsOpenPending(nOrderStatus) : !OrderHelper.IsClosePending(nOrderStatus);
            }
        }

        public virtual long? nID { get { return order.nID; } }
        public virtual int? nTicket { get { return order.nTicket; } }
        public virtual string sClientCode { get { return order.sClientCode; } }
        public virtual string sProductName { get { return order.sProductName; } }
        public virtual string sBuySell { get { return order.nSide == belriNo.ModelConst.ORDER_SIDE_BUY ? RS.T("Buy") : RS.T("Sell"); } }
        public virtual decimal? numSize { get { return order.nSize; } }
        public virtual decimal? numLot { get { return numSize; } }
        public virtual decimal? numOpenPrice { get { return order.numOpenPrice ?? order.numPrice; } }
        public virtual decimal? numMarketPrice { get { return marketPrice ?? order.numMarketPrice; } }
        private decimal? marketPrice;
        public virtual decimal? numLimitPrice { get { return order.numLimitPrice; } }
        public virtual decimal? numStopPrice { get { return order.numStopPrice; } }
        public virtual decimal? numTakeProfit { get { return order.numTakeProfit; } }
        public virtual decimal? numStopLoss { get { return order.numStopLoss; } }
        public virtual decimal? numInterest { get { return order.numInterest; } }
        public virtual decimal? numCommission { get { return order.numCommission; } }
        public virtual decimal? numPL { get { return order.numPL; } }
        public virtual DateTime? dtCreate { get { return order.dtCreate; } }
        public decimal? numFloatingPL { get; protected set; }
        public string sAction { get { return order.IsLimitOrder ? RS.T("Cancel") : RS.T("Settle"); } }

        /// <summary>
        /// Takes the engine's current floating profit and loss of the order, when it has one, and the
        /// live price it is valued at: the bid for a bought position, the ask for a sold one (a limit
        /// order the other way round, the price it would fill at).
        /// </summary>
        public virtual void UpdateFloatingPL()
        {
            if (order.nID.HasValue && FEModule.FEControlManager != null)
            {
                decimal? numPL = FEModule.FEControlManager.GetOrderFloatingPL(order.nID.Value);
                if (numPL.HasValue)
                {
                    numFloatingPL = numPL;
                }
                StreamProductTrading quote = FEModule.FEControlManager.QSManager.StreamProductTradingList?.FirstOrDefault(q => q.nMarketCode == order.nMarketCode);
                QuotePriceUpdate price = quote?.GetCurrPrice();
                if (price != null)
                {
                    marketPrice = (order.nSide == belriNo.ModelConst.ORDER_SIDE_BUY) != order.IsLimitOrder ? price.GetBidValue() : price.GetAskValue();
                }
            }
        }
    }
}
