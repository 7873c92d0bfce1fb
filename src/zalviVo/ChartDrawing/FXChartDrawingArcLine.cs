/*
 * Draws a chart object made of a straight line between two selected points and three concentric
 * arcs centred on the second point, and supports creating, dragging, reshaping, renaming, hiding
 * and removing it on a draw layer. Each visible part is a separate named shape on the layer:
 * PrepareData builds the name list, DrawArcLine draws every part under those names, and the
 * rename, visibility, validity and removal methods walk the same list. While placing,
 * DrawLineOnDrawLayer previews from the first point to the mouse; while editing,
 * DrawEditingLineOnDrawLayer moves one endpoint or shifts both, then redraws. UpdateMousePoint
 * stores the pixel bounding rectangle and slope that IsOnTheLine reads for hit testing.
 */
using zalviVo.Themes;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using zalviVo;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;
using static zalviVo.Themes.FXChartStyle;
using zalviVo.ChartDetail;

namespace zalviVo.ChartDrawing {
	class FXChartDrawingArcLine : FXChartDrawing {
		// Three arcs, each one radius step wider than the one before.
		int lines = 3;
		/// <summary>
		/// Scales the arc step in DrawArcLine; because temp is rad integer-divided by this and then
		/// multiplied back, the step is rad rounded down to a multiple of it (rad 17 with width 2
		/// gives step 16).
		/// </summary>
		int linewidth = 1;
		/// <summary>
		/// Read by PrepareData only when no chart was given, as the source of the text and pen
		/// colour.
		/// </summary>
		StyleTheme theme;

		/// <summary>
		/// Built in PrepareData as four empty lists, one per entry of DrawingIdentifierList.
		/// </summary>
		public List<List<FXChartDrawingPoint>> SelectedPointList { get; protected set; }
		/// <summary>
		/// Index 0 names the straight line and indices 1 to lines name the arcs, smallest first.
		/// </summary>
		public List<string> DrawingIdentifierList { get; protected set; }

		#region Prepare properties
		public FXChartDrawingArcLine(FXChart.DrawingTool drawingTool, FXChart chart) : base(drawingTool)
		{
			// Chart must be set before PrepareData, which reads Chart.Theme for the colours.
			Chart = chart;
			PrepareData();
		}

		/// <summary>
		/// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
		/// since the program started.
		/// </summary>
		public FXChartDrawingArcLine(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
		{
			// Set before PrepareData because, with no Chart here, the colour lookup falls back to
			// this theme.
			this.theme = theme;
			PrepareData();
		}

		public FXChartDrawingArcLine(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
		{
			Chart = chart;
			PrepareData();
			SetTextFont(font);
		}

		private void PrepareData() {
			List<FXChartDrawingPoint> pointList0 = new List<FXChartDrawingPoint>();
			List<FXChartDrawingPoint> pointList1 = new List<FXChartDrawingPoint>();
			List<FXChartDrawingPoint> pointList2 = new List<FXChartDrawingPoint>();
			List<FXChartDrawingPoint> pointList3 = new List<FXChartDrawingPoint>();
		
			this.DrawingIdentifierList = new List<string>();
			// With lines at 3 this yields four names: the base line, then -ArcLine1 to -ArcLine3;
			// every draw, hide, validate and remove loop indexes it from 0 to lines.
			this.DrawingIdentifierList.Add(this.DrawingIdentifier + "-ArcLine");
			for(int i = 1; i <= lines; i++) this.DrawingIdentifierList.Add(this.DrawingIdentifier + "-ArcLine" + i);
		
			SelectedPointList = new List<List<FXChartDrawingPoint>>() { pointList0, pointList1, pointList2, pointList3 };
			// From here on the object's identifier is the line's name, so the text name built as
			// DrawingIdentifierList[0] + "-Text" shares its prefix.
			this.DrawingIdentifier = this.DrawingIdentifierList[0];
		
			this.SetToolTip("Arcs\n");
			this.SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));
			StyleTheme styleTheme = this.Chart != null ? this.Chart.Theme : this.theme;
			Color clFore = FXChartStyle.ColorForKey(styleTheme, "FgColor");
			this.SetTextColor(clFore);
			this.SetTextAngle(0);
			this.SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);
		
