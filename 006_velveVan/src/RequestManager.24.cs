using System;
using System.Collections.Generic;
using velveVan.APIData;
using velveVan.APIData.Common;
using velveVan.APIData.OpenPosition;
using belriNo;
using teldaRex;
using teldaRex.Rec;
using System.Diagnostics;
using System.Threading.Tasks;
using velveVan.Conn;
using velveVan.APIData.LogonInfo;
using velveVan.APIData.Account;
using System.Collections.Concurrent;
using velveVan.Trade;
using velveVan.MessageHandler;
using velveVan.APIData.Account.AccountStatus;
using iFXMarketData;
using iFXMarketData.Model;
using iFXMarketData.Model.Fx;
using zalviVo;
using jaldaNia;
using System.Runtime.CompilerServices;
using teldaRex.Send;
using velveVan.APIData.SwitchAccount;
using velveVan.APIData.Signals;
using velveVan.APIData.Quote;

[assembly: InternalsVisibleTo("velveVanTest")]
namespace velveVan
{
    public partial class RequestManager
    {

        public async void OnLogonBizActivitySuccess()
        {
            try
            {
                await ControlManager.OnLogonBizActivitySuccess();
            }
            catch (Exception ex) { throw Util.GetWrappedException(ex); }
        }

        public async void OnASSuspended()
        {
            await ControlManager.OnASSuspended();
        }

        public async void OnASResumed(bool isSuspendedForLongTime)
        {
            await ControlManager.OnASResumed(isSuspendedForLongTime);
            
            //Restart only quote connection
            if(ASConnectionState != default(ASConnectionState))        
                StartQuoteUpdateListener();            
        }

        public async Task FetchAccountTypeAndClusterMap()
        {
            // The list and map are the ControlManager's own collections, filled in place and never
            // cleared here, so calling this again only appends account types not yet present.
            List<string> accountTypeList = ((ControlManager)ControlManager).AccountTypeList;
            Dictionary<string, ClientCluster> clientClusterMap = ((ControlManager)ControlManager).ClientClusterMap;
            NResultSet recResultSetList = await AccountWorker.GetClientClusterView((ControlManager)ControlManager);
            NRecord rec = null;
            while (recResultSetList.Next())
            {
                rec = recResultSetList.Rec();
                string sClientLoginID = (string)rec.GetStringValueByTag("sClientLoginID");
                string sAgentLoginID = (string)rec.GetStringValueByTag("sAgentLoginID");
                string sAgentCode = (string)rec.GetStringValueByTag("sAgentCode");
                string sClientCode = (string)rec.GetStringValueByTag("sClientCode");
                string sAccountType = (string)rec.GetStringValueByTag("sAccountType");
                bool? bCurrent = rec.GetBooleanValueByTag("bCurrent");
                int? nBranchCode = (int?)rec.GetIntValueByTag("nBranchCode");
                string sServerName = (string)rec.GetStringValueByTag("sServerName");
                string sLastAccountType = (string)rec.GetStringValueByTag("sLastAccountType");
                ((ControlManager)ControlManager).LastAccountType = sLastAccountType;
                // Comparing a bool? with true treats null as not current, so rows without the flag
                // never change the current account or server.
                if (bCurrent == true)
                {
                    ((ControlManager)ControlManager).CurrentAccountType = sAccountType;
                    ((ControlManager)ControlManager).CurrentServer = sServerName;
                }
                // Rows with a null or empty account type still update the last and current account
                // type above but never enter the map or list.
                if (sAccountType != null && !sAccountType.Equals(""))
                {
                    // Only the first row seen for an account type is kept; later duplicates
                    // neither replace the cluster nor add a second list entry, so list and map
                    // stay in step.
                    if (!clientClusterMap.ContainsKey(sAccountType))
                    {
                        // The (int) cast throws InvalidOperationException when nBranchCode is
                        // null, which aborts the whole fetch partway, leaving earlier account
                        // types already added.
                        clientClusterMap[sAccountType] = new ClientCluster((int)nBranchCode, sAgentLoginID, sClientLoginID, sServerName);
                        accountTypeList.Add(sAccountType);
                    }
                }
            }
        }

