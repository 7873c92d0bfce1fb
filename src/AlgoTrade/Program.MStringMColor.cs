/*
 * Wraps strings, colours and timestamps as script values that convert into one another and work
 * with the usual C# operators. MString holds a .NET string. Its equality uses ordinal string
 * comparison and its ordering uses String.CompareTo. MColor holds a System.Drawing.Color: numeric
 * input becomes an opaque RGB colour, and arithmetic, comparison and bit operators act on its MInt
 * form and return plain numbers. MDateTime holds a DateTime counted in seconds from the 1970 UTC
 * origin, and flags and colours become second counts.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using QuoteClient;

namespace AlgoTrade
{
    public abstract partial class Program
    {
        public partial struct MString : MValue
        {
            /// <summary>
            /// Each implicit conversion into MString hands its value to the MString constructor
            /// that takes that type, so plain strings, dates and colours can be passed wherever an
            /// MString is expected.
            /// </summary>
            public static implicit operator MString(String value)
            {
                return new MString(value);
            }
            /// <summary>
            /// Unwraps to the stored csString, so an MString can go straight to any API that takes
            /// a string.
            /// </summary>
            public static implicit operator String(MString value)
            {
                return value.csString;
            }

            public static implicit operator MString(MDateTime value)
            {
                return new MString(value);
            }

            public static implicit operator MString(DateTime value)
            {
                return new MString(value);
            }

            public static implicit operator MString(MColor value)
            {
                return new MString(value);
            }

            public static implicit operator MString(Color value)
            {
                return new MString(value);
            }


            /// <summary>
            /// C# string == is ordinal and case-sensitive, and it treats two null csString values
            /// as equal.
            /// </summary>
            public static bool operator == (MString v1, MString v2)
            {
                return v1.csString == v2.csString;
            }

            public static bool operator != (MString v1, MString v2)
            {
                return v1.csString != v2.csString;
            }

            /// <summary>
            /// String.CompareTo is culture-sensitive, so two strings can be neither &lt; nor &gt;
            /// yet still differ under ==. A null left csString throws NullReferenceException.
            /// </summary>
            public static bool operator > (MString v1, MString v2)
            {
                return v1.csString.CompareTo(v2.csString) > 0;
            }

            public static bool operator < (MString v1, MString v2)
            {
                return v1.csString.CompareTo(v2.csString) < 0;
            }

            public static bool operator >= (MString v1, MString v2)
            {
                return v1.csString.CompareTo(v2.csString) >= 0;
            }

            public static bool operator <= (MString v1, MString v2)
            {
                return v1.csString.CompareTo(v2.csString) <= 0;
            }





            /// <summary>
            /// Returns a plain string rather than an MString. A null csString on either side is
            /// treated as empty by string concatenation.
            /// </summary>
            public static string operator + (MString v1, MString v2)
            {
                return v1.csString + v2.csString;
            }

            /// <summary>
            /// The date is appended through DateTime.ToString(), so its text follows the current
            /// culture's date format.
            /// </summary>
            public static string operator + (MString v1, MDateTime v2)
            {
                return v1.csString + v2.csDatetime.ToString();
            }

            /// <summary>
            /// Both members defer to ValueType's default implementations rather than to the ==
            /// operator above.
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public override bool Equals(Object obj)
            {
                return base.Equals(obj);
            }

            public override string ToString()
            {
                // Calling ToString on a null csString throws rather than returning null.
                return csString.ToString();
            }

            public int CompareTo(MString value)
            {
                return this.csString.CompareTo(value.csString);
            }
        
        }












        public partial struct MColor : MValue
        {
            public System.Drawing.Color csColor;
            /// <summary>
            /// The three-argument FromArgb sets alpha to 255, so this is opaque black.
            /// </summary>
            internal static readonly System.Drawing.Color origin = System.Drawing.Color.FromArgb(0, 0, 0);

            public MColor(int i)
            {
                // OR-ing with 0xff000000 forces alpha to 255, so any int becomes an opaque colour
                // whose low 24 bits are B, G and R. For example, 0x00FF8000 gives ARGB 0xFFFF8000,
                // which is R 255, G 128, B 0. The top byte of i is always replaced. unchecked is
                // needed because 0xff000000 does not fit in a signed int.
                csColor = System.Drawing.Color.FromArgb(unchecked((int)0xff000000) | i);
            }

            public MColor(System.Drawing.Color c)
            {
                csColor = c;
            }

            /// <summary>
            /// Numbers, flags and times go through their MInt value (truncated double, 1/0, epoch
            /// seconds).
            /// </summary>
            public MColor(double d) : this(new MInt(d).csInt)
            {
            }

            /// <summary>
            /// true becomes 1, which is the colour R 0, G 0, B 1, almost black.
            /// </summary>
            public MColor(MBool b) : this(b.csBool ? 1 : 0)
            {
            }

            public MColor(bool b) : this(b ? 1 : 0)
            {
            }

            public MColor(DateTime d) : this(new MInt(d).csInt)
            {
            }

            /// <summary>
            /// Masks off alpha and returns a value from 0 to 0xFFFFFF. For example, opaque red
            /// gives 0xFF0000, which is 16711680.
            /// </summary>
            public static int color2int(System.Drawing.Color c)
            {
                return c.ToArgb() & 0xffffff;
            }

            /// <summary>
            /// These conversions send numbers, flags and dates through the constructors above, so
            /// each result is an opaque colour.
            /// </summary>
            public static implicit operator MColor(MInt value)
            {
                return new MColor(value);
            }

            public static implicit operator MColor(int value)
            {
                return new MColor(value);
            }

            public static implicit operator MColor(MDouble value)
            {
                return new MColor(value);
            }

            public static implicit operator MColor(double value)
            {
                return new MColor(value);
            }

            public static implicit operator MColor(MBool value)
            {
                return new MColor(value);
            }

            public static implicit operator MColor(Boolean value)
            {
                return new MColor(value);
            }

            public static implicit operator MColor(MDateTime value)
            {
                return new MColor(value);
            }

            public static implicit operator MColor(DateTime value)
            {
                return new MColor(value);
            }

            public static implicit operator MColor(Color value)
            {
                return new MColor(value);
            }


            public static implicit operator Color(MColor value)
            {
                return value.csColor;
            }


            /// <summary>
            /// The int form of a colour is whatever its MInt conversion yields. The operators below
            /// are built on it.
            /// </summary>
            public static implicit operator int (MColor value)
            {
                return ((MInt)value).csInt;
            }


            public static bool operator == (MColor v1, MDouble v2)
            {
                // Before comparing, the right operand is turned into MInt and back into MDouble,
                // so it is compared at MInt precision rather than as the original double.
                return (bool)((MInt)v1 == (MDouble)(MInt)v2);
            }

            public static bool operator != (MColor v1, MDouble v2)
            {
                return (bool)((MInt)v1 != (MDouble)(MInt)v2);
            }

            public static bool operator > (MColor v1, MDouble v2)
            {
                return (bool)((MInt)v1 > (MDouble)(MInt)v2);
            }

            public static bool operator < (MColor v1, MDouble v2)
            {
                return (bool)((MInt)v1 < (MDouble)(MInt)v2);
            }

            public static bool operator >= (MColor v1, MDouble v2)
            {
                return (bool)((MInt)v1 >= (MDouble)(MInt)v2);
            }

            public static bool operator <= (MColor v1, MDouble v2)
            {
                return (bool)((MInt)v1 <= (MDouble)(MInt)v2);
            }



            public static double operator + (MColor v1, MDouble v2)
            {
                // Arithmetic uses the same MInt round trip on both sides and returns a plain
                // double, not an MColor.
                return (double)(MDouble)((MInt)v1 + (MDouble)(MInt)v2);
            }

            public static double operator - (MColor v1, MDouble v2)
            {
                return (double)(MDouble)((MInt)v1 - (MDouble)(MInt)v2);
            }

            public static double operator - (MColor v1)
            {
                return (double)(MDouble)(-(MInt)v1);
            }

            public static double operator * (MColor v1, MDouble v2)
            {
                return (double)(MDouble)((MInt)v1 * (MDouble)(MInt)v2);
            }

            public static double operator / (MColor v1, MDouble v2)
            {
                return (double)(MDouble)((MInt)v1 / (MDouble)(MInt)v2);
            }

            public static int operator % (MColor v1, MInt v2)
            {
                // Both sides are MInt, so the remainder is the integer remainder of the colour's
                // int form.
                return (MInt)v1 % v2;
            }

            public static MColor operator ++ (MColor v1)
            {
                // The incremented int goes back through MColor(int), which replaces the top byte
                // with alpha 255. Any carry past bit 23 is therefore lost.
                int v = v1;
                v += 1;
                return (MColor)v;
            }

            public static MColor operator -- (MColor v1)
            {
                int v = v1;
                v -= 1;
                return (MColor)v;
            }

            public static bool operator ! (MColor v1)
            {
                return !(MInt)v1;
            }

            /// <summary>
            /// true and false let an MColor stand in if, &amp;&amp; and ||. A colour is false only
            /// when its int form is 0.
            /// </summary>
            public static bool operator true (MColor v1)
            {
                return (int)v1 != 0;
            }

            public static bool operator false (MColor v1)
            {
                return (int)v1 == 0;
            }

            /// <summary>
            /// ~, &gt;&gt; and &lt;&lt; act on the int form and return an int, not an MColor.
            /// </summary>
            public static int operator ~ (MColor v1)
            {
                return ~(int)v1;
            }

            public static int operator >> (MColor v1, int v2)
            {
                return (int)v1 >> v2;
            }

            public static int operator << (MColor v1, int v2)
            {
                return (int)v1 << v2;
            }

            /// <summary>
            /// Compares only the RGB bits, ignoring alpha and the colour's name. A half-transparent
            /// red therefore equals opaque red, while Color's own equality would also compare alpha
            /// and name.
            /// </summary>
            public static bool Equals(Color c1, Color c2)
            {
                return ((c1.ToArgb() & 0xffffff) == (c2.ToArgb() & 0xffffff));
            }

            public override int GetHashCode()
            {
                return csColor.GetHashCode();
            }

            public override bool Equals(Object obj)
            {
                // Only a boxed MColor can match. A bare Color or any other type gives false.
                if (obj is MColor)
                {
                    MColor v = (MColor)obj;
                    return Equals(this.csColor, v.csColor);
                }

                return false;
            }

            public override string ToString()
            {
                // Gives decimal "R,G,B" with alpha left out, for example "255,128,0".
                return String.Format("{0},{1},{2}", (int)csColor.R, (int)csColor.G, (int)csColor.B);
            }

            public int CompareTo(MColor value)
            {
                // Orders by the full ARGB value as a signed int. Every opaque colour is negative,
                // so any colour with alpha below 128 sorts after all opaque ones. Among opaque
                // colours, the order follows the RGB value.
                return this.csColor.ToArgb().CompareTo(value.csColor.ToArgb());
            }
        
        }












        public partial struct MDateTime : MValue
        {
            public DateTime csDatetime;
            internal static readonly DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // Reference time (year 1970).

            public MDateTime(int c)
            {
                // Negative counts land before 1970. AddSeconds throws ArgumentOutOfRangeException
                // if the result leaves DateTime's range.
                csDatetime = origin.AddSeconds(c);
            }

            public MDateTime(double d)
            {
                csDatetime = origin.AddSeconds(d);
            }

            public MDateTime(DateTime d)
            {
                // The value is stored as given, including its Kind, so a local or unspecified time
                // is not converted to UTC like the origin.
                csDatetime = d;
            }

            /// <summary>
            /// A flag is 1 or 0 seconds after the origin, a colour its RGB value in seconds.
            /// </summary>
            public MDateTime(MBool b) : this(b.csBool ? 1 : 0)
            {
            }

            public MDateTime(bool b) : this(b ? 1 : 0)
            {
            }

            /// <summary>
            /// The colour's 24-bit RGB value becomes a second count. For example, white is 16777215
            /// seconds, about 194 days after the origin.
            /// </summary>
            public MDateTime(System.Drawing.Color c) : this(MColor.color2int(c))
            {
            }
        }
    }

}
