using System;
using System.Collections.Generic;

using pelraTro.Data;
using pelraTro.Study;

using AlgoTrade.Helper;

using zalviVo;
using static AlgoTrade.Program;
using AlgoTrade.BaseFunction;

namespace Backtester.LanvibexAlgoTradeBacktest
{
    public partial class AlgoTradeBacktestFunction : AlgoTrade.BaseFunction.AlgoTradeBaseFunction
    {
        /// <summary>
        /// Computes one Ichimoku line for the loaded symbol and current timeframe, reading the bar
        /// `shift` positions back. Results are cached per tenkan/kijun/senkou B combination, so
        /// repeated calls with the same periods reuse one computation.
        /// </summary>
        public override MDouble GetStudyIchimoku(MString symbol, MInt timeframe, MInt tenkan_sen, MInt kijun_sen, MInt senkou_span_b, MInt mode, MInt shift)
        {
            // A timeframe of 0 means the current backtest timeframe, so it is replaced before the
            // timeframe check below and before the cache key is built.
            if (timeframe == (MDouble)0)
                timeframe = nHistoricalTimeInterval;

            // we are only supporting this indicator on specific symbol as it have to be in 1 sequence
            if (!symbol.csString.Equals(_symbol))
                return (MDouble)0;

            // A request for another symbol quietly returns 0, but another timeframe throws. This
            // stops a script from silently reading bars of the wrong period.
            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            List<FXChartData> rawChartData = GetRawChartDataList((string)symbol, (int)timeframe);

            // There are no bars for this symbol and interval, so 0 is returned instead of
            // computing on nothing.
            if (rawChartData == null)
                return (MDouble)0;

            // Every parameter that changes the output is part of the key. Two calls that differ
            // only in, say, kijun_sen therefore get separate cache entries.
            List<KeyValuePair<string, object>> paramMap = new List<KeyValuePair<string,object>>();
            paramMap.Add(new KeyValuePair<string, object>("tenkan_sen", tenkan_sen.csInt));
            paramMap.Add(new KeyValuePair<string, object>("kijun_sen", kijun_sen.csInt));
            paramMap.Add(new KeyValuePair<string, object>("senkou_span_b", senkou_span_b.csInt));

            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.Ichimoku, paramMap);

            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                // The shift argument passed here is 0. The caller's shift is applied only when the
                // value is read, so one cached result serves every shift.
                result = FXTAStudyIKH.Compute(rawChartData, tenkan_sen.csInt, kijun_sen.csInt, senkou_span_b.csInt, 0);
                if (result == null)
                    return (MDouble)0;

                // The result is cached only when it is not null. A failed computation is retried
                // on the next call instead of being stored.
                studyResultCache.Add(studyKey, result);
            }

            // The mode numbers do not follow the line order in the result. Mode 5 (Chikou) reads
            // line 2, and Senkou A and B read lines 3 and 4. Any mode not listed falls back to
            // line 0 (Tenkan).
            int index = 0;
            switch (mode.csInt)
            {
                case 1: index = 0; break; // MODE_TENKANSEN
                case 2: index = 1; break; // MODE_KIJUNSEN
                case 3: index = 3; break; // MODE_SENKOUSPANA
                case 4: index = 4; break; // MODE_SENKOUSPANB
                case 5: index = 2; break; // MODE_CHIKOUSPAN
            }

