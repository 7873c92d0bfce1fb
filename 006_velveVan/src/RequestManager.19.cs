using System;
using System.Threading.Tasks;
using QuoteClient;
using jaldaNia;
using belriNo.Abstractmodel;
using belriNo.Entities;
using belriNo;
using teldaRex.Abstract;
using teldaRex.Rec;
using teldaRex.Base;
using teldaRex.Constant;
using zalleVan;
using velveVan.Trade;

namespace velveVan
{
    public partial class RequestManager
    {
        #region Orders

        #region Open

        /// <summary>
        /// Sends an order that opens or closes a position. On reply 0, ObjResponse holds a
        /// LimitOrderReply with the transaction ID and the new ticket. On any other code, ObjType
        /// is "String" and ObjResponse is left unset.
        /// </summary>
        public async Task<global::velveVan.Trade.FXResponse> SetLimitSettle(long nID, string sClientCode, int nBranchCode, int nMarketCode, int nSide, decimal nSize,
                                                                                int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated, 
                                                                                decimal? nUpperBarrier, decimal? nLowerBarrier, bool blockUntilOrdersUpdate,
                                                                                string sReference, int nSourceOrderType, string sRemark)
        {
            NResultSet LCreateLimitReply = await ControlManager.Request(new FXOrderOpenLimit(nID, sClientCode, nBranchCode, nMarketCode, nSide,
                                                                                                nSize, nOrderType, numLimitPrice, numStopPrice,
                                                                                                dtActivated, nUpperBarrier, nLowerBarrier, sReference, nSourceOrderType, sRemark));
            FXResponse response = new FXResponse();
            NRecord LRecord;
            String sMsg;
            int nReply;

            // A null result set returns an empty FXResponse with Reply at its default of 0, so a
            // missing server reply cannot be told apart from success by Reply alone.
            if (LCreateLimitReply != null)
            {

                // Only the first record of the result set is read. The casts throw if "@Reply",
                // "@TranID" or "@NewTicket" are absent or of another type.
                LRecord = (NRecord)LCreateLimitReply[0];
                nReply = (int)LRecord["@Reply"];
                // The message is looked up before branching, so it is filled in for both success
                // and failure codes.
                sMsg = OrderReplyMessage.GetOrderReplyMessage(nReply, belriNo.iFXDefaults.LANGUAGE);

                if (nReply == 0)
                {
                    LimitOrderReply reply = new LimitOrderReply();

                    reply.nTranID = (long)LRecord["@TranID"];
                    reply.nNewTicket = (long)LRecord["@NewTicket"];

                    response.ObjType = reply.GetType().Name;
                    response.ObjResponse = reply;

                    // The client refresh is triggered only after a successful placement;
                    // blockUntilOrdersUpdate is passed through unchanged.
                    ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
                }
                else
                {
                    response.ObjType = "String";
                }

                response.Reply = nReply;
                response.Message = sMsg;
            }

            return response;
        }
        
        public async Task<global::velveVan.Trade.FXResponse> SetLimitSettle(FXOrderOpen order, decimal nSize,
                                                                                int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated,
                                                                                decimal? nUpperBarrier, decimal? nLowerBarrier, bool blockUntilOrdersUpdate,
                                                                                string sReference, int nSourceOrderType, string sRemark)
        {
            // The open and close overloads differ only in the order type they unpack. Both take
            // the branch code from ControlManager rather than from the order, and .Value throws if
            // nID, nMarketCode or nSide is null.
            return await SetLimitSettle(order.nID.Value, order.sClientCode, ControlManager.BranchCode, order.nMarketCode.Value,
                                        order.nSide.Value, nSize, nOrderType, numLimitPrice, numStopPrice,
                                        dtActivated, nUpperBarrier, nLowerBarrier, blockUntilOrdersUpdate, sReference, nSourceOrderType, sRemark);
        }
        
        #endregion

        #region Close

        public async Task<global::velveVan.Trade.FXResponse> SetLimitSettle(FXOrderConsolidate order, decimal nSize,
                                                                                int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated,
                                                                                decimal? nUpperBarrier, decimal? nLowerBarrier, bool blockUntilOrdersUpdate, 
                                                                                string sReference, int nSourceOrderType, string sRemark)
        {
            return await SetLimitSettle(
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

        public async Task<FXResponse> CancelLimit(FXOrderConsolidate order, bool blockUntilOrdersUpdate)
        {
            FXResponse response = new FXResponse();

            // Cancelling is refused while either an agent or a user password change is pending.
            // The refusal returns Reply -1 without contacting the server.
            if (m_bAgentPassword || m_bUserPassword)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";

                return response;
            }

            // Cancellation uses the order's nLimitOpenID, not nID, and throws if that ID is null.
            int nReply = await LimitOrderWorker.CancelLimitOpen(
                ControlManager, 
                ControlManager.SessionID, 
                ControlManager.UserInfo.bAgent, 
                order.nLimitOpenID.Value, 
                order.sClientCode, 
                ControlManager.BranchCode);

            // This lookup passes an empty language, unlike the placement path, which uses
            // iFXDefaults.LANGUAGE.
            string sMsg = OrderReplyMessage.GetOrderReplyMessage(nReply, "");

            response.Reply = nReply;
            response.Message = sMsg;
            response.ObjType = "String";
            response.ObjResponse = sMsg;

            // Unlike placement, the client refresh here runs whatever reply code came back,
            // including failures.
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            return response;
        }

        #endregion
        
        #endregion
    }
}
