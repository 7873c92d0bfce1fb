/*
 * Computes technical studies over the backtest's chart bars and returns one value from a chosen
 * output buffer at a bar offset, in the shape of MQL indicator calls. Most chart-based methods
 * follow one path: a timeframe of 0 becomes nHistoricalTimeInterval, a symbol other than _symbol
 * yields 0, any other timeframe throws BacktestException, then the bars come from
 * GetRawChartDataList. A key built from symbol, timeframe, study type and settings is looked up
 * with GetCachedTAResult; on a miss the study is computed and added to studyResultCache, and the
 * buffer picked by mode is read at shift. The OnArray variants build bars from the passed array
 * and compute on every call, without the cache.
 */
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using static AlgoTrade.Program;
using pelraTro.Study;
using System;
using System.Collections.Generic;
using zalviVo;
using pelraTro.Data;

namespace Backtester.LanvibexAlgoTradeBacktest
{
    public partial class AlgoTradeBacktestFunction : AlgoTradeBaseFunction
    {
        /// <summary>
        /// Awesome Oscillator: computed with fixed periods 5 and 34 and read from buffer 0 at the
        /// requested shift.
        /// </summary>
        public override MDouble GetStudyAO(MString symbol, MInt timeframe, MInt shift)
        {
            // A timeframe of 0 selects the backtest's own interval, so the check below passes for
            // it.
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            // A request for another symbol returns 0 quietly instead of throwing, unlike a wrong
            // timeframe below, so the caller cannot tell it apart from a real zero value.
            if(!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            // Only the backtest's loaded interval has bar data here; for example, a 60 request on
            // a 15 backtest throws rather than returning a value from the wrong bars.
            if (timeframe != nHistoricalTimeInterval)
            {
               throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            // No bar data for the symbol and timeframe gives 0, and nothing is cached.
            if (listData == null)
                return 0;

            // Left empty because both AO periods are fixed in the Compute call, so every AO
            // request for one symbol and timeframe shares one cache entry.
            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();

            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.AO, studyKeyValueList);
            // A null result means this exact key has not been computed yet.
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                result = FXTAStudyAO.Compute(listData, 5, 34);
                // A failed computation returns 0 and is not cached, so the next call tries Compute
                // again.
                if (result == null)
                {
                    return 0;
                }
                // The whole series is stored; shift is not part of the key, so later calls for any
                // bar reuse this entry.
                studyResultCache.Add(studyKey, result);
            }

            // Buffer 0 holds the single AO line.
            return GetTAResultByIndex(result, 0, shift);
        }

        /// <summary>
        /// Bears Power over the chosen period and price type, cached per period and applied_price,
        /// read from buffer 0.
        /// </summary>
        public override MDouble GetStudyBearsPower(MString symbol, MInt timeframe, MInt period, MInt applied_price, MInt shift)
        {
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            if (timeframe != nHistoricalTimeInterval)
            {
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            if (listData == null)
                return 0;

            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();
            // Both settings go into the key, so for example period 13 and period 21 are cached as
            // separate results.
            studyKeyValueList.Add(new KeyValuePair<string, object>("interval", (int)period));
            studyKeyValueList.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.BearsPower, studyKeyValueList);
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                // The key keeps the raw MQL price code; it is mapped to the study's price enum
                // only when a computation is actually needed.
                FXTAStudy.StudyCalculationPrice studyPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                result = FXTAStudyBearPower.Compute(listData, period, 0, studyPrice);
                if (result == null)
                {
                    return 0;
                }
                studyResultCache.Add(studyKey, result);
            }

            return GetTAResultByIndex(result, 0, shift);

        }

        /// <summary>
        /// Bollinger Bands: computed once per setting set, shifted by bands_shift, and read from
        /// the buffer that mode selects.
        /// </summary>
        public override MDouble GetStudyBands(MString symbol, MInt timeframe, MInt period, MInt deviation, MInt bands_shift, MInt applied_price, MInt mode, MInt shift)
        {
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            if (timeframe != nHistoricalTimeInterval)
            {
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            if (listData == null)
                return 0;

            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();
            studyKeyValueList.Add(new KeyValuePair<string, object>("interval", (int)period));
            studyKeyValueList.Add(new KeyValuePair<string, object>("deviation", (int)deviation));
            studyKeyValueList.Add(new KeyValuePair<string, object>("bands_shift", (int)bands_shift));
            studyKeyValueList.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.Bands, studyKeyValueList);
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice studyPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                // deviation arrives as an integer here, so fractional deviations such as 2.5
                // cannot be requested through this method.
                result = FXTAStudyBOL.Compute(listData, period, deviation, 0, studyPrice);
                if (result == null)
                {
                    return 0;
                }
                // All three bands move by bands_shift before caching, as in the live iBands.
                result.Shift(FXTAStudyResult.FXTAResultType.BOL_MIDDLE_BAND, -1, bands_shift);
                studyResultCache.Add(studyKey, result);
            }

