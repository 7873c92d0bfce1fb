/*
 * Builds a CHECK_INTERNAL_LINK command carrying the session ID, client code and branch code, sends
 * it through the control manager's request-reply call and returns the reply converted to an
 * NResultSet.
 */
using System;
using System.Threading.Tasks;
using teldaRex;
using teldaRex.Rec;
using belriNo;
using jaldaNia;

namespace velveVan
{
    public static partial class AccountWorker
    {
        /////////////////// BRIDGE LINK FUNCS ///////////////////////

        /// <summary>
        /// CHECK INTERNAL LINK 
        /// </summary>
        public static async Task<NResultSet> CheckInternalLink(ControlManager controlMgr, string sClientCode, int nBranchCode)
        {
            var cmd = new CommandBuilder("CHECK_INTERNAL_LINK", 2);

            // Input Params 
            cmd.Add(controlMgr.SessionID);
            cmd.Add(sClientCode);
            cmd.Add(nBranchCode);
            
            // The awaited reply goes straight to ModelHelper; this method does no checking of its
            // own.
            var grMsg = await controlMgr.SendRequestReply(cmd.GetCommand(), false);
            var NRs = ModelHelper.GetNResultSetResult(grMsg);

            return NRs;
        }
    }
}
