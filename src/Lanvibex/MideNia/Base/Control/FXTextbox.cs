/*
 * Themed text box that takes its font, colours and single border from the user preference and
 * FXStyle at run time. Over the base painting it adds a one-pixel inner frame in the background
 * colour.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Base.Control
{
    using Themes;
    public class FXTextbox : FXUnblockingTextBox
    {
        /// <summary>
        /// Written by the constructor and UpdateColor and exposed through HighlightColor.
        /// </summary>
        private Color hightlightColor;
        public Color HighlightColor
        {
            get
            {
                return hightlightColor;
            }
            set
            {
                hightlightColor = value;
            }
        }

        public FXTextbox()
        {
            
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                this.Font = FEPreferenceManager.MainPreference().DefaultFont;
                this.BackColor = FXStyle.ColorForKey("ComboBoxBackColor");
                this.ForeColor = FXStyle.ColorForKey("ForeColor");
                hightlightColor = FXStyle.ColorForKey("HighlightColor");

                this.BorderStyle = BorderStyle.FixedSingle;
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The frame is inset one pixel from the clip rectangle, so it traces the edge of the
            // area being repainted rather than always the control's border.
            e.Graphics.DrawRectangle(new Pen(this.BackColor), Rectangle.Inflate(e.ClipRectangle, -1, -1));
        }

        public void UpdateColor(Color backColor, Color foreColor, Color highlightColor)
        {
            this.BackColor = backColor;
            this.ForeColor = foreColor;
            this.hightlightColor = highlightColor;
        }
    }
}
