/*
 * Moves the logged-in session to the server cluster of another account type. It stops client
 * updates and the quote stream, and reconnects to the app server only when the target account type
 * maps to a different server name. It then logs in again with the target cluster's agent or client
 * login ID. On login status 1 or 2 it re-logs the agent's activated clients, replaces the shared
 * ControlManager user, session, branch and client-list state, and refreshes security and cluster
 * views.
 */
using velveVan.APIData.SwitchAccount;
using System.Collections.Generic;
using System.Threading.Tasks;
using velveVan.Trade;
using belriNo;
using System;
using System.Linq;
using jaldaNia;

namespace velveVan
{
	public partial class RequestManager
	{
		internal async Task<FXResponse> SwitchAccountServer (string sAccountType)
		{
			// These default values are returned unchanged only when the auto-switch login returns
			// null.
			FXResponse fxResponse = new FXResponse ();
			fxResponse.Reply = -1;
			fxResponse.Message = "Client Account Not Secure, Please Change Password First";
			fxResponse.ObjType = "String";
			fxResponse.ObjResponse = "Client Account Not Secure, Please Change Password First";
			// Both server names are read before updates and streaming are stopped, so a bad
			// account type fails before any connection is touched.
			string sCurrentAccountType = ControlManager.CurrentAccountType;
			string sServerName = ControlManager.ClientClusterMap [sCurrentAccountType].ServerName;
			string sServerName1 = ControlManager.ClientClusterMap [sAccountType].ServerName;
			ControlManager.StopClientUpdateThread ();
			ControlManager.QSManager.StopStreamConnector ();
			bool bAgent = ControlManager.UserInfo.bAgent;			
			string sLoginID = "";
			ClientCluster clientClusterLogin = ControlManager.ClientClusterMap[sAccountType];
			if (bAgent) {
				sLoginID = clientClusterLogin.AgentLoginID;
			} else {
				sLoginID = clientClusterLogin.ClientLoginID;
			}
			// Equal server names keep the existing app-server connection, and only the login is
			// repeated.
			if (!sServerName.Equals (sServerName1)) {
				ControlManager.CloseASConnection ();
				ServerCluster clustAcct = ControlManager.ServerClusterMap [sServerName1];
				string[] arrHost = clustAcct.Hosts;
				int[] arrSocketPort = clustAcct.FromPorts;
				int[] arrSocketPort1 = clustAcct.ToPorts;
				bool[] arrSslIndicator = clustAcct.IsSslEnabled;
				string[] arrMSHosts = clustAcct.MSHosts;
				int[] arrMSSocketPorts = clustAcct.MSFromPorts;
				int[] arrMSSocketPorts1 = clustAcct.MSToPorts;
				string[] arrQSHosts = clustAcct.QSHosts;
				int[] arrQSSocketPorts = clustAcct.QSFromPorts;
				int[] arrQSSocketPorts1 = clustAcct.QSToPorts;
				// The quote hosts and ports are only stored here; this method does not restart the
				// quote stream with them.
				m_sQuoteIP = arrQSHosts;
				m_nQuoteFromPort = arrQSSocketPorts;
				m_nQuoteToPort = arrQSSocketPorts1;

                ControlManager.SetASConnectionParameters(arrHost, arrSocketPort, arrSocketPort1, arrSslIndicator);				
				await ControlManager.ConnectToAppServer();                
			}
            FXLogin loggedUser = null;
			// The current ControlManager.SessionID is sent. It is replaced only at the success
			// branch below, so a failed login leaves the old session in place.
			FXLogin loginResponse = await AccountWorker.LoginUserByAutoSwitchAsync(ControlManager, ControlManager.SessionID, sLoginID, bAgent, sServerName, WorkerConstant.SOURCE_TYPE_LANVIBEX);				
			loggedUser = loginResponse;
			if (loggedUser != null) {
				FXUserInfo userInfo = new FXUserInfo (loggedUser);
                if ((loggedUser.nLoginStatus == 1 || loggedUser.nLoginStatus == 2)) {
                    List<string> arrActiveClientList = ControlManager.ActivatedClientList;
					if (loggedUser.bAgent == true && arrActiveClientList.Count != 0 && loggedUser.sSessionID != null) {
						string clients = "";
						// Builds a list of clients, each followed by a semicolon, e.g. ["A","B"]
						// becomes "A;B;".
						for (int i = 0; i < arrActiveClientList.Count; i++) {
							clients = clients + arrActiveClientList [i] + ";";
						}
						// Starting at 1 means an exception is logged once and is not logged again
						// as a bad reply.
						int nLoginReply = 1;
						try {
							nLoginReply = await AccountWorker.LoginUserClientByAutoSwitchAsync(ControlManager, loggedUser.sSessionID, clients, ControlManager.BranchCode);
						}
						catch (Exception e) {
							ControlManager.Log (EventLogLevel.Error, "Err in login clients by auto switch in agent mode", e);
						}	
						if (nLoginReply != 1) {
							ControlManager.Log (EventLogLevel.Error, String.Format ("Err in login clients by auto switch in agent mode, reply: {0}", nLoginReply), null);
						}
					}
                    ControlManager.UserInfo = userInfo;
                    ControlManager.SessionID = loggedUser.sSessionID;
                    ControlManager.BranchCode = (int)loggedUser.nBranchCode;
                    ControlManager.BranchCurrency = ModelConst.BranchCurrency.GetByBranchCurrencyDesc(loggedUser.sBranchCurrency);
                    // The security refresh reads the branch code that was just taken from the new
                    // login.
                    await MiscellaneousWorker.RefreshSecuritySetting (ControlManager, ControlManager.BranchCode, ControlManager.UserInfo.bAgent? "Agent" : "Client");
					await this.RefreshClientClusterView ();
					// The cast throws unless clientList is a List<object> whose items are all
					// FXClient.
					ControlManager.ClientList = ((List<object>)loggedUser.clientList).Cast<FXClient>().ToList();
				}	
				// nErrorLoginType is used only for statuses 12 and 17 and is -1 otherwise;
				// nLoginStatus.Value throws if the status is null.
				fxResponse.Message = AccountWorkerReply.GetUserLoginReplyMessage(loggedUser.nLoginStatus.Value, loggedUser.nSecurityStatus ??-1, (loggedUser.nLoginStatus == 12 || loggedUser.nLoginStatus == 17) ? loggedUser.nErrorLoginType??-1:-1);
				fxResponse.Reply = (int)loggedUser.nLoginStatus;
				fxResponse.ObjType = "FXUserInfo";
				// userInfo is returned for every non-null login, even when the status was not 1 or
				// 2 and shared state was kept.
				fxResponse.ObjResponse = userInfo;
			}
			// The caller (FEModule.LoginUserByAutoSwitch) restarts the quotes and the market link
			// for the new session.

			return fxResponse;
		}
	}
}
