/*
 * Changes user or agent passwords and logs clients in or out on an agent's behalf, each by sending
 * a named CommandBuilder through the ControlManager's request-reply call. Every async method
 * awaits the reply, turns it into an int with ModelHelper.GetIntResult, logs that value at Info
 * level and returns it unchanged to the caller. The login and logout commands are built by public
 * methods, so the same command can be made without sending it, while the async wrappers send it.
 */
using zalviVo;
using teldaRex;
using belriNo;
using RS = Localization.Localizer;
using jaldaNia;
using System;
using System.Threading.Tasks;

namespace velveVan
{
    public static partial class AccountWorker
    {
        /// <summary>
        /// Sends SET_USER_PASSWORD with the session, the agent flag, the current password and the
        /// new one; the result code is returned as-is, with no check here for success.
        /// </summary>
        internal static async Task<int> SetUserPassword(ControlManager controlMgr, string sSessionID, bool bAgent, string sPwd, string newPwd)
        { 
            var reqCommand = new CommandBuilder("SET_USER_PASSWORD", 1);

            reqCommand.Add(sSessionID);
            reqCommand.Add(bAgent);
            reqCommand.Add(sPwd);
            reqCommand.Add(newPwd);

            var reply = await controlMgr.SendRequestReply(reqCommand);

            int nRet = ModelHelper.GetIntResult(reply);

            // Only the numeric result code is logged; the passwords passed in are not written to
            // the log.
            controlMgr.Log(EventLogLevel.Info, string.Format("Set User Password. Return: {0}", nRet));

            return nRet;
        }

        /// <summary>
        /// Unlike SetUserPassword, no agent flag is added, and the command name is
        /// SET_USER_AGENT_PASSWORD.
        /// </summary>
        internal static async Task<int> SetAgentPassword(ControlManager controlMgr, string sSessionID, string sPwd, string newPwd)
        {
            var reqCommand = new CommandBuilder("SET_USER_AGENT_PASSWORD", 1);

            reqCommand.Add(sSessionID);
            reqCommand.Add(sPwd);
            reqCommand.Add(newPwd);

            var reply = await controlMgr.SendRequestReply(reqCommand);

            int nRet = ModelHelper.GetIntResult(reply);

            controlMgr.Log(EventLogLevel.Info, string.Format("Set Agent Password. Return: {0}", nRet));

            return nRet;
        }
        /// <summary>
        /// The parameter order (session, client code, branch, password) is the order the server
        /// reads them in.
        /// </summary>
        public static CommandBuilder GetLoginClientByAgentCommand(string sSessionID, string sClientCode, int nBranchCode, string sPassword)
        {
            CommandBuilder cmd = new CommandBuilder("LOGIN_CLIENT", 1);
            cmd.Add(sSessionID);
            cmd.Add(sClientCode);
            cmd.Add(nBranchCode);
            cmd.Add(sPassword);
            return cmd;
        }

        /// <summary>
        /// Carries no password, only the session, client code and branch, in that order.
        /// </summary>
        public static CommandBuilder GetLogoutClientByAgentCommand(string sSessionID, string sClientCode, int nBranchCode)
        {
            CommandBuilder cmd = new CommandBuilder("LOGOUT_CLIENT", 1);
            cmd.Add(sSessionID);
            cmd.Add(sClientCode);
            cmd.Add(nBranchCode);
            return cmd;
        }
        internal static async Task<int> LoginClientByAgent(ControlManager controlMgr, string sSessionID, string sClientCode, int nBranchCode, string sPassword)
        {
            // Reuses the public builder, so the sent command matches what
            // GetLoginClientByAgentCommand returns for the same arguments.
            GMessage reply = await controlMgr.SendRequestReply(AccountWorker.GetLoginClientByAgentCommand(sSessionID, sClientCode, nBranchCode, sPassword));
            int intResult = ModelHelper.GetIntResult(reply);
            controlMgr.Log(EventLogLevel.Info, string.Format("Login Client: {0}", intResult));
            return intResult;
        }
        internal static async Task<int> LogoutClientByAgent(ControlManager controlMgr, string sSessionID, string sClientCode, int nBranchCode)
        {
            GMessage reply = await controlMgr.SendRequestReply(AccountWorker.GetLogoutClientByAgentCommand(sSessionID, sClientCode, nBranchCode));
            int intResult = ModelHelper.GetIntResult(reply);
            controlMgr.Log(EventLogLevel.Info, string.Format("Logout client: {0}", intResult));
            return intResult;
        }
    }
}
