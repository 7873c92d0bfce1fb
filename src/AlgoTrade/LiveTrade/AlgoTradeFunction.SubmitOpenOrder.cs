/*
 * Places an opening order for the algo engine from one call that is steered by a numeric command
 * code. Codes 0 and 1 send a market order, 2 to 5 a single limit order, and 6 and 7 a limit order
 * carrying two trigger levels (logged as OCO); any other code is rejected. In MANUAL trade mode
 * nothing reaches the trade manager: the request is queued through AddSignalOrder and 1 is
 * returned. Otherwise the trade manager task is waited on synchronously, and the reply is logged
 * and recorded through SetLastTradeError and _LastError. A successful ticket can also be drawn as
 * an arrow on the chart, and the ticket or an error code is returned.
 */
using AlgoTrade.Helper;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace AlgoTrade.LiveTrade
{
    using velveVan;
    using velveVan.FEModule;
    using velveVan.FEModule.ChartModule;
    using velveVan.Trade;
    using teldaRex;
    using RS = Localization.Localizer;
    using pelraTro;
    using jaldaNia;
    using System.Drawing;
    using AlgoTrade.BaseFunction;
    using AlgoTrade.Interface;
    using System.Windows.Forms;
    using static AlgoTrade.Program;


    public partial class AlgoTradeFunction : AlgoTrade.BaseFunction.AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        /// <summary>
        /// Returns a ticket (positive when filled or accepted, negated while a market order is
        /// still processing), 1 in MANUAL mode, -1 when a reply carries no ticket, or MCode.ERROR
        /// on rejection or exception; _LastError holds the matching state code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt SubmitOpenOrder(MString product, MInt cmd, MDouble volume, MDouble price, MInt slippage, MDouble stoploss, MDouble takeprofit, MString? comment, MInt? magic, MDateTime? expiration, MColor? arrowcolor)
        {
            // Negative codes are rejected first, before the product check or any request is built,
            // and they get the pending-price error code.
            if (cmd < MDouble.Zero)
            {
                _LastError = (int)EnumSubmitOrderState.ERR_PENDING_PRICE_IS_NOT_PROVIDED;
                return (int)MCode.ERROR;
            }
            // An inactive product stops the call before any order or signal is created, and a
            // localized message is logged.
            if (!AlgoTradeHelper.IsProductActive(product))
            {
                _LastError = (int)EnumSubmitOrderState.ERROR_TRADE_DISABLED;
                OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), RS.T("Err_Market_Inactive_Fail"));
                return (int)MCode.ERROR;

            }
            // The magic number is sent only when present and above zero, so null, 0 and negative
            // values all send no magic tag.
            string strMagic = null;
            if ((MBool)magic.HasValue && magic.Value > MDouble.Zero)
            {
                strMagic = magic.ToString();
            }
            var currentAccount = FEModule.User.sUserCode;
            // A price of 0 means no price was given; the null later selects LATEST_PRICE for
            // market orders.
            decimal? tempPrice = (price == MDouble.Zero) ? null : (decimal?)price;
            var iexp = AlgoTradeHelper.GetLimitOrderExpiryType(expiration);
            // -1 is the default result when a broker reply yields no usable ticket.
            var iticket = -1;
            if (cmd == MDouble.Zero || cmd == MDouble.One)
            {
                // Code 0 maps to BUY and code 1 to SELL.
                OrderSide side = cmd == MDouble.Zero ? OrderSide.BUY : OrderSide.SELL;
                try
                {
                    // MANUAL mode stores the full request as a signal model instead of trading,
                    // and 1 is a placeholder result rather than a broker ticket.
                    if (TradeMode == TradeModeConstants.MANUAL)
                    {
                        AddSignalOrder(new FXSignalConsolidateOrderModel(product, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration, (System.Drawing.Color?)arrowcolor));
                        iticket = 1;
                    }
                    else
                    {
                        // A zero take-profit or stop-loss becomes null so no level is set. The
                        // price type follows tempPrice: for example, price 0 gives LATEST_PRICE,
                        // while price 1.105 gives PROVIDED_PRICE_WITH_VAR with the slippage
                        // allowance.
                        using (Task<FXResponse> orderTask = FEModule.TradeManager.OpenMarketOrder(product, (decimal)volume, side, currentAccount, strMagic
                            , -1, tempPrice, takeprofit == MDouble.Zero ? null : (decimal?)takeprofit, stoploss == MDouble.Zero ? null : (decimal?)stoploss
                            , null, null, null, slippage, tempPrice == null ? PriceType.LATEST_PRICE : PriceType.PROVIDED_PRICE_WITH_VAR
                            , iexp, true, 29, sRemark: comment))
                        {
                            orderTask.ConfigureAwait(false);
                            // Result blocks the calling thread until the trade manager finishes,
                            // and a faulted task throws here into the catch below.
                            var reply = orderTask.Result;
                            var response = reply.ObjResponse as MarketOrderReply;
                            m_logger.Log(EventLogLevel.INFO, string.Format("Place Market Open {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}: {10}",
                            product, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration, response.Result));
                            // _LastError reports that submission succeeded once any reply arrives;
                            // the trade outcome itself is recorded by SetLastTradeError.
                            _LastError = (int)EnumSubmitOrderState.SUBMIT_ORDER_SUCCESS;
                            iticket = -1;
                            // Only the worker success code counts as accepted; any other result
                            // falls to the failure branch with iticket left at -1.
                            if (response.Result == WorkerConstant.SUCCESS_CODE && response.Result != null)
                            {
                                if (response.Order != null)
                                {
                                    // A filled order supplies the ticket, and its arrow is looked
                                    // up among submitted OPEN consolidates.
                                    iticket = response.Order.Value;
                                    OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), reply.Message);
                                    this.SetLastTradeError(response.Result.Value, reply.Message);

                                    if (Chart != null && arrowcolor.HasValue && arrowcolor != Const.CLR_NONE)
                                    {
                                        var consolidate = this.GetSubmittedConsolidate(TradeModeConstants.OPEN, iticket);
                                        if (consolidate != null)
                                        {
                                            var tooltip = this.CreateOpenOrderToolTip(product, magic, comment, consolidate, iticket, false);
                                            DrawArrowForOpenOrders("Market Open", product, arrowcolor.Value, consolidate, tooltip, false);
                                        }
                                    }
                                }
                                else
                                {
                                    // With no order yet, the ticket is negated to mark it as
                                    // processing. For example, ticket 57 returns -57 and a missing
                                    // ticket returns -1, which skips the arrow; the lookup here
                                    // uses DELAYED_OPEN.
                                    iticket = response.Ticket == null ? -1 : response.Ticket.Value * -1;
                                    OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), "Order Processing");
                                    this.SetLastTradeError(response.Result.Value, "Order Processing");
                                    if (iticket != -1 && this.Chart != null && arrowcolor.HasValue && arrowcolor != Const.CLR_NONE)
                                    {
                                        var consolidate = this.GetSubmittedConsolidate(TradeModeConstants.DELAYED_OPEN, iticket);
                                        if (consolidate != null)
                                        {
                                            var tooltip = this.CreateOpenOrderToolTip(product, magic, comment, consolidate, iticket, false);
                                            DrawArrowForOpenOrders("Market Open", product, arrowcolor.Value, consolidate, tooltip, false);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // On failure, the reply message is logged and stored, and the call
                                // still returns -1.
                                OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), reply.Message);
                                this.SetLastTradeError(response.Result.Value, reply.Message);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // An exception from the request, the wait or the reply handling discards any
                    // ticket, reports the server-busy state and returns MCode.ERROR.
                    _LastError = (int)EnumSubmitOrderState.ERR_TRADESERVER_BUSY;
                    return (int)MCode.ERROR;
                }
            }
            else if (cmd == MDouble.Two || cmd == MDouble.Three || cmd == MDouble.Four || cmd == MDouble.Five)
            {
                // Codes 2 and 4 are BUY, and 3 and 5 are SELL; codes 2 and 3 put price in the
                // first trigger slot, while 4 and 5 put it in the second. For example, code 5 at
                // price 1.3 gives SELL with tp null and sl 1.3.
                OrderSide side = (cmd == MDouble.Two || cmd == MDouble.Four) ? OrderSide.BUY : OrderSide.SELL;
                decimal? tp = (cmd == MDouble.Two || cmd == MDouble.Three) ? (decimal?)price : null;
                decimal? sl = (cmd == MDouble.Four || cmd == MDouble.Five) ? (decimal?)price : null;
                
                    try
                {
                    if (TradeMode == TradeModeConstants.MANUAL)
                    {
                        AddSignalOrder(new FXSignalConsolidateOrderModel(product, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration, (System.Drawing.Color?)arrowcolor));
                        iticket = 1;
                    }
                    else
                    {
                        // stoploss and takeprofit are cast directly here, so a zero is sent as 0
                        // rather than null, unlike the market branch. The expiry type comes from
                        // expiration.
                        using (Task<FXResponse> orderTask = FEModule.TradeManager.SetLimitOpen(currentAccount, product, side, (decimal)volume, iexp, tp, sl, (decimal)stoploss, (decimal)takeprofit, null, null, null, strMagic, true, 29, sRemark: comment))
                        {
                            orderTask.ConfigureAwait(false);
                            var reply = orderTask.Result;
                            var response = reply.ObjResponse as LimitOrderReply;
                            OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), reply.Message);
                            this.SetLastTradeError(response.Result.Value, reply.Message);
                            m_logger.Log(EventLogLevel.INFO, string.Format("Place Limit Open {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}: {10}",
                                product, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration, response.Result));
                            _LastError = (int)EnumSubmitOrderState.SUBMIT_ORDER_SUCCESS;
                            // An accepted limit order returns its ticket unchanged (positive), and
                            // the arrow is looked up under DELAYED_OPEN with the pending flag set
                            // for the tooltip and arrow.
                            if (response.Result == WorkerConstant.SUCCESS_CODE && response.Result != null)
                            {
                                if (response.Ticket != null)
                                {
                                    iticket = response.Ticket.Value;
                                    if (Chart != null && arrowcolor.HasValue && arrowcolor != Const.CLR_NONE)
                                    {
                                        var consolidate = this.GetSubmittedConsolidate(TradeModeConstants.DELAYED_OPEN, iticket);
                                        if (consolidate != null)
                                        {
                                            var tooltip = this.CreateOpenOrderToolTip(product, magic, comment, consolidate, iticket, true);
                                            DrawArrowForOpenOrders("Limit Open", product, arrowcolor.Value, consolidate, tooltip, true);
                                        }
                                    }
                                }
                                else
                                {
                                    // An accepted reply without a ticket is treated as no ticket.
                                    iticket = -1;
                                }
                            }
                            else
                            {
                                iticket = -1;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    _LastError = (int)EnumSubmitOrderState.ERR_TRADESERVER_BUSY;
                    return (int)MCode.ERROR;
                }
            }
            else if (cmd == MDouble.Six || cmd == MDouble.Seven)
            {
                // Code 6 maps to BUY and code 7 to SELL. Both trigger levels come from takeprofit
                // and stoploss, and price is not part of the request; it is only logged or stored
                // in MANUAL mode.
                OrderSide side = (cmd == MDouble.Six) ? OrderSide.BUY : OrderSide.SELL;
                decimal? tp = (decimal)takeprofit;
                decimal? sl = (decimal)stoploss;

                try
                {
                    if (TradeMode == TradeModeConstants.MANUAL)
                    {
                        AddSignalOrder(new FXSignalConsolidateOrderModel(product, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration, (System.Drawing.Color?)arrowcolor));
                        iticket = 1;
                    }
                    else
                    {
                        // Both trigger slots are filled, and the protective-level slots are left
                        // null, unlike the single-limit call above.
                        using (Task<FXResponse> orderTask = FEModule.TradeManager.SetLimitOpen(currentAccount, product, side, (decimal)volume, iexp, tp, sl, null, null, null, null, null, strMagic, true, 29, sRemark: comment))
                        {
                            orderTask.ConfigureAwait(false);
                            var reply = orderTask.Result;
                            var response = reply.ObjResponse as LimitOrderReply;
                            this.SetLastTradeError(response.Result.Value, reply.Message);
                            OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), reply.Message);
                            // As in the other branches, this marks only that a reply arrived; the
                            // trade result is recorded by SetLastTradeError above.
                            _LastError = (int)EnumSubmitOrderState.SUBMIT_ORDER_SUCCESS;
                            m_logger.Log(EventLogLevel.INFO, string.Format("Place OCO Limit Open {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}: {10}",
                                product, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration, response.Result));
                            // Ticket handling matches the single-limit branch, and the arrow is
                            // labelled OCO Open.
                            if (response.Result == WorkerConstant.SUCCESS_CODE && response.Result != null)
                            {
                                if (response.Ticket != null)
                                {
                                    iticket = response.Ticket.Value;
                                    if (Chart != null && arrowcolor.HasValue && arrowcolor != Const.CLR_NONE)
                                    {
                                        var consolidate = this.GetSubmittedConsolidate(TradeModeConstants.DELAYED_OPEN, iticket);
                                        if (consolidate != null)
                                        {
                                            var tooltip = this.CreateOpenOrderToolTip(product, magic, comment, consolidate, iticket, true);
                                            DrawArrowForOpenOrders("OCO Open", product, arrowcolor.Value, consolidate, tooltip, true);
                                        }
                                    }

                                }
                                else
                                {
                                    iticket = -1;
                                }
                            }
                            else
                            {
                                iticket = -1;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    _LastError = (int)EnumSubmitOrderState.ERR_TRADESERVER_BUSY;
                    return (int)MCode.ERROR;
                }
            }
            else
            {
                // Codes 8 and above, and other values that match no branch, send nothing and
                // report a value error.
                _LastError = (int)EnumSubmitOrderState.ERROR_VALUE_ERROR;
                return (int)MCode.ERROR;
            }
            // iticket is 1 from MANUAL mode, a positive or negated broker ticket, or -1 when the
            // reply gave no ticket.
            return iticket; 
        }
    }
}
