/*
 * Makes a numeric factor input for a study parameter: a text box limited to digit and
 * decimal-point keys, filled with the factor in invariant format. Each change that parses as a
 * float goes to SetValue. Any other text, an empty box included, is replaced with the parameter's
 * current factor.
 */
using Lanvibex.MideNia.Base.Control;
using pelraTro.Study;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Chart.UI
{
    public class FXTAChartParamFactorControl : FXTAChartParamControl
    {
        public FXTAChartParamFactorControl(FXTAParameter param) : base(param)
        {

        }

        protected override Control CreateInputControl(FXTAParameter param)
        {
            TextBox tb = new FXRestrictedTextBox(obj => (obj >= Keys.D0 && obj <= Keys.D9) || (obj >= Keys.NumPad0 && obj <= Keys.NumPad9) || obj == Keys.OemPeriod || obj == Keys.Decimal) { Text = param.GetFactor().ToString(CultureInfo.InvariantCulture) };
            tb.TextChanged += (b, c) =>
            {
                float fNumeric;
                if (float.TryParse(tb.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out fNumeric))
                {
                    param.SetValue(fNumeric);
                }
                else
                {
                    // Reassigning Text fires TextChanged again; the restored factor parses, so
                    // this does not repeat.
                    tb.Text = param.GetFactor().ToString(CultureInfo.InvariantCulture);
                }
            };
            return tb;
        }
    }
}
