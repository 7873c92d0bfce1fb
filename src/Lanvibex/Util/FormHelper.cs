/*
 * Creates the application's windows and menu entries from menu item keys, and offers helpers for
 * placing windows, opening URLs and checking open forms. A menu key passed to GetFormByMenuItem
 * produces a new form. The same key passed to GetMenuItem produces a menu item that is cached per
 * key, and its preference type comes from GetPreferenceType. GetMenuItem, UpdateMenuLanguage and
 * ClearDictMenuItem all work on the static dictMenuItem cache, so each key has one menu item
 * instance until the cache is cleared. Other helpers scan Application.OpenForms to find out
 * whether an algo executor is running or which quote tab is being watched. RequestCustomQuote
 * sends a filtered product list to the quote manager.
 */
using Lanvibex.OblaNor.Menu;
using Lanvibex.MideNia.Account;
using Lanvibex.MideNia.Announcement;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.MideNia.Chart;
using Lanvibex.MideNia.ChangePassword;
using Lanvibex.MideNia.Help;
using Lanvibex.MideNia.Login;
using Lanvibex.MideNia.Main;
using Lanvibex.MideNia.News;
using Lanvibex.MideNia.Position.CloseOrderConsolidate;
using Lanvibex.MideNia.Position.OpenOrderConsolidate;
using Lanvibex.MideNia.Position.PortfolioSummary;
using Lanvibex.MideNia.Product;
using Lanvibex.MideNia.Quote;
using Lanvibex.MideNia.SMS;
using Lanvibex.MideNia.Tickets;
using Lanvibex.Preference;
using belriNo;
using RS = Localization.Localizer;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.MideNia.General;
using velveVan.FEModule;

namespace Lanvibex.Util
{
    /// <summary>
    /// All members are static, and the only state they share is dictMenuItem, so every caller in
    /// the process sees the same menu item instances.
    /// </summary>
    static class FormHelper
    {
        /// <summary>
        /// Holds one FXMenuItem per key. GetMenuItem fills it, UpdateMenuLanguage refreshes the
        /// titles of its entries, and ClearDictMenuItem empties it.
        /// </summary>
        private static Dictionary<FXMenuItemKey, FXMenuItem> dictMenuItem = new Dictionary<FXMenuItemKey, FXMenuItem>();

        //old func, recommend to use GetFormWithControl instead
        [Obsolete("Use GetFormWithControl")]
        public static Form ShowFormWithControl(Control control, Size size)
        {
            // Uses a plain Form, not FXBaseForm, so size sets the whole window including its
            // borders, and the window is already visible when it is returned.
            Form f = new Form();
            f.Size = size;
            f.Controls.Add(control);
            // Docking after the control is added makes it fill the form's client area whatever
            // size the form ends up with.
            control.Dock = DockStyle.Fill;
            f.Show();
            return f;
        }

        /// <summary>
        /// Wraps the control in an auto-sizing panel inside an auto-sizing FXBaseForm and returns
        /// the form without showing it, so the caller decides when and how to display it.
        /// </summary>
        public static Form GetFormWithControl(Control control, Size size)
        {
            FXBaseForm form = new FXBaseForm();
            Panel panel = new Panel();

            // Layout is suspended so the property changes below do not each start a layout pass.
            // The ResumeLayout and PerformLayout calls at the end run a single pass once
            // everything is set.
            panel.SuspendLayout();
            form.SuspendLayout();

            panel.Controls.Add(control);
            panel.AutoSize = true;
            panel.Dock = DockStyle.Fill;
            // MinimumSize is the lower bound the panel will not shrink below. Size is then reset
            // to 0x0, so the panel's final size comes from AutoSize and this minimum, not from a
            // default size.
            panel.MinimumSize = size;
            panel.Size = new Size(0, 0);

            control.Dock = DockStyle.Fill;

            form.AutoSize = true;
            form.Controls.Add(panel);
            // The form is also reset to 0x0 with AutoSize on, so it takes its size from the panel
            // it contains.
            form.Size = new Size(0, 0);

            // The panel is resumed and laid out before the form, so the form's own layout pass
            // sees the panel's final size.
            panel.ResumeLayout(false);
            panel.PerformLayout();
            form.ResumeLayout(false);
            form.PerformLayout();

            return form;
        }


