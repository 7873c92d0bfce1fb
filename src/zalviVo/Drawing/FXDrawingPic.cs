/*
 * Draws a resource bitmap, picked by a drawing tool value, into a stored target rectangle. The
 * constructor and the three-argument Update set the tool value, the target rectangle and the
 * inherited drawRegion. The two-argument Update leaves drawRegion untouched. Draw looks up the
 * image again on each call, makes it transparent and scales it into ImagePosition.
 */
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.Properties;


namespace zalviVo.Drawing
{
    class FXDrawingPic : FXDrawing
    {
        private object newImage;

        private FXChart.DrawingTool _drawingType;
        public FXChart.DrawingTool DrawingType
        {
            get
            {
                return _drawingType;
            }
            private set
            {
                _drawingType = value;
            }
        }

        private Rectangle _imagePosition = new Rectangle();
        public Rectangle ImagePosition
        {
            get
            {
                return _imagePosition;
            }
            private set
            {
                _imagePosition = value;
            }
        }

        public FXDrawingPic(string identifier, FXChart.DrawingTool drawingType, Rectangle imageSize, Rectangle drawingRegion)
            : base(identifier)
        {
            Update(drawingType, imageSize, drawingRegion);
        }

        public override void Draw(Graphics g, Pen p)
        {
            Bitmap newImage = null;

            // Only OpenBuyTool, OpenSellTool, SettleBuyTool and SettleSellTool map to an image;
            // any other value leaves newImage null, and the check below then skips drawing.
            switch (this.DrawingType)
            {
                case FXChart.DrawingTool.OpenBuyTool:
                    newImage = Resources.Open_Buy;
                    break;
                case FXChart.DrawingTool.OpenSellTool:
                    newImage = Resources.Open_Sell;
                    break;
                case FXChart.DrawingTool.SettleBuyTool:
                    newImage = Resources.Settle_Buy;
                    break;
                case FXChart.DrawingTool.SettleSellTool:
                    newImage = Resources.Settle_Sell;
                    break;

            }

            if (newImage != null)
            {
                newImage.MakeTransparent();
                this.newImage = newImage;

                // The source rectangle covers the whole bitmap in pixels, so the image is scaled
                // to the target size: a 16x16 bitmap with ImagePosition (100, 50, 32, 32) is drawn
                // at (100,50) at twice its size.
                g.DrawImage(newImage, ImagePosition, 0, 0, newImage.Width, newImage.Height, GraphicsUnit.Pixel);
            }

        }


        /// <summary>
        /// The imageSize argument becomes ImagePosition, so its location sets where the image is
        /// drawn as well as how large.
        /// </summary>
        public void Update(FXChart.DrawingTool drawingType, Rectangle imageSize, Rectangle drawingRegion)
        {
            this.DrawingType = drawingType;
            this.ImagePosition = imageSize;
            this.drawRegion = drawingRegion;
        }

        /// <summary>
        /// Changes the tool and target rectangle but keeps the drawRegion set earlier.
        /// </summary>
        public void Update(FXChart.DrawingTool drawingType, Rectangle imageSize)
        {
            this.DrawingType = drawingType;
            this.ImagePosition = imageSize;
        }


    }
}
