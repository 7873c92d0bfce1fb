/*
 * Six indicator wrappers (AC, Alligator, ADX, ATR, AO and Bears Power) each turn a product, period
 * and study settings into one value. Each wrapper normalizes product and period, fetches raw chart
 * bars, and returns 0 at once if there are none. Otherwise it builds a cache key from product,
 * period, study kind and the settings that shape the computation. It checks the shared
 * dictStudyResultCache through GetCachedTAResult, computes and stores the result only on a miss,
 * and finally reads one line at the requested shift through GetSpecificTimeTAResult.
 */
using velveVan;
using velveVan.FEModule.ChartModule;
using zalviVo;
using zalleVan;
using belriNo;
using pelraTro;
using pelraTro.Study;
using jaldaNia;
using System.Collections.Generic;
using System.Data.Common;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        #region Study wrapper

        // AC()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Program.MDouble GetStudyAC(Program.MString product, Program.MInt period, Program.MInt shift)
        {
            FXTAResult fta_res;
            List<FXChartData> raw_chart_data_list;
            List<KeyValuePair<string, object>> study_params;
            AlgoTradeStudyKey cache_key;

            // This runs first because both arguments are passed by reference and may be rewritten.
            // Every later use, including the data fetch and the cache key, sees the converted
            // values rather than the caller's originals.
            ConvertProductAndPeriod(ref product, ref period);

            // The bar list fetched here feeds the Compute call below, but only on a cache miss. On
            // a hit the list is fetched and then left unused.
            raw_chart_data_list = GetRawChartDataList(
                (string)product, (int)period, 0);

            // Without bars nothing is computed or cached, and the caller receives 0, which looks
            // the same as a computed value of 0.
            if (raw_chart_data_list == null) {
                return 0;
            }

            // For cache AlgoTradeStudyKey
            study_params = new List<KeyValuePair<string, object>>();

            // AC takes no caller settings, so the empty parameter list leaves product, period and
            // study kind as the only parts of the key.
            cache_key = new AlgoTradeStudyKey((string)product, (int)period,
                AlgoTradeStudy.AC, study_params);

            // A null return is treated as a miss, and only then is the study computed.
            fta_res = GetCachedTAResult(cache_key);

            if (fta_res == null) {
                // The study settings are constants here, which is why none of them need to be in
                // the key.
                fta_res = FXTAStudyAC.Compute(raw_chart_data_list
                    , 5, 34, 0
                    );

                // Only non-null results are stored. A null result is not cached, so the next call
                // with the same key computes again.
                if (fta_res != null) {
                    dictStudyResultCache.Add(cache_key, fta_res);
                }
            }

            return GetSpecificTimeTAResult(fta_res,
                0, (int)shift);
        }

        // Alligator()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Program.MDouble GetStudyAlligator(Program.MString product, Program.MInt period
                , Program.MInt jaw_period, Program.MInt jaw_shift
                , Program.MInt teeth_period, Program.MInt teeth_shift
                , Program.MInt lips_period, Program.MInt lips_shift
                , Program.MInt ma_method
                , Program.MInt applied_price
                , Program.MInt mode, Program.MInt shift)
        {
            FXTAResult fta_res;
            List<FXChartData> raw_chart_data_list;
            List<KeyValuePair<string, object>> study_params;
            AlgoTradeStudyKey cache_key;
            // This starts at 0 so that any mode outside 1 to 3 still reads the first line.
            int line_num = 0;
            int mode_value;
            FXTAStudy.StudyMovingAverageMethod ma_method_value;
            FXTAStudy.StudyCalculationPrice applied_price_value;

            ConvertProductAndPeriod(ref product, ref period);

            raw_chart_data_list = GetRawChartDataList(
                (string)product, (int)period, 0);

            if (raw_chart_data_list == null) {
                return 0;
            }

            // For cache AlgoTradeStudyKey
            study_params = new List<KeyValuePair<string, object>>();
            // All eight settings go into the key, and ma_method and applied_price are stored as
            // the caller's raw integer codes, before conversion. Mode and shift are left out
            // because they only select from a finished result, so every mode shares one cached
            // computation.
            study_params.Add(new KeyValuePair<string, object>("jaw_period", (int)jaw_period));
            study_params.Add(new KeyValuePair<string, object>("jaw_shift", (int)jaw_shift));
            study_params.Add(new KeyValuePair<string, object>("teeth_period", (int)teeth_period));
            study_params.Add(new KeyValuePair<string, object>("teeth_shift", (int)teeth_shift));
            study_params.Add(new KeyValuePair<string, object>("lips_period", (int)lips_period));
            study_params.Add(new KeyValuePair<string, object>("lips_shift", (int)lips_shift));
            study_params.Add(new KeyValuePair<string, object>("ma_method", (int)ma_method));
            study_params.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            cache_key = new AlgoTradeStudyKey((string)product, (int)period,
                AlgoTradeStudy.Alligator, study_params);

            fta_res = GetCachedTAResult(cache_key);

            if (fta_res == null) {
                // These helpers translate the caller's integer codes into the study's enum types.
                // The conversion runs only on a miss, since a hit needs no computation.
                ma_method_value = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove((int)ma_method);
                applied_price_value = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode((int)applied_price);

                // Each jaw, teeth and lips period is passed with its own shift, in the same order
                // the settings were added to the key.
                fta_res = FXTAStudyAlligator.Compute(raw_chart_data_list
                    , (int)jaw_period, (int)jaw_shift
                    , (int)teeth_period, (int)teeth_shift
                    , (int)lips_period, (int)lips_shift
                    , 0
                    , ma_method_value
                    , applied_price_value
                    );

                // As with the other wrappers, only a non-null result is cached, so a failed
                // computation is retried on the next call.
                if (fta_res != null) {
                    dictStudyResultCache.Add(cache_key, fta_res);
                }
            }

            mode_value = (int)mode;

            // Modes 1, 2 and 3 select lines 0, 1 and 2; any other mode selects line 0
            if (mode_value == 1) {
                line_num = 0;
            }
            else if (mode_value == 2) {
                line_num = 1;
            }
            else if (mode_value == 3) {
                line_num = 2;
            }
            else {
                line_num = 0;
            }

            // The line chosen from mode and the caller's shift together pick one value from the
            // cached result.
            return GetSpecificTimeTAResult(fta_res,
                line_num, (int)shift);
        }

        // ADX()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Program.MDouble GetStudyADX(Program.MString product, Program.MInt period
                , Program.MInt interval
                , Program.MInt applied_price
                , Program.MInt mode, Program.MInt shift)
        {
            FXTAResult fta_res;
            List<FXChartData> raw_chart_data_list;
            List<KeyValuePair<string, object>> study_params;
            AlgoTradeStudyKey cache_key;
            // This stays 0 unless mode is 1 or 2. It is cast to int when passed on.
            short fta_ret_index = 0;
            FXTAStudy.StudyCalculationPrice applied_price_value;

            ConvertProductAndPeriod(ref product, ref period);

            raw_chart_data_list = GetRawChartDataList(
                (string)product, (int)period, 0);

            if (raw_chart_data_list == null) {
                return 0;
            }

            // For cache AlgoTradeStudyKey
            study_params = new List<KeyValuePair<string, object>>();
            // Interval and applied price both change the ADX computation, so both are part of the
            // key. Mode is not, so all three lines come from one cached result.
            study_params.Add(new KeyValuePair<string, object>("interval", (int)interval));
            study_params.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            cache_key = new AlgoTradeStudyKey((string)product, (int)period,
                AlgoTradeStudy.ADX, study_params);

            fta_res = GetCachedTAResult(cache_key);

            if (fta_res == null) {
                // This translates the raw price code only when a computation is actually needed.
                applied_price_value = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode((int)applied_price);

                fta_res = FXTAStudyADX.Compute(raw_chart_data_list
                    , (int)interval, 0
                    , applied_price_value
                    );

                if (fta_res != null) {
                    dictStudyResultCache.Add(cache_key, fta_res);
                }
            }

            // Modes 1 and 2 select lines 1 and 2; any other mode selects line 0
            if ((int)mode == 1) {
                fta_ret_index = 1;
            }
            else if ((int)mode == 2) {
                fta_ret_index = 2;
            }

            return GetSpecificTimeTAResult(fta_res,
                (int)fta_ret_index, (int)shift);
        }

        // ATR()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Program.MDouble GetStudyATR(Program.MString product, Program.MInt period
                , Program.MInt interval
                , Program.MInt shift)
        {
            FXTAResult fta_res;
            List<FXChartData> raw_chart_data_list;
            List<KeyValuePair<string, object>> study_params;
            AlgoTradeStudyKey cache_key;

            ConvertProductAndPeriod(ref product, ref period);

            raw_chart_data_list = GetRawChartDataList(
                (string)product, (int)period, 0);

            if (raw_chart_data_list == null) {
                return 0;
            }

            // For cache AlgoTradeStudyKey
            study_params = new List<KeyValuePair<string, object>>();
            // Only the interval varies per call. The averaging method is fixed in the Compute call
            // below, so it does not need a place in the key.
            study_params.Add(new KeyValuePair<string, object>("interval", (int)interval));

            cache_key = new AlgoTradeStudyKey((string)product, (int)period,
                AlgoTradeStudy.ATR, study_params);

            fta_res = GetCachedTAResult(cache_key);

            if (fta_res == null) {
                // The averaging method is always SIMPLE here, whatever the caller passes. This
                // keeps one key per product, period and interval.
                fta_res = FXTAStudyATR.Compute(raw_chart_data_list
                    , (int)interval, 0
                    , FXTAStudy.StudyMovingAverageMethod.SIMPLE
                    );

                if (fta_res != null) {
                    dictStudyResultCache.Add(cache_key, fta_res);
                }
            }

            return GetSpecificTimeTAResult(fta_res,
                0, (int)shift);
        }

        // AO()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Program.MDouble GetStudyAO(Program.MString product, Program.MInt period, Program.MInt shift)
        {
            FXTAResult fta_res;
            List<FXChartData> raw_chart_data_list;
            List<KeyValuePair<string, object>> study_params;
            AlgoTradeStudyKey cache_key;

            ConvertProductAndPeriod(ref product, ref period);

            raw_chart_data_list = GetRawChartDataList(
                (string)product, (int)period, 0);

            if (raw_chart_data_list == null) {
                return 0;
            }

            // For cache AlgoTradeStudyKey
            study_params = new List<KeyValuePair<string, object>>();

            // AO uses the same constant settings as AC, so the two share product, period and an
            // empty list. They are kept apart in the cache only by the study kind.
            cache_key = new AlgoTradeStudyKey((string)product, (int)period,
                AlgoTradeStudy.AO, study_params);

            fta_res = GetCachedTAResult(cache_key);

            if (fta_res == null) {
                // The constants match those in the AC call, but a different study type computes
                // the result.
                fta_res = FXTAStudyAO.Compute(raw_chart_data_list
                    , 5, 34, 0
                    );

                if (fta_res != null) {
                    dictStudyResultCache.Add(cache_key, fta_res);
                }
            }

            return GetSpecificTimeTAResult(fta_res,
                0, (int)shift);
        }

        // Bears_Power()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Program.MDouble GetStudyBearsPower(Program.MString product, Program.MInt period
                , Program.MInt interval
                , Program.MInt applied_price
                , Program.MInt shift)
        {
            FXTAResult fta_res;
            List<FXChartData> raw_chart_data_list;
            List<KeyValuePair<string, object>> study_params;
            AlgoTradeStudyKey cache_key;
            FXTAStudy.StudyCalculationPrice applied_price_value;

            ConvertProductAndPeriod(ref product, ref period);

            raw_chart_data_list = GetRawChartDataList(
                (string)product, (int)period, 0);

            if (raw_chart_data_list == null) {
                return 0;
            }

            // For cache AlgoTradeStudyKey
            study_params = new List<KeyValuePair<string, object>>();
            // Interval and the raw applied-price code make up the key, so a different price code
            // for the same interval gives a separate cache entry.
            study_params.Add(new KeyValuePair<string, object>("interval", (int)interval));
            study_params.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            cache_key = new AlgoTradeStudyKey((string)product, (int)period,
                AlgoTradeStudy.BearsPower, study_params);

            fta_res = GetCachedTAResult(cache_key);

            if (fta_res == null) {
                // The price code is converted only on a miss, just before the computation that
                // needs it.
                applied_price_value = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode((int)applied_price);

                // The interval and the converted price mode are the only caller settings that
                // reach this computation.
                fta_res = FXTAStudyBearPower.Compute(raw_chart_data_list
                    , (int)interval, 0
                    , applied_price_value
                    );

                if (fta_res != null) {
                    dictStudyResultCache.Add(cache_key, fta_res);
                }
            }

            return GetSpecificTimeTAResult(fta_res,
                0, (int)shift);
        }
        #endregion
    }
}
