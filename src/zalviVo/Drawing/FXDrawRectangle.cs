/*
 * Holds a rectangle as a center point plus a size, and draws it onto a Graphics with the caller's
 * pen, logging any drawing exception instead of rethrowing it.
 */
using System.Drawing;

namespace zalviVo.Drawing
{
    public class FXDrawRectangle : FXDrawing
    {
        public Point Point1 { get; private set; }

        public Size Size { get; private set; }

        public FXDrawRectangle(string identifier, Point point1, Size size, Rectangle region)
            : base(identifier)
        {
            UpdatePoint(point1, region);
            UpdateSize(size);
        }

        public override void Draw(Graphics g, Pen p)
        {
            try
            {
                // Point1 is treated as the center, so with X 10 and width 5, integer division
                // gives a left edge of 8.
                g.DrawRectangle(p, Point1.X - Size.Width / 2, Point1.Y - Size.Height / 2, Size.Width, Size.Height);
            }
            catch (System.Exception ex)
            {
                Lanvibex.Logger.Log(jaldaNia.EventLogLevel.Error, "Error when drawing for rectangle!!!", ex);
            }
        }

        /// <summary>
        /// Leaves the stored draw region unchanged, unlike the two-argument overload.
        /// </summary>
        public void UpdatePoint(Point point1)
        {
            this.Point1 = point1;
        }

        public void UpdatePoint(Point point1, Rectangle region)
        {
            this.Point1 = point1;
            this.drawRegion = region;
        }

        public void UpdateSize(Size size)
        {
            this.Size = size;
        }
    }
}