        public static FXBaseForm GetFormByMenuItem(FXMenuItem menuItem, string multiItemKey)
        {
            // The form comes from GetFormByMenuItemKey, so a key with no form there passes null
            // straight back to the caller.
            FXBaseForm ret = GetFormByMenuItemKey(menuItem.MenuItemKey);
            if (ret != null)
            {
                if (ret.IsSupportMultiOpen) //////if the form support multi ins
                {
                    // The multi-window key is stored only on forms that allow several instances.
                    // Other forms keep whatever key they already had.
                    ret.MultiWindowKey = multiItemKey;
                }

                // Every non-null form is linked to the menu item it was opened from, whether or
                // not it supports multiple instances.
                ret.SetMenuItem(menuItem);
            }

            return ret;
        }



        /// <summary>
        /// Creates a new form instance on every call; no form is reused. Keys that are not listed,
        /// such as ConnectionLogin or MainForm, give null, so callers must check the result.
        /// </summary>
        public static FXBaseForm GetFormByMenuItemKey(FXMenuItemKey menuItemKey)
        {
            FXBaseForm form = null;
            switch (menuItemKey)
            {
                case FXMenuItemKey.ViewAccountSummary:
                    form = new FXAccountSummaryFormV2();
                    break;
                case FXMenuItemKey.ViewAdvQuote:
                    form = new FXAdvancedQuoteGroupFormV2();
                    break;
                case FXMenuItemKey.ViewChart:
                    form = new FXChartForm();
                    break;
                case FXMenuItemKey.ViewProductFact:
                    form = new FXProductFactFormV2();
                    break;
                case FXMenuItemKey.ViewNews:
                    form = new FXNewsFormV2();
                    break;
                case FXMenuItemKey.ViewPortfolioSummary:
                    form = new FXPortfolioSummaryFormV2();
                    break;
                case FXMenuItemKey.ViewQuote:
                    // Which quote form is built depends on the tab support reported by
                    // FEControlManager at the moment of the call.
                    if (FEModule.FEControlManager.IsSupportQuoteTab())
                    {
                        form = new FXQuoteTabFormV2();
                    }
                    else
                    {
                        form = new FXQuoteFormV2();
                    }
                    break;
                case FXMenuItemKey.ViewAnnouncement:
                    form = new FXAnnouncementForm(false);
                    break;
                case FXMenuItemKey.SettingsChangePassword:
                    // The password and service PIN keys share one form class and differ only in
                    // the constructor argument they pass.
                    form = new FXChangePasswordForm(-3);
                    break;
                case FXMenuItemKey.SettingsChangeServicePin:
                    form = new FXChangePasswordForm(-4);
                    break;
                case FXMenuItemKey.ViewOpenOrderConsolidate:
                    form = new FXOpenOrderConsolidateFormV2();
                    break;
                case FXMenuItemKey.ViewCloseOrderConsolidate:
                    form = new FXCloseOrderConsolidateFormV2();
                    break;
                case FXMenuItemKey.MarketOrderLimitOpenCombineTicket:
                    form = new FXOrderOpenCombineTicketV2();
                    break;
                case FXMenuItemKey.ViewAATBuilder:
                    form = new FXAlgoBuilderForm();
                    break;
                case FXMenuItemKey.ViewPipCalculator:
                    form = new FXPipCalculatorForm();
                    break;
                case FXMenuItemKey.ViewAATExecutor:
                    form = new FXAlgoExecutorForm();
                    break;
                case FXMenuItemKey.HelpAbout:
                    form = new FXAboutForm();
                    break;
                case FXMenuItemKey.ConnectionSwitchAccount:
                    form = new FXSwitchAccountForm();
                    break;
                case FXMenuItemKey.SettingsSMSNotification:
                    form = new FXSMSSettingForm();
                    break;
                case FXMenuItemKey.SettingsPreferences:
                    form = new FXPreferenceFormV2();
                    break;
            }

            return form;
        }

