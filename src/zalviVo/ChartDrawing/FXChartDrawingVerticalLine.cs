/*
 * Draws a vertical line through one chart point across the full chart height, with a text label
 * beside it. AddPoint stores the point and derives the data-space bounds that IsWithinChartRect
 * tests. UpdateMousePoint maps the point to pixels and sets the narrow pixel hit box that
 * IsOnTheLine uses. Plain drawing and editing both end in DrawVerticalLine. Editing either
 * replaces the point with the mouse point or shifts it by the mouse's movement since
 * shiftOriginPoint. Hot spot names in SelectedPointName are kept parallel to SelectedPoint.
 */
using zalviVo.Themes;
using System;
using System.Drawing;
using zalviVo.ChartDetail;
using zalviVo.Drawing;
using jaldaNia;

namespace zalviVo.ChartDrawing
{
    public class FXChartDrawingVerticalLine : FXChartDrawing
    {
        /// <summary>
        /// Fallback theme, read by PrepareData only when Chart is null.
        /// </summary>
        private zalviVo.Themes.FXChartStyle.StyleTheme theme = FXChartStyle.StyleTheme.DEFAULT;

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingVerticalLine(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            // Assigned before PrepareData so that, when Chart is null, the colours come from this
            // theme rather than the default.
            this.theme = theme;
            PrepareData();
        }

