/*
 * Draws a radio button from caller-supplied images instead of the system glyph. It keeps separate
 * images for checked, unchecked and their hover forms. Mouse enter and leave set a hover flag, and
 * OnPaint reads that flag to pick a hover image when one is set, falling back to the plain image.
 * Custom drawing happens only while the check sits at MiddleLeft and the image for the current
 * checked state is set; otherwise the base RadioButton paints itself.
 */
using System;
using System.ComponentModel;
using Lanvibex.Util;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Base.Control
{
    using Lanvibex.Themes;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Windows.Forms;
    public class FXBaseRadioButton : RadioButton
    {
        public FXBaseRadioButton()
        {

            // At design time the preference manager is not consulted, so the designer shows the
            // default font; at run time the font comes from the main preference.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                this.Font = FEPreferenceManager.MainPreference().DefaultFont;
            }

            // UserPaint routes all painting through OnPaint; AllPaintingInWmPaint with
            // DoubleBuffer paints background and content in one buffered pass to reduce flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }
        /// <summary>
        /// All four images start null, so the control paints as a plain RadioButton until the image
        /// for its current state is assigned.
        /// </summary>
        private Image checkedImage = null;
        private Image uncheckedImage = null;
        private Image checkedImageHover = null;
        private Image uncheckedImageHover = null;
        /// <summary>
        /// Set on mouse enter, cleared on mouse leave, and read only when OnPaint chooses the
        /// image.
        /// </summary>
        private bool isMouseHover = false;
        /// <summary>
        /// Hidden from designer serialization, so the images are never written into designer code
        /// and must be assigned at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image CheckedImage
        {
            set
            {
                checkedImage = value;
            }
            get
            {
                return checkedImage;

            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image UncheckedImage
        {
            set
            {
                uncheckedImage = value;
            }
            get
            {
                return uncheckedImage;

            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image CheckedImageHover
        {
            set
            {
                checkedImageHover = value;
            }
            get { return checkedImageHover;}
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image UncheckedImageHover
        {
            set
            {
                uncheckedImageHover = value;
            }
            get
            { return uncheckedImageHover; }
        }
        protected override void OnMouseEnter(EventArgs eventargs)
        {
            isMouseHover = true;
            base.OnMouseEnter(eventargs);
        }
        protected override void OnMouseLeave(EventArgs eventargs)
        {
            isMouseHover = false;
            base.OnMouseLeave(eventargs);
        }
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Trailing spaces are trimmed before two are appended, so setting "Buy " or "Buy"
                // both store "Buy  ", and repeated assignments never pile up spaces.
                base.Text = value.TrimEnd(' ') + "  ";
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The test uses the non-hover image for the current state, so a hover image on its own
            // never turns on custom drawing.
            if (CheckAlign == ContentAlignment.MiddleLeft && (Checked ? checkedImage : uncheckedImage) != null)
            {
                // base.OnPaint is skipped on this path, so the background is painted explicitly
                // before the image and text are drawn on top.
                InvokePaintBackground(this, e);

                Image buttonImage;
                if (this.Checked)
                {
                    // Hover wins only when a hover image exists; otherwise the plain image stays
                    // while the mouse is over the control.
                    if (isMouseHover && checkedImageHover != null)
                    {
                        buttonImage = checkedImageHover;
                    }
                    else
                    {
                        buttonImage = checkedImage;
                    }
                }
                else
                {
                    if (isMouseHover && uncheckedImageHover != null)
                    {
                        buttonImage = uncheckedImageHover;
                    }
                    else
                    {
                        buttonImage = uncheckedImage;
                    }

                }
                // The image is centred vertically in the control and shifted one pixel left.
                Rectangle displayRectangle = DisplayRectangle;
                displayRectangle.X -= 1;
                // For a control 20 pixels high and an image 14 pixels high, Y is 3.
                displayRectangle.Y = (Height - buttonImage.Height) / 2;
                displayRectangle.Width = buttonImage.Width;
                displayRectangle.Height = buttonImage.Height;
                e.Graphics.DrawImage(buttonImage, displayRectangle);

                using (var foreBrush = new SolidBrush(ForeColor))
                using (var format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Near;
                    // Near with Center left-aligns the text and centres it vertically, level with
                    // the image.
                    format.LineAlignment = StringAlignment.Center;
                    Rectangle textRectangle = DisplayRectangle;
                    // Text starts one pixel left of the image's right edge, while the width stays
                    // the full DisplayRectangle width plus 5 and is not reduced by the image
                    // width.
                    textRectangle.X = displayRectangle.Right;
                    textRectangle.X -= 1;
                    textRectangle.Width += 5;



                    e.Graphics.DrawString(Text, Font, foreBrush, textRectangle, format);


                }
            }
            else
            {
                base.OnPaint(e);
            }
        }
    }
}
