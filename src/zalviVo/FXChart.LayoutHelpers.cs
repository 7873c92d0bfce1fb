/*
 * Static adapters that take their targets as object, cast them to a concrete chart, control,
 * drawing, culture or Chart-library type, and forward one property access, method call, conversion
 * or delegate invocation. None of them holds state or depends on another, so they can be called in
 * any order, and each is marked NoInlining so the JIT keeps it as its own call. The helpers do no
 * type or null checks: a wrong runtime type throws InvalidCastException, and a null target throws
 * NullReferenceException at the member access. Null strings pass through the string casts
 * untouched and only fail where the forwarded member rejects them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.Timers;
using System.Threading;
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;

using zalviVo.Drawing;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Reads the detail's chartIdentifier field and hands it back boxed as object, so callers
        /// must cast it back to the field's own type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChartIdentifier(object detail)
        {
            return ((FXChartDetail)detail).chartIdentifier;
        }

        /// <summary>
        /// Forwards a pixel x coordinate to the detail's XIndexAtPixelValue; the helper adds no
        /// clamping, so out-of-range pixels get whatever that method returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DetailXIndexAtPixelValue(object detail, int x)
        {
            return ((FXChartDetail)detail).XIndexAtPixelValue(x);
        }

        /// <summary>
        /// Paired with DetailXIndexAtPixelValue, this lets a caller go from a mouse pixel to an x
        /// index and then to the long x value the detail holds at that index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long DetailXValueAtIndex(object detail, int xIndex)
        {
            return ((FXChartDetail)detail).XValueAtIndex(xIndex);
        }

        /// <summary>
        /// Converts from the control's client coordinates to screen coordinates; for a control
        /// whose client origin sits at screen (100,50), client (10,5) becomes (110,55).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point ControlPointToScreen(object control, Point point)
        {
            return ((Control)control).PointToScreen(point);
        }

        /// <summary>
        /// Inverse of ControlPointToScreen: with the same control, screen (110,55) maps back to
        /// client (10,5). Chaining the two across different controls moves a point from one
        /// control's space to another's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point ControlPointToClient(object control, Point point)
        {
            return ((Control)control).PointToClient(point);
        }

        /// <summary>
        /// Invokes the delegate directly, so a null handler throws NullReferenceException and
        /// callers must check for subscribers first. With several subscribers each runs in order,
        /// and an exception in one stops the rest. clickedDetail is already typed, so it is passed
        /// on without a cast and may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChartClicked(object handler, object chart, object mouseArgs, FXChartDetail clickedDetail)
        {
            ((FXChart.ChartClickedHandler)handler).Invoke((FXChart)chart, (MouseEventArgs)mouseArgs, clickedDetail);
        }

        /// <summary>
        /// Returns the detail's IsMainChartArea flag unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetDetailIsMainChartArea(object detail)
        {
            return ((FXChartDetail)detail).IsMainChartArea;
        }

        /// <summary>
        /// Returned as object like GetChartIdentifier; callers cast it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMainDataIdentifier(object detail)
        {
            return ((FXChartDetail)detail).mainDataIdentifier;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailZoomReset(object detail)
        {
            ((FXChartDetail)detail).ZoomReset();
        }

        /// <summary>
        /// seriesName is cast to string, so a null name reaches RemoveSeries as null, and the flag
        /// passes through as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailRemoveSeries(object detail, object seriesName, bool bRemoveEmptyChartArea)
        {
            ((FXChartDetail)detail).RemoveSeries((string)seriesName, bRemoveEmptyChartArea);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailRemoveAllSeries(object detail, bool bRemoveChartArea)
        {
            ((FXChartDetail)detail).RemoveAllSeries(bRemoveChartArea);
        }

        /// <summary>
        /// Convert.ToDecimal rounds the double to at most 15 significant digits, so 0.1 + 0.2, held
        /// as 0.30000000000000004, becomes exactly 0.3m. NaN, infinities and magnitudes beyond the
        /// decimal range of about 7.9e28 throw OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal DoubleToDecimal(double value)
        {
            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// Returns the culture's own NumberFormatInfo instance rather than a copy, so a change made
        /// through SetNumberGroupSeparator affects all later formatting with that culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNumberFormat(object culture)
        {
            return ((CultureInfo)culture).NumberFormat;
        }

        /// <summary>
        /// If the NumberFormatInfo is read-only, as with CultureInfo.InvariantCulture, the setter
        /// throws InvalidOperationException; a writable instance must be obtained first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumberGroupSeparator(object numberFormat, object separator)
        {
            ((NumberFormatInfo)numberFormat).NumberGroupSeparator = (string)separator;
        }

        /// <summary>
        /// string.Concat(object, object) turns null into an empty string and calls ToString on
        /// anything else, so "A" and 5 give "A5" and null and null give an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatObjects(object first, object second)
        {
            return string.Concat(first, second);
        }

        /// <summary>
        /// Exact decimal comparison; combined with DoubleToDecimal, values that differ only past
        /// the 15th significant digit compare as equal rather than greater.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DecimalGreaterThan(decimal left, decimal right)
        {
            return left > right;
        }

        /// <summary>
        /// Same exact decimal semantics as DecimalGreaterThan, with the comparison reversed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DecimalLessThan(decimal left, decimal right)
        {
            return left < right;
        }

        /// <summary>
        /// ViewMinimum is the lower edge of the visible range after zooming or scrolling; with no
        /// zoom it equals the axis minimum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetViewMinimum(object scaleView)
        {
            return ((AxisScaleView)scaleView).ViewMinimum;
        }

        /// <summary>
        /// Upper edge of the visible range, read the same way as GetViewMinimum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetViewMaximum(object scaleView)
        {
            return ((AxisScaleView)scaleView).ViewMaximum;
        }

        /// <summary>
        /// Every decimal fits in the double range, so this never throws, but digits past roughly
        /// 15–17 significant places are lost.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double DecimalToDouble(decimal value)
        {
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// Turns an axis value into a pixel position in the chart control's coordinates. The result
        /// depends on the layout the chart has already computed, so it only means something once
        /// the chart has been laid out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double AxisValueToPixelPosition(object axis, double value)
        {
            return ((Axis)axis).ValueToPixelPosition(value);
        }

        /// <summary>
        /// Location is relative to the parent's client area, so the same point places the control
        /// differently under different parents.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlLocation(object control, Point location)
        {
            ((Control)control).Location = location;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlFont(object control)
        {
            return ((Control)control).Font;
        }

        /// <summary>
        /// Right is Left plus Width, so a control at Left 10 with Width 80 reports 90.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlRight(object control)
        {
            return ((Control)control).Right;
        }

        /// <summary>
        /// Padding is a struct, so the caller gets a copy, and changing it does not alter the
        /// control's margin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Padding GetControlMargin(object control)
        {
            return ((Control)control).Margin;
        }

        /// <summary>
        /// Same null-handler rule as InvokeChartClicked: with no subscribers the handler must not
        /// be invoked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChartHeightDidChanged(object handler, object chart)
        {
            ((FXChart.ChartHeightDidChangedHandler)handler).Invoke((FXChart)chart);
        }

        /// <summary>
        /// ElementPosition values are percentages of the containing element, so Y 10 with Height 60
        /// gives a Bottom of 70.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetPositionBottom(object position)
        {
            return ((ElementPosition)position).Bottom;
        }

        /// <summary>
        /// Takes a percentage of the container, not pixels; setting any of these coordinates turns
        /// the position's Auto layout off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPositionY(object position, float value)
        {
            ((ElementPosition)position).Y = value;
        }

        /// <summary>
        /// Height is likewise a percentage, so Y plus Height above 100 places part of the element
        /// outside its container.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPositionHeight(object position, float value)
        {
            ((ElementPosition)position).Height = value;
        }

        /// <summary>
        /// X is a percentage of the container's width, in the same way Y is of its height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPositionX(object position, float value)
        {
            ((ElementPosition)position).X = value;
        }

        /// <summary>
        /// Width as a percentage; X plus Width should stay within 100 to remain inside the
        /// container.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPositionWidth(object position, float value)
        {
            ((ElementPosition)position).Width = value;
        }

        /// <summary>
        /// Turns the axis scroll bar on or off without changing the current view range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetScrollBarEnabled(object scrollBar, bool enabled)
        {
            ((AxisScrollBar)scrollBar).Enabled = enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetAxisMaximum(object axis)
        {
            return ((Axis)axis).Maximum;
        }

        /// <summary>
        /// Expects a relative position in percent of the chart, not a pixel, and returns the axis
        /// value there; AxisValueToPixelPosition works in pixels instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double AxisPositionToValue(object axis, double position)
        {
            return ((Axis)axis).PositionToValue(position);
        }

        /// <summary>
        /// InnerPlotPosition is the plotting rectangle inside the chart area, expressed in
        /// percentages of that area.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInnerPlotPosition(object chartArea)
        {
            return ((ChartArea)chartArea).InnerPlotPosition;
        }

        /// <summary>
        /// Width read back in the same percentage units the setters use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetPositionWidth(object position)
        {
            return ((ElementPosition)position).Width;
        }

        /// <summary>
        /// Rounds toward negative infinity: 2.7 gives 2 and -2.5 gives -3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double FloorValue(double value)
        {
            return Math.Floor(value);
        }

        /// <summary>
        /// Replaces the chart area's whole inner plot position with the given ElementPosition, the
        /// counterpart of GetInnerPlotPosition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetInnerPlotPosition(object chartArea, object position)
        {
            ((ChartArea)chartArea).InnerPlotPosition = (ElementPosition)position;
        }

        /// <summary>
        /// Forwards the pixel rectangle to the layer's ClipRegion unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LayerClipRegion(object layer, Rectangle rect)
        {
            ((FXDrawLayerControl)layer).ClipRegion(rect);
        }

        /// <summary>
        /// A disabled WinForms control ignores user input, and so do its child controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlEnabled(object control, bool enabled)
        {
            ((Control)control).Enabled = enabled;
        }

        /// <summary>
        /// Sets the button's Selected state directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOnOffButtonSelected(object button, bool value)
        {
            ((FXChartOnOffButton)button).Selected = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailUpdateChartType(object detail, FXChartConst.FXChartType chartType, bool shouldAddNewSeries)
        {
            ((FXChartDetail)detail).UpdateChartType(chartType, shouldAddNewSeries);
        }

        /// <summary>
        /// Both value sources are cast to IEnumerable and both field names to string; nulls pass
        /// through unchanged to UpdateDataBindXY.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailUpdateDataBindXY(object detail, object xValues, object xField, object yValues, object yFields)
        {
            ((FXChartDetail)detail).UpdateDataBindXY((IEnumerable)xValues, (string)xField, (IEnumerable)yValues, (string)yFields);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailSetDefaultMainSeriesColor(object detail)
        {
            ((FXChartDetail)detail).SetDefaultMainSeriesColor();
        }

        /// <summary>
        /// Coordinates are pixels relative to the chart control, and the HitTestResult is returned
        /// boxed, so callers cast it back to read the element under the point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ChartHitTest(object chart, int x, int y)
        {
            return ((Chart)chart).HitTest(x, y);
        }

        /// <summary>
        /// String != compares by value, ordinally and case-sensitively: two nulls are equal, while
        /// null and an empty string are not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringNotEquals(object left, object right)
        {
            return (string)left != (string)right;
        }

        /// <summary>
        /// Invoking with no subscribers throws, as with the other handler helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSeriesDidDelete(object handler, object seriesName)
        {
            ((FXChart.SeriesDidDeleteHandler)handler).Invoke((string)seriesName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LayerRemoveLegend(object layer, object detail)
        {
            ((FXDrawLayerControl)layer).RemoveLegend((FXChartDetail)detail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailUpdateChartIdentifier(object detail, object identifier)
        {
            ((FXChartDetail)detail).UpdateChartIdentifier((string)identifier);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailAddLegendSource(object detail)
        {
            ((FXChartDetail)detail).AddLegendSource();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDetailHorizontalGridEnabled(object detail, bool value)
        {
            ((FXChartDetail)detail).HorizontalGridEnabled = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDetailVerticalGridEnabled(object detail, bool value)
        {
            ((FXChartDetail)detail).VerticalGridEnabled = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDetailHighLowIncludeStripLineEnabled(object detail, bool value)
        {
            ((FXChartDetail)detail).HighLowIncludeStripLineEnabled = value;
        }

        /// <summary>
        /// Returns the chart area's primary Y axis, not the secondary one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAxisY(object chartArea)
        {
            return ((ChartArea)chartArea).AxisY;
        }

        /// <summary>
        /// AxisEnabled has three states; Auto shows the axis only when a series uses it, while True
        /// and False force it on or off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAxisEnabled(object axis, AxisEnabled enabled)
        {
            ((Axis)axis).Enabled = enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGridEnabled(object grid, bool enabled)
        {
            ((Grid)grid).Enabled = enabled;
        }

        /// <summary>
        /// Passes back RemoveStripLineFromYAxis's result unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DetailRemoveStripLineFromYAxis(object detail, object stripLineName)
        {
            return ((FXChartDetail)detail).RemoveStripLineFromYAxis((string)stripLineName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailRemoveAllStripLineFromYAxis(object detail)
        {
            ((FXChartDetail)detail).RemoveAllStripLineFromYAxis();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailBringMainSeriesToFront(object detail)
        {
            ((FXChartDetail)detail).BringMainSeriesToFront();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailBringMainLegendToTop(object detail)
        {
            ((FXChartDetail)detail).BringMainLegendToTop();
        }

        /// <summary>
        /// Paired with DetailTimestampTransDateTime; the helper does not check that a date survives
        /// the round trip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long DetailDateTimeTransTimestamp(object detail, DateTime date)
        {
            return ((FXChartDetail)detail).DateTimeTransTimestamp(date);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PictureTradeInfomation(object picture, DateTime date, double price)
        {
            ((FXChartDrawingPicture)picture).TradeInfomation(date, price);
        }

        /// <summary>
        /// Casts the layer and detail and forwards the date and price so the picture is drawn at
        /// that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PictureDrawPicture(object picture, object layer, DateTime date, double price, object detail)
        {
            ((FXChartDrawingPicture)picture).DrawPicture((FXDrawLayerControl)layer, date, price, (FXChartDetail)detail);
        }

        /// <summary>
        /// Must run on the thread that holds the lock, or Monitor throws
        /// SynchronizationLockException; a null lock object throws ArgumentNullException. Each call
        /// releases one earlier Enter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MonitorExit(object lockObject)
        {
            Monitor.Exit(lockObject);
        }

        /// <summary>
        /// Ordinal, case-sensitive search; an empty value always matches and a null value throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringContains(object text, object value)
        {
            return ((string)text).Contains((string)value);
        }

        /// <summary>
        /// Removes the drawing's lines from the layer passed in, which must be the layer that drew
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawingRemoveDrawnLineOnDrawyLayer(object drawing, object layer)
        {
            ((FXChartDrawing)drawing).RemoveDrawnLineOnDrawyLayer((FXDrawLayerControl)layer);
        }

        /// <summary>
        /// Reads the ObjectName member directly, whereas CallDrawingGetObjectName goes through the
        /// GetObjectName method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawingObjectName(object drawing)
        {
            return ((FXChartDrawing)drawing).ObjectName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallDrawingGetObjectName(object drawing)
        {
            return ((FXChartDrawing)drawing).GetObjectName();
        }

        /// <summary>
        /// StartsWith(string) compares with the current culture's rules, unlike the ordinal
        /// Contains above; an empty prefix always matches and a null one throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringStartsWith(object text, object value)
        {
            return ((string)text).StartsWith((string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime DetailTimestampTransDateTime(object detail, long timestamp)
        {
            return ((FXChartDetail)detail).TimestampTransDateTime(timestamp);
        }

        /// <summary>
        /// Count of items, not the list's capacity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDoubleListCount(object list)
        {
            return ((List<double>)list).Count;
        }

        /// <summary>
        /// Read side of TrendLineSetAngle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetTrendLineAngle(object trendLine)
        {
            return ((FXChartDrawingTrendLineByAngle)trendLine).GetAngle();
        }

        /// <summary>
        /// Returns the drawing's own Pen reference, so GetPenColor, GetPenDashStyle and GetPenWidth
        /// see any later change made to that pen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawingPen(object drawing)
        {
            return ((FXChartDrawing)drawing).drawPen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetPenColor(object pen)
        {
            return ((Pen)pen).Color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Drawing.Drawing2D.DashStyle GetPenDashStyle(object pen)
        {
            return ((Pen)pen).DashStyle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetPenWidth(object pen)
        {
            return ((Pen)pen).Width;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetDrawingIsVisible(object drawing)
        {
            return ((FXChartDrawing)drawing).IsVisible;
        }

        /// <summary>
        /// Gives 1 for true and 0 for false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int BoolToInt32(bool value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Reads the drawing's drawTextVisible field as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetDrawingTextVisible(object drawing)
        {
            return ((FXChartDrawing)drawing).drawTextVisible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetDrawingIsSelectable(object drawing)
        {
            return ((FXChartDrawing)drawing).IsSelectable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDrawingFontAnchor(object drawing)
        {
            return ((FXChartDrawing)drawing).FontAnchor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawingFont(object drawing)
        {
            return ((FXChartDrawing)drawing).drawFont;
        }

        /// <summary>
        /// Size is in the font's own Unit, which is not necessarily points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetFontSize(object font)
        {
            return ((Font)font).Size;
        }

        /// <summary>
        /// Same enum as GetTextAnchor, read from a picture rather than a text drawing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FXChartEnumEx.ENUM_ARROW_ANCHOR GetPictureAnchor(object picture)
        {
            return ((FXChartDrawingPicture)picture).Anchor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FXChartEnumEx.ENUM_ARROW_ANCHOR GetTextAnchor(object text)
        {
            return ((FXChartDrawingText)text).Anchor;
        }

        /// <summary>
        /// Reads the picture's width field; GetPictureHeight reads height in the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPictureWidth(object picture)
        {
            return ((FXChartDrawingPicture)picture).width;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPictureHeight(object picture)
        {
            return ((FXChartDrawingPicture)picture).height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawingDescription(object drawing)
        {
            return ((FXChartDrawing)drawing).DrawingDescription;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringListCount(object list)
        {
            return ((List<string>)list).Count;
        }

        /// <summary>
        /// Name is the font family name, with no size or style.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFontName(object font)
        {
            return ((Font)font).Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetDrawingPoint(object drawingPoint)
        {
            return ((FXChartDrawingPoint)drawingPoint).Point;
        }

        /// <summary>
        /// Fills only {0}, so a format naming {1} throws FormatException and a null format throws
        /// ArgumentNullException; "{0:F2}" with 1.5 gives "1.50", using the current culture's
        /// decimal separator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object arg)
        {
            return string.Format((string)format, arg);
        }

        /// <summary>
        /// Forwards the angle with the layer and detail, so the line can be redrawn under the new
        /// angle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TrendLineSetAngle(object trendLine, double angle, object layer, object detail)
        {
            ((FXChartDrawingTrendLineByAngle)trendLine).SetAngle(angle, (FXDrawLayerControl)layer, (FXChartDetail)detail);
        }

        /// <summary>
        /// Throws OverflowException outside the int range, so 3000000000 fails rather than
        /// wrapping.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int LongToInt32(long value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// The int packs alpha in bits 24–31, red in 16–23, green in 8–15 and blue in 0–7, so
        /// 0x7F00FF00 gives alpha 127 and green 255.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color ColorFromArgb(int argb)
        {
            return Color.FromArgb(argb);
        }

        /// <summary>
        /// Colours only the given level of the retracement; the other levels keep their pens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RetracementSetPenColor(object retracement, Color clPen, int level)
        {
            ((FXChartDrawingRetracement)retracement).SetPenColor(clPen, level);
        }

        /// <summary>
        /// Same per-level rule as RetracementSetPenColor, applied to a fan line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FanLineSetPenColor(object fanLine, Color clPen, int level)
        {
            ((FXChartDrawingFanLine)fanLine).SetPenColor(clPen, level);
        }

        /// <summary>
        /// Style is set for one level at a time, as with colour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RetracementSetPenStyle(object retracement, FXChartEnumEx.ENUM_LINE_STYLE style, int level)
        {
            ((FXChartDrawingRetracement)retracement).SetPenStyle(style, level);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FanLineSetPenStyle(object fanLine, FXChartEnumEx.ENUM_LINE_STYLE style, int level)
        {
            ((FXChartDrawingFanLine)fanLine).SetPenStyle(style, level);
        }

        /// <summary>
        /// Width is an int here, although a Pen's width is a float.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RetracementSetPenWidth(object retracement, int width, int level)
        {
            ((FXChartDrawingRetracement)retracement).SetPenWidth(width, level);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FanLineSetPenWidth(object fanLine, int width, int level)
        {
            ((FXChartDrawingFanLine)fanLine).SetPenWidth(width, level);
        }
    }
}
