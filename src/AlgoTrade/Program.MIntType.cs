/*
 * Static forwarders cast a loosely typed function object to IAlgoTradeFunction, or to
 * AlgoTradeBaseFunction for SetProgramCaller, and pass on requests for price series, executor
 * queries, timer settings and drop positions. The MInt and MDouble script value structs wrap an
 * int and a double and carry implicit conversions to and from each other, bool and MBool, dates
 * and colors, so script expressions can mix these types freely. Mixed MInt and MDouble arithmetic
 * and comparisons widen the int to double and return MDouble or MBool. A date becomes whole
 * seconds since MDateTime.origin as an MInt, but ticks since DateTime.MinValue as an MDouble.
 * Every member carries NoInlining, which keeps the JIT from inlining it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using AlgoTrade.BaseFunction;
using AlgoTrade.Interface;

namespace AlgoTrade
{
    public abstract partial class Program
    {
		/// <summary>
		/// Each forwarder casts without checking, so an object that does not implement the
		/// interface throws InvalidCastException, and null survives the cast only to throw
		/// NullReferenceException on the member access.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CallClose(object function)
		{
			// The property is handed back typed as object, so the caller must cast it to the type
			// it expects.
			return ((IAlgoTradeFunction)function).Close;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CallHigh(object function)
		{
			return ((IAlgoTradeFunction)function).High;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CallLow(object function)
		{
			return ((IAlgoTradeFunction)function).Low;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CallVolume(object function)
		{
			return ((IAlgoTradeFunction)function).Volume;
		}

		/// <summary>
		/// The cast is to the concrete AlgoTradeBaseFunction rather than the interface, so only
		/// objects deriving from that class are accepted here, and program must be a Program.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallSetProgramCaller(object function, object program)
		{
			((AlgoTradeBaseFunction)function).SetProgramCaller((Program)program);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallHideTestStudy(object function, MBool hide)
		{
			((IAlgoTradeFunction)function).HideTestStudy(hide);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallGetPeriod(object function)
		{
			return ((IAlgoTradeFunction)function).GetPeriod();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MBool CallReloadCachedQuote(object function)
		{
			return ((IAlgoTradeFunction)function).ReloadCachedQuote();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MString CallGetProductDesc(object function)
		{
			return ((IAlgoTradeFunction)function).GetProductDesc();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallGetExecutorBarsCount(object function)
		{
			return ((IAlgoTradeFunction)function).GetExecutorBarsCount();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MString CallGetExecutorAlgoName(object function)
		{
			return ((IAlgoTradeFunction)function).GetExecutorAlgoName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallGetExecutorByStudy(object function, MString name)
		{
			return ((IAlgoTradeFunction)function).GetExecutorByStudy(name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallGetExecutorFirstVisibleBar(object function)
		{
			return ((IAlgoTradeFunction)function).GetExecutorFirstVisibleBar();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallGetExecutorHandle(object function, MString product, MInt period)
		{
			return ((IAlgoTradeFunction)function).GetExecutorHandle(product, period);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MBool CallIsExecutorVisible(object function, MInt index)
		{
			return ((IAlgoTradeFunction)function).IsExecutorVisible(index);
		}

		/// <summary>
		/// The forwarders for drop position and time call the interface methods that carry the
		/// _NotSupport suffix and return whatever those give back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallWindowOnDropped(object function)
		{
			return ((IAlgoTradeFunction)function).WindowOnDropped_NotSupport();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MDouble CallWindowPriceOnDropped(object function)
		{
			return ((IAlgoTradeFunction)function).WindowPriceOnDropped_NotSupport();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallRefreshExecutor(object function)
		{
			((IAlgoTradeFunction)function).RefreshExecutor();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MDateTime CallWindowTimeOnDropped(object function)
		{
			return ((IAlgoTradeFunction)function).WindowTimeOnDropped_NotSupport();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallGetExecutorStudyCount(object function)
		{
			return ((IAlgoTradeFunction)function).GetExecutorStudyCount();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallWindowXOnDropped(object function)
		{
			return ((IAlgoTradeFunction)function).WindowXOnDropped_NotSupport();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MInt CallWindowYOnDropped(object function)
		{
			return ((IAlgoTradeFunction)function).WindowYOnDropped_NotSupport();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long CallGetTimerDuration(object function)
		{
			return ((IAlgoTradeFunction)function).GetTimerDuration();
		}

		/// <summary>
		/// Both arguments reach SetTimer unchanged; isSubscribe and duration are not checked here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallSetTimer(object function, bool isSubscribe, long duration)
		{
			((IAlgoTradeFunction)function).SetTimer(isSubscribe, duration);
		}

		/// <summary>
		/// Marks the script value types (MInt, MDouble, MBool, MString, MColor, MDateTime), the
		/// only field types offered as input parameters.
		/// </summary>
		public interface MValue
		{
		}

		/// <summary>
		/// Holds a single public int, csInt, so default(MInt) is 0; the mixed operators below all
		/// take an MInt on the left and an MDouble on the right.
		/// </summary>
		public struct MInt : MValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(int value)
			{
				return new MInt(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator int(MInt value)
			{
				return value.csInt;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(MBool value)
			{
				return new MInt(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(bool value)
			{
				return new MInt(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(MDouble value)
			{
				return new MInt(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(double value)
			{
				return new MInt(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(MDateTime value)
			{
				return new MInt(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(global::System.DateTime value)
			{
				return new MInt(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(MColor value)
			{
				return new MInt(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MInt(global::System.Drawing.Color value)
			{
				return new MInt(value);
			}

			/// <summary>
			/// csInt is widened to double before comparing, so MInt 3 == MDouble 3.0 gives true and
			/// MInt 3 &lt; MDouble 3.5 gives true; the bool is turned into MBool by a conversion
			/// declared in MBool.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MBool operator ==(MInt v1, MDouble v2)
			{
				return (MBool)(v1.csInt == v2.csDouble);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MBool operator !=(MInt v1, MDouble v2)
			{
				// Built as the negation of ==, so a NaN operand makes == false and != true.
				return (MBool)(!(v1.csInt == v2.csDouble));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MBool operator >(MInt v1, MDouble v2)
			{
				return (MBool)(v1.csInt > v2.csDouble);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MBool operator <(MInt v1, MDouble v2)
			{
				return (MBool)(v1.csInt < v2.csDouble);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MBool operator >=(MInt v1, MDouble v2)
			{
				return (MBool)(v1.csInt >= v2.csDouble);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MBool operator <=(MInt v1, MDouble v2)
			{
				return (MBool)(v1.csInt <= v2.csDouble);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MDouble operator +(MInt v1, MDouble v2)
			{
				return (MDouble)(v1.csInt + v2.csDouble);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MDouble operator -(MInt v1, MDouble v2)
			{
				return (MDouble)(v1.csInt - v2.csDouble);
			}

			/// <summary>
			/// Negation is done on the int and only then widened, so MInt 5 becomes MDouble -5.0;
			/// the result is an MDouble, not an MInt.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MDouble operator -(MInt v1)
			{
				return (MDouble)(-v1.csInt);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MDouble operator *(MInt v1, MDouble v2)
			{
				return (MDouble)(v1.csInt * v2.csDouble);
			}

			/// <summary>
			/// Division happens in double, so MInt 7 / MDouble 2 gives 3.5, and a zero divisor
			/// gives infinity or NaN instead of throwing.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MDouble operator /(MInt v1, MDouble v2)
			{
				return (MDouble)(v1.csInt / v2.csDouble);
			}

			/// <summary>
			/// Only % stays in integers and returns a plain int; a zero divisor throws
			/// DivideByZeroException.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static int operator %(MInt v1, MInt v2)
			{
				return v1.csInt % v2.csInt;
			}

			/// <summary>
			/// v1 is a copy, so changing it here does not touch the caller's variable; C# stores
			/// the returned value back into the operand of ++ or --.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MInt operator ++(MInt v1)
			{
				v1.csInt = v1.csInt + 1;
				return v1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MInt operator --(MInt v1)
			{
				v1.csInt = v1.csInt - 1;
				return v1;
			}

			/// <summary>
			/// The MInt is first converted to MBool by MBool's own conversion, and then its csBool
			/// is inverted.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static bool operator !(MInt v1)
			{
				return !((MBool)v1).csBool;
			}

			/// <summary>
			/// Together with false and the MInt-returning &amp; and |, this lets MInt values be
			/// used in if and while and with &amp;&amp; and ||; x &amp;&amp; y yields x &amp; y
			/// when x is nonzero, so MInt 2 &amp;&amp; MInt 1 yields 0, which is false.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static bool operator true(MInt v1)
			{
				return !(v1.csInt == 0);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static bool operator false(MInt v1)
			{
				return v1.csInt == 0;
			}

			/// <summary>
			/// ~, &gt;&gt;, &lt;&lt; and ^ return a plain int, which the implicit int-to-MInt
			/// conversion turns back into MInt where an MInt is needed.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static int operator ~(MInt v1)
			{
				return ~v1.csInt;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static int operator >>(MInt v1, int v2)
			{
				return v1.csInt >> v2;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static int operator <<(MInt v1, int v2)
			{
				return v1.csInt << v2;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MInt operator &(MInt v1, MInt v2)
			{
				return (MInt)(v1.csInt & v2.csInt);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MInt operator |(MInt v1, MInt v2)
			{
				return (MInt)(v1.csInt | v2.csInt);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static int operator ^(MInt v1, MInt v2)
			{
				return v1.csInt ^ v2.csInt;
			}

			/// <summary>
			/// Both fall back to the ValueType defaults, which depend only on the csInt field;
			/// Equals is true only for a boxed MInt holding the same csInt.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override bool Equals(object obj)
			{
				return base.Equals(obj);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override string ToString()
			{
				return csInt.ToString();
			}

			/// <summary>
			/// Returns a negative, zero or positive number, following int.CompareTo on the wrapped
			/// values.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public int CompareTo(MInt value)
			{
				return csInt.CompareTo(value.csInt);
			}

			/// <summary>
			/// csInt is public and writable; Value only reads it.
			/// </summary>
			public int csInt;
			public int Value
			{
				get { return csInt; }
			}

			/// <summary>
			/// Returns its argument, but the implicit conversions run first, so Eval(3.7) yields 3
			/// through the double constructor.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static MInt Eval(MInt value)
			{
				return value;
			}

			/// <summary>
			/// This is an unboxing cast: only a boxed int works, and a boxed long or double throws
			/// InvalidCastException.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(object o)
			{
				csInt = (int)o;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(int i)
			{
				csInt = i;
			}

			/// <summary>
			/// A long is cut to its low 32 bits, as the C# cast does.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(long l)
			{
				csInt = (int)l;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(MDouble d)
			{
				// The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
				csInt = (int)d.csDouble;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(double d)
			{
				csInt = (int)d;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(MBool b)
			{
				csInt = b.csBool ? 1 : 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(bool b)
			{
				csInt = b ? 1 : 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(MDateTime d)
			{
				// Counts whole seconds from MDateTime.origin, dropping fractions, so a time 90.5
				// seconds after origin gives 90 and times before origin give negative values.
				global::System.TimeSpan a = d.csDatetime - Program.MDateTime.origin;
				csInt = (int)a.TotalSeconds;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(global::System.DateTime d)
			{
				global::System.TimeSpan a = d - Program.MDateTime.origin;
				csInt = (int)a.TotalSeconds;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(MColor c)
			{
				// The packing of the color into an int is left to MColor.color2int.
				csInt = Program.MColor.color2int(c.csColor);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MInt(global::System.Drawing.Color c)
			{
				csInt = Program.MColor.color2int(c);
			}
		}

		public partial struct MDouble : MValue
		{
			/// <summary>
			/// This part of MDouble holds the wrapped double together with its constructors and
			/// conversions; the arithmetic mixing it with MInt is declared in MInt above.
			/// </summary>
			public double csDouble;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(object o)
			{
				// Unboxes, so only a boxed double works; a boxed int or float throws
				// InvalidCastException.
				csDouble = (double)o;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(MInt i)
			{
				csDouble = i.csInt;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(int i)
			{
				csDouble = i;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(double d)
			{
				csDouble = d;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(MBool b)
			{
				csDouble = b.csBool ? 1 : 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(bool b)
			{
				csDouble = b ? 1 : 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(MDateTime d)
			{
				// Because DateTime.MinValue is tick zero, this equals d.Ticks in 100-nanosecond
				// units rather than the seconds MInt uses, and tick counts above 2^53 cannot all
				// be held exactly in a double, so nearby ticks may round to the same value.
				global::System.TimeSpan a = d.csDatetime - global::System.DateTime.MinValue;
				csDouble = a.Ticks;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(global::System.DateTime d)
			{
				global::System.TimeSpan a = d - global::System.DateTime.MinValue;
				csDouble = a.Ticks;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(MColor c)
			{
				csDouble = Program.MColor.color2int(c.csColor);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(global::System.Drawing.Color c)
			{
				csDouble = Program.MColor.color2int(c);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MDouble(decimal d)
			{
				// A decimal with more significant digits than a double holds is rounded.
				csDouble = (double)d;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MDouble(MInt value)
			{
				return new MDouble(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MDouble(int value)
			{
				return new MDouble(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MDouble(MBool value)
			{
				return new MDouble(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MDouble(bool value)
			{
				return new MDouble(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator MDouble(double value)
			{
				return new MDouble(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator double(MDouble value)
			{
				return value.csDouble;
			}

			/// <summary>
			/// Goes through MInt's conversion from MDouble, which truncates, so this implicit
			/// conversion turns MDouble 3.9 into 3.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator int(MDouble value)
			{
				return ((MInt)value).csInt;
			}

			/// <summary>
			/// The double-to-decimal cast throws OverflowException for NaN, infinity, or magnitudes
			/// beyond the decimal range.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static implicit operator decimal(MDouble value)
			{
				return (decimal)value.csDouble;
			}
		}
    }
}
