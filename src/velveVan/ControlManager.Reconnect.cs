using System;
using System.Security.Cryptography;
using System.Threading;
using velveVan.Conn.Client;
using System.Threading.Tasks;
using jaldaNia;

/**
* Core classes providing connectivity and handling messages for the C# API
* @package velveVan
**/
namespace velveVan
{
    public partial class ControlManager
    {
        private async Task OnURGapRecovery()
        {
            if (m_conn != null)
            {
                CloseASConnection();

                // After closing a live connection, waits three seconds before reopening; skipped
                // when there was no connection.
                await Task.Delay(TimeSpan.FromMilliseconds(3000));
            }

            await ReconnectToAppServer();
        }

        private async Task ReconnectToAppServer()
        {
            try
            {
                CloseASConnection();

                m_conn = new FXClientConnection(
                    m_hosts, m_fromPorts, m_toPorts, m_isSslEnabled, DEFAULT_SO_TIMEOUT);

                await m_conn.ConnectAsync();

                // Resume is reported only once the new connection says it is connected.
                if (m_conn.IsConnected) NotifyAppServerResume();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /**
        * Schedules a reconnection to the app server after its connection went down
        **/
        private async Task CtxMgr_ConnectionDown(int numOfRetries)
        {
            // Cancel previous attempt to reconnect
            await CancelReconnectTask();

            // Backoff grows by one second per retry plus RETRY_INTERVAL after the first; retry 0
            // waits 0 ms, retry 3 waits 3000 + RETRY_INTERVAL, capped at MAX_RETRY_INTERVAL.
            long timespan = numOfRetries * 1000L
                            + (numOfRetries == 0 ? 0L : RETRY_INTERVAL);
            if (timespan > MAX_RETRY_INTERVAL)
                timespan = MAX_RETRY_INTERVAL;

            Log(EventLogLevel.INFORMATIONAL, String.Format(
                "Application Server Connection Lost - wait for {0} msec before trying to reconnect...", timespan));

            CancellationTokenSource cts;

            // Get conn monitor lock
            using (await m_ctsASReconnectLock.LockAsync())
                if (m_ctsASReconnect == null)
                    // Create new cancellation source for scheduling to reconnect to app server
                    m_ctsASReconnect = cts = new CancellationTokenSource();
                else
                {
                    Log(EventLogLevel.WARNING, "Application Server Connection Lost - already trying to reconnect");

                    // Only one scheduled reconnect may exist; a non-null source means one is
                    // pending, so this call does nothing further.
                    return;
                }

            try
            {
                await Task.Delay(TimeSpan.FromMilliseconds(timespan), cts.Token);

                // Get conn monitor lock
                using (await m_ctsASReconnectLock.LockAsync())
                    // Remove cancellation source
                    m_ctsASReconnect = null;

                // The source was already cleared, so a cancel that arrives after the delay but
                // before this check still stops the reconnect.
                if (cts.IsCancellationRequested) return;

                // Try to reconnect and authenticate user
                await ReconnectAndAuthUser();
            }
            catch (System.Threading.Tasks.TaskCanceledException) { }
            finally
            {
                // This call created the source, so it disposes it on every path, including
                // cancellation.
                cts.Dispose();
            }
        }
    }
}
