/*
 * Builds named server commands from positional arguments and sends each one through the
 * ControlManager request-reply channel. It then turns the reply into an NResultSet, logs it at
 * Debug level and returns it. The methods share no state and each call stands alone. Arguments
 * must be added in the order the server command expects.
 */
using zalleVan;
using belriNo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace velveVan
{
   public static partial class AccountWorker
    {
        /// <summary>
        /// Sends the same request as GetClosedPositions but to the consolidated command, with one
        /// extra trailing argument.
        /// </summary>
        public static async Task<teldaRex.Rec.NResultSet> GetClosedPositionsConsolidate(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            CommandBuilder oCommand = null;
            oCommand = new CommandBuilder("GET_ACCOUNT_STATEMENT_CONSOLIDATE_SETTLE_ORDER_MONTHLY", 2);
            // Dates are formatted with the invariant culture so the text sent does not depend on
            // the machine's locale. TIME_START is appended to the from date and TIME_END to the to
            // date.
            oCommand.Add(sDateFrom.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_START);
            oCommand.Add(sDateTo.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_END);
            oCommand.Add(sClientCode); // client code
            oCommand.Add(nBranchCode);
            // This fifth argument is the only one that differs from the GetClosedPositions
            // request.
            oCommand.Add(2);

            // Nothing here catches errors, so any exception from SendRequestReply or from parsing
            // the reply reaches the caller.
            var gMsg = await controlMgr.SendRequestReply(oCommand);
            teldaRex.Rec.NResultSet nrs = belriNo.ModelHelper.GetNResultSetResult(gMsg);

            controlMgr.Log(jaldaNia.EventLogLevel.Debug, string.Format("Get Closed Positions: {0}", nrs), null);
            return nrs;
        }
        /// <summary>
        /// Sends four arguments in this order: from date, to date, client code, branch code.
        /// </summary>
        public static async Task<teldaRex.Rec.NResultSet> GetClosedPositions(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            CommandBuilder oCommand = null;
            oCommand = new CommandBuilder("GET_ACCOUNT_STATEMENT_SETTLE_ORDER_MONTHLY", 2);
            oCommand.Add(sDateFrom.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_START);
            oCommand.Add(sDateTo.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_END);
            oCommand.Add(sClientCode); // client code
            oCommand.Add(nBranchCode);

            var gMsg = await controlMgr.SendRequestReply(oCommand);
            teldaRex.Rec.NResultSet nrs = belriNo.ModelHelper.GetNResultSetResult(gMsg);

            controlMgr.Log(jaldaNia.EventLogLevel.Debug, string.Format("Get Closed Positions: {0}", nrs), null);
            return nrs;
        }
        public static async Task<teldaRex.Rec.NResultSet> GetProductListWithRateTime(ControlManager controlMgr, DateTime dtTrade, string sSessionID, string sClientCode, int nBranchCode)
        {
            CommandBuilder oCommand = null;
            oCommand = new CommandBuilder("GET_FOREX_PRODUCT_LIST", 2);
            // Only a single trade date is sent, with TIME_START appended.
            oCommand.Add(dtTrade.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_START);
            oCommand.Add(sClientCode);
            oCommand.Add(nBranchCode);
            // The session id goes last, after the client and branch codes.
            oCommand.Add(sSessionID);

            var gMsg = await controlMgr.SendRequestReply(oCommand);
            teldaRex.Rec.NResultSet nrs = belriNo.ModelHelper.GetNResultSetResult(gMsg);

            // The whole result set is formatted into the log message, so its string form decides
            // what the debug log shows.
            controlMgr.Log(jaldaNia.EventLogLevel.Debug, string.Format("Get Product List: {0}", nrs), null);
            return nrs;
        }

    }
}
