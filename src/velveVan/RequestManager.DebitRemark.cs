/*
 * Submits a limit or stop settle instruction through LimitOrderWorker.SetLimitSettleEx and turns
 * the first record it returns into an FXResponse that carries a LimitOrderReply. When either
 * password-change flag is set, the request is refused with Reply -1 and nothing is sent to the
 * worker. Once the reply is built, ControlManager is asked to check for client updates, and
 * blockUntilOrdersUpdate decides whether that call waits for orders.
 */
using velveVan.Trade;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;
using System;
using System.Threading.Tasks;

namespace velveVan
{
    /// <summary>
    /// RequestManager is the unit wrapper for handling request.
    /// </summary>
    public partial class RequestManager
    {
        /// <summary>
        /// Submit a limit / stop settle instruction.
        /// Method Async. 
        /// Wait the execution result and format the returned value to client accordingly
        /// </summary>
        /// <param name="nID"></param>
        /// <param name="sClientCode"></param>
        /// <param name="nBranchCode"></param>
        /// <param name="nMarketCode"></param>
        /// <param name="nSide"></param>
        /// <param name="nSize"></param>
        /// <param name="nOrderType"></param>
        /// <param name="numLimitPrice"></param>
        /// <param name="numStopPrice"></param>
        /// <param name="dtActivated"></param>
        /// <param name="nUpperBarrier"></param>
        /// <param name="nLowerBarrier"></param>
        /// <param name="blockUntilOrdersUpdate"></param>
        /// <param name="sReference"></param>
        /// <param name="nSourceOrderType"></param>
        /// <param name="sRemark"></param>
        /// <returns></returns>
        public async Task<FXResponse> DebitRemark(
            long nID, 
            string sClientCode, 
            int nBranchCode, 
            int nMarketCode, 
            int nSide, 
            decimal nSize, 
            int nOrderType, 
            decimal? numLimitPrice,
            decimal? numStopPrice,
            DateTime? dtActivated,
            decimal? nUpperBarrier,
            decimal? nLowerBarrier,
            bool blockUntilOrdersUpdate,
            string sReference, 
            int nSourceOrderType,
            string sRemark
            )
        {
            FXResponse ret = new FXResponse();

            // The agent flag and the user flag give the same -1 reply and message, and both return
            // before any call to the worker.
            if (this.m_bAgentPassword)
            {
                ret.Reply = -1;
                ret.Message = "Please Change Password First";
                ret.ObjType = "String";
                ret.ObjResponse = "Please Change Password First";
                return ret;
            }
            else if (this.m_bUserPassword)
            {
                ret.Reply = -1;
                ret.Message = "Please Change Password First";
                ret.ObjType = "String";
                ret.ObjResponse = "Please Change Password First";
                return ret;
            }

            // The session and agent flag come from ControlManager and the caller's arguments pass
            // through unchanged, while the fifth argument is always -1.
            NResultSet rs = await LimitOrderWorker.SetLimitSettleEx(
                this.ControlManager, this.ControlManager.SessionID, this.ControlManager.UserInfo.bAgent, nID, -1,
                sClientCode, nBranchCode, nMarketCode, nSide, nSize, nOrderType,
                numLimitPrice, numStopPrice, dtActivated, nUpperBarrier, nLowerBarrier,
                sReference,
                nSourceOrderType,
                sRemark);

            // Only the first record of the result set is read and the rest are not looked at.
            rs.Next();
            NRecord nr = rs.Rec();
            string sMsg = nr.ContainsTag("sMessage") ? nr.GetStringValueByTag("sMessage") : null;
            // A missing nReply tag counts as -1, so the reply is treated as not positive. Only
            // positive codes are turned into text by OrderReplyMessage, which also gets the
            // server's own message, while zero and negative codes keep the raw message.
            int nRetVal = nr.ContainsTag("nReply") ? nr.GetIntValueByTag("nReply").Value : -1;
            if (nRetVal > 0)
                sMsg = OrderReplyMessage.GetOrderReplyMessage(nRetVal, sMsg);

            // The %1 placeholder is filled with the limit variation, so a value of 5 turns "... %1
            // ..." into "... 5 ...", or it is removed when the tag is absent. A null message stays
            // null.
            int? nLimitVariation = nr.ContainsTag("nLimitVariation") ? nr.GetIntValueByTag("nLimitVariation") : null;
            if (nLimitVariation.HasValue)
                sMsg = sMsg?.Replace("%1", nLimitVariation.ToString());
            else
                sMsg = sMsg?.Replace("%1", ""); /// no limit variation info

            // Result and Ticket stay null when their tags are missing, and Reply and Message
            // repeat the values written to the outer response.
            LimitOrderReply reply = new LimitOrderReply();
            reply.Result = nr.ContainsTag("nResult") ? nr.GetIntValueByTag("nResult") : null;
            reply.Reply = nRetVal;
            reply.Message = sMsg;
            reply.Ticket = nr.ContainsTag("nTicket") ? nr.GetIntValueByTag("nTicket") : null;
            reply.LimitVariation = nLimitVariation;

            ret.Reply = nRetVal;
            ret.Message = sMsg;
            ret.ObjType = "LimitOrderReply";
            ret.ObjResponse = reply;

            // This runs only on the path that reached the worker, after the response is complete.
            this.ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
            return ret;
        }
    }
}
