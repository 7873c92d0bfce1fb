using System;
using System.Linq;


namespace AlgoTrade {
    public abstract partial class Program {

        #region Market Chart functions

        /// <summary>
        /// Returns Open price data
        /// </summary>
        /// <param name="product">product description (default current product)</param>
        /// <param name="period">chart period</param>
        /// <param name="shift">
        /// index of starting period from right side of chart
        /// (1=previous bar, 1st bar on right end is the on-going bar)
        /// </param>
        public MDouble GetChartDataOpen(string product, int period, int shift) {
            // A null product falls back to the selected product so scripts can omit it. An empty
            // string is passed on unchanged.
            if (product == null ) product = SelectedProductDesc;
            return function.GetChartDataOpen(product, period, shift);
        }

        /// <summary>
        /// Returns Time price data
        /// </summary>
        /// <param name="product">product description (default current product)</param>
        /// <param name="period">chart period</param>
        /// <param name="shift">
        /// index of starting period from right side of chart
        /// (1=previous bar, 1st bar on right end is the on-going bar)
        /// </param>
        public MDateTime GetChartDataTime(string product, int period, int shift) {
            // A null product means the selected product; the default is applied here before the
            // call.
            if(product == null) product = SelectedProductDesc;
            return function.GetChartDataTime(product, period, shift);
        }

        /// <summary>
        /// Returns Volume data
        /// </summary>
        /// <param name="product">product description (default current product)</param>
        /// <param name="period">chart period</param>
        /// <param name="shift">
        /// index of starting period from right side of chart
        /// (1=previous bar, 1st bar on right end is the on-going bar)
        /// </param>
        public MDouble GetChartDataVolume(string product, int period, int shift) {
            // A null product means the selected product; the default is applied here before the
            // call.
            if (product == null) product = SelectedProductDesc;
            return function.GetChartDataVolume(product, period, shift);
        }



        #endregion Market Chart functions

        #region Mathematical Functions
        /// <summary>
        /// Return the absolute value of a double  value.
        /// </summary>
        public static MDouble MathAbs(MDouble value) {
            return Math.Abs(value.csDouble);
        }

        /// <summary>
        /// Returns the arccosine of x. The return value is between 0 and PI.
        /// </summary>
        public static MDouble MathAcos(MDouble x) {
            // Inputs outside -1 to 1 give NaN.
            return Math.Acos(x.csDouble);
        }

        /// <summary>
        /// Returns the arcsine of x. The return value is between -PI/2 and PI/2.
        /// </summary>
        public static MDouble MathAsin(MDouble x) {
            // Inputs outside -1 to 1 give NaN.
            return Math.Asin(x.csDouble);
        }

        /// <summary>
        /// Returns the arctangent of x. The return value is between -PI/2 and PI/2.
        /// </summary>
        public static MDouble MathAtan(MDouble x) {
            return Math.Atan(x.csDouble);
        }

        /// <summary>
        /// Computes the smallest integral value that is greater than or equal to x. 
        /// </summary>
        public static MDouble MathCeiling(MDouble x) {
            return Math.Ceiling(x.csDouble);
        }

        /// <summary>
        /// Returns the cosine of an angle. angle lies between 0 and 2 x PI radians.
        /// </summary>
        public static MDouble MathCos(MDouble value) {
            return Math.Cos(value.csDouble);
        }

        /// <summary>
        /// Returns the value of e raised to the specified power
        /// </summary>
        public static MDouble MathExp(MDouble d) {
            return Math.Exp(d.csDouble);
        }

        /// <summary>
        /// Returns the largest integer value that is less than or equal to x.
        /// </summary>
        public static MDouble MathFloor(MDouble x) {
            return Math.Floor(x.csDouble);
        }

        /// <summary>
        /// The log function allows the obtaining of the natural (base e) logarithm of a number.
        /// </summary>
        public static MDouble MathLog(MDouble x) {
            // Zero gives negative infinity and a negative value gives NaN; no exception is thrown.
            return Math.Log(x.csDouble);
        }

