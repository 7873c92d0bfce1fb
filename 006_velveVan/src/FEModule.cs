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
                /// async void: the listener interface returns nothing, so exceptions from notifying
                /// listeners are not observed by the caller.
                /// </summary>
                async void IFEMarketControlManagerListener.OnConnectionLost()
                {
                    try
                    {
                        MSConnStatus = FEConnectionStatus.Connecting;
                    }
                    finally
                    {
                        // In finally so listeners hear of the lost market-data connection even if
                        // setting the status throws; status is set first so listeners already see
                        // Connecting.
                        await StateListenerManager.NotifyAsync((listener) => listener.OnMSConnectionLost());
                    }
                }

            }

            private partial class ASConnectionStateHandler : ASConnectionStateListener
            {
                public async Task OnLoggedIn(FXUserInfo user)
                {
                    // Captured into a local so the lambda closes over this value for every
                    // listener.
                    var _user = user;
                    await StateListenerManager.NotifyAsync((listener) => listener.OnLoggedIn(_user));
                }

                public async void OnConnectionLost()
                {
                    try
                    {
                    }
                    finally
                    {
                        await StateListenerManager.NotifyAsync((listener) => listener.OnASConnectionLost());
                    }
                }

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
                    try
                    {
                        // Only when the qc log scope is enabled is the market-data status forced
                        // to Offline before listeners are told of the resume.
                        if (SettingsStore.IsLogEnabled(LogScopes.qc))
                        {
                            // test-only: to reproduce night-time losing state.
                            MSConnStatus = FEConnectionStatus.Offline;
                        }
                    }
                    finally
                    {
                        // Runs even if the settings check throws, so a resume is always passed on.
                        await StateListenerManager.NotifyAsync((listener) => listener.OnAppResumed(endingSession));
                    }
                }

                public void OnOverrided() { }
                /// <summary>
                /// Unlike the other handlers, prevState and exception are not forwarded; listeners
                /// only learn that the session ended.
                /// </summary>
                public async void OnTerminated(ASConnectionState prevState, Exception exception)
                {
                    await StateListenerManager.NotifyAsync((listener) => listener.OnAppTerminated());
                }

            }

        }

    }

}
