using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// The button that confirms an action, in the style's confirm colours; FXGeneralButton is its
    /// plain counterpart.
    /// </summary>
    public class FXConfirmButton : FXFlatButton
    {
        public FXConfirmButton() : base(FXStyle.ColorForKey("ConfirmButtonForeColor"), FXStyle.ColorForKey("DisableButtonForeColor"), FXStyle.ColorForKey("ConfirmButtonBackColor"), FXStyle.ColorForKey("DisableButtonBackColor"), FXStyle.ColorForKey("ConfirmButtonTopShadowColor"), FXStyle.ColorForKey("ConfirmButtonBackColor"), FXStyle.ColorForKey("ConfirmButtonTopShadowColor"), FXStyle.ColorForKey("DisableButtonBorderColor"), FXStyle.ColorForKey("ConfirmButtonTopShadowColor"), FXStyle.ColorForKey("GeneralButtonDarkShadowColor"), FXStyle.ColorForKey("GeneralButtonDarkShadowColor"), FXStyle.ColorForKey("ConfirmButtonBackColor"))
        {
        }
    }
}
