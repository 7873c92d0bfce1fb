/*
 * Builds FXResponse replies for a trading client's limit-order settlement records and historical
 * trading logs. Each method refuses to run while either password-change flag (m_bUserPassword,
 * then m_bAgentPassword) is set. Otherwise it awaits a worker query scoped to ControlManager's
 * session ID and agent flag. It then walks the returned NResultSet row by row into a typed list
 * and stores that list as the response payload under the success code.
 */
#pragma warning disable
using velveVan.Trade;
using teldaRex;
using teldaRex.Rec;
using belriNo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace velveVan
{
    /// <summary>
    /// This class is a main FX Request handler
    /// </summary>
    public partial class RequestManager
    {
        #region Order
        /// <summary>
        /// Returns the session's limit-order settlement records. The user flag is tested before the
        /// agent flag, but both produce the same -1 reply with a string payload, so a caller cannot
        /// tell which one blocked the request.
        /// </summary>
        public async Task<FXResponse> GetPriceLimitSettle()
        {
            FXResponse response = new FXResponse();
            if (m_bUserPassword)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
            }
            else
            {
                if (m_bAgentPassword)
                {
                    response.Reply = -1;
                    response.Message = "Please Change Password First";
                    response.ObjType = "String";
                    response.ObjResponse = "Please Change Password First";
                }
                else
                {
                    NResultSet oResultSet = await LimitOrderWorker.GetLimitSettleRecord(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent);
                    // Size only presizes the list; the rows themselves come from the Next/Rec loop
                    // below.
                    List<FXLimitOrderSettle> list = new List<FXLimitOrderSettle>(oResultSet.Size);
                    
                    // Next moves the cursor one row forward and returns false when no rows remain,
                    // so an empty result gives an empty list, still reported as success.
                    while(oResultSet.Next())
                    {
                        list.Add(new FXLimitOrderSettle(oResultSet.Rec()));
                    }
                    response.Reply = WorkerConstant.SUCCESS_CODE;
                    response.Message = WorkerConstant.SUCCESS_MESSAGE;
                    // ObjType is a text label telling the client how to read ObjResponse; it must
                    // match the element type put in the list.
                    response.ObjType = "List<object><FXLimitOrderSettle>";
                    response.ObjResponse = list;
                }
            }
            return response;
        }
        #endregion
        #region History
        /// <summary>
        /// Both dates go to the worker as given; this method does not check that dtDateFrom falls
        /// before dtDateTo.
        /// </summary>
        public async Task<FXResponse> GetHistoricalTradingLog(DateTime dtDateFrom, DateTime dtDateTo)
        {
            FXResponse response = new FXResponse();
            if (m_bUserPassword)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
            }
            else
            {
                if (m_bAgentPassword)
                {
                    response.Reply = -1;
                    response.Message = "Please Change Password First";
                    response.ObjType = "String";
                    response.ObjResponse = "Please Change Password First";
                }
                else
                {
                    NResultSet oResultSet = await LogRetrieveWorker.RetrieveHistoricalTradingLog(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, dtDateFrom, dtDateTo);
                    List<FXHistoricalOrder> list = new List<FXHistoricalOrder>(oResultSet.Size);

                    while (oResultSet.Next())
                    {
                        // Rec() is read twice for the same row: once to pull the integer under the
                        // tag nOpenClose for the first constructor argument, and once to hand over
                        // the whole record.
                        list.Add(new FXHistoricalOrder(oResultSet.Rec().GetIntValueByTag("nOpenClose"), oResultSet.Rec()));
                    }
                    response.Reply = WorkerConstant.SUCCESS_CODE;
                    response.Message = WorkerConstant.SUCCESS_MESSAGE;
                    response.ObjType = "List<object><FXHistoricalOrder>";
                    response.ObjResponse = list;
                }
            }
            return response;
        }
        /// <summary>
        /// Looks up historical orders by client code, branch code and nID instead of by date range,
        /// and returns the same FXHistoricalOrder list shape.
        /// </summary>
        public async Task<FXResponse> GetHistoricalTradingLogQ(string sClientCode, int nBranchCode, long nID)
        {
            FXResponse response = new FXResponse();
            if (m_bUserPassword)
            {
                // On this blocked path only Message is set, so Reply, ObjType and ObjResponse keep
                // whatever values the FXResponse constructor gave them.
                response.Message = "Please Change Password First";
            }
            else
            {
                if (m_bAgentPassword)
                {
                    response.Message = "Please Change Password First";
                }
                else
                {
                    NResultSet oResultSet = await LogRetrieveWorker.RetrieveHistoricalTradingLogByNID(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, sClientCode, nBranchCode, nID);
                    List<FXHistoricalOrder> list = new List<FXHistoricalOrder>(oResultSet.Size);

                    while (oResultSet.Next())
                    {
                        list.Add(new FXHistoricalOrder(oResultSet.Rec().GetIntValueByTag("nOpenClose"), oResultSet.Rec()));
                    }
                    response.Reply = WorkerConstant.SUCCESS_CODE;
                    response.Message = WorkerConstant.SUCCESS_MESSAGE;
                    response.ObjType = "List<object><FXHistoricalOrder>";
                    response.ObjResponse = list;
                }
            }
            return response;
        }
        #endregion
    }
}
