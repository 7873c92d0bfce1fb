/*
 * Connects the front end to a market server through one MarketClient and fans the client's
 * callbacks out to registered listeners. Listeners sit in one of two maps, news or chart, under
 * request IDs drawn from a shared counter, and each server reply is routed back to its listener by
 * that ID. Headlines are cached per server language code and stories per news ID; updates are
 * merged into these caches and replayed to later subscribers, and both caches are emptied whenever
 * the client is rebuilt or the manager is closed. Adding a chart listener or a server resume can
 * build the client, while removing the last listener or a suspend closes it; after Close no
 * rebuild happens. On each connect, session info is sent first, then every registered listener is
 * resubscribed and told it is connected.
 */
using zalleVan;
using System;
using System.Collections.Generic;
using System.Linq;
using jaldaNia;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using zalleVan.Common;
using System.Runtime.CompilerServices;
using RS = Localization.Localizer;
using velveVan;

namespace velveVan.FEModule
{
    /// <summary>
    /// Implements MarketListener explicitly, so the server callbacks below are reachable only
    /// through that interface; the manager calls two of them on itself through a cast when a send
    /// fails.
    /// </summary>
    public class FEMarketControlManager : MessageConst, MarketListener
    {
        private EventLogger m_logger;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        private EventLogger Logger
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (m_logger == null)
                    m_logger = new EventLogger("FEMarketControlManager");

