using Lanvibex.Preference;

namespace Lanvibex.MideNia.Login
{
    /// <summary>
    /// Preferences of the login window: the last login ID, kept for every client alike.
    /// </summary>
    public class FXLoginPref : FEPreference
    {
        public string LoginID
        {
            get
            {
                string value;
                return preferences.TryGetValue("LoginID", out value) ? value : null;
            }
            set { preferences["LoginID"] = value; }
        }

        public FXLoginPref() : base((string)null) { }

        public FXLoginPref(string prefString) : base(prefString) { }
    }
}
