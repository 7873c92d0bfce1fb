/*
 * Connects a strategy program to its host. The instance methods forward chart and executor queries
 * to the host object held in the function field, fill in defaults for omitted arguments, and cast
 * each result to the wrapper type the script sees. The static Call helpers take the host as a
 * plain object, cast it to IAlgoTradeFunction and forward one account, array, status, alert or
 * indicator-buffer call each. The remaining helpers do small conversions, string-builder edits,
 * rounding, sleeping and clock reads. None of these members keeps state of its own beyond rand,
 * which the static constructor seeds, and most of them are marked NoInlining.
 */
using AlgoTrade.Interface;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace AlgoTrade
{
    public abstract partial class Program
    {
        /// <summary>
        /// Runs once, before any static member of Program is first used or its first instance,
        /// including a derived one, is created. Seeding rand with the fixed value 1 makes every run
        /// of the process draw the same random sequence, so anything built on it repeats from run
        /// to run. Switching to another seed or to the parameterless Random constructor ends that.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        static Program()
        {
            rand = new Random(1);
        }


        /// <summary>
        /// From GetPeriod through GetExecutorStudyCount, each wrapper makes one call on function
        /// and converts the answer with an explicit cast. Nothing is cached, so two calls in a row
        /// can return different values if the host's state changes between them. NoInlining keeps
        /// each wrapper as its own frame, so it shows up under its own name in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetPeriod() =>
            (MInt)function.GetPeriod();
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MBool ReloadCachedQuote() =>
            (MBool)function.ReloadCachedQuote();
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetProductDesc() =>
            (MString)function.GetProductDesc();
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetExecutorBarsCount() =>
            (MInt)function.GetExecutorBarsCount();
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetExecutorAlgoName() =>
            (MString)function.GetExecutorAlgoName();
        /// <summary>
        /// name is passed to the host unchanged, and the host's answer is converted to MInt.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetExecutorByStudy(MString name) =>
            (MInt)function.GetExecutorByStudy(name);
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetExecutorFirstVisibleBar() =>
            (MInt)function.GetExecutorFirstVisibleBar();
        /// <summary>
        /// period is always forwarded unchanged. Only product can be swapped before the host call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetExecutorHandle(MString product, MInt period)
        {
            // The comparison uses MString's == operator against an MString built from a null
            // string. Whatever that operator treats as equal is replaced by SelectedProductDesc,
            // so a caller can pass null to mean the currently selected product.
            if (product == (MString)(string)null)
            {
                product = SelectedProductDesc;
            }
            // The value sent here is either the caller's product or the substituted description,
            // never both.
            return (MInt)function.GetExecutorHandle(product, period);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsExecutorVisible(MInt index) =>
            (MBool)function.IsExecutorVisible(index);
        /// <summary>
        /// Obsolete makes every call site compile with a warning. The body still forwards to the
        /// host and casts its result, like the other wrappers.
        /// </summary>
        [Obsolete][System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt WindowOnDropped_NotSupport() =>
            (MInt)function.WindowOnDropped_NotSupport();
        /// <summary>
        /// An omitted or null index becomes 0 before forwarding. GetExecutorMaxPrice() and
        /// GetExecutorMaxPrice(null) both ask the host for index 0, and GetExecutorMinPrice below
        /// defaults the same way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetExecutorMaxPrice(MInt? index = null) =>
            function.GetExecutorMaxPrice(index ?? (MInt)0);
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetExecutorMinPrice(MInt? index = null) =>
            function.GetExecutorMinPrice(index ?? (MInt)0);
        [Obsolete][System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble WindowPriceOnDropped_NotSupport() =>
            (MDouble)function.WindowPriceOnDropped_NotSupport();
        /// <summary>
        /// Returns nothing, so the caller gets no result from the host for this call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshExecutor() =>
            function.RefreshExecutor();
        /// <summary>
        /// Each optional argument that is left out or null is sent as -1. For example,
        /// SnapshotExecutor(f, 800, 600) sends start_bar, chart_scale and chart_mode all as -1,
        /// while filename and the two sizes pass through as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SnapshotExecutor(MString filename, MInt size_x, MInt size_y, MInt? start_bar = null, MInt? chart_scale = null, MInt? chart_mode = null) =>
            (MBool)function.SnapshotExecutor(filename, size_x, size_y, start_bar ?? (MInt)(-1), chart_scale ?? (MInt)(-1), chart_mode ?? (MInt)(-1));
        [Obsolete][System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MDateTime WindowTimeOnDropped_NotSupport() =>
            (MDateTime)function.WindowTimeOnDropped_NotSupport();
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetExecutorStudyCount() =>
            (MInt)function.GetExecutorStudyCount();
        [Obsolete][System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt WindowXOnDropped_NotSupport() =>
            (MInt)function.WindowXOnDropped_NotSupport();
        [Obsolete][System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public MInt WindowYOnDropped_NotSupport() =>
            (MInt)function.WindowYOnDropped_NotSupport();
        /// <summary>
        /// GetTimerDuration and SetTimer use plain Int64 and bool instead of wrapper types, and the
        /// host's duration comes back with no conversion. SetTimer hands over isSubscribe and
        /// duration together in one call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public Int64 GetTimerDuration() =>
            function.GetTimerDuration();
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTimer(bool isSubscribe, Int64 duration) =>
            function.SetTimer(isSubscribe, duration);

        /// <summary>
        /// I, S and T wrap the plain arguments of the generated overloads; T gives a time as epoch
        /// seconds, and Shift turns such seconds back into the time the host's overloads take.
        /// </summary>
        internal static MInt I(int value) => value;
        internal static MString S(string value) => value;
        internal static MInt T(DateTime value) => new MInt(value);
        internal static MDateTime Shift(MInt seconds) => new MDateTime((int)seconds);

        /// <summary>
        /// ToInt through ToMInt and ToMDateTime are one-step conversions made as out-of-line calls.
        /// How they handle values outside the target range is decided by the conversion operators
        /// of the wrapper types.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ToInt(MInt value)
        {
            return (int)value;
        }
        /// <summary>
        /// value must be a string or null, or the (string) cast throws InvalidCastException. A null
        /// object becomes a null string, which is then converted to MString.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString ToMString(object value)
        {
            return (MString)(string)value;
        }
        /// <summary>
        /// ReturnTrue and ReturnFalse produce their constants through a call the JIT may not
        /// inline, so the value is not folded into the caller at compile time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnTrue()
        {
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnFalse()
        {
            return false;
        }
        /// <summary>
        /// string.Concat(object, object) uses each argument's ToString() text and treats null as
        /// empty. For example, ConcatObjects("Bar ", 12) gives "Bar 12" and ConcatObjects(null,
        /// null) gives "". The result is a string typed as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatObjects(object arg0, object arg1)
        {
            return (object)string.Concat(arg0, arg1);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendInt(object builder, int value)
        {
            // builder must be a StringBuilder, or the cast throws. The same builder is returned
            // after appending, so calls can be chained on one instance.
            return (object)((System.Text.StringBuilder)builder).Append(value);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InsertChar(object builder, int index, char value)
        {
            // Insert throws ArgumentOutOfRangeException when index is negative or greater than the
            // builder's current Length. index equal to Length appends at the end.
            return (object)((System.Text.StringBuilder)builder).Insert(index, value);
        }
        /// <summary>
        /// Length counts the chars now in the builder. After AppendInt(b, 42) on an empty builder
        /// it is 2, which is also the highest index InsertChar accepts for that builder.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetBuilderLength(object builder)
        {
            return ((System.Text.StringBuilder)builder).Length;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static Double RoundDouble(double value, int digits)
        {
            // Math.Round(double, int) uses banker's rounding (MidpointRounding.ToEven). For
            // example, RoundDouble(2.5, 0) is 2, RoundDouble(3.5, 0) is 4, and RoundDouble(1.005,
            // 2) can give 1.0 because of binary representation. digits outside 0..15 throws
            // ArgumentOutOfRangeException.
            return (Double) Math.Round((Double)value, digits);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble ToMDouble(Double value)
        {
            return (MDouble)value;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt ToMInt(int value)
        {
            return (MInt)value;
        }
        /// <summary>
        /// The result is typed as object, so the caller must cast it back to DateTimeFormatInfo or
        /// IFormatProvider. Invariant formatting and parsing do not change with the machine's
        /// culture.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInvariantDateFormat()
        {
            return System.Globalization.DateTimeFormatInfo.InvariantInfo;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime ToMDateTime(DateTime value)
        {
            return (MDateTime)value;
        }
        /// <summary>
        /// DateTime.UtcNow has Kind Utc and ignores the local time zone, so readings taken with it
        /// stay comparable across zones and daylight-saving changes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetUtcNow()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Each static Call helper from here on casts host to IAlgoTradeFunction and forwards one
        /// call. A host that does not implement the interface throws InvalidCastException, and a
        /// null host throws NullReferenceException at the call. Arguments pass through unchanged
        /// apart from casts to the wrapper types.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetAcctClientCode(object host)
        {
            return (MString)((IAlgoTradeFunction)host).GetAcctClientCode();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetAcctUsername(object host)
        {
            return (MString)((IAlgoTradeFunction)host).GetAcctUsername();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetLoginChannel(object host)
        {
            return (MString)((IAlgoTradeFunction)host).GetLoginChannel();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetAcctCompany(object host)
        {
            return (MString)((IAlgoTradeFunction)host).GetAcctCompany();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetAcctCurrencyDesc(object host)
        {
            return (MString)((IAlgoTradeFunction)host).GetAcctCurrencyDesc();
        }
        /// <summary>
        /// The balance, value, credit, margin, P&amp;L, trading-power and margin-type helpers all
        /// return their host result cast to MDouble.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetAcctBalance(object host)
        {
            return (MDouble)((IAlgoTradeFunction)host).GetAcctBalance();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetAcctValue(object host)
        {
            return (MDouble)((IAlgoTradeFunction)host).GetAcctValue();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetAcctCredit(object host)
        {
            return (MDouble)((IAlgoTradeFunction)host).GetAcctCredit();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetAcctMargin(object host)
        {
            return (MDouble)((IAlgoTradeFunction)host).GetAcctMargin();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetAcctPL(object host)
        {
            return (MDouble)((IAlgoTradeFunction)host).GetAcctPL();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetAcctTradingPower(object host)
        {
            return (MDouble)((IAlgoTradeFunction)host).GetAcctTradingPower();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetAcctMarginType(object host)
        {
            return (MDouble)((IAlgoTradeFunction)host).GetAcctMarginType();
        }
        /// <summary>
        /// Equality here is whatever MString's == operator defines, and the outcome is returned as
        /// a plain bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MStringEquals(MString v1, MString v2)
        {
            return v1 == v2;
        }
        /// <summary>
        /// product, cmd and volume are passed on in that order, and the host's answer comes back as
        /// MDouble.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallCheckAcctTradingPower(object host, MString product, MInt cmd, MDouble volume)
        {
            return (MDouble)((IAlgoTradeFunction)host).CheckAcctTradingPower(product, cmd, volume);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallAccountStopoutMode(object host)
        {
            return (MInt)((IAlgoTradeFunction)host).AccountStopoutMode_NotSupport();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallGetHistoricalData(object host, object array)
        {
            // array must be an Array, or the cast throws InvalidCastException. The same rule applies
            // to every array helper below.
            return (MBool)((IAlgoTradeFunction)host).GetHistoricalData((Array)array);
        }
        /// <summary>
        /// The three ArrayInitWith helpers differ only in the static type of value. The explicit
        /// cast on value fixes which ArrayInitWithValue overload the compiler binds, so changing
        /// that cast can change which host method is called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallArrayInitWithDouble(object host, object array, MDouble value)
        {
            return (MInt)((IAlgoTradeFunction)host).ArrayInitWithValue((Array)array, (MDouble)value);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallArrayInitWithInt(object host, object array, MInt value)
        {
            return (MInt)((IAlgoTradeFunction)host).ArrayInitWithValue((Array)array, (MInt)value);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallArrayInitWithBool(object host, object array, MBool value)
        {
            return (MInt)((IAlgoTradeFunction)host).ArrayInitWithValue((Array)array, (MBool)value);
        }
        /// <summary>
        /// value is taken as object, so a value-type fill value is boxed before the host sees it.
        /// start and count are forwarded as given, with no range check here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallArrayFill(object host, object array, MInt start, MInt count, object value)
        {
            ((IAlgoTradeFunction)host).ArrayFill((Array)array, (MInt)start, (MInt)count, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsDynamicSizeArray(object host, object array)
        {
            return (MBool)((IAlgoTradeFunction)host).IsDynamicSizeArray((Array)array);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsHistoricalDataOrder(object host, object array)
        {
            return (MBool)((IAlgoTradeFunction)host).IsHistoricalDataOrder((Array)array);
        }
        /// <summary>
        /// range_index picks the dimension whose length the host reports. CallArrayLength and
        /// CallArrayDimension below take only the array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallArrayLengthAtDimension(object host, object array, MInt range_index)
        {
            return (MInt)((IAlgoTradeFunction)host).ArrayLengthAtDimension((Array)array, (MInt)range_index);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallArrangeHistoricalDataOrder(object host, object array, MBool flag)
        {
            return (MBool)((IAlgoTradeFunction)host).ArrangeHistoricalDataOrder((Array)array, (MBool)flag);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallArrayLength(object host, object array)
        {
            return (MInt)((IAlgoTradeFunction)host).ArrayLength((Array)array);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallArrayDimension(object host, object array)
        {
            return (MInt)((IAlgoTradeFunction)host).ArrayDimension((Array)array);
        }
        /// <summary>
        /// The trade-error code, its message and the execute-error code come from three separate
        /// host calls. Reading the code and then the message is two calls, not one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetLastTradeError(object host)
        {
            return (MInt)((IAlgoTradeFunction)host).GetLastTradeError();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetLastTradeErrorMessage(object host)
        {
            return (MString)((IAlgoTradeFunction)host).GetLastTradeErrorMessage();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetLastExecuteError(object host)
        {
            return (MInt)((IAlgoTradeFunction)host).GetLastExecuteError();
        }
        /// <summary>
        /// The status checks from CallIsConnected through CallIsTradeContextBusy, plus
        /// CallIsVisualMode, each ask the host once per call and return MBool. Nothing is cached,
        /// so repeated checks can return different answers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsConnected(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsConnected();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsDemo(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsDemo();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsAllowingDLL(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsAllowingDLL();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsAlgoTradeEnabled(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsAlgoTradeEnabled();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsAllowingLibraries(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsAllowingLibraries();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsOptimizingMode(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsOptimizingMode();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsStopped(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsStopped();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsTestingMode(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsTestingMode();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsAllowingTrade(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsAllowingTrade();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsTradeContextBusy(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsTradeContextBusy();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallIsVisualMode(object host)
        {
            return (MBool)((IAlgoTradeFunction)host).IsVisualMode_NotSupported();
        }
        /// <summary>
        /// CallGetUninitReason and CallGetEnvironmentTickCount each return the host's answer as
        /// MInt and store nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetUninitReason(object host)
        {
            return (MInt)((IAlgoTradeFunction)host).GetUninitReason();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetEnvironmentTickCount(object host)
        {
            return (MInt)((IAlgoTradeFunction)host).GetEnvironmentTickCount();
        }
        /// <summary>
        /// product and type go to the host together, and the quote comes back cast to MDouble.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetCurrentQuote(object host, MString product, MInt type)
        {
            return (MDouble)((IAlgoTradeFunction)host).GetCurrentQuote(product, (MInt)type);
        }
        /// <summary>
        /// CallPlaySound and CallSendMail return nothing. CallSendNotification below returns the
        /// host's MBool answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallPlaySound(object host, MString filename)
        {
            ((IAlgoTradeFunction)host).PlaySound(filename);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSendMail(object host, MString subject, MString some_text)
        {
            ((IAlgoTradeFunction)host).SendMail(subject, some_text);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSendNotification(object host, MString message)
        {
            return (MBool)((IAlgoTradeFunction)host).SendNotification_NotSupport(message);
        }
        /// <summary>
        /// Thread.Sleep blocks the calling thread. A value of 0 gives up the rest of the time
        /// slice, -1 waits forever, and any other negative value throws
        /// ArgumentOutOfRangeException. Any later host call on the same thread waits until the
        /// sleep ends.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SleepFor(int millisecondsTimeout)
        {
            System.Threading.Thread.Sleep(millisecondsTimeout);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallHideTestIndicators(object host, MBool hide)
        {
            ((IAlgoTradeFunction)host).HideTestIndicators(hide);
        }
        /// <summary>
        /// count is forwarded unchanged, and the host's answer is returned as MBool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallAddAdditionalBuffer(object host, MInt count)
        {
            return (MBool)((IAlgoTradeFunction)host).AddAdditionalBuffer(count);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetStudyRecalcIndex(object host)
        {
            return (MInt)((IAlgoTradeFunction)host).GetStudyRecalcIndex();
        }
        /// <summary>
        /// CallSetStudyDecimal through CallSetIndexStyle send settings to the host and return
        /// nothing. Each CallSetIndex helper forwards index as its first argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetStudyDecimal(object host, MInt digits)
        {
            ((IAlgoTradeFunction)host).SetStudyDecimal(digits);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetStudyShortName(object host, MString name)
        {
            ((IAlgoTradeFunction)host).SetStudyShortName(name);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetIndexArrow(object host, MInt index, MInt code)
        {
            ((IAlgoTradeFunction)host).SetIndexArrow(index, (MInt)code);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetIndexDrawBegin(object host, MInt index, MInt begin)
        {
            ((IAlgoTradeFunction)host).SetIndexDrawBegin(index, (MInt)begin);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetIndexEmptyValue(object host, MInt index, MDouble value)
        {
            ((IAlgoTradeFunction)host).SetIndexEmptyValue(index, (MDouble)value);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetIndexLabel(object host, MInt index, MString text)
        {
            ((IAlgoTradeFunction)host).SetIndexLabel(index, text);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetIndexShift(object host, MInt index, MInt shift)
        {
            ((IAlgoTradeFunction)host).SetIndexShift(index, (MInt)shift);
        }
        /// <summary>
        /// type, style, width and clr are forwarded in that order with no checks, and the MColor is
        /// passed as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetIndexStyle(object host, MInt index, MInt type, MInt style, MInt width, MColor clr)
        {
            ((IAlgoTradeFunction)host).SetIndexStyle(index, type, style, width, clr);
        }
    }
}
