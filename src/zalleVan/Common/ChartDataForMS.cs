/*
 * Keeps a fixed-length, rolling window of chart bars for one currency and interval, and folds
 * incoming quotes into it. The parallel arrays hold timestamps (ms) plus open/high/low/close, all
 * indexed oldest to newest. A quote either starts a new bar, where AddQuote shifts every array
 * left by one and drops the oldest entry, or it rewrites the close and widens the high/low of the
 * last bar. Tick series (interval 0) use only tsVals and openVals. The static GetNextTime helpers
 * work out refresh times through GetNextTimeStamp (minute intervals aligned to boundaries) and
 * GetNextTradeDate (fixed day/week/month spans).
 */
using QuoteClient;
using System;
using System.Globalization;
using jaldaNia;

namespace zalleVan.Common
{

    public partial class ChartDataForMS : ChartData
    {
        /// <summary>
        /// Interval codes compared against nInterval. 0, 240 and 1440 are minute counts, but the
        /// week and month values are codes only: their spans in minutes come from GetNextTradeDate
        /// (10080 for a week, 1440 × days for a month).
        /// </summary>
        private const int INTERVAL_PRICE_CHART = 0;
        private const int INTERVAL_4H = 240;
        private const int INTERVAL_DAY = 1440;
        private const int INTERVAL_WEEK = 32767;
        private const int INTERVAL_MONTH = 31;

        #region Properties
        public string sCurr { get; private set; }
        public string sIntervalDesc { get; private set; }
        public string sQSCurr { get; private set; }
        /// <summary>
        /// -1 means no precision has been set, so GetDecimalPoint falls back to a value derived
        /// from sQSCurr.
        /// </summary>
        public int nDecimal { get; private set; }
        public int nInterval { get; private set; }
        public double[] tsVals { get; private set; }
        public double[] openVals { get; private set; }
        public double[] highVals { get; private set; }
        public double[] lowVals { get; private set; }
        public double[] closeVals { get; private set; }
        /// <summary>
        /// Created lazily in the double-bid refresh path and then reused for the week and month
        /// comparisons.
        /// </summary>
        public System.Globalization.Calendar Calendar { get; private set; }
        #endregion Properties

