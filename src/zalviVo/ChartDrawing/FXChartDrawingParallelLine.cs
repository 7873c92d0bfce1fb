/*
 * Draws and edits a pair of parallel lines on a chart: two clicks fix the first line, and a third
 * click fixes the price offset of the second, so SelectedPoint then holds four points, 0–1 on the
 * first line and 2–3 on the second. While the user places it, DrawLineOnDrawLayer previews the
 * second line at the mouse and records the pixel gap in distance and the price gap in
 * valueDistance, which AddPoint then uses to build points 2 and 3. Editing keeps the lines
 * parallel by moving a dragged end together with its partner on the other line (0 with 2, 1 with
 * 3), or shifts all four points at once. IsOnTheLine reads the slope and drawingRect that
 * UpdateMousePoint stores. Each line is a named drawing on the draw layer, keyed by
 * DrawingIdentifierList, and the hot spots are keyed by SelectedPointName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Lanvibex;
using zalviVo.Drawing;
using zalviVo.ChartDetail;
using zalviVo.Themes;
using jaldaNia;

namespace zalviVo.ChartDrawing
{
    public class FXChartDrawingParallelLine : FXChartDrawing
    {
        /// <summary>
        /// Pixel intercept of the second line, computed by UpdateMousePoint through point 2 with
        /// the same slope as the first line.
        /// </summary>
        private double yIntercept2;        
        /// <summary>
        /// Signed pixel gap from the first line to the second. It is set while the placement is
        /// previewed, added to the Y of points 0 and 1 when AddPoint builds points 2 and 3, and
        /// recovered during editing when it is zero.
        /// </summary>
        private int distance;
        private double newXvalue;
        private double newYvalue;
        /// <summary>
        /// Theme used by the constructor that takes no chart; PrepareData reads it only when Chart
        /// is null.
        /// </summary>
        private FXChartStyle.StyleTheme theme;

        /// <summary>
        /// Sets the price offset of the parallel line from the first line.
        /// </summary>
        public void SetThirdPrice(double value)
        {
            // A value set before the third click takes the place of the offset AddPoint would take
            // from that click.
            valueDistance = value;
        }

        /// <summary>
        /// Index 0 holds the first line's two points and index 1 the second line's. AddPoint fills
        /// these lists, while editing replaces entries in SelectedPoint only.
        /// </summary>
        public List<List<FXChartDrawingPoint>> SelectedPointParallelList
        {
            get;
            protected set;
        }

        /// <summary>
        /// Index 0 names the first line's drawing and is also DrawingIdentifier, the prefix of
        /// hot-spot names. Index 1 names the second line, whose description is drawn under that
        /// name plus "-Text".
        /// </summary>
        public List<string> DrawingIdentifierList
        {
            get;
            protected set;
        }

        /// <summary>
        /// Price offset of the second line from the first; double.MinValue means it is not yet set.
        /// </summary>
        public double valueDistance
        {
            get;
            private set;
        }

        public FXChartDrawingParallelLine(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            // Chart must be set before PrepareData, which reads its theme for the colours.
            Chart = chart;
            PrepareData();
        }

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingParallelLine(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            // The theme is stored before PrepareData because this constructor leaves Chart unset
            // and PrepareData falls back to this field.
            this.theme = theme;
            PrepareData();
        }

        public FXChartDrawingParallelLine(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        private void PrepareData()
        {
            List<FXChartDrawingPoint> selectedPoint1 = new List<FXChartDrawingPoint>();
            List<FXChartDrawingPoint> selectedPoint2 = new List<FXChartDrawingPoint>();
            SelectedPointParallelList = new List<List<FXChartDrawingPoint>> { selectedPoint1, selectedPoint2 };
            // Both identifiers derive from the base identifier, which is then replaced by the
            // first one, so hot-spot names built from DrawingIdentifier share that prefix. For
            // example, a base identifier X yields X-Parallel and X-Parallel-1.
            DrawingIdentifierList = new List<string>() { this.DrawingIdentifier + "-Parallel", this.DrawingIdentifier + "-Parallel-1" };            
            DrawingIdentifier = DrawingIdentifierList[0];
            // Sentinel that lets AddPoint tell an unset offset from any real one.
            valueDistance = double.MinValue;
            base.SetToolTip("Parallel Line\n");
            base.SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));
            // Uses the chart's theme when there is a chart and the stored theme otherwise.
            Color color = FXChartStyle.ColorForKey(Chart != null ? Chart.Theme : theme, "FgColor");
            base.SetTextColor(color);
            base.SetTextAngle(0);
            base.SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);
            base.SetPen(color, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
        }

        public void SetValueDistance(double distance)
        {
            // Same effect as SetThirdPrice.
            this.valueDistance = distance;
        }

        /**
                  * Name one of the parallel line
                  */
        public override bool SetObjectName(FXDrawLayerControl drawLayer, string object_name)
        {
            bool Result;
            int i;
            string[] param;
            Result = false;

            // Splits the part of the identifier after ObjectName on '-', and every segment after
            // the first is carried over to the new name. For example, identifier Obj-7-Parallel
            // with ObjectName Obj gives segments 7 and Parallel, so New becomes New-Parallel. With
            // one segment or none, nothing is renamed and the result is false.
            param = DrawingIdentifier.Substring(ObjectName.Length).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

            if (param.Length > 1) {
                for (i = 1; i < (param.Length); i++) {
                    object_name = object_name + "-" + param[i];
                }

                // Hot spots are renamed first, while DrawingIdentifierList[0] still holds the old
                // prefix they were named with.
                for (i = 0; i < SelectedPoint.Count; i++) {
                    drawLayer.ChangeDrawingName(DrawingIdentifierList[0] + "P:" + i, object_name + "P:" + i);
                    SelectedPointName[i] = object_name + "P:" + i;
                }

                /**
                          * Rename all the parallel lines to a new one
                          */
                drawLayer.ChangeDrawingName(DrawingIdentifierList[0], object_name);
                DrawingIdentifierList[0] = object_name;
                // The second line's text and line take the new name plus "-1". DrawingIdentifier
                // is then resynced with index 0 so that later hot-spot names use the new prefix.
                drawLayer.ChangeDrawingName(DrawingIdentifierList[1] + "-Text", object_name + "-1" + "-Text");
                drawLayer.ChangeDrawingName(DrawingIdentifierList[1], object_name + "-1");
                DrawingIdentifierList[1] = object_name + "-1";
                DrawingIdentifier = DrawingIdentifierList[0];
                Result = true;
            }
            return Result;
        }

        public override void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible)
        {
            uint i;
            base.SetDrawingHidden(visible);
            base.SetTextHidden(visible);
            base.SetSelectable(visible);

            // Walks the hot-spot names. Only the first two indices also have a line identifier, so
            // each line is toggled once along with every point.
            for (i = 0; i < SelectedPointName.Count; i++)
            {
                if (i < DrawingIdentifierList.Count)
                {
                    drawLayer.SetVisible(DrawingIdentifierList[(int)i], visible);
                }
                drawLayer.SetVisible(SelectedPointName[(int)i], visible);
            }
        }

        public override void SetDrawingValid(FXDrawLayerControl drawLayer, bool valid)
        {
            uint i;
            base.IsPointValid = valid;

            // Mirrors SetDrawingHidden, marking both lines and every hot spot valid or invalid.
            for (i = 0; i < SelectedPointName.Count; i++)
            {
                if (i < DrawingIdentifierList.Count)
                {
                    drawLayer.SetValid(DrawingIdentifierList[(int)i], valid);
                }
                drawLayer.SetValid(SelectedPointName[(int)i], valid);
            }
        }

        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            bool Result;
            Point point1, point2;
            FXChartDrawingPoint selectedPoint1, selectedPoint2, selectedPoint1P, selectedPoint2P;

            Result = false;
            // The first click fixes the chart that every later point must match.
            if (this.SelectedPoint.Count == 0)
            {
                this.ChartIdentifier = drawingPoint.ChartIdentifier;
                this.SelectedPointParallelList[0].Add(drawingPoint);
                this.SelectedPoint.Add(drawingPoint);
                this.SelectedPointName.Add(this.DrawingIdentifier + "P:" + this.SelectedPointName.Count);
                Result = true;
            }
            else
            {
                if (this.SelectedPoint.Count == 1)
                {
                    // A second click on another chart is refused, and the result stays false.
                    if (this.ChartIdentifier == drawingPoint.ChartIdentifier)
                    {
                        this.SelectedPointParallelList[0].Add(drawingPoint);
                        this.SelectedPoint.Add(drawingPoint);
                        this.SelectedPointName.Add(this.DrawingIdentifier + "P:" + this.SelectedPointName.Count);
                        Result = true;
                    }
                }
                else
                {
                    // The third click builds the second line from the first. Without a preset
                    // offset, the offset is the click's price minus point 0's price. For example,
                    // point 0 at 1.2000 and a click at 1.2050 give 0.0050, so points 2 and 3 are
                    // points 0 and 1 raised by 0.0050 in price and moved by the previewed pixel
                    // gap.
                    if ((this.SelectedPoint.Count == 2) && (this.SelectedPointParallelList[1].Count == 0))
                    {
                        selectedPoint1 = this.SelectedPoint[0];
                        selectedPoint2 = this.SelectedPoint[1];
                        if (this.valueDistance == double.MinValue)
                        {
                            this.valueDistance = drawingPoint.YValue - selectedPoint1.YValue;
                        }

                        point1 = selectedPoint1.Point;
                        selectedPoint1P = new FXChartDrawingPoint(new Point(point1.X, selectedPoint1.Point.Y + this.distance), selectedPoint1.XValue, selectedPoint1.Timestamp, selectedPoint1.YValue + valueDistance, selectedPoint1.ChartIdentifier);
                        point2 = selectedPoint2.Point;
                        selectedPoint2P = new FXChartDrawingPoint(new Point(point2.X, selectedPoint2.Point.Y + this.distance), selectedPoint2.XValue, selectedPoint2.Timestamp, selectedPoint2.YValue + valueDistance, selectedPoint2.ChartIdentifier);

                        this.SelectedPointParallelList[1].Add(selectedPoint1P);
                        this.SelectedPoint.Add(selectedPoint1P);
                        this.SelectedPointName.Add(this.DrawingIdentifier + "P:" + this.SelectedPointName.Count);
                        this.SelectedPointParallelList[1].Add(selectedPoint2P);
                        this.SelectedPoint.Add(selectedPoint2P);
                        this.SelectedPointName.Add(this.DrawingIdentifier + "P:" + this.SelectedPointName.Count);
                        // The bounds need all four points, so they are computed only after both
                        // new points are added. This branch leaves the result false.
                        this.addChartingRect();
                    }
                    else
                    {
                        // Any click once four points exist returns true without changing the
                        // drawing.
                        Result = true;
                    }
                }
            }
            return Result;
        }

        public override void addChartingRect()
        {
            // The time span comes from points 0 and 1, because AddPoint builds points 2 and 3 with
            // their timestamps. The price span covers all four points, so four points must exist.
            dmaxX = (Math.Max(SelectedPoint[0].Timestamp, SelectedPoint[1].Timestamp));
            dminX = (Math.Min(SelectedPoint[0].Timestamp, SelectedPoint[1].Timestamp));
            dminY = (Math.Min(Math.Min((double)SelectedPoint[0].YValue, (double)SelectedPoint[1].YValue), Math.Min((double)SelectedPoint[2].YValue, (double)SelectedPoint[3].YValue)));
            dmaxY = (Math.Max(Math.Max((double)SelectedPoint[0].YValue, (double)SelectedPoint[1].YValue), Math.Max((double)SelectedPoint[2].YValue, (double)SelectedPoint[3].YValue)));
        }

        public override bool IsDataReadyToDraw()
        {
            // Both lists reach two points after the third click, because that click adds both
            // points of the second line.
            return (this.SelectedPointParallelList[0].Count >= 2 && this.SelectedPointParallelList[1].Count >= 2);
        }

        /*
         * Override the finding of timestamp from price, because the parallel line
         * consists of 2 lines; line_index selects which pair of points is used.
         */
        public override long FindTimeStampFromPrice(double value, FXChartDetail cd, int line_index = 0)
        {
            int xPixel = 0;
            long xValue = long.MinValue;
            int start_index = 0;
            double lineSlope;

            // Values above 1 are clamped to 1, so start_index is 0 for the first line and 2 for
            // the second.
            line_index = (line_index <= 1) ? line_index : 1;
            start_index = line_index * 2; 

            try
            {
                // Needs more than two points. Otherwise the result stays long.MinValue, as it does
                // for a horizontal line on screen; any exception is logged and also leaves
                // long.MinValue.
                if (SelectedPoint.Count > 2)
                {
                    Point p1 = cd.PixelPointAt(cd.FindXIndexForTimestamp(SelectedPoint[start_index].Timestamp), (double)SelectedPoint[start_index].YValue);                    
                    Point p2 = cd.PixelPointAt(cd.FindXIndexForTimestamp(SelectedPoint[start_index + 1].Timestamp), (double)SelectedPoint[start_index + 1].YValue);
                    if (p2.Y - p1.Y != 0)
                    {
                        // lineSlope is the negated x-per-y ratio, and the pixel Y for the price is
                        // mapped back to X along the line. For example, p1 (100,200) and p2
                        // (200,100) give lineSlope 1, and pixel Y 150 gives X = 100 - 1 × (150 -
                        // 200) = 150.
                        lineSlope = (p1.X - p2.X) / ((double)(p2.Y - p1.Y));
                        xPixel = cd.YValueAtPixelPoint(value);
                        xValue = cd.XValueAt((int)(p1.X - lineSlope * (xPixel - p1.Y)));
                        // Overwrites the shared slope field with this x-per-y ratio, not the
                        // y-per-x value that UpdateMousePoint stores there.
                        slope = lineSlope;
                    }
                }
            }
            catch (Exception ex) {
                Logger.Log(EventLogLevel.ERROR, "Error when finding timestamp from price for point parallel!!!", ex);
            }

            return xValue;
        }

        /*
         * Override the finding of price from index, because the parallel line
         * consists of 2 lines; line_index selects which pair of points is used.
         */
        public override double FindxPriceFromIndex(int index, FXChartDetail cd, int line_index = 0)
        {
            double xValue = double.MinValue;
            int start_index = 0;
            double? lineSlope, value = null;

            line_index = (line_index <= 1) ? line_index : 1;
            start_index = line_index * 2; 

            try
            {
                if (SelectedPoint.Count > 2)
                {
                    Point p1 = cd.PixelPointAt(cd.FindXIndexForTimestamp(SelectedPoint[start_index].Timestamp), (double)SelectedPoint[start_index].YValue);
                    Point p2 = cd.PixelPointAt(cd.FindXIndexForTimestamp(SelectedPoint[start_index + 1].Timestamp), (double)SelectedPoint[start_index + 1].YValue);

                    // A horizontal line on screen leaves the result at double.MinValue.
                    if (p2.Y - p1.Y != 0)
                    {
                        // Works in the reverse direction of FindTimeStampFromPrice: the pixel X at
                        // the index is walked along the line to a pixel Y. With p1 (100,200) and
                        // p2 (200,100), lineSlope is 1, and X 150 gives value (100 - 150) / 1 =
                        // -50, so Y = 150, which YValueAt turns into a price.
                        lineSlope = (double)((double)(p1.X - p2.X) / (p2.Y - p1.Y));
                        int x1 = cd.XIndexAtPixelPoint(index);
                        value = (p1.X - x1) / lineSlope;
                        xValue = cd.YValueAt((int)(p1.Y + value).Value);
                        slope = lineSlope.Value;
                    }
                }
            }
            catch (Exception ex) {
                Logger.Log(EventLogLevel.ERROR, "Error when finding xPrice from index for point parallel!!!", ex); 
            }

            return xValue;
        }

        public void DrawParallelLine(FXDrawLayerControl drawLayer, Point point1, Point point2, FXChartDetail cd, int lineNO, bool lineDrawNow = false, bool arcDrawNow = false)
        {

            try
            {
                int x1 = 0;
                int y1 = 0;
                int x2 = 0;
                int y2 = 0;
                Rectangle viewBound = cd.GetChartBound();
                x1 = point1.X;
                y1 = point1.Y;
                x2 = point2.X;
                y2 = point2.Y;

                IsDrawing = true;

                // lineNO indexes DrawingIdentifierList, so it must be 0 or 1.
                drawLayer.DrawLine(DrawingIdentifierList[lineNO], x1, y1, x2, y2, viewBound, lineDrawNow);
                drawLayer.SetPen(DrawingIdentifierList[lineNO], drawPen);
                // Only the second line carries the description text, drawn at the segment's
                // midpoint under the same name that RemoveDescription removes.
                if (lineNO > 0)
                {
                    base.DrawDescription(drawLayer, DrawingIdentifierList[lineNO] + "-Text", MiddlePoint(new Point { X = x1, Y = y1 }, new Point { X = x2, Y = y2 }, cd), viewBound);
                }                
                IsDrawing = false;

            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when drawing parallel line!!!", ex);
            }
            finally
            {
                // The layer is invalidated even when drawing fails.
                drawLayer.Invalidate();
            }
        }

        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {
            int minX, minY, maxX, maxY;

            Point[] p;

            minX = int.MaxValue;
            minY = int.MaxValue;
            maxX = int.MinValue;
            maxY = int.MinValue;
            p = new Point[4];
            // Expects all four points. Each point is located by timestamp on the main chart detail
            // but converted to pixels on the given one, and the pixel bounding box of the four
            // becomes drawingRect.
            for (int i = 0; i < 4; i++)
            {
                int xValue = Chart.GetMainChartDetail().FindXIndexForTimestamp(SelectedPoint[i].Timestamp);
                p[i] = chartDetail.PixelPointAt(xValue, (double)SelectedPoint[i].YValue);
                minX = Math.Min(p[i].X, minX);
                minY = Math.Min(p[i].Y, minY);
                maxX = Math.Max(p[i].X, maxX);
                maxY = Math.Max(p[i].Y, maxY);
            }

            drawingRect = new Rectangle(minX, minY, maxX - minX, maxY - minY);

            if (this.SelectedPoint.Count > 3)
            {
                // Equal XValue on points 0 and 1 marks a vertical line, which is stored as a NaN
                // slope for IsOnTheLine.
                if (this.SelectedPoint[0].XValue == this.SelectedPoint[1].XValue)
                {
                    slope = double.NaN;
                    yIntercept = double.NaN;
                    yIntercept2 = double.NaN;
                }
                else
                {
                    // The pixel slope is negated. For example, p0 (100,200) and p1 (200,100) give
                    // slope (100 - 200) / (100 - 200) = 1 and yIntercept 200 - 100 = 100.
                    // yIntercept2 uses the same slope through point 2, since the lines are
                    // parallel.
                    slope = (p[1].Y - p[0].Y) / ((double)(p[0].X - p[1].X));
                    yIntercept = p[0].Y - slope * p[0].X;
                    yIntercept2 = p[2].Y - slope * p[2].X;
                }
            }
            else
            {
                slope = 0.0;
                yIntercept = SelectedPoint[0].YValue;
                yIntercept2 = SelectedPoint[0].YValue;
            }
        }

        public override void UpdateMousePoint()
        {
            base.UpdateMousePoint();
        }

        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            double temp;
            int xValue;
            Point p;            
            int yValue, yValue1;
            Point point1, point2;
            FXChartDrawingPoint selectedPoint1;
            
            // Snaps the mouse to a bar index and its price, then maps that back to pixels for the
            // bounds checks.
            temp = chartDetail.YValueAt(mousePoint.Y);
            xValue = chartDetail.XIndexAtPixelValue(mousePoint.X);
            p = chartDetail.PixelPointAt(xValue, temp);
            xValue = chartDetail.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
            point1 = chartDetail.PixelPointAt(xValue, SelectedPoint[0].YValue);
            xValue = chartDetail.FindXIndexForTimestamp(SelectedPoint[2].Timestamp);
            point2 = chartDetail.PixelPointAt(xValue, SelectedPoint[2].YValue);
            selectedPoint1 = getPointFromChartDetail(mousePoint, chartDetail);
            // Pixel Y of each line at the snapped mouse X, using the negated slope stored by
            // UpdateMousePoint: y = point.Y + slope × (point.X − x). For example, point1
            // (100,200), slope 1 and x 150 give 150.
            yValue = (int)(point1.Y + slope * (point1.X - selectedPoint1.Point.X));
            yValue1 = (int)(point2.Y + slope * (point2.X - selectedPoint1.Point.X));

            if (!IsWithinDrawingRect(p) || !IsWithinChartRect(selectedPoint1))
            {
                return false;
            }

            // A vertical or flat line is matched against point 0 alone, within 5 pixels.
            if (double.IsNaN(slope))
            {
                return Math.Abs(p.X - point1.X) < 5;
            }

            if (slope == 0)
            {
                return Math.Abs(p.Y - point1.Y) < 5;
            }

            // Otherwise the mouse hits when it is within 10 pixels vertically of either line.
            if (Math.Abs(yValue - mousePoint.Y) < 10)
            {
                return true;
            }

            return Math.Abs(yValue1 - mousePoint.Y) < 10;
        }

        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd) {
            // These locals shadow the distance and slope fields.
            int distance;
            int yValue;
            Point point1, point2;
            double slope;

            cd.GetChartBound();
            IsDrawing = true;

            if (SelectedPoint.Count > 1)
            {
                if (newMousePoint != null && newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
                {
                    return;
                }

                // With no mouse point, both lines are redrawn from their stored pixel points.
                if (newMousePoint == null)
                {
                    DrawParallelLine(drawLayer, SelectedPoint[0].Point, SelectedPoint[1].Point, cd, 0);
                    DrawParallelLine(drawLayer, SelectedPoint[2].Point, SelectedPoint[3].Point, cd, 1);
                }
                else
                {
                    // Finds the first line's Y at the mouse's X and keeps the vertical pixel gap
                    // to the mouse. For example, points (100,200) and (200,100) give slope 1. A
                    // mouse at (150,170) then gives yValue (100 - 150) / 1 + 200 = 150, a gap of
                    // 20, and a preview line from (100,220) to (200,120).
                    slope = (SelectedPoint[0].Point.X - SelectedPoint[1].Point.X) / ((double)(SelectedPoint[1].Point.Y - SelectedPoint[0].Point.Y));
                    // A zero ratio means a vertical line, and NaN means both points fall on one
                    // pixel; in both cases yValue falls back to point 1's Y.
                    if (!double.IsNaN(slope) && slope != 0)
                    {
                        yValue = (int)((SelectedPoint[0].Point.X - newMousePoint.Point.X) / slope + SelectedPoint[0].Point.Y);
                    }
                    else
                    {
                        yValue = SelectedPoint[1].Point.Y;
                    }

                    distance = newMousePoint.Point.Y - yValue;
                    point1 = new Point(SelectedPoint[0].Point.X, distance + SelectedPoint[0].Point.Y);
                    point2 = new Point(SelectedPoint[1].Point.X, distance + SelectedPoint[1].Point.Y);
                    // The gap is stored for AddPoint and converted to a price gap of opposite sign
                    // through cd.PixelDistance(1).
                    this.distance = distance;
                    newXvalue = cd.XIndexAtPixelValue(point1.X);
                    valueDistance = -1 * distance * cd.PixelDistance(1);
                    DrawParallelLine(drawLayer, point1, point2, cd, 1);
                }
            }
            else if (SelectedPoint.Count > 0)
            {
                if (newMousePoint != null && newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
                {
                    return;
                }

                // With one point, the first line follows the mouse as a preview.
                if (newMousePoint != null)
                {
                    DrawParallelLine(drawLayer, SelectedPoint[0].Point, newMousePoint.Point, cd, 0);
                }
            }

            IsDrawing = false;
        }

        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            int i, xIndex, xValue;
            int shiftX, shiftY;
            Point point1, point2;
            Point[] points;
            FXChartDrawingPoint[] drawingPoints;
            Rectangle viewBound;

            viewBound = cd.GetChartBound();
            IsDrawing = true;

            if (EditingPoint < 0)
            {
                /*
                 * Shift the whole drawing along with the mouse
                 */
                if (shiftOriginPoint == null)
                {
                    IsDrawing = false;
                    return;
                }

                if (newMousePoint.ChartIdentifier != shiftOriginPoint.ChartIdentifier)
                {
                    return;
                }

                shiftX = newMousePoint.Point.X - shiftOriginPoint.Point.X;
                shiftY = newMousePoint.Point.Y - shiftOriginPoint.Point.Y;
                if (shiftX == 0 && shiftY == 0)
                {
                    IsDrawing = false;
                    return;
                }

                points = new Point[4];
                for (i = 0; i < 4; i++)
                {
                    // Refreshes a point's stored pixel position when it is negative or its X no
                    // longer matches the chart's mapping, so the shift starts from where the point
                    // is now shown.
                    if (SelectedPoint[i].Point.X < 0 || SelectedPoint[i].Point.Y < 0 || SelectedPoint[i].Point.X != getPointFromChartDetail(SelectedPoint[i], cd).X)
                    {
                        SelectedPoint[i].Point = getPointFromChartDetail(SelectedPoint[i], cd);
                    }
                    points[i] = new Point(SelectedPoint[i].Point.X + shiftX, SelectedPoint[i].Point.Y + shiftY);
                }

                for (i = 0; i < 4; i++)
                {
                    // If any shifted point leaves the chart bounds, the move is dropped and
                    // nothing changes.
                    if (!cd.GetChartBound().Contains(points[i]))
                    {
                        IsDrawing = false;
                        return;
                    }
                }

                drawingPoints = new FXChartDrawingPoint[4];
                for (i = 0; i < 4; i++)
                {
                    drawingPoints[i] = getPointFromChartDetail(points[i], cd);
                }

                // The origin moves to the mouse, so the next call shifts only by the new movement.
                shiftOriginPoint = newMousePoint;
                for (i = 0; i < 4; i++)
                {
                    SelectedPoint[i] = drawingPoints[i];
                }

                this.addChartingRect();
                // These hot spots appear only while IsEditing is set.
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], points[0], points[1], viewBound, 0);
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], points[2], points[3], viewBound, 1);
                DrawParallelLine(drawLayer, points[0], points[1], cd, 0);
                DrawParallelLine(drawLayer, points[2], points[3], cd, 1);
                IsDrawing = false;
                return;
            }

            xValue = newMousePoint.XValue;
            // Recovers the signed pixel gap from points 0 and 2 when it is unknown.
            // For example, Y values 120 for point 0 and 80 for point 2 give -40.
            if (this.distance.Equals(0))
            {
                point1 = getPointFromChartDetail(SelectedPoint[0], cd);
                point2 = getPointFromChartDetail(SelectedPoint[2], cd);
                this.distance = point2.Y - point1.Y;
            }

            // Every point must be on the mouse's chart, or nothing changes.
            for (i = 0; i < 4; i++)
            {
                if (newMousePoint.ChartIdentifier != SelectedPoint[i].ChartIdentifier)
                {
                    return;
                }
            }

            drawingPoints = new FXChartDrawingPoint[4];
            // The dragged point moves its partner on the other line with it and keeps the offsets.
            // Points 0 and 1 add distance and valueDistance to their partners 2 and 3, while
            // points 2 and 3 subtract them from partners 0 and 1. For example, dragging point 0 to
            // price 1.1000 with valueDistance 0.0050 puts point 2 at 1.1050.
            switch (EditingPoint)
            {
                case 0:
                    point1 = new Point(newMousePoint.Point.X, newMousePoint.Point.Y + this.distance);
                    newYvalue = cd.YValueAt(point1.Y);
                    drawingPoints[0] = newMousePoint;
                    drawingPoints[1] = SelectedPoint[1];
                    drawingPoints[2] = new FXChartDrawingPoint(point1, xValue, newMousePoint.Timestamp, newMousePoint.YValue + valueDistance, SelectedPoint[3].ChartIdentifier);
                    drawingPoints[3] = SelectedPoint[3];
                    break;
                case 1:
                    point1 = new Point(newMousePoint.Point.X, newMousePoint.Point.Y + this.distance);
                    newYvalue = cd.YValueAt(point1.Y);
                    drawingPoints[0] = SelectedPoint[0];
                    drawingPoints[1] = newMousePoint;
                    drawingPoints[2] = SelectedPoint[2];
                    drawingPoints[3] = new FXChartDrawingPoint(point1, xValue, newMousePoint.Timestamp, newMousePoint.YValue + valueDistance, SelectedPoint[2].ChartIdentifier);
                    break;
                case 2:
                    point1 = new Point(newMousePoint.Point.X, newMousePoint.Point.Y - this.distance);
                    newYvalue = cd.YValueAt(point1.Y);
                    drawingPoints[0] = new FXChartDrawingPoint(point1, xValue, newMousePoint.Timestamp, newMousePoint.YValue - valueDistance, SelectedPoint[1].ChartIdentifier);
                    drawingPoints[1] = SelectedPoint[1];
                    drawingPoints[2] = newMousePoint;
                    drawingPoints[3] = SelectedPoint[3];
                    break;
                case 3:
                    point1 = new Point(newMousePoint.Point.X, newMousePoint.Point.Y - this.distance);
                    newYvalue = cd.YValueAt(point1.Y);
                    drawingPoints[0] = SelectedPoint[0];
                    drawingPoints[1] = new FXChartDrawingPoint(point1, xValue, newMousePoint.Timestamp, newMousePoint.YValue - valueDistance, SelectedPoint[0].ChartIdentifier);
                    drawingPoints[2] = SelectedPoint[2];
                    drawingPoints[3] = newMousePoint;
                    break;
                // Any other index only refreshes the bounds.
                default:
                    this.addChartingRect();
                    IsDrawing = false;
                    return;
            }

            points = new Point[4];
            for (i = 0; i < 4; i++)
            {
                // Pixels are recomputed from timestamp and price. An index below 1 or an empty
                // (0,0) pixel point drops the edit before anything is committed.
                xIndex = cd.FindXIndexForTimestamp(drawingPoints[i].Timestamp);
                if (xIndex < 1)
                {
                    IsDrawing = false;
                    return;
                }
                points[i] = cd.PixelPointAt(xIndex, drawingPoints[i].YValue);
                if (points[i].IsEmpty)
                {
                    IsDrawing = false;
                    return;
                }
            }

            for (i = 0; i < 4; i++)
            {
                SelectedPoint[i] = drawingPoints[i];
            }

            DrawParallelLine(drawLayer, points[0], points[1], cd, 0);
            DrawParallelLine(drawLayer, points[2], points[3], cd, 1);
            // The identifier argument is empty because this overload names hot spots from
            // SelectedPointName.
            DrawHotSpotOnDrawLayer(drawLayer, "", points[0], points[1], viewBound, 0);
            DrawHotSpotOnDrawLayer(drawLayer, "", points[2], points[3], viewBound, 1);
            this.addChartingRect();
            IsDrawing = false;
        }

        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            // Removes only the two lines; RemoveDescription and RemoveHotSpotOnDrawLayer remove
            // the text and the hot spots.
            drawLayer.RemoveDrawing(DrawingIdentifierList[0]);
            drawLayer.RemoveDrawing(DrawingIdentifierList[1]);
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {
            int i;

            // Each point gets a hot spot at its stored pixel position, and the layer is
            // invalidated once afterwards.
            for (i = 0; i < SelectedPoint.Count; i++)
            {
                drawLayer.DrawHotSpot(SelectedPointName[i], SelectedPoint[i].Point.X, SelectedPoint[i].Point.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[i], drawPen);
            }
            drawLayer.Invalidate();
        }


        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, string identifier, Point point1, Point point2, Rectangle drawBound, int lineNum = 0)
        {
            // Draws the pair of hot spots for one line only while editing: lineNum 0 uses names 0
            // and 1, and lineNum 1 uses names 2 and 3.
            if (IsEditing)
            {
                drawLayer.DrawHotSpot(SelectedPointName[lineNum * 2], point1.X, point1.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[lineNum * 2], drawPen);
                drawLayer.DrawHotSpot(SelectedPointName[lineNum * 2 + 1], point2.X, point2.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[lineNum * 2 + 1], drawPen);
            }
        }

        public override void RemoveDescription(FXDrawLayerControl drawLayer)
        {
            // Only the second line has a description, so only its text is removed.
            if (drawTextVisible)
            {
                drawLayer.RemoveDrawing(DrawingIdentifierList[1] + "-Text");
            }
        }

        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            int i;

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
