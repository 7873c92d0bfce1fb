/*
 * Draws a themed quote button whose face shows a price laid out by PipetteHelper, with colours
 * that reflect disabled, pressed and hover states. Outside the designer, the constructor loads
 * theme colours and three fonts sized from the control font. OnPaint picks the state colours, then
 * paints the background, the top shadow line, the price text and the bottom line, in that order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Telerik.WinControls.UI;

using RS = Localization.Localizer;

using Lanvibex.Util;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Control
{
    public class FXQuoteButton : FXBaseButton
    {
        public Color TopShadowColor;        
        public Font SmallFont;
        public Font LargeFont;
        public Font PipetteFont;

        public decimal? Price;
        public int PipetteDecimal;
        public int Decimal;

        public FXQuoteButton()
            : base()
        {
            // Skipped in the designer, which leaves the fonts null and the colours at their
            // defaults there.
            if (!DesignMode)
            {
                BackColor = FXStyle.ColorForKey("ConfirmButtonBackColor");
                ForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
                TopShadowColor = FXStyle.ColorForKey("ConfirmButtonTopShadowColor");
                // Sizes are relative to the inherited font: with a 9pt font, the small and pipette
                // fonts are 10pt and the large font is 14pt bold.
                SmallFont = new Font(Font.FontFamily, Font.Size + 1);
                LargeFont = new Font(Font.FontFamily, Font.Size + 5, FontStyle.Bold);
                PipetteFont = new Font(Font.FontFamily, Font.Size + 1);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Color bgc = BackColor;
            Color fgc = ForeColor;
            Color tsc = TopShadowColor;
            // Used only for the bottom accent line, which stays black unless the button is
            // pressed.
            Color textColor = Color.Black;

            if (!Enabled)
            {
                bgc = FXStyle.ColorForKey("DisableButtonBackColor");
                tsc = FXStyle.ColorForKey("DisableButtonBorderColor");
                fgc = FXStyle.ColorForKey("DisableButtonForeColor");
            }
            else if (IsMousePressed || IsMouseDown)
            {
                // A pressed button uses the top shadow colour for the whole face and for the
                // bottom line, so that edge merges into the face.
                bgc = tsc;
                textColor = bgc;
            }
            else if (IsMouseOver)
            {
                bgc = tsc;
            }

            // The using blocks dispose every pen and brush created for this paint.
            using (Pen tm = new Pen(textColor, 2))
            using (Pen ts = new Pen(tsc))
            using (Pen bgp = new Pen(bgc))
            using (Brush bgb = new SolidBrush(bgc))
            using (Brush fgb = new SolidBrush(fgc))
            {
                Rectangle dr = DisplayRectangle;

                pevent.Graphics.FillRectangle(bgb, dr);
                pevent.Graphics.DrawRectangle(bgp, dr.Left, dr.Top, dr.Width - 1, dr.Height - 1);
                pevent.Graphics.DrawLine(ts, dr.Left, dr.Top, dr.Right, dr.Top);
                // Passes the localized N/A string along with the price and decimal counts, and
                // uses the clip rectangle rather than DisplayRectangle as the drawing area.
                PipetteHelper.DrawPipetteText(Price, PipetteDecimal, 2, Decimal, RS.T("N/A"), pevent.Graphics, pevent.ClipRectangle, SmallFont, LargeFont, SmallFont, fgb);
                // Drawn after the text, so the 2-pixel line covers anything the text reaches at
                // the bottom edge.
                pevent.Graphics.DrawLine(tm, dr.Left, dr.Bottom - 1, dr.Right, dr.Bottom - 1);
            }
        }
    }
}
