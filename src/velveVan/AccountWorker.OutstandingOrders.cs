/*
 * Fetches a client's outstanding orders from the server through ControlManager request-reply
 * calls, in three shapes: consolidated rows, individual open orders and a monthly consolidated
 * range. Each method builds a named command, appends its arguments in a fixed order, awaits the
 * reply, unwraps it into an NResultSet and logs it. The first two methods then turn each row into
 * a typed object, while the monthly query returns the raw result set.
 */
using belriNo;
using teldaRex;
using teldaRex.Rec;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using jaldaNia;
namespace velveVan
{
    public static partial class AccountWorker
    {
        /// <summary>
        /// Returns one FXOrderConsolidate per row of the reply, so an empty result set gives an
        /// empty list.
        /// </summary>
        public static async Task<List<FXOrderConsolidate>> GetConsolidateOutstandingOrders(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            CommandBuilder command = new CommandBuilder("GET_ACCOUNT_CONSOLIDATE_OUTSTANDING_ORDER", (byte)2);
            command.Add(sClientCode);
            command.Add(nBranchCode);
            // The date is formatted with the invariant culture so the text does not change with
            // the machine's locale, and TIME_START is then appended to it.
            command.Add(string.Concat(sSelectDate.ToString(AccountWorker.SERVER_DATE_FORMAT, CultureInfo.InvariantCulture), AccountWorker.TIME_START));
            command.Add(2);
            command.Add(controlMgr.SessionID);
            GMessage reply = await controlMgr.SendRequestReply(command);
            NResultSet resultSet = ModelHelper.GetNResultSetResult(reply);
            controlMgr.Log(EventLogLevel.Information, string.Format("Get Opened Positions: {0}", resultSet), null);
            // The list is pre-sized to the result set's Size. Each Rec call inside the loop reads
            // the row that Next has just moved to.
            List<FXOrderConsolidate> orders = new List<FXOrderConsolidate>(resultSet.Size);
            while (resultSet.Next())
            {
                orders.Add(new FXOrderConsolidate(resultSet.Rec()));
            }
            return orders;
        }

        /// <summary>
        /// Sends the same argument layout as GetConsolidateOutstandingOrders under a different
        /// command name, and maps each row to FXOrderOpen instead.
        /// </summary>
        public static async Task<List<FXOrderOpen>> GetOutstandingOrders(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            CommandBuilder command = new CommandBuilder("GET_ACCOUNT_OUTSTANDING_ORDER", (byte)2);
            command.Add(sClientCode);
            command.Add(nBranchCode);
            command.Add(string.Concat(sSelectDate.ToString(AccountWorker.SERVER_DATE_FORMAT, CultureInfo.InvariantCulture), AccountWorker.TIME_START));
            command.Add(2);
            command.Add(controlMgr.SessionID);
            GMessage reply = await controlMgr.SendRequestReply(command);
            NResultSet resultSet = ModelHelper.GetNResultSetResult(reply);
            controlMgr.Log(EventLogLevel.Information, string.Format("Get Opened Positions: {0}", resultSet), null);
            List<FXOrderOpen> orders = new List<FXOrderOpen>(resultSet.Size);
            while (resultSet.Next())
            {
                orders.Add(new FXOrderOpen(resultSet.Rec()));
            }
            return orders;
        }

        /// <summary>
        /// Unlike the daily queries, the from and to dates come before the client and branch, and
        /// no session ID is added. Arguments are appended by position, so reordering these Add
        /// calls changes what the command carries.
        /// </summary>
        public static async Task<NResultSet> GetMonthlyConsolidateOutstandingOrders(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            CommandBuilder command = new CommandBuilder("GET_ACCOUNT_CONSOLIDATE_OUTSTANDING_ORDER_MONTHLY", (byte)2);
            command.Add(string.Concat(sDateFrom.ToString(AccountWorker.SERVER_DATE_FORMAT, CultureInfo.InvariantCulture), AccountWorker.TIME_START));
            command.Add(string.Concat(sDateTo.ToString(AccountWorker.SERVER_DATE_FORMAT, CultureInfo.InvariantCulture), AccountWorker.TIME_START));
            command.Add(sClientCode);
            command.Add(nBranchCode);
            command.Add(2);
            GMessage reply = await controlMgr.SendRequestReply(command);
            NResultSet resultSet = ModelHelper.GetNResultSetResult(reply);
            controlMgr.Log(EventLogLevel.Information, string.Format("Get monthly Opened Positions: {0}", resultSet), null);
            // Callers get the unconverted result set and must step through it themselves.
            return resultSet;
        }
    }
}
