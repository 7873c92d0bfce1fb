using System;
using System.Windows.Forms;

namespace zalviVo
{
    public partial class FXChart : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.coverPictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblChartFreeText = new System.Windows.Forms.Label();
            this.chartContainer = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnVerticalGrid = new FXChartOnOffButton();
            this.btnHorizontalGrid = new FXChartOnOffButton();
            this.btnLine = new FXChartOnOffButton();
            this.btnOHLC = new FXChartOnOffButton();
            this.btnCandle = new FXChartOnOffButton();
            this.btnCrossHair = new FXChartOnOffButton();
            this.btnZoomOut = new FXChartOnOffButton();
            this.btnZoomIn = new FXChartOnOffButton();
            this.btnDrawCycleLine = new FXChartOnOffButton();
            this.btnDrawRetracementLine = new FXChartOnOffButton();
            this.btnDrawFanLine = new FXChartOnOffButton();
            this.btnDrawArcs = new FXChartOnOffButton();
            this.btnDrawHorizontalLine = new FXChartOnOffButton();
            this.btnDrawProjectedParallelLine = new FXChartOnOffButton();
            this.btnDrawParallelLine = new FXChartOnOffButton();
            this.btnDrawProjectedTrendLine = new FXChartOnOffButton();
            this.btnDrawTrendLine = new FXChartOnOffButton();
            this.btnSeleteDrawnLine = new FXChartOnOffButton();
            this.btnTurnOffLineTool = new FXChartOnOffButton();
            this.btnDeleteSeletedLine = new FXChartOnOffButton();
            this.btnDeleteAllLine = new FXChartOnOffButton();
            this.btnZoomToTheRight = new FXChartOnOffButton();
            this.btnZoomOutAll = new FXChartOnOffButton();
            ((System.ComponentModel.ISupportInitialize)(this.coverPictureBox)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartContainer)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // coverPictureBox
            // 
            this.coverPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.coverPictureBox.Location = new System.Drawing.Point(0, 0);
            this.coverPictureBox.Name = "coverPictureBox";
            this.coverPictureBox.Size = new System.Drawing.Size(440, 390);
            this.coverPictureBox.TabIndex = 5;
            this.coverPictureBox.TabStop = false;
            this.coverPictureBox.Visible = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 77F));
            this.tableLayoutPanel1.Controls.Add(this.lblChartFreeText, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.chartContainer, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(440, 390);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // lblChartFreeText
            // 
            this.lblChartFreeText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblChartFreeText.Location = new System.Drawing.Point(75, 0);
            this.lblChartFreeText.Name = "lblChartFreeText";
            this.lblChartFreeText.Size = new System.Drawing.Size(285, 6);
            this.lblChartFreeText.TabIndex = 2;
            this.lblChartFreeText.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // chartContainer
            // 
            this.chartContainer.BackColor = System.Drawing.Color.Empty;
            this.tableLayoutPanel1.SetColumnSpan(this.chartContainer, 2);
            this.chartContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartContainer.Location = new System.Drawing.Point(75, 9);
            this.chartContainer.MinimumSize = new System.Drawing.Size(1, 1);
            this.chartContainer.Name = "chartContainer";
            this.chartContainer.Size = new System.Drawing.Size(362, 378);
            this.chartContainer.TabIndex = 7;
            this.chartContainer.Text = "chart1";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.btnVerticalGrid, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.btnHorizontalGrid, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.btnLine, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnOHLC, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnCandle, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.btnCrossHair, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.btnZoomOut, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.btnZoomIn, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawCycleLine, 0, 11);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawRetracementLine, 0, 10);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawFanLine, 1, 10);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawArcs, 1, 9);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawHorizontalLine, 0, 9);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawProjectedParallelLine, 1, 8);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawParallelLine, 0, 8);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawProjectedTrendLine, 1, 7);
            this.tableLayoutPanel2.Controls.Add(this.btnDrawTrendLine, 0, 7);
            this.tableLayoutPanel2.Controls.Add(this.btnSeleteDrawnLine, 1, 6);
            this.tableLayoutPanel2.Controls.Add(this.btnTurnOffLineTool, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this.btnDeleteSeletedLine, 1, 5);
            this.tableLayoutPanel2.Controls.Add(this.btnDeleteAllLine, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.btnZoomToTheRight, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.btnZoomOutAll, 1, 4);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 9);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 12;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(66, 349);
            this.tableLayoutPanel2.TabIndex = 8;
            // 
            // btnVerticalGrid
            // 
            this.btnVerticalGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnVerticalGrid.FlatAppearance.BorderSize = 0;
            this.btnVerticalGrid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVerticalGrid.Image = Properties.Resources.Light_VG;
            this.btnVerticalGrid.Location = new System.Drawing.Point(34, 58);
            this.btnVerticalGrid.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnVerticalGrid.Name = "btnVerticalGrid";
            this.btnVerticalGrid.NormalImage = Properties.Resources.Light_VG;
            this.btnVerticalGrid.SelectedImage = Properties.Resources.Light_VG_on;
            this.btnVerticalGrid.Size = new System.Drawing.Size(31, 28);
            this.btnVerticalGrid.TabIndex = 2;
            this.btnVerticalGrid.UseVisualStyleBackColor = false;
            this.btnVerticalGrid.Click += new System.EventHandler(this.btnVerticalGrid_Click);
            // 
            // btnHorizontalGrid
            // 
            this.btnHorizontalGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnHorizontalGrid.FlatAppearance.BorderSize = 0;
            this.btnHorizontalGrid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHorizontalGrid.Image = Properties.Resources.Light_HG;
            this.btnHorizontalGrid.Location = new System.Drawing.Point(1, 58);
            this.btnHorizontalGrid.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnHorizontalGrid.Name = "btnHorizontalGrid";
            this.btnHorizontalGrid.NormalImage = Properties.Resources.Light_HG;
            this.btnHorizontalGrid.SelectedImage = Properties.Resources.Light_HG_on;
            this.btnHorizontalGrid.Size = new System.Drawing.Size(31, 28);
            this.btnHorizontalGrid.TabIndex = 1;
            this.btnHorizontalGrid.UseVisualStyleBackColor = false;
            this.btnHorizontalGrid.Click += new System.EventHandler(this.btnHorizontalGrid_Click);
            // 
            // btnLine
            // 
            this.btnLine.FlatAppearance.BorderSize = 0;
            this.btnLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLine.Image = Properties.Resources.Light_Line;
            this.btnLine.Location = new System.Drawing.Point(1, 0);
            this.btnLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnLine.Name = "btnLine";
            this.btnLine.NormalImage = Properties.Resources.Light_Line;
            this.btnLine.SelectedImage = Properties.Resources.Light_Line_on;
            this.btnLine.Size = new System.Drawing.Size(31, 28);
            this.btnLine.TabIndex = 4;
            this.btnLine.UseVisualStyleBackColor = false;
            this.btnLine.Click += new System.EventHandler(this.btnLine_Click);
            // 
            // btnOHLC
            // 
            this.btnOHLC.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnOHLC.FlatAppearance.BorderSize = 0;
            this.btnOHLC.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOHLC.Image = Properties.Resources.Light_OHLC;
            this.btnOHLC.Location = new System.Drawing.Point(34, 0);
            this.btnOHLC.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnOHLC.Name = "btnOHLC";
            this.btnOHLC.NormalImage = Properties.Resources.Light_OHLC;
            this.btnOHLC.SelectedImage = Properties.Resources.Light_OHLC_on;
            this.btnOHLC.Size = new System.Drawing.Size(31, 28);
            this.btnOHLC.TabIndex = 6;
            this.btnOHLC.UseVisualStyleBackColor = false;
            this.btnOHLC.Click += new System.EventHandler(this.btnOHLC_Click);
            // 
            // btnCandle
            // 
            this.btnCandle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCandle.FlatAppearance.BorderSize = 0;
            this.btnCandle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCandle.Image = Properties.Resources.Light_Candle;
            this.btnCandle.Location = new System.Drawing.Point(1, 29);
            this.btnCandle.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnCandle.Name = "btnCandle";
            this.btnCandle.NormalImage = Properties.Resources.Light_Candle;
            this.btnCandle.SelectedImage = Properties.Resources.Light_Candle_on;
            this.btnCandle.Size = new System.Drawing.Size(31, 28);
            this.btnCandle.TabIndex = 5;
            this.btnCandle.UseVisualStyleBackColor = false;
            this.btnCandle.Click += new System.EventHandler(this.btnCandle_Click);
            // 
            // btnCrossHair
            // 
            this.btnCrossHair.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCrossHair.FlatAppearance.BorderSize = 0;
            this.btnCrossHair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCrossHair.Image = Properties.Resources.Light_CH;
            this.btnCrossHair.Location = new System.Drawing.Point(34, 29);
            this.btnCrossHair.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnCrossHair.Name = "btnCrossHair";
            this.btnCrossHair.NormalImage = Properties.Resources.Light_CH;
            this.btnCrossHair.SelectedImage = Properties.Resources.Light_CH_on;
            this.btnCrossHair.Size = new System.Drawing.Size(31, 28);
            this.btnCrossHair.TabIndex = 3;
            this.btnCrossHair.UseVisualStyleBackColor = false;
            this.btnCrossHair.Click += new System.EventHandler(this.btnCrossHair_Click);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.FlatAppearance.BorderSize = 0;
            this.btnZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomOut.Image = Properties.Resources.Light_ZoomOut;
            this.btnZoomOut.Location = new System.Drawing.Point(34, 87);
            this.btnZoomOut.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.NormalImage = Properties.Resources.Light_ZoomOut;
            this.btnZoomOut.SelectedImage = Properties.Resources.Light_ZoomOut_on;
            this.btnZoomOut.Size = new System.Drawing.Size(31, 28);
            this.btnZoomOut.TabIndex = 21;
            this.btnZoomOut.Text = "Zoom Out";
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.FlatAppearance.BorderSize = 0;
            this.btnZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomIn.Image = Properties.Resources.Light_ZoomIn;
            this.btnZoomIn.Location = new System.Drawing.Point(1, 87);
            this.btnZoomIn.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.NormalImage = Properties.Resources.Light_ZoomIn;
            this.btnZoomIn.SelectedImage = Properties.Resources.Light_ZoomIn_on;
            this.btnZoomIn.Size = new System.Drawing.Size(31, 28);
            this.btnZoomIn.TabIndex = 22;
            this.btnZoomIn.Text = "Zoom In";
            this.btnZoomIn.UseVisualStyleBackColor = true;
            this.btnZoomIn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnZoomIn_MouseDown);
            // 
            // btnDrawCycleLine
            // 
            this.btnDrawCycleLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawCycleLine.FlatAppearance.BorderSize = 0;
            this.btnDrawCycleLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawCycleLine.Image = Properties.Resources.Light_Cycles;
            this.btnDrawCycleLine.Location = new System.Drawing.Point(1, 319);
            this.btnDrawCycleLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawCycleLine.Name = "btnDrawCycleLine";
            this.btnDrawCycleLine.NormalImage = Properties.Resources.Light_Cycles;
            this.btnDrawCycleLine.SelectedImage = Properties.Resources.Light_Cycles_on;
            this.btnDrawCycleLine.Size = new System.Drawing.Size(31, 28);
            this.btnDrawCycleLine.TabIndex = 20;
            this.btnDrawCycleLine.UseVisualStyleBackColor = false;
            this.btnDrawCycleLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDrawRetracementLine
            // 
            this.btnDrawRetracementLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawRetracementLine.FlatAppearance.BorderSize = 0;
            this.btnDrawRetracementLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawRetracementLine.Image = Properties.Resources.Light_Retracement;
            this.btnDrawRetracementLine.Location = new System.Drawing.Point(1, 290);
            this.btnDrawRetracementLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawRetracementLine.Name = "btnDrawRetracementLine";
            this.btnDrawRetracementLine.NormalImage = Properties.Resources.Light_Retracement;
            this.btnDrawRetracementLine.SelectedImage = Properties.Resources.Light_Retracement_on;
            this.btnDrawRetracementLine.Size = new System.Drawing.Size(31, 28);
            this.btnDrawRetracementLine.TabIndex = 18;
            this.btnDrawRetracementLine.UseVisualStyleBackColor = false;
            this.btnDrawRetracementLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDrawFanLine
            // 
            this.btnDrawFanLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawFanLine.FlatAppearance.BorderSize = 0;
            this.btnDrawFanLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawFanLine.Image = Properties.Resources.Light_Fans_Line;
            this.btnDrawFanLine.Location = new System.Drawing.Point(34, 290);
            this.btnDrawFanLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawFanLine.Name = "btnDrawFanLine";
            this.btnDrawFanLine.NormalImage = Properties.Resources.Light_Fans_Line;
            this.btnDrawFanLine.SelectedImage = Properties.Resources.Light_Fans_Line_on;
            this.btnDrawFanLine.Size = new System.Drawing.Size(31, 28);
            this.btnDrawFanLine.TabIndex = 19;
            this.btnDrawFanLine.UseVisualStyleBackColor = false;
            this.btnDrawFanLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDrawArcs
            // 
            this.btnDrawArcs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawArcs.FlatAppearance.BorderSize = 0;
            this.btnDrawArcs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawArcs.Image = Properties.Resources.Light_Arcs;
            this.btnDrawArcs.Location = new System.Drawing.Point(34, 261);
            this.btnDrawArcs.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawArcs.Name = "btnDrawArcs";
            this.btnDrawArcs.NormalImage = Properties.Resources.Light_Arcs;
            this.btnDrawArcs.SelectedImage = Properties.Resources.Light_Arcs_on;
            this.btnDrawArcs.Size = new System.Drawing.Size(31, 28);
            this.btnDrawArcs.TabIndex = 17;
            this.btnDrawArcs.UseVisualStyleBackColor = false;
            this.btnDrawArcs.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDrawHorizontalLine
            // 
            this.btnDrawHorizontalLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawHorizontalLine.FlatAppearance.BorderSize = 0;
            this.btnDrawHorizontalLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawHorizontalLine.Image = Properties.Resources.Light_Horizontal_Line;
            this.btnDrawHorizontalLine.Location = new System.Drawing.Point(1, 261);
            this.btnDrawHorizontalLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawHorizontalLine.Name = "btnDrawHorizontalLine";
            this.btnDrawHorizontalLine.NormalImage = Properties.Resources.Light_Horizontal_Line;
            this.btnDrawHorizontalLine.SelectedImage = Properties.Resources.Light_Horizontal_Line_on;
            this.btnDrawHorizontalLine.Size = new System.Drawing.Size(31, 28);
            this.btnDrawHorizontalLine.TabIndex = 16;
            this.btnDrawHorizontalLine.UseVisualStyleBackColor = false;
            this.btnDrawHorizontalLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDrawProjectedParallelLine
            // 
            this.btnDrawProjectedParallelLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawProjectedParallelLine.FlatAppearance.BorderSize = 0;
            this.btnDrawProjectedParallelLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawProjectedParallelLine.Image = Properties.Resources.Light_Projected_Parallel_Line;
            this.btnDrawProjectedParallelLine.Location = new System.Drawing.Point(34, 232);
            this.btnDrawProjectedParallelLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawProjectedParallelLine.Name = "btnDrawProjectedParallelLine";
            this.btnDrawProjectedParallelLine.NormalImage = Properties.Resources.Light_Projected_Parallel_Line;
            this.btnDrawProjectedParallelLine.SelectedImage = Properties.Resources.Light_Projected_Parallel_Line_on;
            this.btnDrawProjectedParallelLine.Size = new System.Drawing.Size(31, 28);
            this.btnDrawProjectedParallelLine.TabIndex = 15;
            this.btnDrawProjectedParallelLine.UseVisualStyleBackColor = false;
            this.btnDrawProjectedParallelLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDrawParallelLine
            // 
            this.btnDrawParallelLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawParallelLine.FlatAppearance.BorderSize = 0;
            this.btnDrawParallelLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawParallelLine.Image = Properties.Resources.Light_Parallel_Line;
            this.btnDrawParallelLine.Location = new System.Drawing.Point(1, 232);
            this.btnDrawParallelLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawParallelLine.Name = "btnDrawParallelLine";
            this.btnDrawParallelLine.NormalImage = Properties.Resources.Light_Parallel_Line;
            this.btnDrawParallelLine.SelectedImage = Properties.Resources.Light_Parallel_Line_on;
            this.btnDrawParallelLine.Size = new System.Drawing.Size(31, 28);
            this.btnDrawParallelLine.TabIndex = 14;
            this.btnDrawParallelLine.UseVisualStyleBackColor = false;
            this.btnDrawParallelLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDrawProjectedTrendLine
            // 
            this.btnDrawProjectedTrendLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawProjectedTrendLine.FlatAppearance.BorderSize = 0;
            this.btnDrawProjectedTrendLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawProjectedTrendLine.Image = Properties.Resources.Light_Projected_Trend_Line;
            this.btnDrawProjectedTrendLine.Location = new System.Drawing.Point(34, 203);
            this.btnDrawProjectedTrendLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawProjectedTrendLine.Name = "btnDrawProjectedTrendLine";
            this.btnDrawProjectedTrendLine.NormalImage = Properties.Resources.Light_Projected_Trend_Line;
            this.btnDrawProjectedTrendLine.SelectedImage = Properties.Resources.Light_Projected_Trend_Line_on;
            this.btnDrawProjectedTrendLine.Size = new System.Drawing.Size(31, 28);
            this.btnDrawProjectedTrendLine.TabIndex = 12;
            this.btnDrawProjectedTrendLine.UseVisualStyleBackColor = false;
            this.btnDrawProjectedTrendLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDrawTrendLine
            // 
            this.btnDrawTrendLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDrawTrendLine.FlatAppearance.BorderSize = 0;
            this.btnDrawTrendLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDrawTrendLine.Image = Properties.Resources.Light_Trend_Line;
            this.btnDrawTrendLine.Location = new System.Drawing.Point(1, 203);
            this.btnDrawTrendLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDrawTrendLine.Name = "btnDrawTrendLine";
            this.btnDrawTrendLine.NormalImage = Properties.Resources.Light_Trend_Line;
            this.btnDrawTrendLine.SelectedImage = Properties.Resources.Light_Trend_Line_on;
            this.btnDrawTrendLine.Size = new System.Drawing.Size(31, 28);
            this.btnDrawTrendLine.TabIndex = 13;
            this.btnDrawTrendLine.UseVisualStyleBackColor = false;
            this.btnDrawTrendLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnSeleteDrawnLine
            // 
            this.btnSeleteDrawnLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSeleteDrawnLine.FlatAppearance.BorderSize = 0;
            this.btnSeleteDrawnLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSeleteDrawnLine.Image = Properties.Resources.Light_Select_Drawn_Line;
            this.btnSeleteDrawnLine.Location = new System.Drawing.Point(34, 174);
            this.btnSeleteDrawnLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnSeleteDrawnLine.Name = "btnSeleteDrawnLine";
            this.btnSeleteDrawnLine.NormalImage = Properties.Resources.Light_Select_Drawn_Line;
            this.btnSeleteDrawnLine.SelectedImage = Properties.Resources.Light_Select_Drawn_Line_on;
            this.btnSeleteDrawnLine.Size = new System.Drawing.Size(31, 28);
            this.btnSeleteDrawnLine.TabIndex = 10;
            this.btnSeleteDrawnLine.UseVisualStyleBackColor = false;
            this.btnSeleteDrawnLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnTurnOffLineTool
            // 
            this.btnTurnOffLineTool.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnTurnOffLineTool.FlatAppearance.BorderSize = 0;
            this.btnTurnOffLineTool.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTurnOffLineTool.Image = Properties.Resources.Light_Undo_Line_Tool;
            this.btnTurnOffLineTool.Location = new System.Drawing.Point(1, 174);
            this.btnTurnOffLineTool.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnTurnOffLineTool.Name = "btnTurnOffLineTool";
            this.btnTurnOffLineTool.NormalImage = Properties.Resources.Light_Undo_Line_Tool;
            this.btnTurnOffLineTool.SelectedImage = Properties.Resources.Light_Undo_Line_Tool_on;
            this.btnTurnOffLineTool.Size = new System.Drawing.Size(31, 28);
            this.btnTurnOffLineTool.TabIndex = 11;
            this.btnTurnOffLineTool.UseVisualStyleBackColor = false;
            this.btnTurnOffLineTool.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDeleteSeletedLine
            // 
            this.btnDeleteSeletedLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDeleteSeletedLine.FlatAppearance.BorderSize = 0;
            this.btnDeleteSeletedLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSeletedLine.Image = Properties.Resources.Light_Delete_Selected_Tools;
            this.btnDeleteSeletedLine.Location = new System.Drawing.Point(34, 145);
            this.btnDeleteSeletedLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDeleteSeletedLine.Name = "btnDeleteSeletedLine";
            this.btnDeleteSeletedLine.NormalImage = Properties.Resources.Light_Delete_Selected_Tools;
            this.btnDeleteSeletedLine.SelectedImage = Properties.Resources.Light_Delete_Selected_Tools_on;
            this.btnDeleteSeletedLine.Size = new System.Drawing.Size(31, 28);
            this.btnDeleteSeletedLine.TabIndex = 8;
            this.btnDeleteSeletedLine.UseVisualStyleBackColor = false;
            this.btnDeleteSeletedLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnDeleteAllLine
            // 
            this.btnDeleteAllLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDeleteAllLine.FlatAppearance.BorderSize = 0;
            this.btnDeleteAllLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteAllLine.Image = Properties.Resources.Light_Delete_All_Tools;
            this.btnDeleteAllLine.Location = new System.Drawing.Point(1, 145);
            this.btnDeleteAllLine.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnDeleteAllLine.Name = "btnDeleteAllLine";
            this.btnDeleteAllLine.NormalImage = Properties.Resources.Light_Delete_All_Tools;
            this.btnDeleteAllLine.SelectedImage = Properties.Resources.Light_Delete_All_Tools_on;
            this.btnDeleteAllLine.Size = new System.Drawing.Size(31, 28);
            this.btnDeleteAllLine.TabIndex = 9;
            this.btnDeleteAllLine.UseVisualStyleBackColor = false;
            this.btnDeleteAllLine.Click += new System.EventHandler(this.btnFunction_Click);
            // 
            // btnZoomToTheRight
            // 
            this.btnZoomToTheRight.FlatAppearance.BorderSize = 0;
            this.btnZoomToTheRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomToTheRight.Image = Properties.Resources.Light_ZoomRight;
            this.btnZoomToTheRight.Location = new System.Drawing.Point(1, 116);
            this.btnZoomToTheRight.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnZoomToTheRight.Name = "btnZoomToTheRight";
            this.btnZoomToTheRight.NormalImage = Properties.Resources.Light_ZoomRight;
            this.btnZoomToTheRight.SelectedImage = Properties.Resources.Light_ZoomRight_on;
            this.btnZoomToTheRight.Size = new System.Drawing.Size(31, 27);
            this.btnZoomToTheRight.TabIndex = 23;
            this.btnZoomToTheRight.Text = "Zoom to the right";
            this.btnZoomToTheRight.UseVisualStyleBackColor = true;
            this.btnZoomToTheRight.Click += new System.EventHandler(this.btnZoomToTheRight_Click);
            // 
            // btnZoomOutAll
            // 
            this.btnZoomOutAll.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnZoomOutAll.FlatAppearance.BorderSize = 0;
            this.btnZoomOutAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomOutAll.Image = Properties.Resources.Light_ZR;
            this.btnZoomOutAll.Location = new System.Drawing.Point(34, 116);
            this.btnZoomOutAll.Margin = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.btnZoomOutAll.Name = "btnZoomOutAll";
            this.btnZoomOutAll.NormalImage = Properties.Resources.Light_ZR;
            this.btnZoomOutAll.SelectedImage = Properties.Resources.Light_ZR_on;
            this.btnZoomOutAll.Size = new System.Drawing.Size(31, 28);
            this.btnZoomOutAll.TabIndex = 0;
            this.btnZoomOutAll.Text = "Zoom Out All";
            this.btnZoomOutAll.UseVisualStyleBackColor = false;
            this.btnZoomOutAll.Click += new System.EventHandler(this.btnZoomOutAll_Click);
            // 
            // FXChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.coverPictureBox);
            this.Name = "FXChart";
            this.Size = new System.Drawing.Size(440, 390);
            ((System.ComponentModel.ISupportInitialize)(this.coverPictureBox)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chartContainer)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
