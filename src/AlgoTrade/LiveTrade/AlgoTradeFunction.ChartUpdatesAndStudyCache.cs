/*
 * Connects a trading program to live chart data and recalculates its custom indicator when new
 * bars arrive. requestChartDataBySymbolAndInterval subscribes once and blocks until
 * ChartDataDidUpdated reports a combined quote-and-chart update. That callback then calls
 * UpdateChart under a lock, and UpdateChart may run UpdateCustomIndicatorChart, which resizes the
 * indicator buffers, calls OnCalculate and passes the results back to the study. The other helpers
 * read leverage, the auto-settle level, raw chart lists and cached TA results, reporting failures
 * through _LastError. Input parameters are found and assigned by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using velveVan.FEModule;
using velveVan;
using zalviVo;
using belriNo;
using teldaRex;
using zalleVan.Common;
using velveVan.FEModule.ChartModule;
using pelraTro.Study;
using System.Windows.Forms.DataVisualization.Charting;
using System.Reflection;
using static AlgoTrade.Program;

namespace AlgoTrade.LiveTrade
{
    /// <summary>
    ///The Algo Trade Function.
    /// </summary>
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        /// <summary>
        /// Stores the market code (only when a product is given) and the interval on every call,
        /// but subscribes only on the first call. That call then blocks its thread, polling every
        /// 500 ms until ChartDataDidUpdated sets bRequestedChartUpdate. There is no timeout, so the
        /// wait never ends if no quote-and-chart update arrives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void requestChartDataBySymbolAndInterval(MString product, MInt iFXInterval)
        {
            if (product != null)
            {
                AlgoProductMarketCode = AlgoTradeHelper.GetMarketCodeBySymbol(product);
            }
            AlgoProductInterval = (int)(iFXInterval);

            if (!bChartDataDidRequested)
            {
                // Cleared before subscribing so that a flag left over from an earlier update
                // cannot end the wait below early.
                bRequestedChartUpdate = false;
                FEChartRequestManager.Instance.SubscribeChart(this, AlgoProductMarketCode, AlgoProductInterval, AlgoProductMaxBars, false);
                bChartDataDidRequested = true;
                while (!bRequestedChartUpdate)
                {
                    Thread.Sleep(500);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void requireProductChartUnsubsciptionByEA()
        {
            FEChartRequestManager.Instance.UnsubscribeChart(this);
        }

        /// <summary>
        /// Only QUOTE_AND_CHART_DATA_UPDATE is handled. Other update types change nothing and do
        /// not release the wait in requestChartDataBySymbolAndInterval.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChartDataDidUpdated(List<FXChartData> productChartList, ChartData rawChartData, bool fullUpdate, int smallestUpdateIndex, double price, int decimalPlace, FEChartRequestWorker.ChartDataUpdateType updateType)
        {
            if (updateType == FEChartRequestWorker.ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE)
            {
                // Serialises callbacks so that two updates cannot rewrite chartData and the
                // indicator buffers at the same time.
                lock (m_ChartDataDidUpdatedLock)
                {
                    // Set before UpdateChart, so the waiting request is released even when
                    // UpdateChart then ignores the data.
                    bRequestedChartUpdate = true;
                    UpdateChart(fullUpdate, rawChartData, productChartList, smallestUpdateIndex);
                }               
            }
        }

        /// <summary>
        /// Keeps an update only if its QS currency matches the selected product's QS description.
        /// Updates for any other symbol leave every field unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateChart(bool fullUpdate, ChartData data, List<FXChartData> dataPoints, int chartUpdateFrom)
        {
            if (data == null || dataPoints == null)
            {
                return;
            }

            if (SelectedProduct.sQSDescription == data.GetQSCurr())
            {
                chartData = data;
                this.latestProductChartList = dataPoints;
                this.isTickData = data.IsTick();
                // Quotes are reloaded while productChartList is still null or the program runs
                // with a chart. The indicator recalculates only after initialisation and while it
                // is attached to a chart.
                if (productChartList == null || AlgoTradeMode == AlgoTradeWrapper.AlgoTradeProgramType.RUN_WITH_CHART)
                {
                    ReloadCachedQuote();
                    if (bInitCompleted && CustomIndicator != null && CustomIndicator.IsAttachedToChart())
                    {
                        UpdateCustomIndicatorChart();
                    }
                }
            }
        }

        /// <summary>
        /// Runs one indicator pass. It copies the series arrays and registers the copies in
        /// reversedArray and originalTimeseriesArray. It then loads the chart into buffers, sizes
        /// each changing result buffer to the bar count and calls OnCalculate. Finally it hands the
        /// buffers to the study and unregisters the copies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateCustomIndicatorChart()
        {
            try
            {
                MInt bars;
                MInt prev_calculated;
                // Without ShiftLeft, the shifted list is the same productChartList reference, not
                // a copy.
                if (ShiftLeft == true)
                {
                    dataPointsShiftLeft = AppendShiftLeftData(productChartList, chartData.GetInterval(), chartData.GetDecimalPoint());
                }
                else
                {
                    dataPointsShiftLeft = productChartList;
                }

                // Read once, so the length used for resizing is the same bar count that
                // OnCalculate receives.
                bars = Bars;
                prev_calculated = Prev_calculated;

                MDateTime[] time;
                MDouble[] open;
                MDouble[] high;
                MDouble[] low;
                MDouble[] close;
                MDouble[] volume;

                // OnCalculate receives these copies, so writes into their slots do not reach Time,
                // Open or the other source arrays.
                time = new MDateTime[Time.Count()];
                open = new MDouble[Open.Count()];
                high = new MDouble[High.Count()];
                low = new MDouble[Low.Count()];
                close = new MDouble[Close.Count()];
                volume = new MDouble[Volume.Count()];

                Array.Copy(Time, time, Time.Count());
                Array.Copy(Open, open, Open.Count());
                Array.Copy(High, high, High.Count());
                Array.Copy(Low, low, Low.Count());
                Array.Copy(Close, close, Close.Count());
                Array.Copy(Volume, volume, Volume.Count());

                // Checked before anything is registered, so returning here leaves nothing to undo.
                if (SelectedProduct == null)
                {
                    return;
                }

                // The copies are registered with true and removed again after
                // AssignIndexBuffersToStudy.
                reversedArray.Add(time, true);
                reversedArray.Add(open, true);
                reversedArray.Add(high, true);
                reversedArray.Add(low, true);
                reversedArray.Add(close, true);
                reversedArray.Add(volume, true);

                LoadChartDataToBuffers(chartData, SelectedProduct.nDecimal.Value);

                for (int index = 0; index < m_resultSetList.Count; index++)
                {
                    if (m_resultSetList[index] != null)
                    {
                        MDouble[] outBuffer;
                        MDouble[] origianlBuffer;

                        // Both names start as the same array. Array.Resize replaces outBuffer only
                        // when the length changes, and the reference check below relies on that.
                        outBuffer = origianlBuffer = m_resultSetList[index];

                        System.Reflection.FieldInfo fieldInfo = GetChangingField(origianlBuffer);
                        if (fieldInfo != null)
                        {
                            // If bars is smaller than the buffer, Resize truncates it and the fill
                            // loop does nothing.
                            Array.Resize(ref outBuffer, (int)bars);
                            // The added bars hold the buffer's empty value (EMPTY_VALUE unless
                            // set) until OnCalculate computes them, so they are not drawn as 0.
                            List<double?> empty = CustomIndicator.GetEmptyValueList();
                            // Example: with a buffer of 98 slots and 100 bars, slots 98 and 99 get
                            // empty[index]. They get 0x7fffffff instead when that entry is null or
                            // the list has no entry at index. Because empty is indexed by
                            // result-set position, its order must match m_resultSetList.
                            for (int j = origianlBuffer.Length; j < outBuffer.Length; j++)
                                outBuffer[j] = index < empty.Count ? empty[index] ?? 0x7fffffff : 0x7fffffff;

                            // Moves the entry to the new array and keeps its value, because later
                            // lookups see only the new reference.
                            if (reversedArray.ContainsKey(origianlBuffer) && outBuffer != origianlBuffer)
                            {
                                reversedArray.Add(outBuffer, reversedArray[origianlBuffer]);
                                reversedArray.Remove(origianlBuffer);
                            }

                            // Points the indicator's own field at the resized array too; otherwise
                            // OnCalculate would still write into the old, shorter one.
                            m_resultSetList[index] = outBuffer;
                            fieldInfo.SetValue(caller, outBuffer);
                        }
                    }
                }

                originalTimeseriesArray.Add(time);
                originalTimeseriesArray.Add(open);
                originalTimeseriesArray.Add(high);
                originalTimeseriesArray.Add(low);
                originalTimeseriesArray.Add(close);
                originalTimeseriesArray.Add(volume);

                caller.OnCalculate(bars, prev_calculated, time, open, high, low, close, volume);

                // Runs after OnCalculate so the study receives freshly computed values, using
                // offset 0 and the chart's decimal places.
                AssignIndexBuffersToStudy(productChartList, dataPointsShiftLeft, 0, chartData.GetDecimalPoint());

                reversedArray.Remove(time);
                reversedArray.Remove(open);
                reversedArray.Remove(high);
                reversedArray.Remove(low);
                reversedArray.Remove(close);
                reversedArray.Remove(volume);

                originalTimeseriesArray.Remove(time);
                originalTimeseriesArray.Remove(open);
                originalTimeseriesArray.Remove(high);
                originalTimeseriesArray.Remove(low);
                originalTimeseriesArray.Remove(close);
                originalTimeseriesArray.Remove(volume);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Allocates AlgoProductMaxBars elements and fills them only for MODE_OPEN, taking that
        /// many open prices from bar 0. Other series indexes leave every element at its default.
        /// The return value is 0 in every case, and a null timeframe means 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayCopySeries<T>(out T[] array, MInt series_index, MString symbol, MInt? timeframe)
        {
            if (timeframe == null)
                timeframe = 0;

            array = new T[AlgoProductMaxBars];

            switch ((int)series_index)
            {
                case MODE_OPEN:
                    MDouble[] open = new MDouble[AlgoProductMaxBars];
                    CopyOpen( symbol,  timeframe.Value,  (MInt)0,  AlgoProductMaxBars,  out open);
                    Array.Copy(open, array, AlgoProductMaxBars);
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Looks up leverage for a side and size. A size of zero or less sets
        /// ERR_INVALID_TRADE_VOLUME and returns 0 without calling the lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble ProductLeverage(string sQSDescription, int nSide, decimal numSize)
        {
            Double? leverage;
            MDouble result;
            if (numSize <= 0)
            {
                _LastError = MTError.ERR_INVALID_TRADE_VOLUME;
                return (MDouble)0;
            }
            try
            {
                _LastError = MTError.ERR_NO_ERROR;
                leverage = FEModule.FEControlManager.GetProductLeverage(sQSDescription, nSide, numSize);
                // A null leverage makes .Value throw, which the catch turns into error 4106 and a
                // result of 0.
                result = (MDouble)leverage.Value;
            }
            catch (Exception)
            {
                _LastError = 4106;
                result = (MDouble)0;
            }
            return result;
        }

        /// <summary>
        /// Gets the product's strike point for the server trade date and time and returns -1 with
        /// _LastError 2 on failure. The market-code lookup runs outside the try, so exceptions from
        /// it reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble ProductAutoSettleLevel(string sQSDescription)
        {
            MDouble result;

            int nProductCode = FEModule.FEControlManager.GetMarketCode(sQSDescription);
            result = 0;
            try
            {
                int nBranchCode = FEModule.FEControlManager.BranchSetting.nBranchCode.Value;
                Task<double> TaskResult = MiscellaneousWorker.GetProductStrikePoint(FEModule.TradeManager.ControlManager, nBranchCode, nProductCode, FEModule.FEControlManager.ServerTradeDate.Value, FEModule.FEControlManager.CurrentServerTime);
                using (TaskResult)
                {
                    // Result blocks until the request finishes. A failed task throws an
                    // AggregateException, which the catch below also handles.
                    result = (double)TaskResult.Result;
                }
            }
            catch (Exception)
            {
                _LastError = 2;
                result = -1;
                return result;
            }

            _LastError = MTError.ERR_NO_ERROR;
            return result;
        }

        /// <summary>
        /// Empties the cache, so GetCachedTAResult returns null for every key until new results are
        /// stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecalculateCachedStudyResult()
        {
            dictStudyResultCache.Clear();
        }

        /// <summary>
        /// When checkCommonParameters fails, data for the requested symbol and interval comes from
        /// the request manager. Otherwise the program's own productChartList is used. With no data
        /// yet, it starts a subscription, sets error 4066, logs and returns null. A shift greater
        /// than the count makes GetRange throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<FXChartData> GetRawChartDataList(string product, int ifxInterval, MInt shift)
        {
            List<FXChartData> result = null;
            if (!checkCommonParameters(product, ifxInterval))
            {
                int marketCode = AlgoTradeHelper.GetMarketCodeBySymbol(product);
                List<FXChartData> ps = FEChartRequestManager.Instance.GetFXChartData(marketCode, ifxInterval);
                if (ps == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, marketCode, ifxInterval, AlgoProductMaxBars, true);
                    _LastError = 4066;
                    OnLogMessage(AlgoTradeHelper.GetCurrentMethod(2), "Data is different from pre-set data (" + GetProductDesc() + " " + ChartInterval + ")");
                    return result;
                }
                result = ps;
            }
            else
            {
                result = productChartList;
            }
            if (result == null)
                return null;
            if (shift > 0)
            {
                // Drops the last shift entries and returns a new list. Example: 500 bars with
                // shift 3 gives entries 0 to 496. With no shift, the shared list itself is
                // returned.
                return result.GetRange(0, (int)(result.Count() - shift));
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// dataIndex counts back from the end of the result set. Example: with 10 values, dataIndex
        /// 2 reads rawlist[7]. A missing set, an index beyond the data and a null value all give 0,
        /// the same as a real zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected MDouble GetSpecificTimeTAResult(FXTAResult taresult, int resultSetIndex, int dataIndex)
        {
            List<Double?> rawlist;
            int count;
            Double? value;
            if (taresult != null && taresult.resultSets.Count() > resultSetIndex)
            {
                rawlist = (taresult.resultSets)[resultSetIndex];
                count = rawlist.Count();
                if (dataIndex < count && count > 0)
                {
                    value = rawlist[count - dataIndex - 1];
                    return value.HasValue ? (Double)value.Value : 0;
                }
            }
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ConvertProductAndPeriod(ref MString product, ref MInt period)
        {
            // A period of 0 or less means the chart's own interval. Positive values are treated as
            // timeframes and converted to the interval scale.
            if (period <= 0)
                period = ChartInterval;
            else
                period = AlgoTradeHelper.MQLTimeframeToIFXInterval((int)period);
            if (product == null)
                product = SelectedProduct.sQSDescription;
        }

        /// <summary>
        /// Returns null on a miss, which callers can read as a cue to compute the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FXTAResult GetCachedTAResult(AlgoTradeStudyKey studyKey)
        {
            if (dictStudyResultCache.ContainsKey(studyKey))
            {
                return dictStudyResultCache[studyKey];
            }

            return null;
        }

        #region EA but not indicator
        /// <summary>
        /// Where is lazy, so each enumeration scans the fields of type again.
        /// </summary>
        private IEnumerable<FieldInfo> InputParameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Input parameters are the public instance fields marked with InputParameter.
                // Inherited attributes count as well.
                var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                return fields.Where(f => f.GetCustomAttributes(typeof(InputParameter), true).Length > 0);
            }
        }

        /// <summary>
        /// Sets the input parameter fields on program from parametersValue, matched by position in
        /// the order that input.Keys yields. Surplus values are ignored. Fields without a value are
        /// reassigned their current value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetInputParameters( IEnumerable<FieldInfo> inputParameters, params object[] parametersValue)
        {
            // Snapshots the current values first, so that unsupplied fields fall back to them.
            // Fields that are neither Int32 nor Double are read as strings.
            IDictionary<FieldInfo, MValue> input = inputParameters.ToDictionary(k => k, f =>
            {
                MValue indicatorParameterValue = null;
                if (typeof(Int32) == f.FieldType)
                {
                    indicatorParameterValue = (MInt)f.GetValue(program);
                }
                else if (typeof(Double) == f.FieldType)
                {
                    indicatorParameterValue = (MDouble)f.GetValue(program);
                }
                else
                {
                    indicatorParameterValue = (MString)f.GetValue(program);
                }
                return indicatorParameterValue;
            });

            IDictionary<string, MValue> parametersDictionary = new Dictionary<string, MValue>();
            int valueIndex = 0;
            MValue newValue = null;
            foreach (FieldInfo inputParameter in input.Keys)
            {
                if (parametersValue.Count() > valueIndex)
                {
                    object value = parametersValue[valueIndex++];
                    // Only int and double keep a numeric wrapper. Any other value, including float
                    // or long, becomes an MString via Convert.ToString, whatever the field's type.
                    if (value is int)
                    {
                        newValue = (MInt)Convert.ToInt32(value);
                    }
                    else if (value is double)
                    {
                        newValue = (MDouble)Convert.ToDouble(value);
                    }
                    else
                    {
                        newValue = (MString)Convert.ToString(value);
                    }
                }
                else
                {
                    newValue = input[inputParameter];
                }
                parametersDictionary.Add(inputParameter.Name, newValue);
                inputParameter.SetValue(program, newValue);
            }
        }
        #endregion
    }


}
