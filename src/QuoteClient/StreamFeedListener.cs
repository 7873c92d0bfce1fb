using System.Collections.Generic;

namespace QuoteClient
{
    /// <summary>Receives the feed and vendor monitoring events of a quote stream (FPV$, FV$ and FU$ messages).</summary>
    public interface StreamFeedListener
    {
        void OnFeedProductChange(List<ProductUpdate> productUpdateList, List<VendorUpdate> vendorUpdateList);

        void OnFeedStatusChange(List<VendorUpdate> vendorUpdateList);

        void OnFeedQuoteChange(long feedId, List<FeedPriceUpdate> feedUpdateList, List<EnginePriceUpdate> engineUpdateList);
    }
}