        /// <summary>
        /// menuItemKey is the enum's numeric value written as text. int.Parse throws
        /// FormatException on text that is not numeric, while any integer casts to the enum even if
        /// no member is defined for it.
        /// </summary>
        public static FEPreference CreatePreferenceWithMenuItemKey(string menuItemKey, string prefString)
        {
            Type type = GetPreferenceType((FXMenuItemKey)int.Parse(menuItemKey));

            FEPreference pref = null;
            if (type != null)
            {
                // Creating the instance by reflection needs the chosen type to have a constructor
                // that accepts the single string argument. If none matches, Activator throws.
                pref = (FEPreference)Activator.CreateInstance(type, new object[] { prefString });
            }
            else
            {
                pref = new FEPreference(null);
            }

            return pref;
        }

        /// <summary>
        /// Goes through GetMenuItem, so the first call also builds and caches the menu item. The
        /// type returned is the one GetPreferenceType gave when that item was created.
        /// </summary>
        public static Type PreferenceTypeWithMenuItemKey(FXMenuItemKey menuItemKey)
        {
            return GetMenuItem(menuItemKey).PrefType;
        }

        /// <summary>
        /// Starts from FEPreference, so any key without a case below, including undefined values,
        /// gets the base type and never null.
        /// </summary>
        public static Type GetPreferenceType(FXMenuItemKey key)
        {
            Type ret = typeof(FEPreference);
            switch (key)
            {
                case FXMenuItemKey.ConnectionLogin:
                    ret = typeof(FXLoginPref);
                    break;

                case FXMenuItemKey.ViewPortfolioSummary:
                    ret = typeof(FXPortfolioSummaryPrefV2);
                    break;

                case FXMenuItemKey.ViewQuote:
                    ret = typeof(FXQuotePrefV2);
                    break;

                case FXMenuItemKey.ViewAdvQuote:
                    ret = typeof(FXAdvancedQuoteGroupPref);
                    break;

                case FXMenuItemKey.ViewChart:
                    ret = typeof(FXChartPref);
                    break;

                case FXMenuItemKey.ViewNews:
                    ret = typeof(FXNewsPref);
                    break;

                case FXMenuItemKey.ViewAnnouncement:
                    ret = typeof(FXAnnouncementPref);
                    break;

                case FXMenuItemKey.ViewNewsStory:
                    ret = typeof(FXNewsStoryPref);
                    break;

                case FXMenuItemKey.ViewOpenOrderConsolidate:
                    ret = typeof(FXOpenOrderConsolidatePrefV2);
                    break;

                case FXMenuItemKey.ViewCloseOrderConsolidate:
                    ret = typeof(FXCloseOrderConsolidatePrefV2);
                    break;

                case FXMenuItemKey.MainForm:
                    ret = typeof(FXMainWindowPref);
                    break;

                // Several keys share a preference type. The outstanding and DNT open-order views
                // reuse the consolidated open-order type, and both GenOption keys use
                // FXOpenOrderGenOptionPrefV2.
                case FXMenuItemKey.ViewOpenOrderOutstanding:
                    ret = typeof(FXOpenOrderConsolidatePrefV2);
                    break;
                case FXMenuItemKey.ViewOpenOrderDNT:
                    ret = typeof(FXOpenOrderConsolidatePrefV2);
                    break;
                case FXMenuItemKey.ViewCloseOrderHistorical:
                    ret = typeof(FXCloseOrderConsolidatePrefV2);
                    break;
                case FXMenuItemKey.ViewCloseOrderDNT:
                    ret = typeof(FXCloseOrderConsolidatePrefV2);
                    break;
                case FXMenuItemKey.ViewOpenOrderGenOption:
                    ret = typeof(FXOpenOrderGenOptionPrefV2);
                    break;
                case FXMenuItemKey.ViewCloseOrderGenOption:
                    ret = typeof(FXOpenOrderGenOptionPrefV2);
                    break;

            }

            return ret;
        }

