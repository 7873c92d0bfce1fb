using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Lanvibex.Preference;
using Lanvibex.Themes;
using Lanvibex.Util;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// The quote button for the advanced trading panel
    /// </summary>
    [DesignerCategory("")]
    public class FXAdvancedQuoteButton : Button
    {
        /// <summary>
        /// The ratio of the height of the inner rectangle to the height of the button
        /// </summary>
        private const float hRatio = 0.64356434f;
        /// <summary>
        /// The ratio of the width of the inner rectangle to the width of the button
        /// </summary>
        private const float vRatio = 0.2826087f;
        /// <summary>
        /// The radius for the arcs at the corners
        /// </summary>
        private float cornerArcRadius;
        /// <summary>
        /// Indicate whether to display the button in a mirrored fashion
        /// </summary>
        private bool mirrored;
        /// <summary>
        /// The number of decimal places to display for the quote text
        /// </summary>
        private int decimalPlaces;
        /// <summary>
        /// The number of decimal places to show in a pipette for the quote text
        /// </summary>
        private int pipette;
        /// <summary>
        /// Number of digits to enlarge in the pipette
        /// </summary>
        private int enlargedDigits;
        /// <summary>
        /// <see cref="PriceColor"/>
        /// </summary>
        private Color priceColor;
        /// <summary>
        /// The price of the button. Display the price using the <see cref="Font"/>
        /// </summary>
        private decimal? price;
        /// <summary>
        /// The text to be displayed when <see cref="Price"/> is null
        /// </summary>
        private string priceNullText;
        private Font textFont;

        /// <summary>
        /// A fresh lookup runs on each access, so one paint can fetch the image more than once.
        /// </summary>
        private Image ColoredImage
        {
            get
            {
                return ColorImage(priceColor);
            }
        }

        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color PriceColor
        {
            get
            {
                return priceColor;
            }
            set
            {
                if (value != priceColor)
                {
                    priceColor = value;
                    Invalidate();
                }
            }
        }
        
        /// <see cref="Control.DefaultSize"/>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(100, 90);
            }
        }
        
        /// <summary>
        /// Indicate whether to display the button in a mirrored fashion. (Shows the wing on the right instead)
        /// </summary>
        [DefaultValue(false)]
        public bool Mirrored
        {
            get
            {
                return mirrored;
            }
            set
            {
                if (value != mirrored)
                {
                    mirrored = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The number of decimal places to display for the quote text
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                if (value != decimalPlaces)
                {
                    decimalPlaces = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The number of decimal places to show in a pipette for the quote text
        /// </summary>
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Pipette
        {
            get
            {
                return pipette;
            }
            set
            {
                if (value != pipette)
                {
                    pipette = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(2)]
        /// <summary>
        /// Number of last digits to enlarge in the pipette
        /// </summary>
        public int EnlargeDigits
        {
            get
            {
                return enlargedDigits;
            }
            set
            {
                if (value != enlargedDigits)
                {
                    enlargedDigits = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The price of the button. Display the price using the <see cref="Font"/>
        /// </summary>
        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal? Price
        {
            get
            {
                return price;
            }
            set
            {
                // Lifted equality on decimal? means going from null to a value, or back, also
                // repaints.
                if(value != price)
                {
                    price = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The text to be displayed when <see cref="Price"/> is null
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PriceNullText
        {
            get
            {
                return priceNullText;
            }
            set
            {
                if (value != priceNullText)
                {
                    // A null value is stored as an empty string. A repaint happens only while no
                    // price is shown, because this text is drawn only in that case.
                    priceNullText = value != null ? value : "";
                    if (price == null)
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Radius for the arcs at the corners
        /// </summary>
        [DefaultValue(10)]
        public float CornerArcRadius
        {
            get
            {
                return cornerArcRadius;
            }
            set
            {
                if (value != cornerArcRadius)
                {
                    cornerArcRadius = value;
                    Invalidate();
                }
            }
        }

        /// <see cref="Control.Text"/>
        public override string Text
        {
            get
            {
                // The getter returns empty so the base button never draws the label itself.
                // DrawText paints base.Text inside the upper rounded area.
                return string.Empty;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FXAdvancedQuoteButton()
        {
            // The preference manager is skipped in the designer, so textFont stays null there.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                Font = FEPreferenceManager.MainPreference().DefaultFont;
                textFont = new Font(FEPreferenceManager.MainPreference().DefaultFont.FontFamily, 10);
            }
            // These go through the property setters, which call Invalidate. That works here
            // because the handle does not exist yet.
            CornerArcRadius = 10;
            EnlargeDigits = 2;
        }

        /// <see cref="Control.OnTextChanged(EventArgs)"/>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        /// <see cref="Control.OnFontChanged(EventArgs)"/>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Only the family is taken from the preference font, at a fixed size of 10. The
            // control's own Font is ignored here, and the previous textFont is not disposed.
            textFont = new Font(FEPreferenceManager.MainPreference().DefaultFont.FontFamily, 10);
        }

        /// <see cref="Control.OnPaint(PaintEventArgs)"/>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            Rectangle rect = ClientRectangle;
            // The container isolates the changes to interpolation and other state from later
            // painting on the same Graphics.
            var oldState = pe.Graphics.BeginContainer();
            // The order matters: background first, then label, then price, so the text lands on
            // top of the image.
            DrawBackground(pe.Graphics, rect);
            DrawText(pe.Graphics, rect);
            DrawPrice(pe.Graphics, rect);
            pe.Graphics.EndContainer(oldState);
        }

        private void DrawBackground(Graphics g, Rectangle rect)
        {
            // Nearest-neighbour avoids smoothing the unscaled background image.
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            using(Brush backgroundBrush = new SolidBrush(BackColor))
            {
                g.FillRectangle(backgroundBrush, rect);
            }
            // Backbround colored image
            if (ColoredImage != null)
            {
                // The image is drawn at its native size from the top-left corner and does not
                // follow resizing.
                g.DrawImageUnscaled(ColoredImage, new Point(0, 0));
            }
        }

        private void DrawText(Graphics g, Rectangle rect)
        {
            // For a 100x90 button, the label area is about 64 wide and 25 high. Note that hRatio
            // is applied to width and vRatio to height.
            float roundedRectWidth = rect.Width * hRatio;
            float roundedRectHeight = rect.Height * vRatio;

            RectangleF roundedRect;
            if (!mirrored)
            {
                roundedRect = new RectangleF(rect.Location.X, rect.Location.Y, roundedRectWidth, roundedRectHeight);
            }
            else
            {
                // In mirrored mode the label area is anchored to the right edge.
                roundedRect = new RectangleF(rect.Right - roundedRectWidth, rect.Top, roundedRectWidth, roundedRectHeight);
            }

            // Text
            using(Brush fontBrush = new SolidBrush(FXStyle.ColorForKey("AdvancedQuoteForeColor")))
            {
                using(StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    g.DrawString(base.Text, textFont, fontBrush, roundedRect, sf);
                }
            }            
        }

        private void DrawPrice(Graphics g, Rectangle rect)
        {
            // For a height of 90, this gives about 29. The price band begins one band-height below
            // the label area, at about 25 + 29 = 54.
            float roundedRectHeight = rect.Height * 0.7173913f * 0.45f;
            float top = rect.Top + rect.Height * vRatio + roundedRectHeight;
            RectangleF priceRect = new RectangleF(rect.Left, top, rect.Width, roundedRectHeight);

            // The price font grows by 5 but is capped at 15. The enlarged pipette digits use a
            // fixed bold size of 19.
            using(Font priceFont = new Font(Font.FontFamily, Math.Min(Font.Size + 5, 15), Font.Unit))
            using(Font pipetteFont = new Font(Font.FontFamily, 19f, FontStyle.Bold, Font.Unit))
            using (Brush fontBrush = new SolidBrush(FXStyle.ColorForKey("AdvancedQuoteForeColor")))
            {
                PipetteHelper.DrawPipetteText(Price, Pipette, EnlargeDigits, DecimalPlaces, PriceNullText, g, 
                    Rectangle.Round(priceRect), priceFont, pipetteFont, 
                    priceFont, fontBrush);
            }
        }
    
        private Image ColorImage(Color color)
        {
            string basename = "";
            if (mirrored)
            {
                basename = "Right";
            }
            else
            {
                basename = "Left";
            }
            string imageKey = "General.Adv-Quote-Grey-" + basename + ".png";
            // Only an exact match with the up or down style colour picks green or red. Any other
            // colour falls back to grey.
            if (color == FXStyle.ColorForKey("QuoteUpColor"))
            {
                imageKey = "General.Adv-Quote-Green-" + basename + ".png";
            }
            else if (color == FXStyle.ColorForKey("QuoteDownColor"))
            {
                imageKey = "General.Adv-Quote-Red-" + basename + ".png";
            }
            return ImageHelper.GetImage(imageKey);
        }
    }
}