            return GetTAResultByIndex(result, index, shift.csInt);
        }

        public override MDouble GetStudyBWMFI_NotSupport(MString symbol, MInt timeframe, MInt shift)
        {
            throw new NotImplementedException("GetStudyBWMFI function is not supported in backtest");
        }

        /// <summary>
        /// Momentum on the loaded bars. The applied_price code is part of the cache key, so
        /// close-based and open-based momentum are cached separately.
        /// </summary>
        public override MDouble GetStudyMomentum(MString symbol, MInt timeframe, MInt period, MInt applied_price, MInt shift)
        {
            if (timeframe == (MDouble)0)
                timeframe = nHistoricalTimeInterval;

            // we are only supporting this indicator on specific symbol as it have to be in 1 sequence
            if (!symbol.csString.Equals(_symbol))
                return (MDouble)0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            // retrieve chart data by symbol and timeframe
            List<FXChartData> rawChartData = GetRawChartDataList((string)symbol, (int)timeframe);

            if (rawChartData == null)
                return (MDouble)0;

            // compose study param
            List<KeyValuePair<string, object>> paramMap = new List<KeyValuePair<string, object>>();
            paramMap.Add(new KeyValuePair<string, object>("interval", period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("applied_price", applied_price.csInt));

            // create a cache key by study and its params
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.Momentum, paramMap);

            // check whether cache of studyresult already exist
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                // The price-mode code is converted only when the result is not cached, because the
                // key already holds the raw code.
                FXTAStudy.StudyCalculationPrice calculationPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price.csInt);
                
                result = FXTAStudyMOM.Compute(rawChartData, period.csInt, 0, calculationPrice);

                if (result == null)
                    return (MDouble)0;

                studyResultCache.Add(studyKey, result);
            }

            // return result to user
            return GetTAResultByIndex(result, 0, shift.csInt);
        }

        /// <summary>
        /// Builds throwaway bars from the supplied values. Every price field is zero except the
        /// last one, and the study is asked for Close. The result is never cached, because an array
        /// has no symbol or timeframe to key on.
        /// </summary>
        public override MDouble GetStudyMomentumOnArray(MDouble[] array, MInt total, MInt period, MInt shift)
        {
            List<FXChartData> rawChartData = new List<FXChartData>();

            // convert array of data into single raw datalist
            foreach (MDouble data in array)
            {
                FXTATempData chartData = new FXTATempData(0, 0, 0, 0, data.csDouble);
                rawChartData.Add(chartData);
            }

            // The interval argument here is the period parameter.
            FXTAResult result = FXTAStudyMOM.Compute(rawChartData, period.csInt, 0, FXTAStudy.StudyCalculationPrice.Close);

            if (result == null)
                return (MDouble)0;

            return GetSpecificTimeTAResult(result, 0, shift.csInt);
        }

        public override MDouble GetStudyMFI_NotSupport(MString symbol, MInt timeframe, MInt period, MInt shift)
        {
            throw new NotImplementedException("GetStudyMFI function is not supported in backtest");
        }

        /// <summary>
        /// Moving average on the loaded bars. Only SMA (0) and EMA (1) are computed. Any other
        /// ma_method is computed as SMA, but it keeps its own cache entry because ma_method is part
        /// of the key.
        /// </summary>
        public override MDouble GetStudyMA(MString symbol, MInt timeframe, MInt period, MInt ma_shift, MInt ma_method, MInt applied_price, MInt shift)
        {
            if (timeframe == (MDouble)0)
                timeframe = nHistoricalTimeInterval;

            // we are only supporting this indicator on specific symbol as it have to be in 1 sequence
            if (!symbol.csString.Equals(_symbol))
                return (MDouble)0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            // retrieve chart data by symbol and timeframe
            List<FXChartData> rawChartData = GetRawChartDataList((string)symbol, (int)timeframe);

            if (rawChartData == null)
                return (MDouble)0;

            // compose study param
            List<KeyValuePair<string, object>> paramMap = new List<KeyValuePair<string, object>>();
            paramMap.Add(new KeyValuePair<string, object>("interval", period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("ma_shift", ma_shift.csInt));
            paramMap.Add(new KeyValuePair<string, object>("ma_method", ma_method.csInt));
            paramMap.Add(new KeyValuePair<string, object>("applied_price", applied_price.csInt));

            // create a cache key by study and its params
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.MA, paramMap);

            // check whether cache of studyresult already exist
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice calculationPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price.csInt);

                switch (ma_method.csInt)
                {
                    // For SMA the price mode comes before the shift argument. For EMA it comes
                    // last, after 0 and -1.
                    case 0: result = FXTAStudySMA.Compute(rawChartData, period.csInt, calculationPrice, 0); break; // MODE_SMA
                    case 1: result = FXTAStudyEMA.Compute(rawChartData, period.csInt, 0, -1, calculationPrice); break; // MODE_EMA
                    // Unknown methods fall back to SMA instead of failing, so a script asking for
                    // SMMA or LWMA gets SMA values.
                    default: result = FXTAStudySMA.Compute(rawChartData, period.csInt, calculationPrice, 0); break;
                    // MODE_SMMA - unsupported
                    // MODE_LWMA - unsupported
                }

                if (result == null)
                    return (MDouble)0;

                // ma_shift moves the line before it is cached, as the live iMA does.
                result.Shift(FXTAStudyResult.FXTAResultType.StudyResult0, -1, ma_shift.csInt);
                studyResultCache.Add(studyKey, result);
            }

            // return result to user
            return GetTAResultByIndex(result, 0, shift.csInt);
        }

        /// <summary>
        /// This uses the same zero-filled bar construction as the momentum array version. The
        /// interval is the period parameter, and the price mode is Close.
        /// </summary>
        public override MDouble GetStudyMAOnArray(MDouble[] array, MInt total, MInt period, MInt ma_shift, MInt ma_method, MInt shift)
        {
            List<FXChartData> rawChartData = new List<FXChartData>();

            // convert array of data into single raw datalist
            foreach (MDouble data in array)
            {
                FXTATempData chartData = new FXTATempData(0, 0, 0, 0, data.csDouble);
                rawChartData.Add(chartData);
            }

            FXTAResult result = null;
            switch (ma_method.csInt)
            {
                // The same ma_method mapping as GetStudyMA, so unsupported methods also fall back
                // to SMA here.
                case 0: result = FXTAStudySMA.Compute(rawChartData, period.csInt, FXTAStudy.StudyCalculationPrice.Close, 0); break; // MODE_SMA
                case 1: result = FXTAStudyEMA.Compute(rawChartData, period.csInt, 0, -1, FXTAStudy.StudyCalculationPrice.Close); break; // MODE_EMA
                default: result = FXTAStudySMA.Compute(rawChartData, period.csInt, FXTAStudy.StudyCalculationPrice.Close, 0); break;
                // MODE_SMMA - unsupported
                // MODE_LWMA - unsupported
            }

            if (result == null)
            {
                return (MDouble)0;
            }

            result.Shift(FXTAStudyResult.FXTAResultType.StudyResult0, -1, ma_shift.csInt);
            return GetSpecificTimeTAResult(result, 0, shift.csInt);
        }

        /// <summary>
        /// Returns null unless the product is the loaded symbol and bars exist for the interval.
        /// Every caller turns that null into a 0 result.
        /// </summary>
        private List<FXChartData> GetRawChartDataList(string product, int ifxInterval)
        {
            // map not init or chart data is not ready
            if (!product.Equals(_symbol) || intervalFXChartDataMap == null || !intervalFXChartDataMap.ContainsKey(ifxInterval))
                return null;

            // This returns the stored list itself, so the studies run on the live bar sequence.
            return intervalFXChartDataMap[ifxInterval];
        }

        /// <summary>
        /// OsMA takes the fast, slow and signal periods. All three, plus the price mode, form the
        /// cache key.
        /// </summary>
        public override MDouble GetStudyOsMA(MString symbol, MInt timeframe, MInt fast_ema_period, MInt slow_ema_period, MInt signal_period, MInt applied_price, MInt shift)
        {
            if (timeframe == (MDouble)0)
                timeframe = nHistoricalTimeInterval;

            // we are only supporting this indicator on specific symbol as it have to be in 1 sequence
            if (!symbol.csString.Equals(_symbol))
                return (MDouble)0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            // retrieve chart data by symbol and timeframe
            List<FXChartData> rawChartData = GetRawChartDataList((string)symbol, (int)timeframe);

            if (rawChartData == null)
                return (MDouble)0;

            // compose study param
            List<KeyValuePair<string, object>> paramMap = new List<KeyValuePair<string, object>>();
            paramMap.Add(new KeyValuePair<string, object>("fast_ema_period", fast_ema_period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("slow_ema_period", slow_ema_period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("signal_period", signal_period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("applied_price", applied_price.csInt));

            // create a cache key by study and its params
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.OsMA, paramMap);

            // check whether cache of studyresult already exist
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice calculationPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price.csInt);

                result = FXTAStudyOsMA.Compute(rawChartData, fast_ema_period.csInt, slow_ema_period.csInt, signal_period.csInt, 0, calculationPrice);

                if (result == null)
                    return (MDouble)0;

                studyResultCache.Add(studyKey, result);
            }

            // return result to user
            return GetTAResultByIndex(result, 0, shift.csInt);
        }

        /// <summary>
        /// MACD keeps its main and signal lines in one cached result. The mode only chooses which
        /// line is read, so switching modes never recomputes.
        /// </summary>
        public override MDouble GetStudyMACD(MString symbol, MInt timeframe, MInt fast_ema_period, MInt slow_ema_period, MInt signal_period, MInt applied_price, MInt mode, MInt shift)
        {
            if (timeframe == (MDouble)0)
                timeframe = nHistoricalTimeInterval;

            // we are only supporting this indicator on specific symbol as it have to be in 1 sequence
            if (!symbol.csString.Equals(_symbol))
                return (MDouble)0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            // retrieve chart data by symbol and timeframe
            List<FXChartData> rawChartData = GetRawChartDataList((string)symbol, (int)timeframe);

            if (rawChartData == null)
                return (MDouble)0;

            // compose study param
            List<KeyValuePair<string, object>> paramMap = new List<KeyValuePair<string, object>>();
            paramMap.Add(new KeyValuePair<string, object>("fast_ema_period", fast_ema_period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("slow_ema_period", slow_ema_period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("signal_period", signal_period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("applied_price", applied_price.csInt));

            // create a cache key by study and its params
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.MACD, paramMap);

            // check whether cache of studyresult already exist
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice calculationPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price.csInt);

                result = FXTAStudyMACD.Compute(rawChartData, fast_ema_period.csInt, slow_ema_period.csInt, signal_period.csInt, 0, calculationPrice);

                if (result == null)
                    return (MDouble)0;

                studyResultCache.Add(studyKey, result);
            }

            // Mode 0 reads the main line and mode 1 the signal line. Any other value reads the
            // main line.
            int index = 0;
            switch (mode.csInt)
            {
                case 0: index = 0; break; // MODE_MAIN
                case 1: index = 1; break; // MODE_SIGNAL
            }

            // return result to user
            return GetTAResultByIndex(result, index, shift.csInt);
        }

        public override MDouble GetStudyOBV(MString symbol, MInt timeframe, MInt applied_price, MInt shift)
        {
            throw new NotImplementedException("GetStudyOBV function is not supported in backtest");
        }

        public override MDouble GetStudySAR(MString symbol, MInt timeframe, MDouble step, MDouble maximum, MInt shift)
        {
            throw new NotImplementedException("GetStudySAR function is not supported in backtest");
        }

        /// <summary>
        /// RSI on the loaded bars. The cache key holds the period and the price mode.
        /// </summary>
        public override MDouble GetStudyRSI(MString symbol, MInt timeframe, MInt period, MInt applied_price, MInt shift)
        {
            if (timeframe == (MDouble)0)
                timeframe = nHistoricalTimeInterval;

            // we are only supporting this indicator on specific symbol as it have to be in 1 sequence
            if (!symbol.csString.Equals(_symbol))
                return (MDouble)0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            // retrieve chart data by symbol and timeframe
            List<FXChartData> rawChartData = GetRawChartDataList((string)symbol, (int)timeframe);

            if (rawChartData == null)
                return (MDouble)0;

            // compose study param
            List<KeyValuePair<string, object>> paramMap = new List<KeyValuePair<string, object>>();
            paramMap.Add(new KeyValuePair<string, object>("interval", period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("applied_price", applied_price.csInt));

            // create a cache key by study and its params
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.RSI, paramMap);

            // check whether cache of studyresult already exist
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice calculationPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price.csInt);

                // The shift argument passed here is 0. The caller's shift is applied when the
                // value is read.
                result = FXTAStudyRSI.Compute(rawChartData, period.csInt, 0, -1, -1, calculationPrice);

                if (result == null)
                    return (MDouble)0;

                studyResultCache.Add(studyKey, result);
            }

            // return result to user
            return GetTAResultByIndex(result, 0, shift.csInt);
        }

        /// <summary>
        /// RSI on a supplied array. It is computed fresh on every call, with Close as the price
        /// mode.
        /// </summary>
        public override MDouble GetStudyRSIOnArray(MDouble[] array, MInt total, MInt period, MInt shift)
        {
            List<FXChartData> rawChartData = new List<FXChartData>();

            // convert array of data into single raw datalist
            foreach (MDouble data in array)
            {
                FXTATempData chartData = new FXTATempData(0, 0, 0, 0, data.csDouble);
                rawChartData.Add(chartData);
            }

            // The result starts as null, so the branch below always runs.
            FXTAResult result = null;

            if (result == null)
            {
                // just an array, cache not possible, calculate directly
                result = FXTAStudyRSI.Compute(rawChartData, period.csInt, 0, -1, -1, FXTAStudy.StudyCalculationPrice.Close);

                if (result == null)
                    return (MDouble)0;
            }

            return GetSpecificTimeTAResult(result, 0, shift.csInt);
        }

        /// <summary>
        /// RVI takes no applied price, so the period alone is its cache parameter.
        /// </summary>
        public override MDouble GetStudyRVI(MString symbol, MInt timeframe, MInt period, MInt mode, MInt shift)
        {
            if (timeframe == (MDouble)0)
                timeframe = nHistoricalTimeInterval;

            // we are only supporting this indicator on specific symbol as it have to be in 1 sequence
            if (!symbol.csString.Equals(_symbol))
                return (MDouble)0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            // retrieve chart data by symbol and timeframe
            List<FXChartData> rawChartData = GetRawChartDataList((string)symbol, (int)timeframe);

            if (rawChartData == null)
                return (MDouble)0;

            // compose study param
            List<KeyValuePair<string, object>> paramMap = new List<KeyValuePair<string, object>>();
            paramMap.Add(new KeyValuePair<string, object>("interval", period.csInt));

            // create a cache key by study and its params
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.RVI, paramMap);

            // check whether cache of studyresult already exist
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                // The 4 is a fixed study argument. It is the same for every call, so it does not
                // need to be in the cache key.
                result = FXTAStudyRVI.Compute(rawChartData, period.csInt, 4, 0);

                if (result == null)
                    return (MDouble)0;

                studyResultCache.Add(studyKey, result);
            }

            // Mode 0 reads the main line and mode 1 the signal line. Anything else reads the main
            // line.
            int index = 0;
            switch (mode.csInt)
            {
                case 0: index = 0; break; // MODE_MAIN
                case 1: index = 1; break; // MODE_SIGNAL
            }

            // return result to user
            return GetTAResultByIndex(result, index, shift.csInt);
        }

        /// <summary>
        /// Standard deviation around a moving average. The ma_method is converted to the library's
        /// averaging method, so every method the helper maps is honoured here, unlike GetStudyMA.
        /// </summary>
        public override MDouble GetStudyStdDev(MString symbol, MInt timeframe, MInt ma_period, MInt ma_shift, MInt ma_method, MInt applied_price, MInt shift)
        {
            if (timeframe == (MDouble)0)
                timeframe = nHistoricalTimeInterval;

            // we are only supporting this indicator on specific symbol as it have to be in 1 sequence
            if (!symbol.csString.Equals(_symbol))
                return (MDouble)0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            // retrieve chart data by symbol and timeframe
            List<FXChartData> rawChartData = GetRawChartDataList((string)symbol, (int)timeframe);

            if (rawChartData == null)
                return (MDouble)0;

            // compose study param
            List<KeyValuePair<string, object>> paramMap = new List<KeyValuePair<string, object>>();
            paramMap.Add(new KeyValuePair<string, object>("ma_period", ma_period.csInt));
            paramMap.Add(new KeyValuePair<string, object>("ma_shift", ma_shift.csInt));
            paramMap.Add(new KeyValuePair<string, object>("ma_method", ma_method.csInt));
            paramMap.Add(new KeyValuePair<string, object>("applied_price", applied_price.csInt));

            // create a cache key by study and its params
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.StdDev, paramMap);

            // check whether cache of studyresult already exist
            FXTAResult result = GetCachedTAResult(studyKey);
            if (result == null)
            {
                FXTAStudy.StudyCalculationPrice calculationPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price.csInt);
                // Both conversions run only when the result is not cached, because the key already
                // holds the raw codes.
                FXTAStudy.StudyMovingAverageMethod avgMethod = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method.csInt);

                result = FXTAStudySD.Compute(rawChartData, ma_period.csInt, 0, avgMethod, calculationPrice);

                if (result == null)
                    return (MDouble)0;

                studyResultCache.Add(studyKey, result);
            }

            // return result to user
            return GetTAResultByIndex(result, 0, shift.csInt);
        }

        /// <summary>
        /// Standard deviation on a supplied array. It is never cached, and it always uses the Close
        /// slot of the zero-filled bars, whatever applied_price is given.
        /// </summary>
        public override MDouble GetStudyStdDevOnArray(MDouble[] array, MInt ma_period, MInt ma_shift, MInt ma_method, MInt applied_price, MInt shift)
        {
            List<FXChartData> rawChartData = new List<FXChartData>();

            // convert array of data into single raw datalist
            foreach (MDouble data in array)
            {
                FXTATempData chartData = new FXTATempData(0, 0, 0, 0, data.csDouble);
                rawChartData.Add(chartData);
            }

            FXTAResult result = null;

            if (result == null)
            {
                // The averaging method is converted the same way as in GetStudyStdDev, so the
                // array and bar versions agree on method handling.
                FXTAStudy.StudyMovingAverageMethod avgMethod = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method.csInt);

                // just an array, cache not possible, calculate directly
                result = FXTAStudySD.Compute(rawChartData, ma_period.csInt, 0, avgMethod, FXTAStudy.StudyCalculationPrice.Close);

                if (result == null)
                {
                    return (MDouble)0;
                }
            }

            return GetSpecificTimeTAResult(result, 0, shift.csInt);
        }
    }
}
