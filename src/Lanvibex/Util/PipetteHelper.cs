using System;
using System.Drawing;
using System.Globalization;

namespace Lanvibex.Util
{
    /// <summary>
    /// Draws a quoted price the way the quote controls show it: the price with decimalPlaces
    /// decimals, its last enlargeDigits digits (before the pipette digits) in the large font, and
    /// its last pipette digits in the pipette font, the whole centred in the rectangle. For
    /// example 1.23456 with 1 pipette digit and 2 enlarged digits draws "1.23", "45" large and
    /// "6" small. A null price draws nullText in the normal font.
    /// </summary>
    public static class PipetteHelper
    {
        public static void DrawPipetteText(decimal? price, int pipette, int enlargeDigits, int decimalPlaces, string nullText,
            Graphics g, Rectangle rect, Font normalFont, Font largeFont, Font pipetteFont, Brush brush)
        {
            string[] parts;
            Font[] fonts;
            if (price.HasValue)
            {
                string text = price.Value.ToString("F" + Math.Max(0, decimalPlaces), CultureInfo.InvariantCulture);
                int pipetteStart = Math.Max(0, text.Length - Math.Max(0, pipette));
                // The enlarged part counts digits only, so a decimal point inside it is kept with
                // them ("151.234" with 1 pipette digit enlarges "23").
                int enlargeStart = pipetteStart;
                for (int nDigits = 0; enlargeStart > 0 && nDigits < enlargeDigits; )
                {
                    enlargeStart--;
                    if (char.IsDigit(text[enlargeStart]))
                    {
                        nDigits++;
                    }
                }
                parts = new string[] { text.Substring(0, enlargeStart), text.Substring(enlargeStart, pipetteStart - enlargeStart), text.Substring(pipetteStart) };
                fonts = new Font[] { normalFont, largeFont, pipetteFont };
            }
            else
            {
                parts = new string[] { nullText ?? "" };
                fonts = new Font[] { normalFont };
            }

            StringFormat format = StringFormat.GenericTypographic;
            SizeF[] sizes = new SizeF[parts.Length];
            float totalWidth = 0;
            float maxHeight = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                sizes[i] = parts[i].Length == 0 ? SizeF.Empty : g.MeasureString(parts[i], fonts[i], PointF.Empty, format);
                totalWidth += sizes[i].Width;
                maxHeight = Math.Max(maxHeight, sizes[i].Height);
            }

            // All parts share one baseline: each is lowered by the difference of its height to
            // the tallest part.
            float x = rect.Left + (rect.Width - totalWidth) / 2;
            float top = rect.Top + (rect.Height - maxHeight) / 2;
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length > 0)
                {
                    g.DrawString(parts[i], fonts[i], brush, x, top + maxHeight - sizes[i].Height, format);
                    x += sizes[i].Width;
                }
            }
        }
    }
}
