/*
 * Fetches the forex product list and the limit-order open and settle histories for the current
 * session, wrapping each result in an FXResponse. Each request first checks the m_bAgentPassword
 * and m_bUserPassword flags. If either flag is set, it returns reply -1 with a change-password
 * message and does not query. Otherwise LogRetrieveWorker supplies an NResultSet, and each of its
 * NRecords becomes an item object. The ObjType string names the type of the payload for the
 * caller.
 */
using velveVan.Trade;
using teldaRex.Rec;
using belriNo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace velveVan
{
    public partial class RequestManager
    {

        public async Task<FXResponse> GetForexProductList(DateTime dtDateAdded)
        {
            // Uses the logged-in user's code as the client code, so ControlManager.UserInfo must
            // be set before this overload is called.
            return await GetForexProductList(dtDateAdded, ControlManager.UserInfo.sUserCode);
        }


        public async Task<FXResponse> GetForexProductList(DateTime dtDateAdded, string sClientCode)
        {
            FXResponse oReturnValue = null;

            bool bFalseCondition = false;
            // The body runs exactly once because bFalseCondition stays false, and break acts as an
            // early jump to the return when a password change is pending.
            do
            {
                oReturnValue = new FXResponse();
                if (m_bAgentPassword || m_bUserPassword)
                {
                    oReturnValue.Reply = -1;
                    oReturnValue.Message = "Please Change Password First";
                    oReturnValue.ObjType = "String";
                    oReturnValue.ObjResponse = "Please Change Password First";
                    break;
                }
                NResultSet rsRecord = await LogRetrieveWorker.GetForexProductList(ControlManager, dtDateAdded, sClientCode, ControlManager.BranchCode);
                // Size only presizes the capacity. Records are read by advancing Next until it
                // returns false, so an empty result set yields an empty list with a success reply.
                List<FXForexProduct> oRequestItems = new List<FXForexProduct>(rsRecord.Size);
                while (rsRecord.Next())
                {
                    oRequestItems.Add(new FXForexProduct(rsRecord.Rec() as NRecord));
                }
                oReturnValue.Reply = WorkerConstant.SUCCESS_CODE;
                oReturnValue.Message = WorkerConstant.SUCCESS_MESSAGE;
                oReturnValue.ObjType = "List<FXForexProduct>";
                oReturnValue.ObjResponse = oRequestItems;
            } while (bFalseCondition);
            return oReturnValue;
        }


        public async Task<FXResponse> GetLimitOpenLog(DateTime dtDateFrom, DateTime dtDateTo)
        {
            // This is the same password gate as in the other requests, written as an early return
            // instead of a one-pass loop.
            if (m_bAgentPassword || m_bUserPassword)
                return new FXResponse(-1, "Please Change Password First", "String", "Please Change Password First");
            // The session ID and the user's agent flag are passed to the worker along with the
            // unchanged date range.
            NResultSet rsRecord = await LogRetrieveWorker.RetrieveLimitOpenOrderHistory(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, dtDateFrom, dtDateTo);
            List<FXLimitOrderOpen> oRequestItems = new List<FXLimitOrderOpen>(rsRecord.Size);
            while (rsRecord.Next())
            {
                oRequestItems.Add(new FXLimitOrderOpen(rsRecord.Rec() as NRecord));
            }
            return new FXResponse(WorkerConstant.SUCCESS_CODE, WorkerConstant.SUCCESS_MESSAGE, "List<object><FXLimitOrderOpen>", oRequestItems);
        }

        public async Task<FXResponse> GetLimitOrderSettleHistory(DateTime dtDateFrom, DateTime dtDateTo)
        {
            FXResponse oReturnValue = null;
            bool bFalseCondition = false;
            do
            {
                oReturnValue = new FXResponse();
                if (m_bAgentPassword || m_bUserPassword)
                {
                    oReturnValue.Reply = -1;
                    oReturnValue.Message = "Please Change Password First";
                    oReturnValue.ObjType = "String";
                    oReturnValue.ObjResponse = "Please Change Password First";
                    break;
                }
                // Settle history is read through RetrieveLimitStopOrderHistory, and the list is
                // then filled the same way as the open-order log.
                NResultSet rsRecord = await LogRetrieveWorker.RetrieveLimitStopOrderHistory(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, dtDateFrom, dtDateTo);
                List<FXLimitOrderSettle> oRequestItems = new List<FXLimitOrderSettle>(rsRecord.Size);
                while (rsRecord.Next())
                {
                    oRequestItems.Add(new FXLimitOrderSettle(rsRecord.Rec() as NRecord));
                }
                oReturnValue.Reply = WorkerConstant.SUCCESS_CODE;
                oReturnValue.Message = WorkerConstant.SUCCESS_MESSAGE;
                oReturnValue.ObjType = "List<object><FXLimitOrderSettle>";
                oReturnValue.ObjResponse = oRequestItems;
            } while (bFalseCondition);
            return oReturnValue;
        }
    }
}
