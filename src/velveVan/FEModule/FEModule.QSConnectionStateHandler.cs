using System;
using jaldaNia;
using velveVan.Trade;
using velveVan.Trade.Listener;
using zalleVan;


namespace velveVan.FEModule
{
    public static partial class FEModule
    {
        private partial class QSConnectionStateHandler : QuoteListener
        {
            /// <summary>
            /// These are async void, so the feed's caller does not wait for listeners; the status field
            /// is set before the first await, so it changes even if notification later throws.
            /// </summary>
            public async void OnConnected()
            {
                // Status is written before notifying so listeners reading QSConnStatus see the new
                // state.
                FEModule.QSConnStatus = FEConnectionStatus.Connected;
                await StateListenerManager.NotifyAsync(c => c.OnQSConnected());
            }
            public async void OnConnecting()
            {
                FEModule.QSConnStatus = FEConnectionStatus.Connecting;
                await StateListenerManager.NotifyAsync(c => c.OnQSConnecting());
            }
            public async void OnDisconnected()
            {
                FEModule.QSConnStatus = FEConnectionStatus.Disconnected;
                await StateListenerManager.NotifyAsync(c => c.OnQSConnectionLost());
            }

        }
    }
}