        /// <summary>
        /// For a tick series (nInterval 0) openVals holds the prices, and high, low and close are
        /// unused.
        /// </summary>
        public ChartDataForMS(string sQSCurr, string sCurr, int nInterval, string sIntervalDesc, double[] tsVals,
            double[] openVals, double[] highVals, double[] lowVals, double[] closeVals)
        {
            // The arrays are stored as given, not copied. The refresh and AddQuote paths read the
            // last bar's index from openVals and tsVals, so these must be non-empty and match in
            // length.
            this.sQSCurr = sQSCurr;
            this.sCurr = sCurr;
            this.nInterval = nInterval;
            this.sIntervalDesc = sIntervalDesc;
            this.tsVals = tsVals;
            this.openVals = openVals;
            this.highVals = highVals;
            this.lowVals = lowVals;
            this.closeVals = closeVals;
            this.nDecimal = -1;
        }
        #region Methods.
        /// <summary>
        /// 取得下一次資料更新時間(毫秒)。
        /// </summary>
        /// <param name="currentTime">目前時間。</param>
        /// <param name="nInterval">K 線週期。</param>
        /// <returns>下一次資料更新時間(毫秒)。</returns>
        public static long GetNextTime(long currentTime, int nInterval, TimeZoneInfo timeZone,
                                        long currentTradeDate, long updateTime)
        {
            // With no current time (<= 0), the next time is derived from updateTime. Otherwise the
            // result stays at currentTime until the data has moved past the following bar
            // boundary.
            long nextTime = currentTime;
            long nextTimeMax;
            long normalNextTime;
            switch (nInterval)
            {
                case INTERVAL_PRICE_CHART:
                    // A tick chart with a positive currentTime returns that time unchanged.
                    if (currentTime <= 0)
                    {
                        nextTime = updateTime;
                    }
                    break;
                case INTERVAL_DAY:
                case INTERVAL_WEEK:
                case INTERVAL_MONTH:
                    if (currentTime > 0)
                    {
                        // The next boundary is the current time plus one day, one week or one
                        // month. The result advances only when both the update time and the trade
                        // date have reached it.
                        nextTimeMax = GetNextTradeDate(currentTime, nInterval, timeZone);
                        if (updateTime >= nextTimeMax && currentTradeDate >= nextTimeMax)
                        {
                            nextTime = nextTimeMax;
                        }
                        break;
                    }
                    // With no current time, one period is added to updateTime. The period length
                    // is measured from the local DateTime.Today, so a month starting on a 31st
                    // with a 30-day next month adds 30 days.
                    DateTime today = DateTime.Today;
                    if (nInterval == INTERVAL_MONTH)
                    {
                        nextTime = updateTime + (long)today.AddMonths(1).Subtract(today).TotalMilliseconds;
                    }
                    else if (nInterval == INTERVAL_DAY)
                    {
                        nextTime = updateTime + (long)today.AddDays(1).Subtract(today).TotalMilliseconds;
                    }
                    else
                    {
                        nextTime = updateTime + (long)today.AddDays(7.0d).Subtract(today).TotalMilliseconds;
                    }
                    break;
                default:
                    // Minute intervals, including 4H. Example for 5 minutes: the span is 300,000
                    // ms.
                    normalNextTime = nInterval * 60 * 1000;

                    if (currentTime > 0)
                    {
                        nextTimeMax = currentTime + normalNextTime;
                        // The result advances by exactly one span, and only when updateTime is
                        // strictly past currentTime + span. Otherwise currentTime is returned.
                        if (updateTime > nextTimeMax)
                        {
                            nextTime = nextTimeMax;
                        }
                    }
                    else
                    {
                        // Aligns to the next boundary after updateTime. For a span of 300,000 and
                        // updateTime 1,000,000, the remainder is 100,000, giving 900,000 + 300,000
                        // = 1,200,000.
                        nextTime = updateTime - (updateTime % normalNextTime) + normalNextTime;
                    }
                    break;
            }
            return nextTime;
        }

        /// <summary>
        /// The result is never earlier than currentTime. Daily and longer intervals use
        /// GetNextTradeDate, and all others use GetNextTimeStamp. Because of the else branch, a
        /// tick interval yields currentTime + 1000.
        /// </summary>
        public static long GetNextTime(long currentTime, int nInterval, TimeZoneInfo timeZone)
        {
            long nextTime, nextTimeMax;
            if (nInterval == INTERVAL_DAY ||
                nInterval == INTERVAL_WEEK ||
                nInterval == INTERVAL_MONTH)
            {
                nextTime = GetNextTradeDate(currentTime, nInterval, timeZone);
                if (nextTime <= currentTime)
                {
                    return currentTime;
                }
                else
                {
                    return nextTime;
                }
            }
            else
            {
                nextTimeMax = GetNextTimeStamp(currentTime, nInterval);
                if (nextTimeMax <= currentTime)
                {
                    return currentTime;
                }
                else
                {
                    return nextTimeMax;
                }
            }
        }

        private static long GetNextTimeStamp(long currentServerTimestamp, int nInterval)
        {
            // Returns the first interval boundary strictly after the input. For 5 minutes, 600,000
            // (already on a boundary) gives 900,000, and 650,000 also gives 900,000. A tick
            // interval (0) just adds one second, which also avoids a modulo by zero.
            long normalNextTime = nInterval * 60 * 1000;
            long result = currentServerTimestamp;
            if (0 != nInterval)
            {
                result = result - (result % normalNextTime) + normalNextTime;
            }
            else
            {
                result += 1000;
            }

            return result;
        }

