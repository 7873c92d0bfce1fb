/*
 * Two request handlers fetch consolidated order data through LogRetrieveWorker and wrap it in an
 * FXResponse. Each first checks the agent and user password flags; if either is set, it returns
 * Reply -1 with a change-password message and skips the query. Otherwise it awaits the worker with
 * this instance's ControlManager, reads the returned NResultSet row by row into typed records, and
 * returns that list with the success code. ObjType records whether ObjResponse holds a string or a
 * list.
 */
using velveVan.Trade;
using teldaRex.Rec;
using belriNo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;

namespace velveVan
{
    /// <summary>
    /// API functions in this class:
    /// Trade APIs:
    ///     RetrieveConsolidateOrder
    ///     RetrieveConsolidateHistorical
    /// </summary>
    public partial class RequestManager
    {
        public async Task<FXResponse> RetrieveConsolidateOrder()
        {
            FXResponse response = new FXResponse();

            // Either flag is enough to block the request, so data is only fetched when both are
            // false.
            if (m_bAgentPassword || m_bUserPassword)
            {
                //Force change password
                response.Reply = -1;
                response.Message = "Please Change Password First";

                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";

                return response;
            }
            else
            {
                var result = await LogRetrieveWorker.RetrieveConsolidateOrder(this.ControlManager);

                NResultSet rs = result;

                // rs.Size only presets the list's capacity; the entries come from the loop below.
                List<FXOrderConsolidate> lst = new List<FXOrderConsolidate>(rs.Size);

                // Each pass of the loop wraps the current rs.Rec() in one FXOrderConsolidate, so
                // the list gets one entry per row.
                while (rs.Next())
                {
                    lst.Add(new FXOrderConsolidate(rs.Rec()));
                }

                response.Reply = WorkerConstant.SUCCESS_CODE;
                response.Message = WorkerConstant.SUCCESS_MESSAGE;
                response.ObjType = "List<object><FXOrderConsolidate>";
                response.ObjResponse = lst;
            }
            return response;
        }

        public async Task<FXResponse> RetrieveConsolidateHistorical(DateTime dtDateFrom, DateTime dtDateTo)
        {
            FXResponse response = new FXResponse();

            if (m_bAgentPassword || m_bUserPassword)
            {
                //Force change password
                response.Reply = -1;
                response.Message = "Please Change Password First";

                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";

                return response;
            }
            else
            {
                // The dates go to the worker as given; the row handling below matches
                // RetrieveConsolidateOrder but builds FXOrderConsolidateHistorical records.
                var result = await LogRetrieveWorker.RetrieveConsolidateHistoricalOrder(
                    this.ControlManager, dtDateFrom, dtDateTo);

                NResultSet rs = result;

                List<FXOrderConsolidateHistorical> lst = new List<FXOrderConsolidateHistorical>(rs.Size);

                while (rs.Next())
                {
                    lst.Add(new FXOrderConsolidateHistorical(rs.Rec()));
                }

                response.Reply = WorkerConstant.SUCCESS_CODE;
                response.Message = WorkerConstant.SUCCESS_MESSAGE;
                response.ObjType = "List<object><FXOrderConsolidateHistorical>";
                response.ObjResponse = lst;
            }
            return response;
        }
    }
}
