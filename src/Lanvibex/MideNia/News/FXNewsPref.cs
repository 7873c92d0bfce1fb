using Lanvibex.Preference;

namespace Lanvibex.MideNia.News
{
    /// <summary>
    /// Preferences of the news window.
    /// </summary>
    public class FXNewsPref : FEPreference
    {
        public FXNewsPref() : base((string)null) { }

        public FXNewsPref(string prefString) : base(prefString) { }
    }
}
