/*
 * Computes Ichimoku, momentum and moving-average values for a product and period, or for a
 * caller-supplied array, and returns one value at a given bar offset. The product-based methods
 * first normalize product and period. They then build a study key from the study type and its
 * parameters and look the key up in the result cache. On a miss they compute from chart data and
 * add the result to dictStudyResultCache. Chart data is fetched only when shift is 0, so a nonzero
 * shift can be answered only from a result cached by an earlier call; otherwise it returns 0. The
 * array variants wrap each value in a temporary bar and compute on every call, with no caching.
 * The BWMFI and MFI methods only check parameters and return 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static AlgoTrade.Program;
using velveVan.FEModule.ChartModule;
using velveVan;
using teldaRex;
using jaldaNia;
using pelraTro.Data;
using pelraTro.Study;
using zalviVo;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTrade.BaseFunction.AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        /// <summary>
        /// iIchimoku
        /// </summary>
        public override MDouble GetStudyIchimoku(MString product, MInt period, MInt tenkan_sen, MInt kijun_sen, MInt senkou_span_b, MInt mode, MInt shift)
        {
            // Product and period are passed by reference and may be replaced, so this runs first
            // so that the cache key and the data fetch use the converted values.
            ConvertProductAndPeriod(ref product, ref period);
            

            // Get Study Parameter Key
            AlgoTradeStudyKey studyKey;
            List<KeyValuePair<string, object>> listParams;

            // Only the three line lengths go into the key, while mode and shift do not. One
            // computed result therefore serves all five lines at every offset.
            listParams = new List<KeyValuePair<string, object>>();
            listParams.Add(new KeyValuePair<string, object>("tenkan_sen", tenkan_sen));
            listParams.Add(new KeyValuePair<string, object>("kijun_sen", kijun_sen));
            listParams.Add(new KeyValuePair<string, object>("senkou_span_b", senkou_span_b));

            studyKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.Ichimoku, listParams);
            
            // Check whether request for recent chartdata
            List<FXChartData> listData;
            // Data is fetched only for the current bar. For any other shift the method relies on a
            // result already cached under the same key.
            if (shift == 0)
            {
                listData = this.GetRawChartDataList(product, period, 0);
            }
            else
            {
                listData = null;
            }

            FXTAResult resultStudy;
            int taBufferOffset;
            // A cache hit is used as is, even on a shift-0 call where fresh data was just fetched.
            resultStudy = this.GetCachedTAResult(studyKey);
            if (resultStudy == null)
            {
                if (listData != null)
                {
                    resultStudy = FXTAStudyIKH.Compute(listData, tenkan_sen, kijun_sen, senkou_span_b);
                    if (resultStudy == null)
                    {
                        // A failed computation caches nothing, so the next shift-0 call with the
                        // same key tries again.
                        return 0;
                    }
                    // The result is stored before the buffer lookup. Later calls with other modes
                    // or shifts then reuse it without recomputing.
                    this.dictStudyResultCache.Add(studyKey, resultStudy);
                }
                else
                {
                    // Not much we can do here.
                    return 0;
                }
            }
            // Any mode outside 1–5 falls to the default case and reads the tenkan line at offset
            // 0. For example, mode 6 returns the same value as mode 1.
            switch (mode)
            {
                case 1: // MODE_TENKANSEN
                default:
                    taBufferOffset = 0;
                    break;
                case 2: // MODE_KIJUNSEN
                    taBufferOffset = 1;
                    break;
                case 3: // MODE_SENKOUSPANA
                    taBufferOffset = 3;
                    break;
                case 4: // MODE_SENKOUSPANB
                    taBufferOffset = 4;
                    break;
                case 5: // MODE_CHIKOUSPAN
                    taBufferOffset = 2;
                    break;
            }

            // The study keeps its lines as tenkan, kijun, chikou, span A and span B, so the
            // modes do not follow the line order.
            return this.GetSpecificTimeTAResult(resultStudy, taBufferOffset, shift);
        }

        /// <summary>
        /// iBWMFI().
        /// </summary>
        public override MDouble GetStudyBWMFI_NotSupport(MString product, MInt period, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);

            // Both branches return 0. A mismatch differs only in setting _LastError to 4066 and
            // logging the product description and chart interval.
            if (!checkCommonParameters(product, period))
            {
                _LastError = 4066;
                OnLogMessage("Data is different from pre-set data (" + this.GetProductDesc() + " " + ChartInterval + ")");

                return 0;
            }
            return 0;
        }

        /// <summary>
        /// iMomentum().
        /// </summary>
        public override MDouble GetStudyMomentum(MString product, MInt period, MInt interval, MInt applied_price, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);

            // Get Study Parameter Key
            AlgoTradeStudyKey studyKey;
            List<KeyValuePair<string, object>> listParams;

            // The applied price is part of the key, so, for example, close-based and open-based
            // momentum with the same interval are cached as separate results.
            listParams = new List<KeyValuePair<string, object>>();
            listParams.Add(new KeyValuePair<string, object>("interval", interval));
            listParams.Add(new KeyValuePair<string, object>("applied_price", applied_price));

            studyKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.Momentum, listParams);

            // Check whether request for recent chartdata
            List<FXChartData> listData;
            // As with Ichimoku, a nonzero shift depends on an earlier shift-0 call having cached a
            // result under this key.
            if (shift == 0)
            {
                listData = this.GetRawChartDataList(product, period, 0);
            }
            else
            {
                listData = null;
            }

            FXTAResult resultStudy;
            FXTAStudy.StudyCalculationPrice applied_price_study;

            // The integer price code is mapped to the study's price enum. Codes outside 0–6 fall
            // back to Close, so applied_price 9 behaves like 0. Cases 4–6 select HL2, HLC3 and
            // WeightedClose.
            switch (applied_price)
            {
                case 0: // PRICE_CLOSE
                default:
                    applied_price_study = FXTAStudy.StudyCalculationPrice.Close;
                    break;
                case 1: // PRICE_OPEN
                    applied_price_study = FXTAStudy.StudyCalculationPrice.Open;
                    break;
                case 2: // PRICE_HIGH
                    applied_price_study = FXTAStudy.StudyCalculationPrice.High;
                    break;
                case 3: // PRICE_LOW
                    applied_price_study = FXTAStudy.StudyCalculationPrice.Low;
                    break;
                case 4: // PRICE_MEDIAN
                    applied_price_study = FXTAStudy.StudyCalculationPrice.HL2;
                    break;
                case 5: // PRICE_TYPICAL
                    applied_price_study = FXTAStudy.StudyCalculationPrice.HLC3;
                    break;
                case 6: // PRICE_WEIGHTED
                    applied_price_study = FXTAStudy.StudyCalculationPrice.WeightedClose;
                    break;
            }

            

            resultStudy = this.GetCachedTAResult(studyKey);
            if (resultStudy == null)
            {
                if (listData != null)
                {
                    // The middle argument is passed as a fixed 0.
                    resultStudy = FXTAStudyMOM.Compute(listData, interval, 0, applied_price_study);
                    if (resultStudy == null)
                    {
                        return 0;
                    }
                    this.dictStudyResultCache.Add(studyKey, resultStudy);
                }
                else
                {
                    // Not much we can do here.
                    return 0;
                }
            }

            // Momentum has a single output line, so the buffer offset is always 0.
            return this.GetSpecificTimeTAResult(resultStudy, 0, shift);
        }

        /// <summary> 
        /// iMoslVokemt（Array）.
        /// </summary>
        public override MDouble GetStudyMomentumOnArray(MDouble[] array, MInt total, MInt period, MInt shift)
        {
            // Each array element becomes a temporary bar with four zero fields and the element as
            // the last constructor argument. The momentum study computes over these bars in array
            // order.
            List<FXChartData> listData;
            listData = new List<FXChartData>();
            foreach (MDouble val in array)
            {
                listData.Add(new pelraTro.Data.FXTATempData(0d, 0d, 0d, 0d, val));
            }

            FXTAResult resultStudy;
            // Nothing is cached here, so every call recomputes over the whole array.
            resultStudy = FXTAStudyMOM.Compute(listData, period);
            if (resultStudy == null)
            {
                return 0;
            }

            return GetSpecificTimeTAResult(resultStudy, 0, shift);
        }

        /// <summary>
        /// iMFI(),
        /// </summary>
        [System.Obsolete]
        public override MDouble GetStudyMFI_NotSupport(MString product, MInt period, MInt interval, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);
            
            // As in GetStudyBWMFI_NotSupport, the check only decides whether an error is recorded
            // and logged; the method returns 0 either way.
            if (!checkCommonParameters(product, period))
            {
                _LastError = 4066;
                OnLogMessage("Data is different from pre-set data (" + this.GetProductDesc() + " " + ChartInterval + ")");

                return 0;
            }

            return 0;
        }

        /// <summary>
        /// iMA
        /// </summary>
        public override MDouble GetStudyMA(MString product, MInt period, MInt interval, MInt ma_shift, MInt ma_method, MInt applied_price, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);

            // Get Study Parameter Key
            AlgoTradeStudyKey studyKey;
            List<KeyValuePair<string, object>> listParams;

            listParams = new List<KeyValuePair<string, object>>();
            // ma_shift and ma_method are part of the key because the cached result already has the
            // shift applied and depends on the method. Requests that differ only in those values
            // must not share an entry.
            listParams.Add(new KeyValuePair<string, object>("interval", interval));
            listParams.Add(new KeyValuePair<string, object>("ma_shift", ma_shift));
            listParams.Add(new KeyValuePair<string, object>("ma_method", ma_method));
            listParams.Add(new KeyValuePair<string, object>("applied_price", applied_price));

            studyKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.MA, listParams);

            // Check whether request for recent chartdata
            List<FXChartData> listData;
            // Data is loaded only for shift 0. Older bars are read from a result cached by an
            // earlier current-bar call, or the method returns 0.
            if (shift == 0)
            {
                listData = this.GetRawChartDataList(product, period, 0);
            }
            else
            {
                listData = null;
            }




            FXTAResult resultStudy;
            FXTAStudy.StudyCalculationPrice applied_price_study;

            // This uses the same price-code mapping as GetStudyMomentum, with unknown codes
            // treated as Close.
            switch (applied_price)
            {
                case 0: // PRICE_CLOSE
                default:
                    applied_price_study = FXTAStudy.StudyCalculationPrice.Close;
                    break;
                case 1: // PRICE_OPEN
                    applied_price_study = FXTAStudy.StudyCalculationPrice.Open;
                    break;
                case 2: // PRICE_HIGH
                    applied_price_study = FXTAStudy.StudyCalculationPrice.High;
                    break;
                case 3: // PRICE_LOW
                    applied_price_study = FXTAStudy.StudyCalculationPrice.Low;
                    break;
                case 4: // PRICE_MEDIAN
                    applied_price_study = FXTAStudy.StudyCalculationPrice.HL2;
                    break;
                case 5: // PRICE_TYPICAL
                    applied_price_study = FXTAStudy.StudyCalculationPrice.HLC3;
                    break;
                case 6: // PRICE_WEIGHTED
                    applied_price_study = FXTAStudy.StudyCalculationPrice.WeightedClose;
                    break;
            }

            resultStudy = this.GetCachedTAResult(studyKey);
            if (resultStudy == null)
            {
                if (listData != null)
                {
                    // ma_method 2, and any value other than 0, 1 or 3, calls the same
                    // FXTAStudySMA.Compute as method 0. For example, ma_method 7 yields the
                    // simple-average result.
                    switch (ma_method)
                    {
                        // Simple Moving Average
                        case 0:
                            resultStudy = FXTAStudySMA.Compute(listData, interval, applied_price_study);
                            break;
                        // Exponential Moving Average
                        case 1:
                            // The EMA call passes the fixed arguments 0 and -1 ahead of the price
                            // selector.
                            resultStudy = FXTAStudyEMA.Compute(listData, interval, 0, -1, applied_price_study);
                            break;
                        // Smoothed Moving Average
                        case 2:
                        default:
                            resultStudy = FXTAStudySMA.Compute(listData, interval, applied_price_study);
                            break;
                        // Linear Weighted Moving Average
                        case 3:
                            resultStudy = FXTAStudyWMA.Compute(listData, interval, 0, applied_price_study);
                            break;
                    }
                    if (resultStudy == null)
                    {
                        return 0;
                    }

                    // The ma_shift offset is applied to the first result line before caching.
                    // Every later read of this key therefore sees the shifted series.
                    resultStudy.Shift(FXTAStudyResult.FXTAResultType.StudyResult0, -1, ma_shift);
                    this.dictStudyResultCache.Add(studyKey, resultStudy);
                }
                else
                {
                    // Not much we can do here.
                    return 0;
                }
            }

            // All four methods produce one line, read at offset 0 and the requested bar.
            return this.GetSpecificTimeTAResult(resultStudy, 0, shift);
        }

        /// <summary>
        /// iMA
        /// </summary>
        public override MDouble GetStudyMAOnArray(MDouble[] array, MInt total, MInt interval, MInt ma_shift, MInt ma_method, MInt shift)
        {
            // The array is wrapped the same way as in GetStudyMomentumOnArray, with each value as
            // the last field of a temporary bar. The total argument plays no part in the
            // computation.
            List<FXChartData> listData;
            listData = new List<FXChartData>();
            foreach (MDouble val in array)
            {
                listData.Add(new pelraTro.Data.FXTATempData(0d, 0d, 0d, 0d, val));
            }

            FXTAResult resultStudy;
            // The method dispatch matches GetStudyMA: 2 and unknown values use the simple average.
            // These calls take no price selector because each temporary bar carries only the one
            // value.
            switch (ma_method)
            {
                // Simple Moving Average
                case 0:
                    resultStudy = FXTAStudySMA.Compute(listData, interval);
                    break;
                // Exponential Moving Average
                case 1:
                    resultStudy = FXTAStudyEMA.Compute(listData, interval, 0, -1);
                    break;
                // Smoothed Moving Average
                case 2:
                default:
                    resultStudy = FXTAStudySMA.Compute(listData, interval);
                    break;
                // Linear Weighted Moving Average
                case 3:
                    resultStudy = FXTAStudyWMA.Compute(listData, interval);
                    break;
            }
            if (resultStudy == null)
            {
                return 0;
            }

            // The shift is applied to the freshly computed result. Nothing is cached, so each call
            // applies it again to a new result.
            resultStudy.Shift(FXTAStudyResult.FXTAResultType.StudyResult0, -1, ma_shift);
            return GetSpecificTimeTAResult(resultStudy, 0, shift);
        }

    }
}
