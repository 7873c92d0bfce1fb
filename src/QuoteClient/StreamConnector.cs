/*
 * Holds the settings and socket state for streaming quotes from one of several quote servers, and
 * reconnects when those settings change. The constructors check every argument, store it, and
 * create an unstarted task that runs OnRunImpl; Start launches that task and Interrupt cancels its
 * token. ChangeSetting rewrites the stream settings and, if a stream is live, closes the socket
 * and calls RequestStreamStart again. RequestStreamStart calls connectToHost until connected is
 * set or wantStop is raised, then asks for the stream, and allows one retry before it gives up.
 * The flags connected, streamStarted, wantStop and retryCount are shared between these steps.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


using System.Runtime.CompilerServices;

namespace QuoteClient
{
  /// <summary>Streams quotes on demand. Implement <see cref="QuoteClient.StreamListener"/> to receive the streaming data.</summary>
  public partial class StreamConnector
  {
        public const string PRODUCT_VENDOR_UPDATE = "FPV$";
        public const string VENDOR_UPDATE_ONLY = "FV$";
        public const string FEED_PRICE_UPDATE = "FU$";

        private int targetBranch;
        private List<StreamListener> listenerList;
        private List<StreamFeedListener> feedListenerList;
        /// <summary>
        /// Volatile because they are written and read from more than one thread; wantStop ends the
        /// connect loop in RequestStreamStart and is raised there once retries run out.
        /// </summary>
        volatile private bool wantStop, isStop;

        private Random rand;

        private bool usingBinary;
        private Socket socketConnection;
        private int socketTimeout;
        private int socketTimeoutShort;
        /// <summary>
        /// Counts failed stream requests in RequestStreamStart: the first failure moves it from 0
        /// to 1, and the next failure, with the value at 1, sets wantStop.
        /// </summary>
        private int retryCount;
        private bool hardClose;

        /// <summary>
        /// Left at zero by the field declaration; the constructor sets it to 2048.
        /// </summary>
        private int DEFAULT_SIZE;  //default buffer for input
        private int INCREMNTAL_SIZE = 512;

        /// <summary>
        /// With connectFirstQS it starts at -1; otherwise it is rand.Next(qsHosts.Length) - 1, so
        /// with three hosts it is -1, 0 or 1.
        /// </summary>
        private int hostIndex;
        private String[] qsHosts;
        private int[] fromPorts;
        private int[] toPorts;

        private bool connected;
        private bool streamStarted;
        /// <summary>
        /// No code in this file changes it from true; when false, RequestStreamStart sets wantStop
        /// on the first failure with no retry.
        /// </summary>
        private bool bAutoReconnect = true;

        private String sessionID;

        private String clientType;

        /// <summary>
        /// The constructor always overwrites this 1000; a value of 0 means TICK mode and brings in
        /// the extra flag checks.
        /// </summary>
        private long streamInterval = 1000;

        private bool streamPriceOnDayEnd;

        private bool streamHighLow;

        private bool streamTime;

        private bool streamActive;

        /// <summary>
        /// -1 is what every constructor overload without a quoteType parameter passes in.
        /// </summary>
        private int quoteType = -1;

        /// <summary>
        /// Held as null or a non-empty string, never empty: the constructor and ChangeSetting both
        /// turn an empty string into null.
        /// </summary>
        private String extraProducts;

        private string productType;

        private Dictionary<string, QuotePriceUpdate> quotePriceUpdateMap;

        private List<StreamProductTrading> streamProductTradingList;

        private bool enableAsyncEvent = true;

        private SynLinkedList<AsyncEvent> eventQueue;

        private Task task;

        private CancellationTokenSource cancelSource;

        private AsyncEventDispatcher dispatcher = null;

        public void Start()
        {
            // Task.Start may run only once on a task; a second call throws
            // InvalidOperationException. If Interrupt was called first, the task is already
            // canceled and the lambda never runs.
            task.Start();
        }

        public void Interrupt()
        {
            if (cancelSource != null)
            {
                // Cancel(false) runs all token callbacks before throwing any exceptions they
                // raise. Code that is already running stops only if it checks the token.
                cancelSource.Cancel(false);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="listener">A prodcut/data stream event handler</param>
        /// <param name="qsHosts">Array of the quote streaming server's hosts</param>
        /// <param name="fromPorts">Array of the quote streaming server's from ports</param>
        /// <param name="toPorts">Array of the quote streaming server's to ports</param>
        /// <param name="connectFirstQS">Defines whether connect to the first quote server. If it is false then connects quote server randomly</param>
        /// <param name="clientType">Indicates client type: 'A', 'C' or 'D'</param>
        /// <param name="sessionID">The session ID assigned by the system during the login process. It must not be null or empty</param>
        /// <param name="targetBranch">The target branch of the feed</param>
        /// <param name="streamInterval">The interval of the stream updates in milliseconds; 0 selects TICK mode. It must not be negative.</param>
        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               String clientType, String sessionID, int targetBranch, long streamInterval)
          : this(listener, qsHosts, fromPorts, toPorts, connectFirstQS, clientType, sessionID, targetBranch, streamInterval,
              false, true, true, true, -1, null, true)
        {
        }

        /// <summary>
        /// Each shorter overload fills the four stream flags with false, true, true, true, which is
        /// the only combination the full constructor accepts, and defaults quoteType to -1,
        /// extraProducts to null and enableAsyncEvent to true when they are not passed.
        /// </summary>
        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               String clientType, String sessionID, int targetBranch, long streamInterval, int quoteType)
          : this(listener, qsHosts, fromPorts, toPorts, connectFirstQS, clientType, sessionID, targetBranch, streamInterval,
              false, true, true, true, quoteType, null, true)
        {
        }

        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               String clientType, String sessionID, int targetBranch, long streamInterval, String extraProducts)
          : this(listener, qsHosts, fromPorts, toPorts, connectFirstQS, clientType, sessionID, targetBranch, streamInterval,
              false, true, true, true, -1, extraProducts, true)
        {
        }

        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               string clientType, String sessionID, int targetBranch, long streamInterval, int quoteType, String extraProducts)
          : this(listener, qsHosts, fromPorts, toPorts, connectFirstQS, clientType, sessionID, targetBranch, streamInterval,
              false, true, true, true, quoteType, extraProducts, true)
        {
        }

        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               string clientType, string sessionID, int targetBranch, long streamInterval, String extraProducts, bool enableAsyncEvent)
          : this(listener, qsHosts, fromPorts, toPorts, connectFirstQS, clientType, sessionID, targetBranch, streamInterval,
              false, true, true, true, -1, extraProducts, enableAsyncEvent)
        {
        }

        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               String clientType, String sessionID, int targetBranch, long streamInterval, int quoteType, String extraProducts, bool enableAsyncEvent)
          : this(listener, qsHosts, fromPorts, toPorts, connectFirstQS, clientType, sessionID, targetBranch, streamInterval,
              false, true, true, true, quoteType, extraProducts, enableAsyncEvent)
        {
        }

        /// <summary>
        /// These overloads expose the four stream flags, but any value other than false, true,
        /// true, true is rejected by the full constructor.
        /// </summary>
        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               String clientType, String sessionID, int targetBranch, long streamInterval,
               bool streamPriceOnDayEnd, bool streamHighLow, bool streamTime, bool streamActive, String streamExtraProducts)
          : this(listener, qsHosts, fromPorts, toPorts, connectFirstQS, clientType, sessionID, targetBranch, streamInterval,
              streamPriceOnDayEnd, streamHighLow, streamTime, streamActive, -1, streamExtraProducts, true)
        {
        }

        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               String clientType, String sessionID, int targetBranch, long streamInterval,
               bool streamPriceOnDayEnd, bool streamHighLow, bool streamTime, bool streamActive, int quoteType, String streamExtraProducts)
          : this(listener, qsHosts, fromPorts, toPorts, connectFirstQS, clientType, sessionID, targetBranch, streamInterval,
              streamPriceOnDayEnd, streamHighLow, streamTime, streamActive, quoteType, streamExtraProducts, true)
        {
        }

        public StreamConnector(StreamListener listener, String[] qsHosts, int[] fromPorts, int[] toPorts, bool connectFirstQS,
               String clientType, String sessionID, int targetBranch, long streamInterval,
               bool streamPriceOnDayEnd, bool streamHighLow, bool streamTime, bool streamActive, int quoteType, String streamExtraProducts, bool enableAsyncEvent)
        {
            hardClose = true;

            DEFAULT_SIZE = 2048;  //default buffer for input
            INCREMNTAL_SIZE = 512;

            socketTimeout = 30000;
            socketTimeoutShort = 5000;

            // Replaced by the argument once the checks on hosts, ports, clientType and sessionID
            // pass.
            this.targetBranch = -1;
            listenerList = new List<StreamListener>();
            feedListenerList = new List<StreamFeedListener>();
            // The listener is checked before anything else, so a null listener is reported even
            // when other arguments are bad too.
            if (listener != null)
                listenerList.Add(listener);
            else
                throw new ArgumentException("listener cannot be null");

            rand = new Random();
            quotePriceUpdateMap = new Dictionary<string, QuotePriceUpdate>(30);
            streamProductTradingList = new List<StreamProductTrading>(20);

            if ((qsHosts == null) || (qsHosts.Length == 0))
                throw new ArgumentException("qsHosts is invalid");

            if (fromPorts == null || fromPorts.Length == 0)
                throw new ArgumentException("fromPorts is invalid");

            if (toPorts == null || toPorts.Length == 0)
                throw new ArgumentException("toPorts is invalid");

            // The three arrays are parallel: index i gives the host and its port range, so they
            // must have the same length.
            if ((qsHosts.Length != fromPorts.Length) || (qsHosts.Length != toPorts.Length))
                throw new ArgumentException("Numberr of items in qsHosts, fromPorts, toPorts does not match");

            // The test is exact and case-sensitive, so "a" or "AC" are rejected.
            if (!(clientType.Equals("A") || clientType.Equals("C") || clientType.Equals("D")))
                throw new ArgumentException("invalid clientType {'A', 'C', 'D'}");

            if ((sessionID == null) || (sessionID.Length == 0))
                throw new ArgumentException("sessionID is invalid");

            this.clientType = clientType;
            this.sessionID = sessionID;
          
            this.targetBranch = targetBranch;
            if (streamInterval < 0)
                throw new ArgumentException("streamInterval >= 0");
            this.streamInterval = streamInterval;
            this.streamPriceOnDayEnd = streamPriceOnDayEnd;
            this.streamHighLow = streamHighLow;

            this.streamTime = streamTime;
            this.streamActive = streamActive;
            this.quoteType = quoteType;

            // Null and "" both end up as null; any other value is stored as given.
            if (streamExtraProducts != null)
            {
                if (0 < streamExtraProducts.Length)
                {
                    extraProducts = (string)streamExtraProducts.Clone();
                }
                else
                {
                    extraProducts = null;
                }
            }
            else
            {
                extraProducts = null;
            }

            this.qsHosts = qsHosts;
            this.fromPorts = fromPorts;
            this.toPorts = toPorts;

            if (connectFirstQS)
            {
                hostIndex = -1;
            }
            else
            {
                // Picks a random starting host so that clients spread over the servers.
                hostIndex = rand.Next(qsHosts.Length) - 1;
            }

            // In TICK mode (interval 0) each flag is checked on its own so that the message names
            // the flag; the check below rejects the same combinations for any interval.
            if (streamInterval == 0)
            {
                if (streamPriceOnDayEnd)
                {
                    throw new ArgumentException("streamPriceOnDayEnd must be false");
                }
                if (!streamHighLow)
                {
                    throw new ArgumentException("streamHighLow must be true for TICK mode");
                }
                if (!streamTime)
                {
                    throw new ArgumentException("streamTime must be true for TICK mode");
                }
                if (!streamActive)
                {
                    throw new ArgumentException("streamActive must be true for TICK mode");
                }
            }

            // Only streamPriceOnDayEnd = false with the other three true gets through, whatever
            // the interval.
            if (streamPriceOnDayEnd || !streamHighLow || !streamTime || !streamActive)
            {
                throw new ArgumentException("Currently, streamPriceOnDayEnd = false, streamHighLow = true, streamTime = true and streamActive = true");
            }

            this.enableAsyncEvent = enableAsyncEvent;

            cancelSource = new CancellationTokenSource();

            // The task is created unstarted and bound to cancelSource.Token; Start launches it.
            task = new Task(() =>
            {
                OnRunImpl();
            }, cancelSource.Token);
        }

        /// <summary>Sets the asynchronous even mode</summary>
        /// <param name="enable">TRUE for using asynchronous event mode, FALSE otherwise</param>
        public virtual void SetAsyncEvent(bool enable)
        {
            this.enableAsyncEvent = enable;
        }

        /// <summary>Returns the asynchronous even mode</summary>
        /// <returns>TRUE if the instance uses asynchronous event mode, FALSE otherwise</returns>
        public virtual bool IsAsyncEvent()
        {
            return this.enableAsyncEvent;
        }

        /// <summary>
        /// Unlike the constructor, this does no null or empty check on the new session ID.
        /// </summary>
        public virtual void SetSessionForReconnect(string sessionID)
        {
            this.sessionID = sessionID;
        }

        /// <summary>
        /// The ChangeSetting overloads pass the current field value for any setting they do not
        /// take; targetBranch and extraProducts are always replaced, so passing null clears
        /// extraProducts.
        /// </summary>
        public virtual Task ChangeSetting(int targetBranch, string extraProducts)
        {
            return changeSetting(targetBranch, quoteType, extraProducts, productType, streamInterval);
        }

        public virtual Task ChangeSetting(int targetBranch, int quoteType, string extraProducts)
        {
            return changeSetting(targetBranch, quoteType, extraProducts, productType, streamInterval);
        }

        public virtual Task ChangeSetting(int targetBranch, string extraProducts, string productType)
        {
            return changeSetting(targetBranch, quoteType, extraProducts, productType, streamInterval);
        }

        public virtual Task ChangeSetting(int targetBranch, string extraProducts, string productType, long streamInterval)
        {
            return changeSetting(targetBranch, quoteType, extraProducts, productType, streamInterval);
        }

        public virtual async Task ChangeSetting(int targetBranch, int quoteType, string extraProducts, string productType, long streamInterval)
        {
            // targetBranch is held at -1 while the other settings are rewritten and gets its new
            // value only after them.
            this.targetBranch = -1;
            this.quoteType = quoteType;
            this.productType = productType;
            this.streamInterval = streamInterval;

            if (extraProducts != null)
            {
                if (0 < extraProducts.Length)
                {
                    this.extraProducts = (string)extraProducts.Clone();
                }
                else
                {
                    this.extraProducts = null;
                }
            }
            else
            {
                this.extraProducts = null;
            }

            this.targetBranch = targetBranch;

            // If no stream is live, the new settings are only stored and no reconnect happens.
            if (this.connected && this.streamStarted)
            {
                if (this.socketConnection != null)
                {
                    // Shutdown and Close are wrapped separately, so an exception from Shutdown
                    // does not stop Close from running.
                    try
                    {
                        this.socketConnection.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception) { }
                    try
                    {
                        this.socketConnection.Close();
                    }
                    catch (Exception) { }
                }
                // Clearing connected makes the loop in RequestStreamStart open a fresh connection
                // with the new settings.
                this.connected = false;
                this.streamStarted = false;
                await RequestStreamStart();
            }
        }

        /// <summary>
        /// Returns true only when a connection exists and requestStreamStart succeeds. A failure
        /// leaves the socket killed and either uses up the single retry or raises wantStop.
        /// Exceptions also kill the socket and raise wantStop before they are rethrown.
        /// </summary>
        async private Task<bool> RequestStreamStart()
        {
            try
            {
                // Keeps trying to open a socket until a connection is made or a stop is requested.
                while ((!connected) && (!wantStop))
                {
                    // If connectToHost never sets connected and no one raises wantStop, this loop
                    // does not end.
                    await connectToHost();
                }

                // The stream is requested with the text handshake of requestStreamStart. In binary
                // mode no reply line is read: the quotes follow as binary frames.
                if (connected && await requestStreamStart())
                {
                    streamStarted = true;
                    return true;
                }
                // This point is reached when the handshake fails, or when wantStop ended the loop
                // before any connection was made.
                streamStarted = false;
                KillSocket();

                // Example: with auto-reconnect on, the first failure raises retryCount from 0 to 1
                // and returns false; the second failure sees 1 and sets wantStop.
                if ((!bAutoReconnect) || (1 <= retryCount))
                {
                    wantStop = true;
                    return false;
                }
                else
                {
                    retryCount = retryCount + 1;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Cleanup comes before the rethrow so that no socket is left open and no further
                // connect attempts are made.
                KillSocket();
                wantStop = true;
                throw ex;
            }
        }
    }
}
