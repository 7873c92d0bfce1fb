#region
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using AlgoTrade.Helper;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using zalviVo;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using RS = Localization.Localizer;
using pelraTro.Study;
using FXConsolidateOrderModel = belriNo.Abstractmodel.FXConsolidateOrderModel;
using FXOrderConsolidate = belriNo.FXOrderConsolidate;
using FXOrderConsolidateHistorical = belriNo.FXOrderConsolidateHistorical;
using FXResponse = velveVan.Trade.FXResponse;
using NResultSet = teldaRex.Rec.NResultSet;

#endregion

namespace AlgoTrade.LiveTrade {
    public partial class AlgoTradeFunction : AlgoTrade.BaseFunction.AlgoTradeBaseFunction, IFEChartRequestCaller {
        /// <summary>
        /// Every helper here is marked NoInlining so the JIT keeps it as its own call frame.
        /// Removing the attribute lets the runtime fold it into callers, which changes what stack
        /// traces show.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FXTAStudy.StudyCalculationPrice ToStudyCalculationPrice(int priceMode) {
            // Maps the strategy-facing integer price mode to the chart study's calculation price.
            // Out-of-range values are handled entirely by the helper.
            return AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(priceMode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FXTAStudy.StudyMovingAverageMethod ToStudyMovingAverageMethod(int priceMode) {
            // The parameter is named priceMode, but the value is passed to the moving-average
            // method mapping, so callers must pass a moving-average method code here.
            return AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(priceMode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsTrue(Program.MBool v1) {
            // Relies on the implicit bool conversion of MBool; the conditional just forces the
            // result to a plain bool.
            return v1 ? true : false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MBool GreaterThan(Program.MInt v1, Program.MDouble v2) {
            // Mixed-type comparison; the result comes from whatever MInt/MDouble operator
            // overloads resolve to, not from a plain numeric compare.
            return v1 > v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MBool Or(Program.MBool v1, Program.MBool v2) {
            // Uses the MBool operator overload, so both operands are always evaluated; there is no
            // short-circuit.
            return v1 | v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExecutablePath() {
            return Application.ExecutablePath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDirectoryName(object a) {
            // A null argument passes through the cast and Path.GetDirectoryName returns null; a
            // root path also yields null.
            return Path.GetDirectoryName((string) a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombinePath(object a, object b) {
            // Path.Combine throws ArgumentNullException on a null part. If b is rooted, a is
            // discarded, so "C:\app" + "D:\x.dll" gives "D:\x.dll".
            return Path.Combine((string) a, (string) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object a) {
            // File.Exists returns false rather than throwing for null, empty or malformed paths,
            // so false does not prove the path was well formed.
            return File.Exists((string) a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadAssembly(object a, object b) {
            // The second array is the symbol store and may be null. Loading from bytes leaves the
            // assembly with no file location.
            return Assembly.Load((byte[]) a, (byte[]) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAssemblyTypes(object a) {
            // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot be
            // loaded, even when the wanted type is fine.
            return ((Assembly) a).GetTypes();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle a) {
            return Type.GetTypeFromHandle(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeConstructor(object a, object b) {
            // Exceptions thrown by the constructor body arrive wrapped in
            // TargetInvocationException. Pass null as b for a parameterless constructor.
            return ((ConstructorInfo) a).Invoke((object[]) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InitProgram(object a) {
            // Runs the strategy's Init hook. The integer it returns is handed back unchanged for
            // the caller to interpret.
            return ((Program) a).Init();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int StartProgram(object a) {
            // Runs the strategy's Start hook. Callers are expected to have run InitProgram first.
            return ((Program) a).Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStudyBufferOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetStudyBuffer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsFalse(Program.MBool v1) {
            return v1 ? false : true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MBool And(Program.MBool v1, Program.MBool v2) {
            return v1 & v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat4(object a, object b, object c, object d) {
            // string.Concat treats null parts as empty, so a missing piece shortens the text
            // instead of throwing. Example: "a", null, "b", "c" gives "abc".
            return string.Concat((string) a, (string) b, (string) c, (string) d);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LogMessage(object a, object b) {
            ((AlgoTradeFunction) a).OnLogMessage((string) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadFileBytes(object a) {
            // Reads the whole file into memory at once and throws if the file is missing or
            // locked.
            return File.ReadAllBytes((string) a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat2(object a, object b) {
            return string.Concat((string) a, (string) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object a, object b) {
            // Delegate.Combine returns the other argument when one is null, so adding to an empty
            // handler list works. The result must be stored back because delegates are immutable.
            return Delegate.Combine((Delegate) a, (Delegate) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object a, object b) {
            // Removes the last matching occurrence. Returns null once the list becomes empty, so
            // callers must null-check before invoking the result.
            return Delegate.Remove((Delegate) a, (Delegate) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetOpenOrderCount(object a) {
            return ((List<FXOrderConsolidate>) a).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHistoricalOrderCount(object a) {
            return ((List<FXOrderConsolidateHistorical>) a).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsOutstandingOrder(object a) {
            return ((FXConsolidateOrderModel) a).IsOutstandingOrder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCloseOrder(object a) {
            return ((FXConsolidateOrderModel) a).IsClose;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLimitOrder(object a) {
            return ((FXConsolidateOrderModel) a).IsLimitOrder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLimitSettle(object a) {
            return ((FXConsolidateOrderModel) a).IsLimitSettle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSLTPOrder(object a) {
            return ((FXConsolidateOrderModel) a).isSLTPOrder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetReference(object a) {
            return ((FXConsolidateOrderModel) a).sReference;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductName(object a) {
            return ((FXConsolidateOrderModel) a).sProductName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ToDouble(object a) {
            return Convert.ToDouble(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOrderTypeName(int a) {
            return FXOrderType.GetOrderType(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRemark(object a) {
            return ((FXConsolidateOrderModel) a).sRemark;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MString IntToMString(int value) {
            // Conversion happens through MString's implicit operator from int.
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MInt GetOrderTypeOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MString GetOrderProductDescOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderProductDesc();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetCurrentQuoteOf(
            object a,
            Program.MString product,
            Program.MInt type) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetCurrentQuote(product, type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MInt GetOrderTicketOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderTicket();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDateTime GetOpenOrderTimeOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOpenOrderTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderLotSizeOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderLotSize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOpenOrderPriceOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOpenOrderPrice();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderStopLossOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderStopLoss();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderTakeProfitOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderTakeProfit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDateTime GetOrderCloseTimeOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderCloseTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble DateTimeToMDouble(Program.MDateTime value) {
            // Converts through MDateTime's implicit operator to MDouble; the numeric meaning of
            // the result is defined by those types.
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderClosePriceOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderClosePrice();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderCommissionOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderCommission();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderSwapOf(object a) {
            // Routes the swap query to OrderSwap_NotSupport, so the returned value comes from that
            // member and not from order data.
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).OrderSwap_NotSupport();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderPLOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderPL();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MString GetOrderRemarkOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderRemark();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MInt GetOrderIDOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderID();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDateTime GetOrderExpiryOf(object a) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) a).GetOrderExpiry();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object a, object b) {
            // string.Format throws FormatException when the format references an index beyond the
            // argument array, for example "{2}" with two arguments.
            return string.Format((string) a, (object[]) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBuySellText(int nSide) {
            return FXConsolidateOrderHelper.GetsBuySell(nSide);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Translate(object a, object b) {
            // Looks up localized text through RS.T with the given substitution strings.
            return RS.T((string) a, (string[]) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormatArgs(object a, object b, object c) {
            // Returns the same StringBuilder, so calls can be chained by the caller.
            return ((StringBuilder) a).AppendFormat((string) b, (object[]) c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormat2(object a, object b, object c, object d) {
            return ((StringBuilder) a).AppendFormat((string) b, c, d);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendText(object a, object b) {
            return ((StringBuilder) a).Append((string) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExpiryTypeDesc(int nExpiryTypeKey) {
            return AlgoTradeHelper.GetExpiryTypeDesc(nExpiryTypeKey);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DecimalNotEqual(decimal a, decimal b) {
            // Decimal comparison is exact, so 1.0m and 1.00m compare equal despite their different
            // scale.
            return a != b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double DecimalToDouble(decimal a) {
            // Converting decimal to double can lose precision beyond about 15 to 17 significant
            // digits.
            return Convert.ToDouble(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPendingClose(object a) {
            return ((FXConsolidateOrderModel) a).IsPendingClose;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormat1(object a, object b, object c) {
            return ((StringBuilder) a).AppendFormat((string) b, c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServerProperties() {
            // Returns the shared server-properties instance rather than a new object.
            return FEServerProperties.FEInstance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDrawArrowEnabled(object a) {
            return ((FEServerProperties) a).IsAATDrawArrow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsProductActive(object a) {
            return AlgoTradeHelper.IsProductActive((string) a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentRecord(object a) {
            // Reads the record at the result set's current position; callers advance the cursor
            // with MoveNextRecord.
            return ((NResultSet) a).Rec();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool RecordContainsTag(object a, object b) {
            // Check the tag with this before calling GetRecordString, so an absent tag is not
            // confused with an empty value.
            return ((NRecord) a).ContainsTag((string) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRecordString(object a, object b) {
            return ((NRecord) a).GetStringValueByTag((string) b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPeriodDuration(object a) {
            return ((FXGenOptionPlan) a).PeriodDuration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDurationType(object a) {
            return ((FXGenOptionPlan) a).DurationType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object a, object b) {
            // Compares string contents, not references, and is case-sensitive. Two nulls compare
            // equal.
            return (string) a == (string) b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextRecord(object a) {
            // Advances the cursor and returns false once no record remains, which is the loop's
            // stop condition.
            return ((NResultSet) a).Next();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetQuoteManager(object a) {
            return ((FEControlManager) a).QSManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductParam(object a, object b, int c) {
            return ((FEControlManager) a).GetProductParam((string) b, c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble Multiply(
            Program.MDouble v1,
            Program.MDouble v2) {
            return v1 * v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal ParseDecimal(object a) {
            // decimal.Parse uses the current thread culture, so a decimal separator from another
            // locale may fail with FormatException; null throws ArgumentNullException.
            return decimal.Parse((string) a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetOptionExpiryTrade(object a) {
            return ((FXGenOptionPlan) a).OptionExpiryTrade;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCutTime(object a) {
            return ((FXGenOptionPlan) a).CutTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPlanID(object a) {
            return ((FXGenOptionPlan) a).PlanID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUserInfo(object a) {
            return ((FEControlManager) a).UserInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAgent(object a) {
            return ((FXUserInfo) a).bAgent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetReply(object a) {
            return ((FXResponse) a).Reply;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResponseObject(object a) {
            return ((FXResponse) a).ObjResponse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MInt BoolToMInt(bool value) {
            // Conversion happens through MInt's implicit operator from bool.
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetClientCode(object a) {
            return ((FXConsolidateOrderModel) a).sClientCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IntervalToTimeframe(int interval) {
            // Translates the chart interval code into the strategy-facing timeframe value.
            return AlgoTradeHelper.IFXIntervalToMTTimeframe(interval);
        }

        /// <summary>
        /// The setters below replace the whole series array on the target, so the caller hands over
        /// the array rather than copying it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTime(object a, object b) {
            ((AlgoTradeFunction) a).Time = (Program.MDateTime[]) b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetClose(object a, object b) {
            ((AlgoTradeFunction) a).Close = (Program.MDouble[]) b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOpen(object a, object b) {
            ((AlgoTradeFunction) a).Open = (Program.MDouble[]) b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHigh(object a, object b) {
            ((AlgoTradeFunction) a).High = (Program.MDouble[]) b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLow(object a, object b) {
            ((AlgoTradeFunction) a).Low = (Program.MDouble[]) b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVolume(object a, object b) {
            ((AlgoTradeFunction) a).Volume = (Program.MDouble[]) b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductDescription(object a) {
            return ((FXClientProductParamModel) a).sDescription;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetChartTimestamp(object a) {
            // Raw timestamp of the chart bar as a long, with no conversion to a date applied here.
            return ((FXChartData) a).Timestamp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetChartVolume(object a) {
            return ((FXChartData) a).Volume;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAttributeDefined(object a, Type b, bool c) {
            // With c set to true, inherited attributes also count.
            return ((MemberInfo) a).IsDefined(b, c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFieldValue(object a, object b) {
            // For a static field, b should be null.
            return ((FieldInfo) a).GetValue(b);
        }

        private partial class AlgoTradeStudyKey {
            /// <summary>
            /// Product, interval, study and parameter list together identify one study request.
            /// </summary>
            private string _product;
            private int _interval;
            private AlgoTradeStudy _study;

            private List<KeyValuePair<string, object>> _parameters;

            /// <summary>
            /// Read-only to outside code; only this class assigns it.
            /// </summary>
            public string sProduct {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get {
                    return _product;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set { _product = value; }
            }
        }
    }
}
