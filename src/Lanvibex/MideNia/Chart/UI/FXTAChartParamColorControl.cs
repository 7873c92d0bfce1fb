/*
 * Makes a colour parameter input: a flat button painted with the parameter's colour. Clicking it
 * opens a colour dialog seeded with the button's colour, and on OK both the parameter and the
 * button take the chosen colour.
 */
using pelraTro.Study;
using System.Drawing;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Chart.UI
{
    public class FXTAChartParamColorControl : FXTAChartParamControl
    {
        public FXTAChartParamColorControl(FXTAParameter param) : base(param)
        {

        }

        protected override Control CreateInputControl(FXTAParameter param)
        {
            Button btn = new Button()
            {
                BackColor = param.GetColor(),
                FlatStyle = FlatStyle.Flat,
            };
            btn.Click += (b, c) =>
            {
                // The dialog is disposed after each click; cancelling leaves both the parameter
                // and the button unchanged.
                using (ColorDialog picdlg = new ColorDialog() { Color = btn.BackColor })
                {
                    if (picdlg.ShowDialog(this) == DialogResult.OK)
                    {
                        param.SetColor(picdlg.Color);
                        btn.BackColor = picdlg.Color;
                    }
                }
            };
            return btn;
        }
    }
}
