/*
 * Handles connection events from the AS server and the quote server and forwards them to
 * registered IFEModuleStateListener instances through StateListenerManager. When AS connects,
 * status becomes Connected, the market control manager is told the server resumed, and then
 * listeners are notified. When the AS state changes, the user may be logged out, the market
 * control manager is closed and dropped, and listeners are told the session ended. Quote-server
 * loss and resumption reach listeners as connection lost and resumed.
 */
using System;
using System.Collections.Generic;
using QuoteClient;
using velveVan.Conn;
using velveVan.Trade;
using velveVan.Trade.Listener;

namespace velveVan.FEModule
{
    public static partial class FEModule
    {
        partial class ASConnectionStateHandler : ASConnectionStateListener
        {            
            public async void OnConnected(bool endingSession)
            {
                // Status is set first, so the manager and listeners see Connected if they read it.
                ASConnStatus = FEConnectionStatus.Connected;

                FEMarketControlManager?.MarketServerResumed(endingSession);

                await StateListenerManager.NotifyAsync((IFEModuleStateListener c) => c.OnAppResumed(endingSession));                
            }
            public async void OnStateChanged(ASConnectionState prevState)
            {
                // Overrided logs out with true and Resumed with false; any other previous state
                // skips logout but still closes the manager and notifies.
                if (prevState == ASConnectionState.Overrided)
                    await LogoutUser(true);
                else if (prevState == ASConnectionState.Resumed)
                    await LogoutUser(false);

                if (FEMarketControlManager != null)
                {
                    FEMarketControlManager.Close();
                    // Clearing the field makes later ?. calls, such as in OnConnected, skip the
                    // closed manager until a new one is assigned.
                    FEMarketControlManager = null;
                }

                // The flag tells listeners whether termination followed an override.
                await StateListenerManager.NotifyAsync((IFEModuleStateListener c) => c.OnTerminated(prevState == ASConnectionState.Overrided));
            }
        }
        partial class QSConnectionStateHandler : QuoteListener
        {
            public async void OnQuoteChange(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuotePriceUpdate> newQuoteList)
            {
                return;
            }

            public async void OnQuoteServerConnected()
            {
                OnConnected();
            }

            public async void OnQuoteServerLost()
            {
                await StateListenerManager.NotifyAsync(OnQuoteServerLostListener);
            }
            /// <summary>
            /// Static adapter given to NotifyAsync, which casts each listener object to the state
            /// listener interface.
            /// </summary>
            static void OnQuoteServerLostListener(object listener) { (listener as IFEModuleStateListener).OnConnectionLost(); }

            public async void OnQuoteServerResumed()
            {
                await StateListenerManager.NotifyAsync(OnQuoteServerResumedListener);
            }
            static void OnQuoteServerResumedListener(object listener) { (listener as IFEModuleStateListener).OnConnectionResumed(); }

            static void OnQuoteServerConnectedListener(object listener) { (listener as IFEModuleStateListener).OnConnected(); }
            
        }
    }
}
