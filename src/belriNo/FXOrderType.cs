/*
 * Defines order types both as integer constants and as shared instances with display text, and
 * maps a code to its instance. The constants TYPE_MARKET_AUTO_ACCEPT through TYPE_OPTION_ORDER
 * carry the same numbers 1 to 8 as the instances, so they can be used where a compile-time
 * constant is needed, such as switch cases.
 */
namespace belriNo
{
    public class FXOrderType
    {
        public const int TYPE_MARKET_AUTO_ACCEPT = 1;
        public const int TYPE_MARKET_DEALER_ACCEPT = 2;
        public const int TYPE_LIMIT_DAILY = 3;
        public const int TYPE_LIMIT_GTF = 4;
        public const int TYPE_LIMIT_GTC = 5;
        public const int TYPE_LIMIT_MOC = 6;
        public const int TYPE_LIMIT_TOA = 7;

        public const int TYPE_OPTION_ORDER = 8;

        /// <summary>
        /// Keep each instance's code equal to its matching TYPE_ constant; nothing in the code ties
        /// the two together.
        /// </summary>
        public static readonly FXOrderType MARKET_AUTO = new FXOrderType(1, "Auto Accept");
        public static readonly FXOrderType DEALER_ACCEPT = new FXOrderType(2, "Dealer Accept");
        public static readonly FXOrderType LIMIT_DAILY = new FXOrderType(3, "Limit Daily");
        public static readonly FXOrderType LIMIT_GTF = new FXOrderType(4, "Limit GTF");
        public static readonly FXOrderType LIMIT_GTC = new FXOrderType(5, "Limit GTC");
        public static readonly FXOrderType LIMIT_MOC = new FXOrderType(6, "Limit MOC");
        public static readonly FXOrderType LIMIT_TIME_ORDER = new FXOrderType(7, "Limit Time Order");
        public static readonly FXOrderType OPTION = new FXOrderType(8, "Option Order");

        private int _type;
        private string _desc;

        private FXOrderType(int nType, string sDesc)
        {
            this.nType = nType;
            this.sDesc = sDesc;
        }

        public int nType
        {
            get { return _type; }
            set { _type = value; }
        }

        public string sDesc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        public override string ToString()
        {
            return _desc;
        }

        public override int GetHashCode()
        {
            return _type;
        }

        /// <summary>
        /// Compares against each instance's current nType in turn; the codes are distinct, so the
        /// order of the checks does not change the result.
        /// </summary>
        public static FXOrderType GetOrderType(int nType)
        {
            // Unlike the status lookups, an unmatched code such as 0 or 9 returns null rather than
            // a fallback instance, so callers must check for null.
            if (nType == MARKET_AUTO.nType)
                return MARKET_AUTO;
            else if (nType == LIMIT_GTF.nType)
                return LIMIT_GTF;
            else if (nType == LIMIT_GTC.nType)
                return LIMIT_GTC;
            else if (nType == LIMIT_TIME_ORDER.nType)
                return LIMIT_TIME_ORDER;
            else if (nType == DEALER_ACCEPT.nType)
                return DEALER_ACCEPT;
            else if (nType == OPTION.nType)
                return OPTION;
            else if (nType == LIMIT_DAILY.nType)
                return LIMIT_DAILY;
            else if (nType == LIMIT_MOC.nType)
                return LIMIT_MOC;
            else
                return null;
        }
    }
}
