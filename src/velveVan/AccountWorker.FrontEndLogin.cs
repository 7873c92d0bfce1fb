/*
 * Extension methods on ControlManager that send login commands through SendRequestReply and decode
 * the reply. The two FXLogin methods build a record from the reply when its header is 6, the same
 * byte given to CommandBuilder, and return null for any other header. The client auto-switch
 * method returns an int status read from the reply. Only the front-end login catches exceptions:
 * it logs them, then rethrows.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Serialization;

using teldaRex;
using teldaRex.Rec;
using belriNo;
using RS = Localization.Localizer;
using jaldaNia;
using QuoteClient;

namespace velveVan
{
    //=========================================================================
    // Account module and helper functions
    //=========================================================================
    public static partial class AccountWorker
    {
        //---------------------------------------------------------------------
        public static async Task<FXLogin> LoginUserByFrontEndAsync
            (this ControlManager controlMgr, string sLoginID, string sPassword, bool bOverride, string sFrontEnd)
        {
            try
            {
                // The Add calls run in a fixed order after the command name, so reordering them
                // changes the request that is sent.
                var cmd = new CommandBuilder("LOGIN_USER_BY_FRONT_END_EX2", (byte)6);
                cmd.Add(sLoginID);
                cmd.Add(sPassword);
                cmd.Add(bOverride);
                cmd.Add(sFrontEnd);
                // The source type and API version are fixed constants here, whereas the
                // auto-switch login takes its source type from the caller.
                cmd.Add(WorkerConstant.SOURCE_TYPE_LANVIBEX);
                cmd.Add(WorkerConstant.API_VERSION);

                var result = await controlMgr.SendRequestReply(cmd);
                // A header other than 6 yields null rather than an exception, so callers must
                // check for null.
                if (result.Header == 6)
                {
                    var record = NRecord.ReadFrom(result, new NEncoding());
                    var fxLogin = new FXLogin(record);
                    controlMgr.Log(EventLogLevel.ERROR, string.Format("Login User By FrontEnd: {0}", fxLogin), null);
                    return fxLogin;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and the exception still reaches the caller.
                controlMgr.Log(EventLogLevel.ERROR, "Login User By FrontEnd Failed", ex);
                throw ex;
            }
        }

        //---------------------------------------------------------------------
        public static async Task<FXLogin> LoginUserByAutoSwitchAsync
            (this ControlManager controlMgr, string sSessionID, string sNewLoginID, bool bAgent, 
            string sServerName, int nSourceType)
        {
            // No try/catch here, so send or decode failures reach the caller without being logged.
            var cmd = new CommandBuilder("LOGIN_USER_BY_AUTO_SWITCH", (byte)6);
            cmd.Add(sSessionID);      
            cmd.Add(sNewLoginID);
            cmd.Add(bAgent);
            cmd.Add(sServerName);
            cmd.Add(nSourceType);

            var result = await controlMgr.SendRequestReply(cmd);
            
            if (result.Header == 6)
            {
                var record = NRecord.ReadFrom(result, new NEncoding());
                var fxLogin = new FXLogin(record);
                return fxLogin;
            }
            else
            {
                return null;
            }
        }

        //---------------------------------------------------------------------
        public static async Task<int> LoginUserClientByAutoSwitchAsync
            (this ControlManager controlMgr, string sSessionID, string sClientCodeOlds, int nBranchCodeOld)
        {
            // The command is built with byte 1, and the reply header is not checked before the
            // status is read from it.
            var cmd = new CommandBuilder("LOGIN_USER_CLIENT_BY_AUTO_SWITCH", (byte)1);
            cmd.Add(sSessionID);
            cmd.Add(sClientCodeOlds);
            cmd.Add(nBranchCodeOld);

            var result = await controlMgr.SendRequestReply(cmd);
            int nStatus = ModelHelper.GetIntResult(result);
            return nStatus;
        }        
    }
}
