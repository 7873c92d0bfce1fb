using System.Windows.Forms;
using pelraTro.Study;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Chart.UI
{
    /// <summary>
    /// One row of a study's settings: the parameter's name and the control that edits its value,
    /// which each kind of parameter makes in CreateInputControl.
    /// </summary>
    public abstract class FXTAChartParamControl : UserControl
    {
        public FXTAParameter Param { get; private set; }
        protected Label NameLabel { get; private set; }
        protected Control InputControl { get; private set; }

        protected FXTAChartParamControl(FXTAParameter param)
        {
            Param = param;
            NameLabel = new Label { Text = RS.T(param.GetName()), AutoSize = false, Dock = DockStyle.Left, Width = 100, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            InputControl = CreateInputControl(param);
            InputControl.Dock = DockStyle.Fill;
            Height = 24;
            Controls.Add(InputControl);
            Controls.Add(NameLabel);
        }

        protected abstract Control CreateInputControl(FXTAParameter param);
    }
}
