// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI.RadProgressBar and the radial gauge). Own code
// written from the project's callers: a bar filled in proportion to Value1, painted from its indicator
// element's colours.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// Shows Value1 between Minimum and Maximum. A Value1 above Maximum raises Maximum to it; a Maximum
    /// lowered below Value1 brings Value1 down with it.
    /// </summary>
    public class RadProgressBar : RadControl
    {
        private int minimum, maximum = 100, value1;

        public RadProgressBar()
        {
            ProgressBarElement = new RadProgressBarElement { Owner = this };
            Size = new Size(150, 24);
        }

        public RadProgressBarElement ProgressBarElement { get; }

        public int Minimum
        {
            get => minimum;
            set { minimum = value; maximum = Math.Max(maximum, value); value1 = Math.Max(value1, value); Invalidate(); }
        }

        public int Maximum
        {
            get => maximum;
            set { maximum = Math.Max(value, minimum); value1 = Math.Min(value1, maximum); Invalidate(); }
        }

        public int Value1
        {
            get => value1;
            set
            {
                value1 = Math.Max(value, minimum);
                maximum = Math.Max(maximum, value1);
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = new Rectangle(1, 1, Width - 2, Height - 2);
            int range = maximum - minimum;
            int w = range <= 0 ? 0 : (int)((long)r.Width * (value1 - minimum) / range);
            ProgressBarElement.IndicatorElement1.PaintBox(e.Graphics, new Rectangle(r.X, r.Y, w, r.Height), Color.ForestGreen);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }

    public class RadProgressBarElement : LightVisualElement
    {
        public RadProgressBarElement()
        {
            IndicatorElement1 = AddChild(new LightVisualElement { GradientStyle = GradientStyles.Linear });
        }

        /// <summary>The filled part; its BackColor to BackColor4 make a top-to-bottom gradient.</summary>
        public LightVisualElement IndicatorElement1 { get; }
    }
}

namespace Telerik.WinControls.UI.Gauges
{
    /// <summary>A round dial; the project only places and subclasses it, so it draws the empty dial.</summary>
    public class RadRadialGauge : RadControl
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int d = Math.Min(Width, Height) - 4;
            if (d <= 0)
                return;
            var r = new Rectangle((Width - d) / 2, (Height - d) / 2, d, d);
            using (var p = new Pen(ForeColor, 2))
            {
                e.Graphics.DrawArc(p, r, 135, 270);
                e.Graphics.DrawLine(p, r.X + d / 2, r.Y + d / 2, r.X + d / 2, r.Y + d / 6);
            }
        }
    }
}