        /// <summary>
        /// Returns the larger of two double values.
        /// </summary>
        public static MDouble MathMax(MDouble value1, MDouble value2) {
            // If either value is NaN, Math.Max returns NaN.
            return Math.Max(value1.csDouble, value2.csDouble);
        }

        /// <summary>
        /// Returns the smaller of two values.
        /// </summary>
        public static MDouble MathMin(MDouble value1, MDouble value2) {
            // If either value is NaN, Math.Min returns NaN.
            return Math.Min(value1.csDouble, value2.csDouble);
        }

        /// <summary>
        /// Returns the floating-point remainder of x / y (like in MQL4)
        /// </summary>
        public static MDouble MathMod(MDouble value1, MDouble value2) {
            // The C# % operator keeps the sign of the dividend, so MathMod(-7, 3) is -1, not 2. A
            // zero divisor gives NaN rather than an exception because the operands are doubles.
            return value1.csDouble % value2.csDouble;
        }

        /// <summary>
        /// Returns the number specified by base raised to the power specified by exponent
        /// </summary>
        public static MDouble MathPow(MDouble @base, MDouble exponent) {
            return Math.Pow(@base.csDouble, exponent.csDouble);
        }

        /// <summary>
        /// Returns a random value between 0 and 32767
        /// </summary>
        public static MInt Random() {
            // Next(32768) excludes its upper bound, so the result range is 0 to 32767 inclusive.
            return rand.Next(32768); // according to MQL4's documentation
        }

