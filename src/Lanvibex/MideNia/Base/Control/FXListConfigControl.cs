using System.Windows.Forms;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// A list whose items are ticked on or off, such as the columns a window shows, in the
    /// style's colours.
    /// </summary>
    public class FXListConfigControl : UserControl
    {
        public CheckedListBox List { get; private set; }

        public FXListConfigControl()
        {
            List = new CheckedListBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, CheckOnClick = true };
            Controls.Add(List);
            UpdateColor();
        }

        public void UpdateColor()
        {
            BackColor = FXStyle.ColorForKey("BackColor");
            List.BackColor = FXStyle.ColorForKey("GridBackColor");
            List.ForeColor = FXStyle.ColorForKey("ForeColor");
        }
    }
}
