/*
 * Builds named server commands for fund withdrawals, internal transfers and an agent-or-client
 * setting. Each method sends its command through the control manager's request-reply call and
 * returns the integer result that ModelHelper reads from the reply. Fields in each command are
 * positional, so reordering any Add call changes what the server receives.
 */
using System;
using System.Threading.Tasks;
using belriNo;
using teldaRex;


namespace velveVan
{
    public static partial class AccountWorker
    {
        public static async Task<int> AskAgentClientFundEx(ControlManager controlMgr, bool bAgent, string sClientCode, int nBranchCode, string sReference, decimal numWithdraw)
        {
            CommandBuilder cmd = new CommandBuilder("SET_CLIENT_FUNDEX", 1);
            cmd.Add(controlMgr.SessionID);
            // The agent flag goes out as the integer 1 or 0 here, unlike SetAgentClientParam,
            // which adds the bool itself.
            cmd.Add(bAgent ? 1 : 0);
            cmd.Add(sClientCode);
            cmd.Add(nBranchCode);
            cmd.Add((decimal?)numWithdraw);
            // The reference follows the amount, whereas the internal transfer puts its account
            // type before the amount.
            cmd.Add(sReference);
            GMessage outmessage = await controlMgr.SendRequestReply(cmd.GetCommand());
            int nResult = ModelHelper.GetIntResult(outmessage);
            return nResult;
        }

        public static async Task<int> AskAgentClientFundInternalTransfer(ControlManager controlMgr, bool bAgent, string sClientCode, int nBranchCode, string sLinkedAccountType, decimal numWithdraw)
        {
            CommandBuilder cmd = new CommandBuilder("SET_CLIENT_FUND_INTERNAL_TRANSFER", 1);
            cmd.Add(controlMgr.SessionID);
            cmd.Add(bAgent ? 1 : 0);
            cmd.Add(sClientCode);
            cmd.Add(nBranchCode);
            cmd.Add(sLinkedAccountType);
            cmd.Add((decimal?)numWithdraw);            
            GMessage outmessage = await controlMgr.SendRequestReply(cmd.GetCommand());
            int nResult = ModelHelper.GetIntResult(outmessage);
            return nResult;
        }       

        public static async Task<int> SetAgentClientParam(ControlManager controlMgr, bool bAgent, bool bEnable)
        {
            CommandBuilder cmd = new CommandBuilder("SET_AGENT_CLIENT_PARAM", 1);
            // Unlike the fund commands, the agent flag comes before the session ID.
            cmd.Add(bAgent);
            cmd.Add(controlMgr.SessionID);
            // Sets the single parameter bEnableSMS, typed bit, to the string "1" or "0".
            cmd.Add("bEnableSMS");
            cmd.Add("bit");
            cmd.Add(bEnable ? "1" : "0");
            cmd.Add("NA");                       
            GMessage outmessage = await controlMgr.SendRequestReply(cmd.GetCommand());
            int nResult = ModelHelper.GetIntResult(outmessage);
            return nResult;
        }
    }
}
