using System;
using System.Collections.Generic;
using belriNo;
using System.Net.Sockets;
using Util;
using IPQClient;
using iFXMktCli;
using iFXMng;
using velveVan.Trade;
using velveVan.Exceptions;
using velveVan.Conn;
using System.Threading.Tasks;
using velveVan.Trade.Listener;
using velveVan.Msg;
using teldaRex;
using teldaRex.Rec;
using System.Runtime.CompilerServices;
using Util.i18n;

namespace velveVan
{
    public partial class RequestManager
    {
        public async Task<NResultSet> GetOptionSettlePricing(int nBranchCode, string sClientCode, long nID, decimal numSettleSize, decimal? numMarketBid, decimal? numMarketAsk)
        {
            try
            {
                if (true)
                    await ControlManager.ConnectToAppServer();
            }
            catch (FXConnectionException ex)
            {
                // Report the lost connection before rethrowing, so listeners learn of it even if
                // the caller handles the exception.
                ControlManager.OnASTerminated(ex);
                throw ex;
            }
            // nBranchCode is accepted but not forwarded.
            return await ControlManager.GetOptionSettlePricing(sClientCode, nID, numSettleSize, numMarketBid, numMarketAsk);
        }

        public async Task<FXResponse> SettleGenOptionOrder(int nBranchCode, string sClientCode, bool bAgent, long nID, decimal numSettleSize, decimal numSettlePremium, bool blockUntilOrdersUpdate = false, decimal? numSettlePremiumRaw = null, decimal? numOptPrice = null, decimal? numMarkupPct1 = null, decimal? numMarkupPct2 = null, decimal? numMarkupPct3 = null, decimal? numExchangeRate1 = null, decimal? numExchangeRate2 = null )
        {
            FXResponse response;
            try
            {
                if (true)
                    await ControlManager.ConnectToAppServer();
            }
            catch (FXConnectionException ex)
            {
                ControlManager.OnASTerminated(ex);
                throw ex;
            }
            response = new FXResponse();
            // Only the reply code comes back. The message is looked up from it, and ObjResponse
            // stays null.
            int nReply = await ControlManager.SettleGenOptionOrder(sClientCode, bAgent, nID, numSettleSize, numSettlePremium, numSettlePremiumRaw, numOptPrice, blockUntilOrdersUpdate, numMarkupPct1, numMarkupPct2, numMarkupPct3, numExchangeRate1, numExchangeRate2);
            response.Reply = nReply;
            response.Message = AccountWorkerReply.GetSettlePendingOrderMessage(nReply);
            response.ObjType = "String";
            response.ObjResponse = null;
            return response;
        }

        public async Task<FXResponse> SetSMSEnable(bool bEnable)
        {
            if (ControlManager.IsOneTimePasswordEnabled)
            {
                // With one-time passwords on, the current password is derived from the stored
                // precalculated value and the local clock. The SMS switch is therefore tied to the
                // moment of the call.
                string sCurrentPassword = AccountWorker.CalculatePrecalculatedPwd(ControlManager.GLPrecalculatedPwd, DateTime.Now);
                return await SetSMSEnable(bEnable, sCurrentPassword);
            }
            else
            {
                // Without one-time passwords, no password is passed to the overload.
                return await SetSMSEnable(bEnable, null);
            }
        }

        public async Task<FXResponse> SetUserPassword(string sCurrentPassword, string sNewPassword)
        {
            FXResponse response = new FXResponse();
            int nReply = await AccountWorker.SetUserPassword(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, sCurrentPassword, sNewPassword);
            response.Reply = nReply;
            response.Message = AccountWorkerReply.GetUserPasswordSetMessage(nReply);
            response.ObjType = "String";
            response.ObjResponse = AccountWorkerReply.GetUserPasswordSetMessage(nReply);
            // A reply of 1 is the only value that clears m_bUserPassword; any other reply leaves
            // it set.
            if (response.Reply == 1)
            {
                m_bUserPassword = false;
            }
            return response;
        }

