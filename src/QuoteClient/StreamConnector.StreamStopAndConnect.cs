#pragma warning disable 168

namespace QuoteClient
{
    using teldaRex;
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Produces streaming connections to servers and requests to listen for the
    /// streams coming in.
    /// </summary>
    public partial class StreamConnector
    {
        /// <summary>The host and port of the last connection attempt.</summary>
        private string usingIP;
        private int usingPort;

        /// <summary>
        /// Sends a stop stream message to the server. Only effective if the client currently
        /// has an active stream coming from the server.
        /// </summary>
        /// <returns>Task to signal complete</returns>
        public async Task requestStreamStop()
        {
            try
            {
                StringBuilder cmd = new StringBuilder(50).Append("REQUEST_QUOTE_STREAM_STOP").Append("~");

                using (StreamWriter sendMessage = new StreamWriter(new NetworkStream(this.socketConnection)))
                {
                    await sendMessage.WriteAsync(cmd.ToString());
                }

                // The flag is cleared only if the write did not throw; any exception is swallowed
                // and leaves it set.
                this.streamStarted = false;
                this.LogInfo("requestStreamStop");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Connects this instance to a host.
        /// 
        /// Each call moves on to the next host in the host list and makes one attempt to connect to it.
        /// </summary>
        /// <returns>Task to signal complete</returns>
        private async Task connectToHost()
        {
            this.connected = false;

            // Pre-increment then wrap, so each call moves to the next host and wraps from the last
            // host back to index 0; an empty host list makes this modulo throw.
            this.hostIndex = ++this.hostIndex % this.qsHosts.Length;
            string host = this.qsHosts[this.hostIndex];

            // Port range is inclusive at both ends, e.g. 5000..5009 gives 10 ports, and Next(10)
            // returns 0..9, so the chosen port is 5000..5009.
            int numPorts = this.toPorts[this.hostIndex] - this.fromPorts[this.hostIndex] + 1;

            int port = this.fromPorts[this.hostIndex] + this.rand.Next(numPorts);
            this.usingIP = host;
            this.usingPort = port;

            try
            {
                // Worked values: retry 0 waits 0, retry 1 waits 4000, retry 5 waits 8000, and from
                // retry 17 on it stays at 20000.
                long waitMsec = this.retryCount * 1000;         // Add 1 sec per retry attempt
                long addWait = this.retryCount == 0 ? 0 : 3000; //    and if not first attempt, add 3 sec.
                waitMsec += addWait;                            //        to create the current retry wait time.
                if (waitMsec > 20000) waitMsec = 20000;         // do not wait more than 20 sec, no matter the number of attempts.

                this.LogInfo("Sleep for " + waitMsec + " msec and try connecting to [" + this.hostIndex + "] " + host + ":" + port);

                // Waiting on the monitor rather than sleeping lets another thread that pulses this
                // object end the wait early.
                if (waitMsec > 0) { lock (this) Monitor.Wait(this, TimeSpan.FromMilliseconds(waitMsec)); }

                this.socketConnection = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                IAsyncResult asyncResult = this.socketConnection.BeginConnect(host,
                    port, new AsyncCallback(this.BeginConnectCallback), this.socketConnection);

                // The wait runs on a pool thread so the caller is not blocked; a timeout leaves
                // connected false.
                this.connected = await Task.Run(() => { return asyncResult.AsyncWaitHandle.WaitOne(this.socketTimeout); });

                if (!this.connected)
                    this.socketConnection.Close(); 
                else
                {
                    this.socketConnection.ReceiveTimeout = this.socketTimeoutShort;
                    this.socketConnection.SendTimeout = this.socketTimeoutShort;
                }
            }
            catch (SocketException) 
            { 
                // A failed attempt leaves connected false
            }
            finally
            {
                // Runs on success and on failure, so every attempt lengthens the next wait.
                this.retryCount += 1;
            }
        }
    }
}
