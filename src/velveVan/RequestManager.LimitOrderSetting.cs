/*
 * Handles limit and stop order requests for the session's client: one method submits a combined
 * hedge-settle order and turns each result record into a response, the other lists the open limit
 * orders. Both stop early with a -1 reply while either password-change flag is set. Settling goes
 * through MarketOrderWorker and then forces a client update check. Querying goes through
 * LimitOrderWorker and wraps each record in FXLimitOrderOpen. Both read the session, the agent
 * flag and, for settling, the branch code from ControlManager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using velveVan.Trade;
using teldaRex.Rec;
using belriNo;
namespace velveVan
{
    public partial class RequestManager
    {
        /// <summary>
        /// Returns one FXResponse per record from the settle call, or a one-element list with Reply
        /// -1 when a password change is pending. The string parameters go to
        /// CombineHedgeSettleOrder unchanged; this method does not check their format.
        /// </summary>
        public async Task<List<FXResponse>> LimitOrderSettingAsync(string sClientCode, int nMarketCode, decimal? numSettleBidPrice, decimal? numSettleAskPrice, string nIDs, string sSettleSizes, string sLimitStopCancels, string sAllLimitStopIDs, string sAllReduceToSizes, bool blockUntilOrdersUpdate, int nSourceOrderType, string sRemark)
        {
            List<FXResponse> lstObjResponse = new List<FXResponse>();
            #region "Validation check"
            // The agent and user checks return identical messages, so a caller cannot tell which
            // flag blocked the request.
            if (m_bAgentPassword == true)
            {
                FXResponse fxError = new FXResponse();
                fxError.Reply = -1;
                fxError.Message = "Please Change Password First";
                fxError.ObjType = "String";
                fxError.ObjResponse = "Please Change Password First";
                lstObjResponse.Add(fxError);
                return lstObjResponse;
            }
            if (m_bUserPassword == true)
            {
                FXResponse fxError = new FXResponse();
                fxError.Reply = -1;
                fxError.Message = "Please Change Password First";
                fxError.ObjType = "String";
                fxError.ObjResponse = "Please Change Password First";
                lstObjResponse.Add(fxError);
                return lstObjResponse;
            }
            #endregion
            NResultSet nResultList = await MarketOrderWorker.CombineHedgeSettleOrder(this.ControlManager, this.ControlManager.SessionID, this.ControlManager.UserInfo.bAgent, this.ControlManager.BranchCode, sClientCode, nMarketCode, numSettleBidPrice, numSettleAskPrice, nIDs, sSettleSizes, sLimitStopCancels, sAllLimitStopIDs, sAllReduceToSizes, nSourceOrderType, sRemark);
            // Both values are overwritten for each record, so nothing carries over from one
            // record's reply to the next.
            int nReply = 0;
            string sMessage = "";

            while (nResultList.Next())
            {
                NRecord nRecord = nResultList.Rec();

                // A missing sMessage tag gives null rather than an empty string.
                sMessage = nRecord.ContainsTag("sMessage") ? nRecord.GetStringValueByTag("sMessage") : null;

                // A record with no nReply tag counts as a failed reply of -1.
                if (nRecord.ContainsTag("nReply"))
                {
                    nReply = nRecord.GetIntValueByTag("nReply").Value;
                }
                else
                {
                    nReply = -1;
                }

                // Only positive replies are mapped through GetOrderReplyMessage; zero and negative
                // replies keep the message as returned, for example a -1 from a missing tag.
                if (nReply > 0)
                {
                    sMessage = OrderReplyMessage.GetOrderReplyMessage(nReply, sMessage);
                }

                MarketOrderReply limitMarketorderReply = new MarketOrderReply();
                limitMarketorderReply.Reply = nReply;
                limitMarketorderReply.Message = sMessage;
                // Each optional field stays null when its tag is absent, so consumers must handle
                // nulls field by field.
                limitMarketorderReply.Result = nRecord.ContainsTag("nResult") ? nRecord.GetIntValueByTag("nResult") : null;
                limitMarketorderReply.Manual = nRecord.ContainsTag("bManual") ? nRecord.GetBooleanValueByTag("bManual") : null;
                limitMarketorderReply.Order = nRecord.ContainsTag("nOrder") ? nRecord.GetIntValueByTag("nOrder") : null;
                limitMarketorderReply.SettlePrice = nRecord.ContainsTag("numSettlePrice") ? nRecord.GetDecimalValueByTag("numSettlePrice") : null;
                limitMarketorderReply.SettleSize = nRecord.ContainsTag("nSettleSize") ? nRecord.GetDecimalValueByTag("nSettleSize") : null;
                limitMarketorderReply.ID = nRecord.ContainsTag("nID") ? nRecord.GetLongValueByTag("nID") : null;
                FXResponse fxResponse = new FXResponse();
                fxResponse.Reply = nReply;
                fxResponse.Message = sMessage;
                fxResponse.ObjType = "MarketOrderReply";
                fxResponse.ObjResponse = limitMarketorderReply;
                lstObjResponse.Add(fxResponse);
            }
            // Runs after all records are processed, even when none came back;
            // blockUntilOrdersUpdate lets the caller choose whether to wait for orders to refresh.
            this.ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
            return lstObjResponse;
        }

        /// <summary>
        /// Get all the limit and stop orders open for the client
        /// </summary>
        public async Task<FXResponse> QueryLimitOrderInformationAsync()
        {
            FXResponse fxResponse = new FXResponse();
            #region "Validation check"
            if (m_bAgentPassword == true)
            {
                fxResponse.Reply = -1;
                fxResponse.Message = "Please Change Password First";
                fxResponse.ObjType = "String";
                fxResponse.ObjResponse = "Please Change Password First";
                return fxResponse;
            }
            if (m_bUserPassword == true)
            {
                fxResponse.Reply = -1;
                fxResponse.Message = "Please Change Password First";
                fxResponse.ObjType = "String";
                fxResponse.ObjResponse = "Please Change Password First";
                return fxResponse;
            }
            #endregion
            // No client code is passed, so the session decides whose open orders are returned.
            NResultSet nResultList = await LimitOrderWorker.GetLimitOpenRecord(this.ControlManager, this.ControlManager.SessionID, this.ControlManager.UserInfo.bAgent);
            // Presizing the list from the result set's Size avoids regrowth while records are
            // added.
            List<FXLimitOrderOpen> lstLimitOrder = new List<FXLimitOrderOpen>(nResultList.Size);
            while (nResultList.Next())
            {
                lstLimitOrder.Add(new FXLimitOrderOpen(nResultList.Rec()));
            }

            // Success is reported whenever the worker returns, including when the list is empty.
            fxResponse.Reply = WorkerConstant.SUCCESS_CODE;
            fxResponse.Message = WorkerConstant.SUCCESS_MESSAGE;
            fxResponse.ObjType = "List<object><FXLimitOrderOpen>";
            fxResponse.ObjResponse = lstLimitOrder;

            return fxResponse;
        }
    }
}
