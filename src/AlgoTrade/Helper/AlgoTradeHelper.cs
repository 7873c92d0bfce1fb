/*
 * Bridges trading code and the platform's chart, quote and order services. EADataUpdateEventArgs
 * carries either chart data or a quote snapshot. It exposes bid, bar count and price series
 * through the static chart getters, which read fixed rows of the chart's raw data. Pairs of switch
 * tables translate MQL-side integer codes (periods, price modes, moving-average methods, object
 * types, properties, font styles, drawing tools, anchors) to and from the IFX chart enums; where
 * several codes share one enum value, the reverse table returns a single code. Order helpers read
 * the cached consolidated order list and derive limit-order expiry types from the server trade
 * date, dynamic helpers run explicit casts at run time with a call site cached per target type,
 * and the array helpers sort, index, resize, flatten and fill arrays of any rank or jagged nesting
 * through flat row-major indices.
 */
using velveVan;
using velveVan.FEModule;
using velveVan.Trade;
using zalviVo;
using static zalviVo.FXChartEnumEx;
using teldaRex;
using belriNo;
using belriNo.Abstractmodel;
using pelraTro.Study;
using jaldaNia;
using Microsoft.CSharp.RuntimeBinder;
using static AlgoTrade.Program;
using QuoteClient;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using FXTAStudy = pelraTro.Study.FXTAStudy;
using DrawingTool = zalviVo.FXChart.DrawingTool;
using zalleVan.Common;
using RS = Localization.Localizer;

namespace AlgoTrade.Helper
{
    public class AlgoTradeHelper
    {
        public event EventHandler<EADataUpdateEventArgs> ChartUpdate;

        /// <summary>
        /// The constructor used fixes the mode. Chart mode sets only ChartData, and Bid, Bars,
        /// Point, Digit and the series properties are computed through the static chart getters.
        /// Quote mode sets only the quote fields: Bid and Ask come from the quote strings, and the
        /// chart-derived properties return 0 or empty arrays. Properties are computed on every
        /// read, so each read of a series property builds a fresh array from the raw data; keep the
        /// result when reading it in a loop.
        /// </summary>
        public class EADataUpdateEventArgs : EventArgs
        {
            public ChartData ChartData { get; private set; }
            public QuotePriceUpdate QuoteData { get; private set; }
            public Dictionary<string, QuotePriceUpdate> PriceUpdateMap { get; private set; }
            public List<object> PriceUpdateList { get; private set; }
            public List<QuotePriceUpdate> NewQuoteList { get; private set; }

            public MDouble Bid
            {
                get
                {
                    // Quote mode parses the string price with the invariant culture, so "1.2345"
                    // reads the same under any thread culture. The parameterless constructor
                    // leaves both ChartData and QuoteData null, and reading Bid or Ask on such an
                    // instance throws.
                    if (ChartData == null) return (MDouble)(double.Parse(QuoteData.sBid, CultureInfo.InvariantCulture));
                    else return AlgoTradeHelper.GetBid(ChartData);
                }
            }
            public MDouble Ask
            {
                get
                {
                    if (ChartData == null) return (MDouble)(double.Parse(QuoteData.sAsk, CultureInfo.InvariantCulture));
                    else return AlgoTradeHelper.GetAsk(ChartData);
                }
            }
            public MInt Bars
            {
                get
                {
                    // Without chart data there are no bars, so quote mode reports 0 here, and
                    // likewise for Point and Digit.
                    if (ChartData == null) return (MInt)0;
                    else return AlgoTradeHelper.GetBars(ChartData);
                }
            }
            public MDouble Point
            {
                get
                {
                    if (ChartData == null) return (MDouble)0;
                    else return AlgoTradeHelper.GetPoint(ChartData);
                }
            }
            public MInt Digit
            {
                get
                {
                    if (ChartData == null) return (MInt)0;
                    else return AlgoTradeHelper.GetDigits(ChartData);
                }
            }
            public MDateTime[] Time
            {
                get
                {
                    // Quote mode returns empty arrays rather than null for every series property,
                    // so a length check works without a null check.
                    if (ChartData == null) return new MDateTime[] { };
                    else return AlgoTradeHelper.GetTime(ChartData);
                }
            }
            public MDouble[] Open
            {
                get
                {
                    if (ChartData == null) return new MDouble[] { };
                    else return AlgoTradeHelper.GetOpen(ChartData);
                }
            }
            public MDouble[] High
            {
                get
                {
                    if (ChartData == null) return new MDouble[] { };
                    else return AlgoTradeHelper.GetHigh(ChartData);
                }
            }
            public MDouble[] Low
            {
                get
                {
                    if (ChartData == null) return new MDouble[] { };
                    else return AlgoTradeHelper.GetLow(ChartData);
                }
            }
            public MDouble[] Close
            {
                get
                {
                    if (ChartData == null) return new MDouble[] { };
                    else return AlgoTradeHelper.GetClose(ChartData);
                }
            }
            public MDouble[] Volume
            {
                get
                {
                    if (ChartData == null) return new MDouble[] { };
                    else return AlgoTradeHelper.GetVolume(ChartData);
                }
            }

            public EADataUpdateEventArgs()
            {
            }

            public EADataUpdateEventArgs(ChartData chartData)
                : this()
            {
                this.ChartData = chartData;
            }

