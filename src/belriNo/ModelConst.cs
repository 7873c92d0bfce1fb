/*
 * Defines the codes the program passes around as plain integers, bytes and strings. It also turns
 * currency ids, currency codes and market codes into shared currency and currency-pair objects.
 * The three nested lookup classes build their objects once, in static field initializers, and
 * their lookup methods return those same instances instead of new ones, so two lookups of one id
 * give one object. An id or code with no match gives null, or 0 from GetProductCurrencyType, so
 * callers must check the result before use. No member here holds or changes any state.
 */
using System;

namespace belriNo
{
    /// <summary>
    /// Numbers repeat across groups: 0 means interest product, commission by dollar, expired
    /// password, no-touch option, call, buy and position delivery alike. A raw value only has
    /// meaning together with the field it came from. Members declared const are copied into calling
    /// code when that code is compiled, so changing one needs its callers rebuilt, while static
    /// readonly members are read at run time.
    /// </summary>
    public class ModelConst
    {
        /// <summary>
        /// These login results take 1, 2 and 10 through 17, with 16 left out, and none of them
        /// collides with the LOGIN_OK group below, which uses -4 through 0.
        /// </summary>
        public const int LOGIN_AGENT_SUCCESS = 1;
        public const int LOGIN_CLIENT_SUCCESS = 2;
        public const int LOGIN_WRONG_PASSWORD = 10;
        public const int LOGIN_ACCOUNT_INACTIVE = 11;
        public const int LOGIN_LOCKED_BY_AGENT = 12;
        public const int LOGIN_ALREADY_LOGIN = 13;
        public const int LOGIN_TRANSACTION_ERROR = 14;
        public const int LOGIN_ACCOUNT_LOCKED = 15;
        public const int LOGIN_ALREADY_LOGIN_BY_AGENT = 17;
        public const int FOREX_PRODUCT_INTEREST = 0;
        public const int FOREX_PRODUCT_SWAP = 1;

        /// <summary>
        /// The two one-way codes are the two-way codes plus 2, but nothing in this class derives
        /// one from the other, so each code has to be compared on its own.
        /// </summary>
        public const int COMMISSION_BY_DOLLAR = 0;
        public const int COMMISSION_BY_PIPS = 1;
        public const int COMMISSION_BY_DOLLAR_ONE_WAY = 2;
        public const int COMMISSION_BY_PIPS_ONE_WAY = 3;
        /// <summary>
        /// LOGIN_OK is -2, which sits between the change codes -1 and -3, so a range test such as
        /// "less than zero" does not isolate success; compare with equality.
        /// </summary>
        public const int LOGIN_OK = -2;
        public const int LOGIN_CHANGE_PASSWORD_AND_SERV_PIN = -1;
        public const int LOGIN_CHANGE_PASSWORD = -3;
        public const int LOGIN_CHANGE_SERV_PIN = -4;
        /// <summary>
        /// This code is 0, the default value of an int, so a status variable that was never
        /// assigned compares equal to it.
        /// </summary>
        public const int LOGIN_PASSWORD_EXPIRED = 0;

        /// <summary>
        /// Option order types run 0 to 8, then 10 to 12; 9 has no constant, so a range check over 0
        /// to 12 would accept a value with no name here.
        /// </summary>
        public const int OPTION_ORDER_TYPE_NO_TOUCH = 0;
        public const int OPTION_ORDER_TYPE_ONE_TOUCH = 1;
        public const int OPTION_ORDER_TYPE_GEN_VANILLA = 2;
        public const int OPTION_ORDER_TYPE_GEN_BKO = 3;
        public const int OPTION_ORDER_TYPE_GEN_BKI = 4;
        public const int OPTION_ORDER_TYPE_GEN_BKIKO = 5;
        public const int OPTION_ORDER_TYPE_GEN_ONE_TOUCH = 6;
        public const int OPTION_ORDER_TYPE_GEN_NO_TOUCH = 7;
        public const int OPTION_ORDER_TYPE_GEN_BINARY = 8;
        public const int OPTION_ORDER_TYPE_BINARY = 10;
        public const int OPTION_ORDER_TYPE_GEN_PRI = 11;
	    public const int OPTION_ORDER_TYPE_GEN_SHORT_BINARY = 12;
		
		/// <summary>
		/// Strategy, side and delivery codes are each a 0/1 pair and can be swapped for one another
		/// without any compiler error, since all are plain int.
		/// </summary>
		public const int OPTION_STRATEGY_CALL = 0;
        public const int OPTION_STRATEGY_PUT = 1;

