using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AlgoTrade;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.Interface;
using Backtester;
using Backtester.LanvibexAlgoTradeBacktest;
using belriNo;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.Tests.Engine;
using velveVan.FEModule;
using zalleVan.Common;
using Xunit;

namespace Lanvibex.Tests.Backtest
{
    public class BacktestRunTests
    {
        /// <summary>
        /// Buys 1 lot on the first bar and closes it on the third, where it also sells 2 lots with a
        /// take profit; buys 1 lot again on the fifth and leaves it open.
        /// </summary>
        public class ScriptedStrategy : Program
        {
            private int nTick;
            public ScriptedStrategy(IAlgoTradeFunction function) : base(function) { }

            public override int OnTick()
            {
                nTick++;
                if (nTick == 1 || nTick == 5)
                    SubmitOpenOrder("EURUSD", 0, 1, Ask, 0, 0, 0);
                else if (nTick == 3)
                {
                    SelectOrder(0, SelectionSelectType.SELECT_BY_POS, SelectionPoolType.MODE_TRADES);
                    SubmitCloseOrder(GetOrderTicket(), 1, Bid, 0);
                    SubmitOpenOrder("EURUSD", 1, 2, Bid, 0, 0, 1.1015);
                }
                return 0;
            }
        }

        /// <summary>Fills in what the launch dialog and the logged-in launcher hand the wrapper.</summary>
        private class CsvBacktest : AlgoTradeBacktestWrapper
        {
            public CsvBacktest(FXClientProductParam product, string file)
                : base(null, AlgoTradeProgramType.BACKTEST, typeof(ScriptedStrategy))
            {
                cpp = product;
                initBalance = 10000m;
                spread = 0.0002m;
                historicalTimeInterval = 60;
                historicalPriceType = 3;        // the close is the bid
                backtestPLCalculationType = 0;  // P/L in money
                historicalPoints = 30;
                // No file: the history comes from the stand-in market server.
                customFilePathList = file == null ? null : new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(60, file) };
            }

            public AlgoTradeBacktestFunction Function => (AlgoTradeBacktestFunction)iGalvoFenFunction;
            public ChartData History => historicalData;

            /// <summary>Loads the history as Run does, without replaying it.</summary>
            public bool Load()
            {
                Function.SetFXClientProductParam(cpp);
                Function.SetProductSymbol(cpp.sQSDescription);
                Function.SetCommissionPerLot(5m);
                Function.SetCurrentTime(DateTime.Now);
                return LoadHistorical();
            }

            public void Run()
            {
                Function.SetFXClientProductParam(cpp);
                Function.SetProductSymbol(cpp.sQSDescription);
                Function.SetCommissionPerLot(5m);
                Function.SetCurrentTime(DateTime.Now);
                if (LoadHistorical() && AlgoTradeProgram.Init() == 0)
                    StartBackTest();
            }
        }

