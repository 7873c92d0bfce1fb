/*
 * Draws and edits a two-anchor trend line on a chart. The anchors live in SelectedPoint.
 * DrawTrendLine puts the line and a midpoint text label on an FXDrawLayerControl, and the create,
 * edit and shift handlers all go through it. UpdateMousePoint turns the anchors into a pixel
 * bounding rectangle plus a slope and intercept. IsOnTheLine reads that slope for hit testing, so
 * UpdateMousePoint has to run after the anchors change and before any hit test. IsDrawing is
 * raised around each layer update.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using zalviVo;
using zalviVo.ChartDetail;
using zalviVo.Drawing;
using jaldaNia;
using zalviVo.Themes;

namespace zalviVo.ChartDrawing
{
    public class FXChartDrawingTrendLine : FXChartDrawing
    {

        /// <summary>
        /// Only read by PrepareData when Chart is null, which is the case with the theme-taking
        /// constructor, to pick the foreground colour.
        /// </summary>
        FXChartStyle.StyleTheme theme = FXChartStyle.StyleTheme.DEFAULT;

        public FXChartDrawingTrendLine(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            Chart = chart;
            // PrepareData must follow the Chart assignment because it reads Chart.Theme to choose
            // the text and pen colour.
            PrepareData();
        }

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingTrendLine(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            this.theme = theme;
            PrepareData();
        }

        public FXChartDrawingTrendLine(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            PrepareData();
            // The font is applied after PrepareData has set the default text format, colour, angle
            // and anchor.
            SetTextFont(font);
        }

        private void PrepareData()
        {

            this.SetToolTip("Trend Line" + "\n");

            this.SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));

            Color fgColor;

            // With no chart attached, the stored theme supplies the colour; otherwise the chart's
            // current theme does.
            if (this.Chart == null) fgColor = FXChartStyle.ColorForKey(this.theme, "FgColor");
            else fgColor = FXChartStyle.ColorForKey(this.Chart.Theme, "FgColor");

            this.SetTextColor(fgColor);
            this.SetTextAngle(0);

            this.SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);

            // The line pen and the label text share the theme's foreground colour, with a width of
            // 1 and a solid style.
            this.SetPen(fgColor, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);

        }

        public override bool IsDataReadyToDraw()
        {
            // Two anchors are required, since the null-mouse redraw in DrawLineOnDrawLayer reads
            // SelectedPoint[1].
            return (SelectedPoint.Count > 1);
        }

        public void DrawTrendLine(FXDrawLayerControl drawLayer, System.Drawing.Point point1, System.Drawing.Point point2, FXChartDetail cd, bool lineDrawNow = false, bool arcDrawNow = false)
        {

            
            try
            {
                int px1 = 0, py1 = 0, px2 = 0, py2 = 0;
                // The chart bound is handed to the layer as the region for both the line and its
                // label.
                Rectangle drawRegion= cd.GetChartBound();

                
                px1 = point1.X;
                py1 = point1.Y;

                px2 = point2.X;
                py2 = point2.Y;

                // The line is stored on the layer under DrawingIdentifier and the label under
                // DrawingIdentifier + "-Text", so they are separate layer entries. The label is
                // placed at the point MiddlePoint computes from the two ends.
                IsDrawing = true;
                //draw the line
                drawLayer.DrawLine(this.DrawingIdentifier, px1, py1, px2, py2, drawRegion, lineDrawNow);
                //set the pen for the line
                drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);
                //draw the description
                DrawDescription(drawLayer, this.DrawingIdentifier + "-Text", this.MiddlePoint(new Point(px1, py1), new Point(px2, py2),cd), drawRegion);

                IsDrawing = false;
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(EventLogLevel.Severe, "Error when drawing trend line!!!", e);
            }
            finally
            {
                // The layer is invalidated in finally, so it repaints whether or not drawing
                // threw.
                drawLayer.Invalidate();
            }

        }

        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {

            // The extreme starting values let the first anchor set both the minimum and the
            // maximum.
            int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
            Point[] p = null;

            p = new Point[2]; //only has 2 points

            // Up to two anchors are read before the count check below. With a single selected
            // point only that anchor is read and the single-point branch handles the rest.
            for (int i = 0; i < Math.Min(2, this.SelectedPoint.Count); i++)
            {

                // The timestamp is resolved to an X index through the chart's main detail, while
                // the pixel comes from the passed chartDetail.
                int temp = this.Chart.GetMainChartDetail().FindXIndexForTimestamp(this.SelectedPoint[i].Timestamp);

                p[i] = chartDetail.PixelPointAt(temp, this.SelectedPoint[i].YValue);
                minX = Math.Min(p[i].X, minX);


                maxX = Math.Max(p[i].X, maxX);

                minY = Math.Min(p[i].Y, minY);
                maxY = Math.Max(p[i].Y, maxY);
            }

            // Gives the anchors' pixel bounding box; for example, (100,50) and (40,80) give
            // Rectangle(40,50,60,30).
            drawingRect = new Rectangle(minX, minY, maxX - minX, maxY - minY);

            if (SelectedPoint.Count <= 1)
            {
                // A single anchor is treated as a flat line through that anchor's Y value.
                this.slope = 0;
                this.yIntercept = this.SelectedPoint[0].YValue;
                return;
            }

            // Equal X values mean a vertical line, and NaN marks that case for IsOnTheLine.
            if (this.SelectedPoint[0].XValue == this.SelectedPoint[1].XValue)
            {                
                this.slope = double.NaN;
                this.yIntercept = double.NaN;
            }
            else
            {
                // This is pixel-space slope with the X difference reversed. For p0=(10,100) and
                // p1=(30,60): (60-100)/(10-30) = 2, so a line that rises on screen gets a positive
                // slope.
                this.slope = (double)(p[1].Y - p[0].Y) / (double)(p[0].X - p[1].X);
                // With the same points: 100 - 2*10 = 80.
                yIntercept = p[0].Y - slope*p[0].X;
            }

        }

        public override void UpdateMousePoint()
        {
            base.UpdateMousePoint();
        }

        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            int xIndex;
            double yValue;

            // The mouse is snapped to a bar index and value and mapped back to a pixel, giving
            // mousePixel.
            yValue = chartDetail.YValueAt(mousePoint.Y);

            xIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);

            Point mousePixel = chartDetail.PixelPointAt(xIndex, yValue);

            int x2 = chartDetail.FindXIndexForTimestamp(this.SelectedPoint[0].Timestamp);

            Point p = chartDetail.PixelPointAt(x2, this.SelectedPoint[0].YValue);

            FXChartDrawingPoint mPt = this.getPointFromChartDetail(mousePoint, chartDetail);

            // Gives the line's expected Y at the mouse X under the same slope convention. With
            // anchor (10,100), slope 2 and mouse X 20: 100 + 2*(10-20) = 80, the line's Y there.
            int ypos = (int)(p.Y + this.slope * (p.X - mPt.Point.X));

            // A horizontal line is hit when the snapped mouse Y is within 5 pixels of the anchor's
            // Y.
            if (slope == 0)
            {

                //horizontal line
                if (!IsWithinDrawingRect(mousePixel)) return false;

                if (!IsWithinChartRect(mPt)) return false;

                return Math.Abs(mousePixel.Y - p.Y) < 5;
            }

            // A vertical line is tested by X distance instead, also within 5 pixels.
            if (double.IsNaN(slope))
            {

                if (!IsWithinDrawingRect(mousePixel)) return false;

                if (!IsWithinChartRect(mPt)) return false;

                return Math.Abs(mousePixel.X - p.X) < 5;
            }

            if (!IsWithinDrawingRect(mousePixel)) return false;

            if (!IsWithinChartRect(mPt)) return false;

            // A sloped line compares the raw mouse Y with the expected Y, allowing 10 pixels.
            return Math.Abs(ypos - mousePoint.Y) < 10;
        }

        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {

            if (this.SelectedPoint.Count > 0)
            {

                // Mouse points from a different chart than the first anchor are ignored.
                if (newMousePoint != null && newMousePoint.ChartIdentifier != this.SelectedPoint[0].ChartIdentifier)
                {
                    return;
                }


                IsDrawing = true;

                // A null mouse point redraws the line between the two stored anchors.
                if (newMousePoint == null)
                {
                    this.DrawTrendLine(drawLayer, this.SelectedPoint[0].Point, this.SelectedPoint[1].Point, cd, false, false);
                }
                else
                {
                    // While the second anchor is being placed, the line follows the cursor from
                    // the first anchor.
                    this.DrawTrendLine(drawLayer, this.SelectedPoint[0].Point, newMousePoint.Point, cd, false, false);
                }
                
                IsDrawing = false;

            }


        }

       

        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {

            int x = 0, y = 0;
            Point p1;
            Point p2;

            FXChartDrawingPoint startPoint = null;
            FXChartDrawingPoint endPoint = null;

            Rectangle chartRect = cd.GetChartBound();

            if (this.EditingPoint >= 0)
            {
                IsDrawing = true;

                int xIndex = cd.FindXIndexForTimestamp(newMousePoint.Timestamp);

                // Points that resolve to an X index below 1 are not accepted as a new anchor
                // position.
                if (xIndex < 1)
                {
                    IsDrawing = false;
                    return;
                }

                // The anchor not being dragged stays fixed; for example, EditingPoint 1 keeps
                // anchor 0.
                int anchorIndex = (this.EditingPoint != 0) ? 0 : 1;

                if (newMousePoint.ChartIdentifier != this.SelectedPoint[anchorIndex].ChartIdentifier)
                {
                    IsDrawing = false;
                    return;
                }

                p1 = getPointFromChartDetail(this.SelectedPoint[anchorIndex], cd);

                // The dragged anchor is replaced outright by the mouse point, and addChartingRect
                // then runs on the updated anchors.
                this.SelectedPoint[this.EditingPoint] = newMousePoint;
                addChartingRect();

                this.DrawTrendLine(drawLayer, p1, newMousePoint.Point, cd, false, false);
                DrawHotSpotOnDrawLayer(drawLayer, this.DrawingIdentifier, p1, newMousePoint.Point, chartRect, 0);

                IsDrawing = false;
                return;
            }

            // With no anchor being edited and no shift origin recorded, there is nothing to move.
            if (this.shiftOriginPoint == null)
            {
                IsDrawing = false;
                return;
            }

            if (newMousePoint.ChartIdentifier != this.shiftOriginPoint.ChartIdentifier)
            {
                return;
            }

            IsDrawing = true;

            // The whole line is moved by the mouse delta since the last position; origin (50,50)
            // and mouse (55,48) give x=5, y=-2.
            x = newMousePoint.Point.X - this.shiftOriginPoint.Point.X;
            y = newMousePoint.Point.Y - this.shiftOriginPoint.Point.Y;

            if (x == 0 && y == 0)
            {
                IsDrawing = false;
                return;
            }

            p1 = this.SelectedPoint[0].Point;

            // A cached pixel point is rebuilt from its data coordinates when it is negative or its
            // X no longer matches the chart's mapping.
            if (p1.X < 0 || p1.Y < 0 || p1.X != getPointFromChartDetail(this.SelectedPoint[0], cd).X)
            {
                this.SelectedPoint[0].Point = getPointFromChartDetail(this.SelectedPoint[0], cd);
            }

            p1 = this.SelectedPoint[0].Point;
            p1.X += x;
            p1.Y += y;

            p2 = this.SelectedPoint[1].Point;

            if (p2.X < 0 || p2.Y < 0 || p2.X != getPointFromChartDetail(this.SelectedPoint[1], cd).X)
            {
                this.SelectedPoint[1].Point = getPointFromChartDetail(this.SelectedPoint[1], cd);
            }

            p2 = this.SelectedPoint[1].Point;
            p2.X += x;
            p2.Y += y;

            // The move is refused if either shifted end would fall outside the chart bound, so the
            // line keeps its shape and position.
            if (!chartRect.Contains(p1) || !chartRect.Contains(p2))
            {
                IsDrawing = false;
                return;
            }

            startPoint = getPointFromChartDetail(p1, cd);
            endPoint = getPointFromChartDetail(p2, cd);

            // The origin advances so the next delta is measured from this position rather than
            // accumulating.
            shiftOriginPoint = newMousePoint;

            // Both anchors are replaced by points converted back from the shifted pixels, which
            // refreshes their data coordinates.
            this.SelectedPoint[0] = startPoint;
            this.SelectedPoint[1] = endPoint;

            addChartingRect();

            DrawHotSpotOnDrawLayer(drawLayer, this.DrawingIdentifier, p1, p2, chartRect, 0);
            this.DrawTrendLine(drawLayer, p1, p2, cd, false, false);

            IsDrawing = false;

        }

        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            drawLayer.RemoveDrawing(this.DrawingIdentifier);
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {

            for (int i = 0; i < SelectedPoint.Count; ++i)
            {
                // Each hot spot is stored under SelectedPointName[i], the same names
                // RemoveHotSpotOnDrawLayer removes.
                drawLayer.DrawHotSpot(this.SelectedPointName[i], this.SelectedPoint[i].Point.X, this.SelectedPoint[i].Point.Y, drawBound, false);
                drawLayer.SetPen(this.SelectedPointName[i], this.drawPen);
            }

            drawLayer.Invalidate();
        }

        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            for (int i = 0; i < SelectedPoint.Count; ++i)
            {
                drawLayer.RemoveDrawing(this.SelectedPointName[i]);
            }
        }

        /// <summary>
        /// These overrides only forward to the base class behaviour.
        /// </summary>
        public override void StartEditingMode()
        {
            base.StartEditingMode();
        }

        public override void EndEditingMode(FXDrawLayerControl drawLayer, Point newPoint)
        {
            base.EndEditingMode(drawLayer, newPoint);
        }
    }
}
