/*
 * Logs a trading user in or switches between coexisting accounts by delegating to TradeManager.
 * LoginUserAsync prepares the trade manager for a channel, records that channel, connects to the
 * app server and then logs in. An account switch first closes any market control manager and
 * always reconnects the market server afterward. When the switch reply is accepted, it starts
 * quote, profit/loss and order services through FEControlManager.
 */
#region

using System;
using System.Threading.Tasks;
using velveVan.Trade;

#endregion

namespace velveVan.FEModule
{
    public static partial class FEModule
    {
        // 初始化交易用戶 (當多帳號共存時, 用這個做帳號切換)

        public static async Task<FXResponse> LoginUserByAutoSwitch(string sAccountType)
        {
            // The current market control manager is closed and cleared before the account changes.
            if (FEMarketControlManager != null)
            {
                FEMarketControlManager.Close();
                FEMarketControlManager = null;
            }

            var FXResponse = await TradeManager.LoginUserByAutoSwitch(sAccountType);

            // Only replies 1 and 2 start these services; any other reply skips them but still
            // reconnects below.
            if (FXResponse.Reply == 1 || FXResponse.Reply == 2)
            {
                await FEControlManager.Init();
                TradeManager.StartQuoteUpdateListener();
                FEControlManager.StartPLCalculateManager();
                FEControlManager.ChangeOrderExtraProduct();
            }

            ReconnectMarketServer();

            return FXResponse;
        }

        // 初始化交易用戶

        public static async Task<FXResponse> LoginUserAsync(int channelIndex, string sLoginID, string sPassword,
            bool bOverride)
        {
            // channelIndex must select an entry in Properties.ChannelNames, which is read here and
            // in the login message.
            InitTradeManager(channelIndex);
            FEModule.LoginedChannelIndex = channelIndex;
            FEModule.LoginedChannelName = Properties.ChannelNames[channelIndex];

            // 建立與AppServer間的連線
            await TradeManager.ConnectToAppServer();

            var loginMessage = string.Format("Lanvibex {0} {1}", Properties.Platform, Properties.ChannelNames[channelIndex]);

            var FXResponse = await TradeManager.LoginUserByFrontEnd(sLoginID, sPassword, bOverride, loginMessage);

            return FXResponse;
        }

        public static async Task<FXResponse> VerifyUserOTP(string sLoginID, string sOTPSecret, string sOTP)
        {
            return await TradeManager.VerifyUserOTP(sLoginID, sOTPSecret, sOTP);
        }

        // 修改交易用戶密碼
        public static async Task<int> ChangeUserPassword(string sCurrentPassword, string sNewPassword)
        {
            var FXResponse = await TradeManager.ChangePassword(sCurrentPassword, sNewPassword);

            // Only the numeric reply code reaches the caller; the rest of the response is dropped.
            return FXResponse.Reply;
        }
    }
}
