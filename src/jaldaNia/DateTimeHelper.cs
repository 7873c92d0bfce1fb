/*
 * Converts between DateTime values and millisecond counts from the Unix epoch, formats dates and
 * durations, maps interval codes to millisecond lengths, rounds times to a TimeSpan grid, and
 * builds Monday-to-Friday week ranges. The static constructor sets the UTC epoch and the default
 * "MM/dd/yyyy" pattern before any member runs, and each epoch conversion reads the epoch through
 * GetEpoch. Public methods hand the library calls to small internal wrappers; for example,
 * CurrentMillisecond goes through GetUtcNow, ToMilliseconds and MillisecondFromDateTime. Both
 * static fields are assigned only in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace jaldaNia
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Holds 1970-01-01 00:00 with Utc kind, so a result built from it keeps Utc kind unless
        /// ToLocalTime is applied.
        /// </summary>
        private static DateTime dtEpoch;

        internal static DateTime DateTimeEpoch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return dtEpoch;
            }
        }

        /// <summary>
        /// Default invariant-culture pattern used by the one-argument Format.
        /// </summary>
        private static readonly string sDateFormatter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime DateTimeFromMillisecond(long millisecondSinceEpoch, bool inServerTimeZone)
        {
            // True keeps the result in UTC, for example 86400000 gives 1970-01-02 00:00 UTC; false
            // shifts it to the machine's local zone.
            if (inServerTimeZone)
            {
                return GetEpoch().AddMilliseconds(millisecondSinceEpoch);
            }

            return GetEpoch().AddMilliseconds(millisecondSinceEpoch).ToLocalTime();
        }

        //Use client's date timezone as default
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime DateTimeFromMillisecond(long millisecondSinceEpoch)
        {
            return GetEpoch().AddMilliseconds(millisecondSinceEpoch).ToLocalTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Int64 MillisecondFromDateTime(DateTime datetime)
        {
            // The input is converted to UTC first, and an Unspecified kind is treated as local.
            // Convert.ToInt64 rounds fractional milliseconds to the nearest whole value, with ties
            // going to the even value.
            return Convert.ToInt64(Subtract(datetime.ToUniversalTime(), GetEpoch()).TotalMilliseconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double MillisecondFromIntervalCode(string intervalCode)
        {
            // The values are fixed lengths, so "M" is always 31 days (31 × 86400000) whatever the
            // calendar month. Codes are matched case-sensitively.
            switch (intervalCode)
            {
                case "T":
                    return 1000d;
                case "1M":
                    return 60000d;
                case "5M":
                    return 300000d;
                case "15M":
                    return 900000d;
                case "30M":
                    return 1800000d;
                case "H":
                    return 3600000d;
                case "4H":
                    return 14400000d;
                case "D":
                    return 86400000d;
                case "W":
                    return 604800000d;
                case "M":
                    return 2678400000d;
            }

            // Any unknown or null code gives Double.MinValue rather than throwing, so callers must
            // check for that value.
            return Double.MinValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Int64 CurrentMillisecond()
        {
            return ToMilliseconds(GetUtcNow());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Format(DateTime datetime)
        {
            return (String)FormatWith(datetime, sDateFormatter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Format(DateTime datetime, string formatter)
        {
            // The invariant culture keeps separators and digits the same on every machine.
            return datetime.ToString(formatter, (CultureInfo)GetInvariantCulture());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatConvertFromSeconds(Int64 seconds)
        {
            // The "c" format prints days.hours:minutes:seconds, so 90061 seconds gives
            // "1.01:01:01".
            return SecondsToTimeSpan(seconds).ToString(format: "c");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DateTime> GetPeriodByStartDay(DateTime startDay, DateTime now)
        {
            var result = new List<DateTime>();

            DateTime start;
            DateTime end;

            var startDayOfWeek = startDay.DayOfWeek;

#region period is in future
            if (startDay > now)
            {
                // A future start day is replaced by now, so the period is built from the week that
                // contains now.
                return GetPeriodByStartDay(now, now);
            }
#endregion

#region Determine start & end!
            // Sunday moves forward to the next Monday, clipped to now when that Monday is still
            // ahead. Every other day moves back to the Monday of its own week.
            if (startDayOfWeek == DayOfWeek.Sunday)
            {
                start = startDay.AddDays(1) > now ? now : startDay.AddDays(1);
            }
            else if (startDayOfWeek == DayOfWeek.Monday)
            {
                start = startDay;
            }
            else if (startDayOfWeek > DayOfWeek.Monday)
            {
                // Tuesday through Saturday are 2–6, so diff runs from -1 to -5. For example, a
                // Wednesday moves back 2 days to Monday.
                var diff = 1 - Convert.ToInt32(startDayOfWeek);
                start = (startDay.AddDays(diff));
            }
            else
            {
                throw new InvalidOperationException();
            }

            // The end is the Friday four days after start, clipped to now, so the range is never
            // later than now.
            end = start.AddDays(4) > now ? now : start.AddDays(4);

            result.Add(start);
            result.Add(end);

#endregion

            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DateTime> GetPeriodByEndDay(DateTime endDay, DateTime now)
        {
            var result = new List<DateTime>();

            DateTime start;
            DateTime end;

            var endDayOfWeek = endDay.DayOfWeek;

#region period is in future
            if (endDay > now)
            {
                // A future end day is replaced by now, so the period ends in the week that
                // contains now.
                return GetPeriodByEndDay(now, now);
            }
#endregion

#region Determine start & end!
            if (endDayOfWeek == DayOfWeek.Saturday)
            {
                end = endDay.AddDays(-1);
            }
            else if (endDayOfWeek == DayOfWeek.Friday)
            {
                end = endDay;
            }
            else if (endDayOfWeek < DayOfWeek.Friday)
            {
                // Sunday through Thursday are 0–4, so diff runs from 5 to 1 and moves forward to
                // that week's Friday. For example, a Tuesday moves forward 3 days.
                var diff = 5 - Convert.ToInt32(endDayOfWeek);
                end = (endDay.AddDays(diff));
            }
            else
            {
                throw new InvalidOperationException();
            }

            // The start is taken from the unclipped Friday, so it is the Monday four days
            // earlier, clipped to now when that Monday is still ahead.
            start = end.AddDays(-4) > now ? now : end.AddDays(-4);

            // Clipping happens after the start is computed, so the start still comes from the real
            // Friday.
            if (end > now)
            {
                end = now;
            }

            result.Add(start);
            result.Add(end);

#endregion

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSameDate(DateTime date1, DateTime date2)
        {
            // Both sides are cut to midnight, and DateTime equality compares ticks only, so Kind
            // is ignored.
            return DatesEqual(date1.Date, date2.Date);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime RoundUp(this DateTime d, TimeSpan t)
        {
            // The outer modulo makes an exact multiple stay unchanged. With t = 15 minutes and d =
            // 10:07, the remainder is 7 minutes and r = 8 minutes, giving 10:15. At 10:15, r = (15
            // − 0) % 15 = 0. A zero-length t throws DivideByZeroException.
            var r = (t.Ticks - (d.Ticks % t.Ticks)) % t.Ticks;
            return d.AddTicks(r);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime RoundDown(this DateTime d, TimeSpan t)
        {
            // The multiplication binds before the modulo, so for non-negative ticks this subtracts
            // the remainder. With t = 15 minutes, 10:07 becomes 10:00.
            return d.AddTicks(-1 * d.Ticks % t.Ticks);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime RoundToNearest(this DateTime d, TimeSpan t)
        {
            var remainder_truncated = d.Ticks % t.Ticks;

            // A remainder of exactly half of t rounds down. With t = 10 minutes, 10:05 gives
            // 10:00, but 10:06 gives 10:10.
            if (remainder_truncated > (t.Ticks / 2L))
            {
                return RoundUpCore(d, t);
            }
            else
            {
                return RoundDownCore(d, t);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetWeekOfYear(this DateTime d)
        {
            var ci = (DateTimeFormatInfo)GetDateTimeFormatInfo();
            // The calendar, week rule and first day of week all come from the current thread's
            // culture, so the same date can give different week numbers on different machines.
            return GetCalendarWeekOfYear(GetCalendar(ci), d, GetCalendarWeekRule(ci), GetFirstDayOfWeek(ci));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DateTimeHelper()
        {
            // The Utc kind matters for ToLocalTime in DateTimeFromMillisecond, which converts from
            // UTC to local time.
            dtEpoch = new DateTime(1970, 1, 1, 0, 0, 0, kind: DateTimeKind.Utc);
            sDateFormatter = "MM/dd/yyyy";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetEpoch()
        {
            // Goes through the property rather than the field, so every epoch read follows the
            // same path.
            return DateTimeEpoch;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TimeSpan Subtract(DateTime date1, DateTime date2)
        {
            // DateTime subtraction ignores Kind, so both values must already be in the same zone;
            // MillisecondFromDateTime ensures this by converting to UTC first.
            return date1 - date2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int64 ConvertToLong(double value)
        {
            return Convert.ToInt64(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetUtcNow()
        {
            return DateTime.UtcNow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int64 ToMilliseconds(DateTime datetime)
        {
            // Passes a Utc-kind value, so the ToUniversalTime step inside leaves it unchanged.
            return MillisecondFromDateTime(datetime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWith(DateTime datetime, object formatter)
        {
            // The formatter is cast back to string before the two-argument Format applies the
            // invariant culture.
            return Format(datetime, (string)formatter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInvariantCulture()
        {
            return CultureInfo.InvariantCulture;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TimeSpan SecondsToTimeSpan(double seconds)
        {
            // The Int64 from FormatConvertFromSeconds arrives as a double here.
            return TimeSpan.FromSeconds(seconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DatesEqual(DateTime date1, DateTime date2)
        {
            return date1 == date2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime RoundDownCore(DateTime d, TimeSpan t)
        {
            // Gives RoundToNearest a non-extension path to the rounding logic.
            return RoundDown(d, t);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime RoundUpCore(DateTime d, TimeSpan t)
        {
            return RoundUp(d, t);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDateTimeFormatInfo()
        {
            // Reads the current culture's format info on every call rather than caching it.
            return DateTimeFormatInfo.CurrentInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCalendar(object formatInfo)
        {
            return ((DateTimeFormatInfo)formatInfo).Calendar;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static CalendarWeekRule GetCalendarWeekRule(object formatInfo)
        {
            return ((DateTimeFormatInfo)formatInfo).CalendarWeekRule;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DayOfWeek GetFirstDayOfWeek(object formatInfo)
        {
            return ((DateTimeFormatInfo)formatInfo).FirstDayOfWeek;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCalendarWeekOfYear(object calendar, DateTime time, CalendarWeekRule rule, DayOfWeek firstDayOfWeek)
        {
            // Week numbering depends entirely on the rule and first day passed in from the current
            // culture.
            return ((Calendar)calendar).GetWeekOfYear(time, rule, firstDayOfWeek);
        }
    }
}
