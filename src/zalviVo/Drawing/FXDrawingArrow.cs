/*
 * Draws a straight line with an arrowhead at one end on behalf of the FXDrawing base. Draw sets
 * the cap, width and color on the pen it is given and then draws from Point1 to Point2. The Update
 * overloads let callers move the endpoints alone, or the endpoints plus the drawing region. The
 * full overload also resets the width, color and arrow end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace zalviVo.Drawing {
    public class FXDrawingArrow : FXDrawing {
        public Point Point1 { get; private set; }
        public Point Point2 { get; private set; }
        public float Width { get; private set; }
        public Color Color { get; private set; }
        public bool ArrowPlacedAtEnd { get; private set; }

        public FXDrawingArrow(string identifier, int x1, int y1, int x2, int y2, float width, Color color, Rectangle region, bool bArrowPlacedAtEnd)
            : base(identifier) {
            Update(x1, y1, x2, y2, width, color, region, bArrowPlacedAtEnd);
        }

        public override void Draw(Graphics g, Pen p) {
            // The arrowhead goes on the end cap at Point2 when ArrowPlacedAtEnd is true, and
            // otherwise on the start cap at Point1.
            if (ArrowPlacedAtEnd)
                p.EndCap = LineCap.ArrowAnchor;
            else
                p.StartCap = LineCap.ArrowAnchor;
            p.Width = Width;
            p.Color = Color;
            g.DrawLine(p, Point1, Point2);
        }

        /// <summary>
        /// Moves only the endpoints; the width, color, arrow end and region are kept.
        /// </summary>
        public void Update(Point point1, Point point2) {
            Point1 = point1;
            Point2 = point2;
        }

        public void Update(Point point1, Point point2, Rectangle region) {
            Point1 = point1;
            Point2 = point2;
            // drawRegion is a base-class field, and this overload replaces it together with the
            // endpoints.
            drawRegion = region;
        }

        public void Update(int x1, int y1, int x2, int y2) {
            Point1 = new Point(x1, y1);
            Point2 = new Point(x2, y2);
        }

        public void Update(int x1, int y1, int x2, int y2, float width, Color color, Rectangle region, bool bArrowPlacedAtEnd) {
            Point1 = new Point(x1, y1);
            Point2 = new Point(x2, y2);
            Width = width;
            Color = color;
            drawRegion = region;
            ArrowPlacedAtEnd = bArrowPlacedAtEnd;
        }
    }
}
