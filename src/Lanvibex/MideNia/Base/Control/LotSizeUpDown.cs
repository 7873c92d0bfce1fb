/*
 * Numeric up-down for a trade size that must lie on a grid starting at MinTrade with step
 * MinTradeMultiple, which is the Increment, and must not exceed MaxTrade. Every value or text
 * change recolours the text from IsValidSize. The up and down buttons redo NumericUpDown's
 * stepping through reflection on its private members, but snap the result onto the grid. Layout
 * and handle creation pad the inner edit box, and OnPaint fills the background before the base
 * draws.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Base.Control
{
    using Themes;
    [DesignerCategory("")]
    public class LotSizeUpDown:FXNumericUpDown
    {
        /// <summary>
        /// Pixels of inset on each side of the inner edit box.
        /// </summary>
        private static int TEXTBOX_PADDING = 5;

        /// <summary>
        /// Setting MinTrade, MinTradeMultiple or MaxTrade does not recolour the text; call
        /// CheckSize afterwards.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal MinTrade { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal MinTradeMultiple
        {
            get { return Increment; }
            set { Increment = value; }
        }

        /// <summary>
        /// Defaults to zero, so every size is invalid until it is set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal MaxTrade;

        public bool IsValidSize
        {
            get
            {
                decimal value;
                // Text is read rather than Value, so text still being typed is judged. With
                // MinTrade 0.01, multiple 0.01 and MaxTrade 10, "0.05" leaves 0.04 % 0.01 = 0 and
                // is valid, while "0.055" leaves 0.005 and is not. MinTradeMultiple is the
                // divisor, so it must be nonzero.
                return Decimal.TryParse(Text, out value) &&
                    value > 0 &&
                    (value - MinTrade) % MinTradeMultiple == 0 &&
                    value <= MaxTrade;
            }
        }

        public LotSizeUpDown()
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                Font = FEPreferenceManager.MainPreference().DefaultFont;
                InvalidColor = FXStyle.ColorForKey("DownColor");
                ValidColor = FXStyle.ColorForKey("UpColor");
                BackColor = FXStyle.ColorForKey("NumericUpDownBackColor");
                InactiveBackColor = FXStyle.ColorForKey("DisabledNumericUpDownBackColor");
                BorderStyle = System.Windows.Forms.BorderStyle.None;
                ForeColor = ValidColor;
            }
            DecimalPlaces = 2;
            // Low word 1410065407 and middle word 2 make 9,999,999,999, which at scale 2 is
            // 99,999,999.99, matching the two decimal places.
            Maximum = new Decimal(1410065407, 2, 0, false, 2);

           
        }

        public void CheckSize()
        {
            ForeColor = IsValidSize ? ValidColor : InvalidColor;
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            ForeColor = IsValidSize ? ValidColor : InvalidColor;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ForeColor = IsValidSize ? ValidColor : InvalidColor;
        }

        public override void DownButton()
        {
            // Mirrors NumericUpDown's own down step by naming its private members, so those names
            // must exist in the running framework or InvokeMember throws.
            Type type = typeof(NumericUpDown);
            type.InvokeMember("SetNextAcceleration", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, this, null);

            // Commits typed text first, so the step starts from what the user entered.
            if (this.UserEdit)
            {
                this.ParseEditText();
            }
                    
            decimal minimum = (decimal)type.InvokeMember("minimum", BindingFlags.Instance|BindingFlags.NonPublic|
                BindingFlags.GetField, null, this, null);
            decimal currentValue = (decimal)type.InvokeMember("currentValue", BindingFlags.Instance | BindingFlags.NonPublic |
                        BindingFlags.GetField, null, this, null);

            try
            {
                // Passing false rounds up to the grid point at or above current minus Increment.
                // With MinTrade 1 and multiple 2, starting from 6: 4 gives 1.5 steps, the ceiling
                // is 2, and the result is 5.
                currentValue = Round(currentValue - Increment,false);

                if (currentValue < minimum)
                {
                    currentValue = minimum;
                    // Reaching the limit ends auto-repeat acceleration while the button is held.
                    if ((bool)type.InvokeMember("Spinning", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, null))
                    {
                        type.InvokeMember("StopAcceleration", BindingFlags.Instance | BindingFlags.NonPublic |
                                      BindingFlags.InvokeMethod, null, this, null);
                    }
                }
            }
            catch (OverflowException)
            {
                // An overflow in the arithmetic clamps to the limit instead of propagating.
                currentValue = minimum;
            }
            this.Value = currentValue;
        }

        public override void UpButton()
        {
            Type type = typeof(NumericUpDown);
            type.InvokeMember("SetNextAcceleration", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, this, null);

            if (this.UserEdit)
            {
                this.ParseEditText();
            }

            decimal maximum = (decimal)type.InvokeMember("maximum", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, this, null);
            decimal currentValue = (decimal)type.InvokeMember("currentValue", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, this, null);

            try
            {
                // Passing true floors to the grid point at or below current plus Increment. On the
                // same grid, from 6: 8 gives 3.5 steps, the floor is 3, and the result is 7.
                currentValue = Round(currentValue + Increment, true);

                if (currentValue > maximum)
                {
                    currentValue = maximum;
                    if ((bool)type.InvokeMember("Spinning", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, null))
                    {
                        type.InvokeMember("StopAcceleration", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, this, null);
                    }
                }
            }
            catch (OverflowException)
            {
                currentValue = maximum;
            }
            this.Value = currentValue;
        }

        /// <summary>
        /// Snaps value to MinTrade + k * MinTradeMultiple; roundDown picks floor over ceiling for
        /// k.
        /// </summary>
        private decimal Round(decimal value, bool roundDown)
        {
            decimal steps = (value - MinTrade) / MinTradeMultiple;
            if (roundDown)
            {
                steps = decimal.Floor(steps);
            }
            else
            {
                steps = decimal.Ceiling(steps);

            }
            return steps * MinTradeMultiple + MinTrade;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // upDownEdit is NumericUpDown's private inner text box. Moving it 5 pixels right and
            // narrowing it by 10 leaves 5 pixels on each side, so X 2 and width 100 become X 7 and
            // width 90.
            TextBox text = (TextBox)typeof(NumericUpDown).GetField("upDownEdit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            text.Location = new Point(text.Location.X + TEXTBOX_PADDING, text.Location.Y);
            text.Width -= TEXTBOX_PADDING * 2;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Applies the same padding as OnLayout once the handle exists.
            TextBox text = (TextBox)typeof(NumericUpDown).GetField("upDownEdit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            text.Location = new Point(text.Location.X + TEXTBOX_PADDING, text.Location.Y);
            text.Width -= TEXTBOX_PADDING * 2;
        }


        protected override void OnPaint(PaintEventArgs e)
        {

            Rectangle clip = e.ClipRectangle;
            Color c = BackColor;
            // Disabled controls use InactiveBackColor; the fill comes before base.OnPaint so the
            // base drawing lands on top.
            if (!Enabled)
            {
                c = InactiveBackColor;
            }
            using (Brush background = new SolidBrush(c))
            {

                e.Graphics.FillRectangle(background, clip);
            }
            base.OnPaint(e);
        }
    }
}
