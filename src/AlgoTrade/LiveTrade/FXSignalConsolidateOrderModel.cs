/*
 * Turns script-style trade calls into a consolidated order model whose SignalTradeOrderType tells
 * what kind of request it is. A new order is built from a numeric command code and price
 * arguments. Amend, cancel and close requests instead look up an existing consolidated order by
 * ticket and copy its product and market code and, where needed, its side, size and client. For
 * lookup, a negative ticket is made positive and its sign is passed as a flag, except in cancel,
 * which always passes true. An unrecognised command, a missing order or an unhandled order kind
 * leaves the type as UNKNOWN.
 */
using System;
using System.Runtime.CompilerServices;
using velveVan.FEModule;
using belriNo;
using belriNo.Abstractmodel;
using static AlgoTrade.Program;
using AlgoTrade.Helper;

namespace AlgoTrade.LiveTrade
{
    public class FXSignalConsolidateOrderModel : FXConsolidateOrderModel
    {
        #region Field
		
		/// <summary>
        /// 工具内的下单类型
        /// </summary>
        public SignalTradeType SignalTradeOrderType;

        /// <summary>
        /// MT的下单Slippage的对应实现为Maxdevlevel下单
        /// </summary>
        public int? nMaxDevLevel;

        /// <summary>
        /// 要平的Order
        /// 为null时
        ///   这笔交易是一笔未知订单
        /// </summary>
        public FXConsolidateOrderModel TargetOrder;

        #endregion

        #region Enum
        /// <summary>
        /// UNKNOWN is zero and the upper-case kinds follow from one; the aliases share those
        /// numbers, so AddLimit and LIMIT_OPEN are the same value and a stored value cannot tell
        /// which name was used.
        /// </summary>
        public enum SignalTradeType
        {
            UNKNOWN,

            MARKET_OPEN,
            LIMIT_OPEN,
            LIMIT_OPEN_AMEND,
            LIMIT_OPEN_CANCEL,

            MARKET_CLOSE,
            LIMIT_CLOSE,
            LIMIT_CLOSE_AMEND,
            LIMIT_CLOSE_CANCEL,

            // The names the confirmation list uses for the same kinds.
            MarketOpen = MARKET_OPEN,
            AddLimit = LIMIT_OPEN,
            AmendLimit = LIMIT_OPEN_AMEND,
            CancelLimit = LIMIT_OPEN_CANCEL,
            MarketSettle = MARKET_CLOSE,
            AddST = LIMIT_CLOSE,
            AmendST = LIMIT_CLOSE_AMEND,
            CancelST = LIMIT_CLOSE_CANCEL
        }
        #endregion

