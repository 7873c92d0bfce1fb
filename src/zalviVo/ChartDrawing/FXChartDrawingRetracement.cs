using System;
using System.Collections.Generic;
using System.Drawing;
using zalviVo.Drawing;
using zalviVo.ChartDetail;
using zalviVo.Themes;
using jaldaNia;

namespace zalviVo.ChartDrawing
{
    /// <summary>
    /// Represents the Retracement drawing in the chart.
    /// </summary>
    class FXChartDrawingRetracement : FXChartDrawing
    {
        /// <summary>
        /// theme is the fallback theme when Chart is null while drawing.
        /// </summary>
        int lines = 0;
        FXChartStyle.StyleTheme theme;

        /// <summary>
        /// gap, strgap and pengap are indexed in parallel: level i (1-based) uses gap[i-1],
        /// strgap[i-1] and pengap[i-1]. All three must have at least gap.Count entries.
        /// </summary>
        public List<double> gap = null; // percentage of the amount
        public List<string> strgap = null;
        public List<Pen> pengap = null; // Pens to draw each retracement level

        /// <summary>
        /// Entry 0 holds the two end points of the main line; entry i (1..gap.Count) holds the two
        /// chart points of level i, filled in while drawing. It needs gap.Count + 1 entries.
        /// </summary>
        List<List<FXChartDrawingPoint>> _selectedPointRetracementList = null;
        /// <summary>
        /// SelectedPointRetracementList list to hold point1 and point 2 for horizontal lines.
        /// </summary>
        public List<List<FXChartDrawingPoint>> SelectedPointRetracementList
        {
            get { return _selectedPointRetracementList; }
            protected set { _selectedPointRetracementList = value; }
        }

        /// <summary>
        /// Entry 0 names the main line; entries 1..gap.Count name the level lines, and each level's
        /// label is that name plus "-Text".
        /// </summary>
        List<string> _drawingIdentifierList = null;
        /// <summary>
        /// Controls the identifier for each of the line (horizontal) in retracement drawing.
        /// </summary>
        public List<string> DrawingIdentifierList
        {
            get { return _drawingIdentifierList; }
            protected set { _drawingIdentifierList = value; }
        }

        private int _fontSize = 0;
        /// <summary>
        /// The font size of the retracement drawing name.
        /// </summary>
        public int FontSize { get { return _fontSize; } private set { _fontSize = value; } }

        public FXChartDrawingRetracement(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            Chart = chart;
            PrepareData();
        }

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingRetracement(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            this.theme = theme;
            PrepareData();
        }

        public FXChartDrawingRetracement(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        /// <summary>
        /// Level ratios a new drawing starts with.
        /// </summary>
        private static readonly double[] DefaultLevels = { 0, 0.236, 0.382, 0.5, 0.618, 1 };

        private void PrepareData()
        {
            DrawingIdentifier = DrawingIdentifier + "-Retracement";
            SetToolTip("Retracement\n");
            SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));

            Color clPen = FXChartStyle.ColorForKey(Chart != null ? Chart.Theme : theme, "FgColor");
            SetTextColor(clPen);
            SetTextAngle(0);
            SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);
            SetPen(clPen, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);

            gap = new List<double>();
            strgap = new List<string>();
            pengap = new List<Pen>();
            DrawingIdentifierList = new List<string>() { DrawingIdentifier };
            SelectedPointRetracementList = new List<List<FXChartDrawingPoint>>() { new List<FXChartDrawingPoint>() };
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
            gap.Add(level);
            strgap.Add((level * 100).ToString("0.0"));
            pengap.Add((Pen)drawPen.Clone());
            DrawingIdentifierList.Add(DrawingIdentifier + "-" + gap.Count);
            SelectedPointRetracementList.Add(new List<FXChartDrawingPoint>());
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

            while (gap.Count > levels)
            {
                int i = gap.Count;
                drawLayer.RemoveDrawing(DrawingIdentifierList[i]);
                drawLayer.RemoveDrawing(DrawingIdentifierList[i] + "-Text");
                gap.RemoveAt(i - 1);
                strgap.RemoveAt(i - 1);
                pengap.RemoveAt(i - 1);
                DrawingIdentifierList.RemoveAt(i);
                SelectedPointRetracementList.RemoveAt(i);
            }

