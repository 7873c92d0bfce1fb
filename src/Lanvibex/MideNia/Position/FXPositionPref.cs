/*
 * Exposes boolean display options for a position view as typed properties over string preferences
 * read and written through GetPreference and SetPreference. Each flag is stored as bool.ToString()
 * under its own key and read back with bool.Parse. When a key has never been set, IsDetailed reads
 * as false and each IsShow flag returns its virtual Default property. All Default properties
 * return true here, and derived classes can override them.
 */
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Position
{
    public abstract class FXPositionPref : FXDapforPref
    {
        /// <summary>
        /// A missing key reads as false; a stored value goes through bool.Parse, which accepts
        /// "True" or "False" in any case and throws FormatException for anything else.
        /// </summary>
        public bool IsDetailed
        {
            get
            {
                string str = GetPreference("IsDetailed");
                return str != null && bool.Parse(str);
            }
            set
            {
                SetPreference("IsDetailed", value.ToString());
            }
        }
        /// <summary>
        /// An absent key falls back to DefaultShowOpenedOrder, so a subclass override applies until
        /// the flag is first set; after that the stored value always wins.
        /// </summary>
        public bool IsShowOpenedOrder
        {
            get
            {
                string str = GetPreference("isShowOpenedOrder");
                if (str != null)
                {
                    return bool.Parse(str);
                }
                return DefaultShowOpenedOrder;
            }
            set
            {
                SetPreference("isShowOpenedOrder", value.ToString());
            }
        }

        /// <summary>
        /// The stored key reads "OpenLimit" while the property reads "LimitOpen"; saved values are
        /// looked up by key, so changing the string would make existing saved settings fall back to
        /// the default.
        /// </summary>
        public bool IsShowLimitOpenOrder
        {
            get
            {
                string str = GetPreference("isShowOpenLimitOrder");
                if (str != null)
                {
                    return bool.Parse(str);
                }
                return DefaultShowLimitOpenOrder;
            }
            set
            {
                SetPreference("isShowOpenLimitOrder", value.ToString());
            }
        }

        public bool IsShowClosedOrder
        {
            get
            {
                string str = GetPreference("isShowClosedOrder");
                if (str != null)
                {
                    return bool.Parse(str);
                }
                return DefaultShowClosedOrder;
            }
            set
            {
                SetPreference("isShowClosedOrder", value.ToString());
            }
        }

        public bool IsShowLimitCloseOrder
        {
            get
            {
                string str = GetPreference("isShowLimitCloseOrder");
                if (str != null)
                {
                    return bool.Parse(str);
                }
                return DefaultShowLimitCloseOrder;
            }
            set
            {
                SetPreference("isShowLimitCloseOrder", value.ToString());
            }
        }

        public bool IsShowPendingOrder
        {
            get
            {
                string str = GetPreference("isShowPendingOrder");
                if (str != null)
                {
                    return bool.Parse(str);
                }

                return DefaultShowPendingOrder;
            }
            set
            {
                SetPreference("isShowPendingOrder", value.ToString());
            }
        }

        /// <summary>
        /// Overriding these changes only what is read for keys that were never set, never a value
        /// already stored.
        /// </summary>
        public virtual bool DefaultShowOpenedOrder
        {
            get { return true; }
        }

        public virtual bool DefaultShowLimitOpenOrder
        {
            get { return true; }
        }

        public virtual bool DefaultShowClosedOrder
        {
            get { return true; }
        }

        public virtual bool DefaultShowLimitCloseOrder
        {
            get { return true; }
        }

        public virtual bool DefaultShowPendingOrder
        {
            get { return true; }
        }

        public FXPositionPref() : base(null)
        {
        }

        public FXPositionPref(string prefString) : base(prefString)
        {
        }
    }
}
