using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using belriNo;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.Preference;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Main
{
    /// <summary>
    /// The user's settings of the main preference: the language, up/down colours, the order
    /// defaults (lot size, limit order type, maximum deviation) and when order replies show.
    /// </summary>
    public class FXPreferenceFormV2 : FXBaseForm
    {
        /// <summary>
        /// The order of this array is the order of the limit type list; Save maps the chosen index
        /// back with LIMIT_TYPES[SelectedIndex], so the list items must follow it.
        /// </summary>
        private static readonly int[] LIMIT_TYPES = { FXOrderType.TYPE_LIMIT_DAILY, FXOrderType.TYPE_LIMIT_GTC };

        private readonly ComboBox cboLanguage = new ComboBox();
        private readonly CheckBox chkGreenUp = new CheckBox();
        private readonly NumericUpDown numLotSize = new NumericUpDown();
        private readonly ComboBox cboLimitType = new ComboBox();
        private readonly NumericUpDown numMaxDev = new NumericUpDown();
        private readonly ComboBox cboShowReply = new ComboBox();
        private readonly FXConfirmButton btnSave = new FXConfirmButton();
        private readonly List<string> languageCodes = new List<string>();

        public FXPreferenceFormV2()
        {
            Text = RS.T("Preferences");
            ClientSize = new Size(380, 280);
            FXMainWindowPref pref = FEPreferenceManager.MainPreference();

            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(10) };
            foreach (ComboBox box in new[] { cboLanguage, cboLimitType, cboShowReply })
            {
                box.DropDownStyle = ComboBoxStyle.DropDownList;
                box.Width = 180;
            }
            // With no language list from the server, English is the only choice.
            languageCodes.AddRange(ServerProperties.Instance.AvailableLanguageCodes ?? new[] { RS.ENGLISH });
            cboLanguage.Items.AddRange(languageCodes.Select(code => (object)Login.FXLoginForm.LanguageName(code)).ToArray());
            // IndexOf gives -1 when the current language is not offered, which leaves the list
            // with no selection; Save then keeps the language as it is.
            cboLanguage.SelectedIndex = languageCodes.IndexOf(RS.Instance.LanguageCode);
            chkGreenUp.Text = RS.T("Green Up/Red Down");
            chkGreenUp.AutoSize = true;
            chkGreenUp.Checked = pref.IsGreenUp;
            numLotSize.Maximum = 1000;
            // Capped at Maximum, because a Value above it throws.
            numLotSize.Value = Math.Min(numLotSize.Maximum, pref.DefaultLotSize);
            cboLimitType.Items.AddRange(LIMIT_TYPES.Select(t => (object)RS.T(FXOrderType.GetOrderType(t).sDesc)).ToArray());
            // A stored type that is not in LIMIT_TYPES shows as the first entry, and is saved as
            // that entry.
            cboLimitType.SelectedIndex = Math.Max(0, Array.IndexOf(LIMIT_TYPES, pref.DefaultLimitOrderType));
            numMaxDev.Maximum = 1000;
            numMaxDev.Value = Math.Min(numMaxDev.Maximum, pref.DefaultMaxDevPip);
            cboShowReply.Items.AddRange(new object[] { RS.T("Show All Reply"), RS.T("Don't Show Successful Reply"), RS.T("Don't Show All Reply") });
            // The three items must stay in the order of the ShowReplyDialog values, since the
            // index and the enum are cast both ways here and in Save.
            cboShowReply.SelectedIndex = (int)pref.ShowReplyDialog;

            AddRow(panel, "Language", cboLanguage);
            AddRow(panel, "Up/Down Color", chkGreenUp);
            AddRow(panel, "Default Lot Size", numLotSize);
            AddRow(panel, "Default Limit Type", cboLimitType);
            AddRow(panel, "Max Deviation (pips)", numMaxDev);
            AddRow(panel, "Show Reply Dialog", cboShowReply);
            btnSave.Text = RS.T("Save");
            btnSave.AutoSize = true;
            btnSave.Click += (sender, e) => Save();
            // The empty label fills the first column, so the Save button lines up with the inputs
            // in the second.
            panel.Controls.Add(new Label());
            panel.Controls.Add(btnSave);
            Controls.Add(panel);
        }

        private static void AddRow(TableLayoutPanel panel, string title, Control control)
        {
            panel.Controls.Add(new FXLabel { Text = RS.T(title), AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            panel.Controls.Add(control);
        }

        /// <summary>
        /// Keeps the settings in the main preference and writes the preference file; a new
        /// language translates the main window at once.
        /// </summary>
        public void Save()
        {
            FXMainWindowPref pref = FEPreferenceManager.MainPreference();
            pref.IsGreenUp = chkGreenUp.Checked;
            pref.DefaultLotSize = (int)numLotSize.Value;
            pref.DefaultLimitOrderType = LIMIT_TYPES[cboLimitType.SelectedIndex];
            pref.DefaultMaxDevPip = (int)numMaxDev.Value;
            pref.ShowReplyDialog = (ShowReplyDialog)cboShowReply.SelectedIndex;
            // The file is written before the language changes, so a failing language change cannot
            // lose the other settings.
            FEPreferenceManager.Instance.SavePreferencesToFile();

            // No selection (-1) gives null, which leaves the language unchanged.
            string language = cboLanguage.SelectedIndex < 0 ? null : languageCodes[cboLanguage.SelectedIndex];
            if (language != null && language != RS.Instance.LanguageCode)
            {
                // With a main window open, its ChangeLanguage sets the code and translates the
                // menu and open windows; without one, only the code is set.
                if (Program.MainForm != null)
                {
                    Program.MainForm.ChangeLanguage(language);
                }
                else
                {
                    RS.Instance.LanguageCode = language;
                }
            }
            Close();
        }
    }
}
