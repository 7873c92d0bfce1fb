using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Form;
using velveVan.FEModule;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Help
{
    /// <summary>
    /// The platform, the server's version name, the program's version and the server channel of
    /// the session.
    /// </summary>
    public class FXAboutForm : FXBaseForm
    {
        public FXAboutForm()
        {
            Text = RS.T("About");
            ClientSize = new Size(320, 150);
            FXLabel label = new FXLabel { Dock = DockStyle.Fill, Padding = new Padding(16), TextAlign = ContentAlignment.MiddleCenter };
            // The number in parentheses is this executing assembly's version. VersionName comes
            // from the server properties.
            label.Text = ServerProperties.Instance.Platform + "\n\n"
                + RS.T("Version") + " " + ServerProperties.Instance.VersionName + " (" + Assembly.GetExecutingAssembly().GetName().Version + ")\n"
                + RS.T("Server") + " " + FEModule.LoginedChannelName;
            Controls.Add(label);
        }
    }
}
