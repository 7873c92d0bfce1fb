/*
 * Maps a nullable integer settle-status code of a limit order to one of a fixed set of shared
 * status objects, each holding the code and its display text. The private constructor limits the
 * values to the static fields. GetLimitSettleStatusType turns a code into one of these objects,
 * returning UNKNOWNW for null or unlisted codes. FXLimitOrderSettle.sSettleStatusType calls it
 * only when its code has a value and returns null otherwise, so a settle order without a code
 * gives null rather than UNKNOWNW.
 */
using System;
using teldaRex;
using teldaRex.Rec;
using belriNo.Abstractmodel;
using belriNo;


namespace belriNo
{
    public class FXLimitOrderSettleStatusType
    {
        /// <summary>
        /// These codes are not those of FXLimitOrderOpenStatusType. Code 1 is Effective here but
        /// Done there, and code 4 is Dealer Pending here but Cancelled there. Insufficient EM is
        /// 420 here against 320 there, so a code must be looked up through the class that matches
        /// its source.
        /// </summary>
        public static readonly FXLimitOrderSettleStatusType EFFECTIVE = new FXLimitOrderSettleStatusType(1, "Effective");
        public static readonly FXLimitOrderSettleStatusType DONE = new FXLimitOrderSettleStatusType(2, "Done");
        public static readonly FXLimitOrderSettleStatusType CANCELLED = new FXLimitOrderSettleStatusType(3, "Cancelled");
        public static readonly FXLimitOrderSettleStatusType PENDING = new FXLimitOrderSettleStatusType(4, "Dealer Pending");
        public static readonly FXLimitOrderSettleStatusType DEALER_HOLD_CANCELLING = new FXLimitOrderSettleStatusType(8, "Dealer Hold Cancelling");
        public static readonly FXLimitOrderSettleStatusType BML_PROCESSING = new FXLimitOrderSettleStatusType(19, "Processing");
        public static readonly FXLimitOrderSettleStatusType LP_PROCESSING = new FXLimitOrderSettleStatusType(20, "LP Processing");
        public static readonly FXLimitOrderSettleStatusType FXCM_PENDDING = new FXLimitOrderSettleStatusType(151, "LP Pending");
        public static readonly FXLimitOrderSettleStatusType CANCELLED_INSUFF_EM = new FXLimitOrderSettleStatusType(420, "Insufficient EM, Cancelled");
        public static readonly FXLimitOrderSettleStatusType DEALER_HOLD_PENDING_CONVERSION = new FXLimitOrderSettleStatusType(430, "Dealer Hold Pending Conversion");
        /// <summary>
        /// The code -1 has no switch case of its own; UNKNOWNW is reached only through the default
        /// branch or the null branch.
        /// </summary>
        public static readonly FXLimitOrderSettleStatusType UNKNOWNW = new FXLimitOrderSettleStatusType(-1, "Unknown");

        /**
         * Status of OrderSettle
         */
        private int mnType;

        private string msDesc;

        /**
         * Get Type
         * @return the type
         */
        public int nType { get { return this.mnType; } set { this.mnType = value; } }

        /**
         * Get Status Description
         * @return the description
         */
        public string sDesc { get { return this.msDesc; } set{ this.msDesc = value; } }

        /**
         * Constructor
         * @param type
         * @param sDesc
         */
        private FXLimitOrderSettleStatusType(int nType, string sDesc)
        {
            // Every caller shares these instances through the public setters, so assigning nType
            // or sDesc alters the status for everyone.
            this.nType = nType;
            this.sDesc = sDesc;
        }

        /**
         * Get description inside object when printing
         * @return the description
         */
        public override string ToString()
        {
            return sDesc;
        }

        public override int GetHashCode()
        {
            // The hash equals the code, so 430 hashes to 430 and UNKNOWNW to -1.
            return nType;
        }

        /**
         * Returns Order Settle Status by
         * 1 - Effective
         * 2 - Done
         * 3 - Cancelled
         * 4 - Dealer Pending
         * 8 - Dealer Hold Cancelling
         * 19 - Processing
         * 20 - LP Processing
         * 151 - LP Pending
         * 420 - Insufficient EM, Cancelled
         * 430 - Dealer Hold Pending Conversion
         * -1 - Unknown
         * 
         * @return the Order Settle status type represented by int nType
         */
        public static FXLimitOrderSettleStatusType GetLimitSettleStatusType(int? nType)
        {
            if(nType.HasValue)
            {
                // Each case returns at once, so no case falls through. An input of 430 returns
                // DEALER_HOLD_PENDING_CONVERSION, printed as "Dealer Hold Pending Conversion". An
                // input of 5 goes to the default branch.
                switch((int)nType)
                {
                    case 1:
                        return EFFECTIVE;
                    case 2:
                        return DONE;
                    case 3:
                        return CANCELLED;
                    case 4:
                        return PENDING;
                    case 8:
                        return DEALER_HOLD_CANCELLING;
                    case 19:
                        return BML_PROCESSING;
                    case 20:
                        return LP_PROCESSING;
                    case 151:
                        return FXCM_PENDDING;
                    case 420:
                        return CANCELLED_INSUFF_EM;
                    case 430:
                        return DEALER_HOLD_PENDING_CONVERSION;
                    default:
                        return UNKNOWNW;
                }
            }
            else
            {
                // A null input ends here with UNKNOWNW, not null, unlike the wrapper in
                // FXLimitOrderSettle.
                return UNKNOWNW;
            }
        }
    }
}
