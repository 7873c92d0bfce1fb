/*
 * Finds, removes and queries named drawing objects in this.listChartDrawing. Each lookup scans
 * that list in order and compares GetObjectName with string equality, so the first drawing with a
 * matching name wins. A removal goes through RemoveDrawingDetails, then drawLayer is invalidated
 * to repaint, and EndSelectDrawingMode is called once the list is empty. The bulk removers loop
 * over a copy of the list and return how many objects they removed, or -1 after a logged
 * exception; no exception is rethrown. Subwindow numbers 0 to 3 map to the chart identifiers
 * MAIN_CHART and SUB_CHART1 to SUB_CHART3.
 */
namespace zalviVo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using zalviVo.ChartDetail;
    using zalviVo.ChartDrawing;
    using zalviVo.Drawing;
    using jaldaNia;
    using System.Linq;

    /// <summary>
    /// Provides a WindowForm charting control for .NET that uses FXCM Historical Price
    /// and Order Book (when available) data.
    /// </summary>
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Returns the first drawing whose name equals objectName, or null when objectName is null
        /// or nothing matches. Drawings with a null name never match, because a null objectName
        /// returns before the loop.
        /// </summary>
        private FXChartDrawing GetChartDrawing(string objectName)
        {
            if (objectName == null)
                return null;

            foreach (FXChartDrawing objDrawing in this.listChartDrawing)
            {
                if (objDrawing.GetObjectName() == objectName)
                    return objDrawing;
            }
            return null;
        }        

        #endregion;

        #region Public Chart Drawing Object Managment Methods

        /// <summary>
        /// Indexes the list directly with no range check, so an index outside 0 to Count-1 throws
        /// from the list indexer, and this method does not catch it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string GetChartGraphicName(int objectIndex)
        {
            return this.listChartDrawing[objectIndex].GetObjectName();
        }

        /// <summary>
        /// Remove a particular chart drawing object
        /// </summary>
        /// <param name="objectName">The name of the chart drawing object</param>
        public bool RemoveChartGraphic(string objectName)
        {
            // Starts as false and is set to true only when a drawing with this name is found and
            // removed.
            bool retVal = false;
            if (objectName == null)
            {
                return false;
            }
            else
                retVal = false;

            try
            {
                // This local refers to the same list as the field, not a copy, so the loop stops
                // as soon as it has removed an item.
                List<FXChartDrawing> listChartDrawing = this.listChartDrawing;
                foreach (FXChartDrawing objDrawing in listChartDrawing)
                {
                    // Unnamed drawings are skipped, so they can never be removed by name.
                    if (objDrawing.GetObjectName() == null)
                    {
                        continue;
                    }
                    else if (objDrawing.GetObjectName() == objectName)
                    {
                        // The loop breaks right after the first removal, so only one drawing is
                        // removed even if several share the name. Enumeration never continues over
                        // a list that RemoveDrawingDetails may have changed.
                        this.RemoveDrawingDetails(objDrawing);
                        this.drawLayer.Invalidate();

                        retVal = true;
                        break;
                    }
                }

                // This check runs whether or not a match was found, so calling it on an already
                // empty list still ends select drawing mode.
                if (listChartDrawing.Count < 1)
                    EndSelectDrawingMode();
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed. retVal keeps its value, so a failure after
                // the removal step still returns true.
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when removing chart grahpic!!!", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Remove all chart drawing objects, with optional subwindow and object type selection.
        /// </summary>
        /// <param name="subWindow">The subwindow of the chart drawing object</param>
        /// <param name="objectType">The object type of the chart drawing object</param>
        public int RemoveAllChartGraphic(int subWindow = -1, int objectType = -1)
        {
            // Only subWindow values 0 to 3 set this; any other value leaves it as initialised.
            string sChart = "";
            int retCode = 0;
            // A snapshot of the list, so RemoveDrawingDetails can change the live list while this
            // loop runs.
            List<FXChartDrawing> listChartDrawingTemp = new List<FXChartDrawing>(this.listChartDrawing);
            try
            {
                // Maps the public subwindow number to the chart identifier that ChartIdentifier is
                // compared with below.
                switch (subWindow)
                {
                    case 0:
                        sChart = FXChartConst.MAIN_CHART;
                        break;
                    case 1:
                        sChart = FXChartConst.SUB_CHART1;
                        break;
                    case 2:
                        sChart = FXChartConst.SUB_CHART2;
                        break;
                    case 3:
                        sChart = FXChartConst.SUB_CHART3;
                        break;
                    default:
                        break;
                }

                // objectType 0 with no subwindow is the only case that uses
                // RemoveAllDrawingDetails, and its return value becomes the count. With the
                // defaults (-1, -1), the next branch instead removes each drawing one at a time.
                if ((subWindow == -1) && (objectType == 0))
                {
                    retCode = this.RemoveAllDrawingDetails();
                }
                else if ((subWindow == -1) && (objectType != 0))
                {
                    // objectType -1 matches every drawing. Any other value must equal the
                    // drawing's DrawingTool cast to int.
                    foreach (FXChartDrawing objDrawing in listChartDrawingTemp)
                    {
                        if (((int)objDrawing.DrawingTool == objectType) || (objectType == -1))
                        {
                            this.RemoveDrawingDetails(objDrawing);                           
                        }
                        else
                        {
                            continue;
                        }
                        // Reached only after a removal, because non-matching drawings continue
                        // past it, so retCode counts removed objects.
                        retCode++;                           
                    }
                }
                else if ((subWindow != -1) && (objectType == 0))
                {
                    // With objectType 0, only the chart identifier filters; drawings of every type
                    // on that subwindow are removed.
                    foreach (FXChartDrawing objDrawing in listChartDrawingTemp)
                    {
                        if ((objDrawing.ChartIdentifier == sChart))
                        {
                            this.RemoveDrawingDetails(objDrawing);
                        }
                        else
                        {
                            continue;
                        }
                        retCode++;
                    }
                }
                else if ((subWindow != -1) && (objectType != 0))
                {
                    // Both filters apply here, and objectType -1 again acts as a wildcard for the
                    // tool type.
                    foreach (FXChartDrawing objDrawing in listChartDrawingTemp)
                    {
                        if ((objDrawing.ChartIdentifier == sChart) && (((int)objDrawing.DrawingTool == objectType) || (objectType == -1)))
                        {
                            this.RemoveDrawingDetails(objDrawing);                            
                        }
                        else
                        {
                            continue;
                        }
                        retCode++;
                    }
                }

                // Uses the live list, not the snapshot, to see whether anything is left.
                if (this.listChartDrawing.Count < 1)
                    EndSelectDrawingMode();
            }
            catch (Exception ex)
            {
                // Drawings removed before the exception stay removed, but the count is replaced by
                // -1.
                retCode = -1;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when removing all chart grahpics!!!", ex);
            }
            // Outside the try, so the repaint also happens after a failure.
            this.drawLayer.Invalidate();
            return retCode;
        }


        /// <summary>
        /// Remove all chart drawing objects, that start with the prefix.
        /// </summary>
        /// <param name="prefix">The prefix of the chart drawing object to selectively remove</param>
        /// <param name="subWindow">The subwindow of the chart drawing object</param>
        /// <param name="objectType">The object type of the chart drawing object</param>
        public int RemoveAllChartGraphic(string prefix, int subWindow = -1, int objectType = 0)
        {
            // Unlike the other overload, objectType defaults to 0 here, and 0 is the value that
            // means any type in this method.
            string sChart = "";
            int retCode = 0;
            List<FXChartDrawing> listChartDrawingTemp = new List<FXChartDrawing>(this.listChartDrawing);
            try
            {
                // A null prefix delegates with the same subWindow and objectType. With this
                // overload's defaults (-1, 0), that reaches RemoveAllDrawingDetails and clears
                // everything.
                if (prefix == null)
                {
                    retCode = this.RemoveAllChartGraphic(subWindow, objectType);
                }
                else if (prefix != null)
                {
                    // Same subwindow-to-identifier mapping as in the other overload.
                    switch (subWindow)
                    {
                        case 0:
                            sChart = FXChartConst.MAIN_CHART;
                            break;
                        case 1:
                            sChart = FXChartConst.SUB_CHART1;
                            break;
                        case 2:
                            sChart = FXChartConst.SUB_CHART2;
                            break;
                        case 3:
                            sChart = FXChartConst.SUB_CHART3;
                            break;
                        default:
                            break;
                    }
                    // Loops over the snapshot, so removals do not disturb enumeration.
                    foreach (FXChartDrawing objDrawing in listChartDrawingTemp)
                    {
                        // Unnamed drawings can never match a prefix and are left alone.
                        if (objDrawing.GetObjectName() == null)
                        {
                            continue;
                        }
                        else if (!objDrawing.GetObjectName().StartsWith(prefix))
                        {
                            continue;
                        }
                        else if (objectType == 0)
                        {
                            // objectType 0 removes any tool type. subWindow -1 removes from any
                            // chart; otherwise the identifier must match.
                            if ((subWindow == -1) || (objDrawing.ChartIdentifier == sChart))
                            {
                                this.RemoveDrawingDetails(objDrawing);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if (objectType != 0)
                        {
                            // subchart specified
                            if ((subWindow != -1) && ((int)objDrawing.DrawingTool == objectType))
                            {
                                // The tool type already matched, so only the chart identifier is
                                // left to decide.
                                if (objDrawing.ChartIdentifier == sChart)
                                {
                                    this.RemoveDrawingDetails(objDrawing);
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            // no subchart specified
                            else if ((subWindow == -1) && ((int)objDrawing.DrawingTool == objectType))
                            {
                                // Here objectType -1 is not a wildcard; only drawings whose tool
                                // number equals objectType are removed.
                                this.RemoveDrawingDetails(objDrawing);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        // Every non-removing path continues before this line, so retCode counts
                        // only removals. Example: prefix "fib", subWindow 1, objectType 0, with
                        // "fib1" on SUB_CHART1, "fib2" on MAIN_CHART and "line" on SUB_CHART1;
                        // only "fib1" is removed, so the method returns 1.
                        retCode++;
                    }
                }

                // Checked against the live list after all removals, including the delegated
                // null-prefix path.
                if (this.listChartDrawing.Count < 1)
                    EndSelectDrawingMode();
            }
            catch (Exception ex)
            {
                // Earlier removals are not undone; the caller only learns that an error happened.
                retCode = -1;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when removing all chart grahpics with prefix!!!", ex);
            }
            // Repaints even when an exception was caught.
            this.drawLayer.Invalidate();
            return retCode;
        }

        /// <summary>
        /// Find the subwindow of a particular chart drawing object.
        /// </summary>
        /// <param name="objectName">The name of the chart drawing object</param>
        public int FindChartGraphic(string objectName)
        {
            // -1 is returned for a null name, for no match, for an unmapped identifier and on an
            // exception.
            int retVal = -1;
            string subChartName;
            if (objectName == null)
                return -1;

            try
            {
                List<FXChartDrawing> listChartDrawing = this.listChartDrawing;
                foreach (FXChartDrawing objDrawing in listChartDrawing)
                {
                    // Unnamed drawings are passed over; only an exact name match reaches the
                    // mapping below.
                    if (objDrawing.GetObjectName() == null)
                    {
                        continue;
                    }
                    else if (objDrawing.GetObjectName() != objectName)
                    {
                        continue;
                    }

                    // The mapping compares string literals, not the FXChartConst fields. A number
                    // is returned only when ChartIdentifier equals one of these four literals; any
                    // other identifier leaves -1.
                    subChartName = objDrawing.ChartIdentifier;
                    switch (subChartName)
                    {
                        case "MainChart":
                            retVal = 0;
                            break;
                        case "SubChart1":
                            retVal = 1;
                            break;
                        case "SubChart2":
                            retVal = 2;
                            break;
                        case "SubChart3":
                            retVal = 3;
                            break;
                        default:
                            break;
                    }
                    // The search stops at the first name match, even when its identifier did not
                    // map, so later drawings with the same name are never checked.
                    break;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the scan gives -1, the same as not found.
                retVal = -1;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when finding chart grahpic!!!", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Get the timestamp based on the value for any chart drawing object.
        /// </summary>
        /// <param name="objectName">The name of the chart drawing object</param>
        /// <param name="value">The value of the chart drawing object to get time for</param>
        /// <param name="lineID">The line ID of the chart drawing object</param>
        public DateTime GetChartGraphicTimeByValue(string objectName, double value, int lineID = 0)
        {
            // DateTime.MinValue is the result for a null name, no match, an unsupported tool or an
            // error.
            DateTime retValue = DateTime.MinValue;
            // long.MinValue marks that no timestamp was computed; the check after the switch
            // relies on it.
            long tsTemp = long.MinValue;
            FXChartDetail chartDetail;
            FXChart.DrawingTool drawingTool;

            if (objectName == null)
            {
                return DateTime.MinValue;
            }

            try
            {
                List<FXChartDrawing> listChartDrawing = this.listChartDrawing;
                foreach (FXChartDrawing objDrawing in listChartDrawing)
                {
                    if (objDrawing.GetObjectName() == null)
                    {
                        continue;
                    }
                    else if (objDrawing.GetObjectName() == objectName)
                    {
                        // The chart detail for the drawing's own pane is passed to the price
                        // lookup and later converts the raw timestamp to a DateTime.
                        chartDetail = this.GetChartDetailByIdentifier(objDrawing.ChartIdentifier);
                        drawingTool = objDrawing.DrawingTool;

                        switch (drawingTool)
                        {
                            // will use TrendLine
                            case FXChart.DrawingTool.TrendLine:
                                tsTemp = ((FXChartDrawingTrendLine)objDrawing).FindTimeStampFromPrice(value, chartDetail, 0);
                                break;
                            // will use ProjectdTrendLine
                            case FXChart.DrawingTool.ProjectedTrendLine:
                                tsTemp = ((FXChartDrawingProjectedTrend)objDrawing).FindTimeStampFromPrice(value, chartDetail, 0);
                                break;
                            // will NO OP for the time being
                            case FXChart.DrawingTool.HorizontalLine:
                                // A horizontal line leaves tsTemp unset, so the result stays
                                // DateTime.MinValue.
                                break;
                            // will use ParallelLine
                            case FXChart.DrawingTool.ParallelLine:
                                tsTemp = ((FXChartDrawingParallelLine)objDrawing).FindTimeStampFromPrice(value, chartDetail, lineID);
                                break;
                            // will use ProjectedParallelLine
                            case FXChart.DrawingTool.ProjectedParallelLine:
                                tsTemp = ((FXChartDrawingProjectedParallel)objDrawing).FindTimeStampFromPrice(value, chartDetail, lineID);
                                break;
                            // will use ArcLine
                            case FXChart.DrawingTool.ArcLine:
                                tsTemp = ((FXChartDrawingArcLine)objDrawing).FindTimeStampFromPrice(value, chartDetail, 0);
                                break;
                            // will use RetracementLine
                            case FXChart.DrawingTool.RetracementLine:
                                tsTemp = ((FXChartDrawingRetracement)objDrawing).FindTimeStampFromPrice(value, chartDetail, 0);
                                break;
                            // will use FanLine
                            case FXChart.DrawingTool.FanLine:
                                tsTemp = ((FXChartDrawingFanLine)objDrawing).FindTimeStampFromPrice(value, chartDetail, lineID);
                                break;
                            // Any other tool also leaves tsTemp unset and yields
                            // DateTime.MinValue.
                            default:
                                break;
                        }

                        // A FindTimeStampFromPrice result of long.MinValue is treated the same as
                        // no result.
                        if (tsTemp > long.MinValue)
                        {
                            retValue = chartDetail.TimestampTransDateTime(tsTemp);
                        }
                        // Only the first drawing with the matching name is used.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Resets any partly set value, so an error always returns DateTime.MinValue.
                retValue = DateTime.MinValue;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic time by value!!!", ex);
            }

            return retValue;
        }

        #endregion;
    }
}
