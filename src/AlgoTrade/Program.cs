using AlgoTrade.Interface;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace AlgoTrade
{
    /// <summary>
    /// MT4 code en AlgoTrade code mapping in this file
    /// </summary>
    public abstract partial class Program
    {
        #region PERIOD
        /// <summary>
        /// Return the Timeframe of the current chart
        /// </summary>
        public const int PERIOD_CURRENT = 0;
        /// <summary>
        /// Periods are counted in minutes: H1 is 60, D1 is 24 × 60 = 1440, W1 is 7 × 1440 = 10080,
        /// and MN1 is taken as 30 × 1440 = 43200.
        /// </summary>
        public const int PERIOD_M1 = 1;
        public const int PERIOD_M5 = 5;
        public const int PERIOD_M15 = 15;
        public const int PERIOD_M30 = 30;
        public const int PERIOD_H1 = 60;
        public const int PERIOD_H4 = 240;
        public const int PERIOD_D1 = 1440;
        public const int PERIOD_W1 = 10080;
        public const int PERIOD_MN1 = 43200;
        #endregion

        #region MODE
        /// <summary>
        /// indicator line open prices
        /// </summary>
        public const int MODE_OPEN = 0;
        /// <summary>
        /// indicator line low prices
        /// </summary>
        public const int MODE_LOW = 1;
        /// <summary>
        /// indicator line high prices
        /// </summary>
        public const int MODE_HIGH = 2;
        /// <summary>
        ///  indicator line close prices
        /// </summary>
        public const int MODE_CLOSE = 3;
        /// <summary>
        ///  indicator line tick volumes
        /// </summary>
        public const int MODE_VOLUME = 4;
        /// <summary>
        ///  indicator line various prices
        /// </summary>
        public const int MODE_TIME = 5;
        /// <summary>
        /// Product information that GetCurrentQuote returns, in MarketInfo numbering.
        /// </summary>
        public const int MODE_BID = 9;
        public const int MODE_ASK = 10;
        public const int MODE_POINT = 11;
        public const int MODE_DIGITS = 12;
        public const int MODE_SPREAD = 13;
        public const int MODE_STOPLEVEL = 14;
        public const int MODE_LOTSIZE = 15;
        public const int MODE_TICKVALUE = 16;
        public const int MODE_TICKSIZE = 17;
        public const int MODE_TRADEALLOWED = 22;
        public const int MODE_MINLOT = 23;
        public const int MODE_LOTSTEP = 24;
        #endregion

        #region Type Conversion Function
        /// <summary>
        /// PDF:http://docs.mql4.com/convert/charcode
        /// Returns the string value of char_code.
        /// </summary>
        /// <param name="char_code">Character code.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MString ConvertCharToStr(MInt char_code)
        {
            // The code is cast straight to a UTF-16 char, so the string has exactly one code unit.
            return (MString)((char)char_code).ToString();
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/convert/doubletostr
        /// Returns the string representation of the value-parameter. 
        /// The value is rounded to the specified accuracy of digits-parameter.
        /// </summary>
        /// <param name="value">Input double value</param>
        /// <param name="digits">Accuracy</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MString ConvertDoubleToStr(MDouble value, MInt digits)
        {
            // The "F" format rounds to the given number of decimals and uses the current culture's
            // decimal separator. For example, 1.23456 with digits 2 gives "1.23".
            return (MString)value.csDouble.ToString("F" + digits);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/convert/doubletostr
        /// Returns the string representation of the value-parameter. 
        /// The value is rounded to 8 digits
        /// </summary>
        /// <param name="value">Input double value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MString ConvertDoubleToStr(MDouble value)
        {
            // Same as the overload above with the precision fixed at 8 decimals, so 0.1 gives
            // "0.10000000".
            return (MString)value.csDouble.ToString("F" + 8);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/convert/inttostr
        /// Converts an integer number to string representation.
        /// </summary>
        /// <param name="number">An integer number to convert to a string representation.</param>
        /// <param name="minStrLength">The second parameter minstrlen is optional and specifies minimum length of the resulting string. In case of insufficient length, spaces are inserted from the left.</param>
        /// <param name="fillSymbol">Existence of the third parameter as a character code allows to align the result on the left, when fill_symbol=' ' (space), or to specify the fill symbol, if not a space. For example, if fill_symbol = 48, align with zeroes.</param>
        /// <returns>Returns string representation of the first parameter.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MString ConvertIntToStr(MInt number, int minStrLength = 0, char fillSymbol = ' ')
        {
            // Every minStrLength value reaches the default branch, so numStr is always set before
            // ToString below.
            StringBuilder numStr = null;
            switch (minStrLength)
            {
                default:
                    numStr = new StringBuilder();
                    numStr.Append((int)number);
                    // The fill character is added on the left until the text reaches minStrLength.
                    // For example, 42 with minStrLength 5 and fill '0' gives "00042". A negative
                    // number is padded before its sign, so -42 gives "00-42". A minStrLength no
                    // greater than the digit count, including the default 0, leaves the number
                    // unchanged.
                    while (numStr.Length < minStrLength)
                    {
                        numStr.Insert(0, fillSymbol);
                    }
                    break;
            }
            return (MString)numStr.ToString();
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/convert/normalizedouble
        /// Function rounds a floating point number to a specified accuracy/precision
        /// </summary>
        /// <param name="value">Double value</param>
        /// <param name="digits">Accuracy</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MDouble RoundDouble(MDouble value, MInt digits)
        {
            // Math.Round without a MidpointRounding argument rounds halves to even: 2.5 gives 2
            // and 3.5 gives 4. Digits must lie between 0 and 15 or Math.Round throws
            // ArgumentOutOfRangeException.
            return (MDouble)Math.Round(value.csDouble, digits.csInt);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/convert/strtodouble
        /// Converts string to double value.
        /// </summary>
        /// <param name="value">The string containing a representation of a double number.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MDouble ConvertStrToDouble(MString value)
        {
            double dblValue;
            // double.TryParse uses the current culture, so "1,5" and "1.5" can read differently on
            // different machines. A failed parse returns 0.0 below.
            if (double.TryParse(value.csString, out dblValue))
            {
                return dblValue;
            }

            return 0.0;
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/convert/strtoint
        /// Converts string to integer number.
        /// </summary>
        /// <param name="value">String with a presentation of an integer number.</param>
        /// <returns>The conversion result can be positive or negative. If the first character is not a digit or a sign "+" or "-", the function immediately returns 0. All indents in any side of the line are trimmed away.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MInt ConvertStrToInt(MString value)
        {
            int intValue;
            // int.TryParse accepts surrounding white space and a leading sign but rejects trailing
            // text, decimals and values outside the int range. "12abc", "1.5" and "3000000000" all
            // give 0.
            if (int.TryParse(value.csString, out intValue))
            {
                return intValue;
            }
            // Every failed parse returns 0, so callers cannot tell a failure from a real "0".
            return 0;
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/convert/strtotime
        /// Converts a string containing DateTime representation in format "yyyy.mm.dd hh:mi" into a datetime value.
        /// </summary>
        /// <param name="value">A string containing a representation of date and time</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MDateTime ConvertStrToTime(MString value)
        {
            string[] strTimeFormat = new string[] {
                "yyyy.MM.dd",
                "yyyy.MM.dd HH:mm",
                "yyyy.MM.dd HH:mm:ss"
            };
            DateTime dtValue;
            // Only these three exact layouts are accepted, read with the invariant culture so
            // separators do not shift with the machine's locale. AssumeUniversal treats the text
            // as UTC, and AdjustToUniversal keeps the parsed value in UTC rather than local time.
            if (DateTime.TryParseExact(value.csString, strTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out dtValue))
            {
                return (MDateTime)dtValue;
            }
            // Text that matches none of the layouts, including an empty string, yields the current
            // local time, not a zero or minimum date.
            return (MDateTime)DateTime.Now;
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/convert/timetostring
        /// Converts the specified time into a date and/or time string. Formatting is done according to the flags parameter.
        /// Format conversion strings:
        ///( TIME_DATE)) "yyyy.mm.dd "
        ///( TIME_MINUTES) "hh:mi "
        ///( TIME_SECONDS) "hh:mi:ss "
        /// </summary>
        /// <param name="value"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MString ConvertTimeToStr(MDateTime value, MInt? mode = null)
        {
            // A missing mode becomes 3 before any bit test, so callers that pass no flags get the
            // default layout.
            if (mode == null)
            {
                mode = (MInt)3;
            }
            string strDateFormat = string.Empty;
            if ((mode?.csInt & (int)eTime.TIME_DATE) != 0) strDateFormat += "yyyy.MM.dd ";
            // Seconds win over minutes, so a mode carrying both flags gives "HH:mm:ss" once and
            // never repeats the hour and minute.
            if ((mode?.csInt & (int)eTime.TIME_SECONDS) != 0)
            {
                strDateFormat += "HH:mm:ss ";
            }
            else if ((mode?.csInt & (int)eTime.TIME_MINUTES) != 0)
            {
                strDateFormat += "HH:mm ";
            }
            // When no known flag bit is set, for example mode 0, the full date and seconds layout
            // is used instead of an empty result.
            if (strDateFormat.Length == 0)
            {
                strDateFormat = "yyyy.MM.dd HH:mm:ss ";
            }
            DateTime dtValue = value.csDatetime;
            // The trailing space every piece carries is cut here, so "yyyy.MM.dd HH:mm " becomes
            // "yyyy.MM.dd HH:mm". Every branch above adds at least one piece, so the string is
            // never empty at this point and Substring cannot get a negative length.
            return (MString)dtValue.ToString(strDateFormat.Substring(0, strDateFormat.Length - 1), System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
        /// <summary>
        /// One Random instance is shared by every Program instance. System.Random is not
        /// thread-safe, so concurrent use from several threads can corrupt its state.
        /// </summary>
        private static System.Random rand = new System.Random();
        private MInt _indicator_buffers;
        private MColor _indicator_levelcolor;
        private MInt _indicator_levelwidth;
        private MInt _indicator_levelstyle;
        // Backing fields of function, bSetWindowType, Link, Copyright and Description.
        private IAlgoTradeFunction _function;
        private bool _bSetWindowType;
        private MString _link;
        private MString _copyright;
        private MString _description;

        #region MarketInfo related functions
        /// <summary>
        /// Each wrapper is marked NoInlining so it stays a separate call frame. The account getters
        /// below return the host's values unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetAcctClientCode()
        {
            return function.GetAcctClientCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetAcctUsername()
        {
            return function.GetAcctUsername();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetLoginChannel()
        {
            return function.GetLoginChannel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetAcctCompany()
        {
            return function.GetAcctCompany();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetAcctCurrencyDesc()
        {
            return function.GetAcctCurrencyDesc();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetAcctBalance()
        {
            return function.GetAcctBalance();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetAcctValue()
        {
            return function.GetAcctValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetAcctCredit()
        {
            return function.GetAcctCredit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetAcctMargin()
        {
            return function.GetAcctMargin();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetAcctPL()
        {
            return function.GetAcctPL();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetAcctTradingPower()
        {
            return function.GetAcctTradingPower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetAcctMarginType()
        {
            return function.GetAcctMarginType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble CheckAcctTradingPower(MString product, MInt cmd, MDouble volume)
        {
            // A null product falls back to the currently selected product, which may itself still
            // be null if it was never set.
            if (product == null)
            {
                product = SelectedProductDesc;
            }
            return function.CheckAcctTradingPower(product, cmd, volume);
        }

        /// <summary>
        /// This is the product used whenever a quote or trading-power query is given a null
        /// product.
        /// </summary>
        public MString SelectedProductDesc;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt AccountStopoutMode_NotSupport()
        {
            return function.AccountStopoutMode_NotSupport();
        }
        #endregion
        #region Array Functions
        /// <summary>
        /// The array helpers pass optional count, start and direction through as null. Defaults are
        /// therefore chosen by the host function, not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayBsearch(Array array, MDouble value, MInt? count = null, MInt? start = null, MInt? direction = null)
        {
            return function.ArrayBsearch(array, value, count, start, direction);
        }

        /// <summary>
        /// dst_array is passed by ref, so the host may replace the caller's array reference, for
        /// example with a larger one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayCopy(ref Array dst_array, Array src_array, MInt? dst_start = null, MInt? src_start = null, MInt? count = null)
        {
            return function.ArrayCopy(ref dst_array, src_array, dst_start, src_start, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayCopyHistoricalData(Array array, MInt series_index, MString? product = null, MInt? period = null)
        {
            // A missing period becomes PERIOD_CURRENT (0), which asks for the chart's own
            // timeframe. This guarantees that period.Value below never throws.
            if (period == null)
            {
                period = (MInt)PERIOD_CURRENT;
            }
            return function.ArrayCopyHistoricalData(array, series_index, product, period.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayCompare(Array array1, Array array2, MInt? start1 = null, MInt? start2 = null, MInt? count = null)
        {
            return function.ArrayCompare(array1, array2, start1, start2, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ArrayFree(ref Array array)
        {
            function.ArrayFree(ref array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool GetHistoricalData(Array array)
        {
            return function.GetHistoricalData(array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayInitWithValue(Array array, MDouble value)
        {
            return function.ArrayInitWithValue(array, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayInitWithValue(Array array, MInt value)
        {
            return function.ArrayInitWithValue(array, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayInitWithValue(Array array, MBool value)
        {
            return function.ArrayInitWithValue(array, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ArrayFill(Array array, MInt start, MInt count, Object value)
        {
            function.ArrayFill(array, start, count, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsDynamicSizeArray(Array array)
        {
            return function.IsDynamicSizeArray(array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsHistoricalDataOrder(Array array)
        {
            return function.IsHistoricalDataOrder(array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayIndexOfMax(Array array, MInt? count = null, MInt? start = null)
        {
            return function.ArrayIndexOfMax(array, count, start);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayIndexOfMin(Array array, MInt? count = null, MInt? start = null)
        {
            return function.ArrayIndexOfMin(array, count, start);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayLengthAtDimension(Array array, MInt rank_index)
        {
            return function.ArrayLengthAtDimension(array, rank_index);
        }

        /// <summary>
        /// This is virtual so a derived strategy can intercept resizing. The array is passed by ref
        /// because the resized array can be a new instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayResize(ref Array array, MInt new_size, MInt? reserve_size = null)
        {
            return function.ArrayResize(ref array, new_size, reserve_size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool ArrangeHistoricalDataOrder(Array array, MBool flag)
        {
            return function.ArrangeHistoricalDataOrder(array, flag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayLength(Array array)
        {
            return function.ArrayLength(array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool ArraySort(Array array, MInt? count = null, MInt? start = null, MInt? direction = null)
        {
            return function.ArraySort(array, count, start, direction);
        }

        /// <summary>
        /// rates_array is an out parameter, so whatever the caller held before is replaced by what
        /// the host assigns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayCopyHistoricalRates(out MRates[] rates_array, MString? symbol, MInt? timeframe = null)
        {
            return function.ArrayCopyHistoricalRates(out rates_array, symbol, timeframe);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayCopyHistoricalRates(out MDouble[,] dest_array, MString? symbol, MInt? timeframe = null)
        {
            return function.ArrayCopyHistoricalRates(out dest_array, symbol, timeframe);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayCopyHistoricalData<T>(out T[] array, MInt series_index, MString symbol, MInt? timeframe = null)
        {
            return function.ArrayCopyHistoricalData(out array, series_index, symbol, timeframe);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayDimension(Array array)
        {
            return function.ArrayDimension(array);
        }
        #endregion
        #region Checkup and Common Functions
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetLastTradeError()
        {
            return function.GetLastTradeError();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetLastTradeErrorMessage()
        {
            return function.GetLastTradeErrorMessage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetLastExecuteError()
        {
            return function.GetLastExecuteError();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsConnected()
        {
            return function.IsConnected();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsDemo()
        {
            return function.IsDemo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsAllowingDLL()
        {
            return function.IsAllowingDLL();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsAlgoTradeEnabled()
        {
            return function.IsAlgoTradeEnabled();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsAllowingLibraries()
        {
            return function.IsAllowingLibraries();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsOptimizingMode()
        {
            return function.IsOptimizingMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsStopped()
        {
            return function.IsStopped();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsTestingMode()
        {
            return function.IsTestingMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsAllowingTrade()
        {
            return function.IsAllowingTrade();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsTradeContextBusy()
        {
            return function.IsTradeContextBusy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool IsVisualMode_NotSupported()
        {
            return function.IsVisualMode_NotSupported();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetUninitReason()
        {
            return function.GetUninitReason();
        }

        /// <summary>
        /// The variable arguments are passed on as one array, and the host decides how to join them
        /// into text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PromptAlert(params Object[] args)
        {
            function.PromptAlert(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetChartText(params Object[] args)
        {
            function.SetChartText(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetEnvironmentTickCount()
        {
            return function.GetEnvironmentTickCount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetCurrentQuote(MString product, MInt type)
        {
            // Same null fallback to SelectedProductDesc as in CheckAcctTradingPower.
            if (product == null)
            {
                product = SelectedProductDesc;
            }
            return function.GetCurrentQuote(product, type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt PromptMessage(MString? text = null, MString? caption = null, MInt? flags = null)
        {
            if (flags == null)
            {
                // A missing flags value is sent to the host as -1, so that .Value never throws.
                flags = (MInt)(-1);
            }
            return function.PromptMessage(text, caption, flags.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaySound(MString filename)
        {
            function.PlaySound(filename);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Print(params Object[] args)
        {
            function.Print(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SendFTP(MString filename, MString? ftp_path = null)
        {
            return function.SendFTP(filename, ftp_path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendMail(MString subject, MString some_text)
        {
            function.SendMail(subject, some_text);
        }

        /// <summary>
        /// Marked Obsolete so that calls to it produce a compiler warning. It still forwards to the
        /// host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete]
        public MBool SendNotification_NotSupport(MString message)
        {
            return function.SendNotification_NotSupport(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Sleep(MInt milliseconds)
        {
            // This blocks the calling thread for the given time. -1 waits forever, and any other
            // negative value makes Thread.Sleep throw ArgumentOutOfRangeException.
            System.Threading.Thread.Sleep(milliseconds.csInt);
        }
        #endregion
        #region Indicator related functions.
        /// <summary>
        /// The indicator setup calls below go through the common function interface.
        /// </summary>
        private AlgoTrade.Interface.IAlgoTradeFunction indicatorFunction;
        private bool reservedFlag;
        private MString reservedText1;
        private MString reservedText2;
        private MString reservedText3;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideTestIndicators(MBool hide)
        {
            function.HideTestIndicators(hide);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/customind/indicatorbuffers
        /// Function creates no more than one dynamic buffer in addition to indi_buffers specified when calling IndicatorBuffers( indi_buffers).
        /// Specifying the identifier of the variable, being declared for storing the indicator values and an indication whether that is auxiliary data buffer or not, the function performs the binding of the specified variable to the main indicator data array.
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool AddAdditionalBuffer(MInt count)
        {
            // The count is forwarded as given, and the host's success flag is returned.
            return function.AddAdditionalBuffer(count);
        }

        /// <summary>
        /// http://docs.mql4.com/customind/indicatorcounted
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetStudyRecalcIndex()
        {
            // The host's value is returned as is and is not adjusted here.
            return function.GetStudyRecalcIndex();
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/customind/indicatordigits
        /// Sets accurancy of values of the calculated indicator when visualizing it in the indicator window
        /// </summary>
        /// <param name="digits"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStudyDecimal(MInt digits)
        {
            function.SetStudyDecimal(digits);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/customind/indicatorshortname
        /// Function sets a short name for the indicator for displaying it in a separate sub-window or main window Data Window
        /// </summary>
        /// <param name="name"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStudyShortName(MString name)
        {
            function.SetStudyShortName(name);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/customind/indicatorsdrawing/setindexarrow
        /// Function sets the symbol with the code specified by the second parameter to graphic plotting style with the number specified by the first parameter.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="code"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIndexArrow(MInt index, MInt code)
        {
            function.SetIndexArrow(index, code);
        }

        /// <summary>
        /// The host assigns the buffer through the out parameter. The caller's previous array
        /// reference is dropped, and the returned array is the one bound to this index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SetIndexBuffer(MInt index, out MDouble[] array)
        {
            return function.SetIndexBuffer(index, out array);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/customind/indicatorsdrawing/setindexdrawbegin
        /// Function specifies the bar, from which the graphic plotting of an indicator should be started.
        /// The bar index or the indicator line starting point specified with SetIndexDrawBegin() function counts from the beginning of data (not to be mixed with the bar number in the chart!).
        /// </summary>
        /// <param name="index"></param>
        /// <param name="begin"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIndexDrawBegin(MInt index, MInt begin)
        {
            function.SetIndexDrawBegin(index, begin);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/customind/indicatorsdrawing/setindexemptyvalue
        /// Function sets an 'empty' value that will not be drawn when plotting an indicator by any end symbolic drawing style.
        /// This function can be useful for the DRAW_HISTOGRAM style, where cases with empty values of indicators have not to be drawn.
        /// This function does not affect on the drawing styles DRAW_ZIGZAG and DRAW_SECTION.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIndexEmptyValue(MInt index, MDouble value)
        {
            function.SetIndexEmptyValue(index, value);
        }

        /// <summary>
        /// PDF:http://docs.mql4.com/customind/indicatorsdrawing/setindexlabel
        /// Function sets the line name for displaying it in the Data Window.
        /// If this function is not used, the line name corresponds to the indicator name (short name from IndicatorShortName() function) or the file name of the indicator.
        /// I If the name begins with "(" and ends with ")", data for the line are not visualized in the Data Window.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="text"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIndexLabel(MInt index, MString text)
        {
            function.SetIndexLabel(index, text);
        }
        #endregion
    }
}
