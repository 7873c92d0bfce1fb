/*
 * Gives FXChart static accessors that take chart areas, axes, label styles, grids, strip lines,
 * legends, series, points and strings typed as object. Each one casts its argument to the concrete
 * Windows Forms charting or string type and reads or writes one property, or calls one method. The
 * cast is the only check: a value of the wrong type throws InvalidCastException, and a null
 * argument whose member is used throws NullReferenceException. No state is kept, so calls can come
 * in any order. Getters such as GetAxisLabelStyle, GetAxisMajorGrid and GetAxisStripLines return
 * sub-objects as object, and callers pass these back into the matching helpers further down.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.ChartDetail;

namespace zalviVo
{
	public partial class FXChart : UserControl, INotifyPropertyChanged
	{
		#region chart area helpers

		internal static Color GetAreaBackColor(object area)
		{
			// Returns the area's own background color, which the chart paints behind its plot
			// region.
			return ((ChartArea)area).BackColor;
		}

		internal static void SetAreaBackColor(object area, Color color)
		{
			((ChartArea)area).BackColor = color;
		}

		internal static object GetAreaAxisY2(object area)
		{
			// Returns the secondary Y axis as object, ready for the axis helpers below. A series
			// reaches it only after SetSeriesYAxisType selects the secondary type.
			return ((ChartArea)area).AxisY2;
		}

		/// <summary>
		/// The areaName argument must be the name of another area, not the area object. A
		/// non-string value fails the string cast. A null value casts without error and is passed
		/// straight to the library.
		/// </summary>
		internal static void SetAreaAlignWithChartArea(object area, object areaName)
		{
			((ChartArea)area).AlignWithChartArea = (string)areaName;
		}

		internal static void SetAreaAlignmentOrientation(object area, AreaAlignmentOrientations orientation)
		{
			((ChartArea)area).AlignmentOrientation = orientation;
		}

		internal static void SetAreaAlignmentStyle(object area, AreaAlignmentStyles style)
		{
			((ChartArea)area).AlignmentStyle = style;
		}

		#endregion

		#region axis helpers

		internal static bool GetAxisLabelAutoFit(object axis)
		{
			// When this is true, the chart resizes labels between the min and max font sizes set
			// by the LabelAutoFit size helpers further down. How it resizes them follows
			// LabelAutoFitStyle.
			return ((Axis)axis).IsLabelAutoFit;
		}

		internal static void SetAxisLabelAutoFit(object axis, bool value)
		{
			((Axis)axis).IsLabelAutoFit = value;
		}

		internal static LabelAutoFitStyles GetAxisLabelAutoFitStyle(object axis)
		{
			return ((Axis)axis).LabelAutoFitStyle;
		}

		internal static void SetAxisLabelAutoFitStyle(object axis, LabelAutoFitStyles style)
		{
			((Axis)axis).LabelAutoFitStyle = style;
		}

		internal static object GetAxisLabelStyle(object axis)
		{
			// Returns the axis's LabelStyle object itself, not a copy of its values, so setters
			// applied to the result through GetLabelStyleEnabled's companions change this axis.
			return ((Axis)axis).LabelStyle;
		}

		internal static object GetAxisMajorGrid(object axis)
		{
			return ((Axis)axis).MajorGrid;
		}

		internal static object GetAxisMajorTickMark(object axis)
		{
			return ((Axis)axis).MajorTickMark;
		}

		internal static Color GetAxisLineColor(object axis)
		{
			return ((Axis)axis).LineColor;
		}

		internal static void SetAxisLineColor(object axis, Color color)
		{
			((Axis)axis).LineColor = color;
		}

		internal static Color GetAxisTitleForeColor(object axis)
		{
			return ((Axis)axis).TitleForeColor;
		}

		internal static void SetAxisTitleForeColor(object axis, Color color)
		{
			((Axis)axis).TitleForeColor = color;
		}

		/// <summary>
		/// The max and min font sizes together bound auto-fit; with min 6 and max 10, auto-fitted
		/// labels stay between 6 and 10 points.
		/// </summary>
		internal static int GetAxisLabelAutoFitMaxFontSize(object axis)
		{
			return ((Axis)axis).LabelAutoFitMaxFontSize;
		}

		internal static void SetAxisLabelAutoFitMaxFontSize(object axis, int size)
		{
			((Axis)axis).LabelAutoFitMaxFontSize = size;
		}

		internal static int GetAxisLabelAutoFitMinFontSize(object axis)
		{
			return ((Axis)axis).LabelAutoFitMinFontSize;
		}

		internal static void SetAxisLabelAutoFitMinFontSize(object axis, int size)
		{
			((Axis)axis).LabelAutoFitMinFontSize = size;
		}

		internal static bool GetAxisIsMarginVisible(object axis)
		{
			return ((Axis)axis).IsMarginVisible;
		}

		internal static void SetAxisIsMarginVisible(object axis, bool value)
		{
			((Axis)axis).IsMarginVisible = value;
		}

		internal static object GetAxisStripLines(object axis)
		{
			// Returns the axis's StripLineCollection as object; callers add or read StripLine
			// items from it and pass each item to the strip line helpers.
			return ((Axis)axis).StripLines;
		}

		/// <summary>
		/// Setting Maximum or Minimum replaces the automatic bound with a fixed one. For example,
		/// Minimum 0 and Maximum 100 pin the axis to that span, whatever the data.
		/// </summary>
		internal static void SetAxisMaximum(object axis, double value)
		{
			((Axis)axis).Maximum = value;
		}

		internal static void SetAxisMinimum(object axis, double value)
		{
			((Axis)axis).Minimum = value;
		}

		#endregion

		#region label, grid and tick mark helpers

		internal static bool GetLabelStyleEnabled(object labelStyle)
		{
			return ((LabelStyle)labelStyle).Enabled;
		}

		internal static void SetLabelStyleEnabled(object labelStyle, bool value)
		{
			((LabelStyle)labelStyle).Enabled = value;
		}

		internal static Color GetLabelStyleForeColor(object labelStyle)
		{
			return ((LabelStyle)labelStyle).ForeColor;
		}

		internal static void SetLabelStyleForeColor(object labelStyle, Color color)
		{
			((LabelStyle)labelStyle).ForeColor = color;
		}

		internal static object GetLabelStyleFormat(object labelStyle)
		{
			// Returns the .NET format string that labels apply to each value, such as "N2" or
			// "dd.MM". The result is typed as object, so callers cast it back before using it as
			// text.
			return ((LabelStyle)labelStyle).Format;
		}

		/// <summary>
		/// A non-string format fails the cast; the value is stored as given and only used when
		/// labels are drawn.
		/// </summary>
		internal static void SetLabelStyleFormat(object labelStyle, object format)
		{
			((LabelStyle)labelStyle).Format = (string)format;
		}

		internal static Color GetGridLineColor(object grid)
		{
			// Grid objects come from GetAxisMajorGrid; changing them restyles that axis's major
			// grid lines directly.
			return ((Grid)grid).LineColor;
		}

		internal static void SetGridLineColor(object grid, Color color)
		{
			((Grid)grid).LineColor = color;
		}

		internal static ChartDashStyle GetGridLineDashStyle(object grid)
		{
			return ((Grid)grid).LineDashStyle;
		}

		internal static void SetGridLineDashStyle(object grid, ChartDashStyle style)
		{
			((Grid)grid).LineDashStyle = style;
		}

		internal static TickMarkStyle GetTickMarkStyle(object tickMark)
		{
			// Tick mark objects come from GetAxisMajorTickMark.
			return ((TickMark)tickMark).TickMarkStyle;
		}

		internal static void SetTickMarkStyle(object tickMark, TickMarkStyle style)
		{
			((TickMark)tickMark).TickMarkStyle = style;
		}

		#endregion

		#region strip line helpers

		internal static StringAlignment GetStripLineTextLineAlignment(object stripLine)
		{
			return ((StripLine)stripLine).TextLineAlignment;
		}

		internal static void SetStripLineTextLineAlignment(object stripLine, StringAlignment alignment)
		{
			((StripLine)stripLine).TextLineAlignment = alignment;
		}

		/// <summary>
		/// Interval, IntervalOffset and StripWidth work together: with Interval 10, IntervalOffset
		/// 5 and StripWidth 2, strips cover 5 to 7, 15 to 17, and so on along the axis.
		/// </summary>
		internal static double GetStripLineInterval(object stripLine)
		{
			return ((StripLine)stripLine).Interval;
		}

		internal static void SetStripLineInterval(object stripLine, double value)
		{
			((StripLine)stripLine).Interval = value;
		}

		internal static double GetStripLineIntervalOffset(object stripLine)
		{
			return ((StripLine)stripLine).IntervalOffset;
		}

		internal static void SetStripLineIntervalOffset(object stripLine, double value)
		{
			((StripLine)stripLine).IntervalOffset = value;
		}

		/// <summary>
		/// The interval type gives the unit of Interval, such as days, for date axes;
		/// IntervalOffsetType does the same for IntervalOffset.
		/// </summary>
		internal static DateTimeIntervalType GetStripLineIntervalType(object stripLine)
		{
			return ((StripLine)stripLine).IntervalType;
		}

		internal static void SetStripLineIntervalType(object stripLine, DateTimeIntervalType type)
		{
			((StripLine)stripLine).IntervalType = type;
		}

		internal static DateTimeIntervalType GetStripLineIntervalOffsetType(object stripLine)
		{
			return ((StripLine)stripLine).IntervalOffsetType;
		}

		internal static void SetStripLineIntervalOffsetType(object stripLine, DateTimeIntervalType type)
		{
			((StripLine)stripLine).IntervalOffsetType = type;
		}

		internal static double GetStripLineWidth(object stripLine)
		{
			return ((StripLine)stripLine).StripWidth;
		}

		internal static void SetStripLineWidth(object stripLine, double value)
		{
			((StripLine)stripLine).StripWidth = value;
		}

		internal static object GetStripLineText(object stripLine)
		{
			// Returns the text drawn on the strip, typed as object.
			return ((StripLine)stripLine).Text;
		}

		internal static void SetStripLineText(object stripLine, object text)
		{
			((StripLine)stripLine).Text = (string)text;
		}

		internal static ChartDashStyle GetStripLineBorderDashStyle(object stripLine)
		{
			return ((StripLine)stripLine).BorderDashStyle;
		}

		internal static void SetStripLineBorderDashStyle(object stripLine, ChartDashStyle style)
		{
			((StripLine)stripLine).BorderDashStyle = style;
		}

		internal static Color GetStripLineBorderColor(object stripLine)
		{
			return ((StripLine)stripLine).BorderColor;
		}

		internal static void SetStripLineBorderColor(object stripLine, Color color)
		{
			((StripLine)stripLine).BorderColor = color;
		}

		internal static Color GetStripLineBackColor(object stripLine)
		{
			return ((StripLine)stripLine).BackColor;
		}

		internal static void SetStripLineBackColor(object stripLine, Color color)
		{
			((StripLine)stripLine).BackColor = color;
		}

		internal static Color GetStripLineForeColor(object stripLine)
		{
			return ((StripLine)stripLine).ForeColor;
		}

		internal static void SetStripLineForeColor(object stripLine, Color color)
		{
			((StripLine)stripLine).ForeColor = color;
		}

		#endregion

		#region legend helpers

		internal static void SetLegendIsDockedInsideChartArea(object legend, bool value)
		{
			((Legend)legend).IsDockedInsideChartArea = value;
		}

		/// <summary>
		/// Takes the target area's name, not the area object, like the other name-valued helpers.
		/// </summary>
		internal static void SetLegendDockedToChartArea(object legend, object areaName)
		{
			((Legend)legend).DockedToChartArea = (string)areaName;
		}

		internal static void SetLegendDocking(object legend, Docking docking)
		{
			((Legend)legend).Docking = docking;
		}

		internal static void SetLegendBackColor(object legend, Color color)
		{
			((Legend)legend).BackColor = color;
		}

		internal static void SetLegendForeColor(object legend, Color color)
		{
			((Legend)legend).ForeColor = color;
		}

		internal static object GetChartLegends(object chart)
		{
			// Returns the chart's LegendCollection as object.
			return ((Chart)chart).Legends;
		}

		#endregion

		#region series and point helpers

		internal static object GetSeriesChartArea(object series)
		{
			// A series refers to its area by name, so this returns a string typed as object.
			return ((Series)series).ChartArea;
		}

		internal static void SetSeriesChartArea(object series, object areaName)
		{
			((Series)series).ChartArea = (string)areaName;
		}

		internal static SeriesChartType GetSeriesChartType(object series)
		{
			return ((Series)series).ChartType;
		}

		internal static void SetSeriesChartType(object series, SeriesChartType type)
		{
			((Series)series).ChartType = type;
		}

		internal static Color GetPointColor(object point)
		{
			// The cast is to DataPointCustomProperties, which both DataPoint and Series derive
			// from. Passing a Series therefore reads or sets the color for the whole series, while
			// passing a DataPoint affects only that point.
			return ((DataPointCustomProperties)point).Color;
		}

		internal static void SetPointColor(object point, Color color)
		{
			((DataPointCustomProperties)point).Color = color;
		}

		internal static void SetPointLegendText(object point, object text)
		{
			((DataPointCustomProperties)point).LegendText = (string)text;
		}

		internal static AxisType GetSeriesXAxisType(object series)
		{
			// AxisType picks primary or secondary; a secondary Y type links the series to the axis
			// that GetAreaAxisY2 returns.
			return ((Series)series).XAxisType;
		}

		internal static void SetSeriesXAxisType(object series, AxisType type)
		{
			((Series)series).XAxisType = type;
		}

		internal static AxisType GetSeriesYAxisType(object series)
		{
			return ((Series)series).YAxisType;
		}

		internal static void SetSeriesYAxisType(object series, AxisType type)
		{
			((Series)series).YAxisType = type;
		}

		internal static void SetSeriesLegend(object series, object legendName)
		{
			((Series)series).Legend = (string)legendName;
		}

		internal static object GetSeriesPoints(object series)
		{
			// Returns the series's DataPointCollection as object; the Find helpers below take this
			// collection.
			return ((Series)series).Points;
		}

		internal static object ClonePoint(object point)
		{
			// Returns DataPoint.Clone's result, so the returned object can be handled apart from
			// the original point.
			return ((DataPoint)point).Clone();
		}

		internal static int GetSeriesCount(object seriesCollection)
		{
			return ((Collection<Series>)seriesCollection).Count;
		}

		internal static object FindMaxPointByValue(object points, object valueName)
		{
			// valueName names the value to compare, such as "Y" or "Y2"; the overload below
			// compares by the library's default value.
			return ((DataPointCollection)points).FindMaxByValue((string)valueName);
		}

		internal static object FindMinPointByValue(object points, object valueName)
		{
			return ((DataPointCollection)points).FindMinByValue((string)valueName);
		}

		internal static object FindMaxPoint(object points)
		{
			return ((DataPointCollection)points).FindMaxByValue();
		}

		internal static object FindMinPoint(object points)
		{
			return ((DataPointCollection)points).FindMinByValue();
		}

		internal static object GetPointYValues(object point)
		{
			// Returns the point's double[] of Y values as object. Index 0 is the main Y value;
			// other chart types keep further values at higher indexes.
			return ((DataPoint)point).YValues;
		}

		internal static object GetMainDataIdentifierOf(object chartDetail)
		{
			return ((FXChartDetail)chartDetail).GetMainDataIdentifier();
		}

		#endregion

		#region general helpers

		internal static bool MoveNextItem(object enumerator)
		{
			// By the IEnumerator rule, this must return true before Current may be read. A false
			// result means the enumeration has ended.
			return ((IEnumerator)enumerator).MoveNext();
		}

		internal static Color GetControlForeColor(object control)
		{
			return ((Control)control).ForeColor;
		}

		internal static object GetControlText(object control)
		{
			return ((Control)control).Text;
		}

		internal static bool StringEquals(object first, object second)
		{
			// Uses C#'s string == operator, which compares by ordinal value, not by reference or
			// culture. Two nulls compare equal, and null versus any string is false.
			return (string)first == (string)second;
		}

		internal static int IndexOfFrom(object text, object value, int startIndex)
		{
			// IndexOf with a string argument uses current-culture comparison. Example:
			// IndexOfFrom("a,b,c", ",", 2) returns 3, and it returns -1 when there is no match. A
			// startIndex beyond the length throws.
			return ((string)text).IndexOf((string)value, startIndex);
		}

		internal static int StringLength(object text)
		{
			return ((string)text).Length;
		}

		internal static object RemoveChars(object text, int startIndex, int count)
		{
			// Returns a new string. Example: RemoveChars("abcdef", 1, 2) gives "adef"; a range
			// past the end throws ArgumentOutOfRangeException.
			return ((string)text).Remove(startIndex, count);
		}

		internal static object ReplaceText(object text, object oldValue, object newValue)
		{
			// Replaces every occurrence, so ReplaceText("a-b-c", "-", "/") gives "a/b/c"; a null
			// newValue removes the matches instead.
			return ((string)text).Replace((string)oldValue, (string)newValue);
		}

		internal static double MaxOf(double first, double second)
		{
			// Math.Max on doubles returns NaN if either argument is NaN, and so does Math.Min in
			// MinOf below.
			return Math.Max(first, second);
		}

		internal static double MinOf(double first, double second)
		{
			return Math.Min(first, second);
		}

		internal static decimal RoundDecimal(decimal value, int decimals)
		{
			// decimal.Round rounds a midpoint to even. So RoundDecimal(2.345m, 2) gives 2.34,
			// while RoundDecimal(2.355m, 2) gives 2.36.
			return decimal.Round(value, decimals);
		}

		#endregion
	}
}
