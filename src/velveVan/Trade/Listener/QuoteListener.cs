using System.Collections.Generic;
using QuoteClient;

namespace velveVan.Trade.Listener
{
    /// <summary>
    /// Told by QSManager of quote updates and of the quote server link.
    /// </summary>
    public interface QuoteListener
    {
        void OnQuoteChange(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuotePriceUpdate> newQuoteList);
        void OnQuoteServerConnected();
        void OnQuoteServerLost();
        void OnQuoteServerResumed();
    }
}
