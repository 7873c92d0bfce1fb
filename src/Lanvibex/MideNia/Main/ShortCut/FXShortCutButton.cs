/*
 * A shortcut button built from an FXMenuItem: 90 by 70 pixels, image above centered text, a
 * tooltip with the title, and a flat look with no border. The theme font, the text color and the
 * icon are applied only outside the designer. The file also has a tool strip renderer whose border
 * hook draws nothing.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Themes;
using Lanvibex.Preference;
using Lanvibex.MideNia.Base.Control;

namespace Lanvibex.MideNia.Main.ShortCut
{
    public class FXShortCutButton : FXBaseButton
    {
        #region Data Member
        public FXMenuItem MenuItem { get; private set; }
        #endregion

        #region Constructor
        public FXShortCutButton(FXMenuItem menuItem)
        {
            MenuItem = menuItem;

            // A fixed size, with 3-pixel margins above and below and no inner padding.
            this.Size = new System.Drawing.Size(90, 70);
            this.Margin = new Padding(0, 3, 0, 3);
            this.Padding = new Padding(0);
            this.Text = MenuItem.Title;
            this.TextImageRelation = TextImageRelation.ImageAboveText;
            this.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;

            SetToolTip(MenuItem.Title);

            // Flat Button
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;

            // Skipped at design time, where the preference and theme lookups are not run; the
            // button then shows the default font and no image.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                this.Font = FEPreferenceManager.MainPreference().DefaultFont;

                this.ForeColor = FXStyle.ColorForKey("ShortCutButtonTextColor");

                // With no icon, the button keeps its default image, which is empty unless the base
                // class sets one.
                if (MenuItem.Icon != null)
                {
                    this.Image = MenuItem.Icon;
                }
            }
        }
        #endregion
    }

    class NoBorderToolStripRenderer : ToolStripSystemRenderer
    {
        /// <summary>
        /// The override is empty and does not call the base, so no border is drawn.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // if we return (simply) without implementation, Border will be disappearred
        }
    }
}
