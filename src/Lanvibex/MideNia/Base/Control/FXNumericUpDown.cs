/*
 * Extends the standard numeric spinner so that stepping snaps values onto multiples of Increment
 * and the spin buttons are drawn with theme images. At run time the constructor takes the font and
 * colors from preferences and the theme. It then uses reflection on UpDownBase to hook the Paint
 * event of the private button strip. DownButton and UpButton replace the base stepping: they read
 * private NumericUpDown fields, apply Increment with clamping, and pass the result through
 * NearestIncrement before setting Value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Lanvibex.Preference;
using Lanvibex;
using Lanvibex.Themes;
using Lanvibex.Util;

using jaldaNia;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// An empty designer category keeps Visual Studio from opening this class in the forms
    /// designer, so it is edited as plain code.
    /// </summary>
    [DesignerCategory("")]
    public class FXNumericUpDown : NumericUpDown
    {
        #region private attributes

        private Color inactiveBackColor;

        #endregion


        #region public properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InvalidColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color ValidColor { get; set; }

        /// <summary>
        /// Re-declared only to hide it from designer serialization. Reads and writes go straight to
        /// the base property, and the constructor sets it to ValidColor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InactiveBackColor
        {
            get
            {
                return inactiveBackColor;
            }
            set
            {
                inactiveBackColor = value;
            }
        }

        #endregion


        #region common values

        /// <summary>
        /// Scale factor used by NearestIncrement. The value and Increment are multiplied by it
        /// before the remainder is taken, and the result is divided back afterwards.
        /// </summary>
        private decimal enlargeNumber = new decimal(100000);

        #endregion


        #region constructor

        public FXNumericUpDown()
        {
            // Preference and theme lookups run only outside the designer. DecimalPlaces, Maximum
            // and the button hook below apply in both modes.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                Font = FEPreferenceManager.MainPreference().DefaultFont;
                InvalidColor = FXStyle.ColorForKey("DownColor");
                ValidColor = FXStyle.ColorForKey("UpColor");

                BackColor = FXStyle.ColorForKey("NumericUpDownBackColor");

                BorderStyle = BorderStyle.None;
                ForeColor = ValidColor;
            }
            DecimalPlaces = 2;
            // This decimal is built from low, middle and high words with scale 2. Since 2 × 2^32 +
            // 1410065407 = 9999999999, Maximum is 99,999,999.99.
            Maximum = new decimal(1410065407, 2, 0, false, 2);

            // This is a hack hack hack. Unfortunately MS didn't provide us any hook to customize up down buttons at all.
            object upDownButtons = typeof(UpDownBase).GetField("upDownButtons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            ((System.Windows.Forms.Control)upDownButtons).Paint += new PaintEventHandler(UpDownButton_Paint);
            // Double buffering the private button control lets the background fill and the arrow
            // drawn in UpDownButton_Paint appear together. This line and the Paint hook both
            // depend on private member names inside UpDownBase.
            typeof(UpDownBase).GetNestedType("UpDownButtons", BindingFlags.NonPublic).GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(upDownButtons, true, null);
        }

        #endregion


        #region event handlers

        /// <summary>
        /// Paints over the whole clip area of both buttons: first a background in the control's
        /// BackColor, then one arrow image aligned to the right.
        /// </summary>
        private void UpDownButton_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rect = e.ClipRectangle;

            using (Brush backgroundBrush = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(backgroundBrush, rect);
            }

            // As we draw the buttons in an unusual way (we just draw the image just once for both buttons) we need change image according to
            // the button which has just get pressed.
            Image arrow;

            // When enabled, the image follows the button currently held down. That button is read
            // from the private pushed field and named through the private ButtonID enum. Any name
            // other than Up or Down, such as when nothing is pressed, gets the neutral image.
            if (Enabled)
            {
                object upDownButtons = typeof(UpDownBase).GetField("upDownButtons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
                object currentButton = typeof(UpDownBase).GetNestedType("UpDownButtons", BindingFlags.NonPublic).GetField("pushed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(upDownButtons);
                var currentButtonName = typeof(UpDownBase).GetNestedType("ButtonID", BindingFlags.NonPublic).GetEnumName(currentButton);

                if ("Up".Equals(currentButtonName))
                {
                    arrow = ImageHelper.GetImage("General.updown-arrow-up.png");
                }
                else if ("Down".Equals(currentButtonName))
                {
                    arrow = ImageHelper.GetImage("General.updown-arrow-down.png");
                }
                else
                {
                    arrow = ImageHelper.GetImage("General.updown-arrow.png");
                }
            }
            else
            {
                arrow = ImageHelper.GetImage("General.updown-arrow-disable.png");
            }

            // The target rectangle is as wide as the image, sits at the right edge and spans the
            // clip's full height. The image is drawn at native size and cut off outside that
            // rectangle.
            Rectangle arrowRect = new Rectangle(rect.Right - arrow.Width, rect.Y, arrow.Width, rect.Height);
            e.Graphics.DrawImageUnscaledAndClipped(arrow, arrowRect);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
        }

        #endregion


        #region help function

        public override void DownButton()
        {
            // hack-hack-hack... very questionable code, but as we there is no access to Value or any other properties we need to
            // access base class non public properties and methods to make up/down buttons finally work

            Type baseType = typeof(NumericUpDown);

            baseType.GetMethod("SetNextAcceleration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);

            // Typed but uncommitted text is parsed first, so the step starts from what the user
            // typed and not from the last committed value.
            if (UserEdit)
            {
                ParseEditText();
            }

            decimal minimum = (decimal)baseType.GetField("minimum", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            decimal currentValue = (decimal)baseType.GetField("currentValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            try
            {
                currentValue -= Increment;
                if (currentValue < minimum)
                {
                    currentValue = minimum;
                    if ((bool)baseType.GetProperty("Spinning", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this))
                    {
                        baseType.GetMethod("StopAcceleration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
                    }
                }
            }
            catch (OverflowException)
            {
                // If the subtraction overflows the decimal range, the value is pinned at minimum.
                currentValue = minimum;
            }

            // Every stepped value is snapped down to a multiple of Increment, but not below Minimum,
            // so 1.07 minus 0.05 gives 1.02, then 1.00.
            Value = Math.Max(NearestIncrement(currentValue), minimum);
        }

        public override void UpButton()
        {
            // hack-hack-hack... very questionable code, but as we there is no access to Value or any other properties we need to
            // access base class non public properties and methods to make up/down buttons finally work

            Type baseType = typeof(NumericUpDown);

            baseType.GetMethod("SetNextAcceleration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);

            if (UserEdit)
            {
                ParseEditText();
            }

            decimal maximum = (decimal)baseType.GetField("maximum", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            decimal currentValue = (decimal)baseType.GetField("currentValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            try
            {
                currentValue += Increment;
                if (currentValue > maximum)
                {
                    currentValue = maximum;
                    if ((bool)baseType.GetProperty("Spinning", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this))
                    {
                        baseType.GetMethod("StopAcceleration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
                    }
                }
            }
            catch (OverflowException)
            {
                currentValue = maximum;
            }

            Value = NearestIncrement(currentValue);
        }

        /// <summary>
        /// Truncates price to a multiple of Increment. With Increment 0.05, a price of 1.12 scales
        /// to 112000 against 5000; the remainder 2000 is removed, leaving 110000, which scales back
        /// to 1.10. Because decimal % keeps the sign of the dividend, negative prices move toward
        /// zero, so -1.12 gives -1.10.
        /// </summary>
        public decimal NearestIncrement(decimal price)
        {
            decimal returnPrice = price;
            try
            {
                decimal absPrice = returnPrice * enlargeNumber;
                decimal absInc = Increment * enlargeNumber;
                // Only a nonzero remainder is subtracted, so a value already on a step stays
                // unchanged.
                if (absPrice % absInc != 0)
                {
                    absPrice -= absPrice % absInc;
                }
                returnPrice = absPrice / enlargeNumber;
                returnPrice.RoundHalfUp(DecimalPlaces);
            }
            catch (Exception e)
            {
                // On any failure the input price is returned unchanged and the error is logged.
                // One example is an Increment of zero, which makes the remainder divide by zero.
                Logger.Log(EventLogLevel.ERROR, "Failed to round limit price value according to min. change", e);
            }
            return returnPrice;
        }
        #endregion
    }
}