            /// <summary>
            /// ChartData stays null here, which is what switches Bid and Ask to the quote strings
            /// and the chart properties to their empty values. The map and lists are stored as
            /// references, not copied, so later changes by the caller show through.
            /// </summary>
            public EADataUpdateEventArgs(QuotePriceUpdate quoteData, Dictionary<string, QuotePriceUpdate> priceUpdateMap, List<object> priceUpdateList, List<QuotePriceUpdate> newQuoteList)
            {
                this.QuoteData = quoteData;
                this.PriceUpdateMap = priceUpdateMap;
                this.PriceUpdateList = priceUpdateList;
                this.NewQuoteList = newQuoteList;
            }
        }
        #region Chart Handling
        public static MDouble GetAsk(ChartData chartData)
        {
            return (MDouble)0d;
        }

        /// <summary>
        /// Reads the last entry of raw row 1 for tick data and of row 4, the row GetClose reads,
        /// otherwise. An empty row makes the index -1 and throws.
        /// </summary>
        public static MDouble GetBid(ChartData chartData)
        {
            return (MDouble)chartData.GetRawData()[chartData.IsTick() ? 1 : 4][chartData.GetRawData()[chartData.IsTick() ? 1 : 4].Length - 1];
        }

        public static MInt GetBars(ChartData chartData)
        {
            return (MInt)(chartData.GetRecordCount());
        }

        public static MDouble GetPoint(ChartData chartData)
        {
            // A point is one unit of the last decimal place: 5 decimals gives 10^5 = 100000 and a
            // point of 0.00001, while 0 decimals gives a point of 1.
            double ret = Math.Pow(10, chartData.GetDecimalPoint());
            return (MDouble)(1 / ret);
        }

        public static MInt GetDigits(ChartData chartData)
        {
            return (MInt)(chartData.GetDecimalPoint());
        }

        public static MDateTime[] GetTime(ChartData chartData)
        {
            // The getters fix the raw data layout by position: row 0 is time, 1 open, 2 high, 3
            // low and 4 close.
            double[] timeArray = chartData.GetRawData()[0];
            MDateTime[] ret = new MDateTime[timeArray.Length];
            for (int i = 0; i < timeArray.Length; i++)
            {
                // Each raw time value is divided by 1000 before the cast, so a raw 90000 becomes
                // 90.
                ret[i] = (MDateTime)(timeArray[i] / 1000d);
            }
            return ret;
        }

        public static MDouble[] GetOpen(ChartData chartData)
        {
            // Each series getter copies its row element by element into a new MDouble array of the
            // same length, so writing into the result leaves the chart's raw data unchanged.
            double[] openArray = chartData.GetRawData()[1];
            MDouble[] ret = new MDouble[openArray.Length];
            for (int i = 0; i < openArray.Length; i++)
            {
                ret[i] = (MDouble)(openArray[i]);
            }
            return ret;
        }

        public static MDouble[] GetClose(ChartData chartData)
        {
            double[] closeArray = chartData.GetRawData()[4];
            MDouble[] ret = new MDouble[closeArray.Length];
            for (int i = 0; i < closeArray.Length; i++)
            {
                ret[i] = (MDouble)(closeArray[i]);
            }
            return ret;
        }

        public static MDouble[] GetHigh(ChartData chartData)
        {
            double[] highArray = chartData.GetRawData()[2];
            MDouble[] ret = new MDouble[highArray.Length];
            for (int i = 0; i < highArray.Length; i++)
            {
                ret[i] = (MDouble)(highArray[i]);
            }
            return ret;
        }

        public static MDouble[] GetLow(ChartData chartData)
        {
            double[] lowArray = chartData.GetRawData()[3];
            MDouble[] ret = new MDouble[lowArray.Length];
            for (int i = 0; i < lowArray.Length; i++)
            {
                ret[i] = (MDouble)(lowArray[i]);
            }
            return ret;
        }

        public static MDouble[] GetVolume(ChartData chartData)
        {
            return null;
        }

        /// <summary>
        /// Periods 1 through 1440 pass through unchanged, 10080 becomes 32767 and 43200 becomes 31.
        /// Any other period, including 0 and negatives, falls back to 1440.
        /// </summary>
        public static int MQLTimeframeToIFXInterval(int period)
        {
            switch (period)
            {
                case 1:
                    return 1;
                case 5:
                    return 5;
                case 15:
                    return 15;
                case 30:
                    return 30;
                case 60:
                    return 60;
                case 240:
                    return 240;
                case 1440:
                    return 1440;
                case 10080:
                    return 32767;
                case 43200:
                    return 31;
                default:
                    return 1440;
            }
        }

        /// <summary>
        /// Inverse of MQLTimeframeToIFXInterval for its nine listed values, so those round-trip
        /// exactly. An unknown interval also becomes 1440, so an interval of 2 maps to 1440 and
        /// back to 1440, not 2.
        /// </summary>
        public static int IFXIntervalToMTTimeframe(int interval)
        {
            switch (interval)
            {
                case 1:
                    return 1;
                case 5:
                    return 5;
                case 15:
                    return 15;
                case 30:
                    return 30;
                case 31:
                    return 43200;
                case 60:
                    return 60;
                case 240:
                    return 240;
                case 1440:
                    return 1440;
                case 32767:
                    return 10080;
                default:
                    return 1440;
            }
        }

