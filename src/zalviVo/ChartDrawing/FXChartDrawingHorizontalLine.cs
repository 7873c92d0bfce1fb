/*
 * Draws a horizontal price line on a chart from one anchor point, with the price shown as a text
 * label on the line. AddPoint stores the anchor in SelectedPoint and sets a price band from it.
 * IsWithinChartRect and IsOnTheLine use that band and the anchor's pixel position for hit testing.
 * DrawHorizontalLine renders the line across the chart bound and adds the label. During editing,
 * DrawEditingLineOnDrawLayer either replaces the anchor with the mouse point or shifts it by the
 * mouse's movement. Most members read SelectedPoint[0], so AddPoint must run before drawing,
 * editing or hit testing.
 */
using zalviVo.Themes;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using zalviVo;
using jaldaNia;
using static jaldaNia.DecimalHelper;
using System.Security.Cryptography;
using zalviVo.Drawing;
using zalviVo.ChartDetail;
using static zalviVo.Themes.FXChartStyle;


namespace zalviVo.ChartDrawing
{
    /// <summary>
    /// A horizontal line tool whose state is a single anchor point, SelectedPoint[0], plus a
    /// matching hot-spot name in SelectedPointName.
    /// </summary>
    public class FXChartDrawingHorizontalLine : FXChartDrawing
    {
        /// <summary>
        /// Read by PrepareData only when Chart is null, which is how the restoring constructor gets
        /// its colour.
        /// </summary>
        private StyleTheme theme;
        public FXChartDrawingHorizontalLine(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            Chart = chart;
            // Chart is assigned first because PrepareData reads Chart.Theme when Chart is set.
            PrepareData();
        }

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingHorizontalLine(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            // This constructor leaves Chart unset, so the theme must be stored before PrepareData
            // runs so that it can choose the colour.
            this.theme = theme;
            PrepareData();
        }

        public FXChartDrawingHorizontalLine(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            PrepareData();
            // The font is applied after PrepareData, on top of the text settings it made.
            SetTextFont(font);
        }

        /// <summary>
        /// Sets the tooltip, the text format, a zero angle and a right anchor. It colours the label
        /// and a 1-pixel solid pen with the theme's "FgColor", taken from the chart's theme when
        /// there is a chart and from the stored theme otherwise.
        /// </summary>
        private void PrepareData()
        {
            Color c;

            SetToolTip("Horizontal Line\n");

            SetTextFormat(new System.Drawing.StringFormat(StringFormatFlags.DisplayFormatControl));

            if (Chart != null)
            {
                c = FXChartStyle.ColorForKey(Chart.Theme, "FgColor");
            }
            else
            {
                c = FXChartStyle.ColorForKey(theme, "FgColor");
            }

            this.SetTextColor(c);

            SetTextAngle(0);

            SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);

            SetPen(c, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
        }
        /// <summary>
        /// Always returns true. Each call appends a point and a hot-spot name whose index is the
        /// count before the add, so the first is DrawingIdentifier + "P:0". Only SelectedPoint[0]
        /// sets the band.
        /// </summary>
        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            ChartIdentifier = drawingPoint.ChartIdentifier;

