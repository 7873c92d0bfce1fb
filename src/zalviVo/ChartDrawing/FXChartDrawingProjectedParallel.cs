/*
 * Draws a projected parallel: a base line through two chosen points and a second line offset from
 * it by a fixed price gap, each extended across the chart bound. SelectedPoint keeps a fixed
 * order, with 0 and 1 on the base line and 2 and 3 on the parallel. DrawingIdentifierList names
 * the two line drawings on the draw layer, and SelectedPointName names one hot spot per point.
 * While the user places points, DrawLineOnDrawLayer previews the lines and records the gap in
 * pixels (distance) and in price (valueDistance); the third AddPoint call then uses both to build
 * points 2 and 3 at the timestamps of 0 and 1. DrawEditingLineOnDrawLayer either shifts all four
 * points or moves one endpoint together with its partner on the other line, which keeps the gap.
 * The drawing and lookup methods measure slope as columns per upward pixel row, while
 * UpdateMousePoint and IsOnTheLine measure it as pixel rows per leftward column.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using zalviVo.Drawing;
using zalviVo.ChartDetail;
using zalviVo.Themes;
using Lanvibex;

namespace zalviVo.ChartDrawing
{
    /// <summary>
    /// A two-line chart drawing whose four points are kept in SelectedPoint and in two per-line
    /// lists, and whose two line drawings, description text and hot spots are addressed on the draw
    /// layer by name.
    /// </summary>
    class FXChartDrawingProjectedParallel : FXChartDrawing
    {
        /// <summary>
        /// Parallel-line counterpart of the inherited yIntercept, computed in UpdateMousePoint from
        /// point 2 with the shared slope; NaN when the base points share an XValue.
        /// </summary>
        double yIntercept2;
        /// <summary>
        /// The sign matters: a positive value puts the parallel below the base line in pixel rows.
        /// DrawLineOnDrawLayer sets it during preview, and AddPoint adds it to the pixel Y of the
        /// points it builds. DrawEditingLineOnDrawLayer recomputes it from the stored points when
        /// it is zero.
        /// </summary>
        int distance;//distance between the two lines in y coors
        double newXvalue;
        double newYvalue;
        /// <summary>
        /// Colour source for PrepareData, used only while Chart is null, as in the constructor that
        /// takes a theme.
        /// </summary>
        FXChartStyle.StyleTheme theme;
        /// <summary>
        /// Index 0 receives the first two clicked points and index 1 the two built parallel points;
        /// IsDataReadyToDraw tests these lists, not SelectedPoint.
        /// </summary>
        List<List<FXChartDrawingPoint>> selectedPointParallelList_;
        /// <summary>
        /// Holds two layer names: the base line at 0 and the parallel at 1. The parallel's
        /// description text is that second name plus "-Text".
        /// </summary>
        List<string> drawingIdentifierList_;
        /// <summary>
        /// double.MinValue means the offset is not yet set; AddPoint then derives it from the third
        /// click.
        /// </summary>
        double valueDistance_;//distance in y value of chart points

        /// <summary>
        /// Sets the price offset of the parallel line from the first line.
        /// </summary>
        public void SetThirdPrice(double value)
        {
            // Same effect as SetValueDistance: an offset set before the third point stops AddPoint
            // from deriving it from that click.
            valueDistance = value;
        }

        public List<List<FXChartDrawingPoint>> SelectedPointParallelList
        {
            get { return selectedPointParallelList_; }
            protected set { selectedPointParallelList_ = value; }
        }
        public List<string> DrawingIdentifierList
        {
            get { return drawingIdentifierList_; }
            protected set { drawingIdentifierList_ = value; }
        }

        /// <summary>
        /// Price added to a base-line point's YValue to get its partner on the parallel; endpoint
        /// editing subtracts it to go from the parallel back to the base.
        /// </summary>
        public double valueDistance
        {
            get{return valueDistance_;}
            private set{valueDistance_ = value;}
        }

        /// <summary>
        /// Chart is assigned before PrepareData, so the colours come from the chart's theme.
        /// </summary>
        public FXChartDrawingProjectedParallel(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            Chart = chart;
            PrepareData();
        }

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingProjectedParallel(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            // Chart is not assigned here, so PrepareData falls back to this stored theme for the
            // foreground colour; the theme must be stored before PrepareData runs.
            this.theme = theme;
            PrepareData();
        }

        /// <summary>
        /// The font is applied after PrepareData has set the other text attributes.
        /// </summary>
        public FXChartDrawingProjectedParallel(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        /// <summary>
        /// Sets up state shared by every constructor: two empty per-line lists, the two layer names
        /// built from the inherited identifier, the offset sentinel, and text and pen styling in
        /// the theme's foreground colour.
        /// </summary>
        private void PrepareData()
        {
             FXChartStyle.StyleTheme currentTheme = Chart != null ? Chart.Theme : theme;
             Color color = FXChartStyle.ColorForKey(currentTheme, "FgColor");
             SelectedPointParallelList = new List<List<FXChartDrawingPoint>>()
                { new List<FXChartDrawingPoint>(), new List<FXChartDrawingPoint>() };
             DrawingIdentifierList = new List<string>()
             { DrawingIdentifier + "-ProjectedParallel", DrawingIdentifier + "-ProjectedParallel-1" };
             // From here DrawingIdentifier is the base-line name. The hot-spot names built in
             // AddPoint are this name plus "P:" and an index, and SetObjectName relies on that
             // pattern when renaming them.
             DrawingIdentifier = DrawingIdentifierList[0];
             // Sentinel that AddPoint tests before deriving the offset from the third click.
             valueDistance = double.MinValue;
             SetToolTip("Projected Parallel Line\n");
             SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));
             SetTextColor(color);
             SetTextAngle(0f);//text description will be horizontal
             SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);
             SetPen(color, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
        }

        /// <summary>
        /// Same setter as SetThirdPrice.
        /// </summary>
        public void SetValueDistance(double distance)
        {
            this.valueDistance = distance;
        }

        /// <summary>
        /// Renames every layer drawing of this object. It takes the part of the current identifier
        /// after ObjectName, splits it on "-", drops the first token and appends the rest to the
        /// new name. It then renames the point hot spots, the base line, the parallel's text and
        /// the parallel line. Example: a suffix "-7-ProjectedParallel" splits into "7" and
        /// "ProjectedParallel", so the new name "B" becomes "B-ProjectedParallel". It returns false
        /// and renames nothing when the suffix has at most one token.
        /// </summary>
        public override bool SetObjectName(FXDrawLayerControl drawLayer, string object_name)
        {
            bool results = false;
            // Substring needs DrawingIdentifier to be at least as long as ObjectName; a shorter
            // one throws.
            string[] temp = DrawingIdentifier.Substring(ObjectName.Length).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            if (temp.Length <= 1)
            {
                return results;
            }
            for (int i = 1; i < temp.Length; i++)
            {
                object_name = object_name + "-" + temp[i];
            }
            // The hot spots are found under the old base-line name, so this loop must run before
            // DrawingIdentifierList[0] is replaced.
            for (int i = 0; i < SelectedPoint.Count; ++i)
            {
                drawLayer.ChangeDrawingName(DrawingIdentifierList[0] + "P:" + i, object_name + "P:" + i);
                SelectedPointName[i] = object_name + "P:" + i;
            }
            drawLayer.ChangeDrawingName(DrawingIdentifierList[0], object_name);
            DrawingIdentifierList[0] = object_name;
            // The text is renamed before the line, while DrawingIdentifierList[1] still holds the
            // old name.
            drawLayer.ChangeDrawingName(DrawingIdentifierList[1] + "-Text", object_name + "-1-Text");
            drawLayer.ChangeDrawingName(DrawingIdentifierList[1], object_name + "-1");
            DrawingIdentifierList[1] = object_name + "-1";
            // Keeps DrawingIdentifier equal to the base-line name, as PrepareData set it.
            DrawingIdentifier = DrawingIdentifierList[0];
            results = true;
            return results;
        }

        /// <summary>
        /// Passes the flag to the base class, the text and selectability, then to the layer
        /// drawings. The loop is bounded by the hot-spot name count, so a line drawing is reached
        /// only for an index below both that count and two; with no points, neither line is
        /// touched.
        /// </summary>
        public override void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible)
        {
            base.SetDrawingHidden(visible);
            SetTextHidden(visible);
            SetSelectable(visible);
            for (int i = 0; i < SelectedPointName.Count; ++i)
            {
                if (i < DrawingIdentifierList.Count)
                {
                    drawLayer.SetVisible(DrawingIdentifierList[i], visible);
                }
                drawLayer.SetVisible(SelectedPointName[i], visible);
            }
        }

        /// <summary>
        /// Same loop shape as SetDrawingHidden: every hot spot gets the flag, and so do both lines,
        /// but only once at least two point names exist.
        /// </summary>
        public override void SetDrawingValid(FXDrawLayerControl drawLayer, bool valid)
        {
            IsPointValid = valid;
            for (int i = 0; i < SelectedPointName.Count; ++i)
            {
                if (i < DrawingIdentifierList.Count)
                {
                    drawLayer.SetValid(DrawingIdentifierList[i], valid);
                }
                drawLayer.SetValid(SelectedPointName[i], valid);
            }
        }

        /// <summary>
        /// Returns the timestamp where the chosen line crosses the given price. line_index 0 picks
        /// the base line (points 0 and 1), and anything above 1 is clamped to the parallel (points
        /// 2 and 3). Both points are mapped to pixels, the price becomes a pixel row, the line's
        /// column at that row is computed and turned back into a timestamp with cd.XValueAt.
        /// Returns long.MinValue with fewer than three points, when both points share a pixel row,
        /// or when an exception is caught and logged, for example asking for the parallel with only
        /// three points.
        /// </summary>
        public override long FindTimeStampFromPrice(double value, FXChartDetail cd, int line_index = 0)
        {
            if (line_index > 1)
            {
                line_index = 1;
            }
            int drawingPointIndex = line_index * 2;
            long results = long.MinValue;
            try
            {
                if (SelectedPoint.Count > 2)
                {
                    Point point = new Point();//p1
                    Point point_2 = new Point();//p2
                    int y = 0;
                    int y0 = 0;
                    double slope = double.NaN;
                    double yvalue = double.MinValue;
                    // y holds a bar index here, not a pixel row.
                    y = cd.FindXIndexForTimestamp(SelectedPoint[drawingPointIndex].Timestamp);
                    point = cd.PixelPointAt(
                        y,
                        SelectedPoint[drawingPointIndex].YValue);
                    y = cd.FindXIndexForTimestamp(SelectedPoint[drawingPointIndex + 1].Timestamp);
                    point_2 = cd.PixelPointAt(
                        y,
                        SelectedPoint[drawingPointIndex + 1].YValue);
                    if (point_2.Y - point.Y != 0)
                    {
                        // Columns per upward pixel row. For points (10,50) and (30,40) the slope
                        // is (10-30)/(40-50) = 2, so row 30 gives column 10 - 2*(30-50) = 50.
                        slope = (double)(point.X - point_2.X) / (double)(point_2.Y - point.Y);
                        y0 = cd.YValueAtPixelPoint(value);
                        yvalue = point.X - slope * (y0 - point.Y);
                        results = cd.XValueAt((int)yvalue);
                        // Overwrites the shared slope field, which IsOnTheLine also reads, with
                        // this method's convention.
                        this.slope = slope;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Lanvibex.Logger.Log(jaldaNia.EventLogLevel.briraRa_ERROR, "Error when finding timestamp from price for projected parallel!!!",
                    ex);
            }
            return results;
        }

        /// <summary>
        /// Reverse lookup: the price of the chosen line at a given index. Line clamping, point
        /// choice and the guards match FindTimeStampFromPrice, with double.MinValue as the failure
        /// value. The index becomes a pixel column, the line's row at that column is computed, and
        /// cd.YValueAt turns it into a price.
        /// </summary>
        public override double FindxPriceFromIndex(int index, FXChartDetail cd, int line_index = 0)
        {
            if (line_index > 1)
            {
                line_index = 1;
            }
            int drawingPointIndex = line_index * 2;
            double results = double.MinValue;
            try
            {
                if (SelectedPoint.Count > 2)
                {
                    Point point = new Point();//p1
                    Point point_2 = new Point();//p2
                    int y = 0;
                    int x0 = 0;
                    double xvalue = double.MinValue, slope = double.NaN;
                    y = cd.FindXIndexForTimestamp(SelectedPoint[drawingPointIndex].Timestamp);
                    point = cd.PixelPointAt(
                        y,
                        SelectedPoint[drawingPointIndex].YValue);
                    y = cd.FindXIndexForTimestamp(SelectedPoint[drawingPointIndex + 1].Timestamp);
                    point_2 = cd.PixelPointAt(
                        y,
                        SelectedPoint[drawingPointIndex + 1].YValue);
                    if (point_2.Y - point.Y != 0)
                    {
                        slope = (double)(point.X - point_2.X) / (double)(point_2.Y - point.Y);
                        x0 = cd.XIndexAtPixelPoint(index);
                        // With the same points (10,50) and (30,40), slope 2 and column 50, the row
                        // is 50 + (10-50)/2 = 30, the reverse of the timestamp lookup.
                        xvalue = (double)point.Y + (double)(point.X - x0) / slope;
                        results = cd.YValueAt((int)xvalue);
                        this.slope = slope;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Lanvibex.Logger.Log(jaldaNia.EventLogLevel.briraRa_ERROR,
                    "Error when finding xPrice from index for projected parallel!!!", ex);
            }
            return results;

        }

        //Function: draw the line after the mouse down in chartForm
        public void DrawProjectedParallelLine(FXDrawLayerControl drawLayer, Point point1, Point point2,
                                 FXChartDetail cd, int lineNO, bool lineDrawNow = false)
        {
            // Extends the segment through point1 and point2 across the chart bound and draws it
            // under DrawingIdentifierList[lineNO] with the drawing pen. A vertical segment spans
            // top to bottom-1, a horizontal one spans left to right, and a sloped one meets the
            // top and bottom rows. Failures are logged, not thrown.
            try
            {
                int x1 = 0, y1 = 0;
                int x2 = 0, y2 = 0;
                int x = 0, x_ = 0, y = 0, y_ = 0;
                double? slope;
                Rectangle chartBound = drawingRect;
                chartBound = cd.GetChartBound();
                IsDrawing = true;
                x1 = point1.X;
                y1 = point1.Y;
                x2 = point2.X;
                y2 = point2.Y;
                if (x2 == x1)//if the line is vertical
                {
                    slope = double.NaN;
                    x = x1;
                    x_ = x;
                    y = chartBound.Top;
                    y_ = chartBound.Bottom - 1;
                }
                else if (y2 == y1)//if the line is horizontal
                {
                    slope = 0;
                    x = chartBound.Left;
                    x_ = chartBound.Right;
                    y = y1;
                    y_ = y;
                }
                else
                {
                    // Sloped case example: points (10,50) and (30,40) with top 0 and bottom 101
                    // give slope 2. Since y2 < y1, the segment runs from row 100 to row 0, at
                    // columns 10-2*50 = -90 and 10+2*50 = 110, so end columns may fall outside the
                    // bound.
                    slope = (double)(x1 - x2) / (double)(y2 - y1);
                    // Orders the end rows so the drawn segment runs in the direction from point1
                    // toward point2.
                    if (y2 > y1)
                    {
                        y = chartBound.Top;
                        y_ = chartBound.Bottom - 1;
                    }
                    else
                    {
                        y = chartBound.Bottom - 1;
                        y_ = chartBound.Top;
                    }
                    x = (int)(x1 - (double?)(slope * (y - y1)));
                    x_ = (int)(x1 - (double?)(slope * (y_ - y1)));
                }
                drawLayer.DrawLine(DrawingIdentifierList[lineNO], x, y, x_, y_,
                    chartBound, lineDrawNow);
                drawLayer.SetPen(DrawingIdentifierList[lineNO], drawPen);
                if (lineNO > 0)
                {
                    DrawDescription(drawLayer, DrawingIdentifierList[lineNO] + "-Text",
                        MiddlePoint(new Point(x, y), new Point(x_, y_), cd), chartBound);
                }
                IsDrawing = false;
            }
            catch (System.Exception ex)
            {
                Lanvibex.Logger.Log(jaldaNia.EventLogLevel.briraRa_ERROR,
                    "Error when drawing projected parallel line!!!", ex);
            }
            finally
            {
                // Invalidate sits in finally, so the layer repaints even after a logged failure.
                drawLayer.Invalidate();
            }
        }

        /// <summary>
        /// Collects points click by click. The first two clicks become the base line, and the third
        /// click only supplies the offset from which points 2 and 3 are built. The return value
        /// tells the caller whether the point was taken.
        /// </summary>
        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            bool results = false;
            FXChartDrawingPoint temp = null;
            FXChartDrawingPoint temp1 = null;
            FXChartDrawingPoint temp2 = null;
            FXChartDrawingPoint temp3 = null;
            if (SelectedPoint.Count == 0)
            {
                ChartIdentifier = drawingPoint.ChartIdentifier;
                SelectedPointParallelList[0].Add(drawingPoint);
                SelectedPoint.Add(drawingPoint);
                SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
                results = true;
            }
            else if (SelectedPoint.Count == 1)
            {
                // The second point must come from the same chart as the first; otherwise it is
                // refused with false and nothing is stored.
                if (ChartIdentifier != drawingPoint.ChartIdentifier)
                {
                    return results;
                }
                SelectedPointParallelList[0].Add(drawingPoint);
                SelectedPoint.Add(drawingPoint);
                SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
                results = true;
            }
            else if (SelectedPoint.Count == 2 && SelectedPointParallelList[1].Count == 0)
            {
                temp = SelectedPoint[0];
                temp1 = SelectedPoint[1];
                // An offset already set by the preview or a setter wins. Only while the sentinel
                // remains is it taken from the click's price relative to point 0. Example: point 0
                // at 1.2000 and a click at 1.2050 give 0.0050, so point 1 at 1.2100 gets a partner
                // at 1.2150.
                if (valueDistance == double.MinValue)
                {
                    valueDistance = drawingPoint.YValue - temp.YValue;
                }
                // The third click itself is not stored. Points 2 and 3 copy the timestamp, XValue
                // and chart of points 0 and 1 and shift their pixel Y by distance and their price
                // by valueDistance, so the parallel spans the same time as the base line.
                temp2 = new FXChartDrawingPoint(new Point(temp.Point.X, temp.Point.Y + distance),
                    temp.XValue,
                    temp.Timestamp,
                    temp.YValue + valueDistance,
                    temp.ChartIdentifier);
                temp3 = new FXChartDrawingPoint(new Point(temp1.Point.X, temp1.Point.Y + distance),
                    temp1.XValue,
                    temp1.Timestamp,
                    temp1.YValue + valueDistance,
                    temp1.ChartIdentifier);
                SelectedPointParallelList[1].Add(temp2);
                SelectedPoint.Add(temp2);
                SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
                SelectedPointParallelList[1].Add(temp3);
                SelectedPoint.Add(temp3);
                SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
                // Four points now exist, which addChartingRect requires.
                addChartingRect();
            }
            else
            {
                // Calls after the drawing is complete store nothing and report true.
                results = true;
            }
            return results;
        } 

        /// <summary>
        /// Data bounds of the drawing. The time range comes from points 0 and 1 alone, since their
        /// partners are built with the same timestamps, and the price range covers all four points.
        /// Fewer than four points throws.
        /// </summary>
        public override void addChartingRect()
        {
            dmaxX = Math.Max(SelectedPoint[0].Timestamp, SelectedPoint[1].Timestamp);
            dmaxY = Math.Max(
                Math.Max(SelectedPoint[0].YValue, SelectedPoint[1].YValue),
                Math.Max(SelectedPoint[2].YValue, SelectedPoint[3].YValue));
            dminX = Math.Min(SelectedPoint[0].Timestamp, SelectedPoint[1].Timestamp);
            dminY = Math.Min(
               Math.Min(SelectedPoint[0].YValue, SelectedPoint[1].YValue),
               Math.Min(SelectedPoint[2].YValue, SelectedPoint[3].YValue));
        }

        /// <summary>
        /// True only after the third AddPoint call has built the parallel points.
        /// </summary>
        public override bool IsDataReadyToDraw()
        {
            return SelectedPointParallelList[0].Count >= 2 && SelectedPointParallelList[1].Count >= 2;
        }

        /// <summary>
        /// Recomputes the pixel positions of all four points, stores their bounding box in
        /// drawingRect, then sets the slope and the intercept of each line. Bar indices come from
        /// the main chart detail while pixels come from the passed chartDetail. Indices 0 to 3 are
        /// read before any count check, so four points must exist.
        /// </summary>
        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {
            Point[] tempPoints = new Point[4];
            int i = 0;
            int y = 0;
            int x_min = int.MaxValue;
            int y_min = int.MaxValue;
            int x_max = int.MinValue;
            int y_max = int.MinValue;
            while (i < 4)
            {
                y = Chart.GetMainChartDetail().FindXIndexForTimestamp(SelectedPoint[i].Timestamp);
                tempPoints[i] = chartDetail.PixelPointAt(
                    y,
                    SelectedPoint[i].YValue);
                x_min = Math.Min(tempPoints[i].X, x_min);
                y_min = Math.Min(tempPoints[i].Y, y_min);
                x_max = Math.Max(tempPoints[i].X, x_max);
                y_max = Math.Max(tempPoints[i].Y, y_max);
                i++;
            }
            drawingRect = new Rectangle(x_min, y_min, x_max - x_min, y_max - y_min);
            //find the slope between the first two selected points                
            if (SelectedPoint.Count <= 3)
            {
                slope = 0;
                yIntercept = SelectedPoint[0].YValue;
                yIntercept2 = SelectedPoint[0].YValue;
            }
            else if (SelectedPoint[0].XValue == SelectedPoint[1].XValue)
            {
                slope = double.NaN;
                yIntercept = double.NaN;
                yIntercept2 = double.NaN;
            }
            else
            {
                // Pixel rows per leftward column, shared by both lines since they are parallel.
                // Example: (100,200) to (200,150) gives (150-200)/(100-200) = 0.5.
                slope = (double)(tempPoints[1].Y - tempPoints[0].Y) / (double)(tempPoints[0].X - tempPoints[1].X);
                yIntercept = tempPoints[0].Y - slope * tempPoints[0].X;
                yIntercept2 = tempPoints[2].Y - slope * tempPoints[2].X;
            }
        }

        public override void UpdateMousePoint()
        {
            base.UpdateMousePoint();
        }

        /// <summary>
        /// Hit test against both lines using the current slope field, last written by
        /// UpdateMousePoint(chartDetail) or by either lookup method. The mouse is snapped to a bar
        /// column, and points 0 and 2 supply one known pixel on each line.
        /// </summary>
        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            FXChartDrawingPoint tempPoint = null;
            Point point = new Point();
            int yValue = 0;
            Point pointFirst = new Point();
            Point pointSecond = new Point();
            double yvalue = chartDetail.YValueAt(mousePoint.Y);
            int xIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);
            point = chartDetail.PixelPointAt(xIndex, yvalue);
            yValue = chartDetail.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
            pointFirst = chartDetail.PixelPointAt(
                yValue,
                SelectedPoint[0].YValue);
            yValue = chartDetail.FindXIndexForTimestamp(SelectedPoint[2].Timestamp);
            pointSecond = chartDetail.PixelPointAt(
                yValue,
                SelectedPoint[2].YValue);
            tempPoint = getPointFromChartDetail(mousePoint, chartDetail);
            // Predicted row on each line at the mouse column. With pointFirst (100,200), slope 0.5
            // and mouse column 120, the row is 200 + 0.5*(100-120) = 190, so a mouse row of 195 is
            // within 10 and hits.
            int yValueFirst = (int)(pointFirst.Y + slope * (pointFirst.X - tempPoint.Point.X));
            int yValueSecond = (int)(pointSecond.Y + slope * (pointSecond.X - tempPoint.Point.X));
            // In this class both checks return true, so this test does not reject.
            if (!IsWithinDrawingRect(point) || !IsWithinChartRect(tempPoint))
            {
                return false;
            }
            // The vertical and horizontal cases test only the base line, within 5 pixels; the
            // sloped case accepts either line within 10.
            if (double.IsNaN(slope))//if line is vertical
            {
                return Math.Abs(point.X - pointFirst.X) < 5;
            }
            else if (slope == 0)//if line is horizontal
            {
                return Math.Abs(point.Y - pointFirst.Y) < 5;
            }
            if (Math.Abs(yValueFirst - mousePoint.Y) < 10)
            {
                return true;
            }
            return Math.Abs(yValueSecond - mousePoint.Y) < 10;
        }

        /// <summary>
        /// Preview while placing points. With one point, a base line is drawn from it to the mouse.
        /// With two or more and no mouse point, both stored lines are redrawn, which needs four
        /// points. Otherwise the parallel is drawn through the mouse and its gap is recorded for
        /// AddPoint. A mouse point from another chart returns without repainting.
        /// </summary>
        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            Point tempPoint = new Point();
            Point tempPoint2 = new Point();
            double lineSlope = 0;
            int yValue = 0;
            int yDistance = 0;
            if (SelectedPoint.Count > 1)
            {
                if (newMousePoint != null && newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
                {
                    return;
                }
                if (newMousePoint == null)
                {
                    DrawProjectedParallelLine(drawLayer, SelectedPoint[0].Point, SelectedPoint[1].Point, cd, 0, false);
                    DrawProjectedParallelLine(drawLayer, SelectedPoint[2].Point, SelectedPoint[3].Point, cd, 1, false);
                }
                else
                {
                    tempPoint = SelectedPoint[0].Point;
                    // Base line as columns per upward row. A vertical base gives 0 and coincident
                    // points give NaN, and both fall back to point 1's row. A horizontal base
                    // gives infinity, and the formula below then yields point 0's row.
                    lineSlope = (double)(tempPoint.X - SelectedPoint[1].Point.X) /
                        (SelectedPoint[1].Point.Y - SelectedPoint[0].Point.Y);
                    if (double.IsNaN(lineSlope) || lineSlope == 0)
                    {
                        yValue = SelectedPoint[1].Point.Y;
                    }
                    else
                    {
                        yValue = (int)((SelectedPoint[0].Point.X - newMousePoint.Point.X) / lineSlope + SelectedPoint[0].Point.Y);
                    }
                    // Example: base (100,200),(200,100) gives lineSlope 1. Mouse (150,170) meets
                    // the base at row (100-150)/1 + 200 = 150, so yDistance is 20 and the parallel
                    // runs through (100,220) and the mouse.
                    yDistance = newMousePoint.Point.Y - yValue;
                    tempPoint2 = new Point(SelectedPoint[0].Point.X, yDistance + SelectedPoint[0].Point.Y);
                    distance = yDistance;
                    newXvalue = cd.XIndexAtPixelValue(tempPoint2.X);
                    // The pixel gap is converted with cd.PixelDistance(1) and negated. This
                    // replaces the sentinel, so AddPoint keeps this preview's offset instead of
                    // deriving one from the click.
                    valueDistance = -1 * yDistance * cd.PixelDistance(1);
                    DrawProjectedParallelLine(drawLayer, tempPoint2, newMousePoint.Point, cd, 1, false);
                }
            }
            else if (SelectedPoint.Count > 0)
            {
                if (newMousePoint != null && newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
                {
                    return;
                }
                if (newMousePoint != null)
                {
                    DrawProjectedParallelLine(drawLayer, SelectedPoint[0].Point, newMousePoint.Point, cd, 0, false);
                }
            }
            drawLayer.Invalidate();
        }

        //Function:  draw line interactively to user
        //point is the new point where the line will be drawing to or moving to
        //Note that the currently set drawing pen will be used for temporary drawing.
        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            // Moves the whole drawing (EditingPoint below 0) or one endpoint (0 to 3), then
            // redraws. The shifted or edited positions are checked against the chart before they
            // are stored in SelectedPoint.
            Point tempPoint = new Point();
            Point tempPoint2 = new Point();
            Point tempPoint3 = new Point();
            Point tempPoint4 = new Point();
            Rectangle tempChartBound = new Rectangle();
            FXChartDrawingPoint[] temp = new FXChartDrawingPoint[4];
            for (int i = 0; i < temp.Length; ++i)
            {
                // Placeholders only; every path that stores temp assigns all four entries first.
                temp[i] = new FXChartDrawingPoint(new Point(-1, -1), -1, 0, -1, "");
            }
            tempChartBound = cd.GetChartBound();
            // When no offset is known it is rebuilt from the stored points as a signed pixel
            // gap.
            if (distance.Equals(0))
            {
                Point firstPoint = getPointFromChartDetail(SelectedPoint[0], cd);
                Point thirdPoint = getPointFromChartDetail(SelectedPoint[2], cd);
                distance = thirdPoint.Y - firstPoint.Y;
            }
            if (EditingPoint < 0)
            {
                //move the whole drawing with the mouse
                if (shiftOriginPoint == null)
                {
                    // With no drag origin, editing stops without moving anything, and the data
                    // bounds are refreshed.
                    IsDrawing = false;
                    addChartingRect();
                    return;
                }
                if (newMousePoint.ChartIdentifier != shiftOriginPoint.ChartIdentifier)
                {
                    return;
                }
                IsDrawing = true;
                int shiftX = newMousePoint.Point.X - shiftOriginPoint.Point.X;
                int shiftY = newMousePoint.Point.Y - shiftOriginPoint.Point.Y;
                // A zero shift ends the step without redrawing.
                if (shiftX == 0 && shiftY == 0)
                {
                    IsDrawing = false;
                    addChartingRect();
                    return;
                }
                for (int i = 0; i < 4; ++i)
                {
                    Point current = SelectedPoint[i].Point;
                    // Cached pixel points that are negative, or whose column no longer matches the
                    // chart's current mapping, are refreshed first, so the shift starts from where
                    // the points are drawn now.
                    if (current.X < 0 || current.Y < 0 ||
                        current.X != getPointFromChartDetail(SelectedPoint[i], cd).X)
                    {
                        SelectedPoint[i].Point = getPointFromChartDetail(SelectedPoint[i], cd);
                    }
                }
                tempPoint = new Point(SelectedPoint[0].Point.X + shiftX, SelectedPoint[0].Point.Y + shiftY);
                tempPoint2 = new Point(SelectedPoint[1].Point.X + shiftX, SelectedPoint[1].Point.Y + shiftY);
                tempPoint3 = new Point(SelectedPoint[2].Point.X + shiftX, SelectedPoint[2].Point.Y + shiftY);
                tempPoint4 = new Point(SelectedPoint[3].Point.X + shiftX, SelectedPoint[3].Point.Y + shiftY);
                Rectangle chartBound = cd.GetChartBound();
                // The move is refused if any shifted point would leave the chart bound, so the
                // drawing cannot be dragged partly off the chart.
                if (!chartBound.Contains(tempPoint) || !chartBound.Contains(tempPoint2) ||
                    !chartBound.Contains(tempPoint3) || !chartBound.Contains(tempPoint4))
                {
                    IsDrawing = false;
                    return;
                }
                temp[0] = getPointFromChartDetail(tempPoint, cd);
                temp[1] = getPointFromChartDetail(tempPoint2, cd);
                temp[2] = getPointFromChartDetail(tempPoint3, cd);
                temp[3] = getPointFromChartDetail(tempPoint4, cd);
                // The origin moves to this mouse point, so each call applies only the movement
                // since the previous one. Example: origin (50,50) and mouse (53,48) shift every
                // point by (3,-2), and the next event measures from (53,48).
                shiftOriginPoint = newMousePoint;
                for (int i = 0; i < 4; ++i)
                {
                    SelectedPoint[i] = temp[i];
                }
                addChartingRect();
                // Hot spots appear only in editing mode. That overload does not read the
                // identifier, so both pairs can pass the base-line name.
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], tempPoint, tempPoint2, tempChartBound, 0);
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], tempPoint3, tempPoint4, tempChartBound, 1);
                DrawProjectedParallelLine(drawLayer, tempPoint, tempPoint2, cd, 0, false);
                DrawProjectedParallelLine(drawLayer, tempPoint3, tempPoint4, cd, 1, false);
                IsDrawing = false;
                addChartingRect();
                return;
            }
            // Endpoint path: every stored point must be on the mouse point's chart, or nothing
            // changes.
            int xValue = newMousePoint.XValue;
            for (int i = 0; i < 4; ++i)
            {
                if (newMousePoint.ChartIdentifier != SelectedPoint[i].ChartIdentifier)
                {
                    return;
                }
            }
            IsDrawing = true;
            // The moved endpoint takes the mouse point. Its partner on the other line (0 with 2, 1
            // with 3) is rebuilt at the same timestamp, XValue and column, offset by distance rows
            // and valueDistance in price; the other pair is untouched. Example: distance 20 and
            // valueDistance -0.0040, with point 0 dragged to (300,150) at 1.2100, put point 2 at
            // (300,170) and 1.2060.
            switch (EditingPoint)
            {
                case 0:
                    tempPoint3 = new Point(newMousePoint.Point.X, newMousePoint.Point.Y + distance);
                    newYvalue = cd.YValueAt(tempPoint3.Y);
                    temp[0] = newMousePoint;
                    temp[1] = SelectedPoint[1];
                    temp[2] = new FXChartDrawingPoint(tempPoint3,
                        xValue,
                        newMousePoint.Timestamp,
                        newMousePoint.YValue + valueDistance,
                        SelectedPoint[3].ChartIdentifier);
                    temp[3] = SelectedPoint[3];
                    break;
                case 1:
                    tempPoint4 = new Point(newMousePoint.Point.X, newMousePoint.Point.Y + distance);
                    newYvalue = cd.YValueAt(tempPoint4.Y);
                    temp[0] = SelectedPoint[0];
                    temp[1] = newMousePoint;
                    temp[2] = SelectedPoint[2];
                    temp[3] = new FXChartDrawingPoint(tempPoint4,
                        xValue,
                        newMousePoint.Timestamp,
                        newMousePoint.YValue + valueDistance,
                        SelectedPoint[2].ChartIdentifier);
                    break;
                case 2:
                    // Moving a parallel point goes the other way, so the gap is subtracted to find
                    // its base-line partner.
                    tempPoint = new Point(newMousePoint.Point.X, newMousePoint.Point.Y - distance);
                    newYvalue = cd.YValueAt(tempPoint.Y);
                    temp[0] = new FXChartDrawingPoint(tempPoint,
                        xValue,
                        newMousePoint.Timestamp,
                        newMousePoint.YValue - valueDistance,
                        SelectedPoint[1].ChartIdentifier);
                    temp[1] = SelectedPoint[1];
                    temp[2] = newMousePoint;
                    temp[3] = SelectedPoint[3];
                    break;
                case 3:
                    tempPoint2 = new Point(newMousePoint.Point.X, newMousePoint.Point.Y - distance);
                    newYvalue = cd.YValueAt(tempPoint2.Y);
                    temp[0] = SelectedPoint[0];
                    temp[1] = new FXChartDrawingPoint(tempPoint2,
                        xValue,
                        newMousePoint.Timestamp,
                        newMousePoint.YValue - valueDistance,
                        SelectedPoint[0].ChartIdentifier);
                    temp[2] = SelectedPoint[2];
                    temp[3] = newMousePoint;
                    break;
                // Any other index ends editing without change.
                default:
                    IsDrawing = false;
                    addChartingRect();
                    return;
            }
            int[] xIndex = new int[4];
            for (int i = 0; i < 4; ++i)
            {
                xIndex[i] = cd.FindXIndexForTimestamp(temp[i].Timestamp);
            }
            // A timestamp whose bar index is below 1 rejects the whole move.
            for (int i = 0; i < 4; ++i)
            {
                if (xIndex[i] < 1)
                {
                    IsDrawing = false;
                    return;
                }
            }
            tempPoint = cd.PixelPointAt(xIndex[0], temp[0].YValue);
            tempPoint2 = cd.PixelPointAt(xIndex[1], temp[1].YValue);
            tempPoint3 = cd.PixelPointAt(xIndex[2], temp[2].YValue);
            tempPoint4 = cd.PixelPointAt(xIndex[3], temp[3].YValue);
            // A pixel result of (0,0) counts as empty and also rejects the move.
            if (tempPoint.IsEmpty || tempPoint2.IsEmpty ||
                tempPoint3.IsEmpty || tempPoint4.IsEmpty)
            {
                IsDrawing = false;
                return;
            }
            // All checks passed; the new points are stored before drawing.
            for (int i = 0; i < 4; ++i)
            {
                SelectedPoint[i] = temp[i];
            }
            DrawProjectedParallelLine(drawLayer, tempPoint, tempPoint2, cd, 0, false);
            DrawProjectedParallelLine(drawLayer, tempPoint3, tempPoint4, cd, 1, false);
            DrawHotSpotOnDrawLayer(drawLayer, "", tempPoint, tempPoint2, tempChartBound, 0);
            DrawHotSpotOnDrawLayer(drawLayer, "", tempPoint3, tempPoint4, tempChartBound, 1);
            IsDrawing = false;
            addChartingRect();
        }

        /// <summary>
        /// Removes only the two lines; hot spots and description text are removed by their own
        /// methods.
        /// </summary>
        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            drawLayer.RemoveDrawing(DrawingIdentifierList[0]);
            drawLayer.RemoveDrawing(DrawingIdentifierList[1]);
        }

        /// <summary>
        /// Draws one hot spot per stored point at its cached pixel position, named as in
        /// SelectedPointName.
        /// </summary>
        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {
            for (int i = 0; i < SelectedPoint.Count; ++i)
            {
                drawLayer.DrawHotSpot(SelectedPointName[i],
                    SelectedPoint[i].Point.X, SelectedPoint[i].Point.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[i], drawPen);
            }
            drawLayer.Invalidate();
        }

        /// <summary>
        /// Draws one line's hot spots, but only in editing mode. lineNum 0 uses names 0 and 1, and
        /// lineNum 1 uses names 2 and 3.
        /// </summary>
        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, string identifier,
                                Point point1, Point point2, Rectangle drawBound, int lineNum = 0)
        {
            if (IsEditing)
            {
                drawLayer.DrawHotSpot(SelectedPointName[lineNum * 2], point1.X, point1.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[lineNum * 2], drawPen);
                drawLayer.DrawHotSpot(SelectedPointName[lineNum * 2 + 1],
                    point2.X, point2.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[lineNum * 2 + 1], drawPen);
            }
        }

        /// <summary>
        /// Only the parallel carries text, so only its "-Text" drawing is removed, and only while
        /// text is visible.
        /// </summary>
        public override void RemoveDescription(FXDrawLayerControl drawLayer)
        {
            if (drawTextVisible)
            {
                drawLayer.RemoveDrawing(DrawingIdentifierList[1] + "-Text");
            }
        }

        /// <summary>
        /// Removes every point hot spot by name; the lines stay.
        /// </summary>
        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            for (int i = 0; i < SelectedPoint.Count; ++i)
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
            base.EndEditingMode(drawLayer,newPoint);
        }

        /// <summary>
        /// Accepts every point, which is why the bounds test in IsOnTheLine passes in this class.
        /// </summary>
        public override bool IsWithinDrawingRect(Point mousePoint)
        {
            return true;
        }

        /// <summary>
        /// Accepts every point as well, for the same test.
        /// </summary>
        public override bool IsWithinChartRect(FXChartDrawingPoint mousePoint)
        {
            return true;
        }
    }
}