        public static FXMenuItem GetMenuItem(FXMenuItemKey key)
        {
            FXMenuItem ret;
            // A cached item is returned as is, so its image, title and preference type are fixed
            // by the first call for that key.
            if (dictMenuItem.TryGetValue(key, out ret))
            {
                return ret;
            }

            Image image = null;
            string title = null;
            // uniqueWorkSpace is set to true only for ConnectionLogin and MainForm; every other
            // key keeps false.
            bool uniqueWorkSpace = false;

            // A key not handled below still gets an item, built with a null image and a null
            // title, and that item is cached like any other.
            switch (key)
            {
                case FXMenuItemKey.ViewQuote:
                    image = ImageHelper.GetImage("Toolbar.Quote.png");
                    title = "Quote";
                    break;
                case FXMenuItemKey.ViewAdvQuote:
                    image = ImageHelper.GetImage("Toolbar.AdvancedQuote.png");
                    title = "Advanced Quote";
                    break;
                case FXMenuItemKey.ViewChart:
                    image = ImageHelper.GetImage("Toolbar.Chart.png");
                    title = "Chart";
                    break;
                case FXMenuItemKey.ViewAccountSummary:
                    image = ImageHelper.GetImage("Toolbar.AccountSummary.png");
                    title = "Account Summary";
                    break;
                case FXMenuItemKey.ConnectionLogin:
                    image = ImageHelper.GetImage("Toolbar.Login.png");
                    title = "Login";
                    uniqueWorkSpace = true;
                    break;
                case FXMenuItemKey.ClientAccounts:
                    title = "Client Accounts";
                    break;
                case FXMenuItemKey.ConnectionLogout:
                    image = ImageHelper.GetImage("Toolbar.Logout.png");
                    title = "Logout";
                    break;
                case FXMenuItemKey.SettingsLookAndFeel:
                    title = "Look And Feel";
                    break;
                case FXMenuItemKey.SettingsSaveLayout:
                    title = "Save Layout";
                    break;
                case FXMenuItemKey.SettingsLoadLayout:
                    title = "Load Layout";
                    break;
                case FXMenuItemKey.SettingsDefaultLayout:
                    title = "Load Default Layout";
                    break;
                case FXMenuItemKey.SettingsFont:
                    title = "Change Font";
                    break;
                case FXMenuItemKey.ViewPortfolioSummary:
                    image = ImageHelper.GetImage("Toolbar.PortfolioSummary.png");
                    title = "Portfolio Summary";
                    break;
                case FXMenuItemKey.ViewNews:
                    image = ImageHelper.GetImage("Toolbar.News.png");
                    title = "News";
                    break;
                case FXMenuItemKey.ViewProductFact:
                    image = ImageHelper.GetImage("Toolbar.ProductFact.png");
                    title = "Product Facts";
                    break;
                case FXMenuItemKey.ViewAnnouncement:
                    image = ImageHelper.GetImage("Toolbar.Announcement.png");
                    title = "Announcement";
                    break;
                case FXMenuItemKey.ViewDepreciated:
                    image = ImageHelper.GetImage("Toolbar.AlgoTrade.png");
                    title = "EA";
                    break;                
                case FXMenuItemKey.SettingsLayout:
                    title = "Layout";
                    break;
                case FXMenuItemKey.SettingsChangePassword:
                    title = "Change Password";
                    break;
                case FXMenuItemKey.SettingsChangeServicePin:
                    title = "Change Service Password";
                    break;
                case FXMenuItemKey.ViewOpenOrderConsolidate:
                    image = ImageHelper.GetImage("Toolbar.OutstandingOrders.png");
                    title = "Trades";
                    break;
                case FXMenuItemKey.ViewCloseOrderConsolidate:
                    image = ImageHelper.GetImage("Toolbar.HistoricalTradingLog.png");
                    title = "History";
                    break;
                case FXMenuItemKey.SettingsUpDownColor:
                    title = "Up/Down Color";
                    break;
                case FXMenuItemKey.SettingsUpDownColorGreenUp:
                    title = "Green Up/Red Down";
                    break;
                case FXMenuItemKey.SettingsUpDownColorRedUp:
                    title = "Red Up/Green Down";
                    break;
                case FXMenuItemKey.ViewNewsStory:
                    title = "News";
                    break;

                
                case FXMenuItemKey.MainForm:
                    // The platform name is read when the item is first built. Later changes to it
                    // are not picked up until ClearDictMenuItem drops the cached item.
                    title = ServerProperties.Instance.Platform;
                    uniqueWorkSpace = true;
                    break;


                case FXMenuItemKey.MarketOrderLimitOpenCombineTicket:
                    title = "Open Order";
                    break;

                case FXMenuItemKey.ViewAAT:
                    image = ImageHelper.GetImage("Toolbar.AlgoTrade.png");
                    title = "Algo Trade";
                    break;
                case FXMenuItemKey.ViewAATBuilder:
                    image = ImageHelper.GetImage("Toolbar.AlgoTrade.png");
                    title = "Algo Builder";
                    break;
                case FXMenuItemKey.ViewAATExecutor:
                    image = ImageHelper.GetImage("Toolbar.AlgoExecutor.png");
                    title = "Algo Executor";
                    break;
                case FXMenuItemKey.ViewAATSignal:
                    title = "Algo Trade Signal";
                    break;
                case FXMenuItemKey.ViewPipCalculator:
                    title = "Pip Calculator";
                    break;

                case FXMenuItemKey.SettingsShowToolbar:
                    title = "Show Toolbar";
                    break;

                case FXMenuItemKey.ViewOpenOrderOutstanding:
                    title = "CFD Order";
                    break;

                case FXMenuItemKey.ViewOpenOrderDNT:
                    title = "PRI";
                    break;

                case FXMenuItemKey.ViewCloseOrderHistorical:
                    title = "CFD Order";
                    break;

                case FXMenuItemKey.ViewCloseOrderDNT:
                    title = "PRI";
                    break;

                case FXMenuItemKey.HelpAbout:
                    title = "About";
                    break;

                case FXMenuItemKey.ViewOpenOrderGenOption:
                    title = "Option";
                    break;

                case FXMenuItemKey.ViewCloseOrderGenOption:
                    title = "Option";
                    break;

                case FXMenuItemKey.SettingsOneClickTrade:
                    title = "One Click Trade";
                    break;

                case FXMenuItemKey.SettingsOneClickTradeOn:
                    title = "On";
                    break;

                case FXMenuItemKey.SettingsOneClickTradeOff:
                    title = "Off";
                    break;

                case FXMenuItemKey.SettingsShowReplyDialog:
                    title = "Show Reply Dialog";
                    break;
                case FXMenuItemKey.SettingsShowReplyDialogAll:
                    title = "Show All Reply";
                    break;
                case FXMenuItemKey.SettingsShowReplyDialogFailOnly:
                    title = "Don't Show Successful Reply";
                    break;
                case FXMenuItemKey.SettingsShowReplyDialogNone:
                    title = "Don't Show All Reply";
                    break;

                case FXMenuItemKey.ConnectionSwitchAccount:
                    title = "Switch Account";
                    image = ImageHelper.GetImage("Toolbar.SwitchAccount.png");
                    break;

                case FXMenuItemKey.SettingsSMSNotification:
                    title = "SMS Notification";
                    break;

                case FXMenuItemKey.SettingsPreferences:
                    title = "Preferences";
                    break;

                case FXMenuItemKey.SettingsSaveLayoutAs:
                    title = "Save Layout As";
                    break;
                case FXMenuItemKey.SettingsSaveLayoutWhenExit:
                    title = "Save Layout On Exit";
                    break;
                case FXMenuItemKey.SettingsLayout1:
                    title = "Layout 1";
                    break;
                case FXMenuItemKey.SettingsLayout2:
                    title = "Layout 2";
                    break;
                case FXMenuItemKey.SettingsLayout3:
                    title = "Layout 3";
                    break;
                case FXMenuItemKey.ShortCutLayout:
                    title = "Layout";
                    image = ImageHelper.GetImage("Toolbar.Layout.png");
                    break;
            }

            // The preference type comes from GetPreferenceType, so it can never be null here.
            ret = CreateMenuItem(key, image, title, GetPreferenceType(key), uniqueWorkSpace);
            // Add is reached only after TryGetValue missed, so the key is not yet in the cache at
            // this point.
            dictMenuItem.Add(key, ret);

            return ret;
        }

