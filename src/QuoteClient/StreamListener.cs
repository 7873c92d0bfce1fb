using System.Collections.Generic;

namespace QuoteClient
{
    /// <summary>Receives the events of a quote stream from <see cref="StreamConnector"/>.</summary>
    public interface StreamListener
    {
        void OnStreamStartReply(bool status);

        void OnHeartBeat();

        void OnQuoteDataChange(Dictionary<string, QuotePriceUpdate> priceUpdateMap, List<object> priceUpdateList, List<QuotePriceUpdate> newQuoteList);

        void OnQuoteServerLost();

        void OnQuoteServerResumeSuccess();

        void OnInvalidChange(string description);
    }
}
