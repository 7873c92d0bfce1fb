/*
 * Switches the signed-in session between account types when the current and last account types
 * differ. If the two types map to different server names, it closes the app server connection,
 * loads host and port arrays from the server cluster entry for the last type's server name, keeps
 * the quote settings in this class's fields and reconnects. It then logs in again through
 * AccountWorker. On status 1 or 2 it replaces ControlManager's user, session, branch and login
 * fields, then refreshes security settings and the client cluster view. Exceptions are logged and
 * rethrown.
 */
using System;
using System.Threading.Tasks;
using jaldaNia;

namespace velveVan
{
    public partial class RequestManager
    {
        public async Task<bool> SwitchAccountAsync()
        {
            bool completed = false;
            string _curAccountType = ControlManager.CurrentAccountType;
            string _lastAccountType = ControlManager.LastAccountType;
            // A null on either side, or two equal types, counts as nothing to switch and returns
            // true without touching any connection.
            if (_curAccountType == null ||
                _lastAccountType == null ||
                _curAccountType.Equals(_lastAccountType))
            {
                // No need to switch account
                completed = true;
                return completed;
            }

            try
            {
                string _curType = ControlManager.ClientClusterMap[_curAccountType].ServerName;
                string _lastType = ControlManager.ClientClusterMap[_lastAccountType].ServerName;

                // The connection is rebuilt only when the server names differ; with the same
                // server name it goes straight to re-login.
                if (!_curType.Equals(_lastType))
                {
                    // The connection is closed before new parameters are set and
                    // ConnectToAppServer is awaited, so the reconnect uses the new hosts and
                    // ports.
                    ControlManager.CloseASConnection();

                    APIData.SwitchAccount.ServerCluster _curServerCluster = ControlManager.ServerClusterMap[_lastType];

                    string[] host = _curServerCluster.Hosts;
                    int[] serverPort = _curServerCluster.FromPorts;
                    int[] appPort = _curServerCluster.ToPorts;
                    bool[] sslEnable = _curServerCluster.IsSslEnabled;

                    string[] hostMS = _curServerCluster.MSHosts;
                    int[] serverPortMS = _curServerCluster.MSFromPorts;
                    int[] appPortMS = _curServerCluster.MSToPorts;

                    string[] hostQS = _curServerCluster.QSHosts;
                    int[] serverPortQS = _curServerCluster.QSFromPorts;
                    int[] appPortQS = _curServerCluster.QSToPorts;

                    // Quote hosts and ports are stored in this class's fields rather than passed
                    // to ControlManager.
                    m_sQuoteIP = hostQS;
                    m_nQuoteFromPort = serverPortQS;
                    m_nQuoteToPort = appPortQS;
                    ControlManager.SetASConnectionParameters(host, serverPort, appPort, sslEnable);

                    await ControlManager.ConnectToAppServer();
                }

                bool isAgent = ControlManager.UserInfo.bAgent;
                string loginID = "";
                APIData.SwitchAccount.ClientCluster _curClientCluster = ControlManager.ClientClusterMap[_lastAccountType];
                // Agent users log in with the cluster's agent login ID, all others with the client
                // login ID.
                if (isAgent)
                {
                    loginID = _curClientCluster.AgentLoginID;
                }
                else
                {
                    loginID = _curClientCluster.ClientLoginID;
                }

                belriNo.FXLogin _userInfo = null;

                _userInfo = await AccountWorker.LoginUserByAutoSwitchAsync(ControlManager, ControlManager.SessionID, loginID,
                                                ControlManager.UserInfo.bAgent, _curType, WorkerConstant.SOURCE_TYPE_LANVIBEX);

                if ((_userInfo) != null)
                {
                    belriNo.FXUserInfo _userResult = new belriNo.FXUserInfo(_userInfo);

                    // Any status other than 1 or 2 returns false and leaves ControlManager's user
                    // and session fields unchanged.
                    if (_userInfo.nLoginStatus == 1 || _userInfo.nLoginStatus == 2)
                    {
                        ControlManager.UserInfo = _userResult;
                        ControlManager.LoginInfo = _userInfo;
                        ControlManager.SessionID = _userInfo.sSessionID;

                        ControlManager.BranchCode = _userInfo.nBranchCode.Value;
                        ControlManager.LoginID = _userInfo.sLoginID.Trim();

                        // UserInfo is already replaced at this point, so the Agent or Client
                        // choice uses the new login's agent flag.
                        await MiscellaneousWorker.RefreshSecuritySetting(ControlManager, ControlManager.BranchCode,
                                                ControlManager.UserInfo.bAgent ? "Agent" : "Client");

                        await RefreshClientClusterView();

                        completed = true;
                    }
                    else
                    {
                        completed = false;
                    }
                    return completed;
                }
            }
            catch (Exception ex)
            {
                m_logger.Log(EventLogLevel.ERROR, "Error when switching account", ex);
                throw ex;
            }
            // Reached only when the login call returns null, which makes the switch report false.
            completed = false;
            return completed;
        }
    }
}