        /// <summary>
        /// Adds a fixed span: 1440 minutes for a day, 10080 for a week, and 1440 × the month's
        /// length for a month. Any other interval leaves the span at 0 and returns the input
        /// unchanged.
        /// </summary>
        private static long GetNextTradeDate(long currentTradeDate, int nInterval, object timeZone)
        {
            long normalNextTime = 0;
            long result = currentTradeDate;
            int days = 30;
            if (nInterval == INTERVAL_DAY)
            {
                normalNextTime = 1440;
            }
            else if (nInterval == INTERVAL_WEEK)
            {
                normalNextTime = 10080;
            }
            else if (nInterval == INTERVAL_MONTH)
            {
                // The timeZone is only checked for null. When it is null, as in the overload
                // without a time zone, every month counts as 30 days.
                if (timeZone != null)
                {
                    DateTime nowDate = DateTimeHelper.DateTimeFromMillisecond(currentTradeDate);
                    switch (nowDate.Month)
                    {
                        case 1:
                        case 3:
                        case 5:
                        case 7:
                        case 8:
                        case 10:
                        case 12:
                            days = 31;
                            break;
                        // Gregorian leap rule. A year divisible by 400 gets 29 days, one divisible
                        // by 100 but not 400 gets 28, and other multiples of 4 get 29.
                        case 2:
                            if (nowDate.Year % 400 == 0)
                            {
                                days = 29;
                            }
                            else if (nowDate.Year % 100 == 0)
                            {
                                days = 28;
                            }
                            else if (nowDate.Year % 4 == 0)
                            {
                                days = 29;
                            }
                            else
                            {
                                days = 28;
                            }
                            break;
                        case 4:
                        case 6:
                        case 9:
                        case 11:
                            days = 30;
                            break;
                    }
                }
                normalNextTime = 1440 * days;
            }

            long normalNextTimeMilSec = normalNextTime * 60 * 1000;
            result += normalNextTimeMilSec;
            return result;
        }

        /// <summary>Receives a new quote.</summary>
        public override bool OnQuoteRefresh(long currentServerTimestamp, long currentTradeDate, QuotePriceUpdate quote)
        {
            // Returns true only when a new bar or tick was appended. Updating the last bar
            // (LAST_TICK_UPDATED) also yields false.
            QuoteRefreshResult result = OnQuoteRefreshResult(currentServerTimestamp, currentTradeDate, quote);
            return (result == QuoteRefreshResult.TICK_ADDED);
        }

        public override QuoteRefreshResult OnQuoteRefreshResult(long currentServerTimestamp, long currentTradeDate, QuotePriceUpdate quote)
        {
            // Passes a null time zone, so month bars on this path use the 30-day span in
            // GetNextTradeDate.
            return OnQuoteRefreshResult(currentServerTimestamp, null, currentTradeDate, quote);
        }

        public override bool OnQuoteRefresh(long currentServerTimestamp, TimeZoneInfo timeZone,
            long currentTradeDate, QuotePriceUpdate quote)
        {
            QuoteRefreshResult result = OnQuoteRefreshResult(currentServerTimestamp, timeZone, currentTradeDate, quote);
            return (result == QuoteRefreshResult.TICK_ADDED);
        }

