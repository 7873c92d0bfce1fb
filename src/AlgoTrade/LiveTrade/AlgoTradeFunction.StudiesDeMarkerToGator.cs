/*
 * Computes single values of the DeMarker, Envelopes, Fractals and Gator studies for the live-trade
 * script functions. Each chart-based getter first normalizes product and period and loads raw
 * chart data. It then builds a parameter list that, with the product, period and study kind, forms
 * the key into dictStudyResultCache. On a cache miss it computes the study and stores the result,
 * then reads one buffer at the requested shift through GetSpecificTimeTAResult. A missing data
 * list or a null compute result makes a getter return 0. The array variant wraps caller values
 * into temporary chart records and computes fresh on every call, without caching.
 */
using System.Collections.Generic;
using velveVan.FEModule.ChartModule;
using static AlgoTrade.Program;
using StudyResult = pelraTro.Study.FXTAResult;
using StudyParameters = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>>;
using zalviVo;
using pelraTro.Study;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using pelraTro.Data;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method, so it always runs as its own call
        /// frame; the same attribute is on every getter here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MDouble GetStudyDeMarker(MString product, MInt period, MInt interval, MInt shift)
        {
            List<FXChartData> sourceDatas;
            StudyParameters parameters;
            AlgoTradeStudyKey dictKey;
            FXTAResult studyResult;

            // Both arguments are passed by ref, so the converted product and period are what the
            // data fetch and the cache key below use; building the key before this call would
            // store results under unconverted names.
            ConvertProductAndPeriod(ref product, ref period);

            //取得歷史資料
            sourceDatas = GetRawChartDataList(product, period, 0);
            // With no chart data the caller gets 0, which cannot be told apart from a genuine
            // study value of 0.
            if (sourceDatas == null) return 0;

            //設定必要參數
            parameters = new StudyParameters();
            // The interval is cast to a plain int before it goes into the key parameters, so
            // different intervals produce different keys.
            parameters.Add(new KeyValuePair<string, object>("interval", (int)interval));

            //尋找快取
            dictKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.DeMarker, parameters);
            studyResult = GetCachedTAResult(dictKey);
            // On a cache hit the stored result is reused as is; DeMarker has a single line, so
            // buffer 0 is always read.
            if (studyResult != null) return GetSpecificTimeTAResult(studyResult, 0, shift);

            //計算技術指標
            studyResult = FXTAStudyDeMarker.Compute(sourceDatas, interval);
            if (studyResult != null)
            {
                // The result is stored only after a non-null compute, so a failed compute is
                // simply attempted again on the next call.
                dictStudyResultCache.Add(dictKey, studyResult);
            }
            else return 0;

            //回傳指定位置的資料
            return GetSpecificTimeTAResult(studyResult, 0, shift);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MDouble GetStudyEnvelopes(MString product, MInt period, MInt interval, MInt ma_method, MInt ma_shift, MInt applied_price, MDouble deviation,
            MInt mode, MInt shift)
        {
            List<FXChartData> sourceDatas;
            StudyParameters parameters;
            AlgoTradeStudyKey dictKey;
            FXTAResult studyResult;

            ConvertProductAndPeriod(ref product, ref period);

            //取得歷史資料
            sourceDatas = GetRawChartDataList(product, period, 0);
            if (sourceDatas == null) return 0;

            //設定必要參數
            parameters = new StudyParameters();
            // ma_shift, applied_price and deviation join the key because each one changes the
            // computed or shifted buffers.
            parameters.Add(new KeyValuePair<string, object>("interval", (int)interval));
            parameters.Add(new KeyValuePair<string, object>("ma_method", (int)ma_method));
            parameters.Add(new KeyValuePair<string, object>("ma_shift", (int)ma_shift));
            parameters.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));
            parameters.Add(new KeyValuePair<string, object>("deviation", (double)deviation));

            //尋找快取
            dictKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.Envelopes, parameters);
            studyResult = GetCachedTAResult(dictKey);
            if (studyResult == null)
            {
                //設定參數調整
                FXTAStudy.StudyCalculationPrice appliedPrice;
                FXTAStudy.StudyMovingAverageMethod Method;
                // The price and averaging modes arrive as MQL-style numbers and are mapped to the
                // study enums only on a cache miss.
                appliedPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                Method = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);

                //計算技術指標
                studyResult = FXTAStudyEnvelopes.Compute(sourceDatas, interval, deviation, 0, appliedPrice, Method);
                if (studyResult != null)
                {
                    // The shift is applied before caching, so the cached result is already shifted
                    // and a later hit must not shift it again.
                    studyResult.Shift(FXTAStudyResult.FXTAResultType.Foundation, -1, ma_shift, null); //多做位移[ma_shift],是希望第一次執行也可以得到正確的資料
                    dictStudyResultCache.Add(dictKey, studyResult);
                }
                else return 0;
            }

            int m;
            // Mode 1 reads buffer 0 and mode 2 reads buffer 1; any other mode, including 0, falls
            // back to buffer 0. For example, mode 2 with shift 3 reads buffer 1 at shift 3.
            switch ((int)mode)
            {
                case 1:
                    m = 0;
                    break;
                case 2:
                    m = 1;
                    break;
                default:
                    m = 0;
                    break;
            }

            //回傳指定位置的資料
            return GetSpecificTimeTAResult(studyResult, m, shift);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MDouble GetStudyEnvelopesOnArray(MDouble[] array, MInt total, MInt interval, MInt ma_method, MInt ma_shift, MDouble deviation, MInt mode,
            MInt shift)
        { // 由於 ea 只有在執行時才能得到最新的資料，所以此函式在執行時工作流程就是每次都先直接進行計算(也就是不進行 cache)
            // Nothing here is cached, because the caller's array can change between calls.
            List<FXChartData> data;
            MDouble value;
            FXTATempData fxData;
            FXTAStudy.StudyMovingAverageMethod method;
            FXTAResult ret;

            data = new List<FXChartData>();
            // Every element of the array is wrapped, whatever its length; each record holds four
            // zeros followed by the element's value.
            for (int i = 0; i < array.Length; i++)
            {
                value = array[i];
                fxData = new FXTATempData(0, 0, 0, 0, (double)value);
                data.Add(fxData);
            }

            // Only the averaging method is mapped; the price mode is passed as the enum's default,
            // since each record carries a single value.
            method = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);
            // As in GetStudyEnvelopes, a null compute result returns 0 before Shift is called on
            // it.
            ret = FXTAStudyEnvelopes.Compute(data, interval, deviation, 0, default(FXTAStudy.StudyCalculationPrice), method);
            if (ret == null) return 0;
            // The shift is applied on every call, because each result here is freshly computed.
            ret.Shift(FXTAStudyResult.FXTAResultType.Foundation, -1, ma_shift, null);

            int m;
            // This uses the same mode mapping as GetStudyEnvelopes: 2 selects buffer 1, and every
            // other mode selects buffer 0.
            switch ((int)mode)
            {
                case 1:
                    m = 0;
                    break;
                case 2:
                    m = 1;
                    break;
                default:
                    m = 0;
                    break;
            }

            return GetSpecificTimeTAResult(ret, m, shift);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MDouble GetStudyFractals(MString product, MInt period, MInt mode, MInt shift)
        {
            List<FXChartData> sourceDatas;
            List<KeyValuePair<string, object>> parameters;
            AlgoTradeStudyKey dictKey;
            FXTAResult studyResult;

            ConvertProductAndPeriod(ref product, ref period);

            //取得歷史資料
            sourceDatas = GetRawChartDataList(product, period, 0);
            if (sourceDatas == null) return 0;

            // Fractals takes no settings, so the key differs only by product, period and study
            // kind.
            parameters = new StudyParameters();

            //尋找快取
            dictKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.Fractals, parameters);
            studyResult = GetCachedTAResult(dictKey);
            if (studyResult == null)
            {
                //計算技術指標
                studyResult = FXTAStudyFractals.Compute(sourceDatas);
                if (studyResult != null)
                {
                    dictStudyResultCache.Add(dictKey, studyResult);
                }
                else return 0;
            }

            int m;
            // Mode 1 selects buffer 0 and mode 2 selects buffer 1; unknown modes read buffer 0.
            switch ((int)mode)
            {
                case 1:
                    m = 0;
                    break;
                case 2:
                    m = 1;
                    break;
                default:
                    m = 0;
                    break;
            }

            //回傳指定位置的資料
            return GetSpecificTimeTAResult(studyResult, m, shift);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override MDouble GetStudyGator(MString product, MInt period, MInt jaw_period, MInt jaw_shift, MInt teeth_period, MInt teeth_shift, MInt lips_period, MInt lips_shift,
            MInt ma_method, MInt applied_price, MInt mode, MInt shift)
        {
            List<FXChartData> sourceDatas;
            StudyParameters parameters;
            AlgoTradeStudyKey dictKey;
            FXTAResult studyResult;
            FXTAStudy.StudyCalculationPrice studyCalculationPrice;
            FXTAStudy.StudyMovingAverageMethod studyMovingAverageMethod;

            ConvertProductAndPeriod(ref product, ref period);

            //取得歷史資料
            sourceDatas = GetRawChartDataList(product, period, 0);
            if (sourceDatas == null) return 0;

            //設定必要參數
            parameters = new StudyParameters();
            // All three line periods and shifts, plus method and price, go into the key, so
            // changing any one of them creates a separate cache entry.
            parameters.Add(new KeyValuePair<string, object>("jaw_period", (int)jaw_period));
            parameters.Add(new KeyValuePair<string, object>("jaw_shift", (int)jaw_shift));
            parameters.Add(new KeyValuePair<string, object>("teeth_period", (int)teeth_period));
            parameters.Add(new KeyValuePair<string, object>("teeth_shift", (int)teeth_shift));
            parameters.Add(new KeyValuePair<string, object>("lips_period", (int)lips_period));
            parameters.Add(new KeyValuePair<string, object>("lips_shift", (int)lips_shift));
            parameters.Add(new KeyValuePair<string, object>("ma_method", (int)ma_method));
            parameters.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            //尋找快取
            dictKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.Alligator, parameters);
            studyResult = GetCachedTAResult(dictKey);
            if (studyResult == null)
            {
                //設定參數調整
                studyCalculationPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                studyMovingAverageMethod = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);

                //計算技術指標
                studyResult = FXTAStudyAlligator.Compute(sourceDatas, jaw_period, jaw_shift, teeth_period, teeth_shift, lips_period, lips_shift, 0, studyMovingAverageMethod, studyCalculationPrice);
                if (studyResult != null)
                {
                    dictStudyResultCache.Add(dictKey, studyResult);
                }
                else return 0;
            }

            //回傳指定位置的資料
            switch ((int)mode)
            {
                // Mode 1 returns buffer 0 at the requested shift.
                case 1:  // [enum number] see: ENUM_GATOR_LINE
                    return GetSpecificTimeTAResult(studyResult, 0, shift); // for upper line, see FXTAStudyAlligator.ComputeCore
                // Mode 2 returns buffer 1 at the requested shift.
                case 2: // [enum number] see: ENUM_GATOR_LINE
                    return GetSpecificTimeTAResult(studyResult, 1, shift); // for lower line, see FXTAStudyAlligator.ComputeCore
            }

            // Any mode other than 1 or 2 returns buffer 0, the same value as mode 1.
            return GetSpecificTimeTAResult(studyResult, 0, shift);
        }
    }
}
