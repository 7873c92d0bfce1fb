/*
 * Places a text label on a chart at a single anchor point and keeps the draw-layer objects for it
 * in step. A constructor sets the colour, pen, format and angle, and tags the identifier with
 * "-Text". Each DrawText overload then adds or replaces SelectedPoint[0], measures the text, draws
 * the string and pen under DrawingIdentifier, and draws a description 10 pixels lower under
 * DrawingIdentifier + "-Text". Hit-testing, hiding, validity and editing hotspots all read that
 * same first point and its generated point names.
 */
using zalviVo.Themes;
using System;
using zalviVo.Drawing;
using System.Drawing;
using zalviVo.ChartDetail;
using static zalviVo.Themes.FXChartStyle;
using jaldaNia;
using Lanvibex;

namespace zalviVo.ChartDrawing
{
    /// <summary>
    /// Draw texts...
    /// </summary>
    class FXChartDrawingText:FXChartDrawing
    {
        /// <summary>
        /// Theme used for the text colour when no Chart is set at construction time.
        /// </summary>
        StyleTheme theme = FXChartStyle.StyleTheme.DEFAULT;
        private DateTime _TradeDate;
        /// <summary>
        /// Only SetTextPosition assigns this.
        /// </summary>
        public DateTime TradeDate
        {
            get { return _TradeDate; }
            private set{_TradeDate = value;}
        }
        private double _TradePrice;
        /// <summary>
        /// Only SetTextPosition assigns this.
        /// </summary>
        public double TradePrice
        {
            get { return _TradePrice; }
            private set {_TradePrice = value;}
        }


        /// <summary>
        /// Specific position anchor for text...
        /// </summary>
        private FXChartEnumEx.ENUM_ARROW_ANCHOR _Anchor = FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_NONE;
        /// <summary>
        /// Read by the anchor-based DrawText overload to choose between the raw point value, the
        /// bar high or the bar low; PrepareData resets it to ANCHOR_NONE.
        /// </summary>
        public FXChartEnumEx.ENUM_ARROW_ANCHOR Anchor
        {
            get { return _Anchor; }
            private set { _Anchor = value; }
        }

        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingText(string identifier, FXChart.DrawingTool drawingTool) : base(drawingTool)
        {
            // Chart is not assigned before PrepareData here, unlike the other constructors, so the
            // colour comes from Chart as left by the base constructor, or from the default theme
            // when that is null.
            PrepareData();
        }

        public FXChartDrawingText(FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(drawingTool)
        {
            // Chart must be set before PrepareData so the foreground colour comes from the chart's
            // theme rather than the default.
            Chart = chart;
            PrepareData();
            // The font is applied after PrepareData, so the defaults set there do not overwrite
            // it.
            SetTextFont(font);
        }

        public FXChartDrawingText(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        /// <summary>
        /// Get needed data...
        /// </summary>
        private void PrepareData()
        {
            //Get rect color...
            Color clText;
            // A null Chart falls back to the DEFAULT theme held in the theme field.
            if (Chart == null)
            {
                //Maybe the text is created from scratch...set color default color...
                clText = FXChartStyle.ColorForKey(this.theme, "FgColor");
            }
            else
            {
                clText = FXChartStyle.ColorForKey(Chart.Theme, "FgColor");
            }

            //For text, color should be same with forecolor...
            this.SetTextColor(clText);

            //Set pen...
            this.SetPen(clText, 1, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);

            //Default right...
            this.SetToolTip("Texts\n");
            // Format and right anchor are the defaults, and later setters can replace them.
            this.SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));
            this.SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);

            //Set angle...
            this.SetTextAngle(0);

            //Clear the flag...
            this.SetSelectable(false);

            //Reset the flag, it should identify the drawing text...
            this.DrawingIdentifier = this.DrawingIdentifier + "-Text";

            //Set default anchor to NULL
            this.Anchor = FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_NONE;



        }

        /// <summary>
        /// Set point's anchor to decide the point's position...
        /// </summary>
        /// <param name="anchor"></param>
        public void SetAnchor(FXChartEnumEx.ENUM_ARROW_ANCHOR anchor)
        {
            // Takes effect on the next call of the DrawText overload that takes only the layer and
            // chart detail.
            this.Anchor = anchor;
        }

