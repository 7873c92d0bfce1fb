using velveVan.FEModule;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace velveVan
{
    public partial class ControlManager
    {
        internal partial class ClientUpdateThread
        {
            /// <summary>
            /// Loops until m_ctsCancel is cancelled: each pass runs the update check, signals
            /// completion, then sleeps. An exception from a pass is logged and the loop carries on.
            /// </summary>
            private async Task Run()
            {
                m_ctrlMgr.Log(jaldaNia.EventLogLevel.Debug, "ClientUpdateThread started");
                // The interval is read once at startup, so later changes to
                // nMinClientUpdateInterval do not reach a running loop.
                var nClientUpdateInterval = FEServerProperties.FEInstance.nMinClientUpdateInterval;

                while (!m_ctsCancel.IsCancellationRequested)
                {
                    try
                    {
                        DoClientUpdateCheck();

                        // Set runs only after DoClientUpdateCheck returns, so a check that throws
                        // never signals completion.
                        m_ctrlMgr.clientUpdateThreadHandle.Set();

                        // Sleep and wait for wakeup signals
                        try
                        {
                            m_ctrlMgr.Log(jaldaNia.EventLogLevel.Info, string.Format("ClientUpdateThread is sleeping for {0} msec ...", nClientUpdateInterval));

                            // The wake-up source is kept across passes, so a wake-up requested
                            // during the update check ends the next wait straight away.
                            if (m_ctsWakeUp == null)
                                m_ctsWakeUp = new CancellationTokenSource();
                            // The linked token ends the wait on either a stop request or a
                            // wake-up, whichever comes first.
                            using (var linkedCTS = CancellationTokenSource.CreateLinkedTokenSource(
                                m_ctsCancel.Token, m_ctsWakeUp.Token))
                            {
                                // Use temp variable to avoid warning "call is not awaited"
                                // Note: this warning is by design
                                Task task = DelayTask(nClientUpdateInterval);
                                // Wait(token) throws OperationCanceledException when the linked
                                // token fires. The delay task itself is not cancelled and runs on
                                // to its end.
                                task.Wait(linkedCTS.Token);
                            }

                            m_ctrlMgr.Log(jaldaNia.EventLogLevel.Info, "ClientUpdateThread just woke up!");
                        }
                        catch (TaskCanceledException)
                        {
                            // Discard the CTS if it was canceled by a WAKE_UP signal and create a new one. Note that
                            // it is not necessary to do this after all wake-ups, only those that actually got handled.
                            if (m_ctsWakeUp.IsCancellationRequested)
                            {
                                m_ctsWakeUp.Dispose();

                                m_ctsWakeUp = new CancellationTokenSource();
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // Discard the CTS if it was canceled by a WAKE_UP signal and create a new one. Note that
                            // it is not necessary to do this after all wake-ups, only those that actually got handled.
                            if (m_ctsWakeUp.IsCancellationRequested)
                            {
                                m_ctsWakeUp.Dispose();

                                m_ctsWakeUp = new CancellationTokenSource();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The loop continues straight away, with no sleep.
                        m_ctrlMgr.Log(jaldaNia.EventLogLevel.Error, "ClientUpdateThread error", ex);
                    }
                }
                m_ctrlMgr.Log(jaldaNia.EventLogLevel.Debug, "ClientUpdateThread stopped");
            }

            /// <summary>
            /// The delay is in milliseconds, so an interval of 30000 sleeps for 30 seconds.
            /// </summary>
            private async Task DelayTask(double delay)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(delay));
            }
        }
    }
}
