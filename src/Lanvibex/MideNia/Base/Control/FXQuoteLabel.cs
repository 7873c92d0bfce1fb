/*
 * Draws a nullable price on top of the control's normal label painting, passing its font, colour
 * and digit settings to PipetteHelper.DrawPipetteText. Each setting property ignores an unchanged
 * value and otherwise invalidates the control, so the next paint uses the new state. The price
 * null text causes a repaint only while no price is set. Each paint builds its two enlarged fonts
 * and its brush from the current Font and disposes them afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Lanvibex.Util;

namespace Lanvibex.MideNia.Base.Control
{
    [DesignerCategory("")]
    public class FXQuoteLabel : FXLabel
    {
        int decimalPlaces = 0;
        int pipette = 0;
        int enlargedDigits = 0;
        Color priceColor;
        decimal? price;
        /// <summary>
        /// Null until PriceNullText is set, because the setter stores an empty string in place of
        /// null.
        /// </summary>
        string priceNullText;


        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color PriceColor
        {
            get { return priceColor; }
            set
            {
                if (value == priceColor)
                {
                    return;
                }

                priceColor = value;

                this.Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                if (value == decimalPlaces)
                {
                    return;
                }

                decimalPlaces = value;

                this.Invalidate();
            }
        }

        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Pipette
        {
            get { return pipette; }
            set
            {
                if (value == pipette)
                {
                    return;
                }

                pipette = value;

                this.Invalidate();
            }
        }


        [DefaultValue(2)]
        public int EnlargeDigits
        {
            get { return enlargedDigits; }
            set
            {
                if (value == enlargedDigits)
                {
                    return;
                }

                enlargedDigits = value;

                this.Invalidate();
            }
        }

        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal? Price
        {
            get { return price; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so clearing a price that is already
                // empty causes no repaint.
                if (Nullable.Equals(value, price))
                {
                    return;
                }

                price = value;

                this.Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PriceNullText
        {
            get { return priceNullText; }
            set
            {
                if (string.Equals(value, priceNullText)) { return; }

                priceNullText = value ?? "";

                // The null text only shows while there is no price, so the repaint is skipped when
                // a price is present.
                if (!price.HasValue)
                {
                    this.Invalidate();
                }
            }
        }


        public FXQuoteLabel()
        {
            // The field starts at 0, so this setter call changes it to 2, matching the
            // DefaultValue attribute.
            EnlargeDigits = 2;
        }


        override protected void OnPaint(PaintEventArgs pe)
        {
            // The base label paints first, so the price is drawn over it.
            base.OnPaint(pe);

            var rect = ClientRectangle;

            // The container saves the Graphics state, so any clip, transform or hint the helper
            // sets is undone at EndContainer.
            GraphicsContainer containerState = pe.Graphics.BeginContainer();

            DrawPrice(pe.Graphics, rect);

            pe.Graphics.EndContainer(containerState);
        }

        private void DrawPrice(Graphics g, Rectangle rect)
        {
            float height = rect.Height;
            float top = rect.Top;
            var boundRect = new RectangleF(rect.Left, top, rect.Width, height);

            // With a 9-point Font, the regular price font is 15 and the bold large font is 21,
            // both in the Font's own unit; the regular font also fills the last font argument.
            using (var priceFont = new Font(this.Font.FontFamily, this.Font.Size + 6, this.Font.Unit))
            {
                using (var priceLargeFont = new Font(this.Font.FontFamily, this.Font.Size + 12F, FontStyle.Bold, this.Font.Unit))
                {
                    using (var priceBrush = new SolidBrush(PriceColor))
                    {
                        PipetteHelper.DrawPipetteText(Price, Pipette, EnlargeDigits, DecimalPlaces, PriceNullText, g, Rectangle.Round(boundRect), priceFont, priceLargeFont, priceFont, priceBrush);
                    }
                }
            }
        }
    }
}
