/*
 * Pairs a legend label with its color; DefaultColor always returns black and is not applied by the
 * constructor.
 */
using System.Drawing;

namespace zalviVo.Drawing
{
    public class FXLegendText
    {
        public Color Color { get; set; }

        public string Text { get; set; }

        public static Color DefaultColor { get { return Color.Black; } }

        public FXLegendText(string text, Color color)
        {
            this.Text = text;
            this.Color = color;
        }
    }
}
