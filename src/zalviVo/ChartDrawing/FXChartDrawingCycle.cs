/*
 * Marks cycles on a chart from one anchor point, set by AddPoint, from which DrawCycleLine draws
 * `lines` lines whose layer names are kept in DrawingIdentifierList. PrepareData must run before
 * the other calls, because it builds those names and sets the text and pen style. Show, hide,
 * validity, rename and removal calls all walk that list by index. Hit testing and the hotspot use
 * only the anchor's column. Editing either shifts the anchor by the mouse movement measured from
 * shiftOriginPoint, or replaces the point being edited, and redraws after each move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using zalviVo.ChartDetail;
using zalviVo.Drawing;
using zalviVo.Themes;

namespace zalviVo.ChartDrawing
{
    partial class FXChartDrawingCycle : FXChartDrawing
    {
        /// <summary>
        /// Holds `lines` entries, and every entry is the same list instance, so points added
        /// through one entry show in all of them.
        /// </summary>
        public List<List<FXChartDrawingPoint>> SelectedPointCycleList { get; protected set; }
        /// <summary>
        /// Index 0 names the main line (identifier plus "-CycleLine"); index i names line i as the
        /// main name plus "-i".
        /// </summary>
        public List<string> DrawingIdentifierList { get; protected set; }
        /// <summary>
        /// Number of cycle lines; it bounds every loop over DrawingIdentifierList.
        /// </summary>
        private int lines;
        /// <summary>
        /// Supplies the foreground color only when no Chart is attached.
        /// </summary>
        private FXChartStyle.StyleTheme theme;

        private void PrepareData()
        {
            DrawingIdentifierList = new List<string>();
            List<FXChartDrawingPoint> pointList = new List<FXChartDrawingPoint>();
            SelectedPointCycleList = new List<List<FXChartDrawingPoint>>();

            DrawingIdentifierList.Add(DrawingIdentifier + "-CycleLine");
            // DrawingIdentifier is reassigned before the loop, so the extra lines are named like
            // "X-CycleLine-1" rather than "X-1".
            DrawingIdentifier = DrawingIdentifierList[0];
            SetToolTip("Cycles\n");

            for (int i = 0; i < lines; i++)
            {
                if (i > 0)
                {
                    DrawingIdentifierList.Add(DrawingIdentifier + "-" + i);
                }
                SelectedPointCycleList.Add(pointList);
            }

            SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));
            // A theme attached to the Chart takes precedence over the stored theme field.
            Color penColor = FXChartStyle.ColorForKey(Chart != null ? Chart.Theme : theme, "FgColor");
            SetTextColor(penColor);
            SetTextAngle(0);
            SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);

            SetPen(penColor, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
        }

        public override bool SetObjectName(FXDrawLayerControl drawLayer, string object_name)
        {
            bool result = false;

            // Strips the ObjectName prefix and splits the rest on dashes, dropping empty parts.
            // For example, "Cyc7-CycleLine" with ObjectName "Cyc" yields ["7","CycleLine"], and
            // the new identifier becomes object_name + "-CycleLine".
            var names = DrawingIdentifier.Substring(ObjectName.Length).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

            // A single segment means there is no suffix to carry over; nothing is renamed and the
            // method returns false.
            if(names.Length > 1)
            {
                DrawingIdentifier = object_name;
                for(int i = 1; i < names.Length; i++)
                {
                    DrawingIdentifier = DrawingIdentifier + "-" + names[i];
                }

                // Every rename reads the old name from DrawingIdentifierList before that entry is
                // overwritten, so the layer can still find the existing drawings.
                drawLayer.ChangeDrawingName(DrawingIdentifierList[0] + "P:0", DrawingIdentifier + "P:0");
                SelectedPointName[0] = DrawingIdentifier + "P:0";

                drawLayer.ChangeDrawingName(DrawingIdentifierList[0] + "-Text", DrawingIdentifier + "-Text");

                drawLayer.ChangeDrawingName(DrawingIdentifierList[0], DrawingIdentifier);
                DrawingIdentifierList[0] = DrawingIdentifier;

                for (int i = 1; i < lines; i++)
                {
                    drawLayer.ChangeDrawingName(DrawingIdentifierList[i], DrawingIdentifier + "-" + i);
                    DrawingIdentifierList[i] = DrawingIdentifier + "-" + i;
                }

                result = true;
            }

            return result;
        }

        public override void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible)
        {
            SetDrawingHidden(visible);
            SetTextHidden(visible);
            SetSelectable(visible);

            // SelectedPointName usually has fewer entries than there are lines, so the check skips
            // hotspot names that do not exist.
            for (int i = 0; i < lines; i++)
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

            for (int i = 0; i < lines; i++)
            {
                drawLayer.SetValid(DrawingIdentifierList[i], valid);
                if (i < SelectedPointName.Count)
                {
                    drawLayer.SetValid(SelectedPointName[i], valid);
                }
            }
        }

        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            // The hotspot name takes its index from the current count, yet SelectedPoint is
            // cleared, so only the newest point is kept as the anchor.
            SelectedPointName.Add(DrawingIdentifier + "P:" + SelectedPointName.Count);

            ChartIdentifier = drawingPoint.ChartIdentifier;
            SelectedPoint.Clear();
            SelectedPoint.Add(drawingPoint);
            addChartingRect();

            return true;
        }

        public override void addChartingRect()
        {
            try
            {
                // The hit range spans from 3,000,000 below the anchor timestamp to 6,000,000 above
                // it, with Y left unbounded. If SelectedPoint is empty, the indexing throws and
                // the error is only logged.
                dminX = SelectedPoint[0].Timestamp - 3000000L;
                dmaxX = SelectedPoint[0].Timestamp + 6000000L;
                dminY = double.MinValue;
                dmaxY = double.MaxValue;
            }
            catch(Exception ex)
            {
                Lanvibex.Logger.Log(jaldaNia.EventLogLevel.DEBUG, "Error when adding charting rect for cycle!!!", ex);
            }
        }

        public override bool IsDataReadyToDraw()
        {
            // One anchor point is enough to draw the whole cycle.
            return SelectedPoint.Count > 0;
        }

        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {
            int xIndex = chartDetail.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
            Point selectedPoint = chartDetail.PixelPointAt(xIndex, SelectedPoint[0].YValue);
            SelectedPoint[0].Point = selectedPoint;
            // The hit area is a strip from 3 px left of the anchor, 10 px wide and reaching the
            // full height. Slope and intercept are set to NaN because the strip has no line
            // equation.
            drawingRect = new Rectangle(selectedPoint.X - 3, 0, 10, int.MaxValue);
            slope = double.NaN;
            yIntercept = double.NaN;
        }

        public override void UpdateMousePoint() { base.UpdateMousePoint(); }

        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            // Converting the mouse to chart values and back snaps its X to a bar column before it
            // is compared with the anchor.
            double yValue = chartDetail.YValueAt(mousePoint.Y);
            int xIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);
            int sXIndex = chartDetail.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
            Point selectedPoint = chartDetail.PixelPointAt(xIndex, yValue);
            Point sPoint = chartDetail.PixelPointAt(sXIndex, SelectedPoint[0].YValue);

            var chartPt = getPointFromChartDetail(mousePoint, chartDetail);

            if (IsWithinDrawingRect(selectedPoint) && IsWithinChartRect(chartPt))
            {
                // Within 6 px of the anchor column counts as a hit. With the anchor at X 200, a
                // snapped mouse X of 205 hits and 207 misses.
                return (Math.Abs(selectedPoint.X - sPoint.X) <= 3 * 2);
            }

            return false;
        }

        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            IsDrawing = true;
            // Without a new mouse point, the stored anchor pixel is redrawn.
            if (newMousePoint != null)
            {
                DrawCycleLine(drawLayer, newMousePoint.Point, cd, false);
            }
            else
            {
                DrawCycleLine(drawLayer, SelectedPoint[0].Point, cd, false);
            }
            IsDrawing = false;
        }

        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            FXChartDrawingPoint drawingPoint = newMousePoint;
            Rectangle drawBound = cd.GetChartBound();

            // A negative EditingPoint means the whole drawing is being dragged. Nothing happens
            // unless shiftOriginPoint is set.
            if (EditingPoint < 0)
            {
                if (shiftOriginPoint != null)
                {
                    if (newMousePoint.ChartIdentifier != shiftOriginPoint.ChartIdentifier)
                    {
                        return;
                    }

                    IsDrawing = true;

                    Point mousePoint = newMousePoint.Point;
                    int xOffsetToLeft = mousePoint.X - shiftOriginPoint.Point.X;
                    int yOffsetToTop = mousePoint.Y - shiftOriginPoint.Point.Y;

                    Point selectedPoint = SelectedPoint[0].Point;
                    // The cached pixel is recomputed when it is negative or no longer matches the
                    // anchor's current chart position.
                    if (selectedPoint.X < 0 || selectedPoint.Y < 0 || selectedPoint.X != getPointFromChartDetail(SelectedPoint[0], cd).X)
                    {
                        SelectedPoint[0].Point = getPointFromChartDetail(SelectedPoint[0], cd);
                    }

                    // The offset is added to the anchor: with the origin at X 100 and the mouse at
                    // 112, an anchor at 300 moves to 312.
                    Point newPoint = SelectedPoint[0].Point;
                    newPoint.X = newPoint.X + xOffsetToLeft;
                    newPoint.Y = newPoint.Y + yOffsetToTop;

                    Rectangle chartPartRect = cd.GetChartBound();

                    // Leaving the chart bounds aborts the move without updating the origin, so the
                    // next move is still measured from the last accepted position.
                    if (!chartPartRect.Contains(newPoint))
                    {
                        IsDrawing = false;
                        return;
                    }

                    drawingPoint = getPointFromChartDetail(newPoint, cd);
                    // The origin advances to the current mouse position, so each move applies only
                    // the movement made since the previous one.
                    shiftOriginPoint = newMousePoint;
                    SelectedPoint[0] = drawingPoint;
                    addChartingRect();

                    DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], newPoint, Point.Empty, drawBound, 0);
                    DrawCycleLine(drawLayer, newPoint, cd, false);
                }
            }
            else
            {
                IsDrawing = true;

                int xIndex = cd.FindXIndexForTimestamp(newMousePoint.Timestamp);

                // Moves that fall on an X index below 1 or on a different chart are ignored.
                if (xIndex < 1 || newMousePoint.ChartIdentifier != SelectedPoint[EditingPoint].ChartIdentifier)
                {
                    IsDrawing = false;
                    return;
                }

                Point linePoint = cd.PixelPointAt(xIndex, drawingPoint.YValue);
                SelectedPoint[EditingPoint] = drawingPoint;
                addChartingRect();

                DrawCycleLine(drawLayer, linePoint, cd, false);
                DrawHotSpotOnDrawLayer(drawLayer, DrawingIdentifierList[0], linePoint, Point.Empty, drawBound, 0);
            }

            IsDrawing = false;
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
        {
            // The hotspot sits at the anchor's X and half the bound's height, measured without
            // adding the bound's Top.
            drawLayer.DrawHotSpot(SelectedPointName[0], SelectedPoint[0].Point.X, drawBound.Height / 2, drawBound, false);
            drawLayer.SetPen(SelectedPointName[0], drawPen);
            
            drawLayer.Invalidate();
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, string identifier, Point point1, Point point2, Rectangle drawBound, int lineNum = 0)
        {
            // This overload draws only while editing, centred between Top and Bottom, under the
            // name identifier + "P:0".
            if (IsEditing)
            {
                drawLayer.DrawHotSpot(identifier + "P:0", point1.X, (drawBound.Top + drawBound.Bottom) / 2, drawBound, false);
                drawLayer.SetPen(identifier + "P:0", drawPen);
            }
        }

        public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            // Only the lines are removed here; the hotspot is removed separately by
            // RemoveHotSpotOnDrawLayer.
            for (int i = 0; i < lines; i++)
            {
                drawLayer.RemoveDrawing(DrawingIdentifierList[i]);
            }
        }

        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            // Only the first hotspot name is removed, which matches the single anchor kept by
            // AddPoint.
            drawLayer.RemoveDrawing(SelectedPointName[0]);
        }

        /// <summary>
        /// Entering and leaving edit mode is left entirely to the base drawing; the identifier
        /// lists here stay unchanged.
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
