/*
 * Represents order close statuses as a fixed set of shared instances, each pairing an integer code
 * with a display text. GetCloseStatusType turns a stored code back into one of those instances and
 * falls back to UNKNOWN for any code it does not list. Because lookups hand back the static fields
 * themselves, the same code always yields the same object. Callers should compare statuses by
 * nType rather than by text, since several statuses share a description.
 */
namespace belriNo
{
    public class FXOrderCloseStatusType
    {
        /// <summary>
        /// Codes are not contiguous. 1 to 11 and 19 sit beside 150, 151, 420 and 430, so a code
        /// cannot be used as an array index.
        /// </summary>
        public static readonly FXOrderCloseStatusType ACTIVE = new FXOrderCloseStatusType(1, "Active");
        public static readonly FXOrderCloseStatusType DONE = new FXOrderCloseStatusType(2, "Done");
        public static readonly FXOrderCloseStatusType CANCELLED = new FXOrderCloseStatusType(3, "Cancelled");
        public static readonly FXOrderCloseStatusType DEALER_PENDING = new FXOrderCloseStatusType(4, "Dealer Pending");
        public static readonly FXOrderCloseStatusType REQUOTE = new FXOrderCloseStatusType(5, "Requote");
        public static readonly FXOrderCloseStatusType CLIENT_PENDING = new FXOrderCloseStatusType(6, "Client Pending");
        public static readonly FXOrderCloseStatusType REJECT = new FXOrderCloseStatusType(7, "Rejected");
        public static readonly FXOrderCloseStatusType CANCELLING = new FXOrderCloseStatusType(8, "Cancelling");
        public static readonly FXOrderCloseStatusType TIMEOUT = new FXOrderCloseStatusType(9, "Timeout");
        public static readonly FXOrderCloseStatusType UNDONE = new FXOrderCloseStatusType(10, "Undone");
        public static readonly FXOrderCloseStatusType PROCESSING = new FXOrderCloseStatusType(11, "Processing");
        /// <summary>
        /// PROCESSING (11), BML_PROCESSING (19) and DELAY_PENDING (150) all print "Processing".
        /// ToString alone cannot tell them apart, but nType can.
        /// </summary>
        public static readonly FXOrderCloseStatusType BML_PROCESSING = new FXOrderCloseStatusType(19, "Processing");
        public static readonly FXOrderCloseStatusType INSUFFICIENT_EM_CANCELLED = new FXOrderCloseStatusType(420, "Insufficient EM, Cancelled");
        public static readonly FXOrderCloseStatusType DEALER_HOLD_PENDING_CONVERSION = new FXOrderCloseStatusType(430, "Dealer Hold, Pending Conversion");
        public static readonly FXOrderCloseStatusType FXCM_PENDING = new FXOrderCloseStatusType(151, "LP Pending");
        public static readonly FXOrderCloseStatusType DELAY_PENDING = new FXOrderCloseStatusType(150, "Processing");
        
        /// <summary>
        /// UNKNOWN carries -1, which no switch case matches. Looking up -1 therefore also lands on
        /// the default branch and returns this same instance.
        /// </summary>
        public static readonly FXOrderCloseStatusType UNKNOWN = new FXOrderCloseStatusType(-1, "Unknown");

        public int nType { get; set; }
        public string sDesc { get; set; }

        /// <summary>
        /// The constructor is private, so the static fields above are the only instances that
        /// exist.
        /// </summary>
        private FXOrderCloseStatusType(int nType, string sDesc)
        {
            this.nType = nType;
            this.sDesc = sDesc; ;
        }

        /// <summary>
        /// Returns the display text, so string formatting and UI binding show the description
        /// rather than the code.
        /// </summary>
        public override string ToString()
        {
            return this.sDesc;
        }

        /// <summary>
        /// The hash is the code itself, so for example DONE hashes to 2 and
        /// INSUFFICIENT_EM_CANCELLED to 420.
        /// </summary>
        public override int GetHashCode()
        {
            return this.nType;
        }

        /// <summary>
        /// Maps a stored integer to its shared instance. For example, 19 returns BML_PROCESSING,
        /// whose ToString gives "Processing", while 12 matches no case and returns UNKNOWN with
        /// nType -1. The result is never null.
        /// </summary>
        public static FXOrderCloseStatusType GetCloseStatusType(int nType)
        {
            FXOrderCloseStatusType oFXOrderCloseStatusType = null;

            switch (nType)
            {
                case 1:
                    oFXOrderCloseStatusType = ACTIVE;
                    break;
                case 2:
                    oFXOrderCloseStatusType = DONE;
                    break;
                case 3:
                    oFXOrderCloseStatusType = CANCELLED;
                    break;
                case 4:
                    oFXOrderCloseStatusType = DEALER_PENDING;
                    break;
                case 5:
                    oFXOrderCloseStatusType = REQUOTE;
                    break;
                case 6:
                    oFXOrderCloseStatusType = CLIENT_PENDING;
                    break;
                case 7:
                    oFXOrderCloseStatusType = REJECT;
                    break;
                case 8:
                    oFXOrderCloseStatusType = CANCELLING;
                    break;
                case 9:
                    oFXOrderCloseStatusType = TIMEOUT;
                    break;
                case 10:
                    oFXOrderCloseStatusType = UNDONE;
                    break;
                case 11:
                    oFXOrderCloseStatusType = PROCESSING;
                    break;
                case 420:
                    oFXOrderCloseStatusType = INSUFFICIENT_EM_CANCELLED;
                    break;
                case 430:
                    oFXOrderCloseStatusType = DEALER_HOLD_PENDING_CONVERSION;
                    break;
                case 19:
                    oFXOrderCloseStatusType = BML_PROCESSING;
                    break;
                case 150:
                    oFXOrderCloseStatusType = DELAY_PENDING;
                    break;
                case 151:
                    oFXOrderCloseStatusType = FXCM_PENDING;
                    break;
                // Every unlisted code, including negative ones, resolves here, so callers must
                // check for UNKNOWN instead of null.
                default:
                    oFXOrderCloseStatusType = UNKNOWN;
                    break;
            }

            return oFXOrderCloseStatusType;
        }
    }
}
