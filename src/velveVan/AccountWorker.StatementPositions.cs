/*
 * Fetches account-statement position data from the server through extension methods on
 * ControlManager. Each method builds a named command, adds its arguments in a fixed order, awaits
 * the reply, turns it into an NResultSet and logs it at low level. The monthly query returns the
 * result set unchanged. The two closed-position queries read it row by row into typed lists.
 */
using teldaRex;
using teldaRex.Rec;
using belriNo;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace velveVan
{
    #region AccountWorker

    public static partial class AccountWorker
    {
        public async static Task<NResultSet> GetAccountStatementOpenPositionMonthly(this ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            // Arguments are positional, so this command takes the date range first and then client
            // and branch, unlike the settle-order commands below.
            CommandBuilder cmb = new CommandBuilder("GET_ACCOUNT_OUTSTANDING_ORDER_MONTHLY", 2);
            cmb.Add(sDateFrom.ToString(SERVER_DATE_FORMAT, CultureInfo.InvariantCulture) + TIME_START);            
            // Both bounds get TIME_START as the same time suffix.
            cmb.Add(sDateTo.ToString(SERVER_DATE_FORMAT, CultureInfo.InvariantCulture) + TIME_START);
            cmb.Add(sClientCode);                 
            cmb.Add(nBranchCode);            
            GMessage gMsg = await controlMgr.SendRequestReply(cmb);
            NResultSet rst = ModelHelper.GetNResultSetResult(gMsg);
            controlMgr.Log(EventLogLevel.Low, string.Format("Get monthly Opened Positions: {0}", rst));            
            // The rows are not mapped here, so callers read them from the result set themselves.
            return rst;
        }

        public async static Task<List<FXOrderClose>> GetClosedPosition(this ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            CommandBuilder cmb = new CommandBuilder("GET_ACCOUNT_STATEMENT_SETTLE_ORDER", 2); 
            cmb.Add(sClientCode);                 
            cmb.Add(nBranchCode);                          
            // The invariant culture keeps the date text the same whatever the machine's regional
            // settings.
            cmb.Add(sSelectDate.ToString(SERVER_DATE_FORMAT, CultureInfo.InvariantCulture) + TIME_START);          
            cmb.Add(2);
            // This ControlManager's session ID goes last, after the literal 2.
            cmb.Add(controlMgr.SessionID);
            GMessage gMsg = await controlMgr.SendRequestReply(cmb);
            NResultSet rst = ModelHelper.GetNResultSetResult(gMsg);
            controlMgr.Log(EventLogLevel.Low, string.Format("Get Closed Positions: {0}", rst));
            // The capacity is set to the row count up front. Next moves the cursor until no rows
            // remain, and Rec hands the current row to the constructor.
            List<FXOrderClose> oLst = new List<FXOrderClose>(rst.Size);
            while (rst.Next())
            {
                oLst.Add(new FXOrderClose(rst.Rec()));
            }               
            return oLst;
        }

        public async static Task<List<FXOrderConsolidateHistorical>> GetClosedPositionHistorical(this ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            CommandBuilder cmb = new CommandBuilder("GET_ACCOUNT_STATEMENT_CONSOLIDATE_SETTLE_ORDER", 2);
            cmb.Add(sClientCode);
            cmb.Add(nBranchCode);
            cmb.Add(sSelectDate.ToString(SERVER_DATE_FORMAT, CultureInfo.InvariantCulture) + TIME_START);
            cmb.Add(2);
            cmb.Add(controlMgr.SessionID);
            GMessage gMsg = await controlMgr.SendRequestReply(cmb);
            NResultSet rst = ModelHelper.GetNResultSetResult(gMsg);
            controlMgr.Log(EventLogLevel.Low, string.Format("Get Closed Positions: {0}", rst));

            // This is the same loop as in GetClosedPosition, but the consolidate command's rows
            // map to FXOrderConsolidateHistorical.
            List<FXOrderConsolidateHistorical> oLst = new List<FXOrderConsolidateHistorical>(rst.Size);
            while (rst.Next())
            {
                oLst.Add(new FXOrderConsolidateHistorical(rst.Rec()));
            }                     
            return oLst;
        }
    }

    #endregion
}
