using teldaRex;
using teldaRex.Rec;
using zalleVan.Common;
using jaldaNia;
using System;
using System.IO;
using System.Net.Sockets;

namespace zalleVan
{
    public partial class MarketClient : MarketConst, GParserListener
    {
        #region Helpers
        /// <summary>
        /// Add the message serial number header then convert it to GMessage
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        private static GMessage SetGMessageHeader(object msg, byte header)
        {
            GMessage newmsg;
            try
            {
                ((GMessage)msg).Header = header;
                newmsg = (GMessage)msg;
            }
            catch (MessageException)
            {
                // If the header can't be set in place, a new message is built with the same long,
                // compressed and CRC flags, and the payload from ToByteArray(false) is copied into
                // it.
                newmsg = new GMessage(((GMessage)msg).IsLongMsg, ((GMessage)msg).IsCompressed,
                  ((GMessage)msg).IsWithCRC, true, 128, 128, 128);
                newmsg.FillByPayload(((GMessage)msg).ToByteArray(false), 0);

                // If the copy also rejects the header, the error is swallowed and the copy is
                // returned without that header.
                try
                {
                    newmsg.Header = header;
                }
                catch (MessageException)
                {
                }
            }

            return newmsg;
        }

        #endregion Helpers
        #region Handshaking - Retry Logic
        /// <summary>
        /// An internal class to dump IP and port number to a list to remember retrying IP sequence
        /// </summary>
        private class RetryHost
        {
            /// <summary>
            /// FQDN or IP
            /// </summary>
            internal string host;

            /// <summary>
            /// Port Number
            /// </summary>
            internal int port;

            private readonly object _enclosing;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="host">FQDN or IP</param>
            /// <param name="port">Port number</param>
            internal RetryHost(MarketClient _enclosing, string host, int port)
            {
                this._enclosing = _enclosing;
                this.host = host;
                this.port = port;
            }
        }

        /// <summary>
        /// Waits before retrying
        /// </summary>
        /// <param name="ms">How many milliseconds to wait before retrying</param>
        /// <returns></returns>
        private static async System.Threading.Tasks.Task Sleep(Int64 ms)
        {
            if (!Utilities.IsPlatformMono())
            {
                // ConfigureAwait(false) lets the code after the delay run without returning to the
                // caller's context.
                await System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(ms)).ConfigureAwait(false);
            }
            else
            {
                // On Mono the wait blocks a pool thread instead of using Task.Delay, and ms is
                // narrowed to Int32.
                await System.Threading.Tasks.Task.Run(() => System.Threading.Thread.Sleep((Int32)ms));
            }
        }
        #endregion Handshaking - Retry Logic
        #region GParserListener Members
        bool GParserListener.OnMessage(GMessage msg)
        {
            // The checks run in order: header, then CRC presence, then CRC value. Any failure
            // closes the link and returns false before any handler runs.
            if (!msg.IsWithHeader)//There is no message header, will ask reconnection
            {
                m_logger.Log(EventLogLevel.Error, "Message doesn't have header, resetting connection!", null);
                this.Close();
                return false;
            }
            if (msg.IsWithCRC)
            {
                if (!msg.CheckCRC())
                {
                    m_logger.Log(EventLogLevel.Error, "CRC incorrect, resetting connection!", null);
                    this.Close();
                    return false;
                }
            }
            else
            {
                // A message without a CRC is treated the same as one with a wrong CRC.
                m_logger.Log(EventLogLevel.Error, "Message don't have CRC, but we expect it, resetting connection!", null);
                this.Close();
                return false;
            }
            try
            {
                // A login acknowledgement is also reported to the listener as a heartbeat.
                if (msg.Header == Header.BYTE_CONTROL)
                {
                    listener.OnHeartBeat();

                    return true;
                }
                else if (msg.Header == Header.BYTE_HEARTBEAT)
                {
                    return true;
                }
                else if (msg.Header == Header.BYTE_NEWS_FULL || msg.Header == Header.BYTE_NEWS_PARTIAL)
                {
                    // The flag is true only for a full news reply and false for a partial one. Both go
                    // to the same handler.
                    this.HandleNews(msg, msg.Header == Header.BYTE_NEWS_FULL);
                    return true;
                }
                else if (msg.Header == Header.BYTE_NEWS_UNSUBSCRIBE_ACK)
                {
                    this.HandleNewsUnsubscribeAck(msg);
                    return true;
                }
                else if (msg.Header == Header.BYTE_NEWS_REQUEST)
                {
                    this.HandleRequestNews(msg);
                    return true;
                }
                else if (msg.Header == Header.BYTE_STORY)
                {
                    this.HandleNewsStory(msg);
                    return true;
                }
                else if (msg.Header == Header.BYTE_CHART_FULL || msg.Header == Header.BYTE_CHART_PARTIAL)
                {
                    // The flag is true only for a full chart reply and false for a partial one.
                    this.HandleChartPublication(msg, msg.Header == Header.BYTE_CHART_FULL);
                    return true;
                }
                else if (msg.Header == Header.BYTE_CHART_UNSUBSCRIBE_ACK)
                {
                    this.HandleChartUnsubscribeAck(msg);
                    return true;
                }
                else if (msg.Header == Header.BYTE_ERROR)
                {
                    this.HandleErrorReply(msg);
                    return true;
                }
                else
                {
                    // An unknown header resets the link, just like a framing failure.
                    m_logger.Log(EventLogLevel.Error, String.Format("Invalid header '{0}'", msg.Header), null);
                    this.Close();
                    return false;
                }
            }
            catch (MessageException ex)
            {
                // Handler errors of these two types are logged and return false, but the link
                // stays open. Other exception types are not caught here.
                m_logger.Log(EventLogLevel.Information, "Message exception", ex);
                return false;
            }
            catch (IOException ex)
            {
                m_logger.Log(EventLogLevel.Information, "IO exception", ex);
                return false;
            }
        }
        #endregion

        #region Sockets
        /// <summary>
        /// Print out serverMsg and errrMsg on console, used by MarketClient
        /// </summary>
        /// <param name="serverMsg"></param>
        /// <param name="errorMsg"></param>
        private void PrintOutError(string serverMsg, string errorMsg)
        {
            m_logger.Log(EventLogLevel.Information, "Message from server: " + serverMsg +
              " Error: " + errorMsg, null);
        }

        void GParserListener.OnParseError(MessageException ex)
        {
            // Parse errors are only logged and never close the connection.
            this.PrintOutError("OnPaserError: ", ex.ToString());
        }
        #endregion Sockets
    }
}
