/*
 * Turns numeric status and reply codes from login, logout, password, fund, cluster and order
 * operations into display text. Every lookup except GetOrderReplyMessage comes as a pair. The
 * one-argument form forwards to the two-argument form, which picks a key in a switch and hands it
 * with param1 to Localization.Localizer.T. GetOrderReplyMessage instead takes caller-supplied
 * fallback text for unlisted codes and appends the numeric code to the translated text for every
 * reply except 1. The methods are static, share no state and need no call order.
 */
namespace velveVan.Trade
{
    /// <summary>
    /// Static lookups from numeric status or reply codes to message keys, each translated through
    /// Localization.Localizer.T before it is returned; every code outside the listed cases falls to a default
    /// branch, so no input throws.
    /// </summary>
    public class OrderReplyMessage
    {
        /// <summary>
        /// Convenience overload that forwards with an empty string as param1, so callers without an
        /// argument for the translation still get the same key selection.
        /// </summary>
        public static string GetLoginOverrideByAgentDesc(int nStatus)
        {
            return GetLoginOverrideByAgentDesc(nStatus, "");
        }

        /// <summary>
        /// The result is always one of three keys, each translated with param1; the status only
        /// chooses which one.
        /// </summary>
        public static string GetLoginOverrideByAgentDesc(int nStatus, string param1)
        {
            string desc;

            // Cases -1 and 0 share the default label, so any status other than 1, 2 or 3 gives the
            // Client/CS text. For example, 7 or -5 yields the same key as 0.
            switch (nStatus)
            {
                case -1:
                case 0:
                default:
                    // The leading space is part of the key string passed to the localizer, so a
                    // lookup keyed without it would not match this text.
                    desc = " overrided by Client/CS";
                    break;
                case 1:
                case 2:
                    // Statuses 1 and 2 are not distinguished here and both give the CS text.
                    desc = " overrided by CS";
                    break;
                case 3:
                    desc = " overrided by Client";
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Forwards with an empty param1 and keeps the status unchanged.
        /// </summary>
        public static string GetLoginOverrideDesc(int nStatus)
        {
            return GetLoginOverrideDesc(nStatus, "");
        }

        /// <summary>
        /// Selects a key by status and translates it with param1. This status mapping differs from
        /// GetLoginOverrideByAgentDesc for the same numbers: here 0 gives Err_Agent_Logged rather
        /// than the default text.
        /// </summary>
        public static string GetLoginOverrideDesc(int nStatus, string param1)
        {
            // Every switch branch, including default, reassigns desc, so this empty initial value
            // never reaches the localizer.
            string desc = "";


            switch (nStatus)
            {
                // An unlisted status such as 9 and the explicit -1 case both produce
                // Err_Invalid_Session_Override.
                default:
                    desc = "Err_Invalid_Session_Override";
                    break;
                case -1:
                    desc = "Err_Invalid_Session_Override";
                    break;
                case 0:
                    desc = "Err_Agent_Logged";
                    break;
                // Statuses 1 and 2 give the same plain-text key "CS Login", which is passed
                // through the localizer like the Err_ keys.
                case 1:
                    desc = "CS Login";
                    break;
                case 2:
                    desc = "CS Login";
                    break;
                case 3:
                    desc = "Err_Client_Override";
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Passes -1 as the agent error type, which falls to the nested default branches, so
        /// statuses 12 and 17 report Err_Agent_Logged. It also passes a null param1, unlike the
        /// other short overloads, which pass an empty string.
        /// </summary>
        public static string GetUserLoginDesc(int nStatus)
        {
            return GetUserLoginDesc(nStatus, -1, null);
        }

        /// <summary>
        /// nAgentLoginErrorType is read only when nStatus is 12 or 17. For every other status it
        /// has no effect on the chosen key.
        /// </summary>
        public static string GetUserLoginDesc(int nStatus, int nAgentLoginErrorType, string param1)
        {
            string desc = "";


            switch (nStatus)
            {
                default:
                    // The unknown-status key embeds the number. For example, status 5 becomes
                    // "Unknown Status: 5", so each distinct unlisted code produces a distinct key
                    // for the localizer.
                    desc = "Unknown Status: " + nStatus;
                    break;
                case 7:
                    desc = "Err_Invalid_CS_LoginID";
                    break;
                case 10:
                    desc = "Err_Invalid_Login";
                    break;
                case 11:
                    desc = "Err_Account_Not_Active";
                    break;
                case 12:
                    // Agent error types 1 and 2 mean the session is held by CS and give
                    // Err_CS_Logged. Any other type, including the -1 from the short overload,
                    // gives Err_Agent_Logged.
                    switch (nAgentLoginErrorType)
                    {
                        default:
                            desc = "Err_Agent_Logged";
                            break;
                        case 1:
                        case 2:
                            desc = "Err_CS_Logged";
                            break;
                    }

                    break;
                case 13:
                    desc = "Err_Logged";
                    break;
                case 14:
                    desc = "Err_Missing_Info";
                    break;
                case 15:
                    desc = "Err_Lock_Acct";
                    break;
                case 16:
                    desc = "Err_Invalid_Front_End";
                    break;
                case 17:
                    // Status 17 repeats the exact nested mapping used for status 12, so the two
                    // statuses give identical text for the same agent error type.
                    switch (nAgentLoginErrorType)
                    {
                        default:
                            desc = "Err_Agent_Logged";
                            break;
                        case 1:
                        case 2:
                            desc = "Err_CS_Logged";
                            break;
                    }

                    break;
                // Codes 100 and 101 map to the same keys as in GetCSClusterListManageDesc, so a
                // cluster conflict reads the same from either call.
                case 100:
                    desc = "Err_CS_Already_In_Cluster";
                    break;
                case 101:
                    desc = "Err_CS_In_Other_Cluster";
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Forwards with an empty param1.
        /// </summary>
        public static string GetLoginClientByAgentDesc(int nStatus)
        {
            return GetLoginClientByAgentDesc(nStatus, "");
        }

        /// <summary>
        /// Only 0 to 2 and 10 to 14 are recognised. Every other code goes through the numbered
        /// unknown-status key.
        /// </summary>
        public static string GetLoginClientByAgentDesc(int nStatus, string param1)
        {
            string desc;

            switch (nStatus)
            {
                case 0:
                    desc = "Inactive";
                    break;
                case 1:
                    desc = "Activated";
                    break;
                case 2:
                    desc = "Err_Activated_By_Client";
                    break;
                case 10:
                    desc = "Err_Invalid_Login";
                    break;
                case 11:
                    desc = "Err_Invalid_Password";
                    break;
                case 12:
                    desc = "Err_Activated_Client_Not_Allowed";
                    break;
                case 13:
                    desc = "Err_CS_Logged";
                    break;
                case 14:
                    // This plain-English key is the same text GetOrderReplyMessage uses for reply
                    // 52.
                    desc = "Agent Is Not Allowed To Trade";
                    break;
                default:
                    desc = "Unknown Status: " + nStatus;
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Forwards with an empty param1.
        /// </summary>
        public static string GetLogoutClientByAgentDesc(int nStatus)
        {
            return GetLogoutClientByAgentDesc(nStatus, "");
        }

        /// <summary>
        /// Maps logout results for a client logged out by an agent. Only 0, 1 and 100 have
        /// dedicated keys.
        /// </summary>
        public static string GetLogoutClientByAgentDesc(int nStatus, string param1)
        {
            string desc;

            switch (nStatus)
            {
                case 0:
                    desc = "Err_Logout";
                    break;
                case 1:
                    desc = "Inactive";
                    break;
                // Status 100 maps to "Activated" while status 1 maps to "Inactive", so the two are
                // not interchangeable.
                case 100:
                    desc = "Activated";
                    break;
                default:
                    desc = "Unknown Status: " + nStatus;
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Forwards with an empty param1.
        /// </summary>
        public static string GetUserLogoutDesc(int nStatus)
        {
            return GetUserLogoutDesc(nStatus, "");
        }

        /// <summary>
        /// Only two statuses are recognised: 0 gives the fatal-error key and 1 gives the logout
        /// message. Anything else uses the numbered unknown-status key.
        /// </summary>
        public static string GetUserLogoutDesc(int nStatus, string param1)
        {
            string desc;

            switch (nStatus)
            {
                case 0:
                    desc = "Err_Fatal";
                    break;
                case 1:
                    desc = "Msg_Logout";
                    break;
                default:
                    desc = "Unknown Status: " + nStatus;
                    break;

            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Forwards with an empty param1.
        /// </summary>
        public static string GetUserPasswordSetDesc(int nStatus)
        {
            return GetUserPasswordSetDesc(nStatus, "");
        }

        /// <summary>
        /// Case labels appear as 1, 10, 12, 11. Label order does not affect matching, so status 11
        /// still gives Err_Transaction.
        /// </summary>
        public static string GetUserPasswordSetDesc(int nStatus, string param1)
        {
            string desc;

            switch (nStatus)
            {
                case 1:
                    desc = "Result_Password_Changed";
                    break;
                case 10:
                    desc = "Err_Invalid_Password";
                    break;
                case 12:
                    desc = "Err_Used_Password";
                    break;
                case 11:
                    desc = "Err_Transaction";
                    break;
                default:
                    desc = "Unknown Status: " + nStatus;
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        public static string GetUserAgentPasswordSetDesc(int nStatus)
        {
            return GetUserAgentPasswordSetDesc(nStatus, "");
        }

        /// <summary>
        /// Same shape as GetUserPasswordSetDesc but with the service-password keys. Status 12 has
        /// no dedicated case here, so it becomes "Unknown Status: 12".
        /// </summary>
        public static string GetUserAgentPasswordSetDesc(int nStatus, string param1)
        {
            string desc;

            switch (nStatus)
            {
                case 1:
                    desc = "Result_Svc_Password_Changed";
                    break;
                case 10:
                    desc = "Err_Invalid_Svc_Password";
                    break;
                case 11:
                    desc = "Err_Transaction";
                    break;
                default:
                    desc = "Unknown Status: " + nStatus;
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Forwards with an empty param1.
        /// </summary>
        public static string GetClientFundSetDesc(int nStatus)
        {
            return GetClientFundSetDesc(nStatus, "");
        }

        /// <summary>
        /// Status 1 is the only success. Statuses 10 to 16 each name a failure reason, and the
        /// labels are listed out of numeric order without affecting matching.
        /// </summary>
        public static string GetClientFundSetDesc(int nStatus, string param1)
        {
            string desc;

            switch (nStatus)
            {
                case 1:
                    desc = "Success";
                    break;
                case 10:
                    desc = "Err_Invalid_Session_Override";
                    break;
                case 14:
                    desc = "Val_Withdrawal_Greater_Than_VM";
                    break;
                case 12:
                    // Some failure texts are plain English sentences rather than Err_ style keys.
                    // Both kinds go through the localizer in the same way.
                    desc = "Withdrawal smaller than min. configed value - Failed";
                    break;
                case 11:
                    desc = "Withdrawal is not allow for specified branch - Failed";
                    break;
                case 13:
                    desc = "Transaction Error - Failed";
                    break;
                case 15:
                    desc = "Err_Market_Inactive_Fail";
                    break;
                case 16:
                    desc = "Link Server Error";
                    break;
                default:
                    desc = "Unknown Status: " + nStatus;
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Forwards with an empty param1.
        /// </summary>
        public static string GetCSClusterListManageDesc(int nStatus)
        {
            return GetCSClusterListManageDesc(nStatus, "");
        }

        /// <summary>
        /// Here 0 gives Err_Invalid_Session, 1 gives Success, and codes 100, 101, 200, 201 and 14
        /// name specific cluster or transaction errors.
        /// </summary>
        public static string GetCSClusterListManageDesc(int nStatus, string param1)
        {
            string desc;

            switch (nStatus)
            {
                case 1:
                    desc = "Success";
                    break;
                case 0:
                    desc = "Err_Invalid_Session";
                    break;
                case 100:
                    desc = "Err_CS_Already_In_Cluster";
                    break;
                case 101:
                    desc = "Err_CS_In_Other_Cluster";
                    break;
                case 200:
                    desc = "Err_Cannot_Remove_CS_From_Cluster";
                    break;
                case 201:
                    desc = "Err_Invalid_CS_LoginID";
                    break;
                case 14:
                    desc = "Err_Transaction";
                    break;
                default:
                    desc = "Unknown Status: " + nStatus;
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Forwards with an empty param1.
        /// </summary>
        public static string GetCSClusterSetDesc(int nStatus)
        {
            return GetCSClusterSetDesc(nStatus, "");
        }

        /// <summary>
        /// Status 1 is success, 2 and 3 name an invalid source or destination session, 4 a switch
        /// to itself, and 5 a transaction error.
        /// </summary>
        public static string GetCSClusterSetDesc(int nStatus, string param1)
        {
            string desc;

            switch (nStatus)
            {
                case 1:
                    desc = "Success_CS_Switch";
                    break;
                case 4:
                    desc = "Err_CS_Switch_Itself";
                    break;
                case 2:
                    desc = "Err_Invalid_CS_SessionSrc";
                    break;
                case 3:
                    desc = "Err_Invalid_CS_SessionDest";
                    break;
                case 5:
                    desc = "Err_Transaction";
                    break;
                default:
                    desc = "Unknown Status: " + nStatus;
                    break;
            }

            return Localization.Localizer.T(desc, param1);
        }

        /// <summary>
        /// Unlike the other methods, this one takes no param1 and calls the single-argument
        /// Localization.Localizer.T.
        /// </summary>
        public static string GetOrderReplyMessage(int nReply, string defaultMessage)
        {
            // Every branch assigns strMessage, either with a fixed key or, in the default branch,
            // with the caller's defaultMessage.
            string strMessage;

            // Codes are grouped loosely by range: single and double digits cover size, market and
            // permission checks, 80s cover balance, 100 to 270 cover price and order state, 300s
            // batch, 800s option investment rules, and 1002 a missing record.
            switch (nReply)
            {
                case 1:
                    strMessage = "Success_Order";
                    break;
                case 2:
                    strMessage = "Success with Pending";
                    break;
                case 9:
                    strMessage = "Batch Job Processing";
                    break;
                case 10:
                    strMessage = "Err_Invalid_Session_Override";
                    break;
                case 11:
                    strMessage = "Err_Market_Inactive_Fail";
                    break;
                case 12:
                    strMessage = "Err_Size_Below_Min";
                    break;
                case 13:
                    strMessage = "Err_Size_Exceed_Max";
                    break;
                case 14:
                    strMessage = "Invalid Multiple Lot Size";
                    break;
                case 15:
                    strMessage = "Err_Size_Exceed_Outstanding";
                    break;
                case 16:
                    strMessage = "Min Amount Reached";
                    break;
                case 17:
                    strMessage = "Max Amount Reached";
                    break;
                case 18:
                    strMessage = "Err_Miss_Acct_Bal_Fail";
                    break;
                case 19:
                    strMessage = "Err_Transaction_Fail";
                    break;
                case 20:
                    strMessage = "Transaction Error - Failed to get latest quote price";
                    break;
                case 22:
                    strMessage = "Order Not Found";
                    break;
                case 23:
                    strMessage = "Max Holding Per Product Reached";
                    break;
                case 24:
                    strMessage = "Max. Net Open Size Limit Reached";
                    break;
                // Codes 24 and 25 produce identical text, so the appended code suffix is the only
                // thing that tells them apart.
                case 25:
                    strMessage = "Max. Net Open Size Limit Reached";
                    break;
                case 26:
                    strMessage = "Err_Outstanding_Size";
                    break;
                case 27:
                    strMessage = "Invalid Limit Stop Status";
                    break;
                case 28:
                    strMessage = "Err_Outstanding_Size_Limit_Reach";
                    break;
                case 30:
                    strMessage = "Err_Open_Order_On_Maturity_Day";
                    break;
                case 31:
                    strMessage = "Err_No_Order_On_Market_Closed";
                    break;
                case 32:
                    strMessage = "Err_No_Order_On_Market_Holiday";
                    break;
                case 33:
                    strMessage = "Err_No_Order_During_Time_Break";
                    break;
                case 40:
                    strMessage = "No open is allowed";
                    break;
                case 41:
                    strMessage = "Short sell is not allowed";
                    break;
                case 51:
                    strMessage = "Client Is Not Allowed To Trade";
                    break;
                case 52:
                    strMessage = "Agent Is Not Allowed To Trade";
                    break;
                case 53:
                    strMessage = "DSCS Is Not Allowed To Trade";
                    break;
                case 54:
                    strMessage = "Dealer Is Not Allowed To Trade";
                    break;
                case 80:
                    strMessage = "Insufficient Buying Power";
                    break;
                case 81:
                    strMessage = "Insufficient Buying Power (Time Order)";
                    break;
                case 82:
                    strMessage = "Err_Insuff_EM_Fail";
                    break;
                case 83:
                    strMessage = "Err_Insuff_EM_Hedge_Settle";
                    break;
                case 84:
                    strMessage = "Insufficient Balance";
                    break;
                case 100:
                    strMessage = "Odd Price";
                    break;
                case 110:
                    strMessage = "Err_Diff_Must_Below_OCO";
                    break;
                case 120:
                    strMessage = "Err_Limit_Must_Above_Market";
                    break;
                case 130:
                    strMessage = "Err_Stop_Must_Below_Market";
                    break;
                case 140:
                    strMessage = "Err_Limit_Must_Below_Market";
                    break;
                case 150:
                    strMessage = "Err_Stop_Must_Above_Market";
                    break;
                case 160:
                    strMessage = "Err_SLTP_Diff_Must_Below_OCO";
                    break;
                case 170:
                    strMessage = "Err_Stop_Loss_Must_Above_Open_Price";
                    break;
                case 180:
                    strMessage = "Err_Take_Profit_Must_Below_Open_Price";
                    break;
                case 190:
                    strMessage = "Err_Stop_Loss_Must_Below_Open_Price";
                    break;
                case 200:
                    strMessage = "Err_Take_Profit_Must_Above_Open_Price";
                    break;
                // Codes 201 and 215 to 219 share one label group, and code 210 maps separately to
                // the same key. All seven produce Err_Market_Price_Changed with different code
                // suffixes.
                case 201:
                case 215:
                case 216:
                case 217:
                case 218:
                case 219:
                    strMessage = "Err_Market_Price_Changed";
                    break;
                case 202:
                    strMessage = "CS Order excess Limit";
                    break;
                case 210:
                    strMessage = "Err_Market_Price_Changed";
                    break;
                case 211:
                    strMessage = "Payout Rate Changed";
                    break;
                case 212:
                    // This text and the one for 213 contain a %1% marker, and the call at the end
                    // of this method passes no argument with them.
                    strMessage = "Order price shouldn't beyond from market price by %1%";
                    break;
                case 213:
                    strMessage = "Limit Price shouldn't beyond from market price by %1%";
                    break;
                case 251:
                    strMessage = "Limit Order was not found";
                    break;
                case 252:
                    strMessage = "Err_Price_Reached";
                    break;
                case 255:
                    strMessage = "Client Position Was Changed";
                    break;
                case 256:
                    strMessage = "Overwritten by another transaction";
                    break;
                case 257:
                    strMessage = "The order may possibly be handled by other dealer";
                    break;
                case 258:
                    strMessage = "Size is smaller than total settled size";
                    break;
                case 259:
                    strMessage = "Side cannot be change - Exist partially/fully settled order";
                    break;
                case 260:
                    strMessage = "Order number Exists";
                    break;
                case 261:
                    strMessage = "Invalid Record Date";
                    break;
                case 262:
                    strMessage = "Err_Process_By_Other_Fail";
                    break;
                case 264:
                    strMessage = "Err_Pending_Or_Requote";
                    break;
                case 265:
                    strMessage = "Err_Invalid_Limit_Open_Info";
                    break;
                case 266:
                    strMessage = "Invalid Hit Order - Ignored by another transaction";
                    break;
                case 267:
                    // Code 267 reuses the key from code 15, and 652 reuses 264's key, so different
                    // replies can share text.
                    strMessage = "Err_Size_Exceed_Outstanding";
                    break;
                case 268:
                    strMessage = "Not allowed to place an EFP settle order";
                    break;
                case 269:
                    strMessage = "Limit Order with Stop Price only is not allowed for this product";
                    break;
                case 270:
                    strMessage = "Order already Exercised or Expired";
                    break;
                case 301:
                    strMessage = "Err_Invalid_Batch_Request";
                    break;
                case 302:
                    strMessage = "Err_Size_Exceed_Batch_Max";
                    break;
                case 310:
                    strMessage = "Err_Pending_Or_Requote";
                    break;
                case 311:
                    strMessage = "Err_Order_Fully_Settled";
                    break;
                case 804:
                    strMessage = "The option has no economic value";
                    break;
                case 806:
                    strMessage = "Price already hit";
                    break;
                case 807:
                    strMessage = "Maximum Investment Amount Exceeded";
                    break;
                case 808:
                    strMessage = "Minimum Investment Amount Exceeded";
                    break;
                case 809:
                    strMessage = "Invalid Investment Amount";
                    break;
                case 810:
                    strMessage = "Return rate changed. Please try again.";
                    break;
                case 811:
                    strMessage = "Cut time is either expiring or expired";
                    break;
                case 812:
                    strMessage = "Beyond the available range for strike";
                    break;
                case 1002:
                    strMessage = "Record not found";
                    break;
                // These listed codes and any code absent from the switch all take the default
                // branch and behave identically, returning the caller's defaultMessage.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 21:
                case 29:
                case 34:
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                case 49:
                case 50:
                case 203:
                case 204:
                case 205:
                case 206:
                case 207:
                case 208:
                case 209:
                case 214:
                case 253:
                case 254:
                case 263:
                case 805:
                default:
                    // When defaultMessage is null, that null is what reaches Localization.Localizer.T.
                    strMessage = defaultMessage;
                    break;
            }

            // The code suffix is appended after translation, so it is never localized. For
            // example, reply 80 returns the translation of "Insufficient Buying Power" followed by
            // " (Er:80)". Only reply 1 omits the suffix, so reply 2 ("Success with Pending") still
            // ends in " (Er:2)".
            return Localization.Localizer.T(strMessage) + (nReply == 1 ? "" : " (Er:" + nReply + ")");
        }
    }
}
