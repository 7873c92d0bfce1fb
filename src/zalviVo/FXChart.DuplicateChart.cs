/*
 * Builds a standalone copy of the chartContainer chart at a size the caller gives, and sets the
 * colours used for price movements. DuplicateChartWithSize first rebuilds each chart area with its
 * axis, grid, strip-line and label settings and gives it a matching legend, then copies every
 * series with cleaned legend text and cloned points, and last fits each area's Y axis to its
 * copied data with a margin. The Y range step reads the copied series, so it must run after they
 * are added. SetColor stores three colours and re-applies them to the latest-price labels when the
 * price label holds a number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Runtime.CompilerServices;
namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        //Duplicate SERIES chart
        [MethodImpl(MethodImplOptions.NoInlining)]
        Chart DuplicateChartWithSize(int width, int height, string title)
        {
            // The new chart takes its size from the caller and its back colour from the source. It
            // is returned without being placed on any form or control.
            Chart chart = new Chart();
            chart.Name = "DuplicatedChart";
            chart.BackColor = chartContainer.BackColor;

            //Set the WIDTH of the chart
            chart.Width = (width);
            chart.Height = (height);

            // X-axis custom labels come from the main chart area only and are added to every
            // copied area, while Y-axis custom labels below come from each area's own axis.
            ChartArea mainChartArea = GetMainChartDetail().ChartArea;
            CustomLabelsCollection customLabels = mainChartArea.AxisX.CustomLabels;

            //Create Chart Area similar to Pervious Chart Area
            foreach (ChartArea areaProperties in chartContainer.ChartAreas)
            {
                // Each copied area keeps the source area's name, because series and legends are
                // later matched to areas by that name.
                ChartArea chartArea = new ChartArea();

                chartArea.Name = areaProperties.Name;
                chartArea.Position = areaProperties.Position;
                chartArea.InnerPlotPosition = areaProperties.InnerPlotPosition;
                chartArea.AxisX.Enabled = areaProperties.AxisX.Enabled;
                chartArea.AxisX.LabelAutoFitStyle = areaProperties.AxisX.LabelAutoFitStyle;
                chartArea.AxisX.LabelStyle.Font = areaProperties.AxisX.LabelStyle.Font;
                chartArea.AxisX.MajorGrid.Enabled = areaProperties.AxisX.MajorGrid.Enabled;
                chartArea.AxisX.MajorGrid.Interval = areaProperties.AxisX.MajorGrid.Interval;
                chartArea.AxisX.MinorGrid.Interval = areaProperties.AxisX.MinorGrid.Interval;
                chartArea.AxisX.IntervalAutoMode = areaProperties.AxisX.IntervalAutoMode;
                chartArea.AxisX.MajorGrid.Enabled = areaProperties.AxisX.MajorGrid.Enabled;
                chartArea.AxisX.MinorGrid.Enabled = areaProperties.AxisX.MinorGrid.Enabled;
                chartArea.AxisX.IntervalType = areaProperties.AxisX.IntervalType;
                chartArea.AxisX.LabelStyle.ForeColor = areaProperties.AxisX.LabelStyle.ForeColor;
                foreach (CustomLabel myCustomLabel in customLabels)
                {
                    chartArea.AxisX.CustomLabels.Add(myCustomLabel);
                }

                chartArea.AxisY.Enabled = areaProperties.AxisY.Enabled;
                chartArea.AxisY.LabelAutoFitStyle = areaProperties.AxisY.LabelAutoFitStyle;
                chartArea.AxisY.LabelAutoFitMaxFontSize = areaProperties.AxisY.LabelAutoFitMaxFontSize;
                chartArea.AxisY.LabelAutoFitMinFontSize = areaProperties.AxisY.LabelAutoFitMinFontSize;
                chartArea.AxisY.LabelStyle.Font = areaProperties.AxisY.LabelStyle.Font;
                chartArea.AxisY.MajorGrid.Enabled = areaProperties.AxisY.MajorGrid.Enabled;
                chartArea.AxisY.MinorGrid.Interval = areaProperties.AxisY.MinorGrid.Interval;
                chartArea.AxisY.IsStartedFromZero = areaProperties.AxisY.IsStartedFromZero;
                chartArea.AxisY.IntervalAutoMode = areaProperties.AxisY.IntervalAutoMode;
                chartArea.AxisY.MajorGrid.Enabled = areaProperties.AxisY.MajorGrid.Enabled;
                chartArea.AxisY.MinorGrid.Enabled = areaProperties.AxisY.MinorGrid.Enabled;
                chartArea.AxisY.IntervalType = areaProperties.AxisY.IntervalType;
                chartArea.AxisY.LabelStyle.ForeColor = areaProperties.AxisY.LabelStyle.ForeColor;
                chartArea.AxisY.LabelStyle.Format = areaProperties.AxisY.LabelStyle.Format;
                //Sprit Line
                StripLine x;
                // Strip lines are rebuilt as new objects field by field, while custom labels are
                // added as the existing objects.
                foreach (StripLine p in areaProperties.AxisY.StripLines)
                {
                    x = new StripLine();
                    x.Interval = p.Interval;
                    x.IntervalOffset = p.IntervalOffset;
                    x.StripWidth = p.StripWidth;
                    x.IntervalOffsetType = p.IntervalOffsetType;
                    x.IntervalType = p.IntervalType;
                    x.StripWidthType = p.StripWidthType;
                    x.BorderColor = p.BorderColor;
                    x.BorderWidth = p.BorderWidth;
                    x.BorderDashStyle = p.BorderDashStyle;
                    x.BackColor = p.BackColor;

                    chartArea.AxisY.StripLines.Add(x);
                }

                foreach (CustomLabel lbl in areaProperties.AxisY.CustomLabels)
                {
                    chartArea.AxisY.CustomLabels.Add(lbl);
                }

                // Every copied area is aligned vertically with the area named by
                // FXChartConst.MAIN_CHART, so the panes share X positions and inner plot size.
                chartArea.AlignWithChartArea = FXChartConst.MAIN_CHART;
                chartArea.AlignmentOrientation = AreaAlignmentOrientations.Vertical;
                chartArea.AlignmentStyle = AreaAlignmentStyles.All;
                chart.ChartAreas.Add(chartArea);
                Legend legend = new Legend(areaProperties.Name);
                legend.Enabled = true;
                legend.Name = areaProperties.Name;
                legend.Docking = Docking.Left;
                legend.BackColor = this.BackColor;
                legend.ForeColor = this.ForeColor;
                chart.Legends.Add(legend);
            }

            //Create Duplicate SERIES
            Series series;
            string chartName;

            int iBracket1st;
            int iBracket2nd;
            int lenOfChartTypeNameString;

            // Walks the source series by index, so the copies are added in the source order.
            int N = 0;
            while (true)
            {
                if (N >= chartContainer.Series.Count) break;
                series = new Series();
                series.ChartArea = chartContainer.Series[N].ChartArea;
                series.ChartType = chartContainer.Series[N].ChartType;
                series.Color = chartContainer.Series[N].Color;
                series.Name = chartContainer.Series[N].Name;

                // The main data series shows the caller's title as its legend text. When it is not
                // a line chart, its colour is set to the control's back colour.
                if (chartContainer.Series[N].Name == GetMainChartDetail().mainDataIdentifier)
                {
                    series.LegendText = title;
                    if (series.ChartType != SeriesChartType.Line)
                        series.Color = this.BackColor;
                }
                else
                {
                    chartName = chartContainer.Series[N].Name;
                    iBracket1st = chartName.IndexOf("%%", 0);
                    if (iBracket1st >= 0)
                    {
                        // The second search starts one past the first "%%" and the marker length
                        // is added, so the removed span runs through the closing "%%". If there is
                        // no closing "%%", the span shrinks to the two characters of the opening
                        // marker.
                        iBracket2nd = chartName.IndexOf("%%", iBracket1st + 1);
                        iBracket2nd = (iBracket2nd < 0 ? iBracket1st : iBracket2nd) + "%%".Length;

                        lenOfChartTypeNameString = iBracket2nd - iBracket1st;
                        chartName = chartName.Remove(iBracket1st, lenOfChartTypeNameString);
                    }
                    chartName = chartName.Replace("_", " ");
                    series.LegendText = chartName;
                }

                series.MarkerStyle = chartContainer.Series[N].MarkerStyle;
                series.MarkerColor = chartContainer.Series[N].MarkerColor;
                // The legend is chosen by the area name, which works because each legend was named
                // after its area above.
                series.Legend = chartContainer.Series[N].ChartArea;

                foreach (DataPoint dataPnt in chartContainer.Series[N].Points)
                {
                    // Points are cloned so the copy owns its own DataPoint objects. Later changes
                    // to the source chart's points do not move into the duplicate.
                    series.Points.Add(dataPnt.Clone());
                }

                chart.Series.Add(series);

                N++;
            }

            //Adjust the YAxis Split
            int IdxChartArea = 0;
            // Sets each copied area's Y range from only the series assigned to it.
            while (true)
            {
                if (IdxChartArea >= chart.ChartAreas.Count) break;
                ChartArea chartArea = chart.ChartAreas[IdxChartArea];
                // The max starts at the lowest double and the min at the highest, so the first
                // real value replaces each of them.
                double valueOfMax = double.MinValue;
                double valueOfMin = double.MaxValue;
                foreach (Series chrt in chart.Series)
                {
                    if (chrt.ChartArea != chartArea.Name) continue;
                    DataPoint pnt = null;
                    DataPoint pn2 = null;
                    // For candlesticks, the point with the highest Y1 (high) and the point with
                    // the lowest Y2 (low) are used. All Y values of those two points are then
                    // scanned.
                    if (chrt.ChartType == SeriesChartType.Candlestick)
                    {
                        pnt = chrt.Points.FindMaxByValue("Y1");
                        pn2 = chrt.Points.FindMinByValue("Y2");
                    }
                    else
                    {
                        pnt = chrt.Points.FindMaxByValue();
                        pn2 = chrt.Points.FindMinByValue();
                    }
                    if (pnt == null || pn2 == null) continue;
                    int e = 0;
                    while (true)
                    {
                        // FindMaxByValue and FindMinByValue return null on a series with no
                        // points, so an empty series is skipped before this scan.
                        if (e >= pnt.YValues.Length) break;
                        valueOfMax = Math.Max(valueOfMax, pnt.YValues[e]);
                        e++;
                    }
                    e = 0;
                    while (true)
                    {
                        if (e >= pn2.YValues.Length) break;
                        valueOfMin = Math.Min(valueOfMin, pn2.YValues[e]);
                        e++;
                    }
                }
                // Pads the range by a tenth of its span on each side. For example, a max of 110
                // and a min of 90 give a span of 20 and a pad of 2, so the axis runs from 88 to
                // 112.
                double maxMinusMin = (valueOfMax - valueOfMin) / 10;
                chartArea.AxisY.Maximum = (valueOfMax + maxMinusMin);
                chartArea.AxisY.Minimum = (valueOfMin - maxMinusMin);
                IdxChartArea++;
            }

            return chart;
        }
        /// <summary>
        /// Stores the colours for up, down and unchanged moves. It refreshes the latest-price label
        /// colours at once when the price label exists and its text parses as a decimal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetColor(Color colorUp, Color colorDown, Color colorUnchange)
        {
            this.colorUp = colorUp;
            this.colorDown = colorDown;
            this.colorUnchange = colorUnchange;
            // Without the label there is nothing to recolour, so the colours are only stored and
            // are used by later updates.
            if (lblLatestPrice != null)
            {
                decimal tempBid;
                // If the label text does not parse, the new colours are stored but no refresh
                // happens here.
                if (decimal.TryParse(lblLatestPrice.Text, out tempBid))
                {
                    tempBid = Math.Round(tempBid, decimalPlace);
                    // The refresh is driven by the stored latest and previous bid values, not by
                    // the number parsed from the label text.
                    UpdateLatestLabelsColor(numLatestBid, numOldBid);
                }

            }
        }
    }
}
