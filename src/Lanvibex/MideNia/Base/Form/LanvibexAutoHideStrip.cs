using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex.Themes;
using WeifenLuo.WinFormsUI.Docking;

namespace Lanvibex.MideNia.Base.Form
{
    /// <summary>
    /// The strips along the edges of the dock panel that hold the tabs of auto-hidden windows,
    /// one after another along each edge, in the style's inactive tab colours.
    /// </summary>
    public class LanvibexAutoHideStrip : AutoHideStripBase
    {
        private const int TAB_PADDING = 12;

        public LanvibexAutoHideStrip(DockPanel panel) : base(panel)
        {
            // All painting happens in OnPaint, double-buffered, and a resize repaints the whole
            // strip because every strip's position depends on Width and Height.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        protected override int MeasureHeight()
        {
            return Font.Height + 8;
        }

        /// <summary>
        /// The four corner rectangles are left out: top and bottom strips run between the left and
        /// right corners, and side strips between the top and bottom corners. Any state that is not
        /// top, bottom or left gets the right strip.
        /// </summary>
        private Rectangle StripRectangle(DockState state)
        {
            switch (state)
            {
                case DockState.DockTopAutoHide:
                    return new Rectangle(RectangleTopLeft.Width, 0, Width - RectangleTopLeft.Width - RectangleTopRight.Width, RectangleTopLeft.Height);
                case DockState.DockBottomAutoHide:
                    return new Rectangle(RectangleBottomLeft.Width, Height - RectangleBottomLeft.Height, Width - RectangleBottomLeft.Width - RectangleBottomRight.Width, RectangleBottomLeft.Height);
                case DockState.DockLeftAutoHide:
                    return new Rectangle(0, RectangleTopLeft.Height, RectangleTopLeft.Width, Height - RectangleTopLeft.Height - RectangleBottomLeft.Height);
                default:
                    return new Rectangle(Width - RectangleTopRight.Width, RectangleTopRight.Height, RectangleTopRight.Width, Height - RectangleTopRight.Height - RectangleBottomRight.Height);
            }
        }

        /// <summary>
        /// Every tab of every edge with its bounds.
        /// </summary>
        private List<KeyValuePair<Tab, Rectangle>> LayoutTabs()
        {
            List<KeyValuePair<Tab, Rectangle>> result = new List<KeyValuePair<Tab, Rectangle>>();
            foreach (DockState state in new DockState[] { DockState.DockTopAutoHide, DockState.DockBottomAutoHide, DockState.DockLeftAutoHide, DockState.DockRightAutoHide })
            {
                Rectangle strip = StripRectangle(state);
                bool vertical = state == DockState.DockLeftAutoHide || state == DockState.DockRightAutoHide;
                // The offset restarts on each edge but runs on across that edge's panes, so their
                // tabs follow one another without a gap.
                int offset = 0;
                foreach (Pane pane in GetPanes(state))
                {
                    foreach (Tab tab in pane.AutoHideTabs)
                    {
                        // A null tab text measures as empty. The length is the text width plus 12,
                        // e.g. 60 px of text gives a 72 px tab, laid along Y on side edges.
                        int length = TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? "", Font).Width + TAB_PADDING;
                        Rectangle bounds = vertical ? new Rectangle(strip.X, strip.Y + offset, strip.Width, length)
                            : new Rectangle(strip.X + offset, strip.Y, length, strip.Height);
                        result.Add(new KeyValuePair<Tab, Rectangle>(tab, bounds));
                        offset += length;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The layout is rebuilt on every call, so it follows the current panes and font. A tab on
        /// no edge gets Rectangle.Empty.
        /// </summary>
        protected override Rectangle GetTabBounds(Tab tab)
        {
            foreach (KeyValuePair<Tab, Rectangle> kv in LayoutTabs())
            {
                if (kv.Key == tab)
                {
                    return kv.Value;
                }
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// The first tab containing the point wins; a point on no tab gives null.
        /// </summary>
        protected override IDockContent HitTest(Point point)
        {
            foreach (KeyValuePair<Tab, Rectangle> kv in LayoutTabs())
            {
                if (kv.Value.Contains(point))
                {
                    return kv.Key.Content;
                }
            }
            return null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush back = new SolidBrush(FXStyle.ColorForKey("MainBackColor")))
            {
                e.Graphics.FillRectangle(back, ClientRectangle);
            }
            Color tabColor = FXStyle.ColorForKey("DockInactiveTabColor");
            Color textColor = FXStyle.ColorForKey("DockInactiveTabTextColor");
            foreach (KeyValuePair<Tab, Rectangle> kv in LayoutTabs())
            {
                using (Brush tabBrush = new SolidBrush(tabColor))
                {
                    // Leaving off one pixel on the right and bottom keeps a line of background
                    // between neighbouring tabs.
                    e.Graphics.FillRectangle(tabBrush, kv.Value.X, kv.Value.Y, kv.Value.Width - 1, kv.Value.Height - 1);
                }
                using (Brush textBrush = new SolidBrush(textColor))
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    // Tabs taller than wide, as on the side edges, get their text turned vertical.
                    if (kv.Value.Height > kv.Value.Width)
                    {
                        format.FormatFlags = StringFormatFlags.DirectionVertical;
                    }
                    e.Graphics.DrawString(kv.Key.Content.DockHandler.TabText, Font, textBrush, kv.Value, format);
                }
            }
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }
}
