using System.Windows.Forms;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Chart.UI
{
    /// <summary>
    /// A row editing a price of a chart drawing: the "Price" label and the control that edits it,
    /// made in CreateInputControl; Price holds the value entered.
    /// </summary>
    public abstract class FXChartParamControl : UserControl
    {
        public double Price { get; set; }
        protected Label NameLabel { get; private set; }
        protected Control InputControl { get; private set; }

        protected FXChartParamControl(double price)
        {
            Price = price;
            NameLabel = new Label { Text = RS.T("Price"), AutoSize = false, Dock = DockStyle.Left, Width = 100, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            InputControl = CreateInputControl(price);
            InputControl.Dock = DockStyle.Fill;
            Height = 24;
            Controls.Add(InputControl);
            Controls.Add(NameLabel);
        }

        protected abstract Control CreateInputControl(double price);
    }
}