            while (gap.Count < levels)
            {
                AddLevel(0d);
            }

            return true;
        }

        /// <summary>
        /// Sets the object name of the drawing and renames all of its parts on the drawing layer.
        /// </summary>
        /// <param name="object_name">String. The new object name of the drawing to apply.</param>
        /// <returns>Bool. Success flag indicating if the name has been applied.</returns>
        /// <param name='drawLayer'>
        /// FXDrawLayerControl. The drawing layer of the chart.
        /// </param>
        public override bool SetObjectName(FXDrawLayerControl drawLayer, string object_name)
        {
            bool ret = false;

            // The part of DrawingIdentifier after the current object name is split on "-"; piece 0
            // is skipped and the rest are re-appended after the new name, so any suffix segments
            // survive a rename.
            string[] ss = DrawingIdentifier.Substring(ObjectName.Length).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

            // With one piece or fewer nothing is renamed and false is returned, so the layer names
            // and DrawingIdentifierList stay unchanged.
            if (ss.Length > 1)
            {
                DrawingIdentifier = object_name;

                for (int i = 1; i < ss.Length; ++i)
                {
                    DrawingIdentifier = DrawingIdentifier + "-" + ss[i];
                }

                // Hotspots are looked up under DrawingIdentifierList[0], which still holds the old
                // name here; it is only overwritten further down, so the renames must come before
                // that assignment.
                for (int i = 0; i < SelectedPoint.Count; ++i)
                {
                    // Change drawing layer hotspot name
                    drawLayer.ChangeDrawingName(DrawingIdentifierList[0] + "P:" + i, DrawingIdentifier + "P:" + i);
                    SelectedPointName[i] = DrawingIdentifier + "P:" + i;
                }

                // Change drawing layer drawing text
                drawLayer.ChangeDrawingName(DrawingIdentifierList[0] + "-Text", DrawingIdentifier + "-Text");

                // Level texts are renamed while DrawingIdentifierList[i] still holds the old level
                // names; the loop below overwrites those entries, so this loop must run first.
                for (int i = 1; i <= this.gap.Count; ++i)
                {
                    // Change drawing layer drawing text
                    drawLayer.ChangeDrawingName(DrawingIdentifierList[i] + "-Text", DrawingIdentifier + "-" + i + "-Text"); // Using Drawing name for DisplayText of each retracement line
                }

                // Change drawing layer drawing name.
                drawLayer.ChangeDrawingName(DrawingIdentifierList[0], DrawingIdentifier);
                // From here on DrawingIdentifierList[0] holds the new name, and later renames of
                // hotspots or texts would no longer find the old layer entries.
                DrawingIdentifierList[0] = DrawingIdentifier;

                // Level i becomes "<DrawingIdentifier>-i", for example "Name-3" for the third
                // level, matching the text names set above.
                for (int i = 1; i <= this.gap.Count; ++i)
                {
                    // Change drawing layer drawing name.
                    drawLayer.ChangeDrawingName(DrawingIdentifierList[i], DrawingIdentifier + "-" + i);
                    DrawingIdentifierList[i] = DrawingIdentifier + "-" + i;
                }

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// This method set the drawing hidden or visible based on param supplied.
        /// </summary>
        /// <param name='drawLayer'>
        /// FXDrawLayerControl. The drawing layer of the chart.
        /// </param>
        /// <param name='visible'>
        /// Bool. true - display drawing. false - hide drawing.
        /// </param>
        public override void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible)
        {
            SetDrawingHidden(visible);
            SetTextHidden(visible);
            SetSelectable(visible);

            // The loop runs gap.Count + 1 times, covering the main line and every level, so
            // DrawingIdentifierList must have at least that many entries. SelectedPointName has at
            // most two entries, so only the first iterations toggle hotspots.
            for (int i = 0; i < this.gap.Count + 1; ++i)
            {
                drawLayer.SetVisible(DrawingIdentifierList[i], visible);

                if (i < SelectedPointName.Count)
                    drawLayer.SetVisible(SelectedPointName[i], visible);

                // i > 0 skips the main line, whose label is "<name>-Text"; that label is toggled
                // by SetTextHidden above.
                if (i > 0 && i < DrawingIdentifierList.Count)
                    drawLayer.SetVisible(DrawingIdentifierList[i] + "-Text", visible);
            }
        }

        /// <summary>
        ///  Sets the drawing valid or not
        /// </summary>
        /// <param name="valid"></param>
        public override void SetDrawingValid(FXDrawLayerControl drawLayer, bool valid)
        {
            IsPointValid = valid;

            // Uses the same index layout as SetDrawingHidden: the main line, then the levels, with
            // hotspots only where a point name exists.
            for (int i = 0; i < gap.Count + 1; ++i)
            {
                drawLayer.SetValid(DrawingIdentifierList[i], valid);

                if (i < SelectedPointName.Count)
                    drawLayer.SetValid(SelectedPointName[i], valid);

                if (i > 0 && i < DrawingIdentifierList.Count)
                    // Text as well
                    drawLayer.SetValid(DrawingIdentifierList[i] + "-Text", valid);
            }
        }

        /// <summary>
        /// Adds point to list of drawing.
        /// </summary>
        /// <param name="drawingPoint">FXChartDrawingPoint. The drawing point to add.</param>
        /// <returns>Bool. Success indicator flag.</returns>
        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            bool ret = false;

            // The first point fixes ChartIdentifier. A second point is accepted only if it belongs
            // to the same chart; otherwise false is returned and nothing is stored.
            if (SelectedPoint.Count == 0)
            {
                ChartIdentifier = drawingPoint.ChartIdentifier;
                SelectedPointRetracementList[0].Add(drawingPoint);
                SelectedPoint.Add(drawingPoint);
                SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
                ret = true;
            }
            else if (SelectedPoint.Count == 1)
            {
                if (drawingPoint.ChartIdentifier == ChartIdentifier)
                {
                    SelectedPointRetracementList[0].Add(drawingPoint);
                    SelectedPoint.Add(drawingPoint);
                    SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);
                    // Once both end points exist the bounding rectangle can be built, so
                    // addChartingRect is called only when the second point is added.
                    addChartingRect();
                    ret = true;
                }
            }
            else
                ret = true;

            return ret;
        }

        /// <summary>
        /// Determines whether the drawing is ready to be drawn based on the available point data.
        /// </summary>
        /// <returns>Bool. Whether the drawing is ready to be drawn based on data.</returns>
        public override bool IsDataReadyToDraw()
        {
            // Both end points are required before anything can be drawn.
            return (SelectedPoint.Count > 1);
        }

        /// <summary>
        /// Sets the pen color according to the level being generated.
        /// 0 - Highest Level (fib x1)
        /// upwards till maximum number of fib-level.
        /// </summary>
        /// <param name="clPen"></param>
        /// <param name="level"></param>
        public void SetPenColor(Color clPen, int level)
        {
            // level is 0-based and indexes pengap directly; it must be below pengap.Count.
            pengap[level].Color = clPen;
        }

        /// <summary>
        /// Sets the pen width according to the level being generated.
        /// 0 - Highest Level (fib x1)
        /// upwards till maximum number of fib-level.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="level"></param>
        public void SetPenWidth(int width, int level)
        {
            pengap[level].Width = (float)width;
        }

        /// <summary>
        /// Sets the pen style according to the level being generated.
        /// 0 - Highest Level (fib x1)
        /// upwards till maximum number of fib-level.
        /// </summary>
        /// <param name="style"></param>
        /// <param name="level"></param>
        public void SetPenStyle(FXChartEnumEx.ENUM_LINE_STYLE style, int level)
        {
            // Styles not listed in the switch leave the pen's current dash style unchanged.
            switch (style)
            {
                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASHDOT:
                    pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                    break;

                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASH:
                    pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    break;

                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID:
                    pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;

                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DOT:
                    pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    break;

                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASHDOTDOT:
                    pengap[level].DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                    break;
            }
        }

        /// <summary>
        /// Draws retracement line for the specified level (horizontal line) using pen 
        /// based on the starting point 1 and point2 as the end-point for the horizontal line.
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="cd"></param>
        /// <param name="lineDrawNow"></param>
        /// <param name="retracementDrawNow"></param>
        public void DrawRetracementLine(FXDrawLayerControl drawLayer, Point point1, Point point2, FXChartDetail cd, bool lineDrawNow = false, bool retracementDrawNow = false)
        {
            try
            {
                if (SelectedPoint.Count > 0)
                {
                    int aX = point1.X;
                    int aY = point1.Y;
                    int bX = point2.X;
                    int bY = point2.Y;

                    int OXname_point_two_y;

                    double? slope;
                    // Only the sign of slope matters below: NaN when the line is vertical, 0 when
                    // it is flat, otherwise Abs(dx)/(bY-aY), which is positive when b lies below a
                    // in pixels (pixel Y grows downward).
                    if (bX == aX)
                    {
                        slope = double.NaN;
                    }
                    else if (bY == aY)
                    {
                        slope = 0;
                    }
                    else
                    {
                        slope = (double)Math.Abs(aX - bX) / (double)(bY - aY);
                    }

                    Rectangle rect = cd.GetChartBound();
                    SolidBrush sb = new SolidBrush(FXChartStyle.ColorForKey(Chart != null ? Chart.Theme : theme, "FgColor"));

                    IsDrawing = true;
                    for (int i = 1; i <= gap.Count; i++)
                    {
                        // Comparisons with NaN are false, so a vertical line takes the else
                        // branch. Levels are measured from b toward a by gap times the pixel
                        // height. For example, with aY=100, bY=200 and gap 0.25, slope>0 gives y =
                        // 200 - 25 = 175.
                        if (slope <= 0 || (bX == aX && bY < aY))
                            OXname_point_two_y = bY + (int)(Math.Abs(bY - aY) * (gap[i - 1]));
                        else
                            OXname_point_two_y = bY - (int)(Math.Abs(bY - aY) * (gap[i - 1]));

                        // Line Object
                        drawLayer.DrawLine(DrawingIdentifierList[i], aX, OXname_point_two_y, bX, OXname_point_two_y, rect, retracementDrawNow);
                        drawLayer.SetPen(DrawingIdentifierList[i], pengap[i - 1]);

                        // Retracement Display Text
                        int textbox_width = 0;
                        int textbox_height = 0;
                        // The text size is the same for every level, but it is fetched again on
                        // each iteration.
                        GetTextSize(ref textbox_width, ref textbox_height);

                        float textbox_x = bX + 2;
                        // The label sits just right of b's X, with its bottom edge resting on the
                        // level line.
                        float textbox_y = OXname_point_two_y - textbox_height;

                        // Only y will change for each retracement line
                        FXChartDrawingPoint aPoint = Chart != null ? Chart.GetChartPointAtMousePoint(new Point(aX, OXname_point_two_y)) : null;
                        FXChartDrawingPoint bPoint = Chart != null ? Chart.GetChartPointAtMousePoint(new Point(bX, OXname_point_two_y)) : null;

                        // A level's stored points are set on the first draw and replaced on later
                        // draws. If either point cannot be resolved (null), the previous values
                        // are kept.
                        if (SelectedPointRetracementList[i].Count == 0 && aPoint != null && bPoint != null)
                        {
                            SelectedPointRetracementList[i].Add(aPoint);
                            SelectedPointRetracementList[i].Add(bPoint);
                        }
                        else if (SelectedPointRetracementList[i].Count == 2 && aPoint != null && bPoint != null)
                        {
                            SelectedPointRetracementList[i][0] = aPoint;
                            SelectedPointRetracementList[i][1] = bPoint;
                        }

                        drawLayer.DrawString(DrawingIdentifierList[i] + "-Text", textbox_x, textbox_y, strgap[i - 1], drawFont, sb, drawFontFormat, rect, retracementDrawNow);
                        drawLayer.SetTextFont(DrawingIdentifierList[i] + "-Text", drawFont);
                    }

                    // The main line is drawn after the levels, using lineDrawNow rather than
                    // retracementDrawNow.
                    drawLayer.DrawLine(DrawingIdentifierList[0], aX, aY, bX, bY, rect, lineDrawNow);

                    drawLayer.SetPen(DrawingIdentifierList[0], drawPen);

                    FXChartDrawingPoint middlePoint = MiddlePoint(new Point(aX, aY), new Point(bX, bY), cd);
                    DrawDescription(drawLayer, DrawingIdentifierList[0] + "-Text", middlePoint, rect);
                    IsDrawing = false;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed so that a drawing error does not stop the
                // chart; IsDrawing may then stay true, because the reset at the end of the try is
                // skipped.
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when drawing retracement line!!!", e);
            }
            finally
            {
                // The layer is repainted even after a failure, so partially updated items become
                // visible.
                drawLayer.Invalidate();
            }
        }

        /// <summary>
        /// Updates the mouse point to the drawing details, with respects to the mouse point provided.
        /// </summary>
        /// <param name="chartDetail">FXChartDetail. Representing the detail of the chart.</param>
        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {
            int left, top, right, bottom;
            left = top = int.MaxValue;
            right = bottom = int.MinValue;
            Point[] temp = new Point[2];

            // Exactly two points are read, so at least two SelectedPoint entries must exist; the
            // fallback branch further down is therefore never reached.
            for (int i = 0; i < 2; ++i)
            {
                int xIndex = Chart.GetMainChartDetail().FindXIndexForTimestamp(SelectedPoint[i].Timestamp);
                temp[i] = chartDetail.PixelPointAt(xIndex, SelectedPoint[i].YValue);
                left = Math.Min(temp[i].X, left);
                top = Math.Min(temp[i].Y, top);
                right = Math.Max(temp[i].X, right);
                bottom = Math.Max(temp[i].Y, bottom);
            }

            // drawingRect is the pixel bounding box of the two end points and is used by
            // IsWithinDrawingRect for hit-testing.
            drawingRect = new Rectangle(left, top, right - left, bottom - top);

            if (SelectedPoint.Count > 1)
            {
                if (SelectedPoint[0].XValue == SelectedPoint[1].XValue)
                {
                    slope = double.NaN;
                    yIntercept = double.NaN;
                }
                else
                {
                    // The X difference is written as x0 - x1, so the sign is reversed against a
                    // usual pixel slope. IsOnTheLine compensates by using (mp.X - x) in its
                    // formula.
                    slope = (double)(temp[1].Y - temp[0].Y) / (double)(temp[0].X - temp[1].X);
                    yIntercept = temp[0].Y - slope * temp[0].X;
                }
            }
            else
            {
                slope = 0;
                yIntercept = SelectedPoint[0].YValue;
            }
        }

        /// <summary>
        /// Updates the mouse point based on the internal variable mousePoint.
        /// </summary>
        public override void UpdateMousePoint()
        {
            base.UpdateMousePoint();
        }


        /// <summary>
        /// Determines whether a mouse point is on the drawing's line.
        /// </summary>
        /// <param name="mousePoint">Point. The point on the line to check whether the drawing is on it.</param>
        /// <param name="chartDetail">FXChartDetail. The details of the chart.</param>
        /// <returns>Bool. Whether the point to check exists on the line of the drawing, within the range of 10 pixels.</returns>
        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            // The mouse point is snapped to the bar and price grid so that it can be compared with
            // the end-point pixels.
            double yPrice = chartDetail.YValueAt(mousePoint.Y);
            int x = chartDetail.XIndexAtPixelValue(mousePoint.X);
            Point ptToChk = chartDetail.PixelPointAt(x, yPrice);
            int xIndex = chartDetail.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
            Point mp = chartDetail.PixelPointAt(xIndex, SelectedPoint[0].YValue);
            FXChartDrawingPoint currentDetailPoint = getPointFromChartDetail(mousePoint, chartDetail);
            // This is computed before the slope checks; with NaN slope the result is meaningless
            // and it is not used in that branch.
            int yLoc = (int)(mp.Y + slope * (mp.X - currentDetailPoint.Point.X));

            if (double.IsNaN(slope))
            {
                if (IsWithinDrawingRect(ptToChk) && IsWithinChartRect(currentDetailPoint))
                {
                    // Hit tolerance is under 10 pixels; a vertical line is compared on X, a flat
                    // line on Y, and any other line on the line's Y at the mouse's bar.
                    return Math.Abs(ptToChk.X - mp.X) < 10;
                }
                else
                {
                    return false;
                }
            }
            else if (slope == 0)
            {
                if (IsWithinDrawingRect(ptToChk) && IsWithinChartRect(currentDetailPoint))
                {
                    return Math.Abs(ptToChk.Y - mp.Y) < 10;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (IsWithinDrawingRect(ptToChk) && IsWithinChartRect(currentDetailPoint))
                {
                    return Math.Abs(yLoc - mousePoint.Y) < 10;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Draws the simulated drawing line / retracement line on the draw layer using the given
        /// new mouse point for drawing.
        /// </summary>
        /// <param name="drawLayer">FXDrawLayerControl. The FXDrawLayerControl to draw the points on.</param>
        /// <param name="newMousePoint">FXChartDrawingPoint. The new mouse point to draw for simulation.</param>
        /// <param name="cd">FXChartDetail. The details of the chart.</param>
        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            if (SelectedPoint.Count > 0)
            {
                if (newMousePoint == null || newMousePoint.ChartIdentifier == SelectedPoint[0].ChartIdentifier)
                {
                    IsDrawing = true;

                    Point startingPoint;
                    startingPoint = SelectedPoint[0].Point;
                    Point endingPoint;

                    // A null mouse point redraws the line between the two stored points.
                    if (newMousePoint == null)
                    {
                        endingPoint = SelectedPoint[1].Point;
                    }
                    else
                        endingPoint = newMousePoint.Point;

                    DrawRetracementLine(drawLayer, startingPoint, endingPoint, cd);

                    IsDrawing = false;
                }
            }
        }

        /// <summary>
        /// Draws the edit simulation line / retracement line on the draw layer using the given
        /// new mouse point for drawing.
        /// </summary>
        /// <param name="drawLayer">FXDrawLayerControl. The FXDrawLayerControl to draw the points on.</param>
        /// <param name="newMousePoint">FXChartDrawingPoint. The new mouse point to draw for simulation.</param>
        /// <param name="cd">FXChartDetail. The details of the chart.</param>
        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            Point startingPoint;
            Point endingPoint;
            Rectangle chartBound = cd.GetChartBound();

            if (EditingPoint >= 0)
            {
                // Moving one of the end points
                if (newMousePoint.ChartIdentifier != SelectedPoint[EditingPoint != 0 ? 0 : 1].ChartIdentifier)
                    return;

                IsDrawing = true;

                if (EditingPoint == 0)
                {
                    SelectedPoint[0] = newMousePoint;
                }
                else if (EditingPoint == 1)
                {
                    SelectedPoint[1] = newMousePoint;
                }

                int startIndex = cd.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
                int endIndex = cd.FindXIndexForTimestamp(SelectedPoint[1].Timestamp);

                // Both timestamps must resolve to an index of 1 or more; otherwise the drag is
                // ignored for this move.
                if (startIndex >= 1 && endIndex >= 1)
                {
                    startingPoint = cd.PixelPointAt(startIndex, SelectedPoint[0].YValue);
                    endingPoint = cd.PixelPointAt(endIndex, SelectedPoint[1].YValue);
                    addChartingRect();
                    DrawRetracementLine(drawLayer, startingPoint, endingPoint, cd);
                    DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], startingPoint, endingPoint, chartBound, 0);
                }
            }
            else if (shiftOriginPoint != null)
            {
                // Shifting the whole drawing
                if (newMousePoint.ChartIdentifier != shiftOriginPoint.ChartIdentifier)
                    return;

                IsDrawing = true;

                // Shifting is incremental: the pixel delta is measured from the previous mouse
                // position, and shiftOriginPoint is advanced only when the move is applied.
                int xDiff = newMousePoint.Point.X - shiftOriginPoint.Point.X;
                int yDiff = newMousePoint.Point.Y - shiftOriginPoint.Point.Y;

                if (xDiff != 0 || yDiff != 0)
                {
                    // The stored pixel point is recomputed from chart data when it is negative or
                    // its X no longer matches, for example after scrolling or zooming, so the
                    // delta is applied to the current position.
                    if (SelectedPoint[0].Point.X < 0 || SelectedPoint[0].Point.Y < 0 || SelectedPoint[0].Point.X != getPointFromChartDetail(SelectedPoint[0], cd).X)
                        SelectedPoint[0].Point = getPointFromChartDetail(SelectedPoint[0], cd);

                    startingPoint = SelectedPoint[0].Point;
                    startingPoint.X += xDiff;
                    startingPoint.Y += yDiff;

                    if (SelectedPoint[1].Point.X < 0 || SelectedPoint[1].Point.Y < 0 || SelectedPoint[1].Point.X != getPointFromChartDetail(SelectedPoint[1], cd).X)
                        SelectedPoint[1].Point = getPointFromChartDetail(SelectedPoint[1], cd);

                    endingPoint = SelectedPoint[1].Point;
                    endingPoint.X += xDiff;
                    endingPoint.Y += yDiff;

                    Rectangle temp_chart_rect = cd.GetChartBound();

                    // The whole shape moves only if both shifted ends stay inside the chart
                    // bounds; otherwise shiftOriginPoint is kept, so the next move is measured
                    // from the same origin.
                    if (temp_chart_rect.Contains(startingPoint) && temp_chart_rect.Contains(endingPoint))
                    {
                        FXChartDrawingPoint newStartPoint = getPointFromChartDetail(startingPoint, cd);
                        FXChartDrawingPoint newEndPoint = getPointFromChartDetail(endingPoint, cd);
                        shiftOriginPoint = newMousePoint;
                        SelectedPoint[0] = newStartPoint;
                        SelectedPoint[1] = newEndPoint;
                        addChartingRect();
                        DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], startingPoint, endingPoint, chartBound, 0);
                        DrawRetracementLine(drawLayer, startingPoint, endingPoint, cd);
                    }
                }
            }

            IsDrawing = false;
        }

        /// <summary>
        /// Draws the hotspots on the drawing.
        /// </summary>
        /// <param name="drawLayer">FXDrawLayerControl. The FXDrawLayerControl to be drawn on.</param>
        /// <param name="drawBound">Rectangle. The bound of the chart.</param>
        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {
            for (int i = 0; i < SelectedPoint.Count; ++i)
                drawLayer.DrawHotSpot(SelectedPointName[i], SelectedPoint[i].Point.X, SelectedPoint[i].Point.Y, drawBound, false);

            for (int i = 0; i < SelectedPoint.Count; ++i)
                drawLayer.SetPen(SelectedPointName[i], drawPen);

            drawLayer.Invalidate();
        }

        /// <summary>
        /// Removes the simulation of hotspots on the drawing.
        /// </summary>
        /// <param name="drawLayer">FXDrawLayerControl. The FXDrawLayerControl to be drawn on.</param>
        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            for (int i = 0; i < SelectedPoint.Count; ++i)
            {
                drawLayer.RemoveDrawing(SelectedPointName[i]);
            }
        }

        /// <summary>
        /// Removes every retracement line with its text, as well as the main line, from the draw layer.
        /// </summary>
        /// <param name="drawLayer">FXDrawLayerControl. The FXDrawLayerControl to remove the lines from.</param>
        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            // Hotspots and the main line's "-Text" label are not removed here.
            for (int i = 0; i < this.gap.Count; ++i)
            {
                drawLayer.RemoveDrawing(DrawingIdentifierList[1 + i]);
                drawLayer.RemoveDrawing(DrawingIdentifierList[1 + i] + "-Text");
            }
            drawLayer.RemoveDrawing(DrawingIdentifierList[0]);
        }

        /// <summary>
        /// Starts the editing mode for the drawing.
        /// </summary>
        public override void StartEditingMode()
        {
            base.StartEditingMode();
        }

        /// <summary>
        /// Ends the editing mode for the drawing, given a new location to set the drawing.
        /// </summary>
        /// <param name="newPoint">Point. The point to set for the drawing.</param>
        public override void EndEditingMode(FXDrawLayerControl drawLayer, Point newPoint)
        {
            base.EndEditingMode(drawLayer, newPoint);
        }
    }
}