        //Input Price
        //Applied price (enumeration of the type Applied_price)The price mode (applied price).Can be any of the Applied_price enumeration values.
        //PRICE_CLOSE 	 	Close price.
        //PRICE_OPEN 	 	Open price.
        //PRICE_HIGH 	 	High price.
        //PRICE_LOW 	 	Low price.
        //PRICE_MEDIAN 	 	Median price, (high + low)/2.
        //PRICE_TYPICAL 	 	Typical price, (high + low + close)/3.
        //PRICE_WEIGHTED 	 	Weighted close price, (high + low + close + close)/4.
        public static FXTAStudy.StudyCalculationPrice MQLPirceModeToIFXChartPriceMode(int priceMode)
        {
            // Code 0 and every unlisted code fall to the default, CLOSE, so an out-of-range mode
            // computes on close prices without any error.
            switch (priceMode)
            {
                case 1:
                    return FXTAStudy.StudyCalculationPrice.OPEN;
                case 2:
                    return FXTAStudy.StudyCalculationPrice.HIGH;
                case 3:
                    return FXTAStudy.StudyCalculationPrice.LOW;
                case 4:
                    return FXTAStudy.StudyCalculationPrice.MEDIAN;
                case 5:
                    return FXTAStudy.StudyCalculationPrice.TYPICAL;
                case 6:
                    return FXTAStudy.StudyCalculationPrice.WEIGHTED;
                default:
                    return FXTAStudy.StudyCalculationPrice.CLOSE;
            }
        }
        //Input MAMethod (enumeration of the type MaMethod)Applied price.Can be any of the MaMethod enumeration values.

        //MODE_SMA
        //MODE_EMA
        //MODE_SMMA
        //MODE_LWMA
        public static FXTAStudy.StudyMovingAverageMethod MQLMovingAverageModeToIFXStudyMovingAverageMove(int priceMode)
        {
            // Only code 1 yields EXPONENTIAL. Code 0 and every other code, whatever method it
            // names, yield SIMPLE.
            switch (priceMode)
            {
                case 0:
                    return FXTAStudy.StudyMovingAverageMethod.SIMPLE;
                case 1:
                    return FXTAStudy.StudyMovingAverageMethod.EXPONENTIAL;
                default:
                    return FXTAStudy.StudyMovingAverageMethod.SIMPLE;
            }
        }

        #endregion

        #region IFX Helper

