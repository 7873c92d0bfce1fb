/*
 * A separator whose background comes from the theme. The nested renderer draws vertical separators
 * itself and leaves horizontal ones, and other items, to the base renderer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Main.Menu
{
    [DesignerCategory("")]
    class FXToolStripSeparator : ToolStripSeparator
    {
        public FXToolStripSeparator()
        {
            this.BackColor  = FXStyle.ColorForKey("MainWindowTopDownBackColor");
            
        }

        class MyRenderer : ToolStripProfessionalRenderer
        {
           protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
            {
                // Horizontal separators and items that are not separators are drawn the default
                // way.
                if (!e.Vertical || !(e.Item is ToolStripSeparator))
                {
                    base.OnRenderSeparator(e);
                    return;
                }

                // Insets the line from the item bounds. For a height of 20: Y becomes 3, the
                // height becomes 14, and since 14 >= 4 Inflate gives Y 5 and height 10. A height
                // of 5 gives max(0, -1) = 0, so no inset is done.
                Rectangle rc = new Rectangle(Point.Empty, e.Item.Size);
                rc.Y += 3;
                rc.Height = Math.Max(0, rc.Height - 6);
                if (rc.Height >= 4)
                    rc.Inflate(0, -2);

                Pen p = new Pen(Color.DarkBlue);
                // Draws a darker line at the horizontal middle, then a lighter one offset one
                // pixel right and one down.
                int x = rc.Width / 2;
                e.Graphics.DrawLine(p, x, rc.Top, x, rc.Bottom - 1);
                p.Dispose();
                p = new Pen(Color.Blue);
                e.Graphics.DrawLine(p, x + 1, rc.Top + 1, x + 1, rc.Bottom);
                p.Dispose();
            }
        }

        
    }
}
