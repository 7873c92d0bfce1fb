/*
 * Runs each trading-engine job end to end through the static FEModule entry points against the
 * server held by the shared StandInSession fixture. Each test checks both the reply codes and what
 * reaches the registered listeners. InSession wraps a job in a login and a logout and passes the
 * logged-in user code to the job. Most tests then register a recorder on FEModule.TradeManager and
 * poll it with StandInSession.WaitFor, because updates arrive some time after the request returns.
 * Because xUnit gives every test in this class the same fixture instance, tests that open
 * positions settle them before returning, and the password test restores the password it changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using belriNo;
using velveVan;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using velveVan.Trade;
using Xunit;

namespace Lanvibex.Tests.Engine
{
    /// <summary>
    /// The jobs of the trading engine, each run from FEModule as the UI runs it, against the
    /// stand-in server.
    /// </summary>
    public class EngineJobTests : IClassFixture<StandInSession>
    {
        /// <summary>
        /// Market code of the "EURUSD" product on this server: MarketOrder_IsOpened_AndSettled
        /// checks that an order placed for "EURUSD" comes back with this nMarketCode, and other
        /// tests pass it wherever a market code is expected.
        /// </summary>
        private const int EURUSD = 1;
        private readonly StandInSession session;

        public EngineJobTests(StandInSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Logs out in finally, so a failing assertion inside the job still ends the session and
        /// the next test in the shared fixture can log in again. Defaults to the demo account; only
        /// the password test passes another login.
        /// </summary>
        private async Task InSession(Func<string, Task> job, string loginID = "demo", string password = "demo1234")
        {
            FXUserInfo user = await session.Login(loginID, password);
            try
            {
                await job(user.sUserCode);
            }
            finally
            {
                await session.Logout();
            }
        }

        [Fact]
        public void ServerProperties_AreLoadedFromTheUrl_AndCachedEncrypted()
        {
            // FEInstance has already been filled by the fixture; the first AS host and the first
            // AS and MS ports must match the server's own settings.
            Assert.Equal("127.0.0.1", FEServerProperties.FEInstance.ASHosts[0][0]);
            Assert.Equal(session.Server.ASPort, FEServerProperties.FEInstance.ASFromPorts[0][0]);
            Assert.Equal(session.Server.MSPort, FEServerProperties.FEInstance.MSFromPorts[0][0]);

            // The cache file on disk must not show the property names as plain text, yet a fresh
            // FEServerProperties reading that same file must get the values back.
            string cache = File.ReadAllText(session.CachePath);
            Assert.DoesNotContain("ASHosts", cache);
            var cached = new FEServerProperties();
            Assert.True(cached.GetServerProperties(session.CachePath));
            cached.Init();
            // The QS port is checked here because the live instance above was checked only for AS
            // and MS, so all three port lists are covered between the two.
            Assert.Equal(session.Server.QSPort, cached.QSFromPorts[0][0]);
        }

        [Fact]
        public async Task Login_StartsTheSession()
        {
            await InSession(async client =>
            {
                // The demo login maps to client code C00001 on this server.
                Assert.Equal("C00001", client);
                // The session ID held by the client must be one the server's book has registered,
                // and product parameters for market code 1 must be loaded once login is done.
                Assert.True(session.Server.Book.IsSession(FEModule.TradeManager.ControlManager.SessionID));
                Assert.NotNull(FEModule.FEControlManager.GetProductParam(client, EURUSD));
                // Gives the async lambda an await; every check above is synchronous.
                await Task.CompletedTask;
            });
        }

        [Fact]
        public async Task Login_WithAWrongPassword_IsRefused()
        {
            // Called directly rather than through InSession, because this login must fail and
            // there would be no session to log out of.
            FXResponse reply = await FEModule.LoginUserAsync(0, "demo", "wrong", true);

            Assert.NotEqual(1, reply.Reply);
            Assert.NotEqual(2, reply.Reply);
            // Beyond the reply code, a refused login must leave no session state behind: no
            // session ID and no user info on the control manager.
            Assert.True(string.IsNullOrEmpty(FEModule.TradeManager.ControlManager.SessionID));
            Assert.Null(FEModule.TradeManager.ControlManager.UserInfo);
        }

        [Fact]
        public async Task AccountData_IsPolled_AndPushedToTheListener()
        {
            await InSession(async client =>
            {
                var updates = new UpdateRecorder();
                FEModule.TradeManager.AddClientUpdateListener(updates);
                // The login already holds the account; an order changes it on the server, and the
                // next poll brings the new account data.
                await FEModule.TradeManager.OpenMarketOrder("EURUSD", 1m, OrderSide.BUY, client, "open-3", -1, null, null, null, null, null, null, 0, PriceType.LATEST_PRICE, 0, false);

                // The account is pushed before the positions of the same poll: wait for the position.
                Assert.True(await StandInSession.WaitFor(() => updates.Accounts != null && updates.Opens != null && updates.Opens.Count == 1));
                // Single also fails if more than one account record was pushed.
                FXClientAccount account = updates.Accounts.Single();
                Assert.Equal(client, account.sClientCode);
                Assert.True(account.numBalance > 0);
                Assert.Single(updates.Opens);
                // Settles the position so that later tests, which wait for exactly one open
                // position, start from none.
                await FEModule.TradeManager.CloseMarketOrder(updates.Opens[0], 1m, null, "settle-3", 0, PriceType.LATEST_PRICE, true);
            });
        }

        [Fact]
        public async Task Quotes_AreStreamed_ToTheListener()
        {
            await InSession(async client =>
            {
                var quotes = new QuoteRecorder();
                FEModule.TradeManager.AddQuoteListener(quotes);

                // A null map means no push has reached the listener yet, so the wait covers both
                // the first push and the EURUSD entry.
                Assert.True(await StandInSession.WaitFor(() => quotes.FullQuoteMap != null && quotes.FullQuoteMap.ContainsKey("EURUSD")));
                var eurusd = quotes.FullQuoteMap["EURUSD"];
                // Bid must stay strictly below ask in the streamed quote.
                Assert.True(decimal.Parse(eurusd.sBid) < decimal.Parse(eurusd.sAsk));
            });
        }

        [Fact]
        public async Task FloatingPL_FollowsTheQuotes()
        {
            await InSession(async client =>
            {
                var updates = new UpdateRecorder();
                FEModule.TradeManager.AddClientUpdateListener(updates);
                FEControlManager fe = FEModule.FEControlManager;
                await FEModule.TradeManager.OpenMarketOrder("EURUSD", 1m, OrderSide.BUY, client, "open-4", -1, null, null, null, null, null, null, 0, PriceType.LATEST_PRICE, 0, true);
                // Both the FE control manager's consolidated list and the recorder must show the
                // one new position before P/L is checked.
                Assert.True(await StandInSession.WaitFor(() => fe.OpenOrderFXList.Count == 1 && updates.Opens != null && updates.Opens.Count == 1));
                FXOrderConsolidate position = fe.OpenOrderFXList[0];

                // The P/L of the position is worked out on the client at each quote: it matches the
                // bid of the moment and takes at least two values as the price moves.
                var seen = new HashSet<decimal>();
                // Passes only when the position's P/L equals (bid − open price) × unit contract
                // size and also the client's total floating P/L, which holds because this is the
                // only open position; the set must then hold two different values. For example, an
                // open price of 1.1000, a bid of 1.1005 and a contract size of 100000 give 50. The
                // bid is parsed with InvariantCulture so that this check is not affected by the
                // culture switch below.
                Func<bool> plFollows = () =>
                {
                    decimal bid = decimal.Parse(fe.QSManager.GetFullQuotePriceUpdateMap()["EURUSD"].sBid, CultureInfo.InvariantCulture);
                    decimal? pl = fe.GetOrderFloatingPL(position.nID.Value);
                    if (pl == null || pl != (bid - position.numOpenPrice) * position.nUnitContractSize || pl != fe.GetClientTotalFPL(client))
                        return false;
                    seen.Add(pl.Value);
                    return seen.Count > 1;
                };
                bool follows = await StandInSession.WaitFor(plFollows);

                // Under a comma culture the feed's dot prices give the same P/L.
                seen.Clear();
                // DefaultThreadCurrentCulture sets the culture of threads that have not set their
                // own, so prices are processed under de-DE from here on, while the check keeps its
                // invariant parse.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
                try
                {
                    follows &= await StandInSession.WaitFor(plFollows);
                }
                finally
                {
                    // Null restores the system default for threads that have not set their own
                    // culture, so later tests are unaffected.
                    CultureInfo.DefaultThreadCurrentCulture = null;
                }
                await FEModule.TradeManager.CloseMarketOrder(updates.Opens[0], 1m, null, "settle-4", 0, PriceType.LATEST_PRICE, true);
                // Asserted only after settling, so a failed wait still closes the position instead
                // of leaving it open for the next test.
                Assert.True(follows);
            });
        }

        [Fact]
        public async Task MarketOrder_IsOpened_AndSettled()
        {
            await InSession(async client =>
            {
                var updates = new UpdateRecorder();
                TradeManager trade = FEModule.TradeManager;
                trade.AddClientUpdateListener(updates);

                FXResponse open = await trade.OpenMarketOrder("EURUSD", 1m, OrderSide.BUY, client, "open-1", -1, null, null, null, null, null, null, 0, PriceType.LATEST_PRICE, 0, true);
                Assert.Equal(1, open.Reply);
                // The reply returns before the position is pushed, so the test waits on the
                // recorder rather than reading it at once.
                Assert.True(await StandInSession.WaitFor(() => updates.Opens != null && updates.Opens.Count == 1));
                FXOrderOpen position = updates.Opens[0];
                Assert.Equal(EURUSD, position.nMarketCode);

                FXResponse settle = await trade.CloseMarketOrder(position, 1m, null, "settle-1", 0, PriceType.LATEST_PRICE, true);
                Assert.Equal(1, settle.Reply);
                // After settling, the open list must be empty and the closed list must hold an
                // entry with the same nID as the settled position.
                Assert.True(await StandInSession.WaitFor(() => updates.Opens.Count == 0 && updates.Closed != null && updates.Closed.Any(c => c.nID == position.nID)));
            });
        }

        [Fact]
        public async Task LimitOrder_IsSet_Amended_AndCancelled()
        {
            await InSession(async client =>
            {
                var updates = new UpdateRecorder();
                TradeManager trade = FEModule.TradeManager;
                trade.AddClientUpdateListener(updates);

                // A GTC limit buy of size 1 at 1.0; afterwards LimitOpens must hold exactly one
                // order.
                FXResponse set = await trade.SetLimitOpen(client, "EURUSD", OrderSide.BUY, 1m, FXOrderType.TYPE_LIMIT_GTC, 1.0m, null, null, null, null, null, null, "limit-1", true);
                Assert.Equal(1, set.Reply);
                Assert.True(await StandInSession.WaitFor(() => updates.LimitOpens != null && updates.LimitOpens.Count == 1));

                FXResponse amend = await trade.AmendLimitOpen(updates.LimitOpens[0], 2m, FXOrderType.TYPE_LIMIT_GTC, 1.01m, null, null, null, null, null, null);
                Assert.Equal(1, amend.Reply);
                // Waits until the listed order shows the new price of 1.01, then checks that the
                // size also changed from 1 to 2.
                Assert.True(await StandInSession.WaitFor(() => updates.LimitOpens.Count == 1 && updates.LimitOpens[0].numLimitPrice == 1.01m));
                Assert.Equal(2m, updates.LimitOpens[0].numSize);

                FXResponse cancel = await trade.CancelLimitOpen(updates.LimitOpens[0]);
                Assert.Equal(1, cancel.Reply);
                // Cancellation counts as done once LimitOpens is empty.
                Assert.True(await StandInSession.WaitFor(() => updates.LimitOpens.Count == 0));
            });
        }

        [Fact]
        public async Task AccountBalance_AndStatement_AreQueried()
        {
            await InSession(async client =>
            {
                TradeManager trade = FEModule.TradeManager;
                var updates = new UpdateRecorder();
                trade.AddClientUpdateListener(updates);
                // A sell is opened and settled first, so today's liquidation record holds an
                // EURUSD entry for the statement query below.
                await trade.OpenMarketOrder("EURUSD", 1m, OrderSide.SELL, client, "open-2", -1, null, null, null, null, null, null, 0, PriceType.LATEST_PRICE, 0, true);
                Assert.True(await StandInSession.WaitFor(() => updates.Opens != null && updates.Opens.Count == 1));
                await trade.CloseMarketOrder(updates.Opens[0], 1m, null, "settle-2", 0, PriceType.LATEST_PRICE, true);

                // Both queries are dated today and compare their replies with
                // WorkerConstant.SUCCESS_CODE; each payload arrives in ObjResponse and is cast to
                // the type the test expects for that query.
                FXResponse balance = await trade.GetAccountBalance(client, DateTime.Today);
                Assert.Equal(WorkerConstant.SUCCESS_CODE, balance.Reply);
                Assert.Equal(client, ((FXClientAccountBackDate)balance.ObjResponse).sClientCode);

                FXResponse statement = await trade.GetLiquidationRecord(client, DateTime.Today);
                Assert.Equal(WorkerConstant.SUCCESS_CODE, statement.Reply);
                var settled = (List<FXOrderClose>)statement.ObjResponse;
                // Any settled order with market code 1 passes, so settlements made by earlier
                // tests on the same day also count.
                Assert.Contains(settled, o => o.nMarketCode == EURUSD);
            });
        }

        [Fact]
        public async Task ChangePassword_TakesEffectAtTheNextLogin()
        {
            await InSession(async client =>
            {
                // Uses the demo2 account so that changing its password cannot break the demo
                // logins made by the other tests.
                Assert.Equal(1, await FEModule.ChangeUserPassword("demo1234", "changed99"));
            }, "demo2");

            // The job is empty: logging in with the new password is the step under test.
            await InSession(client => Task.CompletedTask, "demo2", "changed99");
            // Changes the password back, so demo2 has its first password again for the rest of the
            // fixture's life.
            await InSession(async client =>
            {
                Assert.Equal(1, await FEModule.ChangeUserPassword("changed99", "demo1234"));
            }, "demo2", "changed99");
        }

        [Fact]
        public async Task Logout_EndsTheSessionOnTheServer()
        {
            // Logs in and out directly instead of through InSession, so the session ID can be read
            // before logout and the state checked after it.
            await session.Login();
            string sessionID = FEModule.TradeManager.ControlManager.SessionID;

            await session.Logout();

            // Logout clears FEModule.TradeManager, and the server's book must no longer know the
            // old session ID.
            Assert.Null(FEModule.TradeManager);
            Assert.False(session.Server.Book.IsSession(sessionID));
        }

        [Fact]
        public async Task ChartHistory_AndNews_ComeFromTheMarketServer()
        {
            await InSession(async client =>
            {
                var chart = new ChartRecorder();
                // Chart bars come through FEChartRequestManager.Instance rather than TradeManager;
                // the wait allows 30 seconds for the first bars.
                FEChartRequestManager.Instance.SubscribeChart(chart, EURUSD, 1, 50);
                Assert.True(await StandInSession.WaitFor(() => chart.Bars != null, 30000));
                Assert.All(chart.Bars, bar => Assert.True(bar.Low <= bar.High));
                // Unsubscribes so the recorder stops receiving chart updates once its check is
                // done.
                FEChartRequestManager.Instance.UnsubscribeChart(chart);

                var news = new NewsRecorder();
                FEModule.FEMarketControlManager.AddNewsListener(news);
                // Asks for English news from the last two days; the listener's Requested list must
                // then be set and non-empty.
                await FEModule.FEMarketControlManager.RequestNews(news, "en", DateTime.Now.AddDays(-2), DateTime.Now);
                Assert.True(await StandInSession.WaitFor(() => news.Requested != null));
                Assert.NotEmpty(news.Requested);
            });
        }
    }
}
