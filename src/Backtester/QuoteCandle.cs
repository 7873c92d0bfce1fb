/*
 * Represents one price bar for a symbol, built either from a single bid/ask tick or from a full
 * open-high-low-close bar. Candles compare by date, so a list of them sorts into time order. Every
 * property has a private setter, so a candle stays the same after it is constructed.
 */
namespace Backtester
{
    using System;

    public sealed class QuoteCandle : IComparable<QuoteCandle>
    {
        public string sSymbol { get; private set; }
        public DateTime dtDate { get; private set; }

        public double numOpen { get; private set; }
        public double numHigh { get; private set; }
        public double numLow { get; private set; }
        public double numClose { get; private set; }

        public double numBid { get; private set; }
        public double numAsk { get; private set; }
        public double numBidVolume { get; private set; }
        public double numAskVolume { get; private set; }

        /// <summary>
        /// In the tick form, the bid fills all four bar prices. A bid of 1.2 gives a flat bar with
        /// open, high, low and close all equal to 1.2, while the ask is only stored.
        /// </summary>
        public QuoteCandle(string sSymbol, DateTime dtDate, double numBid, double numAsk,
            double numBidVolume, double numAskVolume)
        {
            this.sSymbol = sSymbol;
            this.dtDate = dtDate;

            this.numBid = numBid;
            this.numAsk = numAsk;
            this.numBidVolume = numBidVolume;
            this.numAskVolume = numAskVolume;

            numOpen = numBid;
            numHigh = numBid;
            numLow = numBid;
            numClose = numBid;
        }

        /// <summary>
        /// In the bar form, numVolume is stored in numBidVolume, and numBid, numAsk and
        /// numAskVolume stay at 0.
        /// </summary>
        public QuoteCandle(string sSymbol, DateTime dtDate, double numOpen, double numHigh,
            double numLow, double numClose, double numVolume)
        {
            this.sSymbol = sSymbol;
            this.dtDate = dtDate;

            this.numOpen = numOpen;
            this.numHigh = numHigh;
            this.numLow = numLow;
            this.numClose = numClose;
            this.numBidVolume = numVolume;
        }

        /// <summary>
        /// Compares by dtDate alone, so two candles for different symbols at the same moment
        /// compare as equal; a null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(QuoteCandle other)
        {
            return this.dtDate.CompareTo(other.dtDate);
        }
    }
}
