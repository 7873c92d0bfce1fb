using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Preference;
using Lanvibex.Themes;
using Lanvibex.Util;
using jaldaNia;
using velveVan.FEModule;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Login
{
    /// <summary>
    /// The login window: the server properties are read first (from the platform's URLs, else from
    /// the cached file beside the program), then the user picks a language and a server channel
    /// and logs in. The form closes with OK once the session is up.
    /// </summary>
    public class FXLoginForm : Form
    {
        /// <summary>
        /// File name of the cached server properties, kept in the executable's folder.
        /// </summary>
        private const string LANVIBEX_PROPERTIES = "properties";

        private readonly FXLabel lblLoginID = new FXLabel();
        private readonly FXLabel lblPassword = new FXLabel();
        private readonly FXLabel lblLanguage = new FXLabel();
        private readonly FXLabel lblServer = new FXLabel();
        private readonly FXLabel lblStatus = new FXLabel();
        private readonly FXTextbox txtLoginID = new FXTextbox();
        private readonly FXTextbox txtPassword = new FXTextbox();
        private readonly ComboBox cboLanguage = new ComboBox();
        private readonly ComboBox cboServer = new ComboBox();
        private readonly FXConfirmButton btnLogin = new FXConfirmButton();
        private readonly FXGeneralButton btnExit = new FXGeneralButton();

        private List<string> availableLanguageCodes = new List<string>();

        public FXLoginForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(330, 230);
            BackColor = FXStyle.ColorForKey("BackColor");
            ForeColor = FXStyle.ColorForKey("ForeColor");
            Font = FEPreferenceManager.MainPreference().DefaultFont;
            // The window icon is set only when a platform instance exists.
            if (Platform.instance != null)
            {
                Icon = Platform.instance.GetAppLogo();
            }

            Control[] labels = { lblLoginID, lblPassword, lblLanguage, lblServer };
            Control[] inputs = { txtLoginID, txtPassword, cboLanguage, cboServer };
            for (int i = 0; i < labels.Length; i++)
            {
                // Rows are 32 px apart. Each label sits 2 px lower than its input so the texts
                // line up, e.g. row 3: label at y 118, input at y 116.
                labels[i].SetBounds(20, 22 + i * 32, 100, 20);
                inputs[i].SetBounds(125, 20 + i * 32, 180, 22);
                Controls.Add(labels[i]);
                Controls.Add(inputs[i]);
            }
            txtPassword.UseSystemPasswordChar = true;
            cboLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cboServer.DropDownStyle = ComboBoxStyle.DropDownList;
            // This also fires when LoadServerProperties sets the first selection, which switches
            // the localizer's language there.
            cboLanguage.SelectedIndexChanged += (sender, e) => SetLanguage(SelectedLanguage);

            lblStatus.SetBounds(20, 150, 290, 34);
            btnLogin.SetBounds(125, 190, 85, 28);
            btnExit.SetBounds(220, 190, 85, 28);
            // Stays disabled until at least one server channel has been loaded.
            btnLogin.Enabled = false;
            // The ID is trimmed; the password is sent exactly as typed.
            btnLogin.Click += async (sender, e) => await Login(txtLoginID.Text.Trim(), txtPassword.Text);
            btnExit.Click += (sender, e) => { DialogResult = DialogResult.Cancel; Close(); };
            Controls.AddRange(new Control[] { lblStatus, btnLogin, btnExit });
            // Enter logs in and Escape exits.
            AcceptButton = btnLogin;
            CancelButton = btnExit;

            FXLoginPref pref = LoginPref;
            txtLoginID.Text = pref.LoginID ?? "";
            // The first texts use the localizer's current state. They are set again once the
            // properties and language are loaded.
            UpdateTexts();
        }

        private static FXLoginPref LoginPref
        {
            get
            {
                // Fetched on every access rather than cached. The cast requires the stored panel
                // preference to be an FXLoginPref.
                return (FXLoginPref)FEPreferenceManager.Instance.GetAndCreatePanelPreferences(FormHelper.GetMenuItem(FXMenuItemKey.ConnectionLogin), false, null);
            }
        }

        private string SelectedLanguage
        {
            // Combo items are added in the order of availableLanguageCodes, so the two share
            // indexes.
            get { return cboLanguage.SelectedIndex < 0 ? null : availableLanguageCodes[cboLanguage.SelectedIndex]; }
        }

        private void UpdateTexts()
        {
            Text = RS.T("Login") + (string.IsNullOrEmpty(ServerProperties.Instance.Platform) ? "" : " - " + ServerProperties.Instance.Platform);
            lblLoginID.Text = RS.T("Login ID");
            lblPassword.Text = RS.T("Password");
            lblLanguage.Text = RS.T("Language");
            lblServer.Text = RS.T("Server");
            btnLogin.Text = RS.T("Login");
            btnExit.Text = RS.T("Exit");
        }

        private void SetLanguage(string sLanguage)
        {
            if (sLanguage != null)
            {
                RS.Instance.LanguageCode = sLanguage;
                UpdateTexts();
            }
        }

        private void ShowStatus(string message)
        {
            // Every status call resets the colour, so a failure colour must be set after
            // ShowStatus.
            lblStatus.ForeColor = FXStyle.ColorForKey("ForeColor");
            lblStatus.Text = message;
        }

        /// <summary>
        /// The line under the fields: progress, or why the login failed.
        /// </summary>
        public string Status
        {
            get { return lblStatus.Text; }
        }

        /// <summary>
        /// Reads the server properties when the window opens: from the platform's URLs (cached
        /// AES-encrypted beside the program), else from that cache; then the languages and
        /// channels they name.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Not awaited, so the window shows while loading runs. A failure inside it surfaces
            // only to whoever awaits Loading.
            Loading = LoadServerProperties();
        }

        /// <summary>
        /// The reading of the server properties that the window starts when it opens.
        /// </summary>
        public Task Loading { get; private set; }

        private async Task LoadServerProperties()
        {
            ShowStatus(RS.T("Connecting..."));
            string localCachePropertiesPath = Path.Combine(Path.GetDirectoryName(FileHelper.ExecutablePath), LANVIBEX_PROPERTIES);
            // A false result falls back to reading the cached file.
            bool serverPropertiesRes = await ServerProperties.Instance.GetServerProperties(Platform.instance.GetServerPropertiesUrls(), localCachePropertiesPath);
            if (!serverPropertiesRes && !ServerProperties.Instance.GetServerProperties(localCachePropertiesPath))
            {
                ShowStatus(RS.T("Fail to get server properties"));
                return;
            }
            // Runs only after one of the two sources has succeeded. The failure path returns with
            // the login button still disabled.
            ServerProperties.Instance.Init();

            //RS parsing
            using (Stream strm = Assembly.GetExecutingAssembly().GetManifestResourceStream("Lanvibex.rsfile"))
            {
                // The stream is disposed when the using block ends, so the data source must be
                // read within this call.
                RS.Instance.SetSQLiteDataSource(strm);
            }

            availableLanguageCodes = new List<string>(ServerProperties.Instance.AvailableLanguageCodes);
            foreach (string code in availableLanguageCodes)
            {
                cboLanguage.Items.Add(LanguageName(code));
            }
            // Prefers the localizer's current language, then the server default. If neither is
            // offered, the first code is used; if there are no codes, nothing is selected and
            // Login refuses.
            int languageIndex = availableLanguageCodes.IndexOf(RS.Instance.LanguageCode ?? ServerProperties.Instance.DefaultLanguageCode);
            cboLanguage.SelectedIndex = languageIndex >= 0 ? languageIndex : (availableLanguageCodes.Count > 0 ? 0 : -1);

            // The channel's index in this combo is the index passed to LoginUserAsync, so
            // ChannelNames' order decides which server is used.
            cboServer.Items.AddRange(ServerProperties.Instance.ChannelNames);
            if (cboServer.Items.Count > 0)
            {
                cboServer.SelectedIndex = 0;
            }
            btnLogin.Enabled = cboServer.Items.Count > 0;
            ShowStatus("");
            // Refreshed again because the platform name is now known for the title.
            UpdateTexts();
            (txtLoginID.Text.Length == 0 ? txtLoginID : (Control)txtPassword).Select();
        }

        /// <summary>
        /// Known codes map to display names; any other code is shown as the code itself.
        /// </summary>
        internal static string LanguageName(string code)
        {
            switch (code)
            {
                case RS.ENGLISH: return RS.ENGLISH_HTML;
                case RS.CHINESE_TRADITIONAL: return RS.CHINESE_TRADITIONAL_HTML;
                case RS.CHINESE_SIMPLIFIED: return RS.CHINESE_SIMPLIFIED_HTML;
                case RS.JAPANESE: return RS.JAPANESE_HTML;
                default: return code;
            }
        }

        /// <summary>
        /// Logs in on the chosen channel; the form closes with OK on success and shows the reply's
        /// message otherwise.
        /// </summary>
        public async Task<bool> Login(string sLoginID, string sPassword)
        {
            string sLanguage = SelectedLanguage;
            // The language must be one of the server's codes; otherwise the server is not
            // contacted.
            if (sLanguage == null || !availableLanguageCodes.Contains(sLanguage))
            {
                ShowStatus(RS.T("The language is not available for the server."));
                return false;
            }
            // Applied again just before contacting the server, so the session uses the chosen
            // language.
            RS.Instance.LanguageCode = sLanguage;

            // Disabled while the request is in flight so a second click cannot start another
            // login. It is re-enabled only on failure, since success closes the form.
            btnLogin.Enabled = false;
            ShowStatus(RS.T("Logging in..."));
            string message = null;
            bool bLoginSuccess = false;
            try
            {
                // Must run before LoginUserAsync, which goes through this module.
                FEModule.Initialize(ServerProperties.Instance, typeof(FXSocket));
                FXResponse response = await FEModule.LoginUserAsync(cboServer.SelectedIndex, sLoginID, sPassword, true);

                // Replies 1 and 2 are the only success codes. Replies 13 and 17 both mean a
                // duplicate logon, and any other code shows the server's own message.
                if (response == null)
                {
                    message = RS.T("Connection fail or server maintainance");
                }
                else
                {
                    switch (response.Reply)
                    {
                        case 1:
                        case 2:
                            bLoginSuccess = true;
                            break;
                        case 13:
                        case 17:
                            message = RS.T("The account has already been logged on!");
                            break;
                        case 10:
                            message = RS.T("Wrong Password!");
                            break;
                        default:
                            // Any other reply shows the server's message, passed through the
                            // localizer.
                            message = RS.T(response.Message);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and shown to the user as a connection failure.
                Logger.Log(EventLogLevel.Warning, "Login failed", ex);
                message = RS.T("Connection fail or server maintainance");
            }

            if (!bLoginSuccess)
            {
                ShowStatus(message);
                // This must come after ShowStatus, which resets the colour.
                lblStatus.ForeColor = FXStyle.ColorForKey("DownColor");
                btnLogin.Enabled = true;
                // The password is cleared after each failure; the login ID is kept.
                txtPassword.Text = "";
                txtPassword.Select();
                return false;
            }

            // The ID is remembered only after a successful login.
            LoginPref.LoginID = sLoginID;
            //test whether the main form panel is saved in the preferences or not, if not then create a default one
            if (FEPreferenceManager.Instance.GetPanelPreferences(((int)FXMenuItemKey.MainForm).ToString(), false) == null)
            {
                FEPreferenceManager.Instance.SetPanelPreferences(((int)FXMenuItemKey.MainForm).ToString(), FormHelper.CreatePreferenceWithMenuItemKey(((int)FXMenuItemKey.MainForm).ToString(), null));
            }
            // Writes all preferences, including the ID just set, before the form closes.
            FEPreferenceManager.Instance.SavePreferencesToFile();

            // OK is what tells the caller the session is up; Exit leaves Cancel.
            DialogResult = DialogResult.OK;
            Close();
            return true;
        }
    }
}
