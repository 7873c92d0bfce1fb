/*
 * Serves the live-trading side of the algorithm runtime. It reports fixed mode flags, reads the
 * current quote from the trade manager's latest quote map, and reads static product settings from
 * the control manager's product parameters. It also copies open, high, low and close series. The
 * time-based copy overloads turn times into bar shifts through GetChartDataBarsShift and then hand
 * a start shift and a count to CopyPrice with a MODE_* constant. CheckCopyData checks a start
 * position and count, returning null when they are valid.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuoteClient;
using AlgoTrade.BaseFunction;
using static AlgoTrade.Program;
using belriNo;
using belriNo.Abstractmodel;
using velveVan;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using jaldaNia;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        #region Information
        public override MBool IsOptimizingMode()
        {
            // Unlike IsStopped and IsTestingMode, this query also clears _LastError to 0 as a side
            // effect.
            _LastError = 0;
            return false;
        }

        public override MBool IsStopped()
        {
            return false;
        }

        public override MBool IsTestingMode()
        {
            return false;
        }

        public override MBool IsAllowingTrade()
        {
            // Trading is always reported as allowed, and _LastError is cleared to 0 just as in
            // IsOptimizingMode.
            _LastError = 0;
            return true;
        }

        public override MInt GetUninitReason()
        {
            return 0;
        }
        #endregion

        #region Market information
        /// <summary>
        /// Type selects the source: values up to 10 read the live quote and values above 10 read
        /// product parameters. Any type not matched in its switch gives 0; for example, 3 or 15
        /// both return 0.
        /// </summary>
        public override Program.MDouble GetCurrentQuote(MString product, MInt type)
        {
            if (type <= 10)
            {
                IDictionary<string, QuotePriceUpdate> priceList = null;

                // A failure while reading the map is logged and treated as having no quotes, so
                // the call returns 0 instead of throwing.
                try
                {
                    priceList = FEModule.TradeManager.LatestQuoteMap;
                }
                catch (Exception ex)
                {
                    Lanvibex.Logger.Log(EventLogLevel.Error, ex.Message, ex);
                }

                if (priceList == null)
                {
                    return 0;
                }

                QuotePriceUpdate quoteObj;
                // A product that is missing from the quote map gives 0, the same result as a
                // missing map.
                if (priceList.TryGetValue(product.Value, out quoteObj))
                {   //擇進場價 1-bid 2-ask 買Ask 賣bid
                    switch (type.Value)
                    {
                        case 1:
                            return Convert.ToDouble(quoteObj.GetBidValue());
                        case 2:
                            return Convert.ToDouble(quoteObj.GetAskValue());
                        case 5:
                            return (double)quoteObj.MedianPrice;
                        case 9:
                            return (double)quoteObj.TypicalPrice;
                        case 10:
                            return (double)quoteObj.WeightedPrice;
                    }
                }

                return 0;
            }

            // An unknown product name gives a null product and a result of 0.
            var productParam = FEModule.FEControlManager.GetProductParam(FEModule.User.bAgent ? "" : FEModule.User.sUserCode, product.Value);
            if (productParam == null)
            {
                return 0;
            }

            switch (type.Value)
            {
                case 11:
                    // This scales the integer minimum change by the decimal count; for example,
                    // nMinChange 5 with nDecimal 2 gives 5 × 10^-2 = 0.05.
                    return productParam.nMinChange.Value * Math.Pow(10d, -productParam.nDecimal.Value);
                case 12:
                    return productParam.nDecimal.Value;
                case 13:
                    return productParam.nPriceSpread.Value;
                case 14:
                    return productParam.nPriceStopVariationLimit.Value;
                case 16:
                // Both 16 and 17 return the raw nMinChange without decimal scaling, unlike case
                // 11.
                case 17:
                    return productParam.nMinChange.Value;
                case 22:
                    int[] tradableStates = { 2, 3 };
                    // The result is true only when nTradability is 2 or 3; every other state gives
                    // false.
                    return tradableStates.Contains(productParam.nTradability.Value);
                case 23:
                    return (double)productParam.numMinTrade.Value;
                case 24:
                    return (double)productParam.numMinTradeMultiple.Value;
            }

            return 0;
        }

        public override MDateTime GetLocalTimeNow()
        {
            // This reads the local machine clock, not any server or quote time.
            return DateTime.Now;
        }
        #endregion

        #region Historical Data

        /// <summary>
        /// The getter reads the flag without taking the lock; only the setter synchronizes.
        /// </summary>
        internal bool bInitCompleted
        {
            get
            {
                return _bInitCompleted;
            }

            set
            {
                // The flag change and the indicator refresh run together under
                // m_ChartDataDidUpdatedLock, so chart-update code that takes the same lock cannot
                // slip in between them.
                lock (m_ChartDataDidUpdatedLock)
                {
                    _bInitCompleted = value;
                    // The refresh happens only when the flag becomes true and a custom indicator
                    // exists. Properties are applied before the chart update so that the update
                    // uses them.
                    if (value && CustomIndicator != null)
                    {
                        SetIndicatorProperties();
                        UpdateCustomIndicatorChart();
                    }
                }
            }
        }


        public override MInt CopyOpen(MString product, MInt period, MInt start_pos, MInt count, out MDouble[] open_array)
        {
            // Position-based overloads pass start_pos and count straight to CopyPrice, changing
            // only the mode constant.
            return CopyPrice(product, period, start_pos, count, out open_array, MODE_OPEN);
        }

        public override MInt CopyOpen(MString product, MInt period, MDateTime start_time, MInt count, out MDouble[] open_array)
        {
            // The start time is converted to a bar shift, and count bars are then copied from that
            // shift.
            var start = GetChartDataBarsShift(product, period, start_time, false);
            return CopyPrice(product, period, start, count, out open_array, MODE_OPEN);
        }

        public override MInt CopyOpen(MString product, MInt period, MDateTime start_time, MDateTime stop_time, out MDouble[] open_array)
        {
            MDateTime start;
            MDateTime stop;
            // The two times are swapped when given in reverse, so start is always the earlier time
            // and stop the later one.
            if (start_time.csDatetime.CompareTo(stop_time.csDatetime) > 0)
            {
                stop = start_time;
                start = stop_time;
            }
            else
            {
                start = start_time;
                stop = stop_time;
            }
            var shiftOfStop = GetChartDataBarsShift(product, period, stop, false);
            var shiftOfStart = GetChartDataBarsShift(product, period, start, false, -1);
            // The later time maps to the smaller shift, so copying starts there. For example, a
            // stop shift of 3 and a start shift of 10 copy from shift 3 with a count of 10 - 3 + 1
            // = 8, both ends included.
            return CopyPrice(product, period, shiftOfStop, (shiftOfStart - shiftOfStop) + 1, out open_array, MODE_OPEN);
        }

        public override MInt CopyHigh(MString product, MInt period, MInt start_pos, MInt count, out MDouble[] high_array)
        {
            return CopyPrice(product, period, start_pos, count, out high_array, MODE_HIGH);
        }

        public override MInt CopyHigh(MString product, MInt period, MDateTime start_time, MInt count, out MDouble[] high_array)
        {
            var start = GetChartDataBarsShift(product, period, start_time, false);
            return CopyPrice(product, period, start, count, out high_array, MODE_HIGH);
        }

        public override MInt CopyHigh(MString product, MInt period, MDateTime start_time, MDateTime stop_time, out MDouble[] high_array)
        {
            MDateTime start;
            MDateTime stop;
            // Same ordering as in CopyOpen: the later of the two times becomes stop.
            if (start_time.csDatetime.CompareTo(stop_time.csDatetime) > 0)
            {
                stop = start_time;
                start = stop_time;
            }
            else
            {
                start = start_time;
                stop = stop_time;
            }
            var shiftOfStop = GetChartDataBarsShift(product, period, stop, false);
            var shiftOfStart = GetChartDataBarsShift(product, period, start, false, -1);
            // The count includes both end bars, as in the other range overloads.
            return CopyPrice(product, period, shiftOfStop, (shiftOfStart - shiftOfStop) + 1, out high_array, MODE_HIGH);
        }

        public override MInt CopyLow(MString product, MInt period, MInt start_pos, MInt count, out MDouble[] low_array)
        {
            return CopyPrice(product, period, start_pos, count, out low_array,MODE_LOW);
        }

        public override MInt CopyLow(MString product, MInt period, MDateTime start_time, MInt count, out MDouble[] low_array)
        {
            var start = GetChartDataBarsShift(product, period, start_time, false);
            return CopyPrice(product, period, start, count, out low_array, MODE_LOW);
        }

        public override MInt CopyLow(MString product, MInt period, MDateTime start_time, MDateTime stop_time, out MDouble[] low_array)
        {
            MDateTime start;
            MDateTime stop;
            // Same ordering as in CopyOpen: the later of the two times becomes stop.
            if (start_time.csDatetime.CompareTo(stop_time.csDatetime) > 0)
            {
                stop = start_time;
                start = stop_time;
            }
            else
            {
                start = start_time;
                stop = stop_time;
            }
            var shiftOfStop = GetChartDataBarsShift(product, period, stop, false);
            var shiftOfStart = GetChartDataBarsShift(product, period, start, false, -1);
            // The count includes both end bars, as in the other range overloads.
            return CopyPrice(product, period, shiftOfStop, (shiftOfStart - shiftOfStop) + 1, out low_array, MODE_LOW);
        }

        public override MInt CopyClose(MString product, MInt period, MInt start_pos, MInt count, out MDouble[] close_array)
        {
            return CopyPrice(product, period, start_pos, count, out close_array, MODE_CLOSE);
        }

        public override MInt CopyClose(MString product, MInt period, MDateTime start_time, MInt count, out MDouble[] close_array)
        {
            var start = GetChartDataBarsShift(product, period, start_time, false);
            return CopyPrice(product, period, start, count, out close_array, MODE_CLOSE);
        }

        public override MInt CopyClose(MString product, MInt period, MDateTime start_time, MDateTime stop_time, out MDouble[] close_array)
        {
            MDateTime start;
            MDateTime stop;
            // Same swap as the other range overloads, with the two assignments written in the
            // opposite order.
            if (start_time.csDatetime.CompareTo(stop_time.csDatetime) > 0)
            {
                start = stop_time;
                stop = start_time;
            }
            else
            {
                start = start_time;
                stop = stop_time;
            }
            var shiftOfStop = GetChartDataBarsShift(product, period, stop, false);
            var shiftOfStart = GetChartDataBarsShift(product, period, start, false, -1);
            // The count includes both end bars, as in the other range overloads.
            return CopyPrice(product, period, shiftOfStop, (shiftOfStart - shiftOfStop) + 1, out close_array, MODE_CLOSE);
        }

        /// <summary>
        /// Returns null when the request is valid. Otherwise it sets _LastError to 4051 and returns
        /// a message, and the checks run in the order listed, so only the first failure is
        /// reported.
        /// </summary>
        private string CheckCopyData(MString product, MInt period, MInt start_pos, MInt count)
        {
            if (start_pos < 0)
            {
                _LastError = 4051;
                return "Start index < 0";
            }

            // A count of zero is rejected along with negative counts, so an empty copy is never
            // valid.
            if (count <= 0)
            {
                _LastError = 4051;
                return "Count <= 0";
            }

            // The end bound is exclusive of AlgoProductMaxBars; with a limit of 1000, start 990
            // and count 10 give 1000 and fail, while count 9 passes.
            if ((start_pos + count) >= AlgoProductMaxBars)
            {
                _LastError = 4051;
                return "Count exceed max. data: " + DEFAULT_MAX_BARS;
            }

            return null;
        }
        #endregion Historical Data
    }
}