        public async Task<Dictionary<object, object>> SendDictionaryRequest(Dictionary<string, CommandBuilder> dict)
        {
            Dictionary<string, FXResponse> dictResponse = new Dictionary<string, FXResponse>();
            try
            {
                if (true)
                    await ControlManager.ConnectToAppServer();
            }
            catch (FXConnectionException ex)
            {
                ControlManager.OnASTerminated(ex);
                throw ex;
            }
            int nReply;
            FXResponse response;
            CommandBuilder lastCommand = null;
            foreach (var item in dict)
            {
                lastCommand = item.Value;
                var asWorker = item.Value.CreateAccountWorker(ControlManager);
                nReply = await ControlManager.SendAccountWorker(asWorker);
                response = new FXResponse();
                // Success is judged by the worker's own nReply rather than by the value
                // SendAccountWorker returned. The returned value is only used to build the failure
                // message.
                if (asWorker.nReply == (int)AccountWorkerReply.WorkerReply.AW_R_SUCCESS)
                {
                    asWorker.SetResponse(response);
                }
                else
                {
                    response.Reply = nReply;
                    response.Message = AccountWorkerReply.GetAccountWorkerReplyMessage(nReply);
                    response.ObjType = "String";
                    response.ObjResponse = null;
                }
                // Keys are copied from the request, so each caller key maps to exactly one
                // response. A failed command still gets an entry instead of stopping the loop.
                dictResponse[item.Key] = response;
            }
            // The dictionary must hold at least one entry; with none, lastCommand stays null here.
            // Only the last command's WorkerProcess sees the whole response set, so every entry
            // must tolerate being post-processed by that one builder.
            return await lastCommand.WorkerProcess(ControlManager, dictResponse);
        }

        public async Task<Dictionary<string, List<FXResponse>>> CombineSettleDictRequest(Dictionary<string, CommandBuilder> dict)
        {
            Dictionary<string, List<FXResponse>> rValue = new Dictionary<string, List<FXResponse>>();
            try
            {
                if (true)
                    await ControlManager.ConnectToAppServer();
            }
            catch (FXConnectionException ex)
            {
                ControlManager.OnASTerminated(ex);
                throw ex;
            }
            foreach (KeyValuePair<string, CommandBuilder> item in dict)
            {
                // Each builder runs in dictionary order. Its ListResponses is read right after
                // Execute, so it must be filled by the time Execute returns.
                item.Value.Execute(ControlManager);
                rValue[item.Key] = item.Value.ListResponses;
            }
            return rValue;
        }

        public async Task<int> SendExceptionLog(List<object> exceptionLogList)
        {
            try
            {
                if (true)
                    await ControlManager.ConnectToAppServer();
            }
            catch (FXConnectionException ex)
            {
                ControlManager.OnASTerminated(ex);
                throw ex;
            }
            // The connection is checked first, so a lost link is reported through OnASTerminated
            // before the upload is tried.
            return await ControlManager.SendExceptionLog(exceptionLogList);
        }

        public async Task<Dictionary<string, FXResponse>> ActivateDeactivateDictRequest(Dictionary<string, CommandBuilder> dict)
        {
            Dictionary<string, FXResponse> dictResponse = new Dictionary<string, FXResponse>();
            try
            {
                if (true)
                    await ControlManager.ConnectToAppServer();
            }
            catch (FXConnectionException ex)
            {
                ControlManager.OnASTerminated(ex);
                throw ex;
            }
            int nReply;
            FXResponse response;
            // Commands are sent one at a time in dictionary order, each awaited before the next.
            // Unlike SendDictionaryRequest, the collected responses are returned without a final
            // WorkerProcess step.
            foreach (var item in dict)
            {
                var asWorker = item.Value.CreateAccountWorker(ControlManager);
                nReply = await ControlManager.SendAccountWorker(asWorker);
                response = new FXResponse();
                if (asWorker.nReply == (int)AccountWorkerReply.WorkerReply.AW_R_SUCCESS)
                {
                    asWorker.SetResponse(response);
                }
                else
                {
                    response.Reply = nReply;
                    response.Message = AccountWorkerReply.GetAccountWorkerReplyMessage(nReply);
                    response.ObjType = "String";
                    response.ObjResponse = null;
                }
                dictResponse[item.Key] = response;
            }
            return dictResponse;
        }
        #region Private Methods

        /// <summary>
        /// NoInlining keeps this callback as its own frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckClientUpdateCallback(Task t)
        {
            ControlManager.ForceCheckClientUpdate(true);
        }
        #endregion Private Methods
    }
}
