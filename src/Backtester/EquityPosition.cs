/*
 * Holds one snapshot of account figures taken at a millisecond timestamp. The values are fixed
 * when it is constructed and are read back only through ToString, as one comma-separated text
 * line.
 */
namespace Backtester
{
    using System;

    public class EquityPosition
    {
        private long lTimestamp;

        private decimal numBalance;
        private decimal numPL;
        private decimal numFPL;
        private decimal numEquity;

        public EquityPosition(long lTimestamp, decimal numBalance,
            decimal numPL, decimal numFPL, decimal numEquity)
        {
            this.lTimestamp = lTimestamp;
            this.numBalance = numBalance;
            this.numPL = numPL;
            this.numFPL = numFPL;
            this.numEquity = numEquity;
        }

        public override string ToString()
        {
            // Counts lTimestamp in milliseconds from 1970-01-01, so 86400000 prints as 1970-01-02;
            // the date part uses the current culture's format.
            return new DateTime(1970, 1, 1).AddMilliseconds(lTimestamp) +
                ",numBalance," + numBalance +
                ",numPL," + numPL +
                ",numFPL," + numFPL +
                ",numEquity," + numEquity;
        }
    }
}
