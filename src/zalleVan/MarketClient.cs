/*
 * Holds the connection settings for a market server and the session identity stamped on outgoing
 * commands. RandomizeHost turns the host list and per-host port ranges into a shuffled list of
 * candidate endpoints. Start launches Run on a task and returns at once. Close cancels that run's
 * token under a lock and then calls Disconnect, which closes the socket and tells the listener the
 * link is lost.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using teldaRex;
using teldaRex.Rec;
using jaldaNia;
using System.Collections.Generic;
using zalleVan.Common;

namespace zalleVan
{
    public partial class MarketClient : MarketConst, GParserListener
    {
        #region private variables
        private EventLogger m_logger;
        private CancellationTokenSource stopRun;
        private readonly Object stopRunLock = new Object();

        /// <summary>
        /// These three arrays are read together by index, so portFrom and portTo must be at least
        /// as long as hosts or RandomizeHost throws.
        /// </summary>
        private string[] hosts;
        private int[] portFrom;
        private int[] portTo;

        private List<RetryHost> retryHostList;

        private string currentHost;
        private int currentPort;
        private int retryCount;
        private bool notifiedConnectionFailed;

        private int socketTimeout;
        private long reconnectInterval;

        private string sessionID;
        private int branchCode;
        private int userType;
        private string loginID;

        public bool isStopped { get; private set; }

        public bool isConnected { get; private set; }
        public bool isConnecting { get; private set; }

        private MarketListener listener;

        private Socket socket;
        private GParser parser;
        #endregion

        public MarketClient(string[] hosts, int[] portFrom, int[] portTo, int socketTimeout, long reconnectInterval,
            string sessionID, int branchCode, int userType, string loginID, MarketListener listener)
        {
            this.m_logger = new EventLogger("MarketClient");
            this.hosts = hosts;
            this.portFrom = portFrom;
            this.portTo = portTo;
            this.socketTimeout = socketTimeout;
            this.reconnectInterval = reconnectInterval;
            this.sessionID = sessionID;
            this.branchCode = branchCode;
            this.userType = userType;
            this.loginID = loginID;
            this.listener = listener;
            this.retryHostList = new List<RetryHost>();
        }

        private void RandomizeHost()
        {
            // Cleared first so that calling this again rebuilds the candidates instead of
            // appending duplicates.
            retryHostList.Clear();

            Random r = new Random();
            for (int i = 0; i < hosts.Length; i++)
            {
                // Random.Next(n) returns 0 to n-1, so the +1 makes portTo inclusive: 9000 to 9002
                // gives Next(3), hence port 9000, 9001 or 9002. Equal bounds give Next(1), always
                // portFrom; portTo below portFrom throws ArgumentOutOfRangeException.
                int port = portFrom[i] + r.Next(portTo[i] - portFrom[i] + 1);
                retryHostList.Add(new RetryHost(this, hosts[i], port));
            }

            // Shuffled so the order in which endpoints are tried does not follow the order of the
            // hosts array.
            ListHelper.Shuffle(retryHostList);
        }

        #region property
        public long ServerTimeZone;
        #endregion

        #region Connection logic

        #region API Methods

        public void Start()
        {
            Task task = new Task(() => Run());
            task.Start();
        }
        #endregion

        #region Connection operations

        /// <summary>
        /// The socket comes back as the async state of the connect. A failed EndConnect is only
        /// logged here, since this callback runs apart from the code that began the connect.
        /// </summary>
        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                Socket s = (Socket)ar.AsyncState;
                s.EndConnect(ar);

                Console.WriteLine("Socket connected to {0}", s.RemoteEndPoint.ToString());
            }
            catch (System.Exception ex)
            {
                m_logger.Error("Fail to end market server connection", ex);
            }
        }

        private void Disconnect()
        {
            // Does nothing when not connected, so OnConnectionLost fires only for a link that
            // was up.
            if (isConnected == false)
            {
                return;
            }
            try
            {
                try
                {
                    // Cleared before closing so that a second Disconnect call returns early at the
                    // guard.
                    isConnected = false;

                    if (socket != null)
                    {
                        socket.Close();
                        socket = null;
                    }

                    // Called inside the same try, so an exception from the listener is logged as a
                    // socket close failure.
                    listener.OnConnectionLost();
                }
                catch (System.Exception ex)
                {
                    m_logger.Error("Fail to close socket!", ex);
                }
            }
            finally
            {
                // Resets the state even if closing the socket or the listener call throws.
                isConnected = false;
                socket = null;
            }
        }

        public virtual void Close()
        {
            // The lock serializes Close calls. Nulling stopRun after Cancel makes a later Close
            // skip the cancel and only call Disconnect, which is then a no-op.
            lock (stopRunLock)
            {
                if (stopRun != null)
                {
                    stopRun.Cancel();
                    stopRun = null;
                }

                Disconnect();
            }
        }
        #endregion

        #region Send Message to server

        /// <summary>
        /// Every command starts with the session fields, with the caller's request ID under tag 2.
        /// </summary>
        private TRecord CreateRecCmd(int requestID)
        {
            TRecord recCmd = null;

            recCmd = new TRecord();

            recCmd.Add(1, this.sessionID);

            recCmd.Add(3, this.userType);

            recCmd.Add(5, this.loginID);

            recCmd.Add(4, this.branchCode);
            recCmd.Add(2, requestID);

            return recCmd;
        }

        #endregion

        #endregion
    }
}
