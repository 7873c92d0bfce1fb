/*
 * Arc shape derived from FXDrawing. Its geometry and region are stored by the full constructor or
 * by either Update overload, and Draw passes them to Graphics.DrawArc with the caller's pen.
 */
using System.Drawing;
using jaldaNia;

namespace zalviVo.Drawing
{
    internal class FXDrawingArc : FXDrawing
    {
        public Point Center { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public float StartAngle { get; private set; }
        public float SweepAngle { get; private set; }

        /// <summary>
        /// Leaves the geometry at its defaults, a zero point, zero sizes and zero angles, until
        /// Update is called.
        /// </summary>
        public FXDrawingArc(string identifier)
            : base(identifier)
        {
        }

        public FXDrawingArc(string identifier, int x, int y, int width, int height, float startangle, float sweepangle, Rectangle region)
            : base(identifier)
        {
            Update(x, y, width, height, startangle, sweepangle, region);
        }

        /// <summary>
        /// Center is used as the upper-left corner of the bounding rectangle. Angles are in
        /// degrees, measured clockwise from the x-axis, so StartAngle 0 with SweepAngle 90 traces
        /// the lower-right quarter.
        /// </summary>
        public override void Draw(Graphics g, Pen p)
        {
            g.DrawArc(p, Center.X, Center.Y, Width, Height, StartAngle, SweepAngle);
        }
        
        public void Update(Point center, int width, int height, float startangle, float sweepangle, Rectangle region)
        {
            Center = center;
            Width = width;
            Height = height;
            StartAngle = startangle;
            SweepAngle = sweepangle;

            drawRegion = region;
        }

        public void Update(int x, int y, int width, int height, float startangle, float sweepangle, Rectangle region)
        {
            Center = new Point(x, y);
            Width = width;
            Height = height;
            StartAngle = startangle;
            SweepAngle = sweepangle;

            drawRegion = region;
        }
    }
}
