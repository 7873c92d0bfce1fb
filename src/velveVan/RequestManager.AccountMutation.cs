/*
 * Two request handlers fetch account data through AccountWorker and return the first table of the
 * result as a DataTable inside an FXResponse. GetAccountMutation passes the control manager's
 * branch code and a report type, then replaces the data with a -1 reply when either password flag
 * is set. GetPLMutation passes zero in that argument position and has no password check.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using belriNo;
using System.Data.Common;
using teldaRex.Rec;
using System.Security.Principal;
using RS = Localization.Localizer;

namespace velveVan
{
    public partial class RequestManager
    {
        public async Task<Trade.FXResponse> GetAccountMutation(
            string sClientCode, 
            DateTime sDateFrom,
            DateTime sDateTo,
            int ReportType)
        {
            Trade.FXResponse response = new Trade.FXResponse();
            // The worker query is awaited before the password flags are checked, so it runs even
            // when the caller then gets the change-password reply.
            NResultSet resultSet = await AccountWorker.GetAccountMutation(
                ControlManager,
                sClientCode,
                ControlManager.BranchCode,
                sDateFrom,
                sDateTo,
                ReportType);
            if (m_bAgentPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
            }
            else if (m_bUserPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
            }
            else
            {
                response.Reply = WorkerConstant.SUCCESS_CODE;
                response.Message = WorkerConstant.SUCCESS_MESSAGE;
                response.ObjType = "DataTable";
                // Only Tables[0] is returned; any further tables in the result set are dropped.
                response.ObjResponse = resultSet.ResultData.Tables[0];
            }
            return response;
        }

        public async Task<Trade.FXResponse> GetPLMutation(
          string sClientCode,
          DateTime sDateFrom,
          DateTime sDateTo)
        {
            Trade.FXResponse response = new Trade.FXResponse();
            // The literal 0 takes the argument position where GetAccountMutation passes the branch
            // code.
            NResultSet resultSet = await AccountWorker.GetPLMutation(
                ControlManager,
                sClientCode,
                0,
                 sDateFrom,
                sDateTo);

            response.Reply = WorkerConstant.SUCCESS_CODE;
            response.Message = WorkerConstant.SUCCESS_MESSAGE;
            response.ObjType = "DataTable";
            response.ObjResponse = resultSet.ResultData.Tables[0];
            
            return response;
        }
    }
}
