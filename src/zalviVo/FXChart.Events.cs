using System.Collections.Generic;
using System.Windows.Forms;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;

namespace zalviVo
{
    public partial class FXChart
    {
        public delegate void ChartClickedHandler(FXChart chart, MouseEventArgs e, FXChartDetail chartDetail);
        public delegate void ChartHeightDidChangedHandler(FXChart chart);
        public delegate void ChartDrawingDidUpdatedHandler(FXChart chart, List<FXChartDrawing> listDrawing);
        /// <summary>
        /// Because this delegate returns a double, invoking it with several handlers attached
        /// yields only the last handler's return value.
        /// </summary>
        public delegate double ChartDrawHorizontalLineClickedHandler(double value, string dataIdentifier);
        public delegate void ChartDidPaintHandler(FXChart chart, FXChartPaintEventArgs e);
        public delegate void ChartOnPaintHandler(FXChart chart, FXChartPaintEventArgs e);

        // Backing fields of the events (FXChart.cs, FXChart.EventsAndTheme.cs) and of IsTick.
        private ChartDidPaintHandler chartDidPaint;
        private ChartOnPaintHandler chartOnPaint;
        private SeriesDidDeleteHandler seriesDidDelete;
        private ChartClickedHandler chartDidClick;
        private ChartTypeChangedHandler chartTypeDidChanged;
        private ChartHeightDidChangedHandler chartHeightDidChanged;
        private ChartDrawingDidUpdatedHandler chartDrawingDidUpdated;
        private ChartDrawHorizontalLineClickedHandler _chartDrawHorizontalLineDidClick;
        /// <summary>
        /// Only code inside FXChart can write this, since the IsTick setter is private.
        /// </summary>
        private bool isTick;
    }
}
