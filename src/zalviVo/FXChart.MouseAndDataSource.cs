/*
 * Handles mouse input on the chart container and connects data sources to the chart panes (chart
 * details). Mouse down either starts a pane resize (IsDropChart), picks a drawing tool and adds a
 * point, or grabs the selected drawing by an edit handle or by its body. Mouse up adds or finishes
 * points, completes a move or selection, or ends the resize. These handlers share state: the mode
 * flags, selectedChartDrawing, dictChartDetails, listChartDrawing and drawLayer. Pixel positions
 * become chart values through GetChartPointAtMousePoint and GetChartDetailAtMousePoint.
 * SetDataSource creates or reuses a pane per chart identifier and adds a series to it;
 * RemoveDataSource and ClearChart undo this.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using zalviVo.ChartDrawing;
using zalviVo.ChartDetail;
using zalviVo.ChartSeries;
using zalviVo.Data;
using zalviVo.Drawing;

using jaldaNia;

#endregion

namespace zalviVo
{
    #region Class FXChart

    /// <summary>
    /// Chart control contains chart details.
    /// </summary>
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        #region Drawing methods

        #region Drawing MouseUp/MouseDown event handler

        /// <summary>
        /// Even handler when mouse up.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">MouseEventHandler object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void chartContainer_MouseUp(object sender, MouseEventArgs e)
        {
            // Get mouse point.
            Point mousePoint = new Point(e.X, e.Y);

            // Get chart area rectangle calculation.
            Rectangle chartAreaBound = ChartAreaBound();

            // Determine if drawing point is out of the chart area.
            bool isOutOfChartArea = !chartAreaBound.Contains(mousePoint);

            // Drawing mode, mouse up.
            if (IsDrawingMode && !IsDropChart)
            {
                // Releasing outside the chart area leaves drawing mode through EndDrawingMode
                // without adding a point.
                if (isOutOfChartArea)
                {
                    EndDrawingMode();
                }
                else
                {
                    // The point is null when no pane maps the Y pixel to a value; then no point is
                    // added, but completion is still checked and the line drawing is still
                    // updated.
                    var point = GetChartPointAtMousePoint(mousePoint);

                    if (point != null)
                    {
                        selectedChartDrawing.AddPoint(point);
                    }

                    // if completed drawing.
                    if (selectedChartDrawing.IsDataReadyToDraw())
                    {
                        // IsDataReadyToDraw decides when enough points exist; for tools that also
                        // add a point on mouse down, press and release each add one, so one drag
                        // can supply both ends.
                        EndDrawingMode();
                    }

                    // Update result values
                    UpdateLineDrawing();
                }
            }

            // When Selected Drawing.
            if (IsSelectDrawingMode && !IsDropChart)
            {
                // Get chart point calculation.
                FXChartDrawingPoint pt = GetChartPointAtMousePoint(mousePoint);

                Rectangle selectAreaBound = ChartAreaBound();

                // A release where no pane maps the Y pixel returns here, before IsSelectMouseDown
                // is cleared at the end of this block.
                if (pt == null)
                {
                    return;
                }

                // With a drawing selected, the release finishes a move or edit: the drawing is
                // assigned to the pane found at the release point, its mouse points are refreshed,
                // and edit mode starts again for the same drawing identifier.
                if (selectedChartDrawing != null)
                {
                    if (dictChartDetails.Count > 0)
                    {
                        // Get selected detail by clicking.
                        FXChartDetail detail =
                            GetChartDetailByIdentifier(pt.ChartIdentifier);

                        // Mouse up at the FXChart control area.
                        if (selectAreaBound.Contains(mousePoint))
                        {
                            // detail comes from pt.ChartIdentifier, so a drawing released over
                            // another pane becomes attached to that pane.
                            selectedChartDrawing.UpdateChartIdentifier(detail.chartIdentifier);
                            selectedChartDrawing.UpdateMousePoint();

                            StartDrawingEditMode(selectedChartDrawing.DrawingIdentifier);
                        }
                    }
                }
                else if (selectAreaBound.Contains(mousePoint))
                {
                    // With nothing selected, a release inside the chart area tries to select a
                    // drawing at that pixel.
                    SelectDrawingAtPoint(mousePoint);
                }

                // The mouse-down select branch runs only while this flag is false, so clearing it
                // lets the next press start a new grab.
                IsSelectMouseDown = false;
            }

            // When Drag and drop chart, remove the drop rectangle.
            if (IsDropChart)
            {
                // The resize ends only on a release inside the chart area; outside it, IsDropChart
                // stays true and the drop rectangle stays, so a later release inside completes it.
                if (ChartAreaBound().Contains(mousePoint))
                {
                    IsDropChart = false;

                    // "RectangleDrop" is the key of the drop rectangle in drawLayer; it is removed
                    // before the area is reset.
                    drawLayer.RemoveDrawing("RectangleDrop");

                    // Drawing ranges, line drawings and the selected drawing are refreshed after
                    // ResetChartArea, in that order, so they are computed against the reset area.
                    ResetChartArea();

                    // Update selected drawing range.
                    UpdateChartDrawingRange();

                    UpdateLineDrawing();

                    UpdateSelectedDrawing();
                }
            }
        }

        /// <summary>
        /// Even handler when mouse down.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">MouseEventHandler object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void chartContainer_MouseDown(object sender, MouseEventArgs e)
        {
            // Get mouse point.
            Point mousePoint = new Point(e.X, e.Y);

            // Any exception in the press handling is logged and not rethrown out of the event
            // handler.
            try
            {
                // A press on a pane border (hand cursor, set by mouse move) starts resizing.
                if (!this.IsDropChart && this.Cursor == Cursors.Hand && ChartAreaBound().Contains(mousePoint))
                {
                    // Setting IsDropChart here makes the drawing and select branches below skip
                    // this press, because both require !IsDropChart.
                    this.IsDropChart = true;

                    // Zoom is turned off for the duration of the resize; the mouse-up path shown
                    // here does not turn it back on.
                    this.UpdateZoomEnabled(false);

                    // Get chart point calculation.
                    GetChartPointAtMousePoint(mousePoint);

                    // Draw empty rectangle.
                    ChartAreaBound();
                }

                // When Drawing mode.
                if (IsDrawingMode && !IsDropChart)
                {
                    // With no drawing in progress, the first true IsDraw flag in this fixed order
                    // picks the tool; for example, if IsDrawTrendLine and IsDrawArrow were both
                    // true, TrendLine wins.
                    if (selectedChartDrawing == null)
                    {
                        this.UpdateZoomEnabled(false);

                        if (this.IsDrawTrendLine)
                        {
                            SetDrawingMode(DrawingTool.TrendLine);
                        }
                        else if (this.IsDrawProjectedTrendLine)
                        {
                            SetDrawingMode(DrawingTool.ProjectedTrendLine);
                        }
                        else if (this.IsDrawParallelLine)
                        {
                            SetDrawingMode(DrawingTool.ParallelLine);
                        }
                        else if (this.IsDrawProjectedParallelLine)
                        {
                            SetDrawingMode(DrawingTool.ProjectedParallelLine);
                        }
                        else if (this.IsDrawHorizontalLine)
                        {
                            SetDrawingMode(DrawingTool.HorizontalLine);
                        }
                        else if (this.IsDrawArcLine)
                        {
                            SetDrawingMode(DrawingTool.ArcLine);
                        }
                        else if (this.IsDrawRetracementLine)
                        {
                            SetDrawingMode(DrawingTool.RetracementLine);
                        }
                        else if (this.IsDrawFanLine)
                        {
                            SetDrawingMode(DrawingTool.FanLine);
                        }
                        else if (this.IsDrawCycleLine)
                        {
                            SetDrawingMode(DrawingTool.CycleLine);
                        }
                        else if (this.IsDrawArrow)
                        {
                            SetDrawingMode(DrawingTool.Arrow);
                        }
                    }

                    // Tools in this list take a point on press and another on release. Arrow and
                    // CycleLine are absent, so for them only mouse up adds points.
                    if (selectedChartDrawing.DrawingTool == DrawingTool.TrendLine ||
                        selectedChartDrawing.DrawingTool == DrawingTool.ParallelLine ||
                        selectedChartDrawing.DrawingTool == DrawingTool.ArcLine ||
                        selectedChartDrawing.DrawingTool == DrawingTool.CircleLine ||
                        selectedChartDrawing.DrawingTool == DrawingTool.FanLine ||
                        selectedChartDrawing.DrawingTool == DrawingTool.RetracementLine ||
                        selectedChartDrawing.DrawingTool == DrawingTool.ProjectedTrendLine ||
                        selectedChartDrawing.DrawingTool == DrawingTool.ProjectedParallelLine)
                    {
                        // pt is null when the press is outside the chart area or no pane maps its
                        // Y pixel.
                        var pt = GetChartPointAtMousePoint(mousePoint);
                        if (pt != null)
                        {
                            selectedChartDrawing.AddPoint(pt);
                        }
                    }
                    else if (selectedChartDrawing.DrawingTool ==
                    DrawingTool.HorizontalLine
                    && _chartDrawHorizontalLineDidClick != null)
                    {
                        // Event to calculate the Horizontal Line between 2 charts.
                        // Get selected detail by clicking.
                        FXChartDetail detail = GetChartDetailAtMousePoint(e.Location);
                        // A horizontal line needs the pane under the cursor to turn the Y pixel
                        // into a price; without one, the press adds nothing.
                        if (detail == null)
                        {
                            return;
                        }

                        // Get value from Y position.
                        double value = detail.YValueAt(e.Location.Y);

                        if (double.IsNaN(value))
                        {
                            return;
                        }

                        // This branch runs only when the callback is set. The callback gets the
                        // clicked price and the pane's main data identifier and returns the level
                        // to use. A NaN result rejects the press, so no point is added.
                        var horizontalDropDetail =
                            _chartDrawHorizontalLineDidClick(value, detail.mainDataIdentifier);


                        // When the result is normal.
                        if (!double.IsNaN(horizontalDropDetail))
                        {
                            FXChartDrawingPoint point = GetChartPointAtMousePoint(mousePoint);

                            // When the callback changes the value, for example a click at 1.2345
                            // returning 1.2350, a new point is built. It gets pixel (-1, -1) and
                            // the returned price, and keeps the clicked point's x value, time and
                            // pane. Equal values keep the clicked point unchanged.
                            if (value != horizontalDropDetail)
                            {
                                point = new FXChartDrawingPoint(
                                    new Point(-1, -1),
                                    point.XValue,
                                    point.Timestamp,
                                    horizontalDropDetail,
                                    point.ChartIdentifier);
                            }

                            if (point != null)
                            {
                                // Update Start Point index, price and date time.
                                selectedChartDrawing.AddPoint(point);

                                // if completed drawing.
                                if (selectedChartDrawing.IsDataReadyToDraw())
                                {
                                    // A horizontal line can be completed by the press alone, so
                                    // drawing mode may end here rather than on mouse up.
                                    EndDrawingMode();
                                }

                                // Update result values
                                UpdateLineDrawing();
                            }
                        }
                        // When the result is NaN.
                        else
                        {
                            return;
                        }
                    }
                }

                // When select drawing mode, mouse down.
                if (IsSelectDrawingMode && !IsDropChart && !IsSelectMouseDown && selectedChartDrawing != null)
                {
                    // Set before hit testing so further presses before the release are ignored;
                    // mouse up clears it.
                    IsSelectMouseDown = true;

                    var isFinish = false;

                    // Find Include x drawing line edit point
                    var zoomTranslate = drawLayer.IsOnHotSpot(mousePoint);

                    if (zoomTranslate != null)
                    {
                        // Hotspot keys carry the drawing identifier before "P:" and the point
                        // index after it; for example, "D7P:1" splits into "D7" and "1". Only a
                        // handle of the selected drawing sets EditingPoint, so a handle of another
                        // drawing is ignored.
                        string[] div = zoomTranslate.Split(new string[] { "P:" }, StringSplitOptions.RemoveEmptyEntries);

                        if (div.Length >= 2)
                        {
                            var editPointIdentity = div[0];
                            int editPointIndex;
                            if (int.TryParse(div[1], out editPointIndex) && selectedChartDrawing.DrawingIdentifier == editPointIdentity)
                            {
                                selectedChartDrawing.EditingPoint = editPointIndex;
                            }
                        }
                    }
                    else
                    {
                        // When mouse is down, check drawing on point.
                        foreach (var drawing in listChartDrawing)
                        {
                            FXChartDetail detail = GetChartDetailByIdentifier(drawing.ChartIdentifier);

                            if (detail == null)
                            {
                                continue;
                            }

                            if (!drawing.IsOnTheLine(mousePoint, detail))
                            {
                                continue;
                            }

                            // isFinish becomes true only when the selected drawing itself lies
                            // under the cursor; hits on other drawings are passed over.
                            if (selectedChartDrawing.DrawingIdentifier == drawing.DrawingIdentifier)
                            {
                                isFinish = true;
                                break;
                            }
                        }

                        // A press on the selected drawing's body starts a move; a press anywhere
                        // else ends select mode and enters it again.
                        if (isFinish)
                        {
                            // Include x drawing line edit point
                            if (selectedChartDrawing.EditingPoint >= 0)
                            {
                                // A chosen edit handle means a single point is being dragged, so
                                // no base point for moving the whole drawing is recorded.
                                return;
                            }

                            // Checking for if mouse point is on drawing line
                            var detail =
                                GetChartDetailByIdentifier(
                                    selectedChartDrawing.ChartIdentifier);

                            // if mouse point is on drawing line,
                            if (selectedChartDrawing.IsOnTheLine(
                                mousePoint,
                                detail))
                            {
                                // Get chart point calculation.
                                FXChartDrawingPoint pt = GetChartPointAtMousePoint(mousePoint);

                                // The press position is stored with AddBasePoint only when a chart
                                // point could be resolved for it.
                                if (pt != null)
                                {
                                    // Set start Drawing Point
                                    selectedChartDrawing.AddBasePoint(pt);
                                }
                            }
                        }
                        else
                        {
                            EndSelectDrawingMode();
                            SetSelectDrawingMode();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error,
                    "Error when mouse down Chart Container!!!", ex);
            }
        }

        #endregion

        #endregion

        #region Mouse Location

        /// <summary>
        /// Return FXChartDetail at given mouse point.
        /// </summary>
        /// <param name="mousePoint">Mouse Point to find FXChartDetail.</param>
        /// <returns>Founded FXChartDetail.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXChartDetail GetChartDetailAtMousePoint(Point mousePoint)
        {
            // Only the Y coordinate picks the pane: the first detail, in dictionary order, whose
            // YValueAt gives a number is returned. X matters only for the chart area check, and
            // the result is null when nothing matches.
            FXChartDetail fxChartDetail = null;

            // Get chart detail from only chart area
            if (ChartAreaBound().Contains(mousePoint))
            {
                foreach (FXChartDetail detail in dictChartDetails.Values)
                {
                    var yValue = detail.YValueAt(mousePoint.Y);

                    if (double.IsNaN(yValue))
                    {
                        continue;
                    }

                    fxChartDetail = detail;
                    break;
                }
            }

            return fxChartDetail;
        }

        /// <summary>
        /// Return FXChartDrawingPoint at given mouse point.
        /// </summary>
        /// <param name="mousePoint">Mouse Point to find FXChartDrawingPoint.</param>
        /// <returns>Founded FXChartDrawingPoint.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXChartDrawingPoint GetChartPointAtMousePoint(Point mousePoint)
        {
            FXChartDrawingPoint fxDrawingPoint = null;

            // Return null for invalid chart ara.
            if (!ChartAreaBound().Contains(mousePoint))
            {
                // Presses outside the chart area yield no point, and every caller above checks for
                // null.
                return null;
            }

            // Define starting yValue.
            double yValue = double.NaN;
            double tempY;

            string chartIdentityToSentEvent = null;

            // Find associated ChartDetail and yValue.
            foreach (FXChartDetail detail in dictChartDetails.Values)
            {
                // This uses the same first-match pane lookup as GetChartDetailAtMousePoint,
                // keeping both the value and the pane identifier.
                tempY = detail.YValueAt(mousePoint.Y);

                if (double.IsNaN(tempY))
                {
                    continue;
                }

                // Found.
                yValue = tempY;
                chartIdentityToSentEvent = detail.chartIdentifier;

                break;
            }

            // When no pane maps the Y pixel, fxDrawingPoint is still null here.
            if (chartIdentityToSentEvent == null)
                return fxDrawingPoint;

            // Find associated value and index.
            int iIndex = -1;
            long xValue = -1L;

            // X index and x value always come from the main detail, whatever pane was hit, so
            // every pane uses one x mapping. Both stay -1 when there is no main detail.
            var mainDetail = GetMainChartDetail();
            if (mainDetail != null)
            {
                iIndex = mainDetail.XIndexAtPixelValue(mousePoint.X);
                // The x value is read at the index found for the pixel column, so it matches that
                // index rather than the exact pixel.
                xValue = mainDetail.XValueAtIndex(iIndex);
            }

            fxDrawingPoint = new FXChartDrawingPoint(
                mousePoint,
                iIndex,
                xValue,
                yValue,
                chartIdentityToSentEvent);

            return fxDrawingPoint;
        }

        #endregion

        #region ChartContainer Events

        /// <summary>
        /// Even handler when chart area cliked.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">MouseEventHandler object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void chartContainer_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks are reported with the pane under the cursor, which is null outside the chart
            // area or when no pane matches.
            if (this.chartDidClick != null)
            {
                chartDidClick(this, e, this.GetChartDetailAtMousePoint(e.Location));
            }
        }

        #endregion

        #region Data Source Methods

        /// <summary>
        /// Set chart details in FXChart controle.
        /// </summary>
        /// <param name="chartIdentifier">Chart detail identifier.</param>
        /// <param name="dataIdentifier">Data identifier.</param>
        /// <param name="dataSource">Data source to be shown in a chart.</param>
        /// <param name="xField">Field to be used as a x-axis in a chart.</param>
        /// <param name="numberOfDecimal">All chart's y-Axis shows in this decimal point.</param>
        /// <param name="isMainData">False for memo or merged chart only.</param>
        /// <param name="yValuePerPoint">Y value multiply per point.</param>
        /// <param name="sourceColor">Data series color.</param>
        /// <param name="sLegendTitle">Legend title.</param>
        /// <param name="productCode">Chart product code.</param>
        /// <param name="isWholeChartUpdate">true to update whole chart.</param>
        /// <param name="isTick">For tick or bar chart.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDataSource(string chartIdentifier, string dataIdentifier, List<FXChartData> dataSource, string xField, int numberOfDecimal, bool isMainData, int yValuePerPoint, Color sourceColor, string sLegendTitle, int productCode, bool isWholeChartUpdate, bool isTick)
        {
            // Passes null for border width and line style to the full overload.
            this.SetDataSource(chartIdentifier, dataIdentifier, dataSource, xField, numberOfDecimal, isMainData, yValuePerPoint, sourceColor, sLegendTitle, productCode, isWholeChartUpdate, isTick, null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDataSource(string chartIdentifier, string dataIdentifier, List<FXChartData> dataSource, string xField, int numberOfDecimal, bool isMainData, int yValuePerPoint, Color sourceColor, string sLegendTitle, int productCode, bool isWholeChartUpdate, bool isTick, int? nBorderWidth, ChartDashStyle? lineStyle)
        {
            // Runs before AddSeries, which receives this.ChartType.
            this.UpdateToTickChart(isTick);

            FXChartDetail fxChartDetail;
            // A pane is created the first time a chart identifier is seen and reused after that,
            // so a second call with the same identifier adds another series to the same pane.
            var isFound = dictChartDetails.TryGetValue(chartIdentifier, out fxChartDetail);

            if (!isFound)
            {
                fxChartDetail = this.AddNewChartDetail(chartIdentifier);
            }

            // dataSource is passed in two argument positions; YFields and ChartType are the
            // control's current property values.
            var series = fxChartDetail.AddSeries(
                dataIdentifier,
                dataSource,
                xField,
                dataSource,
                this.YFields,
                yValuePerPoint,
                numberOfDecimal,
                isMainData,
                sourceColor,
                this.ChartType,
                sLegendTitle,
                xIndexList: null,
                nBorderWidth: nBorderWidth,
                lineStyle: lineStyle);

            // To update chart legend & XAxis range after the series was added.
            if (series != null)
            {
                // The legend and x axis are updated only when AddSeries returns a series. The main
                // detail's x axis is sized from this source's count; for example, 500 items gives
                // UpdateXAxis(bound, 500).
                fxChartDetail.AddLegendSource(series, sourceColor);

                if (isWholeChartUpdate)
                {
                    this.GetMainChartDetail().UpdateXAxis(this.ChartAreaBound(), dataSource.Count);
                    this.UpdateDrawing(chartIdentifier);
                }
            }

            // These control-level values are overwritten on every call, including for non-main
            // series, so the latest price shown next uses the last source set.
            this.numberOfDataShown = dataSource.Count;
            this.DataSource = dataSource;
            this.XField = xField;
            this.ProductCode = productCode;

            this.ShowLatestPrice();

			// The control is enabled once any data source has been set.
			if (!this.Enabled)
			{
				Enabled = true;
			}
        }

        /// <summary>
        /// Clear FXChart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearChart()
        {
            // Series are removed first, then drawings; DataSource is cleared so the latest price
            // is hidden without stale data, and zoom is turned off.
            this.RemoveAllChartSeries();
            this.RemoveAllDrawingDetails();
            this.DataSource = null;

            this.HideLatestPrice();
            this.UpdateZoomEnabled(false);
        }

        /// <summary>
        /// Remove specific data source details.
        /// </summary>
        /// <param name="chartIdentifier"></param>
        /// <param name="dataIdentifier">Data identifier.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveDataSource(string chartIdentifier, string dataIdentifier)
        {
            FXChartDetail fxChartDetail;
            bool isFound = dictChartDetails.TryGetValue(chartIdentifier, out fxChartDetail);

            // An unknown chart identifier does nothing.
            if (isFound)
            {
                // Removing a pane's main series also resets its main data and hides the latest
                // price; any other series is only removed.
                if (fxChartDetail.mainDataIdentifier != null && dataIdentifier == fxChartDetail.mainDataIdentifier)
                {
                    fxChartDetail.ResetMainData();

                    this.DataSource = null; // for latest price.

                    this.HideLatestPrice();
                }

                // Remove series.
                fxChartDetail.RemoveSeries(dataIdentifier, true);
            }
        }

        #endregion
    }

    #endregion
}
