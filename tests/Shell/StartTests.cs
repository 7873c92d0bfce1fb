using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FXServer;
using Lanvibex.MideNia.Login;
using Lanvibex.MideNia.Position.OpenOrderConsolidate;
using Lanvibex.MideNia.Quote;
using Lanvibex.MideNia.Tickets;
using Lanvibex.Preference;
using velveVan.FEModule;
using velveVan.Trade;
using Xunit;

namespace Lanvibex.Tests.Shell
{
    /// <summary>
    /// The program's start and an order, through the login, quote, ticket and positions windows
    /// against the stand-in server, on a Windows Forms message loop.
    /// </summary>
    public class StartTests : IDisposable
    {
        private class StandInPlatform : Platform
        {
            private readonly string url;
            public StandInPlatform(string url) { this.url = url; }
            /// <summary>
            /// Points the server properties lookup at this class's own server.
            /// </summary>
            public override string[] GetServerPropertiesUrls() { return new[] { url }; }
        }

        private readonly StandInServer server;

        public StartTests()
        {
            ServerSettings settings = ServerSettings.Load();
            settings.PropertiesPort = settings.ASPort = settings.QSPort = settings.MSPort = 0;
            server = StandInServer.Start(settings);
            // Platform.instance is static, so this affects everything in the process that reads
            // it.
            Platform.instance = new StandInPlatform(server.PropertiesUrl);
            // A unique file for each test instance, deleted in Dispose.
            FEPreferenceManager.PrefFilePath = Path.Combine(Path.GetTempPath(), "lanvibex-001-" + Guid.NewGuid().ToString("N") + ".pref");
        }

        public void Dispose()
        {
            // The logout runs through OnUI so its continuations run on a thread that pumps
            // messages. The server stops only after the logout.
            OnUI(async () =>
            {
                if (FEModule.FEMarketControlManager != null)
                {
                    FEModule.FEMarketControlManager.Close();
                    FEModule.FEMarketControlManager = null;
                }
                if (FEModule.TradeManager != null)
                    await FEModule.LogoutUser(false);
                return true;
            });
            server.Stop();
            File.Delete(FEPreferenceManager.PrefFilePath);
        }

        /// <summary>Runs the awaits' continuations on the thread that pumps the windows' messages.</summary>
        private sealed class PumpContext : SynchronizationContext
        {
            /// <summary>
            /// Post can be called from thread-pool threads, hence the concurrent queue.
            /// </summary>
            public readonly ConcurrentQueue<Action> Queue = new ConcurrentQueue<Action>();
            /// <summary>
            /// Post only queues the work. It runs when OnUI drains the queue on its own thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { Queue.Enqueue(() => d(state)); }
        }

        /// <summary>
        /// Runs the job on this thread, pumping messages until it ends. Mono's WinForms context posts
        /// to the thread that first used it, which another test may own, so a context of its own runs
        /// the continuations here.
        /// </summary>
        private static T OnUI<T>(Func<Task<T>> job)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
            // With AutoInstall on, creating a control would replace PumpContext with a
            // WindowsFormsSynchronizationContext.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            var context = new PumpContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                // The job starts only after the context is set, so its first await captures
                // PumpContext.
                Task<T> task = job();
                Stopwatch watch = Stopwatch.StartNew();
                while (!task.IsCompleted)
                {
                    Application.DoEvents();
                    while (context.Queue.TryDequeue(out Action next))
                        next();
                    // A 10 ms sleep between rounds keeps the loop from spinning. After 60 s in
                    // all, it throws TimeoutException.
                    Thread.Sleep(10);
                    if (watch.ElapsedMilliseconds > 60000)
                        throw new TimeoutException();
                }
                // GetResult rethrows the job's own exception rather than an AggregateException, so
                // a failed Assert shows as is.
                return task.GetAwaiter().GetResult();
            }
            finally
            {
                // Restored even on failure, so later tests see the previous context and setting.
                WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private static async Task WaitFor(Func<bool> condition)
        {
            // Polls every 50 ms and fails after 20000 ms. The failed Assert faults the task, and
            // OnUI rethrows it.
            for (int waited = 0; !condition(); waited += 50)
            {
                Assert.True(waited < 20000, "timed out");
                await Task.Delay(50);
            }
        }

        private static Task<bool> LogIn(FXLoginForm form, string password)
        {
            return form.Login("demo", password);
        }

        [Fact]
        public void LoginWindow_RefusesAWrongPassword_WithTheClientsMessage_ThenLogsIn()
        {
            OnUI(async () =>
            {
                using (FXLoginForm form = new FXLoginForm())
                {
                    form.Show();
                    // Login runs only after the form finishes loading.
                    await form.Loading;

                    Assert.False(await LogIn(form, "wrong"));
                    Assert.Equal("Wrong Password!", form.Status);
                    // A refused login sets no user.
                    Assert.Null(FEModule.User);

                    Assert.True(await LogIn(form, "demo1234"));
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal("C00001", FEModule.User.sUserCode);
                    Assert.NotNull(FEModule.FEControlManager.GetClientAccount("C00001"));
                }
                return true;
            });
        }

        [Fact]
        public void MarketOrder_OpenedFromTheQuoteWindow_IsSettledFromThePositionsWindow()
        {
            OnUI(async () =>
            {
                using (FXLoginForm login = new FXLoginForm())
                {
                    login.Show();
                    await login.Loading;
                    Assert.True(await LogIn(login, "demo1234"));
                }

                FXQuoteFormV2 quotes = new FXQuoteFormV2();
                quotes.Show();
                // Waits until quotes have arrived and every quote has its bid below its ask.
                await WaitFor(() => quotes.Quotes.Count > 0 && quotes.Quotes.All(q => q.Bid < q.Ask));

                FXOrderOpenCombineTicketV2 ticket = quotes.OpenTicket(quotes.Quotes[0].nMarketCode, OrderSide.BUY);
                // A ticket opened from the quote window has no order type chosen. It submits all
                // the same.
                Assert.Null(ticket.OrderType);
                Assert.True(await ticket.Submit());
                // Reply values are localised, so the expected text goes through the same
                // Localizer.
                Assert.Contains(Localization.Localizer.T("Success"), ticket.LastReply.Values.Single().Select(v => v as string));

                FXOpenOrderConsolidateFormV2 positions = new FXOpenOrderConsolidateFormV2();
                positions.Show();
                await WaitFor(() => positions.Items.Count == 1);
                Assert.Equal(Localization.Localizer.T("Buy"), positions.Items[0].sBuySell);
                // The market price follows the live bid (not the one the server sent with the order).
                var item = positions.Items[0];
                var product = FEModule.FEControlManager.QSManager.StreamProductTradingList.First(q => q.nMarketCode == item.Order.nMarketCode);
                await WaitFor(() =>
                {
                    item.UpdateFloatingPL();
                    // Passes only once the live bid differs from the order's stored market price
                    // and the item shows the live bid. This separates the two sources.
                    return product.GetCurrPrice().GetBidValue() != item.Order.numMarketPrice && item.numMarketPrice == product.GetCurrPrice().GetBidValue();
                });

                var reply = await positions.DoAction(positions.Items[0]);
                Assert.Contains(Localization.Localizer.T("Success"), reply.Values.Single().Select(v => v as string));
                // Settling removes the position from the list.
                await WaitFor(() => positions.Items.Count == 0);

                // Forms are closed here. The logout is left to Dispose.
                positions.Close();
                ticket.Close();
                quotes.Close();
                return true;
            });
        }
    }
}
