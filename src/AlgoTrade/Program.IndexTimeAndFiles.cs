/*
 * Exposes indicator index and level styling, study properties, clock reads, file I/O and named
 * global variables as members of the Program base. Nearly every member forwards its arguments
 * unchanged to the `function` object and returns its result, so results, handle checks and errors
 * all come from there. The date-part getters are static and read one field of the wrapped
 * `csDatetime`, and the GetAlgoStart group feeds them the server time read at the moment of the
 * call. File members share one integer handle, which FileOpen returns and the other File calls
 * take as their first argument. Where an argument is optional, its fixed default is filled in here
 * before forwarding.
 */
using System;
using System.Runtime.CompilerServices;

namespace AlgoTrade
{
public abstract partial class Program
{
  /// <summary>
  /// Each member carries NoInlining, so the JIT keeps every wrapper as its own call instead of
  /// folding it into the caller.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void SetIndexShift(MInt index, MInt shift) {
    function.SetIndexShift(index, shift);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void SetIndexStyle(MInt index, MInt type, MInt style, MInt width, MColor clr) {
    function.SetIndexStyle(index, type, style, width, clr);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void SetLevelStyle(MInt draw_style, MInt line_width, MColor clr) {
    function.SetLevelStyle(draw_style, line_width, clr);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void SetLevelValue(MInt level, MDouble value) {
    function.SetLevelValue(level, value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool SetStudyDouble(MInt prop_id, MDouble prop_value) {
    return function.SetStudyDouble(prop_id, prop_value);
  }

  /// <summary>
  /// The overload is chosen by argument count; this form passes the extra modifier through
  /// alongside the id, and the bool result is whatever `function` reports.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool SetStudyDouble(MInt prop_id, MInt prop_modifier, MDouble prop_value) {
    return function.SetStudyDouble(prop_id, prop_modifier, prop_value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool SetStudyInteger(MInt prop_id, MInt prop_value) {
    return function.SetStudyInteger(prop_id, prop_value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool SetStudyInteger(MInt prop_id, MInt prop_modifier, MInt prop_value) {
    return function.SetStudyInteger(prop_id, prop_modifier, prop_value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool SetStudyString(MInt prop_id, MString prop_value) {
    return function.SetStudyString(prop_id, prop_value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool SetStudyString(MInt prop_id, MInt prop_modifier, MString prop_value) {
    return function.SetStudyString(prop_id, prop_modifier, prop_value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MDateTime GetServerTimeNow() {
    return function.GetServerTimeNow();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MDateTime GetLocalTimeNow() {
    return function.GetLocalTimeNow();
  }

  /// <summary>
  /// Nothing is cached: the server clock is read on every call, so two calls can return different
  /// values. The year getter takes the MDateTime itself, while the other members of this group pass
  /// its `csDatetime` into the same static getters.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetAlgoStartYear() {
    return GetYear(GetServerTimeNow());
  }

  /// <summary>
  /// Reads the server clock again, independently of the other GetAlgoStart calls, so mixing parts
  /// from several calls can straddle a boundary such as midnight.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetAlgoStartMonth() {
    return GetMonth(GetServerTimeNow().csDatetime);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetAlgoStartDay() {
    return GetDayOfMonth(GetServerTimeNow().csDatetime);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetAlgoStartDayOfWeek() {
    return GetDayOfWeek(GetServerTimeNow().csDatetime);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetAlgoStartDayOfYear() {
    return GetDayOfYear(GetServerTimeNow().csDatetime);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetAlgoStartHour() {
    return GetHour(GetServerTimeNow().csDatetime);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetAlgoStartMinute() {
    return GetMinute(GetServerTimeNow().csDatetime);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetAlgoStartSecond() {
    return GetSecond(GetServerTimeNow().csDatetime);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static MInt GetYear(MDateTime date) {
    return date.csDatetime.Year;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static MInt GetMonth(MDateTime date) {
    return date.csDatetime.Month;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static MInt GetDayOfMonth(MDateTime date) {
    return date.csDatetime.Day;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static MInt GetDayOfWeek(MDateTime date) {
    // The DayOfWeek enum is cast to its number, with Sunday as 0 through Saturday as 6; for
    // example, a Wednesday yields 3.
    return (int)date.csDatetime.DayOfWeek;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static MInt GetDayOfYear(MDateTime date) {
    // DayOfYear counts from 1 (1 January) up to 365, or 366 in a leap year.
    return date.csDatetime.DayOfYear;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static MInt GetHour(MDateTime time) {
    // Hour is on the 24-hour clock, 0 to 23, so 3 PM yields 15.
    return time.csDatetime.Hour;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static MInt GetMinute(MDateTime time) {
    return time.csDatetime.Minute;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static MInt GetSecond(MDateTime time) {
    return time.csDatetime.Second;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileOpen(MString filename, MInt mode, char? delimiter = null) {
    // When no delimiter is given, a semicolon is passed, so `FileOpen(name, mode)` and
    // `FileOpen(name, mode, ';')` behave alike.
    return function.FileOpen(filename, mode, delimiter ?? ';');
  }

  /// <summary>
  /// The Obsolete attribute makes every call site produce a compiler warning; the call is still
  /// forwarded with the same semicolon default as FileOpen.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  [System.Obsolete]
  public MInt FileOpenHistory_NotSupport(MString filename, MInt mode, char? delimiter = null) {
    return function.FileOpenHistory_NotSupport(filename, mode, delimiter ?? ';');
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileSize(MInt handle) {
    return function.FileSize(handle);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileCurrentPosition(MInt handle) {
    return function.FileCurrentPosition(handle);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MBool FileSeek(MInt handle, MInt offset, MInt origin) {
    return function.FileSeek(handle, offset, origin);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileReadToArray(MInt handle, Array array, MInt start, MInt count) {
    return function.FileReadToArray(handle, array, start, count);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MDouble FileReadDouble(MInt handle, MInt? size = null) {
    // With no size given, 8 is passed, which matches the byte width of a C# double.
    return function.FileReadDouble(handle, size ?? 8);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileReadInt(MInt handle, MInt? size = null) {
    // With no size given, 4 is passed, which matches the byte width of a C# int.
    return function.FileReadInt(handle, size ?? 4);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MDouble FileCSVReadDouble(MInt handle) {
    return function.FileCSVReadDouble(handle);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MString FileReadString(MInt handle, MInt? length = null) {
    // With no length given, 0 is forwarded; how `function` reads that is left to it.
    return function.FileReadString(handle, length ?? 0);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MBool FileIsEndOfLine(MInt handle) {
    return function.FileIsEndOfLine(handle);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MBool FileIsEndOfFile(MInt handle) {
    return function.FileIsEndOfFile(handle);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileWriteToCSV(MInt handle, params MString[] strings) {
    // The params array collects any number of string arguments, and an empty call still forwards
    // an empty array.
    return function.FileWriteToCSV(handle, strings);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileWriteArray(MInt handle, Array array, MInt start, MInt count) {
    return function.FileWriteArray(handle, array, start, count);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileWriteDouble(MInt handle, MDouble value, MInt? size = null) {
    return function.FileWriteDouble(handle, value, size ?? 8);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileWriteInt(MInt handle, MInt value, MInt? size = null) {
    return function.FileWriteInt(handle, value, size ?? 4);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt FileWriteString(MInt handle, MString value, MInt length) {
    // Unlike the read side, length has no default, so every caller must give it.
    return function.FileWriteString(handle, value, length);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void FileFlush(MInt handle) {
    function.FileFlush(handle);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void FileClose(MInt handle) {
    function.FileClose(handle);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void FileDelete(MString filename) {
    function.FileDelete(filename);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MBool CheckGlobalVar(MString name) {
    return function.CheckGlobalVar(name);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MBool RemoveGlobalVar(MString name) {
    return function.RemoveGlobalVar(name);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MDouble GetGlobalVar(MString name) {
    return function.GetGlobalVar(name);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MString GetGlobalVarName(MInt index) {
    return function.GetGlobalVarName(index);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MDateTime SetGlobalVar(MString name, MDouble value) {
    // Setting a value returns an MDateTime rather than a bool, taken straight from `function`.
    return function.SetGlobalVar(name, value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MBool SetGlobalVarIf(MString name, MDouble value, MDouble check_value) {
    // The value and the check value are both forwarded, and the bool result is whatever `function`
    // reports for the conditional set.
    return function.SetGlobalVarIf(name, value, check_value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt RemoveAllGlobalVars(MString? prefix_name = null) {
    // A missing prefix is forwarded as null, not as an empty string, and the count returned comes
    // from `function`.
    return function.RemoveAllGlobalVars(prefix_name);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public MInt GetGlobalVarsCount() {
    return function.GetGlobalVarsCount();
  }
}
}