        public const int ORDER_SIDE_BUY = 0;
        public const int ORDER_SIDE_SELL = 1;

        public const int OPTION_DELIVERY_POSITION = 0;
        public const int OPTION_DELIVERY_CASH = 1;

        /// <summary>
        /// Replies are matched by exact string content, including case and punctuation such as the
        /// trailing "!", so a reply built from other text will not equal these fields.
        /// </summary>
        public static readonly string REPLY_AUTH_INVALID_SESSION = "Invalid Session!";
        public static readonly string REPLY_SERIALIZABLE = "Serializable reply";
        public static readonly string REPLY_DONE = "Done!";
        public static readonly string REPLY_ERROR = "Error!";
        public static readonly string REPLY_NOT_AUTH = "Not Yet Authenticated!";
        public static readonly string REPLY_INVALID_SP = "Invalid Stored Proc Called!";
        /// <summary>
        /// Forex order types run 1 to 8, so 0, the default int value, matches none of them.
        /// </summary>
        public static readonly int FOREX_ORDER_TYPE_MARKET_AUTO = 1;
        public static readonly int FOREX_ORDER_TYPE_MARKET_MANUAL = 2;
        public static readonly int FOREX_ORDER_TYPE_LIMIT_DAILY = 3;
        public static readonly int FOREX_ORDER_TYPE_LIMIT_GTF = 4;
        public static readonly int FOREX_ORDER_TYPE_LIMIT_GTC = 5;
        public static readonly int FOREX_ORDER_TYPE_LIMIT_MOC = 6;
        public static readonly int FOREX_ORDER_TYPE_LIMIT_TAO = 7;
        public static readonly int FOREX_ORDER_TYPE_OPTION = 8;

        /// <summary>
        /// Master types run 0 to 4 without gaps.
        /// </summary>
        public static readonly int MASTER_TYPE_FOREX = 0;
        public static readonly int MASTER_TYPE_CFD = 1;
        public static readonly int MASTER_TYPE_STOCK = 2;
        public static readonly int MASTER_TYPE_OPTION = 3;
        public static readonly int MASTER_TYPE_PHYSICAL_GOLD = 4;

        /// <summary>
        /// Header and return-type values are byte constants, while the three command field tags are
        /// int and use 100 to 102, outside the header and return-type ranges of 0 to 6.
        /// </summary>
        public class BinaryCmd
        {
            public const byte SINGLE_COMMAND_HEADER = 0;
            public const byte MULTI_COMMAND_HEADER = 1;
            public const byte RETURN_NONE = 0;
            public const byte RETURN_INTEGER = 1;
            public const byte RETURN_RESULTSET = 2;
            public const byte RETURN_INTEGER_RESULTSET = 3;
            public const byte RETURN_QUERY_RESULTSET = 4;
            public const byte RETURN_STRING = 5;
            public const byte RETURN_RECORD = 6;
            public const int CMD_FIELD_CMD_NAME_TAG = 100;
            public const int CMD_FIELD_RETURN_TYPE_TAG = 101;
            public const int CMD_FIELD_PARAM_START_TAG = 102;
            /// <summary>
            /// This object-name tag is a string, not a number like the tags above, so it is matched
            /// by text rather than by value.
            /// </summary>
            public static readonly string RETURN_FIELD_OBJECT_NAME_TAG = "sObjName";
        }

        /// <summary>
        /// Holds nine branch currencies with ids 1 to 9; each id equals its case in Get, so adding
        /// a currency needs both a field and a case.
        /// </summary>
        public class BranchCurrency
        {
            public static readonly FXBranchCurrency HKD = new FXBranchCurrency(1, "HKD", "$", 2);
            public static readonly FXBranchCurrency TWD = new FXBranchCurrency(2, "TWD", "$", 2);
            public static readonly FXBranchCurrency USD = new FXBranchCurrency(3, "USD", "$", 2);
            public static readonly FXBranchCurrency JPY = new FXBranchCurrency(4, "JPY", "¥", 0);
            public static readonly FXBranchCurrency EUR = new FXBranchCurrency(5, "EUR", "€", 2);
            public static readonly FXBranchCurrency IDR = new FXBranchCurrency(6, "IDR", "Rp", 0);
            public static readonly FXBranchCurrency GBP = new FXBranchCurrency(7, "GBP", "£", 2);
            public static readonly FXBranchCurrency CNY = new FXBranchCurrency(8, "CNY", "¥", 2);
            public static readonly FXBranchCurrency AUD = new FXBranchCurrency(9, "AUD", "$", 2);

