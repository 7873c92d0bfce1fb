using System;
using System.Runtime.CompilerServices;

namespace jaldaNia
{
    /// <summary>
    /// The rounding and formatting of DecimalHelper and DateTimeHelper called on the value itself
    /// (price.Round(5), price.ToStringFormat(5, mode), date.Format("MM/dd/yyyy")).
    /// </summary>
    public static class FormatExtensions
    {
        /// <summary>
        /// Unlike DecimalHelper.ToStringFormat, this overload gives the mode no default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ToStringFormat(this decimal value, int nDecimal, DecimalHelper.FXDecimalRoundingMode roundingMode)
        {
            return DecimalHelper.ToStringFormat(value, nDecimal, roundingMode);
        }

        /// <summary>
        /// A null amount stays null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal? Round(this decimal? bd, int nDecimal)
        {
            return DecimalHelper.Round(bd, nDecimal);
        }

        /// <summary>
        /// Ties go away from zero: 2.345 with 2 places gives 2.35.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Round(this decimal bd, int nDecimal)
        {
            return DecimalHelper.Round(bd, nDecimal);
        }

        /// <summary>
        /// Any remainder on a positive value rounds up: 1.231 with 2 places gives 1.24.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal RoundHalfUp(this decimal bd, int nDecimal)
        {
            return DecimalHelper.RoundHalfUp(bd, nDecimal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Format(this DateTime datetime, string formatter)
        {
            return DateTimeHelper.Format(datetime, formatter);
        }
    }
}
