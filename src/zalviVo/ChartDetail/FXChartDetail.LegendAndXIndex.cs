/*
 * Converts between pixel positions, x-indexes of the main series and millisecond timestamps, keeps
 * each registered legend's text in step with the index under the cursor, and picks the Y-axis grid
 * step and offset. Most lookups go through mainSeries and return -1 or null when it is absent or
 * the index is out of range. Legend sources are kept in listLegendSource and their display is
 * delegated to LegendLayer. A pixel x reaches the legends through XIndexAtPixelValue, then
 * UpdateLegendByIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

using jaldaNia;
using zalviVo.Data;
using zalviVo.Drawing;
using zalviVo.ChartDrawing;

namespace zalviVo.ChartDetail
{

    /// <summary>
    /// Chart object that controls drawing one chart in the larger chart space
    /// </summary>
    public partial class FXChartDetail
    {
        /// <summary>
        /// Remove all FXDrawingSeries series after this chart, except the main series
        /// </summary>
        public void RemoveAllDrawingSeries()
        {
            // The keys are copied first so that entries can be removed from dictDrawing while the
            // loop runs without breaking its enumeration.
            List<string> seriesNames = new List<string>(dictDrawing.Keys);
            foreach (string seriesName in seriesNames)
            {
                RemoveDrawingSeries(seriesName, true);
            }
        }

        /// <summary>
        /// Transform DateTime value to Timestamp
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public long DateTimeTransTimestamp(DateTime date)
        {
            // Both dates are treated as the same clock, since subtraction ignores DateTime.Kind,
            // and the cast truncates toward zero: 1970-01-01 00:00:01.5 gives 1500, and dates
            // before 1970 give negative values.
            DateTime d1970 = new DateTime(1970, 1, 1, 0, 0, 0);
            TimeSpan ts = date.Subtract(d1970);
            long result = (long)ts.TotalMilliseconds;
            return result;
        }

        /// <summary>
        /// Transform a timestamp into a DateTime object
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public DateTime TimestampTransDateTime(long timestamp)
        {
            // This is the inverse of DateTimeTransTimestamp, and the result has Unspecified kind.
            DateTime d1970 = new DateTime(1970, 1, 1, 0, 0, 0);
            return d1970.AddMilliseconds((double)timestamp);
        }

        /// <summary>
        /// Find the corresponding XIndex for timestamp, if not exist, the value will be -1
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public int FindXIndexForTimestamp(long timestamp)
        {
            if (mainSeries != null)
            {
                return mainSeries.IndexForTimestamp(timestamp);
            }
            return -1;
        }

        /// <summary>
        /// Maps each drawing point's timestamp to a main-series index and returns the distinct hits
        /// in order of first appearance; timestamps with no index (-1) are dropped.
        /// </summary>
        private List<int> FindXIndexFromDataPoint(List<FXChartDrawingPoint> drawingData)
        {
            List<int> listResult = new List<int>();
            for (int i = 0; i < drawingData.Count; i++)
            {
                long time = drawingData[i].Timestamp;
                int index = FindXIndexForTimestamp(time);
                if (index >= 0 && listResult.IndexOf(index) < 0)
                {
                    listResult.Add(index);
                }
            }
            return listResult;
        }
        public List<FXChartDrawing> AllChartDrawing()
        {
            List<FXChartDrawing> listDrawing = new List<FXChartDrawing>();
            // The caller gets a new list, so changing it does not change dictDrawing.
            listDrawing = new List<FXChartDrawing>(dictDrawing.Values);
            return listDrawing;
        }

        /// <summary>
        /// Aims for about six gridlines using a 1, 2 or 5 step scaled by a power of ten, then sets
        /// IntervalOffset so the lines sit on multiples of that step. Worked case with 2 decimals,
        /// min 1.03 and max 1.33: roughStep 0.05, exponent 2, stepBase 5, interval 0.05, start
        /// 1.00, offset reduced by 0.03.
        /// </summary>
        private void IntervalCalc(double targetMax,
            double targetMin,
            double offset)
        {
            int digits = 0;
            int exponent = 0;
            int stepBase = 0;
            int lastDigit = 0;
            double roughStep = 0;
            double normalized = 0;
            double interval = 0;
            double scaledMin = 0;
            double start = 0;
            double intervalOffset = 0;
            try
            {
                int decimals = GetDecimalFromSeries();

                roughStep = Math.Round((targetMax - targetMin) / 6, decimals, MidpointRounding.AwayFromZero);
                normalized = roughStep * Math.Pow(10, decimals);
                // This is the length of the scaled step's string form, which is its digit count
                // when the value is a whole positive number. Exponent is then chosen so the step
                // has one digit before the decimal point.
                digits = normalized.ToString().Length;
                exponent = decimals - digits + 1;
                normalized = roughStep * Math.Pow(10, exponent);
                normalized = Math.Round(normalized, 0, MidpointRounding.AwayFromZero);

                // After rounding, 1 and 2 are kept as they are and 3 to 7 become 5. Anything above
                // 7 moves up one power of ten with base 1, so 8 at exponent 2 becomes an interval
                // of 0.1.
                if (normalized == 1 || normalized == 2)
                {
                    stepBase = Convert.ToInt32(normalized);
                }
                else if (normalized > 2 && normalized <= 7)
                {
                    stepBase = 5;
                }
                else if (normalized > 7)
                {
                    exponent--;
                    stepBase = 1;
                }

                interval = stepBase / Math.Pow(10, exponent);

                // The minimum is floored in step units, then aligned down to a multiple of
                // stepBase. For base 2 the value is made even, and for base 5 it ends in 0 or 5,
                // so 107 becomes 105.
                scaledMin = Math.Floor(targetMin * Math.Pow(10, exponent));
                if (stepBase == 1)
                {
                    start = scaledMin / Math.Pow(10, exponent);
                }
                else if (stepBase == 2)
                {
                    if (scaledMin % 2 != 0)
                    {
                        scaledMin--;
                    }
                    start = scaledMin / Math.Pow(10, exponent);
                }
                else if (stepBase == 5)
                {
                    lastDigit = Convert.ToInt32(scaledMin % 10);
                    if (lastDigit < stepBase)
                    {
                        start = (scaledMin - lastDigit) / Math.Pow(10, exponent);
                    }
                    else
                    {
                        start = scaledMin / Math.Pow(10, exponent) - (lastDigit - stepBase) / Math.Pow(10, exponent);
                    }
                }

                // Shifts the first gridline from the axis minimum to the aligned start, while
                // keeping the caller's offset.
                intervalOffset = offset - (targetMin - start);
                ChartArea.AxisY.IntervalOffset = intervalOffset;

                ChartArea.AxisY.Interval = interval;
            }
            catch (Exception ex)
            {
                // Errors here, such as an overflow in Convert.ToInt32, are logged as a warning and
                // not passed to the caller.
                Lanvibex.Logger.Log(EventLogLevel.WARNING, "Failed to calculate interval", ex);
            }
        }

        /// <summary>
        /// Resets every registered legend to show only its name, in the main series colour.
        /// </summary>
        public void AddLegendSource()
        {
            if (listLegendSource.Count <= 0)
            {
                return;
            }

            foreach (IFXChartLegend legendSource in listLegendSource)
            {
                List<FXLegendText> texts = new List<FXLegendText>();
                // With no point selected, each legend shows only its source's name.
                texts.Add(new FXLegendText(legendSource.LegendName(), mainSeries.SeriesColor));
                LegendLayer.AddLegendForChartDetail(this, legendSource.LegendIdentifier(), texts);
            }
        }


        public void AddLegendSource(IFXChartLegend legendSource, Color defaultColor)
        {
            // Each source is registered only once, and a repeat call does not touch its existing
            // legend or colour.
            if (listLegendSource.Contains(legendSource))
            {
                return;
            }
            List<FXLegendText> texts = new List<FXLegendText>();
            texts.Add(new FXLegendText(legendSource.LegendName(), defaultColor));
            LegendLayer.AddLegendForChartDetail(this, legendSource.LegendIdentifier(), texts);
            listLegendSource.Add(legendSource);
        }

        public void RemoveLegendSource(IFXChartLegend legendSource)
        {
            // LegendLayer.RemoveLegend is called even when the source was not in the list.
            listLegendSource.Remove(legendSource);
            LegendLayer.RemoveLegend(this, legendSource.LegendIdentifier());
        }

        public void BringMainLegendToTop()
        {
            if (mainSeries != null)
            {
                LegendLayer.BringLegendToTop(this, mainSeries.Identifier);
            }
        }

        public void UpdateLegendByPoint(int xPoint)
        {
            int xIndex;
            // Only pixels strictly between 0 and the container width update the legends, so both
            // edges are ignored.
            if (xPoint > 0 && xPoint < this.ChartContainer.Width)
            {
                xIndex = XIndexAtPixelValue(xPoint);
            }
            else
            {
                return;
            }
            UpdateLegendByIndex(xIndex);
        }

        public int XIndexAtPixelValue(int x)
        {
            // When x is outside the chart, int.MinValue is returned in place of an index.
            int xIndex=int.MinValue;
            if (ContainsX(x))
            {
                Axis xAxis = ChartArea.AxisX;
                double xd = xAxis.PixelPositionToValue(x);
                // The axis value is rounded half away from zero to the nearest index, so 12.5
                // gives 13.
                xIndex = (int)Math.Round(xd, MidpointRounding.AwayFromZero);
            }
            return xIndex;
        }

        public int XIndexAtPixelPoint(int x)
        {
            int xIndex;
            if (ContainsX(x))
            {
                // x is passed as an X-axis value and its pixel position is truncated by the cast,
                // with Int32.MaxValue returned outside the chart.
                xIndex = (int)(ChartArea.AxisX.ValueToPixelPosition(x));
            }
            else
            {
                xIndex = Int32.MaxValue;
            }
            return xIndex;
        }

        public void UpdateLegendByIndex(int index)
        {
            foreach (IFXChartLegend legendSource in listLegendSource)
            {
                // Each source builds its own text for the index, so one call refreshes every
                // legend.
                LegendLayer.UpdateLegendText(this, legendSource.LegendIdentifier(), legendSource.LegendAtIndex(index));
            }
        }

        public long XValueAtIndex(int xIndex)
        {
            long result = -1;
            if (mainSeries != null && xIndex >= 0 && xIndex < mainSeries.SeriesPointCount())
            {
                result = mainSeries.TimestampAt(xIndex);
            }
            return result;
        }

        /// <summary>
        /// Chains pixel to index to timestamp, and returns -1 if there is no main series, the pixel
        /// is outside the chart, or the index is outside the series.
        /// </summary>
        public long XValueAt(int x)
        {
            long value = -1;
            if (mainSeries != null && ContainsX(x))
            {
                int xIndex = XIndexAtPixelValue(x);
                if (xIndex >= 0 && xIndex < mainSeries.SeriesPointCount())
                {
                    value = mainSeries.TimestampAt(xIndex);
                }
            }
            return value;
        }

        /// <summary>
        /// Follows the same path as XValueAt but returns the main series' formatted X label, or
        /// null.
        /// </summary>
        public string XValueDescAt(int x)
        {
            string value = null;
            if (mainSeries != null && ContainsX(x))
            {
                int xIndex = XIndexAtPixelValue(x);
                if (xIndex >= 0 && xIndex < mainSeries.SeriesPointCount())
                {
                    value = mainSeries.XAxisFormattedValueAt(xIndex);
                }
            }
            return value;
        }

        public Point PixelPointAt(int xIndex, double yValue)
        {
            Point result = Point.Empty;
            try
            {
                Axis axis = ChartArea.AxisX;
                Axis yAxis = ChartArea.AxisY;
                // Values on an axis bound count as out of range, so a point exactly at the minimum
                // or maximum also yields Point.Empty.
                if (xIndex <= axis.Minimum || xIndex >= axis.Maximum ||
                    yValue <= yAxis.Minimum || yValue >= yAxis.Maximum)
                {
                    Lanvibex.Logger.Log(EventLogLevel.INFO, "Computed points out of visible range", null);
                    return result;
                }

                if (axis == null)
                {
                    return result;
                }

                if (yAxis == null)
                {
                    return result;
                }
                double xPixel = axis.ValueToPixelPosition(xIndex);
                double yPixel = yAxis.ValueToPixelPosition(yValue);

                // Both pixels are rounded half away from zero. Point.Empty is (0,0), so callers
                // cannot tell it apart from a real point at the origin.
                result = new Point((int)Math.Round(xPixel, MidpointRounding.AwayFromZero),
                    (int)Math.Round(yPixel, MidpointRounding.AwayFromZero));
            }
            catch
            {
                result = Point.Empty;
            }
            return result;
        }

        public string YValueDescAt(int y)
        {
            string desc = null;
            if (ContainsY(y))
            {
                // The Y value under the pixel is formatted with mainDataFormat, and null is
                // returned outside the chart.
                desc = ChartArea.AxisY.PixelPositionToValue(y).ToString(mainDataFormat);
            }
            return desc;
        }

    }
}
