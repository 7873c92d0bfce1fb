namespace QuoteClient
{
    /// Tracks the market and trading specific data.
    public class StreamProductTrading
    {
        /// <summary>
        /// Market code is the identity for Equals and GetHashCode; changing it while the object
        /// sits in a hash set strands the entry.
        /// </summary>
        public int nMarketCode { get; set; }
        public string sQSDescription { get; set; }
        public QuotePriceUpdate currPrice { get; set; }
        public QuotePriceUpdate prevPrice { get; set; }

        /// Construct the market instance by their market code in Integer and the corresponding description.
        ///  Market code in Integer.
        ///  description for this market
        public StreamProductTrading(int nMarketCode, string sQSDescription)
        {
            this.sQSDescription = sQSDescription;
            this.nMarketCode = nMarketCode;
        }

        /// Set the current price 
        public virtual void SetCurrPrice(QuotePriceUpdate currPrice)
        {
            // Both fields are updated under one lock so a reader never sees the new current price
            // paired with a stale previous price.
            lock (this)
            {
                // The first update leaves the previous price null.
                prevPrice = this.currPrice;
                this.currPrice = currPrice;
            }
        }

        /// Returns the current price.
        public virtual QuotePriceUpdate GetCurrPrice()
        {
            lock (this)
            {
                return currPrice;
            }
        }
        /// Returns the previous price before the live current price.
        public virtual QuotePriceUpdate GetPrevPrice()
        {
            lock (this)
            {
                return prevPrice;
            }
        }
        /// Returns true if this object is equal to another stream product trading
        /// object.
        public override bool Equals(object obj)
        {
            // Equality ignores the description and prices; two objects with the same market code
            // are equal.
            return obj is StreamProductTrading && ((StreamProductTrading)obj).nMarketCode == nMarketCode;
        }

        /// Returns the hash code of this object.
        public override int GetHashCode()
        {
            return nMarketCode;
        }

        /// Returns the description of the market.
        public override string ToString()
        {
            return sQSDescription;
        }

        /// Returns the market code.
        public virtual int GetMarketCode()
        {
            return nMarketCode;
        }
        /// Returns the description of the market.
        public virtual string GetQSDescription()
        {
            return sQSDescription;
        }
    }
}
