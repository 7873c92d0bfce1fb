/*
 * Builds request messages and sends them to a market server over the client's socket. SendInfo and
 * SubscribeNews each check isConnected, fill a tagged record, set a header byte on a GMessage,
 * write the record into it, pack it, and pass it to SendMessage. SendMessage writes the message's
 * bytes to a NetworkStream wrapped around the shared socket.
 */
using System;
using System.Threading.Tasks;
using teldaRex;
using Rec = teldaRex.Rec;
using jaldaNia;
using zalleVan.Common;
using System.IO;

namespace zalleVan
{
    public partial class MarketClient : MarketConst, GParserListener
    {
        public async Task SendMessage(GMessage msg)
        {
            try
            {
                // The stream is created on each send; by default a NetworkStream built from a
                // socket does not own it, so disposing the stream leaves the socket open.
                using (Stream netStream = new System.Net.Sockets.NetworkStream(socket))
                {
                    // If the stream reports it cannot write, nothing is sent and no error is
                    // raised.
                    if (netStream.CanWrite)
                    {
                        var data = msg.ToByteArray(false);
                        await netStream.WriteAsync(data, 0, data.Length);
                        await netStream.FlushAsync();
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                m_logger.Log(EventLogLevel.Error, "Failed in SendMessage", ex);
                // Only IOException is logged here, then rethrown so callers still see the failure.
                throw;
            }
        }

        public async Task SendInfo()
        {
            if (!isConnected)
            {
                // Sending stops before any record is built when the connection flag is false.
                throw new System.IO.IOException("Fail to send Info - not connected!");
            }

            Rec.TRecord rec = new Rec.TRecord();
            rec.Add(1, sessionID);
            rec.Add(3, userType);
            rec.Add(5, loginID);
            rec.Add(4, branchCode);

            GMessage msg = new GMessage(false, false, true, true, 128, 128, 128);
            SetGMessageHeader(msg, RequestHeader.BYTE_INFO);
            rec.WriteTo(msg);
            msg.Pack();

            await SendMessage(msg);
        }

        public async Task SubscribeNews(int requestID, string langCode, int hourBefore, long timeFrom, bool isFIFO)
        {
            m_logger.Log(EventLogLevel.Info, "MarketClient subscribe news");

            if (!isConnected)
            {
                throw new System.IO.IOException("Fail to subscribeNews - not connected!");
            }
            
            Rec.TRecord rec = CreateRecCmd(requestID);
            rec.Add(NewsTag.LANG_CODE, langCode);
            rec.Add(NewsTag.HOUR_BEFORE, hourBefore);
            rec.Add(NewsTag.TIME_FROM, timeFrom);
            rec.Add(NewsTag.FLAG_FIFO, isFIFO);

            GMessage msg = new GMessage(false, false, true, true, 128, 128, 128);
            SetGMessageHeader(msg, RequestHeader.BYTE_NEWS_SUBSCRIBE);
            rec.WriteTo(msg);
            msg.Pack();

            await SendMessage(msg);
        }
    }
}
