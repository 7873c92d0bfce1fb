/*
 * Keeps one market's chart series for a given interval in step with the price feed and passes
 * every change to ChartDataDidUpdate handlers. The constructor seeds the buffer from a list the
 * caller supplies and reads the starting bid. StartSubscribeChart registers the worker with both
 * managers and requests the chart. Chart publications arrive in OnChartDataPublication, and
 * MergeChartData either replaces the buffered ChartData or merges records into it, then rebuilds
 * FXChartDataList. Quote changes are ignored until one publication has been processed. After that,
 * OnQuoteChange lets the buffered chart absorb each quote and either patches the last point or
 * shifts a new one in.
 */
using zalviVo;
using zalleVan.Common;
using belriNo;
using jaldaNia;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace velveVan.FEModule.ChartModule
{
    public partial class FEChartRequestWorker : IFEMarketControlManagerListener, Trade.Listener.QuoteListener
    {
        /// <summary>
        /// Passed to handlers so they can tell a bid-only change from one where the chart points
        /// changed as well.
        /// </summary>
        public enum ChartDataUpdateType
        {
            NO_UPDATE = 0,
            QUOTE_UPDATED_CHART_NO_UPDATE = 1,
            QUOTE_AND_CHART_DATA_UPDATE = 2
        }

        /// <summary>
        /// Created on first access through Logger.
        /// </summary>
        private EventLogger m_logger;
        private EventLogger Logger
        {
            get
            {
                if (m_logger == null)
                    m_logger = new EventLogger("FEChartRequestWorker");
                return m_logger;
            }
        }

        public int MarketCode
        {
            get;
            private set;
        }

        public int Interval
        {
            get;
            private set;
        }

        public int Points
        {
            get;
            private set;
        }

        public int RequestID
        {
            get;
            private set;
        }

        /// <summary>
        /// Timestamp of the newest record seen, from the seed list or from each non-empty
        /// publication. GetLastChartTime derives the time to request from it.
        /// </summary>
        public long nLastChartDataTimestamp;

        /// <summary>
        /// Bid parsed with the invariant culture. It is sent with every notification and stays 0 if
        /// no quote for the product was found at construction.
        /// </summary>
        private double numLastBid;
        private int nDecimalPlace;
        /// <summary>
        /// Result of the last subscribe attempt. OnConnected subscribes again while this is false.
        /// </summary>
        private bool isSubscribeSuccess;
        /// <summary>
        /// Set only after a publication has been merged and notified without an exception.
        /// OnQuoteChange does nothing until then.
        /// </summary>
        private bool isRequestCompleted;

        public event ChartDataDidUpdateHandler ChartDataDidUpdate;

        /// <summary>
        /// Rebuilds assign a new list, but the quote path changes the current list in place. A
        /// handler that keeps the reference will therefore see in-place updates but not rebuilds.
        /// </summary>
        public List<FXChartData> FXChartDataList
        {
            get;
            private set;
        }

        public ChartData RawChartData
        {
            get;
            private set;
        }

        /// <summary>
        /// The caller's list object itself becomes FXChartDataList, not a copy. The later locks on
        /// FXChartDataList therefore use that same object until a rebuild replaces it.
        /// </summary>
        public FEChartRequestWorker(int nMarketCode, int nInterval, int nPoints, List<FXChartData> fxChartDataList)
        {
            this.MarketCode = nMarketCode;
            this.Interval = nInterval;
            this.Points = nPoints;
     
            if (fxChartDataList != null)
            {
                lock (fxChartDataList)
                {
                    var chartData = ConvertToRawChartDataFromFXChartData(fxChartDataList);
                    if (chartData != null)
                    {
                        this.RawChartData = chartData;
                        this.FXChartDataList = fxChartDataList;
                        // An empty seed list leaves the last timestamp unset.
                        if (fxChartDataList.Count > 0)
                            nLastChartDataTimestamp = fxChartDataList.Last().Timestamp;
                    }
                }
            }

            var quoteMap = FEModule.FEControlManager.QSManager.GetFullQuotePriceUpdateMap();
            // Agents look up the product with an empty user code here.
            var userCode = FEModule.User.bAgent ? "" : FEModule.User.sUserCode;
            var productParam = FEModule.FEControlManager.GetProductParam(userCode, this.MarketCode);
            nDecimalPlace = productParam.nDecimal.Value;
            // If the full quote map has no entry under the product's QS description, numLastBid
            // keeps its default of 0.
            if (quoteMap.TryGetValue(productParam.sQSDescription, out var quote))
            {
                numLastBid = double.Parse(quote.sBid, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Copies each seed item's timestamp and OHLC values into parallel double arrays, with a
        /// missing price becoming 0. It wraps them in a ChartDataForMS that uses the product's
        /// decimal places.
        /// </summary>
        private ChartData ConvertToRawChartDataFromFXChartData(List<FXChartData> fxChartData)
        {
            ChartData chartData = null;
            FXClientProductParam productParam = FEModule.FEControlManager.GetProductParam(FEModule.User.sUserCode, this.MarketCode);
            String sQSCurr = productParam.sQSDescription;
            String sProdCurr = productParam.sDescription;
            int nInterval = this.Interval;
            string strTimeZone = "";
            // The time zone string comes from the first table pair whose first entry equals
            // Interval as text; for example, Interval 60 matches the pair that starts with "60".
            // If no pair matches, the string stays empty.
            foreach (String[] intervalPair in MessageConst.QuoteData_Interval.qsInterval)
            {
                if (intervalPair[0] == Interval.ToString())
                {
                    strTimeZone = intervalPair[1];
                    break;
                }
            }
            int ndec = productParam.nDecimal.Value;

            double[] nTime = new double[fxChartData.Count];
            double[] nOpen = new double[fxChartData.Count];
            double[] nHigh = new double[fxChartData.Count];
            double[] nLow = new double[fxChartData.Count];
            double[] nClose = new double[fxChartData.Count];
            for (int i = 0; i < fxChartData.Count; i++)
            {
                var fxChartDataItem = fxChartData[i];
                nTime[i] = (double)fxChartDataItem.Timestamp;
                nOpen[i] = (double)(fxChartDataItem.Open ?? 0);
                nHigh[i] = (double)(fxChartDataItem.High ?? 0);
                nLow[i] = (double)(fxChartDataItem.Low ?? 0);
                nClose[i] = (double)(fxChartDataItem.Close ?? 0);
            }

            chartData = new ChartDataForMS(sQSCurr, sProdCurr, nInterval, strTimeZone, nTime, nOpen, nHigh, nLow, nClose);
            chartData.SetDecimalPoint(ndec);
            return chartData;
        }

        /// <summary>
        /// Both listeners are removed before the unsubscribe is awaited. As an async void method,
        /// it gives callers no task to await or to observe failures through.
        /// </summary>
        public async void StopSubscription()
        {
            FEModule.FEMarketControlManager.RemoveChartListener(this);
            FEModule.FEControlManager.QSManager.RemoveListener(this);

            await FEModule.FEMarketControlManager.UnsubscribeChart(this);
        }

        /// <summary>
        /// Listeners are added before the subscribe request, so callbacks can arrive while the
        /// request is still pending.
        /// </summary>
        public void StartSubscribeChart()
        {
            FEModule.FEMarketControlManager.AddChartListener(this);
            FEModule.FEControlManager.QSManager.AddListener(this);

            SubscribeChart();
        }

        /// <summary>
        /// isSubscribeSuccess changes only after the awaited subscribe returns.
        /// </summary>
        private async void SubscribeChart()
        {
            var isSuccess = await FEModule.FEMarketControlManager.SubscribeChart(this);
            this.isSubscribeSuccess = isSuccess;
        }

        /// <summary>
        /// Returns 0 when FXChartDataList was rebuilt, and -1 when the merge changed nothing in the
        /// buffer.
        /// </summary>
        private int MergeChartData(bool fullUpdate, ChartData newData)
        {
            int smallestUpdateIndex = -1;
            FXClientProductParam productParam = FEModule.FEControlManager.GetProductParam(FEModule.FEControlManager.UserInfo.sUserCode, newData.GetQSCurr());
            int nDec = productParam.nDecimal.Value;

            /*
             * When nothing is buffered yet, or the incoming chart holds more records than the buffer,
             * the incoming chart replaces the buffer and all data points are rebuilt from it.
             */
            if (this.RawChartData == null || this.RawChartData.GetRawData().Length == 0 || this.RawChartData.GetRecordCount() < newData.GetRecordCount())
            {
                this.RawChartData = newData;
                smallestUpdateIndex = 0;

                // Raw arrays hold time at index 0, open at 1, and high, low and close at 2 to 4.
                // Tick charts use only time and open, so their points get -1 for the other three;
                // a tick at time t with open 1.2345 becomes (t, 1.2345, -1, -1, -1).
                var raw = newData.GetRawData();
                var nTime = raw[0];
                var nOpen = raw[1];
                var nHigh = newData.IsTick() ? null : raw[2];
                var nLow = newData.IsTick() ? null : raw[3];
                var nClose = newData.IsTick() ? null : raw[4];
                var fxChartDataList = new List<FXChartData>(raw.Length);
                for (int i = 0; i < nTime.Length; i++)
                {
                    var fxChartDataPoint = new FEChartDataPoint(nTime[i],
                                                                nOpen[i],
                                                                nHigh == null ? -1 : nHigh[i],
                                                                nLow == null ? -1 : nLow[i],
                                                                nClose == null ? -1 : nClose[i],
                                                                newData.GetInterval(),
                                                                nDec,
                                                                0);

                    fxChartDataList.Add(fxChartDataPoint);
                }

                this.FXChartDataList = fxChartDataList;
            }
            /*
             * Otherwise every incoming record is merged into the buffered chart. The data points are
             * rebuilt from the buffer only when at least one record changed it.
             */
            else
            {
                // The merge holds the current list's lock, the same one OnQuoteChange takes, so
                // the two paths cannot change the series at the same time.
                lock (this.FXChartDataList)
                {
                    var currentData = newData.GetRawData();
                    var nTime = currentData[0];
                    var nOpen = currentData[1];
                    var nHigh = newData.IsTick() ? null : currentData[2];
                    var nLow = newData.IsTick() ? null : currentData[3];
                    var nClose = newData.IsTick() ? null : currentData[4];
                    var rawChartDataForMS = (ChartDataForMS)this.RawChartData;
                    var refreshed = false;
                    // For tick data, high, low and close stay -1 for every record because only
                    // time and open are read.
                    var currentTime = 0d;
                    var currentOpen = -1d;
                    var currentHigh = -1d;
                    var currentLow = -1d;
                    var currentClose = -1d;
                    for (int i = 0; i < nTime.Length; i++)
                    {
                        currentTime = nTime[i];
                        currentOpen = nOpen[i];

                        if (!newData.IsTick())
                        {
                            currentHigh = nHigh[i];
                            currentLow = nLow[i];
                            currentClose = nClose[i];
                        }

                        // Each incoming record is passed to the buffered chart, which reports
                        // whether it changed. One change anywhere is enough to trigger a rebuild.
                        var flag = rawChartDataForMS.UpdateQuote(currentOpen, currentHigh, currentLow, currentClose, (long)currentTime);
                        if (flag)
                        {
                            refreshed = true;
                        }
                    }

                    if (refreshed)
                    {
                        smallestUpdateIndex = 0;

                        // Points are rebuilt from the buffer, not from the incoming records, so
                        // the list keeps earlier buffered records along with the merged ones.
                        var bufferedData = this.RawChartData.GetRawData();
                        var bufferedTime = bufferedData[0];
                        var bufferedOpen = bufferedData[1];
                        var bufferedHigh = this.RawChartData.IsTick() ? null : bufferedData[2];
                        var bufferedLow = this.RawChartData.IsTick() ? null : bufferedData[3];
                        var bufferedClose = this.RawChartData.IsTick() ? null : bufferedData[4];
                        var newFXDataList = new List<FXChartData>(bufferedData.Length);
                        for (int i = 0; i < bufferedTime.Length; i++)
                        {
                            var fxChartDataPoint = new FEChartDataPoint(bufferedTime[i],
                                                                        bufferedOpen[i],
                                                                        bufferedHigh == null ? -1 : bufferedHigh[i],
                                                                        bufferedLow == null ? -1 : bufferedLow[i],
                                                                        bufferedClose == null ? -1 : bufferedClose[i],
                                                                        newData.GetInterval(),
                                                                        nDec,
                                                                        0);

                            newFXDataList.Add(fxChartDataPoint);
                        }

                        this.FXChartDataList = newFXDataList;
                    }
                }
            }

            return smallestUpdateIndex;
        }

        /// <summary>
        /// Handlers receive the current list, the last bid and the decimal places. With no
        /// subscribers, nothing happens.
        /// </summary>
        private void Notify(bool fullUpdate, int smallestUpdateIndex, ChartDataUpdateType dataUpdateType)
        {
            if (ChartDataDidUpdate != null)
            {
                ChartDataDidUpdate(this, FXChartDataList, fullUpdate, smallestUpdateIndex, dataUpdateType, numLastBid, nDecimalPlace);
            }
        }

        public override string ToString()
        {
            return "Market: " + this.MarketCode + ",Interval:" + this.Interval;
        }


        public string GetLangCode()
        {
            return null;
        }

        /// <summary>
        /// Subscribes again after a reconnect only if the last attempt did not report success.
        /// </summary>
        public void OnConnected()
        {
            if (!isSubscribeSuccess)
                SubscribeChart();
        }

        public void OnConnectionLost()
        {
        }

        public void OnConnectionFailed()
        {
        }

        public int GetInterval()
        {
            return this.Interval;
        }

        public int GetMarketCode()
        {
            return this.MarketCode;
        }

        public int GetRequestID()
        {
            return this.RequestID;
        }

        public int GetPoint()
        {
            return this.Points;
        }

        /// <summary>
        /// Subtracts the local base UTC offset, as milliseconds, from the last timestamp; a
        /// daylight-saving shift is not included. It then steps back 1000 and clamps at 0. With an
        /// offset of +8h (28,800,000) and a timestamp of 1,000,028,800,000, the result is
        /// 999,999,999,000. Interval 0 always gives 0.
        /// </summary>
        public long GetLastChartTime()
        {
            long seconds = nLastChartDataTimestamp - (long)TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds;
            if (this.GetInterval() == 0)
            {
                return 0;
            }

            if (seconds >= 1000)
            {
                seconds -= 1000;
            }

            if (seconds < 0)
            {
                seconds = 0;
            }
            return seconds;
        }

        public void OnSubscribeChartFail()
        {
        }

        public void OnUnsubscribeChartAck()
        {
        }

        /// <summary>
        /// The request ID comes from outside through this setter; the worker itself never creates
        /// one.
        /// </summary>
        public void SetRequestID(int requestID)
        {
            this.RequestID = requestID;
        }

        /// <summary>
        /// The news and failure callbacks below belong to the listener interfaces and do nothing
        /// here.
        /// </summary>
        public void OnNewsHeadlines(bool fullUpdate, bool latestNews, System.Collections.Generic.IList<NewsItem> headlineList)
        {

        }

        public void OnNewsStory(NewsStoryItem story)
        {

        }

        public void OnNewsStoryFail(string error)
        {

        }

        public void OnSubscribeFail()
        {

        }

        public void OnNewsUnsubscribeAck()
        {

        }

        public void OnNewsRequest(IList<NewsItem> reqHeadlineList)
        {

        }

        public void OnNewsRequestFailed()
        {
        }

        /// <summary>
        /// Null data logs a warning and returns without marking the request complete. Any exception
        /// is logged, and isRequestCompleted then stays unset, so quotes remain ignored.
        /// </summary>
        public void OnChartDataPublication(bool fullUpdate, ChartData data)
        {
            try
            {
                int smallestUpdateIndex = -1;
                if (data?.GetRecordCount() > 0)
                {
                    // Reads only the final record, whose first column is its timestamp, to update
                    // nLastChartDataTimestamp.
                    var newChartData = data.GetData(data.GetRecordCount() - 1, data.GetRecordCount());
                    nLastChartDataTimestamp = (long)newChartData[0][0];

                    smallestUpdateIndex = MergeChartData(fullUpdate, data);
                    Notify(fullUpdate, smallestUpdateIndex, ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE);
                }
                else if (data != null)
                {
                    // Data with zero records is still merged and notified, but the last timestamp
                    // is left unchanged.
                    smallestUpdateIndex = MergeChartData(fullUpdate, data);
                    Notify(fullUpdate, smallestUpdateIndex, ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE);
                }
                else
                {
                    Logger.Log(EventLogLevel.Warning, "Recieved null data", null);
                    return;
                }

                isRequestCompleted = true;
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Error in processing new chart data", ex);
            }
        }

        public void OnQuoteServerConnected()
        {
        }

        /// <summary>
        /// Takes the quote for this market and lets the buffered chart fold it in using server
        /// time. It always notifies unless an exception is logged; bid-only changes report index
        /// -1.
        /// </summary>
        public void OnQuoteChange(Dictionary<string, QuoteClient.QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuoteClient.QuotePriceUpdate> newQuoteList)
        {
            //request is completed if "isRequestCompleted" is true or else skip the function
            if (!this.isRequestCompleted)
            {
                return;
            }

            //check with current user in FXUserInfo singleton
            var p = FEModule.FEControlManager.GetProductParam(FEModule.FEControlManager.UserInfo.sUserCode, this.MarketCode);

            //find the quotePriceUpdate using the market code
            QuoteClient.QuotePriceUpdate quotePriceUpdate = null;
            // If several updates in the list share the market code, the last one is used.
            if (updatedQuoteList != null)
            {
                foreach (QuoteClient.QuotePriceUpdate q in updatedQuoteList)
                {
                    if (q.nMarketCode == this.MarketCode)
                    {
                        quotePriceUpdate = q;
                    }
                }
            }
            else
            {
                // With no update list, the quote is looked up by the product's QS description in
                // the full map.
                fullQuoteMap.TryGetValue(p.sQSDescription, out quotePriceUpdate);
            }

            // The market code is checked again because the map lookup is by description, not by
            // code.
            if (quotePriceUpdate == null || quotePriceUpdate.nMarketCode != this.MarketCode || this.RawChartData == null)
            {
                return;
            }

            try
            {
                ChartDataUpdateType dataUpdateType = ChartDataUpdateType.QUOTE_UPDATED_CHART_NO_UPDATE;

                int lastIndex = -1;
                // The bid is stored before the chart refresh, so it reaches handlers even when the
                // chart does not change.
                this.numLastBid = double.Parse(quotePriceUpdate.sBid, CultureInfo.InvariantCulture);
                int nDecimal = p.nDecimal.Value;

                var currentServerTime = DateTimeHelper.MillisecondFromDateTime(FEModule.FEControlManager.CurrentServerTime);
                // localUTC is the server trade date in milliseconds plus the local base UTC
                // offset.
                var localUTC = DateTimeHelper.MillisecondFromDateTime(FEModule.FEControlManager.ServerTradeDate.Value) + (long)TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds;

                var refreshResult = this.RawChartData.OnQuoteRefreshResult(currentServerTime, localUTC, quotePriceUpdate);

                if (refreshResult != ChartData.QuoteRefreshResult.NO_CHANGE)
                {
                    lock (this.FXChartDataList)
                    {
                        var data = this.RawChartData.GetRawData();
                        var dataTimeStamp = data[0];
                        var dataOpen = data[1];
                        var dataHigh = this.RawChartData.IsTick() ? null : data[2];
                        var dataLow = this.RawChartData.IsTick() ? null : data[3];
                        var dataClose = this.RawChartData.IsTick() ? null : data[4];

                        var lastDegree = this.RawChartData.GetRecordCount() - 1;
                        // Copies the last buffered record's values into the last point in place
                        // and reports that point's index.
                        if (refreshResult == ChartData.QuoteRefreshResult.UPDATE_LAST_DATA_ONLY)
                        {
                            var lastData = FXChartDataList.Last();
                            lastData.UpdateClose(dataClose[lastDegree]);
                            lastData.UpdateHigh(dataHigh[lastDegree]);
                            lastData.UpdateLow(dataLow[lastDegree]);
                            lastData.UpdateOpen(dataOpen[lastDegree]);

                            lastIndex = lastDegree;
                            dataUpdateType = ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE;
                        }
                        else if (refreshResult == ChartData.QuoteRefreshResult.NEW_DATA_POINT)
                        {
                            // The new point is built from the buffer's last record.
                            var newDataPoint = new FEChartDataPoint(dataTimeStamp[lastDegree],
                                                                    dataOpen[lastDegree],
                                                                    dataHigh == null ? -1 : dataHigh[lastDegree],
                                                                    dataLow == null ? -1 : dataLow[lastDegree],
                                                                    dataClose == null ? -1 : dataClose[lastDegree],
                                                                    this.RawChartData.GetInterval(),
                                                                    nDecimal,
                                                                    0);

                            // Dropping the oldest point before appending keeps the list at the
                            // same length. Index 0 is then reported because every position has
                            // shifted.
                            this.FXChartDataList.RemoveAt(0);
                            this.FXChartDataList.Add(newDataPoint);

                            lastIndex = 0;
                            dataUpdateType = ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE;
                        }
                    }
                }
                // Quote notifications always pass fullUpdate as false.
                Notify(false, lastIndex, dataUpdateType);
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Failed to update chart during quote update", ex);
            }
        }

        public void OnQuoteServerLost()
        {
        }

        public void OnQuoteServerResumed()
        {
        }
    }
}
