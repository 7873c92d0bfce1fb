/*
 * Base type for drawable chart objects. It keeps an identifier, visibility and validity flags, a
 * region and a pen, and subclasses override Draw to render themselves. New instances start visible
 * and valid, with a solid wheat pen one unit wide.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace zalviVo.Drawing
{
    /// <summary>
    /// FXDrawing class.
    /// </summary>
    public class FXDrawing
    {
        /// <summary>
        /// identifier associated with the drawing ex: TRENDLINE
        /// </summary>
        public string Identifier { get; private set; }
        public bool Visible { get; set; }
        public bool Valid { get; set; }

        /// <summary>
        /// drawregion
        /// </summary>
        public Rectangle drawRegion { get; set; }
        /// <summary>
        /// color, linetype and width of line
        /// </summary>
        public Pen drawPen { get; set; }

        public FXDrawing(string identifier)
        {
            Identifier = identifier;
            Visible = true;
            Valid = true;

            drawPen = new Pen(Color.Wheat, 1f);
            drawPen.DashStyle = DashStyle.Solid;
        }
        public virtual void ModifyIdentifier(string newIdentifier)
        {
            Identifier = newIdentifier;
        }

        /// <summary>
        /// Does nothing here. Derived shapes override it and draw with the pen passed in, which
        /// need not be drawPen.
        /// </summary>
        public virtual void Draw(Graphics g, Pen p)
        {
        }

        public void UpdateRegion(Rectangle region)
        {
            drawRegion = region;
        }
        public void UpdatePen(Pen linePen)
        {
            drawPen = linePen;
        }
        /// <summary>
        /// The width, color and style setters change the current Pen object itself, so a pen
        /// supplied through UpdatePen is altered for every holder of it.
        /// </summary>
        public void UpdatePenWidth(int width)
        {
            drawPen.Width = width;
        }
        public void UpdatePenColor(Color clPen)
        {
            drawPen.Color = clPen;
        }
        public void UpdatePenStyle(DashStyle style)
        {
            drawPen.DashStyle = style;
        }
    }
}
