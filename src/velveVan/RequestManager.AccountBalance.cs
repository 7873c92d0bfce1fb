namespace velveVan
{
    using System;
    using System.Threading.Tasks;
    using velveVan.Trade;
    using teldaRex.Rec;
    using belriNo;

    public partial class RequestManager
    {
        /// <summary>
        /// Returns the nLoginOverrideStatus of the first row, or -1 when there is no result, no
        /// row, or no such column; callers cannot tell these cases apart.
        /// </summary>
        public async Task<int> GetLoginOverrideStatus(string sClientCodes)
        {
            FXResultSet result = await AccountWorker.GetUserSessionOverrideCheckByAgent(this.ControlManager, sClientCodes, this.ControlManager.BranchCode);
            if ((result != null) && result.Next())
            {
                // ContainsColumn returns a nullable bool and .Value is read directly, so a null
                // here throws InvalidOperationException.
                bool? hasStatus = result.ContainsColumn("nLoginOverrideStatus");
                if (hasStatus.Value)
                {
                    return result.GetInt("nLoginOverrideStatus");
                }
            }
            return -1;
        }

        public async Task<FXResponse> GetAccountBalance(string sClientCode, DateTime date)
        {
            FXResponse response = new FXResponse();
            // A pending agent or user password change blocks the query before any server call; the
            // refusal uses Reply -1 with the message also set as a String payload.
            if (this.m_bAgentPassword || this.m_bUserPassword)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
                return response;
            }
            // On success ObjType names the payload type, so callers cast ObjResponse by it.
            FXClientAccountBackDate balance = await AccountWorker.ComputeAccountBalance(this.ControlManager, sClientCode, this.ControlManager.BranchCode, date);
            response.Reply = WorkerConstant.SUCCESS_CODE;
            response.Message = WorkerConstant.SUCCESS_MESSAGE;
            response.ObjType = "FXClientAccountBackDate";
            response.ObjResponse = balance;
            return response;
        }

        public async Task<FXResponse> GetAccountBalanceByPeriod(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            FXResponse response = new FXResponse();
            if (this.m_bAgentPassword || this.m_bUserPassword)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
                return response;
            }
            // The date range is passed through unchecked; a From later than To is left to the
            // worker.
            NResultSet balances = await AccountWorker.ComputeMonthlyBalance(this.ControlManager, sClientCode, this.ControlManager.BranchCode, sDateFrom, sDateTo);
            response.Reply = WorkerConstant.SUCCESS_CODE;
            response.Message = WorkerConstant.SUCCESS_MESSAGE;
            response.ObjType = "NResultSet";
            response.ObjResponse = balances;
            return response;
        }
    }
}
