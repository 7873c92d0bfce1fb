/*
 * Serves four client order queries: outstanding, settled, consolidated outstanding and
 * consolidated historical. Each one is either over a date range or for a single date. Every method
 * first checks the shared m_bUserPassword and m_bAgentPassword flags, and if either is set it
 * returns a -1 reply asking for a password change without fetching anything. Otherwise it awaits
 * an AccountWorker call, passing ControlManager and its BranchCode along with the client code. It
 * then wraps the result in an FXResponse with the success code, the success message and a type
 * label in ObjType.
 */
using belriNo;
using jaldaNia;
using RS = Localization.Localizer;
using zalleVan;
using teldaRex.Rec;
using velveVan.Trade;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using zalviVo;
using static velveVan.WorkerConstant;
// ReSharper disable InconsistentNaming

namespace velveVan
{
    public partial class RequestManager
    {
        /// <summary>
        /// Builds a new FXResponse per call and fetches the client's open-position statement for
        /// the sDateFrom to sDateTo range, scoped to the control manager's branch.
        /// </summary>
        public async Task<FXResponse> RequestOutstandingOrderByPeriod(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            var oFXResponse = new FXResponse();
            // The user flag is tested before the agent flag, but both branches fill identical
            // fields, so a caller cannot tell which flag blocked the request.
            if (m_bUserPassword)
            {
                oFXResponse.Reply = -1;
                oFXResponse.Message = "Please Change Password First";
                oFXResponse.ObjType = "String";
                oFXResponse.ObjResponse = "Please Change Password First";
            }
            else if (m_bAgentPassword)
            {
                oFXResponse.Reply = -1;
                oFXResponse.Message = "Please Change Password First";
                oFXResponse.ObjType = "String";
                oFXResponse.ObjResponse = "Please Change Password First";
            }
            else
            {
                // Nothing here catches exceptions, so a failing worker call faults the returned
                // task instead of producing a -1 reply.
                var resultSet = await AccountWorker.GetAccountStatementOpenPositionMonthly(ControlManager, sClientCode, ControlManager.BranchCode, sDateFrom, sDateTo);
                oFXResponse.Reply = SUCCESS_CODE;
                oFXResponse.Message = SUCCESS_MESSAGE;
                // ObjType is a plain label that tells the caller how to read ObjResponse; this
                // range query labels it "resultSet" rather than naming a list type.
                oFXResponse.ObjType = "resultSet";
                oFXResponse.ObjResponse = resultSet;
            }
            return oFXResponse;
        }

        /// <summary>
        /// Takes one date instead of a range and returns the client's closed positions for it,
        /// behind the same password gate.
        /// </summary>
        public async Task<FXResponse> RequestStatementPeriodSettleOrder(string sClientCode, DateTime date)
        {
            var oFXResponse = new FXResponse();
            if (m_bUserPassword)
            {
                oFXResponse.Reply = -1;
                oFXResponse.Message = "Please Change Password First";
                oFXResponse.ObjType = "String";
                oFXResponse.ObjResponse = "Please Change Password First";
            }
            else if (m_bAgentPassword)
            {
                oFXResponse.Reply = -1;
                oFXResponse.Message = "Please Change Password First";
                oFXResponse.ObjType = "String";
                oFXResponse.ObjResponse = "Please Change Password First";
            }
            else
            {
                var resultSet = await AccountWorker.GetClosedPosition(ControlManager, sClientCode, ControlManager.BranchCode, date);
                oFXResponse.Reply = SUCCESS_CODE;
                oFXResponse.Message = SUCCESS_MESSAGE;
                // The label names FXOrderClose as the element type, so callers that switch on
                // ObjType must match this exact string.
                oFXResponse.ObjType = "List<object><FXOrderClose>";
                oFXResponse.ObjResponse = resultSet;
            }
            return oFXResponse;
        }

        /// <summary>
        /// Same range and gate as the outstanding query, but asks the worker for consolidated
        /// outstanding orders; the result carries the same "resultSet" label.
        /// </summary>
        public async Task<FXResponse> RequestConsolidateOutstandingOrderByPeriod(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            var oFXResponse = new FXResponse();
            if (m_bUserPassword)
            {
                oFXResponse.Reply = -1;
                oFXResponse.Message = "Please Change Password First";
                oFXResponse.ObjType = "String";
                oFXResponse.ObjResponse = "Please Change Password First";
            }
            else if (m_bAgentPassword)
            {
                oFXResponse.Reply = -1;
                oFXResponse.Message = "Please Change Password First";
                oFXResponse.ObjType = "String";
                oFXResponse.ObjResponse = "Please Change Password First";
            }
            else
            {
                var resultSet = await AccountWorker.GetMonthlyConsolidateOutstandingOrders(ControlManager, sClientCode, ControlManager.BranchCode, sDateFrom, sDateTo);
                oFXResponse.Reply = SUCCESS_CODE;
                oFXResponse.Message = SUCCESS_MESSAGE;
                oFXResponse.ObjType = "resultSet";
                oFXResponse.ObjResponse = resultSet;
            }
            return oFXResponse;
        }


        /// <summary>
        /// Single-date query for consolidated historical closed positions, behind the same password
        /// gate.
        /// </summary>
        public async Task<FXResponse> RequestConsolidateHistoricalOrderByPeriod(string sClientCode, DateTime date)
        {
            var oFXResponse = new FXResponse();
            if (m_bUserPassword)
            {
                oFXResponse.Reply = -1;
                oFXResponse.Message = "Please Change Password First";
                oFXResponse.ObjType = "String";
                oFXResponse.ObjResponse = "Please Change Password First";
            }
            else if (m_bAgentPassword)
            {
                oFXResponse.Reply = -1;
                oFXResponse.Message = "Please Change Password First";
                oFXResponse.ObjType = "String";
                oFXResponse.ObjResponse = "Please Change Password First";
            }
            else
            {
                // The result is declared as List<FXOrderConsolidateHistorical> so that its type
                // agrees with the label set two lines below.
                List<FXOrderConsolidateHistorical> resultSet = await AccountWorker.GetClosedPositionHistorical(ControlManager, sClientCode, ControlManager.BranchCode, date);
                oFXResponse.Reply = SUCCESS_CODE;
                oFXResponse.Message = SUCCESS_MESSAGE;
                oFXResponse.ObjType = "List<object><FXOrderConsolidateHistorical>";
                oFXResponse.ObjResponse = resultSet;
            }
            return oFXResponse;
        }

    }
}
