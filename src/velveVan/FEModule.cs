/*
 * Handlers for connection events from the market control manager and the session link; each
 * updates connection state where needed and then informs registered state listeners through
 * StateListenerManager.NotifyAsync. Market-side loss sets MSConnStatus to Connecting before
 * listeners are told. Session login notifies listeners first and only then starts
 * LoginHandleDataInit. Resume and termination hand off to OnConnected and OnStateChanged.
 */
using System;
using System.Threading.Tasks;

using belriNo;
using jaldaNia;


namespace velveVan
{
    using Conn;
    using System.Runtime.CompilerServices;
    using System.Diagnostics.CodeAnalysis;


    namespace FEModule
    {
        public static partial class FEModule
        {
            internal partial class MSConnectionStateHandler : IFEMarketControlManagerListener
            {

                /// <summary>
                /// Being async void, the caller cannot await this handler or catch exceptions from
                /// NotifyAsync.
                /// </summary>
                async void IFEMarketControlManagerListener.OnConnectionLost()
                {
                    try
                    {
                        // Listeners are notified only after this assignment, so they read
                        // Connecting when told of the loss.
                        MSConnStatus = FEConnectionStatus.Connecting;
                    }
                    finally
                    {
                        // Inside finally, listeners are told even if setting the status throws.
                        await StateListenerManager.NotifyAsync((listener) => listener.OnMSConnectionLost());
                    }
                }

            }

            private partial class ASConnectionStateHandler : ASConnectionStateListener
            {
                public async Task OnLoggedIn(FXUserInfo user)
                {
                    var _user = user;
                    // Listeners learn of the login before LoginHandleDataInit runs, and that call
                    // waits until every notification finishes.
                    await StateListenerManager.NotifyAsync((listener) => listener.OnLoggedIn(_user));

                    // Starts the quotes, the market link and the P/L calculation of the session.
                    await LoginHandleDataInit(_user);
                }

                public async void OnConnectionLost()
                {
                    try
                    {
                        ASConnectionSuspended();
                    }
                    finally
                    {
                        // Sits in finally, so listeners still hear of the loss if
                        // ASConnectionSuspended throws.
                        await StateListenerManager.NotifyAsync((listener) => listener.OnASConnectionLost());
                    }
                }

                /// <summary>
                /// Does no state work of its own; it only forwards the suspension to the listeners.
                /// </summary>
                public async void OnSuspended()
                {
                    try
                    {
                    }
                    finally
                    {
                        await StateListenerManager.NotifyAsync((listener) => listener.OnAppSuspended());
                    }
                }

                public async void OnResumed(bool endingSession)
                {
                    // Marks the link connected, resumes the market data and tells the listeners.
                    OnConnected(endingSession);
                }

                public void OnOverrided() { }
                /// <summary>
                /// The exception is not forwarded; OnStateChanged logs out after an override or a
                /// resume and closes the market link.
                /// </summary>
                public async void OnTerminated(ASConnectionState prevState, Exception exception)
                {
                    // Listeners hear of the termination before OnStateChanged runs with the state
                    // held before it.
                    await StateListenerManager.NotifyAsync((listener) => listener.OnAppTerminated());
                    OnStateChanged(prevState);
                }

            }

        }

    }

}
