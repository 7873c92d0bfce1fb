/*
 * Wraps a background task that executes Run under a cancellation token: the constructor creates it
 * idle and Start begins it. Stop and WakeUp signal it through two separate token sources.
 */
using System;

using System.Threading;
using System.Threading.Tasks;

using belriNo;

namespace velveVan
{
    public partial class ControlManager
    {
        internal partial class ClientUpdateThread
        {
            private ControlManager m_ctrlMgr;
            private CancellationTokenSource m_ctsCancel;
            private CancellationTokenSource m_ctsWakeUp;
            private Task m_task;

            internal bool IsAlive
            {
                // False both before Start and after the task ends, since only the Running status
                // counts.
                get { return this.m_task.Status == System.Threading.Tasks.TaskStatus.Running; }
            }

            internal bool IsStopped
            {
                get { return this.m_task.IsCompleted || this.m_task.IsCanceled; }
            }

            internal ClientUpdateThread(ControlManager controlManager)
            {
                this.m_ctrlMgr = controlManager;
                this.m_ctsCancel = new CancellationTokenSource();
                this.m_ctsWakeUp = new CancellationTokenSource();
                // Passing the cancel token here means a Stop before Start leaves the task canceled
                // without Run ever executing.
                this.m_task = new Task(() => Run(), this.m_ctsCancel.Token);
            }


            internal void Start()
            {
                this.m_task.Start();
            }

            internal void Stop()
            {
                // The first call requests cancellation; any later call only logs.
                if (!this.m_ctsCancel.IsCancellationRequested)
                    this.m_ctsCancel.Cancel();
                else
                    this.m_ctrlMgr.Log(jaldaNia.EventLogLevel.INFO, "ClientUpdateThread stopped", null);
            }

            internal void WakeUp()
            {
                // Cancellation on a token source cannot be undone, so this signal stays set after
                // the first call.
                this.m_ctsWakeUp.Cancel();
            }
        }
    }
}
