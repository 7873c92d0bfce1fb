/*
 * Holds one client's PAMM settings: a client code, an integer coefficient, and nullable status and
 * client-active flags, plus PAMM code and account strings that are set only after construction.
 * The nullable flags are read through getter methods that turn null into false.
 */
namespace belriNo
{
    /**
     * @ Description This Model will as container for selecting FXPAMM detail
     * @ Since 2019.08.14
     */
    public class FXPAMM
    {
        private string clientCode;
        private int coeff;
        private bool? status;
        private bool? clientActive;

        public string sClientCode
        {
            get => clientCode;
            set => clientCode = value;
        }

        public int nCoeff
        {
            get => coeff;
            set => coeff = value;
        }

        public bool? bStatus
        {
            get => status;
            set => status = value;
        }

        public bool? bClientActive
        {
            get => clientActive;
            set => clientActive = value;
        }

        /// <summary>The PAMM (money manager) code and its account, which key the PAMM map.</summary>
        public string sPAMM { get; set; }
        public string sPAMMAcct { get; set; }

        public FXPAMM(string sClientCode, int nCoeff, bool? bStatus)
        {
            this.sClientCode = sClientCode;
            this.nCoeff = nCoeff;
            this.bStatus = bStatus;
        }

        /// <summary>
        /// Chains to the three-argument constructor first, then sets the active flag; callers
        /// without that flag leave it null.
        /// </summary>
        public FXPAMM(string sClientCode, int nCoeff, bool? bStatus, bool? bClientActive) : this(sClientCode, nCoeff, bStatus)
        {
            this.bClientActive = bClientActive;
        }

        /// <summary>
        /// Turns the nullable flag into a plain bool: both null and false give false.
        /// </summary>
        public virtual bool GetBStatus()
        {
            return bStatus == true;
        }

        public virtual bool GetBClientActive()
        {
            return bClientActive == true;
        }

        /// <summary>
        /// Builds the copy through the four-argument constructor, so it carries the same client
        /// code, coefficient and both flags.
        /// </summary>
        public virtual object Clone()
        {
            return new FXPAMM(sClientCode, nCoeff, bStatus, bClientActive);
        }
    }
}
