/*
 * Rounds decimals and doubles by a chosen mode, turns decimals into fixed-point, currency and
 * percentage strings, and parses currency strings back into decimals. Each formatter builds its
 * own NumberFormatInfo with "." as the decimal separator and "-" as the negative sign, so the
 * output does not follow the current culture. The string formatters first round through
 * RoundDecimal or RoundHalfDown, then hand the rounded value to ToString. The Round overloads
 * chain: the nullable one unwraps into the plain one, and the tie-aware one sends work to
 * RoundHalfUp, RoundHalfDown or plain Round. Every method is static and no state is shared between
 * calls.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace jaldaNia
{
    public static class DecimalHelper
    {
        /// <summary>
        /// Chooses how RoundDecimal and RoundToSignificantDigits settle the dropped digits;
        /// ROUND_HALF_UP has the value 0, so default(FXDecimalRoundingMode) means ROUND_HALF_UP,
        /// and the Round alias shares that value, so a switch case for one matches both.
        /// </summary>
        public enum FXDecimalRoundingMode
        {
            ROUND_HALF_UP,
            /// <summary>
            /// Implemented with Math.Ceiling, so it moves toward positive infinity: -2.345 at two
            /// places becomes -2.34.
            /// </summary>
            ROUND_UP,
            /// <summary>
            /// Implemented with Math.Floor, so it moves toward negative infinity: -2.345 at two
            /// places becomes -2.35.
            /// </summary>
            ROUND_DOWN,
            /// <summary>Rounds half up, as ROUND_HALF_UP.</summary>
            DEFAULT,
            /// <summary>Rounds a tie to the even neighbour.</summary>
            BANKERS_ROUNDING,
            /// <summary>Rounds half up, as ROUND_HALF_UP.</summary>
            Round = ROUND_HALF_UP
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ToStringFormat(decimal value, int nDecimal, FXDecimalRoundingMode roundingMode = FXDecimalRoundingMode.DEFAULT)
        {
            NumberFormatInfo format = null;
            String numForm ="0.00";
            // Picks a custom pattern with exactly nDecimal zeros after the point; any count
            // outside 0 to 7 keeps the two-place pattern set above, though the value is still
            // rounded to nDecimal below.
            switch (nDecimal) {
                    case 0:
                        numForm= "0";
                        break;
                    case 1:
                        numForm= "0.0";
                        break;
                    case 2:
                        numForm= "0.00";
                        break;
                    case 3:
                        numForm= "0.000";
                        break;
                    case 4:
                        numForm= "0.0000";
                        break;
                    case 5:
                        numForm= "0.00000";
                        break;
                    case 6:
                        numForm= "0.000000";
                        break;
                    case 7:
                        numForm= "0.0000000";
                        break;
                    default:
                    break;
            }
                // Rounding happens before formatting so the chosen mode decides the last digit;
                // for example 2.345 with 2 places and ROUND_DOWN becomes 2.34 here and prints
                // "2.34".
                value = DecimalHelper.RoundDecimal(value, nDecimal, roundingMode);
                format = new NumberFormatInfo();
                format.NegativeSign = "-";
                format.NumberDecimalDigits = nDecimal;
                format.NumberDecimalSeparator =".";
                format.NumberGroupSeparator = "";
                format.NumberNegativePattern= 1;
                return value.ToString(numForm, format);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal RoundDecimal(decimal number, int decimalPlace, FXDecimalRoundingMode roundingMode = default(FXDecimalRoundingMode))
        {
            decimal result = number;
            // A non-negative place count scales by 10^decimalPlace to round after the point; a
            // negative count rounds to tens, hundreds and so on in the else branch.
            if (decimalPlace >= 0)
            {
                int divisible = (int)(Math.Pow((double)10, (double)decimalPlace));
                switch(roundingMode)
                {
                    case FXDecimalRoundingMode.ROUND_UP:
                        {
                            // Example: 2.345 at 2 places gives divisible 100, 234.5 ceils to 235,
                            // and dividing back gives 2.35.
                            result = (Math.Ceiling((number * (decimal)divisible)) / (decimal)divisible);
                            break;
                        }
                    case FXDecimalRoundingMode.ROUND_DOWN:
                        {
                            result = (Math.Floor((number * (decimal)divisible)) / (decimal)divisible);
                            break;
                        }
                    case FXDecimalRoundingMode.ROUND_HALF_UP:
                    case FXDecimalRoundingMode.DEFAULT:
                        {
                            // Math.Round with AwayFromZero rounds the tie 2.345 to 2.35 and -2.345
                            // to -2.35, without the scaling the up and down branches need.
                            result = Math.Round(number, (decimalPlace), MidpointRounding.AwayFromZero);
                            break;
                        }
                    case FXDecimalRoundingMode.BANKERS_ROUNDING:
                        {
                            // Ties go to the even digit: 2.345 becomes 2.34, 2.355 becomes 2.36.
                            result = Math.Round(number, (decimalPlace), MidpointRounding.ToEven);
                            break;
                        }
                }
            }
            else
            {
                // Example: 1250 with -2 gives divisible 100; 12.5 rounds half up to 13 and scales
                // back to 1300, while ROUND_DOWN floors 12.5 to 12 for 1200.
                int divisible = (int)(Math.Pow((double)10, (double)-decimalPlace));
                switch(roundingMode)
                {
                    case FXDecimalRoundingMode.ROUND_UP:
                        {
                            result = Math.Ceiling(number / (decimal)divisible) * (decimal)divisible;
                            break;
                        }
                    case FXDecimalRoundingMode.ROUND_DOWN:
                        {
                            result = Math.Floor(number / (decimal)divisible) * (decimal)divisible;
                            break;
                        }
                    case FXDecimalRoundingMode.ROUND_HALF_UP:
                    case FXDecimalRoundingMode.DEFAULT:
                        {
                            result = Math.Round(number / (decimal)divisible, 0, MidpointRounding.AwayFromZero) * (decimal)divisible;
                            break;
                        }
                    case FXDecimalRoundingMode.BANKERS_ROUNDING:
                        {
                            result = Math.Round(number / (decimal)divisible, 0, MidpointRounding.ToEven) * (decimal)divisible;
                            break;
                        }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal? Round(decimal? bd,int nDecimal)
        {
            if (bd == null)
                return null;

            // Null passes through as null; any other value is unwrapped and rounded away from zero
            // by the overload below.
            return Round((decimal)bd, nDecimal);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Round (decimal bd, int nDecimal)
        {
            // A midpoint goes away from zero: 2.5 at 0 places becomes 3 and -2.5 becomes -3.
            return Math.Round(bd, nDecimal, MidpointRounding.AwayFromZero);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Round(decimal bd, int nDecimal, bool roundHalfUp)
        {
            // Scales one digit past nDecimal so that digit can be tested; for 1.235 and 2 places
            // the scaled value is 1235.
            decimal value = bd * ((decimal)(Math.Pow((double)10, (double)(nDecimal + 1))));
            // The int cast drops the rest of the fraction, so 1.2351 also yields 5, but only an
            // exact tie takes the half branch. A negative input yields -5 and falls through to Round.
            int remaining = (int)(value % ((decimal)10));
            // Only when that extra digit is 5 and nothing follows it is the value an exact tie;
            // 1.235 then goes to RoundHalfUp for 1.24 or RoundHalfDown for 1.23, and every other
            // input is rounded away from zero.
            if (remaining == 5 && value == Decimal.Truncate(value))
            {
                if(roundHalfUp)
                    return RoundHalfUp(bd, nDecimal);
                return RoundHalfDown(bd, nDecimal);
             }
             else
             {
                 return Round(bd, nDecimal);
             }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal RoundHalfUp(decimal bd, int nDecimal)
        {
            // Ceils the scaled value, so any positive remainder moves up: 1.231 at 2 places gives
            // 123.1, which ceils to 124, for a result of 1.24; negative values move toward zero.
            return (Math.Ceiling(bd * ((decimal)(Math.Pow((double)10, (double)nDecimal))))) / ((decimal)(Math.Pow((double)10, (double)nDecimal)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal RoundHalfDown(decimal bd, int nDecimal)
        {
            // Truncate drops the digits past nDecimal toward zero: 1.239 at 2 places gives 1.23
            // and -1.239 gives -1.23.
            return (Decimal.Truncate(bd * ((decimal)(Math.Pow((double)10, (double)nDecimal))))) / ((decimal)(Math.Pow((double)10, (double)nDecimal)));
        }

        [Obsolete]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ToCurrencyFormat(String sCurrencySymbol, object bd)
        {
            // A null symbol becomes "$"; any bd that is not a boxed decimal, such as a boxed int,
            // turns into null through the as cast and prints as zero.
            return ToCurrencyFormat(sCurrencySymbol == null ? "$" : sCurrencySymbol, bd as decimal?, 2, true);
        }

        [Obsolete]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ToCurrencyFormat(String sCurrencySymbol, decimal? bd)
        {
            return ToCurrencyFormat(sCurrencySymbol == null ? "$" : sCurrencySymbol, bd, 2, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ToCurrencyFormat(String symbol, decimal? bd, int nDecimal, bool bNeedSeparator = true)
        {
            // A null amount prints as zero rather than as an empty string.
            decimal newbd = (bd == null) ? 0 : (decimal)bd;
            NumberFormatInfo format = new NumberFormatInfo();
            format.NegativeSign = "-";
            format.CurrencyDecimalDigits = nDecimal;
            format.CurrencyDecimalSeparator = ".";
            format.CurrencyGroupSeparator = bNeedSeparator? "," : "";
            // Pattern 1 puts the sign before the symbol and pattern 0 puts the symbol right before
            // the number, so -1234.5 with "$", 2 places and separators prints "-$1,234.50".
            format.CurrencyNegativePattern = 1;
            format.CurrencyPositivePattern = 0;
            format.CurrencySymbol = symbol;
            return newbd.ToString("C", format);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal? CurrencyToDecimal(String symbol, String formattedValue)
        {
            NumberFormatInfo format = new NumberFormatInfo();
            format.NegativeSign = "-";
            format.CurrencyDecimalSeparator = ".";
            format.CurrencyNegativePattern = 1;
            format.CurrencyPositivePattern = 0;
            format.CurrencySymbol = symbol;
            decimal newvalue;
            // NumberStyles.Currency lets the parse accept the symbol, a leading sign, parentheses
            // and group separators; a string that cannot be parsed, including null, yields null
            // rather than an exception.
            if (decimal.TryParse(formattedValue, NumberStyles.Currency, format, out newvalue))
            {
                return newvalue;
            }else
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ToPercentageFormat(decimal percentage, int nDecimal, bool bNeedSeparator = true)
        {
            NumberFormatInfo format = null;

                // Digits past nDecimal are truncated toward zero before formatting, so 12.349 with
                // 2 places shows "12.34%".
                percentage = RoundHalfDown(percentage, nDecimal);
                format = new NumberFormatInfo();
                format.NegativeSign = "-";
                format.NumberDecimalDigits = nDecimal;
                format.NumberDecimalSeparator =".";
                format.NumberGroupSeparator = bNeedSeparator ? "," : "";
                format.NumberNegativePattern= 1;
                // The N format takes its place count from NumberDecimalDigits and does not
                // multiply by 100, so 0.5 prints as "0.50%".
                return String.Format(format, "{0:N}%", percentage );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RoundToSignificantDigits(double d, int digits, FXDecimalRoundingMode roundingMode)
        {
            // Zero returns early because Log10 of zero is negative infinity, which the scaling
            // below cannot use.
            if (d == 0.0)
                return 0.0;
            
            if(FXDecimalRoundingMode.ROUND_UP == roundingMode)
            {
                // Up and down scale by the value's magnitude, as the default branch does, so they
                // keep the requested significant digits. For example, 1234.567 with 3 and ROUND_UP
                // gives 1240.
                double pow = Math.Pow(10, digits - 1 - Math.Floor(Math.Log10(Math.Abs(d))));
                return Math.Ceiling(d * pow) / pow;
            }
            else if(FXDecimalRoundingMode.ROUND_DOWN == roundingMode)
            {
                double pow = Math.Pow(10, digits - 1 - Math.Floor(Math.Log10(Math.Abs(d))));
                // Example: 1234.567 with 3 digits gives pow 0.1, 123.4567 floors to 123, and
                // dividing by 0.1 gives about 1230.
                return Math.Floor(d * pow) / pow;
            }
            else
            {
                // Divides by the next power of ten above |d| so the quotient falls in [0.1, 1),
                // then keeps digits decimals: 1234.567 with 3 gives scale 10000, 0.1234567 rounds
                // to 0.123, and the result is about 1230. Every mode other than up and down lands
                // here, and Math.Round with no MidpointRounding settles ties to even.
                double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
                return scale * Math.Round(d / scale, digits);
            }
        }
    }
}