            SelectedPoint.Add(drawingPoint);
            SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
            this.addChartingRect();
            return true;
        }
        public override void addChartingRect()
        {
            // The band is in chart values, not pixels. For a Y of 1.20 it runs from 1.17 to 1.26,
            // and the X bounds are both the anchor's timestamp.
            dminX = SelectedPoint[0].Timestamp;
            dminY = SelectedPoint[0].YValue - 0.03;
            dmaxX = SelectedPoint[0].Timestamp;
            dmaxY = SelectedPoint[0].YValue + 0.06;
        }
        public override bool IsDataReadyToDraw()
        {
            return SelectedPoint.Count > 0;
        }
        /// <summary>
        /// Only the Y value is tested, with both bounds inclusive, so a point at any time on the
        /// chart counts if its value falls in the band.
        /// </summary>
        public override bool IsWithinChartRect(FXChartDrawingPoint mousePoint)
        {
            bool retValue = false;
            if (mousePoint.YValue <= dmaxY && mousePoint.YValue >= dminY)
            {
                retValue = true;
            }

            return retValue;
        }
        /// <summary>
        /// The line runs from x = 0 to the bound's right edge at point1's Y. point1's X only places
        /// the label.
        /// </summary>
        public void DrawHorizontalLine(FXDrawLayerControl drawLayer, System.Drawing.Point point1, FXChartDetail cd, bool lineDrawNow = false, bool fanDrawNow = false)
        {
            int x1 = 0, y1 = 0;

            try
            {

                System.Drawing.Rectangle drawRegion = cd.GetChartBound();
                x1 = point1.X;
                y1 = point1.Y;

                IsDrawing = true;

                drawLayer.DrawLine(DrawingIdentifier, 0, y1, drawRegion.Right, y1, drawRegion, false);
                drawLayer.SetPen(DrawingIdentifier, drawPen);

                // The label sits 5 pixels above the line at point1's X.
                FXChartDrawingPoint lineTextPosition = this.getPointFromChartDetail(new Point(x1, y1 - 5), cd);

                if (SelectedPoint.Count > 0)
                {
                    //Show Text which is horizontal value
                    string labelValue = ToStringFormat(Convert.ToDecimal(SelectedPoint[0].YValue), cd.GetDecimalFromSeries(), FXDecimalRoundingMode.ROUND_HALF_UP);

                    DrawPrice(drawLayer, DrawingIdentifier + "-Text", lineTextPosition, drawRegion, labelValue);
                }

                IsDrawing = false;

            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so one failed draw does not stop the caller.
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when drawing horizontal line!!!", e);
            }
            finally
            {
                // Runs on success and on failure, so the layer always repaints.
                drawLayer.Invalidate();
            }

        }
        public override void UpdateMousePoint(ChartDetail.FXChartDetail chartDetail)
        {
            FXChartDrawingPoint startPoint;
            System.Drawing.Point pixelPoint;

            startPoint = this.SelectedPoint[0];
            pixelPoint = chartDetail.PixelPointAt(startPoint.XValue, startPoint.YValue);
            startPoint.Point = pixelPoint;
            // The hit box is 6 pixels tall, centred on the anchor's pixel Y, and int.MaxValue wide
            // because the line spans the whole chart.
            drawingRect = new System.Drawing.Rectangle(0, pixelPoint.Y - 3,
                int.MaxValue, 6);

            /*
             * Line equation is y = mx + c
             */
            slope = 0.0;

            // The slope is zero and the intercept is the anchor's price value, not its pixel Y.
            yIntercept = SelectedPoint[0].YValue;
        }
        public override void UpdateMousePoint()
        {
            base.UpdateMousePoint();
        }

        public override bool IsOnTheLine(System.Drawing.Point mousePoint, FXChartDetail chartDetail)
        {
            //returns true if mousePoint is inside a line
            double yvalue = chartDetail.YValueAt(mousePoint.Y);
            // This is the pixel point last set by UpdateMousePoint(chartDetail), so that method
            // must have run for the current layout.
            System.Drawing.Point pointOnLine = SelectedPoint[0].Point;

            int xIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);
            // The mouse is mapped to a value and an X index and back to pixels, so its position is
            // snapped to the chart's grid.
            System.Drawing.Point curPos = chartDetail.PixelPointAt(xIndex, yvalue);

