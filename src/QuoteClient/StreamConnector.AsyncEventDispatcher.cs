/*
 * Takes queued events off the enclosing connector's eventQueue on a background task and calls the
 * matching callback on every registered listener. It also drives the connector's run() task to
 * completion through a hand-written async state machine. The constructor builds an unstarted Task
 * around RunDispatcherTask, and something must start it before any event is delivered. Run then
 * loops until wantStop is set. Each dispatch holds the monitor of the listener list it walks, so
 * any code that adds or removes listeners under that same lock waits until the whole event has
 * been delivered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QuoteClient
{
    public partial class StreamConnector
    {
        private partial class AsyncEventDispatcher
        {
            /// <summary>
            /// Creates the task but does not start it. Because the token is passed to the Task
            /// constructor, cancelling before Start leaves the task Canceled, and RunDispatcherTask
            /// never runs.
            /// </summary>
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal AsyncEventDispatcher(StreamConnector enclosing)
            {
                _enclosing = enclosing;
                // This token source belongs to the dispatcher. RunDispatcherTask disposes it and
                // clears the field once the loop has ended.
                cancelSource = new System.Threading.CancellationTokenSource();
                // dynamically initialise the task
                task = new System.Threading.Tasks.Task(RunDispatcherTask, cancelSource.Token);
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private void RunDispatcherTask()
            {
                // Returns only after wantStop is seen. The source is disposed and set to null
                // after that, so later code that reaches it through this field finds null.
                Run();
                cancelSource.Dispose();
                cancelSource = null;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private void DispatchQuoteServerResume(AsyncEvent e)
            {
                lock (_enclosing.listenerList)
                {
                    // Count is read again on every pass, and the monitor is re-entrant. A listener
                    // that changes the list from its own callback on this thread therefore changes
                    // which listeners still get called for this event.
                    for (int i = 0; i < _enclosing.listenerList.Count; i++)
                    {
                        _enclosing.listenerList[i].OnQuoteServerResumeSuccess();
                    }
                }
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private void DispatchInvalidChange(AsyncEvent e)
            {
                lock (_enclosing.listenerList)
                {
                    for (int i = 0; i < _enclosing.listenerList.Count; i++)
                    {
                        // param1 must be a string. Any other type throws InvalidCastException, and
                        // Run's catch then skips the listeners that remain for this event.
                        _enclosing.listenerList[i].OnInvalidChange((string)e.param1);
                    }
                }
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private void DispatchProductChange(AsyncEvent e)
            {
                lock (_enclosing.feedListenerList)
                {
                    for (int i = 0; i < _enclosing.feedListenerList.Count; i++)
                    {
                        // The same two list objects go to every feed listener in turn. A change
                        // one listener makes to them is seen by the listeners after it.
                        _enclosing.feedListenerList[i].OnFeedProductChange((List<ProductUpdate>)e.param1, (List<VendorUpdate>)e.param2);
                    }
                }
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private void DispatchVendorChange(AsyncEvent e)
            {
                lock (_enclosing.feedListenerList)
                {
                    for (int i = 0; i < _enclosing.feedListenerList.Count; i++)
                    {
                        _enclosing.feedListenerList[i].OnFeedStatusChange((List<VendorUpdate>)e.param1);
                    }
                }
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private void DispatchFeedQuoteChange(AsyncEvent e)
            {
                lock (_enclosing.feedListenerList)
                {
                    for (int i = 0; i < _enclosing.feedListenerList.Count; i++)
                    {
                        // param1 holds a number as text and is parsed again for each listener, so
                        // "12345" becomes 12345L. Text that is not a number throws before the
                        // first listener is called.
                        _enclosing.feedListenerList[i].OnFeedQuoteChange(long.Parse((string)e.param1), (List<FeedPriceUpdate>)e.param2, (List<EnginePriceUpdate>)e.param3);
                    }
                }
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            public void Run()
            {
                _enclosing.LogInfo("Event Dispatcher was started");

                // The flag is checked only before each dequeue. A stop request therefore takes
                // effect only once the event in hand has been fully dispatched.
                while (!_enclosing.wantStop)
                {
                    try
                    {
                        // The try covers both the dequeue and the dispatch, so a failure in either
                        // is logged and the loop carries on.
                        AsyncEvent e = _enclosing.eventQueue.RemoveFirst();
                        // Each known eventType code goes to exactly one handler, and the order of
                        // the cases has no effect. For example, an event with code 700 goes to
                        // DispatchVendorChange, which calls OnFeedStatusChange on each feed
                        // listener.
                        switch (e.eventType)
                        {
                            case 50:
                                {
                                    DispatchStreamStartReply(e);
                                }
                                break;

                            case 100:
                                {
                                    DispatchHeartBeat(e);
                                }
                                break;

                            case 300:
                                {
                                    DispatchQuoteServerLost(e);
                                }
                                break;

                            case 400:
                                {
                                    DispatchQuoteServerResume(e);
                                }
                                break;

                            case 500:
                                {
                                    DispatchInvalidChange(e);
                                }
                                break;

                            case 200:
                                {
                                    DispatchQuoteDataChange(e);
                                }
                                break;

                            case 600:
                                {
                                    DispatchProductChange(e);
                                }
                                break;

                            case 700:
                                {
                                    DispatchVendorChange(e);
                                }
                                break;

                            case 800:
                                {
                                    DispatchFeedQuoteChange(e);
                                }
                                break;

                            // Codes with no case are dropped without any log entry.
                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // The lock statement releases the listener list's monitor before control
                        // reaches here. A listener that throws ends delivery of that one event
                        // only, and the next event is then dequeued.
                        _enclosing.LogInfo("Error dispatching event ", e);
                    }
                }

                _enclosing.LogInfo("Event Dispatcher was stopped");
            }

            /// <summary>
            /// Task.Start throws InvalidOperationException if the task has already been started or
            /// has already finished.
            /// </summary>
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void StartTask(object task)
            {
                ((System.Threading.Tasks.Task)task).Start();
            }

            /// <summary>
            /// Run checks only wantStop and never this token. Cancelling after the task has started
            /// therefore does not end the loop.
            /// </summary>
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void CancelSource(object tokenSource)
            {
                ((System.Threading.CancellationTokenSource)tokenSource).Cancel();
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void NotifyStreamStartReply(object listener, bool in_status)
            {
                ((StreamListener)listener).OnStreamStartReply(in_status);
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static int GetListenerCount(object listeners)
            {
                // Reads Count without taking the list's lock.
                return ((List<StreamListener>)listeners).Count;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void ReleaseLock(object lockObject)
            {
                // The calling thread must hold the monitor, or Monitor.Exit throws
                // SynchronizationLockException.
                System.Threading.Monitor.Exit(lockObject);
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void NotifyHeartBeat3(object listener)
            {
                ((StreamListener)listener).OnHeartBeat();
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void NotifyQuoteServerLost(object listener)
            {
                ((StreamListener)listener).OnQuoteServerLost();
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void NotifyQuoteServerResumed(object listener)
            {
                ((StreamListener)listener).OnQuoteServerResumeSuccess();
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void NotifyInvalidChange(object listener, object in_e)
            {
                ((StreamListener)listener).OnInvalidChange((string)in_e);
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static int GetFeedListenerCount(object feedListeners)
            {
                return ((List<StreamFeedListener>)feedListeners).Count;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static long ParseLong(object text)
            {
                // Parses with the current culture. Null throws ArgumentNullException, non-numeric
                // text throws FormatException, and a value above 9223372036854775807 throws
                // OverflowException.
                return long.Parse((string)text);
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void LogInfoMessage(object connector, object in_e)
            {
                ((StreamConnector)connector).LogInfo(in_e);
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void LogInfoWithException(object connector, object in_e, object in_o)
            {
                ((StreamConnector)connector).LogInfo(in_e, (Exception)in_o);
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static System.Threading.CancellationToken GetCancellationToken(object tokenSource)
            {
                // Reading Token after the source has been disposed throws ObjectDisposedException.
                return ((System.Threading.CancellationTokenSource)tokenSource).Token;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void DisposeCancelSource(object tokenSource)
            {
                ((System.Threading.CancellationTokenSource)tokenSource).Dispose();
            }
        }

        /// <summary>
        /// Body of the task that Start runs: the connection loop run(), awaited through the
        /// AsyncStateData state machine, which disposes cancelSource when the loop ends.
        /// </summary>
        private void OnRunImpl()
        {
            AsyncStateData stateMachine = new AsyncStateData();
            stateMachine.Connector = this;
            // With an async void builder, an exception passed to SetException is not returned to
            // this caller. It is raised on the captured synchronization context, or on the thread
            // pool if there is none.
            stateMachine.MethodBuilder = System.Runtime.CompilerServices.AsyncVoidMethodBuilder.Create();
            // -1 marks the machine as not yet started. Start runs MoveNext on the calling thread
            // up to the first await that is not yet complete.
            stateMachine.State = -1;
            stateMachine.MethodBuilder.Start(ref stateMachine);
        }

        /// <summary>
        /// The builder boxes this struct at the first incomplete await, so the fields below carry
        /// the state across the resume.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct AsyncStateData : System.Runtime.CompilerServices.IAsyncStateMachine
        {
            public int State;
            public System.Runtime.CompilerServices.AsyncVoidMethodBuilder MethodBuilder;
            public StreamConnector Connector;
            private System.Runtime.CompilerServices.TaskAwaiter awaiter;
            private object pending;

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            void System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
            {
                System.Runtime.CompilerServices.TaskAwaiter localTA;
                try
                {
                    // State 0 means MoveNext is resuming after an await. The awaiter saved before
                    // suspending is restored and its field cleared.
                    if (State == 0)
                    {
                        localTA = awaiter;
                        awaiter = default(System.Runtime.CompilerServices.TaskAwaiter);
                        State = -1;
                    }
                    else
                    {
                        // Calls run() with a lowercase r. If its task has already finished,
                        // execution continues in this same call without suspending.
                        localTA = Connector.run().GetAwaiter();
                        if (!localTA.IsCompleted)
                        {
                            State = 0;
                            awaiter = localTA;
                            // Arranges for MoveNext to run again when the task completes, then
                            // returns at once.
                            MethodBuilder.AwaitUnsafeOnCompleted(ref localTA, ref this);
                            return;
                        }
                    }

                    // GetResult rethrows any exception from run(). The catch below then skips the
                    // dispose, and the connector's cancelSource is left non-null.
                    localTA.GetResult();
                    localTA = default(System.Runtime.CompilerServices.TaskAwaiter);
                    // This is the connector's own cancelSource, not the dispatcher's. It is
                    // disposed only when run() ends without an exception.
                    Connector.cancelSource.Dispose();
                    Connector.cancelSource = null;
                }
                catch (Exception e)
                {
                    // -2 is the final state, and no further MoveNext calls are expected once a
                    // result or exception has been set.
                    State = -2;
                    MethodBuilder.SetException(e);
                    return;
                }

                State = -2;
                MethodBuilder.SetResult();
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            void System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(System.Runtime.CompilerServices.IAsyncStateMachine param0)
            {
                // Hands the boxed machine to the builder so that later resumes work on that single
                // copy.
                MethodBuilder.SetStateMachine(param0);
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static object InvokeRun(object connector)
            {
                // Calls Run with a capital R, not run(), and returns its result as object.
                return ((StreamConnector)connector).Run();
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static System.Runtime.CompilerServices.TaskAwaiter GetTaskAwaiter(object task)
            {
                // Returns the task's awaiter. Its GetResult rethrows the task's exception if the
                // task faulted.
                return ((System.Threading.Tasks.Task)task).GetAwaiter();
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal static void DisposeTokenSource(object tokenSource)
            {
                ((System.Threading.CancellationTokenSource)tokenSource).Dispose();
            }
        }
    }
}