        /// <summary>
        /// Level 0 is this method itself, 1 its caller (the default), and so on. A level past the
        /// stack depth makes GetFrame return null, and reading the method then throws.
        /// </summary>
        public static string GetCurrentMethod(int stackTraceLevel = 1)
        {
            // Only the method name is returned, without its declaring type or parameters, so
            // overloads and same-named methods on different types give the same string.
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame sf = st.GetFrame(stackTraceLevel);
            string methodName = sf.GetMethod().Name;
            return methodName;
        }
        /// <summary>
        /// Finds one non-option order by number. With isLimit the ticket is matched against nTicket
        /// on orders flagged as limit order or limit settle; otherwise it is matched against nOrder
        /// on outstanding orders. The first match wins, and no match gives null.
        /// </summary>
        public static FXOrderConsolidate GetConsolidateOrder(int ticket, bool isLimit)
        {
            try
            {
                IEnumerable<FXOrderConsolidate> consolidateOrderLton = FEModule.FEControlManager.OpenOrderConsolidateList;
                FXOrderConsolidate ret = null;
                if (consolidateOrderLton != null && isLimit)
                {
                    ret = consolidateOrderLton.FirstOrDefault(o => o.IsOption == false && (o.IsLimitOrder == true || o.IsLimitSettle == true) && o.nTicket.Value == ticket);
                }
                else if (consolidateOrderLton != null)
                {
                    ret = consolidateOrderLton.FirstOrDefault(o => o.IsOption == false && o.IsOutstandingOrder == true && o.nOrder.Value == ticket);
                }
                // A null cached list is refilled from the trade manager below.
                if (consolidateOrderLton == null)
                {
                    // The fallback waits synchronously on task.Result, and ObjResponse must be a
                    // sequence of FXOrderConsolidate or the cast throws. The fetched list serves
                    // only this lookup; nothing here writes it back into FEControlManager, so the
                    // next call fetches again while the cache stays null.
                    var task = FEModule.TradeManager.GetConsolidateOrderList();
                    try
                    {
                        task.ConfigureAwait(false);
                        consolidateOrderLton = (IEnumerable<FXOrderConsolidate>)task.Result.ObjResponse;
                        if (isLimit)
                        {
                            ret = consolidateOrderLton.FirstOrDefault(o => o.IsOption == false && (o.IsLimitOrder == true || o.IsLimitSettle == true) && o.nTicket.Value == ticket);
                        }
                        else
                        {
                            ret = consolidateOrderLton.FirstOrDefault(o => o.IsOption == false && o.IsOutstandingOrder == true && o.nOrder.Value == ticket);
                        }
                    }
                    finally
                    {
                        if (task != null)
                        {
                            ((IDisposable)task).Dispose();
                        }
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                // Any exception in the lookup or the fetch, including one raised inside a match
                // predicate, is swallowed and reported as null. That is the same result as no
                // match, so callers cannot tell a failure from a missing order.
                return null;
            }
        }

        /// <summary>
        /// Returns every limit-settle entry with this nID, which may be several. Unlike
        /// GetConsolidateOrder, it does not fetch when the cache is null and returns an empty list
        /// instead.
        /// </summary>
        public static List<FXOrderConsolidate> GetLimitSettleByID(long nID)
        {
            var consolidateOrderLton = FEModule.FEControlManager.OpenOrderConsolidateList;
            if (consolidateOrderLton == null) return new List<FXOrderConsolidate>();
            return consolidateOrderLton.Where(o => o.nID == nID && o.IsLimitSettle == true).ToList();
        }

        /// <summary>
        /// Starts at GTC and narrows. An expiry on the server trade date becomes DAILY, and an
        /// expiry on the Friday of the trade date's week becomes GTF. No expiry, or any other date,
        /// stays GTC.
        /// </summary>
        public static int GetLimitOrderExpiryType(MDateTime? expiration)
        {
            //GTC
            var nOrderType = ModelConst.FOREX_ORDER_TYPE_LIMIT_GTC;
            if (expiration.HasValue)
            {
                // The same-day test runs first, so on a Friday trade date an expiry that same day
                // is DAILY, never GTF. ServerTradeDate must have a value whenever an expiration is
                // passed, since .Value is read unconditionally here.
                if (DateTimeHelper.IsSameDate(expiration.Value.csDatetime, FEModule.FEControlManager.ServerTradeDate.Value))
                {
                    nOrderType = ModelConst.FOREX_ORDER_TYPE_LIMIT_DAILY;
                }
                else
                {
                    // DayOfWeek runs from Sunday 0 to Saturday 6, so 5 minus it is the number of
                    // days left until Friday: a Wednesday (3) gives 2 and a Sunday gives 5. A
                    // Saturday gives -1, so GTF is never chosen when the trade date falls on a
                    // Saturday.
                    var monDiffSun = 5 - ((int)FEModule.FEControlManager.ServerTradeDate.Value.DayOfWeek);
                    if (monDiffSun >= 0)
                    {
                        var tmpDate = FEModule.FEControlManager.ServerTradeDate.Value;
                        tmpDate = tmpDate.AddDays(monDiffSun);
                        if (DateTimeHelper.IsSameDate(tmpDate, expiration.Value.csDatetime))
                        {
                            nOrderType = ModelConst.FOREX_ORDER_TYPE_LIMIT_GTF; //GTF
                        }
                    }
                }
            }
            return nOrderType;
        }

        /// <summary>
        /// Turns the three expiry keys produced by GetLimitOrderExpiryType into localized labels.
        /// Any other key returns null rather than a fallback text.
        /// </summary>
        public static string GetExpiryTypeDesc(int nExpiryTypeKey)
        {
            if (nExpiryTypeKey == ModelConst.FOREX_ORDER_TYPE_LIMIT_DAILY)
            {
                return Localization.Localizer.T("Daily");
            }
            else if (nExpiryTypeKey == ModelConst.FOREX_ORDER_TYPE_LIMIT_GTF)
            {
                return Localization.Localizer.T("GTF");
            }
            else if (nExpiryTypeKey == ModelConst.FOREX_ORDER_TYPE_LIMIT_GTC)
            {
                return Localization.Localizer.T("GTC");
            }
            return null;
        }

        #endregion

        #region dynamic helpers
        /// <summary>
        /// Finds the public static method named CastTo by reflection, closes it over castTo and
        /// invokes it, returning at the first match. Because CastTo is constrained to classes, a
        /// value type for castTo makes MakeGenericMethod throw. When the cast fails without
        /// nullWhenFailed, Invoke delivers the failure wrapped in a TargetInvocationException.
        /// </summary>
        public static dynamic DynamicCastTo(object obj, System.Type castTo, bool nullWhenFailed = false)
        {
            foreach (var m in typeof(AlgoTradeHelper).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != "CastTo")
                {
                    continue;
                }

                MethodInfo generic = m.MakeGenericMethod(castTo);
                return generic.Invoke(null, new object[] { obj, nullWhenFailed });
            }

            return null;
        }

        /// <summary>
        /// Performs the explicit conversion C# would apply to (T)obj, decided at run time from
        /// obj's actual type by the runtime binder. The call site is built on the first call for
        /// each T and reused afterwards. With nullWhenFailed, any failure returns null instead of
        /// being rethrown.
        /// </summary>
        public static T CastTo<T>(dynamic obj, bool nullWhenFailed = false) where T : class
        {
            try
            {
                if (CastHelper<T>.CallSite == null)
                {
                    // AlgoTradeHelper is given as the binder's context type, so conversion
                    // operators are resolved with this class's accessibility.
                    CastHelper<T>.CallSite = CallSite<Func<CallSite, dynamic, T>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(T), typeof(AlgoTradeHelper)));
                }

                return CastHelper<T>.CallSite.Target(CastHelper<T>.CallSite, obj);
            }
            catch
            {
                if (nullWhenFailed)
                {
                    return null;
                }

                throw;
            }
        }
        #endregion

        /// <summary>
        /// Being generic and static, this class holds a separate CallSite field for every closed T,
        /// which gives CastTo one cached site per target type without a dictionary.
        /// </summary>
        private static class CastHelper<T>
        {
            public static CallSite<Func<CallSite, dynamic, T>> CallSite;
        }

        public static int GetMarketCodeBySymbol(string symbol)
        {
            // Agents query the product parameter with an empty user code, other users with their
            // own code. A symbol with no parameter gives -1.
            var param = FEModule.FEControlManager.GetProductParam(FEModule.User.bAgent ? "" : FEModule.User.sUserCode, symbol);
            if (param == null)
            {
                return -1;
            }
            return param.nMarketCode.Value;
        }

