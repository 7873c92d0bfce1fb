using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// A panel whose content scrolls vertically under an FXCustomScrollbar. Controls go into
    /// ContentPanel, which grows with them; a grid inside that does not scroll itself hands its
    /// mouse wheel on through HandleMouseWheel.
    /// </summary>
    [Designer("Lanvibex.MideNia.Base.Control.myControlDesigner")]
    public class FXScrollPanel : UserControl
    {
        private readonly FXCustomScrollbar scrollbar = new FXCustomScrollbar();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel ContentPanel { get; private set; }

        public FXScrollPanel()
        {
            ContentPanel = new Panel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowOnly, Location = new System.Drawing.Point(0, 0) };
            scrollbar.Dock = DockStyle.Right;
            Controls.Add(ContentPanel);
            Controls.Add(scrollbar);
            scrollbar.ValueChanged += (sender, e) => ContentPanel.Top = -scrollbar.Value;
            ContentPanel.SizeChanged += (sender, e) => UpdateScrollbar();
        }

        /// <summary>
        /// Scrolls by the wheel: one notch (delta 120) moves a tenth of the visible height.
        /// </summary>
        public void HandleMouseWheel(MouseEventArgs e)
        {
            scrollbar.Value -= e.Delta * Math.Max(1, ClientSize.Height / 10) / 120;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            HandleMouseWheel(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateScrollbar();
        }

        private void UpdateScrollbar()
        {
            if (ContentPanel == null)
            {
                return;
            }
            ContentPanel.Width = Math.Max(0, ClientSize.Width - scrollbar.Width);
            scrollbar.LargeChange = Math.Max(1, ClientSize.Height);
            scrollbar.Maximum = Math.Max(ContentPanel.Height, ClientSize.Height);
            scrollbar.Visible = ContentPanel.Height > ClientSize.Height;
            ContentPanel.Top = -scrollbar.Value;
        }
    }
}