        public override QuoteRefreshResult OnQuoteRefreshResult(long currentServerTimestamp, TimeZoneInfo timeZone,
            long currentTradeDate, QuotePriceUpdate quote)
        {
            // Decides between appending a new bar and updating the last one, using the quote's
            // timestamp and bid. Only ArgumentNullException and FormatException are turned into
            // NO_CHANGE; other exceptions propagate.
            QuoteRefreshResult result = QuoteRefreshResult.NO_CHANGE;
            double newValue;

            try
            {
                // The feed's prices always use a dot, so they are parsed in the invariant culture.
                // A null or badly formatted bid is caught below and reported as NO_CHANGE.
                newValue = Double.Parse(quote.Bid, CultureInfo.InvariantCulture);
                if (IsTick())
                {
                    long adjustTime = 0;
                    // Tick timestamps are shifted by the local base UTC offset, plus one hour when
                    // the machine's current time (not the quote's time) is in daylight saving.
                    if (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now))
                    {
                        adjustTime = 1 * 60 * 60 * 1000;
                    }
                    AddQuote(quote.timestamp + (long)TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds + adjustTime,
                        newValue);
                    result = QuoteRefreshResult.TICK_ADDED;
                }
                else
                {
                    // Assumes at least one bar. With empty arrays the index would be -1, and the
                    // resulting exception is not one of those caught below.
                    int lastDateIndex = openVals.Length - 1;
                    long lastValTimeMil = (long)tsVals[lastDateIndex];
                    if (nInterval == INTERVAL_DAY ||
                        nInterval == INTERVAL_WEEK ||
                        nInterval == INTERVAL_MONTH)
                    {
                        // Day, week and month bars roll only when both the quote time and the
                        // trade date have reached the last bar's stamp plus one span. The new bar
                        // is stamped with currentTradeDate.
                        long nextTradeDate = GetNextTradeDate(lastValTimeMil, nInterval, timeZone);
                        if (quote.timestamp >= nextTradeDate &&
                            currentTradeDate >= nextTradeDate)
                        {
                            AddQuote(currentTradeDate, newValue, newValue, newValue, newValue);
                            return QuoteRefreshResult.TICK_ADDED;
                        }
                        else
                        {
                            result = QuoteRefreshResult.NO_CHANGE;
                        }
                    }
                    else if (nInterval == INTERVAL_4H)
                    {
                        // The new 4H bar is stamped exactly one interval after the last bar,
                        // whatever the quote time. A gap of several periods therefore still
                        // produces only the next consecutive stamp.
                        long lastValTimeMilInterval = lastValTimeMil + nInterval * 60 * 1000;
                        if (quote.timestamp > lastValTimeMilInterval)
                        {
                            AddQuote(lastValTimeMilInterval, newValue, newValue, newValue, newValue);
                            return QuoteRefreshResult.TICK_ADDED;
                        }
                        else
                        {
                            result = QuoteRefreshResult.NO_CHANGE;
                        }
                    }
                    else
                    {
                        // Uses a strict comparison. With 5-minute bars and a last bar at 900,000,
                        // the boundary is 1,200,000. A quote at exactly 1,200,000 updates the last
                        // bar, while one at 1,250,000 opens a bar floored to 1,200,000.
                        long nextTimeStamp = GetNextTimeStamp(lastValTimeMil, nInterval);
                        if (quote.timestamp > nextTimeStamp)
                        {
                            // a new Time to show
                            nextTimeStamp = quote.timestamp - (quote.timestamp % (nInterval * 60 * 1000));
                            AddQuote(nextTimeStamp, newValue, newValue, newValue, newValue);
                            return QuoteRefreshResult.TICK_ADDED;
                        }
                        else
                        {       // update existing value
                            result = QuoteRefreshResult.NO_CHANGE;
                        }
                    }

                    // The close is written before the day high/low strings are parsed. If either
                    // string is bad, the new close remains but NO_CHANGE is returned.
                    if (closeVals[lastDateIndex] != newValue)
                    {
                        closeVals[lastDateIndex] = newValue;
                        // Daily bars take their high and low directly from the quote's own
                        // high/low bid fields. Other intervals only widen the stored range with
                        // the new price.
                        if (nInterval == INTERVAL_DAY)
                        {
                            highVals[lastDateIndex] = Double.Parse(quote.sHighBid, CultureInfo.InvariantCulture);
                            lowVals[lastDateIndex] = Double.Parse(quote.LowBid, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            if (highVals[lastDateIndex] < newValue)
                            {
                                highVals[lastDateIndex] = newValue;
                            }
                            if (lowVals[lastDateIndex] > newValue)
                            {
                                lowVals[lastDateIndex] = newValue;
                            }
                        }
                        result = QuoteRefreshResult.LAST_TICK_UPDATED;
                    }
                    else
                    {
                        result = QuoteRefreshResult.NO_CHANGE;
                    }

                }
            }
            catch (ArgumentNullException)
            {
                result = QuoteRefreshResult.NO_CHANGE;
            }
            catch (FormatException)
            {
                result = QuoteRefreshResult.NO_CHANGE;
            } // quote bad data!

            return result;
        }

