using System;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex.Themes;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// The overlay a window shows while it loads: a ring of dots turning while started, above
    /// the word "Loading".
    /// </summary>
    public class FXLoadingControl : UserControl
    {
        private const int DOT_COUNT = 8;
        /// <summary>
        /// A Forms timer ticks on the UI thread, so the tick handler can call Invalidate directly.
        /// Eight dots at 100 ms make one full turn every 800 ms.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 100 };
        private int step;

        public bool IsRunning { get { return timer.Enabled; } }

        public FXLoadingControl()
        {
            // The control repaints every 100 ms, and double buffering keeps the ring from
            // flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            BackColor = FXStyle.ColorForKey("BackColor");
            ForeColor = FXStyle.ColorForKey("ForeColor");
            timer.Tick += (sender, e) =>
            {
                // step stays in 0..7, so exactly one dot is highlighted at a time.
                step = (step + 1) % DOT_COUNT;
                Invalidate();
            };
        }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = RS.T("Loading");
            SizeF textSize = e.Graphics.MeasureString(text, Font);
            // The ring sits in the area above the text. For example, 200x100 with 15 px text gives
            // Min(200, 85) / 4 = 21.25. A very small control still gets a radius of at least 4.
            float radius = Math.Max(4, Math.Min(Width, Height - textSize.Height) / 4f);
            PointF centre = new PointF(Width / 2f, (Height - textSize.Height) / 2f);
            Color highlight = FXStyle.ColorForKey("HighlightColor");
            for (int i = 0; i < DOT_COUNT; i++)
            {
                double angle = 2 * Math.PI * i / DOT_COUNT;
                float x = centre.X + (float)(radius * Math.Cos(angle));
                float y = centre.Y + (float)(radius * Math.Sin(angle));
                // Each dot is a quarter of the radius, with a minimum of 2 px, so a radius of
                // 21.25 gives about 5.3.
                float dot = Math.Max(2, radius / 4);
                using (Brush brush = new SolidBrush(i == step ? highlight : ForeColor))
                {
                    e.Graphics.FillEllipse(brush, x - dot / 2, y - dot / 2, dot, dot);
                }
            }
            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                // The text starts 4 px below the ring's lowest point. With centre.Y 42.5 and
                // radius 21.25 that is y 67.75.
                e.Graphics.DrawString(text, Font, textBrush, (Width - textSize.Width) / 2, centre.Y + radius + 4);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
