using System;
using System.Configuration;
using System.Drawing;

namespace Lanvibex
{
    /// <summary>
    /// The platform the client runs for: where its server properties are fetched and its logo.
    /// The URLs come from the "ServerPropertiesUrls" setting of the exe's config file (several
    /// separated by commas), so a run points them at the server it means to use.
    /// </summary>
    public class Platform
    {
        public static Platform instance;

        private static Icon appLogo;

        public virtual string[] GetServerPropertiesUrls()
        {
            string urls = ConfigurationManager.AppSettings["ServerPropertiesUrls"] ?? "";
            return urls.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The logo is a blank placeholder icon.
        /// </summary>
        public virtual Icon GetAppLogo()
        {
            if (appLogo == null)
            {
                using (Bitmap blank = new Bitmap(16, 16))
                {
                    appLogo = Icon.FromHandle(blank.GetHicon());
                }
            }
            return appLogo;
        }
    }
}
