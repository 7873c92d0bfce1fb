/*
 * Fills a rectangle, given by a top-left point and a size, with a solid colour. The constructor
 * and Update(point, size, color) set all three values, and UpdatePoint, UpdateSize and UpdateBrush
 * each change one of them. Each colour change creates a new SolidBrush, which Draw passes to
 * FillRectangle. Draw catches any exception thrown while filling and logs it at error level, so it
 * does not reach the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using jaldaNia;

namespace zalviVo.Drawing
{
    public class FXDrawingRectangleEX : FXDrawing
    {
        private Point _point1 = new Point();
        public Point Point1
        {
            get
            {
                return _point1;
            }
            private set
            {
                _point1 = value;
            }
        }

        private Size _size = new Size();
        public Size Size
        {
            get
            {
                return _size;
            }
            private set
            {
                _size = value;
            }
        }

        /// <summary>
        /// Null until the constructor's call to Update runs; later colour changes replace it.
        /// </summary>
        private Brush _drawBrush = null;
        public Brush drawBrush
        {
            get
            {
                return _drawBrush;
            }
            private set
            {
                _drawBrush = value;
            }
        }


        public FXDrawingRectangleEX(string identifier, Color color, Point point, Size size)
            : base(identifier)
        {
            Update(point, size, color);
        }

        /// <summary>
        /// The Pen argument is not used. Point1 (5,5) with Size (20,10) fills x from 5 to 24 and y
        /// from 5 to 14.
        /// </summary>
        public override void Draw(Graphics g, Pen p)
        {
            try
            {
                g.FillRectangle(drawBrush, Point1.X, Point1.Y, Size.Width, Size.Height);
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when drawing for rectangle ex!!!", ex);
            }
        }

        /// <summary>
        /// Unlike the Update overloads of the line and picture drawings, this never sets the
        /// inherited drawRegion.
        /// </summary>
        public void Update(Point point, Size size, Color color)
        {
            this.drawBrush = new SolidBrush(color);
            this.Point1 = point;
            this.Size = size;
        }

        public void UpdatePoint(Point point1)
        {
            this.Point1 = point1;
        }

        public void UpdateSize(Size size)
        {
            this.Size = size;
        }

        public void UpdateBrush(Color color)
        {
            this.drawBrush = new SolidBrush(color);
        }
    }
}
