/*
 * Two asynchronous request handlers that wrap worker calls into FXResponse objects: one logs in a
 * client, the other submits a limit or stop settle order. Each first refuses the request with
 * Reply -1 while a password change is pending. Otherwise it awaits the matching worker using the
 * session data held by ControlManager, then turns the worker's reply code into a message. Both
 * then ask ControlManager to check for client updates, passing the caller's blocking flag, before
 * returning.
 */
using System;
using System.Threading.Tasks;

using QuoteClient;

using velveVan;
using velveVan.Trade;
using belriNo;
using teldaRex.Rec;
using jaldaNia;

namespace velveVan
{
    public partial class RequestManager
    {

		/// <summary>
		/// XAPI Login method
		/// </summary>
		/// <returns>FXResponse type</returns>
        public async Task<FXResponse> LoginClientR(string sClientCode, string sPassword, bool blockUntilOrdersUpdate)
        {
            FXResponse oResponse = new FXResponse();

            // The agent and user flags give the same refusal; either one stops the request before
            // any worker call.
            if (m_bAgentPassword)
            {
                oResponse.Reply = -1;
                oResponse.Message = "Please Change Password First";
                oResponse.ObjType = "String";
                oResponse.ObjResponse = "Please Change Password First";
                return oResponse;
            }
            else if (m_bUserPassword)
            {
                oResponse.Reply = -1;
                oResponse.Message = "Please Change Password First";
                oResponse.ObjType = "String";
                oResponse.ObjResponse = "Please Change Password First";
                return oResponse;
            }

            // The worker returns a numeric reply code rather than a response object, and the code
            // alone decides what follows.
            int nReply = await AccountWorker.LoginClientByAgent(ControlManager, ControlManager.SessionID, sClientCode, ControlManager.BranchCode, sPassword);

            if (nReply == 1)
            {
                // The user is re-authenticated only when the reply is exactly 1. Every other code
                // skips this step but still produces a response.
                await ControlManager.AuthUser(false, false);
            }

            // The message is looked up from the reply code, so failed logins also carry readable
            // text.
            string sMessage = AccountWorkerReply.GetLoginClientMessage(nReply);

            oResponse.Reply = nReply;
            oResponse.Message = sMessage;
            oResponse.ObjResponse = sMessage;
            oResponse.ObjType = "String";

            // The update check runs after both successful and failed logins.
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
            return oResponse;
        }

        /// <summary>
		/// XAPI SetLimitSettle
		/// </summary>
		/// <returns>FXResponse type</returns>
        public async Task<FXResponse> SetLimitSettleR(long nID, int nLimitStopID, string sClientCode, int nBranchCode, int nMarketCode, int nOpenSide, decimal nSize, int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, bool blockUntilOrdersUpdate, string sReference, int nSourceOrderType, string sRemark)
        {
            FXResponse oResponse = new FXResponse();

            if (m_bAgentPassword)
            {
                oResponse.Reply = -1;
                oResponse.Message = "Please Change Password First";
                oResponse.ObjType = "String";
                oResponse.ObjResponse = "Please Change Password First";
                return oResponse;
            }
            else if (m_bUserPassword)
            {
                oResponse.Reply = -1;
                oResponse.Message = "Please Change Password First";
                oResponse.ObjType = "String";
                oResponse.ObjResponse = "Please Change Password First";
                return oResponse;
            }

            NResultSet oData = await LimitOrderWorker.SetLimitSettleEx(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, nID, nLimitStopID, sClientCode, nBranchCode, nMarketCode, nOpenSide, nSize, nOrderType, numLimitPrice, numStopPrice, null, null, null, sReference, nSourceOrderType, sRemark);
            LimitOrderReply oReply = new LimitOrderReply();

            // Next() moves the cursor onto the first record before Rec() is read. Only that one
            // record is used.
            oData.Next();
            NRecord oRec = oData.Rec();
            oReply.Result = oRec.ContainsTag("nResult") ? oRec.GetIntValueByTag("nResult") : null;

            string sMessage = oRec.ContainsTag("sMessage") ? oRec.GetStringValueByTag("sMessage") : null;
            // A record with no nReply tag is treated as reply -1.
            int nReply = oRec.ContainsTag("nReply") ? oRec.GetIntValueByTag("nReply").Value : -1;
            // Only positive codes are mapped through OrderReplyMessage, with the server's text
            // passed along. For zero or negative codes the raw text is kept, and that text may be
            // null.
            sMessage = nReply > 0 ? OrderReplyMessage.GetOrderReplyMessage(nReply, sMessage) : sMessage;
            oReply.Reply = nReply;

            int? nVar = oRec.ContainsTag("nLimitVariation") ? oRec.GetIntValueByTag("nLimitVariation") : null;

            // The message's "%1" placeholder takes the limit variation when one is present. For
            // example, a variation of 5 turns "%1" into "5". When there is no variation, the
            // placeholder is removed.
            if (nVar != null)
            {
                sMessage = sMessage?.Replace("%1", nVar.ToString());
            }
            else
            {
                sMessage = sMessage?.Replace("%1", "");
            }

            oReply.Ticket = oRec.ContainsTag("nTicket") ? oRec.GetIntValueByTag("nTicket") : null;
            oReply.LimitVariation = nVar;

            oReply.Message = sMessage;
            oResponse.Reply = nReply;
            oResponse.Message = sMessage;

            // The whole LimitOrderReply is returned as the payload, and ObjType names its type for
            // the caller.
            oResponse.ObjResponse = oReply;
            oResponse.ObjType = "LimitOrderReply";
            
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
            return oResponse;
        }
    }
}
