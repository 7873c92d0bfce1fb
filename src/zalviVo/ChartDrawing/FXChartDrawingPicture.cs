/*
 * Draws a picture on a chart at one stored point, with a description text beside it, and keeps the
 * hit-test area and value range of that point. The constructors call PrepareData, which sets the
 * size, anchor, text and pen defaults and takes colours from the chart's theme, or from the passed
 * theme when Chart is null. AddPoint stores the first point and its name and sets the value range
 * from it. DrawPicture with a date and price creates or replaces that point, while the other
 * DrawPicture only reads it. Many members index SelectedPoint[0] or SelectedPointName[0], so a
 * point must exist before they are called.
 */
using zalviVo.Themes;
using System;
using System.Drawing;
using jaldaNia;
using System.Runtime.CompilerServices;
using static zalviVo.Themes.FXChartStyle;
using zalviVo.Drawing;
using zalviVo.ChartDetail;

namespace zalviVo.ChartDrawing
{
    internal class FXChartDrawingPicture : FXChartDrawing
    {
        #region Members
        /// <summary>
        /// Set by the restoring constructor before PrepareData runs, because PrepareData reads it
        /// whenever Chart is null.
        /// </summary>
        StyleTheme theme;

        /// <summary>
        /// Picture width in pixels, 10 after PrepareData; it sizes the image rectangle and moves
        /// the text start to the image's right edge.
        /// </summary>
        int pictureWidth;
        public int width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return pictureWidth;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                pictureWidth = value;
            }
        }
        int pictureHeight;
        public int height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return pictureHeight;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                pictureHeight = value;
            }
        }

        /// <summary>
        /// Chooses in DrawPicture(cd) whether the image sits at the stored value, above the bar's
        /// high, or below its low.
        /// </summary>
        FXChartEnumEx.ENUM_ARROW_ANCHOR anchor;
        public FXChartEnumEx.ENUM_ARROW_ANCHOR Anchor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anchor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                anchor = value;
            }
        }

        DateTime tradeDate;
        public DateTime TradeDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tradeDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                tradeDate = value;
            }
        }
        double tradePrice;
        public double TradePrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tradePrice;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                tradePrice = value;
            }
        }
        #endregion
        #region Method
        //创建和生成
        /// <summary>
        /// Restores a saved drawing. It gets a new identifier, so it cannot clash with one drawn
        /// since the program started.
        /// </summary>
        public FXChartDrawingPicture(string identifier, FXChart.DrawingTool drawingTool, zalviVo.Themes.FXChartStyle.StyleTheme theme) : base(drawingTool)
        {
            this.theme = theme;
            PrepareData();
        }

        public FXChartDrawingPicture(FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(drawingTool)
        {
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        public FXChartDrawingPicture(string objectName, FXChart.DrawingTool drawingTool, FXChart chart, System.Drawing.Font font) : base(objectName, drawingTool)
        {
            Chart = chart;
            PrepareData();
            SetTextFont(font);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrepareData()
        {
            // The suffix is added to whatever identifier the base gave; this name keys the image
            // on the draw layer, with "-Text" it keys the description, and AddPoint uses it as the
            // prefix of point names.
            DrawingIdentifier = DrawingIdentifier + "-Picture";
            width = 10;
            height = 10;
            Anchor = FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_NONE;

            SetSelectable(false);
            SetToolTip("Picture Object\n");
            SetTextFormat(new StringFormat(StringFormatFlags.DisplayFormatControl));

            // With no Chart yet, the stored theme is used.
            StyleTheme t;
            if (Chart == null)
            {
                t = theme;
            }
            else
            {
                t = Chart.Theme;
            }

            // One theme colour serves both the text and the pen.
            Color drawColor = FXChartStyle.ColorForKey(t, "FgColor");
            SetTextColor(drawColor);
            SetTextAngle(0f);
            SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);

            // drawPen
            int widthPen = 1;
            SetPen(drawColor, widthPen, FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID);
        }

        //重写绘画接口
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible)
        {
            // The same flag goes to the drawing, the text, the image's layer entry and the first
            // point's entry, so a point must already have been added.
            this.SetDrawingHidden(visible);
            this.SetTextHidden(visible);
            drawLayer.SetVisible(this.DrawingIdentifier, visible);
            drawLayer.SetVisible(this.SelectedPointName[0], visible);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetDrawingValid(FXDrawLayerControl drawLayer, bool valid)
        {
            this.IsPointValid = valid;
            drawLayer.SetValid(this.DrawingIdentifier, valid);
            drawLayer.SetValid(this.SelectedPointName[0], valid);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TradeInfomation(DateTime date, double price)
        {
            // Only stores the values; drawing positions come from SelectedPoint, not from these.
            TradeDate = date;
            TradePrice = price;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetWidth(int width)
        {
            this.width = width;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHeight(int height)
        {
            this.height = height;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAnchor(FXChartEnumEx.ENUM_ARROW_ANCHOR anchor)
        {
            this.Anchor = anchor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetHeightShift(FXChartDetail cd)
        {
            // Converts the picture height from pixels into value units at the stored point: if the
            // point is at 1.2000 and YValueAt(p.Y - 10) returns 1.2010 for height 10, the shift is
            // 0.0010.
            double shift = double.NaN;
            int xIndex = cd.FindXIndexForTimestamp(this.SelectedPoint[0].Timestamp);
            Point p = cd.PixelPointAt(xIndex, this.SelectedPoint[0].YValue);
            shift = cd.YValueAt(p.Y - this.height) - this.SelectedPoint[0].YValue;
            return shift;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawPicture(FXDrawLayerControl drawLayer, FXChartDetail cd)
        {
            // The inner catch logs and does not rethrow, so the flag is reset at the end even when
            // drawing fails.
            IsDrawing = true;
            double yValue = double.NaN;
            double heightTemp = double.NaN;
            try
            {
                try
                {
                    int xIndex = cd.FindXIndexForTimestamp(this.SelectedPoint[0].Timestamp);
                    // With 5 decimals the step is 1/10^4 = 0.0001, so the margin of five steps
                    // used below is 0.0005.
                    double heightPerPixel = 1 / Math.Pow(10, (cd.GetDecimalFromSeries() - 1));

                    switch (this.Anchor)
                    {
                        case FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_NONE:
                            yValue = this.SelectedPoint[0].YValue;
                            break;
                        // The rectangle's bottom sits at p, so placing p five steps above the high
                        // puts the whole image above the bar; if the high is NaN, yValue stays NaN
                        // and is passed to PixelPointAt as is.
                        case FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_TOP:
                            heightTemp = cd.GetDataFromSeries(xIndex, FXChartEnumEx.ENUM_RAWDATA.DATA_HIGH);
                            if (!double.IsNaN(heightTemp))
                            {
                                yValue = heightTemp + heightPerPixel * 5;
                            }
                            break;
                        case FXChartEnumEx.ENUM_ARROW_ANCHOR.ANCHOR_BOTTOM:
                            heightTemp = cd.GetDataFromSeries(xIndex, FXChartEnumEx.ENUM_RAWDATA.DATA_LOW);
                            if (!double.IsNaN(heightTemp))
                            {
                                // Subtracting the height shift as well moves p down by the image
                                // height plus the margin, so the rectangle's top edge, height
                                // pixels above p, lands near the low minus the margin.
                                yValue = heightTemp - (GetHeightShift(cd) + heightPerPixel * 5);
                            }
                            break;
                        default:
                            yValue = this.SelectedPoint[0].YValue;
                            break;
                    }

                    Point p = cd.PixelPointAt(xIndex, yValue);
                    Rectangle rcSrc = cd.GetChartBound();

                    // Centred on p.X with integer halving and extending up from p.Y: width 11 at X
                    // 100 gives a rectangle from 95 to 106.
                    Rectangle imgRect = new Rectangle(p.X - width / 2, p.Y - height, width, height);

                    drawLayer.DrawImage(this.DrawingIdentifier, this.DrawingTool, imgRect, rcSrc, false);

                    // Text starts at the image's right edge and top: width 10 at X 100 gives X
                    // 105, Y p.Y - 10.
                    Point textStart = new Point(p.X - width / 2 + width, p.Y - height);

                    // Turns the pixel back into a chart point, because DrawDescription takes chart
                    // coordinates rather than pixels.
                    FXChartDrawingPoint point1 = this.getPointFromChartDetail(textStart, cd);
                    this.DrawDescription(drawLayer, this.DrawingIdentifier + "-Text", point1, rcSrc);
                }
                catch (Exception ex)
                {
                    Lanvibex.Logger.Log(EventLogLevel.Error, "Error when drawing picture!!!", ex);
                }
            }
            finally
            {
                // Runs even after a logged failure, so the layer repaints whatever was drawn.
                drawLayer.Invalidate();
            }

            IsDrawing = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawPicture(FXDrawLayerControl drawLayer, DateTime date, double price, FXChartDetail cd)
        {
            IsDrawing = true;
            try
            {
                // Places the image at the given price directly; Anchor is not used in this
                // overload.
                long timestamp = cd.DateTimeTransTimestamp(date);
                int xIndex = cd.FindXIndexForTimestamp(timestamp);

                Point p = cd.PixelPointAt(xIndex, price);
                FXChartDrawingPoint point1 = new FXChartDrawingPoint(p, xIndex, timestamp, price, cd.chartIdentifier);

                // The first call goes through AddPoint, which sets the chart identifier, the point
                // name and the range; later calls replace slot 0 directly, with no chart check and
                // no range update.
                if (this.SelectedPoint.Count < 1)
                    this.AddPoint(point1);
                else if (this.SelectedPoint.Count > 0)
                    this.SelectedPoint[0] = point1;

                Rectangle rcSrc = cd.GetChartBound();
                Rectangle imgRect = new Rectangle(p.X - width / 2, p.Y - height, width, height);

                drawLayer.DrawImage(this.DrawingIdentifier, this.DrawingTool, imgRect, rcSrc, false);

                Point textStart = new Point(p.X - width / 2 + width, p.Y - height);

                point1 = this.getPointFromChartDetail(textStart, cd);
                this.DrawDescription(drawLayer, this.DrawingIdentifier + "-Text", point1, rcSrc);
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when drawing picture with date and price!!!", ex);
            }
            finally
            {
                drawLayer.Invalidate();
            }
            IsDrawing = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdatePoint(FXChartDrawingPoint drawingPoint)
        {
            // Needs an existing first point, and like direct replacement it leaves the range from
            // addChartingRect unchanged.
            this.SelectedPoint[0] = drawingPoint;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            // Once the first point fixes ChartIdentifier, points from another chart are rejected
            // with false.
            if (this.ChartIdentifier != null)
            {
                if (drawingPoint.ChartIdentifier != this.ChartIdentifier)
                {
                    return false;
                }
            }

            this.ChartIdentifier = drawingPoint.ChartIdentifier;

            this.SelectedPoint.Add(drawingPoint);
            // Names follow the list count: for "D-Picture" the first point becomes "D-PictureP:0".
            this.SelectedPointName.Add(this.DrawingIdentifier + "P:" + this.SelectedPointName.Count);
            this.addChartingRect();
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void addChartingRect()
        {
            try
            {
                // The range always comes from the first point, reaching 3,000,000 before and
                // 6,000,000 after its timestamp and 0.03 below and 0.06 above its value, whatever
                // the picture size; with no point, the index error is logged.
                this.dminX = this.SelectedPoint[0].Timestamp - 3000000L;
                this.dminY = this.SelectedPoint[0].YValue - 0.03;
                this.dmaxX = this.SelectedPoint[0].Timestamp + 6000000L;
                this.dmaxY = this.SelectedPoint[0].YValue + 0.06;
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when adding charting rect for picture!!!", ex);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsOnTheLine(Point mousePoint, FXChartDetail chartDetail)
        {
            bool result = false;
            int xIndex = chartDetail.FindXIndexForTimestamp(this.SelectedPoint[0].Timestamp);
            Point offsetPoint = chartDetail.PixelPointAt(xIndex, this.SelectedPoint[0].YValue);

            // The hit area is a 10x10 square on the stored value, not the image rectangle, so
            // Anchor, width and height do not affect it; Contains takes the left and top edges but
            // not the right and bottom ones, so for a point at X 100 mouse X 95 to 104 hits.
            Rectangle rect = new Rectangle(offsetPoint.X - 5, offsetPoint.Y - 5, 10, 10);
            if (rect.Contains(mousePoint))
            {
                result = true;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            // The timestamp goes through a DateTime and back because this DrawPicture overload
            // takes a date; it also moves the stored first point to the mouse position.
            DateTime dt = cd.TimestampTransDateTime(newMousePoint.Timestamp);
            DrawPicture(drawLayer, dt, newMousePoint.YValue, cd);

            DrawHotSpotOnDrawLayer(drawLayer, this.DrawingIdentifier, newMousePoint.Point, newMousePoint.Point,
                cd.GetChartBound(), 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, string identifier,
            Point point1, Point point2, Rectangle rect, int lineNum = 0)
        {
            // The hot spot and its pen are set only while editing, both keyed by the first point's
            // name; the layer is invalidated in either case.
            if (IsEditing)
            {
                drawLayer.DrawHotSpot(this.SelectedPointName[0], point1.X, point1.Y, rect, false);
                drawLayer.SetPen(this.SelectedPointName[0], this.drawPen);
            }
            drawLayer.Invalidate();
        }
        #endregion
    }
}