            if (IsWithinDrawingRect(curPos))
                return Math.Abs(curPos.Y - pointOnLine.Y) < 5;
            return false;
        }

        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            IsDrawing = true;

            // A null mouse point means the line is redrawn at the stored anchor.
            if (newMousePoint == null)
            {
                DrawHorizontalLine(drawLayer, SelectedPoint[0].Point, cd);
            }
            else
            {
                DrawHorizontalLine(drawLayer, newMousePoint.Point, cd);
            }

            IsDrawing = false;
        }

        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            Rectangle cBound = cd.GetChartBound();

            if (this.EditingPoint >= 0)
            {
                // Moves onto another chart are ignored, so the anchor never changes chart.
                if (newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
                    return;

                IsDrawing = true;

                // When dragging the anchor, the mouse point replaces it wholesale and the band is
                // rebuilt from it.
                SelectedPoint[0] = newMousePoint;
                this.addChartingRect();

                this.DrawHotSpotOnDrawLayer(drawLayer, "", new System.Drawing.Point(cBound.Width / 2, newMousePoint.Point.Y),
                    newMousePoint.Point, cBound, 0);

                /*
                 * Draw to new point
                 */
                this.DrawHorizontalLine(drawLayer, newMousePoint.Point, cd);
            }
            else
            {
                // This branch moves the whole line relative to shiftOriginPoint. Without an
                // origin, nothing is drawn.
                if (this.shiftOriginPoint == null)
                {
                    IsDrawing = false;
                    return;
                }

                if (newMousePoint.ChartIdentifier != shiftOriginPoint.ChartIdentifier)
                    return;

                int deltaMoveY = newMousePoint.Point.Y - shiftOriginPoint.Point.Y;

                IsDrawing = true;

                /*
                 * If no movement dont draw anything
                 */
                if (deltaMoveY == 0)
                {
                    IsDrawing = false;
                    return;
                }

                long deltaMovedX = newMousePoint.Timestamp - shiftOriginPoint.Timestamp;
                double deltaMovedY = newMousePoint.YValue - shiftOriginPoint.YValue;

                // The anchor keeps its pixel X and moves by the mouse's pixel and value deltas.
                // With the origin at 1.10, the mouse at 1.12 and the anchor at 1.30, the anchor
                // becomes 1.32.
                FXChartDrawingPoint tempP =
                    new FXChartDrawingPoint(new System.Drawing.Point(SelectedPoint[0].Point.X,
                    SelectedPoint[0].Point.Y + deltaMoveY),
                    SelectedPoint[0].XValue,
                    SelectedPoint[0].Timestamp + deltaMovedX,
                    SelectedPoint[0].YValue + deltaMovedY,
                    SelectedPoint[0].ChartIdentifier);

                // The pixel position is recomputed from the chart detail instead of using
                // tempP.Point.
                System.Drawing.Point pointOnLine = this.getPointFromChartDetail(tempP, cd);

                // The origin advances to the mouse point, so the next event applies only the
                // movement since this one.
                shiftOriginPoint = newMousePoint;
                SelectedPoint[0] = tempP;
                this.addChartingRect();

                this.DrawHotSpotOnDrawLayer(drawLayer, cBound);

                /*
                 * Draw to new point
                 */
                this.DrawHorizontalLine(drawLayer, pointOnLine, cd);

                this.DrawHotSpotOnDrawLayer(drawLayer, "", new System.Drawing.Point(cBound.Width / 2, pointOnLine.Y),
                    pointOnLine, cBound, 0);
            }

            IsDrawing = false;
        }

        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            drawLayer.RemoveDrawing(DrawingIdentifier);
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, System.Drawing.Rectangle drawBound)
        {

            for (int i = 0; i < SelectedPoint.Count; i++)
            {
                // The hot spot is drawn at the horizontal middle of the bound, at each point's
                // pixel Y.
                drawLayer.DrawHotSpot(this.SelectedPointName[i], (drawBound.Width/2), SelectedPoint[i].Point.Y,
                    drawBound, false);

                drawLayer.SetPen(SelectedPointName[i], drawPen);
            }

            drawLayer.Invalidate();

        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, string identifier,
            System.Drawing.Point point1, System.Drawing.Point point2, System.Drawing.Rectangle drawBound, int lineNum = 0)
        {
            // Only in editing mode. Just point1 is used, and it is placed on the first point's hot
            // spot.
            if (IsEditing)
            {
                drawLayer.DrawHotSpot(this.SelectedPointName[0], point1.X, point1.Y, drawBound, false);

                drawLayer.SetPen(SelectedPointName[0], drawPen);
            }

        }

        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            for (int i = 0; i < SelectedPoint.Count; i++)
            {
                // Removal is by name, so this relies on SelectedPointName staying index-aligned
                // with SelectedPoint, as AddPoint keeps it.
                drawLayer.RemoveDrawing(SelectedPointName[i]);
            }

        }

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
