using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using jaldaNia;
using zalviVo.Drawing;
using zalviVo.ChartDetail;
using zalviVo.Themes;

namespace zalviVo.ChartDrawing
{
    /// <summary>
    /// class 이름 : FXChartDrawingCircleLine
    /// class 역할 : 원선(Circle Line)을 그릴 Class
    /// </summary>
    class FXChartDrawingCircleLine : FXChartDrawing
    {
        /// <summary>
        /// Drawing해야 할 위치가 담긴 리스트들을 반환한다.
        /// </summary>
        public List<List<FXChartDrawingPoint>> SelectedPointList { get; protected set; }
            
        /// <summary>
        /// Drawing 객체를 구별하기 위한 ID 리스트를 반환한다.
        /// </summary>
        public List<string> DrawingIdentifierList { get; protected set; }

        int linewidth = 0;

        FXChartStyle.StyleTheme theme = FXChartStyle.StyleTheme.DEFAULT;

        public FXChartDrawingCircleLine(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            Chart = chart;
            PrepareData();
        }

        /// <summary>
        /// Drawing해야 할 Data를 준비한다.
        /// </summary>
        private void PrepareData()
        {
            StringFormat drawFormat = null;
            Color clrLineColor = Color.Empty;

            //첫 번째 연결표시를 위한 Drawing Line
            List<FXChartDrawingPoint> list1 = new List<FXChartDrawingPoint>();

            //두 번째 연결표시를 위한 Drawing Line
            List<FXChartDrawingPoint> list2 = null;

            list2 = new List<FXChartDrawingPoint>();

            this.DrawingIdentifierList = new List<string>() { DrawingIdentifier + "-CircleLine", DrawingIdentifier + "-Circle" };

            this.SelectedPointList = new List<List<FXChartDrawingPoint>>() { list1, list2 };

            // The identifier list is built from the incoming DrawingIdentifier before it is
            // replaced here, so the two names keep the plain identifier as prefix; swapping these
            // lines would double the "-CircleLine" suffix.
            DrawingIdentifier = DrawingIdentifierList[0];

            drawFormat = new StringFormat(StringFormatFlags.DisplayFormatControl);

            this.SetTextFormat(drawFormat);

            //TextStyle Setting
            if(Chart != null)
            {
                // The chart's theme wins when a chart is attached; the field theme is used only
                // before one is set.
                clrLineColor = FXChartStyle.ColorForKey(this.Chart.Theme, "FgColor");

            }
            else
            {
                clrLineColor = FXChartStyle.ColorForKey(theme, "FgColor");

            }

            this.SetTextColor(clrLineColor);

            this.SetTextAngle(0f);//Default 0도로 수치값을 출력한다.

            // The label is anchored to the right of its point, with the angle fixed at 0 degrees
            // just above.
            this.SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);

            //Line 설정
            this.SetPen(clrLineColor, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
        }

        /// <summary>
        /// Drawing되어야 할 좌표 리스트의 길이가 만족시키는지 확인할 수 있도록, abstract로 상속받은 클래스마다, 다르게 구현될 수 있도록 한다.
        /// </summary>
        /// <returns>검증상황에 대한 Boolean 값</returns>
        public override bool IsDataReadyToDraw()
        {
            // Both the line and the arc need a start and an end point, so fewer than two points
            // never draws.
            return (SelectedPoint.Count > 1);
        }

        /// <summary>
        /// 두 점을 기준으로 하여, 원호와 원선을 그린다.
        /// </summary>
        /// <param name="drawLayer">Drawing Layer</param>
        /// <param name="point1">첫 번째 점</param>
        /// <param name="point2">두 번째 점</param>
        /// <param name="cd">Chart 객체</param>
        /// <param name="lineDrawNow">원선의 draw now 여부</param>
        /// <param name="arcDrawNow">원호의 draw now 여부</param>
        public void DrawCircleLine(FXDrawLayerControl drawLayer, Point point1, Point point2, FXChartDetail cd, bool lineDrawNow = false, bool arcDrawNow = false)
        {
            int drawingRadius;
            int startAngle;
            int x1, y1, x2, y2;

            Rectangle drawRect = cd.GetChartBound();

            startAngle = 0;
            x1 = point1.X;
            y1 = point1.Y;
            x2 = point2.X;
            y2 = point2.Y;

            //두점 간의 거리를 계산한다.
            double dist = Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2)) / 3;