			this.SetPen(clFore, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
		}
		#endregion

		public override bool SetObjectName(FXDrawLayerControl drawLayer, string object_name) {
			bool bResult = false;
		
			// Takes the identifier past the current object name, splits on hyphens and re-attaches
			// every piece after the first to the new name: a remainder "-7-ArcLine" gives
			// ["7","ArcLine"], so "Trend" becomes "Trend-ArcLine". With one piece or none nothing
			// is renamed and false is returned.
			string[] splitName = this.DrawingIdentifier.Substring(this.ObjectName.Length).Split(new string[] {"-"}, StringSplitOptions.RemoveEmptyEntries);
			if(splitName.Length > 1) {
				for(int pos = 1; pos < splitName.Length; pos++) object_name = object_name + "-" + splitName[pos];
				for(int i = 0; i < this.SelectedPoint.Count; i++) {
					// The old hotspot and text names are built from DrawingIdentifier, so it is
					// updated only at the end, after every rename.
					drawLayer.ChangeDrawingName(this.DrawingIdentifier + "P:" + i, object_name + "P:" + i);
					this.SelectedPointName[i] = object_name + "P:" + i;
				}
				drawLayer.ChangeDrawingName(this.DrawingIdentifier + "-Text", object_name + "-Text");
				drawLayer.ChangeDrawingName(this.DrawingIdentifierList[0], object_name);
				this.DrawingIdentifierList[0] = object_name;
				// Arcs are renamed to the new name plus 1 to 3; this bound must stay in step with
				// lines and the four names PrepareData creates.
				for(int i = 1; i <= 3; i++) {
					drawLayer.ChangeDrawingName(this.DrawingIdentifierList[i], object_name + i);
					this.DrawingIdentifierList[i] = object_name + i;
				}
				this.DrawingIdentifier = this.DrawingIdentifierList[0];
				bResult = true;
			}
		
			return bResult;
		}

		public override void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible) {
			// The same flag goes unchanged to the object's own line, text and selectability
			// setters and to every layer shape.
			this.SetDrawingHidden(visible);
			this.SetTextHidden(visible);
			this.SetSelectable(visible);
			// One loop covers the line and all arcs, plus as many hotspot names as exist, up to
			// lines + 1.
			for(int j = 0; j <= lines; j++) {
				drawLayer.SetVisible(DrawingIdentifierList[j], visible);
				if(j < SelectedPointName.Count) drawLayer.SetVisible(SelectedPointName[j], visible);
			}
		}

		public override void SetDrawingValid(FXDrawLayerControl drawLayer, bool valid) {
			this.IsPointValid = valid;
			for(int j = 0; j <= lines; j++) {
				drawLayer.SetValid(this.DrawingIdentifierList[j], valid);
				if(j < this.SelectedPointName.Count) drawLayer.SetValid(this.SelectedPointName[j], valid);
			}
		}

		/**
		 * Function for checking that selected points are put in and ready
		 * 
		 * return true if the data is ready to draw
		 */
		public override bool IsDataReadyToDraw() {
			// Both the line and the arcs need two endpoints, so a single point is not enough.
			return this.SelectedPoint.Count > 1;
		}

