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

        private void RandomizeHost()
        {
            retryHostList.Clear();

            Random r = new Random();
            for (int i = 0; i < hosts.Length; i++)
            {
                // Picks a port uniformly from the inclusive range. For example, portFrom 9000 and
                // portTo 9003 gives r.Next(4), so the port is 9000 to 9003. The two port arrays
                // must be as long as hosts, and portTo must not be below portFrom, or Next throws.
                int port = portFrom[i] + r.Next(portTo[i] - portFrom[i] + 1);
                retryHostList.Add(new RetryHost(this, hosts[i], port));
            }

            ListHelper.Shuffle(retryHostList);
        }

        #region property
        public long ServerTimeZone;
        #endregion

        #region Connection logic

        #region API Methods

        public void Start()
        {
            // Returns at once. Run keeps reconnecting in the background until the client is
            // stopped.
            Task task = new Task(() => Run());
            task.Start();
        }
        #endregion

        #region Connection operations

        private async Task Run()
        {
            // Keeps looping while a connect attempt is still running, even after a stop, so that
            // attempt can finish.
            while (isStopped == false || isConnecting == true)
            {
                if (isConnected == false)
                {
                    await Connect();
                }

                await Task.Delay(RETRY_CHECK_INTERVAL);
            }
        }

        private async Task<bool> Connect()
        {
            try
            {
                if (isStopped == false)
                {
                    isConnecting = true;
                    NotifyConnecting();

                    Disconnect();

                    Exception err = null;
                    bool connect = false;

                    RetryHost found = null;
                    // retryCount is the number of hosts left in the current pass. When it is zero,
                    // the host list is reshuffled and the failure notice is armed again.
                    if (retryCount == 0 || currentHost == null)
                    {
                        RandomizeHost();
                        notifiedConnectionFailed = false;
                        // An empty host list makes this index throw. The outer catch logs it and
                        // Connect returns false.
                        found = retryHostList[0];
                        retryCount = retryHostList.Count;
                    }
                    else
                    {
                        // Hosts are tried in the shuffled order, one per call. With 3 hosts,
                        // retryCount goes 3, 2, 1 across the pass, giving idx 0, 1, 2. The range
                        // check starts a new pass if the list has changed size.
                        int idx = retryHostList.Count - retryCount;
                        if (idx < 0 || idx >= retryHostList.Count)
                        {
                            RandomizeHost();
                            notifiedConnectionFailed = false;
                            found = retryHostList[0];
                            retryCount = retryHostList.Count;
                        }
                        else
                        {
                            found = retryHostList[idx];
                        }
                    }

                    currentHost = found.Host;
                    currentPort = found.Port;
                    // Decremented after the pick, so retryCount reaches 0 right after the last
                    // host of a pass is tried.
                    retryCount--;

                    try
                    {
                        IPAddress ip;
                        // A literal address skips DNS. Otherwise the first resolved address is
                        // used, and the socket family at 155 follows it.
                        if (!IPAddress.TryParse(currentHost, out ip))
                        {
                            IPHostEntry hostinfo = Dns.GetHostEntry(currentHost);
                            if (hostinfo == null || hostinfo.AddressList == null || hostinfo.AddressList.Length == 0)
                                throw new FormatException("Invalid host");

                            ip = hostinfo.AddressList[0];
                        }

                        IPEndPoint ipe = new IPEndPoint(ip, currentPort);
                        socket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                        // A zero socketTimeout means receives never time out. Sends are capped at
                        // 2000 ms.
                        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, this.socketTimeout);
                        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 2000);
                        // Turns off Nagle batching so small command records are sent at once.
                        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.NoDelay, 1);

                        // The socket is passed as the async state so that ConnectCallback can call
                        // EndConnect on it.
                        Task t = Task.Factory.FromAsync(socket.BeginConnect(ipe, null, socket), ConnectCallback);
                        await t;
                        connect = t.IsCompleted;
                    }
                    catch (Exception ex)
                    {
                        err = ex;
                    }

                    if (connect)
                    {
                        try
                        {
                            parser = new GParser();
                            parser.Initialize(this, true, false);

                            // Set before the receive loop starts, because both the loop condition
                            // and SendMessage check it.
                            isConnected = true;
                            isConnecting = false;

                            // The receive loop runs on the thread pool, and awaiting it keeps
                            // Connect from returning while the link is up. This stops Run from
                            // starting a second connection.
                            await Task.Run(() =>
                            {
                                while (isConnected == true && isStopped == false)
                                {
                                    try
                                    {
                                        // A negative result means the stream has ended. Clearing
                                        // isConnected and continuing lets the while condition end
                                        // the loop.
                                        if (ReceiveData(socket, ref parser) < 0)
                                        {
                                            isConnected = false;
                                            continue;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_logger.Error("Fail while receiving message from server!", ex);
                                        isConnected = false;
                                    }
                                }

                                // Close has already torn the connection down when stopped.
                                if (isStopped == false)
                                    Disconnect();

                                isConnecting = false;
                            });
                        }
                        catch (Exception ex)
                        {
                            err = ex;
                        }
                    }

                    if (isConnected == false)
                    {
                        Disconnect();
                        isConnecting = false;

                        // Reports failure once per pass, only after every host in the pass has
                        // failed.
                        if (retryCount == 0 && notifiedConnectionFailed == false)
                        {
                            notifiedConnectionFailed = true;
                            NotifyConnectionFailed(err);
                        }

                        // Waits the longer interval between passes and the shorter one between
                        // hosts within a pass.
                        await Task.Delay(retryCount == 0 ? DEFAULT_RETRY_INTERVAL : DEFAULT_RETRY_INTERVAL_MIN);
                    }
                    else
                    {
                        // Re-armed after a success, so a later failed pass is reported again.
                        notifiedConnectionFailed = false;

                        if (err != null)
                        {
                            m_logger.Error("Connect failed! [" + err.Message + "]");
                        }
                        else
                        {
                            m_logger.Info("Connection established");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                m_logger.Error("Fail to connect!", ex);
            }

            return isConnected;
        }

        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                Socket s = (Socket)ar.AsyncState;
                // EndConnect throws if the connect failed. The exception is logged here and not
                // rethrown.
                s.EndConnect(ar);

                Console.WriteLine("Socket connected to {0}", s.RemoteEndPoint.ToString());
            }
            catch (Exception ex)
            {
                m_logger.Error("Fail to end market server connection", ex);
            }
        }

        private void Disconnect()
        {
            // Does nothing when not connected, so NotifyConnectionLost fires only for a link that
            // was up.
            if (isConnected == false)
            {
                return;
            }
            try
            {
                try
                {
                    // Cleared first so that the receive loop stops on its next check.
                    isConnected = false;

                    if (socket != null)
                    {
                        socket.Close();
                        socket = null;
                    }

                    listener.NotifyConnectionLost();
                }
                catch (Exception ex)
                {
                    m_logger.Error("Fail to close socket!", ex);
                }
            }
            finally
            {
                isConnected = false;
                socket = null;
            }
        }

        private async Task SendMessage(GMessage msg)
        {
            // Commands are dropped without a log entry while disconnected. Only SendInfo and
            // RequestStory warn first.
            if (msg != null && isConnected == true)
            {
                await SendData(socket, msg);
            }
        }


        public virtual void Close()
        {
            lock (stopRunLock)
            {
                // Nulled after Cancel so a repeated Close does not cancel it twice.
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
        /// Every command starts with the session fields, with the caller's sequence number under
        /// tag 2. This is separate from BaseTags.REQUEST_ID.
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

        public virtual async Task SendInfo()
        {
            if (isConnected == false)
            {
                m_logger.Warn("Not connected! [" + this.currentHost + ":" + this.currentPort + "]");
                return;
            }

            // Post-increment, so this record takes the current msgSeq and leaves the next value
            // for the following command.
            TRecord msg = CreateRecCmd(msgSeq++);

            msg.Add(BaseTags.MSG_ID, BaseTags.RECSTR_INFO_CMD);

            msg.Add(BaseTags.LIST1, 2, BaseTags.INFO_HEARTBEAT_INTERVAL, HEARTBEAT_INTERVAL);

            if (ClientType != null && ClientType != "")
            {
                msg.Add(BaseTags.LIST1, 1, BaseTags.INFO_CLIENT_TYPE, ClientType);
            }

            // The version is sent only together with a client type, joined as "type version".
            if (Version != null && Version != "" && ClientType != null && ClientType != "")
            {
                msg.Add(BaseTags.LIST1, 2, BaseTags.INFO_CLIENT_VERSION, ClientType + " " + Version);
            }

            await SendMessage(msg);

            m_logger.Info("Sent Info");
        }

        public virtual async Task SubscribeNews(int requestID, string langCode, int hourBefore, long timeFrom, bool isFIFO = true)
        {

            TRecord recCmd = CreateRecCmd(msgSeq++);
            recCmd.Add(BaseTags.MSG_ID, BaseTags.RECSTR_NEWS_SUBSCRIBE_CMD);
            recCmd.Add(BaseTags.REQUEST_ID, requestID);
            recCmd.Add(BaseTags.LANG_CODE, langCode);
            recCmd.Add(BaseTags.HOURS_BEFORE, hourBefore);
            recCmd.Add(BaseTags.TIME_FROM, timeFrom);
            recCmd.Add(BaseTags.IS_FIFO, isFIFO);

            await SendMessage(recCmd);

        }

        public virtual async Task UnsubscribeNews(int requestID, string langCode)
        {
            TRecord recCmd = CreateRecCmd(msgSeq++);
            recCmd.Add(BaseTags.MSG_ID, BaseTags.RECSTR_NEWS_UNSUBSCRIBE_CMD);
            recCmd.Add(BaseTags.REQUEST_ID, requestID);
            recCmd.Add(BaseTags.LANG_CODE, langCode);

            await SendMessage(recCmd);

        }

        public virtual async Task RequestStory(int requestID, string langCode, string newsID)
        {
            if (this.isConnected == false)
            {
                m_logger.Warn("Not connected! [" + this.currentHost + ":" + this.currentPort + "]");
                return;
            }

            TRecord recCmd = CreateRecCmd(msgSeq++);
            recCmd.Add(BaseTags.MSG_ID, BaseTags.RECSTR_STORY_REQUEST_CMD);
            recCmd.Add(BaseTags.REQUEST_ID, requestID);
            recCmd.Add(BaseTags.LANG_CODE, langCode);
            recCmd.Add(BaseTags.NEWS_TYPE, newsID);

            await SendMessage(recCmd);

        }

        public virtual async Task RequestNews(int requestID, string langCode, long timeFrom, long timeTo)
        {
            TRecord recCmd = CreateRecCmd(msgSeq++);
            recCmd.Add(BaseTags.MSG_ID, BaseTags.RECSTR_NEWS_GET_CMD);
            recCmd.Add(BaseTags.REQUEST_ID, requestID);
            recCmd.Add(BaseTags.LANG_CODE, langCode);
            recCmd.Add(BaseTags.TIME_FROM, timeFrom);
            recCmd.Add(BaseTags.TIME_TO, timeTo);

            await SendMessage(recCmd);
        }

        public virtual async Task SubscribeChart(int requestID, int marketCode, int interval, int points, long timeFrom)
        {
            TRecord recCmd = this.CreateRecCmd(msgSeq++);

            recCmd.Add(BaseTags.MSG_ID, BaseTags.RECSTR_CHART_SUBSCRIBE_CMD);
            recCmd.Add(BaseTags.REQUEST_ID, requestID);
            recCmd.Add(BaseTags.MARKET_CODE, marketCode);
            recCmd.Add(BaseTags.INTERVAL, interval);
            recCmd.Add(BaseTags.POINTS, points);
            recCmd.Add(BaseTags.TIME_FROM, timeFrom);

            await SendMessage(recCmd);
        }

        public virtual async Task UnsubscribeChart(int requestID, int marketCode, int interval, int points)
        {
            TRecord recCmd = this.CreateRecCmd(msgSeq++);

            recCmd.Add(BaseTags.MSG_ID, BaseTags.RECSTR_CHART_UNSUBSCRIBE_CMD);
            recCmd.Add(BaseTags.REQUEST_ID, requestID);
            recCmd.Add(BaseTags.MARKET_CODE, marketCode);
            recCmd.Add(BaseTags.INTERVAL, interval);
            recCmd.Add(BaseTags.POINTS, points);

            await SendMessage(recCmd);
        }
        #endregion

        #endregion


        public virtual async Task NotifyDisconnection()
        {
            listener?.OnMarketConnectionUpdated(++msgSeq, 0, this.currentHost, false);
        }
    }
}
