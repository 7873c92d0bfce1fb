using System.Windows.Forms;
using Lanvibex.MideNia.General;
using RS = Localization.Localizer;

namespace Lanvibex.Util
{
    /// <summary>
    /// Creates and shows the program's message boxes over the window of the control given.
    /// </summary>
    public static class MessageBoxHelper
    {
        public static FXBaseMessageBox GetMessageBox(string text, string caption, MessageBoxIcon icon, IWin32Window parent)
        {
            FXBaseMessageBox msg = new FXBaseMessageBox(text, caption, icon);
            // Without a parent the box is centred on the screen. Otherwise its own default start
            // position is kept.
            if (parent == null)
            {
                msg.StartPosition = FormStartPosition.CenterScreen;
            }
            return msg;
        }

        public static DialogResult ShowError(string text, Control owner)
        {
            using (FXBaseMessageBox msg = GetMessageBox(text, RS.T("Error"), MessageBoxIcon.Error, owner))
            {
                // The dialog is owned by the form that contains owner, and is disposed on return
                // whatever the result. A null owner shows it without an owner window.
                return msg.ShowDialog(owner == null ? null : owner.FindForm());
            }
        }
    }
}
