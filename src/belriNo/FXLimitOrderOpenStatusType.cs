/*
 * Maps a nullable integer open-status code of a limit order to one of a fixed set of shared status
 * objects, each holding the code and its display text. The private constructor means the static
 * fields are the only instances. GetLimitOpenStatusType is the entry point: it picks an instance
 * through a switch, and any null or unlisted code falls back to UNKNOWN. ToString yields the
 * display text, and GetHashCode yields the code.
 */
using System;
using teldaRex;
using teldaRex.Rec;
using belriNo.Abstractmodel;
using belriNo;


namespace belriNo
{
    public class FXLimitOrderOpenStatusType
    {
        /// <summary>
        /// These seven fields are the whole set of values, so a status obtained from the lookup can
        /// be compared to them by reference.
        /// </summary>
        public static readonly FXLimitOrderOpenStatusType DONE = new FXLimitOrderOpenStatusType(1, "Done");
        public static readonly FXLimitOrderOpenStatusType CANCELLED = new FXLimitOrderOpenStatusType(4, "Cancelled");
        public static readonly FXLimitOrderOpenStatusType EFFECTIVE = new FXLimitOrderOpenStatusType(9, "Effective");
        public static readonly FXLimitOrderOpenStatusType BML_PROCESSING = new FXLimitOrderOpenStatusType(19, "Processing");
        public static readonly FXLimitOrderOpenStatusType LP_PENDING = new FXLimitOrderOpenStatusType(151, "LP Pending");
        public static readonly FXLimitOrderOpenStatusType CANCELLED_INSUFF_EM = new FXLimitOrderOpenStatusType(320, "Insufficient EM, Cancelled");
        /// <summary>
        /// The code -1 has no switch case of its own; UNKNOWN is reached only through the default
        /// branch or the null branch.
        /// </summary>
        public static readonly FXLimitOrderOpenStatusType UNKNOWN = new FXLimitOrderOpenStatusType(-1, "Unknown");

        /**
         * Status of OrderOpen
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
        private FXLimitOrderOpenStatusType(int nType, string sDesc)
        {
            // The setters are public and every caller shares these instances, so a write through
            // nType or sDesc changes the status for all holders.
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
            // The hash is the code itself, so UNKNOWN hashes to -1 and distinct codes in the set
            // hash differently.
            return nType;
        }

        /**
         * Returns Order Open Status by 
         * 1 - Done
         * 4 - Cancelled
         * 9 - Effective
         * 19 - Processing
         * 151 - LP Pending
         * 320 - Insufficient EM, Cancelled
         * -1 - Unknown
         * 
         * @return the Order Open status type represented by int nType
         */
        public static FXLimitOrderOpenStatusType GetLimitOpenStatusType(int? nType)
        {
            // UNKNOWN is set up front, and the default and else branches assign it again, so every
            // path returns a non-null status.
            FXLimitOrderOpenStatusType statusType = UNKNOWN;
            if (nType.HasValue)
            {
                // The cast cannot throw here, because HasValue was checked just above.
                switch ((int)nType)
                {
                    case 1:
                        statusType = DONE;
                        break;
                    case 4:
                        statusType = CANCELLED;
                        break;
                    case 9:
                        statusType = EFFECTIVE;
                        break;
                    case 19:
                        statusType = BML_PROCESSING;
                        break;
                    case 151:
                        statusType = LP_PENDING;
                        break;
                    case 320:
                        // For example, an input of 320 returns CANCELLED_INSUFF_EM, whose ToString
                        // gives "Insufficient EM, Cancelled". An input of 2 reaches the default
                        // branch and yields "Unknown".
                        statusType = CANCELLED_INSUFF_EM;
                        break;
                    default: statusType = UNKNOWN;
                        break;
                }
            }
            else
            {
                statusType = UNKNOWN;
            }

            return statusType;
        }

    }
}
