/*
 * Gives the MDouble, MBool and MString value types their comparison, arithmetic, truth and
 * conversion operators. Each type wraps one CLR field (csDouble, csBool, csString) and does all
 * its work on that field. Values of other kinds, such as DateTime, Color, int and double, enter
 * these types through implicit conversions that call the matching constructor. MBool turns numbers
 * into truth by its own thresholds and converts back to a CLR bool implicitly, so an MBool result
 * can be used directly as a condition. Arithmetic that mixes MBool and MDouble sends both operands
 * through MInt and MDouble casts and returns a plain double.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace AlgoTrade {

public abstract partial class Program
{
    public partial struct MDouble : MValue   {
        /// <summary>
        /// The small whole numbers the hosts compare order commands against.
        /// </summary>
        public static readonly MDouble Zero = 0, One = 1, Two = 2, Three = 3, Four = 4, Five = 5, Six = 6, Seven = 7;
        /// <summary>
        /// Eval on each M type turns a CLR value into that type through its implicit conversions.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MDouble Eval( MDouble value )                     { return value; }
        /// <summary>
        /// Each implicit conversion here calls the MDouble constructor for the same argument type,
        /// so how a date or colour becomes a number is decided in that constructor, not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MDouble( MDateTime value )    { return new MDouble(value);}
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MDouble( DateTime value )      { return new MDouble(value);}
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MDouble( MColor value )        { return new MDouble(value);}
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MDouble( Color value )         { return new MDouble(value);}
        /// <summary>
        /// Comparisons work on the raw double, so any comparison with NaN gives false, including
        /// NaN == NaN, and != gives true.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator ==(MDouble v1, MDouble v2)         { return v1.csDouble == v2.csDouble; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator !=(MDouble v1, MDouble v2)         { return v1.csDouble != v2.csDouble; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator > (MDouble v1, MDouble v2)         { return v1.csDouble > v2.csDouble; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator < (MDouble v1, MDouble v2)         { return v1.csDouble < v2.csDouble; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator >=(MDouble v1, MDouble v2)         { return v1.csDouble >= v2.csDouble; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator <=(MDouble v1, MDouble v2)         { return v1.csDouble <= v2.csDouble; }
        /// <summary>
        /// Arithmetic follows IEEE rules on csDouble and casts the result back to MDouble, so
        /// dividing by Zero gives infinity or NaN rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MDouble operator +(MDouble v1, MDouble v2)      { return  (MDouble)( v1.csDouble + v2.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MDouble operator -(MDouble v1, MDouble v2)      { return (MDouble)( v1.csDouble - v2.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MDouble operator -(MDouble v1)                  { return (MDouble)( -v1.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MDouble operator *(MDouble v1, MDouble v2)      { return (MDouble)( v1.csDouble * v2.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MDouble operator /(MDouble v1, MDouble v2)      { return (MDouble)( v1.csDouble / v2.csDouble ); }
        /// <summary>
        /// v1 is a copy of the operand, so the caller's variable changes only through the
        /// assignment that the ++ expression makes; for example, x = 2 becomes 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MDouble operator ++(MDouble v1)                 { v1.csDouble = v1.csDouble + 1; return v1; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MDouble operator --(MDouble v1)                 { v1.csDouble = v1.csDouble - 1; return v1; }
        /// <summary>
        /// Negation uses the MBool conversion, not the operator true below, so !0.5 is true because
        /// 0.5 is under 1 in magnitude, !-1 is false, and !NaN is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator !(MDouble v1)                    { return !((MBool)v1).csBool; }
        /// <summary>
        /// Operators true and false count any nonzero value as true, so if (x) with x = 0.5 takes
        /// the true branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator true(MDouble v1)                 { return v1.csDouble != 0; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator false(MDouble v1)                { return v1.csDouble == 0; }
        /// <summary>
        /// Hashing and Equals(object) use the ValueType defaults, which compare the struct's fields
        /// and do not call the == operator above.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public override int GetHashCode()                            { return base.GetHashCode(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public override bool Equals(object obj)                      { return base.Equals(obj); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public override string ToString()                           { return this.csDouble.ToString(); }
        /// <summary>
        /// double.CompareTo places NaN below every number and treats it as equal to itself, so
        /// sorting by CompareTo still gives a total order where &lt; and == return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public int CompareTo(MDouble value)                          { return this.csDouble.CompareTo(value.csDouble); }
    }
    /// <summary>
    /// MBool holds one CLR bool, and its constructors decide what each source kind counts as true.
    /// </summary>
    public struct MBool : MValue    {
        public bool csBool;
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool Eval(MBool value)                        { return value; }
        /// <summary>
        /// Integers are true only when positive: 1 and 5 are true, while 0 and -1 are false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(MInt i)         { csBool = (i.csInt > 0) ? true : false; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(int i)          { csBool = (i > 0) ? true : false; }
        /// <summary>
        /// Doubles are true only when their magnitude is at least 1: 1.0 and -2.5 are true, 0.9 and
        /// -0.5 are false, and NaN is false because both comparisons fail.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(MDouble d)      { csBool = ((d.csDouble >= 1.0) || (d.csDouble <= -1.0)) ? true : false; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(double d)       { csBool = ((d >= 1.0) || (d <= -1.0)) ? true : false; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(bool b)         { csBool = b; }
        /// <summary>
        /// A date is true exactly when it equals MDateTime.origin, and every other date is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(MDateTime d)    { csBool = d.csDatetime.Equals(MDateTime.origin) ? true : false; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(DateTime d)     { csBool = d.Equals(MDateTime.origin) ? true : false; }
        /// <summary>
        /// A colour is true exactly when MColor.Equals matches it to MColor.origin.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(MColor c)       { csBool = MColor.Equals(c.csColor, MColor.origin) ? true : false; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MBool(Color c)        { csBool = MColor.Equals(c, MColor.origin) ? true : false; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(MInt value)            { return new MBool(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(int value)             { return new MBool(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(MDouble value)         { return new MBool(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(double value)          { return new MBool(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(bool value)            { return new MBool(value); }
        /// <summary>
        /// This conversion lets an MBool stand wherever a bool is expected, such as in if, while or
        /// the conditional operator.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator Boolean(MBool value)         { return value.csBool; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(MDateTime value)       { return new MBool(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(DateTime value)        { return new MBool(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(MColor value)          { return new MBool(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MBool(Color value)           { return new MBool(value); }
        /// <summary>
        /// Comparisons with an MDouble convert v1 to MDouble, compare the raw doubles and wrap the
        /// answer back into MBool.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator ==(MBool v1, MDouble v2)        { return (MBool)( ((MDouble)v1).csDouble == v2.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator !=(MBool v1, MDouble v2)        { return (MBool)( ((MDouble)v1).csDouble != v2.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator >(MBool v1, MDouble v2)         { return (MBool)( ((MDouble)v1).csDouble > v2.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator <(MBool v1, MDouble v2)         { return (MBool)( ((MDouble)v1).csDouble < v2.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator >=(MBool v1, MDouble v2)        { return (MBool)( ((MDouble)v1).csDouble >= v2.csDouble ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator <=(MBool v1, MDouble v2)        { return (MBool)( ((MDouble)v1).csDouble <= v2.csDouble ); }
        /// <summary>
        /// v1 becomes an MInt, and v2 becomes an MInt before it becomes an MDouble, so the sum
        /// depends on the MInt form of v2 rather than its raw double; the result is a plain double.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static double operator +(MBool v1, MDouble v2)        { return (double)( (MInt)v1 + (MDouble)(MInt)(v2) ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static double operator -(MBool v1, MDouble v2)        { return (double)( (MInt)v1 - (MDouble)(MInt)(v2) ); }
        /// <summary>
        /// Negation turns v1 into an MInt, negates it and passes it through MDouble to a double.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static double operator -(MBool v1)                    { return (double)(MDouble)( -(MInt)v1 ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static double operator *(MBool v1, MDouble v2)        { return (double)( (MInt)v1 * (MDouble)(MInt)(v2) ); }
        /// <summary>
        /// As with + and *, both sides first become MInt, so the divisor is the MInt form of v2.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static double operator /(MBool v1, MDouble v2)        { return (double)( (MInt)v1 / (MDouble)(MInt)(v2) ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator !(MBool v1)                     { return (MBool)( !v1.csBool ); }
        /// <summary>
        /// Operators true and false, together with &amp; and | returning MBool, let C# apply
        /// &amp;&amp; and || to MBool with short-circuiting: a &amp;&amp; b calls operator false on
        /// a and skips b when it reports false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator true(MBool v1)                  { return v1.csBool; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator false(MBool v1)                 { return !v1.csBool; }
        /// <summary>
        /// Both operands have already been evaluated when this runs, so short-circuiting happens
        /// only through &amp;&amp; and ||.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator &(MBool v1, MBool v2)          { return (MBool)( v1.csBool && v2.csBool ); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MBool operator |(MBool v1, MBool v2)          { return (MBool)( v1.csBool || v2.csBool ); }
        /// <summary>
        /// Hashing and Equals(object) use the ValueType defaults over csBool and do not call the ==
        /// operators above.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public override int GetHashCode()                           { return base.GetHashCode(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public override bool Equals(object obj)                     { return base.Equals(obj); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public override string ToString()                           { return this.csBool.ToString(); }
        /// <summary>
        /// bool.CompareTo puts false before true, so false sorts first.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public int CompareTo(MBool value)                           { return this.csBool.CompareTo(value.csBool); }
    }
    public partial struct MString : MValue   {
        /// <summary>
        /// Holds the text, which stays null when the struct is built from a null string.
        /// </summary>
        public string csString;
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static MString Eval(MString value)                    { return value; }
        public string Value                                                                                           { get { return csString; } }
        /// <summary>
        /// Numbers use ToString() with the current culture, so 1.5 may become "1,5" under a culture
        /// whose decimal separator is a comma.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(MInt i)       { csString = i.csInt.ToString(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(int i)        { csString = i.ToString(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(MDouble d)    { csString = d.csDouble.ToString(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(double d)     { csString = d.ToString(); }
        /// <summary>
        /// Booleans become "1" or "0", not the "True" or "False" that bool.ToString gives.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(MBool b)      { csString = b.csBool ? "1" : "0"; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(bool b)       { csString = b ? "1" : "0"; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(string s)     { csString = s; }
        /// <summary>
        /// Dates become the seconds since MDateTime.origin, so a date one minute after origin gives
        /// "60", an earlier date gives a negative number, and parts of a second show as decimals.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(MDateTime d)  { csString = ((d.csDatetime - MDateTime.origin).TotalSeconds).ToString(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(DateTime d)   { csString = ((d - MDateTime.origin).TotalSeconds).ToString(); }
        /// <summary>
        /// Colours become the integer that MColor.color2int computes, written in decimal.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(MColor c)     { csString = MColor.color2int(c.csColor).ToString(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public MString(Color c)      { csString = MColor.color2int(c).ToString(); }
        /// <summary>
        /// These conversions let numbers and booleans be passed directly where an MString is
        /// expected, using the constructors above.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MString(MInt value)            { return new MString(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MString(int value)             { return new MString(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MString(MDouble value)         { return new MString(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MString(double value)          { return new MString(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MString(MBool value)           { return new MString(value); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static implicit operator MString(bool value)            { return new MString(value); }
    }
}
} //end of namespace AlgoTrade
