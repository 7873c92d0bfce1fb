using belriNo.Abstractmodel;
using jaldaNia;
using teldaRex.Rec;
using teldaRex.Common;
using teldaRex.GenericMessage.MessageFrame;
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