        /// <summary>
        /// Rounds a floating-point value to the nearest integer value.
        /// </summary>
        public static MDouble MathRound(MDouble value) {
            // Midpoints round away from zero: 2.5 becomes 3 and -2.5 becomes -3.
            return Math.Round(value.csDouble, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Returns the sine of an angle. angle is a value between 0 and 2 x PI radians.
        /// </summary>
        public static MDouble MathSin(MDouble value) {
            return Math.Sin(value.csDouble);
        }

        /// <summary>
        /// Computes the square root of the specified double value. 
        /// </summary>
        public static MDouble MathSqrt(MDouble x) {
            // A negative input gives NaN rather than an exception.
            return Math.Sqrt(x.csDouble);
        }

        /// <summary>
        /// Initializes the pseudorandom generator with new initial value seed
        /// (When it is initialized with the same value, the Random function generates the same sequence) 
        /// </summary>
        public static void MathSrand(MInt seed) {
            // Replacing the shared generator restarts the sequence: the same seed always yields
            // the same run of Random values afterwards. The cast truncates the seed to int.
            rand = new Random((int)seed);
        }

        /// <summary>
        /// Returns the tangent of an angle. angle is a value between 0 and 2 x PI radians.
        /// </summary>
        public static MDouble MathTan(MDouble x) {
            return Math.Tan(x.csDouble);
        }
        #endregion Mathematical Functions


        #region System Functions

        /// <summary>
        /// Returns company full name
        /// </summary>
        public MString GetCompanyName() {
            return function.GetCompanyName();
        }

        /// <summary>
        /// Returns lanviBex name loaded
        /// </summary>
        public MString GetLanvibexName() {
            return function.GetLanvibexName();
        }

        /// <summary>
        /// Returns full installation path
        /// </summary>
        public MString GetLanvibexInstallationDirectory() {
            return function.GetLanvibexInstallationDirectory();
        }

        /// <summary>
        /// Return Product Leverage for a given Symbol (sQSDescription) and direction (nSide)
        /// </summary>
        /// <param name="sQSDescription">Description in a string</param>
        /// <param name="nSide">Long:0/Short:1</param>
        /// <param name="numSize">Net position size</param>
        public MDouble ProductLeverage(string sQSDescription, int nSide, decimal numSize) {
            // Neither the symbol nor the side is defaulted or validated here; side follows the
            // Long:0/Short:1 convention.
            return function.ProductLeverage(sQSDescription, nSide, numSize);
        }

        /// <summary>
        /// Return autosell level for a given Symbol (sQSDescription)
        /// </summary>
        /// <param name="sQSDescription">Description in a string</param>
        public MDouble ProductAutoSettleLevel(string sQSDescription) {
            // No product defaulting is done here, unlike the chart functions, so a symbol must be
            // supplied.
            return function.ProductAutoSettleLevel(sQSDescription);
        }

        /// <summary>
        /// Returns description of the error specified by a code
        /// </summary>
        public MString GetLastExecuteErrorDesc(MInt error_code) {
            return function.GetLastExecuteErrorDesc(error_code);
        }

        #endregion

        #region String Functions

        /// <summary>
        /// calls .NET string.Concat on paramList
        /// </summary>
        public static MString ConcatStr(params MString[] list) {
            // string.Concat treats null elements as empty strings.
            return string.Concat(list);
        }

        /// <summary>
        /// Searches string text for string match and returns the position of the first match
        /// </summary>
        /// <param name="text">input text</param>
        /// <param name="matched_text">text to be matched</param>
        /// <param name="start">start position for matching search (default 0)</param>
        /// <exception cref="ArgumentOutOfRangeException" />
        public static MInt FindStr(MString text, MString matched_text, MInt? start = null) {
            // A missing start means searching from the first character. A start greater than the
            // text length makes IndexOf throw ArgumentOutOfRangeException; no match returns -1.
            if (!start.HasValue) start = 0;
            // IndexOf(string, int) compares using the current culture, so results for non-ASCII
            // text can differ from an ordinal search.
            return text.csString.IndexOf((string)matched_text, (int)start.Value);

        }

        /// <summary>
        /// Returns the code of the character at the specified position
        /// </summary>
        public static MInt GetStrChar(MString text, MInt pos) {
            // The character's UTF-16 code unit is widened to an int. A position outside 0 to
            // length - 1 throws IndexOutOfRangeException.
            return text.csString[(int)pos];
        }

        /// <summary>
        /// Returns the length of string text.
        /// </summary>
        public static MInt GetStrLen(MString text) {
            return text.csString.Length;
        }

        /// <summary>
        /// Replaces a character in the string text at the specified position pos by the specified value code
        /// </summary>
        public static MString SetStrChar(MString text, MInt pos, MInt value) {
            char[] ca = text.csString.ToCharArray();
            // The code is cast straight to char, so values above 65535 keep only their low 16
            // bits. An out-of-range position throws IndexOutOfRangeException.
            ca[(int)pos] = (char)value;
            // The input string is left unchanged; a new string is built from the edited copy of
            // its characters.
            return new string(ca);
        }

        /// <summary>
        /// Extracts the substring  from the source string text
        /// </summary>
        /// <param name="text">string</param>
        /// <param name="start">index of the first character (0 is 1st character)</param>
        /// <param name="length">the length of the extracted substring (0 = ignore length and returns remaining part)</param>
        /// <exception cref="ArgumentException" />
        public static MString ExtractStr(MString text, MInt start, MInt? length = null) {
            // A missing length is treated the same as an explicit 0, which selects the rest of the
            // string.
            if (!length.HasValue) length = 0;
            // A length of zero or below means "to the end": text "ABCDEF" with start 2 and length
            // 0 gives length 6 - 2 = 4, so "CDEF". A start past the end, or start plus length
            // beyond the text, makes Substring throw ArgumentOutOfRangeException.
            return text.csString.Substring((int)start, length.Value <= 0 ? text.csString.Length - (int)start : (int)length.Value);
        }

        /// <summary>
        /// Removes white space characters from the left of string text
        /// </summary>
        public static MString TrimStrLeft(MString text) {
            try {
                // Only newline, space and tab are removed; carriage returns and other Unicode
                // white space stay.
                return ((string)text).TrimStart('\n', ' ', '\t');
            }
            catch (Exception) {
                // Any failure, such as a null text, yields an empty string instead of an
                // exception.
                return string.Empty;
            }
        }

        /// <summary>
        /// Removes white space characters from the right of string text
        /// </summary>
        public static MString TrimStrRight(MString text) {
            try {
                // Only newline, space and tab are removed, so a trailing carriage return from
                // Windows line endings is kept.
                return ((string)text).TrimEnd('\n', ' ', '\t');
            }
            catch (Exception) {
                // Any failure, such as a null text, yields an empty string instead of an
                // exception.
                return string.Empty;
            }
        }

        #endregion

        #region Technical Studies

        /// <summary>
        /// Every chart-based study below substitutes the selected product for a null product before
        /// delegating. The array-based variants take their data directly and have no product to
        /// default.
        /// </summary>
        public MDouble GetStudyAC(MString product, MInt period, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyAC(product, period, shift);
        }
        public MDouble GetStudyAD_NotSupport(MString product, MInt period, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyAD_NotSupport(product, period, shift);
        }
        public MDouble GetStudyAlligator(MString product, MInt period, MInt jaw_period, MInt jaw_shift, MInt teeth_period,
                                            MInt teeth_shift, MInt lips_period, MInt lips_shift, MInt ma_method,
                                            MInt applied_price, MInt mode, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyAlligator(product, period, jaw_period, jaw_shift, teeth_period,
                                              teeth_shift, lips_period, lips_shift, ma_method,
                                              applied_price, mode, shift);
        }
        public MDouble GetStudyADX(MString product, MInt period, MInt interval, MInt applied_price, MInt mode, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyADX(product, period, interval, applied_price, mode, shift);
        }
        public MDouble GetStudyATR(MString product, MInt period, MInt interval, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyATR(product, period, interval, shift);
        }
        public MDouble GetStudyAO(MString product, MInt period, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyAO(product, period, shift);
        }
        public MDouble GetStudyBearsPower(MString product, MInt period, MInt interval, MInt applied_price, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyBearsPower(product, period, interval, applied_price, shift);
        }
        public MDouble GetStudyBands(MString product, MInt period, MInt interval, MInt deviation,
                                        MInt bands_shift, MInt applied_price, MInt mode, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyBands(product, period, interval, deviation, 
                                                bands_shift, applied_price, mode, shift);
        }
        /// <summary>
        /// Array-based studies take the series from the caller; total and shift are passed through
        /// unchecked.
        /// </summary>
        public MDouble GetStudyBandsOnArray(MDouble[] array, MInt total, MInt period, MInt deviation, MInt bands_shift, MInt mode, MInt shift) {
            return function.GetStudyBandsOnArray(array, total, period, deviation, bands_shift, mode, shift);
        }
        public MDouble GetStudyBullsPower(MString product, MInt period, MInt interval, MInt applied_price, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyBullsPower(product, period, interval, applied_price, shift);
        }
        public MDouble GetStudyCCI(MString product, MInt period, MInt interval, MInt applied_price, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyCCI(product, period, interval, applied_price, shift);
        }
        public MDouble GetStudyCCIOnArray(MDouble[] array, MInt total, MInt period, MInt shift) {
            return function.GetStudyCCIOnArray(array, total, period, shift);
        }

        /// <summary>
        /// The extra args are forwarded as an object array, and their meaning depends on the study
        /// named.
        /// </summary>
        public MDouble GetStudyCustom(MString product, MInt period, MString name, MInt mode, MInt shift, params object[] args) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyCustom(product, period, name, mode, shift, args);
        }
        public MDouble GetStudyDeMarker(MString product, MInt period, MInt interval, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyDeMarker(product, period, interval, shift);
        }
        public MDouble GetStudyEnvelopes(MString product, MInt period, MInt ma_period, MInt ma_method, MInt ma_shift,
            MInt applied_price, MDouble deviation, MInt mode, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyEnvelopes(product, period, ma_period, ma_method, ma_shift, 
                applied_price, deviation, mode, shift);
        }
        public MDouble GetStudyEnvelopesOnArray(MDouble[] array, MInt total, MInt ma_period, MInt ma_method, MInt ma_shift, MDouble deviation, MInt mode, MInt shift) {
            return function.GetStudyEnvelopesOnArray(array, total, ma_period, ma_method, ma_shift, deviation, mode, shift);
        }
        [Obsolete]
        public MDouble GetStudyForce_NotSupport(MString product, MInt period, MInt interval, MInt ma_method, MInt applied_price, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyForce_NotSupport(product, period, interval, ma_method, applied_price, shift);
        }
        public MDouble GetStudyFractals(MString product, MInt period, MInt mode, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyFractals(product, period, mode, shift);
        }
        public MDouble GetStudyGator(MString product, MInt period, MInt jaw_period, MInt jaw_shift, MInt teeth_period,
                                    MInt teeth_shift, MInt lips_period, MInt lips_shift, MInt ma_method,
                                    MInt applied_price, MInt mode, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyGator(product, period, jaw_period, jaw_shift, teeth_period,
                                          teeth_shift, lips_period, lips_shift, ma_method,
                                          applied_price, mode, shift);
        }
        public MDouble GetStudyIchimoku(MString product, MInt period, MInt tenkan_sen, MInt kijun_sen,
                                        MInt senkou_span_b, MInt mode, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyIchimoku(product, period, tenkan_sen, kijun_sen, senkou_span_b, mode, shift);
        }
        public MDouble GetStudyBWMFI_NotSupport(MString product, MInt period, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyBWMFI_NotSupport(product, period, shift);
        }
        public MDouble GetStudyMomentum(MString product, MInt period, MInt interval, MInt applied_price, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyMomentum(product, period, interval, applied_price, shift);
        }
        public MDouble GetStudyMomentumOnArray(MDouble[] array, MInt total, MInt period, MInt shift) {
            return function.GetStudyMomentumOnArray(array, total, period, shift);
        }
        [Obsolete]
        public MDouble GetStudyMFI_NotSupport(MString product, MInt period, MInt interval, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyMFI_NotSupport(product, period, interval, shift);
        }
        public MDouble GetStudyMA(MString product, MInt period, MInt interval, MInt ma_shift, MInt ma_method,
            MInt applied_price, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyMA(product, period, interval, ma_shift, ma_method, applied_price, shift);
        }
        public MDouble GetStudyMAOnArray(MDouble[] array, MInt total, MInt period, MInt ma_shift, MInt ma_method, MInt shift) {
            return function.GetStudyMAOnArray(array, total, period, ma_shift, ma_method, shift);
        }
        public MDouble GetStudyOsMA(MString product, MInt period,
                                    MInt fast_ema_period, MInt slow_ema_period, MInt signal_period,
                                    MInt applied_price,
                                    MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyOsMA(product, period,
                                         fast_ema_period, slow_ema_period, signal_period,
                                        applied_price,
                                        shift);
        }
        public MDouble GetStudyMACD(MString product, MInt period,
                                    MInt fast_ema_period, MInt slow_ema_period, MInt signal_period,
                                    MInt applied_price, MInt mode,
                                    MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyMACD(product, period,
                                         fast_ema_period, slow_ema_period, signal_period,
                                        applied_price,
                                        mode, shift);
        }
        public MDouble GetStudyOBV(MString product, MInt period, MInt applied_price, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyOBV(product, period, applied_price, shift);
        }
        public MDouble GetStudySAR(MString product, MInt period, MDouble step, MDouble maximum, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudySAR(product, period, step, maximum, shift);
        }
        public MDouble GetStudyRSI(MString product, MInt period, MInt interval, MInt applied_price, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyRSI(product, period, interval, applied_price, shift);
        }
        public MDouble GetStudyRSIOnArray(MDouble[] array, MInt total, MInt period, MInt shift) {
            return function.GetStudyRSIOnArray(array, total, period, shift);
        }
        public MDouble GetStudyRVI(MString product, MInt period, MInt interval, MInt mode, MInt shift) {
            if (product == null) product = SelectedProductDesc;
            return function.GetStudyRVI(product, period, interval, mode, shift);
        }

        #endregion
    }
}
