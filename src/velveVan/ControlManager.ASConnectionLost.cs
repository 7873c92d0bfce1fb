using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using velveVan.Conn;
using belriNo;
using jaldaNia;
using teldaRex;

namespace velveVan
{
    public partial class ControlManager
    {
        /// <summary>
        /// Handles loss of the application server connection. It cancels any pending reconnect
        /// first, then returns early when the state is the default value or Suspended.
        /// </summary>
        private async void OnASConnectionLost()
        {
            await CancelReconnectTask();

            if (m_asStateMgr.State == default(ASConnectionState))
                return;

            if (m_asStateMgr.State == ASConnectionState.Suspended)
                return;

            // Logging, entering ConnectionLost and notifying happen only on the first loss, so
            // repeated calls while already lost skip them but still try to reconnect.
            if (m_asStateMgr.State != ASConnectionState.ConnectionLost)
            {
                Log(EventLogLevel.Info, "OnASConnectionLost");

                m_asStateMgr.EnterConnectionLost();
                NotifyAppServerLost();
            }

            if (IsASAutoReconnect)
            {
                // The shared reconnect counter rises atomically and its new value is passed on,
                // e.g. 1 on the first loss and 2 on the next.
                await CtxMgr_ConnectionDown(Interlocked.Increment(ref this.m_nASReconnectCount));
            }
            else
            {
                Log(EventLogLevel.Info, "Connection to Application Server was lost and auto reconnect was disabled");
            }
        }

        /// <summary>
        /// Reconnects, resumes and reauthenticates. Any exception closes the connection and reruns
        /// the loss handler, which may start another attempt.
        /// </summary>
        private async Task ResumeAppServerConnection()
        {
            await CancelReconnectTask();

            bool failed = false;
            try
            {
                await ReconnectToAppServer();

                m_asStateMgr.EnterResumed(false);
                await AuthUser(false, true);

                // Success resets the counter, so the next loss starts again at 1.
                Interlocked.Exchange(ref m_nASReconnectCount, 0);

                // Enters LoggedIn only if the state is not already LoggedIn after authentication.
                if (m_asStateMgr.State != ASConnectionState.LoggedIn)
                    m_asStateMgr.EnterLoggedIn(null);
            }
            catch (Exception)
            {
                failed = true;
            }

            if (failed)
            {
                CloseASConnection();
                OnASConnectionLost();
            }
        }

        internal async Task OnASLoggedIn()
        {
            Log(EventLogLevel.Info, "ControlManager OnASLoggedIn");

            try
            {
                await m_asStateMgr.EnterLoggedIn(UserInfo);
            }
            catch (Exception e)
            {
                throw e;
            }
            // The client update thread starts only once entering LoggedIn completes without an
            // exception.
            StartClientUpdateThread();
        }
    }
}
