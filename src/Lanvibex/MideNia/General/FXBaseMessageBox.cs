using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.Preference;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.General
{
    /// <summary>
    /// The program's message box: an icon, the message and a row of buttons, in the style's
    /// colours. It has an OK button until SetCustomButtons replaces the buttons.
    /// </summary>
    public class FXBaseMessageBox : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly PictureBox picIcon = new PictureBox();
        private readonly FlowLayoutPanel panelButtons = new FlowLayoutPanel();

        public string Message { get { return lblMessage.Text; } }

        public FXBaseMessageBox(string text, string caption, MessageBoxIcon icon)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = FXStyle.ColorForKey("BackColor");
            ForeColor = FXStyle.ColorForKey("ForeColor");
            Font = FEPreferenceManager.MainPreference().DefaultFont;

            // Only Error, Warning, Information and Question get a picture. With no picture, the
            // message moves left into the icon's place.
            Icon systemIcon = GetSystemIcon(icon);
            picIcon.Size = new Size(32, 32);
            picIcon.Location = new Point(12, 12);
            picIcon.Image = systemIcon == null ? null : systemIcon.ToBitmap();
            picIcon.Visible = systemIcon != null;

            lblMessage.AutoSize = true;
            // A height of 0 leaves the height unbounded, so the text wraps at 400 px and grows
            // downward.
            lblMessage.MaximumSize = new Size(400, 0);
            // 56 = the icon's 12 px left edge + its 32 px width + a 12 px gap.
            lblMessage.Location = new Point(systemIcon == null ? 12 : 56, 18);
            lblMessage.Text = text;

            // With a right-to-left flow, the first control added sits rightmost.
            panelButtons.FlowDirection = FlowDirection.RightToLeft;
            panelButtons.AutoSize = true;
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Padding = new Padding(8);

            Controls.Add(picIcon);
            Controls.Add(lblMessage);
            Controls.Add(panelButtons);

            FXConfirmButton okButton = new FXConfirmButton { AutoSize = true, Text = Localization.Localizer.T("OK"), DialogResult = DialogResult.OK };
            SetCustomButtons(new List<FXBaseButton> { okButton });
            // This must follow SetCustomButtons, which clears AcceptButton. Callers that replace
            // the buttons must set AcceptButton again themselves.
            AcceptButton = okButton;
        }

        /// <summary>
        /// Sizes the box to its message and buttons (Mono lays out auto-sized forms wrongly).
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            // Load handlers run first, so any message or buttons they change are included in the
            // size.
            base.OnLoad(e);
            Size text = lblMessage.GetPreferredSize(new Size(lblMessage.MaximumSize.Width, 0));
            Size buttons = panelButtons.GetPreferredSize(Size.Empty);
            // Example: message at x 56, 300 px wide, buttons 180 px, so the width is
            // max(56+300+16, 196) = 372. With the text at y 18, 40 px high, and buttons 47 px, the
            // height is max(58, 44) + 12 + 47 = 117.
            ClientSize = new Size(System.Math.Max(lblMessage.Left + text.Width + 16, buttons.Width + 16),
                System.Math.Max(lblMessage.Top + text.Height, picIcon.Visible ? picIcon.Bottom : 0) + 12 + buttons.Height);
        }

        /// <summary>
        /// Replaces the buttons; they are laid out from the right in the order given.
        /// </summary>
        public void SetCustomButtons(List<FXBaseButton> buttons)
        {
            panelButtons.Controls.Clear();
            AcceptButton = null;
            // The buttons are added last to first into the right-to-left flow, so on screen they
            // read left to right in list order, with the last one rightmost.
            for (int i = buttons.Count - 1; i >= 0; i--)
            {
                panelButtons.Controls.Add(buttons[i]);
            }
        }

        private static Icon GetSystemIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error;
                case MessageBoxIcon.Warning: return SystemIcons.Warning;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                // Hand, Stop, Exclamation and Asterisk share values with these cases. None gives
                // no icon.
                default: return null;
            }
        }
    }
}
