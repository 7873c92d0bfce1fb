/*
 * Brings up the trading session after login and reacts when the account server or market server
 * connection drops. On login it reports certain security statuses, sets the status to connected
 * and builds and initializes the control manager. It then starts quotes, market reconnection and
 * P/L calculation, and finally announces login success. The suspension handlers set a connecting
 * or suspended state. Every change is broadcast through the shared listener manager.
 */
using belriNo;
using teldaRex;
using zalleVan;
using jaldaNia;
using System;
using System.Threading.Tasks;
using QuoteClient;
using velveVan.Conn;

namespace velveVan.FEModule
{
    public static partial class FEModule
    {
        private partial class ASConnectionStateHandler : ASConnectionStateListener
        {
            internal async Task LoginHandleDataInit(FXUserInfo user)
            {
                try
                {
                    // A null user ends login at once, with no status change or notification.
                    if (user == null)
                    {
                        return;
                    }

                    int securityStatus = user.nSecurityStatus;

                    // Only these three statuses trigger the security notice, and login continues
                    // either way.
                    if (securityStatus == -3 || securityStatus == -4 || securityStatus == -1)
                    {
                        await StateListenerManager.NotifyAsync((delegateHandler) =>
                        {
                            delegateHandler.UserSecurityStatusChanged(user);
                        });
                    }

                    ASConnStatus = FEModule.FEConnectionStatus.Connected;

                    await StateListenerManager.NotifyAsync((delegateHandler) =>
                    {
                        delegateHandler.ASConnected();
                    });

                    // The control manager is replaced on each login, and its Init is awaited
                    // before any later step uses it.
                    FEControlManager = new FEControlManager(TradeManager.ControlManager);

                    await FEControlManager.Init();

                    TradeManager.StartQuoteUpdateListener();

                    ReconnectMarketServer();

                    FEControlManager.StartPLCalculateManager();

                    FEControlManager.ChangeOrderExtraProduct();

                    await StateListenerManager.NotifyAsync((delegateHandler) =>
                    {
                        delegateHandler.LoginSuccess(user);
                    });
                }
                catch (Exception e)
                {
                    // The error is logged and rethrown, so LoginSuccess is never sent and the
                    // caller sees the failure.
                    Logger.Log(EventLogLevel.Warn, "Login Process Failed", e);

                    throw e;
                }
            }

            internal async void ASConnectionSuspended()
            {
                ASConnStatus = FEModule.FEConnectionStatus.Connecting;

                await StateListenerManager.NotifyAsync((delegateHandler) =>
                {
                    delegateHandler.ASConnecting();
                });
            }

            internal async void MarketConnectionSuspended()
            {
                // The market control manager is updated before listeners are told of the
                // suspension.
                FEMarketControlManager.MarketServerSuspended();

                await StateListenerManager.NotifyAsync((delegateHandler) =>
                {
                    delegateHandler.MarketServerSuspended();
                });
            }
        }
    }
}
