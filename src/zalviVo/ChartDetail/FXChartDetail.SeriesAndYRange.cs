/*
 * Keeps the chart area's Y axis fitted to the data in the current X view, and manages the chart's
 * series: draw order in the chart control, lookup by identifier, and value reads from the main
 * series. UpdateSeries passes the X scale view's position and size to UpdateYMinMaxForRange. That
 * method gets extremes from FindMaxMinByRange over dictSeries, widens them for strip lines and
 * custom limits, and then sets the AxisY bounds with a margin of a tenth of the span. Custom
 * limits are only stored by their setters and take effect on the next UpdateYMinMaxForRange call.
 * Drawings are tracked separately in dictDrawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;

using zalviVo.ChartSeries;
using zalviVo.ChartDrawing;


namespace zalviVo.ChartDetail
{
    public partial class FXChartDetail
    {
        public void UpdateSeries()
        {
            //update the Y axis for the visible range
            double min  = ChartArea.AxisX.ScaleView.ViewMinimum;
            double size = ChartArea.AxisX.ScaleView.Size;

            // Both casts truncate, so a ViewMinimum of 12.7 and a Size of 50.4 arrive as start 12
            // and size 50.
            UpdateYMinMaxForRange((int) min, (int)size);
        }

        public void SendSeriesToBack(FXSeries series)
        {
            // Removal happens only when the series is present and not already at index 0, so a
            // series that is not in the collection is never inserted.
            if (ChartContainer.Series.Contains(series.Series) && ChartContainer.Series.IndexOf(series.Series) != 0)
                ChartContainer.Series.Remove(series.Series);
            else 
                return;

            ChartContainer.Series.Insert(0, series.Series);
        }

        public void BringSeriesToFront(FXSeries series)
        {
            // Contains short-circuits first, so Last() is reached only when the collection holds
            // at least one series.
            if (ChartContainer.Series.Contains(series.Series) && ChartContainer.Series.Last() != series.Series)
                ChartContainer.Series.Remove(series.Series);
            else
                return;

            ChartContainer.Series.Add(series.Series);
        }

        public void BringMainSeriesToFront()
        {
            BringSeriesToFront(mainSeries);
        }

        /// <summary>
        /// Returns [min, max]. max starts at 0, so data that is all negative reports a max of 0. If
        /// no series qualifies, min stays double.MaxValue, which UpdateYMinMaxForRange then sees as
        /// min &gt; max and resets to 0..1.
        /// </summary>
        public double[] FindMaxMinByRange(int start, int size)
        {
            double[] maxmin = new double[2];
            double max = 0;
            double min = double.MaxValue;

            //for searching max/min within the selected range only
            if (start >= 0 && size > 0)
            {
                foreach (FXSeries series in dictSeries.Values)
                {
                    if (series.IsSubSeries)
                        continue;

                    // Drawing series are skipped here but not in the whole-series branch below.
                    if (series.Identifier.StartsWith(FXChartConst.DRAWING_ID_PREFIX))
                        continue;

                    double[] minmax = series.FindMaxMinInRange(start, size);

                    // A series reporting NaN for either bound contributes nothing to either bound.
                    if (double.IsNaN(minmax[0]) || double.IsNaN(minmax[1]))
                        continue;

                    if (minmax[1] > max)
                        max = minmax[1];

                    if (minmax[0] < min)
                    {
                        if (IsMainChartArea)
                        {
                            // The continue skips only the min update, since max was already taken;
                            // a series spanning 0 to 1.3 still raises max to 1.3.
                            if (minmax[0] == 0)
                                continue;
                        }
                        min = minmax[0];
                    }
                }
            }
            else
            {
                foreach (FXSeries series in dictSeries.Values)
                {
                    if (series.IsSubSeries)
                        continue;

                    if (series.Max > max)
                        max = series.Max;

                    if (series.Min < min)
                    {
                        if (IsMainChartArea)
                        {
                            if (series.Min == 0)
                                continue;
                        }
                        min = series.Min;
                    }
                }
            }

            maxmin[0] = min;
            maxmin[1] = max;

            return maxmin;
        }

        //this is to set the Minimum and Maximum for Y Axis
        //note that to control this scale is by the function (SetCustomMaxYAxis)
        public void UpdateYMinMaxForRange(int start, int size)
        {
            // These defaults apply when every series is a sub-series.
            double maxY = 0;
            double minY = 0;
            bool b_customMaxY = false;
            bool b_customMinY = false;
            double[] minMaxValues;

            bool b_findMaxMin = false;
            // This loop only checks whether any non-sub series exists.
            foreach (FXSeries series in dictSeries.Values)
            {
                if (series.IsSubSeries)
                    continue;

                b_findMaxMin = true;
                break;
            }

            if (b_findMaxMin)
            {
                //this is to find max and min within specified range
                minMaxValues = FindMaxMinByRange(start, size);
                minY = minMaxValues[0];
                maxY = minMaxValues[1];
            }
            else
            {
                maxY = 1;
                minY = 0;
            }

            if (double.IsNaN(minY) || double.IsNaN(maxY))
            {
                maxY = 1;
                minY = 0;
            }

            //this is to get the stripline parameters for range fly out
            if (HighLowIncludeStripLineEnabled)
            {
                // Each strip covers IntervalOffset to IntervalOffset + StripWidth, and the range
                // grows to include it.
                foreach (StripLine item in ChartArea.AxisY.StripLines)
                {
                    maxY = Math.Max(maxY, item.IntervalOffset + item.StripWidth);
                    minY = Math.Min(minY, item.IntervalOffset);
                }
            }

            // double.MinValue and double.MaxValue mean no custom limit is set. A custom limit can
            // only widen the range, never narrow it, and the flag stops the extra margin on that
            // side.
            if (numMaxCustomYAxis != double.MinValue && numMaxCustomYAxis > maxY)
            {
                maxY = numMaxCustomYAxis;
                b_customMaxY = true;
            }

            if (numMinCustomYAxis != double.MaxValue && numMinCustomYAxis < minY)
            {
                minY = numMinCustomYAxis;
                b_customMinY = true;
            }

            // Unresolved or empty searches end here; for example, min double.MaxValue with max 0
            // becomes 0..1.
            if (minY > maxY)
            {
                minY = 0;
                maxY = 1;
            }
            else if (minY == maxY)
            {
                // A flat range is opened by 1% on each side; for example, 100 becomes 99..101.
                // Zero stays zero and is handled by the margin below.
                minY *= 0.99;
                maxY *= 1.01;
            }

            // Span 1.20..1.30 gives a margin of 0.01 and an axis of 1.19..1.31. The tiny fallback
            // keeps a zero span from producing equal bounds.
            double margin = (maxY - minY) / 10.0;
            if (margin == 0)
                margin = 0.000001;

            // A zero bound is pushed out by one margin before the normal margin is added below.
            double maxval = maxY == 0 ? maxY + margin : maxY;
            double minval = minY == 0 ? minY - margin : minY;

            // For example, equal values of -100 become minY -99 and maxY -101 above, so the axis
            // keeps its previous bounds.
            if (maxval < minval)
                return;

            IntervalCalc(maxval, minval, margin);
            ChartArea.AxisY.Maximum = b_customMaxY ? maxval : maxval + margin;
            ChartArea.AxisY.Minimum = b_customMinY ? minval : minval - margin;
        }
        
        #region public methods for main chart control

        //to set the custom maximum Y posibly be used to fix the main chart area after zooming whatever subcharts
        public void SetCustomMaxYAxis(double numMaxCustomYAxis)
        {
            // Only stored; pass double.MinValue to clear it.
            this.numMaxCustomYAxis = numMaxCustomYAxis;
        }

        public void SetCustomMinYAxis(double numMinCustomYAxis)
        {
            // Only stored; pass double.MaxValue to clear it.
            this.numMinCustomYAxis = numMinCustomYAxis;
        }

        public double GetCustomMaxYAxis()
        {
            return this.numMaxCustomYAxis;
        }

        public double GetCustomMinYAxis()
        {
            return this.numMinCustomYAxis;
        }

        //to clear the selection
        public void ClearSelection()
        {
            // A zero-width selection at position 0 on both cursors.
            ChartArea.CursorX.SetSelectionPosition(0, 0);
            ChartArea.CursorY.SetSelectionPosition(0, 0);
        }

        public void AddToDictSeries(FXSeries series)
        {
            // Dictionary.Add throws on a duplicate identifier.
            dictSeries.Add(series.Identifier, series);
        }

        public double GetDataFromSeries(int xIndex, FXChartEnumEx.ENUM_RAWDATA dataType)
        {
            double returnData = double.NaN;
            FXChartData chartData=null;
            DataPoint dataPoint =null;

            if ( mainSeries != null )
            {
                // A "SubChart" reads the plotted point's first Y value, and a "MainChart" reads
                // the raw record. Any other identifier, or a missing main series, returns NaN.
                if (chartIdentifier == "SubChart")
                    dataPoint = mainSeries.Series.Points[xIndex];
                else if (chartIdentifier == "MainChart")
                    chartData = mainSeries.GetRawData(xIndex);
            }

            if (dataPoint != null)
                return dataPoint.YValues[0];
                
            if (chartData == null)
                return returnData;

            FXChartEnumEx.ENUM_RAWDATA enumRawData = dataType;

            // Values not listed here leave NaN.
            switch (enumRawData)
            {
                case FXChartEnumEx.ENUM_RAWDATA.DATA_OPEN:
                    returnData = (double) chartData.Open;
                    break;
                case FXChartEnumEx.ENUM_RAWDATA.DATA_HIGH:
                    returnData = (double) chartData.High;
                    break;
                case FXChartEnumEx.ENUM_RAWDATA.DATA_LOW:
                    returnData = (double) chartData.Low;
                    break;
                case FXChartEnumEx.ENUM_RAWDATA.DATA_CLOSE:
                    returnData = (double) chartData.Close;
                    break;
            }

            return returnData;
          
        }

        public int GetDecimalFromSeries()
        {
            if ( mainSeries != null)
                return mainSeries.NumberofDecimal;

            // Falls back to 4 decimal places when there is no main series.
            return 4;
        }

        public FXSeries GetSeriesByIdentifier ( string identifier )
        {
            FXSeries series;

            // An unknown identifier yields null rather than an exception.
            bool bFound = dictSeries.TryGetValue(identifier, out series);

            if (bFound)
                return series;

            else
                return null;

        }

        public List<FXSeries> GetAllSeries()
        {
            // Returns a copy of the values at call time, so later dictionary changes do not affect
            // it.
            return dictSeries.Values.ToList();
        }
        #endregion

        #region base FXChartDetail methods
        public void UpdateDrawingSeries()
        {
            foreach (string id in dictDrawing.Keys)
            {
                FXChartDrawing cd = this.dictDrawing[id];
                AddDrawingSeries(id, SeriesChartType.Line, cd);
            }
        }

        public void AddDrawingSeries(string identifier, SeriesChartType chartType, FXChartDrawing chartDrawing)
        {
            // The first registration for an identifier wins, and later ones are ignored.
            if (!dictDrawing.ContainsKey(identifier))
            {
                dictDrawing.Add(identifier, chartDrawing);
            }
        }

        public void RemoveDrawingSeries (string identifier, bool removeData)
        {
            // An unknown identifier is a no-op.
            if (dictDrawing.ContainsKey(identifier) )
            {
                dictDrawing.Remove(identifier);
            }
        }
        #endregion

    }
}
