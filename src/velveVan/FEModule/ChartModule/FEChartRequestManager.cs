/*
 * Keeps one shared chart-subscription hub: callers subscribe to a market code and interval, one
 * FEChartRequestWorker runs per market/interval key, and worker updates flow through
 * worker_ChartDataDidUpdate into a shared cache and on to each matching caller through
 * NotifyCaller. Each caller has at most one active request and a list of passive ones, and a
 * worker is stopped only when no other caller's request matches it. The cache of bar lists is
 * preloaded from a CSV file beside the executable when the singleton is built, and
 * SaveProductChartCacheToFile writes it back. Locks are taken on the dictionary instances
 * themselves, and each cached list is locked on itself while it is copied.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using zalviVo;
using belriNo;
using QuoteClient;

namespace velveVan.FEModule.ChartModule
{
    /// <summary>
    /// Holds all request, worker and cache state for the process-wide Instance; the constructor
    /// loads the file cache before the instance is returned.
    /// </summary>
    public class FEChartRequestManager
    {
        /// <summary>
        /// Volatile so that the unlocked first null check in Instance sees a fully built object
        /// once another thread has assigned it.
        /// </summary>
        private static volatile FEChartRequestManager _instance;
        /// <summary>
        /// Monitor used only while the singleton is first created.
        /// </summary>
        private static object syncRoot = new Object();

        /// <summary>
        /// Created on first use by the Logger property.
        /// </summary>
        private jaldaNia.EventLogger m_logger;

        /// <summary>
        /// A <see cref="Dictionary"/> contains <see cref="IFEChartRequestCaller"/> and passive <see cref="FEChartRequestDetail"/>.<br></br>
        /// Passive request is made for better loading experience of a future user request.
        /// </summary>
        private Dictionary<IFEChartRequestCaller, List<FEChartRequestDetail>> chartDataCallerPassiveRequestDetail;

        /// <summary>
        /// A <see cref="Dictionary"/> contains <see cref="IFEChartRequestCaller"/> and <see cref="FEChartRequestDetail"/>.
        /// </summary>
        private Dictionary<IFEChartRequestCaller, FEChartRequestDetail> chartDataCallerRequestDetail;

        /// <summary>
        /// A <see cref="Dictionary"/> contains request key and <see cref="FEChartRequestWorker"/>.<br></br>
        /// Request key consists of market code and interval.
        /// </summary>
        private Dictionary<long, FEChartRequestWorker> chartDataWorkerDict;

        /// <summary>
        /// A <see cref="Dictionary"/> contains <see cref="FXChartData"/>.
        /// </summary>
        private Dictionary<long, List<FXChartData>> fxChartDataCacheDict;

        /// <summary>
        /// Maps a request key to the time its cached bars were first recorded, read from the fifth
        /// header field of the cache file. SaveProductChartCacheToFile writes it back and falls
        /// back to the save time for keys without an entry. A loaded product therefore keeps its
        /// first-recorded date across restarts and ages out one week after it.
        /// </summary>
        private Dictionary<long, DateTime> FirstCachedDateDict;

        /// <summary>
        /// The cache file lives in the application base directory; load and save both use this one
        /// path.
        /// </summary>
        private static String prefPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "productChartCollection_v1.2.csv");

        public static FEChartRequestManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock after creation, and the
                // inner check stops two threads that both saw null from each building an instance.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new FEChartRequestManager();
                        }
                    }
                }

                return _instance;
            }
        }

        private jaldaNia.EventLogger Logger
        {
            get
            {
                // Lazily creates the logger on first use, without locking.
                if(m_logger == null)
                {
                    m_logger = new jaldaNia.EventLogger("FEChartRequestManager");
                }

                return m_logger;
            }
        }

        #region REQUEST_MGT

        /// <summary>
        /// Packs interval and market code into one long: interval 5 and market 123 give 5 * 100000
        /// + 123 = 500123. The key only round-trips through ParseRequestKey while the market code
        /// stays between 0 and 99999.
        /// </summary>
        public static long GetRequestKey(int nMarketCode, int nInterval)
        {
            return nInterval * 100000 + nMarketCode;
        }

        /// <summary>
        /// Reverses GetRequestKey and returns the interval at index 0 and the market code at index
        /// 1, so 500123 gives [5, 123]. This is the opposite order to GetRequestKey's parameters.
        /// </summary>
        public static int[] ParseRequestKey(long requestKey)
        {
            int[] parsedKey = new int[2];
            parsedKey[0] = (int)(requestKey / 100000);
            parsedKey[1] = (int)(requestKey % 100000);

            return parsedKey;
        }

        #endregion

        /// <summary>
        /// Each collection is created on first access, and the code uses each dictionary instance
        /// as its own lock object, so replacing one through its setter also changes what later
        /// callers lock on.
        /// </summary>
        private Dictionary<IFEChartRequestCaller, List<FEChartRequestDetail>> ChartDataCallerPassiveRequestDetail { get { if (chartDataCallerPassiveRequestDetail == null) { chartDataCallerPassiveRequestDetail = new Dictionary<IFEChartRequestCaller, List<FEChartRequestDetail>>(); } return chartDataCallerPassiveRequestDetail; } set => chartDataCallerPassiveRequestDetail = value; }
        private Dictionary<IFEChartRequestCaller, FEChartRequestDetail> ChartDataCallerRequestDetail { get { if (chartDataCallerRequestDetail == null) { chartDataCallerRequestDetail = new Dictionary<IFEChartRequestCaller, FEChartRequestDetail>(); } return chartDataCallerRequestDetail; } set => chartDataCallerRequestDetail = value; }
        private Dictionary<long, FEChartRequestWorker> ChartDataWorkerDict { get { if (chartDataWorkerDict == null) { chartDataWorkerDict = new Dictionary<long, FEChartRequestWorker>(); } return chartDataWorkerDict; } set => chartDataWorkerDict = value; }
        /// <summary>
        /// FXChartDataCacheDict is first touched by the constructor's load, so it exists before the
        /// instance is handed out.
        /// </summary>
        private Dictionary<long, List<FXChartData>> FXChartDataCacheDict { get { if (fxChartDataCacheDict == null) { fxChartDataCacheDict = new Dictionary<long, List<FXChartData>>(); } return fxChartDataCacheDict; } set => fxChartDataCacheDict = value; }

        public FEChartRequestManager()
        {
            // Must exist before LoadProductChartCacheFromFile runs, because that method records
            // header dates into it.
            FirstCachedDateDict = new Dictionary<long, DateTime>();

            LoadProductChartCacheFromFile();

        }

        /// <summary>
        /// Fills the cache from the file once; it does nothing when the cache already holds entries
        /// or the file is missing or unreadable. The file is a series of blocks: a START_OF_PRODUCT
        /// header (market, interval, decimal digits, optional first-cached file time), bar lines
        /// (timestamp, open, high, low, close), and an END_OF_PRODUCT line. A block dated more than
        /// a week ago is read, but its bars are skipped.
        /// </summary>
        public void LoadProductChartCacheFromFile()
        {
            // One week in 100-nanosecond file-time ticks: 7 × 86,400 s × 10,000,000 =
            // 6,048,000,000,000. It is compared against differences of ToFileTimeUtc values.
            const long ONE_WEEK = 6048000000000L;

            if (FXChartDataCacheDict.Count > 0)
            {
                return;
            }

            string[] items = new string[1];
            items[0] = prefPath;
            // Yields null when the file does not exist, which ends the load.
            string fpath = items.FirstOrDefault(p => File.Exists(p));

            if(fpath == null)
            {
                return;
            }

            string[] texts = null;
            try
            {
                texts = File.ReadAllLines(fpath);
            }
            catch (Exception ex)
            {
                Logger.Log(jaldaNia.EventLogLevel.ERROR, "Failed to load cached chart data", ex);
                texts = null;
            }

            if (texts == null)
            {
                return;
            }

            int mkt = 0;
            int interval = 0;
            int digit = 0;
            DateTime firstDate = DateTime.Now;
            // Starts true so that bar lines appearing before any header are skipped.
            bool isOutdated = true;

            List<FXChartData> dataList = null;
            FEChartDataPoint dataPoint;

            lock (FXChartDataCacheDict)
            {
                for (int i = 0; i < texts.Length; i++)
                {
                    string text = texts[i];

                    string[] parts = text.Split(new string[] { "," }, StringSplitOptions.None);

                    try
                    {
                        if (parts.Length > 0)
                        {
                            // Reset on every line, so a header without a usable date records the
                            // current time.
                            firstDate = DateTime.Now;

                            if(parts[0] == "START_OF_PRODUCT")
                            {
                                mkt = int.Parse(parts[1]);
                                interval = int.Parse(parts[2]);
                                digit = int.Parse(parts[3]);

                                // With a fifth field, the block is kept only if its stored time is
                                // at most one week before now, and that stored time becomes the
                                // first-cached date. With four fields, the block is kept and dated
                                // now.
                                if (parts.Count() > 4)
                                {
                                    long lastKey = long.Parse(parts[4]);

                                    if (DateTime.Now.ToFileTimeUtc() - lastKey <= ONE_WEEK)
                                    {
                                        isOutdated = false;
                                        firstDate = DateTime.FromFileTimeUtc(lastKey);
                                    }
                                    else
                                    {
                                        isOutdated = true;
                                    }
                                }
                                else
                                {
                                    isOutdated = false;
                                }

                                // Only kept blocks get a date, and a key that appears twice has
                                // its date overwritten.
                                if (!isOutdated)
                                {
                                    var requestKey = GetRequestKey(mkt, interval);
                                    if (FirstCachedDateDict.ContainsKey(requestKey))
                                    {
                                        FirstCachedDateDict[requestKey] = firstDate;
                                    }
                                    else
                                    {
                                        FirstCachedDateDict.Add(requestKey, firstDate);
                                    }
                                }

                                continue;
                            }
                            else if(parts[0] == "END_OF_PRODUCT")
                            {
                                // Stores whatever was gathered, which is null for an outdated
                                // block or one with no bars. Add throws for a key already present,
                                // and the catch below turns that into a logged error. Resetting
                                // mkt, interval and isOutdated makes bar lines skip until the next
                                // header.
                                FXChartDataCacheDict.Add(GetRequestKey(mkt, interval), dataList);
                                dataList = null;
                                mkt = 0;
                                interval = 0;
                                digit = 0;
                                isOutdated = true;
                                continue;
                            }

                            // Lines outside a valid, current block are ignored.
                            if (mkt == 0 || interval == 0 || isOutdated)
                            {
                                continue;
                            }

                            // A bar line needs at least five non-empty fields. Shorter or blank
                            // lines, such as a trailing empty line, are passed over without an
                            // error.
                            if (parts.Length >= 5 && parts[0].Length > 0 && parts[1].Length > 0 && parts[2].Length > 0 && parts[3].Length > 0 && parts[4].Length > 0)
                            {
                                // SaveProductChartCacheToFile removes the local base UTC offset
                                // from stored timestamps, and adding it back here restores the
                                // in-memory value; in a UTC+8 zone, 28,800,000 ms is added.
                                double timestamp = double.Parse(parts[0]) + TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds;

                                // Each point takes the interval and decimal digits from its block
                                // header.
                                dataPoint = new FEChartDataPoint(timestamp, double.Parse(parts[1]), double.Parse(parts[2]), double.Parse(parts[3]), double.Parse(parts[4]), interval, digit, 0L);

                                // The list is created only at the first bar, so a block without
                                // bars ends as null.
                                if (dataList == null)
                                {
                                    dataList = new List<FXChartData>();
                                }
                                dataList.Add(dataPoint);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure, such as a non-numeric field or a duplicate key at
                        // END_OF_PRODUCT, drops the block gathered so far. Clearing mkt and
                        // interval makes the block's remaining bars skip, and any null entry this
                        // leaves is removed by the cleanup below.
                        Logger.Log(jaldaNia.EventLogLevel.ERROR, "Error when loading cached chart data", ex);
                        dataList = null;
                        mkt = 0;
                        interval = 0;
                        digit = 0;
                    }

                }


                // Removes every null entry, so outdated, empty or failed blocks leave no key
                // behind and only blocks with bars remain cached.
                List<long> toRemove = new List<long>();
                foreach (KeyValuePair<long, List<FXChartData>> kePair in FXChartDataCacheDict)
                {
                    if(kePair.Value == null)
                    {
                        toRemove.Add(kePair.Key);
                    }
                }
                foreach (long removeKey in toRemove)
                {
                    FXChartDataCacheDict.Remove(removeKey);
                }
            }
        }

        /// <summary>
        /// Rewrites the whole cache file from memory while holding the cache lock, and writes
        /// nothing when no user is set. Key 0, null lists, and markets for which GetProductParam
        /// returns null are left out, so those products drop out of the file. Only IOException is
        /// caught here.
        /// </summary>
        public void SaveProductChartCacheToFile()
        {
            if (FEModule.User == null)
            {
                return;
            }

            StringBuilder archiveText = new StringBuilder();
            lock (FXChartDataCacheDict)
            {
                try
                {
                    foreach (long key in FXChartDataCacheDict.Keys)
                    {
                        if (key != 0)
                        {
                            List<FXChartData> dataList = FXChartDataCacheDict[key];

                            if (dataList != null)
                            {
                                // The parsed key holds the interval at index 0 and the market at
                                // index 1.
                                int[] temp = ParseRequestKey(key);
                                int interval = temp[0];
                                int mkt = temp[1];


                                // The decimal digits come from the current product parameters, not
                                // from the bars.
                                var prod = FEModule.FEControlManager.GetProductParam(FEModule.User.sUserCode, mkt);

                                if(prod != null)
                                {
                                    var float_digit = prod.nDecimal.Value;

                                    archiveText.Append("START_OF_PRODUCT,");

                                    archiveText.Append(mkt + ",");
                                    archiveText.Append(interval + ",");
                                    archiveText.Append(float_digit + ",");
                                    // Uses the first-cached date from the load, or else the save
                                    // time, written as a UTC file time so the one-week check on
                                    // load can read it.
                                    var nFirst = DateTime.Now;
                                    if(FirstCachedDateDict.ContainsKey(key))
                                    {
                                        nFirst = FirstCachedDateDict[key];
                                    }
                                    archiveText.Append(nFirst.ToFileTimeUtc());

                                    archiveText.AppendLine();

                                    foreach (FXChartData data in dataList)
                                    {
                                        // Subtracting the local base UTC offset undoes the
                                        // addition made on load; fields follow the load parser's
                                        // order of timestamp, open, high, low, close.
                                        archiveText.Append((data.Timestamp - (long)(TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds)) + ",");
                                        archiveText.Append(data.Open.Value + ",");
                                        archiveText.Append(data.High + ",");
                                        archiveText.Append(data.Low + ",");
                                        archiveText.Append(data.Close);

                                        archiveText.AppendLine();
                                    }

                                    archiveText.AppendLine("END_OF_PRODUCT");
                                }
                            }
                        }
                    }

                    // The file is overwritten in full, so products absent from memory at save time
                    // are lost from it.
                    File.WriteAllText(prefPath, archiveText.ToString());
                }
                catch (IOException exc)
                {
                    Logger.Log(jaldaNia.EventLogLevel.ERROR, "Failed to save product chart cache: " + prefPath, exc);
                }
            }
        }

        /// <summary>
        /// Registers a caller's request and makes sure a worker runs for its key. An active request
        /// replaces the caller's previous one; if it is unchanged or only its point count differs,
        /// the caller is notified at once and the method returns. A passive request is appended to
        /// the caller's list unless an equal one is already there, in which case nothing else
        /// happens. A worker is created when none exists; otherwise an active caller is served from
        /// the existing data.
        /// </summary>
        public void SubscribeChart(IFEChartRequestCaller caller, int nMarketCode, int nInterval, int nPoint, bool isPassiveRequest = false)
        {
            // Set a new request
            FEChartRequestDetail requestDetail = new FEChartRequestDetail(caller, nMarketCode, nInterval, nPoint, isPassiveRequest);

            bool isRequestReady = false;
            FEChartRequestWorker requestWorker;

            lock (ChartDataWorkerDict)
            {
                // Whether a worker already serves this key decides later whether one is created or
                // the caller is answered from existing data.
                isRequestReady = ChartDataWorkerDict.TryGetValue(GetRequestKey(requestDetail.MarketCode, requestDetail.Interval), out requestWorker);
            }

            if (isPassiveRequest)
            {
                lock (ChartDataCallerPassiveRequestDetail)
                {
                    List<FEChartRequestDetail> list;
                    if (ChartDataCallerPassiveRequestDetail.TryGetValue(caller, out list))
                    {
                        bool isDup = false;
                        foreach (FEChartRequestDetail existRequestDetail in list)
                        {
                            // Duplicates are judged by IsSameChartRequest or
                            // IsRequestPointsChangedOnly, so a passive request that differs only
                            // in point count is dropped rather than added.
                            if (existRequestDetail.IsSameChartRequest(requestDetail) || existRequestDetail.IsRequestPointsChangedOnly(requestDetail))
                            {
                                isDup = true;
                                break;
                            }
                        }

                        if (!isDup)
                        {
                            list.Add(requestDetail);
                        }
                        else
                        {
                            // Returns before the worker check, so a duplicate passive request
                            // never starts a worker.
                            return;
                        }
                    }
                    else
                    {
                        list = new List<FEChartRequestDetail>();
                        list.Add(requestDetail);

                        ChartDataCallerPassiveRequestDetail.Add(caller, list);
                    }
                }
            }
            else
            {
                // Caller memory cache
                lock (ChartDataCallerRequestDetail)
                {
                    FEChartRequestDetail prevRequestDetail = null;
                    if (ChartDataCallerRequestDetail.TryGetValue(caller, out prevRequestDetail))
                    {
                        // On the same chart, or a change in point count only, the stored detail is
                        // swapped so later notifications use the new point count. The caller is
                        // then served at once from cached data, and passing smallestUpdateIndex 0
                        // makes NotifyCaller report the whole copy as changed.
                        if (prevRequestDetail.IsSameChartRequest(requestDetail) || prevRequestDetail.IsRequestPointsChangedOnly(requestDetail))
                        {
                            ChartDataCallerRequestDetail[caller] = requestDetail;

                            NotifyCaller(isRequestReady ? requestWorker : null, caller, requestDetail, null, true, 0, FEChartRequestWorker.ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE, 0, 0);

                            return;
                        }
                        else
                        {
                            // For a different chart, the old request is released first, which
                            // stops its worker if no other caller's request still uses it, and
                            // only then is the new request stored.
                            UnsubscribeRequest(prevRequestDetail);
                            ChartDataCallerRequestDetail.Remove(caller);
                        }
                    }

                    // Add needs the caller to have no entry; any previous one was removed above or
                    // never existed.
                    ChartDataCallerRequestDetail.Add(caller, requestDetail);
                }
            }

            long requestKey = GetRequestKey(requestDetail.MarketCode, requestDetail.Interval);

            if (!isRequestReady)
            {
                // Set up a new worker thread for new request and cache file
                List<FXChartData> list = null;
                // Seeds the new worker with bars from the file or from an earlier subscription, if
                // the cache has them.
                bool ableToLoadCache = FXChartDataCacheDict.TryGetValue(requestKey, out list);

                requestWorker = new FEChartRequestWorker(requestDetail.MarketCode, requestDetail.Interval, 2000, ableToLoadCache ? list : null);

                // The handler is attached before the worker starts, so its updates reach
                // worker_ChartDataDidUpdate from the first one.
                requestWorker.ChartDataDidUpdate += worker_ChartDataDidUpdate;
                // Stored under the key GetRequestKey gives, which UnsubscribeRequest and
                // GetRawChartData use to find it.
                ChartDataWorkerDict.Add(requestKey, requestWorker);

                requestWorker.StartSubscribeChart();
            }
            else if (!isPassiveRequest)
            {
                // When a worker exists and the request is active, the caller is answered now from
                // the cached list instead of waiting for the next update. A passive request with
                // an existing worker only registers and gets no notification.
                Action<FEChartRequestWorker, IFEChartRequestCaller, FEChartRequestDetail, List<FXChartData>, bool, int, FEChartRequestWorker.ChartDataUpdateType, double, int> notify = NotifyCaller;
                notify(requestWorker, caller, requestDetail, null, true, 0, FEChartRequestWorker.ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE, 0, 0);
            }
        }

        /// <summary>
        /// Stops and removes the worker for a request only when no other caller holds an active or
        /// passive request that IsSameChartRequest matches. Requests from the same caller are
        /// skipped in that search, so the caller's own other requests do not keep the worker
        /// running. Releasing a passive request also drops its cached bars, while an active one
        /// leaves them cached.
        /// </summary>
        private void UnsubscribeRequest(FEChartRequestDetail requestDetail)
        {
            IFEChartRequestCaller caller = requestDetail.caller;
            bool isLastRequest = true;

            foreach (FEChartRequestDetail otherRequest in ChartDataCallerRequestDetail.Values)
            {
                if (otherRequest.caller == caller)
                {
                    continue;
                }

                if (requestDetail.IsSameChartRequest(otherRequest))
                {
                    isLastRequest = false;
                    break;
                }
            }

            if (isLastRequest)
            {
                foreach (List<FEChartRequestDetail> passiveList in ChartDataCallerPassiveRequestDetail.Values)
                {
                    foreach (FEChartRequestDetail otherRequest in passiveList)
                    {
                        if (otherRequest.caller == caller)
                        {
                            continue;
                        }

                        if (requestDetail.IsSameChartRequest(otherRequest))
                        {
                            isLastRequest = false;
                            break;
                        }
                    }
                }
            }

            if (!isLastRequest)
            {
                return;
            }

            long requestKey = GetRequestKey(requestDetail.MarketCode, requestDetail.Interval);

            FEChartRequestWorker requestWorker;
            if (!ChartDataWorkerDict.TryGetValue(requestKey, out requestWorker))
            {
                // A missing worker is only logged; the caller still goes on to remove its request
                // detail.
                Logger.Log(jaldaNia.EventLogLevel.ERROR, "Can't find a chart request worker to unsubscript!! Request Key:" + requestKey, null);
                return;
            }

            requestWorker.StopSubscription();
            ChartDataWorkerDict.Remove(requestKey);

            lock (FXChartDataCacheDict)
            {
                // Cached bars of an active request stay, so a later subscription can be seeded
                // from them and a save can write them.
                if (requestDetail.IsPassiveRequest)
                {
                    FXChartDataCacheDict.Remove(requestKey);
                }
            }
        }

        /// <summary>
        /// Releases the caller's active request and every passive one, then forgets the caller;
        /// callers that are not registered are ignored.
        /// </summary>
        public void UnsubscribeChart(IFEChartRequestCaller caller)
        {
            lock (ChartDataCallerRequestDetail)
            {
                FEChartRequestDetail requestDetail;

                if (ChartDataCallerRequestDetail.TryGetValue(caller, out requestDetail))
                {
                    UnsubscribeRequest(requestDetail);
                    ChartDataCallerRequestDetail.Remove(caller);
                }
            }

            lock (ChartDataCallerPassiveRequestDetail)
            {
                List<FEChartRequestDetail> list;
                if (ChartDataCallerPassiveRequestDetail.TryGetValue(caller, out list))
                {
                    foreach (FEChartRequestDetail requestDetail in list)
                    {
                        UnsubscribeRequest(requestDetail);
                    }
                    ChartDataCallerPassiveRequestDetail.Remove(caller);
                }
            }
        }

        /// <summary>
        /// Handles each worker's update event. It stores the list the event passed as the cached
        /// list for the worker's key, then notifies each caller whose active request has the same
        /// market and interval; passive requests get no notification. The cache holds that same
        /// list object, which is why NotifyCaller and GetFXChartData lock the list while reading
        /// it.
        /// </summary>
        public void worker_ChartDataDidUpdate(FEChartRequestWorker worker, List<FXChartData> productChartList, bool fullUpdate, int smallestUpdateIndex, FEChartRequestWorker.ChartDataUpdateType dataUpdateType, double price, int decimalPlace)
        {
            long requestKey = GetRequestKey(worker.MarketCode, worker.Interval);

            lock (FXChartDataCacheDict)
            {
                if (FXChartDataCacheDict.ContainsKey(requestKey))
                {
                    FXChartDataCacheDict[requestKey] = productChartList;
                }
                else
                {
                    // Once 50 keys are cached, every entry without a running worker is evicted
                    // before a new key is added; if all of them have workers, nothing is evicted
                    // and the cache grows past 50.
                    if (FXChartDataCacheDict.Count >= 50)
                    {
                        List<long> toRemove = new List<long>();
                        foreach (long key in FXChartDataCacheDict.Keys)
                        {
                            if (!ChartDataWorkerDict.ContainsKey(key))
                            {
                                toRemove.Add(key);
                            }
                        }
                        foreach (long key in toRemove)
                        {
                            FXChartDataCacheDict.Remove(key);
                        }
                    }

                    FXChartDataCacheDict.Add(requestKey, productChartList);
                }
            }

            {
                // Iterates over a snapshot of the caller keys, so subscriptions changing during a
                // notification do not break the loop, and TryGetValue rechecks that each caller is
                // still registered.
                List<IFEChartRequestCaller> callers = new List<IFEChartRequestCaller>(ChartDataCallerRequestDetail.Keys);

                foreach (IFEChartRequestCaller caller in callers)
                {
                    FEChartRequestDetail requestDetail;
                    if (ChartDataCallerRequestDetail.TryGetValue(caller, out requestDetail))
                    {
                        if (requestDetail.MarketCode == worker.MarketCode && requestDetail.Interval == worker.Interval)
                        {
                            NotifyCaller(worker, caller, requestDetail, productChartList, fullUpdate, smallestUpdateIndex, dataUpdateType, price, decimalPlace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a caller the last RequestedPoints bars of a list, together with matching raw data,
        /// the price and the decimal places. With no list passed, the cached list for the request's
        /// key is used, and with none cached the caller is not notified.
        /// </summary>
        private void NotifyCaller(FEChartRequestWorker worker, IFEChartRequestCaller caller, FEChartRequestDetail requestDetail, List<FXChartData> productChartList, bool fullUpdate, int smallestUpdateIndex, FEChartRequestWorker.ChartDataUpdateType dataUpdateType, double price, int decimalPlace)
        {
            long requestKey = GetRequestKey(requestDetail.MarketCode, requestDetail.Interval);

            List<FXChartData> chartData;
            if (productChartList == null)
            {
                if (FXChartDataCacheDict.TryGetValue(requestKey, out chartData))
                {
                    productChartList = chartData;
                }
            }

            if (productChartList != null)
            {
                lock (productChartList)
                {
                    // A zero price or zero decimal count, as SubscribeChart passes, triggers a
                    // lookup of both. Decimals come from product parameters (agents look up with
                    // an empty user code), and price comes from the bid of the full quote map,
                    // parsed with invariant culture. If no quote is found, decimalPlace is still
                    // replaced while price keeps its passed value.
                    if (price == 0 || decimalPlace == 0)
                    {
                        var dict = FEModule.FEControlManager.QSManager.GetFullQuotePriceUpdateMap();

                        string userCode = FEModule.User.bAgent ? "" : FEModule.User.sUserCode;
                        var prod = FEModule.FEControlManager.GetProductParam(userCode, requestDetail.MarketCode);
                        decimalPlace = prod.nDecimal.Value;

                        QuotePriceUpdate quote;
                        if (dict.TryGetValue(prod.sQSDescription, out quote))
                        {
                            price = double.Parse(quote.sBid, CultureInfo.InvariantCulture);
                        }
                    }

                    // Make copy
                    int nRequestedPoint = requestDetail.RequestedPoints;
                    // Takes the newest points: with 2500 bars and 2000 requested, startIndex is
                    // 500 and cnt is 2000; with 300 bars, startIndex is 0 and cnt is 300. GetRange
                    // returns a new list, so the caller receives its own list.
                    int startIndex = productChartList.Count - nRequestedPoint;
                    startIndex = Math.Max(0, startIndex);
                    int cnt = Math.Min(nRequestedPoint, productChartList.Count);
                    List<FXChartData> copy = productChartList.GetRange(startIndex, cnt);

                    zalleVan.Common.ChartData rawChartData = worker.RawChartData;
                    // The raw data is cut to the same range, so bars and raw records line up.
                    rawChartData = ((zalleVan.Common.ChartDataForMS)rawChartData).ExtractData(startIndex, startIndex + cnt);

                    // Turns the worker's first changed index into an index within the copy. With
                    // 2500 bars and smallestUpdateIndex 2498, oldCount is 2 and updateIndex is
                    // 2000 - 2 = 1998. With smallestUpdateIndex 0 the result is negative, so it is
                    // clamped to 0 and the whole copy counts as changed.
                    int oldCount = productChartList.Count - smallestUpdateIndex;
                    int updateIndex = cnt - oldCount;
                    updateIndex = Math.Max(0, updateIndex);

                    caller.ChartDataDidUpdated(copy, rawChartData, fullUpdate, updateIndex, price, decimalPlace, dataUpdateType);
                }
            }
        }

        /// <summary>
        /// Returns the worker's raw chart data trimmed to the caller's requested points, or null
        /// when the caller has no active request or no worker runs for it. With 2500 records and
        /// 2000 requested, fromNumPoint is 500 and toNumPoint is min(2500, 2499) = 2499.
        /// </summary>
        public zalleVan.Common.ChartData GetRawChartData(IFEChartRequestCaller caller)
        {
            zalleVan.Common.ChartData chartData = null;
            FEChartRequestDetail requestDetail;
            if (ChartDataCallerRequestDetail.TryGetValue(caller, out requestDetail))
            {
                long requestKey = GetRequestKey(requestDetail.MarketCode, requestDetail.Interval);
                FEChartRequestWorker requestWorker;
                if (ChartDataWorkerDict.TryGetValue(requestKey, out requestWorker))
                {
                    chartData = requestWorker.RawChartData;
                }

                if (chartData != null)
                {
                    int requestedPoints = requestDetail.RequestedPoints;
                    int fromNumPoint = chartData.GetRecordCount() - requestedPoints;
                    fromNumPoint = Math.Max(0, fromNumPoint);
                    int toNumPoint = Math.Min(fromNumPoint + requestedPoints, chartData.GetRecordCount() - 1);

                    chartData = ((zalleVan.Common.ChartDataForMS)chartData).ExtractData(fromNumPoint, toNumPoint);
                }
            }

            return chartData;
        }

        /// <summary>
        /// Returns a copy of the cached bars for a market and interval, at most the newest 2000, or
        /// null when nothing is cached. The copy is taken under both the cache lock and the list's
        /// own lock, the same list lock NotifyCaller holds.
        /// </summary>
        public List<FXChartData> GetFXChartData(int nMarketCode, int nInterval)
        {
            List<FXChartData> data = null;

            lock (FXChartDataCacheDict)
            {
                long requestKey = GetRequestKey(nMarketCode, nInterval);
                if (FXChartDataCacheDict.ContainsKey(requestKey))
                {
                    lock (FXChartDataCacheDict[requestKey])
                    {
                        data = new List<FXChartData>(FXChartDataCacheDict[requestKey]);
                    }

                    // With 2300 bars, startIndex is 300 and cnt is 2000; lists of 2000 bars or
                    // fewer are returned whole.
                    if (data.Count > 2000)
                    {
                        int startIndex = data.Count - 2000;
                        startIndex = Math.Max(0, startIndex);
                        int cnt = Math.Min(2000, data.Count);
                        data = data.GetRange(startIndex, cnt);
                    }
                }
            }

            return data;
        }
    }
}
