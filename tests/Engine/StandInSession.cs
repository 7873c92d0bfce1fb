using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using belriNo;
using FXServer;
using Lanvibex.Util;
using QuoteClient;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using velveVan.Trade;
using velveVan.Trade.Listener;
using zalleVan.Common;
using zalviVo;

namespace Lanvibex.Tests.Engine
{
    /// <summary>
    /// Starts the stand-in server on free loopback ports and loads the server properties from its
    /// URL into FEModule, as the program does before its login window.
    /// </summary>
    public sealed class StandInSession : IDisposable
    {
        public StandInServer Server { get; }
        /// <summary>
        /// A unique file per fixture keeps concurrent fixtures from sharing one cache.
        /// </summary>
        public string CachePath { get; } = Path.Combine(Path.GetTempPath(), "lanvibex-006-" + Guid.NewGuid().ToString("N") + ".properties");

        public StandInSession()
        {
            ServerSettings settings = ServerSettings.Load();
            // Port 0 lets the system pick free ports; the tests read the ports the server actually
            // bound from Server.
            settings.PropertiesPort = settings.ASPort = settings.QSPort = settings.MSPort = 0;
            Server = StandInServer.Start(settings);
            FEServerProperties.CreateInstance();
            // The constructor cannot be async, so it blocks on the load; a failed load stops the
            // fixture before any case runs.
            if (!FEServerProperties.FEInstance.GetServerProperties(new[] { Server.PropertiesUrl }, CachePath).Result)
                throw new InvalidOperationException("No server properties from " + Server.PropertiesUrl);
            FEServerProperties.FEInstance.Init();
            FEModule.Initialize(FEServerProperties.FEInstance, typeof(FXSocket));
        }

        /// <summary>Logs in on channel 0; the reply must be a client login (status 2).</summary>
        public async Task<FXUserInfo> Login(string loginID = "demo", string password = "demo1234")
        {
            FXResponse reply = await FEModule.LoginUserAsync(0, loginID, password, true);
            // A refused login throws with the reply code and message instead of returning a user.
            Assert(reply != null && reply.Reply == 2, "login failed: " + (reply == null ? "null" : reply.Reply + " " + reply.Message));
            return (FXUserInfo)reply.ObjResponse;
        }

        public async Task Logout()
        {
            // The market control manager is closed and cleared separately from the trade logout.
            if (FEModule.FEMarketControlManager != null)
            {
                FEModule.FEMarketControlManager.Close();
                FEModule.FEMarketControlManager = null;
            }
            // Logout is only sent while a user is logged in, so calling Logout twice, as Dispose
            // does after a case, is harmless.
            if (FEModule.TradeManager != null && FEModule.TradeManager.ControlManager.UserInfo != null)
                await FEModule.LogoutUser(false);
        }

        /// <summary>
        /// Checks the condition every 100 ms, counting only the delays, so 20000 gives at most 201
        /// checks, and the time spent in the condition is extra.
        /// </summary>
        public static async Task<bool> WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            for (int waited = 0; !condition(); waited += 100)
            {
                if (waited >= timeoutMs)
                    return false;
                await Task.Delay(100);
            }
            return true;
        }

