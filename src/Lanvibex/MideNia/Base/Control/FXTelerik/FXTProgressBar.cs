using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Telerik.WinControls;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using Telerik.WinControls.Enumerations;

using Lanvibex.Themes;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Base.Control.FXTelerik
{
    /// <summary>
    /// In progress handling, we'll use the progress bar to indicate percentage of completion and the bar color with green and red for 
    /// differentiation of record states. After each file is processed, we move the bar forward in a animated and slow manner so
    /// user won't think the proccesing operation is stuck. Other information like "xx File Loaded", "xx lines read" are dispayed in the 
    /// status bar.
    /// </summary>
    [DesignerCategory("")]
    public class FXTProgressBar :RadProgressBar
    {
        private Font centeredTextFontSetting;

        public const int GREEN_BAR = 0;
        public const int RED_BAR = 1;
        private Color bcBarGreen1,bcBarGreen2,bcBarGreen3,bcBarGreen4,bcBarRed1,bcBarRed2,bcBarRed3,bcBarRed4;
        /// <summary>
        /// Progress Bar with Lanvibex theme default color scheme and font.
        /// </summary>
        public FXTProgressBar()
        {
            bcBarGreen1 = FXStyle.ColorForKey("ProgressBarGreenBackColor");
            bcBarGreen2 = FXStyle.ColorForKey("ProgressBarGreenBackColor2");
            bcBarGreen3 = FXStyle.ColorForKey("ProgressBarGreenBackColor3");
            bcBarGreen4 = FXStyle.ColorForKey("ProgressBarGreenBackColor4");
            bcBarRed1 = FXStyle.ColorForKey("ProgressBarRedBackColor");
            bcBarRed2 = FXStyle.ColorForKey("ProgressBarRedBackColor2");
            bcBarRed3 = FXStyle.ColorForKey("ProgressBarRedBackColor3");
            bcBarRed4 = FXStyle.ColorForKey("ProgressBarRedBackColor4");
            Font initFont = FEPreferenceManager.MainPreference().DefaultFont;
            // The centred text uses the preference font two points larger, so it stands out over
            // the bar.
            centeredTextFontSetting = new Font(initFont.FontFamily,
                                               initFont.Size + 2,
                                               initFont.Style, 
                                               GraphicsUnit.Point );

        }

        /// <summary>
        /// In terms of Telerik's persective, every Telerik worth updating should at least increment it's value to move onwards, because we need animation effects
        /// to display progress. Even if it's value is the final value.
        /// In my persepective, if your value is the same as your predecessors,your predecessors should be seen as worth updating first. Because their values may also
        /// just be so close to be fully wavering.
        /// If it's above the maximum, increment the maximum value and then increment the value. This operation doesn't involve in forcing user to wait, only some background processing.
        /// </summary>
        /// <param name="value"></param>
        public void UpdateValue(int value)
        {
            //From 0 to maximum, not inclusive at maximum yet.
            if (value < this.Maximum)
            {
                // Setting Value1 one above the target and then back forces a real change, so the
                // bar animates and redraws even when the new value equals the current one. With
                // Maximum 100 and value 40, Value1 becomes 41 and then 40.
                this.Value1 = value + 1;
                this.Value1 = value;
            }
            else
            {
                // Maximum is raised to one above value before Value1 is set there. With Maximum 100 and
                // value 100, Maximum becomes 101 and Value1 becomes 101. Maximum then becomes 100,
                // so the bar ends full at the given value.
                this.Maximum = value + 1;
                this.Value1 = (value + 1);
                // When value is above the old Maximum, the new Maximum is this value and the bar
                // stays full. It is set after Value1, so a new Maximum below Value1 is left to the
                // base control.
                this.Maximum = value;
            }
        }
        /// <summary>
        /// Draws a text in center on the progress bar.
        /// </summary>
        /// <param name="text"></param>
        public void DrawTextInCenter(string text)
        {
            Graphics g = CreateGraphics();
            // The text is drawn once on a temporary Graphics and is not part of painting, so the
            // next repaint of the bar can erase it. Call this again after updates that redraw.
            g.DrawString(text, centeredTextFontSetting,  Brushes.Black, new PointF(this.Width/2 - g.MeasureString(text, centeredTextFontSetting).Width/2, this.Height/2 - g.MeasureString(text, centeredTextFontSetting).Height/2));
            g.Dispose();
        }
        /// <summary>
        /// This method simply changes the color from default green to red. 
        /// </summary>
        /// <param name="colorOption"></param>
        public void SwitchBarColor(int colorOption)
        {
            LightVisualElement indicator = base.ProgressBarElement.IndicatorElement1;

            // Only RED_BAR gives red. Any other number, including GREEN_BAR, falls through to
            // green.
            if (colorOption == RED_BAR)
            {
                //Not exactly telerik API, but it's a way to accomplish dynamic color changing.
                indicator.BackColor = Color.Red;
                // The first red stop is fixed at Color.Red, while the remaining stops come from
                // the theme.
                indicator.BackColor2 = bcBarRed2;
                indicator.BackColor3 = bcBarRed3;
                indicator.BackColor4 = bcBarRed4;
            }
            else
            {
                indicator.BackColor = bcBarGreen1;
                indicator.BackColor2 = bcBarGreen2;
                indicator.BackColor3 = bcBarGreen3;
                indicator.BackColor4 = bcBarGreen4;
            }
        }
    }
}
