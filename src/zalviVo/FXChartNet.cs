/*
 * Handles the FXChart's drawing edit mode and its zoom buttons. A mouse point goes to
 * SelectDrawingAtPoint, which hit-tests the drawings. A hit either puts a drawing into edit mode
 * through StartDrawingEditMode, or ends the current edit through EndDrawingEditMode. The
 * selectedChartDrawing field and drawLayer are shared by these steps. clickTimes counts zoom
 * steps: ZoomIn acts only when it is zero, and ZoomOut either lowers it and re-zooms every chart
 * detail, or, at zero, undoes one saved view of the main chart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using jaldaNia;

using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;

namespace zalviVo
{
	public partial class FXChart : UserControl, INotifyPropertyChanged
	{
		#region 一般メソッド



		#region method

		#region 編集モード実行メソッド

		#region editモード実行メソッド
		/// <summary>
		/// 指定されたオブジェクトを編集モードにする
		/// </summary>
		/// <param name="drawingIdentifier"></param>
		public void StartDrawingEditMode(String drawingIdentifier)
		{
			// Everything below reads this.selectedChartDrawing, not the identifier passed in, so
			// the caller must set that field first, as SelectDrawingAtPoint does. The drawing is
			// removed from the chart and shown as hotspots on drawLayer instead.
			FXChartDetail objDetail	= null;

			int x,y;
			Point drawStart = Point.Empty;
			Point drawEnd = Point.Empty;

			// チャートから描画を外して編集状態にする
			this.RemoveDrawingFromChart(this.selectedChartDrawing.ChartIdentifier, this.selectedChartDrawing.DrawingIdentifier);
			this.selectedChartDrawing.StartEditingMode();

			objDetail = this.GetChartDetailByIdentifier(this.selectedChartDrawing.ChartIdentifier);

			//最初に書いたポイント
			drawStart = this.selectedChartDrawing.getPointFromChartDetail(this.selectedChartDrawing.SelectedPoint[0], objDetail);

			// 選択オブジェクトのタイプによって、編集モードに変更される範囲
			switch (selectedChartDrawing.DrawingTool)
			{
				// 水平線と矢印はポイントが一つだけ。描画エリアの横中央に置く
				case FXChart.DrawingTool.HorizontalLine:
				case FXChart.DrawingTool.Arrow:
					// Only X moves, and Y keeps the first point's value; for example, a chart
					// bound 600 wide gives X = 300.
					drawStart.X = objDetail.GetChartBound().Width / 2;
					drawEnd = drawStart;
					break;

				// サイクルラインは描画エリアの縦中央に置く
				case FXChart.DrawingTool.CycleLine:
					// For example, Top 20 and Bottom 220 give Y = 120, while X keeps the first
					// point's value.
					drawStart.Y = (objDetail.GetChartBound().Top + objDetail.GetChartBound().Bottom) / 2;
					drawEnd = drawStart;
					break;

				// ポイントが一つだけのオブジェクト
				case FXChart.DrawingTool.Picture:
				case FXChart.DrawingTool.Text:
				case FXChart.DrawingTool.OpenBuyTool:
				case FXChart.DrawingTool.OpenSellTool:
				case FXChart.DrawingTool.SettleBuyTool:
				case FXChart.DrawingTool.SettleSellTool:
					// For these tools drawEnd stays Point.Empty, and only the first selected point
					// is read.
					break;

				default:
					//２番目に書いたポイント
					// Every tool not listed above needs at least two selected points;
					// SelectedPoint[1] must exist.
					drawEnd	= this.selectedChartDrawing.getPointFromChartDetail(this.selectedChartDrawing.SelectedPoint[1], objDetail);
					break;
			}

			this.selectedChartDrawing.DrawHotSpotOnDrawLayer(
				this.drawLayer,
				this.selectedChartDrawing.DrawingIdentifier,
				drawStart,
				drawEnd,
				objDetail.GetChartBound(),
				0);

			// 平行線は２本目の線も編集モードにする
			if (this.selectedChartDrawing.DrawingTool == FXChart.DrawingTool.ParallelLine ||
				this.selectedChartDrawing.DrawingTool == FXChart.DrawingTool.ProjectedParallelLine)
			{
				//３番目に書いたポイント
				// Parallel lines need four selected points; points 2 and 3 hold the second line,
				// drawn with hotspot index 1, while the first line uses index 0.
				drawStart = this.selectedChartDrawing.getPointFromChartDetail(this.selectedChartDrawing.SelectedPoint[2], objDetail);
				//４番目に書いたポイント
				drawEnd	= this.selectedChartDrawing.getPointFromChartDetail(this.selectedChartDrawing.SelectedPoint[3], objDetail);

				this.selectedChartDrawing.DrawHotSpotOnDrawLayer(
					this.drawLayer,
					this.selectedChartDrawing.DrawingIdentifier,
					drawStart,
					drawEnd,
					objDetail.GetChartBound(),
					1);
			}
		}
		#endregion

		#region editモード終了メソッド
		/// <summary>
		/// 編集モードを終了する
		/// </summary>
		/// <param name="drawing"></param>
		/// <param name="point"></param>
		public void EndDrawingEditMode(FXChartDrawing drawing, Point point)
		{
			// Ending the edit is left to the drawing itself, using the shared drawLayer;
			// SelectDrawingAtPoint passes Point.Empty here.
			drawing.EndEditingMode(this.drawLayer, point);
		}
		#endregion

		#region マウスポインターが描画にあるか確かめるメソッド
		/// <summary>
		/// マウスポインターが描画にあるか確かめて、マウスポインター同じ時、描画を編集モードにする
		/// </summary>
		/// <param name="mousePoint"></param>
		public void SelectDrawingAtPoint(Point mousePoint)
		{
			FXChartDrawing foundChartDrawing			= null;
			List<FXChartDrawing> localListChartDrawing	= this.listChartDrawing;
			FXChartDetail objDetail						= null;

			// Only the first selectable drawing under the pointer counts, and drawings whose chart
			// detail cannot be found are skipped.
			foreach (FXChartDrawing draw in localListChartDrawing)
			{
				objDetail = this.GetChartDetailByIdentifier(draw.ChartIdentifier);

				if (objDetail == null)
				{
					continue;
				}

				if (draw.IsOnTheLine(mousePoint, objDetail) == true && draw.IsSelectable == true)
				{
					// When a drawing is already selected, a hit does not switch the selection.
					// foundChartDrawing stays null, so the else branch below ends the current edit
					// and clears the selection. A click on empty space has the same effect. With
					// nothing selected, the drawing that was hit is selected and its edit mode
					// starts.
					if (this.selectedChartDrawing != null)
					{
						foundChartDrawing = null;
						break;
					}
					foundChartDrawing = draw;
					break;
				}
			}

			if (foundChartDrawing != null)
			{
				this.selectedChartDrawing = foundChartDrawing;
				this.StartDrawingEditMode(this.selectedChartDrawing.DrawingIdentifier);
				return;
			}
			else
			{
				if (this.selectedChartDrawing != null)
				{
					this.EndDrawingEditMode(this.selectedChartDrawing, Point.Empty);
					this.selectedChartDrawing = null;
				}
			}
		}
		#endregion

		#endregion

		#region UpdateDrawingMousePointメソッド

		/// <summary>
		/// マウスポインターの位置とその値を画面に現すメソッド
		/// </summary>
		public void UpdateDrawingMousePoint()
		{
			foreach(FXChartDrawing iChartDrawing in this.listChartDrawing)
			{
				FXChartDetail objDetail = this.GetChartDetailByIdentifier(iChartDrawing.ChartIdentifier);
			}
		}

		#endregion

		#region ボタンが押された時実行されるメソッド

		#region zoomInメソッド

		/// <summary>
		/// zoomInボタンが押された時、呼び出されるメソッド
		/// </summary>
		public void ZoomIn()
		{
			// ズーム中は実行しない
			if (this.clickTimes != 0) return;

			this.EndSelectDrawingMode();
			UpdateZoomEnabled();

			// This toggles the button rather than setting it, so each accepted ZoomIn call flips
			// its state.
			this.btnZoomToTheRight.Enabled = !this.btnZoomToTheRight.Enabled;

			// 現在の表示範囲を取得
			double y = this.GetMainChartDetail().ChartArea.AxisX.ScaleView.ViewMaximum;
			double x = this.GetMainChartDetail().ChartArea.AxisX.ScaleView.ViewMinimum;

			// y and x hold the visible maximum and minimum, and their difference is the visible
			// span; for example, 100 to 250 gives 150.
			UpdateIsZoomable(y - x);
		}
		#endregion
		
		#region zoomOutメソッド

		/// <summary>
		/// zoomOutボタンが押された時、呼び出されるメソッド
		/// </summary>
		public void ZoomOut()
		{
			FXChartConst.FXChartZoomType zoomType	= FXChartConst.FXChartZoomType.Linear;
			double	xLimit							= 0;
			double	y								= 0;
			double	x								= 0;

			this.EndSelectDrawingMode();
			this.EndDrawingMode();

			// Each ZoomOut removes one zoom step and re-zooms every chart detail with the new
			// count and a linear limit of 50. When the count reaches zero, the zoom buttons come
			// back on and the reset and zoom flags go off.
			if (this.clickTimes > 0)
			{
				zoomType = FXChartConst.FXChartZoomType.Linear;
				xLimit = 50;

				this.clickTimes--;

				if (this.clickTimes == 0)
				{
					this.btnZoomIn.Enabled = this.btnZoomToTheRight.Enabled = true;
					IsZoomResetEnable = IsZoomEnabled = false;
				}

				if (zoomType == FXChartConst.FXChartZoomType.Magnification)
				{
					xLimit = double.Parse(String.Format("{0:0.00}", 1d / xLimit));
				}

				foreach (FXChartDetail objDetail in this.dictChartDetails.Values)
				{
					objDetail.Zoom(this.clickTimes, xLimit, zoomType);
				}
			}
			else
			{
				// メインチャートのズームを戻す
				this.GetMainChartDetail().ChartArea.AxisX.ScaleView.ZoomReset(1);

				// After ZoomReset(1) restores the main chart's previous view, each chart detail is
				// aligned to its own axis position and size, both truncated to int.
				foreach(FXChartDetail objDetail in this.dictChartDetails.Values)
				{
					UpdateChartViewRange(objDetail, (int)objDetail.ChartArea.AxisX.ScaleView.Position, (int)objDetail.ChartArea.AxisX.ScaleView.Size);
				}
			}

			y = this.GetMainChartDetail().ChartArea.AxisX.ScaleView.ViewMaximum;
			x = this.GetMainChartDetail().ChartArea.AxisX.ScaleView.ViewMinimum;

			// This checks whether the whole data range is shown. For example, ViewMinimum 0,
			// ViewMaximum 501 and 500 data points give 501 - 0 - 1 = 500, a match, so the zoom
			// buttons are re-enabled whichever branch ran.
			if (y - x - 1 == this.DataSource.Count())
			{
				this.btnZoomIn.Enabled = this.btnZoomToTheRight.Enabled = true;
				IsZoomResetEnable = IsZoomEnabled = false;
			}

			UpdateIsZoomable(y - x);
		}
		#endregion

		#region ZoomPlusSwitchメソッド
		/// <summary>
		/// ズームプラスをオンオフスイッチ
		/// </summary>
		public void ZoomPlusSwitch()
		{
			// The zoom-plus display is switched to the opposite of its current state.
			ShowZoomPlus(!IsShowZoomPlus);
		}		
		#endregion







		#endregion







		#endregion

		#endregion
	}
}
