/*
 * A button that takes all its colours from the theme through FXStyle.ColorForKey and passes them
 * to the FXFlatButton base. The constructor and UpdateColor pass the same twelve keys in the same
 * order, so a caller can call UpdateColor after the theme changes to pick up the new values.
 */
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Lanvibex;
using Dapfor.Net;
using Lanvibex.Themes;
namespace Lanvibex.MideNia.Base.Control
{
	/// <summary>
	/// FXGeneralButton
	/// </summary>
	public class FXGeneralButton : FXFlatButton
	{
		/// <summary>
		/// FXGeneralButton
		/// </summary>
		public FXGeneralButton() : base(FXStyle.ColorForKey("GeneralButtonForeColor"), FXStyle.ColorForKey("DisableButtonForeColor"),  FXStyle.ColorForKey("GeneralButtonBackColor"), FXStyle.ColorForKey("DisableButtonBackColor"), FXStyle.ColorForKey("GeneralButtonHoverColor"), FXStyle.ColorForKey("GeneralButtonDownColor"), FXStyle.ColorForKey("GeneralButtonLightShadowColor"), FXStyle.ColorForKey("DisableButtonBorderColor"), FXStyle.ColorForKey("GeneralButtonLightShadowColor"), FXStyle.ColorForKey("GeneralButtonDownColor"), FXStyle.ColorForKey("GeneralButtonDarkShadowColor"), FXStyle.ColorForKey("GeneralButtonBackColor"))
		{
		}
		/// <summary>
		/// UpdateColor
		/// </summary>
		public void UpdateColor()
		{
			// This argument list must match the constructor's, or a refreshed button would look
			// different from a newly created one.
			this.SetColor(FXStyle.ColorForKey("GeneralButtonForeColor"), FXStyle.ColorForKey("DisableButtonForeColor"),  FXStyle.ColorForKey("GeneralButtonBackColor"), FXStyle.ColorForKey("DisableButtonBackColor"), FXStyle.ColorForKey("GeneralButtonHoverColor"), FXStyle.ColorForKey("GeneralButtonDownColor"), FXStyle.ColorForKey("GeneralButtonLightShadowColor"), FXStyle.ColorForKey("DisableButtonBorderColor"), FXStyle.ColorForKey("GeneralButtonLightShadowColor"), FXStyle.ColorForKey("GeneralButtonDownColor"), FXStyle.ColorForKey("GeneralButtonDarkShadowColor"), FXStyle.ColorForKey("GeneralButtonBackColor"));
			// These refreshes run after SetColor so they see the colours just set.
			this.UpdateCreateControlColor();
			this.UpdateEnableColor();
		}
	}
}
