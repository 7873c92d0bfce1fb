/*
 * Decodes raw bytes from the quote stream, holds the auto-reconnect switch, and defines queued
 * events that a dispatcher hands to registered listeners. An AsyncEvent pairs an integer type with
 * up to three untyped parameters. Each Dispatch method casts the parameters it needs and calls one
 * callback on every entry of the enclosing connector's listener list. Start starts the
 * dispatcher's task, and Interrupt signals its cancellation source.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text;


namespace QuoteClient
{
    /// <summary>
    /// Main entry point of quote server connecting operations
    /// </summary>
	public partial class StreamConnector
    {
        private static short ByteArrayToShort(byte b1, byte b2)
        {
            // Combines two bytes big-endian: b1=0x01 and b2=0x02 give 0x0102 = 258, while 0xFF and
            // 0xFF give 0xFFFF, which the cast to short turns into -1.
            return (short)((b1 & 0xFF) << 8 | b2 & 0xFF);
        }

        private static String ByteArrayToString(byte[] b, int offset, int size)
        {
            StringBuilder sb = new StringBuilder(size);
            for (int i = 0; i < size; i++)
            {
                // Each byte becomes the char with the same code, so 0x41 gives 'A' and 0x80-0xFF
                // map to U+0080-U+00FF; a range past the array end throws.
                sb.Append((char)b[offset + i]);
            }
            return sb.ToString();
        }

        public virtual void SetEnableAutoReconnect(bool bEnable)
        {
            bAutoReconnect = bEnable;
        }

        public virtual bool GetEnableAutoReconnect()
        {
            return bAutoReconnect;
        }

        // Async Event Handling
        private class AsyncEvent{
            /// <summary>
            /// The meaning of param1-param3 depends on the event type, since each Dispatch method
            /// casts them differently.
            /// </summary>
            internal int eventType;
            internal Object param1;
            internal Object param2;
			internal Object param3;

            internal AsyncEvent(int eventType, Object param1, Object param2, Object param3)
            {
                this.eventType = eventType;
                this.param1 = param1;
                this.param2 = param2;
				this.param3 = param3;
            }
        }

        private partial class AsyncEventDispatcher
        {
            private Task task = null;
            private CancellationTokenSource cancelSource = null;

			readonly private StreamConnector _enclosing;
            
            public void Start()
            {
                task.Start();
            }

            public void Interrupt()
            {
                // Does nothing when no cancellation source has been set.
                if (cancelSource != null)
                {
                    cancelSource.Cancel();
                }             
            }

            private void DispatchStreamStartReply(AsyncEvent e)
            {
                // The list stays locked while every listener runs, so a slow callback holds up
                // other threads that lock the same list.
                lock (_enclosing.listenerList)
                {
                    // Dispatch start reply
                    for (int i = 0; i < _enclosing.listenerList.Count; i++)
                    {
                        StreamListener listener = _enclosing.listenerList[i];
                        // param1 must hold a boxed bool; any other value, including null, makes
                        // the unboxing throw.
                        listener.OnStreamStartReply((bool)e.param1);
                    }
                }
            }

            private void DispatchHeartBeat(AsyncEvent e)
            {
                lock (_enclosing.listenerList)
                {
                    for (int i = 0; i < _enclosing.listenerList.Count; i++)
                    {
                        StreamListener listener = _enclosing.listenerList[i];
                        // Heartbeat and server-lost events carry no data, so e is not read.
                        listener.OnHeartBeat();
                    }
                }
            }

            private void DispatchQuoteDataChange(AsyncEvent e)
            {
                // Dispatch quote data to Listeners
                lock (_enclosing.listenerList)
                {
                    // Dispatch quote data in batch
                    for (int i = 0; i < _enclosing.listenerList.Count; i++)
                    {
                        StreamListener listener = _enclosing.listenerList[i];
                        // The params are cast in order to the update map, a list of objects and a
                        // list of updates; null values pass through these casts.
                        listener.OnQuoteDataChange((Dictionary<String, QuotePriceUpdate>)e.param1, (List<Object>)e.param2, (List<QuotePriceUpdate>)e.param3);
                    }
                }
            }

            private void DispatchQuoteServerLost(AsyncEvent e)
            {
                lock (_enclosing.listenerList)
                {
                    for (int i = 0; i < _enclosing.listenerList.Count; i++)
                    {
                        StreamListener listener = _enclosing.listenerList[i];
                        listener.OnQuoteServerLost();
                    }
                }
            }
        }
    }
}
