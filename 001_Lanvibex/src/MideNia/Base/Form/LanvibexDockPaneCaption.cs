using System.Drawing;
using System.Windows.Forms;
using Lanvibex.Themes;
using WeifenLuo.WinFormsUI.Docking;

namespace Lanvibex.MideNia.Base.Form
{
    /// <summary>
    /// The caption bar of a tool-window pane: the caption text on the style's tab colours, active
    /// while the pane is activated.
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
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, new Rectangle(4, 0, Width - 8, Height),
                FXStyle.ColorForKey(active ? "DockActiveTabTextColor" : "DockInactiveTabTextColor"),
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }
}
