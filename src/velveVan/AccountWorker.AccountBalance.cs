/*
 * Two async helpers build named server commands, send them through the ControlManager's
 * request/reply call and read each reply as an NResultSet. Dates go out in the day-first format
 * with the invariant culture, followed by the start-of-day suffix. The daily call wraps the first
 * row in an FXClientAccountBackDate, while the monthly call returns the whole set. Both log their
 * result at debug level.
 */
using teldaRex;
using teldaRex.Rec;
using belriNo;
using jaldaNia;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace velveVan
{
    public static partial class AccountWorker
    {
        /// <summary>
        /// The date format and day bounds the account requests send (they stand with the older
        /// requests in AccountWorker.cs, which is not built).
        /// </summary>
        public static readonly string TIME_START = " 00:00:00";
        public static readonly string TIME_END = " 23:59:59";
        /// <summary>
        /// Day first, 24-hour clock: 5 March 2024 14:07:09 becomes "05/03/2024 14:07:09".
        /// </summary>
        public static readonly string SERVER_DATE_FORMAT = "dd/MM/yyyy HH:mm:ss";

        public static async Task<FXClientAccountBackDate> ComputeAccountBalance(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            CommandBuilder cbd = new CommandBuilder("GET_ACCOUNT_BALANCE", 2);
            cbd.Add(sClientCode);
            cbd.Add(nBranchCode);
            // The invariant culture keeps the '/' and ':' separators the same whatever the current
            // culture is.
            cbd.Add(sSelectDate.ToString(SERVER_DATE_FORMAT, CultureInfo.InvariantCulture) + TIME_START);
            // The string cast makes the compiler pick the string overload of Add for this null
            // argument.
            cbd.Add((string)null);
            cbd.Add(1);

            GMessage gm = await controlMgr.SendRequestReply(cbd);
            NResultSet rs = ModelHelper.GetNResultSetResult(gm);
            // Next moves to the first row, and Rec reads that current row.
            rs.Next();
            FXClientAccountBackDate res = new FXClientAccountBackDate(rs.Rec());

            controlMgr.Log(EventLogLevel.Debug, string.Format("Get Account Balance: {0}", res), null);
            return res;
        }

        public static async Task<NResultSet> ComputeMonthlyBalance(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            CommandBuilder cbd = new CommandBuilder("GET_ACCOUNT_BALANCE_MONTHLY", 2);
            // Here the two dates come first, while the daily request puts the client code first.
            cbd.Add(sDateFrom.ToString(SERVER_DATE_FORMAT, CultureInfo.InvariantCulture) + TIME_START);
            cbd.Add(sDateTo.ToString(SERVER_DATE_FORMAT, CultureInfo.InvariantCulture) + TIME_START);
            cbd.Add(sClientCode);
            cbd.Add(nBranchCode);

            GMessage gm = await controlMgr.SendRequestReply(cbd);
            // The set goes back unread, so the caller steps through its rows.
            NResultSet rs = ModelHelper.GetNResultSetResult(gm);

            controlMgr.Log(EventLogLevel.Debug, string.Format("Get Period Account Balance: {0}", rs), null);
            return rs;
        }
    }
}
