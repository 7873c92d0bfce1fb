/*
 * A flat, theme-coloured combo box that draws itself instead of using the standard look. In
 * drop-down-list style, OnPaint draws the whole closed control: the background, a border one pen
 * wide, a filled button strip at the right with a downward triangle, and the selected item's text
 * in SelectedProductFont, aligned by TextAlignment. Because DrawMode is OwnerDrawFixed, OnDrawItem
 * paints each list row. For a few exact edit-area states it also repaints the frame, the button
 * strip and the selected text. Outside design mode the constructor loads the colours from theme
 * keys, and the public properties can replace them before the next paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Lanvibex.Themes;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Base.Control
{
    [ToolboxBitmap(typeof(ComboBox))]
    public class FXFlatComboBox : FXComboBox
    {
        Color borderColor;
        Color buttonColor;
        Color buttonForeColor;
        StringAlignment textAlignment;
        Font selectedProductFont;

        public FXFlatComboBox()
        {
            // UserPaint makes OnPaint handle the control's own surface, and double buffering draws
            // each paint in a single pass to cut flicker.
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.DoubleBuffer, true);

            // Preferences are read only at run time. In the designer selectedProductFont stays
            // null, so SelectedProductFont falls back to DefaultFont.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                Font = FEPreferenceManager.MainPreference().DefaultFont;
                selectedProductFont = Font;
            }

            // OwnerDrawFixed sends every item, including the edit portion, through OnDrawItem,
            // with one fixed item height.
            DrawMode = DrawMode.OwnerDrawFixed;
            if (!DesignMode)
            {
                BackColor = FXStyle.ColorForKey("ComboBoxBackColor");
                ForeColor = FXStyle.ColorForKey("ComboBoxForeColor");
                borderColor = FXStyle.ColorForKey("ComboBoxBorderColor");
                buttonColor = FXStyle.ColorForKey("ComboBoxButtonBackColor");
                buttonForeColor = FXStyle.ColorForKey("ComboBoxTriangleColor");
            }
        }

        public Color BorderColor { get => borderColor; set => borderColor = value; }
        public Color ButtonColor { get => buttonColor; set => buttonColor = value; }
        public Color ButtonForeColor { get => buttonForeColor; set => buttonForeColor = value; }
        public StringAlignment TextAlignment { get => textAlignment; set => textAlignment = value; }

        const string DEFAULT_FONT = "Microsoft Sans Serif, 8.25pt";
        Font DefaultFont = new Font("Microsoft Sans Serif", 8.25f);
        [DefaultValue(typeof(Font), DEFAULT_FONT), Browsable(false)]
        public Font SelectedProductFont
        {
            // The null fallback covers any case where no font was assigned, such as the designer
            // path in the constructor.
            get { return selectedProductFont ?? DefaultFont; }
            set { selectedProductFont = value; }
        }

        /// <summary>
        /// Text is inset 3 pixels on each side. The button strip is 18 pixels wide and sits inside
        /// the border.
        /// </summary>
        const int TEXT_PADDING = 3;
        const int ARROW_BUTTON_WIDTH = 18;
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            using (var p = new Pen(borderColor))
            using (var bgBrush = new SolidBrush(BackColor))
            using (var btnBgBrush = new SolidBrush(buttonColor))
            using (var foreBrush = new SolidBrush(ForeColor))
            using (var btnForeBrush = new SolidBrush(buttonForeColor))
            using (var sf = new StringFormat())
            {
                sf.LineAlignment = StringAlignment.Center;
                // The item's own bounds are cleared first so that new text never overlaps earlier
                // drawing.
                e.Graphics.FillRectangle(bgBrush, e.Bounds);
                Rectangle textRect;
                // The edit portion uses the display rectangle shrunk by one pixel, and list rows
                // use their own bounds. For example, a 120x21 display becomes 1,1,118,19, then
                // 4,1,112,19 after padding.
                if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
                {
                    textRect = DisplayRectangle;
                    textRect.Inflate(-1, -1);
                }
                else
                    textRect = e.Bounds;

                textRect.Inflate(-TEXT_PADDING, 0);
                // Index is -1 when there is no item, so the row gets only its background.
                if (e.Index >= 0)
                    e.Graphics.DrawString(GetItemText(Items[e.Index]), e.Font, foreBrush, textRect, sf);
                var comboFlags = DrawItemState.ComboBoxEdit | DrawItemState.NoAccelerator | DrawItemState.NoFocusRect;
                // Equality is exact, so a state carrying any extra flag matches none of these and
                // keeps just the item text drawn above.
                if (e.State == (comboFlags) ||
                    e.State == (DrawItemState.ComboBoxEdit | DrawItemState.Focus | DrawItemState.NoFocusRect | DrawItemState.Selected) ||
                    e.State == (comboFlags | DrawItemState.Focus | DrawItemState.Selected) ||
                    e.State == (DrawItemState.ComboBoxEdit | DrawItemState.Focus | DrawItemState.Selected) ||
                    e.State == (DrawItemState.ComboBoxEdit | DrawItemState.Focus | DrawItemState.Selected) ||
                    e.State == (DrawItemState.ComboBoxEdit | DrawItemState.NoFocusRect))
                {
                    var rect = DisplayRectangle;

                    e.Graphics.FillRectangle(bgBrush, rect);

                    // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by the pen
                    // width keeps the right and bottom lines inside the control.
                    rect.Width -= (int)p.Width;
                    rect.Height -= (int)p.Width;
                    e.Graphics.DrawRectangle(p, rect);

                    rect = DisplayRectangle;
                    rect.Inflate(-(int)p.Width, -(int)p.Width);
                    // The strip hugs the inner right edge. With the inner rect 1,1,118,19 it spans
                    // x from 101 to 118.
                    var arrowRect = new Rectangle(rect.Right - ARROW_BUTTON_WIDTH, rect.Y, ARROW_BUTTON_WIDTH, rect.Height);

                    e.Graphics.FillRectangle(btnBgBrush, arrowRect);

                    // Removing the strip's width keeps the text from running under the button.
                    rect.Width -= arrowRect.Width;

                    var textSf = new StringFormat();
                    textSf.LineAlignment = StringAlignment.Center;
                    textSf.Alignment = textAlignment;

                    Rectangle textRectangle = Rectangle.Inflate(rect, -TEXT_PADDING, 0);
                    e.Graphics.DrawString(GetItemText(SelectedItem), SelectedProductFont, foreBrush, textRectangle, textSf);
                }
            }
            // This draws only when the state has Focus and lacks NoFocusRect.
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Only DropDownList is fully custom-painted. The other styles have an editable text box,
        /// so base painting handles them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (DropDownStyle == ComboBoxStyle.DropDownList)
            {
                Graphics g = e.Graphics;

                using (var backgroundBrush = new SolidBrush(BackColor))
                using (var foreBrush = new SolidBrush(ForeColor))
                using (var p = new Pen(borderColor))
                using (var btnBgBrush = new SolidBrush(buttonColor))
                using (var btnForeBrush = new SolidBrush(buttonForeColor))
                {
                    var rect = DisplayRectangle;
                    g.FillRectangle(backgroundBrush, rect);

                    rect.Width -= (int)p.Width;
                    rect.Height -= (int)p.Width;
                    g.DrawRectangle(p, rect);

                    rect = DisplayRectangle;
                    rect.Inflate(-(int)p.Width, -(int)p.Width);
                    var arrowRect = new Rectangle(rect.Right - ARROW_BUTTON_WIDTH, rect.Y, ARROW_BUTTON_WIDTH, rect.Height);

                    g.FillRectangle(btnBgBrush, arrowRect);

                    rect.Width -= arrowRect.Width;

                    using (var path = new GraphicsPath())
                    {
                        // The arrow sits in a 16x16 box centred in the strip. For a strip of
                        // 101,1,18,19 the box is at 102,2.
                        var r = arrowRect;
                        r.Height = 16;
                        r.Width = 16;
                        r.X = arrowRect.X + (arrowRect.Width - r.Width) / 2;//shift
                        r.Y = arrowRect.Y + (arrowRect.Height - r.Height) / 2;//shift
                        path.AddLines(UpsideDownIsoscelesTriangle(r, new Padding(4, 6, 4, 6)));
                        // Save and Restore keep antialiasing limited to the arrow, so the text
                        // drawn afterwards uses the earlier smoothing mode.
                        var state = g.Save();
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.FillPath(btnForeBrush, path);
                        g.Restore(state);
                    }

                    var sf = new StringFormat();
                    sf.LineAlignment = StringAlignment.Center;
                    sf.Alignment = textAlignment;

                    Rectangle textRectangle = Rectangle.Inflate(rect, -TEXT_PADDING, 0);
                    g.DrawString(GetItemText(SelectedItem), SelectedProductFont, foreBrush, textRectangle, sf);

                    sf.Dispose();
                }
            }
            else
            {
                base.OnPaint(e);
            }
        }


        /// <summary>
        /// Returns the two top corners inset by the margin and an apex centred below them, so the
        /// triangle points down. For rect 102,2,16,16 with Padding(4,6,4,6) the points are (106,8),
        /// (114,8) and (110,12).
        /// </summary>
        static Point[] UpsideDownIsoscelesTriangle(Rectangle rect, Padding margin)
        {
            var points = new Point[3];
            points[0] = new Point(rect.Left + margin.Left, rect.Top + margin.Top);
            points[1] = new Point(rect.Right - margin.Right, rect.Top + margin.Top);
            points[2] = new Point((points[0].X + points[1].X) / 2, rect.Bottom - margin.Bottom);
            return points;
        }
    }
}