        /// <summary>
        /// Set whether the drawing text is hidden in chart...
        /// </summary>
        public override void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible)
        {
            // Every recorded point name gets the same flag, then the text and the main drawing, so
            // all the objects of this drawing share one state.
            for(int i=0;i<this.SelectedPointName.Count;i++)
            {
                drawLayer.SetVisible(this.SelectedPointName[i], visible);
            }

            this.SetTextHidden(visible);

            drawLayer.SetVisible(DrawingIdentifier, visible);
        }

        /// <summary>
        /// Set point's valid...
        /// </summary>
        /// <param name="drawLayer"></param>
        /// <param name="valid"></param>
        public override void SetDrawingValid(FXDrawLayerControl drawLayer, bool valid)
        {
            // The main drawing and each point object get the same flag before IsPointValid is
            // updated.
            drawLayer.SetValid(this.DrawingIdentifier, valid);

            for (int i = 0; i < this.SelectedPointName.Count; i++)
            {
                drawLayer.SetValid(this.SelectedPointName[i], valid);
            }

            this.IsPointValid = valid;
        }

        /// <summary>
        /// Set text position...
        /// </summary>
        /// <param name="date"></param>
        /// <param name="price"></param>
        public void SetTextPosition(DateTime date, double price)
        {
            // Both values end up equal to the arguments whether or not they differed.
            if (this.TradeDate != date)
            {
                this.TradeDate = date;
            }

            if (this.TradePrice != price)
            {
                this.TradePrice = price;
            }
        }

        /// <summary>
        /// Get the height shift...
        /// </summary>
        /// <param name="height"></param>
        /// <returns></returns>
        public double GetHeightShift(int height,FXChartDetail cd)
        {
            // Turns a pixel height into a price distance at the first point: find its pixel, move
            // up by height pixels, read the value there, and subtract the point value. For
            // example, a point at pixel Y 200 with height 14 gives YValueAt(186) minus the point
            // value. Screen Y grows downward, so the result is positive when values rise upward.
            // SelectedPoint must already hold a point.
            double dResult;
            //Calculate xindex...
            int xIndex = cd.FindXIndexForTimestamp(this.SelectedPoint[0].Timestamp);
            Point pt = cd.PixelPointAt(xIndex, this.SelectedPoint[0].YValue);
            dResult = cd.YValueAt(pt.Y - height) - this.SelectedPoint[0].YValue;

            return dResult;

        }


        /// <summary>
        /// Draw the text on canvas...                           -->timestamp                   -->price
        /// </summary>
        public void DrawText(FXDrawLayerControl drawLayer, FXChartDetail cd)
        {
            // Set for the whole redraw and cleared after the try block; an exception inside is
            // logged rather than rethrown, so the flag is still cleared.
            this.IsDrawing = true;

            try
            {
                double dYValue;

                int height = 0;
                int width = 0;
                //Get drawing text size by graphics...
                this.GetTextSize(ref width, ref height);

                //Calculate position index...
                int xIndex = cd.FindXIndexForTimestamp(this.SelectedPoint[0].Timestamp);

                // One price step of ten times the last decimal. With 5 decimals this is 1 / 10^4 =
                // 0.0001, so the 5-step gap used below is 0.0005.
                double dInter = 1.0 / (Math.Pow(10.0, (double)cd.GetDecimalFromSeries() - 1));

                // With ANCHOR_TOP, the label goes above the bar high by the text height plus 5
                // steps. For example, high 1.1050, shift 0.0010 and step 0.0001 give 1.1050 +
                // 0.0010 + 0.0005 = 1.1065. ANCHOR_BOTTOM subtracts the same amount from the bar
                // low. The computed value is used only for this draw; SelectedPoint is left
                // unchanged.
                switch (this.Anchor)
                {
                    case FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_NONE:
                        dYValue = this.SelectedPoint[0].YValue;
                        break;
                    case FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_TOP:
                        double dHighValue = cd.GetDataFromSeries(xIndex, FXChartEnumEx.ENUM_RAWDATA.DATA_HIGH);
                        if (dHighValue != double.NaN)
                        {
                            dYValue = dHighValue + this.GetHeightShift(height, cd) + dInter * 5;
                        }
                        else
                        {
                            dYValue = double.NaN;
                        }
                        break;
                    case FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_BOTTOM:
                        double dLowValue = cd.GetDataFromSeries(xIndex, FXChartEnumEx.ENUM_RAWDATA.DATA_LOW);
                        if (dLowValue != double.NaN)
                        {
                            dYValue = dLowValue - (this.GetHeightShift(height, cd) + dInter * 5);
                        }
                        else
                        {
                            dYValue = double.NaN;
                        }
                        break;
                    default:
                        //Default no anchor...
                        dYValue = this.SelectedPoint[0].YValue;
                        break;
                }



                //Get point in chart detail...
                Point pt = cd.PixelPointAt(xIndex, dYValue);

                //Get text rect...
                Rectangle rcText = new Rectangle(pt.X, pt.Y, width, height);

                // Passed to DrawString and DrawDescription as the chart bound.
                Rectangle drawBound = cd.GetChartBound();

                //Clickable test area...including text and its tooltip...
                drawLayer.DrawString(this.DrawingIdentifier, rcText, this.DrawingDescription, this.FontDegree,
                                        this.drawFont, this.drawBrush, this.drawFontFormat, drawBound);
                // The pen is keyed by the same identifier as the string, which
                // DrawHotSpotOnDrawLayer's highlighting also relies on.
                drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);

                //Draw text description...
                Point ptDescripter = new Point(pt.X, pt.Y + 10);
                // The description position is 10 pixels below the text's top-left, mapped back
                // into a chart point.
                FXChartDrawingPoint dpDescripter = this.getPointFromChartDetail(ptDescripter, cd);
                this.DrawDescription(drawLayer, this.DrawingIdentifier + "-Text", dpDescripter, drawBound);

            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when drawing text!!!", ex);
            }
            finally
            {
                // Invalidate runs even after a failure, so the layer repaints whatever was drawn.
                drawLayer.Invalidate();
            }

            this.IsDrawing = false;

        }

        /// <summary>
        /// According to chart detail, add a new text to the chart...
        /// </summary>
        /// <returns></returns>
        public void DrawText(FXDrawLayerControl drawLayer,DateTime date, double price, FXChartDetail cd)
        {
            this.IsDrawing = true;

            try
            {
                int width=0;
                int height=0;
                //Get the index in chart detail...
                long timestamp = cd.DateTimeTransTimestamp(date);
                // The DateTime is turned into the chart's timestamp first, because x-index lookup
                // works on timestamps.
                int xIndex = cd.FindXIndexForTimestamp(timestamp);

                Point pt = cd.PixelPointAt(xIndex, price);

                FXChartDrawingPoint fxDrawingPoint = new FXChartDrawingPoint(pt, xIndex, timestamp, price, cd.chartIdentifier);

                // The first draw goes through AddPoint, which checks the chart identifier, names
                // the point and builds the charting rect. Later draws overwrite index 0 directly,
                // so the name and the rect from the first add are kept.
                if (this.SelectedPoint.Count < 1)
                {
                    //Record the point...
                    this.AddPoint(fxDrawingPoint);
                }
                else if (this.SelectedPoint.Count > 0)
                {
                    this.SelectedPoint[0] = fxDrawingPoint;
                }
                Rectangle drawBound = cd.GetChartBound();

                this.GetTextSize(ref width, ref height);
                // The text's top-left sits on the point's pixel, sized to the measured text.
                Rectangle rcDrawString = new Rectangle(pt.X, pt.Y, width, height);
                drawLayer.DrawString(this.DrawingIdentifier, rcDrawString, this.DrawingDescription, this.FontDegree,
                    this.drawFont, this.drawBrush, this.drawFontFormat, drawBound);

                drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);

                if (cd != null)
                {
                    //Draw text description...
                    Point ptDescripter = new Point(pt.X, pt.Y + 10);
                    fxDrawingPoint = this.getPointFromChartDetail(ptDescripter, cd);
                    // The description is keyed by DrawingIdentifier + "-Text", separate from the
                    // string drawn under DrawingIdentifier.
                    this.DrawDescription(drawLayer, this.DrawingIdentifier + "-Text", fxDrawingPoint, drawBound);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when drawing text with date and price!!!", ex);
            }
            finally
            {
                drawLayer.Invalidate();
            }

            this.IsDrawing = false;
        }


        /// <summary>
        /// According to the chart detail, add a new text to the chart...  
        /// </summary>
        /// <param name="date"></param>
        /// <param name="price"></param>
        /// <param name="cd"></param>
        public void DrawText(FXDrawLayerControl drawLayer, long timestamp, double price, FXChartDetail cd)
        {
            this.IsDrawing = true;

            try
            {
                int width = 0;
                int height = 0;
                //Get the index in chart detail...
                int xIndex = cd.FindXIndexForTimestamp(timestamp);
                
                Point pt = cd.PixelPointAt(xIndex, price);

                FXChartDrawingPoint fxDrawingPoint = new FXChartDrawingPoint(pt, xIndex, timestamp, price, cd.chartIdentifier);

                if (this.SelectedPoint.Count < 1)
                {
                    //Record the point...
                    this.AddPoint(fxDrawingPoint);
                }
                else if (this.SelectedPoint.Count > 0)
                {
                    this.SelectedPoint[0] = fxDrawingPoint;
                }
                Rectangle drawBound = cd.GetChartBound();

                this.GetTextSize(ref width, ref height);
                Rectangle rcDrawString = new Rectangle(pt.X, pt.Y, width, height);
                drawLayer.DrawString(this.DrawingIdentifier, rcDrawString, this.DrawingDescription, this.FontDegree,
                    this.drawFont, this.drawBrush, this.drawFontFormat, drawBound);

                drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);

                if (cd != null)
                {
                    //Draw text description...
                    Point ptDescripter = new Point(pt.X, pt.Y + 10);
                    fxDrawingPoint = this.getPointFromChartDetail(ptDescripter, cd);
                    this.DrawDescription(drawLayer, this.DrawingIdentifier + "-Text", fxDrawingPoint, drawBound);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when drawing text with timestamp and price!!!", ex);
            }
            finally
            {
                drawLayer.Invalidate();
            }

            this.IsDrawing = false;
        }


        /// <summary>
        /// Add a new text to chart from the drawing point...
        /// </summary>
        /// <returns></returns>
        public void DrawText(FXDrawLayerControl drawLayer,FXChartDrawingPoint point, FXChartDetail cd)
        {
            this.IsDrawing = true;

            try
            {
                int width = 0;
                int height = 0;

                // The given point is stored as is; its Point pixel is used without recomputing it
                // from its timestamp and value.
                if (this.SelectedPoint.Count < 1)
                {
                    //Record the point...
                    this.AddPoint(point);
                }
                else if (this.SelectedPoint.Count > 0)
                {
                    this.SelectedPoint[0] = point;
                }
                Rectangle drawBound = cd.GetChartBound();

                this.GetTextSize(ref width, ref height);
                // Unlike the other overloads, the pixel comes from the supplied point, so it must
                // already match the current chart layout.
                Rectangle rcDrawString = new Rectangle(point.Point.X, point.Point.Y, width, height);
                drawLayer.DrawString(this.DrawingIdentifier, rcDrawString, this.DrawingDescription, this.FontDegree,
                    this.drawFont, this.drawBrush, this.drawFontFormat, drawBound);

                drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);

                if (cd != null)
                {
                    //Draw text description...
                    Point ptDescripter = new Point(point.Point.X, point.Point.Y + 10);
                    FXChartDrawingPoint fxDrawingPoint = this.getPointFromChartDetail(ptDescripter, cd);
                    this.DrawDescription(drawLayer, this.DrawingIdentifier + "-Text", fxDrawingPoint, drawBound);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when drawing text with drawing point!!!", ex);
            }
            finally
            {
                drawLayer.Invalidate();
            }

            this.IsDrawing = false;
        }

        /// <summary>
        /// Remove text from drawing layer by indentifier...
        /// </summary>
        /// <param name="drawLayer"></param>
        public void RemoveDrawText(FXDrawLayerControl drawLayer)
        {
            drawLayer.RemoveDrawing(this.DrawingIdentifier);
        }

        /// <summary>
        /// Update single point of the text drawing...
        /// </summary>
        /// <param name="drawingPoint"></param>
        public void UpdatePoint(FXChartDrawingPoint drawingPoint)
        {
            // Overwrites the first point only; a point must already exist, and no name or charting
            // rect is created.
            this.SelectedPoint[0] = drawingPoint;
        }

        /// <summary>
        /// Enable this kind of child drawing could record multi point...
        /// </summary>
        /// <param name="drawingPoint"></param>
        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            // The first point fixes ChartIdentifier, and any later point from another chart is
            // refused with false. An example first point name is DrawingIdentifier + "P:0", where
            // the index is the count before adding.
            if (this.ChartIdentifier == null || drawingPoint.ChartIdentifier == this.ChartIdentifier)
            {
                if (this.ChartIdentifier == null)
                {
                    this.ChartIdentifier = drawingPoint.ChartIdentifier;
                }

                this.SelectedPoint.Add(drawingPoint);

                this.SelectedPointName.Add(this.DrawingIdentifier + "P:" + this.SelectedPointName.Count);

                // Rebuilds the bounds from SelectedPoint[0], so with several points the rect still
                // follows only the first.
                this.addChartingRect();

                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Create the charting rect now...
        /// </summary>
        public override void addChartingRect()
        {
            try
            {
                //Get top-left...
                this.dminX = this.SelectedPoint[0].Timestamp - 300 * 10000;
                // In value terms the box spans 0.03 below and 0.06 above the point.
                this.dminY = this.SelectedPoint[0].YValue - 0.03;

                //Get bottom-right...
                this.dmaxX = this.SelectedPoint[0].Timestamp + 600 * 10000;
                this.dmaxY = this.SelectedPoint[0].YValue + 0.06;
            }
            catch (Exception ex)
            {
                // The error is logged and the previous bounds stay in place.
                Logger.Log(EventLogLevel.ERROR, "Error when adding charting rect for text!!!", ex);
            }
        }

        /// <summary>
        /// Tests the mouse against the text box at the stored point, shifted 5 pixels up and left.
        /// </summary>
        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            bool bResult = false;

            try
            {
                int width = 0, height = 0;

                int xIndex = chartDetail.FindXIndexForTimestamp(this.SelectedPoint[0].Timestamp);

                Point pt = chartDetail.PixelPointAt(xIndex, this.SelectedPoint[0].YValue);

                this.GetTextSize(ref width, ref height);

                // For example, a point at (100, 50) with 40x12 text gives X 95 to 134 and Y 45 to
                // 56, since Rectangle.Contains includes the left and top edges and excludes the
                // right and bottom.
                Rectangle rect = new Rectangle(pt.X - 5, pt.Y - 5, width, height);

                if(rect.Contains(mousePoint))
                {
                    //If mouse point contain...
                    bResult = true;
                }
                
            }
            catch (Exception ex)
            {
                // Any failure, such as an empty point list, is logged and counted as a miss.
                Logger.Log(EventLogLevel.ERROR, "Error when judging whether mouse is on text!!!", ex);
            }

            return bResult;
        }

        public override void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            
        }


        /// <summary>
        /// Editing line...
        /// </summary>
        /// <param name="drawLayer"></param>
        /// <param name="newMousePoint"></param>
        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            // The timestamp becomes a DateTime here and is turned back into a timestamp inside
            // DrawText.
            DateTime dtPosition = cd.TimestampTransDateTime(newMousePoint.Timestamp);
            //Draw text
            this.DrawText(drawLayer, dtPosition, newMousePoint.YValue,cd);

            // Both hotspot points are the mouse pixel, since text has only one handle.
            this.DrawHotSpotOnDrawLayer(drawLayer, this.DrawingIdentifier, newMousePoint.Point, newMousePoint.Point, cd.GetChartBound());
            
        }

        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, string identifier, Point point1, Point point2, Rectangle rect, int lineNum = 0)
        {
            // Nothing is drawn unless IsEditing is set; the hotspot and pen go on the first
            // point's name, so a point must exist.
            if (this.IsEditing == true)
            {
                //Draw hotspot for text...
                drawLayer.DrawHotSpot(this.SelectedPointName[0], point1.X, point1.Y, rect,false);

                //When editing, draw text with pen to highlight...
                drawLayer.SetPen(this.SelectedPointName[0], this.drawPen);
            }
        }

    }
}
