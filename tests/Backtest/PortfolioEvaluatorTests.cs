using System;
using System.Linq;
using PortfolioEvaluator;
using Xunit;

namespace Lanvibex.Tests.Backtest
{
    public class PortfolioEvaluatorTests
    {
        private static Trade T(int side, decimal pl)
        {
            var t0 = new DateTime(2014, 3, 5);
            return new Trade("EURUSD", 1, 2, 1, 2, "", "BACKTEST_CLIENT", 3, t0, t0, 1.1m, 1.1m, side, 1m, 0m, pl, 0m);
        }

        [Fact]
        public void GeneratePortfolio_NineTradesWorkedOutByHand()
        {
            // Buy/sell (0/1) and P/L in closing order: a run of three wins, a single loss, a big
            // win, a run of two losses, a break-even trade and a last loss.
            var trades = new[] { T(0, 10), T(0, 10), T(1, 10), T(1, -50), T(0, 200), T(0, -10), T(1, -15), T(0, 0), T(1, -5) };

            Portfolio p = PortfolioEvaluator.PortfolioEvaluator.GeneratePortfolio(1000m, trades);

            Assert.Equal(9, p.GetTotalTrades());
            Assert.Equal(150m, p.GetTotalPL());
            Assert.Equal(230m, p.GetGrossProfit());
            Assert.Equal(-80m, p.GetGrossLoss());
            Assert.Equal(2.875m, p.GetProfitFactor());
            Assert.Equal(16.67m, Math.Round(p.GetExpectedPayoff(), 2));
            // Balance 1000 → peak 1030 → 980: the deepest fall is 50 (the later 1180 → 1150 is 30).
            Assert.Equal(50m, p.GetMaxDrawdownDlr());
            Assert.Equal(200m, p.GetLargestProfitTrade());
            Assert.Equal(-50m, p.GetLargestLossTrade());
            Assert.Equal(57.5m, p.GetAvgProfitTradePL());
            Assert.Equal(-20m, p.GetAvgLossTradePL());
            Assert.Equal(0.6m, p.GetWinRatioLong());    // 3 of 5 buys won
            Assert.Equal(0.25m, p.GetWinRatioShort());  // 1 of 4 sells won
            // Longest runs: three wins worth 30, two losses worth -25; largest runs: the single
            // 200 win and the single -50 loss.
            Assert.Equal(3, p.GetMaxConsecWinSeqCnt());
            Assert.Equal(30m, p.GetMaxConsecWinSeqPL());
            Assert.Equal(200m, p.GetMaxConsecProfitDlr());
            Assert.Equal(1, p.GetMaxConsecProfitCnt());
            Assert.Equal(2, p.GetMaxConsecLossSeqCnt());
            Assert.Equal(-25m, p.GetMaxConsecLossSeqPL());
            Assert.Equal(-50m, p.GetMaxConsecLossDlr());
            Assert.Equal(1, p.GetMaxConsecLossCnt());
            Assert.Equal(2m, p.GetAvgConsecWin());                       // 4 wins in 2 runs
            Assert.Equal(1.33m, Math.Round(p.GetAvgConsecLoss(), 2));    // 4 losses in 3 runs
            // Mean 16.667 over the sample deviation 71.283, and over the downside deviation
            // sqrt((2500 + 100 + 225 + 25) / 9) = 17.795.
            Assert.Equal(0.2338m, Math.Round(p.GetSharpe(), 4));
            Assert.Equal(0.9366m, Math.Round(p.GetSortino(), 4));
        }

        [Fact]
        public void GeneratePortfolio_NoLossesOrNoTrades_GivesZeroRatiosInsteadOfDividingByZero()
        {
            Portfolio wins = PortfolioEvaluator.PortfolioEvaluator.GeneratePortfolio(0m, new[] { T(0, 5), T(0, 5) });
            Assert.Equal(0m, wins.GetProfitFactor());
            Assert.Equal(0m, wins.GetSharpe());      // no spread in the results
            Assert.Equal(0m, wins.GetSortino());     // no losses
            Assert.Equal(0m, wins.GetWinRatioShort());
            Assert.Equal(1m, wins.GetWinRatioLong());

            Portfolio none = PortfolioEvaluator.PortfolioEvaluator.GeneratePortfolio(0m, new Trade[0]);
            Assert.Equal(0, none.GetTotalTrades());
            Assert.Equal(0m, none.GetExpectedPayoff());
            Assert.Equal(0m, none.GetAvgConsecWin());
        }
    }
}
