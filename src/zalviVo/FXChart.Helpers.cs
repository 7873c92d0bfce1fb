using System.Windows.Forms;
using zalviVo.ChartDetail;

namespace zalviVo
{
    public partial class FXChart
    {
        /// <summary>
        /// Sets a label's text from any thread.
        /// </summary>
        private void SetLabelText(Label label, string text)
        {
            if (label.InvokeRequired)
            {
                label.BeginInvoke(new MethodInvoker(delegate { label.Text = text; }));
            }
            else
            {
                label.Text = text;
            }
        }

        /// <summary>
        /// Fits a pane's Y axis to the bars from start, size bars wide (a negative start means all
        /// bars), and recomputes its plot bounds.
        /// </summary>
        private void UpdateChartViewRange(FXChartDetail chartDetail, int start, int size)
        {
            chartDetail.UpdateYMinMaxForRange(start, size);
            chartDetail.UpdatePlotArea();
        }

        /// <summary>
        /// Clears the free text shown above the chart once the main chart has no data.
        /// </summary>
        internal void UpdateInfoPanel(string chartIdentifier)
        {
            SetFreeText("");
        }

        /// <summary>
        /// Number of chart objects (MQL ObjectsTotal).
        /// </summary>
        public int ObjectsTotal()
        {
            return GetChartGraphicCount();
        }

        /// <summary>
        /// Number of chart objects of one type (MQL ObjectsTotal).
        /// </summary>
        public int ObjectsTotal(int type)
        {
            return GetChartGraphicCount((DrawingTool)type);
        }

        /// <summary>
        /// Number of chart objects of one type in a sub window (MQL ObjectsTotal).
        /// </summary>
        public int ObjectsTotal(int subWindow, int type)
        {
            return GetChartGraphicCount(subWindow, (DrawingTool)type);
        }
    }
}