        #region New
        /// <summary>
        /// Builds a new order from a command code: 0 and 1 are market buy and sell, 2 to 5 are
        /// pending buy or sell at a limit or stop price, and 6 and 7 are buy or sell with take
        /// profit and stop loss used as limit and stop prices. Any other code yields UNKNOWN, with
        /// size, client, product and market code already filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXSignalConsolidateOrderModel(string product, int cmd, double volume, double? price, int? slippage,
            double? stoploss, double? takeprofit, string comment, int? magic,
            MDateTime? expiration, System.Drawing.Color? arrowcolor)
        {
            nSize = Convert.ToDecimal(volume);
            sClientCode = FEModule.User.sUserCode;
            sProductName = product;
            // An absent magic number gives an empty reference; otherwise its decimal text is kept.
            sReference = (magic == null) ? "" : magic.ToString();
            sRemark = comment;
            nSourceType = velveVan.Trade.SourceType.ALGO_TRADE;
            
            // The client's settings for this product must carry a market code, since Value on an
            // empty nullable throws.
            FXClientProductParam clientparam = FEModule.FEControlManager.GetProductParam(sClientCode, sProductName);
            nMarketCode = clientparam.nMarketCode.Value;
            
            
            if (cmd == 0 || cmd == 1)
            {
                //Market Open:
                //Type = CM
                //Side = OP_BUY OP_SELL
                //Slippage = X/null
                //StopLoss = X/null
                //TakeProfit = X/null
                nType = CONSOLIDATE_ORDER_TYPE_OPEN;
                // The price may stay null, which leaves the market order without a price.
                numPrice = price == null ? null : (decimal?)Convert.ToDecimal(price);
                nMaxDevLevel = slippage;

                if (cmd == 0)
                    nSide = velveVan.Trade.OrderSide.BUY.Type;
                else
                    nSide = velveVan.Trade.OrderSide.SELL.Type;

                // Either target being nonzero brings in both, plus an expiry-based order type.
                // Convert.ToDecimal on a null nullable double goes through the object overload and
                // gives 0, so takeprofit 1.1050 with no stoploss yields 1.1050 and 0.
                if ((takeprofit != null && takeprofit.Value != 0) || 
                    (stoploss != null && stoploss.Value != 0))
                {
                    //Market Order 有SLTP要用Limit Order
                    numTakeProfit = Convert.ToDecimal(takeprofit);
                    numStopLoss = Convert.ToDecimal(stoploss);
                    nOrderType = AlgoTradeHelper.GetLimitOrderExpiryType(expiration);
                }

                SignalTradeOrderType = SignalTradeType.MARKET_OPEN;
            }
            else if (cmd == 2 || cmd == 3 || cmd == 4 || cmd == 5)
            {
                //Limit Open:
                //Type = LO
                //Side = OP_BUY OP_SELL
                //StopLoss = X/null
                //TakeProfit = X/null
                nType = CONSOLIDATE_ORDER_TYPE_LIMIT_OPEN;
                // Codes 2 and 4 buy, 3 and 5 sell; 2 and 3 put the price in the limit price, 4 and
                // 5 in the stop price, so cmd 5 at 1.0950 is a sell with stop price 1.0950 and no
                // limit price.
                if (cmd == 2 || cmd == 4)
                    nSide = velveVan.Trade.OrderSide.BUY.Type;
                else if (cmd == 3 || cmd == 5)
                    nSide = velveVan.Trade.OrderSide.SELL.Type;
                nOrderType = AlgoTradeHelper.GetLimitOrderExpiryType(expiration);

                numLimitPrice = (cmd == 2 || cmd == 3) ? (decimal?)price : null;
                numStopPrice = (cmd == 4 || cmd == 5) ? (decimal?)price : null;
                // Missing targets become 0 here, not null, through the same object conversion.
                numTakeProfit = Convert.ToDecimal(takeprofit);
                numStopLoss = Convert.ToDecimal(stoploss);

                SignalTradeOrderType = SignalTradeType.LIMIT_OPEN;
            }
            else if (cmd == 6 || cmd == 7)
            {
                //Limit Close:
                //Type = null
                //Side = OP_BUY OP_SELL
                //Price = null
                //StopLoss = Value
                //TakeProfit= Value
                if (cmd == 6)
                    nSide = velveVan.Trade.OrderSide.BUY.Type;
                else if (cmd == 7)
                    nSide = velveVan.Trade.OrderSide.SELL.Type;
                // Unlike the other branches, no nType is assigned here; take profit becomes the
                // limit price and stop loss the stop price, each 0 when not given.
                nOrderType = AlgoTradeHelper.GetLimitOrderExpiryType(expiration);

                //Meta所有单都是TP下LIMIT_OPEN (不知道LIMIT_CLOSE)
                numLimitPrice = Convert.ToDecimal(takeprofit);
                numStopPrice = Convert.ToDecimal(stoploss);

                SignalTradeOrderType = SignalTradeType.LIMIT_OPEN;
            }
            else
            {
                SignalTradeOrderType = SignalTradeType.UNKNOWN;
            }
        }
        #endregion

