using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using jaldaNia;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.Util;
using velveVan.FEModule;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.ChangePassword
{
    /// <summary>
    /// Changes the login password (mode -3) or the service password (mode -4) of the logged-in
    /// user: the current password, and the new one typed twice.
    /// </summary>
    public class FXChangePasswordForm : FXBaseForm
    {
        /// <summary>
        /// Only -4 means the service password; any other mode changes the login password.
        /// </summary>
        public const int MODE_USER_PASSWORD = -3;
        public const int MODE_SERVICE_PASSWORD = -4;

        private readonly int nMode;
        private readonly FXTextbox txtCurrent = new FXTextbox();
        private readonly FXTextbox txtNew = new FXTextbox();
        private readonly FXTextbox txtConfirm = new FXTextbox();
        private readonly FXConfirmButton btnChange = new FXConfirmButton();
        private readonly FXLabel lblResult = new FXLabel();

        public FXChangePasswordForm(int nMode)
        {
            this.nMode = nMode;
            Text = RS.T(nMode == MODE_SERVICE_PASSWORD ? "Change Service Password" : "Change Password");
            ClientSize = new Size(360, 190);

            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(10) };
            foreach (FXTextbox box in new[] { txtCurrent, txtNew, txtConfirm })
            {
                box.UseSystemPasswordChar = true;
                box.Width = 180;
            }
            AddRow(panel, "Current Password", txtCurrent);
            AddRow(panel, "New Password", txtNew);
            AddRow(panel, "Confirm Password", txtConfirm);
            btnChange.Text = RS.T("Change");
            btnChange.AutoSize = true;
            // The box texts are read at click time. Change catches failures inside its request, so
            // the handler does not rethrow them.
            btnChange.Click += async (sender, e) => await Change(txtCurrent.Text, txtNew.Text, txtConfirm.Text);
            // The empty label fills the first column so that the button lines up under the text
            // boxes.
            panel.Controls.Add(new Label());
            panel.Controls.Add(btnChange);
            lblResult.AutoSize = true;
            panel.Controls.Add(lblResult);
            panel.SetColumnSpan(lblResult, 2);
            Controls.Add(panel);
            // Enter runs the same change as a click.
            AcceptButton = btnChange;
        }

        private static void AddRow(TableLayoutPanel panel, string title, Control control)
        {
            panel.Controls.Add(new FXLabel { Text = RS.T(title), AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            panel.Controls.Add(control);
        }

        /// <summary>
        /// The message shown after the last change.
        /// </summary>
        public string Result
        {
            get { return lblResult.Text; }
        }

        /// <summary>
        /// Checks the new password against the branch's security setting and sends the change;
        /// the server's reply is shown.
        /// </summary>
        public async Task<bool> Change(string sCurrent, string sNew, string sConfirm)
        {
            // Without a security setting there is no minimum length.
            int nMinLength = FEModule.FEControlManager.SecuritySetting == null ? 0 : FEModule.FEControlManager.SecuritySetting.nPasswordMinLength;
            // Mismatch is checked before length; neither failure sends anything to the server.
            if (sNew != sConfirm)
            {
                lblResult.Text = RS.T("The new passwords do not match.");
                return false;
            }
            if (sNew.Length < nMinLength)
            {
                lblResult.Text = string.Format(RS.T("The password needs at least {0} characters."), nMinLength.ToString());
                return false;
            }

            // The button stays disabled while the request is pending so that a second click or
            // Enter cannot send it twice. The finally block re-enables it on every path.
            btnChange.Enabled = false;
            try
            {
                FXResponse response = nMode == MODE_SERVICE_PASSWORD
                    ? await FEModule.TradeManager.ChangeServicePassword(sCurrent, sNew)
                    : await FEModule.TradeManager.ChangePassword(sCurrent, sNew);
                // Reply 1 means success; any other reply shows the server's message, localized.
                lblResult.Text = response.Reply == 1 ? RS.T("The password has been changed.") : RS.T(response.Message);
                if (response.Reply == 1)
                {
                    // The boxes are cleared only on success, so a rejected attempt can be
                    // corrected.
                    txtCurrent.Text = txtNew.Text = txtConfirm.Text = "";
                }
                return response.Reply == 1;
            }
            catch (Exception ex)
            {
                // Any failure of the request is logged and reported as a connection problem, and
                // the result is false.
                Logger.Log(EventLogLevel.Warning, "Change password failed", ex);
                lblResult.Text = RS.T("Connection fail or server maintainance");
                return false;
            }
            finally
            {
                btnChange.Enabled = true;
            }
        }
    }
}
