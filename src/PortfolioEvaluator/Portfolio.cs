namespace PortfolioEvaluator
{
    using System.Text;

    /// <summary>
    /// The figures of a finished backtest, worked out by PortfolioEvaluator.GeneratePortfolio from
    /// the closed trades in the order they were closed. Money figures are in the account currency;
    /// losses are negative.
    /// </summary>
    public class Portfolio
    {
        internal int nTotalTrades;
        internal decimal numTotalPL;
        internal decimal numGrossProfit;
        internal decimal numGrossLoss;
        internal decimal numProfitFactor;
        internal decimal numExpectedPayoff;
        internal decimal numMaxDrawdownDlr;
        internal decimal numSharpe;
        internal decimal numSortino;
        internal decimal numWinRatioLong;
        internal decimal numWinRatioShort;
        internal decimal numLargestProfitTrade;
        internal decimal numLargestLossTrade;
        internal decimal numAvgProfitTradePL;
        internal decimal numAvgLossTradePL;
        internal int nMaxConsecWinSeqCnt;
        internal decimal numMaxConsecWinSeqPL;
        internal int nMaxConsecLossSeqCnt;
        internal decimal numMaxConsecLossSeqPL;
        internal decimal numMaxConsecProfitDlr;
        internal int nMaxConsecProfitCnt;
        internal decimal numMaxConsecLossDlr;
        internal int nMaxConsecLossCnt;
        internal decimal numAvgConsecWin;
        internal decimal numAvgConsecLoss;

        internal Portfolio()
        {
        }

        public int GetTotalTrades() { return nTotalTrades; }
        public decimal GetTotalPL() { return numTotalPL; }
        public decimal GetGrossProfit() { return numGrossProfit; }
        public decimal GetGrossLoss() { return numGrossLoss; }
        /// <summary>Gross profit over the size of the gross loss; 0 when nothing was lost.</summary>
        public decimal GetProfitFactor() { return numProfitFactor; }
        /// <summary>Total P/L per trade.</summary>
        public decimal GetExpectedPayoff() { return numExpectedPayoff; }
        /// <summary>Largest fall of the balance from an earlier peak, the starting balance included.</summary>
        public decimal GetMaxDrawdownDlr() { return numMaxDrawdownDlr; }
        /// <summary>Mean trade P/L over its sample standard deviation.</summary>
        public decimal GetSharpe() { return numSharpe; }
        /// <summary>Mean trade P/L over the downside deviation (root mean square of the losses).</summary>
        public decimal GetSortino() { return numSortino; }
        /// <summary>Share (0 to 1) of the buy trades that made a profit.</summary>
        public decimal GetWinRatioLong() { return numWinRatioLong; }
        /// <summary>Share (0 to 1) of the sell trades that made a profit.</summary>
        public decimal GetWinRatioShort() { return numWinRatioShort; }
        public decimal GetLargestProfitTrade() { return numLargestProfitTrade; }
        public decimal GetLargestLossTrade() { return numLargestLossTrade; }
        public decimal GetAvgProfitTradePL() { return numAvgProfitTradePL; }
        public decimal GetAvgLossTradePL() { return numAvgLossTradePL; }
        /// <summary>Length of the longest run of winning trades (its P/L in GetMaxConsecWinSeqPL).</summary>
        public int GetMaxConsecWinSeqCnt() { return nMaxConsecWinSeqCnt; }
        public decimal GetMaxConsecWinSeqPL() { return numMaxConsecWinSeqPL; }
        /// <summary>Length of the longest run of losing trades (its P/L in GetMaxConsecLossSeqPL).</summary>
        public int GetMaxConsecLossSeqCnt() { return nMaxConsecLossSeqCnt; }
        public decimal GetMaxConsecLossSeqPL() { return numMaxConsecLossSeqPL; }
        /// <summary>Largest profit of one run of winning trades (its length in GetMaxConsecProfitCnt).</summary>
        public decimal GetMaxConsecProfitDlr() { return numMaxConsecProfitDlr; }
        public int GetMaxConsecProfitCnt() { return nMaxConsecProfitCnt; }
        /// <summary>Largest loss of one run of losing trades (its length in GetMaxConsecLossCnt).</summary>
        public decimal GetMaxConsecLossDlr() { return numMaxConsecLossDlr; }
        public int GetMaxConsecLossCnt() { return nMaxConsecLossCnt; }
        /// <summary>Average length of the runs of winning trades.</summary>
        public decimal GetAvgConsecWin() { return numAvgConsecWin; }
        /// <summary>Average length of the runs of losing trades.</summary>
        public decimal GetAvgConsecLoss() { return numAvgConsecLoss; }

        public override string ToString()
        {
            return new StringBuilder()
                .Append("Total trades: ").Append(nTotalTrades)
                .Append(", Total PL: ").Append(numTotalPL)
                .Append(", Gross profit: ").Append(numGrossProfit)
                .Append(", Gross loss: ").Append(numGrossLoss)
                .Append(", Profit factor: ").Append(numProfitFactor)
                .Append(", Expected payoff: ").Append(numExpectedPayoff)
                .Append(", Max drawdown: ").Append(numMaxDrawdownDlr)
                .Append(", Sharpe: ").Append(numSharpe)
                .Append(", Sortino: ").Append(numSortino)
                .ToString();
        }
    }
}
