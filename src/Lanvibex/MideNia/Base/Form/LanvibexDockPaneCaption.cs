using System.Drawing;
using System.Windows.Forms;
using Lanvibex.Themes;
using WeifenLuo.WinFormsUI.Docking;

namespace Lanvibex.MideNia.Base.Form
{
    /// <summary>
    /// The caption bar of a tool-window pane: the caption text on the style's tab colours, active
    /// while the pane is activated, and the close button of the active window at the right end.
    /// </summary>
    public class LanvibexDockPaneCaption : DockPaneCaptionBase
    {
        public LanvibexDockPaneCaption(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        protected override int MeasureHeight()
        {
            return Font.Height + 6;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            bool active = DockPane.IsActivated;
            using (Brush back = new SolidBrush(FXStyle.ColorForKey(active ? "DockActiveTabColor" : "DockInactiveTabColor")))
            {
                e.Graphics.FillRectangle(back, ClientRectangle);
            }
            Color text = FXStyle.ColorForKey(active ? "DockActiveTabTextColor" : "DockInactiveTabTextColor");
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, new Rectangle(4, 0, Width - 8 - CloseButtonBounds.Width, Height),
                text, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            DrawCloseButton(e.Graphics, CloseButtonBounds, text);
        }

        /// <summary>
        /// The close button of the active window, a square at the right end; empty when the window
        /// shows none (CloseButtonVisible). A window that may not close (CloseButton) stays open.
        /// </summary>
        internal Rectangle CloseButtonBounds
        {
            get { return CloseButtonRectangle(DockPane, ClientRectangle); }
        }

        internal static Rectangle CloseButtonRectangle(DockPane pane, Rectangle bar)
        {
            IDockContent content = pane.ActiveContent;
            return content == null || !content.DockHandler.CloseButtonVisible ? Rectangle.Empty : new Rectangle(bar.Right - bar.Height, bar.Top, bar.Height, bar.Height);
        }

        internal static void DrawCloseButton(Graphics graphics, Rectangle bounds, Color color)
        {
            if (bounds.IsEmpty)
            {
                return;
            }
            Rectangle cross = Rectangle.Inflate(bounds, -bounds.Width * 3 / 10, -bounds.Height * 3 / 10);
            using (Pen pen = new Pen(color, 1.5f))
            {
                graphics.DrawLine(pen, cross.Left, cross.Top, cross.Right, cross.Bottom);
                graphics.DrawLine(pen, cross.Left, cross.Bottom, cross.Right, cross.Top);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!CloseButtonBounds.Contains(e.Location))
            {
                base.OnMouseDown(e);    // the caption, not its button, drags the pane
            }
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

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }
}
