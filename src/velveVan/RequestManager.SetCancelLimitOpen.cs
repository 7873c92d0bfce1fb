/*
 * Sets and cancels limit-open orders through LimitOrderWorker, using the session ID and agent flag
 * held by ControlManager. Both methods refuse to act while a password change is pending, and both
 * return an FXResponse. After the worker call, each asks ControlManager to refresh client data,
 * and can block until orders update.
 */
using velveVan.Trade;
using teldaRex;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using System;
using System.Threading.Tasks;
using RS = Localization.Localizer;
using jaldaNia;

namespace velveVan
{
    public partial class RequestManager
    {

        public async Task<FXResponse> SetLimitOpenWithSLTP(long nLimitOpenID, string sClientCode, int nBranchCode, int nMarketCode, int nSide, decimal nSize, int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, decimal? numStopLoss, decimal? numTakeProfit, DateTime? dtActivated, decimal? numUpperBarrier, decimal? numLowerBarrier, bool blockUntilOrdersUpdate = false, string sReference = "", int nSourceOrderType = 0, string sRemark = "")
        {
            FXResponse objResponse = new FXResponse();

            // The pending-password guard returns Reply -1 before the worker is ever called, so
            // nothing reaches the server.
            if (m_bAgentPassword || m_bUserPassword)
            {
                objResponse.Reply = -1;
                objResponse.Message = "Please Change Password First";
                objResponse.ObjType = "String";
                objResponse.ObjResponse = "Please Change Password First";
                return objResponse;
            }

            var nResultSet = await LimitOrderWorker.SetLimitOpenWithSLTPEx(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, nLimitOpenID, sClientCode, nBranchCode, nMarketCode, nSide, nSize, nOrderType, numLimitPrice, numStopPrice, numStopLoss, numTakeProfit, dtActivated, numUpperBarrier, numLowerBarrier, sReference,nSourceOrderType, sRemark);

            string sMSG;
            // Only the first record of the result set is read, and Next() must advance to it
            // before Rec().
            nResultSet.Next();
            var rc = nResultSet.Rec();
            sMSG = rc.ContainsTag("sMessage") ? rc.GetStringValueByTag("sMessage") : null;

            // A missing nReply tag is treated as reply -1.
            int nReply = rc.ContainsTag("nReply") ? rc.GetIntValueByTag("nReply").Value : -1;
            // Only positive reply codes are mapped through OrderReplyMessage, which receives the
            // server text; zero or negative codes keep the server text unchanged.
            sMSG = nReply > 0 ? OrderReplyMessage.GetOrderReplyMessage(nReply, sMSG) : sMSG;

            int? nLimitVariation = rc.ContainsTag("nLimitVariation") ? rc.GetIntValueByTag("nLimitVariation") : null;
            // A "%1" placeholder in the message takes the limit variation, so variation 5 turns
            // "within %1 pips" into "within 5 pips". Without a variation the placeholder is
            // removed, and a null message stays null.
            if (nLimitVariation != null)
            {
                sMSG = sMSG?.Replace("%1", nLimitVariation.ToString());
            }
            else
            {
                sMSG = sMSG?.Replace("%1", "");
            }

            // Result, ticket and variation stay null when their tags are absent from the record.
            LimitOrderReply objLimitOrderReply = new LimitOrderReply();
            objLimitOrderReply.Result = rc.ContainsTag("nResult") ? rc.GetIntValueByTag("nResult") : null; ;
            objLimitOrderReply.Reply = nReply;
            objLimitOrderReply.Message = sMSG;
            objLimitOrderReply.Ticket = rc.ContainsTag("nTicket") ? rc.GetIntValueByTag("nTicket") : null;
            objLimitOrderReply.LimitVariation = nLimitVariation;
            objResponse.Reply = nReply;
            objResponse.Message = sMSG;
            objResponse.ObjType = "LimitOrderReply";
            objResponse.ObjResponse = objLimitOrderReply;

            // The refresh runs whatever the reply was, failures included.
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            return objResponse;
        }

        public async Task<FXResponse> CancelLimitOpen(FXLimitOrderOpen order, bool blockUntilOrdersUpdate = false)
        {
            FXResponse objResponse = new FXResponse();

            if (m_bAgentPassword || m_bUserPassword)
            {
                objResponse.Reply = -1;
                objResponse.Message = "Please Change Password First";
                objResponse.ObjType = "String";
                objResponse.ObjResponse = "Please Change Password First";
                return objResponse;
            }

            // The branch comes from ControlManager, not from the order, and the order's ID is cast
            // to long.
            int nReply = await LimitOrderWorker.CancelLimitOpen(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, (long)order.nLimitOpenID, order.GetClientCode(), ControlManager.BranchCode);

            objResponse.ObjType = "String";
            // Unlike the set path, every cancel reply code, even non-positive ones, is mapped,
            // using an empty default text.
            string sMSG = OrderReplyMessage.GetOrderReplyMessage(nReply, "");
            objResponse.Reply = nReply;
            objResponse.Message = sMSG;
            objResponse.ObjResponse = sMSG;

            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            return objResponse;
        }

    }
}
