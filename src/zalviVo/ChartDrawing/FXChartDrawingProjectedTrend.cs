/*
 * Draws a trend line through two chosen chart points and stretches it across the chart, with a
 * text label at its middle. The points are kept in SelectedPoint as timestamp and Y value pairs
 * and are turned into pixels through FXChartDetail. Placing (DrawLineOnDrawLayer) and editing
 * (DrawEditingLineOnDrawLayer) both end in DrawProjectedTrendLine. UpdateMousePoint(chartDetail)
 * caches a pixel slope in the shared slope field, and IsOnTheLine reads that field for hit
 * testing, so the update must run first for hits to match the current view. IsDrawing is set true
 * while a redraw is under way and false when it completes.
 */
#pragma warning disable 108,114

namespace zalviVo.ChartDrawing
{
	using System;
	using System.Linq;
	using System.Windows.Forms;
	using System.Drawing;
	using zalviVo.ChartDetail;
	using zalviVo.Themes;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms.DataVisualization.Charting;
	using zalviVo.Drawing;

	#pragma warning disable  108,114
	internal class FXChartDrawingProjectedTrend : zalviVo.ChartDrawing.FXChartDrawing
	{
		/// <summary>
		/// Used only when Chart is null, which is the case for the restore constructor; PrepartData
		/// then takes its colours from here.
		/// </summary>
		private FXChartStyle.StyleTheme theme;

