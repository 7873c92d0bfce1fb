/*
 * Forwards client activation, live client and quote updates, reconnect flags, account-server
 * connection state and app lifecycle events to ControlManager, which holds the shared state and
 * worker threads. Callers register listeners here, and ControlManager stores them. The Start
 * methods then begin delivery: client updates on a ControlManager thread, quotes through a quote
 * restart using connection settings kept on this class.
 */
using velveVan.Conn;
using velveVan.Trade;
using velveVan.Trade.Listener;
using belriNo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace velveVan {
    public partial class RequestManager {
        /// <summary>
        /// Only builds the login command without sending it, combining the caller's client code and
        /// password with the current session ID and branch code read from ControlManager at call
        /// time.
        /// </summary>
        public CommandBuilder GetActivateClientCommand(string sClientCode, string sPassword) {
            return AccountWorker.GetLoginClientByAgentCommand(ControlManager.SessionID, sClientCode, ControlManager.BranchCode, sPassword);
        }

        /// <summary>
        /// Logout counterpart of the activation command; it needs no password, only the session,
        /// client and branch.
        /// </summary>
        public CommandBuilder GetDeactivateClientCommand(string sClientCode) {
            return AccountWorker.GetLogoutClientByAgentCommand(ControlManager.SessionID, sClientCode, ControlManager.BranchCode);
        }

        public List<string> ActivatedClientList {
            get { return ControlManager.ActivatedClientList; }
        }

        public void AddClientUpdateListener(ClientUpdateListener listener) {
            ControlManager.AddClientUpdateListener(listener);
        }

        public void RemoveClientUpdateListener(ClientUpdateListener listener) {
            ControlManager.RemoveClientUpdateListener(listener);
        }

        /// <summary>
        /// Starts the ControlManager thread that delivers updates to listeners registered through
        /// AddClientUpdateListener.
        /// </summary>
        public void StartClientUpdateListener() {
            ControlManager.StartClientUpdateThread();
        }

        /// <summary>
        /// Returns ControlManager's FullQuoteMap on each read; it is keyed by string and holds the
        /// latest price update per key.
        /// </summary>
        public Dictionary<string, QuoteClient.QuotePriceUpdate> LatestQuoteMap {
            get { return ControlManager.FullQuoteMap; }
        }

        public virtual void AddQuoteListener(QuoteListener listener) {
            ControlManager.AddQuoteListener(listener);
        }

        public virtual void RemoveQuoteListener(QuoteListener listener) {
            ControlManager.RemoveQuoteListener(listener);
        }

        /// <summary>
        /// Calls RestartQuote rather than a plain start, passing the quote IP and the from/to port
        /// range stored in this class's fields.
        /// </summary>
        public virtual void StartQuoteUpdateListener() {
            ControlManager.RestartQuote(m_sQuoteIP, m_nQuoteFromPort, m_nQuoteToPort);
        }

        #region Auto Reconnect
        /// <summary>
        /// Both reconnect flags live on ControlManager; these properties only read and write them
        /// through.
        /// </summary>
        public bool IsASAutoReconnect {
            get { return ControlManager.IsASAutoReconnect; }
            set { ControlManager.IsASAutoReconnect = value; }
        }
        public bool IsQSAutoReconnect {
            get { return ControlManager.IsQSAutoReconnect; }
            set { ControlManager.IsQSAutoReconnect = value; }
        }
        #endregion

        #region AS Connection
        /// <summary>
        /// Read live from ASConnectionStateManager on every get, so the value can change between
        /// calls.
        /// </summary>
        public ASConnectionState ASConnectionState {
            get { return ControlManager.ASConnectionStateManager.State; }
        }

        public void AddASConnectionStateListener(ASConnectionStateListener listener) {
            ControlManager.ASConnectionStateManager.ListenerManager.Add(listener);
        }

        public void RemoveASConnectionStateListener(ASConnectionStateListener listener) {
            ControlManager.ASConnectionStateManager.ListenerManager.Remove(listener);
        }
        #endregion

        #region App Lifecycle
        /// <summary>
        /// async void: the caller cannot await this or observe its exceptions, so a failing close
        /// surfaces on the synchronization context rather than to the caller.
        /// </summary>
        public async void OnAppSuspended() {
            await ControlManager.OnAppSuspended();
        }

        /// <summary>
        /// Also async void, so callers cannot await it; the flag is passed through unchanged.
        /// </summary>
        public async void OnAppResumed(bool isSuspendedForLongTime) {
            await ControlManager.OnAppResumed(isSuspendedForLongTime);
        }
        #endregion

        /// <summary>
        /// When ControlManager.UserInfo is null, the task completes without fetching the account
        /// type and cluster map.
        /// </summary>
        public async Task RefreshClientClusterView() {
            if (ControlManager.UserInfo != null) {
                await FetchAccountTypeAndClusterMap();
            }
        }


    }
}
