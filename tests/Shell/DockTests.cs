using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.Themes;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Lanvibex.Tests.Shell
{
    /// <summary>
    /// Docked windows close by the button at the right end of their pane's caption (tool windows)
    /// or tab strip (documents), in the main window's docking theme.
    /// </summary>
    public class DockTests
    {
        /// <summary>A left click at the given distance from the control's right end, half way down.</summary>
        private static void ClickFromRight(Control control, int fromRight)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, control.Width - fromRight, control.Height / 2, 0);
            // OnMouseDown and OnMouseUp are protected, so they are invoked by reflection. A down
            // followed by an up makes one click.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
            // Lets the close and any posted messages run before the caller asserts.
            Application.DoEvents();
        }

        [Fact]
        public void DockedWindows_CloseByTheButtonOfTheirCaptionOrTabStrip_WhenTheyShowOne()
        {
            using (Form host = new Form { Size = new Size(800, 600) })
            {
                // DocumentStyle.DockingWindow puts documents in a dock pane with a tab strip,
                // which is what the clicks below hit.
                DockPanel panel = new DockPanel { Dock = DockStyle.Fill, Theme = FXStyle.CreateFXDockPaneTheme(), DocumentStyle = DocumentStyle.DockingWindow };
                host.Controls.Add(panel);
                host.Show();
                DockContent tool = new DockContent { Text = "Quote" };
                DockContent trades = new DockContent { Text = "Trades" };
                DockContent news = new DockContent { Text = "News", CloseButtonVisible = false };
                tool.Show(panel, DockState.DockLeft);
                trades.Show(panel, DockState.Document);
                news.Show(panel, DockState.Document);
                // Pumps messages so the panes, captions and strips exist and are laid out before
                // they are looked up.
                Application.DoEvents();

                LanvibexDockPaneStrip strip = news.Pane.Controls.OfType<LanvibexDockPaneStrip>().Single();
                // Half the strip's height in from the right end is where the close button sits.
                // News was shown last, so it is the active document.
                ClickFromRight(strip, strip.Height / 2);
                Assert.False(news.IsDisposed);      // no button shown, none to click

                // After activating trades, the same strip shows trades' close button.
                trades.Activate();
                Application.DoEvents();
                ClickFromRight(strip, strip.Height / 2);
                Assert.True(trades.IsDisposed);
                // Closing trades leaves news as the only document, and it becomes the active one.
                Assert.Same(news, panel.ActiveDocument);

                LanvibexDockPaneCaption caption = tool.Pane.Controls.OfType<LanvibexDockPaneCaption>().Single();
                ClickFromRight(caption, caption.Height / 2);
                Assert.True(tool.IsDisposed);
                // Only news remains, so the tool window's close removed it from Contents too.
                Assert.Equal(new IDockContent[] { news }, panel.Contents.ToArray());
            }
        }
    }
}
