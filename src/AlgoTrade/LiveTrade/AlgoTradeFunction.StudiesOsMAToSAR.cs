/*
 * Computes technical indicator values (OsMA, MACD, RSI, RVI and parabolic SAR) for a product and
 * chart period and returns the single value at a requested shift. Most methods follow the same
 * path: normalise product and period, fetch the raw chart rows, build a study key from the
 * indicator type and its parameters, reuse a result from the shared dictStudyResultCache or
 * compute and store one, then read one value through GetSpecificTimeTAResult. A result is stored
 * only after a non-null compute, and 0 is returned when data or computation is missing. The OBV
 * method computes nothing, and the RSI-on-array variant bypasses the cache.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using static AlgoTrade.Program;
using velveVan.FEModule;
using RS = Localization.Localizer;
using teldaRex;
using QuoteClient;
using jaldaNia;
using zalviVo;
using pelraTro.Data;
using pelraTro.Study;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using System.Diagnostics;
using velveVan.FEModule.ChartModule;
namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, velveVan.FEModule.ChartModule.IFEChartRequestCaller
    {
        #region Study
        public override MDouble GetStudyOsMA(MString product, MInt period, MInt fast_ema_period, MInt slow_ema_period, MInt signal_period, MInt applied_price, MInt shift)
        {
            // Both arguments are passed by ref, so the data fetch and the cache key below use the
            // converted values rather than the caller's originals.
            ConvertProductAndPeriod(ref product, ref period);
            List<FXChartData> raw_list;
            // With no chart data the method returns 0, which a caller cannot tell apart from a
            // genuine indicator value of zero.
            if ((raw_list = this.GetRawChartDataList(product, period, 0)) == null)
            {
                return 0;
            }

            // These pairs become part of the cache key, so changing any listed parameter selects a
            // different cached result; each period is cast to int before it is stored.
            List<KeyValuePair<string, object>> param_list = new List<KeyValuePair<string, object>>();
            param_list.Add(new KeyValuePair<string, object>("fast_ema_period", (int)fast_ema_period));
            Debug.Assert(fast_ema_period >= 0);
            param_list.Add(new KeyValuePair<string, object>("slow_ema_period", (int)slow_ema_period));
            Debug.Assert(slow_ema_period >= 0);
            param_list.Add(new KeyValuePair<string, object>("signal_period", (int)signal_period));
            Debug.Assert(signal_period >= 0);
            param_list.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            // Two calls with the same product, period, study type and parameter values share one
            // cached result; any difference creates a separate entry.
            AlgoTradeStudyKey key = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.OsMA, param_list);
            pelraTro.Study.FXTAResult result = GetCachedTAResult(key);
            if (result == null)
            {
                // The price mode is converted only on a cache miss, because it is needed only for
                // computing.
                FXTAStudy.StudyCalculationPrice sp = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                result = FXTAStudyOsMA.Compute(raw_list, fast_ema_period, slow_ema_period, signal_period, 0, sp);
                if (result == null)
                    return 0;
                // Storing happens only after a non-null result, so a failed computation is
                // attempted again on the next call instead of being cached.
                dictStudyResultCache.Add(key, result);
            }

            return GetSpecificTimeTAResult(result, 0, shift);
        }

        public override MDouble GetStudyMACD(MString product, MInt period, MInt fast_ema_period, MInt slow_ema_period, MInt signal_period, MInt applied_price, MInt mode, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);
            List<FXChartData> raw_list;
            if ((raw_list = this.GetRawChartDataList(product, period, 0)) == null)
            {
                return 0;
            }

            // Converted before the cache lookup, although it is used only when the result must be
            // computed.
            FXTAStudy.StudyCalculationPrice sp = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);

            List<KeyValuePair<string, object>> param_list = new List<KeyValuePair<string, object>>();
            param_list.Add(new KeyValuePair<string, object>("fast_ema_period", (int)fast_ema_period));
            Debug.Assert(fast_ema_period >= 0);
            param_list.Add(new KeyValuePair<string, object>("slow_ema_period", (int)slow_ema_period));
            param_list.Add(new KeyValuePair<string, object>("signal_period", (int)signal_period));
            Debug.Assert(signal_period >= 0);
            param_list.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            AlgoTradeStudyKey key = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.MACD, param_list);
            pelraTro.Study.FXTAResult result = GetCachedTAResult(key);
            if (result == null)
            {
                // MACD uses the same parameter set as OsMA but its own study type in the key, so
                // the two never share a cache entry.
                result = FXTAStudyMACD.Compute(raw_list, fast_ema_period, slow_ema_period, signal_period, 0, sp);
                if (result == null)
                    return 0;
                dictStudyResultCache.Add(key, result);
            }

            int mode_count;
            switch ((int)mode)
            {
                case 0:
                    mode_count = 0;
                    break;

                case 1:
                    mode_count = 1;
                    break;

                default:
                    mode_count = 0;
                    break;
            }

            return GetSpecificTimeTAResult(result, mode_count, shift);
        }

        public override MDouble GetStudyOBV(MString product, MInt period, MInt applied_price, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);
            // Sets the last-error code and prints a message built from the current product
            // description and ChartInterval, not the requested product. It then returns 0 without
            // reading any data.
            _LastError = 4066;

            Print("Data is different from pre-set data (" + GetProductDesc() + " " + ChartInterval + ")");
            return 0;
        }

        public override MDouble GetStudyRSI(MString product, MInt period, MInt interval, MInt applied_price, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);
            List<FXChartData> raw_list;
            if ((raw_list = this.GetRawChartDataList(product, period, 0)) == null)
            {
                return 0;
            }

            FXTAStudy.StudyCalculationPrice sp = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);

            List<KeyValuePair<string, object>> param_list = new List<KeyValuePair<string, object>>();
            // Only interval and applied_price form the RSI key.
            param_list.Add(new KeyValuePair<string, object>("interval", (int)interval));
            Debug.Assert(interval >= 0);
            param_list.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));
            AlgoTradeStudyKey key = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.RSI, param_list);
            pelraTro.Study.FXTAResult result = GetCachedTAResult(key);
            if (result == null)
            {
                result = FXTAStudyRSI.Compute(raw_list, interval, 0, -1, -1, sp);

                if (result == null)
                    return 0;
                dictStudyResultCache.Add(key, result);
            }

            return GetSpecificTimeTAResult(result, 0, shift);
        }

        /// <summary>
        /// Builds temporary chart rows from the array, one row per element, so the array length
        /// sets how many bars the study sees.
        /// </summary>
        public override MDouble GetStudyRSIOnArray(MDouble[] array, MInt total, MInt interval, MInt shift)
        {
            List<FXChartData> raw_list;
            raw_list = new List<FXChartData>();

            for (int i = 0; i < array.Length; i++)
            {
                MDouble midValue = array[i];

                // The array value goes in the fifth constructor slot and the other four are zero,
                // so the study reads each bar from that one field.
                FXTATempData td = new FXTATempData(0, 0, 0, 0, (double)midValue);
                raw_list.Add(td);
            }

            // No key is built here, so the RSI is recomputed from the array on every call.
            pelraTro.Study.FXTAResult result = FXTAStudyRSI.Compute(raw_list, interval, 0, -1, -1, FXTAStudy.StudyCalculationPrice.Open);

            if (result == null)
                return 0;
            return GetSpecificTimeTAResult(result, 0, shift);
        }

        public override MDouble GetStudyRVI(MString product, MInt period, MInt interval, MInt mode, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);
            List<FXChartData> raw_list;
            if ((raw_list = this.GetRawChartDataList(product, period, 0)) == null)
            {
                return 0;
            }

            List<KeyValuePair<string, object>> param_list = new List<KeyValuePair<string, object>>();
            param_list.Add(new KeyValuePair<string, object>("interval", (int)interval));
            Debug.Assert(interval >= 0);

            // The RVI key holds only interval, because the other compute arguments are fixed
            // constants.
            AlgoTradeStudyKey key = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.RVI, param_list);
            pelraTro.Study.FXTAResult result = GetCachedTAResult(key);
            if (result == null)
            {
                result = FXTAStudyRVI.Compute(raw_list, interval, 4, 0);
                if (result == null)
                    return 0;
                dictStudyResultCache.Add(key, result);
            }

            int mode_count;
            switch ((int)mode)
            {
                case 0:
                    mode_count = 0;
                    break;

                case 1:
                    mode_count = 1;
                    break;

                default:
                    mode_count = 0;
                    break;
            }

            return GetSpecificTimeTAResult(result, mode_count, shift);
        }

        public override MDouble GetStudySAR(MString product, MInt period, MDouble step, MDouble maximum, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);
            List<FXChartData> raw_list;
            if ((raw_list = GetRawChartDataList(product, period, 0)) == null)
            {
                return 0;
            }

            List<KeyValuePair<string, object>> param_list = new List<KeyValuePair<string, object>>();
            // Step and maximum are kept as double in the key but passed as float to the compute
            // call. Two doubles that round to the same float therefore get separate cache entries
            // holding identical results.
            param_list.Add(new KeyValuePair<string, object>("step", (double)step));
            param_list.Add(new KeyValuePair<string, object>("maximum", (double)maximum));

            AlgoTradeStudyKey key = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.SAR, param_list);
            pelraTro.Study.FXTAResult result = GetCachedTAResult(key);
            if (result == null)
            {
                result = FXTAStudySAR.Compute(raw_list, (float)step, (float)maximum, 0);
                if (result == null)
                    return 0;
                dictStudyResultCache.Add(key, result);
            }

            return GetSpecificTimeTAResult(result, 0, shift);
        }

        #endregion


    }
}