        #region Modify
        /// <summary>
        /// Limit Order and Outstanding Order Amend
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="price"></param>
        /// <param name="stoploss"></param>
        /// <param name="takeprofit"></param>
        /// <param name="expiration"></param>
        /// <param name="arrowcolor"></param>
        /// <param name="limitprice"></param>
        /// <param name="stopprice"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXSignalConsolidateOrderModel(int ticket, double? price, double? stoploss, double? takeprofit, MDateTime? expiration, 
            System.Drawing.Color? arrowcolor, double? limitprice, double? stopprice, int cmd)
        {
            // The ticket's absolute value is the order number and its sign the lookup flag; with
            // no match the model is UNKNOWN and nothing else is set.
            int nTick = Math.Abs(ticket);
            FXOrderConsolidate order = AlgoTradeHelper.GetConsolidateOrder(nTick, ticket < 0);
            if (order == null)
            {
                SignalTradeOrderType = SignalTradeType.UNKNOWN;
                return;
            }
            
            TargetOrder = order;

            // These locals share names with the model's own price members and shadow them, so each
            // assignment to the model below goes through this; the model's own numPrice is not set
            // by this constructor.
            decimal? numPrice = (decimal?)price;
            decimal? numLimitPrice = (decimal?)limitprice;
            decimal? numStopPrice = (decimal?)stopprice;
            decimal? numTakeProfit = (decimal?)takeprofit;
            decimal? numStopLoss = (decimal?)stoploss;

            sProductName = order.sProductName;
            nMarketCode = order.nMarketCode;

            // Order type and source are set before the branch, so they stay set even when the
            // order kind is not recognised.
            nOrderType = AlgoTradeHelper.GetLimitOrderExpiryType(expiration);
            nSourceType = velveVan.Trade.SourceType.ALGO_TRADE;

            if (order.IsLimitOrder)
            {
                SignalTradeOrderType = SignalTradeType.LIMIT_OPEN_AMEND;
                nSide = TargetOrder.nSide;
                nSize = order.nSize;
                sClientCode = order.sClientCode;

                // Only prices the existing order already has are replaced. Take profit and stop
                // loss are applied only when it has exactly one of limit and stop price, so an
                // order with both gets new prices but no new targets.
                if (order.numLimitPrice != null)
                    this.numLimitPrice = numLimitPrice;

                if (order.numStopPrice != null)
                    this.numStopPrice = numStopPrice;

                if ((order.numLimitPrice != null && order.numStopPrice == null)
                     || (order.numLimitPrice == null && order.numStopPrice != null))
                {
                    this.numTakeProfit = numTakeProfit;
                    this.numStopLoss = numStopLoss;
                }
            }
            else if (order.IsLimitSettle)
            {
                // An existing close order is amended by moving take profit into the limit price
                // and stop loss into the stop price, the same mapping the new-order codes 6 and 7
                // use.
                SignalTradeOrderType = SignalTradeType.LIMIT_CLOSE_AMEND;
                nSide = TargetOrder.nSide;
                this.numLimitPrice = numTakeProfit;
                this.numStopPrice = numStopLoss;
                nSize = order.nSize;
                sClientCode = order.sClientCode;
            }  
            else if (order.IsOutstandingOrder)
            {
                //平仓中的市价单限价单都是 OP_BUY, OP_SELL
                SignalTradeOrderType = SignalTradeType.LIMIT_CLOSE;
                // Closing a position needs the side opposite to the one it was opened with.
                nSide = TargetOrder.nSide == velveVan.Trade.OrderSide.BUY.Type ? velveVan.Trade.OrderSide.SELL.Type : velveVan.Trade.OrderSide.BUY.Type;
                //市价单时：会赋予一个价格
                if (numTakeProfit != null && numStopLoss != null)
                {
                    this.numLimitPrice = numTakeProfit;
                    this.numStopPrice = numStopLoss;
                }
                //市价平仓单
                else
                {
                    //开仓时是买单
                    if (order.nSide == velveVan.Trade.OrderSide.BUY.Type)
                    {
                        //如果 平仓价格 大于 开仓价格 时：
                        if (numPrice > order.numOpenPrice)
                            this.numLimitPrice = numPrice;
                        else
                            this.numStopPrice = numPrice;
                    }
                    //开仓时是卖单:
                    else
                    {
                        //如果 平仓价格 大于 开仓价格 时：
                        if (numPrice > order.numOpenPrice)
                            this.numStopPrice = numPrice;
                        else
                            this.numLimitPrice = numPrice;
                    }
                }
                // Only the size still open on the position is closed, not its original size.
                this.nSize = order.nOutstandingSize;
                this.sClientCode = order.sClientCode;
            }
            else
            {
                SignalTradeOrderType = SignalTradeType.UNKNOWN;
                return;
            }
        }

        #endregion

        #region Cancel
        /// <summary>
        /// Cancels only pending orders: the lookup passes true as the flag whatever the ticket's
        /// sign, and only product and market code are copied. A found order that is neither a limit
        /// order nor a limit settle becomes UNKNOWN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXSignalConsolidateOrderModel(int ticket, System.Drawing.Color? color)
        {
            int nTick = Math.Abs(ticket);
            FXOrderConsolidate order = AlgoTradeHelper.GetConsolidateOrder(nTick, true);
            if (order == null)
            {
                SignalTradeOrderType = SignalTradeType.UNKNOWN;
                return;
            }

            sProductName = order.sProductName;
            nMarketCode = order.nMarketCode;

            if (order.IsLimitOrder)
            {
                SignalTradeOrderType = SignalTradeType.LIMIT_OPEN_CANCEL;
                return;
            }
            else if (order.IsLimitSettle)
            {
                SignalTradeOrderType = SignalTradeType.LIMIT_CLOSE_CANCEL;
                return;
            }

            SignalTradeOrderType = SignalTradeType.UNKNOWN;
        }

        /// <summary>
        /// Builds a market close against the looked-up order with the given lots, price and
        /// deviation. The side is reversed, nID copies the order's ID, and nOpenOrder and nOpenSize
        /// record its order number and full size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXSignalConsolidateOrderModel(int ticket, decimal lots, decimal? price, int maxDevLevel, System.Drawing.Color? arrowcolor)
        {
            int nTick = Math.Abs(ticket);
            FXOrderConsolidate order = AlgoTradeHelper.GetConsolidateOrder(nTick, ticket < 0);
            
            if (order != null)
            {
                nSize = lots;
                numPrice = price;
                nMaxDevLevel = maxDevLevel;

                SignalTradeOrderType = SignalTradeType.MARKET_CLOSE;
                nSide = order.nSide == velveVan.Trade.OrderSide.BUY.Type ?
                               velveVan.Trade.OrderSide.SELL.Type : velveVan.Trade.OrderSide.BUY.Type;
                nID = order.nID;

                nOpenOrder = order.nOrder;
                nOpenSize = order.nSize;
                sProductName = order.sProductName;
                nMarketCode = order.nMarketCode;
            }
            else
            {
                SignalTradeOrderType = SignalTradeType.UNKNOWN;
            }
        }
        #endregion
    }
}