		public FXChartDrawingProjectedTrend(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
		{
			// Chart must be set before PrepartData, because PrepartData reads Chart.Theme.
			Chart = chart;
			PrepartData();
		}

		/// <summary>
		/// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
		/// since the program started.
		/// </summary>
		public FXChartDrawingProjectedTrend(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
		{
			// Must be assigned before PrepartData, which falls back to this theme when no chart is
			// attached.
			this.theme = theme;
			PrepartData();
		}

		public FXChartDrawingProjectedTrend(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
		{
			Chart = chart;
			PrepartData();
			// Runs after PrepartData so this font is not replaced by the default text setup.
			SetTextFont(font);
		}

		/// <summary>
		/// Shared setup for every constructor. The text and the line both take the theme's
		/// "FgColor", and the line is solid and one pixel wide.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PrepartData()
		{
			// Each constructor calls this once, so the suffix is added once; the line and its
			// "-Text" label are both keyed off the resulting identifier.
			this.DrawingIdentifier = this.DrawingIdentifier + "-ProjectedTrend";
			this.SetToolTip(System.Convert.ToString("Projected Trend Line\n"));
			this.SetTextFormat(new System.Drawing.StringFormat(StringFormatFlags.DisplayFormatControl));

			FXChartStyle.StyleTheme currentTheme;
			if (this.Chart != null)
			{
				currentTheme = this.Chart.Theme;
			}
			else
			{
				currentTheme = this.theme;
			}

			System.Drawing.Color clText = FXChartStyle.ColorForKey(currentTheme, "FgColor");
			this.SetTextColor(clText);
			this.SetTextAngle(0f);
			this.SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);
			this.SetPen(clText, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
		}

		/// <summary>
		/// A line can be drawn only once both of its anchor points exist.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsDataReadyToDraw()
		{
			return this.SelectedPoint.Count > 1;
		}

		/// <summary>
		/// Extends the line through point1 and point2 to the chart's top and bottom edges, or to
		/// its left and right edges when it is horizontal. The X of each end is not clipped to the
		/// chart's sides. The drawing layer is invalidated even if drawing throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrawProjectedTrendLine(zalviVo.Drawing.FXDrawLayerControl drawLayer, System.Drawing.Point point1, System.Drawing.Point point2, zalviVo.ChartDetail.FXChartDetail cd, bool lineDrawNow = false)
		{
			try
			{
				this.IsDrawing = true;
				int x1 = 0;
				int x2 = 0;
				int y1 = 0;
				int y2 = 0;
				int startPointX = 0;
				int startPointY = 0;
				int endPointX = 0;
				int endPointY = 0;
				double? slope;
				double? yInterception;
				System.Drawing.Rectangle chartRect = cd.GetChartBound();
				x1 = point1.X;
				y1 = point1.Y;
				x2 = point2.X;
				y2 = point2.Y;

				if (x2 == x1)
				{
					slope = System.Convert.ToDouble(double.NaN);
					yInterception = System.Convert.ToDouble(double.NaN);
					startPointX = x1;
					endPointX = startPointX;
					startPointY = chartRect.Top;
					endPointY = chartRect.Bottom - 1;
				}
				else if (y2 == y1)
				{
					slope = System.Convert.ToDouble(0);
					yInterception = System.Convert.ToDouble(0);
					startPointX = chartRect.Left;
					endPointX = chartRect.Right;
					startPointY = y1;
					endPointY = startPointY;
				}
				else
				{
					// Here slope is the negated change in X per pixel of Y, so the X lookups below
					// are x1 + (dx/dy)(y - y1). Example: (100,50) and (200,150) on a chart with
					// top 0 and bottom 300 give slope -1, start (50,0) and end (349,299), and the
					// line passes through (200,150).
					slope = System.Convert.ToDouble(((double)(x1 - x2)) / (y2 - y1));
					yInterception = System.Convert.ToDouble(y1 - (slope * x1));
					// The start edge is the one on point1's side, so the line always runs from
					// point1 toward point2.
					if (y2 > y1)
					{
						startPointY = chartRect.Top;
						endPointY = chartRect.Bottom - 1;
					}
					else
					{
						startPointY = chartRect.Bottom - 1;
						endPointY = chartRect.Top;
					}

					startPointX = (int)(((double)x1) - (slope * (startPointY - y1)));
					endPointX = (int)(((double)x1) - (slope * (endPointY - y1)));
				}

				drawLayer.DrawLine(this.DrawingIdentifier, startPointX, startPointY, endPointX, endPointY, lineDrawNow);
				drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);
				this.DrawDescription(drawLayer, System.Convert.ToString(this.DrawingIdentifier + "-Text"), this.MiddlePoint(new System.Drawing.Point(startPointX, startPointY), new System.Drawing.Point(endPointX, endPointY), cd), chartRect);
				this.IsDrawing = false;
			}
			catch (System.Exception ex)
			{
				Lanvibex.Logger.Log(jaldaNia.EventLogLevel.ERROR, System.Convert.ToString("Error when drawing projected trend line!!!"), ex);
			}
			finally
			{
				drawLayer.Invalidate();
			}
		}

		/// <summary>
		/// Maps up to two anchors to pixels: the bar index comes from the main chart detail and the
		/// pixel from chartDetail. The cached slope is the negated pixel dy/dx, to match
		/// IsOnTheLine. Example: anchors (100,50) and (200,150) give slope 100/(-100) = -1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void UpdateMousePoint(zalviVo.ChartDetail.FXChartDetail chartDetail)
		{
			System.Drawing.Point[] point = new System.Drawing.Point[2];
			int i = default(int);
			int chartIndex = default(int);

			for (i = 0; i < 2 && i < this.SelectedPoint.Count; i++)
			{
				chartIndex = this.Chart.GetMainChartDetail().FindXIndexForTimestamp(this.SelectedPoint[i].Timestamp);
				point[i] = chartDetail.PixelPointAt(chartIndex, this.SelectedPoint[i].YValue);
			}

			this.drawingRect = chartDetail.GetChartBound();

			if (this.SelectedPoint.Count <= 1)
			{
				this.slope = 0;
				this.yIntercept = this.SelectedPoint[0].YValue;
				return;
			}

			// Anchors with equal XValue make a vertical line, which is marked with NaN.
			if (this.SelectedPoint[0].XValue != this.SelectedPoint[1].XValue)
			{
				this.slope = (double)(point[1].Y - point[0].Y) / (double)(point[0].X - point[1].X);
				this.yIntercept = (double)(point[0].Y - (this.slope * point[0].X));
				return;
			}

			this.slope = double.NaN;
			this.yIntercept = double.NaN;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void UpdateMousePoint()
		{
			base.UpdateMousePoint();
		}

		/// <summary>
		/// Snaps the mouse to a bar and a value to get step2Point. Vertical and flat lines are hit
		/// within 5 pixels of the first anchor. Any other line is hit within 10 pixels of the
		/// line's Y at the mouse X. Example: with slope -1, anchor (100,50) and mouse X 150,
		/// yStep2Val is 50 + (-1)(100 - 150) = 100.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsOnTheLine(System.Drawing.Point mousePoint, zalviVo.ChartDetail.FXChartDetail chartDetail)
		{
			double x1 = 0;
			int xIndex = 0;
			int chartIndex = 0;
			System.Drawing.Point step2Point = new System.Drawing.Point();
			int yStep2Val = 0;
			System.Drawing.Point startPoint = new System.Drawing.Point();

			x1 = chartDetail.YValueAt(mousePoint.Y);
			xIndex = chartDetail.XIndexAtPixelValue(mousePoint.X);
			step2Point = chartDetail.PixelPointAt(xIndex, x1);

			chartIndex = chartDetail.FindXIndexForTimestamp(this.SelectedPoint[0].Timestamp);
			startPoint = chartDetail.PixelPointAt(chartIndex, this.SelectedPoint[0].YValue);

			FXChartDrawingPoint cdp = this.getPointFromChartDetail(mousePoint, chartDetail);

			yStep2Val = (int)(startPoint.Y + (this.slope * (startPoint.X - cdp.Point.X)));

			if (!this.IsWithinDrawingRect(step2Point))
				return false;

			if (!this.IsWithinChartRect(cdp))
				return false;

			// A NaN slope, set by UpdateMousePoint for equal XValues, means the line is vertical.
			if (double.IsNaN(this.slope))
				return Math.Abs(step2Point.X - startPoint.X) < 5;

			if (this.slope == 0)
				return Math.Abs(step2Point.Y - startPoint.Y) < 5;

			return Math.Abs(yStep2Val - mousePoint.Y) < 10;
		}

		/// <summary>
		/// While placing, the line follows the mouse from the first anchor. With no mouse point, it
		/// redraws between the two stored anchors. A mouse on a different chart than the first
		/// anchor is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLineOnDrawLayer(zalviVo.Drawing.FXDrawLayerControl drawLayer, zalviVo.ChartDrawing.FXChartDrawingPoint newMousePoint, zalviVo.ChartDetail.FXChartDetail cd)
		{
			if (this.SelectedPoint.Count > 0)
			{
				if (newMousePoint != null && newMousePoint.ChartIdentifier != this.SelectedPoint[0].ChartIdentifier)
				{
					return;
				}

				this.IsDrawing = true;

				if (newMousePoint == null)
				{
					this.DrawProjectedTrendLine(drawLayer, this.SelectedPoint[0].Point, this.SelectedPoint[1].Point, cd);
				}
				else
				{
					this.DrawProjectedTrendLine(drawLayer, this.SelectedPoint[0].Point, newMousePoint.Point, cd);
				}
			}

			this.IsDrawing = false;
		}

		/// <summary>
		/// Has two modes. With EditingPoint at zero or above, one end follows the mouse while the
		/// other stays fixed. Otherwise the whole line is shifted by how far the mouse moved since
		/// shiftOriginPoint.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawEditingLineOnDrawLayer(zalviVo.Drawing.FXDrawLayerControl drawLayer, zalviVo.ChartDrawing.FXChartDrawingPoint newMousePoint, zalviVo.ChartDetail.FXChartDetail cd)
		{
			System.Drawing.Rectangle chartRect = cd.GetChartBound();

			if (this.EditingPoint >= 0)
			{
				this.IsDrawing = true;

				int idx = cd.FindXIndexForTimestamp(newMousePoint.Timestamp);
				// An index below 1 means the timestamp did not map to a usable bar, so the edit is
				// dropped.
				if (idx < 1)
				{
					this.IsDrawing = false;
					return;
				}

				// The end that is not being dragged: editing point 0 fixes point 1, and any other
				// value fixes point 0.
				int fixedIndex = this.EditingPoint != 0 ? 0 : 1;
				if (newMousePoint.ChartIdentifier != this.SelectedPoint[fixedIndex].ChartIdentifier)
				{
					this.IsDrawing = false;
					return;
				}

				// The fixed end is re-projected from its timestamp and value, because its stored
				// pixel may be out of date after the view changes.
				System.Drawing.Point fixedPoint = this.getPointFromChartDetail(this.SelectedPoint[fixedIndex], cd);
				this.SelectedPoint[this.EditingPoint] = newMousePoint;
				this.addChartingRect();
				this.DrawProjectedTrendLine(drawLayer, fixedPoint, newMousePoint.Point, cd);
				this.DrawHotSpotOnDrawLayer(drawLayer, this.DrawingIdentifier, fixedPoint, newMousePoint.Point, chartRect, 0);
				this.IsDrawing = false;
				return;
			}

			if (this.shiftOriginPoint == null)
			{
				this.IsDrawing = false;
				return;
			}

			if (newMousePoint.ChartIdentifier != this.shiftOriginPoint.ChartIdentifier)
			{
				return;
			}

			this.IsDrawing = true;

			int deltaX = newMousePoint.Point.X - this.shiftOriginPoint.Point.X;
			int deltaY = newMousePoint.Point.Y - this.shiftOriginPoint.Point.Y;

			if (deltaX == 0 && deltaY == 0)
			{
				this.IsDrawing = false;
				return;
			}

			System.Drawing.Point startPoint = this.SelectedPoint[0].Point;
			// A stored pixel that is negative or whose X no longer matches its timestamp is
			// refreshed before the move is applied.
			if (startPoint.X < 0 || startPoint.Y < 0 || startPoint.X != this.getPointFromChartDetail(this.SelectedPoint[0], cd).X)
			{
				this.SelectedPoint[0].Point = this.getPointFromChartDetail(this.SelectedPoint[0], cd);
			}

			startPoint = this.SelectedPoint[0].Point;
			startPoint.X += deltaX;
			startPoint.Y += deltaY;

			System.Drawing.Point endPoint = this.SelectedPoint[1].Point;
			if (endPoint.X < 0 || endPoint.Y < 0 || endPoint.X != this.getPointFromChartDetail(this.SelectedPoint[1], cd).X)
			{
				this.SelectedPoint[1].Point = this.getPointFromChartDetail(this.SelectedPoint[1], cd);
			}

			endPoint = this.SelectedPoint[1].Point;
			endPoint.X += deltaX;
			endPoint.Y += deltaY;

			// The move is rejected when either end would leave the chart, so the line keeps its
			// shape rather than being cut off.
			if (!cd.GetChartBound().Contains(startPoint) || !cd.GetChartBound().Contains(endPoint))
			{
				this.IsDrawing = false;
				return;
			}

			FXChartDrawingPoint drawingPt = this.getPointFromChartDetail(startPoint, cd);
			FXChartDrawingPoint endDrawingpt = this.getPointFromChartDetail(endPoint, cd);
			// Makes the next delta count from this mouse position. Example: origin (300,200) and
			// mouse (310,195) move both ends by (10,-5).
			this.shiftOriginPoint = newMousePoint;
			this.SelectedPoint[0] = drawingPt;
			this.SelectedPoint[1] = endDrawingpt;
			this.addChartingRect();
			this.DrawHotSpotOnDrawLayer(drawLayer, this.DrawingIdentifier, startPoint, endPoint, chartRect, 0);
			this.DrawProjectedTrendLine(drawLayer, startPoint, endPoint, cd);
			this.IsDrawing = false;
		}

		/// <summary>
		/// Removes the line by the identifier it was drawn under.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RemoveDrawnLineOnDrawyLayer(zalviVo.Drawing.FXDrawLayerControl drawLayer)
		{
			drawLayer.RemoveDrawing(this.DrawingIdentifier);
		}

		/// <summary>
		/// Draws one handle per anchor at its stored pixel, named by the matching SelectedPointName
		/// entry, and invalidates once after all of them are drawn.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawHotSpotOnDrawLayer(zalviVo.Drawing.FXDrawLayerControl drawLayer, System.Drawing.Rectangle drawBound)
		{
			for (int i = 0; i < this.SelectedPoint.Count; i++)
			{
				drawLayer.DrawHotSpot(this.SelectedPointName[i], this.SelectedPoint[i].Point.X, this.SelectedPoint[i].Point.Y, drawBound, false);
				drawLayer.SetPen(this.SelectedPointName[i], this.drawPen);
			}

			drawLayer.Invalidate();
		}

		/// <summary>
		/// Uses the same handle names as DrawHotSpotOnDrawLayer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RemoveHotSpotOnDrawLayer(zalviVo.Drawing.FXDrawLayerControl drawLayer)
		{
			for (int i = 0; i < this.SelectedPoint.Count; i++)
			{
				drawLayer.RemoveDrawing(this.SelectedPointName[i]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void StartEditingMode()
		{
			base.StartEditingMode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void EndEditingMode(zalviVo.Drawing.FXDrawLayerControl drawLayer, System.Drawing.Point newPoint)
		{
			base.EndEditingMode(drawLayer, newPoint);
		}

		/// <summary>
		/// Accepts every point, so the bounds check in IsOnTheLine never rejects a hit for this
		/// tool.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsWithinDrawingRect(System.Drawing.Point mousePoint)
		{
			return true;
		}

		/// <summary>
		/// Accepts every point, like IsWithinDrawingRect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsWithinChartRect(zalviVo.ChartDrawing.FXChartDrawingPoint mousePoint)
		{
			return true;
		}
	}

}
