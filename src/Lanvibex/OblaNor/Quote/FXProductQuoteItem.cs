using System.Drawing;
using Lanvibex.Themes;
using QuoteClient;

namespace Lanvibex.OblaNor.Quote
{
    /// <summary>
    /// A row of the quote grid: the product's quote with its decimals, how many trailing digits
    /// are pipettes, whether it can be traded, and the colours of its bid and ask buttons, which
    /// show the way the last update moved each price.
    /// </summary>
    public class FXProductQuoteItem : FXProductQuote
    {
        public int DecimalPlace { get; private set; }
        public int PipetteDecimal { get; private set; }
        public bool Tradable { get; set; }
        public Color BidColor { get; private set; }
        public Color AskColor { get; private set; }

        public FXProductQuoteItem(int nMarketCode, string sProductName, int nDecimal, int nPipetteDecimal, bool tradable)
            : base(nMarketCode, sProductName)
        {
            DecimalPlace = nDecimal;
            PipetteDecimal = nPipetteDecimal;
            Tradable = tradable;
            BidColor = FXStyle.ColorForKey("ActiveBackColor");
            AskColor = BidColor;
        }

        public override void Update(QuotePriceUpdate update)
        {
            decimal? oldBid = Bid;
            decimal? oldAsk = Ask;
            base.Update(update);
            BidColor = MoveColor(oldBid, Bid, BidColor);
            AskColor = MoveColor(oldAsk, Ask, AskColor);
        }

        private static Color MoveColor(decimal? oldPrice, decimal? newPrice, Color current)
        {
            if (oldPrice == null || newPrice == null)
            {
                return FXStyle.ColorForKey("ActiveBackColor");
            }
            if (newPrice > oldPrice)
            {
                return FXStyle.ColorForKey("QuoteUpColor");
            }
            if (newPrice < oldPrice)
            {
                return FXStyle.ColorForKey("QuoteDownColor");
            }
            return current;
        }
    }
}
