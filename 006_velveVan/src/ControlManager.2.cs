using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;

using teldaRex;
using velveVan.Conn.Client;
using velveVan.Exceptions;
using velveVan.Requests;
using belriNo;
using belriNo.Abstractmodel;

using velveVan.Conn;

namespace velveVan
{
    public partial class ControlManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> ExtractOrderListByClient<T>(string sClientCode, List<FXConsolidateOrderModel> orders)
            where T: FXConsolidateOrderModel
        {
            var extracts = new List<T>();

            // The foreach casts every element to T, so the list must hold only T instances or an
            // InvalidCastException is thrown partway through.
            foreach (T order in orders)
            {
                // Each order's sClientCode must be non-null or Equals throws; the match is exact
                // and case-sensitive.
                if (order.sClientCode.Equals(sClientCode))
                {
                    extracts.Add(order);
                }
            }

            return extracts;
        }

        /// <summary>
        /// Whenever new FXOrderOpen list is called,
        /// create FXOrderList placeholders for all clients in m_clientOutstandingOrderListMap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClientOpenedPositions(List<FXOrderOpen> orders)
        {
            // allocate the list item for each client
            foreach (string sClientCode in m_activatedClientList)
            {
                // Each activated client gets a new list, empty if it has no orders; clients not in
                // m_activatedClientList keep whatever entry they had.
                m_clientOutstandingOrderListMap[sClientCode] = ControlManager.ExtractOrderListByClient<FXOrderOpen>(sClientCode, orders.Cast<FXOrderModel>().ToList());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClientOpenedPositions(List<FXOrderConsolidate> orders)
        {
            // allocate the list item for each client
            foreach (string sClientCode in m_activatedClientList)
            {
                m_clientConsolidateOrderListMap[sClientCode] = ControlManager.ExtractOrderListByClient<FXOrderConsolidate>(sClientCode, orders.Cast<FXConsolidateOrderModel>().ToList());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveClientOpenedPositions(string sClientCode)
        {
            // The key is checked first, so removing a client with no entry does nothing.
            if (m_clientConsolidateOrderListMap.ContainsKey(sClientCode))
            {
                m_clientConsolidateOrderListMap.Remove(sClientCode);
            }

            if (m_clientOutstandingOrderListMap.ContainsKey(sClientCode))
            {
                m_clientOutstandingOrderListMap.Remove(sClientCode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClientClosedPosition(List<FXOrderClose> orders)
        {
            foreach (string sClientCode in m_activatedClientList)
            {
                m_clientClosedOrderListMap[sClientCode] = ExtractOrderListByClient<FXOrderClose>(sClientCode, orders.Cast<FXOrderModel>().ToList());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RemoveClientClosedPositions(string sClientCode)
        {
            if (m_clientClosedOrderListMap.ContainsKey(sClientCode))
            {
                m_clientClosedOrderListMap.Remove(sClientCode);
            }
        }
      
        #region aepamml

        
        /// <summary>
        /// This will be called inside resetUI and onEggAllocOrderPositionList.
        /// </summary>
        /// <remarks>
        /// This method will set m_mmModeList and m_mmModeMap.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<IReadOnlyList<FXPAMM>> GetmmModeList()
        {
            // Server query if m_mmModeList is not initialized.
            if (m_mmModeList == null)
            {
                // After a failed refresh m_mmModeList stays null, so this can return null and the
                // next call queries the server again.
                await RefreshAEPAMMList();
            }

            return m_mmModeList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<IReadOnlyDictionary<string, FXPAMM>> GetmmModeMap()
        {
            // Server query if m_mmModeMap is not initialized.
            if (m_mmModeMap == null)
            {
                await RefreshAEPAMMList();
            }

            return m_mmModeMap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task RefreshAEPAMMList()
        {

            // Build commandline
            CommandBuilder cmd = new CommandBuilder();
            cmd.Track = briraRaUtil.Enum.FXSrvCmdTrack.FXTK_BINARY;
            cmd.Command = (int)teldaRex.CmdMessage.C_BINARY_SETTING_GET;

            cmd.AddOption(briraRaUtil.Rcmd.SRVCMD_TYPE_SINGLE);
            cmd.AddOption(briraRaUtil.Rcmd.SRVCMD_FROM_RCMD);
            cmd.AddNameValue("fX", ((int)briraRaUtil.Enum.BinarySetting.BSET_AEPAMM).ToString());

            try
            {
                GMessage rtn = await SendRequestReply(cmd);
                List<FXPAMM> mmModeListNew = new List<FXPAMM>();
                mmModeListNew = FXResponseParser.Parse_BSET_AEPAMM(rtn, StaticConstants.ClientCode);

                // create index
                Dictionary<string, FXPAMM> mmModeMapNew = new Dictionary<string, FXPAMM>();
                foreach (var item in mmModeListNew)
                {
                    // The map key joins sPAMM and sPAMMAcct with a dash; for "P1" and "A7" it is
                    // "P1-A7". A later item with the same key replaces the earlier one in the map
                    // but both stay in the list.
                    string mmKey = item.sPAMM + "-" + item.sPAMMAcct;
                    mmModeMapNew[mmKey] = item;
                }

                // Both fields are assigned only after parsing and indexing finish, so readers
                // never see a list and map built from different replies.
                m_mmModeList = mmModeListNew;
                m_mmModeMap = mmModeMapNew;
            }
            catch (Exception ex)
            {
                // Keep the memory model even if it is outdated.
                m_logger.LogException(ex);
            }
        }

        /// <summary>
        /// Called in DialogPreferencePAMM.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> SetAEPAMMList(IList<FXPAMM> mmModeListNew, IList<FXPAMM> mmModeListUpdate)
        {
            // Build commandline
            CommandBuilder cmd = new CommandBuilder();
            cmd.Track = briraRaUtil.Enum.FXSrvCmdTrack.FXTK_BINARY;
            cmd.Command = (int)teldaRex.CmdMessage.C_BINARY_SETTING_SET;

            cmd.AddOption(briraRaUtil.Rcmd.SRVCMD_TYPE_SINGLE);
            cmd.AddOption(briraRaUtil.Rcmd.SRVCMD_FROM_RCMD);
            cmd.AddNameValue("setID", briraRaUtil.Enum.BinarySettingSET.BSET_AEPAMM_SET.ToString());

            cmd.AddNameValue("new_count", mmModeListNew.Count.ToString());
            // The serialized lists travel as UTF-8 text inside name-value options; the counts go
            // with them so the server can split the entries.
            cmd.AddNameValue("new", Encoding.UTF8.GetString(FXResponseParser.Serialize(mmModeListNew)));
            cmd.AddNameValue("update_count", mmModeListUpdate.Count.ToString());
            cmd.AddNameValue("update", Encoding.UTF8.GetString(FXResponseParser.Serialize(mmModeListUpdate)));

            // A status that is not OK throws FXASReplyException from here, so the refresh below
            // runs only after a successful set.
            GMessage rtn = await SendRequestReply(cmd);

            // The cached list and map are reloaded so they show what the server stored, not the
            // lists passed in.
            await RefreshAEPAMMList();

            return rtn.MsgNumber;
        }

        #endregion

        #region manageconn

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ConnectToAppServer()
        {
            try
            {
                await ReconnectToAppServer();
            }
            catch (Exception ex)
            {
                m_logger.LogDebug(String.Format("Codend: {0}", MethodNameUtil.CodeOfCaller()));

                // See if the property AppServerHostAndPort is acceptable. If not,
                // Throws ArgumentException.
                IPEndPointUtil.ParseAddressPort(m_connxSetting.AppServerHostAndPort);

                await ScheduleToConnectAS(MAX_RETRY);
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task ReconnectToAppServer()
        {
            await ReconnectToAS(MAX_RETRY_RECONNECT);
        }

        #region ScheduleToConnectAS

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task ScheduleToConnectAS(int numOfRetries)
        {
            // A new token source replaces the field each time, so only the latest scheduled
            // attempt can be cancelled.
            m_asReconnectionTimer = new CancellationTokenSource();

            // Backoff grows as retries are used up: with MAX_RETRY left the delay is zero, and
            // each step lower adds CONN_AUTORETRY_DUADIV seconds, so after two failures the wait
            // is 2 * CONN_AUTORETRY_DUADIV.
            TimeSpan delay = TimeSpan.FromSeconds(CONN_AUTORETRY_DUADIV * (MAX_RETRY - numOfRetries));

            // The last remaining retry waits the fixed CONN_AUTORETRY_MAX instead of the linear
            // step.
            if (numOfRetries == 1)
            {
                delay = TimeSpan.FromSeconds(CONN_AUTORETRY_MAX);
            }

            System.Diagnostics.Debug.WriteLine(String.Format("Received ex during AS connection: retry: {0}", MAX_RETRY - numOfRetries));

            // Cancelling m_asReconnectionTimer through CancelScheduleToConnectAS makes this delay
            // throw TaskCanceledException, so the pending reconnect never runs.
            await Task.Delay((int)delay.TotalMilliseconds, m_asReconnectionTimer.Token);

            // This calls ConnectToAppServer, which on another failure schedules again with
            // MAX_RETRY, so numOfRetries is the same on every round and the delay never changes
            // between rounds.
            await ConnectToAppServer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task CancelScheduleToConnectAS()
        {
            if (m_asReconnectionTimer != null)
            {
                m_asReconnectionTimer.Cancel();
            }

            m_asReconnectionTimer = null;
        }

        #endregion ScheduleToConnectAS

        #region Transaction

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<GMessage> SendRequestReply(CommandBuilder cmd)
        {
            // The tracking ID is "FXC" plus an eight-digit zero-padded number, for example 42
            // gives "FXC00000042"; numbers above eight digits simply get longer.
            string trackingID = "FXC" + m_trackingIDFactory.GetNext().ToString("D8");
            cmd.AddNameValue("tk", trackingID);

            GMessage reqMsg = new GMessage(CmdPriority.CP_BACKGROUND, cmd.AllCommand, cmd.Sendtype);

            return await SendRequestReply(reqMsg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<GMessage> SendRequestReply(GMessage reqMsg)
        {
            return await this.SendRequestReply(reqMsg, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<GMessage> SendRequestReply(GMessage reqMsg, bool isLogoutUser)
        {
            return await SendRequestReplyInternal(reqMsg, isLogoutUser);
        }

        #endregion Transaction

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async Task<GMessage> SendRequestReplyInternal(CommandBuilder cmd)
        {
            string trackingID = "FXC" + m_trackingIDFactory.GetNext().ToString("D8");
            cmd.AddNameValue("tk", trackingID);

            GMessage reqMsg = new GMessage(CmdPriority.CP_BACKGROUND, cmd.AllCommand, cmd.Sendtype);

            return await SendRequestReplyInternal(reqMsg, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async Task<GMessage> SendRequestReplyInternal(GMessage reqMsg, bool isLogoutUser)
        {
            // The single-command and from-rcmd options are set here on every request, including
            // ones built straight from a GMessage without a CommandBuilder.
            briraRaUtil.Rcmd reqRcmd = new briraRaUtil.Rcmd(reqMsg);
            reqRcmd.SetCommandOption(briraRaUtil.Rcmd.SRVCMD_TYPE_SINGLE);
            reqRcmd.SetCommandOption(briraRaUtil.Rcmd.SRVCMD_FROM_RCMD);
            reqMsg.Data = reqRcmd.GetAllCommnadLine();

            GMessage respMsg = null;
            var runLoop = true;

            // Every path through the body returns or throws, so the loop runs only once and the
            // return after it is never reached.
            while (runLoop)
            {
                try
                {
                    // Logout requests skip the connection check so a user can still log out when
                    // the connection is in a bad state.
                    if (isLogoutUser == false)
                    {
                        ControlManager.Instance.CheckConnection();
                    }

                    // m_conn can be cleared by CloseASConnection from a session event while
                    // requests are in flight.
                    if (m_conn == null)
                    {
                        throw new FXASConnException(FXASConnExceptionCode.ASCONN_NOT_EXIST);
                    }

                    respMsg = await RequestRetry.RequestReply(m_conn, reqMsg);

                    briraRaUtil.Rcmd respRcmd = new briraRaUtil.Rcmd(respMsg);
                    if (respRcmd.IsStatusOK())
                    {
                        return respMsg;
                    }

                    // A reply with a non-OK status becomes an exception that carries the server's
                    // status text and the command number.
                    FXASReplyException ex = new FXASReplyException(respRcmd.GetStatusMsg());
                    ex.SetErrorMessage(respRcmd.GetStatusMsg());
                    if (reqMsg != null)
                    {
                        ex.SetMethodName(reqMsg.Command.ToString());
                    }

                    // The message-box flag is set only when the reply asks for one; otherwise the
                    // exception keeps its default.
                    if (respRcmd.IsAddedTriggerMsgBox())
                    {
                        ex.SetAddedMessageBox(respRcmd.IsAddedTriggerMsgBox());
                    }

                    throw ex;
                }
                catch (FXASConnException ex)
                {
                    ex.SetErrorMessage(ex.Message);
                    if (reqMsg != null)
                    {
                        ex.SetMethodName(reqMsg.Command.ToString());
                    }

                    // Connection failures show a message box for every command except server
                    // messages and order amends, which report quietly.
                    if (reqMsg.Command != (int)CmdMessage.C_SVR_SRVMSG &&
                        reqMsg.Command != (int)CmdMessage.C_ORDER_AMEND)
                    {
                        ex.SetAddedMessageBox(true);
                    }
                    else
                    {
                        ex.SetAddedMessageBox(false);
                    }

                    throw ex;
                }
            }

            return respMsg;
        }

        #endregion manageconn
        
        #region authuser

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> AuthUser(bool isLogoutUser, bool isReconnect)
        {
            return await AuthUserInternal(isLogoutUser, isReconnect);
        }

        #endregion authuser

        #region distribute

        /// <summary>
        /// Resume connection to AppServer to run user session.
        /// </summary>
        /// <remarks>
        /// Auth thread must be blocked until exception or completed.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task ReconnectAndAuthUser()
        {
            bool isReconnect = false;
            bool isLogoutUser = false;

            // An existing connection means this is a reconnect; it is closed first so the new
            // connection does not run alongside the old one.
            if (m_conn != null)
            {
                isReconnect = true;
                isLogoutUser = false;
                CloseASConnection();
            }

            await ReconnectToAppServer();

            // Authentication runs only after the connection is rebuilt, and any exception from
            // either step goes to the caller.
            await AuthUser(isLogoutUser, isReconnect);
        }

        #endregion distribute

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async Task OnASLoggedIn()
        {
            // Request logout from anywhere
            if (m_reqClientLogout != REQCLIENTLOGOUT_NOP)
            {
                await LogoutUser(m_reqClientLogout);
                return;
            }

            OnClientStateUIChanged();
        }

        /// <summary>
        /// This is async void, so callers cannot await it, and anything it throws goes to the
        /// synchronization context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async void OnASConnectionLost()
        {
            CloseASConnection();

            OnClientStateUIChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async Task OnASSuspended()
        {
            await LogoutUser(AuthMgrLogoutPolicy.AMLP_SUSPEND);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async Task OnASResumed(bool endingSession)
        {
            // The connection is closed only when logged in; when endingSession is true no
            // reconnect follows.
            if (LoggedIn)
            {
                CloseASConnection();
            }

            if (endingSession)
            {
                return;
            }
            
            await ConnectToAppServer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async void OnASOverrided(FXSessionException se = null, int onUserSessionInvalid = -1)
        {
            await LogoutUser(AuthMgrLogoutPolicy.AMLP_FORCE, se, onUserSessionInvalid);
        }
        #region disconnect

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CloseASConnection()
        {
            if (m_conn != null)
            {
                m_conn.Close();
                // The field is cleared after Close so later requests fail with ASCONN_NOT_EXIST
                // instead of using a closed connection.
                m_conn = null;
            }
        }

        #endregion disconnect
    }
}
