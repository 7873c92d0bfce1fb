/*
 * Sends news-related commands over the client's connection. Each of the three methods builds a
 * command record from the request ID, adds the language code and any extra fields, and writes it
 * into a new GMessage. The message is then packed and sent asynchronously. The methods differ only
 * in the header code they set (3, 4 or 5) and the fields they add. When the client is not
 * connected, each method throws an IOException and sends nothing.
 */
using System;
using System.Threading.Tasks;
using zalleVan.Common;
using System.Collections.Concurrent;
using jaldaNia;
using System.IO;
using System.Runtime.CompilerServices;
using teldaRex;
using teldaRex.Rec;


namespace zalleVan
{
    public partial class MarketClient : MarketConst, GParserListener
    {
        /// <summary>
        /// Sends only the request ID and language code, under header code 3.
        /// </summary>
        public async Task UnsubscribeNews(int requestID, string langCode)
        {
            GMessage tMessage;
            TRecord reqRecord;
            if (isConnected)
            {
                reqRecord = CreateRecCmd(requestID);
                reqRecord.Add(1000, langCode);
                tMessage = new GMessage(false, false, true, true, 128, 128, 128);
                SetGMessageHeader(tMessage, 3);
                reqRecord.WriteTo(tMessage);
                // Pack runs only after the header is set and the record is written, the same order
                // used in all three methods.
                tMessage.Pack();
                await SendMessage(tMessage);
            }
            else
            {
                // Throws instead of queueing the request, so the caller must handle the
                // disconnected case.
                throw new IOException("Fail to unsubscribeNews - not connected!");
            }
        }
    
        public async Task RequestStory(int requestID, string langCode, string newsID) {
            GMessage tMessage;
            TRecord rec;
            if (isConnected)
            {
                rec = CreateRecCmd(requestID);
                rec.Add(1000, langCode);
                rec.Add(1001, newsID);
                tMessage = new GMessage(false, false, true, true, 128, 128, 128);
                SetGMessageHeader(tMessage, 4);
                rec.WriteTo(tMessage);
                tMessage.Pack();
                await SendMessage(tMessage);
            }
            else
            {
                throw new IOException("Fail to requestStory - not connected!");
            }
        }
    
        public async Task RequestNews(int requestID, string langCode, long timeFrom, long timeTo)
        {
            GMessage tMessage;
            TRecord rec;
            if (isConnected)
            {
                rec = CreateRecCmd(requestID);
                rec.Add(1000, langCode);
                // Both time bounds are sent as given; nothing here checks that timeFrom precedes
                // timeTo.
                rec.Add(1010, timeFrom);
                rec.Add(1011, timeTo);
                tMessage = new GMessage(false, false, true, true, 128, 128, 128);
                SetGMessageHeader(tMessage, 5);
                rec.WriteTo(tMessage);
                tMessage.Pack();
                await SendMessage(tMessage);
            }
            else
            {
                throw new IOException("Fail to subscribeNews - not connected!");
            }
        }

    }
}
