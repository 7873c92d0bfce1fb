/*
 * Draws a fan: a base trend line between two chosen chart points, plus one extra line per level
 * ratio. Each level line runs from the first point to the second point's x, at a height moved from
 * the second point toward the first by that ratio of their vertical gap. A level is stored across
 * parallel lists: ratio, label, pen, layer name and stored end points. Level k of the ratio list
 * lines up with entry k+1 of the name and point lists, and entry 0 is the base line. AddPoint
 * collects the two points, then the draw and edit methods rebuild every layer item through
 * DrawFanLine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using jaldaNia;
using zalviVo.Themes;
using zalviVo.Drawing;
using zalviVo.ChartDetail;

namespace zalviVo.ChartDrawing
{
    class FXChartDrawingFanLine : FXChartDrawing
    {
        int lines = 0;

        /// <summary>
        /// Theme used for the starting colour only when no chart is set, as in the restoring
        /// constructor.
        /// </summary>
        FXChartStyle.StyleTheme theme = FXChartStyle.StyleTheme.DEFAULT;
        /// <summary>
        /// Level ratios; a level's entries in strgap and pengap share its index here.
        /// </summary>
        public List<double> gap = new List<double>();
        public List<string> strgap = new List<string>();
        public List<Pen> pengap = new List<Pen>();

        /// <summary>
        /// Entry 0 holds the base line's points as AddPoint receives them; entry k holds the chart
        /// points of level k's two ends, refreshed by DrawFanLine and read by the Find methods.
        /// </summary>
        private List<List<FXChartDrawingPoint>> selectedPointFanList = null;
        public List<List<FXChartDrawingPoint>> SelectedPointFanList
        {
            get { return selectedPointFanList; }
            protected set { selectedPointFanList = value; }
        }

        /// <summary>
        /// Layer names: entry 0 is the base line, entry k is level k. Labels use the same name plus
        /// "-Text", so this list always has one more entry than gap.
        /// </summary>
        private List<string> drawingIdentifierList = null;
        public List<string> DrawingIdentifierList
        {
            get { return drawingIdentifierList; }
            protected set { drawingIdentifierList = value; }
        }

        public FXChartDrawingFanLine(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            Chart = chart;
            PrepareData();
        }

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingFanLine(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            this.theme = theme;
            PrepareData();
        }

        public FXChartDrawingFanLine(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        /// <summary>
        /// Level ratios a new drawing starts with.
        /// </summary>
        private static readonly double[] DefaultLevels = { 0.382, 0.5, 0.618 };

        /// <summary>
        /// Chart may still be null here (restoring constructor), so the pen colour falls back to
        /// the theme field. The base entries of both lists must exist before AddLevel appends the
        /// default levels after them.
        /// </summary>
        private void PrepareData()
        {
            DrawingIdentifier = DrawingIdentifier + "-FanLine";
            SetToolTip("Fan Line\n");
            SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));

            Color clPen = FXChartStyle.ColorForKey(Chart != null ? Chart.Theme : theme, "FgColor");
            SetTextColor(clPen);
            SetTextAngle(0);
            SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);
            SetPen(clPen, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);

            DrawingIdentifierList = new List<string>() { DrawingIdentifier };
            SelectedPointFanList = new List<List<FXChartDrawingPoint>>() { new List<FXChartDrawingPoint>() };
            foreach (double level in DefaultLevels)
            {
                AddLevel(level);
            }
        }

        /// <summary>
        /// Appends a level with its label (the ratio in percent), pen, layer name and point list.
        /// </summary>
        private void AddLevel(double level)
        {
            // The label is the ratio in percent with one decimal, e.g. 0.382 gives "38.2".
            gap.Add(level);
            strgap.Add((level * 100).ToString("0.0"));
            // Each level gets its own copy of the current pen, so later per-level colour or width
            // changes do not touch the base line.
            pengap.Add((Pen)drawPen.Clone());
            // The suffix is the new level count, so the levels are named "-1", "-2", ... in order.
            DrawingIdentifierList.Add(DrawingIdentifier + "-" + gap.Count);
            SelectedPointFanList.Add(new List<FXChartDrawingPoint>());
        }

        /// <summary>
        /// Sets the number of levels: extra levels are removed from the layer, new ones start at
        /// ratio 0. False for a negative count.
        /// </summary>
        public bool GapSetting(FXDrawLayerControl drawLayer, int levels)
        {
            if (levels < 0)
            {
                return false;
            }

            // Trims from the end. i is the last level's index in the name and point lists, and i -
            // 1 is its index in the ratio lists. Example: 3 levels cut to 1 removes name entries 3
            // then 2, with their lines and labels on the layer.
            while (gap.Count > levels)
            {
                int i = gap.Count;
                drawLayer.RemoveDrawing(DrawingIdentifierList[i]);
                drawLayer.RemoveDrawing(DrawingIdentifierList[i] + "-Text");
                gap.RemoveAt(i - 1);
                strgap.RemoveAt(i - 1);
                pengap.RemoveAt(i - 1);
                DrawingIdentifierList.RemoveAt(i);
                SelectedPointFanList.RemoveAt(i);
            }

            // A new level at ratio 0 draws on top of the second point's height and is labelled
            // "0.0".
            while (gap.Count < levels)
            {
                AddLevel(0d);
            }

            return true;
        }

        public override bool SetObjectName(FXDrawLayerControl drawLayer, string object_name)
        {
            bool res = false;
            // Takes the text after the current object name, splits it on '-' and drops the first
            // piece. The remaining pieces become the suffix of the new identifier. E.g. if that
            // text is "1-FanLine", the new identifier is object_name + "-FanLine".
            string[] words = DrawingIdentifier.Substring((ObjectName).Length).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 1)
            {
                DrawingIdentifier = object_name;
                for (int pos = 1; pos < words.Length; pos++)
                {
                    DrawingIdentifier += "-" + words[pos];
                }
                // Each layer rename reads the old name from DrawingIdentifierList before that
                // entry is overwritten, so hot spots and labels are renamed before the base and
                // level names are replaced.
                for (int i = 0; i < SelectedPoint.Count; i++)
                {
                    drawLayer.ChangeDrawingName(DrawingIdentifierList[0] + "P:" + i, DrawingIdentifier + "P:" + i);
                    SelectedPointName[i] = DrawingIdentifier + "P:" + i;
                }
                drawLayer.ChangeDrawingName((DrawingIdentifierList[0] + "-Text"), (DrawingIdentifier + "-Text"));
                for (int i = 1; i <= gap.Count - 2; i++)
                {
                    drawLayer.ChangeDrawingName((DrawingIdentifierList[i] + "-Text"), (DrawingIdentifier + "-" + i + "-Text"));
                }
                drawLayer.ChangeDrawingName(DrawingIdentifierList[0], DrawingIdentifier);
                DrawingIdentifierList[0] = DrawingIdentifier;
                for (int i = 1; i <= gap.Count - 2; i++)
                {
                    drawLayer.ChangeDrawingName(DrawingIdentifierList[i], DrawingIdentifier + "-" + i);
                    DrawingIdentifierList[i] = DrawingIdentifier + "-" + i;
                }
                res = true;
            }
            return res;
        }

        public override void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible)
        {
            SetDrawingHidden(visible);
            SetTextHidden(visible);
            SetSelectable(visible);
            // Covers the base line and every level (gap.Count + 1 names); hot spots only exist for
            // indexes below the number of selected points.
            for (int i = 0; i <= gap.Count; i++)
            {
                drawLayer.SetVisible(DrawingIdentifierList[i], visible);
                if (i < SelectedPointName.Count)
                {
                    drawLayer.SetVisible(SelectedPointName[i], visible);
                }
            }
        }

        public override void SetDrawingValid(FXDrawLayerControl drawLayer, bool valid)
        {
            IsPointValid = valid;
            for (int index = 0; index <= gap.Count; index++)
            {
                drawLayer.SetValid(DrawingIdentifierList[index], valid);
                if (index < SelectedPointName.Count)
                {
                    drawLayer.SetValid(SelectedPointName[index], valid);
                }
            }
        }

        public override bool IsDataReadyToDraw()
        {
            // True as soon as AddPoint has stored the first point, so a preview can start before
            // the second click.
            return SelectedPointFanList[0].Count >= 1;
        }
        /// <summary>
        /// level indexes pengap, so 0 is the first fan level, not the base line; an index outside
        /// the list throws.
        /// </summary>
        public void SetPenColor(Color clPen, int level)
        {
            pengap[level].Color = clPen;
        
        }

        public void SetPenWidth(int width, int level)
        {

            pengap[level].Width = (float)width;
        }

        public void SetPenStyle(FXChartEnumEx.ENUM_LINE_STYLE style, int level)
        {
            FXChartEnumEx.ENUM_LINE_STYLE enumStyle = style;
            switch (enumStyle)
            {
               
                case (FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASHDOTDOT):
                    {
                        pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                        break;
                    }
                case (FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASHDOT):
                    {
                        pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                        break;
                    }
                case (FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASH):
                    {
                        pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        break;
                    }
                case (FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID):
                    {
                        pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        break;
                    }
                case (FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DOT):
                    {
                        pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        break;
                    }
                // Any other style leaves the level's dash style unchanged.
                default:
                    {
                        return;
                    }
            }
        }

        public override long FindTimeStampFromPrice(double value, FXChartDetail cd, int line_index = 0)
        {
            // line_index picks an entry of SelectedPointFanList (0 = base line) and is capped at
            // 4.
            if (line_index > 4)
            {
                line_index = 4;
            }
            // long.MinValue is returned when there are fewer than two selected points, when the
            // chosen line is flat on screen, or when any step throws (for example if that entry
            // lacks two stored points).
            long timestamp = long.MinValue;
            double c;
            int xIndex1, xIndex2, yValue2, xValue;
            Point point1, point2;
            try
            {
                if (SelectedPoint.Count > 1)
                {
                    xIndex1 = cd.FindXIndexForTimestamp(SelectedPointFanList[line_index][0].Timestamp);
                    point1 = cd.PixelPointAt(xIndex1, SelectedPointFanList[line_index][0].YValue);
                    xIndex2 = cd.FindXIndexForTimestamp(SelectedPointFanList[line_index][1].Timestamp);
                    point2 = cd.PixelPointAt(xIndex2, SelectedPointFanList[line_index][1].YValue);
                    if (point2.Y - point1.Y != 0)
                    {
                        // c is the pixel x change per unit of y along the line, with the sign
                        // flipped. xValue = x1 - c * (y - y1) then returns x2 at y2. Example:
                        // (100,200) and (200,100) give c = 1, and y = 150 gives x = 150.
                        c = (double)(point1.X - point2.X) / (point2.Y - point1.Y);
                        yValue2 = cd.YValueAtPixelPoint(value);
                        xValue = (int)(point1.X - c * (yValue2 - point1.Y));
                        timestamp = cd.XValueAt(xValue);
                    }
                }
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when finding timestamp from price for fanline!!!", ex);
            }
            return timestamp;
        }

        public override double FindxPriceFromIndex(int index, FXChartDetail cd, int line_index = 0)
        {
            if (line_index > 4)
            {
                line_index = 4;
            }
            // double.MinValue signals the same failure cases as FindTimeStampFromPrice.
            double yValue = double.MinValue;
            double xDist;
            int xIndex1, xIndex2, xPixel, yPixel;
            Point point1, point2;
            try
            {
                if (SelectedPoint.Count > 1)
                {
                    xIndex1 = cd.FindXIndexForTimestamp(SelectedPointFanList[line_index][0].Timestamp);
                    point1 = cd.PixelPointAt(xIndex1, SelectedPointFanList[line_index][0].YValue);
                    xIndex2 = cd.FindXIndexForTimestamp(SelectedPointFanList[line_index][1].Timestamp);
                    point2 = cd.PixelPointAt(xIndex2, SelectedPointFanList[line_index][1].YValue);
                    if (point2.Y - point1.Y != 0)
                    {
                        xDist = (double)(point1.X - point2.X) / (point2.Y - point1.Y);
                        xPixel = cd.XIndexAtPixelPoint(index);
                        // Inverse of the timestamp case: y = y1 + (x1 - x) / xDist. With
                        // (100,200), (200,100) and x = 150 this gives y = 150.
                        yPixel = (int)(point1.Y + (point1.X - xPixel) / xDist);
                        yValue = cd.YValueAt(yPixel);
                    }
                }
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when finding xPrice from index for fanline!!!", ex);
            }
            return yValue;
        }

        public void DrawFanLine(FXDrawLayerControl drawLayer, Point point1, Point point2, FXChartDetail cd, bool lineDrawNow = false, bool fanDrawNow = false)
        {
            // The outer finally repaints the layer even when drawing fails and the inner catch
            // only logs the error.
            try
            {
                try
                {
                    if (SelectedPoint.Count > 0)
                    {
                        Rectangle rect = cd.GetChartBound();
                        float x;
                        float y;
                        int height = 0, width = 0;
                        int ya;
                        IsDrawing = true;
                        int x1 = point1.X;
                        int y1 = point1.Y;
                        int x2 = point2.X;
                        int y2 = point2.Y;
                        double? xDist;
                        if (x2 == x1)
                        {
                            xDist = new Double?(Double.NaN);
                        }
                        else if (y2 == y1)
                        {
                            xDist = new Double?(0d);
                        }
                        else
                        {
                            // Sign follows y2 - y1, so it is zero or negative when the second
                            // point is at or above the first on screen.
                            xDist = new Double?((Double)(Math.Abs(x1 - x2)) / (y2 - y1));
                        }
                        for (int i = 1; i <= gap.Count; i++)
                        {
                            Double? dbDist = xDist;
                            // Both branches move ya from y2 back toward y1 by the ratio of the
                            // vertical gap. With y1 = 100, y2 = 40 and ratio 0.5, ya = 40 + 30 =
                            // 70. With y1 = 40, y2 = 100, ya = 100 - 30 = 70.
                            if (((dbDist.GetValueOrDefault() <= 0) && dbDist.HasValue) || ((Double)dbDist.GetValueOrDefault()==Double.NaN) && dbDist.HasValue)
                            {
                                ya = y2 + (int)(Math.Abs(y2 - y1) * gap[i - 1]);
                            }
                            else
                            {
                                ya = y2 - (int)(Math.Abs(y2 - y1) * gap[i - 1]);
                            }
                            drawLayer.DrawLine(DrawingIdentifierList[i], x1, y1, x2, ya, rect, fanDrawNow);
                            drawLayer.SetPen(DrawingIdentifierList[i], pengap[i - 1]);
                            // Level end points are converted through Chart rather than cd. They
                            // are stored only when both conversions succeed and the list is empty
                            // (first draw) or holds exactly two points (replaced).
                            FXChartDrawingPoint tp = Chart.GetChartPointAtMousePoint(new Point(x1, y1));
                            FXChartDrawingPoint lp = Chart.GetChartPointAtMousePoint(new Point(x2, ya));
                            if (SelectedPointFanList[i].Count == 0&&tp!=null&&lp!=null)
                            {
                                SelectedPointFanList[i].Add(tp);
                                SelectedPointFanList[i].Add(lp);
                            }
                            else if (SelectedPointFanList[i].Count == 2&&tp!=null&&lp!=null)
                            {
                                SelectedPointFanList[i][0] = tp;
                                SelectedPointFanList[i][1] = lp;
                            }
                            GetTextSize(ref width, ref height);
                            // The label sits 2 pixels right of the level's end, at the level's
                            // height.
                            x = x2 + 2;
                            y = ya;

                            if (drawTextVisible && IsVisible && IsPointValid)
                            {
                                drawLayer.DrawString(DrawingIdentifierList[i] + "-Text", x, y, strgap[i - 1], drawFont, drawBrush, drawFontFormat, rect, fanDrawNow);
                                drawLayer.SetTextFont(DrawingIdentifierList[i] + "-Text", drawFont);
                            }
                            else
                            {
                                drawLayer.RemoveDrawing(DrawingIdentifierList[i] + "-Text");
                            }
                        }
                        // The base line is drawn after the levels with the main pen, and its
                        // description goes at the midpoint of the two points.
                        drawLayer.DrawLine(DrawingIdentifierList[0], x1, y1, x2, y2, rect, lineDrawNow);
                        drawLayer.SetPen(DrawingIdentifierList[0], drawPen);
                        DrawDescription(drawLayer, DrawingIdentifierList[0] + "-Text", MiddlePoint(new Point(x1, y1), new Point(x2, y2), cd), rect);
                        IsDrawing = false;
                    }
                }
                catch (Exception ex)
                {
                    Lanvibex.Logger.Log(EventLogLevel.Error, "Error when drawing fanline!!!", ex);
                }
            }
            finally
            {
                drawLayer.Invalidate();
            }
        }

        /// <summary>
        /// Returns true when the point is accepted. A second point on a different chart is rejected
        /// with false. Once two points exist, further calls return true and store nothing.
        /// </summary>
        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            bool complete = false;
            if (SelectedPoint.Count == 0)
            {
                ChartIdentifier = drawingPoint.ChartIdentifier;
                SelectedPointFanList[0].Add(drawingPoint);
                SelectedPoint.Add(drawingPoint);
                // The name uses the count before adding, so the hot spots are "P:0" and "P:1".
                SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
                complete = true;
            }
            else if (SelectedPoint.Count == 1)
            {
                if (ChartIdentifier == drawingPoint.ChartIdentifier)
                {
                    SelectedPointFanList[0].Add(drawingPoint);
                    SelectedPoint.Add(drawingPoint);
                    SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
                    // Runs only once both ends exist.
                    addChartingRect();
                    complete = true;
                }
            }
            else
            {
                complete = true;
            }
            return complete;
        }
        /// <summary>
        /// Reads up to two selected points; with a single point the line is treated as flat.
        /// </summary>
        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {
            int xMin = int.MaxValue;
            int yMin = int.MaxValue;
            int xMax = int.MinValue;
            int yMax = int.MinValue;
            Point[] pt = new Point[2];
            for (int i = 0; i < 2 && i < SelectedPoint.Count; i++)
            {
                // The index comes from the main chart detail, while the pixel position uses the
                // detail passed in.
                int xIndex = Chart.GetMainChartDetail().FindXIndexForTimestamp(SelectedPoint[i].Timestamp);
                pt[i] = chartDetail.PixelPointAt(xIndex, SelectedPoint[i].YValue);
                xMin = Math.Min(pt[i].X, xMin);
                yMin = Math.Min(pt[i].Y, yMin);
                xMax = Math.Max(pt[i].X, xMax);
                yMax = Math.Max(pt[i].Y, yMax);
            }
            // Pixel bounding box of the points read, used by IsOnTheLine's rectangle test.
            drawingRect = new Rectangle(xMin, yMin, xMax - xMin, yMax - yMin);
            if (SelectedPoint.Count > 1)
            {
                if (SelectedPoint[0].XValue == SelectedPoint[1].XValue)
                {
                    slope = double.NaN;
                    yIntercept = double.NaN;
                    return;
                }
                // Screen y grows downward, so the sign is flipped to make a line rising on screen
                // positive. E.g. (100,200) to (200,100) gives slope (100 - 200) / (100 - 200) = 1.
                slope = (double)(pt[1].Y - pt[0].Y) / (double)(pt[0].X - pt[1].X);
                yIntercept = (double)(pt[0].Y - slope * pt[0].X);
            }
            else
            {
                slope = 0.0;
                // This intercept is a price, not a pixel, unlike the two-point case.
                yIntercept = SelectedPoint[0].YValue;
            }
        }

        public override void UpdateMousePoint()
        {
            base.UpdateMousePoint();
        }

        /// <summary>
        /// Tests only the base line from the first point and slope; the fan levels are not
        /// hit-tested. Needs at least one selected point.
        /// </summary>
        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            double mousePrice = chartDetail.YValueAt(mousePoint.Y);
            int mouseIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);
            Point mousePixel = chartDetail.PixelPointAt(mouseIndex, mousePrice);
            int xIndex = chartDetail.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
            Point scrPrice_1 = chartDetail.PixelPointAt(xIndex, SelectedPoint[0].YValue);
            FXChartDrawingPoint point = getPointFromChartDetail(mousePoint, chartDetail);
            // Expected pixel y at the mouse x, using the flipped slope: slope 1 through (100,200)
            // gives 150 at x = 150.
            int value = (int)(scrPrice_1.Y + slope * (scrPrice_1.X - point.Point.X));
            if (Double.IsNaN(slope))
            {
                if (IsWithinDrawingRect(mousePixel) && IsWithinChartRect(point))
                {
                    // Vertical and horizontal lines allow 5 pixels; sloped lines allow 10 pixels
                    // in y.
                    return Math.Abs(mousePixel.X - scrPrice_1.X) < 5;
                }
            }
            else if (slope == 0)
            {
                if (IsWithinDrawingRect(mousePixel) && IsWithinChartRect(point))
                {
                    return Math.Abs(mousePixel.Y - scrPrice_1.Y) < 5;
                }
            }
            else
            {
                if (IsWithinDrawingRect(mousePixel) && IsWithinChartRect(point))
                {
                    return Math.Abs(value - mousePoint.Y) < 10;
                }
            }
            return false;
        }

        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            Point p1;
            Point p2;
            if (SelectedPoint.Count <= 0)
            {
                IsDrawing = false;
            }
            else if (newMousePoint != null && newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
            {
                return;
            }
            else
            {
                IsDrawing = true;
                p1 = SelectedPoint[0].Point;
                // A null mouse point redraws between the two stored points, so two points must
                // already exist.
                if (newMousePoint == null)
                {
                    p2 = SelectedPoint[1].Point;
                }
                else
                {
                    p2 = newMousePoint.Point;
                }
                DrawFanLine(drawLayer, p1, p2, cd, false, false);
                IsDrawing = false;
            }
        }

        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            Point p1;
            Point p2;
            Rectangle rect = cd.GetChartBound();
            // A negative EditingPoint means the whole drawing is being dragged rather than one
            // end.
            if (EditingPoint < 0)
            {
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
                // Offset since the last drag event: origin (50,50) and mouse (60,45) shift both
                // ends by (10,-5).
                int w_gap = newMousePoint.Point.X - shiftOriginPoint.Point.X;
                int h_gap = newMousePoint.Point.Y - shiftOriginPoint.Point.Y;
                if (w_gap == 0 && h_gap == 0)
                {
                    IsDrawing = false;
                    return;
                }
                // Pixel positions that are negative or no longer match the chart's conversion are
                // recomputed before being shifted.
                if (SelectedPoint[0].Point.X < 0 || SelectedPoint[0].Point.Y < 0 || SelectedPoint[0].Point.X != getPointFromChartDetail(SelectedPoint[0], cd).X)
                {
                    SelectedPoint[0].Point = getPointFromChartDetail(SelectedPoint[0], cd);
                }
                p1 = SelectedPoint[0].Point;
                p1.X += w_gap;
                p1.Y += h_gap;
                if (SelectedPoint[1].Point.X < 0 || SelectedPoint[1].Point.Y < 0 || SelectedPoint[1].Point.X != getPointFromChartDetail(SelectedPoint[1], cd).X)
                {
                    SelectedPoint[1].Point = getPointFromChartDetail(SelectedPoint[1], cd);
                }
                p2 = SelectedPoint[1].Point;
                p2.X += w_gap;
                p2.Y += h_gap;
                // If either shifted end would leave the chart bounds, the move is dropped and the
                // points stay as they were.
                if (!cd.GetChartBound().Contains(p1))
                {
                    IsDrawing = false;
                    return;
                }
                if (!cd.GetChartBound().Contains(p2))
                {
                    IsDrawing = false;
                    return;
                }
                FXChartDrawingPoint tempPoint1 = getPointFromChartDetail(p1, cd);
                FXChartDrawingPoint tempPoint2 = getPointFromChartDetail(p2, cd);
                // Moving the origin to the current mouse point makes the next offset relative to
                // this step, not to the start of the drag.
                shiftOriginPoint = newMousePoint;
                SelectedPoint[0] = tempPoint1;
                SelectedPoint[1] = tempPoint2;
                addChartingRect();
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], p1, p2, rect, 0);
                DrawFanLine(drawLayer, p1, p2, cd, false, false);
            }
            else
            {
                if (newMousePoint.ChartIdentifier != SelectedPoint[0].ChartIdentifier)
                {
                    return;
                }
                IsDrawing = true;
                if (EditingPoint == 0)
                {
                    SelectedPoint[0] = newMousePoint;
                }
                else if (EditingPoint == 1)
                {
                    SelectedPoint[1] = newMousePoint;
                }
                int xIndex1 = cd.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
                int xIndex2 = cd.FindXIndexForTimestamp(SelectedPoint[1].Timestamp);
                // An index below 1 for either timestamp cancels the redraw.
                if (xIndex1 < 1 || xIndex2 < 1)
                {
                    IsDrawing = false;
                    return;
                }
                p1 = cd.PixelPointAt(xIndex1, SelectedPoint[0].YValue);
                p2 = cd.PixelPointAt(xIndex2, SelectedPoint[1].YValue);
                addChartingRect();
                DrawFanLine(drawLayer, p1, p2, cd, false, false);
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], p1, p2, rect, 0);
            }
            IsDrawing = false;
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {
            // Each hot spot uses the stored pixel Point of its selected point and the base pen.
            for (int i = 0; i < SelectedPoint.Count; i++)
            {
                drawLayer.DrawHotSpot(SelectedPointName[i], SelectedPoint[i].Point.X, SelectedPoint[i].Point.Y, drawBound, false);
                drawLayer.SetPen(SelectedPointName[i], drawPen);
            }
            drawLayer.Invalidate();
        }
        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            // Removes every level line with its label (name entries 1..gap.Count), then the base
            // line; the base label is left to RemoveDescription.
            for (int i = 0; i < gap.Count; i++)
            {
                drawLayer.RemoveDrawing(DrawingIdentifierList[i + 1]);
                drawLayer.RemoveDrawing(DrawingIdentifierList[i + 1] + "-Text");
            }
            drawLayer.RemoveDrawing(DrawingIdentifierList[0]);
        }
        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            for (int i = 0; i < SelectedPoint.Count; ++i)
            {
                drawLayer.RemoveDrawing(SelectedPointName[i]);
            }
        }
        public override void RemoveDescription(FXDrawLayerControl drawLayer)
        {
            // Label removal happens only while text is shown; it covers the base label and every
            // level label.
            if (drawTextVisible)
            {
                for (int i = 0; i < DrawingIdentifierList.Count; i++)
                {
                    drawLayer.RemoveDrawing(DrawingIdentifierList[i] + "-Text");
                }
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
