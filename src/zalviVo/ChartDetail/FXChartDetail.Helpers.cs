/*
 * Gathers internal static one-line forwarders, each passing its arguments straight to one
 * property, method or setter on chart controls, axes, strip lines, custom labels, FXSeries, legend
 * objects, the logger, or Math, Convert and TextRenderer, and returning the result unchanged. The
 * methods keep no state and do not call one another, so they can be used in any order. No argument
 * is checked, so a forwarder that reads a member of a null object throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.ChartSeries;
using zalviVo.Data;
using jaldaNia;

namespace zalviVo.ChartDetail {
    public partial class FXChartDetail {

        internal static object SeriesIdentifier(FXSeries series) {
            return series.Identifier;
        }

        internal static bool StartsWithText(String text, String prefix) {
            // StartsWith given only a string compares with the current culture, unlike
            // ContainsText below, which compares ordinally; a null prefix throws
            // ArgumentNullException.
            return text.StartsWith(prefix);
        }

        internal static object FindMaxMinInRange(FXSeries series, int start, int size) {
            return series.FindMaxMinInRange(start, size);
        }

        internal static bool IsNaN(double value) {
            return double.IsNaN(value);
        }

        internal static double StripIntervalOffset(StripLine strip) {
            return strip.IntervalOffset;
        }

        internal static double StripWidth(StripLine strip) {
            return strip.StripWidth;
        }

        internal static double MaxOf(double a, double b) {
            // If either argument is NaN the result is NaN, so one NaN spreads through a running
            // maximum; IsNaN above can screen values first, and MinOf behaves the same way.
            return Math.Max(a, b);
        }

        internal static double MinOf(double a, double b) {
            return Math.Min(a, b);
        }

        internal static bool ContainsText(String text, String value) {
            return text.Contains(value);
        }

        internal static object GetRawData(FXSeries series, int xIndex) {
            return series.GetRawData(xIndex);
        }

        internal static DataPointCollection SeriesPoints(Series series) {
            return series.Points;
        }

        internal static double[] PointYValues(DataPoint point) {
            return point.YValues;
        }

        internal static int SeriesNumberOfDecimal(FXSeries series) {
            return series.NumberofDecimal;
        }

        /// <summary>
        /// Convert rounds to the nearest integer with ties going to even, so 2.5 gives 2 and 3.5
        /// gives 4; NaN or a value outside the long range throws OverflowException.
        /// </summary>
        internal static long ToInt64(double value) {
            return Convert.ToInt64(value);
        }

        /// <summary>
        /// A long above 2^53 (9,007,199,254,740,992) may not convert exactly: 2^53 + 1 becomes
        /// 2^53, so a round trip back through ToInt64 can shift a large timestamp.
        /// </summary>
        internal static double ToDouble(long value) {
            return Convert.ToDouble(value);
        }

        internal static int SeriesIndexForTimestamp(FXSeries series, long timestamp) {
            return series.IndexForTimestamp(timestamp);
        }

        /// <summary>
        /// The digits count must lie between 0 and 15, otherwise Math.Round throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static double RoundValue(double value, int digits, MidpointRounding mode) {
            return Math.Round(value, digits, mode);
        }

        internal static double PowerOf(double x, double y) {
            return Math.Pow(x, y);
        }

        internal static int TextLength(String text) {
            return text.Length;
        }

        /// <summary>
        /// Uses the same tie-to-even rounding as ToInt64, so 0.5 gives 0 and 1.5 gives 2; a value
        /// outside the int range throws OverflowException.
        /// </summary>
        internal static int ToInt32(double value) {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Floor moves toward negative infinity, so -1.5 gives -2, while CeilingOf gives -1 for the
        /// same input.
        /// </summary>
        internal static double FloorOf(double value) {
            return Math.Floor(value);
        }

        internal static void SetAxisIntervalOffset(Axis axis, double offset) {
            axis.IntervalOffset = offset;
        }

        internal static void SetAxisInterval(Axis axis, double interval) {
            axis.Interval = interval;
        }

        /// <summary>
        /// Level, message and exception go through unchanged to the static Lanvibex.Logger.
        /// </summary>
        internal static void WriteLog(EventLogLevel level, String message, Exception ex) {
            Lanvibex.Logger.Log(level, message, ex);
        }

        internal static int LegendCount(List<IFXChartLegend> legends) {
            return legends.Count;
        }

        internal static object LegendName(IFXChartLegend legend) {
            return legend.LegendName();
        }

        internal static object LegendIdentifier(IFXChartLegend legend) {
            return legend.LegendIdentifier();
        }

        internal static void BringLegendToTop(zalviVo.Drawing.FXDrawLayerControl layer, FXChartDetail detail, String identifier) {
            layer.BringLegendToTop(detail, identifier);
        }

        internal static Size ChartSize(Chart chart) {
            return chart.Size;
        }

        internal static double PixelPositionToValue(Axis axis, double position) {
            return axis.PixelPositionToValue(position);
        }

        /// <summary>
        /// Rounds to a whole number, with the mode settling ties: 2.5 gives 3 with AwayFromZero and
        /// 2 with ToEven.
        /// </summary>
        internal static double RoundValue(double value, MidpointRounding mode) {
            return Math.Round(value, mode);
        }

        internal static long SeriesTimestampAt(FXSeries series, int x) {
            return series.TimestampAt(x);
        }

        internal static object SeriesXAxisFormattedValueAt(FXSeries series, int x) {
            return series.XAxisFormattedValueAt(x);
        }

        internal static double AxisMinimum(Axis axis) {
            return axis.Minimum;
        }

        internal static double AxisMaximum(Axis axis) {
            return axis.Maximum;
        }

        internal static CustomLabelsCollection AxisCustomLabels(Axis axis) {
            return axis.CustomLabels;
        }

        /// <summary>
        /// Takes the general Collection type, so any collection of custom labels can be cleared
        /// through it.
        /// </summary>
        internal static void ClearCustomLabels(Collection<CustomLabel> labels) {
            labels.Clear();
        }

        internal static void ClearStripLines(Collection<StripLine> strips) {
            strips.Clear();
        }

        internal static object SeriesXAxisShortValueAt(FXSeries series, int x) {
            return series.XAxisShortValueAt(x);
        }

        internal static Font AxisTitleFont(Axis axis) {
            return axis.TitleFont;
        }

        /// <summary>
        /// Returns the pixel width and height that the text takes when drawn through GDI in the
        /// given font.
        /// </summary>
        internal static Size MeasureText(String text, Font font) {
            return TextRenderer.MeasureText(text, font);
        }

        internal static ChartAreaCollection GetChartAreas(Chart chart) {
            return chart.ChartAreas;
        }

        /// <summary>
        /// The int overload of MinOf; a call that mixes an int and a double resolves to the double
        /// version.
        /// </summary>
        internal static int MinOf(int a, int b) {
            return Math.Min(a, b);
        }

        internal static double CeilingOf(double value) {
            return Math.Ceiling(value);
        }

        internal static object SeriesDateDescAt(FXSeries series, int x) {
            return series.DateDescAt(x);
        }

        internal static void SetStripIntervalOffset(StripLine strip, double offset) {
            strip.IntervalOffset = offset;
        }

        internal static void SetStripTextOrientation(StripLine strip, TextOrientation orientation) {
            strip.TextOrientation = orientation;
        }

        internal static void SetStripBorderDashStyle(StripLine strip, ChartDashStyle style) {
            strip.BorderDashStyle = style;
        }

        internal static void SetStripTextAlignment(StripLine strip, StringAlignment alignment) {
            strip.TextAlignment = alignment;
        }

        internal static void SetCustomLabelGridTicks(CustomLabel label, GridTickTypes ticks) {
            label.GridTicks = ticks;
        }

        internal static int CustomLabelRowIndex(CustomLabel label) {
            return label.RowIndex;
        }

        /// <summary>
        /// Tag holds whatever object was attached to the element and comes back typed as object, so
        /// callers must cast it.
        /// </summary>
        internal static object ElementTag(ChartElement element) {
            return element.Tag;
        }

        internal static int StripLineCount(Collection<StripLine> strips) {
            return strips.Count;
        }
    }
}
