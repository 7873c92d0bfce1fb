/*
 * Defines a fixed set of FX option kinds, each pairing a numeric code with a display label. The
 * codes are created once as static instances, and GetOptionType turns a stored integer back into
 * one of them. Callers can therefore compare kinds by reference, and ToString supplies the label.
 */
using System;

namespace belriNo
{
    public class FXGeneralOptionType
    {
        #region Static Members

        public static readonly FXGeneralOptionType VANILLA = new FXGeneralOptionType(2, "Vanilla");
        public static readonly FXGeneralOptionType BARRIER_KO = new FXGeneralOptionType(3, "Barrier KO");
        public static readonly FXGeneralOptionType BARRIER_KI = new FXGeneralOptionType(4, "Barrier KI");
        public static readonly FXGeneralOptionType BARRIER_KIKO = new FXGeneralOptionType(5, "Barrier KIKO");
        public static readonly FXGeneralOptionType ONE_TOUCH = new FXGeneralOptionType(6, "One Touch Option");
        public static readonly FXGeneralOptionType NO_TOUCH = new FXGeneralOptionType(7, "No Touch Option");
        public static readonly FXGeneralOptionType OLD_BINARY = new FXGeneralOptionType(10, "Binary");
        /// <summary>
        /// Shares the label "Binary" with OLD_BINARY, so ToString cannot tell code 8 from code 10;
        /// use nType to distinguish them.
        /// </summary>
        public static readonly FXGeneralOptionType BINARY = new FXGeneralOptionType(8, "Binary");
        public static readonly FXGeneralOptionType PRI = new FXGeneralOptionType(11, "Protected Range Investment");
        public static readonly FXGeneralOptionType SHORT_BINARY = new FXGeneralOptionType(12, "Short Term Binary");

        /// <summary>
        /// Fallback that GetOptionType returns for any code it does not map, so its callers never
        /// receive null.
        /// </summary>
        public static readonly FXGeneralOptionType UNKNOWN = new FXGeneralOptionType(-1, "Unknown");

        #endregion

        #region property

        private int typeValue;
        public int nType
        {
             get { return typeValue; }
             set { typeValue = value; }
        }

        private string description;
        public string sDesc
        {
             get { return description; }
             set { description = value; }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Private, so the static fields above are the only instances that can exist.
        /// </summary>
        private FXGeneralOptionType(int nType, string sDesc)
        {
            this.nType = nType; this.sDesc = sDesc;
        }

        #endregion

        #region function

        public override string ToString()
        {
            return sDesc;
        }


        /// <summary>
        /// Hashes on the numeric code alone, so two instances with the same code hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return nType;
        }

        /// <summary>
        /// Gaps such as 9, and negative codes, fall to the default branch; for example,
        /// GetOptionType(9) yields UNKNOWN while GetOptionType(10) yields OLD_BINARY.
        /// </summary>
        public static FXGeneralOptionType GetOptionType(int nType)
        {
            FXGeneralOptionType optType = null;
            switch (nType)
            {
                case 2: { optType = VANILLA; } break;
                case 3: { optType = BARRIER_KO; } break;
                case 4: { optType = BARRIER_KI; } break;
                case 5: { optType = BARRIER_KIKO; } break;
                case 6: { optType = ONE_TOUCH; } break;
                case 7: { optType = NO_TOUCH; } break;
                case 8: { optType = BINARY; } break;
                case 10: { optType = OLD_BINARY; } break;
                case 11: { optType = PRI; } break;
                case 12: { optType = SHORT_BINARY; } break;

                default: optType = UNKNOWN; break;
            }

            return optType;
        }
        #endregion

    }
}