            // Mode 1 reads buffer 1 and mode 2 reads buffer 2; every other mode, for example 0 or
            // 5, falls back to buffer 0.
            int resultIndex = 0;
            if (mode == 1)
            {
                resultIndex = 1;
            }
            else if (mode == 2)
            {
                resultIndex = 2;
            }

            return GetTAResultByIndex(result, resultIndex, shift);
        }

        /// <summary>
        /// Bands over a caller-supplied array: a fresh bar list and result are built per call, so
        /// repeated calls on a large array repeat the full computation.
        /// </summary>
        public override MDouble GetStudyBandsOnArray(MDouble[] array, MInt total, MInt period, MInt deviation, MInt bands_shift, MInt mode, MInt shift)
        {
            List<FXChartData> listData = new List<FXChartData>();
            foreach (double value in array)
            {
                // Each array value becomes the fifth constructor argument with the other four set
                // to zero; the Envelopes array variant reads CLOSE from entries built this way.
                FXTATempData data = new FXTATempData(0.0f, 0.0f, 0.0f, 0.0f, value);
                listData.Add(data);
            }

            // Called without the offset and price arguments the chart version passes.
            FXTAResult result = FXTAStudyBOL.Compute(listData, period, deviation);
            if (result == null)
            {
                return 0;
            }
            // The same bands_shift move as the chart version, done on every call because nothing
            // is cached here.
            result.Shift(FXTAStudyResult.FXTAResultType.BOL_MIDDLE_BAND, -1, bands_shift);

            // The inline test maps mode the same way as GetStudyBands: 1 and 2 select their own
            // buffer and any other mode selects buffer 0; the value is read through
            // GetSpecificTimeTAResult rather than GetTAResultByIndex.
            return GetSpecificTimeTAResult(result, (mode == 1 || mode == 2) ? (int)mode : 0, shift);
        }

        /// <summary>
        /// Bulls Power: mirrors GetStudyBearsPower step for step, with its own study type in the
        /// key and FXTAStudyBullPower doing the computation.
        /// </summary>
        public override MDouble GetStudyBullsPower(MString symbol, MInt timeframe, MInt period, MInt applied_price, MInt shift)
        {
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            if (timeframe != nHistoricalTimeInterval)
            {
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            if (listData == null)
                return 0;

            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();
            studyKeyValueList.Add(new KeyValuePair<string, object>("interval", (int)period));
            studyKeyValueList.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.BullsPower, studyKeyValueList);
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice studyPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                result = FXTAStudyBullPower.Compute(listData, period, 0, studyPrice);
                if (result == null)
                {
                    return 0;
                }
                studyResultCache.Add(studyKey, result);
            }

            return GetTAResultByIndex(result, 0, shift);
        }

        /// <summary>
        /// Commodity Channel Index over the chosen period and price type, with the scaling constant
        /// fixed at 0.015, so the constant is not part of the cache key.
        /// </summary>
        public override MDouble GetStudyCCI(MString symbol, MInt timeframe, MInt period, MInt applied_price, MInt shift)
        {
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            if (timeframe != nHistoricalTimeInterval)
            {
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            if (listData == null)
                return 0;

            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();
            studyKeyValueList.Add(new KeyValuePair<string, object>("interval", (int)period));
            studyKeyValueList.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.CCI, studyKeyValueList);
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice studyPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                // The 0.015f constant must match the array variant below for the two methods to
                // agree on the same data.
                result = FXTAStudyCCI.Compute(listData, period, 0.015f, 0, studyPrice);
                if (result == null)
                {
                    return 0;
                }
                studyResultCache.Add(studyKey, result);
            }

            return GetTAResultByIndex(result, 0, shift);
        }

        /// <summary>
        /// CCI over a caller-supplied array, recomputed on every call and read from buffer 0.
        /// </summary>
        public override MDouble GetStudyCCIOnArray(MDouble[] array, MInt total, MInt period, MInt shift)
        {
            List<FXChartData> listData = new List<FXChartData>();
            foreach (double value in array)
            {
                FXTATempData data = new FXTATempData(0.0f, 0.0f, 0.0f, 0.0f, value);
                listData.Add(data);
            }

            FXTAResult result = FXTAStudyCCI.Compute(listData, period, 0.015f);
            if (result == null)
            {
                return 0;
            }
            return GetSpecificTimeTAResult(result, 0, shift);
        }

        /// <summary>
        /// Custom indicators cannot run in the backtest; any call throws instead of returning a
        /// value.
        /// </summary>
        public override MDouble GetStudyCustom(MString symbol, MInt timeframe, MString name, MInt mode, MInt shift, params object[] args)
        {
            throw new NotImplementedException("GetStudyCustom function is not supported in backtest");
        }

        /// <summary>
        /// DeMarker over the chosen period, cached per period and read from buffer 0.
        /// </summary>
        public override MDouble GetStudyDeMarker(MString symbol, MInt timeframe, MInt period, MInt shift)
        {
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            if (timeframe != nHistoricalTimeInterval)
            {
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            if (listData == null)
                return 0;

            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();
            studyKeyValueList.Add(new KeyValuePair<string, object>("interval", (int)period));
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.DeMarker, studyKeyValueList);
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                // The smoothing method is fixed to simple, which is why only the period goes into
                // the key.
                FXTAStudy.StudyMovingAverageMethod movingaverage = FXTAStudy.StudyMovingAverageMethod.SIMPLE;
                result = FXTAStudyDeMarker.Compute(listData, period, 0, movingaverage);
                if (result == null)
                {
                    return 0;
                }
                studyResultCache.Add(studyKey, result);
            }
            return GetTAResultByIndex(result, 0, shift);

        }

        /// <summary>
        /// Envelopes around a moving average: cached per every setting, shifted by ma_shift, then
        /// read from the line that mode selects.
        /// </summary>
        public override MDouble GetStudyEnvelopes(MString symbol, MInt timeframe, MInt ma_period, MInt ma_method, MInt ma_shift, MInt applied_price, MDouble deviation, MInt mode, MInt shift)
        {
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            if (timeframe != nHistoricalTimeInterval)
            {
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            if (listData == null)
                return 0;
            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();
            studyKeyValueList.Add(new KeyValuePair<string, object>("ma_period", (int)ma_period));
            studyKeyValueList.Add(new KeyValuePair<string, object>("ma_method", (int)ma_method));
            studyKeyValueList.Add(new KeyValuePair<string, object>("ma_shift", (int)ma_shift));
            studyKeyValueList.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));
            // deviation is stored as a double so that, for example, 0.1 and 0.15 produce different
            // cache keys.
            studyKeyValueList.Add(new KeyValuePair<string, object>("deviation", (double)deviation));
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.Envelopes, studyKeyValueList);
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice studyPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                FXTAStudy.StudyMovingAverageMethod studyMAType = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);
                // The deviation is narrowed to float for the study, so key values that differ only
                // beyond float precision compute the same lines while being cached separately.
                result = FXTAStudyEnvelopes.Compute(listData, ma_period, (float)(double)deviation, 0, studyPrice, studyMAType);
                if (result == null)
                {
                    return 0;
                }
                // ma_shift moves both lines before caching, as in the live iEnvelopes.
                result.Shift(FXTAStudyResult.FXTAResultType.Foundation, -1, ma_shift);
                studyResultCache.Add(studyKey, result);
            }

            int resultIndex = 0;
            // Only two buffers are read: modes 0 and 1 both give buffer 0, mode 2 gives buffer 1,
            // and any other mode, such as 3, also falls back to buffer 0.
            switch (mode)
            {
                case 1:
                    resultIndex = 0;
                    break;
                case 2:
                    resultIndex = 1;
                    break;
            }

            return GetTAResultByIndex(result, resultIndex, shift);
        }

        /// <summary>
        /// Envelopes over a caller-supplied array, recomputed on every call with the same mode
        /// mapping as the chart version.
        /// </summary>
        public override MDouble GetStudyEnvelopesOnArray(MDouble[] array, MInt total, MInt ma_period, MInt ma_method, MInt ma_shift, MDouble deviation, MInt mode, MInt shift)
        {
            List<FXChartData> listData = new List<FXChartData>();
            foreach (double value in array)
            {
                FXTATempData data = new FXTATempData(0.0f, 0.0f, 0.0f, 0.0f, value);
                listData.Add(data);
            }
            // Only ma_method needs converting; the price type is fixed to CLOSE because the array
            // supplies a single value per entry.
            FXTAStudy.StudyMovingAverageMethod studyMAType = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);
            FXTAResult result = FXTAStudyEnvelopes.Compute(listData, ma_period, (float)(double)deviation, 0, FXTAStudy.StudyCalculationPrice.CLOSE, studyMAType);
            // The null-conditional call skips the ma_shift move when Compute returns null; there
            // is no early return of 0 here, unlike the other methods in this class.
            result?.Shift(FXTAStudyResult.FXTAResultType.Foundation, -1, ma_shift);

            int resultIndex = 0;
            switch (mode)
            {
                case 1:
                    resultIndex = 0;
                    break;
                case 2:
                    resultIndex = 1;
                    break;
            }

            return GetSpecificTimeTAResult(result, resultIndex, shift);
        }

        /// <summary>
        /// Force Index is not available in the backtest; any call throws.
        /// </summary>
        public override MDouble GetStudyForce_NotSupport(MString symbol, MInt timeframe, MInt period, MInt ma_method, MInt applied_price, MInt shift)
        {
            throw new NotImplementedException("GetStudyForce function is not supported in backtest");
        }

        /// <summary>
        /// Fractals need no settings, so one cached result serves every request for a symbol and
        /// timeframe; mode picks which of the two fractal buffers is read.
        /// </summary>
        public override MDouble GetStudyFractals(MString symbol, MInt timeframe, MInt mode, MInt shift)
        {
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            if (timeframe != nHistoricalTimeInterval)
            {
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            if (listData == null)
                return 0;

            // Empty because FXTAStudyFractals.Compute takes only the bars.
            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();

            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.Fractals, studyKeyValueList);
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                result = FXTAStudyFractals.Compute(listData);
                if (result == null)
                {
                    return 0;
                }
                studyResultCache.Add(studyKey, result);
            }
            // Modes 0 and 1 read buffer 0 and mode 2 reads buffer 1; any other mode also reads
            // buffer 0.
            int resultIndex = 0;
            switch (mode)
            {
                case 1:
                    resultIndex = 0;
                    break;
                case 2:
                    resultIndex = 1;
                    break;
            }
            return GetTAResultByIndex(result, resultIndex, shift);
        }

        /// <summary>
        /// Gator over jaw, teeth and lips moving averages, cached per all eight settings and read
        /// from the buffer that mode selects.
        /// </summary>
        public override MDouble GetStudyGator(MString symbol, MInt timeframe, MInt jaw_period, MInt jaw_shift, MInt teeth_period, MInt teeth_shift, MInt lips_period, MInt lips_shift, MInt ma_method, MInt applied_price, MInt mode, MInt shift)
        {
            if (timeframe == 0)
                timeframe = nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
            {
                return 0;
            }

            if (timeframe != nHistoricalTimeInterval)
            {
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");
            }

            List<FXChartData> listData = GetRawChartDataList(symbol, timeframe);
            if (listData == null)
                return 0;
            // Each line's period and shift are keyed separately, so changing just one of them, for
            // example lips_shift from 3 to 5, triggers a new computation.
            List<KeyValuePair<string, object>> studyKeyValueList = new List<KeyValuePair<string, object>>();
            studyKeyValueList.Add(new KeyValuePair<string, object>("jaw_period", (int)jaw_period));
            studyKeyValueList.Add(new KeyValuePair<string, object>("jaw_shift", (int)jaw_shift));
            studyKeyValueList.Add(new KeyValuePair<string, object>("teeth_period", (int)teeth_period));
            studyKeyValueList.Add(new KeyValuePair<string, object>("teeth_shift", (int)teeth_shift));
            studyKeyValueList.Add(new KeyValuePair<string, object>("lips_period", (int)lips_period));
            studyKeyValueList.Add(new KeyValuePair<string, object>("lips_shift", (int)lips_shift));
            studyKeyValueList.Add(new KeyValuePair<string, object>("ma_method", (int)ma_method));
            studyKeyValueList.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.Gator, studyKeyValueList);
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                // Both MQL codes are converted only on a cache miss; the key keeps the raw
                // integers.
                FXTAStudy.StudyCalculationPrice studyPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                FXTAStudy.StudyMovingAverageMethod studyMAType = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);
                // The three line shifts are handed to Compute itself, unlike Bands and Envelopes,
                // which move their result with Shift after computing.
                result = FXTAStudyGator.Compute(listData, jaw_period, jaw_shift,
                                                    teeth_period, teeth_shift,
                                                    lips_period, lips_shift, 0,
                                                    studyMAType, studyPrice);
                if (result == null)
                {
                    return 0;
                }
                studyResultCache.Add(studyKey, result);
            }

            int resultIndex = 0;
            // Same mapping as Fractals and Envelopes: mode 2 reads buffer 1 and every other mode
            // reads buffer 0.
            switch (mode)
            {
                case 1:
                    resultIndex = 0;
                    break;
                case 2:
                    resultIndex = 1;
                    break;
            }
            return GetTAResultByIndex(result, resultIndex, shift);
        }
    }
}
