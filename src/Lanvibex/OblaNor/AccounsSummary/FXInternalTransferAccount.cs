/*
 * Holds three strings for a fund transfer: the linked account type, the account type and the
 * linked client code. Only the class itself can set them, which here happens in the constructor.
 */
namespace Lanvibex.OblaNor.AccounsSummary
{
    /// <summary>
    /// To keep the account holder type for transferring fund.
    /// </summary>
    class FXInternalTransferAccount
    {
        public string sLinkedAccountType { get; private set; }
        public string sAccountType { get; private set; }
        public string sLinkedClientCode { get; private set; }

        /// <summary>
        /// The arguments are stored as given, with no checks, so null values are kept.
        /// </summary>
        public FXInternalTransferAccount(string sLinkedAccountType, string sAccountType, string sLinkedClientCode)
        {
            this.sLinkedAccountType = sLinkedAccountType;
            this.sAccountType = sAccountType;
            this.sLinkedClientCode = sLinkedClientCode;
        }
    }
}
