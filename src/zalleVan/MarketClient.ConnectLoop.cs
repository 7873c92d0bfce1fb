/*
 * Runs the market client's receive loop and its reconnect logic. Run creates a cancellation source
 * and a parser that reports back to this client, then loops: when not connected it waits a growing
 * delay and calls Connect, and when connected it hands the socket's stream to the parser and
 * reconnects on read errors. Connect takes the next entry from retryHostList, opens a TCP socket
 * bounded by socketTimeout, and tells the listener about success or failure. Both methods share
 * the socket, isConnected, retryCount, retryHostList, notifiedConnectionFailed and stopRun, and
 * Connect relies on the stopRun that Run creates.
 */
using System;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.IO;
using teldaRex;
using jaldaNia;
using System.Threading;
using System.Collections.Generic;
using zalleVan.Common;
using System.Collections.Concurrent;



namespace zalleVan
{
    /// <summary>
    /// Market client 
    /// </summary>
    public partial class MarketClient : MarketConst, GParserListener
    {
        /// <summary>
        /// The loop ends only on cancellation, a parser result of -2, or an exception, and the
        /// cleanup after it runs on every one of these exits.
        /// </summary>
        private async Task Run()
        {
            lock (this.stopRunLock)
            {
                this.stopRun = new CancellationTokenSource();
            }

            this.isStopped = false;
            CancellationToken cancelToken;
            this.RandomizeHost();
            GParser parser;
            // The client itself is passed as the parser's listener, which is why this class
            // implements GParserListener.
            parser = new GParser(1024, 1024, 2048, this, false);
            this.parser = parser;
            cancelToken = this.stopRun.Token;
            while (!cancelToken.IsCancellationRequested)
            {
                int retVal;
                try
                {
                    if (!this.isConnected)
                    {
                        this.retryCount++;
                        // The delay grows by one second per failed attempt and is capped at 20
                        // seconds. With reconnectInterval 2000, attempts wait 2000, 3000, 4000 ms
                        // and so on, reaching 20000 on the nineteenth. The very first connect also
                        // waits.
                        long interval = (this.retryCount - 1) * 1000L + this.reconnectInterval;
                        if (interval > 20000L)
                        {
                            interval = 20000L;
                        }

                        await MarketClient.Sleep(interval);
                        // Checked again after the sleep so that a stop during the delay does not
                        // open a new connection.
                        if (cancelToken.IsCancellationRequested)
                        {
                            break;
                        }

                        if (!await this.Connect())
                        {
                            // retryCount is kept, so the next attempt goes to another host with a
                            // longer delay.
                            continue;
                        }

                        // Reset only after a success, so the next outage starts again from the
                        // base delay.
                        this.retryCount = 0;
                    }

                    using (Stream dataStream = new NetworkStream(this.socket))
                    {
                        // A non-negative result keeps the same socket for the next pass. Negative
                        // codes choose reconnect, or stop for -2.
                        retVal = this.parser.TransferToBufferSync(dataStream);
                        if (retVal == -3)
                        {
                            m_logger.Log(EventLogLevel.INFORM, "Market Client IO Exception, try reconnect", null);
                            this.Disconnect();
                        }
                        else if (retVal == -1)
                        {
                            m_logger.Log(EventLogLevel.INFORM, "Market Client Read zero byte, try reconnect", null);
                            this.Disconnect();
                        }
                        else if (retVal == -2)
                        {
                            m_logger.Log(EventLogLevel.INFORM, "Market Client Cancelled");
                            break;
                        }
                        else if (retVal < 0)
                        {
                            m_logger.Log(EventLogLevel.INFORM, "Market Client Unknown error (" + retVal + "), try reconnect");
                            this.Disconnect();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // An exception after cancellation is treated as part of shutdown. Any other
                    // exception is logged and also ends the loop rather than retrying.
                    if (cancelToken.IsCancellationRequested)
                    {
                        break;
                    }

                    m_logger.Log(EventLogLevel.ERROR, "Unhandled exception", e);
                    break;
                }
            }

            this.isConnected = false;
            this.Disconnect();
            this.isStopped = true;
        }

        /// <summary>
        /// Connect to the server. 
        /// </summary>
        /// <returns>A awaiable object returns true when connect successfully; false when failure.</returns>
        private async Task<bool> Connect()
        {
            try
            {
                // Once every host has been tried, the listener is told once per outage, because
                // the flag is cleared only after a success. The list is then refilled. With no
                // hosts at all, the whole run is cancelled.
                if (this.retryHostList.Count == 0)
                {
                    if (!this.notifiedConnectionFailed)
                    {
                        this.listener.OnConnectionFailed();
                        this.notifiedConnectionFailed = true;
                    }

                    if (this.hosts.Length == 0)
                    {
                        this.stopRun.Cancel();
                        return false;
                    }

                    this.RandomizeHost();
                }

                m_logger.Log(EventLogLevel.INFORM, "Connecting to Market Server");

                // Taking and removing the last entry means each host is tried at most once before
                // the list is refilled.
                RetryHost retryHost = this.retryHostList[this.retryHostList.Count - 1];
                this.retryHostList.Remove(retryHost);

                this.currentHost = retryHost.host;
                this.currentPort = retryHost.port;

                this.isConnecting = true;
                this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.socket.ReceiveTimeout = this.socketTimeout;
                this.socket.SendTimeout = this.socketTimeout;
                IAsyncResult ar = this.socket.BeginConnect(this.currentHost, this.currentPort, new AsyncCallback(ConnectCallback), this.socket);
                // The wait is bounded by socketTimeout. Connected is read afterwards, and a
                // connection not made in time is turned into a TimedOut exception that the catch
                // below handles.
                ar.AsyncWaitHandle.WaitOne(this.socketTimeout);
                this.isConnected = this.socket.Connected;
                if(!this.isConnected)
                {
                    throw new SocketException((int)SocketError.TimedOut);
                }

                m_logger.Log(EventLogLevel.INFORM, "Connected market server " + this.currentHost + ":" + this.currentPort + " successfully");
                // The list is refilled after a success so a later outage starts with every host
                // available.
                this.RandomizeHost();
                this.notifiedConnectionFailed = false;
                this.listener.OnConnected(this.currentHost, this.currentPort);
                return true;

            }
            catch (System.Exception e)
            {
                m_logger.Log(EventLogLevel.INFORM, String.Format("Fail to connect to market server at: {0}: {1}.", this.currentHost, this.currentPort), e);
                this.isConnected = false;
            }
            finally
            {
                this.isConnecting = false;
            }

            // Every failure path ends here, dropping the socket so the next attempt creates a new
            // one.
            this.isConnected = false;
            this.socket.Dispose();
            this.socket = null;
            return false;
        }
    }
}
