/*
 * Returns single bar values (low, open, time, volume) by shift, and finds the index of the lowest
 * value over a range, for either the algorithm's own chart or another product and period. Each
 * public method first normalises its arguments with ConvertProductAndPeriod. It then asks
 * checkCommonParameters whether they match the selected product and ChartInterval. On a match it
 * reads the inherited Low, Open, High, Close, Time or Volume arrays; otherwise it takes the bar
 * list from the shared FEChartRequestManager and reverses it, so index 0 is the list's last bar.
 * If that list is not yet held, the method subscribes this object to the chart, sets _LastError to
 * 4066 and returns -1; every other return sets _LastError to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlgoTrade.BaseFunction;

using velveVan.FEModule.ChartModule;

using zalviVo;
using belriNo;

using static AlgoTrade.Program;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
#region Get chart data
        /// <summary>
        /// Gets the low at a shift from the reversed bar order. For example, a list L0..L4 becomes
        /// L4..L0, so shift 0 gives L4, shift 4 gives L0 and shift 5 falls outside and returns -1.
        /// </summary>
        public override MDouble GetChartDataLow(MString product, MInt period, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);

            int marketCode;
            MDouble[] lowArray;

            // False means another product or interval was asked for, so the values must come from
            // the chart manager instead of the Low property.
            if (!checkCommonParameters(product, period))
            {
                marketCode = AlgoTrade.Helper.AlgoTradeHelper.GetMarketCodeBySymbol(product);
                List<FXChartData> chart;
                // Null means no bars are held yet for this market code and period; the branch
                // below requests them rather than waiting.
                chart = FEChartRequestManager.Instance.GetFXChartData(marketCode, (int)period);
                if (chart == null)
                {
                   // Registers this object as the IFEChartRequestCaller for the chart, passing
                   // AlgoProductMaxBars. The method still returns -1 now, so only a later call can
                   // read the data.
                   FEChartRequestManager.Instance.SubscribeChart(this, marketCode, (int)period, AlgoProductMaxBars, true);
                   _LastError = 4066;
                   OnLogMessage(AlgoTrade.Helper.AlgoTradeHelper.GetCurrentMethod(1), "Data is different from pre-set data (" + GetProductDesc() + " " + ChartInterval + ")");
                   return -1;
                }

                // Reversing makes index 0 the list's last bar, so that shift counts back from the
                // end of the list.
                lowArray = chart.Select(v => (MDouble)v.Low).Reverse().ToArray();
            }
            else lowArray = Low;

			int intShift = (int)shift;
            // Negative shifts and shifts past the end both return -1 with _LastError 0. Only the
            // missing-chart path above leaves a non-zero error.
            if (intShift < 0)
            {
                _LastError = 0;
                return -1;
            }
            if (intShift >= lowArray.Length)
            {
                _LastError = 0;
                return -1;    // 因為mtcilent 一樣咁返回-1 
            }

            _LastError = 0;
            return lowArray[intShift];
        }

        /// <summary>
        /// Returns an index, not a value: the position of the smallest element of the chosen series
        /// within the range, in the same reversed order as shifts. It returns -1 when the range is
        /// invalid or empty.
        /// </summary>
        public override MInt GetChartDataLowest(MString product, MInt period, MInt type, MInt? count, MInt? start)
        {
            ConvertProductAndPeriod(ref product, ref period);

            int marketCode;
            // This first fetch only confirms that the chart exists, and subscribes if it does not.
            // The later fetches in this method run only after a non-null result here.
            if (!checkCommonParameters(product, period))
            {
                marketCode = AlgoTrade.Helper.AlgoTradeHelper.GetMarketCodeBySymbol(product);
                List<FXChartData> chart;
                chart = FEChartRequestManager.Instance.GetFXChartData(marketCode, (int)period);
                if (chart == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, marketCode, (int)period, AlgoProductMaxBars, true);
                    _LastError = 4066;
                    OnLogMessage(AlgoTrade.Helper.AlgoTradeHelper.GetCurrentMethod(1), "Data is different from pre-set data (" + GetProductDesc() + " " + ChartInterval + ")");
                    return -1;
                }
            }

            // Stays -1 when no element beats the starting sentinel, for example when count is 0 or
            // negative and the loop body never runs.
            int result = -1;
            // With MODE_VOLUME the scan compares bar times rather than volumes. It returns the
            // index of the earliest time in the range.
            if (type == MODE_VOLUME)
            {
                MDateTime[] timeArray = null;
                if (!checkCommonParameters(product, period))
                {
                    marketCode = AlgoTrade.Helper.AlgoTradeHelper.GetMarketCodeBySymbol(product);
                    List<FXChartData> chart;
                    chart = FEChartRequestManager.Instance.GetFXChartData(marketCode, (int)period);
                    timeArray = chart.Select(v => new MDateTime(v.Timestamp / 1000.0)).Reverse().ToArray();
                }
                else timeArray = this.Time;

                // DateTime.MaxValue serves as the starting minimum, so any earlier bar time
                // replaces it.
                var min_time = (MDateTime)DateTime.MaxValue;
                // A null start makes both lifted comparisons false, so the check passes and the
                // scan begins at 0.
                if ((int?)start < 0 || (int?)start >= timeArray.Length)
                {
                    _LastError = 0;
                    return result;
                }

                // The scan stops at whichever comes first, the end of the array or start + count.
                // A null count scans to the end of the array. For example, start 2 and count 3 on
                // 10 bars scans indexes 2, 3 and 4.
                for (int i0 = start == null ? 0 : (int)start.Value, i = i0; i < timeArray.Length && (count == null || i < i0 + (int)count.Value); i++)
                {
                    // The strict comparison keeps the first index on ties. If indexes 3 and 5 hold
                    // the same earliest time, the result is 3.
                    if (timeArray[i].csDatetime.CompareTo(min_time.csDatetime) < 0)
                    {
                        min_time = timeArray[i];
                        result = i;
                    }
                }

                _LastError = 0;
                return result;
            }
            else
            {
                // double.MaxValue serves as the starting minimum, so the first price in range
                // below it becomes the first candidate.
                var min_value = (MDouble)double.MaxValue;
                MDouble[] priceArray = null;
                if (!checkCommonParameters(product, period))
                {
                    marketCode = AlgoTrade.Helper.AlgoTradeHelper.GetMarketCodeBySymbol(product);
                    List<FXChartData> chart;
                    chart = FEChartRequestManager.Instance.GetFXChartData(marketCode, (int)period);
                    // The type picks which reversed price series to scan. An unknown type only
                    // logs, leaving priceArray null.
                    switch ((int)type)
                    {
                        case MODE_OPEN:
                            priceArray = chart.Select(v => (MDouble)v.Open).Reverse().ToArray();
                            break;
                        case MODE_LOW:
                            priceArray = chart.Select(v => (MDouble)v.Low).Reverse().ToArray();
                            break;
                        case MODE_HIGH:
                            priceArray = chart.Select(v => (MDouble)v.High).Reverse().ToArray();
                            break;
                        case MODE_CLOSE:
                            priceArray = chart.Select(v => (MDouble)v.Close).Reverse().ToArray();
                            break;

                        default:
                            // No return here: the null priceArray makes the range check below
                            // return -1.
                            OnLogMessage("The type does not exist. Please pass a right type parameter.");
                            break;
                    }
                }
                else
                {
                    // This maps the type to the inherited arrays in the same way as for another
                    // chart.
                    switch ((int)type)
                    {
                        case MODE_OPEN:
                            priceArray = this.Open;
                            break;
                        case MODE_LOW:
                            priceArray = this.Low;
                            break;
                        case MODE_HIGH:
                            priceArray = this.High;
                            break;
                        case MODE_CLOSE:
                            priceArray = this.Close;
                            break;

                        default:
                            OnLogMessage("The type does not exist. Please pass a right type parameter.");
                            break;
                    }
                }

                // Besides start bounds, a null priceArray from an unknown type exits here with -1.
                // A null start passes, as in the time branch.
                if ((int?)start < 0 || priceArray == null || (int?)start >= priceArray.Length)
                {
                    _LastError = 0;
                    return result;
                }

                // For example, values [5, 3, 4, 3] with null start and null count scan all four.
                // The minimum is 3, first found at index 1, so the result is 1.
                for (int i0 = start == null ? 0 : (int)start.Value, i = i0; i < priceArray.Length && (count == null || i < i0 + (int)count.Value); i++)
                {
                    // The strict less-than keeps the earliest index among equal minimum prices.
                    if (priceArray[i] < min_value)
                    {
                        min_value = priceArray[i];
                        result = i;
                    }
                }

                _LastError = 0;
                return result;
            }

        }

        /// <summary>
        /// Same flow as GetChartDataLow, but for bar opens. It returns -1 for a missing chart or an
        /// out-of-range shift.
        /// </summary>
        public override MDouble GetChartDataOpen(MString product, MInt period, MInt shift)
        {
            // check & change the parameters' type
            ConvertProductAndPeriod(ref product, ref period);

            int marketCode;
            MDouble[] openArray;

            if (!checkCommonParameters(product, period))
            {
                marketCode = AlgoTrade.Helper.AlgoTradeHelper.GetMarketCodeBySymbol(product);
                List<FXChartData> chart;
                chart = FEChartRequestManager.Instance.GetFXChartData(marketCode, (int)period);
                if (chart == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, marketCode, (int)period, AlgoProductMaxBars, true);
                    _LastError = 4066;
                    OnLogMessage(AlgoTrade.Helper.AlgoTradeHelper.GetCurrentMethod(1), "Data is different from pre-set data (" + GetProductDesc() + " " + ChartInterval + ")");
                    return -1;
                }

                // Reversed so that shift 0 maps to the list's last bar, matching the inherited
                // Open array's indexing.
                openArray = chart.Select(v => (MDouble)v.Open).Reverse().ToArray();
            }
            else openArray = Open;   // call property once only

            // The shift is converted once to a plain int for both bound checks and the index.
            int intShift = (int)shift;
            if (intShift < 0)
            {
                _LastError = 0;
                return -1;
            }
            if (intShift >= openArray.Length)
            {
                _LastError = 0;
                return -1;    // 因為mtcilent 一樣咁返回-1
            }

            _LastError = 0;
            return openArray[intShift];
        }

        /// <summary>
        /// Same flow as the value getters, but it returns times. Every failure returns -1 cast to
        /// MDateTime.
        /// </summary>
        public override MDateTime GetChartDataTime(MString product, MInt period, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);

            int marketCode;
            MDateTime[] timeArray;

            if (!checkCommonParameters(product, period))
            {
                marketCode = AlgoTrade.Helper.AlgoTradeHelper.GetMarketCodeBySymbol(product);
                List<FXChartData> chart;
                chart = FEChartRequestManager.Instance.GetFXChartData(marketCode, (int)period);
                if (chart == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, marketCode, (int)period, AlgoProductMaxBars, true);
                    _LastError = 4066;
                    OnLogMessage(AlgoTrade.Helper.AlgoTradeHelper.GetCurrentMethod(1), "Data is different from pre-set data (" + GetProductDesc() + " " + ChartInterval + ")");
                    // Casting -1 to MDateTime gives time callers the same -1 marker that the value
                    // methods return.
                    return (MDateTime)(-1);
                }

                // Each Timestamp is divided by 1000.0 (floating point, so fractions are kept)
                // before building the MDateTime.
                timeArray = chart.Select(v => new MDateTime(v.Timestamp / 1000.0)).Reverse().ToArray();
            }
            else timeArray = Time;  // call property once only 

            int intShift = (int)shift;
            if (intShift < 0)
            {
                _LastError = 0;
                return (MDateTime)(-1);
            }
            // A shift equal to the bar count is already out of range: 10 bars allow shifts 0 to 9.
            if (intShift >= timeArray.Length)
            {
                _LastError = 0;
                return (MDateTime)(-1);
            }

            _LastError = 0;
            return timeArray[intShift];
        }

        /// <summary>
        /// Same flow as GetChartDataLow, but for bar volumes, returned as MDouble.
        /// </summary>
        public override MDouble GetChartDataVolume(MString product, MInt period, MInt shift)
        {
            ConvertProductAndPeriod(ref product, ref period);

            int marketCode;
            MDouble[] volumeArray;

            if (!checkCommonParameters(product, period))
            {
                marketCode = AlgoTrade.Helper.AlgoTradeHelper.GetMarketCodeBySymbol(product);
                List<FXChartData> chart;
                chart = FEChartRequestManager.Instance.GetFXChartData(marketCode, (int)period);
                if (chart == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, marketCode, (int)period, AlgoProductMaxBars, true);
                    _LastError = 4066;
                    OnLogMessage(AlgoTrade.Helper.AlgoTradeHelper.GetCurrentMethod(1), "Data is different from pre-set data (" + GetProductDesc() + " " + ChartInterval + ")");
                    return -1;
                }

                // Volumes are reversed like the prices, so shift 0 is the list's last bar.
                volumeArray = chart.Select(v => (MDouble)v.Volume).Reverse().ToArray();
            }
            else volumeArray = Volume; // call property once only 

            int intShift = (int)shift;
            if (intShift < 0)
            {
                _LastError = 0;
                return -1;
            }
            // Past-the-end shifts give -1 with no error code, the same as the other getters.
            if (intShift >= volumeArray.Length)
            {
                _LastError = 0;
                return -1;    // 因為mtcilent 一樣咁返回-1
            }

            _LastError = 0;
            return volumeArray[intShift];
        }
#endregion

#region private methods
        /// <summary>
        /// 檢查傳入的product、period和cAlgoTrade的parameter值是否一致
        /// product為空時使用cAlgoTrade對應的商品，period為0時使用cAlgoTrade的ChartInterval
        /// </summary>
        /// <returns>傳入的product、period和cAlgoTrade的parameter值是否一致
        /// 為true，表示一致
        /// 為false，表示不一致</returns>
        public bool checkCommonParameters(MString product, MInt period)
        {
            int newChartInterval;
            // A period of 0 falls back to ChartInterval, so period 0 always passes the interval
            // test.
            if (period == 0) newChartInterval = ChartInterval;
            else newChartInterval = (int)period;

            // 未傳入product，即使用cAlgoTrade對應的商品
            if (product.csString == null) product = (MString)SelectedProduct.sQSDescription;

            // Only a null csString is replaced; an empty but non-null string is compared as it is.
            // Any product other than the selected description returns false whatever the period.
            if (!(product == (MString)SelectedProduct.sQSDescription)) return false;

            // For example, with ChartInterval 15, periods 0 and 15 give true and period 60 gives
            // false. Reassigning product above changes only the local parameter, not the caller's
            // value.
            return newChartInterval == ChartInterval;
        }

#endregion
    }
}
