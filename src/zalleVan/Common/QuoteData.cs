/*
 * An immutable bid bar (open, high, low, close) for one market code, interval and start time.
 * Equality, hashing and ordering use only the market code, interval and start time, and they
 * ignore all four prices. CompareTo sorts by market code, then interval, then start time, and it
 * returns 0 exactly when Equals is true.
 */
using System;
namespace zalleVan.Common
{
    public class QuoteData : IComparable
    {
        public int nQSMarketCode { get; private set; }
        public int nInterval { get; private set; }
        public DateTime? dtFrom { get; private set; }
        public double numOpenBid { get; private set; }
        public double numHighBid { get; private set; }
        public double numLowBid { get; private set; }
        public double numCloseBid { get; private set; }


        public QuoteData(int nQSMarketCode,
                        int nInterval,
                        DateTime? dtFrom,
                        double numOpenBid,
                        double numHighBid,
                        double numLowBid,
                        double numCloseBid)
        {
            this.nQSMarketCode = nQSMarketCode;
            this.nInterval = nInterval;
            this.dtFrom = dtFrom;
            this.numOpenBid = numOpenBid;
            this.numHighBid = numHighBid;
            this.numLowBid = numLowBid;
            this.numCloseBid = numCloseBid;
        }

        public override bool Equals(object o)
        {
			QuoteData other = o as QuoteData;
			// Nullable.Equals treats two null start times as equal.
			return other == null ? false : nQSMarketCode == other.nQSMarketCode
                                          && nInterval == other.nInterval
                                          && dtFrom.Equals(other.dtFrom);
        }

        public override int GetHashCode()
        {
            int nQSMarketCode = this.nQSMarketCode;
            // Equal keys produce equal strings. For example, code 5, interval 60 and a null start
            // give "560" plus an empty string, because a null Nullable prints as "".
            return (nQSMarketCode.ToString()
                    + nInterval.ToString()
                    + dtFrom.ToString()).GetHashCode();
        }

        public virtual int CompareTo(Object o)
        {
			QuoteData other = o as QuoteData;

			if(other == null) {
				throw new ArgumentException("Object for comparison is not an instance of QuoteData");
			}

			if(nQSMarketCode > other.nQSMarketCode) {
				return 1;
			}
			if(nQSMarketCode == other.nQSMarketCode) {
				if(nInterval > other.nInterval) {
					return 1;
				}
				else {
					if(nInterval == other.nInterval) {
						// Nullable.Compare puts a null start time before any non-null one.
						return Nullable.Compare(dtFrom, other.dtFrom);
					}
				}
			}
			// This is reached when the market code is smaller, or when the code is the same and
			// the interval is smaller.
			return -1;
        }
    }
}
