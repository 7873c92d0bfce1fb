/*
 * Part of a chart user control that swaps the toolbar button images when the theme changes, works
 * out the plot rectangle that spans all chart details, suspends and resumes chart updates around
 * batch changes, decides whether zoom reset is enabled, and renders the chart to an image for
 * printing, the clipboard or a PNG file. Printing takes two steps: PrintChart renders the image
 * into ChartImageToPrint before the print dialog opens, and Chart_PrintPage later draws that
 * stored image onto the page. Copy and save each render a fresh bitmap through
 * GetChartImageWithSize and dispose it once it has been used.
 */
namespace zalviVo
{
    using System;
	using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Timers;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using zalviVo.ChartDetail;
    using static zalviVo.Themes.FXChartStyle;
    using jaldaNia;

    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateThemeImage()
        {
            // Each image is looked up by the theme prefix plus a fixed name, so "CH" under the
            // light theme becomes "Light_CH"; a name that is not found makes GetObject return
            // null, and the cast passes that on as a null Bitmap.
            ResourceManager resources = Properties.Resources.ResourceManager;
            String theme = "";
            // Only LIGHT gets the "Light_" prefix; every other theme value falls through to
            // "Dark_".
            if (Theme == StyleTheme.LIGHT)
            {
                theme = "Light_";
            }
            else
            {
                theme = "Dark_";
            }
            // Most buttons get a normal image and an "_on" image built from the same base name.
            btnCrossHair.ApplyImages((Bitmap)resources.GetObject(theme + "CH"), (Bitmap)resources.GetObject(theme + "CH_on"));
            btnDeleteAllLine.ApplyImages((Bitmap)resources.GetObject(theme + "Delete_All_Tools"), (Bitmap)resources.GetObject(theme + "Delete_All_Tools_on"));
            btnDeleteSeletedLine.ApplyImages((Bitmap)resources.GetObject(theme + "Delete_Selected_Tools"), (Bitmap)resources.GetObject(theme + "Delete_Selected_Tools_on"));
            btnSeleteDrawnLine.ApplyImages((Bitmap)resources.GetObject(theme + "Select_Drawn_Line"), (Bitmap)resources.GetObject(theme + "Select_Drawn_Line_on"));
            btnTurnOffLineTool.ApplyImages((Bitmap)resources.GetObject(theme + "Undo_Line_Tool"), (Bitmap)resources.GetObject(theme + "Undo_Line_Tool_on"));
            btnLine.ApplyImages((Bitmap)resources.GetObject(theme + "Line"), (Bitmap)resources.GetObject(theme + "Line_on"));
            btnDrawTrendLine.ApplyImages((Bitmap)resources.GetObject(theme + "Trend_Line"), (Bitmap)resources.GetObject(theme + "Trend_Line_on"));
            btnDrawProjectedTrendLine.ApplyImages((Bitmap)resources.GetObject(theme + "Projected_Trend_Line"), (Bitmap)resources.GetObject(theme + "Projected_Trend_Line_on"));
            btnDrawParallelLine.ApplyImages((Bitmap)resources.GetObject(theme + "Parallel_Line"), (Bitmap)resources.GetObject(theme + "Parallel_Line_on"));
            btnDrawProjectedParallelLine.ApplyImages((Bitmap)resources.GetObject(theme + "Projected_Parallel_Line"), (Bitmap)resources.GetObject(theme + "Projected_Parallel_Line_on"));
            btnDrawHorizontalLine.ApplyImages((Bitmap)resources.GetObject(theme + "Horizontal_Line"), (Bitmap)resources.GetObject(theme + "Horizontal_Line_on"));
            btnDrawArcs.ApplyImages((Bitmap)resources.GetObject(theme + "Arcs"), (Bitmap)resources.GetObject(theme + "Arcs_on"));
            btnDrawRetracementLine.ApplyImages((Bitmap)resources.GetObject(theme + "Retracement"), (Bitmap)resources.GetObject(theme + "Retracement_on"));
            btnDrawFanLine.ApplyImages((Bitmap)resources.GetObject(theme + "Fans_Line"), (Bitmap)resources.GetObject(theme + "Fans_Line_on"));
            btnZoomOut.ApplyImages((Bitmap)resources.GetObject(theme + "ZoomOut"), (Bitmap)resources.GetObject(theme + "ZoomOut_on"));
            // Zoom in, candle, OHLC, zoom reset and zoom right also get a third "_Disabled" image.
            btnZoomIn.ApplyImages((Bitmap)resources.GetObject(theme + "ZoomIn"), (Bitmap)resources.GetObject(theme + "ZoomIn_on"), (Bitmap)resources.GetObject(theme + "ZoomIn_Disabled"));
            btnDrawCycleLine.ApplyImages((Bitmap)resources.GetObject(theme + "Cycles"), (Bitmap)resources.GetObject(theme + "Cycles_on"));
            btnHorizontalGrid.ApplyImages((Bitmap)resources.GetObject(theme + "HG"), (Bitmap)resources.GetObject(theme + "HG_on"));
            btnVerticalGrid.ApplyImages((Bitmap)resources.GetObject(theme + "VG"), (Bitmap)resources.GetObject(theme + "VG_on"));
            btnCandle.ApplyImages((Bitmap)resources.GetObject(theme + "Candle"), (Bitmap)resources.GetObject(theme + "Candle_on"), (Bitmap)resources.GetObject(theme + "Candle_Disabled"));
            btnOHLC.ApplyImages((Bitmap)resources.GetObject(theme + "OHLC"), (Bitmap)resources.GetObject(theme + "OHLC_on"), (Bitmap)resources.GetObject(theme + "OHLC_Disabled"));
            btnZoomOutAll.ApplyImages((Bitmap)resources.GetObject(theme + "ZR"), (Bitmap)resources.GetObject(theme + "ZR_on"), (Bitmap)resources.GetObject(theme + "ZR_Disabled"));
            btnZoomToTheRight.ApplyImages((Bitmap)resources.GetObject(theme + "ZoomRight"), (Bitmap)resources.GetObject(theme + "ZoomRight_on"), (Bitmap)resources.GetObject(theme + "ZoomRight_Disabled"));
            // Runs after all images are set, passing the current IsShowZoomPlus value.
            this.ShowZoomPlus(this.IsShowZoomPlus);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rectangle ChartAreaBound()
        {
            // With no chart details the control's own Bounds is returned; otherwise the rectangle
            // runs from the main detail's PlotMinXY to the last detail's PlotMaxXY, e.g. min
            // (10,20) and max (410,320) give Rectangle(10, 20, 400, 300).
            if (dictChartDetails.Count > 0)
            {
                Point max = GetLastChartDetail().PlotMaxXY;
                Point min = GetMainChartDetail().PlotMinXY;
                Rectangle bound = new Rectangle(min.X, min.Y, max.X - min.X, max.Y - min.Y);
                return bound;
            }
            return this.Bounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SuspendUpdate()
        {
            // Layout, series and chart-area updates are suspended together, and ResumeUpdate
            // resumes the same three in the same order.
            chartContainer.SuspendLayout();
            chartContainer.Series.SuspendUpdates();
            chartContainer.ChartAreas.SuspendUpdates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumeUpdate()
        {
            chartContainer.ResumeLayout();
            chartContainer.Series.ResumeUpdates();
            chartContainer.ChartAreas.ResumeUpdates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateIsZoomable(double currentAxisSize)
        {
            // A zero or negative axis size disables reset without reading DataSource at all.
            if (currentAxisSize <= 0)
            {
                this.IsZoomResetEnable = false;
            }
            else
            {
                // Reset is enabled only when data exists and fewer points are visible than the
                // smaller of numberOfDataShown and the data count; the null check short-circuits
                // before Count is read. With numberOfDataShown 100 and 60 points, a size of 50
                // enables reset but 60 does not.
                this.IsZoomResetEnable = this.DataSource != null && currentAxisSize < Math.Min(numberOfDataShown, this.DataSource.Count);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrintChart(String title)
        {
            PrintDialog pd = default(PrintDialog);
            try {
                PrintDocument pdoc = new PrintDocument();
                // Landscape is set before the paper size is read, so the image below is sized to
                // match it.
                pdoc.DefaultPageSettings.Landscape = true;
                pdoc.PrintPage += new PrintPageEventHandler(Chart_PrintPage);
                // The image is rendered before the dialog opens, with the paper height passed as
                // the width and the paper width as the height, to fit a landscape page.
                ChartImageToPrint = GetChartImageWithSize(pdoc.DefaultPageSettings.PaperSize.Height, pdoc.DefaultPageSettings.PaperSize.Width, title);
                pd = new PrintDialog();
                pd.Document = pdoc;
                // The document prints only on OK; on cancel, ChartImageToPrint stays set and
                // nothing is printed.
                if (pd.ShowDialog() == DialogResult.OK)
                {
                    pdoc.Print();
                }
            }
            catch (Exception ex) { Lanvibex.Logger.Log(EventLogLevel.Error, "PrintChart(string title) error!!!", ex); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Chart_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The whole stored image is drawn once at (0,0), and clearing HasMorePages ends the
            // job after a single page.
            e.Graphics.DrawImage(ChartImageToPrint, Point.Empty);
            e.HasMorePages = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyChart(int width, int height, String title)
        {
            // The bitmap is released once it is on the clipboard, so the clipboard is given its
            // own copy of the image (Mono's clipboard keeps the object it is handed).
            Bitmap bmp = GetChartImageWithSize(width, height, title);
            try
            {
                Clipboard.SetImage(new Bitmap(bmp));
            }
            finally
            {
                // The finally block disposes the rendered bitmap even if SetImage throws, so only
                // the copy handed to the clipboard stays alive.
                if (bmp != null) bmp.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveChart(int width, int height, String title)
        {
            // The dialog is disposed in the outer finally whether or not the user confirms or an
            // error is thrown.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            try
            {
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                saveFileDialog.Filter = "png (*.png)|*.png";
                saveFileDialog.FilterIndex = 0;
                saveFileDialog.DefaultExt = "png";
                saveFileDialog.Title = "Save Chart";
                saveFileDialog.CheckPathExists = true;
                saveFileDialog.ShowHelp = true;
                // The title becomes the suggested file name, e.g. "Daily" becomes "Daily.png".
                saveFileDialog.FileName = title + ".png";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Rendering happens only after the user confirms, so a cancelled dialog
                    // renders nothing, and the bitmap is disposed even if Save fails.
                    Bitmap bmpFile = GetChartImageWithSize(width, height, title);
                    try
                    {
                        bmpFile.Save(saveFileDialog.FileName);
                    }
                    finally
                    {
                        if (bmpFile != null) bmpFile.Dispose();
                    }
                }
            }
            finally
            {
                if (saveFileDialog != null) saveFileDialog.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTriggerLine(Nullable<decimal> hiTriggerValue, Nullable<decimal> loTriggerValue)
        {
        }
    }
}
