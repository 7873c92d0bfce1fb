/*
 * Numbers each menu entry of the trading client, covering connection and settings items, view
 * windows and separators. The values are explicit and run from 0 to 71 with no gaps. The
 * preference manager turns a key's integer into a panel key string, so changing a number would
 * stop it matching preferences saved under the old one.
 */
namespace Lanvibex.OblaNor.Menu
{
    public enum FXMenuItemKey
    {
        /// <summary>
        /// Zero, so a default-initialized FXMenuItemKey reads as Unknown.
        /// </summary>
        Unknown = 0,
        ConnectionLogin = 1,
        ClientAccounts = 2,
        ConnectionLogout = 3,
        SettingsPreferences = 4,
        SettingsLookAndFeel = 5,
        SettingsChangePassword = 6,
        SettingsChangeServicePin = 7,
        SettingsSMSNotification = 8,
        SettingsLayout = 9,
        SettingsLoadLayout = 10,
        SettingsSaveLayout = 11,
        SettingsDefaultLayout = 12,
        ViewQuote = 13,
        ViewAdvQuote = 14,
        ViewOpenPositions = 15,
        ViewDailyTradingLogs = 16,
        ViewLiquidation = 17,
        ViewPendingOrder = 18,
        ViewPortfolioSummary = 19,
        ViewLimitOrder = 20,
        ViewAccountSummary = 21,
        ViewHistoricalTradingLog = 22,
        ViewChart = 23,
        ViewNews = 24,
        ViewProductFact = 25,
        ViewAnnouncement = 26,
        ViewDepreciated = 27,
        HelpAbout = 28,
        OtherSeparator = 29,
        ViewNewsStory = 30,
        ViewLimitOpenOrder = 31,
        ViewLimitCloseOrder = 32,
        ViewLimitOpenLog = 33,
        ViewLimitCloseLog = 34,
        Separator = 35,
        /// <summary>
        /// Login converts this to the panel key "36" and creates its preference when missing.
        /// FEPreferenceManager.MainPreference uses the same key.
        /// </summary>
        MainForm = 36,
        ViewOpenOrderConsolidate = 37,
        ViewCloseOrderConsolidate = 38,
        ViewHistorialLogConsolidate = 39,
        SettingsUpDownColor = 40,
        SettingsUpDownColorGreenUp = 41,
        SettingsUpDownColorRedUp = 42,
        MarketOrderLimitOpenCombineTicket = 43,
        ViewAAT = 44,
        ViewAATBuilder = 45,
        ViewAATExecutor = 46,
        ViewAATSignal = 47,
        SettingsShowToolbar = 48,
        ViewOpenOrderOutstanding = 49,
        ViewOpenOrderDNT = 50,
        ViewCloseOrderHistorical = 51,
        ViewCloseOrderDNT = 52,
        SettingsFont = 53,
        ViewOpenOrderGenOption = 54,
        ViewCloseOrderGenOption = 55,
        SettingsOneClickTrade = 56,
        SettingsOneClickTradeOn = 57,
        SettingsOneClickTradeOff = 58,
        SettingsShowReplyDialog = 59,
        SettingsShowReplyDialogAll = 60,
        SettingsShowReplyDialogFailOnly = 61,
        SettingsShowReplyDialogNone = 62,
        ConnectionSwitchAccount = 63,
        ViewPipCalculator = 64,
        SettingsShowReply = 65,
        SettingsSaveLayoutAs = 66,
        SettingsSaveLayoutWhenExit = 67,
        SettingsLayout1 = 68,
        SettingsLayout2 = 69,
        SettingsLayout3 = 70,
        ShortCutLayout = 71,
    }
}
