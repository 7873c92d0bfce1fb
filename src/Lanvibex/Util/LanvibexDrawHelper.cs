using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Lanvibex.Util
{
    /// <summary>
    /// This class provides a couple helper methods that are used throughout the application to calculate visuals,
    /// and paint animations
    /// </summary>
    internal static class LanvibexDrawHelper
    {
        /// <summary>
        /// Mirrors X about the control's Right edge only when RightToLeft is Yes; Inherit and No
        /// return the point unchanged. For example, Right 200 and X 30 give 170.
        /// </summary>
        public static Point RtlTransform(Control control, Point point)
        {
            if (control.RightToLeft != RightToLeft.Yes)
            {
                return point;
            }
            return new Point(control.Right - point.X, point.Y);
        }

        /// <summary>
        /// Mirrors the rectangle inside the client area and keeps its width. For example, client
        /// right 300 and a rectangle at X 10, width 50 give X 240, so it spans 240 to 290.
        /// </summary>
        public static Rectangle RtlTransform(Control control, Rectangle rectangle)
        {
            if (control.RightToLeft != RightToLeft.Yes)
            {
                return rectangle;
            }
            return new Rectangle(control.ClientRectangle.Right - rectangle.Right, rectangle.Y, rectangle.Width,
                                 rectangle.Height);
        }

        /// <summary>
        /// Converts a Rectangle object into a tab-shaped Graphics Path with rounded corners
        /// </summary>
        /// <param name="graphicsPath">The Current Graphics Path Object (Can be null)</param>
        /// <param name="rect">Rectangle with the boundaries of the tab</param>
        /// <param name="upCorner">Boolean to indicate whether to round the top corners instead of the bottom ones</param>
        public static GraphicsPath GetRoundedCornerTab(GraphicsPath graphicsPath, Rectangle rect, bool upCorner)
        {
            // A passed-in path is reset and reused, so earlier figures don't pile up and the
            // caller gets back the same instance.
            if (graphicsPath == null)
            {
                graphicsPath = new GraphicsPath();
            }
            else
            {
                graphicsPath.Reset();
            }
            // Straight edges stop diameter/2 (3 px) short of each corner, so they meet the 6 px
            // corner arcs end to end.
            int diameter = 6;
            if (upCorner)
            {
                // The figure runs bottom-left, up, across and down, and is never closed, so the
                // bottom edge is left open.
                graphicsPath.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top + diameter/2);
                graphicsPath.AddArc(new Rectangle(rect.Left, rect.Top, diameter, diameter), 180, 90);
                graphicsPath.AddLine(rect.Left + diameter/2, rect.Top, rect.Right - diameter/2, rect.Top);
                graphicsPath.AddArc(new Rectangle(rect.Right - diameter, rect.Top, diameter, diameter), 270, 90);
                graphicsPath.AddLine(rect.Right, rect.Top + diameter/2, rect.Right, rect.Bottom);
            }
            else
            {
                // The figure runs top-right, down, across and up, so the top edge is left open.
                graphicsPath.AddLine(rect.Right, rect.Top, rect.Right, rect.Bottom - diameter/2);
                graphicsPath.AddArc(new Rectangle(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter), 0,
                                    90);
                graphicsPath.AddLine(rect.Right - diameter/2, rect.Bottom, rect.Left + diameter/2, rect.Bottom);
                graphicsPath.AddArc(new Rectangle(rect.Left, rect.Bottom - diameter, diameter, diameter), 90, 90);
                graphicsPath.AddLine(rect.Left, rect.Bottom - diameter/2, rect.Left, rect.Top);
            }
            return graphicsPath;
        }

        /// <summary>
        /// Converts an image into GraphicsPath based on transparent shapes on the Bitmaps.
        /// Transparent regions become non-clickable.
        /// </summary>
        /// <param name="bitmap">Source Bitmap Image</param>
        /// <returns>The Graphics Path with clickable regions</returns>
        public static GraphicsPath CalculateGraphicsPathFromBitmap(Bitmap bitmap)
        {
            return CalculateGraphicsPathFromBitmap(bitmap, Color.Empty);
        }

        /// <summary>
        /// Converts an image into GraphicsPath based on transparent shapes on the Bitmaps.
        /// Transparent regions become non-clickable.
        /// </summary>
        /// <param name="bitmap">Source Bitmap Image</param>
        /// <param name="colorTransparent">Transparent Color</param>
        /// <returns>The Graphics Path with clickable regions</returns>
        public static GraphicsPath CalculateGraphicsPathFromBitmap(Bitmap bitmap, Color colorTransparent)
        {
            GraphicsPath gp = new GraphicsPath();
            // Color.Empty means the top-left pixel is the transparent key, so a bitmap with no
            // pixels throws here.
            if (colorTransparent == Color.Empty)
            {
                colorTransparent = bitmap.GetPixel(0, 0);
            }
            // Each row becomes 1 px high rectangles, one per run of non-transparent pixels. For
            // example, row T O O O T adds a rectangle at X 1 with width 3.
            for (int y = 0; y < bitmap.Height; y++)
            {
                int lastXPos = 0;
                for (int x = 0; x < bitmap.Width; x++)
                {
                    if (bitmap.GetPixel(x, y) != colorTransparent)
                    {
                        lastXPos = x;
                        int transparentXPos = x;
                        transparentXPos = lastXPos;
                        for (; transparentXPos < bitmap.Width; transparentXPos++)
                        {
                            if (bitmap.GetPixel(transparentXPos, y) == colorTransparent)
                                break;
                        }
                        gp.AddRectangle(new Rectangle(lastXPos, y, transparentXPos - lastXPos, 1));
                        // Jumps to the transparent pixel that ended the run (or to Width); the
                        // loop's x++ then steps past it.
                        x = transparentXPos;
                    }
                }
            }
            return gp;
        }
    }
}
