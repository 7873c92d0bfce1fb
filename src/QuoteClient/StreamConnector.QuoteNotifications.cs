/*
 * Turns each raw message from the quote stream into listener notifications.
 * ParseAndNotifyStringQuoteUpdate tests the message against prefixes in a fixed order: heartbeat
 * text, invalid change, product and vendor update, vendor-only update and feed price update.
 * Anything that matches none of them is treated as caret-separated quote records. When
 * enableAsyncEvent is set, notifications are queued through PublishNewEvent as an AsyncEvent;
 * otherwise they are delivered on the calling thread by looping over listenerList or
 * feedListenerList. ForceNotifyQSLost always calls listeners directly. Quote records update the
 * shared quotePriceUpdateMap and streamProductTradingList under locks, and listeners receive a
 * copy of the map.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using jaldaNia;
using teldaRex;

namespace QuoteClient
{
    public partial class StreamConnector
    {
//Function
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParseAndNotifyStringQuoteUpdate(String rawQuotes)
        {
            // A heartbeat message carries no quotes, so it ends processing after notifying. The
            // comparison ignores case, so "NODATA" also counts as a heartbeat.
            if (rawQuotes.Equals("noData", StringComparison.CurrentCultureIgnoreCase))
            {
                NotifyHeartBeat();
                return;
            }
            if (rawQuotes.StartsWith("Invalid_Change")){
                // The key starts at the first '|' and includes that character. For
                // "Invalid_Change|X1" the key is "|X1". A message with no '|' makes IndexOf return
                // -1, and Substring then throws.
                String key = rawQuotes.Substring(rawQuotes.IndexOf('|'));
                if (enableAsyncEvent) {
                    PublishNewEvent(new AsyncEvent(StreamEventType.INVALID_CHANGE, key, null, null));
                } else {
                    for (int i = 0; i < listenerList.Count; i++)
                    {
                        StreamListener listener = listenerList[i];
                        listener.OnInvalidChange(key);
                    }
                }
                return;
            }
            if (rawQuotes.StartsWith(PRODUCT_VENDOR_UPDATE)){
                List<ProductUpdate> productUpdateList = new List<ProductUpdate>();
                List<VendorUpdate> vendorUpdateList = new List<VendorUpdate>();
                int sectionIndex = 0;
                // Sections are separated by '&' and items within a section by '^'. The first
                // section holds products and every later section holds vendors. For "A^B&C" the
                // products are A and B and the vendor is C.
                String[] sections = rawQuotes.Substring(PRODUCT_VENDOR_UPDATE.Length).Split('&');
                for(int i = 0; i < sections.Length; i++){
                    String[] itemArray = sections[i].Split('^');
                    for(int j = 0; j < itemArray.Length; j++){
                        String itemData = itemArray[j];
                        if (sectionIndex == 0){
                            ProductUpdate productUpdate = new ProductUpdate(itemData);
                            // Items whose parsed description is null are dropped, so an empty item
                            // left by a trailing '^' does not reach the listeners.
                            if(productUpdate.sQSDescription != null){
                                productUpdateList.Add(productUpdate);
                            }
                        } else {
                            VendorUpdate vendorUpdate = new VendorUpdate(itemData);
                            if(vendorUpdate.sVendorDescription != null){
                                vendorUpdateList.Add(vendorUpdate);
                            }
                        }
                    }
                    sectionIndex++;
                }
                if (enableAsyncEvent) {
                    PublishNewEvent(new AsyncEvent(StreamEventType.FEED_PRODUCT_UPDATE, productUpdateList, vendorUpdateList, null));
                } else {
                    for(int i = 0; i < feedListenerList.Count; i++){
                        StreamFeedListener listener = feedListenerList[i];
                        listener.OnFeedProductChange(productUpdateList, vendorUpdateList);
                    }
                }
                return;
            }
            if (rawQuotes.StartsWith(VENDOR_UPDATE_ONLY)){
                List<VendorUpdate> vendorUpdateList = new List<VendorUpdate>();
                // Uses the same item format as the vendor sections of the combined update, but the
                // whole body is one '^'-separated list.
                String[] vendorInfoArray = rawQuotes.Substring(VENDOR_UPDATE_ONLY.Length).Split('^');
                for(int i = 0; i < vendorInfoArray.Length; i++){
                    VendorUpdate vendorUpdate = new VendorUpdate(vendorInfoArray[i]);
                    if(vendorUpdate.sVendorDescription != null){
                        vendorUpdateList.Add(vendorUpdate);
                    }
                }
                if (enableAsyncEvent) {
                    PublishNewEvent(new AsyncEvent(StreamEventType.VENDER_INFO_UPDATE, vendorUpdateList, null, null));
                } else {
                    for(int i = 0; i < feedListenerList.Count; i++){
                        StreamFeedListener listener = feedListenerList[i];
                        listener.OnFeedStatusChange(vendorUpdateList); 
                    }
                }
                return;
            }
            if (rawQuotes.StartsWith(FEED_PRICE_UPDATE)){
                // feedId is fixed at "0", so synchronous listeners receive long.Parse("0"), which
                // is 0, and async events carry the string "0".
                String feedId = "0";    
                List<FeedPriceUpdate> feedUpdateList = new List<FeedPriceUpdate>();
                List<EnginePriceUpdate> engineUpdateList = new List<EnginePriceUpdate>();
                int sectionIndex = 0;
                String[] feedPriceArray = rawQuotes.Substring(FEED_PRICE_UPDATE.Length).Split('&');
                for(int i = 0; i < feedPriceArray.Length; i++){
                    // The counter is incremented before use, so the first '&' section has index 1
                    // and holds feed prices. All later sections hold engine prices. Unlike the
                    // product parsing above, no item is filtered out here.
                    sectionIndex++;
                    String[] feedPriceDataArray = feedPriceArray[i].Split('^');
                    for(int j = 0; j < feedPriceDataArray.Length; j++){
                        String priceData = feedPriceDataArray[j];
                        if (sectionIndex == 1){
                            FeedPriceUpdate feedUpdate = new FeedPriceUpdate(priceData);
                            feedUpdateList.Add(feedUpdate);
                        } else {
                            EnginePriceUpdate engineUpdate = new EnginePriceUpdate(priceData);
                            engineUpdateList.Add(engineUpdate);
                        }
                    }
                }
                if (enableAsyncEvent) {
                    PublishNewEvent(new AsyncEvent(StreamEventType.QUOTE_UPDATE, feedId, feedUpdateList, engineUpdateList));
                } else {
                    for(int i = 0; i < feedListenerList.Count; i++){
                        StreamFeedListener listener = feedListenerList[i];
                        listener.OnFeedQuoteChange(long.Parse(feedId), feedUpdateList, engineUpdateList);
                    }
                }
                return;
            }
            // Locking this serializes whole quote updates, including listener delivery. The inner
            // lock on quotePriceUpdateMap guards only the map and trading list changes.
            lock(this){
                String[] feedQuote = rawQuotes.Split('^');
                Dictionary<String, QuotePriceUpdate> snapshot;
                List<Object> updates = new List<Object>(feedQuote.Length);
                List<QuotePriceUpdate> updatedProducts = null;
                lock(quotePriceUpdateMap){
                    // The count is read before this message adds anything. New products are
                    // reported in updatedProducts only if some were already known. On the first
                    // message updatedProducts therefore stays null even when every record is new.
                    int tradingCount = streamProductTradingList.Count;
                    for(int q = 0; q < feedQuote.Length; q++){
                        String chunk = feedQuote[q];
                        QuotePriceUpdate priceUpdate = new QuotePriceUpdate(chunk);
                        // A market code of -1 marks a record that is not a trading product. It is
                        // left out of updates, the map and the trading list.
                        if(priceUpdate.nMarketCode == -1)
                        {
                            continue;   //Not trading product
                        }
                        updates.Add(priceUpdate);
                        // The map is keyed by description, so a later record for the same product,
                        // in this message or a later one, replaces the stored one.
                        quotePriceUpdateMap[priceUpdate.sQSDescription] = priceUpdate;

                        StreamProductTrading streamProductTrading = null;
                        // Linear search by description, so the cost grows with the number of known
                        // products for every record.
                        for (int w = 0; w < streamProductTradingList.Count; w++)
                        {
                            StreamProductTrading streamProductTradingWk = streamProductTradingList[w];

                            if (streamProductTradingWk.sQSDescription.Equals(priceUpdate.sQSDescription))
                            {
                                streamProductTrading = streamProductTradingWk;
                                break;
                            }
                        }
                        if(streamProductTrading == null){
                            streamProductTrading = new StreamProductTrading(priceUpdate.nMarketCode, priceUpdate.sQSDescription);
                            streamProductTradingList.Add(streamProductTrading);
                            // Example: with 3 products already known, a message containing a new
                            // product D adds D to the trading list and also to updatedProducts.
                            // With none known, D is added to the list only.
                            if (tradingCount > 0){
                                if (updatedProducts == null){
                                    updatedProducts = new List<QuotePriceUpdate>();
                                }
                                updatedProducts.Add(priceUpdate);
                            }
                        }
                        streamProductTrading.SetCurrPrice(priceUpdate);
                    }
                    // The copy is taken while the map lock is still held, so listeners get a
                    // consistent view that later updates do not change.
                    snapshot = new Dictionary<String, QuotePriceUpdate>(quotePriceUpdateMap);
                }

                if (enableAsyncEvent) {
                    PublishNewEvent(new AsyncEvent(StreamEventType.OTC_UPDATE, snapshot, updates, updatedProducts));
                } else {
                    int cnt = listenerList.Count;
                    for (int r = 0; r < cnt; r++){
                        StreamListener listener = listenerList[r];
                        listener.OnQuoteDataChange(snapshot, updates, updatedProducts);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyQSResume() {
            // A successful resume resets the retry counter before listeners are told.
            retryCount = 0;
            if (enableAsyncEvent) {
                PublishNewEvent(new AsyncEvent(StreamEventType.QS_RESUME, null, null, null));
                return;
            }
            int cnt = listenerList.Count;
            for(int i = 0; i < cnt; i++)
            {
                StreamListener quoteListener = listenerList[i];
                quoteListener.OnQuoteServerResumeSuccess();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyQSLost() {

            if (enableAsyncEvent) {
                PublishNewEvent(new AsyncEvent(StreamEventType.NO_DATA_LOST, null, null, null));
            } else {
                int cnt = listenerList.Count;
                for(int i = 0; i < cnt; i++)
                {
                    StreamListener quoteListener = listenerList[i];
                    quoteListener.OnQuoteServerLost();
                }
            }
        }

        /// <summary>
        /// Skips the async queue even when enableAsyncEvent is set, so listeners are called on the
        /// current thread before this method returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ForceNotifyQSLost() {
            int cnt = listenerList.Count;
            for(int i = 0; i < cnt; i++)
            {
                StreamListener quoteListener = listenerList[i];
                quoteListener.OnQuoteServerLost();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyHeartBeat() {
            // In async mode the loop publishes one heartbeat event for each registered listener.
            // In sync mode it calls each listener once.
            for (int i = 0; i < listenerList.Count; i++)
            {
                StreamListener quoteListener = listenerList[i];
                if (enableAsyncEvent) {
                    PublishNewEvent(new AsyncEvent(StreamEventType.HEART_BEAT,null,null,null));
                } else {
                    quoteListener.OnHeartBeat();
                }
            }
        }
    }
}
