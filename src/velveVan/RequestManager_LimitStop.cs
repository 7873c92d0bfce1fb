/*
 * Cancels a limit or stop instruction by passing the order's ID, limit-stop ID and client code,
 * with the session, agent flag and branch, to LimitOrderWorker.CancelLimitStop, then returns the
 * reply text as a string response. The password checks and the client-update refresh match
 * DebitRemark.
 */
using velveVan.Trade;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using System;
using System.Threading.Tasks;

namespace velveVan
{
    public partial class RequestManager
    {
        public async Task<FXResponse> CancelLimitStop(FXLimitOrderSettle order, bool blockUntilOrdersUpdate)
        {
            FXResponse ret = new FXResponse();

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

            // nID is cast to long and nLimitStopID to int, and the branch comes from
            // ControlManager rather than from the order.
            int nReply = await LimitOrderWorker.CancelLimitStop(
                this.ControlManager, this.ControlManager.SessionID,
                this.ControlManager.UserInfo.bAgent, 
                (long)order.nID, (int)order.nLimitStopID, order.GetClientCode(), 
                this.ControlManager.BranchCode);

            // Every reply code, zero and negative included, goes through GetOrderReplyMessage with
            // an empty default message.
            string sMsg = OrderReplyMessage.GetOrderReplyMessage(nReply, "");
            ret.Reply = nReply;
            ret.Message = sMsg;
            ret.ObjType = "String";
            ret.ObjResponse = sMsg;
            this.ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
            return ret;
        }
    }
}
