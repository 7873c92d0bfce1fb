/*
 * Gives MDateTime its conversions from numbers, booleans, colours and DateTime, a constructor that
 * parses date and time text, a Unix-seconds helper, and a full operator set. Arithmetic,
 * comparison and bitwise operators all turn the date into an MInt first and work on that integer,
 * while equality, hashing, ordering and text output use the wrapped DateTime directly. MRates
 * groups one time value with open, high, low and close prices, two long volume counts and an MInt
 * spread.
 */
using System;
using System.Drawing;

namespace AlgoTrade
{
    public abstract partial class Program {
        public partial struct MDateTime : MValue {
            public static MDateTime Eval(MDateTime value) {
                return value;
            }
            public static implicit operator MDateTime(MInt value) {
                return new MDateTime(value);
            }
            public static implicit operator MDateTime(int value) {
                return new MDateTime(value);
            }
            public static implicit operator MDateTime(MDouble value) {
                return new MDateTime(value);
            }
            public static implicit operator MDateTime(double value) {
                return new MDateTime(value);
            }
            public static implicit operator MDateTime(MBool value) {
                return new MDateTime(value);
            }
            public static implicit operator MDateTime(bool value) {
                return new MDateTime(value);
            }
            public static implicit operator MDateTime(DateTime value) {
                return new MDateTime(value);
            }
            public static implicit operator int(MDateTime value) {
                return ((MInt)value).csInt;
            }
            public static implicit operator MDateTime(MColor value) {
                return new MDateTime(value.csColor);
            }
            public static implicit operator MDateTime(Color value) {
                return new MDateTime(value);
            }
            /// <summary>
            /// Splits the text on spaces into a date token and a time token, fills whichever is
            /// missing, then reads each numeric part. A date part falls back to the current date
            /// and a time part to zero. For example, "9:30" alone takes today's date and gives hour
            /// 9, minute 30, second 0.
            /// </summary>
            public MDateTime(string s) {
                DateTime d = DateTime.Now;
                string date = "";
                string time = "";
                // Empty entries are dropped, so repeated spaces are harmless. Any tokens after the
                // second are ignored.
                var v = s.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                if (v.Length > 1) {
                    date = v[0];
                    time = v[1];
                } else if (v.Length > 0) {
                    // IndexOf must be greater than 0, so a token that starts with ':' matches
                    // neither branch. It then keeps the current date at midnight.
                    if (v[0].IndexOf(":") > 0) {
                        time = v[0];
                        // Rebuilds today's date as "year.month.day" so the shared split below can
                        // read it like a typed date.
                        var arr = new string[5];
                        arr[0] = d.Year.ToString();
                        arr[1] = ".";
                        arr[2] = d.Month.ToString();
                        arr[3] = ".";
                        arr[4] = d.Day.ToString();
                        date = string.Concat(arr);
                    } else if (v[0].IndexOf(".") > 0 || v[0].IndexOf("-") > 0) {
                        date = v[0];
                        time = "0:0:0";
                    }
                }

                // '.' and '-' are both accepted as date separators, even mixed in one string.
                var ymd = date.Split(new string[] { ".", "-" }, StringSplitOptions.RemoveEmptyEntries);
                var t = time.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                int i = d.Year;
                int m = d.Month;
                int day = d.Day;
                int hor = 0;
                int min = 0;
                int sec = 0;
                try {
                    if (ymd.Length >= 3) {
                        // A four-character first part is read as year-month-day, and a
                        // four-character last part as day-month-year. Any other shape keeps the
                        // current year, month and day. int.TryParse writes 0 on failure, so a
                        // non-numeric part becomes 0 rather than keeping its default.
                        if (ymd[0].Length == 4 && ymd[1].Length <= 2 && ymd[2].Length <= 2) {
                            int.TryParse(ymd[0], out i);
                            int.TryParse(ymd[1], out m);
                            int.TryParse(ymd[2], out day);
                        } else if (ymd[0].Length <= 2 && ymd[1].Length <= 2 && ymd[2].Length == 4) {
                            int.TryParse(ymd[0], out day);
                            int.TryParse(ymd[1], out m);
                            int.TryParse(ymd[2], out i);
                        }
                    }
                    // A single time part leaves hour, minute and second at 0. Parts beyond the
                    // third are ignored.
                    if (t.Length >= 3) {
                        int.TryParse(t[0], out hor);
                        int.TryParse(t[1], out min);
                        int.TryParse(t[2], out sec);
                    } else if (t.Length >= 2) {
                        int.TryParse(t[0], out hor);
                        int.TryParse(t[1], out min);
                    }
                } catch (Exception) {
                }

                // Runs outside the try block, so a month, day or hour out of range, such as a 0
                // from a failed parse, throws here. The result has an unspecified DateTimeKind.
                this.csDatetime = new DateTime(i, m, day, hor, min, sec);
            }
            static MDateTime() {
                // Unix epoch, midnight 1970-01-01, marked as UTC.
                origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            }
            public static long UnixTime(DateTime dt) {
                // DateTime subtraction ignores Kind, so dt is treated as if it were UTC. The cast
                // drops fractional seconds toward zero; one day and 1.9 seconds after origin gives
                // 86401.
                return (long)(dt - MDateTime.origin).TotalSeconds;
            }
            /// <summary>
            /// Comparisons pass both operands through MInt, so they compare integer forms, not the
            /// DateTime values used by Equals.
            /// </summary>
            public static bool operator ==(MDateTime v1, MDouble v2) {
                return (bool)(MBool)((MInt)v1 == (MDouble)(MInt)v2);
            }
            public static bool operator !=(MDateTime v1, MDouble v2) {
                return (bool)(MBool)((MInt)v1 != (MDouble)(MInt)v2);
            }
            public static bool operator >(MDateTime v1, MDouble v2) {
                return (bool)(MBool)((MInt)v1 > (MDouble)(MInt)v2);
            }
            public static bool operator <(MDateTime v1, MDouble v2) {
                return (bool)(MBool)((MInt)v1 < (MDouble)(MInt)v2);
            }
            public static bool operator >=(MDateTime v1, MDouble v2) {
                return (bool)(MBool)((MInt)v1 >= (MDouble)(MInt)v2);
            }
            public static bool operator <=(MDateTime v1, MDouble v2) {
                return (bool)(MBool)((MInt)v1 <= (MDouble)(MInt)v2);
            }
            public static double operator +(MDateTime v1, MDouble v2) {
                return (double)(MDouble)((MInt)v1 + (MDouble)(MInt)v2);
            }
            public static string operator +(MDateTime v1, MString v2) {
                // DateTime.ToString uses the current culture's format.
                return (v1.csDatetime.ToString() + v2.csString);
            }
            public static double operator -(MDateTime v1, MDouble v2) {
                return (double)(MDouble)((MInt)v1 - (MDouble)(MInt)v2);
            }
            public static double operator -(MDateTime v1) {
                return (double)(MDouble)(-(MInt)v1);
            }
            public static double operator *(MDateTime v1, MDouble v2) {
                return (double)(MDouble)((MInt)v1 * (MDouble)(MInt)v2);
            }
            public static double operator /(MDateTime v1, MDouble v2) {
                return (double)(MDouble)((MInt)v1 / (MDouble)(MInt)v2);
            }
            public static int operator %(MDateTime v1, MInt v2) {
                return ((MInt)v1 % v2);
            }
            public static MDateTime operator ++(MDateTime v1) {
                // Goes through the int value and back via the implicit int conversion, which
                // constructs a new MDateTime from the changed integer.
                int t = ((MInt)v1).csInt;
                t++;
                return (MDateTime)t;
            }
            public static MDateTime operator --(MDateTime v1) {
                int t = ((MInt)v1).csInt;
                t--;
                return (MDateTime)t;
            }
            public static bool operator !(MDateTime v1) {
                return (!(MInt)v1);
            }
            /// <summary>
            /// Together with operator false, lets an MDateTime stand as a condition and in
            /// &amp;&amp; or ||. A nonzero integer form counts as true.
            /// </summary>
            public static bool operator true(MDateTime v1) {
                return (((MInt)v1).csInt != 0);
            }
            public static bool operator false(MDateTime v1) {
                return (((MInt)v1).csInt == 0);
            }
            public static int operator ~(MDateTime v1) {
                return (~(MInt)v1);
            }
            public static int operator >>(MDateTime v1, int v2) {
                return (((MInt)v1).csInt >> v2);
            }
            public static int operator <<(MDateTime v1, int v2) {
                return (((MInt)v1).csInt << v2);
            }
            /// <summary>
            /// Hash and equality both use the wrapped DateTime, so equal values hash alike.
            /// </summary>
            public override int GetHashCode() {
                return this.csDatetime.GetHashCode();
            }
            public override bool Equals(object obj) {
                if (obj is MDateTime) {
                    return this.csDatetime.Equals(((MDateTime)obj).csDatetime);
                }
                // For a non-MDateTime argument this is DateTime.Equals, which is true only for a
                // DateTime with the same ticks.
                return this.csDatetime.Equals(obj);
            }
            public override string ToString() {
                return this.csDatetime.ToString();
            }
            public int CompareTo(MDateTime value) {
                return this.csDatetime.CompareTo(value.csDatetime);
            }
        }
        /// <summary>
        /// One price bar. Prices and spread use the M wrapper types, while both volumes are plain
        /// longs.
        /// </summary>
        public struct MRates : MValue {
            public MDateTime time;
            public MDouble open;
            public MDouble high;
            public MDouble low;
            public MDouble close;
            public long tick_volume;
            public MInt spread;
            public long real_volume;
        }
    }
}
