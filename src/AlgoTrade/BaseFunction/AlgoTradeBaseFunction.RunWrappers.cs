/*
 * Collects static forwarding helpers for the partial AlgoTradeBaseFunction class. Each one takes
 * loosely typed arguments, mostly object, casts them to a concrete type and performs one call,
 * field read, conversion or operator, returning the result as it comes. No state is held here: the
 * helpers read process-wide sources such as the clocks, the tick counter, the current AppDomain
 * and velveVan.FEModule.FEModule.FEControlManager, or act on objects the caller passes in. The
 * casts are direct casts, not "as" casts, so a wrong argument type throws InvalidCastException
 * here and a null reaches the member access or callee unchanged. The NoInlining attribute keeps
 * each helper a real call: the JIT never folds its body into a caller, and each helper shows as
 * its own frame in stack traces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms.DataVisualization.Charting;
using System.Reflection;
using System.Net;
using System.Net.Mail;
using System.Runtime.CompilerServices;

using pelraTro.Study;

using QuoteClient;
using belriNo;
using System.IO;
using static AlgoTrade.Program;
using AlgoTrade.Helper;
using AlgoTrade.Interface;

namespace AlgoTrade.BaseFunction
{
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {

        #region Run

        /// <summary>
        /// Reads the branch currency field from an FXUserInfo. The result is typed as object, so
        /// the caller must cast it back to the field's own type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUserBranchCurrency(object userInfo)
        {
            return ((FXUserInfo)userInfo).sBranchCurrency;
        }

        /// <summary>
        /// This and the other M-type conversions below (IntToMInt, MIntToMDouble, MBoolToMDouble,
        /// IntToMDouble, DoubleToMDouble, BoolToMDouble, DateTimeToMDateTime, MColorToColor) add
        /// nothing of their own. Their results depend entirely on the conversion operators those
        /// types define, so changing an operator changes every caller of these helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool ToMBool(bool value)
        {
            return (MBool)value;
        }

        /// <summary>
        /// A non-array argument fails with InvalidCastException before
        /// AlgoTradeHelper.GetFirstElementInArray is reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFirstArrayElement(object array)
        {
            return AlgoTradeHelper.GetFirstElementInArray((Array)array);
        }

        /// <summary>
        /// Turns a RuntimeTypeHandle back into its Type, the form taken by TypesDiffer, TypesEqual
        /// and CreateConvertBinder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromTypeHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        /// <summary>
        /// Runtime Type objects are unique per type, so typeof(int) against typeof(int) gives false
        /// here and true in TypesEqual.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TypesDiffer(Type left, Type right)
        {
            return left != right;
        }

        /// <summary>
        /// Builds a C# runtime binder for a dynamic conversion to targetType. Flags such as
        /// CSharpBinderFlags.ConvertExplicit choose explicit instead of implicit conversion rules,
        /// and context is the type whose accessibility the binder applies. The returned
        /// CallSiteBinder does nothing until it is wrapped in a call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateConvertBinder(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags flags, Type targetType, Type context)
        {
            return Microsoft.CSharp.RuntimeBinder.Binder.Convert(flags, targetType, context);
        }

        /// <summary>
        /// Rank is 2 for int[,], but 1 for both int[] and a jagged int[][], so rank alone does not
        /// tell a jagged array from a plain one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetArrayRank(object array)
        {
            return ((Array)array).Rank;
        }

        /// <summary>
        /// The argument order differs from the usual indexer form: the value comes before the
        /// index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetArrayValueByIndex(object array, object value, int index)
        {
            AlgoTradeHelper.SetValueByOneDimensionIndex((Array)array, value, index);
        }

        /// <summary>
        /// Length counts elements over all dimensions, so int[3,4] gives 12, while a jagged array
        /// gives only its outer element count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetArrayTotalLength(object array)
        {
            return ((Array)array).Length;
        }

        /// <summary>
        /// Returns whatever int AlgoTradeHelper.InitJaggedArray reports after it receives
        /// defaultValue; this wrapper does not check or change that count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InitJaggedArrayValues(object array, MDouble defaultValue)
        {
            return AlgoTradeHelper.InitJaggedArray((Array)array, defaultValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt IntToMInt(int value)
        {
            return (MInt)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble MIntToMDouble(MInt value)
        {
            return (MDouble)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble MBoolToMDouble(MBool value)
        {
            return (MDouble)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble AddMIntMDouble(MInt v1, MDouble v2)
        {
            return v1 + v2;
        }

        /// <summary>
        /// Whether a fraction is truncated or rounded is decided by MDouble's explicit int
        /// conversion, not here; MIntToInt likewise relies on MInt's operator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int MDoubleToInt(MDouble value)
        {
            return (int)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetJaggedArrayElementCount(object array)
        {
            return AlgoTradeHelper.GetJaggedArrayTotalElements((Array)array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int MIntToInt(MInt value)
        {
            return (int)value;
        }

        /// <summary>
        /// Evaluates the MBool in a conditional, so the result comes from MBool's own true operator
        /// or bool conversion; IsMBoolFalse below gives the exact negation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsMBoolTrue(MBool v1)
        {
            return v1 ? true : false;
        }

        /// <summary>
        /// This and the other MInt-to-MDouble comparisons (LessThan, GreaterThan, GreaterOrEqual,
        /// EqualMIntMDouble, NotEqual) return an MBool built by the operators those types define,
        /// always with the MInt as the left operand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool LessOrEqual(MInt v1, MDouble v2)
        {
            return v1 <= v2;
        }

        /// <summary>
        /// Both arguments are already evaluated when the helper is entered, so unlike || there is
        /// no short-circuit, and AndMBool behaves the same way. Any side effect of computing v2
        /// happens even when v1 alone decides the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool OrMBool(MBool v1, MBool v2)
        {
            return v1 | v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MBoolToBool(MBool value)
        {
            return (bool)value;
        }

        /// <summary>
        /// For int[3,4], dimension 0 gives 3 and dimension 1 gives 4. A dimension outside 0..Rank-1
        /// throws IndexOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetArrayDimensionLength(object array, int dimension)
        {
            return ((Array)array).GetLength(dimension);
        }

        /// <summary>
        /// Reverses in place, so every reference to the array sees the new order. Array.Reverse
        /// accepts only single-dimension arrays and throws RankException for an int[,].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReverseArray(object array)
        {
            Array.Reverse((Array)array);
        }

        /// <summary>
        /// The enumerator starts before the first element. GetEnumeratorCurrent is valid only after
        /// MoveNext has returned true; before that, or after the end, the array enumerator throws
        /// InvalidOperationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArrayEnumerator(object array)
        {
            return ((Array)array).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorCurrent(object enumerator)
        {
            return ((System.Collections.IEnumerator)enumerator).Current;
        }

        /// <summary>
        /// function must be an AlgoTradeBaseFunction or a subclass; its instance ArrayLength method
        /// receives the array cast to Array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt InvokeArrayLength(object function, object array)
        {
            return ((AlgoTradeBaseFunction)function).ArrayLength((Array)array);
        }

        /// <summary>
        /// TickCount holds milliseconds since system start in an int and wraps to negative after
        /// about 24.9 days. Take elapsed time as the difference of two readings, which survives one
        /// wrap under unchecked arithmetic: int.MaxValue followed by int.MinValue + 9 differs by
        /// 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadTickCount()
        {
            return Environment.TickCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble IntToMDouble(int value)
        {
            return (MDouble)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object MStringToString(MString value)
        {
            return (string)value;
        }

        /// <summary>
        /// This helper and GetQuoteHighBid, GetQuoteBid and GetQuoteAsk return their
        /// QuotePriceUpdate field typed as object. GetQuoteTimestamp returns the long timestamp
        /// directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetQuoteLowBid(object priceUpdate)
        {
            return ((QuotePriceUpdate)priceUpdate).sLowBid;
        }

        /// <summary>
        /// double.Parse follows the current culture, so text such as "1.5" may read differently
        /// where the decimal separator is a comma. Non-numeric text throws FormatException and null
        /// throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ParseDouble(object text)
        {
            return double.Parse((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble DoubleToMDouble(double value)
        {
            return (MDouble)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetQuoteHighBid(object priceUpdate)
        {
            return ((QuotePriceUpdate)priceUpdate).sHighBid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetQuoteTimestamp(object priceUpdate)
        {
            return ((QuotePriceUpdate)priceUpdate).timestamp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetQuoteBid(object priceUpdate)
        {
            return ((QuotePriceUpdate)priceUpdate).sBid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetQuoteAsk(object priceUpdate)
        {
            return ((QuotePriceUpdate)priceUpdate).sAsk;
        }

        /// <summary>
        /// Returns the control manager held statically on velveVan.FEModule.FEModule;
        /// GetProductParameter expects this object as its first argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetModuleControlManager()
        {
            return velveVan.FEModule.FEModule.FEControlManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUserCodeOf(object userInfo)
        {
            return ((FXUserInfo)userInfo).sUserCode;
        }

        /// <summary>
        /// controlManager must be a velveVan.FEModule.FEControlManager, and symbol and parameter
        /// must be strings or null, or the casts throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductParameter(object controlManager, object symbol, object parameter)
        {
            return ((velveVan.FEModule.FEControlManager)controlManager).GetProductParam((string)symbol, (string)parameter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool EqualMIntMDouble(MInt v1, MDouble v2)
        {
            return v1 == v2;
        }

        /// <summary>
        /// Power(2, 10) gives 1024 and Power(4, 0.5) gives 2. A negative base with a fractional
        /// exponent, as in Power(-8, 1.0 / 3), gives NaN rather than -2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Power(double x, double y)
        {
            return Math.Pow(x, y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble BoolToMDouble(bool value)
        {
            return (MDouble)value;
        }

        /// <summary>
        /// decimal carries 28 to 29 significant digits and double about 15 to 17, so digits can be
        /// lost; 0.1m becomes the double nearest to 0.1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double DecimalToDouble(decimal value)
        {
            return (double)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentDomain()
        {
            return AppDomain.CurrentDomain;
        }

        /// <summary>
        /// Pairs with GetCurrentDomain and CombinePath to build paths under the application's base
        /// directory. Path.Combine returns path2 unchanged when path2 is rooted and throws
        /// ArgumentNullException on null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDomainBaseDirectory(object domain)
        {
            return ((AppDomain)domain).BaseDirectory;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombinePath(object path1, object path2)
        {
            return Path.Combine((string)path1, (string)path2);
        }

        /// <summary>
        /// directory must be a DirectoryInfo, not a path string; a string argument throws
        /// InvalidCastException before AlgoTradeFile.CheckFileAccess runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckFileAccessInDirectory(object fileName, object directory)
        {
            return AlgoTradeFile.CheckFileAccess((string)fileName, (DirectoryInfo)directory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFullName(object fileSystemInfo)
        {
            return ((FileSystemInfo)fileSystemInfo).FullName;
        }

        /// <summary>
        /// SoundPlayer.Play returns at once and plays on another thread, loading the sound first if
        /// it is not yet loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PlaySoundPlayer(object player)
        {
            ((System.Media.SoundPlayer)player).Play();
        }

        /// <summary>
        /// StringBuilder.Append returns the same builder, so chained AppendString and AppendInt
        /// calls keep writing into one buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendString(object builder, object text)
        {
            return ((StringBuilder)builder).Append((string)text);
        }

        /// <summary>
        /// Credentials set here are used only by later SendSmtpMail calls on the same client, so
        /// this must come first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSmtpCredentials(object client, object credentials)
        {
            ((SmtpClient)client).Credentials = (ICredentialsByHost)credentials;
        }

        /// <summary>
        /// Send blocks until the server accepts the message and throws SmtpException on failure.
        /// recipients may hold several addresses separated by commas.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SendSmtpMail(object client, object from, object recipients, object subject, object body)
        {
            ((SmtpClient)client).Send((string)from, (string)recipients, (string)subject, (string)body);
        }

        /// <summary>
        /// Concat(object, object) calls ToString on each argument and treats null as empty: ("Bars:
        /// ", 5) gives "Bars: 5". ConcatStrings instead requires strings or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatObjects(object first, object second)
        {
            return String.Concat(first, second);
        }

        /// <summary>
        /// Math.Round sends midpoints to the even digit, so (0.125, 2) gives 0.12 and (0.375, 2)
        /// gives 0.38. digits outside 0..15 throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double RoundDouble(double value, int digits)
        {
            return Math.Round(value, digits);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendInt(object builder, int value)
        {
            return ((StringBuilder)builder).Append(value);
        }

        /// <summary>
        /// index must lie in 0..Length. After AppendInt(1234), inserting '.' at Length - 2 = 2
        /// turns "1234" into "12.34".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InsertChar(object builder, int index, char value)
        {
            return ((StringBuilder)builder).Insert(index, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetBuilderLength(object builder)
        {
            return ((StringBuilder)builder).Length;
        }

        /// <summary>
        /// The invariant format info is read-only and the same on every machine, so text formatted
        /// or parsed with it does not vary with culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInvariantDateFormat()
        {
            return System.Globalization.DateTimeFormatInfo.InvariantInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime DateTimeToMDateTime(DateTime value)
        {
            return (MDateTime)value;
        }

        /// <summary>
        /// UtcNow has Kind Utc. GetLocalNow returns local time with Kind Local, which jumps when
        /// daylight saving changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetUtcNow()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// This and the other study setters cast study to FXTAStudyCustom and forward one call, so
        /// any other object throws InvalidCastException before the study is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHideTestIndicators(object study, bool hide)
        {
            ((FXTAStudyCustom)study).bHideTestIndicators = hide;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool LessThan(MInt v1, MDouble v2)
        {
            return v1 < v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool GreaterThan(MInt v1, MDouble v2)
        {
            return v1 > v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyDigits(object study, int digits)
        {
            ((FXTAStudyCustom)study).UpdateIndicatorDigits(digits);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStudyShortName(object study, object name)
        {
            ((FXTAStudyCustom)study).SetShortName((string)name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTimeSeries(object function)
        {
            return ((AlgoTradeBaseFunction)function).Time;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsMBoolFalse(MBool v1)
        {
            return v1 ? false : true;
        }

        /// <summary>
        /// A static check on FXTAStudyCustom, so no study instance is needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsIndexAllocationAllowed(int index)
        {
            return FXTAStudyCustom.CheckWhetherIndexAllowcation(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool GreaterOrEqual(MInt v1, MDouble v2)
        {
            return v1 >= v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool AndMBool(MBool v1, MBool v2)
        {
            return v1 & v2;
        }

        /// <summary>
        /// buffers must be exactly a List&lt;Program.MDouble[]&gt;; RemoveBufferRange relies on the
        /// same cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetBufferListCount(object buffers)
        {
            return ((System.Collections.Generic.List<Program.MDouble[]>)buffers).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStudyIndexDrawBegin(object study, int index, int begin)
        {
            ((FXTAStudyCustom)study).SetIndexDrawBegin(index, begin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MDoubleToDouble(MDouble value)
        {
            return (double)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStudyIndexEmptyValue(object study, int index, double value)
        {
            ((FXTAStudyCustom)study).SetIndexEmptyValue(index, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStudyIndexLabel(object study, int index, object label)
        {
            ((FXTAStudyCustom)study).SetIndexLabel(index, (string)label);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStudyIndexShift(object study, int index, int shift)
        {
            ((FXTAStudyCustom)study).SetIndexShift(index, shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool NotEqual(MInt v1, MDouble v2)
        {
            return v1 != v2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color MColorToColor(MColor value)
        {
            return (Color)value;
        }

        /// <summary>
        /// The only study update here that returns a value; the bool from
        /// UpdateHorizontalLevelValue is passed back as it comes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdateStudyLevelValue(object study, int index, double value)
        {
            return ((FXTAStudyCustom)study).UpdateHorizontalLevelValue(index, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyMinYAxis(object study, double value)
        {
            ((FXTAStudyCustom)study).UpdateMinCustomYAxis(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyMaxYAxis(object study, double value)
        {
            ((FXTAStudyCustom)study).UpdateMaxCustomYAxis(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddStudyLevels(object study, int count)
        {
            ((FXTAStudyCustom)study).AddHorizontalLevels(count);
        }

        /// <summary>
        /// The plural-named level helpers call the FXTAStudyCustom overloads without an index,
        /// while the singular ones starting at UpdateStudyLevelColor pass an index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyLevelsColor(object study, int color)
        {
            ((FXTAStudyCustom)study).UpdateHorizontalLevelColor(color);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyLevelsStyle(object study, ChartDashStyle style)
        {
            ((FXTAStudyCustom)study).UpdateHorizontalLevelStyle(style);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyLevelsWidth(object study, int width)
        {
            ((FXTAStudyCustom)study).UpdateHorizontalLevelWidth(width);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyLevelColor(object study, int index, int color)
        {
            ((FXTAStudyCustom)study).UpdateHorizontalLevelColor(index, color);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyLevelStyle(object study, int index, ChartDashStyle style)
        {
            ((FXTAStudyCustom)study).UpdateHorizontalLevelStyle(index, style);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyLevelWidth(object study, int index, int width)
        {
            ((FXTAStudyCustom)study).UpdateHorizontalLevelWidth(index, width);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateStudyLevelText(object study, int index, object text)
        {
            ((FXTAStudyCustom)study).UpdateHorizontalLevelText(index, (string)text);
        }

        /// <summary>
        /// With five buffers, (3, 2) leaves three. A negative argument throws
        /// ArgumentOutOfRangeException, and index + count past Count throws ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveBufferRange(object buffers, int index, int count)
        {
            ((System.Collections.Generic.List<Program.MDouble[]>)buffers).RemoveRange(index, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStudyBufferSize(object study, int size)
        {
            ((FXTAStudyCustom)study).SetIndicatorBufferSize(size);
        }

        /// <summary>
        /// Reads the indicator_buffers field of a Program instance, not a count of the buffer list
        /// that GetBufferListCount measures.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt GetIndicatorBuffers(object program)
        {
            return ((Program)program).indicator_buffers;
        }

        /// <summary>
        /// Compares through FieldInfo's inequality operator after both arguments are cast to
        /// FieldInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FieldsDiffer(object left, object right)
        {
            return (FieldInfo)left != (FieldInfo)right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TypesEqual(Type left, Type right)
        {
            return left == right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetLocalNow()
        {
            return DateTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime InvokeGetServerTimeNow(object function)
        {
            return ((AlgoTradeBaseFunction)function).GetServerTimeNow();
        }

        /// <summary>
        /// This and the other date-part helpers forward an MDateTime to the class's static
        /// GetMonth, GetDayOfMonth, GetDayOfWeek, GetDayOfYear, GetHour, GetMinute and GetSecond
        /// methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt InvokeGetMonth(MDateTime date)
        {
            return GetMonth(date);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt InvokeGetDayOfMonth(MDateTime date)
        {
            return GetDayOfMonth(date);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt InvokeGetDayOfWeek(MDateTime date)
        {
            return GetDayOfWeek(date);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt InvokeGetDayOfYear(MDateTime date)
        {
            return GetDayOfYear(date);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt InvokeGetHour(MDateTime time)
        {
            return GetHour(time);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt InvokeGetMinute(MDateTime time)
        {
            return GetMinute(time);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt InvokeGetSecond(MDateTime time)
        {
            return GetSecond(time);
        }

        /// <summary>
        /// In the usual dispose pattern, Dispose(true) is followed by SuppressFinalization on the
        /// same instance, so the finalizer does not release resources a second time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeDispose(object function, bool disposing)
        {
            ((AlgoTradeBaseFunction)function).Dispose(disposing);
        }

        /// <summary>
        /// GC.SuppressFinalize throws ArgumentNullException on null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuppressFinalization(object instance)
        {
            GC.SuppressFinalize(instance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeFile(object file)
        {
            ((AlgoTradeFile)file).Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFileHandleCount(object file)
        {
            return ((AlgoTradeFile)file).HandleCount;
        }

        /// <summary>
        /// Returns the int from AlgoTradeFile.FileOpen; open_flags and delimiter pass through
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int OpenFile(object file, object fileName, int open_flags, char delimiter)
        {
            return ((AlgoTradeFile)file).FileOpen((string)fileName, open_flags, delimiter);
        }

        /// <summary>
        /// Takes the same arguments as OpenFile but forwards them to FileOpenHistory_NotSupport.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int OpenHistoryFile(object file, object fileName, int open_flags, char delimiter)
        {
            return ((AlgoTradeFile)file).FileOpenHistory_NotSupport((string)fileName, open_flags, delimiter);
        }

        #endregion
    }
}