        public static FXMenuItem CreateMenuItem(FXMenuItemKey key, Image image, string text, Type prefType, bool uniqueWorkSpace)
        {
            // text is passed to both string parameters of the FXMenuItem constructor, and
            // UniqueWorkSpace is set through the object initializer.
            return new FXMenuItem(key, image, text, text, prefType){ UniqueWorkSpace = uniqueWorkSpace };
        }

        public static void UpdateMenuLanguage() 
        {
            // Only items currently in the cache are refreshed. Items handed out before a
            // ClearDictMenuItem call are not reached.
            foreach (FXMenuItem item in dictMenuItem.Values)
            {
                item.UpdateTitle();
            }
        }

        /// <summary>
        /// Places the form horizontally centred over parent and one third of the way down, then
        /// shows it without blocking, owned by parent.
        /// </summary>
        public static void ShowFormCenterParent(Form formToShow, Form parent)
        {
            formToShow.StartPosition = FormStartPosition.Manual;
            // Integer division is used, and each coordinate is clamped at 0. Example: parent at
            // (100, 50) sized 800x600 and a form sized 400x300 give X = 100 + (800 - 400) / 2 =
            // 300 and Y = 50 + (600 - 300) / 3 = 150. If the form is wider than the parent and the
            // parent sits near X = 0, the negative result is clamped to 0.
            formToShow.Location = new Point(Math.Max(0, parent.Location.X + (parent.Width - formToShow.Width) / 2), Math.Max(0, parent.Location.Y + (parent.Height - formToShow.Height) / 3));
            formToShow.Show(parent);
        }

