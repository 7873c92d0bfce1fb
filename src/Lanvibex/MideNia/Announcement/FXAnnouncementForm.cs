using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using jaldaNia;
using Lanvibex.MideNia.Base.Form;
using velveVan.FEModule;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Announcement
{
    /// <summary>
    /// The announcements page of the server's announcement host for this session: all of them, or
    /// only those after the last one seen (isNewOnly).
    /// </summary>
    public class FXAnnouncementForm : FXBaseForm
    {
        private readonly bool isNewOnly;
        private readonly TextBox txtAnnouncement = new TextBox();

        public FXAnnouncementForm(bool isNewOnly)
        {
            this.isNewOnly = isNewOnly;
            Text = RS.T("Announcement");
            ClientSize = new Size(600, 400);
            txtAnnouncement.Multiline = true;
            txtAnnouncement.ReadOnly = true;
            txtAnnouncement.ScrollBars = ScrollBars.Vertical;
            txtAnnouncement.Dock = DockStyle.Fill;
            Controls.Add(txtAnnouncement);
        }

        /// <summary>
        /// OnLoad is async void, so no caller can catch its failures; the catch below is the only
        /// handler for the download and the text assignment.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FXAnnouncementPref pref = preference as FXAnnouncementPref;
            // An empty ID is sent when showing all announcements, or when preference is not an
            // FXAnnouncementPref.
            string lastID = isNewOnly && pref != null ? pref.LastAnnouncementID : "";
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // A null stored ID also becomes empty. The await resumes on the UI thread, so
                    // the text box is set directly.
                    txtAnnouncement.Text = await client.DownloadStringTaskAsync(FEModule.TradeManager.AnnouncementHost(ServerProperties.Instance.Platform, lastID ?? ""));
                }
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Warning, "Announcements could not be read", ex);
                txtAnnouncement.Text = RS.T("Announcements are not available.");
            }
        }
    }
}
