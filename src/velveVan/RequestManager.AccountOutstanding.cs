/*
 * Wraps account outstanding-order queries in an FXResponse envelope for callers. Each method first
 * checks the agent and user password-change flags, and if either is set it returns Reply -1 with a
 * change-password message without sending any request. Otherwise it awaits an AccountWorker fetch
 * for the client, branch and date, and returns the list with the success code and message. The
 * methods differ only in whether the branch comes from ControlManager or from the caller, and in
 * whether open or consolidated orders are fetched.
 */
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Uses the branch ControlManager holds at call time, so the result follows whatever branch
        /// that object reports then.
        /// </summary>
        public async Task<Trade.FXResponse> GetAccountOutstanding(
            string sClientCode,
            DateTime date)
        {
            Trade.FXResponse response = new Trade.FXResponse();

            // The agent flag is checked before the user flag, but both branches build the same
            // response, so their order does not change the result.
            if (m_bAgentPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
            }
            else if (m_bUserPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
            }
            else
            {
                // An exception from the fetch is not caught here, so it faults the returned task
                // instead of producing a Reply -1 response.
                List<FXOrderOpen> outstanding = await AccountWorker.GetOutstandingOrders(
                    ControlManager,
                    sClientCode,
                    ControlManager.BranchCode,
                    date);

                response.Reply = WorkerConstant.SUCCESS_CODE;
                response.Message = WorkerConstant.SUCCESS_MESSAGE;
                // ObjType is a text label telling the caller how to cast ObjResponse, so it must
                // match the list type assigned below.
                response.ObjType = "List<object><FXOrderOpen>";
                response.ObjResponse = outstanding;
            }
            return response;
        }

        /// <summary>
        /// Same as the overload above except that the caller supplies the branch code, which lets
        /// the query target a branch other than ControlManager.BranchCode.
        /// </summary>
        public async Task<Trade.FXResponse> GetAccountOutstanding(
            string sClientCode,
            int nBranchCode,
            DateTime date)
        {
            Trade.FXResponse response = new Trade.FXResponse();

            if (m_bAgentPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
            }
            else if (m_bUserPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
            }
            else
            {
                List<FXOrderOpen> outstanding = await AccountWorker.GetOutstandingOrders(
                    ControlManager,
                    sClientCode,
                    nBranchCode,
                    date);

                response.Reply = WorkerConstant.SUCCESS_CODE;
                response.Message = WorkerConstant.SUCCESS_MESSAGE;
                response.ObjType = "List<object><FXOrderOpen>";
                response.ObjResponse = outstanding;
            }
            return response;
        }

        public async Task<Trade.FXResponse> GetAccountConsolidateOutstanding(
            string sClientCode,
            DateTime date)
        {
            Trade.FXResponse response = new Trade.FXResponse();

            if (m_bAgentPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
            }
            else if (m_bUserPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
            }
            else
            {
                // Consolidated orders come back as FXOrderConsolidate items, so the ObjType label
                // set below differs from the one in the open-order overloads.
                List<FXOrderConsolidate> outstanding = await AccountWorker.GetConsolidateOutstandingOrders(
                    ControlManager,
                    sClientCode,
                    ControlManager.BranchCode,
                    date);

                response.Reply = WorkerConstant.SUCCESS_CODE;
                response.Message = WorkerConstant.SUCCESS_MESSAGE;
                response.ObjType = "List<object><FXOrderConsolidate>";
                response.ObjResponse = outstanding;
            }
            return response;
        }
    }
}
