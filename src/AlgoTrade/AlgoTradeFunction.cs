/*
 * Supplies part of the live-trading function class: a signal-order list whose changes are pushed
 * to subscribers, several chart studies, and order counting and selection over the front-end
 * control manager's open and closed order lists. The chart studies all follow one path. They
 * normalize the product and period, fetch raw chart data, and build a key from product, period,
 * study and parameters. They then reuse a cached result or compute and store a new one, and
 * finally read one value at the requested shift. Order counting and selection report their outcome
 * through _LastError, and selection also sets SelectedOrder.
 */
using AlgoTrade.BaseFunction;
using AlgoTrade.LiveTrade;
using AlgoTrade.Helper;
using static AlgoTrade.Program;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using belriNo;
using zalviVo;
using pelraTro.Data;
using pelraTro.Study;
using belriNo.Abstractmodel;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;

namespace AlgoTrade
{
    namespace LiveTrade
    {
        public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
        {
            /// <summary>
            /// Subscribers are kept in _doSignalOrderDidChangedHandler, which AddSignalOrder and
            /// RemoveSignalOrder invoke with the whole current list rather than the single changed
            /// order.
            /// </summary>
            public event AlgoTradeSignalOrderDidChagnedHandler AlgoTradeSignalDidChanged
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                add
                {
                    _doSignalOrderDidChangedHandler += value;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                remove
                {
                    _doSignalOrderDidChangedHandler -= value;
                }
            }

            /// <summary>
            /// Created lazily on first access, so callers never get null. The same instance is
            /// handed to subscribers, so they see later changes through it.
            /// </summary>
            public List<FXConsolidateOrderModel> SignalOrderList
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    if (_signalOrderList == null)
                    {
                        _signalOrderList = new List<FXConsolidateOrderModel>();
                    }
                    return _signalOrderList;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool RemoveSignalOrder(FXConsolidateOrderModel order)
            {
                // List.Remove matches by Equals and removes only the first match, so one call
                // takes out at most one duplicate.
                bool result = SignalOrderList.Remove(order);
                // Subscribers are told only when something was actually removed. A miss returns
                // false without raising the event.
                if (result && _doSignalOrderDidChangedHandler != null)
                {
                    _doSignalOrderDidChangedHandler(SignalOrderList);
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void AddSignalOrder(FXConsolidateOrderModel order)
            {
                // Duplicates are not checked, so the same order can be added twice, and each add
                // raises the event.
                SignalOrderList.Add(order);
                if (_doSignalOrderDidChangedHandler != null)
                {
                    _doSignalOrderDidChangedHandler(SignalOrderList);
                }
            }

            public int TradeMode
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _tradeMode;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _tradeMode = value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override MDouble GetStudyStdDev(MString product, MInt period,
                MInt ma_period, MInt ma_shift, MInt ma_method,
                MInt applied_price, MInt shift)
            {
                AlgoTradeStudyKey key;
                List<FXChartData> chartData;
                List<KeyValuePair<string, object>> paraList;
                {
                    // Both arguments are rewritten by ref before use. The fetch and the cache key
                    // therefore see the normalized values, and two spellings of one chart share a
                    // cache entry.
                    ConvertProductAndPeriod(ref product, ref period);

                    chartData = GetRawChartDataList(product, period, 0);
                    // Missing chart data yields 0 and leaves the cache untouched, so a later call
                    // with data retries the computation.
                    if (chartData == null)
                    {
                        return 0;
                    }
                    // The key's parameter list holds every input that changes the stored series,
                    // including ma_shift, because the shift is baked into the result before it is
                    // cached. The read shift is left out because it only picks a bar.
                    paraList = new List<KeyValuePair<string, object>>();
                    paraList.Add(new KeyValuePair<string, object>("ma_period", ma_period));
                    paraList.Add(new KeyValuePair<string, object>("ma_shift", ma_shift));
                    paraList.Add(new KeyValuePair<string, object>("ma_method", ma_method));
                    paraList.Add(new KeyValuePair<string, object>("applied_price", applied_price));
                    key = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.StdDev, paraList);
                }

                FXTAResult result = this.GetCachedTAResult(key);
                if (result == null)
                {
                    FXTAStudy.StudyMovingAverageMethod ma_methodValue = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);

                    FXTAStudy.StudyCalculationPrice applied_priceValue = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);

                    // Runs only on a cache miss. The MQL-style mode numbers are first mapped to
                    // the study's own enums, so an unknown mode depends on how AlgoTradeHelper
                    // maps it.
                    result = FXTAStudySD.Compute(chartData, ma_period, 0, ma_methodValue, applied_priceValue);
                    if (result == null)
                    {
                        return 0;
                    }

                    // The whole stored series is shifted by ma_shift once, before caching, so
                    // cache hits come back already shifted and are never shifted again.
                    result.Shift(default(FXTAStudyResult.FXTAResultType), -1, ma_shift, null);
                    dictStudyResultCache.Add(key, result);
                }

                // Series 0 is read, and shift picks the bar within it.
                return this.GetSpecificTimeTAResult(result, 0, shift);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override MDouble GetStudyStdDevOnArray(MDouble[] array, MInt total,
                MInt ma_period, MInt ma_shift, MInt ma_method, MInt shift)
            {
                // Array-based values have no product or period to key on, so this path is never
                // cached and recomputes on every call.
                List<FXChartData> arrayChartData;

                {
                    MDouble price;
                    FXTATempData tempData;
                    {
                        arrayChartData = new List<FXChartData>();
                        {
                            foreach (MDouble arrayValue in array)
                            {
                                price = arrayValue;
                                // Each array element becomes one data point holding only the value
                                // as its last field, with the other four set to 0. Elements keep
                                // array order.
                                tempData = new FXTATempData(0, 0, 0, 0, (double)price);

                                arrayChartData.Add(tempData);
                            }
                        }
                    }
                }

                FXTAStudy.StudyMovingAverageMethod ma_methodValue = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);

                // The default price mode is used because each point carries just one value. The 0
                // argument matches the chart path.
                FXTAResult result = FXTAStudySD.Compute(arrayChartData, ma_period, 0,
                    ma_methodValue, default(FXTAStudy.StudyCalculationPrice));

                // A null result from Compute returns 0 before the shift, as on the chart path.
                if (result == null)
                {
                    return 0;
                }
                // Same shift as the chart path, applied to a result that is discarded after the
                // read.
                result.Shift(default(FXTAStudyResult.FXTAResultType), -1, ma_shift, null);

                return this.GetSpecificTimeTAResult(result, 0, shift);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override MDouble GetStudyStochastic(MString product, MInt period,
                MInt kperiod, MInt dperiod, MInt showing, MInt method,
                MInt price_field, MInt mode, MInt shift)
            {
                AlgoTradeStudyKey key;
                List<FXChartData> chartData;
                List<KeyValuePair<string, object>> paraList;
                {
                    ConvertProductAndPeriod(ref product, ref period);

                    chartData = GetRawChartDataList(product, period, 0);
                    if (chartData == null)
                    {
                        return 0;
                    }
                    paraList = new List<KeyValuePair<string, object>>();
                    paraList.Add(new KeyValuePair<string, object>("kperiod", kperiod));
                    paraList.Add(new KeyValuePair<string, object>("dperiod", dperiod));
                    paraList.Add(new KeyValuePair<string, object>("showing", showing));
                    paraList.Add(new KeyValuePair<string, object>("method", method));
                    // The key leaves out mode because mode only chooses which result series is
                    // read at the end. One cached computation therefore serves every mode for the
                    // same other parameters.
                    key = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.Stochastic, paraList);
                }

                FXTAResult result = this.GetCachedTAResult(key);
                if (result == null)
                {
                    FXTAStudy.StudyMovingAverageMethod methodValue = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(method);

                    // The stored result keeps several series, and mode later indexes into them.
                    result = FXTAStudyFSTO.Compute(chartData, kperiod, dperiod, showing, methodValue, 0);
                    if (result == null)
                    {
                        return 0;
                    }

                    dictStudyResultCache.Add(key, result);
                }

                // Unlike the other studies, the series index here comes from the caller as mode.
                return this.GetSpecificTimeTAResult(result, (int)mode, shift);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override MDouble GetStudyWPR(MString product, MInt period,
                MInt interval, MInt shift)
            {
                AlgoTradeStudyKey key;
                List<FXChartData> chartData;
                List<KeyValuePair<string, object>> paraList;
                {
                    ConvertProductAndPeriod(ref product, ref period);

                    chartData = GetRawChartDataList(product, period, 0);
                    if (chartData == null)
                    {
                        return 0;
                    }
                    paraList = new List<KeyValuePair<string, object>>();
                    paraList.Add(new KeyValuePair<string, object>("interval", interval));
                    // Only interval affects the result, so it is the sole parameter in the key.
                    key = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.WPR, paraList);
                }

                FXTAResult result = this.GetCachedTAResult(key);
                if (result == null)
                {
                    result = FXTAStudyWR.Compute(chartData, interval, 0);
                    if (result == null)
                    {
                        return 0;
                    }

                    dictStudyResultCache.Add(key, result);
                }

                return this.GetSpecificTimeTAResult(result, 0, shift);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override MInt GetOutstandingOrderCount()
            {
                // Any exception while reading the open-order list gives a count of 0 with
                // _LastError set to 2, so callers must check _LastError to tell an error from an
                // empty list.
                try
                {
                    MInt count = FEModule.FEControlManager.OpenOrderFXList.Count;
                    {
                        _LastError = 0;
                        return count;
                    }
                }
                catch (Exception)
                {
                    _LastError = 2;
                    return 0;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override MInt GetHistoricalOrderCount()
            {
                // _LastError is cleared before the read, and there is no try here, so an exception
                // from the closed list reaches the caller.
                _LastError = 0;

                return FEModule.FEControlManager.CloseOrderConsolidateList.Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override MBool SelectOrder(MInt index, MInt select, MInt? pool)
            {
                List<FXOrderConsolidate> orderList = FEModule.FEControlManager.OpenOrderFXList;
                // select 1 searches the open list by identifier. select 0 picks by position in the
                // pool. Any other value falls through to the failure at the end.
                if (select == (MDouble)1)
                {
                    int orderNR = (int)index;
                    // The index is tested against nOrder as given and against nTicket with its
                    // sign flipped. For example, index 5 matches nOrder 5 or nTicket -5, and index
                    // -5 matches nTicket 5. The first order matching either test wins.
                    int ticket = (int)((MInt)(-1) * (MDouble)index);
                    bool isFind = false;
                    foreach (FXOrderConsolidate order in orderList)
                    {
                        if ((order.nOrder.HasValue && order.nOrder == orderNR) ||
                            (order.nTicket.HasValue && order.nTicket == ticket))
                        {
                            this.SelectedOrder = order;
                            isFind = true;
                            break;
                        }
                    }

                    if (isFind)
                    {
                        _LastError = 0;
                        return true;
                    }
                    else
                    {
                        // A failed lookup also clears SelectedOrder, so a stale earlier selection
                        // is not left in place.
                        this.SelectedOrder = null;
                        _LastError = 4108;
                        return false;
                    }
                }
                else if (select == (MDouble)0)
                {
                    // A missing pool counts as pool 0, which selects from the open orders.
                    if (!pool.HasValue || (int)pool.Value == 0)
                    {
                        // The bounds check runs on the MDouble value before the int cast. With 3
                        // orders, index 3 or -1 is rejected, and 0 through 2 are accepted.
                        if (index >= (MDouble)orderList.Count || index < (MDouble)0)
                        {
                            this.SelectedOrder = null;
                            _LastError = 4108;
                            return false;
                        }

                        this.SelectedOrder = orderList[(int)index];
                        _LastError = 0;
                        return true;
                    }
                    else if ((int)pool.Value == 1)
                    {
                        // Pool 1 indexes the closed-order list instead, with the same bounds rule.
                        List<FXOrderConsolidateHistorical> historyOrderList = FEModule.FEControlManager.CloseOrderConsolidateList;
                        if (index >= (MDouble)historyOrderList.Count || index < (MDouble)0)
                        {
                            this.SelectedOrder = null;
                            _LastError = 4108;
                            return false;
                        }
                        this.SelectedOrder = historyOrderList[(int)index];
                        _LastError = 0;
                        return true;
                    }
                }

                // Reached for a select other than 0 or 1, or a pool other than 0 or 1. It fails
                // the same way a lookup miss does.
                this.SelectedOrder = null;
                _LastError = 4108;
                return false;
            }
        }

    }
}