        static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        public void Dispose()
        {
            // Logs out before the server stops, then removes the cache file.
            Logout().Wait();
            Server.Stop();
            File.Delete(CachePath);
        }
    }

    /// <summary>Records what the client update thread pushes, as FEControlManager receives it.</summary>
    public class UpdateRecorder : FEClientUpdateListener
    {
        /// <summary>
        /// The fields are volatile because the listener is called on the client update thread while
        /// the test reads them from its own task.
        /// </summary>
        public volatile List<FXClientAccount> Accounts;
        public volatile List<FXOrderOpen> Opens;
        public volatile List<FXOrderClose> Closed;
        public volatile List<FXLimitOrderOpen> LimitOpens;

        /// <summary>
        /// Each callback keeps the list it is handed, so a test sees the whole latest list, not the
        /// changes.
        /// </summary>
        public void OnClientAccountChanged(List<FXClientAccount> list) { Accounts = list; }
        public void OnOpenPositionChanged(List<FXOrderOpen> list) { Opens = list; }
        public void OnClosedPositionChanged(List<FXOrderClose> list) { Closed = list; }
        public void OnLimitOpenChanged(List<FXLimitOrderOpen> list) { LimitOpens = list; }
        public void OnOrderConsolidateChanged(List<FXOrderConsolidate> list) { }
        public void OnOrderConsolidateHistoricalChanged(List<FXOrderConsolidateHistorical> list) { }
        public void OnOrderConsolidateHistChanged() { }
        public void OnLimitSettleChanged(List<FXLimitOrderSettle> list) { }
        public void OnUserSessionInvalid(int nLoginOverrideStatus) { }
        public void OnClientSessionInvalid(string[] sClientCode) { }
        public void OnAppServerLost() { }
        public void OnAppServerResume() { }
        public void RebuildProductList(bool isSwitchAccount) { }
        public void RebuildAgentAndClientParameter() { }
        public void OnClientProductParamChanged(List<FXClientProductParam> list) { }
        public void OnDailyOrderChanged(List<FXOrderOpen> list) { }
        public void OnServerTimeChanged(DateTime serverTime, long serverLocalTimeDiff) { }
        public void OnBranchSettingChanged() { }
        public void OnOrderListChanged() { }
        public void OnPriceRateUpdateMapChanged() { }
        public void OnInitClientUpdateThreadIntervals() { }
    }

    public class QuoteRecorder : QuoteListener
    {
        public volatile Dictionary<string, QuotePriceUpdate> FullQuoteMap;
        public void OnQuoteChange(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuotePriceUpdate> newQuoteList) { FullQuoteMap = fullQuoteMap; }
        public void OnQuoteServerConnected() { }
        public void OnQuoteServerLost() { }
        public void OnQuoteServerResumed() { }
    }

    public class ChartRecorder : IFEChartRequestCaller
    {
        public volatile List<FXChartData> Bars;
        public void ChartDataDidUpdated(List<FXChartData> productChartList, ChartData rawChartData, bool fullUpdate, int smallestUpdateIndex, double price, int decimalPlace, FEChartRequestWorker.ChartDataUpdateType updateType)
        {
            // Empty pushes are ignored, so Bars stays null until the first data with bars.
            if (productChartList != null && productChartList.Count > 0)
                Bars = productChartList;
        }
    }

    public class NewsRecorder : IFEMarketControlManagerListener
    {
        private int requestID;
        public volatile IList<NewsItem> Requested;
        public string GetLangCode() { return "en"; }
        public int GetRequestID() { return requestID; }
        public void SetRequestID(int id) { requestID = id; }
        public int GetMarketCode() { return 0; }
        public int GetInterval() { return 0; }
        public int GetPoint() { return 0; }
        public long GetLastChartTime() { return 0; }
        public void OnConnected() { }
        public void OnConnectionLost() { }
        public void OnConnectionFailed() { }
        public void OnChartDataPublication(bool fullUpdate, ChartData data) { }
        public void OnSubscribeChartFail() { }
        public void OnUnsubscribeChartAck() { }
        public void OnNewsHeadlines(bool fullUpdate, bool latestNews, IList<NewsItem> headlineList) { }
        public void OnNewsStory(NewsStoryItem story) { }
        public void OnNewsStoryFail(string error) { }
        public void OnSubscribeFail() { }
        public void OnNewsUnsubscribeAck() { }
        /// <summary>
        /// Only the headlines of a news request are kept; Requested stays null until one arrives.
        /// </summary>
        public void OnNewsRequest(IList<NewsItem> reqHeadlineList) { Requested = reqHeadlineList; }
        public void OnNewsRequestFailed() { }
    }
}
