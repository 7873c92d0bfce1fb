using belriNo.Abstractmodel;
using jaldaNia;
using teldaRex.Rec;
namespace belriNo
{
    /**
     * This class serves as the login model
     * It inherits from the FXLoginModel
     */
    public class FXLogin : FXLoginModel
    {
        public FXLogin()
        {

        }

        /// <summary>
        /// Reads the login reply record, whose tags are the property names. Its clients come as
        /// a compressed result set of FXClient records under the tag "clientList".
        /// </summary>
        public FXLogin(NRecord rec)
        {
            sObjName = rec.TryGetStringValueByTag("sObjName");
            sLoginID = rec.TryGetStringValueByTag("sLoginID");
            nLoginStatus = rec.TryGetIntValueByTag("nLoginStatus");
            sSessionID = rec.TryGetStringValueByTag("sSessionID");
            bAgent = rec.TryGetBooleanValueByTag("bAgent");
            bDealer = rec.TryGetBooleanValueByTag("bDealer");
            sUserCode = rec.TryGetStringValueByTag("sUserCode");
            nBranchCode = rec.TryGetIntValueByTag("nBranchCode");
            sFirstName = rec.TryGetStringValueByTag("sFirstName");
            sLastName = rec.TryGetStringValueByTag("sLastName");
            sBranchCompanyName = rec.TryGetStringValueByTag("sBranchCompanyName");
            sBranchCurrency = rec.TryGetStringValueByTag("sBranchCurrency");
            nSecurityStatus = rec.TryGetIntValueByTag("nSecurityStatus");
            nAgentGroupType = rec.TryGetIntValueByTag("nAgentGroupType");
            serverGMT = rec.TryGetLongValueByTag("serverGMT");
            serverTimeZone = rec.TryGetStringValueByTag("serverTimeZone");
            dtCurrentTrade = rec.TryGetTimestampValueByTag("dtCurrentTrade");
            n2FAMode = rec.TryGetIntValueByTag("n2FAMode");
            sOTPSecret = rec.TryGetStringValueByTag("sOTPSecret");
            nErrorLoginType = rec.TryGetIntValueByTag("nErrorLoginType");
            sSystemType = rec.TryGetStringValueByTag("sSystemType");
            NResultSet clients = ModelHelper.CompressByteToNResultSet(rec.TryGetByteArrayValueByTag("clientList"));
            clientList = clients != null ? ModelHelper.NResultSetToClientList(clients) : new System.Collections.Generic.List<object>();
        }

        /// <summary>
        /// Reads the login from the first record of a reply result set.
        /// </summary>
        public FXLogin(NResultSet rst) : this(rst.GetRecord(0))
        {
        }


        /**
        * Check if account is in CS Agent Mode
        */
        public virtual bool? IsCSAgentMode()
        {
            int? outNumber = nAgentGroupType;
            return outNumber == 27;
        }

        /// <summary>
        /// check if Error login type is CS
        /// </summary>
        /// <returns></returns>
        public virtual bool? IsErrorLoginTypeCS()
        {
            int? outNumber = nErrorLoginType;
            // Codes 1 and 2 both count as a customer-service failure; null gives false, never
            // null.
            return ((outNumber == 1) || (outNumber == 2));
        }
    }
}
