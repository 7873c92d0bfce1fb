/*
 * Sends GET_PAYOUT_RATE with the session ID, option ID, last-update time and side, and returns the
 * reply converted to an NResultSet.
 */
using System;
using System.Threading.Tasks;
using System.Globalization;
using teldaRex;
using teldaRex.Rec;
using belriNo;

namespace velveVan
{
    public static partial class AccountWorker
    {
        ////////////////////////////////// PAYOUT RATE FUNCS ///////////////////////////////

        public static async Task<NResultSet> GetPayoutRate(ControlManager controlMgr, int nOptionID, DateTime dtLastUpdate, int nSide)
        {
            CommandBuilder cmdBuilder = new CommandBuilder("GET_PAYOUT_RATE", 2);

            cmdBuilder.Add(controlMgr.SessionID);
            cmdBuilder.Add(nOptionID);
            // Formatted with SERVER_DATE_FORMAT under the invariant culture so the text sent does
            // not change with the local machine's culture settings.
            cmdBuilder.Add(dtLastUpdate.ToString(SERVER_DATE_FORMAT, CultureInfo.InvariantCulture));
            cmdBuilder.Add(nSide);

            GMessage grMsg = await controlMgr.SendRequestReply(cmdBuilder.GetCommand(), false);
            NResultSet NRs = ModelHelper.GetNResultSetResult(grMsg);

            return NRs;
        }
    }
}
