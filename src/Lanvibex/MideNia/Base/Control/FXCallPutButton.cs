using System.Windows.Forms;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// The button choosing a call or a put option: a call in the up colour, a put in the down
    /// colour, grey when disabled.
    /// </summary>
    public class FXCallPutButton : FXBaseButton
    {
        private bool isCall = true;

        public bool IsCall
        {
            get { return isCall; }
            set { isCall = value; UpdateColor(); }
        }

        public FXCallPutButton()
        {
            UpdateColor();
        }

        public void UpdateColor()
        {
            if (Enabled)
            {
                BackColor = FXStyle.ColorForKey(isCall ? "UpColor" : "DownColor");
                ForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
            }
            else
            {
                BackColor = FXStyle.ColorForKey("DisableButtonBackColor");
                ForeColor = FXStyle.ColorForKey("DisableButtonForeColor");
            }
        }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateColor();
        }
    }
}
