/*
 * Part of the FXChart user control that keeps the visible x-range of every chart area in step with
 * the data source, and redraws drawings anchored at a single selected point. Two methods repaint
 * such drawings onto drawLayer, choosing the drawing subclass by DrawingTool. The range methods
 * walk every entry of dictChartDetails, zoom each area's x-axis scale view and pass the new bounds
 * to UpdateChartViewRange, sharing numberOfDataShown as the window width. The selection handler
 * spreads a cursor selection to all chart details, then calls UpdateIsZoomable unless a drop,
 * drawing or select-drawing mode is on.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

using jaldaNia;

using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        #region UpdateOnePointLine
        /// <summary>
        /// Resolves the chart detail named by the first selected point and converts that point to
        /// pixels. It then draws a vertical, horizontal, cycle or arrow line and its hotspot on
        /// drawLayer. Other tools draw nothing but still reach UpdateMousePoint.
        /// </summary>
        private void UpdateOnePointLine(FXChartDrawing drawing)
        {
            // get chart area bounds
            Rectangle rect = ChartAreaBound();

            // get chart detail
            FXChartDetail chartDetail = null;
            // With no chart details there is nothing to resolve the point against, so it returns
            // before SelectedPoint is read.
            if (dictChartDetails.Count <= 0)
            {
                return;
            }

            // Guards the SelectedPoint[0] index used below, so a drawing that has no point yet
            // draws nothing.
            if (drawing.SelectedPoint.Count < 1)
            {
                return;
            }

            chartDetail = GetChartDetailByIdentifier(drawing.SelectedPoint[0].ChartIdentifier);

            // make sure chartDetail is not null
            if (chartDetail == null)
            {
                return;
            }

            // Replaces the ChartAreaBound rectangle with this chart detail's own bound, so hotspot
            // positions below are relative to the pane that holds the point.
            rect = chartDetail.GetChartBound();

            // get coordinates in pixel
            Point p = drawing.getPointFromChartDetail(drawing.SelectedPoint[0], chartDetail);

            if (drawing.DrawingTool == DrawingTool.VerticalLine)
            {
                FXChartDrawingVerticalLine line = (FXChartDrawingVerticalLine)drawing;

                // The hotspot sits at half the pane height on the line's x; for example, a bound
                // 400 high puts it at y 200.
                line.DrawVerticalLine(this.drawLayer, p, chartDetail, false, false);

                // draw a hotspot in center of actively drawing line
                line.DrawHotSpotOnDrawLayer(
                    this.drawLayer,
                    line.ToString(),
                    new Point(p.X, rect.Height / 2),
                    new Point(p.X, rect.Height / 2),
                    rect, 0);
            }
            else if (drawing.DrawingTool == DrawingTool.HorizontalLine)
            {
                FXChartDrawingHorizontalLine line = (FXChartDrawingHorizontalLine)drawing;

                // The horizontal line is drawn twice, with the last argument true and then false.
                // Its hotspot is centred across the pane at rect.Width / 2 on the point's y.
                line.DrawHorizontalLine(this.drawLayer, p, chartDetail, false, true);
                line.DrawHorizontalLine(this.drawLayer, p, chartDetail, false, false);

                // draw a hotspot in center of actively drawing line
                line.DrawHotSpotOnDrawLayer(
                    this.drawLayer,
                    line.ToString(),
                    new Point(rect.Width / 2, p.Y),
                    new Point(rect.Width / 2, p.Y),
                    rect, 0);
            }
            else if (drawing.DrawingTool == DrawingTool.CycleLine)
            {
                FXChartDrawingCycle line = (FXChartDrawingCycle)drawing;

                line.DrawCycleLine(this.drawLayer, p, chartDetail, false);

                // The cycle line places its hotspot at half the pane height, the same way the
                // vertical line does.
                line.DrawHotSpotOnDrawLayer(this.drawLayer, line.ToString(), new Point(p.X, rect.Height / 2),
                    new Point(p.X, rect.Height / 2), rect, 0);
            }
            else if (drawing.DrawingTool == DrawingTool.Arrow)
            {
                FXChartDrawingArrow line = (FXChartDrawingArrow)drawing;

                line.DrawArrow(this.drawLayer, p, chartDetail);
                // The arrow's hotspot is the anchor point itself rather than a pane midpoint.
                line.DrawHotSpotOnDrawLayer(this.drawLayer, line.ToString(), p, p, rect, 0);
            }

            // Reached for every tool once a chart detail was found, after any drawing is done.
            drawing.UpdateMousePoint(chartDetail);
        }

        #endregion // UpdateOnePointLine

        #region UpdateOnePointObject
        /// <summary>
        /// Repaints a one-point picture or text drawing in the chart detail named by its first
        /// selected point. Any exception from the lookup, the casts or the drawing is caught and
        /// logged together with the drawing's text, so it never reaches the caller.
        /// </summary>
        private void UpdateOnePointObject(FXChartDrawing drawing)
        {
            if (dictChartDetails.Count <= 0)
            {
                return;
            }

            FXChartDetail chartDetail = null;

            try
            {
                chartDetail = GetChartDetailByIdentifier(drawing.SelectedPoint[0].ChartIdentifier);

                // Picture, open buy/sell and settle buy/sell tools all go through
                // FXChartDrawingPicture.DrawPicture. Text uses FXChartDrawingText.DrawText. Any
                // other tool draws nothing but still updates the mouse point.
                if (drawing.DrawingTool == DrawingTool.Picture)
                {
                    ((FXChartDrawingPicture)drawing).DrawPicture(this.drawLayer, chartDetail);
                }
                else if (drawing.DrawingTool == DrawingTool.OpenBuyTool)
                {
                    ((FXChartDrawingPicture)drawing).DrawPicture(this.drawLayer, chartDetail);
                }
                else if (drawing.DrawingTool == DrawingTool.OpenSellTool)
                {
                    ((FXChartDrawingPicture)drawing).DrawPicture(this.drawLayer, chartDetail);
                }
                else if (drawing.DrawingTool == DrawingTool.Text)
                {
                    ((FXChartDrawingText)drawing).DrawText(this.drawLayer, chartDetail);
                }
                else if (drawing.DrawingTool == DrawingTool.SettleBuyTool)
                {
                    ((FXChartDrawingPicture)drawing).DrawPicture(this.drawLayer, chartDetail);
                }
                else if (drawing.DrawingTool == DrawingTool.SettleSellTool)
                {
                    ((FXChartDrawingPicture)drawing).DrawPicture(this.drawLayer, chartDetail);
                }

                drawing.UpdateMousePoint(chartDetail);
            }
            catch (Exception actEx)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "UpdateOnePointObject(FXChartDrawing drawing) Drawing Object: " + drawing.ToString() + ", is errors!!", actEx);
            }
        }
        #endregion // UpdateOnePointObject

        #region UpdateVisibleRange
        /// <summary>
        /// Auto-scrolls each chart area to its newest numberOfDataShown points. This happens only
        /// when a data source exists, auto-scroll is on, the axis view is still unset and the data
        /// outnumbers the window. For example, Count 500 with numberOfDataShown 100 gives Zoom(400,
        /// 500) and UpdateChartViewRange(detail, 400, 100).
        /// </summary>
        private void UpdateVisibleRange()
        {
            foreach (FXChartDetail chartDetail in this.dictChartDetails.Values)
            {
                if (this.DataSource == null)
                {
                    continue;
                }

                if (!this.IsAutoScrollEnabled)
                {
                    continue;
                }

                // A ViewMaximum that is not NaN means a view is already set, so the area keeps its
                // current view.
                if (!double.IsNaN(chartDetail.ChartArea.AxisX.ScaleView.ViewMaximum))
                {
                    continue;
                }

                if (this.DataSource.Count <= this.numberOfDataShown)
                {
                    continue;
                }

                chartDetail.ChartArea.AxisX.ScaleView.Zoom(this.DataSource.Count - this.numberOfDataShown, this.DataSource.Count);
                UpdateChartViewRange(chartDetail, this.DataSource.Count - this.numberOfDataShown, this.numberOfDataShown);
            }
        }
        #endregion // UpdateVisibleRange

        #region ShowFullScaleView
        /// <summary>
        /// Shows the whole series by first setting the window width to 3000. Each area then drops
        /// its zoom history and zooms from 0 to Count, passing -1, -1 to UpdateChartViewRange as
        /// the other full-range cases do.
        /// </summary>
        public void ShowFullScaleView()
        {
            if (this.DataSource == null)
            {
                return;
            }

            numberOfDataShown = 3000;

            foreach (FXChartDetail chartDetail in this.dictChartDetails.Values)
            {
                // ZoomReset(999) undoes up to 999 saved zoom states, which returns the axis to its
                // unzoomed view before the new zoom.
                chartDetail.ChartArea.AxisX.ScaleView.ZoomReset(999);
                chartDetail.ChartArea.AxisX.ScaleView.Zoom(0.0, this.DataSource.Count);
                UpdateChartViewRange(chartDetail, -1, -1);
            }

            // Only the last chart detail gets an x-axis update here.
            this.GetLastChartDetail().UpdateXAxis(ChartAreaBound(), this.DataSource.Count);
        }
        #endregion // ShowFullScaleView

        #region ResetVisibleRange
        /// <summary>
        /// Takes the window width from the main chart's current view size, truncated to int (120.7
        /// becomes 120). It then re-zooms every area to the newest points, or to the whole series
        /// when it fits. The main chart detail is dereferenced before any null check.
        /// </summary>
        public void ResetVisibleRange()
        {
            FXChartDetail mainChart = this.GetMainChartDetail();
            numberOfDataShown = (int)mainChart.ChartArea.AxisX.ScaleView.Size;

            foreach (FXChartDetail chartDetail in this.dictChartDetails.Values)
            {
                if (this.DataSource == null)
                {
                    continue;
                }

                if (!this.IsAutoScrollEnabled)
                {
                    continue;
                }

                // Resetting the zoom first keeps each area's zoom history from growing with every
                // reset.
                chartDetail.ChartArea.AxisX.ScaleView.ZoomReset(999);

                // could lower performance
                chartDetail.UpdateSeries();

                // For example, with Count 100 and a window of 120 it zooms 0 to 100 and passes -1,
                // -1. With Count 500 it zooms 380 to 500 and passes 380, 120.
                if (this.DataSource.Count <= this.numberOfDataShown)
                {
                    chartDetail.ChartArea.AxisX.ScaleView.Zoom(0.0, this.DataSource.Count);
                    UpdateChartViewRange(chartDetail, -1, -1);
                }
                else
                {
                    chartDetail.ChartArea.AxisX.ScaleView.Zoom(this.DataSource.Count - this.numberOfDataShown, this.DataSource.Count);
                    UpdateChartViewRange(chartDetail, this.DataSource.Count - this.numberOfDataShown, this.numberOfDataShown);
                }

                chartDetail.UpdateXAxis(ChartAreaBound(), this.DataSource.Count);
            }

            // Update all LineDrawing(s)
            this.UpdateLineDrawing();
            // Runs after every area is re-zoomed, so line drawings and the selected drawing are
            // placed against the new ranges.
            this.UpdateSelectedDrawing();
        }
        #endregion // ResetVisibleRange

        #region UpdateChartDrawingRange
        /// <summary>
        /// Reads each area's current view minimum and maximum and re-zooms when auto-scroll
        /// applies, passing both to UpdateChartViewRange truncated to int. It then refreshes the
        /// x-axis (when data exists) and the series of every area.
        /// </summary>
        public void UpdateChartDrawingRange()
        {
            double leftViewRange;
            double rightViewRange;
            leftViewRange = rightViewRange = 0.0;

            foreach (FXChartDetail chartDetail in this.dictChartDetails.Values)
            {
                rightViewRange = chartDetail.ChartArea.AxisX.ScaleView.ViewMaximum;
                leftViewRange = chartDetail.ChartArea.AxisX.ScaleView.ViewMinimum;

                if (this.DataSource != null && this.IsAutoScrollEnabled && this.DataSource.Count > this.numberOfDataShown)
                {
                    chartDetail.ChartArea.AxisX.ScaleView.Zoom(leftViewRange, leftViewRange + rightViewRange);
                    UpdateChartViewRange(chartDetail, (int)leftViewRange, (int)rightViewRange);
                }

                if (this.DataSource != null)
                {
                    chartDetail.UpdateXAxis(ChartAreaBound(), this.DataSource.Count);
                }
                chartDetail.UpdateSeries();
            }

            // Invalidate marks the container for repainting, and Update paints it at once rather
            // than waiting for the message loop.
            this.chartContainer.Invalidate();
            this.chartContainer.Update();
        }
        #endregion // UpdateChartDrawingRange

        #region chartContainer_SelectionRangeChanged
        private void chartContainer_SelectionRangeChanged(object sender, CursorEventArgs e)
        {
            double leftViewRange;
            double rightViewRange;
            leftViewRange = rightViewRange = 0.0;

            // Selections on any axis other than the area's x-axis are ignored.
            if (e.Axis != e.ChartArea.AxisX)
            {
                return;
            }

            // The bounds come from the axis scale view after the selection, not from the event's
            // own selection values.
            leftViewRange = e.Axis.ScaleView.ViewMinimum;
            rightViewRange = e.Axis.ScaleView.ViewMaximum;

            foreach (FXChartDetail chartDetail in this.dictChartDetails.Values)
            {
                // Every chart detail gets the same range, truncated to int (10.9 becomes 10), so
                // all panes stay aligned with the one that was selected.
                UpdateChartViewRange(chartDetail, (int)leftViewRange, (int)rightViewRange);
                chartDetail.UpdateSeries();
            }

            // ----------------------------------------------
            if (this.IsDropChart || this.IsDrawingMode || this.IsSelectDrawingMode)
            {
                return;
            }

            // Only the right bound is passed, and only when no drop or drawing mode is active.
            this.UpdateIsZoomable(rightViewRange);
        }
        #endregion
    }
}
