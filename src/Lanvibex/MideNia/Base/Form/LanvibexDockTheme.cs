using WeifenLuo.WinFormsUI.Docking;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Form
{
    /// <summary>
    /// The docking theme of the main window: FXStyle's skin with the Lanvibex caption, tab strip
    /// and auto-hide strip of DockPaneFactory. The docking library skins panels only through a
    /// theme, which must be set before the first pane exists, and it keeps a theme of the same type
    /// when it is set again. The parts Lanvibex does not draw (windows, splitters, indicators,
    /// outlines) are those of the library's own default theme.
    /// </summary>
    public class LanvibexDockTheme : ThemeBase
    {
        public LanvibexDockTheme()
        {
            DockPanelExtender defaults;
            using (DockPanel panel = new DockPanel())
            {
                defaults = panel.Theme.Extender;
            }

            Skin = FXStyle.CreateFXDockPaneSkin();
            Extender.DockPaneCaptionFactory = new DockPaneFactory.LanvibexDockPaneCaptionFactory();
            Extender.DockPaneStripFactory = new DockPaneFactory.LanvibexDockPaneStripFactory();
            Extender.AutoHideStripFactory = new DockPaneFactory.LanvibexDockAutoHideStripFactory();
            Extender.AutoHideWindowFactory = defaults.AutoHideWindowFactory;
            Extender.DockIndicatorFactory = defaults.DockIndicatorFactory;
            Extender.DockOutlineFactory = defaults.DockOutlineFactory;
            Extender.DockPaneSplitterControlFactory = defaults.DockPaneSplitterControlFactory;
            Extender.DockWindowFactory = defaults.DockWindowFactory;
            Extender.PaneIndicatorFactory = defaults.PaneIndicatorFactory;
            Extender.PanelIndicatorFactory = defaults.PanelIndicatorFactory;
            Extender.WindowSplitterControlFactory = defaults.WindowSplitterControlFactory;
        }
    }
}
