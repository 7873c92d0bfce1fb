/*
 * Renders a button in one of three color schemes: selected, normal, or disabled. The six public
 * color fields hold the palettes, filled from theme keys by RefreshColor or from arguments.
 * Setting Selected or changing Enabled calls UpdateColor, which copies the matching palette into
 * ForeColor, BackColor and the flat border and hover colors. When TextQuick is non-null, OnPaint
 * draws the button itself and skips base painting. Hover and selection changes then force a
 * repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex.Themes;
using Lanvibex.Util;

namespace Lanvibex.MideNia.Base.Control
{
    [DesignerCategory("")]
    public class FXSelectionButton : FXBaseButton
    {
        private bool selected = false;
        /// <summary>
        /// The six color fields are the palettes UpdateColor chooses from. Outside design time the
        /// default constructor overwrites them with theme colors.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "0xFFFFFF")]
        public Color SelectedForeColor;
        [DefaultValue(typeof(System.Drawing.Color), "0x000000")]
        public Color SelectedBackColor;
        [DefaultValue(typeof(System.Drawing.Color), "0x0000FF")]
        public Color NormalForeColor;
        [DefaultValue(typeof(System.Drawing.Color), "0x000000")]
        public Color NormalBackColor;
        [DefaultValue(typeof(System.Drawing.Color), "0x333333")]
        public Color DisabledForeColor;
        [DefaultValue(typeof(System.Drawing.Color), "0x000000")]
        public Color DisabledBackColor;
        /// <summary>
        /// A non-null value switches OnPaint to the custom drawing path and makes hover and
        /// selection changes repaint the control.
        /// </summary>
        public string TextQuick;
        [DefaultValue(false)]
        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                // Applies the new scheme at once. The custom paint path reads the colors only at
                // paint time, so it also needs the Invalidate below.
                UpdateColor();
                if (TextQuick != null)
                {
                    Invalidate();
                }
            }
        }
        protected override bool ShowFocusCues
        {
            get { return false; }
        }
        public FXSelectionButton()
        {
            FlatAppearance.BorderSize = 1;
            // At design time the theme lookup is skipped, and the color fields keep
            // default(Color).
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                RefreshColor();
            }
        }

        /// <summary>
        /// Can customize the default colors
        /// </summary>
        public FXSelectionButton(Color selectedForeColor, Color selectedBackColor, Color normalForeColor, Color normalBackColor, Color disabledForeColor, Color disabledBackColor)
            : this()
        {
            // Replaces the theme colors set by this(). Like RefreshColor, this only stores them,
            // and they reach the control when UpdateColor next runs.
            RefreshColor(selectedForeColor, selectedBackColor, normalForeColor, normalBackColor, disabledForeColor, disabledBackColor);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateColor();
        }

        /// <summary>
        /// Example: enabled and not selected gives text and border in NormalForeColor, fill in
        /// NormalBackColor, and a hover fill of SelectedBackColor at alpha 50 of 255. When
        /// selected, the hover color equals the fill, so hovering shows no change.
        /// </summary>
        public virtual void UpdateColor()
        {
            if (Enabled)
            {
                ForeColor = Selected ? SelectedForeColor : NormalForeColor;
                FlatAppearance.BorderColor = Selected ? SelectedBackColor : NormalForeColor;
                BackColor = Selected ? SelectedBackColor : NormalBackColor;
                FlatAppearance.MouseOverBackColor = Selected ? BackColor : Color.FromArgb(50, SelectedBackColor);
            }
            else
            {
                ForeColor = DisabledForeColor;
                FlatAppearance.BorderColor = DisabledForeColor;
                BackColor = DisabledBackColor;
                FlatAppearance.MouseOverBackColor = BackColor;
            }
        }
        /// <summary>
        /// The normal text and border use the confirm button's back color, so an unselected button
        /// is outlined in the color a selected one is filled with. The six fields are stored but
        /// not applied; call UpdateColor or set Selected afterwards.
        /// </summary>
        public void RefreshColor()
        {
            Color defaultBack = FXStyle.ColorForKey("BackColor");
            Color confirmBack = FXStyle.ColorForKey("ConfirmButtonBackColor");
            Color confirmFore = FXStyle.ColorForKey("ConfirmButtonForeColor");
            // Disabled color
            Color disabledFore = FXStyle.ColorForKey("InactiveColor");

            SelectedForeColor = confirmFore;
            SelectedBackColor = confirmBack;
            NormalForeColor = confirmBack;
            NormalBackColor = defaultBack;
            DisabledForeColor = disabledFore;
            DisabledBackColor = defaultBack;

        }
        public void RefreshColor(Color selectedForeColor, Color selectedBackColor, Color normalForeColor, Color normalBackColor, Color disabledForeColor, Color disabledBackColor)
        {

            SelectedForeColor = selectedForeColor;
            SelectedBackColor = selectedBackColor;
            NormalForeColor = normalForeColor;
            NormalBackColor = normalBackColor;
            DisabledForeColor = disabledForeColor;
            DisabledBackColor = disabledBackColor;
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (TextQuick != null)
            {
                Invalidate();
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (TextQuick != null)
            {
                Invalidate();
            }
        }
        /// <summary>
        /// Painting the theme background first lets the translucent hover color blend over it
        /// rather than over stale pixels. Width and Height drop by one so DrawRectangle's right and
        /// bottom edges stay inside the control. The return skips base painting entirely.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (TextQuick != null)
            {
                Rectangle r = DisplayRectangle;
                r.Width -= 1;
                r.Height -= 1;
                using (SolidBrush back = new SolidBrush(FXStyle.ColorForKey("BackColor")))
                {
                    using (SolidBrush fore = new SolidBrush(IsMouseOver ? this.FlatAppearance.MouseOverBackColor : this.BackColor))
                    {
                        using (Pen border = new Pen(this.ForeColor))
                        {
                            using (SolidBrush textbrush = new SolidBrush(this.ForeColor))
                            {
                                pevent.Graphics.FillRectangle(back, r);
                                pevent.Graphics.FillRectangle(fore, r);
                                pevent.Graphics.DrawRectangle(border, r);
                                TextRenderer.DrawText(pevent.Graphics, TextQuick, this.Font, r, this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                                return;
                            }
                        }
                    }
                }
            }
            base.OnPaint(pevent);
        }
    }
}
