/*
 * Counts, reads and moves named drawing objects held in listChartDrawing. Callers can count
 * drawings overall, per sub-window or per drawing tool, read a price from a drawing at a given
 * time, read a double property (point price, level or angle), or move one point of a drawing.
 * Lookups walk listChartDrawing in order and match on ObjectName. GetChartDetailByIdentifier
 * supplies the chart that turns a DateTime into a timestamp and bar index. Each public method
 * catches and logs exceptions through Lanvibex.Logger, then returns what it has so far, or NaN or
 * false. Only GetChartGraphicValueByTime and MoveChartGraphic lock the list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using zalviVo.ChartDrawing;
using zalviVo.ChartDetail;
using zalviVo.Drawing;
using jaldaNia;
using System.Runtime.CompilerServices;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        #region Grahpic Methods
        /// <summary>
        /// Counts drawings in one chart window, optionally only those made with a given tool;
        /// subWindow 0 to 3 picks the main chart or a sub chart, and any other value, such as 7 or
        /// -1, falls back to the main chart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetChartGraphicCount(int subWindow, DrawingTool type = DrawingTool.None)
        {
            int result = 0;
            string chartWindow = null;
            switch (subWindow)
            {
                case 0:
                    chartWindow = FXChartConst.MAIN_CHART;
                    break;
                case 1:
                    chartWindow = FXChartConst.SUB_CHART1;
                    break;
                case 2:
                    chartWindow = FXChartConst.SUB_CHART2;
                    break;
                case 3:
                    chartWindow = FXChartConst.SUB_CHART3;
                    break;
                default:
                    chartWindow = FXChartConst.MAIN_CHART;
                    break;
            }

            // If an exception interrupts the loop, the count gathered up to that point is returned
            // after logging.
            try
            {
                if (chartWindow == null)
                {
                    result = GetChartGraphicCount(type);
                } 
                else
                {
                    foreach (FXChartDrawing drawing in listChartDrawing)
                    {
                        // Window membership is a prefix test on ChartIdentifier, so a drawing
                        // counts when its identifier begins with the window constant.
                        if (drawing.ChartIdentifier.StartsWith(chartWindow) == false)
                            continue;

                        // A tool whose underlying enum value is zero or below counts every drawing
                        // in the window; otherwise only drawings whose GetDrawingTool result
                        // equals the requested tool are counted.
                        if (type <= 0)
                            result++;
                        else if (GetDrawingTool(drawing) == type)
                            result++;
                    }
                }

            }
            catch (Exception exc)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic count with subwindow!!!", exc);
            }

            return result;
        }

        /// <summary>
        /// Counts drawings across all windows: None returns the list size directly, a specific tool
        /// counts exact matches, and All counts every drawing once through the else branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetChartGraphicCount(DrawingTool type)
        {
            int result = 0;

            try
            {
                if (type == DrawingTool.None)
                {
                    result = this.listChartDrawing.Count;
                }
                else
                {
                    foreach (FXChartDrawing drawing in listChartDrawing)
                    {
                        // With type All the first test fails for ordinary drawings, and the else
                        // branch still adds one, so each drawing contributes exactly one
                        // regardless of its tool.
                        if (GetDrawingTool(drawing) == type)
                            result++;
                        else if (type == DrawingTool.All)
                            result++;
                    }
                }

            }
            catch (Exception exc)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic count!!!", exc);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetChartGraphicCount()
        {
            int result = 0;

            try
            {
                result = listChartDrawing.Count;
            }
            catch (Exception exc)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic count with no parameter!!!", exc);
            }

            return result;
        }

        /// <summary>
        /// Returns the price a drawing passes through at the bar nearest to time, or NaN when the
        /// name is null, no drawing matches, the tool has no handler here, or an exception occurs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetChartGraphicValueByTime(string objectName, DateTime time, int lineID = 0)
        {
            double result = double.NaN;

            if (objectName == null)
                return double.NaN;

            result = double.NaN;

            int index = -1;
            long startTick = Int64.MinValue;
            ChartDetail.FXChartDetail chartDetail = null;
            DrawingTool curDrawingTool = DrawingTool.None;

            try
            {
                // The name test below is an ordinal, case-sensitive comparison, unlike the
                // case-insensitive matching used elsewhere in this class.
                lock(listChartDrawing)
                    foreach (FXChartDrawing drawing in listChartDrawing)
                    {
                        if (drawing.ObjectName != objectName)
                            continue;

                        // Chart detail, timestamp, bar index and tool are resolved once from the
                        // first drawing whose name matches.
                        if (index == -1)
                        {
                            chartDetail = GetChartDetailByIdentifier(drawing.ChartIdentifier);
                            startTick = chartDetail.DateTimeTransTimestamp(time);
                            index = chartDetail.FindXIndexForTimestamp(startTick);
                            curDrawingTool = GetDrawingTool(drawing);
                        }

                        switch (curDrawingTool)
                        {
                            case DrawingTool.ArcLine:
                                result = ((FXChartDrawingArcLine)drawing).FindxPriceFromIndex(index, chartDetail, 0);
                                break;
                            case DrawingTool.FanLine:
                                result = ((FXChartDrawingFanLine)drawing).FindxPriceFromIndex(index, chartDetail, lineID);
                                break;
                            case DrawingTool.HorizontalLine:
                                break;
                            case DrawingTool.ParallelLine:
                                result = ((FXChartDrawingParallelLine)drawing).FindxPriceFromIndex(index, chartDetail, lineID);
                                break;
                            case DrawingTool.ProjectedParallelLine:
                                result = ((FXChartDrawingProjectedParallel)drawing).FindxPriceFromIndex(index, chartDetail, lineID);
                                break;
                            case DrawingTool.ProjectedTrendLine:
                                result = ((FXChartDrawingProjectedTrend)drawing).FindxPriceFromIndex(index, chartDetail);
                                break;
                            case DrawingTool.RetracementLine:
                                result = ((FXChartDrawingRetracement)drawing).FindxPriceFromIndex(index, chartDetail);
                                break;
                            case DrawingTool.TrendLine:
                                result = ((FXChartDrawingTrendLine)drawing).FindxPriceFromIndex(index, chartDetail);
                                break;
                        }
                        // Leaves the loop after the first matching drawing, so later drawings with
                        // the same name are never consulted.
                        break;
                    }
            }
            catch (Exception exc)
            {
                // A failure such as a null chart detail for the drawing's identifier ends here,
                // and NaN is returned.
                result = double.NaN;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic value by time!!!", exc);
            }

            return result;
        }

        /// <summary>
        /// Reads one double property of the named drawing, matched case-insensitively; properties
        /// not handled below, missing names and out-of-range modifiers all return 0, and an
        /// exception returns NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetChartGraphicDouble(string objectName, FXChartEnumEx.ENUM_OBJECT_PROPERTY_DOUBLE propID, int propModifier = 0)
        {
            double result = 0;
            int barCount = 0;

            try
            {
                switch (propID)
                {
                    // propModifier selects a selected point. For example, with two points,
                    // modifier 1 returns the second point's YValue, and modifier 2 or -1 exits the
                    // loop leaving 0.
                    case FXChartEnumEx.ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_PRICE:
                        foreach (FXChartDrawing drawing in listChartDrawing)
                        {
                            if (string.Equals(drawing.ObjectName, objectName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                barCount = drawing.SelectedPoint.Count;
                                if (propModifier >= barCount)
                                    break;
                                if (propModifier < 0)
                                    break;
                                result = drawing.SelectedPoint[propModifier].YValue;
                                break;
                            }
                        }
                        break;
                    // propModifier selects a level in the drawing's gap list, and the value is
                    // returned as a percentage.
                    case FXChartEnumEx.ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_LEVELVALUE:
                        foreach (FXChartDrawing drawing in listChartDrawing)
                        {
                            if (drawing is FXChartDrawingFanLine &&
                                string.Equals(drawing.ObjectName, objectName, StringComparison.InvariantCultureIgnoreCase) &&
                                GetDrawingTool(drawing) == DrawingTool.FanLine)
                            {
                                barCount = ((FXChartDrawingFanLine)drawing).gap.Count;
                                if (propModifier >= barCount)
                                    break;
                                if (propModifier < 0)
                                    break;
                                // For fan lines a gap of exactly 1 or 0 is not reported, so those
                                // levels return 0. A gap of 0.5 returns 50.
                                if (((FXChartDrawingFanLine)drawing).gap[propModifier] == 1)
                                    break;
                                if (((FXChartDrawingFanLine)drawing).gap[propModifier] == 0)
                                    break;
                                result = ((FXChartDrawingFanLine)drawing).gap[propModifier] * 100;
                                break;

                            } else if (drawing is FXChartDrawingRetracement 
                                && string.Equals(drawing.ObjectName, objectName, StringComparison.InvariantCultureIgnoreCase) 
                                && GetDrawingTool(drawing) == DrawingTool.RetracementLine)
                            {
                                barCount = ((FXChartDrawingRetracement)drawing).gap.Count;
                                if (propModifier >= barCount)
                                    break;
                                if (propModifier < 0)
                                    break;
                                // Retracement levels have no such exclusion, so a gap of 0.618
                                // returns 61.8, and 0 or 1 return 0 and 100.
                                result = ((FXChartDrawingRetracement)drawing).gap[propModifier] * 100;
                                break;
                            }
                        }
                        break;
                    case FXChartEnumEx.ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_ANGLE:
                        // There is no break here, so if several angle trend lines share the name,
                        // the last one in list order supplies the angle.
                        foreach (FXChartDrawing drawing in listChartDrawing)
                        {
                            if (drawing is FXChartDrawingTrendLineByAngle &&
                                string.Equals(drawing.ObjectName, objectName, StringComparison.InvariantCultureIgnoreCase) &&
                                GetDrawingTool(drawing) == DrawingTool.TrendLineByAngle
                                )
                            {
                                result = ((FXChartDrawingTrendLineByAngle)drawing).GetAngle();
                            }
                        }
                        break;

                }
            }
            catch (Exception exc)
            {
                result = double.NaN;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic double!!!", exc);
            }

            return result;
        }

        /// <summary>
        /// Wraps the value overload for callers that want a success flag. The inner overload
        /// catches its own exceptions and yields NaN, so true can come back with var set to NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetChartGraphicDouble(string objectName, FXChartEnumEx.ENUM_OBJECT_PROPERTY_DOUBLE propID, int propModifier, ref double var)
        {
            bool result = false;

            try
            {
                var = GetChartGraphicDouble(objectName, propID, propModifier);
                result = true;
            }
            catch (Exception exc)
            {
                var = double.NaN;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic double with var reference parameter!!!", exc);
            }

            return result;
        }

        /// <summary>
        /// Moves point pointIndex of every drawing whose name matches case-insensitively to the bar
        /// nearest time and to price, redrawing it on drawLayer; returns true once any match
        /// succeeds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveChartGraphic(string objectName, int pointIndex, DateTime time, double price)
        {
            bool result = false;

            if (objectName == null)
                return false;

            result = false;

            FXChartDetail chartDetail = null;
            long tick = 0;
            int index = 0;
            Point p = Point.Empty;

            FXChartDrawingPoint movedPoint = null;

            try
            {
                lock (this.listChartDrawing)
                    foreach (FXChartDrawing drawing in listChartDrawing)
                    {
                        if (string.Equals(drawing.ObjectName, objectName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // EditingPoint is assigned first so it is already in place when
                            // DrawEditingLineOnDrawLayer and UpdateMousePoint run on this drawing.
                            drawing.EditingPoint = pointIndex;

                            // The chart is taken from the point being moved rather than from the
                            // drawing. An out-of-range pointIndex throws here, is logged, and
                            // leaves result as set by earlier matches.
                            chartDetail = GetChartDetailByIdentifier(drawing.SelectedPoint[pointIndex].ChartIdentifier);
                            tick = chartDetail.DateTimeTransTimestamp(time);
                            index = chartDetail.FindXIndexForTimestamp(tick);

                            // The time is snapped to a bar index for the pixel position, while the
                            // given price is kept exactly.
                            p = chartDetail.PixelPointAt(index, price);

                            // The new point carries the converted tick, not the snapped bar's own
                            // timestamp, along with the original point's chart identifier.
                            movedPoint = new FXChartDrawingPoint(p, index, tick, price, drawing.SelectedPoint[pointIndex].ChartIdentifier);

                            drawing.DrawEditingLineOnDrawLayer(this.drawLayer, movedPoint, chartDetail);

                            // UpdateMousePoint runs after the editing line is drawn, using the
                            // same chart detail.
                            drawing.UpdateMousePoint(chartDetail);

                            result = true;
                        }
                    }
            }
            catch (Exception exc)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when moving chart grahpic!!!", exc);
            }

            return result;
        }
        #endregion
    }
}
