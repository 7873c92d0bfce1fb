/*
 * Copies windows of candle data (bar time, open, low, high, close) for a product and period into
 * output arrays. Each position-based method first checks the request with CheckCopyData and
 * rewrites product and period through ConvertProductAndPeriod. It then reads either this
 * instance's own series arrays, when checkCommonParameters accepts the pair, or a list held by the
 * FEChartRequestManager singleton, reversed before indexing. When that list is absent, a chart
 * subscription is started, _LastError is set to 4066 and -1 is returned with an empty array, so
 * callers can retry later. The time-based overloads turn times into positions with
 * GetChartDataBarsShift and delegate to the position-based overloads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System;
using zalviVo;
using velveVan.FEModule.ChartModule;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using MInt = AlgoTrade.Program.MInt;
using MString = AlgoTrade.Program.MString;
using MDouble = AlgoTrade.Program.MDouble;
using MDateTime = AlgoTrade.Program.MDateTime;
using MRates = AlgoTrade.Program.MRates;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        #region ローソクチャートデータ取得
        /// <summary>
        /// Returns one price series chosen by type: 0 open, 1 low, 2 high, 3 close. The result
        /// starts at start_pos and may be shorter than count when the series ends first. The return
        /// value is that length, or -1 on a rejected request or pending history.
        /// </summary>
        private MInt CopyPrice(MString product, MInt period, MInt start_pos, MInt count, out MDouble[] price_array, MInt type)
        {
            String err_message = CheckCopyData(product, period, start_pos, count);
            if (err_message != null)
            {
                OnLogMessage(err_message);
                price_array = new MDouble[0];
                return (-1);
            }

            MDouble[] prices = null;
            // Product and period are rewritten in place before the source is chosen, so the branch
            // test and the market-code lookup both see the rewritten values.
            ConvertProductAndPeriod(ref product, ref period);
            // When the pair is accepted here, this instance's own arrays are used directly,
            // without the reversal applied to the manager's list.
            if (checkCommonParameters(product, period))
            {
                switch ((Int32)type)
                {
                    case 0:
                        prices = Open;
                        break;
                    case 1:
                        prices = Low;
                        break;
                    case 2:
                        prices = High;
                        break;
                    case 3:
                        prices = Close;
                        break;
                }
            }
            else
            {
                Int32 num = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                List<FXChartData> list = FEChartRequestManager.Instance.GetFXChartData(num, (Int32)period);
                // A null list means the manager holds no data for this market and period yet. The
                // subscription asks for up to AlgoProductMaxBars bars, and this call returns -1 at
                // once.
                if (list == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, num, (Int32)period, AlgoProductMaxBars, true);
                    _LastError = 4066; //ERR_HISTORY_WILL_UPDATED
                    OnLogMessage("Data is different from pre-set data (" + this.GetProductDesc() + " " + ChartInterval + ")");
                    price_array = new MDouble[0];
                    return (-1);
                }

                //正順に直す
                switch ((Int32)type)
                {
                    // Each field is converted to double and the sequence is reversed, so index 0
                    // of prices holds the list's last element.
                    case 0:
                        prices = list.Select(item => (MDouble)Convert.ToDouble(item.Open)).Reverse().ToArray();
                        break;
                    case 1:
                        prices = list.Select(item => (MDouble)Convert.ToDouble(item.Low)).Reverse().ToArray();
                        break;
                    case 2:
                        prices = list.Select(item => (MDouble)Convert.ToDouble(item.High)).Reverse().ToArray();
                        break;
                    case 3:
                        prices = list.Select(item => (MDouble)Convert.ToDouble(item.Close)).Reverse().ToArray();
                        break;
                }
            }

            // The last wanted index is start_pos + count - 1, capped at the final element. With
            // start_pos 2 and count 5 over 5 prices, 6 is capped to 4, indices 2 to 4 are copied
            // and 3 is returned.
            Int32 wk_start_pos_next = (Int32)start_pos + (Int32)count - 1;    //pos -> 配列のインデックスへ
            Int32 n = Math.Min(prices.Length - 1, wk_start_pos_next);

            // A negative start_pos is raised to 0, but the end still comes from start_pos + count
            // - 1. For example, start_pos -2 with count 5 yields indices 0 to 2.
            Int32 start_pos_0 = Math.Max((Int32)start_pos, 0);
            Int32 wk_count = n - start_pos_0 + 1;
            price_array = new MDouble[wk_count];
            Array.Copy(prices, start_pos_0, price_array, 0, wk_count);
            // Success resets _LastError, so an earlier 4066 does not linger for the caller.
            _LastError = 0;
            return (price_array.Length);
        }

        public override MInt CopyTime(MString product, MInt period, MDateTime start_time, MInt count, out MDateTime[] time_array)
        {
            // start_time is turned into a bar position, and the copy then runs from there through
            // the position-based overload, which supplies validation and the pending-history path.
            MInt start_pos = GetChartDataBarsShift(product, period, start_time, false);
            return (CopyTime(product, period, start_pos, count, out time_array));
        }
        public override MInt CopyTime(MString product, MInt period, MDateTime start_time, MDateTime stop_time, out MDateTime[] time_array)
        {
            MDateTime wk_start_time = start_time;
            MDateTime wk_stop_time = stop_time;
            // If start_time is later than stop_time the two are swapped, so wk_stop_time always
            // holds the later time.
            if (start_time.csDatetime.CompareTo(stop_time.csDatetime) > 0)
            {
                wk_start_time = stop_time;
                wk_stop_time = start_time;
            }
            // The later time gives the first position and the earlier time, passed with an extra
            // -1 argument, gives the last. The count below relies on iStop not being above iStart.
            MInt iStop = GetChartDataBarsShift(product, period, wk_stop_time, false);
            MInt iStart = GetChartDataBarsShift(product, period, wk_start_time, false, -1);

            // With iStop 3 and iStart 7, the count is 7 - 3 + 1 = 5, and positions 3 to 7 are
            // copied.
            Int32 copy_count = (Int32)iStart - (Int32)iStop + 1;
            return (CopyTime(product, period, iStop, copy_count, out time_array));
        }
        /// <summary>
        /// Mirrors CopyPrice, but copies bar times instead of one price field.
        /// </summary>
        public override MInt CopyTime(MString product, MInt period, MInt start_pos, MInt count, out MDateTime[] time_array)
        {
            String err_message = CheckCopyData(product, period, start_pos, count);

            if (err_message != null)
            {
                OnLogMessage(err_message);
                time_array = new MDateTime[0];
                return (-1);
            }

            MDateTime[] times = null;
            ConvertProductAndPeriod(ref product, ref period);
            if (checkCommonParameters(product, period))
            {
                times = Time;
            }
            else
            {
                Int32 num = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                List<FXChartData> list = FEChartRequestManager.Instance.GetFXChartData(num, (Int32)period);
                if (list == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, num, (Int32)period, AlgoProductMaxBars, true);
                    _LastError = 4066; //ERR_HISTORY_WILL_UPDATED
                    OnLogMessage("Data is different from pre-set data (" + this.GetProductDesc() + " " + ChartInterval + ")");
                    time_array = new MDateTime[0];
                    return (-1);
                }
                // Each timestamp is divided by 1000.0 before the MDateTime is built, so 1500
                // becomes 1.5. The list is reversed the same way as in the price copies.
                times = list.Select(item => new MDateTime(item.Timestamp / 1000.0)).Reverse().ToArray();   //正順に直す
            }

            // The window is capped as in CopyPrice: the end at the last time, the start at 0. The
            // returned length can fall below count.
            Int32 wk_start_pos_next = (Int32)start_pos + (Int32)count - 1;    //pos -> 配列のインデックスへ
            Int32 n = Math.Min(times.Length - 1, wk_start_pos_next);

            Int32 start_pos_0 = Math.Max((Int32)start_pos, 0);
            Int32 wk_count = n - start_pos_0 + 1;
            time_array = new MDateTime[wk_count];
            Array.Copy(times, start_pos_0, time_array, 0, wk_count);
            _LastError = 0;
            return (time_array.Length);
        }

        /// <summary>
        /// ローソクチャートデータの取得（ミニマム版）
        /// 必要なデータが揃っていなければ、取得した本数を返す。必要な分を満たしていれば count 
        /// </summary>
        /// <param name="product">銘柄</param>
        /// <param name="period">ローソクチャート期間</param>
        /// <param name="start_pos">配列を取得開始するインデックス</param>
        /// <param name="count">取得する配列の数（－指定不可）</param>
        /// <param name="rates_array">取得した配列の引数</param>
        /// <returns>取得した数</returns>
        //https://book.mql4.com/appendix/timeseries
        public override MInt CopyRates(MString product, MInt period, MInt start_pos, MInt count, out MRates[] rates_array)
        {
            //バーの保存範囲をチェック
            String err_message = CheckCopyData(product, period, start_pos, count);
            if (err_message != null)
            {
                OnLogMessage(err_message);
                rates_array = new MRates[0];
                return (-1);
            }

            // All five series are gathered so that each returned bar combines values from the same
            // index.
            MDouble[] closes = null;
            MDouble[] opens = null;
            MDouble[] highs = null;
            MDouble[] lows = null;
            MDateTime[] times = null;

            ConvertProductAndPeriod(ref product, ref period);
            // These arrays are taken as they are. The window below is bounded only by times, so
            // the other four must be at least as long.
            if (checkCommonParameters(product, period))
            {
                times = Time;
                opens = Open;
                highs = High;
                lows = Low;
                closes = Close;
            }
            else
            {
                Int32 num = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                List<FXChartData> list = FEChartRequestManager.Instance.GetFXChartData(num, (Int32)period);
                // Missing data is handled as in CopyPrice: subscribe, set 4066, and return -1 with
                // an empty array.
                if (list == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, num, (Int32)period, AlgoProductMaxBars, true);
                    _LastError = 4066; //ERR_HISTORY_WILL_UPDATED
                    OnLogMessage("Data is different from pre-set data (" + this.GetProductDesc() + " " + ChartInterval + ")");
                    rates_array = new MRates[0];
                    return (-1);
                }

                //正順に直す
                times = list.Select(item => new MDateTime(item.Timestamp / 1000.0)).Reverse().ToArray();
                // Every series comes from the same list and is reversed the same way, so all five
                // have equal length and aligned indices.
                closes = list.Select(item => (MDouble)Convert.ToDouble(item.Close)).Reverse().ToArray();
                highs = list.Select(item => (MDouble)Convert.ToDouble(item.High)).Reverse().ToArray();
                lows = list.Select(item => (MDouble)Convert.ToDouble(item.Low)).Reverse().ToArray();
                opens = list.Select(item => (MDouble)Convert.ToDouble(item.Open)).Reverse().ToArray();
            }

            // The window is capped against times. For example, start_pos 0 and count 100 over 40
            // bars copies indices 0 to 39 and returns 40.
            Int32 wk_start_pos_next = (Int32)start_pos + (Int32)count - 1;    //pos -> 配列のインデックスへ
            Int32 n = Math.Min(times.Length - 1, wk_start_pos_next);

            Int32 start_pos_0 = Math.Max((Int32)start_pos, 0);
            Int32 wk_count = n - start_pos_0 + 1;

            rates_array = new MRates[wk_count];

            // j counts output slots from 0 while i walks the source window, so output element j
            // holds source bar start_pos_0 + j.
            Int32 j = 0;
            for (Int32 i = start_pos_0; i <= n; i++)
            {
                rates_array[j].time = times[i];
                rates_array[j].low = lows[i];
                rates_array[j].high = highs[i];
                rates_array[j].open = opens[i];
                rates_array[j].close = closes[i];
                j++;
            }
            _LastError = 0;
            return (rates_array.Length);
        }

        public override MInt CopyRates(MString product, MInt period, MDateTime start_time, MInt count, out MRates[] rates_array)
        {
            // start_time is resolved to a bar position, and count bars are then copied from there
            // through the position-based overload.
            MInt start_pos = GetChartDataBarsShift(product, period, start_time, false);
            return (CopyRates(product, period, start_pos, count, out rates_array));
        }

        public override MInt CopyRates(MString product, MInt period, MDateTime start_time, MDateTime stop_time, out MRates[] rates_array)
        {
            MDateTime wk_start_time = start_time;
            MDateTime wk_stop_time = stop_time;
            if (start_time.csDatetime.CompareTo(stop_time.csDatetime) > 0)
            {
                wk_start_time = stop_time;
                wk_stop_time = start_time;
            }
            MInt iStop = GetChartDataBarsShift(product, period, wk_stop_time, false);
            MInt iStart = GetChartDataBarsShift(product, period, wk_start_time, false, -1);

            // Follows the same ordering and count rules as the range form of CopyTime. For
            // example, iStop 0 and iStart 9 give 10 bars starting at position 0.
            Int32 copy_count = (Int32)iStart - (Int32)iStop + 1;
            return (CopyRates(product, period, iStop, copy_count, out rates_array));
        }
        #endregion


    }
}