        public static bool IsProductActive(string symbol)
        {
            // A symbol is active when it is present in the full quote map and its indicator is not
            // "I"; a symbol missing from the map counts as inactive.
            var rateUpdate = FEModule.FEControlManager.QSManager.GetFullQuotePriceUpdateMap();
            QuotePriceUpdate tmp;
            if (rateUpdate.TryGetValue(symbol, out tmp))
            {
                if ("I".Equals(tmp.sIndicator))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        #region Chart API

        /// <summary>
        /// Many codes collapse onto OBJ_ARROW (0, 1, 3 to 6, 9 to 14, 17 and 18), and both 15 and
        /// 19 collapse onto OBJ_TEXT. Codes outside 0 to 24 give -1 cast to the enum, which callers
        /// must check for.
        /// </summary>
        public static ENUM_OBJECT MQLObjectTypeToIFXChartObjectType(int objectType)
        {
            switch (objectType)
            {
                case 0:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 1:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 2:
                    return ENUM_OBJECT.OBJ_TREND;
                case 3:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 4:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 5:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 6:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 7:
                    return ENUM_OBJECT.OBJ_RECTANGLE;
                case 8:
                    return ENUM_OBJECT.OBJ_STDDEVCHANNEL;
                case 9:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 10:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 11:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 12:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 13:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 14:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 15:
                    return ENUM_OBJECT.OBJ_TEXT;
                case 16:
                    return ENUM_OBJECT.OBJ_VLINE;
                case 17:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 18:
                    return ENUM_OBJECT.OBJ_ARROW;
                case 19:
                    return ENUM_OBJECT.OBJ_TEXT;
                case 20:
                    return ENUM_OBJECT.OBJ_HLINE;
                case 21:
                    return ENUM_OBJECT.OBJ_ELLIPSE;
                case 22:
                    return ENUM_OBJECT.OBJ_OPEN_BUY;
                case 23:
                    return ENUM_OBJECT.OBJ_OPEN_SELL;
                case 24:
                    return ENUM_OBJECT.OBJ_LABEL;
                default:
                    return unchecked((ENUM_OBJECT)(-1));
            }
        }

        /// <summary>
        /// Because several codes share one enum value, the reverse picks a single code per value:
        /// OBJ_ARROW gives 0 and OBJ_TEXT gives 15. A code such as 19 therefore comes back as 15
        /// after a round trip, and unlisted enum values give -1.
        /// </summary>
        public static int IFXChartObjectTypeToMQLObjectType(ENUM_OBJECT ifxObject)
        {
            switch (ifxObject)
            {
                case ENUM_OBJECT.OBJ_ARROW:
                    return 0;
                case ENUM_OBJECT.OBJ_TREND:
                    return 2;
                case ENUM_OBJECT.OBJ_RECTANGLE:
                    return 7;
                case ENUM_OBJECT.OBJ_STDDEVCHANNEL:
                    return 8;
                case ENUM_OBJECT.OBJ_TEXT:
                    return 15;
                case ENUM_OBJECT.OBJ_VLINE:
                    return 16;
                case ENUM_OBJECT.OBJ_HLINE:
                    return 20;
                case ENUM_OBJECT.OBJ_ELLIPSE:
                    return 21;
                case ENUM_OBJECT.OBJ_OPEN_BUY:
                    return 22;
                case ENUM_OBJECT.OBJ_OPEN_SELL:
                    return 23;
                case ENUM_OBJECT.OBJ_LABEL:
                    return 24;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The codes here differ from the integer and string property codes. Codes the chart has no
        /// property for give -1 cast to the enum.
        /// </summary>
        public static ENUM_OBJECT_PROPERTY_DOUBLE MQLPropIDToIFXChartObjectPropertyDouble(int propID)
        {
            switch (propID)
            {
                case 12:
                    return ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_PRICE;
                case 13:
                    return ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_PRICE;
                default:
                    return unchecked((ENUM_OBJECT_PROPERTY_DOUBLE)(-1));
            }
        }

        /// <summary>
        /// Only OBJPROP_PRICE has a code, so both 12 and 13 come back as 12.
        /// </summary>
        public static int IFXChartObjectPropertyDoubleToMQLPropID(ENUM_OBJECT_PROPERTY_DOUBLE objPropDouble)
        {
            switch (objPropDouble)
            {
                case ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_PRICE:
                    return 12;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Codes the chart has no property for give -1, like any other unlisted code.
        /// </summary>
        public static ENUM_OBJECT_PROPERTY_INTEGER MQLPropIDToIFXChartObjectPropertyInteger(int propID)
        {
            switch (propID)
            {
                case -1:
                    return unchecked((ENUM_OBJECT_PROPERTY_INTEGER)(-1));
                case 0:
                    return ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_STYLE;
                case 1:
                    return ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_WIDTH;
                case 4:
                    return ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIMEFRAMES;
                case 5:
                    return ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_COLOR;
                case 14:
                    return ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_HIDDEN;
                case 15:
                    return ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TYPE;
                case 17:
                    return ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_ANCHOR;
                case 26:
                    return ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTABLE;
                default:
                    return unchecked((ENUM_OBJECT_PROPERTY_INTEGER)(-1));
            }
        }

        /// <summary>
        /// Exact inverse of the integer-property table above for its eight listed properties, so
        /// those codes round-trip unchanged. Any other property gives -1.
        /// </summary>
        public static int IFXChartObjectPropertyIntegerToMQLPropID(ENUM_OBJECT_PROPERTY_INTEGER objPropInteger)
        {
            switch (objPropInteger)
            {
                case ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_STYLE:
                    return 0;
                case ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_WIDTH:
                    return 1;
                case ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIMEFRAMES:
                    return 4;
                case ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_COLOR:
                    return 5;
                case ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_HIDDEN:
                    return 14;
                case ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TYPE:
                    return 15;
                case ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_ANCHOR:
                    return 17;
                case ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTABLE:
                    return 26;
            }
            return -1;
        }

        /// <summary>
        /// Codes 3 and 4 both map to OBJPROP_FONT, and the reverse gives 3 for it, so code 4 does
        /// not survive a round trip. Code -1 and every unlisted code give -1 cast to the enum.
        /// </summary>
        public static ENUM_OBJECT_PROPERTY_STRING MQLPropIDToIFXChartObjectPropertyString(int propID)
        {
            switch (propID)
            {
                case -1:
                    return unchecked((ENUM_OBJECT_PROPERTY_STRING)(-1));
                case 0:
                    return ENUM_OBJECT_PROPERTY_STRING.OBJPROP_NAME;
                case 2:
                    return ENUM_OBJECT_PROPERTY_STRING.OBJPROP_TEXT;
                case 3:
                    return ENUM_OBJECT_PROPERTY_STRING.OBJPROP_FONT;
                case 4:
                    return ENUM_OBJECT_PROPERTY_STRING.OBJPROP_FONT;
                default:
                    return unchecked((ENUM_OBJECT_PROPERTY_STRING)(-1));
            }
        }

        public static int IFXChartObjectPropertyStringToMQLPropID(ENUM_OBJECT_PROPERTY_STRING objPropString)
        {
            switch (objPropString)
            {
                case ENUM_OBJECT_PROPERTY_STRING.OBJPROP_NAME:
                    return 0;
                case ENUM_OBJECT_PROPERTY_STRING.OBJPROP_TEXT:
                    return 2;
                case ENUM_OBJECT_PROPERTY_STRING.OBJPROP_FONT:
                    return 3;
            }
            return -1;
        }

        /// <summary>
        /// Flags 0, 1 and 2 map to regular, bold and italic, and IFXChartFontStyleToMQLFlag maps
        /// these three back exactly. Any other flag gives -1 cast to the enum.
        /// </summary>
        public static ENUM_FONT_STYLE MQLFlagToIFXChartFontStyle(int flag)
        {
            switch (flag)
            {
                case -1:
                    return unchecked((ENUM_FONT_STYLE)(-1));
                case 0:
                    return ENUM_FONT_STYLE.FONT_REGULAR;
                case 1:
                    return ENUM_FONT_STYLE.FONT_BOLD;
                case 2:
                    return ENUM_FONT_STYLE.FONT_ITALIC;
                default:
                    return unchecked((ENUM_FONT_STYLE)(-1));
            }
        }

        public static int IFXChartFontStyleToMQLFlag(ENUM_FONT_STYLE objFontStyle)
        {
            switch (objFontStyle)
            {
                case ENUM_FONT_STYLE.FONT_REGULAR:
                    return 0;
                case ENUM_FONT_STYLE.FONT_BOLD:
                    return 1;
                case ENUM_FONT_STYLE.FONT_ITALIC:
                    return 2;
            }
            return -1;
        }

        /// <summary>
        /// Unlike the other tables, unlisted codes here give default(DrawingTool), the enum's zero
        /// value, not -1. Only -1 itself maps to the -1 value.
        /// </summary>
        public static DrawingTool MQLTypeToIFXChartDrawingTool(int type)
        {
            switch (type)
            {
                case -1:
                    return unchecked((DrawingTool)(-1));
                case 0:
                    return DrawingTool.TrendLine;
                case 3:
                    return DrawingTool.Arrow;
                case 6:
                    return DrawingTool.Text;
                case 8:
                    return DrawingTool.VerticalLine;
                case 9:
                    return DrawingTool.HorizontalLine;
                default:
                    return default(DrawingTool);
            }
        }

        /// <summary>
        /// Maps back the five listed tools and the -1 value. Any other tool gives 0, the same code
        /// as TrendLine, so an unlisted tool reads as a trend line on the MQL side.
        /// </summary>
        public static int IFXChartDrawingToolToMQLType(DrawingTool objDrawingTool)
        {
            switch (objDrawingTool)
            {
                case unchecked((DrawingTool)(-1)):
                    return -1;
                case DrawingTool.TrendLine:
                    return 0;
                case DrawingTool.Arrow:
                    return 3;
                case DrawingTool.Text:
                    return 6;
                case DrawingTool.VerticalLine:
                    return 8;
                case DrawingTool.HorizontalLine:
                    return 9;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Codes 0 to 8 map one to one onto the nine anchor points, and
        /// IFXChartAnchorPointToMQLAnchor reverses them exactly. Other codes give -1 cast to the
        /// enum.
        /// </summary>
        public static ENUM_ANCHOR_POINT MQLAnchorToIFXChartAnchorPoint(int anchor)
        {
            switch (anchor)
            {
                case -1:
                    return unchecked((ENUM_ANCHOR_POINT)(-1));
                case 0:
                    return ENUM_ANCHOR_POINT.ANCHOR_LEFT_UPPER;
                case 1:
                    return ENUM_ANCHOR_POINT.ANCHOR_LEFT_LOWER;
                case 2:
                    return ENUM_ANCHOR_POINT.ANCHOR_LEFT;
                case 3:
                    return ENUM_ANCHOR_POINT.ANCHOR_RIGHT_UPPER;
                case 4:
                    return ENUM_ANCHOR_POINT.ANCHOR_RIGHT_LOWER;
                case 5:
                    return ENUM_ANCHOR_POINT.ANCHOR_RIGHT;
                case 6:
                    return ENUM_ANCHOR_POINT.ANCHOR_UPPER;
                case 7:
                    return ENUM_ANCHOR_POINT.ANCHOR_LOWER;
                case 8:
                    return ENUM_ANCHOR_POINT.ANCHOR_CENTER;
                default:
                    return unchecked((ENUM_ANCHOR_POINT)(-1));
            }
        }

        public static int IFXChartAnchorPointToMQLAnchor(ENUM_ANCHOR_POINT objAnchor)
        {
            switch (objAnchor)
            {
                case ENUM_ANCHOR_POINT.ANCHOR_LEFT_UPPER:
                    return 0;
                case ENUM_ANCHOR_POINT.ANCHOR_LEFT_LOWER:
                    return 1;
                case ENUM_ANCHOR_POINT.ANCHOR_LEFT:
                    return 2;
                case ENUM_ANCHOR_POINT.ANCHOR_RIGHT_UPPER:
                    return 3;
                case ENUM_ANCHOR_POINT.ANCHOR_RIGHT_LOWER:
                    return 4;
                case ENUM_ANCHOR_POINT.ANCHOR_RIGHT:
                    return 5;
                case ENUM_ANCHOR_POINT.ANCHOR_UPPER:
                    return 6;
                case ENUM_ANCHOR_POINT.ANCHOR_LOWER:
                    return 7;
                case ENUM_ANCHOR_POINT.ANCHOR_CENTER:
                    return 8;
                default:
                    return -1;
            }
        }
        #endregion

        #region Array Helper
        public static void QuickSortFirstElement(Array input, int low, int high)
        {
            if (low < high)
            {
                int pivot = Partition(input, low, high);

                if (pivot > 1)
                    QuickSortFirstElement(input, low, pivot - 1);

                if (pivot + 1 < high)
                    QuickSortFirstElement(input, pivot + 1, high);
            }
        }

        /// <summary>
        /// Hoare-style partition around the key of row low. Low scans up past smaller keys and high
        /// scans down past larger ones; while they have not crossed, their rows are swapped and the
        /// scan repeats. The returned high splits the range for the two recursive calls.
        /// </summary>
        static int Partition(dynamic input, int low, int high)
        {
            int[] indicate = new int[input.Rank];

            indicate[0] = low;
            for (int j = 1; j < indicate.Length; j++)
            {
                indicate[j] = 0;
            }

            // indicate addresses the first element of a row: index 0 holds the row number, and
            // every later index stays 0.
            double pivot = Convert.ToDouble(input.GetValue(indicate));

            while (true)
            {
                indicate[0] = low;
                while (Convert.ToDouble(input.GetValue(indicate)) < pivot)
                {
                    indicate[0] = low = low + 1;
                }
                indicate[0] = high;
                while (Convert.ToDouble(input.GetValue(indicate)) > pivot)
                {
                    indicate[0] = high = high - 1;
                }
                if (low >= high)
                {
                    return high;
                }
                // When both rows carry the pivot key, low moves on past one of them.
                double highKey = Convert.ToDouble(input.GetValue(indicate));
                indicate[0] = low;
                // Without the advance below, two rows that both hold the pivot key would be
                // swapped back and forth forever. Trace keys [5, 5] with low 0 and high 1: neither
                // scan moves, the rows swap, low becomes 1, and the next pass sees low >= high and
                // returns 1.
                bool bothPivot = highKey == pivot && Convert.ToDouble(input.GetValue(indicate)) == pivot;
                Swap(input, low, high);
                if (bothPivot)
                {
                    low = low + 1;
                }
            }
        }

        /// <summary>
        /// Swaps two whole rows element by element. itemLen is the number of elements in one row,
        /// the product of the lengths of every dimension after the first, so row a covers flat
        /// row-major indices a * itemLen through a * itemLen + itemLen - 1. For a 3 by 2 array
        /// itemLen is 2, and row 1 covers flat indices 2 and 3.
        /// </summary>
        static void Swap(dynamic ar, int a, int b)
        {
            int itemLen = 1;
            for (int i = 1; i < ar.Rank; i++)
            {
                itemLen *= ar.GetLength(i);
            }
            for (int i = 0; i < itemLen; i++)
            {
                int thisIn = i + a * itemLen;
                int anothorIn = i + b * itemLen;
                var avalue = GetValueByOneDimensionIndex(ar, thisIn);
                SetValueByOneDimensionIndex(ar, GetValueByOneDimensionIndex(ar, anothorIn), thisIn);
                SetValueByOneDimensionIndex(ar, avalue, anothorIn);
            }
        }

        /// <summary>
        /// Writes through a flat row-major index translated by GetIndicateByOneDimensionIndex. The
        /// translated indices are zero-based, so this addresses arrays whose lower bounds are zero.
        /// </summary>
        public static void SetValueByOneDimensionIndex(Array array, dynamic value, int index)
        {
            var indicate = GetIndicateByOneDimensionIndex(array, index);
            array.SetValue(value, indicate);
        }

        public static dynamic GetValueByOneDimensionIndex(Array array, int index)
        {
            var indicate = GetIndicateByOneDimensionIndex(array, index);
            return array.GetValue(indicate);
        }

        /// <summary>
        /// Converts a flat row-major index into per-dimension indices, peeling off the last
        /// dimension first. For lengths [3, 4] and index 7: 7 % 4 = 3 leaves 1, then 1 % 3 = 1,
        /// giving [1, 3], and 1 * 4 + 3 = 7. An index past the total length wraps around in the
        /// first dimension instead of failing here; 12 gives [0, 0].
        /// </summary>
        static int[] GetIndicateByOneDimensionIndex(dynamic array, int index)
        {
            int[] indicate = new int[array.Rank];
            for (int i = array.Rank - 1; i >= 0; i--)
            {
                int dimensionLength = array.GetLength(i);
                indicate[i] = index % dimensionLength;
                index /= dimensionLength;
            }
            return indicate;
        }

        /// <summary>
        /// Creates an array with the source's element type, rank and lower bounds but none of its
        /// contents, so every slot holds the element type's default. The first dimension takes
        /// nFirstDimensionLength when that is positive and the source's length otherwise: a 5 by 3
        /// source with 8 gives 8 by 3, and with 0 it gives 5 by 3.
        /// </summary>
        public static Array CreateArray(Array array, int nFirstDimensionLength)
        {
            System.Type itemType = array.GetType().GetElementType();
            int[] lowerBound = new int[array.Rank];
            int[] lengths = new int[array.Rank];
            for (int i = 0; i < array.Rank; i++)
            {
                lowerBound[i] = array.GetLowerBound(i);
                if (nFirstDimensionLength > 0 && i == 0)
                {
                    lengths[i] = nFirstDimensionLength;
                    continue;
                }
                lengths[i] = array.GetLength(i);
            }
            return Array.CreateInstance(itemType, lengths, lowerBound);
        }

        /// <summary>
        /// For rank 1 the array is treated as jagged. Items that are not arrays are skipped. For
        /// each array item it descends through the first non-null entry at each level until it
        /// reaches a non-array value, which is returned. A level whose entries are all null
        /// abandons that outer item and moves on to the next one.
        /// </summary>
        public static object GetFirstElementInArray(Array array)
        {
            if (array.Rank == 1)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    var obj = array.GetValue(i);
                    if (obj == null || !(obj is Array))
                    {
                        continue;
                    }
                    Array arr = (Array)obj;
                    while (true)
                    {
                        object item = null;
                        for (int j = 0; j < arr.Length; j++)
                        {
                            item = arr.GetValue(j);
                            if (item != null)
                            {
                                break;
                            }
                        }
                        if (item == null)
                        {
                            break;
                        }
                        if (!(item is Array))
                        {
                            return item;
                        }
                        arr = (Array)item;
                    }
                }
                return null;
            }
            else
            {
                // A multi-dimensional array enumerates every element in row-major order, so this
                // returns the first non-null element, or null when all are null or the array is
                // empty.
                var enumerator = array.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var item = enumerator.Current;
                        if (item == null)
                        {
                            continue;
                        }
                        return item;
                    }
                    return null;
                }
                finally
                {
                    var disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Flattens nested arrays depth first into one list, keeping every leaf in order. Null
        /// entries are not arrays, so they stay in the list as null. An array holding 1, an inner
        /// array of 2 and 3, and 4 gives [1, 2, 3, 4].
        /// </summary>
        public static List<object> ConvertArrayElementToValue(Array array)
        {
            List<object> lst = new List<object>();
            foreach (var item in array)
            {
                if (item is Array)
                {
                    lst.AddRange(ConvertArrayElementToValue((Array)item));
                }
                else
                {
                    lst.Add(item);
                }
            }
            return lst;
        }

        /// <summary>
        /// Sets every non-array slot at any depth to defaultValue and returns how many slots were
        /// set, the same count GetJaggedArrayTotalElements gives. GetValue and SetValue are called
        /// with one index, so every level must be one-dimensional. A null slot counts as a leaf and
        /// is overwritten too.
        /// </summary>
        public static int InitJaggedArray(Array array, MDouble defaultValue)
        {
            int nCount = 0;
            for (int i = 0; i < array.Length; i++)
            {
                if (array.GetValue(i) is Array)
                {
                    nCount += InitJaggedArray((Array)array.GetValue(i), defaultValue);
                }
                else
                {
                    array.SetValue(defaultValue, i);
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// Counts leaves with the same traversal as InitJaggedArray, so a null slot counts as one
        /// element.
        /// </summary>
        public static int GetJaggedArrayTotalElements(Array array)
        {
            int nCount = 0;
            for (int i = 0; i < array.Length; i++)
            {
                if (array.GetValue(i) is Array)
                {
                    nCount += GetJaggedArrayTotalElements((Array)array.GetValue(i));
                }
                else
                {
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// Numbers the leaves depth first through the shared nCurrentIndex, which the caller
        /// normally starts at 0, and sets only leaves with from &lt;= index &lt; from + count. With
        /// leaves 0 to 5, from 2 and count 3 set leaves 2, 3 and 4, while count 0 sets nothing.
        /// Because the counter is passed by ref, the caller sees where numbering stopped.
        /// </summary>
        public static void InitJaggedArray(Array array, int from, int count, Object value, ref int nCurrentIndex)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array.GetValue(i) is Array)
                {
                    InitJaggedArray((Array)array.GetValue(i), from, count, value, ref nCurrentIndex);
                }
                else
                {
                    // Once the window is passed, the counter stops growing and each remaining call
                    // returns at its first leaf, so every later leaf stays untouched.
                    if (nCurrentIndex >= from + count)
                    {
                        return;
                    }
                    if (nCurrentIndex >= from)
                    {
                        array.SetValue(value, i);
                    }
                    nCurrentIndex++;
                }
            }
        }
        #endregion
    }
}
