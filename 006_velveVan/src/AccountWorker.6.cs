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
        /// bAgent is sent as the second field, ahead of both passwords, and must keep that place in
        /// the request.
        /// </summary>
        private static async Task<int> SetUserPassword(ControlManager controlMgr, string sSessionID, bool bAgent, string sPwd, string newPwd)
        { 
            var reqCommand = new CommandBuilder("SET_USER_PASSWORD", 1);

            reqCommand.Add(sSessionID);
            reqCommand.Add(bAgent);
            reqCommand.Add(sPwd);
            reqCommand.Add(newPwd);

            var reply = await controlMgr.SendRequestReply(reqCommand);

            int nRet = ModelHelper.GetIntResult(reply);

            controlMgr.Log(EventLogLevel.Info, string.Format("Set User Password. Return: {0}", nRet));

            return nRet;
        }

        private static async Task<int> SetAgentPassword(ControlManager controlMgr, string sSessionID, string sPwd, string newPwd)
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
        /// Returns the server's integer result unchanged; callers interpret it.
        /// </summary>
        private static async Task<int> LoginClientByAgent(ControlManager controlMgr, string sSessionID, string sClientCode, int nBranchCode, string sPassword)
        {
            GMessage reply = await controlMgr.SendRequestReply(AccountWorker.GetLoginClientByAgentCommand(sSessionID, sClientCode, nBranchCode, sPassword));
            int intResult = ModelHelper.GetIntResult(reply);
            controlMgr.Log(EventLogLevel.Info, string.Format("Login Client: {0}", intResult));
            return intResult;
        }
        private static async Task<int> LogoutClientByAgent(ControlManager controlMgr, string sSessionID, string sClientCode, int nBranchCode)
        {
            GMessage reply = await controlMgr.SendRequestReply(AccountWorker.GetLogoutClientByAgentCommand(sSessionID, sClientCode, nBranchCode));
            int intResult = ModelHelper.GetIntResult(reply);
            controlMgr.Log(EventLogLevel.Info, string.Format("Logout client: {0}", intResult));
            return intResult;
        }
        /// <summary>
        /// Builds an online-client (ONLINECLT) request for the given client codes and branch, with
        /// 0 and 20 as its last two arguments, and returns the reply's records as FXResult rows in
        /// server order.
        /// </summary>
        private static async Task<FXResultSet> GetSymolInfo(ControlManager controlMgr, string sClientCodes, int nBranchCode)
        { 
            CommandBuilder reqCommand = (CommandBuilder)AccountWorker.GetDataObjectsFewCountRequestCommand(sClientCodes, nBranchCode, EN_GMOUDLE_TYPE.ONLINECLT, 0, 20);
            controlMgr.EntBridgeMsg((GMessage)reqCommand);
            GMessage reply = await controlMgr.SendRequestReply(reqCommand);
            // The status is read but its result is discarded, so a failing status does not stop
            // parsing.
            ModelHelper.GetStatus(reply);
            // currentIndex is only assigned, never read; its values track which field was being
            // parsed.
            int currentIndex = 4;
            int subCount0 = reply.Body.FindIntValue(1);
            FXResultSet resultSet = new FXResultSet();
            for (int index = 0; index < subCount0; ++index)
            {
                currentIndex = 6;
                // The inner count comes from the first body value and is reread on every outer
                // pass, so each outer group reads the same number of entries.
                int subCount1 = reply.Body.Values[0].ToIntValue();
                for (int subIndex = 0; subIndex < subCount1; ++subIndex)
                {
                    // The path (0, index, 1, subIndex) selects the subIndex-th record in the
                    // index-th group; the cast throws if that object is not a GMessageSub.
                    GMessageSub sub = (GMessageSub)reply.GetObject(0, index, 1, subIndex);
                    FXResult result = new FXResult();
                    currentIndex = 7;
                    // Fields are read by position: 0 branch, 1 reg code, 2 code, 3 short name, 4
                    // long name.
                    result.NBranchCode = sub.Values[0].ToIntValue();
                    currentIndex = 8;
                    result.NRegCode = sub.Values[1].ToIntValue();
                    currentIndex = 9;
                    result.Code = sub.Values[2].ToIntValue();
                    currentIndex = 10;
                    result.SName = sub.Values[3].ToString();
                    currentIndex = 12;
                    result.LName = sub.Values[4].ToString();
                    resultSet.Add((object)result);
                }
            }
            return resultSet;
        }
    }
}
