/*
 * Keeps main-window, font and quote-board settings as string values in the inherited preference
 * store, with one typed property per setting. Each getter parses the stored text and falls back to
 * a fixed default, a server property or another setting when the key is missing. Each setter
 * writes the value's text form back. The font is stored as one "family,size,stylecode" string:
 * RecordDefaultFontPref writes it and saves to file at once, and LoadDefaultFont reads it back,
 * trying the last login's stored font when this store has none.
 */
using belriNo;
using jaldaNia;
using System;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Main
{
    public class FXMainWindowPref : Lanvibex.Preference.FEPreference
    {
        public bool IsMaxWindowState
        {
            get
            {
                // A missing key gives true, so the window opens maximized by default;
                // value.ToString() writes "True" or "False", which bool.Parse reads back.
                string prefValue = GetPreference("IsMaxWindowState");
                if (prefValue == null)
                    return true;
                return bool.Parse(prefValue);
            }
            set { SetPreference("IsMaxWindowState", value.ToString()); }
        }

        public bool IsGreenUp
        {
            get
            {
                // A locally stored value wins; otherwise the server property decides.
                string prefValue = GetPreference("IsGreenUp");
                if (prefValue != null)
                    return bool.Parse(prefValue);
                else
                    return ServerProperties.Instance.IsGreenUp;
            }
            set { SetPreference("IsGreenUp", value.ToString()); }
        }

        public bool IsShowToolbar
        {
            get
            {
                string prefValue = GetPreference("IsShowToolbar");
                if (prefValue == null)
                    return true;
                return bool.Parse(prefValue);
            }
            set { SetPreference("IsShowToolbar", value.ToString()); }
        }

        public float DefaultFontSize
        {
            get
            {
                // The server size is used only when positive, so a zero or negative server value
                // gives 8.0.
                if (ServerProperties.Instance.DefaultFontSize > 0)
                    return ServerProperties.Instance.DefaultFontSize;
                return 8.0f;
            }
        }

        /// <summary>
        /// SetFirstTimeDefaultFont sets this in memory only; the font is stored by
        /// RecordDefaultFontPref.
        /// </summary>
        public System.Drawing.Font DefaultFont 
        { 
            get; set; 
        }

        /// <summary>
        /// Encodes the font and saves all preferences to file straight away, for example Arial 9.75
        /// Bold becomes "Arial,9.75,1".
        /// </summary>
        public void RecordDefaultFontPref(System.Drawing.Font currentFontPref) 
        {
            Int16 i_fontStyle;
            // Each branch compares the whole flag value, so any style combination other than
            // Bold|Italic, such as Bold|Underline, gets code -1, which LoadDefaultFont reads back
            // as Regular.
            if (currentFontPref.Style == System.Drawing.FontStyle.Regular)
            {
                i_fontStyle = 0;
            }
            else if (currentFontPref.Style == System.Drawing.FontStyle.Bold)
            {
                i_fontStyle = 1;
            }
            else if (currentFontPref.Style == System.Drawing.FontStyle.Italic)
            {
                i_fontStyle = 2;
            }
            else if (currentFontPref.Style == System.Drawing.FontStyle.Strikeout)
            {
                i_fontStyle = 3;
            }
            else if (currentFontPref.Style == System.Drawing.FontStyle.Underline)
            {
                i_fontStyle = 4;
            }
            else if (currentFontPref.Style == (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
            {
                i_fontStyle = 5;
            }
            else
            {
                i_fontStyle = -1;
            }

            // Invariant culture keeps the decimal point as ".", so "9.75" never becomes "9,75"
            // under a locale that uses a comma; that would add a fourth comma-separated field and
            // fail the length check in LoadDefaultFont.
            string strPref = currentFontPref.FontFamily.Name + "," + currentFontPref.Size.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + i_fontStyle;
            base.SetPreference("Font", strPref);
            Lanvibex.Preference.FEPreferenceManager.Instance.SavePreferencesToFile();
        }

        /// <summary>
        /// Acts only when GetPreferenceKeyValueIgnoreClient finds no "Font" entry at all; otherwise
        /// DefaultFont is left unchanged.
        /// </summary>
        public void SetFirstTimeDefaultFont() 
        {
            //Check if Font Preferences exist
            if (GetPreferenceKeyValueIgnoreClient("Font").Count <= 0)
            {
                //prefer last login to avoid overwrite server default
                DefaultFont = LoadDefaultFont(); 
            }
        }

        public System.Drawing.Font LoadDefaultFont() 
        {
            string strPref = GetPreference("Font");

            if (strPref == null)
            {

                //try from last login
                Login.FXLoginPref lastLoginPref = (Login.FXLoginPref)Lanvibex.Preference.FEPreferenceManager.Instance.GetPanelPreferences(1.ToString(), false);
                if (lastLoginPref != null)
                {
                    strPref = GetPreferenceByClient(lastLoginPref.LoginID, "Font");
                }

            }

            if (strPref != null)
            {
                // Only a value that splits into exactly three parts is used; any other count falls
                // through to the built-in default font.
                string[] arrFontPref = strPref.Split(',');

                if (arrFontPref.Length == 3)
                {
                    System.Drawing.FontStyle fontStyle;
                    // Unknown style codes, including the -1 written for unlisted combinations, map
                    // to Regular; non-numeric text makes Int16.Parse throw.
                    switch (Int16.Parse(arrFontPref[2]))
                    {
                        case 0: fontStyle = System.Drawing.FontStyle.Regular; break;
                        case 1: fontStyle = System.Drawing.FontStyle.Bold; break;
                        case 2: fontStyle = System.Drawing.FontStyle.Italic; break;
                        case 3: fontStyle = System.Drawing.FontStyle.Strikeout; break;
                        case 4: fontStyle = System.Drawing.FontStyle.Underline; break;
                        case 5: fontStyle = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic; break;
                        default: fontStyle = System.Drawing.FontStyle.Regular; break;
                    }
                    // The size is parsed with the invariant culture, matching how
                    // RecordDefaultFontPref wrote it.
                    return new System.Drawing.Font(arrFontPref[0], float.Parse(arrFontPref[1], System.Globalization.CultureInfo.InvariantCulture), fontStyle, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                }
            }

            // Used when no stored font is found or the stored value is malformed, for example
            // Microsoft Sans Serif at 8 points when the server gives no positive size.
            return new System.Drawing.Font("Microsoft Sans Serif", this.DefaultFontSize, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

        }

        #region QuoteBoard Preferences

        public bool IsOneClickTrade
        {
            get
            {
                string prefValue = GetPreference("IsOneClickTrade");
                // A missing key means one-click trading is off.
                return (prefValue != null && bool.Parse(prefValue));
            }
            set { SetPreference("IsOneClickTrade", value.ToString()); }
        }
        
        public Lanvibex.Preference.ShowReplyDialog ShowReplyDialog
        {
            get
            {
                string prefValue = GetPreference("ShowReplyDialog");
                // A missing key gives SHOW_ALL; the setter stores the enum's integer value.
                if (prefValue == null)
                    return Lanvibex.Preference.ShowReplyDialog.SHOW_ALL;
                else
                    return (Lanvibex.Preference.ShowReplyDialog)int.Parse(prefValue);
            }
            set { SetPreference("ShowReplyDialog", ((int)value).ToString()); }
        }

        public int DefaultLotSize
        {
            get
            {
                string prefValue = GetPreference("DefaultLotSize");
                if (prefValue == null)
                    return 0; //let object default value to be used
                else
                    return int.Parse(prefValue);
            }
            set { SetPreference("DefaultLotSize", value.ToString()); }
        }

        public int DefaultLimitOrderType
        {
            get
            {
                string prefValue = GetPreference("DefaultLimitOrderType");
                if (prefValue == null)
                    return ModelConst.FOREX_ORDER_TYPE_LIMIT_DAILY;
                else
                    return int.Parse(prefValue);
            }
            set { SetPreference("DefaultLimitOrderType", value.ToString()); }
        }

        public int DefaultMaxDevPip
        {
            get
            {
                string prefValue = GetPreference("DefaultMaxDevPip");
                if (prefValue == null)
                    return 0; //let object default value to be used
                else
                    return int.Parse(prefValue);
            }
            set { SetPreference("DefaultMaxDevPip", value.ToString()); }
        }

        public bool SaveLayoutWhenExit
        {
            get
            {
                string prefValue = GetPreference("SaveLayoutWhenExit");
                // A missing key means the layout is saved on exit.
                return (prefValue == null || bool.Parse(prefValue));
            }
            set { SetPreference("SaveLayoutWhenExit", value.ToString()); }
        }

        public LanvibexTheme Theme
        {
            get 
            { 
                string prefValue;
                // Reads and writes the inherited preferences dictionary directly instead of going
                // through GetPreference and SetPreference; a missing key gives Dark.
                if (preferences.TryGetValue("LanvibexTheme", out prefValue))
                    return (LanvibexTheme)int.Parse(prefValue);
                else
                    return LanvibexTheme.Dark;
            }
            // Stored as the enum's integer value, so the order of Dark and Light in LanvibexTheme
            // must not change.
            set { preferences["LanvibexTheme"] = ((int)value).ToString(); }
        }

        public zalviVo.Themes.FXChartStyle.StyleTheme ChartTheme
        {
            get
            {
                string prefValue;
                // Uses the preferences dictionary directly in the same way; a missing key gives
                // Light, and the value is stored as the enum's integer.
                if (preferences.TryGetValue("ChartTheme", out prefValue))
                    return (zalviVo.Themes.FXChartStyle.StyleTheme)int.Parse(prefValue);
                else
                    return zalviVo.Themes.FXChartStyle.StyleTheme.Light;
            }
            set { preferences["ChartTheme"] = ((int)value).ToString(); }
        }

        public Boolean AdvQuoteShowConfirm
        {
            get
            {
                // This property is stored under the key "AdvQuoteIsOneClickTrade"; a missing key
                // gives true.
                string prefValue = GetPreference("AdvQuoteIsOneClickTrade");
                return (prefValue == null || bool.Parse(prefValue));
            }
            set { SetPreference("AdvQuoteIsOneClickTrade", value.ToString()); }
        }

        public Lanvibex.Preference.ShowReplyDialog AdvQuoteShowReplyDialog
        {
            get
            {
                string prefValue = GetPreference("AdvQuoteShowReplyDialog");
                // With no value of its own, this takes the ShowReplyDialog setting, so a store
                // with neither key yields SHOW_ALL.
                if (prefValue == null)
                    return ShowReplyDialog;
                else
                    return (Lanvibex.Preference.ShowReplyDialog)int.Parse(prefValue);
            }
            set { SetPreference("AdvQuoteShowReplyDialog", ((int)value).ToString()); }
        }
        
        public int AdvQuoteDefaultExecutionType
        {
            get
            {
                string prefValue = GetPreference("AdvQuoteDefaultExecutionType");
                if (prefValue == null)
                    return 0; //None
                else
                    return int.Parse(prefValue);
            }
            set { SetPreference("AdvQuoteDefaultExecutionType", value.ToString()); }
        }

        #endregion

        public enum LanvibexTheme
        {
            Dark,
            Light
        }

        /// <summary>
        /// A missing key gives layout 0.
        /// </summary>
        public int CurrentLayout
        {
            get
            {
                string prefValue = GetPreference("CurrentLayout");
                if (prefValue == null)
                    return 0;
                else
                    return int.Parse(prefValue);
            }
            set { SetPreference("CurrentLayout", value.ToString()); }
        }

        /// <summary>
        /// The parameterless constructor passes null to the base; the other passes the given
        /// preference string through unchanged.
        /// </summary>
        public FXMainWindowPref() : base(null) { }

        public FXMainWindowPref(string prefString) : base(prefString) { }

    }
}
