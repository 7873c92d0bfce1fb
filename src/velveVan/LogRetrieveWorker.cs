/*
 * Fetches order histories, trading logs, a forex product list and consolidated orders from a
 * remote server through static request/reply calls. Each method builds a named CommandBuilder,
 * adds its arguments in a fixed order, awaits ControlManager.SendRequestReply and turns the reply
 * into an NResultSet with ModelHelper.GetNResultSetResult. Some methods also log the result at
 * DEBUG level. The only shared state is the set of date and time constants used to build range
 * strings.
 */
using teldaRex;
using teldaRex.Rec;
using belriNo;
using jaldaNia;
using System;
using System.Threading.Tasks;

namespace velveVan {
    public class LogRetrieveWorker {
        /// <summary>
        /// Both time suffixes begin with a space, so appending one to a date formatted with
        /// SERVER_DATE_FORMAT gives a single "MM/dd/yyyy HH:mm:ss.fff" string. Using the same day
        /// for both bounds therefore spans that day from midnight to TIME_END.
        /// </summary>
        public static readonly string TIME_START = " 00:00:00.000";
        public static readonly string TIME_END = " 23:59:59.099";
        /// <summary>
        /// Every caller formats with the invariant culture, so the separators stay slashes whatever
        /// the machine's regional settings are.
        /// </summary>
        public static readonly string SERVER_DATE_FORMAT = "MM/dd/yyyy";

        #region Historical Order

        /// <summary>
        /// Only the calendar date of each DateTime is sent, because the time of day is replaced by
        /// TIME_START or TIME_END. The Add calls set the argument order: session, agent flag, from
        /// bound, then to bound.
        /// </summary>
        public static async Task<NResultSet> RetrieveHistoricalTradingLog(ControlManager controlMgr, string sSessionID, bool bAgent, DateTime sDateFrom, DateTime sDateTo) {
            var cmd = new CommandBuilder("GET_HISTORICAL_TRADING_LOG", 2);

            cmd.Add(sSessionID);
            cmd.Add(bAgent);
            cmd.Add(sDateFrom.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_START);
            cmd.Add(sDateTo.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_END);
            GMessage objMsg = await controlMgr.SendRequestReply(cmd);//API: send to api server
            // The converted result is written to the server log at DEBUG level before it is
            // returned to the caller.
            NResultSet nRSet = ModelHelper.GetNResultSetResult(objMsg);
            controlMgr.Log(EventLogLevel.DEBUG, string.Format("Get Historical Order: {0}", nRSet));//API:log server
            return nRSet;
        }

        /// <summary>
        /// Selects one entry by client code, branch code and nID instead of by a date range, adding
        /// these after the session and agent flag.
        /// </summary>
        public static async Task<NResultSet> RetrieveHistoricalTradingLogByNID(ControlManager controlMgr, string sSessionID, bool bAgent, string sClientCode, int nBranchCode, long nID) {
            var cmd = new CommandBuilder("GET_TRADING_LOG_BY_NID_BY_API", 2);

            cmd.Add(sSessionID);
            cmd.Add(bAgent);
            cmd.Add(sClientCode);
            cmd.Add(nBranchCode);
            cmd.Add(nID);
            GMessage objMsg = await controlMgr.SendRequestReply(cmd);//API: send to api server
            NResultSet nRSet = ModelHelper.GetNResultSetResult(objMsg);
            controlMgr.Log(EventLogLevel.DEBUG, string.Format("Get Historical Order by nID: {0}", nRSet));//API:log server
            return nRSet;
        }
        #endregion

