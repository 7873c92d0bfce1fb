/*
 * Builds request objects for limit orders, trading history, product lists and consolidated orders,
 * and hands each one to a send helper. The query methods and ActivateClient call SendRequest
 * synchronously with the shared sendFail flag passed by ref, TradingMode.Line and false. They then
 * return the shared _FXResponse field whatever the boolean result. The create, amend and cancel
 * methods build a RequestCreateLimitOpen or RequestCreateLimitSettle and await
 * SendCreateLimitOpenRequest, CancelLimitOpenRequest, SendCreateLimitSettle or
 * CancelLimitSettleRequest. Most queries take the client from the mstrClientCode field, while the
 * order methods take a client code or an existing order from the caller.
 */
using velveVan.Trade;
using teldaRex;
using zalleVan;
using belriNo;
using RS = Localization.Localizer;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using jaldaNia;

namespace velveVan
{
    public partial class RequestManager
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining these methods, so each one keeps its own stack
        /// frame. None of these methods await before their send call, so that call runs on the
        /// caller's thread before the returned Task is handed back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetLimitSettleRecord()
        {
            // The client code comes from mstrClientCode, not a parameter, so this query always
            // covers the client this manager holds.
            RequestGetLimitSettleRecord oRequest = new RequestGetLimitSettleRecord(mstrClientCode);
            // Action carries the service operation code that goes out with the request, so it is
            // assigned before the request reaches SendRequest.
            oRequest.Action = ServiceAction.ACT_REQ_GET_LIMIT_SETTLE_RECORD;

            // SendRequest returns a bool and may update sendFail through the ref. Both branches
            // return _FXResponse, so a caller must read the outcome from that response object
            // rather than from which branch ran.
            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetTradingHistoryRecord(DateTime dtDateFrom, DateTime dtDateTo)
        {
            // The date range is passed to the request as given; this method does not check that
            // dtDateFrom is earlier than dtDateTo.
            RequestGetTradingHistoryRecord oRequest = new RequestGetTradingHistoryRecord(mstrClientCode, dtDateFrom, dtDateTo);
            oRequest.Action = ServiceAction.ACT_REQ_GET_TRADING_HISTORY_RECORD;

            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetTradingHistoryRecordByNID(string sClientCode, int nBranchCode, long nID)
        {
            // Unlike the other history query, the client code and branch come from the caller
            // instead of mstrClientCode, so a single record is found by client, branch and nID
            // together.
            RequestGetTradingHistoryRecordByNID oRequest = new RequestGetTradingHistoryRecordByNID(sClientCode, nBranchCode, nID);
            oRequest.Action = ServiceAction.ACT_REQ_GET_TRADING_HISTORY_RECORD_BY_NID;

            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetLimitOpenLog(DateTime dtDateFrom, DateTime dtDateTo)
        {
            // Same shape as GetTradingHistoryRecord: mstrClientCode plus an inclusive-looking date
            // pair go straight into the request, and only the Action code below selects the
            // open-log operation.
            RequestGetLimitOpenLog oRequest = new RequestGetLimitOpenLog(mstrClientCode, dtDateFrom, dtDateTo);
            oRequest.Action = ServiceAction.ACT_REQ_GET_LIMIT_OPEN_LOG;

            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetLimitSettleLog(DateTime dtDateFrom, DateTime dtDateTo)
        {
            // The same request type as GetLimitOpenLog is built here; the settle-log operation is
            // selected only by the different Action value assigned next.
            RequestGetLimitOpenLog oRequest = new RequestGetLimitOpenLog(mstrClientCode,
                                                                            dtDateFrom,
                                                                            dtDateTo);
            oRequest.Action = ServiceAction.ACT_REQ_GET_LIMIT_SETTLE_LOG;

            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetForexProductList(DateTime dtDateAdded)
        {
            // This overload sends no client code, only the added-date filter, to the product-list
            // request.
            RequestForexProductList oRequest = new RequestForexProductList(dtDateAdded);
            oRequest.Action = ServiceAction.ACT_REQ_GET_CURRENT_PRODUCT_LIST;

            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetForexProductList(DateTime dtDateAdded, string sClientCode)
        {
            // The constructor takes the client code first and the date second, the reverse of this
            // method's parameter order. Both overloads send the same Action code.
            RequestForexProductList oRequest = new RequestForexProductList(sClientCode, dtDateAdded);
            oRequest.Action = ServiceAction.ACT_REQ_GET_CURRENT_PRODUCT_LIST;

            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetConsolidateOrderList()
        {
            // Only the client code is sent; no date range applies to the current consolidated
            // order list.
            RequestConsolidateOrderList oRequest = new RequestConsolidateOrderList(mstrClientCode);
            oRequest.Action = ServiceAction.ACT_REQ_GET_ORDERCONSOLIDATE;

            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> GetConsolidateHistoricalOrderList(DateTime dtDateFrom, DateTime dtDateTo)
        {
            // The historical variant adds a date range and uses its own Action code, otherwise
            // following the same send-and-return path.
            RequestConsolidateHistoricalOrderList oRequest = new RequestConsolidateHistoricalOrderList(mstrClientCode, dtDateFrom, dtDateTo);
            oRequest.Action = ServiceAction.ACT_REQ_GET_ORDERCONSOLIDATE_HISTORICAL;

            if (SendRequest(oRequest, ref sendFail, TradingMode.Line, false) == true)
            {
                return _FXResponse;
            }

            return _FXResponse;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> SetLimitOpen(string sClientCode, string sProductName, int nSide, decimal nSize,
                                    int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, decimal? numStopLoss,
                                    decimal? numTakeProfit, DateTime? dtActivated, decimal? numUpperBarrier,
                                    decimal? numLowerBarrier, string sReference, bool blockUntilOrdersUpdate,
                                    int nSourceOrderType, string sRemark)
        {
            // Every argument is forwarded in the same order to the constructor. No Action is set
            // here. The request goes straight to SendCreateLimitOpenRequest, and its awaited
            // result is returned unchanged.
            RequestCreateLimitOpen oRequest = new RequestCreateLimitOpen(sClientCode, sProductName, nSide, nSize,
                                                        nOrderType, numLimitPrice, numStopPrice, numStopLoss,
                                                        numTakeProfit, dtActivated, numUpperBarrier, numLowerBarrier,
                                                        sReference, blockUntilOrdersUpdate, nSourceOrderType, sRemark);

            return await SendCreateLimitOpenRequest(oRequest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> AmendLimitOpen(FXLimitOrderOpen order, decimal nSize, int nOrderType, decimal?
                                    numLimitPrice, decimal? numStopPrice, decimal? numStopLoss, decimal? numTakeProfit,
                                    DateTime? dtActivated, decimal? numUpperBarrier, decimal? numLowerBarrier,
                                    string sReference, int nSourceOrderType, string sRemark)
        {
            // This overload starts from an existing FXLimitOrderOpen. It takes no blocking flag,
            // unlike the other two AmendLimitOpen overloads. Amendments share
            // SendCreateLimitOpenRequest with SetLimitOpen, so the request's contents are all that
            // distinguish a new order from an amendment.
            RequestCreateLimitOpen oRequest = new RequestCreateLimitOpen(order, nSize, nOrderType, numLimitPrice, numStopPrice,
                                                        numStopLoss, numTakeProfit, dtActivated, numUpperBarrier,
                                                        numLowerBarrier, sReference, nSourceOrderType, sRemark);

            return await SendCreateLimitOpenRequest(oRequest);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> AmendLimitOpen(FXOrderConsolidate order, decimal nSize,
                        int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, decimal? numStopLoss,
                        decimal? numTakeProfit, DateTime? dtActivated, decimal? numUpperBarrier, decimal? numLowerBarrier,
                        bool blockUntilOrderUpdate, string sReference, int nSourceOrderTyep, string sRemark)
        {
            // Starts from a consolidated order. Note that blockUntilOrderUpdate comes before
            // sReference here, the opposite of SetLimitOpen's order, so callers must match this
            // overload's own parameter order.
            RequestCreateLimitOpen oRequest = new RequestCreateLimitOpen(order, nSize, nOrderType,
                                                numLimitPrice, numStopPrice, numStopLoss, numTakeProfit, dtActivated,
                                                numUpperBarrier, numLowerBarrier, blockUntilOrderUpdate, sReference,
                                                nSourceOrderTyep, sRemark);

            return await SendCreateLimitOpenRequest(oRequest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> AmendLimitOpen(long nLimitOpenID, string sClientCode, int nBranchCode, int nMarketCode,
                                    int nSide, decimal nSize,
                                    int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, decimal? numStopLoss,
                                    decimal? numTakeProfit, DateTime? dtActivated, decimal? numUpperBarrier,
                                    decimal? numLowerBarrier, bool blockUntilOrdersUpdate, string sReference,
                                    int nSourceOrderType, string sRemark)
        {
            // Identifies the order by nLimitOpenID plus client, branch and market codes instead of
            // an order object, so it can amend without a loaded order.
            RequestCreateLimitOpen oRequest = new RequestCreateLimitOpen(nLimitOpenID, sClientCode, nBranchCode, nMarketCode, nSide, nSize,
                                                        nOrderType, numLimitPrice, numStopPrice, numStopLoss,
                                                        numTakeProfit, dtActivated, numUpperBarrier, numLowerBarrier,
                                                        blockUntilOrdersUpdate, sReference,nSourceOrderType, sRemark);

            return await SendCreateLimitOpenRequest(oRequest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> CancelLimitOpen(FXLimitOrderOpen order, bool blockUntilOrdersUpdate = false)
        {
            // A cancel reuses the create/amend request type. Size and order type are 0, all
            // prices, barriers and the activation time are null, and the reference and remark are
            // empty. The order object is the only real input.
            RequestCreateLimitOpen oRequest = new RequestCreateLimitOpen(order, 0, 0, null, null, null, null,
                                                                         null, null, null, "",0,"");
            // This constructor form has no blocking flag, so the flag is copied onto the
            // BlockuntilOrdersUpdate property after construction. It must be set before the
            // request is sent.
            oRequest.BlockuntilOrdersUpdate = blockUntilOrdersUpdate;

            return await CancelLimitOpenRequest(oRequest);   
            
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> CancelLimitOpen(FXOrderConsolidate order, bool blockUntilOrdersUpdate = false)
        {
            // Same cancel pattern for a consolidated order. This 13-argument form also carries no
            // blocking flag, so it is set on the next line.
            RequestCreateLimitOpen oRequest = new RequestCreateLimitOpen(order, 0, 0, null, null, null, null,
                                                                         null, null, null, "", 0, "");
            oRequest.BlockuntilOrdersUpdate = blockUntilOrdersUpdate;

            return await CancelLimitOpenRequest(oRequest);  
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> SetLimitSettle(FXOrderOpen order, decimal nSize, int nOrderType, decimal? numLimitPrice,
                                    decimal? numStopPrice, DateTime? dtActivated, decimal? nUpperBarrier,
                                    decimal? nLowerBarrier, bool blockUntilOrdersUpdate, string sReference,int nSourceOrderType, string sRemark)
        {
            // The settle request takes an open position (FXOrderOpen) plus limit/stop prices,
            // activation time and barriers. It has no stop-loss or take-profit fields, unlike the
            // open-order request.
            RequestCreateLimitSettle oRequest = new RequestCreateLimitSettle(order, nSize, nOrderType,
                                                numLimitPrice, numStopPrice, dtActivated, nUpperBarrier, nLowerBarrier,
                                                blockUntilOrdersUpdate, sReference, nSourceOrderType, sRemark);

            return await SendCreateLimitSettle(oRequest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> SetLimitSettle(FXOrderConsolidate order, decimal nSize, int nOrderType, decimal? numLimitPrice,
                                    decimal? numStopPrice, DateTime? dtActivated, decimal? nUpperBarrier,
                                    decimal? nLowerBarrier, bool blockUntilOrdersUpdate, string sReference, int nSourceOrderType, string sRemark)
        {
            // The same settle request built from a consolidated order, sent through the same
            // SendCreateLimitSettle helper.
            RequestCreateLimitSettle oRequest = new RequestCreateLimitSettle(order, nSize, nOrderType,
                                                numLimitPrice, numStopPrice, dtActivated, nUpperBarrier, nLowerBarrier,
                                                blockUntilOrdersUpdate, sReference, nSourceOrderType, sRemark);

            return await SendCreateLimitSettle(oRequest);

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> SetLimitSettle(long nID, string sClientCode, int nBranchCode, int nMarketCode, int nSide,
                                            decimal nSize, int nOrderType, decimal? numLimitPrice, decimal? numStopPrice,
                                            DateTime? dtActivated, decimal? nUpperBarrier, decimal? nLowerBarrier,
                                            bool blockUntilOrdersUpdate, string sReference, int nSourceOrderType,
                                            string sRemark)
        {
            // The explicit-ID form needs nID, the client, branch and market codes, and the side,
            // because no order object supplies them.
            RequestCreateLimitSettle oRequest = new RequestCreateLimitSettle(nID, sClientCode, nBranchCode, nMarketCode, nSide, nSize, nOrderType,
                                                numLimitPrice, numStopPrice, dtActivated, nUpperBarrier, nLowerBarrier,
                                                blockUntilOrdersUpdate, sReference, nSourceOrderType, sRemark);

            return await SendCreateLimitSettle(oRequest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> CancelLimitSettle(FXLimitOrderSettle order, bool blockUntilOrdersUpdate = false)
        {
            // Unlike CancelLimitOpen, the blocking flag goes straight into this constructor. The
            // other value fields are zeroed, nulled or empty before the request goes to
            // CancelLimitSettleRequest.
            RequestCreateLimitSettle oRequest = new RequestCreateLimitSettle(order, 0, 0, null, null, null, null, null,
                                                                                blockUntilOrdersUpdate, "",0,"");

            return await CancelLimitSettleRequest(oRequest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> CancelLimitSettle(FXOrderConsolidate order, bool blockUntilOrdersUpdate = false)
        {
            // The consolidated-order cancel follows the same pattern, with the flag passed in the
            // constructor.
            RequestCreateLimitSettle oRequest = new RequestCreateLimitSettle(order, 0, 0, null, null, null, null, null,
                                                                                blockUntilOrdersUpdate, "", 0,"");

            return await CancelLimitSettleRequest(oRequest);
    
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> AmendLimitSettle(FXLimitOrderSettle order, decimal nSize,
                                        int nOrderType, decimal? numLimitPrice, decimal? numStopPrice,
                                        bool blockUntilOrdersUpdate, string sReference, int nSourceOrderType, string sRemark)
        {
            // An amendment can change size, order type and limit/stop prices only. Activation time
            // and both barriers are always sent as null. It shares SendCreateLimitSettle with
            // SetLimitSettle.
            RequestCreateLimitSettle oRequest = new RequestCreateLimitSettle(order, nSize, nOrderType,
                                                numLimitPrice, numStopPrice, null, null, null, blockUntilOrdersUpdate,
                                                sReference, nSourceOrderType,sRemark);

            return await SendCreateLimitSettle(oRequest);
   

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> AmendLimitSettle(FXOrderConsolidate order, decimal nSize,
                                        int nOrderType, decimal? numLimitPrice, decimal? numStopPrice,
                                        bool blockUntilOrderUpdate, string sReference, int nSourceOrderType, string sRemark)
        {
            // Same amendment limits as the FXLimitOrderSettle overload: activation time and
            // barriers are passed as null.
            RequestCreateLimitSettle oRequest = new RequestCreateLimitSettle(order, nSize, nOrderType,
                                                numLimitPrice, numStopPrice, null, null, null, blockUntilOrderUpdate,
                                                sReference, nSourceOrderType, sRemark);

            return await SendCreateLimitSettle(oRequest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FXResponse> AmendLimitSettle(long nID, int nLimitStopID, string sClientCode,
                                            int nBranchCode, int nMarketCode, int nOpenSide,
                                            decimal nSize, int nOrderType, decimal? numLimitPrice, decimal? numStopPrice,
                                            bool blockUntilOrdersUpdate, string sReference, int nSourceOrderType, string sRemark)
        {
            // This explicit-ID overload also takes nLimitStopID and nOpenSide, and its constructor
            // form has no activation or barrier arguments at all.
            RequestCreateLimitSettle oRequest = new RequestCreateLimitSettle(nID, nLimitStopID, sClientCode,
                                                nBranchCode, nMarketCode, nOpenSide, nSize, nOrderType, numLimitPrice,
                                                numStopPrice, blockUntilOrdersUpdate, sReference, nSourceOrderType,sRemark);

            return await SendCreateLimitSettle(oRequest);
        }


        /// <summary>
        /// Declared virtual, so a subclass can replace how activation is sent. The blocking flag
        /// defaults to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual async Task<FXResponse> ActivateClient(string sClientCode, string sPassword,
                                                  bool blockUntilOrdersUpdate = false)
        {
            // The password is passed to the request as given. No Action is assigned before
            // sending, unlike the query methods above.
            RequestActivateClient oRequest = new RequestActivateClient(sClientCode, sPassword,
                                                blockUntilOrdersUpdate);
 
            // Both outcomes return _FXResponse, as in the query methods, so activation success
            // must be read from that response.
            if (SendRequest(oRequest ,ref sendFail,TradingMode.Line,false)== true)
            {
                return _FXResponse;
            }

            return _FXResponse;
        }

  

    }
}