        /// <summary>
        /// Being async void, an exception rethrown here cannot be awaited by the caller and
        /// surfaces on the synchronization context instead.
        /// </summary>
        private async void StartQuoteUpdateListener()
        {
            try
            {                
                // Stopping before starting makes this usable as a restart, so a receiver left over
                // from before the suspension is replaced rather than duplicated.
                await velveVan.ConnectionHandlerQuote.StopRequestReceiverConnection();
                await velveVan.ConnectionHandlerQuote.StartRequestReceiverConnection();
                RecRsListener listenerQuoteUpdate = DataManager.GetListenerQuoteUpdate();
                QueryQuoterUpdate req = QuoteManager.GetQueryQuoterUpdate();
                // The quote update query is sent only after the receiver is running, since the
                // send targets the receiver's key.
                await listenerQuoteUpdate.Send(velveVan.ConnectionHandlerQuote.RequestReceiverKey, (short)ServerID.FTS_QUOTE, req);
            }
            catch (Exception ex)
            {
                throw Util.GetWrappedException(ex);
            }
        }


        public async Task<FXResponse> Login(string sLoginID, string sPassword, bool bOverride, string sFrontEnd)
        {
            try
            {
                FXLogin info = await AccountManager.Login(sLoginID, sPassword, bOverride, sFrontEnd);
                FXResponse res = new FXResponse();
                if (info != null)
                {
                    string tempstr = "";
                    // The password-expiry condition gets a hint appended to its message; the code
                    // itself is still reported unchanged.
                    if (info.ConditionCode == Constants.INVALID_CC_PASSWORD_WILL_EXPIRE)
                    {
                        tempstr = " - Change Password in the Website.";

                    }
                    res = new FXResponse(info.ConditionCode, info.ReturnCode, info.IsSucceeded.GetValueOrDefault() ? "Login Succeeded" : UserMsgUtil.GetConditionMessage(info.ConditionCode) + tempstr);                                        
                    
                    // Falls back to the configured non-activity account type when the cluster
                    // fetch has not supplied one.
                    if(ControlManager.LastAccountType ==null)
                    {
                        ControlManager.LastAccountType = AccountManager.GetRMSConfig("sAccountTypeNonActivity");                     
                    }                    
                    string sQuery = LogonQueryBuilder.GetAccountStatusQuery(ControlManager.ASConnectionKey);
                    FXUserInfo oResponse = await AccountManager.GetAccountStatus(sQuery, ControlManager.ASConnectionKey);
                    res.ResObj = oResponse;
                    // Trace.Assert only reports a failure; execution goes on, so an empty server
                    // order still reaches OnSuccessLogin.
                    Trace.Assert((info.ServerOrder != null) && (info.ServerOrder.Length > 0));
                    await ControlManager.OnSuccessLogin(sLoginID, sPassword, info.ServerOrder);
                }
                else
                {
                    // A null login result becomes a generic failure response instead of an
                    // exception.
                    res = new FXResponse(ResultWorker.EC_OPCALL_FAILED(), ResultWorker.RC_FAIL(), UserMsgConstants.LOGIN_FAILED);
                }
                return res;
                
            }
            catch (Exception ex) { throw Util.GetWrappedException(ex); }
        }

        public async void logout()
        {
            await AccountManager.Logout();
        }

        public async void SetReLoginInfo(string p_sLoginID, string p_sPassword)
        {
            await RecRsListenerAS.SetReLoginInfo(p_sLoginID, p_sPassword);
        }

        public async void HandleSessionEnded(string p_sMsg)
        {
            await RecRsListenerAS.HandleSessionEnded(p_sMsg);
        }
    }
}
