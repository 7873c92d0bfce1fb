using System.Drawing;
using zalviVo.ChartDetail;
using zalviVo.Drawing;

namespace zalviVo.ChartDrawing
{
    /// <summary>
    /// Cycle lines: vertical lines at Fibonacci bar distances (0, 1, 2, 3, 5, 8, ...) from the
    /// anchor point.
    /// </summary>
    partial class FXChartDrawingCycle
    {
        private static readonly int[] CycleOffsets = { 0, 1, 2, 3, 5, 8, 13, 21, 34, 55 };

        public FXChartDrawingCycle(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
        {
            Chart = chart;
            lines = CycleOffsets.Length;
            PrepareData();
        }

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingCycle(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            this.theme = theme;
            lines = CycleOffsets.Length;
            PrepareData();
        }

        public FXChartDrawingCycle(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            lines = CycleOffsets.Length;
            PrepareData();
            SetTextFont(font);
        }

        /// <summary>
        /// Draws the cycle lines over the full height of the pane, starting at the bar under point.
        /// </summary>
        public void DrawCycleLine(FXDrawLayerControl drawLayer, Point point, FXChartDetail cd, bool drawNow)
        {
            Rectangle drawBound = cd.GetChartBound();
            int anchorIndex = cd.XIndexAtPixelValue(point.X);

            for (int i = 0; i < lines; i++)
            {
                int x = (i == 0) ? point.X : cd.PixelPointAt(anchorIndex + CycleOffsets[i], 0).X;
                drawLayer.DrawLine(DrawingIdentifierList[i], x, drawBound.Top, x, drawBound.Bottom, drawBound, drawNow);
                drawLayer.SetPen(DrawingIdentifierList[i], drawPen);
                drawLayer.SetVisible(DrawingIdentifierList[i], IsVisible);
            }

            DrawDescription(drawLayer, DrawingIdentifierList[0] + "-Text", getPointFromChartDetail(new Point(point.X, drawBound.Top), cd), drawBound);
            drawLayer.Invalidate();
        }
    }
}