        #region Limit/Stop Open/Settle Order History
        /// <summary>
        /// Uses the same argument layout and date-bound rule as RetrieveHistoricalTradingLog, but
        /// sends the GET_LIMIT_OPEN_HISTORY command.
        /// </summary>
        public static async Task<NResultSet> RetrieveLimitOpenOrderHistory(ControlManager controlMgr, string sSessionID, bool bAgent, DateTime sDateFrom, DateTime sDateTo) {
            var cmd = new CommandBuilder("GET_LIMIT_OPEN_HISTORY", 2);

            cmd.Add(sSessionID);
            cmd.Add(bAgent);
            cmd.Add(sDateFrom.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_START);
            cmd.Add(sDateTo.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_END);
            GMessage objMsg = await controlMgr.SendRequestReply(cmd);//API: send to api server
            NResultSet nRSet = ModelHelper.GetNResultSetResult(objMsg);
            controlMgr.Log(EventLogLevel.DEBUG, string.Format("Get Limit Open Order Log: {0}", nRSet));//API:log server
            return nRSet;
        }

        /// <summary>
        /// Has the same shape as the limit-open query, but sends GET_LIMIT_SETTLE_HISTORY. Its log
        /// message joins the result directly, with no separator.
        /// </summary>
        public static async Task<NResultSet> RetrieveLimitStopOrderHistory(ControlManager controlMgr, string sSessionID, bool bAgent, DateTime sDateFrom, DateTime sDateTo) {
            var cmd = new CommandBuilder("GET_LIMIT_SETTLE_HISTORY", 2);

            cmd.Add(sSessionID);
            cmd.Add(bAgent);
            cmd.Add(sDateFrom.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_START);
            cmd.Add(sDateTo.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + TIME_END);
            GMessage objMsg = await controlMgr.SendRequestReply(cmd);//API: send to api server
            NResultSet nRSet = ModelHelper.GetNResultSetResult(objMsg);
            controlMgr.Log(EventLogLevel.DEBUG, "Get Limit Stop Order Log" + nRSet);//API:log server
            return nRSet;
        }
        #endregion

        /// <summary>
        /// Sends the added date as an end-of-day bound, followed by client and branch codes.
        /// Nothing is logged.
        /// </summary>
        public static async Task<NResultSet> GetForexProductList(ControlManager controlMgr, DateTime sDateAdded, string sClientCode, int nBranchCode) {
            var cmd = new CommandBuilder("GET_FOREX_PRODUCT_LIST", 2);

            cmd.Add(sDateAdded.ToString(SERVER_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + " " + TIME_END);
            cmd.Add(sClientCode);
            cmd.Add(nBranchCode);

            GMessage objMsg = await controlMgr.SendRequestReply(cmd);//API: send to api server
            NResultSet nRSet = ModelHelper.GetNResultSetResult(objMsg);
            return nRSet;
        }

        /// <summary>
        /// Takes the session from controlMgr.SessionID instead of from a parameter, and sends no
        /// other arguments.
        /// </summary>
        public static async Task<NResultSet> RetrieveConsolidateOrder(ControlManager controlMgr) {
            var cmd = new CommandBuilder("GET_CONSOLIDATE_ORDER", 2);

            cmd.Add(controlMgr.SessionID);

            GMessage objMsg = await controlMgr.SendRequestReply(cmd);//API: send to api server
            NResultSet nRSet = ModelHelper.GetNResultSetResult(objMsg);

            return nRSet;
        }

        public static async Task<NResultSet> RetrieveConsolidateHistoricalOrder(ControlManager controlMgr, DateTime dtDateFrom, DateTime dtDateTo) {

            // The local UTC offset is read once, at the current moment, and added to both bounds.
            // For example, with a +08:00 offset, a from-date at midnight is sent as 08:00 on the
            // same day.
            TimeSpan ts = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
            var cmd = new CommandBuilder("GET_CONSOLIDATE_HISTORICAL_ORDER", 2);
            cmd.Add(controlMgr.SessionID);
            // Unlike the other range queries, these bounds are added as DateTime values rather
            // than as formatted strings.
            cmd.Add(dtDateFrom.Add(ts));
            cmd.Add(dtDateTo.Add(ts));

            GMessage objMsg = await controlMgr.SendRequestReply(cmd);
            NResultSet nRSet = ModelHelper.GetNResultSetResult(objMsg);
            return nRSet;
        }
    }
}
