namespace zalviVo
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    partial class FXChart
    {

        private void OnShowPropertyChanged()
        {
            btnDeleteAllLine.Visible = btnDeleteSeletedLine.Visible = btnTurnOffLineTool.Visible
                = btnSeleteDrawnLine.Visible= btnDrawTrendLine.Visible= btnDrawProjectedTrendLine.Visible
                 = btnDrawParallelLine.Visible = btnDrawProjectedParallelLine.Visible= btnDrawHorizontalLine.Visible
                 = btnDrawArcs.Visible= btnDrawRetracementLine.Visible= btnDrawFanLine.Visible = btnDrawCycleLine.Visible = IsShowChartDrawing;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        public void ShowToolbar(bool show)
        {
            this.tableLayoutPanel2.Size = new System.Drawing.Size()
            {
                Width = show ? flowLayoutPanelWidth : 0,
                Height = 350
            };
        }
        #region Component Designer generated code

        private int flowLayoutPanelWidth = 92;

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
