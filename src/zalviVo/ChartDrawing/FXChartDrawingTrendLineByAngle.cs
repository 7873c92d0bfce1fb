/*
 * Models a two-point trend line whose angle can be read and set, drawn onto a separate draw layer.
 * Two selected points define the line, each holding a pixel point, x value, timestamp, y value and
 * chart identifier, and drawing, hit testing and dragging all start from them. After the points
 * change, UpdateMousePoint turns them back into pixels to refresh the bounding rectangle and the
 * slope that IsOnTheLine relies on. Editing either moves one endpoint, picked by EditingPoint, or
 * shifts both by the mouse movement since shiftOriginPoint. SetAngle reuses the one-endpoint path
 * to move the second point.
 */
using System;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using Lanvibex;
using jaldaNia;

using zalviVo;
using zalviVo.ChartDetail;
using zalviVo.Drawing;
using zalviVo.Themes;

namespace zalviVo.ChartDrawing
{
    public class FXChartDrawingTrendLineByAngle : FXChartDrawing
    {
        /// <summary>
        /// Set only by the first constructor, and read only by PrepareData when Chart is null.
        /// </summary>
        FXChartStyle.StyleTheme theme;

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingTrendLineByAngle(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            // Stored before PrepareData runs, because PrepareData falls back to this theme when
            // Chart is null.
            this.theme = theme;
            PrepareData();
        }

        public FXChartDrawingTrendLineByAngle(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            // Assigned before PrepareData because PrepareData reads Chart.Theme for the colour;
            // this constructor leaves the theme field unset.
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        /// <summary>
        /// Sets the tooltip, the text layout and the shared pen: text and line both take the
        /// theme's "FgColor", the text is right-anchored with no rotation, and the line is solid
        /// and one pixel wide.
        /// </summary>
        private void PrepareData()
        {
            Color penColor;

            string txt = "Trend Line By Angle\n";
            SetToolTip(txt);

            SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));

            if (Chart != null)
            {
                penColor = FXChartStyle.ColorForKey(Chart.Theme, "FgColor");
            }
            else
            {
                penColor = FXChartStyle.ColorForKey(theme, "FgColor");
            }

            SetTextColor(penColor);
            SetTextAngle(0.0f);
            SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);

            SetPen(penColor, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
        }

        public override Boolean IsDataReadyToDraw()
        {
            // Both endpoints are needed; a single point is not drawable.
            return SelectedPoint.Count > 1;
        }

        public void DrawTrendLineByAngle(FXDrawLayerControl drawLayer, Point point1, Point point2, FXChartDetail cd, Boolean lineDrawNow = false, Boolean arcDrawNow = false )
        {
            try
            {
                int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                
                Rectangle drawBound = cd.GetChartBound();

                x1 = point1.X;
                y1 = point1.Y;
                x2 = point2.X;
                y2 = point2.Y;

                IsDrawing = true;

                // lineDrawNow is handed through to the layer's DrawLine, which is clipped to the
                // chart bound.
                drawLayer.DrawLine(DrawingIdentifier, x1, y1, x2, y2, drawBound, lineDrawNow);
                drawLayer.SetPen(DrawingIdentifier, drawPen);

                // The label is stored under DrawingIdentifier plus "-Text", so it is a separate
                // drawing from the line, placed at the middle of the two points.
                DrawDescription(drawLayer, DrawingIdentifier + "-Text",
                                MiddlePoint(point1, point2, cd),
                                drawBound);

                IsDrawing = false;
            }
            catch(Exception e)
            {
                // Drawing errors are logged and not rethrown.
                Logger.Log(EventLogLevel.Error, "Error when drawing trend line by angle!!!", e);
            }
            finally
            {
                // Runs in finally so the layer repaints even when drawing failed.
                drawLayer.Invalidate();
            }
        }

        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {
            // x and y start at MaxValue and x1 and y1 at MinValue, so the first point's Min and
            // Max replace them; afterwards they are the top-left and bottom-right corners of the
            // box around both points.
            Int32 x = Int32.MaxValue, y = Int32.MaxValue, 
                  x1 = Int32.MinValue, y1 = Int32.MinValue;
            Point[] points;
            Int32 pointCount;
            Int32 xIndex;

            points = new Point[2];
            // Reads SelectedPoint[0] and [1] by index, so two points are required; the bar index
            // comes from the main chart detail by timestamp, the pixel from the chartDetail passed
            // in.
            for (pointCount = 0; pointCount < 2; pointCount++)
            {
                xIndex = Chart.GetMainChartDetail().FindXIndexForTimestamp(SelectedPoint[pointCount].Timestamp);
                points[pointCount] = chartDetail.PixelPointAt(xIndex, SelectedPoint[pointCount].YValue);

                x = Math.Min(points[pointCount].X, x);
                y = Math.Min(points[pointCount].Y, y);
                x1 = Math.Max(points[pointCount].X, x1);
                y1 = Math.Max(points[pointCount].Y, y1);
            }

            // Example: pixels (10,50) and (20,40) give a rectangle at (10,40), 10 wide and 10
            // high.
            drawingRect = new Rectangle(x, y, x1 - x, y1 - y);

            if (SelectedPoint.Count <= 1)
            {
                slope = 0;
                yIntercept = SelectedPoint[0].YValue;
            }
            else if (SelectedPoint[0].XValue == SelectedPoint[1].XValue)
            {
                // Equal x values mean a vertical line; IsOnTheLine checks for this NaN slope.
                slope = Double.NaN;
                yIntercept = Double.NaN;
            }
            else
            {
                // The x difference is reversed so the slope is positive when the line rises on
                // screen, where y grows downward. With (10,50) and (20,40): (40-50)/(10-20) = 1.
                slope = (Double)(points[1].Y - points[0].Y) / (Double)(points[0].X - points[1].X);
                yIntercept = (Double)(points[0].Y - slope * points[0].X);
            }
        }

