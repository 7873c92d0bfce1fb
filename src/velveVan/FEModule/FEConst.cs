/*
 * Holds the numeric codes, date and time format strings and panel keys shared across the trading
 * client. It also has three lookups that turn order status, settle status and order type numbers
 * into display text through RS.T. Each lookup that finds no match returns the localized "Unknown"
 * label followed by ": " and the raw number, so an unexpected code still shows up readably. The
 * static constructor fills BASE_DIRECTORY once, before the class's static members are first used.
 */
using System;
using System.Runtime.CompilerServices;
using belriNo;
using RS = Localization.Localizer;
namespace velveVan.FEModule
{
    /// <summary>
    /// Shared codes and formats for the trading client; values here must match the numbers the
    /// server and the belriNo enums use.
    /// </summary>
    public static class FEConst
    {
        /// <summary>
        /// Order action codes: the market and limit open/settle pairs take 0 to 3, and auto-settle
        /// takes 5.
        /// </summary>
        public const int ORDER_SETTLE_AUTO_SETTLE = 5;
        public const int ORDER_MARKET_ORDER_OPEN = 0;
        public const int ORDER_MARKET_ORDER_SETTLE = 1;
        public const int ORDER_LIMIT_ORDER_OPEN = 2;
        public const int ORDER_LIMIT_ORDER_SETTLE = 3;
        public const int PURE_AE_MODE = 1;
        public const int PURE_CS_MODE = 2;
        public const int DUAL_AGENT_MODE = 3;
        /// <summary>
        /// Agent login and logout reply codes compared against server results; callers test for
        /// equality with these values.
        /// </summary>
        public const int AGENT_LOGIN_CLIENT_SUCCESS = 1;
        public const int AGENT_LOGIN_CLIENT_INVALID_PASSWORD = 11;
        public const int AGENT_LOGIN_CLIENT_ALREADY_LOGIN = 1;
        public const int AGENT_LOGOUT_CLIENT_SUCCESS = 1;
        public const int ALLOW_HEDGE = 1;
        public const int NO_HEDGE_FIFO_SETTLE = 2;
        public const int NO_HEDGE_LIFO_SETTLE = 3;
        public const int DISPRESS_ALL_REPLY = 1;
        public const int DISPRESS_SUCCESS_REPLY = 2;
        public const int DISPRESS_NONE_OF_REPLY = 3;
        public const int DO_NOT_SHOW_CONFIRM_BUTTON = 0;
        public const int SHOW_CONFIRM_BUTTON = 1;
        public const int MAX_NO_OF_CLIENT_FOR_CS = 1;
        public const int OPTION_ORDER = 3;
        public const int OPTION_TYPE_NO_TOUCH = 0;
        public const int OPTION_TYPE_ONE_TOUCH = 1;
        public const int OPTION_TYPE_BINARY_OPTION = 10;
        public const int OPTION_ORDER_NO_UP_TOUCH = 0;
        public const int OPTION_ORDER_NO_DOWN_TOUCH = 1;
        public const int OPTION_ORDER_UP_TOUCH = 0;
        public const int OPTION_ORDER_DOWN_TOUCH = 1;
        /// <summary>
        /// These are .NET custom format strings, where "HH" is the 24-hour clock and "/" is
        /// replaced by the current culture's date separator, so output only shows slashes when
        /// formatted with a culture that uses them.
        /// </summary>
        public const string ServerDateFormat = "MM/dd/yyyy";
        public const string ClientDateFormat = "MM/dd/yyyy";
        public const string ServerDateTimeFormat = "MM/dd/yyyy HH:mm:ss";
        public const string ClientTimeFormat = "HH:mm:ss";
        public const string ClientTimeSimpleFormat = "HH:mm";
        public const string ClientDateTimeFormat = "MM/dd/yyyy HH:mm:ss";
        public const string ClientDateTimeWeekdayFormat = "EEE, MM/dd/yyyy HH:mm:ss";
        public const string ClientNewsDateTimeFormat = "MM-dd HH:mm";
        public const string MonthDateFormat = "MM/dd";
        public const string ServerDateFormatSTZ = "MM/dd/yyyy";
        public const string ClientDateFormatSTZ = "MM/dd/yyyy";
        /// <summary>
        /// Margin alert levels run from 0 to 3 as plain integers.
        /// </summary>
        public const int CURRENT_MARGIN_ALERT_LEVEL_0 = 0;
        public const int CURRENT_MARGIN_ALERT_LEVEL_1 = 1;
        public const int CURRENT_MARGIN_ALERT_LEVEL_2 = 2;
        public const int CURRENT_MARGIN_ALERT_LEVEL_3 = 3;
        /// <summary>
        /// Visibility codes and the tradable codes below share the values 1 to 3 for quote only,
        /// chart only and both; only the tradable set adds 0 for not tradable.
        /// </summary>
        public const int VISIBLE_QUOTEONLY = 1;
        public const int VISIBLE_CHARTONLY = 2;
        public const int VISIBLE_QUOTECHART = 3;
        public const int NON_TRADABLE = 0;
        public const int TRADABLE_QUOTEONLY = 1;
        public const int TRADABLE_CHARTONLY = 2;
        public const int TRADABLE_QUOTECHART = 3;
        public const int TIMEORDER_BARRIER_RANGE_PERCENT = 30;
        public const int TIMEORDER_MIN_INTERVAL = 10;
        public const int TIMEORDER_WEEK_RANGE = 1;
        public const int TIMEORDER_MIN_BEFORE_DAYEND = 30;
        public const int TIMEORDER_MIN_AFTER_DAYEND = 30;
        public const int TIMEORDER_PROTECTION = 0;
        public const int QUOTE_CUSTOM_TAB_CODE = 0;
        public const int QUOTE_CUSTOM_TAB_SHOWING_PRODUCT_LIMIT = 20;
        /// <summary>
        /// Name shown for the custom quote tab, whose code is QUOTE_CUSTOM_TAB_CODE.
        /// </summary>
        public const string QUOTE_CUSTOM_TAB_NAME = "Custom";
        public const int PRICE_PRECISION = 9;
        public const int PRICE_SCALE = 4;
        public const int SERVER_APP = 0;
        public const int SERVER_MARKET = 1;
        public const int SERVER_QUOTE = 2;
        public const int SERVER_STATUS_CONNECTED = 0;
        public const int SERVER_STATUS_LOST = 1;
        public const int SERVER_STATUS_SUSPENDED = 2;
        /// <summary>
        /// Numbering starts at 1, so default(FEPanelKey), which is 0, matches no named panel.
        /// </summary>
        public enum FEPanelKey
        {
            AccountSummary = 1,
            Chart = 2,
            NewsList = 3,
            ClosedPosition = 4,
            HedgeSettleItemList = 5,
            LimitOrder = 6,
            OpenPosition = 7,
            PendingOrders = 8,
            PortfolioSummary = 9,
            DailyTradingLog = 10,
            ForexProductList = 11,
            AdvancedQuote = 12,
            Quote = 13,
            HistoricalTradingLog = 14,
            LookAndFeel = 15,
            Announcement = 16
        }
        /// <summary>
        /// Comparison operator text written out as strings for display.
        /// </summary>
        public const string GREATER_EQUAL_TO = ">=";
        public const string LESS_EQUAL_TO = "<=";
        /// <summary>
        /// Product master types numbered 0 to 4.
        /// </summary>
        public const int MASTER_TYPE_FOREX = 0;
        public const int MASTER_TYPE_CFD = 1;
        public const int MASTER_TYPE_STOCK = 2;
        public const int MASTER_TYPE_OPTION = 3;
        public const int MASTER_TYPE_PHYSICAL_GOLD = 4;
        public const string PREFIX_LIMIT_ORDER_TICKET_NUMBER = "-";
        /// <summary>
        /// Not const or readonly, so it is set in the static constructor and any code can later
        /// overwrite it.
        /// </summary>
        public static string BASE_DIRECTORY;
        /// <summary>
        /// Case labels are enum members cast to int, so a code missing from FXOrderStatus, such as
        /// 7 or 9, drops out of the switch to the unknown text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetOrderStatusDesc(int nStatus)
        {
            switch (nStatus)
            {
                case (int)FXOrderStatus.OUTSTANDING:    // 1
                    return RS.T("Outstanding");
                case (int)FXOrderStatus.PARTIAL_SETTLED: // 2
                    return RS.T("Partially Settled");
                case (int)FXOrderStatus.FULLY_SETTLED:  // 3
                    return RS.T("Fully Settled");
                case (int)FXOrderStatus.ORDER_DONE:     // 4
                    // ORDER_DONE is shown as "Cancelled", not as a finished order.
                    return RS.T("Cancelled");
                case (int)FXOrderStatus.DEALER_PENDING: // 5
                    return RS.T("Dealer Pending");
                case (int)FXOrderStatus.REQUOTE:        // 6
                    return RS.T("Requote");
                case (int)FXOrderStatus.PRICE_EXPIRED: // 8
                    return RS.T("Price Expired - Failed");
                case (int)FXOrderStatus.TIMEOUT://10
                    return RS.T("Timeout");
            }
            // For example, nStatus 7 returns the translated "Unknown Status" followed by ": 7".
            return RS.T("Unknown Status") + ": " + nStatus;
        }

