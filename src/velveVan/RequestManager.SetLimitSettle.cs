/*
 * Places and cancels limit orders on behalf of the current session. Both SetLimitSettle overloads
 * read the order's ID, client code, market and side, add the branch code from ControlManager, and
 * forward these with the caller's values to DebitRemark, returning its response. CancelLimit first
 * refuses to act while either password flag is set. Otherwise it cancels through LimitOrderWorker,
 * turns the numeric reply into a message and then asks ControlManager to refresh client data.
 */
using System;
using System.Threading.Tasks;
using QuoteClient;
using jaldaNia;
using belriNo.Abstractmodel;
using belriNo;
using teldaRex.Rec;
using zalleVan;
using velveVan.Trade;

namespace velveVan
{
    public partial class RequestManager
    {
        #region Orders

        #region Open
        
        /// <summary>
        /// Open-order overload: nID, nMarketCode and nSide are read through .Value, so the order
        /// must carry them. Size, prices, barriers, activation time, reference, source type and
        /// remark pass through unchanged.
        /// </summary>
        public async Task<global::velveVan.Trade.FXResponse> SetLimitSettle(FXOrderOpen order, decimal nSize,
                                                                                int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated,
                                                                                decimal? nUpperBarrier, decimal? nLowerBarrier, bool blockUntilOrdersUpdate,
                                                                                string sReference, int nSourceOrderType, string sRemark)
        {
            return await DebitRemark(order.nID.Value, order.sClientCode, ControlManager.BranchCode, order.nMarketCode.Value,
                                        order.nSide.Value, nSize, nOrderType, numLimitPrice, numStopPrice,
                                        dtActivated, nUpperBarrier, nLowerBarrier, blockUntilOrdersUpdate, sReference, nSourceOrderType, sRemark);
        }
        
        #endregion

        #region Close

        /// <summary>
        /// Consolidated-order overload with the same field mapping as the open overload; the two
        /// differ only in the order type they accept.
        /// </summary>
        public async Task<global::velveVan.Trade.FXResponse> SetLimitSettle(FXOrderConsolidate order, decimal nSize,
                                                                                int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated,
                                                                                decimal? nUpperBarrier, decimal? nLowerBarrier, bool blockUntilOrdersUpdate, 
                                                                                string sReference, int nSourceOrderType, string sRemark)
        {
            return await DebitRemark(
                        order.nID.Value, 
                        order.sClientCode, 
                        ControlManager.BranchCode, 
                        order.nMarketCode.Value,
                        order.nSide.Value, 
                        nSize, 
                        nOrderType, 
                        numLimitPrice, 
                        numStopPrice,
                        dtActivated, 
                        nUpperBarrier, 
                        nLowerBarrier, 
                        blockUntilOrdersUpdate,
                        sReference, 
                        nSourceOrderType, 
                        sRemark);
        }
        
        #endregion

        #region Cancel Major

        /// <summary>
        /// Cancels using the order's nLimitOpenID rather than its nID, together with the session ID
        /// and agent flag from ControlManager.UserInfo.
        /// </summary>
        public async Task<FXResponse> CancelLimit(FXOrderConsolidate order, bool blockUntilOrdersUpdate)
        {
            FXResponse response = new FXResponse();

            // When either flag is set, the method returns Reply -1 with a fixed text. It never
            // reaches LimitOrderWorker, and no client refresh is forced.
            if (m_bAgentPassword || m_bUserPassword)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";

                return response;
            }

            int nReply = await LimitOrderWorker.CancelLimitOpen(
                ControlManager, 
                ControlManager.SessionID, 
                ControlManager.UserInfo.bAgent, 
                order.nLimitOpenID.Value, 
                order.sClientCode, 
                ControlManager.BranchCode);

            // The same message text fills both Message and ObjResponse, and Reply keeps the raw
            // code.
            string sMsg = OrderReplyMessage.GetOrderReplyMessage(nReply, "");

            response.Reply = nReply;
            response.Message = sMsg;
            response.ObjType = "String";
            response.ObjResponse = sMsg;

            // The refresh runs for every reply code, success or not, after the response is filled.
            // The caller's blockUntilOrdersUpdate value is passed straight through.
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            return response;
        }

        #endregion
        
        #endregion
    }
}
