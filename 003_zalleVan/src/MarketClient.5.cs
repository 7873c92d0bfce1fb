using System;
using System.Threading.Tasks;
using teldaRex;
using Rec = teldaRex.Rec;
using jaldaNia;
using zalleVan.Common;
using zalleVan.Events;
using System.IO;

namespace zalleVan
{
    public partial class MarketClient : MarketConst, GParserListener
    {
        public async Task SendMessage(GMessage msg)
        {
            try
            {
                // The one-argument NetworkStream constructor does not own the socket, so disposing
                // the stream after each send leaves the socket open.
                using (Stream netStream = new System.Net.Sockets.NetworkStream(socket))
                {
                    // When the stream cannot write, nothing is sent and the task still completes
                    // without error.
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
                // Rethrown so callers still see the failure; exceptions other than IOException
                // pass through unlogged.
                m_logger.Log(EventLogLevel.Error, "Failed in SendMessage", ex);
                throw;
            }
        }

        public async Task SendClientInfo()
        {
            // Checked before building the record, so nothing is built when disconnected.
            if (!isConnected)
            {
                throw new System.IO.IOException("Fail to send Info - not connected!");
            }

            Rec.TRecord rec = new Rec.TRecord();
            rec.Add(1, sessionID);
            rec.Add(3, userType);
            rec.Add(5, loginID);
            rec.Add(4, branchCode);

            GMessage msg = new GMessage(false, false, true, true);
            SetGMessageHeader(msg, TIfxGMessageType.RECCMD);
            rec.WriteTo(msg);
            msg.Pack();

            await SendMessage(msg);
        }

        public async Task SubscribeNews(int requestID, string langCode, int hourBefore, long timeFrom, bool isFIFO)
        {
            // Logged before the connection check, so the entry appears even when the call throws.
            m_logger.Log(EventLogLevel.Info, "MarketClient subscribe news");

            if (!isConnected)
            {
                throw new System.IO.IOException("Fail to subscribeNews - not connected!");
            }
            
            Rec.TRecord rec = (Rec.TRecord)CreateRecCmd(requestID);
            rec.Add((int)ngvalues.A_LANG_CODE, langCode);
            rec.Add((int)ngvalues.A_NEWS_HOURBEFORE, hourBefore);
            rec.Add((int)ngvalues.A_NEWS_TIME_FROM, timeFrom);
            rec.Add((int)ngvalues.A_NEWS_IS_FIFO, isFIFO);

            GMessage msg = new GMessage(false, false, true, true);
            SetGMessageHeader(msg, TIfxGMessageType.NEWSREQ);
            rec.WriteTo(msg);
            msg.Pack();

            await SendMessage(msg);
        }
    }
}
