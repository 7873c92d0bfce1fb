using QuoteClient;

namespace Lanvibex.OblaNor.Quote
{
    /// <summary>
    /// The latest quote of one product, as the quote windows and their listeners see it.
    /// </summary>
    public class FXProductQuote
    {
        public int nMarketCode { get; private set; }
        public string sProductName { get; private set; }
        public decimal? Bid { get; protected set; }
        public decimal? Ask { get; protected set; }
        public decimal? High { get; protected set; }
        public decimal? Low { get; protected set; }
        /// <summary>
        /// The quote server marks an inactive product with the indicator "I".
        /// </summary>
        public bool IsActive { get; protected set; } = true;

        public FXProductQuote(int nMarketCode, string sProductName)
        {
            this.nMarketCode = nMarketCode;
            this.sProductName = sProductName;
        }

        public decimal? GetBidValue()
        {
            return Bid;
        }

        public decimal? GetAskValue()
        {
            return Ask;
        }

        public virtual void Update(QuotePriceUpdate update)
        {
            Bid = update.GetBidValue();
            Ask = update.GetAskValue();
            decimal value;
            High = decimal.TryParse(update.sHighBid, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : (decimal?)null;
            Low = decimal.TryParse(update.sLowBid, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : (decimal?)null;
            IsActive = update.sIndicator != "I";
        }
    }
}
