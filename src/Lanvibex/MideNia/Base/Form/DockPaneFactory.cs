using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Lanvibex.MideNia.Base.Form
{
    #region DockPaneFactory

    /// <summary>
    /// Lanvibex customization of DockPanel's dockpane items.
    /// </summary>
    public class DockPaneFactory
    {
        /// <summary>
        /// Customization of the DockPane items's caption.
        /// </summary>
        public class LanvibexDockPaneCaptionFactory : DockPanelExtender.IDockPaneCaptionFactory
        {
            /// <summary>
            /// Called by the docking library whenever it needs a caption bar for a pane; each call
            /// returns a new LanvibexDockPaneCaption bound to that pane, so captions are never shared
            /// between panes.
            /// </summary>
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane)
            {
                return new LanvibexDockPaneCaption(pane);
            }
        }

        /// <summary>
        /// Customization of the DockPane items's AutoHideStrip
        /// </summary>
        public class LanvibexDockAutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            /// <summary>
            /// Takes the whole DockPanel, not a pane, because one auto-hide strip serves all hidden
            /// side panels of the panel.
            /// </summary>
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
            {
                return new LanvibexAutoHideStrip(panel);
            }
        }

        /// <summary>
        /// Customization of the pane strip of the DockPane items.
        /// Also known as the Titles tab.
        /// </summary>
        public class LanvibexDockPaneStripFactory : DockPanelExtender.IDockPaneStripFactory
        {
            /// <summary>
            /// Each pane gets its own title tab strip, created fresh per call.
            /// </summary>
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
            {
                return new LanvibexDockPaneStrip(pane);
            }
        }
    }

    #endregion


}
