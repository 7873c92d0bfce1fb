namespace PortfolioEvaluator
{
    using System;

    /// <summary>
    /// Works out the figures of a backtest report from its closed trades.
    /// </summary>
    public static class PortfolioEvaluator
    {
        /// <summary>
        /// The trades are taken in the order given, the order they were closed in: runs of wins
        /// and losses and the drawdown depend on it. A trade wins when its P/L is above 0 and
        /// loses when it is below; a trade of exactly 0 ends a run without starting one. The
        /// drawdown follows the balance from numInitBalance through each trade's P/L.
        /// </summary>
        public static Portfolio GeneratePortfolio(decimal numInitBalance, Trade[] trades)
        {
            Portfolio p = new Portfolio();
            p.nTotalTrades = trades.Length;

            int nWins = 0, nLosses = 0, nLong = 0, nLongWon = 0, nShort = 0, nShortWon = 0;
            int nWinRuns = 0, nLossRuns = 0, nRunSign = 0, nRunCnt = 0;
            decimal numRunPL = 0;
            decimal numBalance = numInitBalance, numPeak = numInitBalance;

            foreach (Trade trade in trades)
            {
                decimal numPL = trade.GetPL();
                p.numTotalPL += numPL;
                if (numPL > 0)
                {
                    nWins++;
                    p.numGrossProfit += numPL;
                    p.numLargestProfitTrade = Math.Max(p.numLargestProfitTrade, numPL);
                }
                else if (numPL < 0)
                {
                    nLosses++;
                    p.numGrossLoss += numPL;
                    p.numLargestLossTrade = Math.Min(p.numLargestLossTrade, numPL);
                }

                if (trade.GetSide() == 0)
                {
                    nLong++;
                    if (numPL > 0) nLongWon++;
                }
                else
                {
                    nShort++;
                    if (numPL > 0) nShortWon++;
                }

                numBalance += numPL;
                numPeak = Math.Max(numPeak, numBalance);
                p.numMaxDrawdownDlr = Math.Max(p.numMaxDrawdownDlr, numPeak - numBalance);

                int nSign = Math.Sign(numPL);
                if (nSign != nRunSign)
                {
                    CloseRun(p, nRunSign, nRunCnt, numRunPL);
                    nRunSign = nSign;
                    nRunCnt = 0;
                    numRunPL = 0;
                    if (nSign > 0) nWinRuns++;
                    else if (nSign < 0) nLossRuns++;
                }
                nRunCnt++;
                numRunPL += numPL;
            }
            CloseRun(p, nRunSign, nRunCnt, numRunPL);

            if (p.nTotalTrades > 0) p.numExpectedPayoff = p.numTotalPL / p.nTotalTrades;
            if (p.numGrossLoss != 0) p.numProfitFactor = p.numGrossProfit / -p.numGrossLoss;
            if (nWins > 0) p.numAvgProfitTradePL = p.numGrossProfit / nWins;
            if (nLosses > 0) p.numAvgLossTradePL = p.numGrossLoss / nLosses;
            if (nLong > 0) p.numWinRatioLong = (decimal)nLongWon / nLong;
            if (nShort > 0) p.numWinRatioShort = (decimal)nShortWon / nShort;
            if (nWinRuns > 0) p.numAvgConsecWin = (decimal)nWins / nWinRuns;
            if (nLossRuns > 0) p.numAvgConsecLoss = (decimal)nLosses / nLossRuns;

            if (p.nTotalTrades > 1)
            {
                double mean = (double)p.numExpectedPayoff, sumSq = 0, sumDownSq = 0;
                foreach (Trade trade in trades)
                {
                    double pl = (double)trade.GetPL();
                    sumSq += (pl - mean) * (pl - mean);
                    if (pl < 0) sumDownSq += pl * pl;
                }
                double stdDev = Math.Sqrt(sumSq / (p.nTotalTrades - 1));
                double downDev = Math.Sqrt(sumDownSq / p.nTotalTrades);
                if (stdDev > 0) p.numSharpe = (decimal)(mean / stdDev);
                if (downDev > 0) p.numSortino = (decimal)(mean / downDev);
            }
            return p;
        }

        /// <summary>
        /// Keeps the longest run (the first of equal length) and the run with the largest total,
        /// separately for wins (nSign 1) and losses (nSign -1).
        /// </summary>
        private static void CloseRun(Portfolio p, int nSign, int nCnt, decimal numPL)
        {
            if (nSign > 0)
            {
                if (nCnt > p.nMaxConsecWinSeqCnt)
                {
                    p.nMaxConsecWinSeqCnt = nCnt;
                    p.numMaxConsecWinSeqPL = numPL;
                }
                if (numPL > p.numMaxConsecProfitDlr)
                {
                    p.numMaxConsecProfitDlr = numPL;
                    p.nMaxConsecProfitCnt = nCnt;
                }
            }
            else if (nSign < 0)
            {
                if (nCnt > p.nMaxConsecLossSeqCnt)
                {
                    p.nMaxConsecLossSeqCnt = nCnt;
                    p.numMaxConsecLossSeqPL = numPL;
                }
                if (numPL < p.numMaxConsecLossDlr)
                {
                    p.numMaxConsecLossDlr = numPL;
                    p.nMaxConsecLossCnt = nCnt;
                }
            }
        }
    }
}
