/*
 * Runs the chart's overlay layer: it builds it, keeps it in step with resizes and paints, and
 * drives it from the keyboard and mouse. InitializeCustomComponent creates drawLayer over
 * chartContainer, registers the main chart detail and puts hidden latest-tick labels on that
 * layer. Resize and PostPaint recompute geometry and redraw the user's line drawings, and PrePaint
 * raises chartOnPaint. Chart1_MouseMove is the core. It maps the mouse to a chart point, previews
 * the drawing in progress or being edited, picks tooltips, cursor and crosshair labels, and
 * previews chart-area resizing through the shared chartAdjust and diffChartHeight state.
 */
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing.Drawing2D;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Goes through SetLabelText, the same helper used below to blank the latest-tick labels.
        /// </summary>
        public void SetFreeText(string text) {
            SetLabelText(lblChartFreeText, text);
        }

        /// <summary>
        /// CreateLatestTickLabel adds its labels to drawLayer, so the crosshair layer has to be
        /// created before it.
        /// </summary>
        private void InitializeCustomComponent()
        {
            CreateCrossHairLayer();
            AddNewChartDetail(FXChartConst.MAIN_CHART);
            CreateLatestTickLabel();
        }
        private void CreateCrossHairLayer()
        {
            // The layer starts at the container's current size. The Dock.Fill set after it is
            // added to chartContainer keeps it matching that size on later resizes.
            drawLayer = new Drawing.FXDrawLayerControl(chartContainer.Size.Width, chartContainer.Size.Height, Theme);
            drawLayer.SuspendLayout();
            drawLayer.BringToFront();
            drawLayer.ResumeLayout();
            chartContainer.Controls.Add(drawLayer);
            drawLayer.Dock = DockStyle.Fill;
        }
        private void CreateLatestTickLabel()
        {
            // Both latest-tick labels start hidden with empty text and transparent backgrounds, so
            // they sit over the chart without covering it until shown.
            lblLatestPrice = new Label();
            lblLatestPrice.AutoSize = true;
            lblLatestPrice.Left = 3;
            SetLabelText(lblLatestPrice, "");
            lblLatestPrice.BackColor = Color.Transparent;
            lblLatestPrice.Visible = false;
            // The bid values and decimal place count are reset together with the label that
            // displays them.
            numLatestBid = -1;
            numOldBid = -1;
            decimalPlace = 0;

            drawLayer.Controls.Add(lblLatestPrice);

            lblLatestTime = new Label();
            SetLabelText(lblLatestTime, "");
            lblLatestTime.BackColor = Color.Transparent;
            lblLatestTime.Visible = false;
            lblLatestTime.TextAlign = ContentAlignment.MiddleCenter;
            lblLatestTime.AutoSize = true;

            drawLayer.Controls.Add(lblLatestTime);
        }

        /// <summary>
        /// Chart geometry is recomputed first so the line drawings and the crosshair boundary are
        /// laid out against the new area bounds. Exceptions are logged instead of thrown so a
        /// failed resize does not escape the layout event.
        /// </summary>
        private void chartContainer_Resize(object sender, EventArgs e)
        {
            try
            {
                ResetChartArea();
                UpdateLineDrawing();
                UpdateSelectedDrawing();
                drawLayer.UpdateCrossHairBoundary(ChartAreaBound());
            }
            catch (Exception err)
            {
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when Resizing Chart Container!!!", err);
            }
        }

        /// <summary>
        /// PostPaint fires for every chart element. The exact-type check limits redraws to
        /// ChartArea elements, so this runs once per chart area painted.
        /// </summary>
        private void chartContainer_PostPaint(object sender, ChartPaintEventArgs e)
        {
            if (e.ChartElement.GetType() == typeof(ChartArea))
            {
                UpdateChartSize();
                UpdateLineDrawing();
                UpdateSelectedDrawing();
            }
        }

        /// <summary>
        /// Comparing the element with the chart itself gives subscribers one notification per paint
        /// instead of one per area or series.
        /// </summary>
        private void chartContainer_PrePaint(object sender, ChartPaintEventArgs e)
        {
            if (chartOnPaint != null)
            {
                if (e.ChartElement == chartContainer)
                {
                    chartOnPaint(this, new FXChartPaintEventArgs(ProductCode));
                }
            }
        }

        /// <summary>
        /// Leaving the chart hides both crosshair and tooltip, which mouse-move would otherwise
        /// leave at the last position.
        /// </summary>
        private void Chart1_MouseLeave(object sender, EventArgs e)
        {
            drawLayer.SetCrossHairVisible(false);
            drawLayer.SetToolTipVisible(false);
        }

        private void chartContainer_MouseEnter(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Delete consumes the key only when a drawing is selected: it removes the drawing,
        /// repaints the layer and returns true. Every other key returns false. The selection drag
        /// flag is cleared for any key, which ends a drag in progress.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool res = false;
            if (keyData == Keys.Delete) {
                if (selectedChartDrawing != null)
                {
                    RemoveDrawingSeleted();
                    drawLayer.Invalidate();
                    res = true;
                }
            }
            IsSelectMouseDown = false;
            return res;
        }

        private void Chart1_MouseMove(object sender, MouseEventArgs e)
        {

            // This return happens before the try block, so the finally that invalidates the layer
            // does not run for a chart without areas or series.
            if (chartContainer.ChartAreas.Count <= 0 || chartContainer.Series.Count <= 0)
                return;
            try
            {
                Rectangle chartAreaBound = ChartAreaBound();
                Point ptAtMouse = new Point(e.X, e.Y);

                ChartDrawing.FXChartDrawingPoint ptChart = GetChartPointAtMousePoint(ptAtMouse);

                Size frameSize = chartContainer.Size;
                // The mouse must lie both inside this panel rectangle, which starts at x 3 and the
                // container's Top, and inside the chart-area bounds. Otherwise everything is
                // hidden in the else branch.
                Rectangle pnlBound = new Rectangle(3, chartContainer.Top, frameSize.Width, tableLayoutPanel1.Height - 1);
                if (pnlBound.Contains(ptAtMouse) && chartAreaBound.Contains(ptAtMouse))
                {
                    // While drawing, the selected drawing is previewed from its anchor to the
                    // chart point under the mouse, using that point's chart detail for scaling.
                    if (IsDrawingMode && !IsDropChart)
                    {
                        if (dictChartDetails.Count > 0 && selectedChartDrawing != null)
                        {
                            var pt = GetChartPointAtMousePoint(ptAtMouse);
                            if (pt != null) {
                                var db = GetChartDetailByIdentifier(pt.ChartIdentifier);
                                selectedChartDrawing.DrawLineOnDrawLayer(drawLayer, pt, db);
                            }
                        }
                    }
                    // In select mode the edit preview follows the mouse only while the button is
                    // held down.
                    if (IsSelectDrawingMode && !IsDropChart)
                    {
                        if (IsSelectMouseDown && selectedChartDrawing != null)
                        {
                            var pt = GetChartPointAtMousePoint(ptAtMouse);
                            if (dictChartDetails.Count > 0 && pt != null)
                            {
                                var db = GetChartDetailByIdentifier(pt.ChartIdentifier);
                                selectedChartDrawing.DrawEditingLineOnDrawLayer(drawLayer, pt, db);
                            }
                        }
                    }

                    // The crosshair is suppressed during selection so it does not clutter editing.
                    bool showLatestTick = CrossHairEnabled && !IsSelectDrawingMode;

                    drawLayer.SetCrossHairVisible(showLatestTick);

                    Rectangle rcChart;
                    List<Rectangle> lsChartRects = new List<Rectangle>();
                    // The margin is 1% of the area height, rounded down. For example, a height of
                    // 450 gives 4.
                    double rectMarginLimit = Math.Floor(0.01 * chartAreaBound.Height);
                    string latestY = "";
                    string rightChartName = "";
                    // Each chart's bounds are collected for the drop test. For the chart under the
                    // mouse, its Y description becomes the crosshair's right-side label. The first
                    // drawing hit by the mouse shows its tooltip. If the loop finishes without a
                    // hit, idx equals the drawing count and the tooltip is hidden.
                    foreach (var db in dictChartDetails.Values)
                    {
                        rcChart = db.GetChartBound();
                        lsChartRects.Add(rcChart);
                        var dt = db.XValueDescAt(ptAtMouse.X);
                        if (rcChart.Contains(ptAtMouse))
                        {
                            var chartDtStr = db.YValueDescAt(ptAtMouse.Y);
                            if (chartDtStr != null) {
                                rightChartName = chartDtStr;
                            }
                            int idx = 0;
                            foreach (var obj in listChartDrawing)
                            {
                                if (obj.IsOnTheLine(ptAtMouse, db)) {
                                    drawLayer.DrawToolTip(ptAtMouse, rcChart, obj.DrawingToolTip);
                                    break;
                                }
                                idx++;
                            }
                            if (idx >= listChartDrawing.Count)
                            {
                                drawLayer.SetToolTipVisible(false);
                            }
                        }
                    }

                    // Charts are sorted top to bottom and each adjacent pair is tested for a
                    // splitter zone. thHeight is half the gap, so an upper bottom of 200 and a
                    // lower top of 210 give 5. That makes bands of 205–215 and 195–205. With area
                    // top 0, bottom 450 and margin 4, isOutOfBound also requires Y below 436 and
                    // above 28, which keeps the zone away from the outer edges.
                    List<Rectangle> rects = lsChartRects.OrderBy( r=>r.Top ).ToList();
                    bool canDropNewChart = false;
                    if (!IsDropChart)
                    {
                        for (int i = 1; i < rects.Count && !canDropNewChart; i++)
                        {
                            int thHeight = (rects[i].Top - rects[i - 1].Bottom) / 2;
                            bool isUpperBound = ptAtMouse.Y >= rects[i].Top - thHeight && ptAtMouse.Y <= rects[i].Top + thHeight;
                            bool isLowerBound = ptAtMouse.Y >= rects[i - 1].Bottom - thHeight && ptAtMouse.Y <= rects[i - 1].Bottom + thHeight;
                            bool isOutOfBound = (chartAreaBound.Bottom - 10 - ptAtMouse.Y > rectMarginLimit && ptAtMouse.Y - (chartAreaBound.Top + 20) > rectMarginLimit * 2);
                            if ((isUpperBound || isLowerBound) && isOutOfBound)
                            {
                                canDropNewChart = true;
                                break;
                            }
                        }
                    }
                    // The hand cursor marks a splitter the user can drag, and it stays on for the
                    // whole drop drag.
                    if (canDropNewChart || IsDropChart)
                    {
                        Cursor = Cursors.Hand;
                    }
                    else
                    {
                        Cursor = Cursors.Default;
                    }

                    if (Cursor == Cursors.Hand && IsDropChart && ptChart != null)
                    {
                        Cursor = Cursors.Hand;

                        double allowPercent = 0.1;
                        int tempY = 0;
                        Color c = Color.Black;
                        // The preview overlay is translucent black on a background whose blue
                        // channel exceeds 128, and translucent white otherwise, so it stays
                        // visible on either theme.
                        if (chartContainer.BackColor.B > 128)
                        {
                            c = Color.FromArgb(64, 0, 0, 0);
                        }
                        else
                        {
                            c = Color.FromArgb(64, 255, 255, 255);
                        }

                        string currChart;
                        // Once chartAdjust holds a chart identifier, the drag stays tied to that
                        // chart even when the mouse crosses into another one.
                        if (chartAdjust.chartIdentifier == null)
                        {
                            currChart = ptChart.ChartIdentifier;
                        }
                        else
                        {
                            currChart = chartAdjust.chartIdentifier;
                        }
                        int cNo = 0;
                        bool inBetween =false;
                        // cNo counts rectangles in sorted order until one contains the mouse's Y,
                        // which gives that rectangle's index. For example, a mouse inside the
                        // second chart gives 1. If no rectangle contains Y, cNo falls back to 0.
                        // It is then used to index ChartAreas.
                        foreach(Rectangle rect in rects)
                        {
                            if( ptAtMouse.Y < rect.Top )
                            {
                                cNo++;
                                continue;
                            }
                            if (ptAtMouse.Y > rect.Bottom)
                            {
                                cNo++;
                                continue;
                            }
                            inBetween = true;
                            break;
                        }
                        if (!inBetween)
                        {
                            cNo = 0;
                        }
                        ChartDetail.FXChartDetail db;
                        dictChartDetails.TryGetValue(currChart, out db);

                        // ChartArea Position.Height is a percentage, so resizing is enabled only
                        // when the area is taller than 10% of the chart.
                        bool areaEnable = chartContainer.ChartAreas[cNo].Position.Height > allowPercent * 100d;
                        Rectangle rect1 = db.GetChartBound();
                        Size panelSize = TextRenderer.MeasureText("test", chartContainer.ChartAreas.Last()
                            .AxisY2.LabelStyle.Font);
                        // The axis allowance is the label text height plus 20 plus the major tick
                        // size. For example, a 500 container with 13-pixel text and a 1-pixel tick
                        // gives 34, so allChartHeight is 534 and deferHeight is 53.4.
                        double yAxisHeight = panelSize.Height + 20 + chartContainer.ChartAreas.Last().AxisY2.MajorTickMark.Size;
                        double allChartHeight = chartContainer.Size.Height + yAxisHeight;
                        double deferHeight = allChartHeight * allowPercent;
                        
                        // On the first move of a drag the chart, its index and the edge are
                        // recorded. It is the bottom edge when the mouse is nearer the bottom and
                        // cNo is below 3. It is the top edge when the mouse is nearer the top and
                        // cNo is above 0. Otherwise mousePosition is not set here.
                        if (chartAdjust.chartIdentifier == null)
                        {
                            chartAdjust.chartIdentifier = ptChart.ChartIdentifier;
                            chartAdjust.chartNO = cNo;
                            if (rect1.Bottom - ptAtMouse.Y < ptAtMouse.Y - rect1.Top && cNo < 3)
                            {
                                chartAdjust.mousePosition = (int)OnChartMousePosition.InChartEdgeBottom;
                                chartAdjust.startPosition = rect1.Bottom;
                            }
                            else if (rect1.Bottom - ptAtMouse.Y > ptAtMouse.Y - rect1.Top && cNo > 0)
                            {
                                chartAdjust.mousePosition = (int)OnChartMousePosition.InChartEdgeTop;
                                chartAdjust.startPosition = rect1.Top;
                            }
                        }
                        if (areaEnable)
                        {
                            // Bottom edge: the shaded band runs from the mouse down to the edge.
                            // It is capped so at least deferHeight of the chart stays above it.
                            // With top 100, bottom 300 and defer 53, a mouse at 250 gives a band
                            // at 250 of height 50. A mouse at 120 hits the cap, giving a band at
                            // 153 of height 147.
                            if (chartAdjust.mousePosition == (int)OnChartMousePosition.InChartEdgeBottom)
                            {
                                if (chartAdjust.startPosition - ptAtMouse.Y < rect1.Height - (int)deferHeight)
                                {
                                    tempY = ptAtMouse.Y;
                                    chartAdjust.chartHeight = chartAdjust.startPosition - ptAtMouse.Y;
                                }
                                else
                                {
                                    tempY = rect1.Top + (int)deferHeight;
                                    chartAdjust.chartHeight = rect1.Bottom - tempY;
                                }
                            }
                            else if (chartAdjust.mousePosition == (int)OnChartMousePosition.InChartEdgeTop)
                            {
                                // Top edge: the band starts at the recorded edge and grows
                                // downward to the mouse. Past the limit, chartHeight keeps its
                                // previous value.
                                tempY = chartAdjust.startPosition;
                                if (ptAtMouse.Y - chartAdjust.startPosition < rect1.Height - (int)deferHeight )
                                {
                                    chartAdjust.chartHeight = ptAtMouse.Y - chartAdjust.startPosition;
                                }
                            }
                            // A chart already shorter than deferHeight gets no band, and a
                            // non-positive height is not drawn.
                            if(rect1.Height < deferHeight)
                            {
                                chartAdjust.chartHeight = 0;
                            }
                            if (chartAdjust.chartHeight > 0)
                            {
                                drawLayer.DrawRectangle("RectangleDrop", rect1.Left, tempY, rect1.Width,
                                    chartAdjust.chartHeight, c, true);
                            }
                            // The height is stored as a percentage of allChartHeight only while
                            // the mouse is over the chart the drag started on. For example, 147 /
                            // 534 × 100 is about 27.5.
                            if (chartAdjust.chartIdentifier.Equals(ptChart.ChartIdentifier))
                            {
                                diffChartHeight[chartAdjust.chartNO] = (double)chartAdjust.chartHeight / (double)allChartHeight * 100;
                            }
                        }
                    }

                    if (lsChartRects.Count > 0)
                    {
                        lsChartRects.Clear();
                    }

                    // Selection mode never keeps the hand cursor. While drawing with the crosshair
                    // shown, a hand cursor becomes a cross.
                    if (IsSelectDrawingMode && Cursor == Cursors.Hand)
                    {
                        Cursor = Cursors.Default;
                    }
                    else if (showLatestTick && IsDrawingMode && Cursor == Cursors.Hand)
                    {
                        Cursor = Cursors.Cross;
                    }

                    if (showLatestTick)
                    {
                        // The bottom crosshair label comes from the main chart's X description at
                        // the mouse, whichever chart the mouse is over.
                        var mainDb = GetMainChartDetail();
                        if (mainDb != null)
                        {
                            var yAxisValue = mainDb.XValueDescAt(ptAtMouse.X);

                            if (yAxisValue != null)
                            {
                                latestY = yAxisValue;
                            }
                        }

                        drawLayer.DrawCrossHair(ptAtMouse, chartAreaBound, rightChartName, latestY, false);
                    }
                }
                else
                {
                    // Outside the chart area the crosshair, tooltip and cursor are all reset.
                    drawLayer.SetCrossHairVisible(false);
                    drawLayer.SetToolTipVisible(false);
                    Cursor = Cursors.Default;
                }
            }
            catch (Exception err)
            {
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when mouse moving chart!!!", err);
            }
            finally
            {
                // The layer is invalidated after every move, even after an error. In drawing mode,
                // Update repaints it at once so the preview line keeps up with the mouse.
                drawLayer.Invalidate();
                if (IsDrawingMode)
                    drawLayer.Update();
            }
        }
    }
}
