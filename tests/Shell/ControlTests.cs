using System.Drawing;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.Preference;
using Lanvibex.Themes;
using Xunit;

namespace Lanvibex.Tests.Shell
{
    public class ControlTests
    {
        /// <summary>
        /// Compares ToArgb because Color equality also compares names, so Color.Red would not equal
        /// an unnamed colour of the same value. Only exact matches count, not blended edge pixels.
        /// </summary>
        private static int CountPixels(Bitmap bmp, Color color)
        {
            int n = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb())
                        n++;
            return n;
        }

        [Fact]
        public void ThemedControls_TakeTheStyleColours_AndDrawTheQuotedPrice()
        {
            var button = new FXGeneralButton { Text = "OK" };
            button.CreateControl();
            Assert.Equal(FXStyle.ColorForKey("GeneralButtonBackColor"), button.BackColor);
            Assert.Equal(FEPreferenceManager.MainPreference().DefaultFont, button.Font);

            var label = new FXQuoteLabel { Size = new Size(220, 70), BackColor = Color.Black, PriceColor = Color.Red, DecimalPlaces = 5, Pipette = 1, Price = 1.23456m };
            using (var bmp = new Bitmap(220, 70))
            {
                label.DrawToBitmap(bmp, new Rectangle(0, 0, 220, 70));
                // More than 50 pixels in PriceColor shows that the price text itself was drawn,
                // not a stray pixel.
                Assert.True(CountPixels(bmp, Color.Red) > 50);
            }
            label.Price = null;
            // With no price and an empty null text, nothing is drawn in PriceColor, so the count
            // must be exactly zero.
            label.PriceNullText = "";
            using (var bmp = new Bitmap(220, 70))
            {
                label.DrawToBitmap(bmp, new Rectangle(0, 0, 220, 70));
                Assert.Equal(0, CountPixels(bmp, Color.Red));
            }

            var loading = new FXLoadingControl { Size = new Size(100, 100) };
            loading.Start();
            Assert.True(loading.IsRunning);
            using (var bmp = new Bitmap(100, 100))
            {
                loading.DrawToBitmap(bmp, new Rectangle(0, 0, 100, 100));
                // A started spinner has at least one pixel in the style's highlight colour.
                Assert.True(CountPixels(bmp, FXStyle.ColorForKey("HighlightColor")) > 0);
            }
            loading.Stop();
            Assert.False(loading.IsRunning);
        }

        [Fact]
        public void ProfitAndLossColour_FollowsTheSign_AndTheUpColourSetting()
        {
            var main = FEPreferenceManager.MainPreference();
            Color up = FXStyle.ColorForKey("UpColor"), down = FXStyle.ColorForKey("DownColor");
            // MainPreference is shared by every test, so the finally block always restores
            // IsGreenUp to true.
            try
            {
                main.IsGreenUp = true;
                Assert.Equal(up, FXStyle.GetPLColor("1,250.00"));
                Assert.Equal(down, FXStyle.GetPLColor("-0.50"));
                // A value in parentheses counts as negative, in the accounting style.
                Assert.Equal(down, FXStyle.GetPLColor("(3.00)"));
                // Zero takes the plain fore colour, neither up nor down.
                Assert.Equal(FXStyle.ColorForKey("ForeColor"), FXStyle.GetPLColor("0.00"));
                // With IsGreenUp false the colours swap: a gain takes DownColor and a loss takes
                // UpColor.
                main.IsGreenUp = false;
                Assert.Equal(down, FXStyle.GetPLColor("1,250.00"));
                Assert.Equal(up, FXStyle.GetPLColor("-0.50"));
            }
            finally
            {
                main.IsGreenUp = true;
            }
        }
    }
}