        public FXChartDrawingVerticalLine(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            // Set before PrepareData so the text and pen colours follow the chart's theme.
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        /// <summary>
        /// The pen reuses the text's foreground colour at width 1 and solid style, so the line and
        /// its label always match.
        /// </summary>
        private void PrepareData()
        {
            Color textColor = zalviVo.Themes.FXChartStyle.ColorForKey(Chart != null ? Chart.Theme : theme, "FgColor");
            this.SetTextColor(textColor);
            
            StringFormat format = new StringFormat(StringFormatFlags.DisplayFormatControl);
            this.SetTextFormat(format);
            this.SetToolTip("Vertical Line\n");
            this.SetPen(textColor, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
            this.SetTextAngle(0.0f);
            this.SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);
        }
        
        /// <summary>
        /// Each call appends; the name suffix is the count before appending, so the first point is
        /// named with "P:0" and the lists stay index-aligned. Bounds and drawing use only
        /// SelectedPoint[0]. Always returns true.
        /// </summary>
        public override Boolean AddPoint(FXChartDrawingPoint drawingPoint)
        {
            SelectedPoint.Add(drawingPoint);
            
            this.ChartIdentifier = drawingPoint.ChartIdentifier;
            
            SelectedPointName.Add(DrawingIdentifier + "P:" + (SelectedPointName.Count));
            
            addChartingRect();
            return true;
        }

        public override void addChartingRect()
        {
            // The X range collapses to one timestamp, so IsWithinChartRect matches only that exact
            // timestamp. The Y range is asymmetric; for example, a YValue of 1.20 gives 1.17 to
            // 1.26.
            this.dminX = SelectedPoint[0].Timestamp;
            this.dmaxX = SelectedPoint[0].Timestamp;
            this.dminY = SelectedPoint[0].YValue - 0.03;
            this.dmaxY = SelectedPoint[0].YValue + 0.06;
        }
        
        public override bool IsDataReadyToDraw()
        {
            // One point is enough, so a single click completes the drawing.
            return (SelectedPoint.Count > 0);
        }
        
        public override bool IsWithinChartRect(FXChartDrawingPoint mousePoint)
        {
            bool isWithin = false;
            // Only the time axis is tested; dminY and dmaxY play no part in this check.
            if (mousePoint.Timestamp <= dmaxX && mousePoint.Timestamp >= dminX)
            {
                isWithin = true;
            }
            
            return isWithin;
        }

        public void DrawVerticalLine(FXDrawLayerControl drawLayer, Point point1, FXChartDetail cd, bool lineDrawNow = false, bool fanDrawNow = false)
        {
            try
            {
                int x1 = 0;
                int y1 = 0;

                // The chart bound supplies both the line's bottom and the clip region; the line
                // starts at y 0, so point1.Y does not affect its extent.
                Rectangle drawRegion = cd.GetChartBound();

                x1 = point1.X;
                y1 = point1.Y;
                
                IsDrawing = true;
                drawLayer.DrawLine(DrawingIdentifier,
                    x1, 0,
                    x1, drawRegion.Bottom,
                    drawRegion, false);

                drawLayer.SetPen(DrawingIdentifier, drawPen);

                // The label sits 10 px right of the line at the point's height, converted back to
                // chart coordinates for DrawDescription.
                FXChartDrawingPoint labelChartPoint = getPointFromChartDetail(new Point(x1 + 10, y1), cd);

                DrawDescription(drawLayer, DrawingIdentifier + "-Text", labelChartPoint, drawRegion);
                
                this.IsDrawing = false;
            }
            catch(Exception ex)
            {
                // Failures are logged and not rethrown; the finally block still invalidates the
                // layer so a repaint happens.
                Lanvibex.Logger.Log(EventLogLevel.Warning, "Error when drawing vertical line!!!", ex);
            }
            finally
            {
                drawLayer.Invalidate();
            }
        }
        
        public override void UpdateMousePoint(FXChartDetail chartDetail)
        { 
            FXChartDrawingPoint refPoint = SelectedPoint[0];
            // The hit box is 6 px wide, centred on the line and runs from y 0 to int.MaxValue, so
            // any mouse height passes the rectangle test.
            Point drawingPoint = chartDetail.PixelPointAt(refPoint.XValue, refPoint.YValue);
            refPoint.Point = drawingPoint;
            drawingRect = new Rectangle(drawingPoint.X - 3, 0, 6, int.MaxValue);

            // Describes the point as a flat line at its own Y value.
            slope = 0.0;

            yIntercept = SelectedPoint[0].YValue;
        }

        public override void UpdateMousePoint()
        {
           base.UpdateMousePoint();
        }

        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            // Compares the pixel X of the mouse's snapped chart position with the stored point's
            // pixel X, within 5 px, after the drawing-rect test.
            Point xPoint = SelectedPoint[0].Point;
            double yValue = chartDetail.YValueAt(mousePoint.Y);
            int xIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);
            Point drawingPoint = chartDetail.PixelPointAt(xIndex, yValue);
            if (IsWithinDrawingRect(drawingPoint))
            {
                // Strictly under 5 px counts. For example, with a stored X of 200, a snapped X of
                // 204 hits and 205 misses.
                return (Math.Abs(drawingPoint.X - xPoint.X) < 5);
            }
            return false;
        }

        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            IsDrawing = true;
            // With no mouse point, the line is redrawn at the stored point's pixel position.
            if (newMousePoint == null)
            {
                DrawVerticalLine(drawLayer, SelectedPoint[0].Point, cd);
            }
            else
            {
                DrawVerticalLine(drawLayer, newMousePoint.Point, cd);
            }
            IsDrawing = false;
        }

        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            Rectangle drawRegion = cd.GetChartBound();

            // A non-negative EditingPoint means the handle is being dragged, and the point is
            // replaced outright by the mouse point.
            if (EditingPoint >= 0)
            {
                // Mouse positions on a different chart are ignored, so the line cannot jump
                // between charts.
                if (newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
                {
                    return;
                }

                IsDrawing = true;
                SelectedPoint[0] = newMousePoint;
                addChartingRect();

                // The handle goes at the mouse X and at half the drawing region's height.
                DrawHotSpotOnDrawLayer(drawLayer, "", new Point(newMousePoint.Point.X, drawRegion.Height / 2), newMousePoint.Point, drawRegion);
                DrawVerticalLine(drawLayer, newMousePoint.Point, cd);
            }
            else if (shiftOriginPoint != null)
            {
                if (newMousePoint.ChartIdentifier != shiftOriginPoint.ChartIdentifier)
                {
                    return;
                }

                // The pixel delta gates the move; a zero delta leaves the line and the origin
                // unchanged.
                int indexDiff = (newMousePoint.Point.X - shiftOriginPoint.Point.X);
                IsDrawing = true;
                if (indexDiff != 0)
                {
                    // Timestamp and XValue shift by the mouse's deltas while Y stays the same. For
                    // example, origin XValue 50 and mouse XValue 53 move a point at 100 to 103.
                    long timeDiff = (newMousePoint.Timestamp - shiftOriginPoint.Timestamp);
                    int xValueDiff = (newMousePoint.XValue - shiftOriginPoint.XValue);
                    Point currPoint = SelectedPoint[0].Point;

                    FXChartDrawingPoint shiftedPoint = new FXChartDrawingPoint(
                        new Point(currPoint.X + indexDiff, SelectedPoint[0].Point.Y),
                        SelectedPoint[0].XValue + xValueDiff,
                        SelectedPoint[0].Timestamp + timeDiff,
                        SelectedPoint[0].YValue,
                        SelectedPoint[0].ChartIdentifier);

                    Point drawingPoint = getPointFromChartDetail(shiftedPoint, cd);
                    // The origin advances to the current mouse point so the next call applies only
                    // the new increment.
                    shiftOriginPoint = newMousePoint;
                    SelectedPoint[0] = shiftedPoint;
                    addChartingRect();

                    // Redraws every stored handle, then the line, then the editing handle at the
                    // shifted position.
                    DrawHotSpotOnDrawLayer(drawLayer, drawRegion);
                    DrawVerticalLine(drawLayer, drawingPoint, cd);

                    DrawHotSpotOnDrawLayer(drawLayer, "", new Point(drawingPoint.X, drawRegion.Height / 2), drawingPoint, drawRegion);
                }
            }

            IsDrawing = false;
        }

        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            // Removes only the line, by its identifier; RemoveHotSpotOnDrawLayer removes the hot
            // spots.
            drawLayer.RemoveDrawing(DrawingIdentifier);
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {
            for (int i = 0; i < SelectedPoint.Count; i++)
            {
                // Each handle sits at its point's X and half the bound's height, and uses the
                // line's pen.
                drawLayer.DrawHotSpot(SelectedPointName[i], SelectedPoint[i].Point.X, drawBound.Height / 2, drawBound, false);
                drawLayer.SetPen(SelectedPointName[i], drawPen);
            }
            drawLayer.Invalidate();
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, String identifier, Point point1, Point point2, Rectangle drawBound, int lineNum = 0)
        {
            // Drawn only while editing, at point1, under the first point's name.
            if (IsEditing)
            {
                drawLayer.DrawHotSpot(SelectedPointName[0], point1.X, point1.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[0], drawPen);
            }
        }

        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
           // Removes each handle by its name in SelectedPointName.
           for (int i=0; i<SelectedPoint.Count; i++)
            {
                drawLayer.RemoveDrawing(SelectedPointName[i]);
            }
        }

        public override void StartEditingMode()
        {
            // Defers entirely to the base class.
            base.StartEditingMode();
        }

        public override void EndEditingMode(FXDrawLayerControl drawLayer, Point newPoint)
        {
            // Defers entirely to the base class.
            base.EndEditingMode(drawLayer, newPoint);
        }
    } // End of FXChartDrawingVerticalLine
} // End of zalviVo.ChartDrawing
