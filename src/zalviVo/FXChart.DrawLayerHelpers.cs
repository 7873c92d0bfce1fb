/*
 * Gives the rest of FXChart a set of thin static wrappers, and each one does a single property
 * read, assignment or call on a WinForms control, a chart element, the draw layer, a chart detail
 * or a drawing. Most of them take their operands as object and cast them to the concrete type
 * inside. A wrong type therefore raises InvalidCastException inside the wrapper, and a null target
 * fails with NullReferenceException at the member access. Every wrapper is marked NoInlining, so
 * the JIT keeps it as a separate call instead of folding its body into the caller. The wrappers
 * share no state and impose no call order of their own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;
using zalviVo.Properties;
using jaldaNia;
using System.Collections.Concurrent;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The text is cast to string before the assignment, so a non-string value throws
        /// InvalidCastException and the Text stays unchanged, while null passes the cast and goes
        /// to the setter as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlText(object control, object text)
        {
            ((Control)control).Text = (string)text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Size GetChartSize(object chart)
        {
            // Size is a struct and comes back as a copy, so changing the result does not resize
            // the chart.
            return ((Chart)chart).Size;
        }

        /// <summary>
        /// The three Prepare wrappers take no argument beyond the layer; whatever setup they do
        /// happens inside FXDrawLayerControl.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerPrepareToolTip(object drawLayer)
        {
            ((FXDrawLayerControl)drawLayer).PrepareToolTip();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerPrepareCrosshair(object drawLayer)
        {
            ((FXDrawLayerControl)drawLayer).PrepareCrosshair();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerPrepareLegend(object drawLayer)
        {
            ((FXDrawLayerControl)drawLayer).PrepareLegend();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlCollection(object control)
        {
            // Returns the live Control.ControlCollection as object; AddControlToCollection expects
            // exactly that object back, and its cast fails on anything else.
            return ((Control)control).Controls;
        }

        /// <summary>
        /// Adding to a parent's Controls collection makes the control a child of that parent, so it
        /// is laid out and shown inside the parent's bounds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlToCollection(object collection, object control)
        {
            ((Control.ControlCollection)collection).Add((Control)control);
        }

        /// <summary>
        /// Dock resizes and places the control against its parent's edges; for example,
        /// DockStyle.Fill makes it cover whatever client area the other docked siblings leave free.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlDock(object control, DockStyle dock)
        {
            ((Control)control).Dock = dock;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlAutoSize(object control, bool autoSize)
        {
            ((Control)control).AutoSize = autoSize;
        }

        /// <summary>
        /// TabIndex sets the control's place in the keyboard focus order among its siblings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlTabIndex(object control, int tabIndex)
        {
            ((Control)control).TabIndex = tabIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetBlackColor()
        {
            // Color.Black is fully opaque (alpha 255), unlike GetTransparentColor below.
            return Color.Black;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlForeColor(object control, Color color)
        {
            ((Control)control).ForeColor = color;
        }

        /// <summary>
        /// ContentAlignment combines vertical and horizontal placement; for example, MiddleCenter
        /// centres the text both ways inside the label's box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLabelTextAlign(object label, ContentAlignment alignment)
        {
            ((Label)label).TextAlign = alignment;
        }

        /// <summary>
        /// The rectangle is a struct passed by value, so the draw layer receives its own copy of
        /// the boundary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerUpdateCrossHairBoundary(object drawLayer, Rectangle bound)
        {
            ((FXDrawLayerControl)drawLayer).UpdateCrossHairBoundary(bound);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPaintChartElement(object args)
        {
            // The painted element is handed back as object; its runtime type is what separates one
            // chart element from another.
            return ((ChartPaintEventArgs)args).ChartElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            // Turns a RuntimeTypeHandle, such as the one typeof yields, into its Type, which
            // TypesEqual can then compare with the GetType() result of a painted element.
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TypesEqual(Type left, Type right)
        {
            // Equality here is exact: the Type of a subclass does not equal the Type of its base,
            // so testing against ChartArea does not match a type derived from it.
            return left == right;
        }

        /// <summary>
        /// The chart and the args are cast before the delegate runs, so the handler always receives
        /// an FXChart and an FXChartPaintEventArgs; a null handler throws NullReferenceException on
        /// Invoke.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChartOnPaint(object handler, object chart, object args)
        {
            ((ChartOnPaintHandler)handler).Invoke((FXChart)chart, (FXChartPaintEventArgs)args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerSetCrossHairVisible(object drawLayer, bool visible)
        {
            ((FXDrawLayerControl)drawLayer).SetCrossHairVisible(visible);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerSetToolTipVisible(object drawLayer, bool visible)
        {
            ((FXDrawLayerControl)drawLayer).SetToolTipVisible(visible);
        }

        /// <summary>
        /// Invalidate only marks the control for repainting, and the paint happens later when the
        /// message loop processes it; UpdateControl below is the call that forces pending paints at
        /// once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvalidateControl(object control)
        {
            ((Control)control).Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChartAreaCount(object chartAreas)
        {
            // The argument must be a Collection<ChartArea> or a type derived from it, or the cast
            // throws.
            return ((Collection<ChartArea>)chartAreas).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetMouseX(object args)
        {
            // X and Y are in pixels relative to the control that raised the mouse event, not to
            // the screen; a click 10 pixels from that control's left edge gives X = 10.
            return ((MouseEventArgs)args).X;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetMouseY(object args)
        {
            return ((MouseEventArgs)args).Y;
        }

        /// <summary>
        /// Top is measured in pixels from the top of the parent's client area.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlTop(object control)
        {
            return ((Control)control).Top;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawingPointChartIdentifier(object point)
        {
            return ((FXChartDrawingPoint)point).ChartIdentifier;
        }

        /// <summary>
        /// The line-drawing and editing-line wrappers take the same argument order (drawing, layer,
        /// point, detail) and cast each one before forwarding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawingDrawLineOnDrawLayer(object drawing, object drawLayer, object point, object detail)
        {
            ((FXChartDrawing)drawing).DrawLineOnDrawLayer((FXDrawLayerControl)drawLayer, (FXChartDrawingPoint)point, (FXChartDetail)detail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawingDrawEditingLineOnDrawLayer(object drawing, object drawLayer, object point, object detail)
        {
            ((FXChartDrawing)drawing).DrawEditingLineOnDrawLayer((FXDrawLayerControl)drawLayer, (FXChartDrawingPoint)point, (FXChartDetail)detail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MathCeiling(double value)
        {
            // Math.Ceiling rounds toward positive infinity: 2.1 gives 3, -2.1 gives -2, and 4.0
            // stays 4.
            return Math.Ceiling(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Rectangle DetailGetChartBound(object detail)
        {
            // The bound comes back as a Rectangle copy; editing it does not change the detail.
            return ((FXChartDetail)detail).GetChartBound();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailUpdateLegendByPoint(object detail, int xPoint)
        {
            ((FXChartDetail)detail).UpdateLegendByPoint(xPoint);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DetailYValueDescAt(object detail, int y)
        {
            // Returns the description object for a pixel row, whereas DetailYValueAt returns the
            // numeric value for the same kind of row.
            return ((FXChartDetail)detail).YValueDescAt(y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DrawingIsOnTheLine(object drawing, Point mousePoint, object detail)
        {
            // The mouse point is passed by value, and the hit test itself happens inside the
            // drawing using the detail's scaling.
            return ((FXChartDrawing)drawing).IsOnTheLine(mousePoint, (FXChartDetail)detail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawingToolTip(object drawing)
        {
            return ((FXChartDrawing)drawing).DrawingToolTip;
        }

        /// <summary>
        /// The text is cast to string, so anything other than a string or null throws before the
        /// draw layer is reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerDrawToolTip(object drawLayer, Point point, Rectangle bound, object text)
        {
            ((FXDrawLayerControl)drawLayer).DrawToolTip(point, bound, (string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDrawingCount(object drawings)
        {
            return ((List<FXChartDrawing>)drawings).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetRectangleCount(object rectangles)
        {
            // This and GetDrawingCount read Count without copying the list.
            return ((List<Rectangle>)rectangles).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSizeNSCursor()
        {
            // Cursors.SizeNS is the shared vertical double-arrow cursor; the same instance comes
            // back on every call, so it can be compared with the control's current cursor.
            return Cursors.SizeNS;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlCursor(object control)
        {
            return ((Control)control).Cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CursorsEqual(object left, object right)
        {
            // Uses the Cursor equality operator; CursorsNotEqual below uses the matching !=
            // operator, so for any pair the two wrappers give opposite answers.
            return (System.Windows.Forms.Cursor)left == (System.Windows.Forms.Cursor)right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetTransparentColor()
        {
            // Color.Transparent has alpha 0, so anything painted with it leaves the background
            // visible.
            return Color.Transparent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color ColorFromArgb(int alpha, int red, int green, int blue)
        {
            // Each component must lie in 0 to 255, or Color.FromArgb throws ArgumentException; for
            // example, (128, 0, 0, 255) gives a half-transparent blue.
            return Color.FromArgb(alpha, red, green, blue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetElementPositionHeight(object position)
        {
            // ElementPosition values in the chart control are percentages of the chart's size, not
            // pixels, so this height has to be scaled before it is compared with pixel values.
            return ((ElementPosition)position).Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAxisTitleFont(object axis)
        {
            return ((Axis)axis).TitleFont;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Size MeasureText(object text, object font)
        {
            // TextRenderer.MeasureText returns the pixel size the string takes when drawn in the
            // given font; paired with GetAxisTitleFont, it gives the space an axis title needs.
            return TextRenderer.MeasureText((string)text, (Font)font);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAxisScrollBar(object axis)
        {
            return ((Axis)axis).ScrollBar;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetScrollBarSize(object scrollBar)
        {
            // The scroll bar size comes back as a double, unlike the int pixel values the mouse
            // and control wrappers return.
            return ((AxisScrollBar)scrollBar).Size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int MathAbs(int value)
        {
            // Math.Abs turns -7 into 7, but int.MinValue has no positive int counterpart, so that
            // input throws OverflowException.
            return Math.Abs(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearRectangles(object rectangles)
        {
            ((List<Rectangle>)rectangles).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CursorsNotEqual(object left, object right)
        {
            return (System.Windows.Forms.Cursor)left != (System.Windows.Forms.Cursor)right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCrossCursor()
        {
            return Cursors.Cross;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DetailXValueDescAt(object detail, int x)
        {
            // This is the X counterpart of DetailYValueDescAt: it maps a pixel column to its
            // description object.
            return ((FXChartDetail)detail).XValueDescAt(x);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerDrawCrossHair(object drawLayer, Point point, Rectangle bound, object xText, object yText, bool drawNow)
        {
            ((FXDrawLayerControl)drawLayer).DrawCrossHair(point, bound, (string)xText, (string)yText, drawNow);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateControl(object control)
        {
            ((Control)control).Update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetViewEventAxis(object args)
        {
            return ((ViewEventArgs)args).Axis;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetViewEventChartArea(object args)
        {
            return ((ViewEventArgs)args).ChartArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetViewEventNewPosition(object args)
        {
            // NewPosition and NewSize describe the axis view that the event is applying, in axis
            // values rather than pixels.
            return ((ViewEventArgs)args).NewPosition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetViewEventNewSize(object args)
        {
            return ((ViewEventArgs)args).NewSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailUpdateYMinMaxForRange(object detail, int start, int size)
        {
            ((FXChartDetail)detail).UpdateYMinMaxForRange(start, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChartDidPaint(object handler, object chart, object args)
        {
            ((ChartDidPaintHandler)handler).Invoke((FXChart)chart, (FXChartPaintEventArgs)args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DrawingTool GetDrawingTool(object drawing)
        {
            return ((FXChartDrawing)drawing).DrawingTool;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawingChartIdentifier(object drawing)
        {
            return ((FXChartDrawing)drawing).ChartIdentifier;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDrawingPointCount(object points)
        {
            return ((List<FXChartDrawingPoint>)points).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetDrawingPointTimestamp(object point)
        {
            // A drawing point stores a long timestamp; DetailFindXIndexForTimestamp maps that back
            // to an int index into the detail's data.
            return ((FXChartDrawingPoint)point).Timestamp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DetailFindXIndexForTimestamp(object detail, long timestamp)
        {
            return ((FXChartDetail)detail).FindXIndexForTimestamp(timestamp);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetDrawingPointYValue(object point)
        {
            return ((FXChartDrawingPoint)point).YValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point DetailPixelPointAt(object detail, int xIndex, double yValue)
        {
            // Chaining GetDrawingPointTimestamp, DetailFindXIndexForTimestamp and
            // GetDrawingPointYValue into this call places a stored drawing point at its pixel
            // position on the current chart.
            return ((FXChartDetail)detail).PixelPointAt(xIndex, yValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawingSetDrawingValid(object drawing, object drawLayer, bool valid)
        {
            ((FXChartDrawing)drawing).SetDrawingValid((FXDrawLayerControl)drawLayer, valid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawingIdentifier(object drawing)
        {
            return ((FXChartDrawing)drawing).DrawingIdentifier;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawingUpdateMousePointForDetail(object drawing, object detail)
        {
            ((FXChartDrawing)drawing).UpdateMousePoint((FXChartDetail)detail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawingSetTextHidden(object drawing, bool hidden)
        {
            ((FXChartDrawing)drawing).SetTextHidden(hidden);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ArrowDrawArrow(object arrow, object drawLayer, Point point1, object detail)
        {
            ((FXChartDrawingArrow)arrow).DrawArrow((FXDrawLayerControl)drawLayer, point1, (FXChartDetail)detail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PictureDrawPicture(object picture, object drawLayer, object detail)
        {
            ((FXChartDrawingPicture)picture).DrawPicture((FXDrawLayerControl)drawLayer, (FXChartDetail)detail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TextDrawText(object text, object drawLayer, object detail)
        {
            ((FXChartDrawingText)text).DrawText((FXDrawLayerControl)drawLayer, (FXChartDetail)detail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second, object third)
        {
            // string.Concat treats null parts as empty, so ("a", null, "b") gives "ab" instead of
            // throwing.
            return string.Concat((string)first, (string)second, (string)third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAxisScaleView(object axis)
        {
            return ((Axis)axis).ScaleView;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetScaleViewSize(object scaleView)
        {
            // An axis with no zoomed view reports Size as NaN, and NaN never equals itself, so
            // IsNaN below is the reliable test.
            return ((AxisScaleView)scaleView).Size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNaN(double value)
        {
            return double.IsNaN(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ScaleViewZoom(object scaleView, double viewStart, double viewEnd)
        {
            ((AxisScaleView)scaleView).Zoom(viewStart, viewEnd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ScaleViewZoomReset(object scaleView, int numberOfViews)
        {
            ((AxisScaleView)scaleView).ZoomReset(numberOfViews);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailUpdateXAxis(object detail, Rectangle bound, int totalNumberOfData)
        {
            ((FXChartDetail)detail).UpdateXAxis(bound, totalNumberOfData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DetailGetValueCount(object detail)
        {
            return ((FXChartDetail)detail).ValueCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailUpdatePlotArea(object detail)
        {
            ((FXChartDetail)detail).UpdatePlotArea();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetScaleViewPosition(object scaleView)
        {
            // Position is the start of the current view in axis values; like Size, it can be NaN
            // when no view is set.
            return ((AxisScaleView)scaleView).Position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCursorEventAxis(object args)
        {
            return ((CursorEventArgs)args).Axis;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCursorEventChartArea(object args)
        {
            return ((CursorEventArgs)args).ChartArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetailClearSelection(object detail)
        {
            ((FXChartDetail)detail).ClearSelection();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DrawingAddPoint(object drawing, object point)
        {
            // The bool that AddPoint returns is passed back unchanged; AddBasePoint further down
            // returns nothing.
            return ((FXChartDrawing)drawing).AddPoint((FXChartDrawingPoint)point);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DrawingIsDataReadyToDraw(object drawing)
        {
            return ((FXChartDrawing)drawing).IsDataReadyToDraw();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawingUpdateMousePoint(object drawing)
        {
            ((FXChartDrawing)drawing).UpdateMousePoint();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLayerRemoveDrawing(object drawLayer, object drawingIdentifier)
        {
            ((FXDrawLayerControl)drawLayer).RemoveDrawing((string)drawingIdentifier);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetMouseLocation(object args)
        {
            // Location is the same position as (X, Y) from GetMouseX and GetMouseY, packed into
            // one Point.
            return ((MouseEventArgs)args).Location;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double DetailYValueAt(object detail, int y)
        {
            // Maps a pixel row to a numeric Y value; the result can be fed to
            // InvokeHorizontalLineClicked as the clicked price.
            return ((FXChartDetail)detail).YValueAt(y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DetailGetDecimalFromSeries(object detail)
        {
            // Returns the decimal-place count as an int taken from the detail's series.
            return ((FXChartDetail)detail).GetDecimalFromSeries();
        }

        /// <summary>
        /// The handler gets the clicked price and the identifier of the pane's main data, and its
        /// return value is the price that is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double InvokeHorizontalLineClicked(object handler, double price, string dataIdentifier)
        {
            return ((ChartDrawHorizontalLineClickedHandler)handler).Invoke(price, dataIdentifier);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDrawingPointXValue(object point)
        {
            // XValue is an int, unlike the long Timestamp stored on the same point.
            return ((FXChartDrawingPoint)point).XValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DrawLayerIsOnHotSpot(object drawLayer, Point mousePoint)
        {
            // The hot-spot result comes back typed as object, so the caller has to cast it to
            // whatever FXDrawLayerControl returns.
            return ((FXDrawLayerControl)drawLayer).IsOnHotSpot(mousePoint);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitString(object text, object separators, StringSplitOptions options)
        {
            // With separators {","}, the text "a,,b" gives "a", "", "b" under
            // StringSplitOptions.None, and "a", "b" under RemoveEmptyEntries.
            return ((string)text).Split((string[])separators, options);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawingAddBasePoint(object drawing, object point)
        {
            ((FXChartDrawing)drawing).AddBasePoint((FXChartDrawingPoint)point);
        }
    }
}
