/*
 * Keeps the last announcement ID as a named preference through the base class's get and set calls,
 * optionally seeded from a preference string.
 */
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Announcement {
    public class FXAnnouncementPref : FEPreference {

        #region Instance Variables
        #endregion 

        #region Properties

        public string LastAnnouncementID {
            get {
                return this.GetPreference("LastAnnouncementID");
            }

            set {
                this.SetPreference("LastAnnouncementID", value);
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// The cast makes null bind to the base constructor taking a string.
        /// </summary>
        public FXAnnouncementPref() : base((string)null)
        { }

        public FXAnnouncementPref(string prefString) : base(prefString)
        { }
        #endregion 

    }
}
