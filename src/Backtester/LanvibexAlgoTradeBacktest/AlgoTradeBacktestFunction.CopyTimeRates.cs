/*
 * Answers chart-data queries during a backtest from bars already loaded into historicalDataDict,
 * rather than requesting them from a live source. Every public method follows the same pattern:
 * check the symbol, pick the interval (timeframe 0 means nHistoricalTimeInterval, otherwise the
 * converted timeframe), and probe the dictionary so a missing interval becomes a readable
 * exception. It then reads the raw columns, where column 0 holds bar times in milliseconds since
 * the Unix epoch and columns 1 to 4 are read as open, high, low and close. Position-based queries
 * count back from GetCurrentTimeIndex, and time-based queries are clipped to GetServerTimeNow, so
 * bars later than the simulated clock are not returned.
 */
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using static AlgoTrade.Program;
using zalleVan.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Backtester.LanvibexAlgoTradeBacktest
{
    public partial class AlgoTradeBacktestFunction : AlgoTradeBaseFunction
    {
        /// <summary>
        /// Copies one price column for bars whose time lies between start_time and stop_time, both
        /// ends inclusive, with the end clipped to the simulated server time. type selects the
        /// column: 0 gives column 1, 1 gives column 3, 2 gives column 2, 3 gives column 4, and any
        /// other value falls back to column 1. The return value is the number of prices copied.
        /// When start_time is after the last bar, it returns 0 with an empty array.
        /// </summary>
        MInt CopyPrice(MString symbol_name, MInt timeframe, MDateTime start_time, MDateTime stop_time, out MDouble[] price_array, MInt type)
        {
            // The symbol check runs before any time or data work, so its own failure surfaces
            // first.
            CheckSymbol(symbol_name, timeframe);

            List<MDouble> closePriceList = new List<MDouble>();
            // Column 0 stores milliseconds from this UTC instant, and all the comparisons below
            // are made in that unit.
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // Subtracting raw ticks ignores DateTimeKind, so each MDateTime is read as if it were
            // UTC. For example, a start one minute after the epoch becomes 60000.
            double currentTimeInMilliseconds =
                (new TimeSpan(GetServerTimeNow().csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            double startTimeInMilliseconds =
                (new TimeSpan(start_time.csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            double endTimeInMilliseconds =
                (new TimeSpan(stop_time.csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            // Clipping the end to the simulated now keeps bars the backtest has not reached yet
            // out of the result, even when stop_time lies further ahead.
            if (endTimeInMilliseconds > currentTimeInMilliseconds)
                endTimeInMilliseconds = currentTimeInMilliseconds;

            // The lookup result is discarded. The block only turns a failed lookup into an
            // exception whose message names the interval that has no data.
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                // A nonzero timeframe is reported by its converted interval. Timeframe 0 is
                // reported by the default interval on the next line.
                if(timeframe != 0) throw new Exception("Timeframe "+ AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            
            // The lookup is repeated here because the probe's variable is scoped to the try block.
            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            // The numbering of type differs from the column order. Type 1 reads column 3 and type
            // 2 reads column 2, matching the low and high columns used by CopyRates.
            int indexType = 1; // for Tick
            if (type == 0) indexType = 1; // for PRICE_OPEN
            else if (type == 3) indexType = 4;
            else if (type == 2) indexType = 2;
            else if (type == 1) indexType = 3;

            // The bar array must not be empty, since its last element is read here. Start times
            // past the last bar return early and leave _LastError unchanged.
            if (startTimeInMilliseconds > timeArray[timeArray.Length - 1])
            {
                price_array = closePriceList.ToArray();
                return 0; // no data found
            }
            else
            {
                int startIndex;
                // A start earlier than every bar begins at index 0 and skips GetTimeIndex
                // entirely.
                if (startTimeInMilliseconds < timeArray[0])
                    startIndex = 0;
                else
                    startIndex = GetTimeIndex(symbol_name, timeframe, start_time);

                // Whatever index GetTimeIndex gives, the loop still drops entries earlier than the
                // start and stops at the first entry past the end. For example, with bars at 0,
                // 60000 and 120000 ms, a start of 30000 and an end of 120000, only the last two
                // bars are copied.
                for (int i = startIndex; i < timeArray.Length; i++)
                {
                    if (timeArray[i] < startTimeInMilliseconds)
                        continue;
                    else if (timeArray[i] > endTimeInMilliseconds)
                        break;

                    MDouble closePrice = (double)rd[indexType][i];

                    closePriceList.Add(closePrice);
                }

                price_array = closePriceList.ToArray();
                // The error code is reset only on the path that scanned data.
                _LastError = 0;
                return (MInt)price_array.Count();
            }
        }

        /// <summary>
        /// Returns open times for count bars, ending start_pos bars before the current bar
        /// (start_pos 0 is the current bar), ordered oldest first.
        /// </summary>
        public override MInt CopyTime(MString symbol_name, MInt timeframe, MInt start_pos, MInt count, out MDateTime[] time_array)
        {
            CheckSymbol(symbol_name, timeframe);

            List<MDateTime> timeList = new List<MDateTime>();
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }

            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            // Counting back from the current simulated bar, rather than the array end, keeps
            // loaded but future bars out of reach.
            int mostRecentIndex = GetCurrentTimeIndex(symbol_name, timeframe);

            // Example: with mostRecentIndex 100, start_pos 0 and count 10, startIndex is 91 and
            // the loop runs to 100 inclusive, which gives 10 entries. When the range reaches
            // before the first bar, it is clamped to 0 and fewer bars are returned.
            int startIndex = (int)((MInt)mostRecentIndex - start_pos - count) + 1;
            if (startIndex < 0)
                startIndex = 0;

            // If start_pos exceeds mostRecentIndex the upper bound is negative, the loop never
            // runs, and an empty array with count 0 is returned.
            for (int i = startIndex; i <= (MInt)mostRecentIndex - start_pos; i++)
            {
                MDateTime date = new MDateTime();
                // Milliseconds are truncated to a whole long before conversion, giving a UTC
                // DateTime that is assigned into the MDateTime.
                date = epochStart.AddMilliseconds((long)timeArray[i]);
                timeList.Add(date);
            }

            time_array = timeList.ToArray();

            _LastError = 0;
            return (MInt)time_array.Count();
        }

        /// <summary>
        /// Returns up to count bar times, starting at the first bar at or after start_time and
        /// excluding bars later than the simulated server time.
        /// </summary>
        public override MInt CopyTime(MString symbol_name, MInt timeframe, MDateTime start_time, MInt count, out MDateTime[] time_array)
        {
            CheckSymbol(symbol_name, timeframe);

            List<MDateTime> timeList = new List<MDateTime>();
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            double currentTimeInMilliseconds =
                (new TimeSpan(GetServerTimeNow().csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            double startTimeInMilliseconds =
                (new TimeSpan(start_time.csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            int itemCount = 0;

            // The whole array is scanned from index 0, without GetTimeIndex, so the cost grows
            // with the total number of bars.
            for (int i = 0; i < timeArray.Length; i++)
            {
                // Out-of-range entries are skipped before the count is checked, so only eligible
                // bars count. A count of 0 returns an empty array, and a negative count never
                // matches, so every eligible bar is taken.
                if (timeArray[i] > currentTimeInMilliseconds || timeArray[i] < startTimeInMilliseconds)
                    continue;
                else if (itemCount == count)
                    break;

                MDateTime date = new MDateTime();
                date = epochStart.AddMilliseconds((long)timeArray[i]);
                timeList.Add(date);
                itemCount++;
            }
            time_array = timeList.ToArray();

            _LastError = 0;
            return (MInt)time_array.Count();
        }

        /// <summary>
        /// Same range rules as CopyPrice, with start and the clipped end both inclusive, but
        /// returns bar open times instead of prices.
        /// </summary>
        public override MInt CopyTime(MString symbol_name, MInt timeframe, MDateTime start_time, MDateTime stop_time, out MDateTime[] time_array)
        {
            CheckSymbol(symbol_name, timeframe);

            List<MDateTime> timeList = new List<MDateTime>();
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            double currentTimeInMilliseconds =
                (new TimeSpan(GetServerTimeNow().csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            double startTimeInMilliseconds =
                (new TimeSpan(start_time.csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            double endTimeInMilliseconds =
                (new TimeSpan(stop_time.csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            if (endTimeInMilliseconds > currentTimeInMilliseconds)
                endTimeInMilliseconds = currentTimeInMilliseconds;
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            // An empty result here returns 0 without resetting _LastError.
            if (startTimeInMilliseconds > timeArray[timeArray.Length - 1])
            {
                time_array = timeList.ToArray();
                return 0; // no data found
            }
            else
            {
                int startIndex;
                // Entries before start_time are skipped in the loop below, whichever index is
                // chosen here.
                if (startTimeInMilliseconds < timeArray[0])
                    startIndex = 0;
                else
                    startIndex = GetTimeIndex(symbol_name, timeframe, start_time);

                for (int i = startIndex; i < timeArray.Length; i++)
                {
                    if (timeArray[i] < startTimeInMilliseconds)
                        continue;
                    else if (timeArray[i] > endTimeInMilliseconds)
                        break;

                    MDateTime date = new MDateTime();
                    date = epochStart.AddMilliseconds((long)timeArray[i]);
                    timeList.Add(date);
                }

                time_array = timeList.ToArray();
                _LastError = 0;
                return (MInt)time_array.Count();
            }
        }

        /// <summary>
        /// Builds full bars (time, open, high, low, close) for a position window, using the same
        /// index arithmetic as the position-based CopyTime.
        /// </summary>
        public override MInt CopyRates(MString symbol_name, MInt timeframe, MInt start_pos, MInt count, out MRates[] rates_array)
        {
            CheckSymbol(symbol_name, timeframe);

            List<MRates> rateList = new List<MRates>();
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }

            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            int mostRecentIndex = GetCurrentTimeIndex(symbol_name, timeframe);

            // Example: with mostRecentIndex 5, start_pos 2 and count 10, the start computes to -6
            // and is clamped to 0. The loop then runs from 0 to 3, returning 4 bars instead of 10.
            int startIndex = (int)((MInt)mostRecentIndex - start_pos - count) + 1;
            if (startIndex < 0)
                startIndex = 0;

            for (int i = startIndex; i <= (MInt)mostRecentIndex - start_pos; i++)
            {
                MRates rates = new MRates();
                // Bar time is the column-0 value converted from epoch milliseconds.
                rates.time = epochStart.AddMilliseconds((long)timeArray[i]);

                // Columns 1 to 4 fill open, high, low and close in that order, for every bar.
                rates.open = (MDouble)rd[1][i];
                rates.high = (MDouble)rd[2][i];
                rates.low = (MDouble)rd[3][i];
                rates.close = (MDouble)rd[4][i];

                rateList.Add(rates);
            }

            rates_array = rateList.ToArray();

            _LastError = 0;
            return (MInt)rates_array.Count();
        }

        /// <summary>
        /// Returns up to count full bars from the first bar at or after start_time, skipping bars
        /// later than the simulated server time. The count rules match the equivalent CopyTime
        /// overload.
        /// </summary>
        public override MInt CopyRates(MString symbol_name, MInt timeframe, MDateTime start_time, MInt count, out MRates[] rates_array)
        {
            CheckSymbol(symbol_name, timeframe);

            List<MRates> rateList = new List<MRates>();
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            double currentTimeInMilliseconds =
                (new TimeSpan(GetServerTimeNow().csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            double startTimeInMilliseconds =
                (new TimeSpan(start_time.csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            int itemCount = 0;

            for (int i = 0; i < timeArray.Length; i++)
            {
                // Eligibility is tested before the count check, so count 0 yields no bars.
                if (timeArray[i] > currentTimeInMilliseconds || timeArray[i] < startTimeInMilliseconds)
                    continue;
                else if (itemCount == count)
                    break;

                MRates rates = new MRates();
                rates.time = epochStart.AddMilliseconds((long)timeArray[i]);

                rates.open = (MDouble)rd[1][i];
                rates.high = (MDouble)rd[2][i];
                rates.low = (MDouble)rd[3][i];
                rates.close = (MDouble)rd[4][i];

                rateList.Add(rates);
                itemCount++;
            }
            rates_array = rateList.ToArray();

            _LastError = 0;
            return (MInt)rates_array.Count();
        }

        /// <summary>
        /// Returns full bars between start_time and stop_time, both inclusive, with the end clipped
        /// to the simulated server time. Returns 0 with an empty array when start_time is after the
        /// last bar.
        /// </summary>
        public override MInt CopyRates(MString symbol_name, MInt timeframe, MDateTime start_time, MDateTime stop_time, out MRates[] rates_array)
        {
            CheckSymbol(symbol_name, timeframe);

            List<MRates> rateList = new List<MRates>();
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            double currentTimeInMilliseconds =
                (new TimeSpan(GetServerTimeNow().csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            double startTimeInMilliseconds =
                (new TimeSpan(start_time.csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            double endTimeInMilliseconds =
                (new TimeSpan(stop_time.csDatetime.Ticks - epochStart.Ticks)).TotalMilliseconds;
            if (endTimeInMilliseconds > currentTimeInMilliseconds)
                endTimeInMilliseconds = currentTimeInMilliseconds;
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            // Early exit leaves _LastError untouched, unlike the path that scans data.
            if (startTimeInMilliseconds > timeArray[timeArray.Length - 1])
            {
                rates_array = rateList.ToArray();
                return 0; // no data found
            }
            else
            {
                int startIndex;
                if (startTimeInMilliseconds < timeArray[0])
                    startIndex = 0;
                else
                    startIndex = GetTimeIndex(symbol_name, timeframe, start_time);

                for (int i = startIndex; i < timeArray.Length; i++)
                {
                    if (timeArray[i] < startTimeInMilliseconds)
                        continue;
                    else if (timeArray[i] > endTimeInMilliseconds)
                        break;

                    MRates rates = new MRates();
                    rates.time = epochStart.AddMilliseconds((long)timeArray[i]);

                    rates.open = (MDouble)rd[1][i];
                    rates.high = (MDouble)rd[2][i];
                    rates.low = (MDouble)rd[3][i];
                    rates.close = (MDouble)rd[4][i];

                    rateList.Add(rates);
                }
                rates_array = rateList.ToArray();
                _LastError = 0;
                return (MInt)rates_array.Count();
            }
        }

        /// <summary>
        /// Counts bars from the first loaded bar up to the simulated server time by delegating to
        /// the ranged overload.
        /// </summary>
        public override MInt GetChartDataBars(MString symbol, MInt timeframe)
        {
            CheckSymbol(symbol, timeframe);

            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];
            

            // The first bar's time is passed as start, so the ranged overload sets its lower bound
            // to -1 and every bar up to now counts.
            return GetChartDataBars(symbol, timeframe, epochStart.AddMilliseconds(timeArray[0]), GetServerTimeNow());
        }

        /// <summary>
        /// Returns true only when the symbol equals _symbol ignoring case and
        /// nHistoricalTimeInterval equals the converted timeframe. Unlike the lookups, timeframe 0
        /// goes through the conversion like any other value.
        /// </summary>
        private bool checkCommonParameters(MString symbol_name, MInt timeframe)
        {
            if (!symbol_name.csString.ToUpper().Equals(_symbol.ToUpper()) || nHistoricalTimeInterval != AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe))
                return false;
            return true;
        }

        /// <summary>
        /// Always throws NotImplementedException, so any call fails at once during a backtest.
        /// </summary>
        private void requestChartDataBySymbolAndInterval(MString symbol, MInt iFXInterval)
        {
            throw new NotImplementedException("requestChartDataBySymbolAndInterval is not supported in backtest");
        }

        /// <summary>
        /// Counts bars from start to end as the difference between two indices: the bar at end, and
        /// the bar just before start. Bounds beyond the data are handled without GetTimeIndex, and
        /// any failure from GetTimeIndex returns 0.
        /// </summary>
        public override MInt GetChartDataBars(MString symbol, MInt timeframe, MDateTime start, MDateTime end)
        {
            CheckSymbol(symbol, timeframe);

            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            int startBarCount;
            // An end at or after the last bar uses the last index. An end before the first bar
            // returns 0 at once, before start is looked at.
            if (end.csDatetime >= epochStart.AddMilliseconds(timeArray[timeArray.Length - 1]))
                startBarCount = timeArray.Length - 1;
            else if (end.csDatetime < epochStart.AddMilliseconds(timeArray[0]))
                return 0;
            else
            {
                try
                {
                    // The value is taken as GetTimeIndex, so the bar at end is counted.
                    startBarCount = GetTimeIndex(symbol, timeframe, end);
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            int endBarCount;
            // A start at or before the first bar sets the lower index to -1, so bar 0 is counted.
            // A start after the last bar returns 0.
            if (start.csDatetime > epochStart.AddMilliseconds(timeArray[timeArray.Length - 1]))
                return 0;
            else if (start.csDatetime <= epochStart.AddMilliseconds(timeArray[0]))
                endBarCount = -1;
            else
            {
                try
                {
                    // The last bar before start, so a bar that opened before start is left out.
                    endBarCount = GetTimeIndex(symbol, timeframe, start.csDatetime.AddMilliseconds(-1));
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            // Example: with 10 bars, a start at or before the first and an end at or after the
            // last give 9 - (-1) = 10.
            return (MInt)(startBarCount - endBarCount);
        }

        /// <summary>
        /// Converts a time to a shift back from the current bar, returning -1 when the time cannot
        /// be indexed, lies after the current bar, or (with exact set) does not match a bar's open
        /// time exactly.
        /// </summary>
        public override MInt GetChartDataBarsShift(MString symbol, MInt timeframe, MDateTime time, MBool? exact)
        {
            CheckSymbol(symbol, timeframe);

            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                var data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            var rd = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)].GetRawData();
            var timeArray = rd[0];

            int mostRecentIndex = GetCurrentTimeIndex(symbol, timeframe);
            int timeIndex;
            try
            {
                timeIndex = GetTimeIndex(symbol, timeframe, time);
            }
            catch (Exception)
            {
                return -1;
            }
            // Example: with the current bar at index 50 and time indexed to 47, the shift is 3.
            var shift = mostRecentIndex - timeIndex;

            // Exact matching is enforced only when exact is non-null and true. DateTime.Equals
            // compares ticks only, so DateTimeKind does not affect the match.
            if (shift < 0)
                return -1;
            else if (exact.HasValue && (bool)exact.Value && !epochStart.AddMilliseconds(timeArray[timeIndex]).Equals(time.csDatetime))
                return -1;
            else
                return shift;
        }

        /// <summary>
        /// Returns the close for the bar shift positions before the current one, or 0 when that
        /// index would fall before the first bar.
        /// </summary>
        public override MDouble GetChartDataClose(MString symbol, MInt timeframe, MInt shift)
        {
            CheckSymbol(symbol, timeframe);

            ChartData data;
            try
            {
                data = historicalDataDict[timeframe == 0 ? (int)nHistoricalTimeInterval : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception)
            {
                if (timeframe != 0) throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (int)nHistoricalTimeInterval + " does not contain historical data, please upload the relevent file");
            }
            var rd = data.GetRawData();
            var timeArray = rd[0];

            int mostRecentIndex = GetCurrentTimeIndex(symbol, timeframe);
            // Tick data is read from column 1, because tick data has no separate close column. Bar
            // data is read from column 4.
            var closeArray = data.IsTick() ? rd[1] : rd[4];

            // Example: with the current bar at index 100 and shift 3, index 97 is read. A shift of
            // 101 gives -1, and 0 is returned.
            if ((MInt)mostRecentIndex - shift >= 0)
                return (MDouble)closeArray[(MInt)mostRecentIndex - shift];
            else
                return 0;
        }
    }
}