                return m_logger;
            }
        }

        /// <summary>
        /// Chart intervals paired by index with their descriptions; each description is the
        /// interval divided by 60, e.g. 14400 / 60 = 240 and 86400 / 60 = 1440, written here with a
        /// thousands separator.
        /// </summary>
        public static readonly int[] CHART_INTERVAL_VALUES = { 60, 300, 1800, 3600, 14400, 86400 };
        public static readonly String[] CHART_INTERVAL_DESC_VALUES = { "1", "5", "30", "60", "240", "1,440" };
        /// <summary>
        /// Same intervals as above; the descriptions differ only in writing 1440 without the
        /// thousands separator.
        /// </summary>
        public static readonly int[] CHART_INTERVAL_VALUES_OLD = { 60, 300, 1800, 3600, 14400, 86400 };
        public static readonly String[] CHART_INTERVAL_DESC_VALUES_OLD = { "1", "5", "30", "60", "240", "1440" };

        public static readonly int[] POINT_VALUES = { 125, 150 };
        public static readonly String[] CHART_TYPE_DESC_VALUES = { "Line", "Candlestick" };

        /// <summary>
        /// Filled once in the constructor: the language keys accepted by the filter, or the five
        /// defaults when no filter is given.
        /// </summary>
        public List<string> langList { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Maps each accepted language key to the raw filter tokens that selected it, joined with
        /// '|'; stays empty when no filter is given.
        /// </summary>
        public Dictionary<string, string> newsLangMap { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public bool isJapanDownJonesNews { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public bool isJapanSearchinaNews { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Handed to every MarketClient this manager builds.
        /// </summary>
        private static readonly long RECONNECT_INTERVAL = 10000;

        private string[] hosts_MS;
        private int[] fromPorts_MS;
        private int[] toPorts_MS;
        private int nSoTimeout;

        private MarketClient marketClient;

        private String sSessionID;
        private int nBranchCode;
        private int nUserType;
        /// <summary>
        /// Seed for GenRequestID. The increment happens before the value is read, so the first ID
        /// issued is 2. One counter serves both listener maps, so a news ID and a chart ID do not
        /// coincide.
        /// </summary>
        private int requestIDPool = 1;
        private String sLoginID;
        
        /// <summary>
        /// Headline cache keyed by server language code, the output of ConvertToMSLangCode. Each
        /// list is kept sorted by NewsItem's own ordering and is guarded by locking the dictionary
        /// itself.
        /// </summary>
        private Dictionary<String, List<NewsItem>> newsHeadlinesList;
        /// <summary>
        /// Per-language count of headline updates, written only in OnNewsUpdate and read by
        /// SubscribeNews.
        /// </summary>
        private Dictionary<String, int> newsUpdateCount;
        /// <summary>
        /// Story cache keyed by news ID, filled from OnStoryReply and read by RequestNewsStory.
        /// </summary>
        private Dictionary<String, NewsStoryItem> storyList;

    
        /// <summary>
        /// Listener registries keyed by the request ID each listener was given; server callbacks
        /// carry that ID back and look the listener up here.
        /// </summary>
        private Dictionary<int, IFEMarketControlManagerListener> newsClientListenerMap;
        public Dictionary<int, IFEMarketControlManagerListener> chartClientListenerMap;

        /// <summary>
        /// Set once by Close. It blocks any later rebuild and silences the connection-lost and
        /// connection-failed callbacks.
        /// </summary>
        private bool isClosed = false;

        public bool isAutoReconnect { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Both connection-state properties read false while no client exists, e.g. after
        /// CloseMarketClient has set the field to null.
        /// </summary>
        public bool isConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return marketClient == null ? false : marketClient.isConnected;
            } 
        }

        public bool isConnecting
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return marketClient == null ? false : marketClient.isConnecting;
            } 
        }

        public string languageCode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// The local machine's standard offset from UTC in milliseconds, with daylight saving
        /// excluded because BaseUtcOffset is used; e.g. UTC+8 gives 28,800,000. It is copied into
        /// each client before that client starts.
        /// </summary>
        public long ServerTimeZone = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FEMarketControlManager(string[] hosts_MS, int[] fromPorts_MS, int[] toPorts_MS, int nSoTimeout, String languageCode, String filterLanguageCodes,
            String sessionID, int branchCode, int userType, String loginID){

            this.hosts_MS = hosts_MS;
            this.fromPorts_MS = fromPorts_MS;
            this.toPorts_MS = toPorts_MS;
            this.nSoTimeout = nSoTimeout;
            this.languageCode = languageCode;
            this.sSessionID = sessionID;
            this.nBranchCode = branchCode;
            this.nUserType = userType;
            this.sLoginID = loginID;

            isClosed = false;
            isAutoReconnect = true;

            newsClientListenerMap = new Dictionary<int, IFEMarketControlManagerListener>();
            chartClientListenerMap = new Dictionary<int, IFEMarketControlManagerListener>();

            ServerTimeZone = (long)(TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds);

            langList = new List<string>();
            newsLangMap = new Dictionary<String, String>();

            newsHeadlinesList = new Dictionary<String, List<NewsItem>>();
            newsUpdateCount = new Dictionary<String, int>();
            storyList = new Dictionary<String, NewsStoryItem>();

            // With no usable filter the five default languages are accepted and newsLangMap stays
            // empty.
            if(filterLanguageCodes == null ||  filterLanguageCodes.Trim().Length == 0){

                langList.Add("en");
                langList.Add("zh_TW");
                langList.Add("zh_GB");
                langList.Add("ja");
                langList.Add("kr");

            }else{
                // Tokens are not trimmed and are matched by substring in a fixed order, so each
                // token lands under the first key it contains, and tokens matching none are
                // dropped. Example: "en,jpdj,jpsc" gives langList [en, ja] and newsLangMap {en:
                // "en", ja: "jpdj|jpsc"}, since both Japanese tokens contain "jp".
                String[] arrLangCodes = filterLanguageCodes.Split(new char[] { ',' });

                foreach(String s in arrLangCodes){

                    String value;

                    if (s.Contains("en"))
                    {
                        if (!langList.Contains("en"))
                            langList.Add("en");
                        if (newsLangMap.TryGetValue("en", out value))
                            newsLangMap["en"] = value + "|" + s;
                        else
                            newsLangMap.Add("en", s);
                    }
                    else if (s.Contains("zh_TW"))
                    {
                        if (!langList.Contains("zh_TW"))
                            langList.Add("zh_TW");
                        if (newsLangMap.TryGetValue("zh_TW", out value))
                            newsLangMap["zh_TW"] = value + "|" + s;
                        else
                            newsLangMap.Add("zh_TW", s);
                    }
                    else if (s.Contains("zh_GB"))
                    {
                        if (!langList.Contains("zh_GB"))
                            langList.Add("zh_GB");
                        if (newsLangMap.TryGetValue("zh_GB", out value))
                            newsLangMap["zh_GB"] = value + "|" + s;
                        else
                            newsLangMap.Add("zh_GB", s);
                    }
                    else if (s.Contains("ja") || s.Contains("jp"))
                    {
                        if (!langList.Contains("ja"))
                            langList.Add("ja");
                        if (newsLangMap.TryGetValue("ja", out value))
                            newsLangMap["ja"] = value + "|" + s;
                        else
                            newsLangMap.Add("ja", s);
                    }
                    else if (s.Contains("kr"))
                    {
                        if (!langList.Contains("kr"))
                            langList.Add("kr");
                        if (newsLangMap.TryGetValue("kr", out value))
                            newsLangMap["kr"] = value + "|" + s;
                        else
                            newsLangMap.Add("kr", s);
                    }
                    else if (s.Contains("ar"))
                    {
                        if (!langList.Contains("ar"))
                            langList.Add("ar");
                        if (newsLangMap.TryGetValue("ar", out value))
                            newsLangMap["ar"] = value + "|" + s;
                        else
                            newsLangMap.Add("ar", s);
                    }
                    else if (s.Contains("fr"))
                    {
                        if (!langList.Contains("fr"))
                            langList.Add("fr");
                        if (newsLangMap.TryGetValue("fr", out value))
                            newsLangMap["fr"] = value + "|" + s;
                        else
                            newsLangMap.Add("fr", s);
                    }
                    else if (s.Contains("hu"))
                    {
                        if (!langList.Contains("hu"))
                            langList.Add("hu");
                        if (newsLangMap.TryGetValue("hu", out value))
                            newsLangMap["hu"] = value + "|" + s;
                        else
                            newsLangMap.Add("hu", s);
                    }
                    else if (s.Contains("id"))
                    {
                        if (!langList.Contains("id"))
                            langList.Add("id");
                        if (newsLangMap.TryGetValue("id", out value))
                            newsLangMap["id"] = value + "|" + s;
                        else
                            newsLangMap.Add("id", s);
                    }
                    else if (s.Contains("it"))
                    {
                        if (!langList.Contains("it"))
                            langList.Add("it");
                        if (newsLangMap.TryGetValue("it", out value))
                            newsLangMap["it"] = value + "|" + s;
                        else
                            newsLangMap.Add("it", s);
                    }
                    else if (s.Contains("ru"))
                    {
                        if (!langList.Contains("ru"))
                            langList.Add("ru");
                        if (newsLangMap.TryGetValue("ru", out value))
                            newsLangMap["ru"] = value + "|" + s;
                        else
                            newsLangMap.Add("ru", s);
                    }
                    else if (s.Contains("sp"))
                    {
                        if (!langList.Contains("sp"))
                            langList.Add("sp");
                        if (newsLangMap.TryGetValue("sp", out value))
                            newsLangMap["sp"] = value + "|" + s;
                        else
                            newsLangMap.Add("sp", s);
                    }
                }

            }
        }

        /// <summary>
        /// Creates a fresh client with this manager as its listener, so all of the client's
        /// callbacks land in the MarketListener members below. The time zone is set before Start so
        /// the running client already sees it. Any failure is logged and swallowed; callers only
        /// notice it through isConnected and isConnecting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildMarketClient()
        {
            try
            {
                Logger.Log(EventLogLevel.INFO, "BuildMarkerClient");

                marketClient = new MarketClient(hosts_MS, fromPorts_MS, toPorts_MS, nSoTimeout, RECONNECT_INTERVAL,
                    sSessionID, nBranchCode, nUserType, sLoginID, this);

                marketClient.ServerTimeZone = this.ServerTimeZone;

                marketClient.Start();
                Logger.Log(EventLogLevel.INFO, "Market Client Started");
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.ERROR, "Market Client Started Failed", ex);
            }

        }

        /// <summary>
        /// Replaces the client and discards all cached headlines, update counts and stories, so
        /// nothing from the previous connection is replayed. The listener maps are kept, and
        /// OnConnected resubscribes them once the new client connects. Does nothing after Close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RebuildMarketClient()
        {
            if (isClosed) return;

            // The old client is closed but not set to null here; BuildMarketClient overwrites the
            // field.
            if (marketClient != null)
                marketClient.Close();

            if (newsHeadlinesList != null)
            {
                lock (newsHeadlinesList)
                {
                    foreach (List<NewsItem> hl in newsHeadlinesList.Values)
                    {
                        hl.Clear();
                    }
                    newsHeadlinesList.Clear();
                }
            }
            if (newsUpdateCount != null)
            {
                lock (newsUpdateCount)
                {
                    newsUpdateCount.Clear();
                }
            }

            if (storyList != null)
            {
                lock (storyList)
                {
                    storyList.Clear();
                }
            }

            BuildMarketClient();
        }

        // Closing MarketClient
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            try
            {
                // The flag is set before teardown so that callbacks arriving while the client
                // shuts down are ignored and no later call can rebuild it.
                isClosed = true;

                CloseMarketClient();
                if (newsHeadlinesList != null)
                {
                    lock (newsHeadlinesList)
                    {
                        foreach (List<NewsItem> hl in newsHeadlinesList.Values)
                        {
                            if (hl != null)
                                hl.Clear();
                        }
                        newsHeadlinesList.Clear();
                    }
                }

                if (newsUpdateCount != null)
                {
                    lock (newsUpdateCount)
                    {
                        newsUpdateCount.Clear();
                    }
                }

                if (storyList != null)
                {
                    lock (storyList)
                    {
                        storyList.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                // Errors during shutdown are logged as warnings, not rethrown.
                Logger.Log(EventLogLevel.WARN, "Err in close", e);
            }
        }

        /// <summary>
        /// Sends session details to the server only when connected. An IOException is logged and
        /// swallowed; other exceptions reach the caller. This runs first on every reconnect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task SendInfo()
        {
            if (isConnected)
            {
                try
                {
                    await marketClient.SendInfo();
                }
                catch (IOException e)
                {
                    Logger.Log(EventLogLevel.WARN, "Failed when sending session information to Market Server", e);
                }
            }
        }

        /// <summary>
        /// Serves cached headlines first, then subscribes on the server if connected. The
        /// listener's code is converted first because the cache and the server both use server
        /// codes, e.g. "zh_GB" becomes "zh_s".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task SubscribeNews(IFEMarketControlManagerListener listener){
            
            Logger.Log(EventLogLevel.INFO, "in subscribe news");
            
            String langCode = ConvertToMSLangCode(listener.GetLangCode());
            List<NewsItem> el = null;
            long subscribeTime = 0;

            // The cached list is copied under the lock, so the listener reads a snapshot that
            // later updates cannot change.
            lock (newsHeadlinesList)
            {
                if (newsHeadlinesList.TryGetValue(langCode, out el))
                    el = new List<NewsItem>(el);
            }

            // Cached headlines reach the listener even when offline, because delivery happens
            // before the connection check below.
            if (el != null && el.Count > 0)
            {
                Logger.Log(EventLogLevel.INFO, "from Cache");
                listener.OnNewsHeadlines(true, true, el);							// all cache we have.

                lock (newsUpdateCount)
                {
                    int nUpdateCount = 0;

                    // When three or more updates are recorded for this language, the subscription
                    // passes the create time of the first cached item instead of 0; e.g. a full
                    // update (count 1) followed by two incremental ones (counts 2 and 3) is
                    // enough.
                    if (newsUpdateCount.TryGetValue(langCode, out nUpdateCount) && nUpdateCount >= 3)
                        subscribeTime = DateTimeHelper.MillisecondFromDateTime(el[0].create);
                }
            }

            if (!isConnected) return;

            // A send failure is reported through this manager's own OnNewsSubscribeFailed with
            // result type 12, which notifies the listener only if it is registered in the news
            // map.
            try {
                Logger.Log(EventLogLevel.INFO, String.Format("Subscribe Lang: {0}", langCode));
                await marketClient.SubscribeNews(listener.GetRequestID(), langCode, 240, subscribeTime, false);
            } catch (IOException e) {
                ((MarketListener)this).OnNewsSubscribeFailed(listener.GetRequestID(), langCode, 12);
                Logger.Log(EventLogLevel.ERROR, "IOException-On News Subscribe Failed", e);
            }
        }

        /// <summary>
        /// Asks for headlines between two times, sent as milliseconds computed by DateTimeHelper.
        /// Unlike SubscribeNews, the language code is passed as given and send exceptions are not
        /// caught here. Nothing is sent while disconnected; the reply arrives through
        /// OnNewsRequest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task RequestNews(IFEMarketControlManagerListener listener, String sLangCode, DateTime calTimeFrom, DateTime calTimeTo)
        {
            Logger.Log(EventLogLevel.INFO, String.Format("RequestNews news sLangCode: {0} - From: {1} To : {2}.", sLangCode, calTimeFrom, calTimeTo));

            long lTimeFrom = DateTimeHelper.MillisecondFromDateTime(calTimeFrom);
            long lTimeTo = DateTimeHelper.MillisecondFromDateTime(calTimeTo);

            if (isConnected)
            {
                await marketClient.RequestNews(listener.GetRequestID(), sLangCode, lTimeFrom, lTimeTo);
            }
        }

        /// <summary>
        /// Sends the listener's own language code unconverted. An IOException is logged as a
        /// warning and swallowed. The listener stays in the news map; only RemoveNewsListener drops
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task UnsubscribeNews(IFEMarketControlManagerListener listener)
        {
            if (isConnected)
            {
                try
                {
                    await marketClient.UnsubscribeNews(listener.GetRequestID(), listener.GetLangCode());

                    Logger.Log(EventLogLevel.INFO, String.Format("Unsubscribe Success for news: '{0}'", listener.GetLangCode()));
                }
                catch (IOException e)
                {
                    Logger.Log(EventLogLevel.WARN, String.Format("Unsubscribe Success for news: '{0}'", listener.GetLangCode()), e);
                }
            }
        }

        /// <summary>
        /// The cache lookup uses the news ID alone, so a cached story is returned for any language
        /// and even while disconnected, with no server round trip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task RequestNewsStory(IFEMarketControlManagerListener listener, String sLangCode, String sNewsID){

            // first check the cache.
            NewsStoryItem story;
            bool isCache = false;

            lock (storyList)
            {
                isCache = storyList.TryGetValue(sNewsID, out story);
            }

            if (isCache)
            {
                listener.OnNewsStory(story);
                return;
            }

            if (!isConnected) return;

            try
            {
                await marketClient.RequestStory(listener.GetRequestID(), sLangCode, sNewsID);
            }
            catch (IOException e)
            {
                // The failure message reaches the listener only if it is registered in the news
                // map under its current request ID.
                IFEMarketControlManagerListener _listener;
                if (newsClientListenerMap.TryGetValue(listener.GetRequestID(), out _listener))
                    _listener.OnNewsStoryFail(RS.T("Network Failure"));

                Logger.Log(EventLogLevel.ERROR, "IOException-On Request News Story Failed", e);

            }
        }
        
        /// <summary>
        /// Subscribes using the market, interval, points and last chart time the listener itself
        /// reports. The result is the connection state read after the attempt, not whether the
        /// subscription succeeded: a caught IOException still returns true if the client remains
        /// connected. A send failure goes through OnChartSubscribeFailed with result type 12.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        // Methods about subscribe charts
        public async Task<bool> SubscribeChart(IFEMarketControlManagerListener listener)
        {
            if (isConnected)
            {
                try
                {
                    await marketClient.SubscribeChart(listener.GetRequestID(), listener.GetMarketCode(), 
                        listener.GetInterval(), listener.GetPoint(), listener.GetLastChartTime());
                }
                catch (IOException e)
                {
                    ((MarketListener)this).OnChartSubscribeFailed(listener.GetRequestID(), listener.GetMarketCode(),
                            listener.GetInterval(), listener.GetPoint(), 12);
                    Logger.Log(EventLogLevel.ERROR, "IOException - Subscribe Chart Failed", e);
                }
            }

            return isConnected;
        }

        /// <summary>
        /// Any exception, not only IOException, is logged and swallowed; the listener stays
        /// registered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task UnsubscribeChart(IFEMarketControlManagerListener listener)
        {
            if (isConnected)
            {
                try
                {
                    await marketClient.UnsubscribeChart(listener.GetRequestID(), listener.GetMarketCode(),
                        listener.GetInterval(), listener.GetPoint());
                }
                catch (Exception e)
                {
                    Logger.Log(EventLogLevel.WARN, String.Format("Unsubscribe Failed for chart: '{0}'", listener.GetRequestID()), e);
                }
            }
        }

        /// <summary>
        /// Registering a chart listener also starts a connection when the client is neither
        /// connected nor connecting, which adding a news listener does not. The rebuild runs before
        /// the duplicate check, so it can happen even when the listener is already present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddChartListener(IFEMarketControlManagerListener listener){

            if (!isConnected && !isConnecting)
                RebuildMarketClient();

            bool ret = false;
            int c;
            lock (chartClientListenerMap)
            {
                // A listener that is already registered keeps its old ID, and the call returns
                // false.
                if (chartClientListenerMap.ContainsValue(listener))
                    return false;

                // The ID is pushed into the listener so that its later requests and the server's
                // replies carry it.
                c = GenRequestID();

                chartClientListenerMap.Add(c, listener);
                listener.SetRequestID(c);
                ret = true;
            }

            return ret;

        }
        
        /// <summary>
        /// Same registration as for charts, but it starts no connection and returns no result; a
        /// duplicate is silently ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddNewsListener(IFEMarketControlManagerListener listener){

            lock (newsClientListenerMap)
            {
                if (newsClientListenerMap.ContainsValue(listener))
                    return;

                int id = GenRequestID();

                newsClientListenerMap.Add(id, listener);
                listener.SetRequestID(id);
            }

        }

        /// <summary>
        /// Removes by the listener's current request ID, so the listener must still hold the ID it
        /// was given. When both maps become empty the client is closed, but isClosed stays false,
        /// so a later AddChartListener can rebuild it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveChartListener(IFEMarketControlManagerListener listener)
        {
            lock (chartClientListenerMap)
            {
                chartClientListenerMap.Remove(listener.GetRequestID());
            }

            if (newsClientListenerMap.Count == 0 && chartClientListenerMap.Count == 0)
                CloseMarketClient();
        }

        /// <summary>
        /// Same rule as RemoveChartListener: the last listener to leave closes the client.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveNewsListener(IFEMarketControlManagerListener listener){

            lock (newsClientListenerMap)
            {
                newsClientListenerMap.Remove(listener.GetRequestID());
            }

            if (newsClientListenerMap.Count == 0 && chartClientListenerMap.Count == 0)
                CloseMarketClient();

        }

        /// <summary>
        /// Drops the listener's entry and registers it again under a fresh ID, so replies still
        /// tagged with the old ID no longer find it in the map and are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAndAddChartListener(IFEMarketControlManagerListener listener)
        {
            lock (chartClientListenerMap)
            {
                chartClientListenerMap.Remove(listener.GetRequestID());
            }

            AddChartListener(listener);
        }

        #region Connection
        /// <summary>
        /// Closes only the client; listeners and caches are kept so a resume can reconnect them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MarketServerSuspended()
        {
            CloseMarketClient();
        }

        /// <summary>
        /// Reconnects only when some listener is registered, the server's session is not ending and
        /// no client is connected. The rebuild also empties all caches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MarketServerResumed(bool endingSession)
        {
            int nSize;
            lock (newsClientListenerMap)
            {
                nSize = newsClientListenerMap.Count;
            }

            int nSize2;
            lock (chartClientListenerMap)
            {
                nSize2 = chartClientListenerMap.Count;
            }

            if (nSize + nSize2 <= 0) return;
            if (endingSession) return;        // Checks to see if the session in MarketServer will end.

            if (!isConnected) RebuildMarketClient();
        }
        #endregion

        /// <summary>
        /// Sets the field to null after closing, so isConnected and isConnecting read false and
        /// AddChartListener can build a new client. If Close throws, the error is logged and the
        /// field keeps the old client.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseMarketClient()
        {
            try
            {
                if (marketClient != null)
                {
                    marketClient.Close();
                    marketClient = null;
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.WARN, "Err in closeMarketClient", e);
            }   
        }

        /// <summary>
        /// Interlocked keeps IDs unique when listeners are added from several threads; e.g.
        /// starting from 1, two calls give 2 and 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GenRequestID()
        {
            return Interlocked.Increment(ref requestIDPool);
        }
        
        /// <summary>
        /// Maps a listener language code to the server's code. Only the listed codes are
        /// translated, e.g. "ja" to "jp" and "zh_TW" to "zh_t". The jp variants and "kr" pass
        /// through unchanged, and every other code, including "ar", "fr" or an unknown one, falls
        /// back to "en". A null code throws, since Equals is called on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private String ConvertToMSLangCode(String sLangCode)
        {
            if (sLangCode.Equals("ja"))
                return "jp";
            else if (sLangCode.Equals("jpdj"))
                return "jpdj";
            else if (sLangCode.Equals("jpsc"))
                return "jpsc";
            else if (sLangCode.Equals("jpdjsc"))
                return "jpdjsc";
            else if (sLangCode.Equals("zh_GB"))
                return "zh_s";
            else if (sLangCode.Equals("zh_TW"))
                return "zh_t";
            else if (sLangCode.Equals("kr"))
                return "kr";
            else 
                return "en";
        }

        /// <summary>
        /// Does the resubscription on a new thread so the client's callback returns at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnConnected(String host, int port)
        {
            Thread t = new Thread(SubscribeChartAndNewsOnReconnect);
            t.Start();

        }

        /// <summary>
        /// Sends session info first, then resubscribes news listeners and chart listeners from
        /// snapshots of their maps. Only after all requests are sent is each listener told once
        /// that the connection is up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void SubscribeChartAndNewsOnReconnect()
        {
            await SendInfo();

            // Listeners to notify once the subscriptions are renewed
            List<IFEMarketControlManagerListener> notifyTarget = new List<IFEMarketControlManagerListener>();

            List<IFEMarketControlManagerListener> nlist;
            lock (newsClientListenerMap)
            {
                // Copying the values lets the awaits below run without holding the lock.
                nlist = new List<IFEMarketControlManagerListener>(newsClientListenerMap.Values);
            }           
            
            foreach (IFEMarketControlManagerListener listener in nlist)
            {
                if (listener == null) continue;

                // MSConnectionStateHandler listeners are not resubscribed to news, but they are
                // still notified below.
                if (!(listener is FEModule.MSConnectionStateHandler))
                    await SubscribeNews(listener);

                // A listener registered in both maps is collected once, so it gets a single
                // OnConnected.
                if (!notifyTarget.Contains(listener))
                    notifyTarget.Add(listener);
            }

            List<IFEMarketControlManagerListener> list;
            lock (chartClientListenerMap)
            {
                list = new List<IFEMarketControlManagerListener>(chartClientListenerMap.Values);
            }

            foreach (IFEMarketControlManagerListener listener in list) 
            {
                if (listener == null) continue;

                await SubscribeChart(listener);

                if (!notifyTarget.Contains(listener))
                    notifyTarget.Add(listener);
            }

            foreach (IFEMarketControlManagerListener listener in notifyTarget)
            {
                listener.OnConnected();
            }
        }

        /// <summary>
        /// Ignored after Close, or when the client already reports a connection again. Chart
        /// listeners are told first, then news listeners. A listener in both maps hears it twice,
        /// and the callbacks run while the map's lock is held.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnConnectionLost()
        {
            if (isClosed) return;

            if (isConnected) return;

            lock (chartClientListenerMap)
            {
                foreach (IFEMarketControlManagerListener c in chartClientListenerMap.Values)
                {
                    c.OnConnectionLost();
                }
            }

            lock (newsClientListenerMap)
            {
                foreach (IFEMarketControlManagerListener o in newsClientListenerMap.Values)
                {
                    o.OnConnectionLost();
                }
            }
        }

        /// <summary>
        /// Same guards as OnConnectionLost, but only chart listeners are told about a failed
        /// connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnConnectionFailed()
        {
            if (isClosed) return;

            if (isConnected)
            {
                return;
            }

            lock (chartClientListenerMap)
            {
                foreach (IFEMarketControlManagerListener c in chartClientListenerMap.Values)
                {
                    c.OnConnectionFailed();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnHeartBeat()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnExceptionCaught(Exception ex)
        {
            // Client-side exceptions are only logged; no listener hears about them.
            Logger.Log(EventLogLevel.WARN, "Exception found in MarketControlManager", ex);
        }


        /// <summary>
        /// Looks up the listener by request ID and reports the failure; the language and result
        /// type are not used. This is also reached from SubscribeNews when sending fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnNewsSubscribeFailed(int requestID, String langCode, int resultType){

            IFEMarketControlManagerListener listener;

            lock (newsClientListenerMap)
            {
                if(newsClientListenerMap.TryGetValue(requestID, out listener))
                    listener.OnSubscribeFail();
            }
        }

        /// <summary>
        /// Merges the server's headlines for one language into the cache and updates that
        /// language's counter. It then hands a sorted snapshot to the listener that asked, if that
        /// listener still wants the language.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnNewsUpdate(int requestID, String langCode, bool fullUpdate, IList<NewsItem> headlineList){

            // A missing list only matters for a full update. In that case the cache for the
            // language is cleared and the listener receives an empty list. An incremental update
            // with no list is dropped.
            if(headlineList == null && !fullUpdate) return;
            
            bool bUseFullUpdate = fullUpdate;
            List<NewsItem> sortedHeadlineList = new List<NewsItem>();
            List<NewsItem> newHeadlineList = new List<NewsItem>();

            if (headlineList != null)
            {
                if (headlineList.Count > 1)
                {
                    NewsItem f = headlineList[0];
                    NewsItem l = headlineList[headlineList.Count - 1];

                    int c = f.CompareTo(l);

                    if (c > 0)
                        headlineList.Reverse();
                }
                newHeadlineList.AddRange(headlineList);
            }

            if(newHeadlineList.Count > 0)
                Logger.Log(EventLogLevel.INFO, "Recieved news:" + langCode + "|" + fullUpdate + "|" + 
                    newHeadlineList.First().newsID + "-" + newHeadlineList.Last().newsID + "|" + newHeadlineList.Count);

            lock (newsHeadlinesList)
            {
                List<NewsItem> hl;
                if (!newsHeadlinesList.TryGetValue(langCode, out hl))
                {
                    hl = new List<NewsItem>();
                    newsHeadlinesList.Add(langCode, hl);
                }
                     
                // Counter trace: the first update for a language stores 1, and a full update
                // resets it to 1. Each incremental update raises it while it is 3 or less, so it
                // stops at 4.
                int nUpdateCount = 0;
                bool isGetCount = newsUpdateCount.TryGetValue(langCode, out nUpdateCount);

                if (!isGetCount)
                    newsUpdateCount.Add(langCode, 1);
                else if (fullUpdate)
                    newsUpdateCount[langCode] = 1;
                else if(nUpdateCount <= 3)
                    newsUpdateCount[langCode] = ++nUpdateCount;


                // A full update replaces everything held for the language.
                if (fullUpdate)
                {
                   hl.Clear();
                }

                int resultIndex;
                bool isFind;
                // Merges by news ID: an item already cached is overwritten in place, and a new one
                // is appended. E.g. cache [A, B] with incoming [B', C] becomes [A, B', C] before
                // sorting. Each incoming item is checked against the whole list.
                foreach (NewsItem ni in newHeadlineList)
                {
                    isFind = false;
                    for(resultIndex = 0; resultIndex<hl.Count; resultIndex++){
                        if (hl[resultIndex].newsID.Equals(ni.newsID))
                        {
                            isFind = true;
                            hl[resultIndex] = ni;
                            break;
                        }
                    }

                    if(!isFind)
                        hl.Add(ni);
                }

                // Sorting by NewsItem's own comparison fixes the cache order regardless of how the
                // items arrived.
                hl.Sort();

                // The copy handed out below is taken inside the lock, so the listener runs
                // unlocked on a list that later updates will not touch.
                sortedHeadlineList = new List<NewsItem>(hl);

            }//Lock

            IFEMarketControlManagerListener listener;
            bool isFound;

            lock (newsClientListenerMap)
            {
                isFound = newsClientListenerMap.TryGetValue(requestID, out listener);
            }

            if (isFound)
            {
                // Delivered only if the language the listener reports now, once converted, matches
                // the update. E.g. a listener that switched from "ja" to "en" does not get a late
                // "jp" update, though the cache still keeps it.
                String clientLanguageCode = ConvertToMSLangCode(listener.GetLangCode());
                if (langCode.Equals(clientLanguageCode))
                {
                    listener.OnNewsHeadlines(fullUpdate, bUseFullUpdate, sortedHeadlineList);
                }
            }
        }

        /// <summary>
        /// This and the next two reply handlers share one pattern: find the listener under the
        /// lock, then call it after the lock is released. Replies for unknown IDs are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnNewsUnsubscribeAck(int requestID, String langCode, int resultType)
        {
            Logger.Log(EventLogLevel.INFO, "OnNewsUnsubscribeAck");
            IFEMarketControlManagerListener listener;

            lock (newsClientListenerMap)
            {
                if (!newsClientListenerMap.TryGetValue(requestID, out listener))
                    return;
            }

            listener.OnNewsUnsubscribeAck();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnNewsRequestFailed(int requestID, String langCode, int resultType)
        {
            Logger.Log(EventLogLevel.INFO, "OnNewsRequestFailed");
            IFEMarketControlManagerListener listener;

            lock (newsClientListenerMap)
            {
                if (!newsClientListenerMap.TryGetValue(requestID, out listener))
                    return;
            }

            listener.OnNewsRequestFailed();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnStoryRequestFailed(int requestID, String newsID, int resultType)
        {
            Logger.Log(EventLogLevel.INFO, "OnStoryRequestFailed");
            IFEMarketControlManagerListener listener;

            lock (newsClientListenerMap)
            {
                if (!newsClientListenerMap.TryGetValue(requestID, out listener))
                    return;
            }

            listener.OnNewsStoryFail("");
        }

        /// <summary>
        /// Delivers the story while the map is locked, then caches it by news ID for later
        /// RequestNewsStory calls. An ID that is already cached keeps its first story.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnStoryReply(int requestID, NewsStoryItem story)
        {
            Logger.Log(EventLogLevel.INFO, "OnStoryReply");
            IFEMarketControlManagerListener listener;

            lock (newsClientListenerMap)
            {
                if (newsClientListenerMap.TryGetValue(requestID, out listener))
                    listener.OnNewsStory(story);

            }

            lock (storyList)
            {
                if (!storyList.ContainsKey(story.newsID))
                    storyList.Add(story.newsID, story);
            }
        }

        /// <summary>
        /// If the news map is empty, a warning is logged and the reply is dropped; otherwise
        /// delivery goes by request ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnNewsRequest(int requestID, String langCode, IList<NewsItem> requestedHeadlineList)
        {
            Logger.Log(EventLogLevel.INFO, "OnNewsRequest");

            IFEMarketControlManagerListener listener;
            bool found;

            lock (newsClientListenerMap)
            {
                if (newsClientListenerMap.Count <= 0)
                {
                    Logger.Log(EventLogLevel.WARN, "newsClientListenerMap size <= 0!!");
                    listener = null;
                    found = false;
                }
                else
                {
                    found = newsClientListenerMap.TryGetValue(requestID, out listener);
                }
            }

            if (found)
                listener.OnNewsRequest(requestedHeadlineList);
        }

        /// <summary>
        /// Only the request ID is used to find the listener; the other parameters are ignored. This
        /// is also reached from SubscribeChart when sending fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnChartSubscribeFailed(int requestID, int marketCode, int interval, int points, int resultType)
        {
            IFEMarketControlManagerListener listener;

            lock (chartClientListenerMap)
            {
                if (!chartClientListenerMap.TryGetValue(requestID, out listener))
                    return;
            }
            listener.OnSubscribeChartFail();
        }

        /// <summary>
        /// Incremental updates without data are dropped; full updates are passed on even when
        /// chartData is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnChartUpdate(int requestID, bool fullUpdate, ChartData chartData)
        {
            IFEMarketControlManagerListener listener;

            lock (chartClientListenerMap)
            {
                if (!chartClientListenerMap.TryGetValue(requestID, out listener))
                    return;
            }

            if (!fullUpdate)
            {
                if (chartData == null)
                    return;
            }

            listener.OnChartDataPublication(fullUpdate, chartData);
        }

        /// <summary>
        /// The acknowledgement is forwarded only to a listener still registered under that ID;
        /// after RemoveChartListener it is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarketListener.OnChartUnsubscribeAck(int requestID, int marketCode, int interval, int points, int resultType)
        {
            Logger.Log(EventLogLevel.INFO, "OnChartUnsubscribeAck");
            IFEMarketControlManagerListener listener;

            lock (chartClientListenerMap)
            {
                if (!chartClientListenerMap.TryGetValue(requestID, out listener))
                    return;
            }

            listener.OnUnsubscribeChartAck();

        }
    }
}