        /// <summary>
        /// Works like GetOrderStatusDesc but against FXOrderSettleStatus, whose numbers differ:
        /// here 6 and 8 are the unmatched gaps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetOrderSettleStatusDesc(int nStatus)
        {

            switch (nStatus)
            {
                case (int)FXOrderSettleStatus.ACTIVE:   //1
                    return RS.T("Active");
                case (int)FXOrderSettleStatus.DONE: //2
                    return RS.T("Done");
                case (int)FXOrderSettleStatus.DELETED: //3
                    // DELETED uses the same "Cancelled" text as ORDER_DONE in the order status
                    // lookup.
                    return RS.T("Cancelled");
                case (int)FXOrderSettleStatus.DEALER_PENDING://4
                    return RS.T("Dealer Pending");
                case (int)FXOrderSettleStatus.REQUOTE://5
                    return RS.T("Requote");
                case (int)FXOrderSettleStatus.PRICE_EXPIRED://7
                    return RS.T("Price Expired - Failed");
                case (int)FXOrderSettleStatus.TIMEOUT://9
                    return RS.T("Timeout");
            }
            return RS.T("Unknown Status") + ": " + nStatus;
        }


        /// <summary>
        /// nType is read from an FXOrderType object, not from a compile-time constant, so it can't
        /// be a switch case label. The chain compares each one in turn, and the first match wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetOrderTypeDesc(int nOrderType)
        {
            if (nOrderType == FXOrderType.LIMIT_DAILY.nType) return RS.T("Limit Daily");
            else if (nOrderType == FXOrderType.LIMIT_GTF.nType) return RS.T("Limit GTF");
            else if (nOrderType == FXOrderType.LIMIT_MOC.nType) return RS.T("Limit MOC");
            else if (nOrderType == FXOrderType.LIMIT_TIME_ORDER.nType) return RS.T("Limit TAO");
            else if (nOrderType == FXOrderType.MARKET_AUTO.nType) return RS.T("Market Auto");
            else if (nOrderType == FXOrderType.DEALER_ACCEPT.nType) return RS.T("Market Manual");
            else if (nOrderType == FXOrderType.LIMIT_GTC.nType) return RS.T("Limit GTC");
            else if (nOrderType == FXOrderType.OPTION.nType) return RS.T("Option Order");
            // Reached when no nType matches, for example a type code the client has no label for.
            return RS.T("Unknown Order Type") + ": " + nOrderType;
        }

        /// <summary>
        /// An explicit static constructor makes the runtime run it right before the first static
        /// member access. Const fields are copied into calling code at compile time, so reading
        /// them does not trigger it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static FEConst()
        {
            // Takes the base directory of the current application domain, the folder the program
            // loads from, and not the process's working directory.
            BASE_DIRECTORY = AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
