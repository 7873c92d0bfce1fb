/*
 * Handles session events by driving m_asStateMgr: override clears the session and terminates,
 * suspend and terminate close first, and resume either terminates or reconnects and restarts
 * client updates.
 */
using jaldaNia;
using velveVan.Conn;
using velveVan.Exceptions;
using System;
using System.Threading.Tasks;
using System.Net.Sockets;

namespace velveVan
{
    public partial class ControlManager
    {
        internal async void OnASOverrided(FXSessionException se, int onUserSessionInvalid = -1)
        {
            Log(EventLogLevel.Info, "OnASOverrided", null);
            // The session is marked gone before the state change, notification and termination.
            SessionID = string.Empty;
            IsSessionExpired = true;

            m_asStateMgr.EnterOverrided();

            NotifyUserSessionInvalid(onUserSessionInvalid);
            OnASTerminated(se);

            await this.Close();
        }

        internal async Task OnASResumed(bool endingSession)
        {
            // None means there is no session to resume, so nothing is logged or reconnected.
            if (m_asStateMgr.State == ASConnectionState.None)
                return;

            Log(EventLogLevel.Info, string.Format("OnASResumed - endingSession: {0}", endingSession), null);

            m_asStateMgr.EnterResumed(endingSession);

            // An ending session goes straight from Resumed to Terminated with no reconnect.
            if (endingSession)
            {
                m_asStateMgr.EnterTerminated(null);
                return;
            }

            await ReconnectAndAuthUser();

            // Reconnecting can leave the state at None; then the update thread is not started.
            if (m_asStateMgr.State != ASConnectionState.None)
                StartClientUpdateThread();
        }

        internal async void OnASTerminated(Exception ex)
        {
            Log(EventLogLevel.Info, "OnASTerminated", ex);
            await this.Close();
            m_asStateMgr.EnterTerminated(ex);
        }

        internal async Task OnASSuspended()
        {
            if (m_asStateMgr.State == ASConnectionState.None)
                return;

            Log(EventLogLevel.Info, "OnASSuspended", null);
            await this.Close();
            m_asStateMgr.EnterSuspended();
        }
    }
}
