/*
 * A label that uses the application's default font and, when disabled, draws its text in the
 * theme's DisabledForeColor instead of the standard disabled look.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// FXLabel
    /// </summary>
    [DesignerCategory("")]
    public class FXLabel : Label
    {
        /// <summary>
        /// FXLabel
        /// </summary>
         public FXLabel()
        {
            // Skipped in the designer, so the preference manager is only consulted at run time.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                this.Font = Preference.FEPreferenceManager.MainPreference().DefaultFont;
            }
        }
         /// <summary>
         /// OnPaint
         /// </summary>
         /// <param name="e">e</param>
         protected override void OnPaint(PaintEventArgs e)
         {
             if (this.Enabled)
             {
                 base.OnPaint(e);
                 return;
             }

             Color disabledForeColor = FXStyle.ColorForKey("DisabledForeColor");

             // This picks the same text API the label uses when enabled: GDI+ DrawString for
             // compatible rendering, or GDI TextRenderer otherwise.
             if (this.UseCompatibleTextRendering)
             {
                 using (Brush b = new SolidBrush(disabledForeColor))
                 {
                     e.Graphics.DrawString(this.Text, this.Font, b, this.ClientRectangle);
                 }
             }
             else
             {
                 TextRenderer.DrawText(e.Graphics, this.Text, this.Font, this.ClientRectangle, disabledForeColor);
             }
         }
    }
}