        [Fact]
        public void MtBarFile_ReplayedThroughAStrategy_GivesTheTradesAndReportWorkedOutByHand()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[]
            {
                "Time,Open,High,Low,Close,Volume",
                "2014.03.05 10:00:00,1.10000,1.10000,1.10000,1.10000,10",
                "2014.03.05 10:01:00,1.10100,1.10100,1.10100,1.10100,10",
                "2014.03.05 10:02:00,1.10300,1.10300,1.10300,1.10300,10",
                "2014.03.05 10:03:00,1.10200,1.10200,1.10200,1.10200,10",
                "2014.03.05 10:04:00,1.10100,1.10100,1.10100,1.10100,10",
                "2014.03.05 10:05:00,1.10000,1.10000,1.10000,1.10000,10",
            });
            string report = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "result.htm");
            File.Delete(report);
            using (var session = new StandInSession())
            {
                FXUserInfo user = session.Login().Result;
                var backtest = new CsvBacktest(FEModule.FEControlManager.GetProductParam(user.sUserCode, "EURUSD"), file);
                // The replay ends by unloading the strategy, which ends its thread.
                var thread = new Thread(backtest.Run) { IsBackground = true };
                thread.Start();
                Assert.True(thread.Join(60000), "the backtest did not finish");

                // Ask = close + 0.0002; 100000 units a lot; 5 a lot charged on open and on close.
                // Bar 1 buys 1 at 1.10020, bar 3 sells it at 1.10300: +280.
                // Bar 3 sells 2 at 1.10300; on bar 5 the ask 1.10120 reaches the 1.10150 take
                // profit: +360. Bar 5 buys 1 at 1.10120; the end closes it at 1.10000: -120.
                List<PortfolioEvaluator.Trade> trades = backtest.Function.GetTradeMap().Values.ToList();
                Assert.Equal(new[] { 280m, 360m, -120m }, trades.Select(t => t.GetPL()));
                Assert.Equal(new[] { 0, 1, 0 }, trades.Select(t => t.GetSide()));
                Assert.Equal(new[] { 1.10020m, 1.10300m, 1.10120m }, trades.Select(t => t.GetOpenPrice()));
                Assert.Equal(new[] { 10m, 20m, 10m }, trades.Select(t => t.GetCommission()));
                // The balance after each close: 10000 - 5 + 280 - 5; then - 10 + 360 - 10; then
                // - 5 - 120 - 5.
                Assert.Equal(new[] { 10270m, 10610m, 10480m }, trades.Select(t => t.GetEquity()));
                Assert.Equal(10480.0, (double)backtest.Function.GetAcctBalance(), 6);

                string html = File.ReadAllText(report);
                Assert.Contains("<td><b>Total PL:</b></td>\r\n<td><b>520.00</b></td>", html);
                Assert.Contains("<td><b>Relative Drawdown:</b></td>\r\n<td>120.00</td>", html);
            }
            File.Delete(file);
        }

        [Fact]
        public void InsideABar_TheStrategyReadsThatBarNotTheNext_AndFindsItsPendingOrderByItsTicket()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[]
            {
                "2014.03.05 10:00:00,1.10000,1.10000,1.10000,1.10000,10",
                "2014.03.05 10:01:00,1.10100,1.10100,1.10100,1.10100,10",
                "2014.03.05 10:02:00,1.10300,1.10300,1.10300,1.10300,10",
                "2014.03.05 10:03:00,1.10200,1.10200,1.10200,1.10200,10",
            });
            using (var session = new StandInSession())
            {
                FXUserInfo user = session.Login().Result;
                var backtest = new CsvBacktest(FEModule.FEControlManager.GetProductParam(user.sUserCode, "EURUSD"), file);
                Assert.True(backtest.Load());
                AlgoTradeBacktestFunction function = backtest.Function;

                // Half a minute into the 10:02 bar: the 10:03 bar has not begun yet.
                double[] times = backtest.History.GetRawData()[0];
                function.SetCurrentTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(times[2] + 30000));
                Assert.Equal(1.10300, function.GetChartDataClose("EURUSD", 0, 0).csDouble, 6);
                Assert.Equal(2, (int)function.CopyClose("EURUSD", 0, (Program.MInt)0, 2, out Program.MDouble[] closes));
                Assert.Equal(new[] { 1.10100, 1.10300 }, closes.Select(c => c.csDouble));
                // A 2-bar average moved on by ma_shift 1 reads, at this bar, the previous bar's average.
                Assert.Equal(1.10050, function.GetStudyMA("EURUSD", 0, 2, 1, 0, 0, 0).csDouble, 6);
                // A random number is there before any seed is set.
                Assert.InRange(function.MathRand().csDouble, 0, 1);
                // A file in the sandbox opens in a backtest as it does live.
                int handle = function.FileOpen("backtest-test.txt", 2, ';');
                Assert.True(handle >= 0);
                function.FileClose(handle);
                File.Delete(Path.Combine(AlgoTradeFile.directory.FullName, "backtest-test.txt"));

                // A buy limit is selected, and then cancelled, by the ticket it was given.
                int ticket = function.SubmitOpenOrder("EURUSD", 2, 1, 1.09, 0, 0, 0, null, null, null, null);
                Assert.True(ticket > 0);
                Assert.True(function.SelectOrder(ticket, SelectionSelectType.SELECT_BY_TICKET, null));
                Assert.Equal(ticket, (int)function.GetOrderTicket());
                Assert.True(function.SubmitCancelOrder(function.GetOrderTicket(), null));
                Assert.Equal(0, (int)function.GetOutstandingOrderCount());
            }
            File.Delete(file);
        }

        [Fact]
        public void ServerHistory_OfOneMinute_GivesOneMinuteBars()
        {
            using (var session = new StandInSession())
            {
                FXUserInfo user = session.Login().Result;
                var backtest = new CsvBacktest(FEModule.FEControlManager.GetProductParam(user.sUserCode, "EURUSD"), null);
                bool loaded = false;
                var thread = new Thread(() => loaded = backtest.LoadHistorical()) { IsBackground = true };
                thread.Start();
                Assert.True(thread.Join(60000), "the history did not arrive");
                Assert.True(loaded);
                double[] times = backtest.History.GetRawData()[0];
                Assert.True(times.Length > 1);
                Assert.Equal(60000, times[1] - times[0]);
            }
        }
    }
}
