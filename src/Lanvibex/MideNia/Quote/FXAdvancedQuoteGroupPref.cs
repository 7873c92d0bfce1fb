using System;
using System.Collections.Generic;
using System.Linq;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Quote
{
    /// <summary>
    /// Defines the preferences for Advanced quote viewer.
    /// </summary>
    public class FXAdvancedQuoteGroupPref : FEPreference
    {
        /// <summary>
        /// Stored as one string joined with "%,%", so a quote containing "%,%" would split into two
        /// entries on read. Setting an empty list stores an empty string, which reads back as a
        /// list holding one empty entry.
        /// </summary>
        public List<String> AdvQuoteList
        {
            set
            {
                string strQuotes = string.Join<string>("%,%", value);
                this.SetPreference("AdvQuoteList", strQuotes);
            }
            get
            {
                string strPrefQuote = this.GetPreference("AdvQuoteList");
                if (strPrefQuote != null)
                {
                    // StringSplitOptions.None keeps empty entries, so the list round-trips with
                    // the same count it was saved with.
                    return strPrefQuote.Split(new string[] { "%,%" }, StringSplitOptions.None).ToList();
                }
                else
                    return new List<string>();
            }
        }

        public FXAdvancedQuoteGroupPref()
            : base((string)null) { }

        public FXAdvancedQuoteGroupPref(string prefString) : base(prefString)
        {}    


        /// <summary>
        /// Decide whether to show or not a confirmation dialog box when user wants to trade live. TRUE user will see confirmation, FALSE no confirmation.
        /// </summary>
        public bool ShowConfirm
        {
            // The key name is "IsOneClickTrade" although the value means show confirmation;
            // existing saved settings rely on this key.
            set { this.SetPreference("IsOneClickTrade", value.ToString()); }
            get
            {
                string strIsOneClickTrade = this.GetPreference("IsOneClickTrade");
                // Unset defaults to true, so live trades ask for confirmation until the user turns
                // it off.
                return ((strIsOneClickTrade == null) ? true : bool.Parse(strIsOneClickTrade));
            }
        }

        /// <summary>
        /// Defines when the reply dialog is shown. Falls back to the main preference when not set.
        /// </summary>
        public ShowReplyDialog ShowReplyDialog
        {
            // Saved as the enum's integer value, so reordering ShowReplyDialog members changes
            // what stored settings mean.
            set { this.SetPreference("ShowReplyDialog", ((int)value).ToString()); }
            get
            {
                string strIsOneClickTrade = this.GetPreference("ShowReplyDialog");
                // Unset falls back to the main preference each time it is read, so later changes
                // there still apply.
                return ((strIsOneClickTrade == null) ? FEPreferenceManager.MainPreference().ShowReplyDialog : (ShowReplyDialog)int.Parse(strIsOneClickTrade));
            }
        }
        /// <summary>
        /// Defines what type of order to be selected from the execution type dropdown
        /// </summary>
        public int DefaultExecutionType
        {
            set { this.SetPreference("DefaultExecutionType", value.ToString()); }
            get
            {
                string default_execution_type = this.GetPreference("DefaultExecutionType");
                // Unset defaults to 0, the first entry in the execution type dropdown.
                return ((default_execution_type == null) ? 0 : int.Parse(default_execution_type));
            }
        }
    }
}