        /// <summary>
        /// Uses the same placement as ShowFormCenterParent but shows the form modally, and returns
        /// the result the dialog closes with.
        /// </summary>
        public static DialogResult ShowDialogFormCenterParent(Form formToShow, Form parent)
        {
            formToShow.StartPosition = FormStartPosition.Manual;
            formToShow.Location = new Point(Math.Max(0, parent.Location.X + (parent.Width - formToShow.Width) / 2), Math.Max(0, parent.Location.Y + (parent.Height - formToShow.Height) / 3));
            return formToShow.ShowDialog(parent);
        }

        public static void ClearDictMenuItem()
        {
            // After this, the next GetMenuItem call for a key builds a new instance. Items
            // returned earlier are no longer refreshed by UpdateMenuLanguage.
            dictMenuItem.Clear();
        }

        public static void ShowDefaultBrowser(string sURL, Form parent)
        {
            bool isWebLink = sURL.StartsWith("http://") || sURL.StartsWith("https://");

            // Each fallback below runs only while success is still false, so the first method that
            // works stops the chain.
            bool success = false;

            //try opening in default browser
            try
            {
                // Hands the URL straight to Process.Start. Any exception is logged and leads on to
                // the explorer.exe attempt.
                Process.Start(sURL);
                success = true;
            }
            catch (Exception e)
            {
                success = false;
                Logger.Log(EventLogLevel.INFO, "Failed to open default browser, trying to open in internet explorer\n" + sURL, e);
            }

            //si tiada default browser, try open in explorer
            if (!success)
            {
                try
                {
                    // Runs explorer.exe with the URL as its argument. This step is tried for any
                    // string, web link or not.
                    Process.Start(new ProcessStartInfo("explorer.exe", sURL));
                    success = true;
                }
                catch (Exception e)
                {
                    success = false;
                    Logger.Log(EventLogLevel.INFO, "Failed to open in explorer, trying to open in browser form (if is web link)\n" + sURL, e);
                }
            }

            //try opening in iFXForm, only applicable for web link
            if (isWebLink && !success)
            {
                try
                {
                    // A maximized FXBaseForm with a docked WebBrowser is tried only for web links.
                    // Success here means the form was created and shown, not that the page loaded.
                    FXBaseForm form = new FXBaseForm();
                    form.WindowState = FormWindowState.Maximized;
                    WebBrowser browser = new WebBrowser();
                    browser.Dock = DockStyle.Fill;
                    form.Controls.Add(browser);
                    browser.Navigate(sURL);
                    form.Show();
                    success = true;
                }
                catch (Exception e)
                {
                    success = false;
                    Logger.Log(EventLogLevel.INFO, "Failed to open in browser form\n" + sURL, e);
                }
            }

            //copy to clipboard message
            if (!success)
            {
                // Reached only when every attempt failed, or when the URL is not a web link and
                // both Process.Start attempts failed. The dialog shows the URL so the user can
                // open it by hand.
                FXBaseMessageBox msg = MessageBoxHelper.GetMessageBox(RS.T("Please copy the URL to your web browser\n" + sURL), RS.T("Error"), MessageBoxIcon.Error, parent);
                List<FXBaseButton> list = new List<FXBaseButton>();

                FXConfirmButton confirmButton;

                FXGeneralButton generalButton;

                confirmButton = new FXConfirmButton
                {
                    AutoSize = true,
                    Text = RS.T("Copy To Clipboard")
                };
                // The copy button puts the URL on the clipboard. It sets no DialogResult of its
                // own.
                confirmButton.Click += new EventHandler((sender, e) =>
                {
                    Clipboard.SetText(sURL);
                });
                list.Add(confirmButton);

                generalButton = new FXGeneralButton
                {
                    AutoSize = true,
                    DialogResult = DialogResult.Cancel,
                    Text = RS.T("Cancel")
                };

                if (generalButton != null)
                {
                    // The cancel button closes the message box explicitly, as well as carrying
                    // DialogResult.Cancel.
                    generalButton.Click += new EventHandler((sender, e) =>
                    {
                        msg.Close();
                    });
                }

                list.Add(generalButton);

                msg.SetCustomButtons(list);
                // Shown modally over parent, so this method returns only after the user closes the
                // dialog.
                msg.ShowDialog(parent);
            }
        }