            /// <summary>
            /// Maps the id straight to the stored instance: Get(4) returns JPY and Get(9) returns
            /// AUD, while 0, 10 or any negative id reaches the default case and returns null.
            /// </summary>
            public static FXBranchCurrency Get(int nBranchCurrencyType)
            {
                switch (nBranchCurrencyType)
                {
                    case 1: return HKD;
                    case 2: return TWD;
                    case 3: return USD;
                    case 4: return JPY;
                    case 5: return EUR;
                    case 6: return IDR;
                    case 7: return GBP;
                    case 8: return CNY;
                    case 9: return AUD;
                    default: return null;
                }
            }

            /// <summary>
            /// string.Equals compares ordinally and with case, so "usd" or " USD" returns null.
            /// desc must not be null, since calling Equals on a null reference throws
            /// NullReferenceException. The checks run in id order and stop at the first match.
            /// </summary>
            public static FXBranchCurrency GetByBranchCurrencyDesc(string desc)
            {
                if (desc.Equals("HKD"))
                    return HKD;
                if (desc.Equals("TWD"))
                    return TWD;
                if (desc.Equals("USD"))
                    return USD;
                if (desc.Equals("JPY"))
                    return JPY;
                if (desc.Equals("EUR"))
                    return EUR;
                if (desc.Equals("IDR"))
                    return IDR;
                if (desc.Equals("GBP"))
                    return GBP;
                if (desc.Equals("CNY"))
                    return CNY;
                if (desc.Equals("AUD"))
                    return AUD;
                return null;
            }
        }

        /// <summary>
        /// Mirrors BranchCurrency for ids 1 to 8 but has no AUD, so id 9 resolves through
        /// BranchCurrency.Get and returns null from this Get.
        /// </summary>
        public class ProductCurrency
        {
            public static readonly FXProductCurrency HKD = new FXProductCurrency(1, "HKD", "$", 2);
            public static readonly FXProductCurrency TWD = new FXProductCurrency(2, "TWD", "$", 2);
            public static readonly FXProductCurrency USD = new FXProductCurrency(3, "USD", "$", 2);
            public static readonly FXProductCurrency JPY = new FXProductCurrency(4, "JPY", "¥", 0);
            public static readonly FXProductCurrency EUR = new FXProductCurrency(5, "EUR", "€", 2);
            public static readonly FXProductCurrency IDR = new FXProductCurrency(6, "IDR", "Rp", 0);
            public static readonly FXProductCurrency GBP = new FXProductCurrency(7, "GBP", "£", 2);
            public static readonly FXProductCurrency CNY = new FXProductCurrency(8, "CNY", "¥", 2);
            /// <summary>
            /// These values are CurrencyPair market codes, not ProductCurrency ids. 70 has no case
            /// in CurrencyPair.Get, so looking it up returns null. readonly fixes only the array
            /// reference: any code can overwrite elements, and every reader then sees the change.
            /// </summary>
            public static readonly int[] CURRENCY_LIST_TRADABLE = new int[] { 7, 8, 9, 10, 11, 12, 13, 15, 16, 20, 30, 31, 32, 33, 34, 35, 70 };
            /// <summary>
            /// Every tradable code except 70 also appears here. 57 has no case in CurrencyPair.Get,
            /// and codes 23 to 27 have pairs but are not in this list.
            /// </summary>
            public static readonly int[] CURRENCY_LIST_FULL = new int[] { 7, 8, 9, 10, 11, 12, 13, 15, 16, 17, 18, 19, 20, 21, 22,
                                                                  30, 31, 32, 33, 34, 35, 40, 41, 42, 44, 45, 46, 50, 51, 52,
                                                                  53, 54, 57};

            /// <summary>
            /// Works like BranchCurrency.Get: Get(5) returns EUR, while 9 and anything else outside
            /// 1 to 8 returns null.
            /// </summary>
            public static FXProductCurrency Get(int nProductCurrencyType)
            {
                switch (nProductCurrencyType)
                {
                    case 1: return HKD;
                    case 2: return TWD;
                    case 3: return USD;
                    case 4: return JPY;
                    case 5: return EUR;
                    case 6: return IDR;
                    case 7: return GBP;
                    case 8: return CNY;
                    default: return null;
                }
            }