		public void DrawArcLine(FXDrawLayerControl drawLayer, Point point1, Point point2, FXChartDetail cd, bool lineDrawNow = false, bool arcDrawNow = false) {
			try {
				int rad = 0;
				int angle = 180;
				int x1 = 0;
				int y1 = 0;
				int x2 = 0;
				int y2 = 0;
				double slp;
				double temp = 0;
				Rectangle drawRegion = cd.GetChartBound();
		 
				x1 = point1.X;
				y1 = point1.Y;
				x2 = point2.X;
				y2 = point2.Y;
		
				IsDrawing = true;
		
				// The arc size step is a third of the line length: (0,0) to (30,40) is 50 pixels
				// long, giving rad 17 and arc diameters 17, 34 and 51, so the outer arc spans
				// about the line's length.
				rad = (int)Math.Round(Math.Sqrt(Math.Pow((x1-x2), 2) + Math.Pow((y1-y2), 2))/3);
				temp = rad / linewidth;
				// Pixel y grows downward, so the sign here is that of y2 - y1; only a second point
				// lower on screen than the first leaves angle at 180, while vertical, flat or
				// rising lines get 0.
				if(x2 == x1) slp = Double.NaN;
				else if(y2 == y1) slp = 0; 
				else slp = (double)Math.Abs(x1 - x2)/(double)(y2-y1);
				
				
				if(slp <= 0 || Double.IsNaN(slp)) angle = 0;
		
				// For a line shorter than about 1.5 pixels rad rounds to 0 and only the straight
				// line is drawn.
				if(rad > 0)
				{
					for(int i = 0; i < lines; i++) {
						// Each arc's bounding square is centred on the second point by subtracting
						// half its diameter from x2 and y2.
						drawLayer.DrawArc(DrawingIdentifierList[i+1], x2-(rad+(int)(i*(temp * linewidth)))/2, y2-(rad+(int)(i*(temp * linewidth)))/2,  
							rad+(int)(i*(temp * linewidth)), rad+(int)(i*(temp*linewidth)), angle, drawRegion, arcDrawNow, FXChart.DrawingTool.ArcLine);
						drawLayer.SetPen(DrawingIdentifierList[i+1], this.drawPen);
					}
				}
				drawLayer.DrawLine(DrawingIdentifierList[0], x1, y1, x2, y2, drawRegion, lineDrawNow);
				drawLayer.SetPen(DrawingIdentifierList[0], this.drawPen);
		
				if(cd != null) this.DrawDescription(drawLayer, DrawingIdentifierList[0] + "-Text", this.MiddlePoint(new Point(x1, y1), new Point(x2, y2), cd), drawRegion);
				IsDrawing = false;
			}
			catch(Exception e) {
				// Drawing errors are logged rather than thrown, and the finally block still
				// repaints the layer.
				Lanvibex.Logger.Log(jaldaNia.EventLogLevel.ERROR, "Error when drawing arcline!!!", e);
			}
			finally {
				drawLayer.Invalidate();
			}
		}
   
		#region Method for mouse manipulation
		public override void UpdateMousePoint(FXChartDetail chartDetail) {
			Point[] points = new Point[2];
		
			int xMin = int.MaxValue;
			int yMin = int.MaxValue;
			int xMax = int.MinValue;
			int yMax = int.MinValue;
		
			// Up to two points are read; with a single point the branch below treats the line as
			// flat.
			for (int i = 0; i < 2 && i < SelectedPoint.Count; i++) {
				// The X index comes from the main chart detail by timestamp, while the pixel
				// position comes from the chartDetail passed in.
				int x = this.Chart.GetMainChartDetail().FindXIndexForTimestamp(SelectedPoint[i].Timestamp);
				double y = SelectedPoint[i].YValue;
				points[i] = chartDetail.PixelPointAt(x, y);
				xMin = Math.Min(points[i].X, xMin);
				yMin = Math.Min(points[i].Y, yMin);
				xMax = Math.Max(points[i].X, xMax);
				yMax = Math.Max(points[i].Y, yMax);
			}
			// With one point the rectangle has zero width and height.
			drawingRect = new Rectangle(xMin, yMin, xMax - xMin, yMax - yMin);
		
			if(this.SelectedPoint.Count > 1) {
				// Verticality is judged from the points' XValue rather than from their pixels.
				if(SelectedPoint[0].XValue == SelectedPoint[1].XValue) {
					slope = Double.NaN;
					yIntercept = Double.NaN;
				}
				else {
					// The pixel difference is negated so a line rising on screen gets a positive
					// slope, matching IsOnTheLine's formula.
					slope = (points[1].Y-points[0].Y)/(double)(points[0].X-points[1].X);
					yIntercept = (points[0].Y - slope*points[0].X);
				}
			}
			else {
				// With a single point the line is treated as flat and yIntercept holds that
				// point's price, not a pixel.
				slope = 0;
				yIntercept = this.SelectedPoint[0].YValue;
			}
		}
		