        public override void UpdateMousePoint()
        { 
            // SetAngle calls this after the chart-detail overload.
            base.UpdateMousePoint();       
        }

        public override Boolean IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            int xIndex = 0;
            Point locationPoint;
            int chartStartIndex;
            FXChartDrawingPoint newMousePoint;
            int yPoint;
            double yValue;

            // Snaps the mouse to the chart grid: y goes to a value and back, x to a bar index, so
            // locationPoint is the mouse position on the nearest bar.
            yValue = chartDetail.YValueAt(mousePoint.Y);
            xIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);
            locationPoint = chartDetail.PixelPointAt(xIndex, yValue);

            chartStartIndex = chartDetail.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
            // The first point's pixel position is recomputed from its timestamp and value, so it
            // follows the current pixel mapping.
            Point kk = chartDetail.PixelPointAt(chartStartIndex, SelectedPoint[0].YValue);
            newMousePoint = getPointFromChartDetail(mousePoint, chartDetail);

            // The line's y at the mouse x, undoing the reversed sign of slope. With kk at (10,50),
            // slope 1 and mouse x 15: 50 + 1 * (10 - 15) = 45.
            yPoint = (int)(kk.Y + slope * (kk.X - newMousePoint.Point.X));

            // For a vertical line, a hit means being within 5 pixels horizontally of the first
            // point, inside both the drawing and chart rectangles.
            if (Double.IsNaN(slope))
            {
                if (IsWithinDrawingRect(locationPoint) == false)
                {
                    return false;
                }
                if (IsWithinChartRect(newMousePoint) == false)
                {
                    return false;
                }
                return (Math.Abs(locationPoint.X - kk.X) < 5);
            }

            // For a horizontal line, a hit means being within 5 pixels vertically.
            if (Math.Abs(slope) == 0.0)
            {
                if (IsWithinDrawingRect(locationPoint) == false)
                {
                    return false;
                }
                if (IsWithinChartRect(newMousePoint) == false)
                {
                    return false;
                }
                return (Math.Abs(locationPoint.Y - kk.Y) < 5);
            }

            if (IsWithinDrawingRect(locationPoint) == false)
            {
                return false;
            }
            if (IsWithinChartRect(newMousePoint) == false)
            {
                return false;
            }
            // Sloped lines allow a 10-pixel vertical tolerance.
            return (Math.Abs(mousePoint.Y - yPoint) < 10);
        }

        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            // Nothing is drawn before the first point is set.
            if (SelectedPoint.Count <= 0) return;

            // A mouse point on a chart other than the first point's is ignored.
            if (newMousePoint != null && newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier) return;

            IsDrawing = true;

            // Without a mouse point, the finished line is redrawn between both stored points;
            // otherwise a line follows the mouse from the first point.
            if (newMousePoint == null)
            {
                DrawTrendLineByAngle(drawLayer, SelectedPoint[0].Point, SelectedPoint[1].Point, cd);
            }
            else
            {
                DrawTrendLineByAngle(drawLayer, SelectedPoint[0].Point, newMousePoint.Point, cd);
            }

            IsDrawing = false;
        }

        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            FXChartDrawingPoint newStartPoint, newEndPoint;
            Point newPoint1, newPoint2;
            Rectangle drawBound;
            Int32 xIndex;
            Point xPoint, mPoint, sPoint;
            Int32 mXVal;
            Int64 mTimestamp;
            Double mPoVal;
            Int32 fXval, sXval;

            drawBound = cd.GetChartBound();

            // EditingPoint 0 or 1 drags that endpoint; anything below 0 shifts the whole line.
            if (EditingPoint > -1)
            {
                IsDrawing = true;
                xIndex = cd.FindXIndexForTimestamp(newMousePoint.Timestamp);

                // The other endpoint is found with EditingPoint == 0 ? 1 : 0. Moves to a bar index
                // below 1, or onto a different chart from the fixed endpoint, are dropped.
                if (xIndex < 1 || newMousePoint.ChartIdentifier != SelectedPoint[EditingPoint == 0 ? 1 : 0].ChartIdentifier)
                {
                    IsDrawing = false;
                    return;
                }

                // The fixed endpoint's pixel is recomputed from the chart detail before the
                // dragged point is replaced.
                newPoint1 = getPointFromChartDetail(SelectedPoint[EditingPoint == 0 ? 1 : 0], cd);
                SelectedPoint[EditingPoint] = newMousePoint;
                addChartingRect();
                DrawTrendLineByAngle(drawLayer, newPoint1, newMousePoint.Point, cd);
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifier, newPoint1, newMousePoint.Point, drawBound, 0);
            }
            else
            {
                // With no shift origin, no move has started, so there is nothing to draw.
                if (shiftOriginPoint == null)
                {
                    IsDrawing = false;
                    return;
                }

                if (newMousePoint.ChartIdentifier != shiftOriginPoint.ChartIdentifier)
                {
                    return;
                }

                IsDrawing = true;

                // Offset since the last call. Example: origin (100,200) and mouse (105,198) give
                // (5,-2), which is added to both endpoints.
                mPoint = new Point(newMousePoint.Point.X - shiftOriginPoint.Point.X, newMousePoint.Point.Y - shiftOriginPoint.Point.Y);

                if (mPoint.X == 0 && mPoint.Y == 0)
                {
                    IsDrawing = false;
                    return;
                }

                // The same move is applied to x value, timestamp and y value, so the stored data
                // follows the pixels.
                mXVal = newMousePoint.XValue - shiftOriginPoint.XValue;
                mTimestamp = newMousePoint.Timestamp - shiftOriginPoint.Timestamp;
                mPoVal = newMousePoint.YValue - shiftOriginPoint.YValue;

                xPoint = SelectedPoint[0].Point;
                newStartPoint = new FXChartDrawingPoint(new Point(xPoint.X + mPoint.X, SelectedPoint[0].Point.Y + mPoint.Y), SelectedPoint[0].XValue + mXVal, SelectedPoint[0].Timestamp + mTimestamp, SelectedPoint[0].YValue + mPoVal, SelectedPoint[0].ChartIdentifier);

                sPoint = SelectedPoint[1].Point;
                newEndPoint = new FXChartDrawingPoint(new Point(sPoint.X + mPoint.X, SelectedPoint[1].Point.Y + mPoint.Y), SelectedPoint[1].XValue + mXVal, SelectedPoint[1].Timestamp + mTimestamp, SelectedPoint[1].YValue + mPoVal, SelectedPoint[1].ChartIdentifier);

                fXval = cd.FindXIndexForTimestamp(newStartPoint.Timestamp);
                sXval = cd.FindXIndexForTimestamp(newEndPoint.Timestamp);

                // Both shifted ends must land on bar index 1 or above; otherwise the move is
                // dropped and the points stay unchanged.
                if (fXval < 1 || sXval < 1)
                {
                    IsDrawing = false;
                    return;
                }

                // Pixels are recomputed from the chart detail rather than taken from the shifted
                // pixel points.
                newPoint1 = cd.PixelPointAt(fXval, newStartPoint.YValue);
                newPoint2 = cd.PixelPointAt(sXval, newEndPoint.YValue);

                // The origin moves to the mouse, so the next call adds only the further movement,
                // not the total.
                shiftOriginPoint = newMousePoint;
                SelectedPoint[0] = newStartPoint;
                SelectedPoint[1] = newEndPoint;
                addChartingRect();
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifier, newPoint1, newPoint2, drawBound, 0);
                DrawTrendLineByAngle(drawLayer, newPoint1, newPoint2, cd);
            }

            IsDrawing = false;
        }

        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            // Removes only the drawing stored under DrawingIdentifier; the label has its own
            // identifier.
            drawLayer.RemoveDrawing(DrawingIdentifier);
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {
            Int32 index;

            // One hot spot per selected point, named by SelectedPointName at the same index;
            // RemoveHotSpotOnDrawLayer removes them by those names.
            for (index = 0; index < SelectedPoint.Count; index++)
            {
                drawLayer.DrawHotSpot(SelectedPointName[index], SelectedPoint[index].Point.X, SelectedPoint[index].Point.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[index], drawPen);
            }

            drawLayer.Invalidate();
        }

        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            Int32 index;

            for (index = 0; index < SelectedPoint.Count; index++)
            {
                drawLayer.RemoveDrawing(SelectedPointName[index]);
            }
        }

        public override void StartEditingMode()
        {
        }

        public override void EndEditingMode(FXDrawLayerControl drawLayer, Point newPoint)
        {
        }

        /// <summary>
        /// Get the angle of line and convert radians to degree. Straight up is 90 and go anti-clockwise
        /// </summary>
        public double GetAngle()  
        {  
            double yValue, xValue, angle;
            // The y difference is start minus end because screen y grows downward. Start (0,20)
            // and end (20,0) give yValue 20 and xValue 20, so Atan2 gives 45.
            yValue = SelectedPoint[0].Point.Y - SelectedPoint[1].Point.Y;
            xValue = SelectedPoint[1].Point.X - SelectedPoint[0].Point.X;

            // Vertical lines give 90 with the end above the start and 270 otherwise, so two equal
            // points give 270; horizontal lines give 180 with the end to the left and 0 otherwise.
            if (xValue == 0)
            {
                return (SelectedPoint[0].Point.Y > SelectedPoint[1].Point.Y ? 90.0 : 270.0);
            }

            if (yValue == 0) return (SelectedPoint[0].Point.X > SelectedPoint[1].Point.X ? 180.0 : 0.0); 
            
            angle = Math.Atan2(yValue, xValue) * 180 / Math.PI;
            
            // Atan2 returns -180 to 180; adding 360 to negatives gives 0 up to 360, so -45 becomes
            // 315.
            if (angle < 0) return angle + 360;
            
            return angle;
        }  

        /// <summary>
        /// Set the angle to the trend line
        /// </summary>
        public void SetAngle(double angle, FXDrawLayerControl drawLayer, FXChartDetail cd)
        {
            double rangle, x, y, r;
            Int64 timestamp;
            Int32 x1;
            double y1;
            FXChartDrawingPoint mousePoint;

            // The second point is placed at a distance equal to the current line length. Going
            // from 0 degrees to 90 degrees with a length of 20 puts the new end 20 pixels straight
            // above the start.
            rangle = angle * Math.PI / 180;
            r = Math.Sqrt(Math.Pow(SelectedPoint[1].Point.X - SelectedPoint[0].Point.X, 2) + Math.Pow(SelectedPoint[1].Point.Y - SelectedPoint[0].Point.Y, 2));
            x = (Math.Cos(rangle) * r) + SelectedPoint[0].Point.X;
            y = SelectedPoint[0].Point.Y - (Math.Sin(rangle) * r);

            // The new end is turned back into timestamp, bar index and value from the pixel
            // coordinates truncated to int.
            timestamp = cd.XValueAt((int)x);
            x1 = cd.XIndexAtPixelValue((int)x);
            y1 = cd.YValueAt((int)y);

            // Must be set before DrawEditingLineOnDrawLayer so only the second point moves and the
            // first stays fixed; without it the shift path would run.
            EditingPoint = 1;

            mousePoint = new FXChartDrawingPoint(new Point((int)x, (int)y), x1, timestamp, y1, SelectedPoint[1].ChartIdentifier);

            DrawEditingLineOnDrawLayer(drawLayer, mousePoint, cd);
            // Recomputes slope and rectangle from the new points so hit testing matches the new
            // angle; the points stay unchanged if the move was dropped for a bar index below 1.
            UpdateMousePoint(cd);
            UpdateMousePoint();
        }
    }
}