            /// <summary>
            /// Reverses Get by code: GetProductCurrencyType("GBP") gives 7, and Get(7) gives GBP
            /// back. Anything unmatched, including "AUD" and lower-case codes, returns 0, which Get
            /// maps to null. sCurr must not be null, because Equals is called on it.
            /// </summary>
            public static int GetProductCurrencyType(string sCurr)
            {
                if (sCurr.Equals("HKD"))
                    return 1;
                else if (sCurr.Equals("TWD"))
                    return 2;
                else if (sCurr.Equals("USD"))
                    return 3;
                else if (sCurr.Equals("JPY"))
                    return 4;
                else if (sCurr.Equals("EUR"))
                    return 5;
                else if (sCurr.Equals("IDR"))
                    return 6;
                else if (sCurr.Equals("GBP"))
                    return 7;
                else if (sCurr.Equals("CNY"))
                    return 8;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Market codes are sparse: 14, 28, 29, 36 to 39, 43 and 47 to 49 have no pair. In every
        /// entry the first argument equals its case in Get, and the name string appears twice with
        /// the same text.
        /// </summary>
        public class CurrencyPair
        {
            /// <summary>
            /// The three numeric arguments after the name are 2, 1 and 0 in every entry, while the
            /// next one varies from 0 to 4 between pairs. A new pair needs a field, a matching case
            /// in Get, and an entry in the ProductCurrency lists if it should appear there; without
            /// the case, Get returns null for its code.
            /// </summary>
            public static readonly FXCurrencyPair EURUSD = new FXCurrencyPair(7, "EURUSD", 2, 1, 0, 4, "EURUSD");
            public static readonly FXCurrencyPair USDJPY = new FXCurrencyPair(8, "USDJPY", 2, 1, 0, 2, "USDJPY");
            public static readonly FXCurrencyPair GBPUSD = new FXCurrencyPair(9, "GBPUSD", 2, 1, 0, 4, "GBPUSD");
            public static readonly FXCurrencyPair USDCHF = new FXCurrencyPair(10, "USDCHF", 2, 1, 0, 4, "USDCHF");
            public static readonly FXCurrencyPair AUDUSD = new FXCurrencyPair(11, "AUDUSD", 2, 1, 0, 4, "AUDUSD");
            public static readonly FXCurrencyPair USDCAD = new FXCurrencyPair(12, "USDCAD", 2, 1, 0, 4, "USDCAD");
            public static readonly FXCurrencyPair NZDUSD = new FXCurrencyPair(13, "NZDUSD", 2, 1, 0, 4, "NZDUSD");
            public static readonly FXCurrencyPair EURJPY = new FXCurrencyPair(15, "EURJPY", 2, 1, 0, 2, "EURJPY");
            public static readonly FXCurrencyPair GBPJPY = new FXCurrencyPair(16, "GBPJPY", 2, 1, 0, 2, "GBPJPY");
            public static readonly FXCurrencyPair CHFJPY = new FXCurrencyPair(17, "CHFJPY", 2, 1, 0, 2, "CHFJPY");
            public static readonly FXCurrencyPair AUDJPY = new FXCurrencyPair(18, "AUDJPY", 2, 1, 0, 2, "AUDJPY");
            public static readonly FXCurrencyPair CADJPY = new FXCurrencyPair(19, "CADJPY", 2, 1, 0, 2, "CADJPY");
            public static readonly FXCurrencyPair EURGBP = new FXCurrencyPair(20, "EURGBP", 2, 1, 0, 4, "EURGBP");
            public static readonly FXCurrencyPair EURCHF = new FXCurrencyPair(21, "EURCHF", 2, 1, 0, 4, "EURCHF");
            public static readonly FXCurrencyPair GBPCHF = new FXCurrencyPair(22, "GBPCHF", 2, 1, 0, 4, "GBPCHF");
            public static readonly FXCurrencyPair EURCAD = new FXCurrencyPair(23, "EURCAD", 2, 1, 0, 4, "EURCAD");
            public static readonly FXCurrencyPair EURAUD = new FXCurrencyPair(24, "EURAUD", 2, 1, 0, 4, "EURAUD");
            public static readonly FXCurrencyPair AUDCAD = new FXCurrencyPair(25, "AUDCAD", 2, 1, 0, 4, "AUDCAD");
            public static readonly FXCurrencyPair AUDNZD = new FXCurrencyPair(26, "AUDNZD", 2, 1, 0, 4, "AUDNZD");
            public static readonly FXCurrencyPair NZDJPY = new FXCurrencyPair(27, "NZDJPY", 2, 1, 0, 2, "NZDJPY");
            public static readonly FXCurrencyPair USDCNY = new FXCurrencyPair(30, "USDCNY", 2, 1, 0, 4, "USDCNY");
            public static readonly FXCurrencyPair USDTWD = new FXCurrencyPair(31, "USDTWD", 2, 1, 0, 3, "USDTWD");
            public static readonly FXCurrencyPair USDHKD = new FXCurrencyPair(32, "USDHKD", 2, 1, 0, 4, "USDHKD");
            public static readonly FXCurrencyPair USDIDR = new FXCurrencyPair(33, "USDIDR", 2, 1, 0, 1, "USDIDR");
            public static readonly FXCurrencyPair USDKRW = new FXCurrencyPair(34, "USDKRW", 2, 1, 0, 2, "USDKRW");
            public static readonly FXCurrencyPair USDINR = new FXCurrencyPair(35, "USDINR", 2, 1, 0, 3, "USDINR");
            public static readonly FXCurrencyPair GBPTWD = new FXCurrencyPair(40, "GBPTWD", 2, 1, 0, 3, "GBPTWD");
            public static readonly FXCurrencyPair EURTWD = new FXCurrencyPair(41, "EURTWD", 2, 1, 0, 3, "EURTWD");
            public static readonly FXCurrencyPair TWDJPY = new FXCurrencyPair(42, "TWDJPY", 2, 1, 0, 4, "TWDJPY");
            public static readonly FXCurrencyPair GBPHKD = new FXCurrencyPair(44, "GBPHKD", 2, 1, 0, 3, "GBPHKD");
            public static readonly FXCurrencyPair EURHKD = new FXCurrencyPair(45, "EURHKD", 2, 1, 0, 3, "EURHKD");
            public static readonly FXCurrencyPair HKDJPY = new FXCurrencyPair(46, "HKDJPY", 2, 1, 0, 3, "HKDJPY");
            /// <summary>
            /// Codes 50 to 53 use names that are not six-letter pairs; nothing in this class splits
            /// a name into two currencies, so the name only serves as a label.
            /// </summary>
            public static readonly FXCurrencyPair LLG = new FXCurrencyPair(50, "LLG", 2, 1, 0, 1, "LLG");
            public static readonly FXCurrencyPair LLS = new FXCurrencyPair(51, "LLS", 2, 1, 0, 2, "LLS");
            public static readonly FXCurrencyPair LCGG = new FXCurrencyPair(52, "LCGG", 2, 1, 0, 2, "LCGG");
            public static readonly FXCurrencyPair LCGO = new FXCurrencyPair(53, "LCGO", 2, 1, 0, 1, "LCGO");
            public static readonly FXCurrencyPair XAUTWD = new FXCurrencyPair(54, "XAUTWD", 2, 1, 0, 0, "XAUTWD");

            /// <summary>
            /// Any market code without a case returns null. Callers must check the result before use.
            /// </summary>
            public static FXCurrencyPair Get(int nMarketCode)
            {
                // Get(44) returns GBPHKD, while Get(43), which falls in a gap between codes,
                // reaches the default case.
                switch (nMarketCode)
                {
                    case 7: return EURUSD;
                    case 8: return USDJPY;
                    case 9: return GBPUSD;
                    case 10: return USDCHF;
                    case 11: return AUDUSD;
                    case 12: return USDCAD;
                    case 13: return NZDUSD;

                    case 15: return EURJPY;
                    case 16: return GBPJPY;
                    case 17: return CHFJPY;
                    case 18: return AUDJPY;
                    case 19: return CADJPY;
                    case 20: return EURGBP;
                    case 21: return EURCHF;
                    case 22: return GBPCHF;
                    case 23: return EURCAD;
                    case 24: return EURAUD;
                    case 25: return AUDCAD;
                    case 26: return AUDNZD;
                    case 27: return NZDJPY;

                    case 30: return USDCNY;
                    case 31: return USDTWD;
                    case 32: return USDHKD;
                    case 33: return USDIDR;
                    case 34: return USDKRW;
                    case 35: return USDINR;

                    case 40: return GBPTWD;
                    case 41: return EURTWD;
                    case 42: return TWDJPY;
                    case 44: return GBPHKD;
                    case 45: return EURHKD;
                    case 46: return HKDJPY;

                    case 50: return LLG;
                    case 51: return LLS;
                    case 52: return LCGG;
                    case 53: return LCGO;

                    case 54: return XAUTWD;
                    default: return null;
                }
            }
        }
    }
}
