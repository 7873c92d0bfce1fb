/*
 * Turns an indicator's computed result arrays into chart buffers, styles each line from fields
 * read by reflection, and offers date-time helpers and file calls that report failures through
 * _LastError. AssignIndexBuffersToStudy reads m_resultSetList and reversedArray, applies the
 * begin, empty and shift settings from CustomIndicator, and then hands the buffers, decimal places
 * and raw bars back to CustomIndicator before HookedForm redraws the study. SetIndicatorProperties
 * reads fields of caller through GetField and the typed getters, then calls SetIndexStyle,
 * SetIndexLabel and SetIndexMinMax for each line. The file calls share mql4File, which Dispose
 * releases and sets to null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.Interface;
using static AlgoTrade.Program;
using static zalviVo.FXChartConst;

namespace AlgoTrade.BaseFunction
{
    //All function need to use open or save from the absolute path need to implement by user. these function will not be supported.
    public abstract partial class AlgoTradeBaseFunction  : AlgoTrade.Interface.IAlgoTradeFunction
    {
        #region Indicator Function

        /// <summary>
        /// Builds one nullable buffer for each line in m_resultSetList, up to nIndicatorSize. A
        /// null entry means a bar is not drawn. The buffers must be assigned before SetRawData and
        /// UpdateStudySeries, so the redraw uses the new values.
        /// </summary>
        public void AssignIndexBuffersToStudy(List<zalviVo.FXChartData> data, List<zalviVo.FXChartData> dataShiftLeft, int index, int sourceDecimal)
        {
            List<List<double?>> buffers = new List<List<double?>>();
            List<double?> lEmptyValue = CustomIndicator.GetEmptyValueList();
            List<int?> lBeginValue = CustomIndicator.GetBeginValueList();
            List<int?> lShiftValue = CustomIndicator.GetShiftValueList();
            // Sets the tolerance for the empty-value match. For example, an adjustment of 5 gives
            // eps = 0.00001, so a value within 0.00001 of the empty value is hidden.
            double eps = 1.0 / Math.Pow(10.0, CustomIndicator.GetnDecimalPlacesAdjustment());

            for (int i = 0; i < m_resultSetList.Count(); ++i)
            {
                // Result sets past nIndicatorSize are ignored, so the number of buffers never
                // exceeds nIndicatorSize.
                if (i >= nIndicatorSize)
                    break;

                if (m_resultSetList[i] == null)
                {
                    // An empty buffer keeps later buffers at the same position as their line
                    // index.
                    buffers.Add(new List<double?>()); // just put empty list
                    continue;
                }                

                int nDataCount = m_resultSetList[i].Count();
                MDouble[] values;
                List<double?> indexBuffer = new List<double?>();
                // When a line has neither an empty value nor a begin value configured, only the
                // default empty value (int.MaxValue, a bar not yet computed) is hidden.
                if (i >= lEmptyValue.Count && i >= lBeginValue.Count)
                {
                    // When the array is flagged in reversedArray, a reversed copy is read and the
                    // stored array stays as it is. The same check is repeated in the other branch.
                    if (reversedArray.ContainsKey(m_resultSetList[i]) && reversedArray[m_resultSetList[i]])
                        values = Enumerable.Reverse(m_resultSetList[i]).ToArray();
                    else
                        values = m_resultSetList[i];
                    for (int j = 0; j < nDataCount; j++)
                    {
                        indexBuffer.Add(Math.Abs(values[j].csDouble - 0x7fffffff) < eps ? (double?)null : (double)values[j]);
                    }
                }
                else
                {
                    double? nEmptyValue;
                    int? nBeginValue;

                    // A missing entry or a null entry falls back to 0x7fffffff. Values equal to
                    // the configured empty value are therefore still hidden when one is set.
                    if (i >= lEmptyValue.Count)
                        nEmptyValue = 0x7fffffff;
                    else
                        nEmptyValue = lEmptyValue[i] ?? 0x7fffffff;

                    // With no begin value, nBeginValue is null, so the lifted comparison j <
                    // nBeginValue is false and no bar is hidden by position.
                    if (i >= lBeginValue.Count)
                        nBeginValue = null;
                    else
                        nBeginValue = lBeginValue[i];

                    if (reversedArray.ContainsKey(m_resultSetList[i]) && reversedArray[m_resultSetList[i]])
                        values = Enumerable.Reverse(m_resultSetList[i]).ToArray();
                    else
                        values = m_resultSetList[i];
                    for (int j = 0; j < nDataCount; j++)
                    {
                        //The data is not visible or has not been set.
                        if (j < nBeginValue || Math.Abs(values[j].csDouble - nEmptyValue.Value) < eps)
                            indexBuffer.Add(null);
                        else
                        {
                            indexBuffer.Add((double)values[j]);
                        }
                    }
                }


                // The shift moves the buffer along the bars while keeping its length unchanged.
                int? nShiftBy;
                if (i < lShiftValue.Count)
                    nShiftBy = lShiftValue[i];
                else
                    nShiftBy = null;

                if (nShiftBy != null)
                {
                    int nShift = Math.Abs(nShiftBy.Value);
                    // For a positive shift, nulls are added at the front and the same number is
                    // cut from the end. For example, [a,b,c,d] with shift 2 becomes
                    // [null,null,a,b]. When the buffer is shorter than the shift, it is left
                    // unshifted.
                    if (nShiftBy > 0 && indexBuffer.Count() >= nShift)
                    {
                        for (int j = 0; j < nShiftBy; ++j)
                            indexBuffer.Insert(0, null);

                        indexBuffer.RemoveRange(indexBuffer.Count() - nShiftBy.Value,
                            nShiftBy.Value);
                    }
                    else if (nShiftBy < 0)
                    {
                        // For a negative shift, nulls are appended and the same number is cut from
                        // the front. For example, [a,b,c,d] with shift -1 becomes [b,c,d,null]. A
                        // shift of 0 changes nothing.
                        for (int j = 0; j > nShiftBy; --j)
                            indexBuffer.Add(null);

                        indexBuffer.RemoveRange(0, nShift);
                    }
                }

                buffers.Add(indexBuffer);
            }
            // Buffers are assigned first, then the decimal places and raw bars are set, and only
            // then is the series redrawn.
            CustomIndicator.AssignIndexBuffers(buffers);

            CustomIndicator.SetDecimalPlace(sourceDecimal);
            
            CustomIndicator.SetRawData(data, dataShiftLeft, index);
            HookedForm.UpdateStudySeries(CustomIndicator);
        }

        public void SetIndicatorProperties()
        {
            Color color;
            int? nIndicatorWidth = null;
            int? nIndicatorStyleConst = null;
            int? nIndicatorType = null;
            // style is declared outside the loop and is assigned only when a style field exists. A
            // line without a style field therefore passes the style from the last earlier line
            // that had one.
            ChartDashStyle? style = null;
            string label = null;
            double? d = null;

            if (!bApplyCustomIndicator)
                return;
            for (int i = 1; i <= 8; ++i)
            {
                color = GetColorValueByFieldName("indicator_color" + i.ToString());
                nIndicatorWidth = GetIntValueByFieldName("indicator_width" + i.ToString());
                nIndicatorStyleConst = GetIntValueByFieldName("indicator_style" + i.ToString());
                nIndicatorType = GetIntValueByFieldName("indicator_type" + i.ToString());
                label = GetStringValueByFieldName("indicator_label" + i.ToString());
                d = GetDoubleValueByFieldName("indicator_level" + i.ToString());
                //style, width
                if (nIndicatorStyleConst != null)
                {
                    style = GetLineStyle(nIndicatorStyleConst.Value);
                }
                // The type, width and color are passed even when null or Color.Empty. An unmapped
                // type constant also becomes null.
                CustomIndicator.SetIndexStyle(i - 1, nIndicatorType != null ? GetChartType(nIndicatorType.Value) : null, style, nIndicatorWidth, color);
                if (label != null)
                {
                    CustomIndicator.SetIndexLabel(i - 1, label);
                }
                if (d != null)
                {
                    // The level value is passed as the line's min/max setting only when the field
                    // exists.
                    CustomIndicator.SetIndexMinMax(i - 1, d.Value);
                }
            }
        }

        /// <summary>
        /// Returns the value of the named field on caller, or null when GetChangingField finds no
        /// field with that name.
        /// </summary>
        private object GetField(string sFieldName)
        {
            var field = GetChangingField(sFieldName);
            if (field != null)
                return field.GetValue(caller);
            return null;
        }

        /// <summary>
        /// Unwraps an MColor or casts the value directly to Color. A missing field gives
        /// Color.Empty, and a failed cast is rethrown with the field name in the message.
        /// </summary>
        private Color GetColorValueByFieldName(string sFieldName)
        {
            Color clr = Color.Empty;
            object obj = GetField(sFieldName);
            try
            {
                if (obj != null)
                {
                    if (obj.GetType() == typeof(MColor))
                        clr = ((MColor)(obj)).csColor;
                    else
                        clr = (Color)obj;
                    return clr;
                }
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(sFieldName + " cannot be casted to be MColor.");
            }
            return Color.Empty;
        }

        /// <summary>
        /// Unwraps an MInt. Otherwise the value is unboxed, which succeeds only for a boxed int, so
        /// a boxed long or short throws an InvalidCastException naming the field.
        /// </summary>
        private int? GetIntValueByFieldName(string sFieldName)
        {
            object obj = GetField(sFieldName);
            try
            {
                if (obj != null)
                {
                    if (obj.GetType() == typeof(MInt))
                        return ((MInt)(obj)).csInt;
                    else
                        return (int)obj;
                }
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(sFieldName + " cannot be casted to be Integer.");
            }
            return null;
        }

        /// <summary>
        /// Returns null for a missing field. A value that is not a string throws an
        /// InvalidCastException naming the field.
        /// </summary>
        private string GetStringValueByFieldName(string sFieldName)
        {
            object obj = GetField(sFieldName);
            try
            {
                if (obj != null)
                {
                    return (string)obj;
                }
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(sFieldName + " cannot be casted to be String.");
            }
            return null;
        }

        /// <summary>
        /// The unboxing cast succeeds only for a boxed double. A boxed int or an MDouble value
        /// throws an InvalidCastException naming the field.
        /// </summary>
        private double? GetDoubleValueByFieldName(string sFieldName)
        {
            object obj = GetField(sFieldName);
            try
            {
                if (obj != null)
                {                    
                    return (double)obj;
                }
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(sFieldName + " cannot be casted to be Double.");
            }
            return null;
        }

        //No support for Markers.
        private ChartDashStyle? GetLineStyle(int nStyleConst)
        {
            // Maps the constants 0 to 4 to dash styles. Any other value gives null, so no style is
            // set for that line.
            switch (nStyleConst)
            {
                case 0://STYLE_SOLID:
                    return ChartDashStyle.Solid;
                case 1://STYLE_DASH:
                    return ChartDashStyle.Dash;
                case 2://STYLE_DOT:
                    return ChartDashStyle.Dot;
                case 3://STYLE_DASHDOT:
                    return ChartDashStyle.DashDot;
                case 4://STYLE_DASHDOTDOT
                    return ChartDashStyle.DashDotDot;
                default:
                    return null;
            }
        }

        //iFXChart only support the following indicator chart style currently
        private FXChartType? GetChartType(int nChartTypeConst)
        {
            // Only constants 0 and 2 are mapped. Every other value returns null.
            switch (nChartTypeConst)
            {
                case 0://DRAW_LINE:
                    return FXChartType.Line;
                case 2://DRAW_HISTOGRAM:
                    return FXChartType.Column;
                default:
                    return null;
            }
        }

        #endregion

        /// <summary>
        /// Returns true when no result set is null, including when m_resultSetList is empty.
        /// </summary>
        public bool IsSetAllIndexBuffers()
        {
            return !m_resultSetList.Contains(null);
        }

        public virtual MDateTime GetServerTimeNow()
        {
            // Reads AlgoStartTime, not the system clock, unlike GetLocalTimeNow.
            return new MDateTime(AlgoStartTime);
        }
        public virtual MDateTime GetLocalTimeNow()
        {
            return new MDateTime(DateTime.Now);
        }
        /// <summary>
        /// Each start getter reads Time[0] and needs Time to hold at least one element.
        /// </summary>
        public MInt GetAlgoStartMonth()
        {
            return GetMonth(this.Time[0]);
        }
        public MInt GetAlgoStartDay()
        {
            return GetDayOfMonth(this.Time[0]);
        }
        public MInt GetAlgoStartDayOfWeek()
        {   
            return GetDayOfWeek(this.Time[0]);
        }
        public MInt GetAlgoStartDayOfYear()
        {
            return GetDayOfYear(this.Time[0]);
        }
        public MInt GetAlgoStartHour()
        {
            return GetHour(this.Time[0]);
        }
        public MInt GetAlgoStartMinute()
        {
            return GetMinute(this.Time[0]);
        }
        public MInt GetAlgoStartSecond()
        {
            return GetSecond(this.Time[0]);
        }
                

        /// <summary>
        /// Each static getter wraps one component of csDatetime in a new MInt.
        /// </summary>
        public static MInt GetYear(MDateTime date)
        {       
            return new MInt(date.csDatetime.Year);
        }
        public static MInt GetMonth(MDateTime date)
        {   
            return new MInt(date.csDatetime.Month);
        }
        public static MInt GetDayOfMonth(MDateTime date)
        {
            return new MInt(date.csDatetime.Day);
        }
        public static MInt GetDayOfWeek(MDateTime date)
        {
            // Gives the DayOfWeek enum value, from 0 for Sunday to 6 for Saturday.
            return new MInt((int)date.csDatetime.DayOfWeek);
        }
        public static MInt GetDayOfYear(MDateTime date)
        {
            return new MInt(date.csDatetime.DayOfYear);
        }
        public static MInt GetHour(MDateTime time)
        {   
            return new MInt(time.csDatetime.Hour);
        }
        public static MInt GetMinute(MDateTime time)
        {            
            return new MInt(time.csDatetime.Minute);
        }
        public static MInt GetSecond(MDateTime time)
        {
            return new MInt(time.csDatetime.Second);
        }

        public virtual void Dispose()
        {
            // Runs the managed cleanup, then suppresses finalization, following the standard
            // dispose pattern.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Setting mql4File to null makes a second Dispose call do nothing. Later file
                // calls need mql4File to be non-null.
                if (mql4File != null)
                {
                    mql4File.Dispose();
                    mql4File = null;
                }
            }
        }

        /// <summary>
        /// Checks in a fixed order: access under AlgoTradeFile.directory first, then the handle
        /// limit, then the open. Each failure sets its own _LastError code and returns -1, and a
        /// successful open clears the error to 0.
        /// </summary>
        public virtual MInt FileOpen(MString filename, MInt mode, char delimiter)
        {
            if (!AlgoTradeFile.CheckFileAccess((string)filename, AlgoTradeFile.directory))
            {
                _LastError = 4101;
                return new MInt(-1);
            }
            // This check runs outside the try block, so an exception thrown while reading mql4File
            // here is not turned into an error code.
            if (mql4File.HandleCount >= AlgoTradeFile.MaxHandles)
            {
                _LastError = 4102;
                return new MInt(-1);
            }
            try
            {
                int ret = mql4File.FileOpen((string)filename, (int)mode, delimiter);
                _LastError = 0;
                return new MInt(ret);
            }
            catch (Exception ex)
            {
                _LastError = 4103;
                return new MInt(-1);
            }
            
        }
        /// <summary>
        /// Follows the same steps as FileOpen, but checks access against
        /// AlgoTradeFile.historyDirectory and calls the history open.
        /// </summary>
        public virtual MInt FileOpenHistory_NotSupport(MString filename, MInt mode, char delimiter)
        {
            if (!AlgoTradeFile.CheckFileAccess((string)filename, AlgoTradeFile.historyDirectory))
            {
                _LastError = 4101;
                return new MInt(-1);
            }
            if (mql4File.HandleCount >= AlgoTradeFile.MaxHandles)
            {
                _LastError = 4102;
                return new MInt(-1);
            }
            try
            {
                int ret = mql4File.FileOpenHistory_NotSupport((string)filename, (int)mode, delimiter);
                _LastError = 0;
                return new MInt(ret);
            }
            catch (Exception ex)
            {
                _LastError = 4103;
                return new MInt(-1);
            }
        }

        /// <summary>
        /// The first raw prefix test accepts "Files2/a" for the directory "Files". The full-path
        /// test then rejects it, because a separator is added to the base path. A path such as
        /// "Files/../x" is also rejected after normalization. An empty directory is resolved as
        /// ".", and any exception from GetFullPath returns false.
        /// </summary>
        private static bool IsPathUnderDirectory(string path, string directory)
        {
            if (path == null || !path.StartsWith(directory))
                return false;
            try
            {
                string baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory)
                    .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                    + System.IO.Path.DirectorySeparatorChar;
                string full = System.IO.Path.GetFullPath(path);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// On failure, sets _LastError to 4100 and returns 0 rather than -1.
        /// </summary>
        public virtual MInt FileSize(MInt handle)
        {
            try
            {
                long ret = mql4File.FileSize((int)handle);
                _LastError = 0;
                return new MInt(ret);
            }
            catch (Exception ex)
            {
                _LastError = 4100;
                return new MInt(0);
            }
        }

        /// <summary>
        /// On failure, sets _LastError to 4100 and returns -1. On success, the position is wrapped
        /// in an MInt and the error is cleared to 0.
        /// </summary>
        public virtual MInt FileCurrentPosition(MInt handle)
        {            
            try
            {
                long ret = mql4File.FileCurrentPosition((int)handle);
                _LastError = 0;
                return new MInt(ret);
            }
            catch (Exception ex)
            {
                _LastError = 4100;
                return new MInt(-1);
            }
        }
    }
}
