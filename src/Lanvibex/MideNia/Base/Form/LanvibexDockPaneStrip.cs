using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Lanvibex.Themes;
using WeifenLuo.WinFormsUI.Docking;

namespace Lanvibex.MideNia.Base.Form
{
    /// <summary>
    /// The title tabs of a pane, side by side from the left, each as wide as its text (narrowed
    /// alike when they don't fit), the active one in the style's active tab colours. A document
    /// pane, which has no caption, shows the close button of its active window at the right end.
    /// </summary>
    public class LanvibexDockPaneStrip : DockPaneStripBase
    {
        private const int TAB_PADDING = 12;

        public LanvibexDockPaneStrip(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        protected override int MeasureHeight()
        {
            return Font.Height + 8;
        }

        private static string TabText(Tab tab)
        {
            return tab.Content.DockHandler.TabText;
        }

        /// <summary>
        /// Each tab is its text width plus 12. When the total exceeds the room left of the close
        /// button, all widths shrink by room / total, e.g. 100 and 200 in 150 px become 50 and 100.
        /// The total &gt; 0 test keeps an empty pane from dividing by zero.
        /// </summary>
        private Rectangle[] LayoutTabs()
        {
            Rectangle[] bounds = new Rectangle[Tabs.Count];
            int[] widths = new int[Tabs.Count];
            int total = 0;
            for (int i = 0; i < Tabs.Count; i++)
            {
                widths[i] = TextRenderer.MeasureText(TabText(Tabs[i]) ?? "", Font).Width + TAB_PADDING;
                total += widths[i];
            }
            int room = Width - CloseButtonBounds.Width;
            double scale = total > room && total > 0 ? (double)room / total : 1;
            int x = 0;
            for (int i = 0; i < Tabs.Count; i++)
            {
                // Truncating keeps the sum of the widths within the room, at the cost of a few
                // pixels at the end.
                int w = (int)(widths[i] * scale);
                bounds[i] = new Rectangle(x, 0, w, Height);
                x += w;
            }
            return bounds;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            int index = Tabs.IndexOf(tab);
            // A tab not in Tabs gets Rectangle.Empty.
            return index < 0 ? Rectangle.Empty : LayoutTabs()[index];
        }

        internal Rectangle CloseButtonBounds
        {
            // Only document panes show a button here; tool panes have theirs in the caption.
            get { return Appearance == DockPane.AppearanceStyle.Document ? LanvibexDockPaneCaption.CloseButtonRectangle(DockPane, ClientRectangle) : Rectangle.Empty; }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && CloseButtonBounds.Contains(e.Location))
            {
                DockPane.CloseActiveContent();
                return;
            }
            base.OnMouseUp(e);
        }

        protected override int HitTest(Point point)
        {
            Rectangle[] bounds = LayoutTabs();
            for (int i = 0; i < bounds.Length; i++)
            {
                if (bounds[i].Contains(point))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Tabs are always squeezed to fit the width, so nothing scrolls and a repaint is enough.
        /// </summary>
        protected override void EnsureTabVisible(IDockContent content)
        {
            Invalidate();
        }

        /// <summary>
        /// The outline of the pane with the tab, in screen coordinates, shown while it is dragged.
        /// </summary>
        public override GraphicsPath GetOutline(int index)
        {
            // The path holds both the tab and the whole pane in screen coordinates. The index must
            // be a valid index into Tabs.
            GraphicsPath path = new GraphicsPath();
            Rectangle tab = RectangleToScreen(LayoutTabs()[index]);
            Rectangle pane = DockPane.RectangleToScreen(DockPane.ClientRectangle);
            path.AddRectangle(tab);
            path.AddRectangle(pane);
            return path;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush back = new SolidBrush(FXStyle.ColorForKey("MainBackColor")))
            {
                e.Graphics.FillRectangle(back, ClientRectangle);
            }
            Rectangle[] bounds = LayoutTabs();
            for (int i = 0; i < bounds.Length; i++)
            {
                bool active = Tabs[i].Content == DockPane.ActiveContent;
                using (Brush tabBrush = new SolidBrush(FXStyle.ColorForKey(active ? "DockActiveTabColor" : "DockInactiveTabColor")))
                {
                    // Scaling can shrink a tab to zero width, so the one-pixel gap is not allowed
                    // to go negative.
                    e.Graphics.FillRectangle(tabBrush, bounds[i].X, bounds[i].Y, Math.Max(0, bounds[i].Width - 1), bounds[i].Height);
                }
                TextRenderer.DrawText(e.Graphics, TabText(Tabs[i]), Font, bounds[i],
                    FXStyle.ColorForKey(active ? "DockActiveTabTextColor" : "DockInactiveTabTextColor"),
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
            // The button always uses the active text colour; for tool panes the bounds are empty
            // and nothing is drawn.
            LanvibexDockPaneCaption.DrawCloseButton(e.Graphics, CloseButtonBounds, FXStyle.ColorForKey("DockActiveTabTextColor"));
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }
}
