/*
 * Supplies the menu strip's colors from the current theme. The renderer hands a FXMenuStripColors
 * table to the base professional renderer, which reads its properties when it paints. Every
 * property calls FXStyle.ColorForKey each time it is read rather than storing a color.
 */
using Lanvibex.Themes;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System.Windows.Forms;
using System.Drawing;
namespace Lanvibex.MideNia.Main.Menu
{
    public class FXMenuStripRenderer : ToolStripProfessionalRenderer
    {
        #region Constructor
        /// <summary>
        /// The color table is passed to the base constructor, so every color this renderer paints
        /// comes from FXMenuStripColors.
        /// </summary>
        public FXMenuStripRenderer() : base(new FXMenuStripColors()) { }
        #endregion

        #region Override Function
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // Only menu item arrows are recolored; arrows of other items keep the color the base
            // renderer supplied.
            if (e.Item is ToolStripMenuItem)
            {
                e.ArrowColor = FXStyle.ColorForKey("ForeColor");
            }

            // The arrow color must be set before this call, because the base renderer draws with
            // e.ArrowColor.
            base.OnRenderArrow(e);
        }
        #endregion
    }

    #region FXMenuStripColors
    public class FXMenuStripColors : ProfessionalColorTable
    {
        public override Color MenuItemSelected { get { return FXStyle.ColorForKey("MenuHighlightBackColor"); } }
        public override Color MenuItemBorder { get { return FXStyle.ColorForKey("MenuBorderColor"); } }
        /// <summary>
        /// Begin, middle and end all use one key, so a pressed item gets a flat fill instead of a
        /// gradient.
        /// </summary>
        public override Color MenuItemPressedGradientBegin { get { return FXStyle.ColorForKey("MenuHighlightBackColor"); } }
        public override Color MenuItemPressedGradientEnd { get { return FXStyle.ColorForKey("MenuHighlightBackColor"); } }
        public override Color MenuItemPressedGradientMiddle { get { return FXStyle.ColorForKey("MenuHighlightBackColor"); } }
        public override Color MenuItemSelectedGradientBegin { get { return FXStyle.ColorForKey("MenuHighlightBackColor"); } }
        public override Color MenuItemSelectedGradientEnd { get { return FXStyle.ColorForKey("MenuHighlightBackColor"); } }
        /// <summary>
        /// The drop-down background and the three image-margin stops share one key, so the icon
        /// margin blends into the drop-down.
        /// </summary>
        public override Color ToolStripDropDownBackground { get { return FXStyle.ColorForKey("TopMenuBarBackColor"); } }
        public override Color ImageMarginGradientBegin { get { return FXStyle.ColorForKey("TopMenuBarBackColor"); } }
        public override Color ImageMarginGradientMiddle { get { return FXStyle.ColorForKey("TopMenuBarBackColor"); } }
        public override Color ImageMarginGradientEnd { get { return FXStyle.ColorForKey("TopMenuBarBackColor"); } }
    }
    #endregion
}
