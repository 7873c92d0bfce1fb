/*
 * Sends VERIFY_OTP with the login ID, OTP secret and code, logs the converted result at Debug
 * level, then returns it.
 */
using System;
using System.Threading.Tasks;
using teldaRex.Rec;
using zalleVan;
using belriNo;
using jaldaNia;

namespace velveVan
{
    public static partial class AccountWorker
    {
        /// <summary>
        /// Verifies the user otp
        /// </summary>
        public static async Task<NResultSet> VerifyUserOTP(ControlManager controlMgr, string sLoginID, string sOTPSecret, string sOTP)
        {
            var cmdBuilder = new CommandBuilder("VERIFY_OTP", 2);
            // Unlike the other AccountWorker requests here, no session ID is added first, and the
            // builder itself is passed to SendRequestReply.
            cmdBuilder.Add(sLoginID);
            cmdBuilder.Add(sOTPSecret);
            cmdBuilder.Add(sOTP);
            var grMsg = await controlMgr.SendRequestReply(cmdBuilder);
            var NRs = ModelHelper.GetNResultSetResult(grMsg);
            controlMgr.Log(EventLogLevel.Debug, String.Format("Verify User OTP. Return: {0}", NRs), null);

            return NRs;
        }
    }
}
