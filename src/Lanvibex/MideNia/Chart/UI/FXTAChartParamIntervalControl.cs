/*
 * Makes an interval input for a study parameter: a text box that accepts only digit keys and
 * starts with the current interval. Each change that parses as an int goes to SetValue. Empty
 * text, or a number too large for an int such as "99999999999", puts the previous interval back.
 */
using pelraTro.Study;
using System.Windows.Forms;
using Lanvibex.MideNia.Base.Control;

namespace Lanvibex.MideNia.Chart.UI
{
    public class FXTAChartParamIntervalControl : FXTAChartParamControl
    {
        public FXTAChartParamIntervalControl(FXTAParameter param) : base(param)
        {

        }

        protected override Control CreateInputControl(FXTAParameter param)
        {
            TextBox tb = new FXRestrictedTextBox(obj => (obj >= Keys.D0 && obj <= Keys.D9) || (obj >= Keys.NumPad0 && obj <= Keys.NumPad9)) { Text = param.GetInterval().ToString() };
            tb.TextChanged += (b, c) =>
            {
                int fNumeric;
                if (int.TryParse(tb.Text, out fNumeric))
                {
                    param.SetValue(fNumeric);
                }
                else
                {
                    tb.Text = param.GetInterval().ToString();
                }
            };
            return tb;
        }
    }
}
