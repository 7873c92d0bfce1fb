using System.Collections.Generic;
using System.Drawing;

namespace Lanvibex.Util
{
    /// <summary>
    /// Toolbar and control images by name ("Toolbar.Quote.png", "General.calendar.png"). The
    /// program ships no artwork, so every name gives a blank (transparent) 16x16 placeholder, one
    /// per name.
    /// </summary>
    public static class ImageHelper
    {
        private static readonly Dictionary<string, Image> dictImage = new Dictionary<string, Image>();

        public static Image GetImage(string imageKey)
        {
            lock (dictImage)
            {
                Image image;
                if (!dictImage.TryGetValue(imageKey, out image))
                {
                    image = new Bitmap(16, 16);
                    dictImage.Add(imageKey, image);
                }
                return image;
            }
        }
    }
}