        public override bool OnQuoteRefresh(long currentServerTimestamp, long currentTradeDate, double bid)
        {
            QuoteRefreshResult result = OnQuoteRefreshResult(currentServerTimestamp, currentTradeDate, bid);
            return (result == QuoteRefreshResult.TICK_ADDED);
        }

        /// <summary>
        /// Same decision as the quote overload, but driven by server time and a numeric bid. This
        /// path adds no time-zone adjustment and rolls the bar using calendar week/month numbers
        /// instead of fixed spans.
        /// </summary>
        public override QuoteRefreshResult OnQuoteRefreshResult(long currentServerTimestamp, long currentTradeDate, double bid)
        {
            System.Globalization.CultureInfo culture;
            int lastWeekOfYear;
            int currentWeekOfYear;
            int lastMonthOfYear;
            int currentMonthOfYear;

            QuoteRefreshResult result = QuoteRefreshResult.NO_CHANGE;
            try
            {
                //TickChart
                if (IsTick())
                {
                    // The tick is stored at currentServerTimestamp as given, unlike the quote
                    // overload, which adds the local offset.
                    AddQuote(currentServerTimestamp, bid);
                    result = QuoteRefreshResult.TICK_ADDED;
                    return result;
                }
                // find index of the last bar (index here from earliest to latest)
                int lastIndex = openVals.Length - 1;

                // Get the time stamp of the last bar (in milliseconds).
                long lastValTimeMil = (long)tsVals[lastIndex];

                if (nInterval == INTERVAL_DAY)
                {
                    // A new daily bar starts as soon as the trade date is later than the last
                    // bar's stamp.
                    if (currentTradeDate > lastValTimeMil)
                    {
                        // It's time to appear a new bar.
                        AddQuote(currentTradeDate, bid, bid, bid, bid);
                        result = QuoteRefreshResult.TICK_ADDED;
                        return result;
                    }
                }
                else if (nInterval == INTERVAL_WEEK)
                {
                    if (Calendar == null)
                    {
                        culture = System.Globalization.CultureInfo.InvariantCulture;
                        Calendar = culture.Calendar;
                    }
                    // Despite the names, lastWeekOfYear holds the server time's week and
                    // currentWeekOfYear holds the last bar's week. Weeks start on Monday under
                    // FirstDay. Only the week number is compared, not the year.
                    lastWeekOfYear = Calendar.GetWeekOfYear(DateTimeHelper.DateTimeFromMillisecond(currentServerTimestamp), CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                    currentWeekOfYear = Calendar.GetWeekOfYear(DateTimeHelper.DateTimeFromMillisecond(lastValTimeMil), CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                    if (lastWeekOfYear != currentWeekOfYear)
                    {
                        // It's time to appear a new bar.
                        AddQuote(currentTradeDate, bid, bid, bid, bid);
                        result = QuoteRefreshResult.TICK_ADDED;
                        return result;
                    }
                }
                else if (nInterval == INTERVAL_MONTH)
                {
                    if (Calendar == null)
                    {
                        culture = System.Globalization.CultureInfo.InvariantCulture;
                        Calendar = culture.Calendar;
                    }
                    // Only the month number is compared. A server time exactly twelve months after
                    // the last bar has the same month and updates that bar.
                    lastMonthOfYear = Calendar.GetMonth(DateTimeHelper.DateTimeFromMillisecond(currentServerTimestamp));
                    currentMonthOfYear = Calendar.GetMonth(DateTimeHelper.DateTimeFromMillisecond(lastValTimeMil));
                    if (lastMonthOfYear != currentMonthOfYear)
                    {
                        // It's time to appear a new bar.
                        AddQuote(currentTradeDate, bid, bid, bid, bid);
                        result = QuoteRefreshResult.TICK_ADDED;
                        return result;
                    }
                }
                else
                {
                    // Here the new bar is stamped at the boundary after the last bar, not at the
                    // quote's floored time as in the quote overload.
                    long lastTimeStampMax = GetNextTimeStamp(lastValTimeMil, nInterval);
                    if (currentServerTimestamp > lastTimeStampMax)
                    {
                        // It's time to appear a new bar.
                        AddQuote(lastTimeStampMax, bid, bid, bid, bid);
                        result = QuoteRefreshResult.TICK_ADDED;
                        return result;
                    }
                }

                // Otherwise, update the last bar.
                if (closeVals[lastIndex] != bid)
                {
                    closeVals[lastIndex] = (double)bid;
                    if (highVals[lastIndex] < bid)
                    {
                        highVals[lastIndex] = bid;
                    }

                    if (lowVals[lastIndex] > bid)
                    {
                        lowVals[lastIndex] = bid;
                    }

                    result = QuoteRefreshResult.LAST_TICK_UPDATED;
                    return result;
                }
                else
                {
                    result = QuoteRefreshResult.NO_CHANGE;
                    return result;
                }

            }
            catch (ArgumentNullException) { result = QuoteRefreshResult.NO_CHANGE; } // tick value is null!
            catch (FormatException) { result = QuoteRefreshResult.NO_CHANGE; } // quote bad data!

            return result;
        }

        /// <summary>Add a new value to the array of quotes.</summary>
        private void AddQuote(long timestamp, double bid)
        {
            // Keeps the window length fixed. Index 0 is dropped and the newest tick goes in the
            // last slot.
            lock (this)
            {
                var i = tsVals.Length - 1;

                // Copy from 1 to n to left by 1
                Array.Copy(tsVals, 1, tsVals, 0, i);
                Array.Copy(openVals, 1, openVals, 0, i);

                // After the shift, tsVals[i] still holds the previous newest stamp. An older
                // incoming stamp is nudged by only 5 ms, so a previous 10,000 with an incoming
                // 9,000 stores 9,005.
                if (tsVals[i] > timestamp)
                    timestamp = timestamp + 5;
                tsVals[i] = timestamp;

                openVals[i] = bid;
            }
        }

        /// <summary>Add a new value to the array of quotes.</summary>
        private void AddQuote(long timestamp, double open, double high, double low, double close)
        {
            // The same left shift as the tick overload, applied to all five arrays. The timestamp
            // is stored without any ordering adjustment.
            lock (this)
            {
                int tmpIndex = tsVals.Length - 1;
                Array.Copy(tsVals, 1, tsVals, 0, tmpIndex);
                Array.Copy(openVals, 1, openVals, 0, tmpIndex);
                Array.Copy(highVals, 1, highVals, 0, tmpIndex);
                Array.Copy(lowVals, 1, lowVals, 0, tmpIndex);
                Array.Copy(closeVals, 1, closeVals, 0, tmpIndex);

                tsVals[tmpIndex] = timestamp;
                openVals[tmpIndex] = open;
                highVals[tmpIndex] = high;
                lowVals[tmpIndex] = low;
                closeVals[tmpIndex] = close;
            }
        }

        /// <summary>Update the last quote.</summary>
        private void UpdateQuote(double open, double high, double low, double close)
        {
            // Overwrites the four prices of the newest bar in place. Its timestamp is left
            // unchanged.
            lock (this)
            {
                var i = tsVals.Length - 1;

                openVals[i] = open;
                highVals[i] = high;
                lowVals[i] = low;
                closeVals[i] = close;
            }
        }

        /// <summary>
        /// 后台使用(MSChart使用)，更新相同timestamp的K线，或在末尾新增一笔K线
        /// </summary>
        public virtual bool UpdateQuote(double open, double high, double low, double close, long timestamp)
        {
            // Scans from the oldest bar and relies on tsVals being ascending. A matching stamp is
            // overwritten. Meeting a later stamp first (a gap or a time before the window) returns
            // false with no change. Running past the end appends the bar.
            bool bReturn = true;
            var i = 0;
            bool needAdd = false;
            lock (this)
            {
                while (true)
                {
                    if (i >= tsVals.Length)
                    {
                        needAdd = true;
                        break;
                    }
                    if (tsVals[i] == timestamp)
                    {
                        break;
                    }
                    if (tsVals[i] > timestamp)
                    {
                        bReturn = false;
                        break;
                    }
                    ++i;
                }

                if (!bReturn)
                {
                    return bReturn;
                }

                if (needAdd)
                {
                    // In this branch i equals the array length, so i - 1 is the last index. The
                    // shift drops the oldest bar, as in AddQuote.
                    Array.Copy(tsVals, 1, tsVals, 0, i - 1);
                    Array.Copy(openVals, 1, openVals, 0, i - 1);
                    Array.Copy(highVals, 1, highVals, 0, i - 1);
                    Array.Copy(lowVals, 1, lowVals, 0, i - 1);
                    Array.Copy(closeVals, 1, closeVals, 0, i - 1);

                    tsVals[i - 1] = timestamp;
                    openVals[i - 1] = open;
                    highVals[i - 1] = high;
                    lowVals[i - 1] = low;
                    closeVals[i - 1] = close;
                }
                else
                {
                    //time stamp相等
                    openVals[i] = open;
                    highVals[i] = high;
                    lowVals[i] = low;
                    closeVals[i] = close;
                }
                return bReturn;
            }
        }

        /// <summary>Get name of the quote Feed Currency.</summary>
        public override string GetQSCurr()
        {
            return sQSCurr;
        }

        public override string GetCurr()
        {
            return sCurr;
        }

        public override string GetDesc()
        {
            // Produces, for example, "<curr> (<interval desc>, #300)" for a 300-bar window.
            return this.sCurr + " (" + this.sIntervalDesc +
                   ", #" + this.tsVals.Length + ")";
        }

        public override void SetDecimalPoint(int nDecimal)
        {
            this.nDecimal = nDecimal;
        }

        public override int GetDecimalPoint()
        {
            // An explicitly set precision wins. Otherwise a quote currency containing "JPY" gives
            // 2 and anything else gives 4.
            if (nDecimal >= 0)
            {
                return nDecimal;
            }

            if (sQSCurr.IndexOf("JPY") >= 0)
            {
                return 2; // Special case for yen.
            }
            return 4;
        }

        /// <summary>
        /// returns the held arrays.
        /// </summary>
        public override double[][] GetRawData()
        {
            // Returns the live arrays, not copies, so a caller's writes change this series. A tick
            // series yields two arrays and others yield five.
            double[][] arr = new double[5][];
            arr[0] = tsVals;
            if (nInterval == 0)
            {
                arr = new double[2][];
                arr[0] = tsVals;
                arr[1] = openVals;
            }
            else
            {
                arr[0] = tsVals;
                arr[1] = openVals;
                arr[2] = highVals;
                arr[3] = lowVals;
                arr[4] = closeVals;
            }
            return arr;
        }

        public override double[][] GetData(double tsStart, double tsStop)
        {
            // startIndex is the first bar at or after tsStart, and stopIndex is an exclusive end
            // at the first bar after tsStop. For stamps [10,20,30,40] and range 15..30, this gives
            // indices 1..3, which is bars 20 and 30.
            var startIndex = 0;
            var stopIndex = 0;

            while (startIndex < tsVals.Length)
            {
                if (tsVals[startIndex] >= tsStart)
                {
                    break;
                }
                startIndex++;
            }

            // No bar at or after tsStart gives null rather than an empty result.
            if (startIndex == tsVals.Length)
            {
                return null;
            }

            // The stop scan starts one past startIndex, so at least one bar is returned. For range
            // 15..16 on the example above, bar 20 comes back even though it lies after tsStop.
            stopIndex = startIndex + 1;

            while (stopIndex < tsVals.Length)
            {
                if (tsVals[stopIndex] > tsStop)
                {
                    break;
                }
                stopIndex++;
            }
            return GetData(startIndex, stopIndex);
        }

        public override double[][] GetData(int idxFrom, int idxTo)
        {
            // idxTo is exclusive. The slices are fresh copies, so changing them does not affect
            // this series.
            int nSize = idxTo - idxFrom;
            double[] arrTS = new double[nSize];
            double[] arrOpen = new double[nSize];
            double[] arrHigh = null;
            double[] arrLow = null;
            double[] arrClose = null;

            Array.Copy(tsVals, idxFrom, arrTS, 0, nSize);
            Array.Copy(openVals, idxFrom, arrOpen, 0, nSize);

            if (nInterval > 0)
            {
                arrHigh = new double[nSize];
                arrLow = new double[nSize];
                arrClose = new double[nSize];

                Array.Copy(highVals, idxFrom, arrHigh, 0, nSize);
                Array.Copy(lowVals, idxFrom, arrLow, 0, nSize);
                Array.Copy(closeVals, idxFrom, arrClose, 0, nSize);
            }

            if (nInterval == 0)
            {
                var ret = new double[2][];
                ret[0] = arrTS;
                ret[1] = arrOpen;
                return ret;
            }

            // A negative interval skips the copies above and returns five entries, with the last
            // three null.
            double[][] ret2 = new double[5][];
            ret2[0] = arrTS;
            ret2[1] = arrOpen;
            ret2[2] = arrHigh;
            ret2[3] = arrLow;
            ret2[4] = arrClose;
            return ret2;
        }

        public override bool IsTick()
        {
            return nInterval == INTERVAL_PRICE_CHART;
        }

        public override int GetRecordCount()
        {
            // A null timestamp array counts as zero records. Other methods index tsVals without
            // this check.
            if (tsVals == null)
                return 0;
            return tsVals.Length;
        }

        public override int GetInterval()
        {
            return nInterval;
        }

        public virtual object Clone()
        {
            return GetCopy();
        }

        public virtual ChartData GetCopy()
        {
            // The arrays are cloned element by element. The copy is built through the constructor,
            // so it starts with nDecimal -1 and a null Calendar, and any precision set by
            // SetDecimalPoint is not carried over.
            ChartData copy = new ChartDataForMS(sQSCurr, sCurr, nInterval, sIntervalDesc, (double[])tsVals.Clone(), (double[])openVals.Clone(),
                (double[])highVals.Clone(), (double[])lowVals.Clone(), (double[])closeVals.Clone());
            return copy;
        }

        public ChartData ExtractData(int nIndexFrom, int nIndexTo)
        {
            double[][] arrRTD = null;
            // GetData already copies, and the extra Clone calls copy again. For a tick series the
            // new instance gets zero-filled high/low/close arrays sized to the slice, so its
            // arrays stay the same length.
            arrRTD = GetData(nIndexFrom, nIndexTo);
            ChartData cc = null;
            if (nInterval == 0)
            {
                cc = new ChartDataForMS(sQSCurr, sCurr, nInterval, sIntervalDesc, (double[])arrRTD[0].Clone(),
                                  (double[])arrRTD[1].Clone(), new double[nIndexTo - nIndexFrom],
                                  new double[nIndexTo - nIndexFrom], new double[nIndexTo - nIndexFrom]);
            }
            else
            {
                cc = new ChartDataForMS(sQSCurr, sCurr, nInterval, sIntervalDesc, (double[])arrRTD[0].Clone(),
                                      (double[])arrRTD[1].Clone(), (double[])arrRTD[2].Clone(), (double[])arrRTD[3].Clone(), (double[])arrRTD[4].Clone());
            }
            return cc;
        }
        #endregion Methods
    }
}