            drawingRadius = (int)Math.Round(dist);

            double ratio = linewidth != 0 ? drawingRadius / linewidth : 0;

            // Points closer than about 1.5 pixels round to a zero radius; the arc is skipped but
            // the line is still drawn.
            if(drawingRadius > 0)
            {
                //원호를 그린다.
                //width랑 height가 circle의 크기이다.
                drawLayer.DrawArc(DrawingIdentifierList[1],
                         x2 - (drawingRadius + (int)(ratio * linewidth)) / 2,
                         y2 - (drawingRadius + (int)(ratio * linewidth)) / 2,
                         drawingRadius + (int)(ratio * linewidth),
                         drawingRadius + (int)(ratio * linewidth),
                         startAngle,
                         drawRect, arcDrawNow, FXChart.DrawingTool.CircleLine);

                drawLayer.SetPen(DrawingIdentifierList[1], drawPen);
            }

            //원선을 그린다.
            drawLayer.DrawLine(DrawingIdentifierList[0], x1, y1, x2, y2, lineDrawNow);
            drawLayer.SetPen(DrawingIdentifierList[0], drawPen);

            if(cd != null)
            {
                // The label sits at the midpoint between the two points, under its own "-Text"
                // identifier.
                DrawDescription(drawLayer, DrawingIdentifierList[0] + "-Text", this.MiddlePoint(new Point(x1, y1), new Point(x2, y2), cd), drawRect);
            }
        }

        /// <summary>
        /// drawing 할 영역에 대한 경계를 계산해서, Drawing의 표시영역을 확인할 수 있도록 한다.
        /// </summary>
        /// <param name="chartDetail">FXChartDetail</param>
        public override void UpdateMousePoint(FXChartDetail chartDetail)
        {
            // The min and max start at the opposite extremes so the first point always replaces
            // them.
            int minX = int.MaxValue, minY = int.MaxValue;
            int maxX = int.MinValue, maxY = int.MinValue;

            foreach(FXChartDrawingPoint drawingPoint in SelectedPoint)
            {
                //drawingPoint.Point 좌표계는 Ranking 적용을 받지 않기 때문에, 
                //XIndex를 활용해서 Pixel Point를 다시 한 번 계산해 낸다.
                drawingPoint.XValue = Chart.GetMainChartDetail().FindXIndexForTimestamp(drawingPoint.Timestamp);
                drawingPoint.Point = chartDetail.PixelPointAt(drawingPoint.XValue, (double)drawingPoint.YValue);

                minX = Math.Min(drawingPoint.Point.X, minX);
                minY = Math.Min(drawingPoint.Point.Y, minY);

                maxX = Math.Max(drawingPoint.Point.X, maxX);
                maxY = Math.Max(drawingPoint.Point.Y, maxY);
            }
            // The bounding box of all points limits where a click can count as a hit.
            drawingRect = new Rectangle(minX, minY, maxX - minX, maxY - minY);

            if(SelectedPoint.Count > 1)
            {
                // Two points on the same X index form a vertical line, whose slope is undefined;
                // NaN tells IsOnTheLine to test horizontal distance instead.
                if(SelectedPoint[0].XValue == SelectedPoint[1].XValue)
                {
                    slope = Double.NaN;

                    yIntercept = Double.NaN;

                    return;
                }

                // Slope and intercept are in pixel coordinates, matching the mouse point tested in
                // IsOnTheLine.
                slope = (double)(SelectedPoint[1].Point.Y - SelectedPoint[0].Point.Y) / (SelectedPoint[1].Point.X - SelectedPoint[0].Point.X);

                yIntercept = SelectedPoint[0].Point.Y - slope * SelectedPoint[0].Point.X;
            }
            else
            {
                // With a single point the line is treated as horizontal, so at least one point
                // must exist here.
                slope = 0;

                yIntercept = SelectedPoint[0].YValue;
            }
        }

        /// <summary>
        /// 원선(수평, 수직선 포함)을 클릭했는지 여부를 반환하는 Method
        /// </summary>
        /// <param name="mousePoint">mouse의 클릭Point</param>
        /// <param name="chartDetail">Chart Detail 객체</param>
        /// <returns>클릭여부에 대한 Boolean값</returns>
        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            Point point1;
            double newYValue;
            int newXIndex;
            Point mouseDotPoint;

            // At least one selected point is required, or indexing throws.
            FXChartDrawingPoint sp = SelectedPoint[0];

            //원선의 첫 번째 점
            point1 = sp.Point;

            newYValue = chartDetail.YValueAt(mousePoint.Y);

            newXIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);

            //마우스 점의 값
            mouseDotPoint = chartDetail.PixelPointAt(newXIndex, newYValue);

            if(double.IsNaN(slope) == true)
            {
                //슬로프가 legal하지 않을 때
                if(this.IsWithinDrawingRect(mouseDotPoint) == false) { return false; }

                // A hit means within 5 pixels either way; the vertical case measures X distance
                // only.
                return (Math.Abs(mouseDotPoint.X - point1.X) < 6);
            }
            else
            {
                //슬로프가 legal할 때
                if(slope == 0)
                {
                    //slope가 0일때
                    if(this.IsWithinDrawingRect(mouseDotPoint) == false) { return false; }

                    return (Math.Abs(mouseDotPoint.Y - point1.Y) < 6);
                }
                else
                {

                    if(this.IsWithinDrawingRect(mouseDotPoint) == false) { return false; }

                    // The vertical pixel gap from the line y = slope * x + yIntercept must be
                    // under 6.
                    return (Math.Abs(mouseDotPoint.Y - slope * mouseDotPoint.X - yIntercept) < 6);
                }
            }
        }

        /// <summary>
        /// DrawingLayer에 Drawing을 그리는 Method
        /// </summary>
        /// <param name="drawLayer">DrawingLayer</param>
        /// <param name="newMousePoint">새로 그려질 Drawing Point</param>
        /// <param name="cd">Chart Detail 객체</param>
        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            Point point1;
            Point point2;

            if(SelectedPoint.Count > 0)
            {
                point1 = SelectedPoint[0].Point;

                if(newMousePoint == null)
                {

                    // Without a live mouse point the stored second point is used, so two points
                    // must already be selected.
                    point2 = SelectedPoint[1].Point;
                }
                else
                {

                    point2 = newMousePoint.Point;
                }

                DrawCircleLine(drawLayer, point1, point2, cd);

                // Invalidate makes the layer repaint with the shapes queued above.
                drawLayer.Invalidate();
            }
        }
        
        /// <summary>
        /// 선택된 선과 점에 대한 HotSpot을 DrawLayer에 그리는 Method.
        /// </summary>
        /// <param name="drawLayer">DrawingLayer</param>
        /// <param name="drawBound">Drawing할 영역</param>
        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound)
		{
			for(int i1 = 0; i1 < SelectedPoint.Count; i1++)
			{
				// SelectedPointName must have at least as many entries as SelectedPoint, one
				// handle name per point.
				drawLayer.DrawHotSpot(SelectedPointName[i1], SelectedPoint[i1].Point.X, SelectedPoint[i1].Point.Y, drawBound, false);
				drawLayer.SetPen(SelectedPointName[i1], drawPen);
			}
		
			drawLayer.Invalidate();
		}

        /// <summary>
        /// DrawLayer에 그려져있는 HotSpot을 제거하는 Method.
        /// </summary>
        /// <param name="drawLayer">DrawingLayer</param>
        public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
		{
			for(int i1 = 0; i1 < SelectedPoint.Count; i1++)
			{
				// Handles are removed by the same names used when drawing them, one per selected
				// point.
				drawLayer.RemoveDrawing(SelectedPointName[i1]);
			}
		}

        /// <summary>
        /// Editting Mode를 시작하는 Method
        /// </summary>
        public override void StartEditingMode()
        {
            base.StartEditingMode();
        }

        /// <summary>
        /// Editting Mode를 종료하는 Method
        /// </summary>
        /// <param name="drawLayer">DrawingLayer</param>
        public override void EndEditingMode(FXDrawLayerControl drawLayer, Point newPoint)
        {
            base.EndEditingMode(drawLayer, newPoint);
        }
    }
}
