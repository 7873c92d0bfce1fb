/*
 * An immutable single bid tick, identified by market code and timestamp. The bid value takes no
 * part in equality, hashing or ordering. CompareTo sorts by market code, then timestamp, and a
 * null timestamp comes first.
 */
using System;
namespace zalleVan.Common
{
    public class QuoteTick : IComparable
    {
        public int nQSMarketCode { get; private set; }
        public DateTime? dtTimestamp { get; private set; }
        public double numBid { get; private set; }

        public QuoteTick(int nQSMarketCode,DateTime? dtTimestamp, double numBid)
        {
            this.nQSMarketCode = nQSMarketCode;
            this.dtTimestamp = dtTimestamp;
            this.numBid = numBid;
        }

        public override bool Equals(object o)
        {
			QuoteTick other = o as QuoteTick;
			return other == null ? false : nQSMarketCode == other.nQSMarketCode 
										&& dtTimestamp.Equals(other.dtTimestamp);			
        }

        public override int GetHashCode()
        {
            // Equal ticks build the same string, so they hash alike. A null timestamp contributes
            // an empty string.
            return (nQSMarketCode.ToString() + dtTimestamp.ToString()).GetHashCode();
        }

        public virtual int CompareTo(Object o)
        {
			QuoteTick other = o as QuoteTick;
			if(other == null) {
				throw new ArgumentException("Object for comparison is not an instance of QuoteTick.");
			}
			if(nQSMarketCode > other.nQSMarketCode) {
				return 1;
			}
			else {
				if(nQSMarketCode == other.nQSMarketCode) {
					return Nullable.Compare(dtTimestamp, other.dtTimestamp);
				}
			}
			// This is reached only when this tick's market code is smaller than the other's.
			return -1;
        }
    }
}
