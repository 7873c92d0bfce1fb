using System;
using System.Drawing;
using System.Windows.Forms;
using jaldaNia;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Form;
using velveVan;
using velveVan.FEModule;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.SMS
{
    /// <summary>
    /// Turns the server's SMS notifications of the account on or off.
    /// </summary>
    public class FXSMSSettingForm : FXBaseForm
    {
        private readonly CheckBox chkEnable = new CheckBox();
        private readonly FXConfirmButton btnSave = new FXConfirmButton();
        private readonly FXLabel lblResult = new FXLabel();

        public FXSMSSettingForm()
        {
            Text = RS.T("SMS Notification");
            ClientSize = new Size(320, 120);
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            chkEnable.Text = RS.T("Send SMS notifications");
            chkEnable.AutoSize = true;
            btnSave.Text = RS.T("Save");
            btnSave.AutoSize = true;
            btnSave.Click += async (sender, e) =>
            {
                // The button stays disabled while the request is pending, so a second click cannot
                // send another one. Both the reply path and the catch path reach the re-enable
                // below.
                btnSave.Enabled = false;
                try
                {
                    FXResponse response = await FEModule.TradeManager.SetSMSEnable(chkEnable.Checked);
                    // Only SUCCESS_CODE shows "Saved". Any other code shows the server message
                    // through the translator, or "Error" when that message is null.
                    lblResult.Text = response.Reply == WorkerConstant.SUCCESS_CODE ? RS.T("Saved") : RS.T(response.Message ?? "Error");
                }
                catch (Exception ex)
                {
                    // A failed call leaves the checkbox as the user set it; only the result text
                    // reports the failure.
                    Logger.Log(EventLogLevel.Warning, "SMS setting failed", ex);
                    lblResult.Text = RS.T("Connection fail or server maintainance");
                }
                btnSave.Enabled = true;
            };
            lblResult.AutoSize = true;
            panel.Controls.AddRange(new Control[] { chkEnable, btnSave, lblResult });
            Controls.Add(panel);
        }
    }
}
