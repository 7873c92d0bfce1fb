/*
 * Represents a straight line segment between two points as a drawable item. The constructors and
 * every Update overload set both endpoints together. The overloads that take a Rectangle also
 * store it in the inherited drawRegion, and the others leave that field as it was. Draw renders
 * the segment with the Graphics and Pen the caller passes in.
 */
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;



namespace zalviVo.Drawing
{
    public class FXDrawingLine : FXDrawing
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

        private Point _point2 = new Point();
        public Point Point2
        {
            get
            {
                return _point2;
            }
            private set
            {
                _point2 = value;
            }
        }

        public FXDrawingLine(string identifier, int x1, int y1, int x2, int y2)
            : base(identifier)
        {
            Update(x1, y1, x2, y2);
        }

        public FXDrawingLine(string identifier, int x1, int y1, int x2, int y2, Rectangle region)
            : base(identifier)
        {
            Update(x1, y1, x2, y2, region);
        }

        /// <summary>
        /// Draws from Point1 to Point2 with the given pen; drawRegion is not read here.
        /// </summary>
        public override void Draw(Graphics g, Pen p)
        {
            g.DrawLine(p, Point1, Point2);
        }

        public void Update(Point point1, Point point2)
        {
            this.Point1 = point1;
            this.Point2 = point2;
        }
        public void Update(Point point1, Point point2, Rectangle region)
        {
            this.Point1 = point1;
            this.Point2 = point2;
            this.drawRegion = region;
        }

        /// <summary>
        /// Builds both Points from raw coordinates: (10, 20, 30, 40) gives a segment from (10,20)
        /// to (30,40).
        /// </summary>
        public void Update(int x1, int y1, int x2, int y2)
        {
            this.Point1 = new Point(x1, y1);
            this.Point2 = new Point(x2, y2);
        }
        public void Update(int x1, int y1, int x2, int y2, Rectangle region)
        {
            this.Point1 = new Point(x1, y1);
            this.Point2 = new Point(x2, y2);
            this.drawRegion = region;
        }
    }
}
