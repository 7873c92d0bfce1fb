/*
 * Holds process-wide front-end state as static members: the server properties, the account, quote
 * and market connection statuses, UI error callbacks, a lazily created state-listener manager, the
 * trade manager and the market control manager. Initialize stores the properties and socket type
 * and marks all three statuses Connecting. InitTradeManager then builds a trade manager for one
 * channel index from those properties. ReconnectMarketServer needs that trade manager and a
 * non-null FEControlManager, and builds the market control manager only while none exists. Calling
 * them out of order leaves Properties or _tradeManager null and throws when they are dereferenced.
 */
using velveVan.APIData;
using velveVan.APIData.SwitchAccount;
using velveVan.Trade;
using teldaRex;
using jaldaNia;
using System;
using System.Collections.Generic;
using belriNo;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace velveVan.FEModule
{
    public static partial class FEModule
    {
        // Event notification for UI when error message coming
        public static ShowErrorMessageHandler ShowErrorMessage;
        // Event notification for UI when got reject confirmation
        public static ShowPendingRejectMessageHandler ShowPendingRejectMessage;

        public static string LoginedChannelName;
        /// <summary>
        /// Starts at 0 and is the channel whose market server settings ReconnectMarketServer falls
        /// back to; nothing in this file changes it.
        /// </summary>
        static int LoginedChannelIndex = 0;

        private static EventLogger m_logger;

        /// <summary>
        /// Fe MODULE Module
        /// </summary>
        /// <value>The logger.</value>
        private static EventLogger Logger
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Created on first access, so the logger costs nothing until something logs.
                if (m_logger == null) m_logger = new EventLogger("FEModule");
                return m_logger;
            }
        }

        /// <summary>
        /// Gets or sets the server properties.
        /// </summary>
        /// <value>
        /// The server properties.
        /// </value>
        public static FEServerProperties Properties;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowCustomizedErrorMessage(object sMessage)
        {
            // The delegate is null until the UI subscribes, so with no subscriber the message is
            // silently dropped; a non-string argument makes the cast throw InvalidCastException.
            if (FEModule.ShowErrorMessage != null)
                FEModule.ShowErrorMessage((string)sMessage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowPendingRejectOrder(List<FXOrderConsolidateHistorical> listOrder)
        {
            // As with error messages, the rejected orders are dropped when no UI handler is
            // attached.
            if (FEModule.ShowPendingRejectMessage != null)
                FEModule.ShowPendingRejectMessage(listOrder);
        }

        /// <summary>
        /// Initialize all necessary component of the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize(FEServerProperties properties, Type socketType)
        {
            // Must be set before InitTradeManager or ReconnectMarketServer, since both index into
            // Properties by channel.
            Properties = properties;
            SocketCreator.Initialize(socketType);
            // The three statuses start as Connecting on every Initialize call, whatever they held
            // before.
            ASConnStatus = FEConnectionStatus.Connecting;
            QSConnStatus = FEConnectionStatus.Connecting;
            MSConnStatus = FEConnectionStatus.Connecting;
        }

        private static ListenerManager<IFEModuleStateListener> _stateListenerManager = null;
        private static object _stateListenerManagerSyncRoot = new object();
        private static ListenerManager<IFEModuleStateListener> StateListenerManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Double-checked creation: once the manager exists, reads skip the lock, and the
                // second null check inside the lock means racing first callers still produce a
                // single shared manager.
                if (_stateListenerManager != null) return _stateListenerManager;
                lock (_stateListenerManagerSyncRoot)
                {
                    if (_stateListenerManager == null) _stateListenerManager = new ListenerManager<IFEModuleStateListener>();
                }
                return _stateListenerManager;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddStateListener(IFEModuleStateListener listener)
        {
            // Going through the property creates the manager on first use, so listeners can be
            // added before anything else runs.
            StateListenerManager.Add(listener);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveStateListener(IFEModuleStateListener listener)
        {
            StateListenerManager.Remove(listener);
        }


        /// <summary>
        /// Stays null until InitTradeManager runs; User then returns null and ReconnectMarketServer
        /// throws on dereference.
        /// </summary>
        private static TradeManager _tradeManager = null;

        private static object _tradeManagerSyncRoot = new object();

        public static TradeManager TradeManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tradeManager;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitTradeManager(int channelIndex)
        {
            // The lock serializes concurrent InitTradeManager calls, but the TradeManager getter
            // reads the field without it, so readers see either the old or the new instance.
            lock (_tradeManagerSyncRoot)
            {
                // Every per-channel array in Properties is indexed by the same channelIndex, so
                // channelIndex 1 takes the second entry of each; an index past the end of any
                // array throws before the field is replaced.
                _tradeManager = new TradeManager(
                    Properties.ASHosts[channelIndex],
                    Properties.ASFromPorts[channelIndex],
                    Properties.ASToPorts[channelIndex],
                    Properties.ASSslEnabled[channelIndex],
                    Properties.QSHosts[channelIndex],
                    Properties.QSFromPorts[channelIndex],
                    Properties.QSToPorts[channelIndex],
                    Properties.AnnouncementURL[channelIndex]
                );
                // Set on every new trade manager, since a new instance starts without listeners.
                _tradeManager.AddASConnectionStateListener(new ASConnectionStateHandler());
                _tradeManager.AddQuoteListener(new QSConnectionStateHandler());

                // The same cluster is stored under every account host of the channel, so a lookup by
                // any of them finds it.
                foreach (string asHost in Properties.ASHosts[channelIndex])
                {
                    // The indexer overwrites any earlier entry for the same host instead of
                    // throwing. With hosts "a" and "b", the map gets two keys, each pointing to
                    // its own newly built but identical cluster.
                    _tradeManager.ControlManager.ServerClusterMap[asHost] =
                        new APIData.SwitchAccount.ServerCluster(Properties.ASHosts[channelIndex],
                        Properties.ASFromPorts[channelIndex],
                        Properties.ASToPorts[channelIndex],
                        Properties.ASSslEnabled[channelIndex],
                        Properties.MSHosts[channelIndex],
                        Properties.MSFromPorts[channelIndex],
                        Properties.MSToPorts[channelIndex],
                        Properties.QSHosts[channelIndex],
                        Properties.QSFromPorts[channelIndex],
                        Properties.QSToPorts[channelIndex],
                        Properties.AnnouncementURL[channelIndex]);
                }
            }
        }

        private static FEControlManager _feControlManager;
        /// <summary>
        /// The setter is private and nothing in this file assigns it, so it is null until set
        /// elsewhere in the class.
        /// </summary>
        public static FEControlManager FEControlManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _feControlManager;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _feControlManager = value;
            }
        }

        private static FEMarketControlManager _feMarketControlManager = null;

        /// <summary>
        /// The public setter lets callers clear the instance; setting it to null is what lets
        /// ReconnectMarketServer build a new one.
        /// </summary>
        public static FEMarketControlManager FEMarketControlManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _feMarketControlManager;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _feMarketControlManager = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReconnectMarketServer()
        {
                // _tradeManager must already be set by InitTradeManager before this call; the
                // current server name is the key used to find the cluster in ServerClusterMap.
            string _currentDemoHost = _tradeManager.ControlManager.CurrentServer;
            APIData.SwitchAccount.ServerCluster serverCluster = null;
            int channelIndex;
            // An existing market control manager is kept and the call returns, so repeated calls
            // do nothing until the field is cleared.
            if (FEModule.FEMarketControlManager == null)
            {
                channelIndex = LoginedChannelIndex;
                // A null current server or one missing from the map leaves serverCluster null;
                // checking ContainsKey first avoids a lookup failure for unknown hosts.
                if (_currentDemoHost != null && TradeManager.ControlManager.ServerClusterMap.ContainsKey(_currentDemoHost))
                {
                    serverCluster = TradeManager.ControlManager.ServerClusterMap[_currentDemoHost];
                }
                ControlManager controlManager = _tradeManager.ControlManager;
                // When the current server has no cluster in the map, the market server settings of
                // the logged-in channel in Properties are used instead.
                if (serverCluster != null)
                {
                    // Session ID, branch code and login ID come from the trade manager's control
                    // manager, so the market connection is tied to the current login session.
                    FEModule.FEMarketControlManager = new FEMarketControlManager(
                        serverCluster.MSHosts,
                        serverCluster.MSFromPorts,
                        serverCluster.MSToPorts,
                        60000,
                        "",
                        "",
                        controlManager.SessionID,
                        controlManager.BranchCode,
                        1,
                        controlManager.UserInfo.sLoginID
                        );
                }
                else
                {
                    FEModule.FEMarketControlManager = new FEMarketControlManager(Properties.MSHosts[channelIndex], Properties.MSFromPorts[channelIndex], Properties.MSToPorts[channelIndex],
                    60000, "", "", controlManager.SessionID, controlManager.BranchCode, 1, controlManager.UserInfo.sLoginID);
                }
                // ServerGMT is used when the server has sent it; otherwise the client time zone
                // offset the market control manager starts with is kept.
                FEModule.FEMarketControlManager.ServerTimeZone = FEModule.FEControlManager.ServerGMT ?? FEModule.FEMarketControlManager.ServerTimeZone;
                // The listener is added to each newly built instance, since a fresh market control
                // manager starts without it.
                FEModule.FEMarketControlManager.AddNewsListener(new MSConnectionStateHandler());
            }
            else
            {
                return;
            }
        }

        public static belriNo.FXUserInfo User
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns null before InitTradeManager instead of throwing, so callers can test
                // for a logged-in user.
                return _tradeManager == null ? null : _tradeManager.ControlManager.UserInfo;
            }
        }

        static FEModule()
        {
        }

        /// <summary>
        /// Backing fields for the three statuses; their setters are private, so only code in this
        /// class can change them.
        /// </summary>
        static FEConnectionStatus _asConnStatus;

        public static FEConnectionStatus ASConnStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _asConnStatus;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _asConnStatus = value;
            }
        }

        static FEConnectionStatus _qsConnStatus;

        public static FEConnectionStatus QSConnStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _qsConnStatus;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _qsConnStatus = value;
            }
        }

        static FEConnectionStatus _msConnStatus;

        public static FEConnectionStatus MSConnStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _msConnStatus;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _msConnStatus = value;
            }
        }
    }
}
