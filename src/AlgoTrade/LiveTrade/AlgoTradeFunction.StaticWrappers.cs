/*
 * Static pass-through helpers for the algo-trading function. Nearly every method casts its object
 * arguments directly and forwards them to a single framework, reflection or domain-model call,
 * then returns the result boxed as object or as one of the Program.M* script value types. Every
 * method and accessor shown carries MethodImplOptions.NoInlining, so each stays a separate call
 * frame instead of being folded into its caller by the JIT. The helpers cover path and file
 * access, loading an assembly from raw bytes and building and starting a Program from it, script
 * boolean and numeric operators, order-model and base-function accessors, string building and
 * localization, result-set iteration, option-plan fields and assignment of the chart price series.
 * The static helpers hold no state of their own: a wrong argument type fails at the cast with
 * InvalidCastException, and a null receiver fails at the member access with
 * NullReferenceException.
 */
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
        /// Converts an integer price mode to FXTAStudy.StudyCalculationPrice by handing it
        /// unchanged to AlgoTradeHelper, so any treatment of out-of-range values is decided there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FXTAStudy.StudyCalculationPrice ToStudyCalculationPrice(int priceMode) {
            return AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(priceMode);
        }

        /// <summary>
        /// Despite the parameter name, the integer goes to AlgoTradeHelper's moving-average
        /// conversion and comes back as a StudyMovingAverageMethod.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FXTAStudy.StudyMovingAverageMethod ToStudyMovingAverageMethod(int priceMode) {
            return AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(priceMode);
        }

        /// <summary>
        /// The conditional only compiles because MBool converts to bool (or defines operator true),
        /// so the result is a plain CLR bool that callers can branch on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsTrue(Program.MBool v1) {
            return v1 ? true : false;
        }

        /// <summary>
        /// The MInt-to-MDouble comparison resolves through the Program value types' operators or
        /// implicit conversions. The result stays an MBool, so it can feed And and Or directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MBool GreaterThan(Program.MInt v1, Program.MDouble v2) {
            return v1 > v2;
        }

        /// <summary>
        /// Uses the non-short-circuit | operator. Both operands are already evaluated as arguments
        /// in any case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MBool Or(Program.MBool v1, Program.MBool v2) {
            return v1 | v2;
        }

        /// <summary>
        /// Gives the full path of the running executable, including its file name. It is boxed as
        /// object to match the other path helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExecutablePath() {
            return Application.ExecutablePath;
        }

        /// <summary>
        /// Path.GetDirectoryName returns null for a null path and for a root. For example,
        /// "C:\app\x.exe" gives "C:\app", while "C:\" gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDirectoryName(object path) {
            return Path.GetDirectoryName((string) path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombinePath(object path1, object path2) {
            // Path.Combine throws ArgumentNullException on a null part. If path2 is rooted, path1
            // is discarded, so "C:\app" + "D:\x.dll" gives "D:\x.dll".
            return Path.Combine((string) path1, (string) path2);
        }

        /// <summary>
        /// File.Exists does not throw for a null, malformed or inaccessible path. It returns false
        /// instead, so false does not prove the file is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path) {
            return File.Exists((string) path);
        }

        /// <summary>
        /// Loads an assembly image from memory, and rawSymbolStore may be null when no symbols are
        /// supplied. A null rawAssembly throws ArgumentNullException, and invalid image bytes throw
        /// BadImageFormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadAssembly(object rawAssembly, object rawSymbolStore) {
            return Assembly.Load((byte[]) rawAssembly, (byte[]) rawSymbolStore);
        }

        /// <summary>
        /// Returns the assembly's types as a Type[]. If any type fails to load, the call throws
        /// ReflectionTypeLoadException rather than returning a partial array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAssemblyTypes(object assembly) {
            return ((Assembly) assembly).GetTypes();
        }

        /// <summary>
        /// Turns a runtime handle back into its Type. An empty default handle gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle) {
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeConstructor(object constructor, object parameters) {
            // Exceptions thrown by the constructor body arrive wrapped in
            // TargetInvocationException. Pass null as parameters for a parameterless constructor.
            return ((ConstructorInfo) constructor).Invoke((object[]) parameters);
        }

        /// <summary>
        /// Returns Program.Init's integer result unchanged, leaving the caller to interpret the
        /// status code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InitProgram(object program) {
            return ((Program) program).Init();
        }

        /// <summary>
        /// Same pattern for Program.Start, whose integer result is also passed back untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int StartProgram(object program) {
            return ((Program) program).Start();
        }

        /// <summary>
        /// The cast targets the base class, so this works for any AlgoTradeBaseFunction, not only
        /// AlgoTradeFunction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStudyBufferOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetStudyBuffer();
        }

        /// <summary>
        /// Logical inverse of IsTrue, built on the same MBool-to-bool conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsFalse(Program.MBool v1) {
            return v1 ? false : true;
        }

        /// <summary>
        /// Non-short-circuit &amp; on MBool, the counterpart of Or.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MBool And(Program.MBool v1, Program.MBool v2) {
            return v1 & v2;
        }

        /// <summary>
        /// string.Concat treats null parts as empty strings. For example, ("a", null, "b", null)
        /// gives "ab".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat4(object str0, object str1, object str2, object str3) {
            return string.Concat((string) str0, (string) str1, (string) str2, (string) str3);
        }

        /// <summary>
        /// The cast is to AlgoTradeFunction rather than the base class, so passing any other
        /// AlgoTradeBaseFunction subclass throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LogMessage(object function, object message) {
            ((AlgoTradeFunction) function).OnLogMessage((string) message);
        }

        /// <summary>
        /// Reads the whole file into one byte array, which is the form LoadAssembly accepts. A
        /// missing file throws FileNotFoundException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadFileBytes(object path) {
            return File.ReadAllBytes((string) path);
        }

        /// <summary>
        /// As with Concat4, null parts count as empty, so ("x", null) gives "x".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat2(object str0, object str1) {
            return string.Concat((string) str0, (string) str1);
        }

        /// <summary>
        /// If either delegate is null, Delegate.Combine returns the other one. Delegates of
        /// different types throw ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object a, object b) {
            return Delegate.Combine((Delegate) a, (Delegate) b);
        }

        /// <summary>
        /// Delegate.Remove takes out the last matching occurrence of value's invocation list. It
        /// returns null when nothing is left, and returns source unchanged when value is not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object source, object value) {
            return Delegate.Remove((Delegate) source, (Delegate) value);
        }

        /// <summary>
        /// Needs exactly a List&lt;FXOrderConsolidate&gt;; any other collection holding the same
        /// orders fails the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetOpenOrderCount(object orders) {
            return ((List<FXOrderConsolidate>) orders).Count;
        }

        /// <summary>
        /// Same rule for historical orders: only a List&lt;FXOrderConsolidateHistorical&gt; is
        /// accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHistoricalOrderCount(object orders) {
            return ((List<FXOrderConsolidateHistorical>) orders).Count;
        }

        /// <summary>
        /// This and the flag readers that follow cast to the FXConsolidateOrderModel alias from
        /// belriNo.Abstractmodel and return the stored flag as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsOutstandingOrder(object order) {
            return ((FXConsolidateOrderModel) order).IsOutstandingOrder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCloseOrder(object order) {
            return ((FXConsolidateOrderModel) order).IsClose;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLimitOrder(object order) {
            return ((FXConsolidateOrderModel) order).IsLimitOrder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLimitSettle(object order) {
            return ((FXConsolidateOrderModel) order).IsLimitSettle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSLTPOrder(object order) {
            return ((FXConsolidateOrderModel) order).isSLTPOrder;
        }

        /// <summary>
        /// The reference, product name, remark and client code readers return the model's string
        /// fields boxed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetReference(object order) {
            return ((FXConsolidateOrderModel) order).sReference;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductName(object order) {
            return ((FXConsolidateOrderModel) order).sProductName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ToDouble(object value) {
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// Looks up the display name for an integer order-type code through FXOrderType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOrderTypeName(int nType) {
            return FXOrderType.GetOrderType(nType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRemark(object order) {
            return ((FXConsolidateOrderModel) order).sRemark;
        }

        /// <summary>
        /// Depends on an implicit int-to-MString conversion, so the text produced is whatever that
        /// conversion defines.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MString IntToMString(int value) {
            return value;
        }

        /// <summary>
        /// This accessor and the Get...Of accessors that follow cast to AlgoTradeBaseFunction and
        /// return the base function's order value as a script value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MInt GetOrderTypeOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MString GetOrderProductDescOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderProductDesc();
        }

        /// <summary>
        /// Passes product and type through untouched; the meaning of type is defined by
        /// GetCurrentQuote.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetCurrentQuoteOf(
            object function,
            Program.MString product,
            Program.MInt type) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetCurrentQuote(product, type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MInt GetOrderTicketOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderTicket();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDateTime GetOpenOrderTimeOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOpenOrderTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderLotSizeOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderLotSize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOpenOrderPriceOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOpenOrderPrice();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderStopLossOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderStopLoss();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderTakeProfitOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderTakeProfit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDateTime GetOrderCloseTimeOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderCloseTime();
        }

        /// <summary>
        /// Depends on an implicit MDateTime-to-MDouble conversion, so a time value can take part in
        /// numeric script expressions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble DateTimeToMDouble(Program.MDateTime value) {
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderClosePriceOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderClosePrice();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderCommissionOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderCommission();
        }

        /// <summary>
        /// The swap value is whatever OrderSwap_NotSupport returns; this helper does not add any of
        /// its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderSwapOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).OrderSwap_NotSupport();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble GetOrderPLOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderPL();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MString GetOrderRemarkOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderRemark();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MInt GetOrderIDOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderID();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDateTime GetOrderExpiryOf(object function) {
            return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction) function).GetOrderExpiry();
        }

        /// <summary>
        /// args must be an object[]. A placeholder index beyond its length throws FormatException,
        /// for example "{2}" with two arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object args) {
            return string.Format((string) format, (object[]) args);
        }

        /// <summary>
        /// Turns an integer side code into its buy/sell text using FXConsolidateOrderHelper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBuySellText(int nSide) {
            return FXConsolidateOrderHelper.GetsBuySell(nSide);
        }

        /// <summary>
        /// args must really be a string[]. An object[] that happens to hold strings still fails the
        /// cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Translate(object key, object args) {
            return RS.T((string) key, (string[]) args);
        }

        /// <summary>
        /// Returns the same StringBuilder instance, so calls can be chained. Placeholder rules
        /// match FormatString.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormatArgs(object builder, object format, object args) {
            return ((StringBuilder) builder).AppendFormat((string) format, (object[]) args);
        }

        /// <summary>
        /// Two-argument overload of AppendFormat, so "{2}" or a higher index throws FormatException
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormat2(object builder, object format, object arg0, object arg1) {
            return ((StringBuilder) builder).AppendFormat((string) format, arg0, arg1);
        }

        /// <summary>
        /// Appending a null string leaves the builder unchanged and still returns it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendText(object builder, object value) {
            return ((StringBuilder) builder).Append((string) value);
        }

        /// <summary>
        /// Turns an expiry-type key into its description through AlgoTradeHelper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExpiryTypeDesc(int nExpiryTypeKey) {
            return AlgoTradeHelper.GetExpiryTypeDesc(nExpiryTypeKey);
        }

        /// <summary>
        /// decimal equality ignores scale, so 1.0m and 1.00m compare equal and this returns false
        /// for them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DecimalNotEqual(decimal a, decimal b) {
            return a != b;
        }

        /// <summary>
        /// decimal holds up to 28 to 29 significant digits but double only about 15 to 17, so long
        /// values are rounded in conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double DecimalToDouble(decimal value) {
            return Convert.ToDouble(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPendingClose(object order) {
            return ((FXConsolidateOrderModel) order).IsPendingClose;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormat1(object builder, object format, object arg0) {
            return ((StringBuilder) builder).AppendFormat((string) format, arg0);
        }

        /// <summary>
        /// Reads the FEServerProperties.FEInstance static member, so every caller receives whatever
        /// that member returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServerProperties() {
            return FEServerProperties.FEInstance;
        }

        /// <summary>
        /// Pairs with GetServerProperties, whose result is the expected argument here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDrawArrowEnabled(object properties) {
            return ((FEServerProperties) properties).IsAATDrawArrow;
        }

        /// <summary>
        /// Checks whether a product symbol is active, with the decision left to AlgoTradeHelper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsProductActive(object symbol) {
            return AlgoTradeHelper.IsProductActive((string) symbol);
        }

        /// <summary>
        /// Returns the record at the result set's current position. Use MoveNextRecord to step
        /// through the rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentRecord(object resultSet) {
            return ((NResultSet) resultSet).Rec();
        }

        /// <summary>
        /// Use this as a guard before GetRecordString when a tag may be missing; how NRecord
        /// handles a missing tag is decided by NRecord itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool RecordContainsTag(object rec, object tag) {
            return ((NRecord) rec).ContainsTag((string) tag);
        }

        /// <summary>
        /// Returns the tag's value boxed as object, using NRecord's string lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRecordString(object rec, object tag) {
            return ((NRecord) rec).GetStringValueByTag((string) tag);
        }

        /// <summary>
        /// Option-plan readers cast to FXGenOptionPlan and return one plan field each.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPeriodDuration(object plan) {
            return ((FXGenOptionPlan) plan).PeriodDuration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDurationType(object plan) {
            return ((FXGenOptionPlan) plan).DurationType;
        }

        /// <summary>
        /// The casts make == a string value comparison rather than a reference comparison. Two
        /// distinct instances with the same characters are equal, two nulls are equal, and the
        /// match is case-sensitive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object a, object b) {
            return (string) a == (string) b;
        }

        /// <summary>
        /// Advances the result-set cursor and reports, via its bool result, whether a record is
        /// available.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextRecord(object resultSet) {
            return ((NResultSet) resultSet).Next();
        }

        /// <summary>
        /// Returns the control manager's QSManager as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetQuoteManager(object manager) {
            return ((FEControlManager) manager).QSManager;
        }

        /// <summary>
        /// Looks up product parameters by client code and market code on the control manager; the
        /// result can be passed to GetProductDescription.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductParam(object manager, object sClientCode, int nMarketCode) {
            return ((FEControlManager) manager).GetProductParam((string) sClientCode, nMarketCode);
        }

        /// <summary>
        /// MDouble multiplication, resolved by the Program value type's * operator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MDouble Multiply(
            Program.MDouble v1,
            Program.MDouble v2) {
            return v1 * v2;
        }

        /// <summary>
        /// decimal.Parse uses the current culture and throws ArgumentNullException for null and
        /// FormatException for bad text. For example, "1.25" gives 1.25 only where '.' is the
        /// decimal separator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal ParseDecimal(object text) {
            return decimal.Parse((string) text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetOptionExpiryTrade(object plan) {
            return ((FXGenOptionPlan) plan).OptionExpiryTrade;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCutTime(object plan) {
            return ((FXGenOptionPlan) plan).CutTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPlanID(object plan) {
            return ((FXGenOptionPlan) plan).PlanID;
        }

        /// <summary>
        /// Returns the control manager's UserInfo, which IsAgent then reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUserInfo(object manager) {
            return ((FEControlManager) manager).UserInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAgent(object userInfo) {
            return ((FXUserInfo) userInfo).bAgent;
        }

        /// <summary>
        /// Returns the response's integer Reply code; ObjResponse, read by the next helper, carries
        /// the response payload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetReply(object response) {
            return ((FXResponse) response).Reply;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResponseObject(object response) {
            return ((FXResponse) response).ObjResponse;
        }

        /// <summary>
        /// Depends on an implicit bool-to-MInt conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Program.MInt BoolToMInt(bool value) {
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetClientCode(object order) {
            return ((FXConsolidateOrderModel) order).sClientCode;
        }

        /// <summary>
        /// Converts a chart interval to a timeframe value through AlgoTradeHelper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IntervalToTimeframe(int interval) {
            return AlgoTradeHelper.IFXIntervalToMTTimeframe(interval);
        }

        /// <summary>
        /// Stores the array reference itself rather than a copy, so later writes to that array show
        /// up through Time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTime(object function, object series) {
            ((AlgoTradeFunction) function).Time = (Program.MDateTime[]) series;
        }

        /// <summary>
        /// Needs exactly a Program.MDouble[]; a double[] fails the cast. The same applies to the
        /// Open, High, Low and Volume setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetClose(object function, object series) {
            ((AlgoTradeFunction) function).Close = (Program.MDouble[]) series;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOpen(object function, object series) {
            ((AlgoTradeFunction) function).Open = (Program.MDouble[]) series;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHigh(object function, object series) {
            ((AlgoTradeFunction) function).High = (Program.MDouble[]) series;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLow(object function, object series) {
            ((AlgoTradeFunction) function).Low = (Program.MDouble[]) series;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVolume(object function, object series) {
            ((AlgoTradeFunction) function).Volume = (Program.MDouble[]) series;
        }

        /// <summary>
        /// Returns the product description from a FXClientProductParamModel, such as one from
        /// GetProductParam.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductDescription(object productParam) {
            return ((FXClientProductParamModel) productParam).sDescription;
        }

        /// <summary>
        /// Returns the chart point's timestamp as a long, with no unit conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetChartTimestamp(object chartData) {
            return ((FXChartData) chartData).Timestamp;
        }

        /// <summary>
        /// Returns the chart point's volume as a long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetChartVolume(object chartData) {
            return ((FXChartData) chartData).Volume;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAttributeDefined(object member, Type attributeType, bool inherit) {
            // With inherit set to true, inherited attributes also count.
            return ((MemberInfo) member).IsDefined(attributeType, inherit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFieldValue(object field, object target) {
            // For a static field, target should be null.
            return ((FieldInfo) field).GetValue(target);
        }

        private partial class AlgoTradeStudyKey {
            private string _product;
            private int _interval;
            private AlgoTradeStudy _study;

            /// <summary>
            /// A list of name/value pairs rather than a dictionary, so insertion order and
            /// duplicate names are kept.
            /// </summary>
            private List<KeyValuePair<string, object>> _parameters;

            /// <summary>
            /// Public to read, but the private setter means only AlgoTradeStudyKey itself can
            /// change the product.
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
