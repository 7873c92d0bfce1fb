using System;
using System.Collections.Generic;
using System.Text;
using velveVan.FEModule;

namespace Lanvibex.Preference
{
    /// <summary>
    /// Key/value preferences of one panel. GetPreference and SetPreference keep a value per
    /// logged-in client; the preferences dictionary holds the stored keys as they are, so values
    /// written to it directly are shared by all clients. Saved as text by StringValue and read
    /// back by the (string) constructor, in the form "key%=%value%;%key%=%value%;%".
    /// </summary>
    public class FEPreference
    {
        private const string PREF_SEPERATOR = "%;%";
        private const string PREF_VALUE_SEPERATOR = "%=%";
        private const string CLIENT_KEY_SEPERATOR = "%@%";

        protected Dictionary<string, string> preferences = new Dictionary<string, string>();

        public FEPreference()
        {
        }

        /// <summary>
        /// prefString is the text StringValue wrote; null gives an empty preference.
        /// </summary>
        public FEPreference(string prefString)
        {
            if (prefString == null)
            {
                return;
            }

            foreach (string sKeyValuePair in prefString.Split(new string[] { PREF_SEPERATOR }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] arrKeyValue = sKeyValuePair.Split(new string[] { PREF_VALUE_SEPERATOR }, StringSplitOptions.None);
                if (arrKeyValue.Length >= 2)
                {
                    preferences[arrKeyValue[0]] = arrKeyValue[1];
                }
            }
        }

        /// <summary>
        /// The client whose values GetPreference and SetPreference use: the logged-in user, or ""
        /// before a login.
        /// </summary>
        protected virtual string CurrentClient
        {
            get
            {
                belriNo.FXUserInfo user = FEModule.User;
                return (user == null || user.sLoginID == null) ? "" : user.sLoginID;
            }
        }

        private static string ClientKey(string client, string key)
        {
            return client + CLIENT_KEY_SEPERATOR + key;
        }

        /// <summary>
        /// The current client's value, or null when none is stored.
        /// </summary>
        public string GetPreference(string key)
        {
            return GetPreferenceByClient(CurrentClient, key);
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        public void SetPreference(string key, string value)
        {
            lock (preferences)
            {
                if (value == null)
                {
                    preferences.Remove(ClientKey(CurrentClient, key));
                }
                else
                {
                    preferences[ClientKey(CurrentClient, key)] = value;
                }
            }
        }

        public string GetPreferenceByClient(string client, string key)
        {
            string value;
            lock (preferences)
            {
                if (preferences.TryGetValue(ClientKey(client ?? "", key), out value))
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// The values stored under key for every client, by client.
        /// </summary>
        public Dictionary<string, string> GetPreferenceKeyValueIgnoreClient(string key)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            string suffix = CLIENT_KEY_SEPERATOR + key;
            lock (preferences)
            {
                foreach (KeyValuePair<string, string> kv in preferences)
                {
                    if (kv.Key.EndsWith(suffix, StringComparison.Ordinal) && kv.Key.IndexOf(CLIENT_KEY_SEPERATOR, StringComparison.Ordinal) == kv.Key.Length - suffix.Length)
                    {
                        result[kv.Key.Substring(0, kv.Key.Length - suffix.Length)] = kv.Value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Whether the panel's floating window was left minimised.
        /// </summary>
        public bool IsMinimized
        {
            get
            {
                string prefValue = GetPreference("IsMinimized");
                return prefValue != null && bool.Parse(prefValue);
            }
            set { SetPreference("IsMinimized", value.ToString()); }
        }

        /// <summary>
        /// Text form of this preference, which the (string) constructor reads back.
        /// </summary>
        public string StringValue()
        {
            StringBuilder result = new StringBuilder();
            lock (preferences)
            {
                foreach (KeyValuePair<string, string> kv in preferences)
                {
                    result.Append(kv.Key).Append(PREF_VALUE_SEPERATOR).Append(kv.Value).Append(PREF_SEPERATOR);
                }
            }
            return result.ToString();
        }
    }
}