        /// <summary>
        /// Returns true as soon as one open FXAlgoExecutorForm reports that it is executing. It
        /// returns false when no such form is open or none of them is executing.
        /// </summary>
        public static bool IsAlgoExecuting()
        {
            bool isAlgoExecuting = false;

            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FXAlgoExecutorForm && ((FXAlgoExecutorForm)frm).IsAlgoExecuting())
                {
                    isAlgoExecuting = true;
                    break;
                }
            }

            return isAlgoExecuting;
        }

        /// <summary>
        /// Returns -1 when quote tabs are not supported or no FXQuoteTabFormV2 is open. Otherwise
        /// it returns the index reported by the first such form found in Application.OpenForms.
        /// </summary>
        public static int GetWatchingQuoteTab()
        {
            int tabIndex = -1;

            if (!FEModule.FEControlManager.IsSupportQuoteTab())
            {
                return tabIndex;
            }

            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FXQuoteTabFormV2)
                {
                    // The loop stops at the first tab form, so when several are open the later
                    // ones are never asked.
                    tabIndex = ((FXQuoteTabFormV2)frm).WatchingQuoteType();
                    break;
                }
            }

            return tabIndex;
        }

        public static bool IsWatchingQuoteTabFullList()
        {
            // Returns true only when the tab form reports 0. Both -1 cases from
            // GetWatchingQuoteTab give false.
            return GetWatchingQuoteTab() == 0;
        }

        /// <summary>
        /// Does nothing when quote tabs are not supported.
        /// </summary>
        public static void RequestCustomQuote()
        {
            if (FEModule.FEControlManager.IsSupportQuoteTab())
            {
                // For an agent user, the products kept are those with an empty client code; for
                // anyone else, those whose client code equals the user's own code. The kept
                // products are then reduced to their sQSDescription strings, in their original
                // order.
                List<string> customQuoteList = FEModule.FEControlManager.GetProductParamList().Where(p => p.sClientCode == (FEModule.FEControlManager.UserInfo.bAgent ? "" : FEModule.FEControlManager.UserInfo.sUserCode)).ToList().Select(p => p.sQSDescription).ToList();
                // The description list is passed to QSManager along with the fixed arguments 0 and
                // true. An empty list is passed on as is.
                FEModule.FEControlManager.QSManager.SetQuoteExtraProduct(customQuoteList, 0, true);
            }
        }
    }
}
