/*
 * Logs a user in through a front end and, on success, fills the session state shared on
 * ControlManager. LoginUserByFrontEnd asks AccountWorker for the login, turns its status codes
 * into a reply message, and calls OnASTerminated and stops if the login is null, its status is
 * above 2, the account switch fails or anything throws. Otherwise it sets user, branch and session
 * values, refreshes security settings, sets the password-change flags and switches account. It
 * then rebuilds the reply from ControlManager, loads the client list and cluster view, and calls
 * OnASLoggedIn. LoginInfo is cleared on every exit.
 */
#region using directives

using velveVan.Trade;
using teldaRex;
using belriNo;
using static belriNo.ModelConst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace velveVan {
    public partial class RequestManager {

        public async Task<FXResponse> LoginUserByFrontEnd(
            string sLoginID,
            string sPassword,
            bool bOverride,
            string sFrontEnd) {

            // Set only once every step has passed, so a success returns objResp and early exits
            // return their own value.
            FXResponse objFxResp = null;
            try {
                // Message is always overwritten before objResp is returned, but a status above 2
                // still returns this string as ObjResponse with ObjType "String".
                FXResponse objResp = new FXResponse();
                objResp.Reply = -1;
                objResp.Message = "Client Account Not Secure, Please Change Password First";
                objResp.ObjType = "String";
                objResp.ObjResponse = "Client Account Not Secure, Please Change Password First";

                FXLogin objLogin = await AccountWorker.LoginUserByFrontEndAsync(
                ControlManager,
                sLoginID,
                sPassword,
                bOverride,
                sFrontEnd);

                if (objLogin == null) {
                    ControlManager.OnASTerminated(null);
                    return null;
                }

                // The error-login type is passed only for statuses 12 and 17 when it has a value,
                // otherwise -1; a missing security status also becomes -1. Example: status 12 with
                // error type 3 passes 3, status 5 passes -1.
                string sReply = AccountWorkerReply.GetUserLoginReplyMessage(
                (int)objLogin.nLoginStatus,
                objLogin.nSecurityStatus.HasValue ? (int)objLogin.nSecurityStatus : -1,
                (objLogin.nLoginStatus == 12 || objLogin.nLoginStatus == 17) && objLogin.nErrorLoginType.HasValue ? (int)objLogin.nErrorLoginType : -1);
                objResp.Message = sReply;
                objResp.Reply = (int)objLogin.nLoginStatus;

                // Only statuses 0 to 2 go on to build the session.
                if (objLogin.nLoginStatus > 2) {
                    ControlManager.OnASTerminated(null);
                    return objResp;
                }

                objResp.ObjType = "FXUserInfo";
                FXUserInfo objUserInfo = new FXUserInfo(objLogin);
                objResp.ObjResponse = objUserInfo;
                // UserInfo must be set here because the security refresh below reads IsAgent from
                // it.
                ControlManager.UserInfo = (FXUserInfo)objResp.ObjResponse;
                ControlManager.LoginInfo = objLogin;
                ControlManager.SessionID = objLogin.sSessionID;
                ControlManager.BranchCode = (int)objLogin.nBranchCode;
                ControlManager.BranchCurrency = BranchCurrency.GetByBranchCurrencyDesc(objLogin.sBranchCurrency);

                // RefreshSecuritySetting after login
                bool bSec = await MiscellaneousWorker.RefreshSecuritySetting(ControlManager,
                ControlManager.BranchCode, ControlManager.UserInfo.IsAgent() ? "Agent" : "Client");

                // With nAgentPwdCheck at 0, security status -1 sets both flags, -4 only the agent
                // flag and -3 only the user flag.
                if (ControlManager.SecuritySetting.nAgentPwdCheck == 0) {
                    if (objLogin.nSecurityStatus == -4 || objLogin.nSecurityStatus == -1)
                        m_bAgentPassword = true;
                }
                if (objLogin.nSecurityStatus == -3 || objLogin.nSecurityStatus == -1)
                    m_bUserPassword = true;

                await SetLoginPassword();

                bool bSwitched = await SwitchAccountAsync();
                if (!bSwitched) {
                    ControlManager.OnASTerminated(null);
                    return null;
                }

                // Reads the values back from ControlManager so the reply reflects the state the
                // account switch left.
                objUserInfo = ControlManager.UserInfo;
                objLogin = ControlManager.LoginInfo;
                sReply = AccountWorkerReply.GetUserLoginReplyMessage(
                (int)objLogin.nLoginStatus,
                objLogin.nSecurityStatus.HasValue ? (int)objLogin.nSecurityStatus : -1,
                (objLogin.nLoginStatus == 12 || objLogin.nLoginStatus == 17) && objLogin.nErrorLoginType.HasValue ? (int)objLogin.nErrorLoginType : -1);
                objResp.Message = sReply;
                objResp.Reply = (int)objLogin.nLoginStatus;
                objResp.ObjResponse = objUserInfo;

                // Throws if clientList is not a List<object> of FXClient, which ends in the catch
                // below.
                ControlManager.ClientList = ((List<object>)objLogin.clientList).Cast<FXClient>().ToList();

                await RefreshClientClusterView();

                objFxResp = objResp;

                // Starts the client update thread and tells the connection-state listeners (FEModule
                // then starts quotes, the market link and P/L).
                await ControlManager.OnASLoggedIn();
            }
            catch (Exception e) {
                ControlManager.OnASTerminated(null);
                throw e;
            }
            finally {
                // Runs after OnASLoggedIn on success, so LoginInfo is only available while this
                // method runs.
                ControlManager.LoginInfo = null;
            }

            return objFxResp;
        }

        /// <summary>
        /// Reads the password flags set at login; while either is set the order and account
        /// requests answer "Please Change Password First".
        /// </summary>
        private Task SetLoginPassword() {
            // Only logs the flags; the returned task is already complete.
            if (m_bAgentPassword || m_bUserPassword)
                m_logger.Log(jaldaNia.EventLogLevel.Warning, string.Format("Password change required - agent: {0}, user: {1}", m_bAgentPassword, m_bUserPassword));
            return Task.CompletedTask;
        }
    }
}
