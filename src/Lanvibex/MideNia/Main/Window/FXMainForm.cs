using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using belriNo;
using jaldaNia;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.MideNia.Main.Menu;
using Lanvibex.MideNia.Main.ShortCut;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Preference;
using Lanvibex.Themes;
using Lanvibex.Util;
using velveVan.FEModule;
using WeifenLuo.WinFormsUI.Docking;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Main.Window
{
    /// <summary>
    /// The main window of a logged-in user: the menu and the shortcut bar open the feature windows
    /// by menu key (FormHelper), which dock in the DockPanel; the dock layout is kept in the main
    /// window preference (one per layout number) and saved through FEPreferenceManager. Logout, or
    /// the end of the session, closes the window with IsLoggedOut set, so that the program shows
    /// the login window again.
    /// </summary>
    public class FXMainForm : Form, IFEModuleStateListener
    {
        /// <summary>
        /// The layout preference key is this prefix plus the layout number, for example "Layout2"
        /// for layout 2.
        /// </summary>
        private const string LAYOUT_KEY = "Layout";

        /// <summary>
        /// The shortcut buttons appear in this order; every key here needs a menu item in
        /// FormHelper.
        /// </summary>
        private static readonly FXMenuItemKey[] SHORTCUT_KEYS =
        {
            FXMenuItemKey.ViewQuote, FXMenuItemKey.ViewChart, FXMenuItemKey.MarketOrderLimitOpenCombineTicket,
            FXMenuItemKey.ViewOpenOrderConsolidate, FXMenuItemKey.ViewCloseOrderConsolidate,
            FXMenuItemKey.ViewAccountSummary, FXMenuItemKey.ViewNews, FXMenuItemKey.ConnectionLogout,
        };

        private readonly MenuStrip menuStrip = new MenuStrip();
        private readonly FlowLayoutPanel shortCutPanel = new FlowLayoutPanel();
        private readonly DockPanel dockPanel = new DockPanel();
        private readonly StatusStrip statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel lblUser = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel lblConnection = new ToolStripStatusLabel();
        /// <summary>
        /// Keeps the untranslated title of each top menu, so ChangeLanguage can translate it again.
        /// </summary>
        private readonly Dictionary<ToolStripMenuItem, string> topMenuTitles = new Dictionary<ToolStripMenuItem, string>();
        /// <summary>
        /// Set once closing work has started, so the second pass through OnFormClosing, and a
        /// session end during closing, do not repeat it.
        /// </summary>
        private bool isClosingDone;

        /// <summary>
        /// The strategy signal window that every live strategy shares, created on first use.
        /// </summary>
        public FXAlgoTradeSignalForm AATSignalForm { get; set; }

        /// <summary>
        /// True once the user logged out, or the server ended the session: the program then shows
        /// the login window again instead of ending.
        /// </summary>
        public bool IsLoggedOut { get; private set; }

        public DockPanel DockPanel { get { return dockPanel; } }

        /// <summary>
        /// Read again on every use rather than kept, so it always gives the manager's current main
        /// preference.
        /// </summary>
        private static FXMainWindowPref Pref
        {
            get { return FEPreferenceManager.MainPreference(); }
        }

        public FXMainForm()
        {
            // The menu item dictionary must be cleared before the first GetMenuItem, so this login
            // builds its items anew.
            FormHelper.ClearDictMenuItem();
            Text = FormHelper.GetMenuItem(FXMenuItemKey.MainForm).Title;
            if (Platform.instance != null)
            {
                Icon = Platform.instance.GetAppLogo();
            }
            Font = Pref.DefaultFont;
            Size = new Size(1200, 780);
            StartPosition = FormStartPosition.CenterScreen;
            WindowState = Pref.IsMaxWindowState ? FormWindowState.Maximized : FormWindowState.Normal;
            BackColor = FXStyle.ColorForKey("MainBackColor");

            // The theme must be set before the first pane exists.
            dockPanel.Theme = FXStyle.CreateFXDockPaneTheme();
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.DockBackColor = FXStyle.ColorForKey("MainBackColor");
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            // The left dock takes 36 percent of the panel's width, for example 432 px of a 1200 px
            // panel.
            dockPanel.DockLeftPortion = 0.36;
            // Runs on every layout of the dock panel, because new panes can change the order of
            // its children.
            dockPanel.Layout += (sender, e) => KeepAutoHideStripBehind();

            BuildMenu();
            BuildShortCuts();

            statusStrip.Items.AddRange(new ToolStripItem[] { lblUser, lblConnection });
            statusStrip.BackColor = FXStyle.ColorForKey("TopMenuBarBackColor");
            lblUser.ForeColor = lblConnection.ForeColor = FXStyle.ColorForKey("TopMenuBarForeColor");
            FXUserInfo user = FEModule.User;
            // Empty when no user is logged in.
            lblUser.Text = user == null ? "" : user.sLoginID + " (" + user.sUserCode + ")  " + FEModule.LoginedChannelName;
            lblConnection.Text = RS.T("Connected");

            // Docking lays out the last added control first, so the status strip and the menu take
            // their edges, the shortcut bar goes under the menu, and the dock panel fills what is
            // left.
            Controls.Add(dockPanel);
            Controls.Add(shortCutPanel);
            Controls.Add(menuStrip);
            Controls.Add(statusStrip);
            MainMenuStrip = menuStrip;

            // Removed again in OnFormClosing, before the logout.
            FEModule.AddStateListener(this);
            // The menu items are made anew for each login; they take the language of the login.
            ChangeLanguage(RS.Instance.LanguageCode);
        }

        #region Menu

        private void BuildMenu()
        {
            menuStrip.BackColor = FXStyle.ColorForKey("TopMenuBarBackColor");
            menuStrip.Renderer = new FXMenuStripRenderer();
            AddMenu("Connection", FXMenuItemKey.ConnectionSwitchAccount, FXMenuItemKey.Separator, FXMenuItemKey.ConnectionLogout);
            AddMenu("View", FXMenuItemKey.ViewQuote, FXMenuItemKey.ViewAdvQuote, FXMenuItemKey.ViewChart, FXMenuItemKey.Separator,
                FXMenuItemKey.MarketOrderLimitOpenCombineTicket, FXMenuItemKey.ViewOpenOrderConsolidate, FXMenuItemKey.ViewCloseOrderConsolidate,
                FXMenuItemKey.ViewPortfolioSummary, FXMenuItemKey.ViewAccountSummary, FXMenuItemKey.Separator,
                FXMenuItemKey.ViewProductFact, FXMenuItemKey.ViewNews, FXMenuItemKey.ViewAnnouncement, FXMenuItemKey.ViewPipCalculator);
            AddMenu(FormHelper.GetMenuItem(FXMenuItemKey.ViewAAT).Text, FXMenuItemKey.ViewAATBuilder, FXMenuItemKey.ViewAATExecutor);
            AddMenu("Settings", FXMenuItemKey.SettingsPreferences, FXMenuItemKey.SettingsChangePassword, FXMenuItemKey.SettingsChangeServicePin,
                FXMenuItemKey.SettingsSMSNotification, FXMenuItemKey.Separator, FXMenuItemKey.SettingsSaveLayout,
                FXMenuItemKey.SettingsSaveLayoutWhenExit, FXMenuItemKey.SettingsShowToolbar);
            AddMenu("Help", FXMenuItemKey.HelpAbout);
        }

        private void AddMenu(string title, params FXMenuItemKey[] keys)
        {
            FXToolStripMenuItem top = new FXToolStripMenuItem(RS.T(title), ToolStripDropDownDirection.Default);
            top.ForeColor = FXStyle.ColorForKey("TopMenuBarForeColor");
            topMenuTitles[top] = title;
            foreach (FXMenuItemKey key in keys)
            {
                // Separator is not a menu item; it becomes a line in the menu.
                if (key == FXMenuItemKey.Separator)
                {
                    top.DropDownItems.Add(new FXToolStripSeparator());
                    continue;
                }
                FXToolStripMenuItem item = new FXToolStripMenuItem(FormHelper.GetMenuItem(key), MenuItem_Click, ToolStripDropDownDirection.Default);
                // The two check entries start from the preference they switch.
                if (key == FXMenuItemKey.SettingsSaveLayoutWhenExit)
                {
                    item.Checked = Pref.SaveLayoutWhenExit;
                }
                else if (key == FXMenuItemKey.SettingsShowToolbar)
                {
                    item.Checked = Pref.IsShowToolbar;
                }
                top.DropDownItems.Add(item);
            }
            // The drop-down uses the menu strip's renderer, so it draws like the top bar.
            top.DropDown.Renderer = menuStrip.Renderer;
            menuStrip.Items.Add(top);
        }

        private void BuildShortCuts()
        {
            shortCutPanel.Dock = DockStyle.Top;
            shortCutPanel.AutoSize = true;
            shortCutPanel.BackColor = FXStyle.ColorForKey("MainWindowTopDownBackColor");
            shortCutPanel.Visible = Pref.IsShowToolbar;
            foreach (FXMenuItemKey key in SHORTCUT_KEYS)
            {
                FXShortCutButton button = new FXShortCutButton(FormHelper.GetMenuItem(key));
                button.Size = new Size(90, 40);
                // The key is read from the button that was clicked.
                button.Click += (sender, e) => OnMenuItem(((FXShortCutButton)sender).MenuItem.MenuItemKey);
                shortCutPanel.Controls.Add(button);
            }
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            FXToolStripMenuItem item = (FXToolStripMenuItem)sender;
            // These two entries change the preference in memory and open no window; it reaches the
            // file on the next save of the preferences.
            if (item.MenuItem.MenuItemKey == FXMenuItemKey.SettingsSaveLayoutWhenExit)
            {
                item.Checked = !item.Checked;
                Pref.SaveLayoutWhenExit = item.Checked;
            }
            else if (item.MenuItem.MenuItemKey == FXMenuItemKey.SettingsShowToolbar)
            {
                item.Checked = !item.Checked;
                Pref.IsShowToolbar = item.Checked;
                shortCutPanel.Visible = item.Checked;
            }
            else
            {
                OnMenuItem(item.MenuItem.MenuItemKey);
            }
        }

        private void OnMenuItem(FXMenuItemKey key)
        {
            switch (key)
            {
                case FXMenuItemKey.ConnectionLogout:
                    Logout();
                    break;
                case FXMenuItemKey.SettingsSaveLayout:
                    SaveLayout();
                    break;
                // Every other key opens its window.
                default:
                    ShowForm(key);
                    break;
            }
        }

        /// <summary>
        /// Translates the menu, the shortcuts and the titles of the open windows into the current
        /// language.
        /// </summary>
        public void ChangeLanguage(string sLanguageCode)
        {
            // The code is set first, so UpdateMenuLanguage and RS.T below already use the new
            // language.
            RS.Instance.LanguageCode = sLanguageCode;
            FormHelper.UpdateMenuLanguage();
            foreach (KeyValuePair<ToolStripMenuItem, string> kv in topMenuTitles)
            {
                kv.Key.Text = RS.T(kv.Value);
                foreach (ToolStripItem item in kv.Key.DropDownItems)
                {
                    FXToolStripMenuItem fxItem = item as FXToolStripMenuItem;
                    if (fxItem != null && fxItem.MenuItem != null)
                    {
                        fxItem.Text = fxItem.MenuItem.Title;
                    }
                }
            }
            // Every control in the shortcut bar must be an FXShortCutButton, because this loop
            // casts each one.
            foreach (FXShortCutButton button in shortCutPanel.Controls)
            {
                button.Text = button.MenuItem.Title;
            }
            // Covers docked windows and floating windows owned by this form.
            foreach (FXBaseForm form in dockPanel.Contents.OfType<FXBaseForm>().Concat(OwnedForms.OfType<FXBaseForm>()))
            {
                if (form.MenuItem != null)
                {
                    form.Text = form.MenuItem.Title;
                }
            }
            lblConnection.Text = RS.T("Connected");
        }

        #endregion

        #region Windows

        /// <summary>
        /// Opens the window of a menu key, or brings it to the front when it is open and opens
        /// only once. Quotes dock at the left, tickets and settings float, the rest are documents.
        /// </summary>
        public FXBaseForm ShowForm(FXMenuItemKey key)
        {
            // Searches both docked and owned floating windows, as ShowForm can open a window
            // either way.
            List<FXBaseForm> open = dockPanel.Contents.OfType<FXBaseForm>().Concat(OwnedForms.OfType<FXBaseForm>()).Where(f => f.Key == key).ToList();
            if (open.Count > 0 && !open[0].IsSupportMultiOpen)
            {
                open[0].Activate();
                return open[0];
            }

            // Takes the smallest window key not in use: with "0" and "2" open it gives "1", with
            // "0" and "1" it gives "2".
            int multiWindowKey = 0;
            while (open.Any(f => f.MultiWindowKey == multiWindowKey.ToString()))
            {
                multiWindowKey++;
            }
            FXBaseForm form = FormHelper.GetFormByMenuItem(FormHelper.GetMenuItem(key), multiWindowKey.ToString());
            if (form == null)
            {
                // No window exists for this key.
                return null;
            }
            if (DefaultDockState(key) == DockState.Float)
            {
                // Tickets and settings open as windows of their own over the main window.
                form.StartPosition = FormStartPosition.Manual;
                // Centred across the main window and one third down: a 400×300 window over a
                // 1200×780 main window at 0,0 goes to 400,160.
                form.Location = new Point(Left + (Width - form.Width) / 2, Top + (Height - form.Height) / 3);
                // Shown with this form as owner, so OwnedForms finds it again for the lookup above
                // and for ChangeLanguage.
                form.Show(this);
            }
            else
            {
                form.Show(dockPanel, DefaultDockState(key));
            }
            return form;
        }

        /// <summary>
        /// The auto-hide strip spans the whole dock panel and relies on its region to leave the
        /// dock windows free; Mono ignores the region, so the strip has to stay behind them.
        /// </summary>
        private void KeepAutoHideStripBehind()
        {
            foreach (AutoHideStripBase strip in dockPanel.Controls.OfType<AutoHideStripBase>().ToList())
            {
                // Sends the strip back only when it is not already last, so a layout pass that
                // finds the order right changes nothing.
                if (dockPanel.Controls.GetChildIndex(strip) != dockPanel.Controls.Count - 1)
                {
                    strip.SendToBack();
                }
            }
        }

        private static DockState DefaultDockState(FXMenuItemKey key)
        {
            switch (key)
            {
                case FXMenuItemKey.ViewQuote:
                case FXMenuItemKey.ViewAdvQuote:
                    return DockState.DockLeft;
                case FXMenuItemKey.MarketOrderLimitOpenCombineTicket:
                case FXMenuItemKey.SettingsChangePassword:
                case FXMenuItemKey.SettingsChangeServicePin:
                case FXMenuItemKey.SettingsSMSNotification:
                case FXMenuItemKey.SettingsPreferences:
                case FXMenuItemKey.ConnectionSwitchAccount:
                case FXMenuItemKey.ViewPipCalculator:
                case FXMenuItemKey.HelpAbout:
                    return DockState.Float;
                default:
                    return DockState.Document;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadLayout();
        }

        /// <summary>
        /// Restores the saved layout of the current layout number; the first time, the quotes and
        /// the open positions.
        /// </summary>
        private void LoadLayout()
        {
            // Null when no layout was saved for this number.
            string xml = Pref.GetPreference(LAYOUT_KEY + Pref.CurrentLayout);
            if (xml != null)
            {
                try
                {
                    // Decoded as UTF-8 without a byte order mark, the same encoding SaveLayout
                    // writes.
                    using (MemoryStream stream = new MemoryStream(new UTF8Encoding(false).GetBytes(xml)))
                    {
                        dockPanel.LoadFromXml(stream, CreateFormByPersistString);
                    }
                    // Only a successful load skips the default windows; a failed one is logged and
                    // falls through to them.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Warning, "Failed to load the layout", ex);
                }
            }
            ShowForm(FXMenuItemKey.ViewQuote);
            ShowForm(FXMenuItemKey.ViewOpenOrderConsolidate);
        }

        /// <summary>
        /// The window of a persist string written by FXBaseForm.GetPersistString: the menu key's
        /// number, then "_" and the window key for windows that open several times (and "." and
        /// the layout number after it).
        /// </summary>
        private IDockContent CreateFormByPersistString(string persistString)
        {
            // For example "12_1.3" gives "12" and window key "1", and "12.3" gives "12" and no
            // window key.
            string[] keys = persistString.Split('.')[0].Split('_');
            int key;
            if (!int.TryParse(keys[0], out key))
            {
                // A persist string that does not begin with a number gives no window.
                return null;
            }
            FXBaseForm form = FormHelper.GetFormByMenuItem(FormHelper.GetMenuItem((FXMenuItemKey)key), keys.Length > 1 ? keys[1] : null);
            if (form != null)
            {
                form.UpdateWithPersistString(persistString);
            }
            return form;
        }

        /// <summary>
        /// Keeps the dock layout (on one line) and the window state in the main preference, and
        /// writes the preferences to their file.
        /// </summary>
        public void SaveLayout()
        {
            try
            {
                string xml;
                using (MemoryStream stream = new MemoryStream())
                {
                    dockPanel.SaveAsXml(stream, new UTF8Encoding(false));
                    // Decoded with the same encoding it was written in.
                    xml = new UTF8Encoding(false).GetString(stream.ToArray());
                }
                // The line breaks are removed so the layout stays on one line in the preference,
                // as the summary states.
                Pref.SetPreference(LAYOUT_KEY + Pref.CurrentLayout, xml.Replace("\r", "").Replace("\n", ""));
                Pref.IsMaxWindowState = WindowState == FormWindowState.Maximized;
                FEPreferenceManager.Instance.SavePreferencesToFile();
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Warning, "Failed to save the layout", ex);
            }
        }

        #endregion

        #region Logout

        public void Logout()
        {
            // Set before Close, so the program can read it once the window has closed.
            IsLoggedOut = true;
            Close();
        }

        /// <summary>
        /// Saves the layout (when so set), closes the windows and logs the user out before the
        /// window goes.
        /// </summary>
        protected override async void OnFormClosing(FormClosingEventArgs e)
        {
            // The base call comes first so a handler can cancel; an already cancelled close, or
            // the second pass, does nothing more.
            base.OnFormClosing(e);
            if (isClosingDone || e.Cancel)
            {
                return;
            }
            // The first close is cancelled so the async logout can finish; the Close at the end
            // comes back here with isClosingDone set and goes through.
            e.Cancel = true;
            isClosingDone = true;

            if (Pref.SaveLayoutWhenExit)
            {
                SaveLayout();
            }
            FEPreferenceManager.Instance.SavePreferencesToFile();
            // A copy is walked, since closing a pane removes it from Contents.
            foreach (IDockContent content in dockPanel.Contents.ToArray())
            {
                content.DockHandler.Close();
            }
            // Removed before the logout, so state callbacks from it reach this form no longer.
            FEModule.RemoveStateListener(this);
            try
            {
                if (FEModule.TradeManager != null)
                {
                    if (FEModule.FEMarketControlManager != null)
                    {
                        // The market control is closed and cleared before the user is logged out.
                        FEModule.FEMarketControlManager.Close();
                        FEModule.FEMarketControlManager = null;
                    }
                    await FEModule.LogoutUser(false);
                }
            }
            catch (Exception ex)
            {
                // A failed logout is only logged; the window still closes.
                Logger.Log(EventLogLevel.Warning, "Logout failed", ex);
            }
            Close();
        }

        private void OnSessionEnded(string message)
        {
            if (IsDisposed || isClosingDone)
            {
                return;
            }
            // BeginInvoke queues the close on the window's thread, after the current message.
            BeginInvoke(new Action(() =>
            {
                MessageBoxHelper.ShowError(message, this);
                IsLoggedOut = true;
                // With isClosingDone set, OnFormClosing lets this close through without saving the
                // layout or logging out.
                isClosingDone = true;
                Close();
            }));
        }

        private void ShowConnection(string status)
        {
            // BeginInvoke needs a window handle, so a status before the handle exists or after
            // disposal is dropped.
            if (!IsDisposed && IsHandleCreated)
            {
                BeginInvoke(new Action(() => lblConnection.Text = RS.T(status)));
            }
        }

        #endregion

        #region IFEModuleStateListener

        public void OnTerminated(bool isOverrided)
        {
            // isOverrided true means the same account logged on elsewhere.
            OnSessionEnded(isOverrided ? RS.T("The account has been logged on elsewhere.") : RS.T("The session has ended."));
        }

        public void OnASConnectionLost() { ShowConnection("Connection lost"); }
        public void ASConnecting() { ShowConnection("Connecting..."); }
        public void ASConnected() { ShowConnection("Connected"); }
        public void OnAppResumed(bool endingSession) { ShowConnection("Connected"); }
        public void OnLoggedIn(FXUserInfo user) { }
        public void UserSecurityStatusChanged(FXUserInfo user) { }
        public void LoginSuccess(FXUserInfo user) { }
        public void OnAppSuspended() { }
        public void OnAppTerminated() { }
        public void OnConnected() { }
        public void OnConnectionLost() { }
        public void OnConnectionResumed() { }
        public void OnQSConnected() { }
        public void OnQSConnecting() { }
        public void OnQSConnectionLost() { }
        public void OnMSConnected() { }
        public void OnMSConnectionLost() { }
        public void MarketServerSuspended() { }

        #endregion
    }
}
