using zalviVo.Themes;
using System;
using System.Drawing;

using Lanvibex;
using jaldaNia;
using zalviVo.Drawing;
using zalviVo.ChartDetail;
using static zalviVo.Themes.FXChartStyle;

namespace zalviVo.ChartDrawing
{
    public class FXChartDrawingArrow : FXChartDrawing
    {

        private StyleTheme theme;
        private Color arrowColor;
        private bool bArrowPlacedAtEnd;

        public FXChartDrawingArrow(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            Chart = chart;
            PrepareData();
        }

        public FXChartDrawingArrow(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font, System.Drawing.Color color, bool bOpenOrder) : base(objectName, drawingTool)
        {
            Chart = chart;
            arrowColor = color;
            bArrowPlacedAtEnd = bOpenOrder;
            PrepareData();
            SetTextFont(font);
        }

        ///generate/update data when something changed to prepare for drawing
        private void PrepareData()
        {
            SetToolTip("Arrow\n");
            SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));

            // Without an attached chart, the theme stored in the field is used instead of the
            // chart's theme.
            StyleTheme currentTheme = Chart == null ? theme : Chart.Theme;
            Color color = FXChartStyle.ColorForKey(currentTheme, "FgColor");

            SetTextColor(color);
            SetTextAngle(0F);
            SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);

            SetPen(color, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
        }

        /** Adds the given point to this drawing, and returns true
           * iff the drawing is ready to draw (e.g. it has the required
           * number of points).
           * @param drawingPoint the point in chart value coordinates
           * @return true iff the drawing is ready to draw after this
           *         point has been added.
        **/
        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            ChartIdentifier = drawingPoint.ChartIdentifier;
            SelectedPoint.Add(drawingPoint);
            // Hot-spot names are the drawing id plus "P:" and the index. The first point is
            // "…P:0", and later lookups use SelectedPointName[0] for it.
            SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
            
            addChartingRect();
            // One point is enough for this drawing, so it always reports ready after a point is
            // added.
            return true;
        }

      /** Adds the bounding rectangle of this drawing in chart data
       * coordinates to the given chart drawing rectangle.
       */
        public override void addChartingRect()
        {
            // The box has zero width in time and is uneven in price, 0.03 below the point and 0.06
            // above. For a point at YValue 1.2000, dminY is 1.1700 and dmaxY is 1.2600.
            dminX = SelectedPoint[0].Timestamp;
            dmaxX = SelectedPoint[0].Timestamp;
            dminY = SelectedPoint[0].YValue - 0.03;
            dmaxY = SelectedPoint[0].YValue + 0.06;
        }

        /** Indicates whether this drawing has all the points required
         * to draw the drawing.
         * @return true iff this drawing has all the points needed to draw
         *         the drawing properly
         */
        public override bool IsDataReadyToDraw()
        {
            // The methods that read SelectedPoint[0] need at least one point to have been added
            // first.
            return SelectedPoint.Count > 0;
        }

        /** Indicates whether the given mouse point is within the charting
        * rectangle defined by the drawing points registered so far with 
        * this drawing.
        * @param mousePoint the chart point associated with the mouse point. 
        * @return true iff the given point is within the charting rectangle.
        */
        public override bool IsWithinChartRect(FXChartDrawingPoint mousePoint)
        {
            bool result = false;

            // Only the price range is tested, because the X bounds have zero width. Any mouse
            // point inside the price band counts as within the rect, whatever its time.
            if ((mousePoint.YValue >= dminY) && (mousePoint.YValue <= dmaxY))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Draws this drawing with given end points and on the given cd
        /// </summary>
        /// <param name="point1"> note that this is pixel point </param>
        public void DrawArrow(FXDrawLayerControl drawLayer, Point point1, FXChartDetail cd)
        {

            try
            {
                int x1 = 0; int y1 = 0;
                Rectangle drawRegion = cd.GetChartBound();
                // The arrow is a fixed 20-pixel segment. When placed at the end, it ends at
                // point1, so point1.X of 100 draws from 80 to 100. Otherwise it starts at point1
                // and draws from 100 to 120.
                if (bArrowPlacedAtEnd)
                    x1 = point1.X - 20;
                else
                    x1 = point1.X;

                int x2 = x1 + 20;
                y1 = point1.Y;
                IsDrawing = true;
                drawLayer.DrawArrow(DrawingIdentifier, x1, y1, x2, y1, 6F, arrowColor, drawRegion, false, bArrowPlacedAtEnd);
                drawLayer.SetPen(DrawingIdentifier, drawPen); //refresh the pen
                // The stored pixel point is the segment's left end, not point1. With
                // bArrowPlacedAtEnd set, it sits 20 pixels left of the anchor that was passed in.
                SelectedPoint[0].Point = new Point(x1, y1);
                IsDrawing = false;
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when drawing arrow!!!", e);
            }
            finally
            {
                // The layer is invalidated in the finally block, so it repaints even when drawing
                // throws and the error is only logged.
                drawLayer.Invalidate();
            }
            
        }
        /** Updates the pixel point and the drawing rectangle of this drawing
        * from its selected point. 
        * @param chartDetail the FXChartDetail associated with this drawing.
        */
        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {
            var point = SelectedPoint[0];

            // The X index comes from the main chart detail even when another chartDetail supplies
            // the pixel mapping, so the time axis is shared across panes.
            int xIndex = Chart.GetMainChartDetail().FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
            Point drawingPoint = chartDetail.PixelPointAt(xIndex, point.YValue);
            point.Point = drawingPoint;

            if (bArrowPlacedAtEnd)
            {
                // The hit rectangle matches the 20-pixel segment drawn by DrawArrow and extends 3
                // pixels above and below the line, so a mouse within that 6-pixel band still
                // selects the arrow.
                drawingRect = new Rectangle(drawingPoint.X - 20, drawingPoint.Y - 3, 20, 6);
            }
            else
            {
                // make the drawing rectangle a little bigger for activation of arrow
                drawingRect = new Rectangle(drawingPoint.X, drawingPoint.Y - 3, 20, 6);
            }

            // The arrow is treated as a horizontal line at its price, with slope 0 and the
            // intercept equal to YValue.
            slope = 0;
            yIntercept = SelectedPoint[0].YValue;
        }

        /** Updates the drawing point of this drawing. 
         */
        public override void UpdateMousePoint()
        {
            base.UpdateMousePoint();
        }

      /** Indicates whether the given mouse point is on the line defined
       * by the drawing point points registered so far in the manner that 
       * makes sense for this type of drawing. Only the line segments 
       * between the points in chart value coordinates space is considered. 
       * @param  mousePoint  the mouse point in pixel coordinates space.
       * @param chartDetail the FXChartDetail associated with this drawing.
       * @return true iff the given point is near the line. 
       */
        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            double mouseY = chartDetail.YValueAt(mousePoint.Y);
            int mouseXIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);
            // The mouse is snapped to the nearest bar index and back to pixels before the hit
            // test, so the X position is tested at bar resolution.
            Point newPoint = chartDetail.PixelPointAt(mouseXIndex, mouseY);

            return IsWithinDrawingRect(newPoint);
        }

        /** Temporarily draws the line determined by the last point in the 
         * list of drawing points and the given mouse point.
         * @param drawLayer  the FXDrawLayerControl on which to draw the
         *                   temporary line.
         * @param newMousePoint the ChartDrawingPoint that ends the temporary
         *                   line. If null, the arrow is drawn at the
         *                   selected point of this drawing.
         * @param cd the FXChartDetail object that is the target of the drawing.
         */
        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            IsDrawing = true;
            if (newMousePoint == null)
            {
                //mouse released, no more drawing a line
                DrawArrow(drawLayer, SelectedPoint[0].Point, cd);
            }
            else
            {
                DrawArrow(drawLayer, newMousePoint.Point, cd);
            }
            IsDrawing = false;
        }

      /** Temporarily draws the line determined by the drawing point that
        * is being edited and the new mouse point when the user drags the 
        * drawing line around by its center.
        * @param drawLayer  the FXDrawLayerControl on which to draw the
        *                   temporary line.
        * @param newMousePoint the ChartDrawingPoint that ends the temporary
        *                   line in chart value coordinates space.
        * @param cd the FXChartDetail object that is the target of the drawing.
        */
        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            Point drawingPoint;
            Rectangle drawBound = cd.GetChartBound();
            long xShiftValue;
            double yShiftValue;
            Point originPoint;
            int yShift;
            FXChartDrawingPoint newDrawPoint;

            if (EditingPoint < 0)
            {
                //we are moving the whole drawing
                if (shiftOriginPoint == null)
                {
                    IsDrawing = false;
                    return;
                }
                // Moves coming from a different chart pane are ignored, and IsDrawing is left as
                // it was. Comparing the two identifiers as strings gives value equality rather
                // than reference equality on the boxed objects.
                if (newMousePoint.ChartIdentifier != shiftOriginPoint.ChartIdentifier)
                {
                    return;
                }
                yShift = newMousePoint.Point.Y - shiftOriginPoint.Point.Y;
                IsDrawing = true;
                // A drag with no vertical pixel movement redraws nothing, and the origin is not
                // advanced. A purely horizontal drag therefore leaves the arrow where it is until
                // the mouse also moves vertically.
                if (yShift != 0)
                {
                    xShiftValue = newMousePoint.Timestamp - shiftOriginPoint.Timestamp;
                    yShiftValue = newMousePoint.YValue - shiftOriginPoint.YValue;
                    originPoint = this.SelectedPoint[0].Point;
                    // Both the timestamp and the price move by the mouse's delta since the last
                    // drag step, but the pixel X is kept from the old point. Only the pixel Y is
                    // shifted by yShift, so the arrow follows vertically on screen while its time
                    // value still carries the horizontal delta.
                    newDrawPoint = new FXChartDrawingPoint(new Point(originPoint.X, SelectedPoint[0].Point.Y + yShift), SelectedPoint[0].XValue, SelectedPoint[0].Timestamp + xShiftValue, SelectedPoint[0].YValue + yShiftValue, SelectedPoint[0].ChartIdentifier);
                    drawingPoint = this.getPointFromChartDetail(newDrawPoint, cd);
                    // Resetting the origin to the current mouse point makes each drag step apply
                    // only the movement since the previous step. Without this, the deltas would
                    // pile up and the arrow would run ahead of the mouse.
                    shiftOriginPoint = newMousePoint;
                    SelectedPoint[0] = newDrawPoint;
                    addChartingRect();
                    DrawHotSpotOnDrawLayer(drawLayer, drawBound);
                    DrawArrow(drawLayer, drawingPoint, cd);
                    // The hot spot sits at the horizontal centre of the chart bound, at the
                    // arrow's pixel Y.
                    DrawHotSpotOnDrawLayer(drawLayer, "", new Point(drawBound.Width / 2, drawingPoint.Y), drawingPoint, drawBound);
                }
            }
            else
            {
                if (newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
                {
                    return;
                }
                IsDrawing = true;
                // Editing the single anchor replaces it with the mouse point, including its chart
                // identifier and pixel position.
                SelectedPoint[0] = newMousePoint;
                addChartingRect();
                DrawHotSpotOnDrawLayer(drawLayer, "", new Point(drawBound.Width / 2, newMousePoint.Point.Y), newMousePoint.Point, drawBound);
                DrawArrow(drawLayer, newMousePoint.Point, cd);
            }
            IsDrawing = false;
        }

      /** Remove all drawing data associated with this drawming drawn on the
        * given drawLayer.
        * @parm drawLayer the FXDrawLayerControl to remove drawing from.
        */
        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            drawLayer.RemoveDrawing(DrawingIdentifier);
        }

      /** Draws the hot spots for the drawing on the given drawLayer.
        * @param drawLayer  the FXDrawLayerControl on which to draw the
        *                   temporary line.
        * @param drawBound the graphics cliping region.
        */
        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {
            int i;


            for (i = 0; i < SelectedPoint.Count; i++)
            {
                // Every hot spot is centred horizontally in the clip region, so only its Y follows
                // the point.
                drawLayer.DrawHotSpot(SelectedPointName[i], drawBound.Width / 2, SelectedPoint[i].Point.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[i], drawPen); //refresh the pens
            }
            drawLayer.Invalidate();
        }

        /** Draws the hot spots for the drawing on the given drawLayer.
        * @param drawLayer  the FXDrawLayerControl on which to draw the
        *                   temporary line.
        * @param identifier a unique identifier for the hot spot to distinguish
        *                   it from other hot spots.
        * @param point1 the begin point in pixel cood for the drawing line, the hot spot
        *                    is associated with this line.
        * @param drawBound the graphics cliping region.
        * @param lineNum line number (0 or more) for drawings such as FibFan that
        *                has multiple lines, with 0 representing the primary
        *                line.
        * @since 2.0.C
        */
        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, string identifier, Point point1, Point point2, Rectangle drawBound, int lineNum = 0)
        {
            // Anchor hot spots are drawn only in editing mode; the identifier and point2 arguments
            // are not used.
            if (IsEditing) 
            { 
                drawLayer.DrawHotSpot(SelectedPointName[0], point1.X, point1.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[0], drawPen);
            }
        }

      /** Remove hot spots associated with this drawing drawn on the given
        * drawLayer.
        * @parm drawLayer the FXDrawLayerControl to remove hot spots from.
        */
        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            int i;
            //remove drawings  
            for (i = 0; i < SelectedPoint.Count; i++)
            {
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
