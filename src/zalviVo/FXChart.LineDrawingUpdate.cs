/*
 * Redraws the user's chart drawings each time the chart is customized, and passes X-axis scrolling
 * and zooming on to every chart detail. The customize handler refreshes the visible range and
 * chart size, then redraws every drawing that is not being drawn or edited, then the selected
 * drawing, and finally raises the paint event. Each drawing is sent by its tool to a one-point
 * line, one-point object or two-point line update. The two-point path turns stored points into
 * pixels through the drawing and its chart detail. It marks the drawing invalid on drawLayer when
 * a point cannot be mapped, and otherwise draws the lines and their hot spots. Exceptions are
 * logged rather than thrown.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;
using jaldaNia;

#endregion

namespace zalviVo {
    public partial class FXChart : UserControl, INotifyPropertyChanged {
        #region Event Handler

        private void chartContainer_AxisViewChanging(object sender, ViewEventArgs e) {
            // Only X-axis changes are passed on; Y-axis view events return at once.
            if (e.Axis != e.ChartArea.AxisX) {
                return;
            }
            var dFirstPosition = e.NewPosition;
            var dViewSize = e.NewSize;
            // NewPosition and NewSize are doubles and the casts truncate them, so a position of
            // 12.7 with size 50.4 becomes 12 and 50. Every chart detail gets the same range.
            foreach (FXChartDetail detail in dictChartDetails.Values) {
                UpdateChartViewRange(detail, (int) dFirstPosition, (int) dViewSize);
            }
        }

        private void chartContainer_Customize(object sender, EventArgs e) {
            try {
                // These steps run in this order inside one try block, so an exception in any of
                // them skips the later steps and the paint event is not raised for that customize
                // call.
                UpdateVisibleRange();
                UpdateChartSize();
                UpdateLineDrawing();
                // The selected drawing is redrawn last and on its own because the list pass skips
                // drawings that are being edited, while the single-drawing overload checks only
                // IsDrawing.
                UpdateSelectedDrawing();
                // Wnen the chart data update, call the event "DidPaint".
                if (chartDidPaint != null) {
                    // ProductCode is passed so listeners can tell which product's chart was
                    // painted.
                    chartDidPaint(this, new FXChartPaintEventArgs(ProductCode));
                }
            }
            catch (Exception exception) {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Customize chart error!!", exception);
            }
        }

        #endregion

        private void UpdateSelectedDrawing() {
            // Does nothing when no drawing is selected.
            if (selectedChartDrawing != null) {
                UpdateLineDrawing(selectedChartDrawing);
            }
        }

        #region Private Method

        /// <summary>
        /// Update the drawings (Not selected drawing)
        /// </summary>
        private void UpdateLineDrawing() {
            var list = listChartDrawing;
            foreach (var drawing in list) {
                // Each drawing has its own try block, so a failing drawing is logged with its
                // identifier and the loop goes on with the rest.
                try {
                    // Drawings still being placed or being edited are left as they are in this
                    // pass.
                    if (!drawing.IsDrawing && !drawing.IsEditing) {
                        switch (drawing.DrawingTool) {
                            case DrawingTool.VerticalLine:
                            case DrawingTool.CycleLine:
                            case DrawingTool.HorizontalLine:
                            case DrawingTool.Arrow:
                                UpdateOnePointLine(drawing);
                                break;
                            case DrawingTool.Text:
                            case DrawingTool.SettleBuyTool:
                            case DrawingTool.OpenBuyTool:
                            case DrawingTool.SettleSellTool:
                            case DrawingTool.OpenSellTool:
                            case DrawingTool.Picture:
                                UpdateOnePointObject(drawing);
                                break;
                            default:
                                // Every tool not listed above goes to the two-point path. A tool
                                // that has no case there draws nothing but still gets
                                // UpdateMousePoint.
                                UpdateTwoPointLine(drawing);
                                break;
                        }
                    }
                }
                catch (Exception exception) {
                    Lanvibex.Logger.Log(EventLogLevel.Error, drawing.DrawingIdentifier + "drawing error!", exception);
                }
            }
        }

        /// <summary>
        /// Update the drawing (for select drawing only)
        /// </summary>
        /// <param name="drawing"></param>
        private void UpdateLineDrawing(FXChartDrawing drawing) {
            try {
                // Unlike the list pass, a drawing that is being edited is still redrawn here.
                if (!drawing.IsDrawing) {
                    switch (drawing.DrawingTool) {
                        case DrawingTool.VerticalLine:
                        case DrawingTool.CycleLine:
                        case DrawingTool.HorizontalLine:
                        case DrawingTool.Arrow:
                            UpdateOnePointLine(drawing);
                            break;
                        case DrawingTool.Text:
                        case DrawingTool.SettleBuyTool:
                        case DrawingTool.OpenBuyTool:
                        case DrawingTool.SettleSellTool:
                        case DrawingTool.OpenSellTool:
                        case DrawingTool.Picture:
                            UpdateOnePointObject(drawing);
                            break;
                        default:
                            UpdateTwoPointLine(drawing);
                            break;
                    }
                }
            }
            catch (Exception exception) {
                Lanvibex.Logger.Log(EventLogLevel.Error, "UpdateLineDrawing() error!!", exception);
            }
        }

        private void UpdateTwoPointLine(FXChartDrawing drawing) {
            // This starting value is replaced by the chart detail's bound before any drawing call,
            // so only the detail's bound reaches the hot spots.
            var rectLocation = ChartAreaBound();
            FXChartDetail chartDetail = null;
            var pt1 = new Point[2];
            // With no stored point the method returns without drawing and without changing the
            // drawing's validity.
            if (drawing.SelectedPoint.Count < 1) {
                // The first point not select
                return;
            }
            // Get the Chart Detail object from dictChartDetails
            chartDetail = GetChartDetailByIdentifier(drawing.SelectedPoint[0].ChartIdentifier);
            if (chartDetail == null) {
                return;
            }
            rectLocation = chartDetail.GetChartBound();
            // A drawing that has only its first point returns here, again without changing
            // validity.
            if (drawing.SelectedPoint.Count < 2) {
                return;
            }
            for (var i = 0; i < 2; i++) {
                // Stored points are kept as a bar time plus a price. They are turned into pixels
                // again on each repaint, so drawings stay fixed to bars and prices when the view
                // scrolls.
                pt1[i] = drawing.getPointFromChartDetail(drawing.SelectedPoint[i], chartDetail);
            }
            // An empty Point marks a stored point that could not be mapped, so the drawing is set
            // invalid and not drawn. A point that maps exactly to pixel (0,0) is also empty and is
            // handled the same way.
            if (pt1[0].IsEmpty || pt1[1].IsEmpty) {
                drawing.SetDrawingValid(drawLayer, false);
                return;
            }
            // Validity is set before the tool-specific drawing, so a later early return in the
            // parallel case leaves the drawing marked valid.
            drawing.SetDrawingValid(drawLayer, true);
            switch (drawing.DrawingTool) {
                case DrawingTool.TrendLine:
                    var trendLine = (FXChartDrawingTrendLine) drawing;
                    // Each case draws the shape, then its hot spot with index 0 over the same two
                    // pixels, inside rectLocation.
                    trendLine.DrawTrendLine(drawLayer, pt1[0], pt1[1], chartDetail, false, false);
                    trendLine.DrawHotSpotOnDrawLayer(drawLayer, trendLine.DrawingIdentifier, pt1[0], pt1[1],
                        rectLocation, 0);
                    break;
                case DrawingTool.ArcLine:
                    var arcLine = (FXChartDrawingArcLine) drawing;
                    arcLine.DrawArcLine(drawLayer, pt1[0], pt1[1], chartDetail, false, false);
                    // Arc, fan and retracement hot spots use the first entry of
                    // DrawingIdentifierList, while trend lines use DrawingIdentifier.
                    arcLine.DrawHotSpotOnDrawLayer(drawLayer, arcLine.DrawingIdentifierList[0], pt1[0], pt1[1],
                        rectLocation, 0);
                    break;
                case DrawingTool.FanLine:
                    var fanLine = (FXChartDrawingFanLine) drawing;
                    fanLine.DrawFanLine(drawLayer, pt1[0], pt1[1], chartDetail, false, false);
                    fanLine.DrawHotSpotOnDrawLayer(drawLayer, fanLine.DrawingIdentifierList[0], pt1[0], pt1[1],
                        rectLocation, 0);
                    break;
                case DrawingTool.RetracementLine:
                    var retracement = (FXChartDrawingRetracement) drawing;
                    retracement.DrawRetracementLine(drawLayer, pt1[0], pt1[1], chartDetail, false, false);
                    retracement.DrawHotSpotOnDrawLayer(drawLayer, retracement.DrawingIdentifierList[0], pt1[0], pt1[1],
                        rectLocation, 0);
                    break;
                case DrawingTool.ProjectedTrendLine:
                    var projectedTrend = (FXChartDrawingProjectedTrend) drawing;
                    projectedTrend.DrawProjectedTrendLine(drawLayer, pt1[0], pt1[1], chartDetail, false);
                    projectedTrend.DrawHotSpotOnDrawLayer(drawLayer, projectedTrend.DrawingIdentifier, pt1[0], pt1[1],
                        rectLocation, 0);
                    break;
                case DrawingTool.ProjectedParallelLine:
                case DrawingTool.ParallelLine:
                    var pt2 = new Point[2];
                    // Parallel tools store four points: 0 and 1 for the first line and 2 and 3 for
                    // the second. With fewer than four points the method returns here, after the
                    // drawing was marked valid, and UpdateMousePoint is skipped.
                    if (drawing.SelectedPoint.Count < 4) {
                        return;
                    }
                    // contain four points
                    for (var i2 = 0; i2 < 2; i2++) {
                        pt2[i2] = drawing.getPointFromChartDetail(drawing.SelectedPoint[i2 + 2], chartDetail);
                    }
                    if (pt2[0].IsEmpty || pt2[1].IsEmpty) {
                        // The second line is checked the same way as the first; if either of its
                        // points cannot be mapped, the whole drawing is marked invalid.
                        drawing.SetDrawingValid(drawLayer, false);
                        return;
                    }
                    drawing.SetDrawingValid(drawLayer, true);
                    if (drawing.DrawingTool == DrawingTool.ProjectedParallelLine) {
                        var projectedParallel = (FXChartDrawingProjectedParallel) drawing;
                        // The index argument, 0 or 1, tells the two lines apart. Both hot spots
                        // share DrawingIdentifierList[0] and differ only in their last argument.
                        projectedParallel.DrawProjectedParallelLine(drawLayer, pt1[0], pt1[1], chartDetail, 0, false);
                        projectedParallel.DrawHotSpotOnDrawLayer(drawLayer, projectedParallel.DrawingIdentifierList[0],
                            pt1[0], pt1[1], rectLocation, 0);
                        projectedParallel.DrawProjectedParallelLine(drawLayer, pt2[0], pt2[1], chartDetail, 1, false);
                        projectedParallel.DrawHotSpotOnDrawLayer(drawLayer, projectedParallel.DrawingIdentifierList[0],
                            pt2[0], pt2[1], rectLocation, 1);
                    }
                    else {
                        var parallelLine = (FXChartDrawingParallelLine) drawing;
                        parallelLine.DrawParallelLine(drawLayer, pt1[0], pt1[1], chartDetail, 0, false, false);
                        parallelLine.DrawHotSpotOnDrawLayer(drawLayer, parallelLine.DrawingIdentifierList[0], pt1[0], pt1[1],
                            rectLocation, 0);
                        parallelLine.DrawParallelLine(drawLayer, pt2[0], pt2[1], chartDetail, 1, false, false);
                        parallelLine.DrawHotSpotOnDrawLayer(drawLayer, parallelLine.DrawingIdentifierList[0], pt2[0], pt2[1],
                            rectLocation, 1);
                    }
                    break;
                case DrawingTool.TrendLineByAngle:
                    var trendLineByAngle = (FXChartDrawingTrendLineByAngle) drawing;
                    trendLineByAngle.DrawTrendLineByAngle(drawLayer, pt1[0], pt1[1], chartDetail, false, false);
                    trendLineByAngle.DrawHotSpotOnDrawLayer(drawLayer, trendLineByAngle.DrawingIdentifier, pt1[0], pt1[1],
                        rectLocation, 0);
                    break;
            }
            // This runs after every tool case, and also for tools with no case, but it is skipped
            // by all the early returns above.
            drawing.UpdateMousePoint(chartDetail);
        }

        #endregion
    }
}
