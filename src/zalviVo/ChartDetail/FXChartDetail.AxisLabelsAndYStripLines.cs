/*
 * Converts between pixel positions and Y axis values, tests whether a pixel or value falls inside
 * the visible zoom view, and rebuilds axis decorations: date marker strip lines and time labels on
 * the X axis, and custom labels and strip lines on the secondary Y axis. The pixel conversions
 * depend on the chart's current axis scaling, so their results follow whatever layout and zoom the
 * chart has when called. UpdateXAxis clears and rebuilds all X axis custom labels and strip lines
 * from mainSeries on every call. A color set through SetSpecificStripLineColor is only used by
 * later AddStripLineToYAxis calls.
 */
#region Using Directives

using static zalviVo.Themes.FXChartStyle;

using zalviVo.Themes;
using jaldaNia;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Runtime.CompilerServices;

#endregion Using Directives

namespace zalviVo.ChartDetail
{
    /// <summary>holds the chart area helpers used to customize the axes, labels and strip lines of a chart
    /// </summary>
    public partial class FXChartDetail
    {
        #region Public Properties

        /// a generic method accessible to all subclasses that calculates the Y value at a given pixel point y
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Double YValueAt(int y)
        {
            // NaN is the result for a pixel outside the visible Y range, so callers must check
            // with double.IsNaN.
            double retVal = double.NaN;

            // Here y is a pixel, so the int overload compares it against the pixel span of the
            // view.
            if (ContainsY(y))
            {
                retVal = ChartArea.AxisY.PixelPositionToValue(y);
            }

            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int YValueAtPixelPoint(double y)
        {
            // int.MaxValue is returned when the value lies outside the visible view.
            int retVal = int.MaxValue;

            // Here y is an axis value, so the double overload compares it against the view's value
            // bounds, not pixels.
            if (ContainsY(y))
            {
                // The cast truncates toward zero, so a pixel position of 123.9 becomes 123.
                retVal = (int)(ChartArea.AxisY.ValueToPixelPosition(y));
            }

            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsX(int x)
        {
            Axis myAxis = ChartArea.AxisX;
            // X pixels grow left to right, so the view minimum gives the left bound; both bounds
            // are inclusive.
            int xMinPixel = (int)myAxis.ValueToPixelPosition(myAxis.ScaleView.ViewMinimum);
            int xMaxPixel = (int)myAxis.ValueToPixelPosition(myAxis.ScaleView.ViewMaximum);

            if (x >= xMinPixel && x <= xMaxPixel)
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsY(int y)
        {
            Axis myAxis = ChartArea.AxisY;
            // Y pixels grow downward, so the view maximum maps to the top (smaller) pixel and the
            // minimum to the bottom; for a view 0..100 drawn from pixel 300 up to 50, the accepted
            // span is 50..300.
            int yMinPixel = (int)myAxis.ValueToPixelPosition(myAxis.ScaleView.ViewMaximum);
            int yMaxPixel = (int)myAxis.ValueToPixelPosition(myAxis.ScaleView.ViewMinimum);
            if (y >= yMinPixel && y <= yMaxPixel)
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsY(double y)
        {
            Axis myAxis = ChartArea.AxisY;
            // Both bounds are inclusive and come from the zoom view, not the full axis range.
            double yMinValue = myAxis.ScaleView.ViewMinimum;
            double yMaxValue = myAxis.ScaleView.ViewMaximum;
            if (y >= yMinValue && y <= yMaxValue)
            {
                return true;
            }

            return false;
        }


        /// <summary>Gets the axis value range covered by one pixel of the plot area,
        /// direction 0 uses the X axis, direction 1 uses the Y axis, any other direction gives NaN
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double PixelDistance(int direction)
        {
            // Stays NaN for any direction other than 0 or 1.
            double retVal = double.NaN;
            Axis axisToLookup;
            double minValue, maxValue;
            switch (direction)
            {
                case 0:
                    axisToLookup = ChartArea.AxisX;
                    // Uses the full axis Minimum and Maximum rather than the zoom view; an axis
                    // 0..500 over a 250 pixel wide plot gives 2 per pixel, and a zero width plot
                    // gives infinity or NaN.
                    minValue = axisToLookup.Minimum;
                    maxValue = axisToLookup.Maximum;
                    retVal = (maxValue - minValue) / (PlotMaxXY.X - PlotMinXY.X);

                    break;
                case 1:
                    axisToLookup = ChartArea.AxisY;
                    minValue = axisToLookup.Minimum;
                    maxValue = axisToLookup.Maximum;
                    retVal = (maxValue - minValue) / (PlotMaxXY.Y - PlotMinXY.Y);

                    break;
            }

            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateXAxis(Rectangle bound, int totalNumberOfData)
        {
            // Each early return leaves the existing X labels and strip lines untouched.
            if (mainSeries == null) return;

            if (mainSeries.IsEmpty()) return;

            if (bound.Width <= 0) return;

            if (totalNumberOfData <= 0) return;

            // Clearing first keeps repeated calls from piling up labels and lines.
            ChartArea.AxisX.CustomLabels.Clear();
            ChartArea.AxisX.StripLines.Clear();

            string firstLabel = mainSeries.XAxisShortValueAt(0);

            int labelPadding = 10;

            // The first label's width stands in for every label's width when spacing is worked
            // out.
            Size labelSize = TextRenderer.MeasureText(firstLabel, ChartArea.AxisX.TitleFont);

            // the width of the whole series in pixels, larger than the bound when the view is zoomed
            double seriesWidth = bound.Width;

            // The zoom is read from the last chart area of the container, not from this one.
            ChartArea lastChartArea = ChartContainer.ChartAreas.Last();
            if (!double.IsNaN(lastChartArea.AxisX.ScaleView.Size))
            {
                int visibleWidth = bound.Width;
                double viewSize = lastChartArea.AxisX.ScaleView.Size;
                // With 1000 data, a view size of 100 and 500 visible pixels, the series is 5000
                // pixels wide.
                seriesWidth = totalNumberOfData / viewSize * visibleWidth;
            }

            // With a 60 pixel label plus 10 padding, 5000 / 70 gives 71 labels; the result is then
            // capped at 1000 and at the data count, and raised to 1 if zero.
            int numberOfLabels = (int)(seriesWidth / (labelSize.Width + labelPadding));
            numberOfLabels = Math.Min(1000, numberOfLabels);
            numberOfLabels = Math.Min(totalNumberOfData, numberOfLabels);
            if (numberOfLabels == 0)
            {
                numberOfLabels = 1;
            }

            // Continuing the example, ceil(1000 / 71) = 15, so a label every 15 data, each
            // spanning its index plus or minus 7.5.
            int scanStep = (int)Math.Ceiling((double)totalNumberOfData / (double)numberOfLabels);
            double labelWidth = scanStep / 2d;

            // the minimum number of data between two marker lines so that their texts do not overlap
            int minimumDistance = (int)Math.Floor((labelSize.Width + labelPadding) * (totalNumberOfData / seriesWidth));

            // Zero means no marker line yet; the first pass sets it to 1, so the first date change
            // must lie more than minimumDistance past index 1.
            int lastLineIndex = 0;
            Color axisColor = FXChartStyle.ColorForKey(Theme, "AxisColor");

            // add a marker line wherever the date changes between two neighbouring data
            for (int i = 0; i < totalNumberOfData - 1; i++)
            {
                int next = i + 1;
                string nextDate = mainSeries.DateDescAt(next);
                string currentDate = mainSeries.DateDescAt(i);

                if (lastLineIndex == 0)
                {
                    lastLineIndex = next;
                }

                if (currentDate != nextDate)
                {
                    // The strip line sits at the first index of the new date and shows that date
                    // as its text.
                    FXStripLine s1 = new FXStripLine((double)next, nextDate, next.ToString());
                    s1.DataIndex = next;
                    s1.TextOrientation = System.Windows.Forms.DataVisualization.Charting.TextOrientation.Horizontal;
                    s1.BorderDashStyle = ChartDashStyle.NotSet;

                    // align the strip line text center
                    s1.TextAlignment = StringAlignment.Center;

                    s1.BorderColor = axisColor;
                    s1.ForeColor = axisColor;

                    // With minimumDistance floor(70 * 1000 / 5000) = 14, a date change at index 10
                    // after a line at 1 is skipped; skipped changes get neither a line nor a tick.
                    if (next - lastLineIndex > minimumDistance)
                    {
                        ChartArea.AxisX.StripLines.Add(s1);
                        lastLineIndex = next;

                        // An empty label whose grid ticks are tick marks only draws a tick under
                        // the marker line.
                        CustomLabel cl1 = new CustomLabel(next - labelWidth, next + labelWidth, "", 0, LabelMarkStyle.LineSideMark);
                        cl1.GridTicks = GridTickTypes.TickMark;
                        ChartArea.AxisX.CustomLabels.Add(cl1);
                    }
                }
            }

            // add the time labels, one every scanStep data
            for (int labelNumber = 1; labelNumber <= numberOfLabels; labelNumber++)
            {
                // Label indices start at scanStep, so index 0 never gets a time label.
                int labelIndex = labelNumber * scanStep;
                // Indices at or past the data count have no X label, so the label loop stops there.
                if (labelIndex >= totalNumberOfData) return;

                CustomLabel customLabel = new CustomLabel(labelIndex - labelWidth, labelIndex + labelWidth, mainSeries.XAxisShortValueAt(labelIndex), 0, LabelMarkStyle.LineSideMark);
                customLabel.GridTicks = GridTickTypes.All;
                ChartArea.AxisX.CustomLabels.Add(customLabel);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCustomYAxisGrid(List<double> labelValues)
        {
            // Row 0 is cleared on the primary Y axis here, and on AxisY2 by the next line, before
            // new labels are added.
            RemoveCustomLabels(0);
            foreach (CustomLabel oldLabel in ChartArea.AxisY2.CustomLabels.Where(l => l.RowIndex == 0).ToList()) ChartArea.AxisY2.CustomLabels.Remove(oldLabel);
            CustomLabel customLabel;
            // The label span is a tenth of the AxisY2 range; for a range of 0..50 a label at 20
            // covers 15..25.
            double halfPixel = (ChartArea.AxisY2.Maximum - ChartArea.AxisY2.Minimum) / 10;

            if (labelValues != null && labelValues.Count > 0)
            {
                var labelInterval = ChartArea.AxisY2.Interval;

                foreach (var f1 in labelValues)
                {
                    var f = (double)f1;
                    // The labels go in row 0, which is the row cleared above.
                    customLabel = new CustomLabel(f - halfPixel, f + halfPixel, f.ToString(mainDataFormat), 0, LabelMarkStyle.LineSideMark);
                    ChartArea.AxisY2.CustomLabels.Add(customLabel);
                    customLabel.GridTicks = GridTickTypes.All;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCustomLabels(List<double> labelValues, LabelMarkStyle markStyle, GridTickTypes gridStyle)
        {
            // Only row 1 on the primary Y axis is cleared; strip lines from earlier calls stay on
            // AxisY2.
            RemoveCustomLabels(1);
            if (labelValues != null && labelValues.Count > 0 && ChartArea != null)
            {
                var labelInterval = ChartArea.AxisY2.Interval;
                foreach (var f1 in labelValues)
                {
                    var f = Convert.ToDouble(f1);
                    StripLine s1 = new StripLine();
                    // An Interval of 0 draws a single, non-repeating strip at IntervalOffset, and
                    // the tiny StripWidth makes it a thin line.
                    s1.Interval = 0;
                    s1.IntervalOffset = (double)f;
                    s1.StripWidth = 0.0001;
                    s1.BackColor = Color.Black;
                    // The text uses the value's default ToString, not mainDataFormat.
                    s1.Text = String.Format(f.ToString());
                    s1.TextLineAlignment = StringAlignment.Far;

                    ChartArea.AxisY2.StripLines.Add(s1);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveCustomLabels(int rowIndex)
        {
            // Matching labels are collected first and removed afterwards, because removing from
            // the collection while enumerating it would change it mid-loop; the list is only
            // allocated when a match exists.
            List<CustomLabel> tobeRemoved = null;
            foreach (CustomLabel cl in ChartArea.AxisY.CustomLabels)
            {
                if (cl.RowIndex != rowIndex) continue;
                if (tobeRemoved == null)
                {
                    tobeRemoved = new List<CustomLabel>();
                }
                tobeRemoved.Add(cl);
            }

            if (tobeRemoved != null)
            {
                foreach (CustomLabel cl in tobeRemoved)
                {
                    ChartArea.AxisY.CustomLabels.Remove(cl);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStripLineToYAxis(List<StripLine> stripLines)
        {
            // A null list throws when enumerated; each strip line object passed in is modified and
            // added as is.
            foreach (StripLine stripLine in stripLines)
            {
                // An alpha of 0 marks a fully transparent color, which is replaced by
                // specificStripLineColor; colors the caller set with any opacity are kept.
                if (stripLine.BorderColor.A == 0)
                {
                    stripLine.BorderColor = specificStripLineColor;
                }
                if (stripLine.ForeColor.A == 0)
                {
                    stripLine.ForeColor = specificStripLineColor;
                }
                ChartArea.AxisY2.StripLines.Add(stripLine);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSpecificStripLineColor(Color color)
        {
            // Only strip lines added after this call pick up the new color.
            this.specificStripLineColor = color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSpecificStripLineStyle(ChartDashStyle lineStyle)
        {
            this.specificStripLineStyle = lineStyle;
        }

        #endregion
    }
}
