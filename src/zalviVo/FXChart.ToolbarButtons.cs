/*
 * Toolbar handlers for the chart control. They rearrange the zoom buttons between two layouts,
 * step the zoom through ZoomToTheRight, reset zoom on every pane in dictChartDetails, toggle the
 * crosshair and grids, switch the main chart type, and route the drawing-tool buttons by name.
 * Zoom state is shared through the clickTimes counter and the IsZoomEnabled and IsZoomResetEnable
 * flags. ZoomToTheRight raises the counter only after the main pane accepts a step, and ZoomReset
 * sets it back to zero. Each zoom path first ends the drawing-line selection mode.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;


using static zalviVo.Themes.FXChartStyle;
using zalviVo.ChartDetail;

using jaldaNia;

namespace zalviVo
{
	public partial class FXChart: UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Swaps the icon sets and table rows of btnZoomIn and btnZoomToTheRight, so that in each
		/// mode either button shows the other's icons in the other's row. Images are looked up as a
		/// theme prefix plus a base name, and every theme other than LIGHT uses the Dark_ set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowZoomPlus(  bool bVisible )
		{
			IsShowZoomPlus = bVisible;
			this.tableLayoutPanel2.SuspendLayout();
			this.btnZoomOutAll.Visible = this.btnZoomToTheRight.Visible = bVisible;

			// Both target rows come from btnZoomOutAll and btnZoomOut, which are never moved here,
			// so they stay the same whichever mode was active before.
			int rowZoomOutAll = this.tableLayoutPanel2.GetRow(btnZoomOutAll);
			int rowZoomOut = this.tableLayoutPanel2.GetRow(btnZoomOut);

			//To control the display of Zoom+ and Zoom-
			if (bVisible)
			{
				ResourceManager rm = Properties.Resources.ResourceManager;
				string prefix = (Theme == Themes.FXChartStyle.StyleTheme.LIGHT) ? "Light_" : "Dark_";

				btnZoomIn.DisabledImage = (Bitmap)rm.GetObject(prefix + "ZoomRight_Disabled");
				btnZoomIn.NormalImage = (Bitmap)rm.GetObject(prefix + "ZoomRight");
				btnZoomIn.SelectedImage = (Bitmap)rm.GetObject(prefix + "ZoomRight_on");
				btnZoomIn.Invalidate();

				btnZoomToTheRight.DisabledImage = (Bitmap)rm.GetObject(prefix + "ZoomIn_Disabled");
				btnZoomToTheRight.NormalImage = (Bitmap)rm.GetObject(prefix + "ZoomIn");
				btnZoomToTheRight.SelectedImage = (Bitmap)rm.GetObject(prefix + "ZoomIn_on");
				btnZoomToTheRight.Invalidate();

				// Both buttons are taken out before either is re-added, and each is then placed at
				// column 0 of its new row.
				this.tableLayoutPanel2.Controls.Remove(this.btnZoomIn);
				this.tableLayoutPanel2.Controls.Remove(this.btnZoomToTheRight);
				this.tableLayoutPanel2.Controls.Add(this.btnZoomToTheRight, 0, rowZoomOut);
				this.tableLayoutPanel2.Controls.Add(this.btnZoomIn, 0, rowZoomOutAll);
			}
			else
			{
				ResourceManager rm = Properties.Resources.ResourceManager;
				string prefix = (Theme == Themes.FXChartStyle.StyleTheme.LIGHT) ? "Light_" : "Dark_";

				btnZoomIn.DisabledImage = (Bitmap)rm.GetObject(prefix + "ZoomIn_Disabled");
				btnZoomIn.NormalImage = (Bitmap)rm.GetObject(prefix + "ZoomIn");
				btnZoomIn.SelectedImage = (Bitmap)rm.GetObject(prefix + "ZoomIn_on");
				btnZoomIn.Invalidate();

				btnZoomToTheRight.DisabledImage = (Bitmap)rm.GetObject(prefix + "ZoomRight_Disabled");
				btnZoomToTheRight.NormalImage = (Bitmap)rm.GetObject(prefix + "ZoomRight");
				btnZoomToTheRight.SelectedImage = (Bitmap)rm.GetObject(prefix + "ZoomRight_on");
				btnZoomToTheRight.Invalidate();

				this.tableLayoutPanel2.Controls.Remove(this.btnZoomIn);
				this.tableLayoutPanel2.Controls.Remove(this.btnZoomToTheRight);
				this.tableLayoutPanel2.Controls.Add(this.btnZoomToTheRight, 0, rowZoomOutAll);
				this.tableLayoutPanel2.Controls.Add(this.btnZoomIn, 0, rowZoomOut);
			}
			// The row's height is set to AutoSize after the buttons move, so it sizes to whatever
			// now sits in it.
			this.tableLayoutPanel2.RowStyles[rowZoomOutAll].SizeType = SizeType.AutoSize;
			this.tableLayoutPanel2.ResumeLayout();
			this.tableLayoutPanel2.PerformLayout();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnZoomToTheRight_Click(object sender, EventArgs e)
		{
			ZoomToTheRight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ZoomToTheRight()
		{
			var chartDetail = GetMainChartDetail();

			double viewMax = chartDetail.ChartArea.AxisX.ScaleView.ViewMaximum;
			double viewMin = chartDetail.ChartArea.AxisX.ScaleView.ViewMinimum;
			// Full view means the visible span is exactly one wider than the data count. For
			// example, a view from 0 to 101 with 100 points gives 101 - 0 - 1 = 100, which counts
			// as full view. The comparison is exact double equality.
			bool isFullView = viewMax - viewMin - 1d == DataSource.Count;

			// The first step, when clickTimes is 0 or less, is allowed only from full view with
			// zoom mode off. Once a step has succeeded, later steps skip this check.
			if ((!isFullView || IsZoomEnabled) && clickTimes <= 0)
				return;

			// The same factor and zoom type are passed to CanZoom and to every pane's Zoom.
			double e1 = 50.0;
			FXChartConst.FXChartZoomType zt = FXChartConst.FXChartZoomType.Linear;

			// Leaves the ordinary zoom mode so that its selection state and this step do not
			// overlap.
			if (btnZoomIn.Selected)
			{
				btnZoomIn.Selected = !btnZoomIn.Selected;
				UpdateZoomEnabled(btnZoomIn.Selected);
			}
			EndSelectDrawingMode();
			// Marks zoom reset as available, then passes false to UpdateZoomEnabled.
			IsZoomResetEnable = true;
			UpdateZoomEnabled(!IsZoomResetEnable);

			int times = clickTimes + 1;

			// Only the main pane decides whether the step is possible, and every pane then zooms
			// by the same step count so the panes stay aligned. If the main pane refuses,
			// clickTimes is left unchanged and no pane moves.
			if (GetMainChartDetail().CanZoom(times, e1, zt))
			{
				foreach (FXChartDetail cd in dictChartDetails.Values)
				{
					cd.Zoom(times, e1, zt);
				}
				clickTimes = times;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnZoomOutAll_Click(object sender, EventArgs e)
		{
			 ZoomReset();
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ZoomReset()
		{
			// Clearing the counter lets the next ZoomToTheRight start again from the full-view
			// check.
			clickTimes = 0;
			EndSelectDrawingMode();
			// Layout is suspended while each pane resets, so the container lays out once, after
			// all of them.
			chartContainer.SuspendLayout();
			foreach(FXChartDetail fd in dictChartDetails.Values)
			{
				// foreach chartdetail zoom fit
				fd.ZoomReset();
			}
			UpdateIsZoomable(-1d);
			chartContainer.ResumeLayout(true);

			// enable the zoom to the right
			this.btnZoomToTheRight.Enabled = this.btnZoomIn.Enabled = true;

			// Both zoom flags are cleared, so the next ZoomToTheRight passes its full-view check
			// once the view really is full.
			IsZoomResetEnable = IsZoomEnabled = false;
			UpdateZoomEnabled(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnCrossHair_Click(object sender, EventArgs e)
		{
			UpdateCrossHairEnabled();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnHorizontalGrid_Click(object sender, EventArgs e)
		{
			UpdateHorizontalGridEnabled();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnVerticalGrid_Click(object sender, EventArgs e)
		{
			UpdateVerticalGridEnabled();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnLine_Click(object sender, EventArgs e)
		{
			// Listeners are notified before UpdateMainChartTypeTo runs, so they run while the
			// chart still shows the previous type.
			if (chartTypeDidChanged != null)
				chartTypeDidChanged(this, FXChartConst.FXChartType.LINE);

			UpdateMainChartTypeTo(FXChartConst.FXChartType.LINE);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnCandle_Click(object sender, EventArgs e)
		{
			if (chartTypeDidChanged != null)
				 chartTypeDidChanged(this, FXChartConst.FXChartType.CANDLE);

			UpdateMainChartTypeTo(FXChartConst.FXChartType.CANDLE);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnOHLC_Click(object sender, EventArgs e)
		{
			if (chartTypeDidChanged != null)
				chartTypeDidChanged(this, FXChartConst.FXChartType.OHLC);

			UpdateMainChartTypeTo(FXChartConst.FXChartType.OHLC);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnFunction_Click(object sender, EventArgs e)
		{
			// This handler is shared by the drawing buttons. The cast throws if the sender is not
			// a Button.
			Button b = (Button)sender;

			// Buttons are told apart by exact, case-sensitive control names, which are used as
			// they stand. A name that matches none of them does nothing, so renaming a button
			// silently cuts its action.
			if (b.Name.Equals("btnSeleteDrawnLine"))
				SetSelectDrawingMode();
			else if (b.Name.Equals("btnDrawParallelLine"))
				SetDrawingMode(FXChart.DrawingTool.ParallelLine);
			else if (b.Name.Equals("btnDrawProjectedParallelLine"))
				SetDrawingMode(FXChart.DrawingTool.ProjectedParallelLine);
			else if (b.Name.Equals("btnDrawProjectedTrendLine"))
				SetDrawingMode(FXChart.DrawingTool.ProjectedTrendLine);
			else if (b.Name.Equals("btnDrawTrendLine"))
				SetDrawingMode(FXChart.DrawingTool.TrendLine);
			else if (b.Name.Equals("btnDeleteAllLine"))
				RemoveAllDrawingDetails();
			else if (b.Name.Equals("btnTurnOffLineTool"))
				EndSelectDrawingMode();
			else if (b.Name.Equals("btnDrawHorizontalLine"))
				SetDrawingMode(FXChart.DrawingTool.HorizontalLine);
			else if (b.Name.Equals("btnDrawRetracementLine"))
				SetDrawingMode(FXChart.DrawingTool.RetracementLine);
			else if (b.Name.Equals("btnDrawArcs"))
				SetDrawingMode(FXChart.DrawingTool.ArcLine);
			else if ( b.Name.Equals("btnDrawFanLine"))
				SetDrawingMode(FXChart.DrawingTool.FanLine);
			else if (b.Name.Equals("btnDeleteSeletedLine"))
				RemoveDrawingSeleted();
			else if (b.Name.Equals("btnDrawCycleLine"))
				SetDrawingMode(FXChart.DrawingTool.CycleLine);


		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnZoomIn_MouseDown(object sender, MouseEventArgs e)
		{
			// The zoom runs on mouse press rather than on click.
			this.ZoomIn();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnZoomOut_Click(object sender, EventArgs e)
		{
			this.ZoomOut();
		}
	}
}
