using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using jaldaNia;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Form;
using velveVan.FEModule;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Login
{
    /// <summary>
    /// Switches the session to another account type of the user (one of the types the server
    /// listed at login), without logging out.
    /// </summary>
    public class FXSwitchAccountForm : FXBaseForm
    {
        private readonly ComboBox cboAccountType = new ComboBox();
        private readonly FXConfirmButton btnSwitch = new FXConfirmButton();
        private readonly FXLabel lblResult = new FXLabel();

        public FXSwitchAccountForm()
        {
            Text = RS.T("Switch Account");
            ClientSize = new Size(340, 130);
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            cboAccountType.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAccountType.Width = 200;
            if (FEModule.FEControlManager.AccountTypeList != null)
            {
                // With no list, the combo stays empty and the button disabled.
                cboAccountType.Items.AddRange(FEModule.FEControlManager.AccountTypeList.ToArray());
            }
            // If the current type is not among the items, nothing is selected, and a click passes
            // null to Switch.
            cboAccountType.SelectedItem = FEModule.FEControlManager.CurrentAccountType;
            btnSwitch.Text = RS.T("Switch");
            btnSwitch.AutoSize = true;
            btnSwitch.Enabled = cboAccountType.Items.Count > 0;
            btnSwitch.Click += async (sender, e) => await Switch((string)cboAccountType.SelectedItem);
            lblResult.AutoSize = true;
            panel.Controls.AddRange(new Control[] { new FXLabel { Text = RS.T("Account Type"), AutoSize = true }, cboAccountType, btnSwitch, lblResult });
            Controls.Add(panel);
        }

        public async Task<bool> Switch(string sAccountType)
        {
            if (sAccountType == null)
            {
                // Returns without a message and leaves the button's state as it is.
                return false;
            }
            btnSwitch.Enabled = false;
            try
            {
                FXResponse response = await FEModule.LoginUserByAutoSwitch(sAccountType);
                // Replies 1 and 2 count as success, as at login.
                bool success = response != null && (response.Reply == 1 || response.Reply == 2);
                lblResult.Text = success ? RS.T("Switched to") + " " + sAccountType : RS.T(response == null ? "Connection fail or server maintainance" : response.Message);
                return success;
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Warning, "Switch account failed", ex);
                lblResult.Text = RS.T("Connection fail or server maintainance");
                return false;
            }
            finally
            {
                // Re-enabled whatever the outcome, including after an exception.
                btnSwitch.Enabled = true;
            }
        }
    }
}
