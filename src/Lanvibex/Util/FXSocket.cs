using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading.Tasks;
using jaldaNia;

namespace Lanvibex.Util
{
    /// <summary>
    /// The socket the trading engine talks to its servers through (handed to
    /// FEModule.Initialize): TCP, wrapped in an SslStream when IsSslEnabled is set.
    /// </summary>
    public class FXSocket : ISocket
    {
        private TcpClient m_client;
        private Stream m_stream;

        /// <summary>
        /// Set this and Timeout before ConnectAsync. Both are read only there.
        /// </summary>
        public bool IsSslEnabled { private get; set; }

        public int Timeout { private get; set; }

        public async Task ConnectAsync(string host, int port)
        {
            m_client = new TcpClient();
            m_client.NoDelay = true;
            // Milliseconds. The default of 0 means no timeout.
            m_client.SendTimeout = Timeout;
            m_client.ReceiveTimeout = Timeout;
            await m_client.ConnectAsync(host, port);
            m_stream = m_client.GetStream();
            if (IsSslEnabled)
            {
                // With false, disposing the SslStream also closes the network stream beneath it.
                SslStream ssl = new SslStream(m_stream, false);
                // The server certificate is checked against this host name.
                await ssl.AuthenticateAsClientAsync(host);
                m_stream = ssl;
            }
        }

        public Task WriteToSocketAsync(byte[] buffer, int offset, int count)
        {
            // Before ConnectAsync or after Dispose, m_stream is null and this throws
            // NullReferenceException.
            return m_stream.WriteAsync(buffer, offset, count);
        }

        public Task<int> ReadFromSocketAsync(byte[] buffer, int offset, int count)
        {
            return m_stream.ReadAsync(buffer, offset, count);
        }

        public void Dispose()
        {
            if (m_stream != null)
                m_stream.Dispose();
            if (m_client != null)
                m_client.Close();
            // Clearing the fields makes a second Dispose do nothing and lets ConnectAsync build a
            // new connection.
            m_stream = null;
            m_client = null;
        }
    }
}
