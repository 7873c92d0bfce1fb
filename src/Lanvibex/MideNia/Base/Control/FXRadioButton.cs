/*
 * Themed radio button that loads its four state images through ImageHelper. It also offers a
 * static helper that draws the same images for a given RadioButtonState onto any Graphics, for
 * owner-drawn use.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using Lanvibex.Util;
using System.ComponentModel.Design.Serialization;

namespace Lanvibex.MideNia.Base.Control
{

    public class FXRadioButton : FXBaseRadioButton
    {

        public FXRadioButton()
        {

            // Loading the images here lets the base OnPaint draw them from the first paint.
            RefreshImage();
        }

        public static void DrawRadioButton(Graphics g, Point location, RadioButtonState state)
        {

            Image buttonImage = null;
            // Disabled states reuse the normal images and pressed states reuse the hover images;
            // the image is drawn at its own size with its top-left corner at location.
            if (state == RadioButtonState.CheckedNormal || state == RadioButtonState.CheckedDisabled)
            {
                buttonImage = ImageHelper.GetImage("General.radiobutton-on.png");
            }
            else if (state == RadioButtonState.CheckedHot || state == RadioButtonState.CheckedPressed)
            {
                buttonImage = ImageHelper.GetImage("General.radiobutton-on-over.png");

            }
            else if (state == RadioButtonState.UncheckedNormal || state == RadioButtonState.UncheckedDisabled)
            {
                buttonImage = ImageHelper.GetImage("General.radiobutton.png");
            }
            else if (state == RadioButtonState.UncheckedHot || state == RadioButtonState.UncheckedPressed)
            {
                buttonImage = ImageHelper.GetImage("General.radiobutton-over.png");

            }
            Rectangle imageRectangle = new Rectangle(location, buttonImage.Size);
           
            g.DrawImage(buttonImage, imageRectangle);

        }
        /// <summary>
        /// Reassigns all four images from ImageHelper; calling it again picks up whatever those
        /// names resolve to at that moment.
        /// </summary>
        public void RefreshImage()
        {
            CheckedImage = ImageHelper.GetImage("General.radiobutton-on.png");
            UncheckedImage = ImageHelper.GetImage("General.radiobutton.png");
            CheckedImageHover = ImageHelper.GetImage("General.radiobutton-on-over.png");
            UncheckedImageHover = ImageHelper.GetImage("General.radiobutton-over.png");
        }
    }

}
