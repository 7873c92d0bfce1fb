/*
 * A text box for decimal input that keeps a nullable decimal, DecimalValue, in step with its text.
 * Key presses other than control characters, digits and characters of the current culture's
 * decimal separator are dropped. Every text change, typed or assigned, is parsed into
 * DecimalValue, and empty text clears it. Reading Text returns DecimalValue formatted with
 * FormatString, which setting DecimalPlaces builds.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// TextBox that is used for inputing decimal number
    /// </summary>
    [DesignerCategory("")]
    public class DecimalTextBox : TextBox
    {
        /// <see cref="OnKeyPress(KeyPressEventArgs)"/>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            string decimalSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // input control
            char ch = e.KeyChar;
            // IndexOf checks against every character of the separator string, so a multi-character
            // separator lets each of its characters through; with "." as separator, '5' and '.'
            // pass, while 'a' is marked Handled and never reaches the box.
            if (!char.IsControl(ch) && !Char.IsDigit(ch) && decimalSeperator.IndexOf(ch) < 0)
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
        
        /// <summary>
        /// Actual decimal value of the textbox
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal? DecimalValue
        {
            get;
            set;
        }

        /// <see cref="Control.Text"/>
        public override string Text
        {
            get
            {
                // The getter is built from DecimalValue, not from the stored text, so text that
                // failed to parse reads back as the last valid value or as empty.
                if (DecimalValue != null)
                {
                    decimal val = (decimal)DecimalValue;
                    // With FormatString "F2" and a value of 3.5 this returns "3.50".
                    if (FormatString != null)
                    {
                        // Apply format string when object is an decimal
                        return val.ToString(FormatString);
                    }
                    else
                    {
                        return val.ToString();
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    DecimalValue = null;
                }
                else
                {
                    decimal val;
                    // On a failed parse DecimalValue keeps its previous value, yet base.Text below
                    // still takes the raw string.
                    if (decimal.TryParse(value, out val))
                    {
                        DecimalValue = val;
                    }
                }
                base.Text = value;
            }
        }

        /// <see cref="Control.OnTextChanged(EventArgs)"/>
        protected override void OnTextChanged(EventArgs e)
        {
            // Reads base.Text because this.Text is derived from DecimalValue and would give back
            // the old value instead of the new input.
            string text = base.Text;
            if (string.IsNullOrEmpty(text))
            {
                DecimalValue = null;
            }
            else
            {
                decimal val;
                if (decimal.TryParse(text, out val))
                {
                    DecimalValue = val;
                }
            }
            base.OnTextChanged(e);
        }

        /// <summary>
        /// String defined the formatting to apply to the decimal value 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public string FormatString
        {
            get;
            set;
        }

        [DefaultValue(2)]
        private int decimalPlaces = 2;
        /// <summary>
        /// The number of decimal to be displayed.
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                // Accepts 0 to 99; a value of 3 yields "F3", so 1.5 displays as "1.500". Assigning
                // FormatString directly afterwards replaces this format.
                if(value < 0 || value > 99)
                {
                    throw new ArgumentOutOfRangeException("DecimalPlaces");
                }
                decimalPlaces = value;
                FormatString = string.Format("F{0}", value);
            }
        }
    }
}
