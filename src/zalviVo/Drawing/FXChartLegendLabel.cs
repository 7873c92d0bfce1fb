/*
 * Draws a one-row chart legend in which each text entry is painted directly after the previous one
 * in its own color. The background and default text color come from the current theme. SetLegend
 * stores the entries and sizes the control to fit them. Because hit tests are answered as
 * transparent, mouse input goes to whatever window lies beneath the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using static zalviVo.Themes.FXChartStyle;

namespace zalviVo.Drawing {
    /// <summary>
    /// User-drawn legend control that keeps its identifier in Tag and its owner's identifier in
    /// ContainerIdentifier.
    /// </summary>
    public class FXChartLegendLabel : System.Windows.Forms.UserControl {

        public List<FXLegendText> ListText;
        StyleTheme Theme;

        public string ContainerIdentifier { get; private set; }

        public FXChartLegendLabel(string containerIdentifier, string identifier, StyleTheme theme) {
            // Enables custom, double-buffered painting so that redrawing the whole row does not
            // flicker.
            this.SetStyle(ControlStyles.UserPaint |
                        ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            Theme = theme;

            this.InitializeComponent();
            // Sets the 9-point font after InitializeComponent, and both SetLegend measuring and
            // painting use it.
            this.Font = new Font(this.Font.FontFamily, 9);
            this.AutoSize = true;
            ContainerIdentifier = containerIdentifier;
            this.Tag = identifier;
        }

        /// <summary>
        /// Only stores the theme; the new colors show up on the next paint.
        /// </summary>
        public void UpdateColorTheme(StyleTheme theme) {
            Theme = theme;
        }

        public void SetLegend(List<FXLegendText> listText) {
            ListText = listText;

            // The width is the sum of the entries' measured text widths; for example, entries
            // measuring 40 and 55 pixels give 95. The height is left unchanged.
            int width = 0;
            foreach (FXLegendText text in ListText) {
                width += TextRenderer.MeasureText(text.Text, this.Font).Width;
            }

            this.Size = new Size(width, this.Height);
        }

        protected override void WndProc(ref Message m) {
            // Returning -1 (HTTRANSPARENT) makes the hit test pass through to the window
            // underneath.
            if (m.Msg == 0x84) // WM_NCHITTEST
                m.Result = (IntPtr)(-1); // trap this message, do nothing
            else
                base.WndProc(ref m);
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            this.RenderText(e.Graphics);
        }

        void RenderText(Graphics g) {
            // draw a background area ..
            SolidBrush background = new SolidBrush(ColorForKey(Theme, "BgColor"));
            g.FillRectangle(background, 0, 0, Width, Height);

            Color forecolor = ColorForKey(Theme, "FgColor");
            SolidBrush pen = new SolidBrush(forecolor);

            float distance = 0;

            // Each entry is drawn at the current x offset, and then the offset moves right by that
            // entry's measured width.
            foreach (FXLegendText text in ListText) {
                forecolor = text.Color;
                // An entry whose color has zero alpha keeps the previous brush color: the theme
                // foreground color, or the color of the last visible entry.
                if (forecolor.A != 0) {
                    pen.Color = text.Color;
                }

                g.DrawString(text.Text, this.Font, pen, distance, 0);

                distance += g.MeasureString(text.Text, this.Font).Width;
            }
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.Name = "FXChartLegendLabel";
            this.Size = new Size(500, 15);
            this.ResumeLayout(false);
        }
    }
}
