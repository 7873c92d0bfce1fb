/*
 * Builds the price input for a chart parameter panel: a text box that lets only digit and
 * decimal-point keys through and starts with the price in invariant format. Each text change
 * parses the text into Price. Cleared text sets Price to 0, and text that does not parse is
 * replaced by the last good Price.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Lanvibex.MideNia.Base.Control;

namespace Lanvibex.MideNia.Chart.UI
{
    public class FXChartParamPriceControl : FXChartParamControl
    {
        public FXChartParamPriceControl(double price) : base(price)
        {

        }

        protected override Control CreateInputControl(double price)
        {
            TextBox tb = new FXRestrictedTextBox(obj => (obj >= Keys.D0 && obj <= Keys.D9) || (obj >= Keys.NumPad0 && obj <= Keys.NumPad9) || obj == Keys.Decimal  || obj == Keys.OemPeriod) { Text = price.ToString(CultureInfo.InvariantCulture) };
            tb.TextChanged += (b, c) =>
            {
                if (tb.Text.Equals(""))
                {
                    Price = 0.0;
                    return;
                }
                double fNumeric;
                if (double.TryParse(tb.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out fNumeric))
                {
                    Price = fNumeric;
                }
                else
                {
                    // Setting Text here raises TextChanged again; the restored text parses, so the
                    // handler stops after one more pass.
                    tb.Text = Price.ToString(CultureInfo.InvariantCulture);
                }
            };
            return tb;
        }
    }
}
