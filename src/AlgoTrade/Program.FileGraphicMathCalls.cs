/*
 * Static forwarding helpers inside the partial Program class cover chart-study styling, server and
 * local time, date parts, file handles, named global variables, chart graphics, historical bar
 * data, host-provided names, and System.Math and Random wrappers. Most helpers take the host API
 * as a plain object, cast it to IAlgoTradeFunction on each call and pass their arguments through
 * unchanged, so the object behind functions decides all validation and results. The rest convert
 * between the M-types and CLR types or apply one operator, so those types' own conversions and
 * operators set the semantics. No helper keeps state of its own, and any required call order, such
 * as for file handles, belongs to the host object. Every helper is marked NoInlining, which keeps
 * each one as its own method frame instead of letting the JIT merge its body into callers.
 */
using System;
using System.Runtime.CompilerServices;

using AlgoTrade.Interface;

#pragma warning disable 162, 693, 219

namespace AlgoTrade
{
    abstract public partial class Program
    {
        /// <summary>
        /// A null functions passes the cast and then throws NullReferenceException at the call,
        /// while an object that does not implement IAlgoTradeFunction throws InvalidCastException.
        /// The same two failures apply to every helper here that takes functions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetLevelStyle(object functions, MInt draw_style, MInt line_width, MColor clr)
        { 
((IAlgoTradeFunction)functions).SetLevelStyle(draw_style, line_width, clr); 
        }


        
        /// <summary>
        /// Valid level indexes are set by the host; nothing is range-checked before forwarding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetLevelValue(object functions, MInt level, MDouble value)
        { 
((IAlgoTradeFunction)functions).SetLevelValue(level, value); 
        }


        
        /// <summary>
        /// Returns the host's result as a plain bool, not MBool, unlike the file, global-variable
        /// and graphic helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CallSetStudyDouble(object functions, MInt prop_id, MDouble prop_value)
        { 
return ((IAlgoTradeFunction)functions).SetStudyDouble(prop_id, prop_value); 
        }


        
        /// <summary>
        /// prop_id and prop_modifier are both MInt, so swapping them still compiles; keep the order
        /// (id, modifier, value) to match the interface overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CallSetStudyDouble(object functions, MInt prop_id, MInt prop_modifier, MDouble prop_value)
        { 
return ((IAlgoTradeFunction)functions).SetStudyDouble(prop_id, prop_modifier, prop_value); 
        }


        
        /// <summary>
        /// Integer counterpart of CallSetStudyDouble; the host reports success as a plain bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CallSetStudyInteger(object functions, MInt prop_id, MInt prop_value)
        { 
return ((IAlgoTradeFunction)functions).SetStudyInteger(prop_id, prop_value); 
        }


        
        /// <summary>
        /// Same argument-order rule as the double overload: three adjacent MInt values can be
        /// swapped without a compile error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CallSetStudyInteger(object functions, MInt prop_id, MInt prop_modifier, MInt prop_value)
        { 
return ((IAlgoTradeFunction)functions).SetStudyInteger(prop_id, prop_modifier, prop_value); 
        }


        
        /// <summary>
        /// String counterpart; prop_value is forwarded as the MString wrapper, not converted to
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CallSetStudyString(object functions, MInt prop_id, MString prop_value)
        { 
return ((IAlgoTradeFunction)functions).SetStudyString(prop_id, prop_value); 
        }


        
        /// <summary>
        /// Modifier overload for string properties, forwarded in (id, modifier, value) order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CallSetStudyString(object functions, MInt prop_id, MInt prop_modifier, MString prop_value)
        { 
return ((IAlgoTradeFunction)functions).SetStudyString(prop_id, prop_modifier, prop_value); 
        }


        
        /// <summary>
        /// Reads the host clock at call time, so two calls can differ; capture one result and pass
        /// it to the date-part helpers when several parts must agree, e.g. hour and minute near a
        /// minute boundary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime CallGetServerTimeNow(object functions)
        { 
return ((IAlgoTradeFunction)functions).GetServerTimeNow(); 
        }


        
        /// <summary>
        /// Local-clock counterpart; it is a separate host call, so its value is not derived from
        /// CallGetServerTimeNow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime CallGetLocalTimeNow(object functions)
        { 
return ((IAlgoTradeFunction)functions).GetLocalTimeNow(); 
        }


        
        /// <summary>
        /// Forwards to Program's static GetYear; taking no functions argument, it needs no host
        /// object and cannot hit the cast failures above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetYear(MDateTime date)
        { 
return GetYear(date); 
        }


        
        /// <summary>
        /// Month numbering is whatever GetMonth returns; this helper adds no offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetMonth(MDateTime date)
        { 
return GetMonth(date); 
        }


        
        /// <summary>
        /// Forwards to GetDayOfMonth unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetDayOfMonth(MDateTime date)
        { 
return GetDayOfMonth(date); 
        }


        
        /// <summary>
        /// The numbering of weekdays comes from GetDayOfWeek; nothing is remapped here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetDayOfWeek(MDateTime date)
        { 
return GetDayOfWeek(date); 
        }


        
        /// <summary>
        /// Forwards to GetDayOfYear unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetDayOfYear(MDateTime date)
        { 
return GetDayOfYear(date); 
        }


        
        /// <summary>
        /// Hour, minute and second helpers each read one MDateTime, so taking them from one
        /// captured value keeps them consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetHour(MDateTime time)
        { 
return GetHour(time); 
        }


        
        /// <summary>
        /// Forwards to GetMinute unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetMinute(MDateTime time)
        { 
return GetMinute(time); 
        }


        
        /// <summary>
        /// Forwards to GetSecond unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetSecond(MDateTime time)
        { 
return GetSecond(time); 
        }


        
        /// <summary>
        /// File helpers take an MInt handle issued by the host; whether a handle is open or valid
        /// is checked only by the host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallFileSize(object functions, MInt handle)
        { 
return ((IAlgoTradeFunction)functions).FileSize(handle); 
        }


        
        /// <summary>
        /// Pairs with CallFileSeek: the position reported here is in whatever units the host uses
        /// for offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallFileCurrentPosition(object functions, MInt handle)
        { 
return ((IAlgoTradeFunction)functions).FileCurrentPosition(handle); 
        }


        
        /// <summary>
        /// offset and origin are adjacent MInt parameters, so passing them reversed compiles
        /// silently; keep (handle, offset, origin).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallFileSeek(object functions, MInt handle, MInt offset, MInt origin)
        { 
return ((IAlgoTradeFunction)functions).FileSeek(handle, offset, origin); 
        }


        
        /// <summary>
        /// array arrives as object and is cast to System.Array: null passes through as null, while
        /// a non-array throws InvalidCastException before the host is reached. start and count are
        /// not checked against the array length here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallFileReadToArray(object functions, MInt handle, object array, MInt start, MInt count)
        { 
return ((IAlgoTradeFunction)functions).FileReadToArray(handle, (Array)array, start, count); 
        }


        
        /// <summary>
        /// Reads one value per call from the handle's current position; the host decides what an
        /// unparsable field yields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallFileCSVReadDouble(object functions, MInt handle)
        { 
return ((IAlgoTradeFunction)functions).FileCSVReadDouble(handle); 
        }


        
        /// <summary>
        /// Can be polled between CallFileCSVReadDouble reads to detect a row boundary; the result
        /// is the host's MBool unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallFileIsEndOfLine(object functions, MInt handle)
        { 
return ((IAlgoTradeFunction)functions).FileIsEndOfLine(handle); 
        }


        
        /// <summary>
        /// Separate from the end-of-line check; a position can be at a line end without being at
        /// the file end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallFileIsEndOfFile(object functions, MInt handle)
        { 
return ((IAlgoTradeFunction)functions).FileIsEndOfFile(handle); 
        }


        
        /// <summary>
        /// Same Array cast rule as CallFileReadToArray: a non-array object throws before any write
        /// reaches the host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallFileWriteArray(object functions, MInt handle, object array, MInt start, MInt count)
        { 
return ((IAlgoTradeFunction)functions).FileWriteArray(handle, (Array)array, start, count); 
        }


        
        /// <summary>
        /// length is forwarded as given; how it limits or pads the written string is the host's
        /// rule.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallFileWriteString(object functions, MInt handle, MString value, MInt length)
        { 
return ((IAlgoTradeFunction)functions).FileWriteString(handle, value, length); 
        }


        
        /// <summary>
        /// Returns nothing, so a failed flush cannot be seen through this helper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallFileFlush(object functions, MInt handle)
        { 
((IAlgoTradeFunction)functions).FileFlush(handle); 
        }


        
        /// <summary>
        /// Also returns nothing; a handle used after this call is judged only by the host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallFileClose(object functions, MInt handle)
        { 
((IAlgoTradeFunction)functions).FileClose(handle); 
        }


        
        /// <summary>
        /// Works by file name rather than handle and reports no result, so success cannot be
        /// checked here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallFileDelete(object functions, MString filename)
        { 
((IAlgoTradeFunction)functions).FileDelete(filename); 
        }


        
        /// <summary>
        /// Existence check by name; pair with CallGetGlobalVar, whose result for a missing name is
        /// the host's choice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallCheckGlobalVar(object functions, MString name)
        { 
return ((IAlgoTradeFunction)functions).CheckGlobalVar(name); 
        }


        
        /// <summary>
        /// Returns the host's MBool for the removal unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallRemoveGlobalVar(object functions, MString name)
        { 
return ((IAlgoTradeFunction)functions).RemoveGlobalVar(name); 
        }


        
        /// <summary>
        /// Global variables hold MDouble values only; strings or integers must be stored as doubles
        /// by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetGlobalVar(object functions, MString name)
        { 
return ((IAlgoTradeFunction)functions).GetGlobalVar(name); 
        }


        
        /// <summary>
        /// Name lookup by position; which indexes are valid is set by the host, with
        /// CallGetGlobalVarsCount giving the count it reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetGlobalVarName(object functions, MInt index)
        { 
return ((IAlgoTradeFunction)functions).GetGlobalVarName(index); 
        }


        
        /// <summary>
        /// The result type is MDateTime as declared by the interface method, not a bool or the
        /// stored value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime CallSetGlobalVar(object functions, MString name, MDouble value)
        { 
return ((IAlgoTradeFunction)functions).SetGlobalVar(name, value); 
        }


        
        /// <summary>
        /// value and check_value are both MDouble, so a swap compiles; keep (name, value,
        /// check_value) so the host compares against the right one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetGlobalVarIf(object functions, MString name, MDouble value, MDouble check_value)
        { 
return ((IAlgoTradeFunction)functions).SetGlobalVarIf(name, value, check_value); 
        }


        
        /// <summary>
        /// Count as reported by the host at call time; it can change between this call and later
        /// index lookups if other calls add or remove variables.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetGlobalVarsCount(object functions)
        { 
return ((IAlgoTradeFunction)functions).GetGlobalVarsCount(); 
        }


        
        /// <summary>
        /// Overload with an explicit chartID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallRemoveChartGraphic(object functions, MInt chartID, MString name)
        { 
return ((IAlgoTradeFunction)functions).RemoveChartGraphic(chartID, name); 
        }


        
        /// <summary>
        /// Calls the interface's own name-only overload rather than this class passing a chart id,
        /// so any default chart is chosen by the host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallRemoveChartGraphic(object functions, MString name)
        { 
return ((IAlgoTradeFunction)functions).RemoveChartGraphic(name); 
        }


        
        /// <summary>
        /// Forwards the name and returns the host's MString description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetChartGraphicDesc(object functions, MString name)
        { 
return ((IAlgoTradeFunction)functions).GetChartGraphicDesc(name); 
        }


        
        /// <summary>
        /// Chart-specific lookup; the MInt result and its not-found value come from the host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallFindChartGraphic(object functions, MInt chartID, MString name)
        { 
return ((IAlgoTradeFunction)functions).FindChartGraphic(chartID, name); 
        }


        
        /// <summary>
        /// Name-only lookup, forwarded to the matching interface overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallFindChartGraphic(object functions, MString name)
        { 
return ((IAlgoTradeFunction)functions).FindChartGraphic(name); 
        }


        
        /// <summary>
        /// index selects which numeric attribute is read; its meaning is the host's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetChartGraphic(object functions, MString name, MInt index)
        { 
return ((IAlgoTradeFunction)functions).GetChartGraphic(name, index); 
        }


        
        /// <summary>
        /// index picks one level of the named object's descriptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetChartGraphicFiboDesc(object functions, MString name, MInt index)
        { 
return ((IAlgoTradeFunction)functions).GetChartGraphicFiboDesc(name, index); 
        }


        
        /// <summary>
        /// Converts a price on the named object to a bar index, as the host computes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetChartGraphicBarIndexByPrice(object functions, MString name, MDouble value)
        { 
return ((IAlgoTradeFunction)functions).GetChartGraphicBarIndexByPrice(name, value); 
        }


        
        /// <summary>
        /// Inverse direction of CallGetChartGraphicBarIndexByPrice: a bar shift in, a price out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetChartGraphicPriceByBarIndex(object functions, MString name, MInt shift)
        { 
return ((IAlgoTradeFunction)functions).GetChartGraphicPriceByBarIndex(name, shift); 
        }


        
        /// <summary>
        /// point selects which anchor of the object moves to the given time and price.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallMoveChartGraphic(object functions, MInt chartID, MString name, MInt point, MDateTime time, MDouble price)
        { 
return ((IAlgoTradeFunction)functions).MoveChartGraphic(chartID, name, point, time, price); 
        }


        
        /// <summary>
        /// Same move without a chart id, sent to the interface's shorter overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallMoveChartGraphic(object functions, MString name, MInt point, MDateTime time, MDouble price)
        { 
return ((IAlgoTradeFunction)functions).MoveChartGraphic(name, point, time, price); 
        }


        
        /// <summary>
        /// Index-based name lookup, the counterpart of CallFindChartGraphic by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetChartGraphicName(object functions, MInt index)
        { 
return ((IAlgoTradeFunction)functions).GetChartGraphicName(index); 
        }


        
        /// <summary>
        /// Sets one numeric attribute by index and returns the host's success flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetChartGraphicAttr(object functions, MString name, MInt index, MDouble value)
        { 
return ((IAlgoTradeFunction)functions).SetChartGraphicAttr(name, index, value); 
        }


        
        /// <summary>
        /// Writer matching CallGetChartGraphicFiboDesc; index and text are forwarded unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetChartGraphicFiboDesc(object functions, MString name, MInt index, MString text)
        { 
return ((IAlgoTradeFunction)functions).SetChartGraphicFiboDesc(name, index, text); 
        }


        
        /// <summary>
        /// Returns the type code the host assigns to the named object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetChartGraphicType(object functions, MString name)
        { 
return ((IAlgoTradeFunction)functions).GetChartGraphicType(name); 
        }


        
        /// <summary>
        /// Property setters come in pairs: without and with propModifier, each forwarded to the
        /// same-shaped interface overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetChartGraphicDouble(object functions, MInt chartID, MString name, MInt propID, MDouble propValue)
        { 
return ((IAlgoTradeFunction)functions).SetChartGraphicDouble(chartID, name, propID, propValue); 
        }


        
        /// <summary>
        /// propID and propModifier are adjacent MInt values; keep their order, since a swap
        /// compiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetChartGraphicDouble(object functions, MInt chartID, MString name, MInt propID, MInt propModifier, MDouble propValue)
        { 
return ((IAlgoTradeFunction)functions).SetChartGraphicDouble(chartID, name, propID, propModifier, propValue); 
        }


        
        /// <summary>
        /// Integer-valued property setter, without modifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetChartGraphicInteger(object functions, MInt chartID, MString name, MInt propID, MInt propValue)
        { 
return ((IAlgoTradeFunction)functions).SetChartGraphicInteger(chartID, name, propID, propValue); 
        }


        
        /// <summary>
        /// With a modifier here, three MInt values follow name, so ordering mistakes compile
        /// silently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetChartGraphicInteger(object functions, MInt chartID, MString name, MInt propID, MInt propModifier, MInt propValue)
        { 
return ((IAlgoTradeFunction)functions).SetChartGraphicInteger(chartID, name, propID, propModifier, propValue); 
        }


        
        /// <summary>
        /// String-valued property setter, without modifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetChartGraphicString(object functions, MInt chartID, MString name, MInt propID, MString propValue)
        { 
return ((IAlgoTradeFunction)functions).SetChartGraphicString(chartID, name, propID, propValue); 
        }


        
        /// <summary>
        /// Modifier overload for string properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool CallSetChartGraphicString(object functions, MInt chartID, MString name, MInt propID, MInt propModifier, MString propValue)
        { 
return ((IAlgoTradeFunction)functions).SetChartGraphicString(chartID, name, propID, propModifier, propValue); 
        }


        
        /// <summary>
        /// Uses MDouble's explicit conversion from int, so its rules for the value apply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble IntToMDouble(int value)
        { 
return (MDouble)value; 
        }


        
        /// <summary>
        /// Compares through the &gt; operator and conversions that MInt and MDouble define,
        /// returning the result as MBool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool IsGreater(MInt v1, MDouble v2)
        { 
return v1 > v2; 
        }


        
        /// <summary>
        /// Converts through MBool's explicit bool conversion, then negates, giving a plain bool
        /// usable in if or while.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsFalse(MBool v1)
        { 
return !(bool)v1; 
        }


        
        /// <summary>
        /// Less-than counterpart of IsGreater with the same operand types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool IsLess(MInt v1, MDouble v2)
        { 
return v1 < v2; 
        }


        
        /// <summary>
        /// Both operands are evaluated at the call site before this runs, so there is no
        /// short-circuit: a side effect in the second argument happens even when the first is
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MBool And(MBool v1, MBool v2)
        { 
return v1 & v2; 
        }


        
        /// <summary>
        /// Plain bool via MBool's explicit conversion, without negation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MBoolToBool(MBool value)
        { 
return (bool)value; 
        }


        
        /// <summary>
        /// The mapping from MInt to MDateTime is MDateTime's own conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime MIntToMDateTime(MInt value)
        { 
return (MDateTime)value; 
        }


        
        /// <summary>
        /// Uses MInt's conversion from System.DateTime; no time-zone adjustment is made here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt DateTimeToMInt(DateTime value)
        { 
return (MInt)value; 
        }


        
        /// <summary>
        /// Same target as MIntToMDateTime, starting from a CLR int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime IntToMDateTime(int value)
        { 
return (MDateTime)value; 
        }


        
        /// <summary>
        /// Result is typed object, so callers must cast back to string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object MStringToString(MString value)
        { 
return (string)value; 
        }


        
        /// <summary>
        /// Bar count for a product and period as the host reports it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetChartDataBars(object functions, MString product, MInt period)
        { 
return ((IAlgoTradeFunction)functions).GetChartDataBars(product, period); 
        }


        
        /// <summary>
        /// Range overload: counts bars between start and end, forwarded unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MInt CallGetChartDataBars(object functions, MString product, MInt period, MDateTime start, MDateTime end)
        { 
return ((IAlgoTradeFunction)functions).GetChartDataBars(product, period, start, end); 
        }


        
        /// <summary>
        /// Price accessors share (product, period, shift); shift picks the bar, with its direction
        /// and range set by the host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetChartDataClose(object functions, MString product, MInt period, MInt shift)
        { 
return ((IAlgoTradeFunction)functions).GetChartDataClose(product, period, shift); 
        }


        
        /// <summary>
        /// High price of the selected bar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetChartDataHigh(object functions, MString product, MInt period, MInt shift)
        { 
return ((IAlgoTradeFunction)functions).GetChartDataHigh(product, period, shift); 
        }


        
        /// <summary>
        /// Low price of the selected bar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetChartDataLow(object functions, MString product, MInt period, MInt shift)
        { 
return ((IAlgoTradeFunction)functions).GetChartDataLow(product, period, shift); 
        }


        
        /// <summary>
        /// Open price of the selected bar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetChartDataOpen(object functions, MString product, MInt period, MInt shift)
        { 
return ((IAlgoTradeFunction)functions).GetChartDataOpen(product, period, shift); 
        }


        
        /// <summary>
        /// Bar time rather than a price, returned as MDateTime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDateTime CallGetChartDataTime(object functions, MString product, MInt period, MInt shift)
        { 
return ((IAlgoTradeFunction)functions).GetChartDataTime(product, period, shift); 
        }


        
        /// <summary>
        /// Volume is returned as MDouble, not an integer type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MDouble CallGetChartDataVolume(object functions, MString product, MInt period, MInt shift)
        { 
return ((IAlgoTradeFunction)functions).GetChartDataVolume(product, period, shift); 
        }


        
        /// <summary>
        /// Math wrappers use double, not the M-types, so callers convert before and after. Abs of
        /// NaN stays NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathAbs(double value)
        { 
return Math.Abs(value); 
        }


        
        /// <summary>
        /// Inputs outside [-1, 1] yield NaN, not an exception; e.g. 1.5 gives NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathAcos(double value)
        { 
return Math.Acos(value); 
        }


        
        /// <summary>
        /// Same domain as Acos: 2.0 gives NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathAsin(double value)
        { 
return Math.Asin(value); 
        }


        
        /// <summary>
        /// Result lies in (-pi/2, pi/2), in radians.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathAtan(double value)
        { 
return Math.Atan(value); 
        }


        
        /// <summary>
        /// Rounds toward positive infinity: -1.5 gives -1, 1.2 gives 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathCeiling(double value)
        { 
return Math.Ceiling(value); 
        }


        
        /// <summary>
        /// Input is in radians.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathCos(double value)
        { 
return Math.Cos(value); 
        }


        
        /// <summary>
        /// Large inputs overflow to positive infinity rather than throwing, e.g. 1000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathExp(double value)
        { 
return Math.Exp(value); 
        }


        
        /// <summary>
        /// Rounds toward negative infinity: -1.5 gives -2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathFloor(double value)
        { 
return Math.Floor(value); 
        }


        
        /// <summary>
        /// Natural logarithm; 0 gives negative infinity and a negative input gives NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathLog(double value)
        { 
return Math.Log(value); 
        }


        
        /// <summary>
        /// If either argument is NaN the result is NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathMax(double x, double y)
        { 
return Math.Max(x, y); 
        }


        
        /// <summary>
        /// Same NaN rule as MathMax.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathMin(double x, double y)
        { 
return Math.Min(x, y); 
        }


        
        /// <summary>
        /// Math.Pow(0, 0) returns 1; a negative base with a fractional exponent gives NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathPow(double x, double y)
        { 
return Math.Pow(x, y); 
        }


        
        /// <summary>
        /// random must be a System.Random; the result lies in [0, maxValue), so 0 returns 0 and a
        /// negative maxValue throws ArgumentOutOfRangeException. The instance's state advances on
        /// each call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int RandomNext(object random, int maxValue)
        { 
return ((Random)random).Next(maxValue); 
        }


        
        /// <summary>
        /// Uses round-half-to-even: 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathRound(double value)
        { 
return Math.Round(value); 
        }


        
        /// <summary>
        /// Input is in radians.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathSin(double value)
        { 
return Math.Sin(value); 
        }


        
        /// <summary>
        /// Negative input gives NaN rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathSqrt(double value)
        { 
return Math.Sqrt(value); 
        }


        
        /// <summary>
        /// Input is in radians; near pi/2 the result is very large but finite.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathTan(double value)
        { 
return Math.Tan(value); 
        }


        
        /// <summary>
        /// Forwards to the host and returns its MString unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetCompanyName(object functions)
        { 
return ((IAlgoTradeFunction)functions).GetCompanyName(); 
        }


        
        /// <summary>
        /// Same pattern: the host supplies the string, nothing is computed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MString CallGetLanvibexName(object functions)
        { 
return ((IAlgoTradeFunction)functions).GetLanvibexName(); 
        }
    }
}
