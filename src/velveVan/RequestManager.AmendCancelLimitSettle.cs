/*
 * Amends and cancels limit or stop settle orders for the current session. Both amend overloads
 * take the IDs, client code, market and side from the order, add the branch code from
 * ControlManager and pass everything to SetLimitSettleR. Cancel calls
 * LimitOrderWorker.CancelLimitStop directly, turns its numeric reply into a response, then asks
 * ControlManager to check for client updates.
 */
using System;
using System.Threading.Tasks;
using belriNo;
using teldaRex;
using teldaRex.Rec;
using velveVan.Trade;

namespace velveVan
{
    public partial class RequestManager
    {

        public async Task<FXResponse> AmendLimitSettle(FXLimitOrderSettle order, decimal nSize, int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, bool blockUntilOrdersUpdate, string sReference, int nSourceOrderType, string sRemark)
        {
            // For this order type, nOpenSide is sent as the side without any change.
            return await SetLimitSettleR((long)order.nID, (int)order.nLimitStopID, order.GetClientCode(), ControlManager.BranchCode, (int)order.nMarketCode,
                (int)order.nOpenSide, nSize, nOrderType, numLimitPrice, numStopPrice, blockUntilOrdersUpdate, sReference, nSourceOrderType, sRemark);
        }

        public async Task<FXResponse> AmendLimitSettle(FXOrderConsolidate order, decimal nSize, int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, bool blockUntilOrderUpdate, string sReference, int nSourceOrderType, string sRemark)
        {
            // A limit-settle order is sent with the opposite of its stored side: 0 becomes 1, and
            // any other value becomes 0. For example, nSide 0 with IsLimitSettle true sends 1.
            int nSide;
            if ((int)order.nSide == 0)
                nSide = 1;
            else
                nSide = 0;

            // Other orders keep their own side.
            if(order.IsLimitSettle == false)
            nSide = (int)order.nSide;

            return await SetLimitSettleR((long)order.nID, (int)order.nLimitStopID, order.sClientCode, ControlManager.BranchCode, (int)order.nMarketCode,nSide, nSize, nOrderType, numLimitPrice, numStopPrice, blockUntilOrderUpdate, sReference, nSourceOrderType, sRemark);
        }

        public async Task<FXResponse> CancelLimitSettle(FXOrderConsolidate order, bool blockUntilOrdersUpdate)
        {
            FXResponse response = new FXResponse();
            int nReply;
            string sReply;

            // If either password flag is set, the response is -1 and the worker is never called.
            if (m_bAgentPassword == true || m_bUserPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
                return response;
            }
            else
            {
                nReply = await LimitOrderWorker.CancelLimitStop(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, (long)order.nID, (int)order.nLimitStopID, order.sClientCode, ControlManager.BranchCode);

                // The same reply text fills both Message and ObjResponse.
                sReply = OrderReplyMessage.GetOrderReplyMessage(nReply, "");
                response.Reply = nReply;
                response.Message = sReply;
                response.ObjType = "String";
                response.ObjResponse = sReply;

                // The update check runs only after a cancel attempt, and the caller's blocking
                // choice is passed through.
                ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
                return response;
            }
        }
    }
}