		public override void UpdateMousePoint() {
			base.UpdateMousePoint();
		}
		
		public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail) {
			double price = chartDetail.YValueAt(mousePoint.Y);
			int pos = chartDetail.XIndexAtPixelValue(mousePoint.X);
			// The mouse is snapped to the nearest bar and price pixel, so the vertical and flat
			// tests compare against grid-aligned positions.
			Point pntMouse = chartDetail.PixelPointAt(pos, price);
			int index = chartDetail.FindXIndexForTimestamp(SelectedPoint[0].Timestamp);
			Point pnt1 = chartDetail.PixelPointAt(index, SelectedPoint[0].YValue);
			FXChartDrawingPoint mouseDrawingPoint = this.getPointFromChartDetail(mousePoint, chartDetail);
			// Expected line y at the mouse's x: with pnt1 at (100,200), slope 0.5 and mouse x 140,
			// y = 200 + 0.5 × (100 − 140) = 180, so a mouse y of 186 is within the 10-pixel band.
			int y = (int) (pnt1.Y + slope*(pnt1.X - mouseDrawingPoint.Point.X));
			// Only the straight line is tested; clicks on the arcs away from it return false.
			if(Double.IsNaN(slope)) {
				if(IsWithinDrawingRect(pntMouse) && IsWithinChartRect(mouseDrawingPoint)) {
					return Math.Abs(pntMouse.X - pnt1.X) < 5;
				}
			}
			else if(slope == 0) {
				if(IsWithinDrawingRect(pntMouse) && IsWithinChartRect(mouseDrawingPoint)) {
					return Math.Abs(pntMouse.Y - pnt1.Y) < 5;
				}
			}
			else {
				if(IsWithinDrawingRect(pntMouse) && IsWithinChartRect(mouseDrawingPoint)) {
					return Math.Abs(y-mousePoint.Y) < 10;
				}
			}
			return false; 
		}

		public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd) {
			Point oldPoint = default(Point);
			Point newPoint = default(Point);
			if(this.SelectedPoint.Count > 0) {
				// A mouse point on another chart panel is ignored so the preview stays on the
				// panel of the first point.
				if(newMousePoint != null && newMousePoint.ChartIdentifier != this.SelectedPoint[0].ChartIdentifier) return;
				IsDrawing = true;
				oldPoint = this.SelectedPoint[0].Point;
				// Without a mouse point the drawing is redrawn between its two stored points,
				// which requires a second point.
				if(newMousePoint == null) {
					newPoint = this.SelectedPoint[1].Point;
				}
				else {
					newPoint = newMousePoint.Point;
				}
				this.DrawArcLine(drawLayer, oldPoint, newPoint, cd, false, false);
			}
			IsDrawing = false;
		}

		public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd) {
			Point newPoint = new Point(0, 0);
			Point cgPoint = new Point(0, 0);
			Rectangle drawRect = cd.GetChartBound();
			int edIndex;
		
			// A negative EditingPoint means the whole drawing is being dragged by the offset from
			// shiftOriginPoint.
			if(this.EditingPoint < 0) {
				if(this.shiftOriginPoint != null) {
					if(newMousePoint.ChartIdentifier != this.shiftOriginPoint.ChartIdentifier) return;
					IsDrawing = true;
					int x = newMousePoint.Point.X - this.shiftOriginPoint.Point.X;
					int y = newMousePoint.Point.Y - this.shiftOriginPoint.Point.Y;
					if(x != 0 || y != 0) {
						Point ptTemp1 = this.SelectedPoint[0].Point;
						// Stored pixels are recomputed when negative or when their X no longer
						// matches the chart, such as after scrolling, so the offset is applied to
						// current positions.
						if(ptTemp1.X < 0 || ptTemp1.Y < 0 || ptTemp1.X != this.getPointFromChartDetail(this.SelectedPoint[0], cd).X) {
							this.SelectedPoint[0].Point = this.getPointFromChartDetail(this.SelectedPoint[0], cd);
						}
						newPoint = this.SelectedPoint[0].Point;
						newPoint.X += x;
						newPoint.Y += y;
						
						Point ptTemp2 = this.SelectedPoint[1].Point;
						if(ptTemp2.X < 0 || ptTemp2.Y < 0 || ptTemp2.X != this.getPointFromChartDetail(this.SelectedPoint[1], cd).X) {
							this.SelectedPoint[1].Point = this.getPointFromChartDetail(this.SelectedPoint[1], cd);
						}
						cgPoint = this.SelectedPoint[1].Point;
						cgPoint.X += x;
						cgPoint.Y += y;
						
						// The move is applied only if both shifted ends stay inside the chart
						// bound, so the drawing cannot be dragged partly off the chart.
						if(cd.GetChartBound().Contains(newPoint) && cd.GetChartBound().Contains(cgPoint)) {
							FXChartDrawingPoint shiftedPoint0 = this.getPointFromChartDetail(newPoint, cd);
							FXChartDrawingPoint shiftedPoint1 = this.getPointFromChartDetail(cgPoint, cd);
							// Resetting the origin makes the next offset incremental; when a move
							// is refused the origin stays, so the offset keeps growing from it.
							this.shiftOriginPoint = newMousePoint;
							this.SelectedPoint[0] = shiftedPoint0;
							this.SelectedPoint[1] = shiftedPoint1;
							this.addChartingRect();
							this.DrawHotSpotOnDrawLayer(drawLayer, this.DrawingIdentifierList[0], newPoint, cgPoint, drawRect, 0);
							this.DrawArcLine(drawLayer, newPoint, cgPoint, cd, false, false);
						}
					}
				}
				IsDrawing = false;
				return;
			}
		
			if(newMousePoint.ChartIdentifier != this.SelectedPoint[0].ChartIdentifier) return;
			IsDrawing = true;
		
			// EditingPoint 0 or 1 replaces that endpoint with the mouse point; other values leave
			// both ends unchanged.
			if(this.EditingPoint == 0) {
				this.SelectedPoint[0] = newMousePoint;
			}
			else if(this.EditingPoint == 1) {
				this.SelectedPoint[1] = newMousePoint;
			}
		
			edIndex = cd.FindXIndexForTimestamp(newMousePoint.Timestamp);
			// Redrawing is skipped when the mouse timestamp maps to a bar index below 1.
			if(edIndex >= 1) {
				newPoint = this.getPointFromChartDetail(this.SelectedPoint[0], cd);
				cgPoint = this.getPointFromChartDetail(this.SelectedPoint[1], cd);
				this.addChartingRect();
				this.DrawArcLine(drawLayer, newPoint, cgPoint, cd, false, false);
				this.DrawHotSpotOnDrawLayer(drawLayer, this.DrawingIdentifierList[0], newPoint, cgPoint, drawRect, 0);
			}
			IsDrawing = false;
		}
		#endregion
		
		public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, Rectangle drawBound) {
			// Draws one hotspot per selected point, each under its SelectedPointName entry.
			for(int i = 0; i < SelectedPoint.Count; i++) {
				drawLayer.DrawHotSpot(this.SelectedPointName[i], this.SelectedPoint[i].Point.X, this.SelectedPoint[i].Point.Y, drawBound, false);
				drawLayer.SetPen(this.SelectedPointName[i], drawPen);
			}
			drawLayer.Invalidate();
		}
		
		public override void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer) {
			// Removes the arcs first, then the straight line, covering every name in
			// DrawingIdentifierList.
			for(int i = 0; i < lines; i++) drawLayer.RemoveDrawing(this.DrawingIdentifierList[i+1]);
			drawLayer.RemoveDrawing(this.DrawingIdentifierList[0]);
		}

		public override void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer) {
			for(int i = 0; i < SelectedPoint.Count; i++) drawLayer.RemoveDrawing(this.SelectedPointName[i]);
		}

		public override void StartEditingMode() {
			base.StartEditingMode();
		}

		/// <summary>
		/// Ending edit mode adds no arc-specific handling; all of it is left to the base class.
		/// </summary>
		public override void EndEditingMode(FXDrawLayerControl drawLayer, Point newPoint) {
			base.EndEditingMode(drawLayer, newPoint);
		}
	}
}
