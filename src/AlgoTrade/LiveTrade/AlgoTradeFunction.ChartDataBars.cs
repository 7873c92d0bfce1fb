/*
 * Answers chart-series queries for a product and period: bar counts, the bar index for a time,
 * close and high prices at a shift, and the index of the highest value in a window. Each method
 * first passes product and period through ConvertProductAndPeriod. It then reads the instance's
 * own series (Bars, Time, Open, High, Low, Close) when checkCommonParameters accepts the pair.
 * Otherwise it fetches the FXChartData list for the symbol's market code from
 * FEChartRequestManager and reverses it into an array, so index 0 holds the list's last element.
 * When the fetched list is null the methods set _LastError to 4066, log a message and return -1.
 * The Close, High and Highest lookups also call SubscribeChart before returning.
 */
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using velveVan.FEModule.ChartModule;
using zalviVo;
using teldaRex;
using static AlgoTrade.Program;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        /// <summary>
        /// Returns the number of bars: this.Bars for the instance's own series, else the count of
        /// the fetched list. A null list gives -1 with _LastError 4066, and unlike the price
        /// lookups no subscription is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt GetChartDataBars(    MString product, MInt period)
        {
            // ConvertProductAndPeriod takes both arguments by ref, so every later step, including
            // the market-code lookup, uses the values it leaves behind.
            this.ConvertProductAndPeriod(ref product, ref period);
            bool flag = checkCommonParameters(product, period);
            MInt result;
            if (flag)
            {
                this._LastError = 0;
                result = this.Bars;
            }
            else
            {
                int marketCodeBySymbol = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                // The symbol's market code together with the period selects which chart list
                // FEChartRequestManager returns.
                List<FXChartData> fXChartData = FEChartRequestManager.Instance.GetFXChartData(marketCodeBySymbol, (int)period);
                if (fXChartData == null)
                {
                    this._LastError = 4066;
                    // The message is built from GetProductDesc and ChartInterval, not from the
                    // requested product and period.
                    this.OnLogMessage(AlgoTradeHelper.GetCurrentMethod(1), "Data is different from pre-set data (" + this.GetProductDesc() + " " + this.ChartInterval + ")");

                    result = -1;
                }
                else
                {
                    result = new MInt(fXChartData.Count);
                }
            }
            return result;
        }

        /// <summary>
        /// Counts the bars between two times inclusively by turning each time into a shift and
        /// subtracting. Example: start maps to shift 10 and end to shift 3, so 10 minus 3 plus 1
        /// gives 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt GetChartDataBars(MString product, MInt period, MDateTime start, MDateTime end)
        {
            // The start time is searched with -1, so an inexact start moves one index toward newer
            // bars. The end time is searched with exactMethod 1, which keeps the first bar found
            // at or before it.
            MInt mInt = this.GetChartDataBarsShift(product, period, start, false, new int?(-1));
            MInt mInt2 = this.GetChartDataBarsShift(product, period, end, false);
            // Max and Min make the count the same whichever order the two times are passed in.
            MInt mInt3 = Math.Max((int)(mInt), (int)(mInt2));
            MInt mInt4 = Math.Min((int)(mInt), (int)(mInt2));
            MInt result = mInt3 - mInt4 + 1;
            // _LastError is set to 0 after both lookups, replacing whatever value they set.
            this._LastError = 0;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt GetChartDataBarsShift(MString product, MInt period, MDateTime time, MBool? exact)
        {
            // The public overload fixes exactMethod at 1, so an inexact time keeps the bar found
            // at or before it instead of moving one index toward 0.
            return this.GetChartDataBarsShift(product, period, time, exact, new int?(1));
        }

        /// <summary>
        /// Finds the shift of a bar for a given time by scanning the time array from index 0. exact
        /// true turns any inexact match into -1; otherwise exactMethod decides which neighbour an
        /// inexact match lands on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetChartDataBarsShift(MString product, MInt period, MDateTime time, MBool? exact, int? exactMethod)
        {
            MDateTime[] array = null;
            this.ConvertProductAndPeriod(ref product, ref period);
            if (checkCommonParameters(product, period))
            {
                array = this.Time;
            }
            else
            {
                int marketCodeBySymbol = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                List<FXChartData> fXChartData = FEChartRequestManager.Instance.GetFXChartData(marketCodeBySymbol, (int)period);
                if (fXChartData == null)
                {
                    this._LastError = 4066;
                    this.OnLogMessage(AlgoTradeHelper.GetCurrentMethod(1),  "Data is different from pre-set data (" + this.GetProductDesc() + " " + this.ChartInterval + ")");
                    return -1;
                }
                // Timestamps are divided by 1000.0 before becoming MDateTime values, and the list
                // is reversed so index 0 holds its last element.
                array =  fXChartData.Select(v => new MDateTime(v.Timestamp / 1000.0)).Reverse().ToArray();
            }
            MDateTime time2 = 0;
            MInt result = -1;
            // The scan stops at the first element whose time is not after the requested time.
            // Example with times [100, 90, 80]: time 95 stops at index 1 (90), time 100 at index
            // 0, and time 70 finds nothing and leaves result at -1.
            for (int i = 0; i < array.Length; i++){
                if (time >= array[i])
                {
                    time2 = array[i];
                    result = i;
                    break;
                }
            }
            MInt result2;
            // An exact hit returns its index whatever exact and exactMethod say.
            if (time2 == time)
            {
                this._LastError = 0;
                result2 = result;
            }
            else
            {
                // Only exact == true reaches the -1 return; a null or false exact falls through to
                // the inexact handling below.
                if (exact != null)
                {
                    MBool? mBool = exact;
                    bool? v;
                    if (mBool == null)
                    {
                        v = default(bool?);
                    }
                    else
                    {
                        v = new bool?((bool)mBool.GetValueOrDefault());
                    }
                    bool? flag5 = v;
                    if (flag5.GetValueOrDefault() && flag5 != null)
                    {
                        this._LastError = 0;
                        return -1;
                    }
                }
                this._LastError = 0;
                // No element was at or before the time, meaning every element is later than it:
                // the last index is returned, or 0 for an empty array.
                bool flag7 = result == -1;
                if (flag7)
                {
                    result = Math.Max(array.Length - 1, 0);
                }
                else
                {
                    // For exactMethod null or -1 the index moves one step toward 0, clamped at 0.
                    // With [100, 90, 80] and time 95, index 1 becomes 0 (time 100); with
                    // exactMethod 1 it stays 1 (time 90).
                    if (exactMethod == null || exactMethod.Value == -1)
                    {
                        result = Math.Max((int)(result - 1), 0);
                    }
                }
                result2 = result;
            }
            return result2;
        }

        /// <summary>
        /// Returns the close at shift, where 0 is the first element of the chosen array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetChartDataClose(MString product, MInt period, MInt shift)
        {
            this.ConvertProductAndPeriod(ref product, ref period);
            bool connectAsyn = checkCommonParameters(product, period);
            MDouble[] array;
            if (connectAsyn)
            {
                array = this.Close;
            }
            else
            {
                int marketCode = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                List<FXChartData> fXChartData = FEChartRequestManager.Instance.GetFXChartData(marketCode, (int)period);
                if (fXChartData == null)
                {
                    // SubscribeChart is called with this as the caller and AlgoProductMaxBars
                    // before -1 is returned; the current call still reports missing data.
                    FEChartRequestManager.Instance.SubscribeChart(this, marketCode, (int)period, AlgoProductMaxBars, true);
                    this._LastError = 4066;
                    this.OnLogMessage(AlgoTradeHelper.GetCurrentMethod(1),  "Data is different from pre-set data (" + this.GetProductDesc() + " " + this.ChartInterval + ")");
                    return -1;
                }
                array = fXChartData.Select(v => (MDouble)v.Close).Reverse().ToArray();
            }
            // A shift outside 0 to Length-1 returns -1 with _LastError 0, so a bad shift is told
            // apart from missing data (4066) only through _LastError.
            int num = (int)shift;
            if (num >= 0)
            {
                if (num < array.Length)
                {
                    this._LastError = 0;
                    return array[num];
                }
            }
            this._LastError = 0;
            return -1;
        }

        /// <summary>
        /// Same flow as GetChartDataClose, reading High values instead of Close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetChartDataHigh(MString product, MInt period, MInt shift)
        {
            this.ConvertProductAndPeriod(ref product, ref period);
            bool flag = checkCommonParameters(product, period);
            MDouble[] array;
            if (flag)
            {
                array = this.High;
            }
            else
            {
                int marketCodeBySymbol = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                List<FXChartData> fXChartData = FEChartRequestManager.Instance.GetFXChartData(marketCodeBySymbol, (int)period);
                if (fXChartData == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, marketCodeBySymbol, (int)period, AlgoProductMaxBars, true);
                    this._LastError = 4066;
                    this.OnLogMessage(AlgoTradeHelper.GetCurrentMethod(1), "Data is different from pre-set data (" + this.GetProductDesc() + " " + this.ChartInterval + ")");
                    return -1;
                }
                array = fXChartData.Select(v => (MDouble)v.High).Reverse().ToArray();
            }
            int num = (int)shift;
            bool flag3 = num >= 0;
            MDouble result;
            if (flag3)
            {
                if (num < array.Length)
                {
                    this._LastError = 0;
                    result = array[num];
                    return result;
                }
            }
            this._LastError = 0;
            result = -1;
            return result;
        }

        /// <summary>
        /// Returns the index of the largest value in the window from start, spanning count
        /// elements. type 5 scans the time series and 0 to 3 pick Open, Low, High, Close; any other
        /// type logs a message and yields -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt GetChartDataHighest(MString product, MInt period, MInt type, MInt? count, MInt? start)
        {
            this.ConvertProductAndPeriod(ref product, ref period);
            bool flag = checkCommonParameters(product, period);
            // This first fetch only checks that data exists and subscribes if not; the branches
            // below fetch the list again to build the array they scan.
            if (!flag)
            {
                int marketCodeBySymbol = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                List<FXChartData> fXChartData = FEChartRequestManager.Instance.GetFXChartData(marketCodeBySymbol, (int)period);
                if (fXChartData == null)
                {
                    FEChartRequestManager.Instance.SubscribeChart(this, marketCodeBySymbol, (int)period, AlgoProductMaxBars, true);

                    this._LastError = 4066;
                    this.OnLogMessage(AlgoTradeHelper.GetCurrentMethod(1),
                         "Data is different from pre-set data (" + this.GetProductDesc() + " " + this.ChartInterval + ")");

                    return -1;
                }
            }
            int num = -1;
            bool flag3 = type == 5;
            MInt result;
            if (flag3)
            {
                MDateTime[] array = null;
                bool flag4 = checkCommonParameters(product, period);
                if (!flag4)
                {
                    int marketCodeBySymbol2 = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                    List<FXChartData> fXChartData2 = FEChartRequestManager.Instance.GetFXChartData(marketCodeBySymbol2, (int)period);
                    array =  fXChartData2.Select(v => new MDateTime(v.Timestamp / 1000.0)).Reverse().ToArray();
                }
                else
                {
                    array = this.Time;
                }
                // Starting from DateTime.MinValue lets any real time replace it; the strict
                // comparison keeps the first index among equal times.
                MDateTime t = DateTime.MinValue;
                MInt? mInt = start;
                int? value = (mInt == null) ? default(int?) : new int?((int)mInt.GetValueOrDefault());
                int? num2 = value;
                // A negative start returns -1 without setting _LastError, and so does a start at
                // or past the array length below.
                if (num2.GetValueOrDefault() < 0 && num2 != null)
                {
                    result = num;
                }
                else
                {
                    MInt? mInt2 = start;
                    int? mInt3 = (mInt2 == null) ? default(int?) : new int?((int)mInt2.GetValueOrDefault());
                    int? num3 = mInt3;
                    int num4 = array.Length;
                    if (num3.GetValueOrDefault() >= num4 && num3 != null)
                    {
                        result = num;
                    }
                    else
                    {
                        // A null count scans to the end of the array. A null start
                        // begins at 0. The loop stops at the end of the array even
                        // when count goes past it.
                        for (int i0 = start == null ? 0 : (int)start.Value, i = i0; (count == null || i < i0 + (int)count.Value) && i < array.Length; i++)
                        {
                            // Comparing csDatetime keeps the latest time in the window; a count of
                            // 0 or less runs no iterations and leaves -1.
                            if (array[i].csDatetime > t.csDatetime)
                            {
                                t = array[i];
                                num = i;
                            }
                        }
                        this._LastError = 0;
                        result = num;
                    }
                }
            }
            else
            {
                // The running maximum starts at 0, so only values above 0 can be chosen; if every
                // value in the window is 0 or less the result stays -1.
                MDouble value2 = (MDouble)((MDouble)0);
                MDouble[] array2 = null;
                bool flag10 = checkCommonParameters(product, period);
                if (!flag10)
                {
                    int marketCodeBySymbol3 = AlgoTradeHelper.GetMarketCodeBySymbol((string)product);
                    List<FXChartData> fXChartData3 = FEChartRequestManager.Instance.GetFXChartData(marketCodeBySymbol3, (int)period);
                    // Type codes map 0 to Open, 1 to Low, 2 to High and 3 to Close here and in the
                    // instance-series branch below; an unknown type leaves array2 null.
                    bool flag11 = type == 0;
                    if (flag11)
                    {
                        array2 =   fXChartData3.Select(v => (MDouble)v.Open).Reverse().ToArray();
                    }
                    else
                    {
                        bool flag12 = type == 1;
                        if (flag12)
                        {
                            array2 =   fXChartData3.Select(v => (MDouble)v.Low).Reverse().ToArray();
                        }
                        else
                        {
                            bool flag13 = type == 2;
                            if (flag13)
                            {
                                array2 =   fXChartData3.Select(v => (MDouble)v.High).Reverse().ToArray();
                            }
                            else
                            {
                                bool flag14 = type == 3;
                                if (flag14)
                                {
                                    array2 =   fXChartData3.Select(v => (MDouble)v.Close).Reverse().ToArray();
                                }
                                else
                                {
                                    this.OnLogMessage("The type does not exist. Please pass a right type parameter.");
                                }
                            }
                        }
                    }
                }
                else
                {
                    MInt mInt4 = type;
                    MInt mInt5 = mInt4;
                    bool flag15 = mInt5 == 0;
                    if (flag15)
                    {
                        array2 = this.Open;
                    }
                    else
                    {
                        bool flag16 = mInt5 == 1;
                        if (flag16)
                        {
                            array2 = this.Low;
                        }
                        else
                        {
                            bool flag17 = mInt5 == 2;
                            if (flag17)
                            {
                                array2 = this.High;
                            }
                            else
                            {
                                bool flag18 = mInt5 == 3;
                                if (flag18)
                                {
                                    array2 = this.Close;
                                }
                                else
                                {
                                    this.OnLogMessage("The type does not exist. Please pass a right type parameter.");
                                }
                            }
                        }
                    }
                }
                MInt? mInt6 = start;
                int? value3 = (mInt6 == null) ? default(int?) : new int?((int)mInt6.GetValueOrDefault());
                int? num5 = value3;
                // A null array2 from an unknown type is caught here together with a negative
                // start, both giving -1 with _LastError 0.
                bool flag19 = num5.GetValueOrDefault() < 0 && num5 != null || array2 == null;
                MInt result2;
                if (flag19)
                {
                    this._LastError = 0;
                    result = num;
                }
                else
                {
                    MInt? mInt7 = start;
                    int? mInt8 = (mInt7 == null) ? default(int?) : new int?((int)mInt7.GetValueOrDefault());
                    int? num6 = mInt8;
                    int num7 = array2.Length;
                    if (num6.GetValueOrDefault() >= num7 && num6 != null)
                    {
                        this._LastError = 0;
                        result = num;
                    }
                    else
                    {
                        // Same window rules as the time branch. Example: Close [1.2, 1.5, 1.5,
                        // 1.1], start 1, count 2 scans indices 1 and 2; the equal value at 2 does
                        // not replace index 1, so 1 is returned.
                        for (int j0 = start == null ? 0 : (int)start.Value, j = j0; (count == null || j < j0 + (int)count.Value) && j < array2.Length; j++)
                        {
                            if (array2[j] > value2)
                            {
                                value2 = array2[j];
                                num = j;
                            }
                        }
                        this._LastError = 0;
                        result2 = num;
                        result = result2;
                    }
                }
            }
            return result;
        }
    }
}
