/*
 * Changes, closes and cancels an existing order chosen by ticket number, with one public entry
 * point for each action plus a close overload without a comment. Each method follows the same
 * path: it strips the sign from the ticket to look up the consolidated order and passes the sign
 * as a separate flag, then refuses inactive products. In TradeMode 0 it only queues a signal order
 * and returns true; otherwise it calls an asynchronous FEModule.TradeManager method and blocks on
 * its result. It then logs the reply, stores it with SetLastTradeError, zeroes _LastError and,
 * where a Chart exists and an arrow colour is given, draws an arrow. Any exception ends in false
 * with _LastError set to 2.
 */
#region Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms.DataVisualization.Charting;

using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using AlgoTrade.Interface;

using velveVan;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using velveVan.Trade;

using belriNo;
using belriNo.Abstractmodel;

using RS = Localization.Localizer;
using pelraTro;

using jaldaNia;

using static AlgoTrade.Program;

using WorkerConstant = velveVan.WorkerConstant;
#endregion

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        #region Method SubmitChangeOrder

        /// <summary>
        /// NoInlining stops the JIT from merging this method into its caller, so it stays a
        /// separate frame on the call stack.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MBool SubmitChangeOrder(MInt ticket, MDouble price, MDouble stoploss, MDouble takeprofit, MDateTime? expiration, MColor? arrowcolor, MDouble limitprice, MDouble stopprice, MInt cmd)
        {
            // Left unassigned here because every path that reaches the final return sets it; the
            // early returns bypass it.
            bool ret;
            try
            {
                // The ticket's sign is a flag and not part of the number: -57 looks up order 57
                // with the flag true. If the value is int.MinValue, Math.Abs throws
                // OverflowException, and the catch turns that into false with _LastError 2.
                int clticket = Math.Abs(ticket);

                // Only pending kinds (limit open, limit settle, outstanding) can be changed; a
                // null order or any other kind falls to the else branch, which returns false with
                // _LastError 2.
                FXOrderConsolidate fXOrder = AlgoTradeHelper.GetConsolidateOrder(
                                                clticket
                                                , (ticket < 0));

                //check if (order condition)
                if (fXOrder != null
                    && (fXOrder.IsLimitOrder
                        || fXOrder.IsLimitSettle
                        || fXOrder.IsOutstandingOrder))
                {
                    #region Validate if product is active
                    // Runs before the trade mode check, so an inactive product is refused even
                    // when the call would only queue a signal.
                    if (!AlgoTradeHelper.IsProductActive(fXOrder.sProductName))
                    {
                        ///set error message
                        _LastError = 132;
                        // Two separate error channels are set here: _LastError gets 132 and the
                        // trade error gets code 11 with the message.
                        SetLastTradeError(11, RS.T("Err_Market_Inactive_Fail"));

                        // The same message is also logged under the calling method's name.
                        OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), RS.T("Err_Market_Inactive_Fail"));

                        // Returns before any task is created, so nothing is sent and nothing is
                        // drawn.
                        return false;
                    }
                    #endregion

                    // The expiry type is computed once and used in every amend or set call and in
                    // the tooltips drawn later.
                    int expTYPE = AlgoTradeHelper.GetLimitOrderExpiryType(expiration);

                    //get the order type
                    int ord_TYPE = (int)GetOrderType(fXOrder);

                    //check trade mode
                    if (TradeMode == 0)
                    {
                        // In signal mode the raw arguments, including the signed ticket, are
                        // stored as a signal and no server call is made; the result is true even
                        // though the order is unchanged.
                        AddSignalOrder(new FXSignalConsolidateOrderModel(
                            ticket
                            , price
                            , stoploss
                            , takeprofit
                            , expiration
                            , arrowcolor
                            , limitprice
                            , stopprice
                            , cmd
                            ));

                        return true;
                    }

                    // Each branch below either assigns this task or returns, so it is never null
                    // when the using block is reached.
                    Task<FXResponse> changeTask = null;
                    if (fXOrder.IsLimitOrder == true)
                    {
                        // The type decides which prices are sent: a limit price for Limit and
                        // StopLimit types, a stop price for Stop and StopLimit types, and stop
                        // loss and take profit only for plain Limit and Stop types. For example,
                        // BuyStopLimit sends the limit and stop prices with null stop loss and
                        // take profit; BuyLimit sends the limit price, stop loss and take profit
                        // with a null stop price.
                        changeTask = FEModule.TradeManager.AmendLimitOpen(
                                            fXOrder
                                            , fXOrder.nSize                                        //nSize
                                            , expTYPE                                        //nLimitOrderType
                                            , ((ord_TYPE == (int)OrderTypes.BuyLimit) || (ord_TYPE == (int)OrderTypes.SellLimit) || (ord_TYPE == (int)OrderTypes.BuyStopLimit) || (ord_TYPE == (int)OrderTypes.SellStopLimit)) ? (decimal?)limitprice : null   //numLimitPrice
                                            , ((ord_TYPE == (int)OrderTypes.BuyStop) || (ord_TYPE == (int)OrderTypes.SellStop) || (ord_TYPE == (int)OrderTypes.BuyStopLimit) || (ord_TYPE == (int)OrderTypes.SellStopLimit)) ? (decimal?)stopprice : null    //numStopPrice
                                            , ((ord_TYPE == (int)OrderTypes.BuyLimit) || (ord_TYPE == (int)OrderTypes.SellLimit) || (ord_TYPE == (int)OrderTypes.BuyStop) || (ord_TYPE == (int)OrderTypes.SellStop)) ? (decimal?)stoploss : null       //numStopLoss
                                            , ((ord_TYPE == (int)OrderTypes.BuyLimit) || (ord_TYPE == (int)OrderTypes.SellLimit) || (ord_TYPE == (int)OrderTypes.BuyStop) || (ord_TYPE == (int)OrderTypes.SellStop)) ? (decimal?)takeprofit : null    //numTakeProfit
                                            , null                                          //dFromDate
                                            , null                                          //numRate
                                            , null                                          //numVariance
                                            , true                                          //blnSaveApproval
                                            , fXOrder.sReference                            //sReference
                                            , 29
                                            , null
                                            );
                    }
                    else if (fXOrder.IsLimitSettle == true)
                    {
                        // A limit settle amend sends only the limit and stop prices, chosen by
                        // order type as above, with the size cast to decimal and a null reference;
                        // stop loss and take profit are not passed.
                        changeTask = FEModule.TradeManager.AmendLimitSettle(
                                              fXOrder
                                            , (decimal)fXOrder.nSize           //dLotSize as decimal
                                            , expTYPE                       //nLimitOrderType
                                            , ((ord_TYPE == (int)OrderTypes.BuyLimit) || (ord_TYPE == (int)OrderTypes.SellLimit) || (ord_TYPE == (int)OrderTypes.BuyStopLimit) || (ord_TYPE == (int)OrderTypes.SellStopLimit)) ? (decimal?)limitprice : null   //numLimitPrice
                                            , ((ord_TYPE == (int)OrderTypes.BuyStop) || (ord_TYPE == (int)OrderTypes.SellStop) || (ord_TYPE == (int)OrderTypes.BuyStopLimit) || (ord_TYPE == (int)OrderTypes.SellStopLimit)) ? (decimal?)stopprice : null    //numStopPrice
                                            , true                          //blnSaveApproval
                                            , null                        //sReference
                                            , 29
                                            , null
                                            );
                    }
                    else //Outstanding order change
                    {
                        //check if order is still there
                        List<FXOrderConsolidate> gFXOrders = AlgoTradeHelper.GetLimitSettleByID((long)fXOrder.nID);

                        // An outstanding order is handled through the limit settle orders attached
                        // to its nID. With none, a new one is created. With exactly one, that
                        // order is amended. With more than one, the call fails.
                        if (gFXOrders.Count == 0)
                        {
                            // Here take profit becomes the limit price and stop loss becomes the
                            // stop price of the new settle order; both are passed even when the
                            // caller gave them as zero.
                            changeTask = FEModule.TradeManager.SetLimitSettle(
                                          fXOrder                            //fx order
                                        , (decimal)fXOrder.nSize           //dLotSize as decimal
                                        , expTYPE                       //nLimitOrderType
                                        , (decimal?)takeprofit                        //numLimitPrice
                                        , (decimal?)stoploss                         //numStopPrice
                                        , null                          //dFromDate
                                        , null                          //numVariance
                                        , null                          //numTolerance
                                        , true                          //blnSaveApproval
                                        , fXOrder.sReference            //sReference
                                        , 29
                                        , null
                                        );
                        }
                        else if (gFXOrders.Count == 1)
                        {
                            // Replacing fXOrder matters: the amend below and the arrow drawing
                            // afterwards act on the settle order, not on the outstanding order
                            // that was looked up first.
                            fXOrder = gFXOrders[0];

                            // The type is taken again from the settle order because it can differ
                            // from the outstanding order's type, and it decides which prices are
                            // sent.
                            ord_TYPE = (int)GetOrderType(fXOrder);

                            changeTask = FEModule.TradeManager.AmendLimitSettle(
                                                fXOrder
                                              , (decimal)fXOrder.nSize           //dLotSize as decimal
                                              , expTYPE                       //nLimitOrderType
                                              , ((ord_TYPE == (int)OrderTypes.BuyLimit) || (ord_TYPE == (int)OrderTypes.SellLimit) || (ord_TYPE == (int)OrderTypes.BuyStopLimit) || (ord_TYPE == (int)OrderTypes.SellStopLimit)) ? (decimal?)limitprice : null   //numLimitPrice
                                              , ((ord_TYPE == (int)OrderTypes.BuyStop) || (ord_TYPE == (int)OrderTypes.SellStop) || (ord_TYPE == (int)OrderTypes.BuyStopLimit) || (ord_TYPE == (int)OrderTypes.SellStopLimit)) ? (decimal?)stopprice : null    //numStopPrice
                                              , true                          //blnSaveApproval
                                              , null                        //sReference
                                              , 29
                                              , null
                                              );
                        }
                        else
                        {
                            // Reached only when two or more settle orders share the nID. It sets
                            // _LastError to 4108 and the trade error to 22, then returns false.
                            _LastError = 4108;
                            SetLastTradeError(22, RS.T("Order Not Found"));
                            OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), RS.T("Order Not Found"));
                            return false;
                        }
                    }

                    // Reading Result inside the using block means the task has finished before
                    // Dispose runs.
                    using (changeTask)
                    {
                        changeTask.ConfigureAwait(false);

                        // Result blocks the calling thread until the server replies. A faulted
                        // task throws here, and the catch turns that into false. Success means
                        // only that Reply equals WorkerConstant.SUCCESS_CODE.
                        ret = changeTask.Result.Reply == WorkerConstant.SUCCESS_CODE;
                        OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), changeTask.Result.Message);
                        // The server's reply code and message are stored whether or not the change
                        // succeeded, so failures stay visible there after _LastError is zeroed.
                        SetLastTradeError(changeTask.Result.Reply, changeTask.Result.Message);
                        // @update 2014-10-24 : reset almost all to 0
                        // the mini version of mt4 donot need this error code as a must render-draw artifice...
                        _LastError = 0;

                        // The debug entry records every argument, including price and cmd,
                        // together with the raw reply code.
                        m_logger.Log(EventLogLevel.DEBUG_L1
                            , string.Format("Change Limit Order {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}: {9}",
                                           ticket, price, stoploss, takeprofit, expiration, arrowcolor
                                           , limitprice, stopprice, cmd
                                           , changeTask.Result.Reply));
                        #region Draw Arrow On Change
                        // Arrows are drawn only after a successful change; a failed or signal-mode
                        // change never reaches this point.
                        if (ret == true && Chart != null)
                        {
                            // A missing colour or Const.CLR_NONE skips drawing entirely, and ret
                            // stays as computed.
                            if (arrowcolor.HasValue == true
                                && arrowcolor != Const.CLR_NONE)
                            {
                                // fXOrder still holds the prices from before the amend. When the
                                // price that defines the order is equal to the requested one,
                                // nothing visible moved, so the method returns true without an
                                // arrow.
                                if (fXOrder.IsLimitOrder)
                                {
                                    // Example: an old limit price of 1.2000 with limitprice 1.2000
                                    // returns at once, while 1.2050 falls through to drawing.
                                    if (ord_TYPE == (int)OrderTypes.BuyLimit || ord_TYPE == (int)OrderTypes.SellLimit)
                                    {
                                        // The double is converted to decimal? before the
                                        // comparison, so the two values are compared as decimals.
                                        if (fXOrder.numLimitPrice == (decimal?)limitprice)
                                            return true;
                                    }
                                    else if (ord_TYPE == (int)OrderTypes.BuyStop || ord_TYPE == (int)OrderTypes.SellStop)
                                    {
                                        if (fXOrder.numStopPrice == (decimal?)stopprice)
                                            return true;
                                    }
                                    else if (ord_TYPE == (int)OrderTypes.BuyStopLimit || ord_TYPE == (int)OrderTypes.SellStopLimit)
                                    {
                                        // A stop-limit order is skipped only when both its limit
                                        // price and its stop price are unchanged.
                                        if (fXOrder.numLimitPrice == (decimal?)limitprice && fXOrder.numStopPrice == (decimal?)stopprice)
                                        {
                                            return true;
                                        }
                                    }

                                    //Get Order To Display At Chart
                                    FXOrderConsolidate submittedConsolidate = GetSubmittedConsolidate(1, fXOrder.nTicket.Value);

                                    // If the updated order cannot be found, no arrow is drawn, but
                                    // the method still returns true.
                                    if (submittedConsolidate != null)
                                    {
                                        String toolTip = CreateLimitChangeOrderToolTip(submittedConsolidate.sProductName, submittedConsolidate, expTYPE, submittedConsolidate.nTicket.Value);

                                        // Both the pre-change order and the updated order are
                                        // passed, so the drawing can use the old and the new
                                        // state.
                                        DrawArrowForLimitOpenChange("Limit Open Change", submittedConsolidate.sProductName, arrowcolor.Value, fXOrder, submittedConsolidate, toolTip);
                                    }
                                }
                                else if (fXOrder.IsLimitSettle)
                                {
                                    // Same unchanged-price shortcut as for limit open orders,
                                    // applied to a limit settle order.
                                    if (ord_TYPE == (int)OrderTypes.BuyLimit || ord_TYPE == (int)OrderTypes.SellLimit)
                                    {
                                        if (fXOrder.numLimitPrice == (decimal?)limitprice)
                                            return true;
                                    }
                                    else if (ord_TYPE == (int)OrderTypes.BuyStop || ord_TYPE == (int)OrderTypes.SellStop)
                                    {
                                        if (fXOrder.numStopPrice == (decimal?)stopprice)
                                            return true;
                                    }
                                    else if (ord_TYPE == (int)OrderTypes.BuyStopLimit || ord_TYPE == (int)OrderTypes.SellStopLimit)
                                    {
                                        if (fXOrder.numLimitPrice == (decimal?)limitprice && fXOrder.numStopPrice == (decimal?)stopprice)
                                        {
                                            return true;
                                        }
                                    }

                                    //Get Order To Display At Chart
                                    List<FXOrderConsolidate> gFXOrders = AlgoTradeHelper.GetLimitSettleByID((long)fXOrder.nID);

                                    // The settle orders are looked up again after the amend to get
                                    // the current state. The arrow is drawn only when exactly one
                                    // order matches.
                                    if (gFXOrders.Count == 1)
                                    {
                                        FXOrderConsolidate submittedConsolidate = gFXOrders[0];

                                        String toolTip = CreateLimitSettleOrderToolTip(submittedConsolidate.sProductName, submittedConsolidate, expTYPE, submittedConsolidate.nTicket.Value);

                                        DrawArrowForLimitClosedOrdersChange("Limit Settle Change", submittedConsolidate.sProductName, submittedConsolidate.nTicket.Value
                                            , arrowcolor.Value, fXOrder, submittedConsolidate, toolTip, true);
                                    }
                                }
                                else
                                {
                                    //Get Order To Display At Chart
                                    List<FXOrderConsolidate> gFXOrders = AlgoTradeHelper.GetLimitSettleByID((long)fXOrder.nID);

                                    // The outstanding path has no unchanged-price check and passes
                                    // null in place of the original order, because a settle order
                                    // may have just been created.
                                    if (gFXOrders.Count == 1)
                                    {
                                        FXOrderConsolidate submittedConsolidate = gFXOrders[0];

                                        String toolTip = CreateLimitSettleOrderToolTip(submittedConsolidate.sProductName, submittedConsolidate, expTYPE, submittedConsolidate.nTicket.Value);

                                        DrawArrowForLimitClosedOrdersChange("Limit Settle Change", submittedConsolidate.sProductName, submittedConsolidate.nTicket.Value
                                            , arrowcolor.Value, null, submittedConsolidate, toolTip, true);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // Reached for a null order or an order of a kind that cannot be changed; no
                    // trade error or log entry is written here.
                    ret = false;

                    _LastError = 2;
                }
            }
            catch (Exception)
            {
                // Catches lookup, cast, server and drawing failures alike. A failure thrown after
                // success was already logged still returns false.
                _LastError = 2;

                ret = false;
            }
            // This single return carries the result of the else branch, the catch and the normal
            // path.
            return ret;
        }
        #endregion

        #region Method SubmitCloseOrder
        /// <summary>
        /// NoInlining keeps this method as a separate frame on the call stack.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MBool SubmitCloseOrder(MInt ticket, MDouble lots, MDouble price, MInt slippage, MColor? arrowcolor, MString? comment)
        {
            bool ret;
            try
            {
                // Same sign handling as the change path: the absolute value is used for the lookup
                // and the sign is passed as a flag.
                int clticket = Math.Abs(ticket);

                // Unlike change and cancel, any order that is found can be closed; there is no
                // filter on the order kind.
                FXOrderConsolidate fXOrder = AlgoTradeHelper.GetConsolidateOrder(clticket
                                                , (ticket < 0));

                //check if(order condition)
                if (fXOrder != null)
                {
                    #region Validate if product is active
                    // An inactive product stops the close before signal mode is checked, with the
                    // same 132 / 11 error pair.
                    if (!AlgoTradeHelper.IsProductActive(fXOrder.sProductName))
                    {
                        ///set error message
                        _LastError = 132;
                        SetLastTradeError(11, RS.T("Err_Market_Inactive_Fail"));

                        OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), RS.T("Err_Market_Inactive_Fail"));

                        return false;
                    }
                    #endregion

                    //check trade mode
                    if (TradeMode == 0)
                    {
                        // In signal mode the stored signal holds ticket, lots, price, slippage and
                        // arrowcolor, and the method returns true without a server call.
                        AddSignalOrder(new FXSignalConsolidateOrderModel(
                            ticket
                            , lots
                            , price
                            , slippage
                            , arrowcolor));

                        return true;
                    }

                    // Closes at the given price with the given slippage and
                    // PriceType.PROVIDED_PRICE_WITH_VAR. Lots and price are cast to decimal. A
                    // comment is sent only when one is supplied; otherwise null is sent.
                    var task = FEModule.TradeManager.CloseMarketOrder(
                        fXOrder
                            , (decimal)lots
                            , (decimal)price
                            , false
                            , null
                            , null
                            , fXOrder.sReference
                            , slippage
                            , PriceType.PROVIDED_PRICE_WITH_VAR
                            , true
                            , 29
                            , comment.HasValue ? (string)comment.Value : null
                            );

                    // The using block disposes the task only after its Result has been read.
                    using (task)
                    {
                        task.ConfigureAwait(false);

                        // Result blocks until the close is answered; a faulted task throws and
                        // ends in false with _LastError 2.
                        var ret_val = task.Result;

                        // A response of another type throws InvalidCastException here. A null
                        // response leaves mkPriceReply null, and the NullReferenceException at the
                        // ret line sends the call to the catch.
                        MarketOrderReply mkPriceReply = (MarketOrderReply)ret_val.ObjResponse;

                        OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), ret_val.Message);
                        // Like the change path, the reply code and message are kept as the trade
                        // error before _LastError is zeroed.
                        SetLastTradeError(ret_val.Reply, ret_val.Message);
                        ///@date 2014-10-24 : reset almost all to 0
                        ///the mini version of mt4 donot need this error code as a must render-draw artifice...
                        _LastError = 0;

                        // Success is judged from the MarketOrderReply and not from
                        // WorkerConstant.SUCCESS_CODE: Result 1 or Reply 1 counts as closed. For
                        // example, Result 0 with Reply 1 still gives true.
                        ret = (mkPriceReply.Result == 1 || mkPriceReply.Reply == 1);

                        m_logger.Log(EventLogLevel.DEBUG_L1
                            , string.Format("Close Order {0}, {1}, {2}, {3}, {4}, {5}: {6}",
                                           ticket, lots, price, slippage, arrowcolor, comment
                                           , ret_val.Reply)
                               );

                        #region Draw Arrow On Close

                        // Drawing here depends on Chart, the colour and the reply's Order or
                        // Ticket, not on ret.
                        if (Chart != null)
                        {
                            if (arrowcolor.HasValue == true
                                && arrowcolor != Const.CLR_NONE)
                            {
                                // Order takes precedence over Ticket. The first argument of
                                // GetSubmittedCloseConsolidate is 0 for an Order lookup and 1 for
                                // a Ticket lookup.
                                if (mkPriceReply.Order != null)
                                {
                                    FXOrderConsolidateHistorical submittedOrder = GetSubmittedCloseConsolidate(0, (int)mkPriceReply.Order);

                                    // A close whose history record is not found yet draws no
                                    // arrow; ret is unaffected.
                                    if (submittedOrder != null)
                                    {
                                        var toolTip = CreateClosedOrderToolTip(fXOrder.sProductName, submittedOrder, (int)mkPriceReply.Order);

                                        DrawArrowForClosedOrders("Market Close", fXOrder.sProductName, arrowcolor.Value, submittedOrder, toolTip, false);
                                    }
                                }
                                else if (mkPriceReply.Ticket != null)
                                {
                                    // Used only when the reply has no Order but does carry a
                                    // Ticket.
                                    FXOrderConsolidateHistorical submittedOrder = GetSubmittedCloseConsolidate(1, (int)mkPriceReply.Ticket);

                                    if (submittedOrder != null)
                                    {
                                        var toolTip = CreateClosedOrderToolTip(fXOrder.sProductName, submittedOrder, (int)mkPriceReply.Ticket);

                                        DrawArrowForClosedOrders("Market Close", fXOrder.sProductName, arrowcolor.Value, submittedOrder, toolTip, false);
                                    }
                                }
                            }
                        }

                        #endregion
                    }
                }
                else
                {
                    ret = false;

                    _LastError = 2;
                }
            }
            catch (Exception)
            {
                _LastError = 2;

                ret = false;
            }

            return ret;
        }
        #endregion

        #region Method SubmitCloseOrder Overload
        /// <summary>
        /// NoInlining keeps this overload as its own frame on the call stack.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MBool SubmitCloseOrder(MInt ticket, MDouble lots, MDouble price, MInt slippage, MColor? arrowcolor)
        {
            // Passing null as the comment makes HasValue false in the full overload, so the close
            // is sent with a null comment.
            return SubmitCloseOrder(ticket, lots, price, slippage, arrowcolor, null);
        }
        #endregion

        #region Method SubmitCancelOrder
        /// <summary>
        /// NoInlining keeps this method as a separate frame on the call stack.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MBool SubmitCancelOrder(MInt ticket, MColor? arrowcolor)
        {
            bool ret;
            try
            {
                // Same ticket handling as the other methods: absolute value for the lookup, sign
                // as a separate flag.
                int clticket = Math.Abs(ticket);

                FXOrderConsolidate fXOrder = AlgoTradeHelper.GetConsolidateOrder(clticket
                                                , (ticket < 0));

                //check if(order condition)
                if (fXOrder != null &&(fXOrder.IsLimitOrder
                    || fXOrder.IsLimitSettle))
                {
                    #region Validate if product is active
                    // An inactive product blocks the cancel before the trade mode check.
                    if (!AlgoTradeHelper.IsProductActive(fXOrder.sProductName))
                    {
                        ///set error message
                        _LastError = 132;
                        SetLastTradeError(11, RS.T("Err_Market_Inactive_Fail"));

                        OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), RS.T("Err_Market_Inactive_Fail"));

                        return false;
                    }
                    #endregion

                    //check trade mode
                    if (TradeMode == 0)
                    {
                        // In signal mode only the signed ticket and the arrow colour are stored,
                        // and the method returns true.
                        AddSignalOrder(new FXSignalConsolidateOrderModel(
                            ticket
                            , arrowcolor
                            ));

                        return true;
                    }

                    // A limit open order goes to CancelLimitOpen and every other order that passed
                    // the filter, which is a limit settle order, goes to CancelLimitSettle.
                    var task = (fXOrder.IsLimitOrder ? FEModule.TradeManager.CancelLimitOpen(fXOrder, true)
                                : FEModule.TradeManager.CancelLimitSettle(fXOrder, true));

                    // The using block disposes the task once its Result has been read.
                    using (task)
                    {
                        task.ConfigureAwait(false);

                        // Result blocks until the cancel is answered; a faulted task goes to the
                        // catch.
                        var ret_val = task.Result;

                        // As with change, success means Reply equals WorkerConstant.SUCCESS_CODE.
                        ret = ret_val.Reply == WorkerConstant.SUCCESS_CODE;
                        OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), ret_val.Message);
                        // The reply is recorded as the trade error whether or not the cancel
                        // succeeded.
                        SetLastTradeError(ret_val.Reply, ret_val.Message);
                        ///@date 2014-10-24 : reset almost all to 0
                        ///the mini version of mt4 donot need this error code as a must render-draw artifice...
                        _LastError = 0;

                        // Logs the signed ticket and the raw reply code at debug level.
                        m_logger.Log(EventLogLevel.DEBUG_L1
                                                , string.Format("Cancel Limit Order {0}: {1}", ticket, ret_val.Reply));
                    }
                }
                else
                {
                    // Reached for a missing order or one that is neither limit open nor limit
                    // settle.
                    ret = false;

                    _LastError = 2;
                }
            }
            catch (Exception)
            {
                // Any exception, including a faulted cancel task, gives false with _LastError 2.
                ret = false;

                _LastError = 2;
            }
            return ret;
        }
        #endregion
    }
}
