/*
 * Adds static one-line helpers to the FXChart control, each doing exactly one step: calling a
 * drawing, layer or detail method, reading or setting a WinForms property, converting a value with
 * System.Convert, or returning an image from the project resources. The helpers keep no state of
 * their own: every object they act on comes in as a parameter, and the single instance member,
 * DisposeBase, acts only on the chart itself. Ordering rules come from the wrapped APIs, such as
 * SuspendLayout before ResumeLayout and MeasureString before GraphicsDispose. None of them checks
 * for null, so a null argument fails inside the wrapped call.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using jaldaNia;

using zalviVo;
using zalviVo.Drawing;
using zalviVo.ChartDrawing;
using zalviVo.ChartDetail;
using zalviVo.Properties;


namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {

        // Informs parent about ChartType being changed
        public delegate void ChartTypeChangedHandler(FXChart chart, FXChartConst.FXChartType chartType);

        /// <summary>
        /// The style goes to the drawing unchanged; any check or mapping of the enum happens inside
        /// SetPenStyle.
        /// </summary>
        internal static void DrawingSetPenStyle(FXChartDrawing drawing, FXChartEnumEx.ENUM_LINE_STYLE style)
        {
            drawing.SetPenStyle(style);
        }

        internal static void DrawingSetPenWidth(FXChartDrawing drawing, int width)
        {
            drawing.SetPenWidth(width);
        }

        /// <summary>
        /// Convert.ToBoolean gives false only for 0. Any other value is true: 1, -1 and 5 all map
        /// to true.
        /// </summary>
        internal static bool LongToBoolean(long value)
        {
            return System.Convert.ToBoolean(value);
        }

        /// <summary>
        /// The flag is passed through unchanged, so its meaning is decided by SetDrawingHidden and
        /// not by the parameter name.
        /// </summary>
        internal static void DrawingSetDrawingHidden(FXChartDrawing drawing, FXDrawLayerControl layer, bool visible)
        {
            drawing.SetDrawingHidden(layer, visible);
        }

        /// <summary>
        /// Maps true to 1 and false to 0. A round trip through LongToBoolean is therefore lossy: 5
        /// becomes true and then 1.
        /// </summary>
        internal static long BooleanToLong(bool value)
        {
            return System.Convert.ToInt64(value);
        }

        internal static void DrawingSetSelectable(FXChartDrawing drawing, bool selectable)
        {
            drawing.SetSelectable(selectable);
        }

        /// <summary>
        /// Returns whatever bool the retracement's GapSetting reports for the given layer and gap.
        /// FanLineGapSetting below mirrors it for fan lines.
        /// </summary>
        internal static bool RetracementGapSetting(FXChartDrawingRetracement drawing, FXDrawLayerControl layer, int gap)
        {
            return drawing.GapSetting(layer, gap);
        }

        internal static bool FanLineGapSetting(FXChartDrawingFanLine drawing, FXDrawLayerControl layer, int gap)
        {
            return drawing.GapSetting(layer, gap);
        }

        internal static void DrawingSetTextAnchor(FXChartDrawing drawing, FXChartEnumEx.ENUM_ANCHOR_POINT anchor)
        {
            drawing.SetTextAnchor(anchor);
        }

        /// <summary>
        /// Pictures and texts take the arrow-anchor enum, while DrawingSetTextAnchor takes the
        /// anchor-point enum on the base drawing type.
        /// </summary>
        internal static void PictureSetAnchor(FXChartDrawingPicture drawing, FXChartEnumEx.ENUM_ARROW_ANCHOR anchor)
        {
            drawing.SetAnchor(anchor);
        }

        internal static void TextSetAnchor(FXChartDrawingText drawing, FXChartEnumEx.ENUM_ARROW_ANCHOR anchor)
        {
            drawing.SetAnchor(anchor);
        }

        internal static void PictureSetWidth(FXChartDrawingPicture drawing, int width)
        {
            drawing.SetWidth(width);
        }

        internal static void PictureSetHeight(FXChartDrawingPicture drawing, int height)
        {
            drawing.SetHeight(height);
        }

        /// <summary>
        /// Gives the detail's long X value for pixel column x, the same kind of long timestamp that
        /// TextDrawText accepts.
        /// </summary>
        internal static long DetailXValueAt(FXChartDetail detail, int x)
        {
            return detail.XValueAt(x);
        }

        internal static void TextUpdatePoint(FXChartDrawingText drawing, FXChartDrawingPoint point)
        {
            drawing.UpdatePoint(point);
        }

        internal static void PictureUpdatePoint(FXChartDrawingPicture drawing, FXChartDrawingPoint point)
        {
            drawing.UpdatePoint(point);
        }

        /// <summary>
        /// Returns the bool from SetObjectName unchanged, so the caller gets the drawing's own
        /// answer on whether the name was taken.
        /// </summary>
        internal static bool DrawingSetObjectName(FXChartDrawing drawing, FXDrawLayerControl layer, string name)
        {
            return drawing.SetObjectName(layer, name);
        }

        internal static void DrawingSetToolTip(FXChartDrawing drawing, string toolTip)
        {
            drawing.SetToolTip(toolTip);
        }

        internal static void DrawingSetDescription(FXChartDrawing drawing, string description)
        {
            drawing.SetDescription(description);
        }

        /// <summary>
        /// Renames through the layer rather than the drawing, keyed by the old name. The bool
        /// result comes straight from ChangeDrawingName.
        /// </summary>
        internal static bool LayerChangeDrawingName(FXDrawLayerControl layer, string oldName, string newName)
        {
            return layer.ChangeDrawingName(oldName, newName);
        }

        internal static void DrawingSetTextFont(FXChartDrawing drawing, Font font)
        {
            drawing.SetTextFont(font);
        }

        internal static void DrawingSetTextColor(FXChartDrawing drawing, Color color)
        {
            drawing.SetTextColor(color);
        }

        /// <summary>
        /// Hands the layer, timestamp, price and detail straight to DrawText in that order.
        /// </summary>
        internal static void TextDrawText(FXChartDrawingText drawing, FXDrawLayerControl layer, long timestamp, double price, FXChartDetail detail)
        {
            drawing.DrawText(layer, timestamp, price, detail);
        }

        /// <summary>
        /// The string's size in the given font, as measured by this Graphics object. It must run
        /// before GraphicsDispose on the same object, because a disposed Graphics cannot be used.
        /// </summary>
        internal static SizeF GraphicsMeasureString(Graphics graphics, string text, Font font)
        {
            return graphics.MeasureString(text, font);
        }

        internal static void GraphicsDispose(Graphics graphics)
        {
            graphics.Dispose();
        }

        /// <summary>
        /// Releases the image's GDI+ resources. Any later use of the same Image instance fails.
        /// </summary>
        internal static void ImageDispose(Image image)
        {
            image.Dispose();
        }

        /// <summary>
        /// The description comes back typed as object.
        /// </summary>
        internal static object DrawingGetDescription(FXChartDrawing drawing)
        {
            return drawing.GetDescription();
        }

        /// <summary>
        /// Reads the public valueDistance field directly, while ParallelLineSetValueDistance writes
        /// through SetValueDistance.
        /// </summary>
        internal static double ParallelLineValueDistance(FXChartDrawingParallelLine drawing)
        {
            return drawing.valueDistance;
        }

        internal static double ProjectedParallelValueDistance(FXChartDrawingProjectedParallel drawing)
        {
            return drawing.valueDistance;
        }

        internal static double ObjectToDouble(object value)
        {
            return System.Convert.ToDouble(value);
        }

        internal static float DrawingFontDegree(FXChartDrawing drawing)
        {
            return drawing.FontDegree;
        }

        /// <summary>
        /// Widening is exact but shows float error: 0.1f becomes 0.10000000149011612.
        /// </summary>
        internal static double FloatToDouble(float value)
        {
            return System.Convert.ToDouble(value);
        }

        internal static void ParallelLineSetValueDistance(FXChartDrawingParallelLine drawing, double distance)
        {
            drawing.SetValueDistance(distance);
        }

        internal static void ProjectedParallelSetValueDistance(FXChartDrawingProjectedParallel drawing, double distance)
        {
            drawing.SetValueDistance(distance);
        }

        /// <summary>
        /// Rounds to nearest with ties to even: 2.5 gives 2, 3.5 gives 4, -1.5 gives -2. NaN or
        /// values outside the int range throw OverflowException.
        /// </summary>
        internal static int DoubleToInt(double value)
        {
            return System.Convert.ToInt32(value);
        }

        internal static void LayerSetDrawingMode(FXDrawLayerControl layer, bool isDrawingMode)
        {
            layer.SetDrawingMode(isDrawingMode);
        }

        /// <summary>
        /// Forwards name, WinForms chart type and drawing to the detail. DetailRemoveDrawingSeries
        /// removes a series again by that same name.
        /// </summary>
        internal static void DetailAddDrawingSeries(FXChartDetail detail, string name, SeriesChartType chartType, FXChartDrawing drawing)
        {
            detail.AddDrawingSeries(name, chartType, drawing);
        }

        internal static void DrawingRemoveHotSpotOnDrawLayer(FXChartDrawing drawing, FXDrawLayerControl layer)
        {
            drawing.RemoveHotSpotOnDrawLayer(layer);
        }

        internal static void DrawingRemoveDescription(FXChartDrawing drawing, FXDrawLayerControl layer)
        {
            drawing.RemoveDescription(layer);
        }

        internal static void DrawingUpdateChartIdentifier(FXChartDrawing drawing, string identifier)
        {
            drawing.UpdateChartIdentifier(identifier);
        }

        internal static void DetailRemoveDrawingSeries(FXChartDetail detail, string name, bool removeData)
        {
            detail.RemoveDrawingSeries(name, removeData);
        }

        internal static void DrawingStartEditingMode(FXChartDrawing drawing)
        {
            drawing.StartEditingMode();
        }

        /// <summary>
        /// Ends editing with the point passed in. DrawingStartEditingMode is the matching call that
        /// begins it.
        /// </summary>
        internal static void DrawingEndEditingMode(FXChartDrawing drawing, FXDrawLayerControl layer, Point newPoint)
        {
            drawing.EndEditingMode(layer, newPoint);
        }

        /// <summary>
        /// Control.Enabled also reports false when a parent control is disabled, even if this
        /// control's own flag is true.
        /// </summary>
        internal static bool ControlEnabled(Control control)
        {
            return control.Enabled;
        }

        /// <summary>
        /// Parses with the current culture and allows group separators. Under en-US, "1,5" parses
        /// as 15, while null gives 0 and an empty string throws FormatException.
        /// </summary>
        internal static double StringToDouble(string value)
        {
            return System.Convert.ToDouble(value);
        }

        /// <summary>
        /// Takes the same three arguments as DetailCanZoom, so a zoom and the check that guards it
        /// can be given identical values.
        /// </summary>
        internal static void DetailZoom(FXChartDetail detail, int times, double scaleUnit, FXChartConst.FXChartZoomType zoomType)
        {
            detail.Zoom(times, scaleUnit, zoomType);
        }

        internal static int TableGetRow(TableLayoutPanel table, Control control)
        {
            return table.GetRow(control);
        }

        internal static TableLayoutControlCollection TableControls(TableLayoutPanel table)
        {
            return table.Controls;
        }

        internal static void ControlsRemove(Control.ControlCollection controls, Control control)
        {
            controls.Remove(control);
        }

        /// <summary>
        /// Puts the control at the given column and row. A value of -1 lets the panel choose that
        /// coordinate.
        /// </summary>
        internal static void TableControlsAdd(TableLayoutControlCollection controls, Control control, int column, int row)
        {
            controls.Add(control, column, row);
        }

        internal static TableLayoutRowStyleCollection TableRowStyles(TableLayoutPanel table)
        {
            return table.RowStyles;
        }

        /// <summary>
        /// An index outside the row-style collection throws ArgumentOutOfRangeException.
        /// </summary>
        internal static RowStyle RowStyleAt(TableLayoutRowStyleCollection rowStyles, int index)
        {
            return rowStyles[index];
        }

        /// <summary>
        /// Takes the base TableLayoutStyle, so it works for both RowStyle and ColumnStyle entries.
        /// </summary>
        internal static void StyleSetSizeType(TableLayoutStyle style, SizeType sizeType)
        {
            style.SizeType = sizeType;
        }

        internal static void ControlPerformLayout(Control control)
        {
            control.PerformLayout();
        }

        internal static bool OnOffButtonSelected(FXChartOnOffButton button)
        {
            return button.Selected;
        }

        internal static bool DetailCanZoom(FXChartDetail detail, int times, double scaleUnit, FXChartConst.FXChartZoomType zoomType)
        {
            return detail.CanZoom(times, scaleUnit, zoomType);
        }

        /// <summary>
        /// Pairs with ControlSuspendLayout. Passing true applies any layout work held back while
        /// layout was suspended.
        /// </summary>
        internal static void ControlResumeLayout(Control control, bool performLayout)
        {
            control.ResumeLayout(performLayout);
        }

        /// <summary>
        /// Invoke runs every subscriber in order. A null handler throws, and an exception from one
        /// subscriber stops the ones after it.
        /// </summary>
        internal static void InvokeChartTypeChanged(ChartTypeChangedHandler handler, FXChart chart, FXChartConst.FXChartType chartType)
        {
            handler.Invoke(chart, chartType);
        }

        internal static string ControlName(Control control)
        {
            return control.Name;
        }

        internal static void InvokePropertyChanged(PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs args)
        {
            handler.Invoke(sender, args);
        }

        internal static void ControlSetSize(Control control, Size size)
        {
            control.Size = size;
        }

        /// <summary>
        /// Calls UserControl.Dispose(bool) non-virtually, so it skips any Dispose override declared
        /// on FXChart.
        /// </summary>
        internal void DisposeBase(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Under the ISupportInitialize contract, this needs a matching EndInit on the same
        /// component.
        /// </summary>
        internal static void BeginInitialize(ISupportInitialize component)
        {
            component.BeginInit();
        }

        internal static void ControlSuspendLayout(Control control)
        {
            control.SuspendLayout();
        }

        internal static void PictureBoxSetTabIndex(PictureBox pictureBox, int tabIndex)
        {
            pictureBox.TabIndex = tabIndex;
        }

        /// <summary>
        /// TabIndex only affects focus order when TabStop is true.
        /// </summary>
        internal static void PictureBoxSetTabStop(PictureBox pictureBox, bool tabStop)
        {
            pictureBox.TabStop = tabStop;
        }

        /// <summary>
        /// AutoSizeMode has an effect only when the panel's AutoSize is true.
        /// </summary>
        internal static void PanelSetAutoSizeMode(Panel panel, AutoSizeMode mode)
        {
            panel.AutoSizeMode = mode;
        }

        internal static void TableSetColumnCount(TableLayoutPanel table, int count)
        {
            table.ColumnCount = count;
        }

        internal static TableLayoutColumnStyleCollection TableColumnStyles(TableLayoutPanel table)
        {
            return table.ColumnStyles;
        }

        /// <summary>
        /// Returns the index at which the column style was added.
        /// </summary>
        internal static int ColumnStylesAdd(TableLayoutColumnStyleCollection columnStyles, ColumnStyle style)
        {
            return columnStyles.Add(style);
        }

        internal static void TableSetGrowStyle(TableLayoutPanel table, TableLayoutPanelGrowStyle growStyle)
        {
            table.GrowStyle = growStyle;
        }

        internal static void TableSetRowCount(TableLayoutPanel table, int count)
        {
            table.RowCount = count;
        }

        internal static int RowStylesAdd(TableLayoutRowStyleCollection rowStyles, RowStyle style)
        {
            return rowStyles.Add(style);
        }

        internal static void ChartSetBorderlineColor(System.Windows.Forms.DataVisualization.Charting.Chart chart, Color color)
        {
            chart.BorderlineColor = color;
        }

        /// <summary>
        /// A span below 1 throws ArgumentOutOfRangeException.
        /// </summary>
        internal static void TableSetColumnSpan(TableLayoutPanel table, Control control, int span)
        {
            table.SetColumnSpan(control, span);
        }

        /// <summary>
        /// A minimum larger than the current size makes the control grow to it.
        /// </summary>
        internal static void ControlSetMinimumSize(Control control, Size size)
        {
            control.MinimumSize = size;
        }

        internal static void ChartSetSize(System.Windows.Forms.DataVisualization.Charting.Chart chart, Size size)
        {
            chart.Size = size;
        }

        internal static void ButtonSetAutoSizeMode(Button button, AutoSizeMode mode)
        {
            button.AutoSizeMode = mode;
        }

        internal static FlatButtonAppearance ButtonFlatAppearance(ButtonBase button)
        {
            return button.FlatAppearance;
        }

        /// <summary>
        /// BorderSize is used when the button's FlatStyle is Flat, which ButtonSetFlatStyle sets.
        /// </summary>
        internal static void FlatAppearanceSetBorderSize(FlatButtonAppearance appearance, int borderSize)
        {
            appearance.BorderSize = borderSize;
        }

        internal static void ButtonSetFlatStyle(ButtonBase button, FlatStyle flatStyle)
        {
            button.FlatStyle = flatStyle;
        }

        /// <summary>
        /// Returns the plain image from the project resources. The matching _on variant is read by
        /// ResourceDarkVGOn.
        /// </summary>
        internal static Image ResourceDarkVG()
        {
            return zalviVo.Properties.Resources.Dark_VG;
        }

        internal static void ButtonSetImage(ButtonBase button, Image image)
        {
            button.Image = image;
        }

        internal static void ControlSetMargin(Control control, Padding margin)
        {
            control.Margin = margin;
        }

        internal static Image ResourceDarkVGOn()
        {
            return zalviVo.Properties.Resources.Dark_VG_on;
        }

        internal static void ButtonSetUseVisualStyleBackColor(ButtonBase button, bool useVisualStyleBackColor)
        {
            button.UseVisualStyleBackColor = useVisualStyleBackColor;
        }

        /// <summary>
        /// Adds the handler without removing earlier ones, so adding the same handler twice makes
        /// it run twice per click.
        /// </summary>
        internal static void ControlAddClick(Control control, EventHandler handler)
        {
            control.Click += handler;
        }

        internal static Image ResourceDarkHG()
        {
            return zalviVo.Properties.Resources.Dark_HG;
        }

        internal static Image ResourceDarkHGOn()
        {
            return zalviVo.Properties.Resources.Dark_HG_on;
        }

        internal static Image ResourceDarkLine()
        {
            return zalviVo.Properties.Resources.Dark_Line;
        }

        internal static Image ResourceDarkLineOn()
        {
            return zalviVo.Properties.Resources.Dark_Line_on;
        }

        /// <summary>
        /// The OHLC and Candle images come in three states (disabled, normal and _on), while the
        /// other pairs have only normal and _on.
        /// </summary>
        internal static Image ResourceDarkOHLCDisabled()
        {
            return zalviVo.Properties.Resources.Dark_OHLC_Disabled;
        }

        internal static Image ResourceDarkOHLC()
        {
            return zalviVo.Properties.Resources.Dark_OHLC;
        }

        internal static Image ResourceDarkOHLCOn()
        {
            return zalviVo.Properties.Resources.Dark_OHLC_on;
        }

        internal static Image ResourceDarkCandleDisabled()
        {
            return zalviVo.Properties.Resources.Dark_Candle_Disabled;
        }

        internal static Image ResourceDarkCandle()
        {
            return zalviVo.Properties.Resources.Dark_Candle;
        }

        internal static Image ResourceDarkCandleOn()
        {
            return zalviVo.Properties.Resources.Dark_Candle_on;
        }

        internal static Image ResourceDarkCH()
        {
            return zalviVo.Properties.Resources.Dark_CH;
        }

        internal static Image ResourceDarkCHOn()
        {
            return zalviVo.Properties.Resources.Dark_CH_on;
        }

        internal static Image ResourceDarkZoomOut()
        {
            return zalviVo.Properties.Resources.Dark_ZoomOut;
        }
    }
}
