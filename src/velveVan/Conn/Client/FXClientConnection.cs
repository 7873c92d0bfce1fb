/*
 * Maintains one client socket to a server and exchanges GMessage frames over it. Init builds the
 * server address book, and the parameterless ConnectAsync walks its running addresses, calling the
 * host/port overload until one connects. ReadAsync gathers socket bytes in a buffer until a
 * message parses and keeps leftover bytes for the next call. WriteAndReadAsync runs one
 * request/response pair at a time under an async lock, with a timeout on each half. Close disposes
 * the socket and empties the buffer, and writes and reads throw unless a connect has succeeded
 * since the last Init or Close.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using jaldaNia;
using teldaRex;
using velveVan.Exceptions;
using velveVan.FEModule;
using System.Threading;
using System.Threading.Tasks;

namespace velveVan.Conn.Client
{
    public class FXClientConnection
    {
        EventLogger m_logger;
        ISocket m_socket;
        /// <summary>
        /// Holds received bytes not yet consumed by a parsed message; they carry over between
        /// ReadAsync calls and are cleared on connect and close.
        /// </summary>
        QuickByteBuffer m_readBuff;
        /// <summary>
        /// Lets only one WriteAndReadAsync call use the socket at a time.
        /// </summary>
        AsyncLock m_asyncLock;

        /// <summary>
        /// Set true only by a successful host/port connect, and cleared by Init and Close.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Copied onto each socket created in ConnectAsync, so changing it later does not affect a
        /// socket that is already open.
        /// </summary>
        public int SoTimeout { get; set; }
        public ServerAddressBook ServerAddrBook { get; private set; }

        public FXClientConnection()
        {
            SoTimeout = 20000;
            // Starts at 16384 bytes, the same chunk size ReadAsync keeps free before each socket
            // read.
            m_readBuff = new QuickByteBuffer(16384);
            IsConnected = false;
            ServerAddrBook = null;
            m_asyncLock = new AsyncLock();
            m_logger = new EventLogger("FXClientConnection");
        }

        public FXClientConnection(string[] hosts, int[] fromPorts, int[] toPorts, bool[] isSslEnabled, int soTimeout)
            : this()
        {
            Init(hosts, fromPorts, toPorts, isSslEnabled, soTimeout);
        }

        /// <summary>
        /// Replaces the address book and clears the connected flag, but does not call Close on a
        /// socket that is already open.
        /// </summary>
        public void Init(string[] hosts, int[] fromPorts, int[] toPorts, bool[] isSslEnabled, int soTimeout)
        {
            IsConnected = false;

            SoTimeout = soTimeout;

            ServerAddrBook = new ServerAddressBook(hosts, fromPorts, toPorts, isSslEnabled);
        }

        /// <summary>
        /// Returns true or throws; it never returns false.
        /// </summary>
        public async Task<bool> ConnectAsync(string host, int port, bool isSslEnabled)
        {
            m_logger.OnEventLog(EventLogLevel.INFO, string.Format("Connection to {0}:{1}. SSL: {2}", host, port, isSslEnabled));

            try
            {
                m_socket = SocketCreator.CreateSocket();

                m_socket.IsSslEnabled = isSslEnabled;

                m_socket.Timeout = SoTimeout;

                await m_socket.ConnectAsync(host, port);

                m_logger.OnEventLog(EventLogLevel.INFO, string.Format("Connected to {0}:{1}. SSL: {2}", host, port, isSslEnabled)); 

                // Drops bytes left from an earlier connection so the first read starts at a
                // message boundary.
                m_readBuff.Reset();

                IsConnected = true;

                return true;
            }
            catch (System.IO.IOException e)
            {
                string sErrorMsg = string.Format("Failed to connect to {0}:{1}. SSL: {2}. Message: {3}", host, port, isSslEnabled, e.Message);

                m_logger.OnEventLog(EventLogLevel.INFO, sErrorMsg, e);

                m_socket.Dispose();
                m_socket = null;

                // Passing true marks an I/O failure as resolvable by reconnection, so the address
                // loop moves on to the next server; the general catch below passes false, which
                // stops that loop.
                throw new FXConnectionException(sErrorMsg, true, e);
            }
            catch (Exception e)
            {
                string sErrorMsg = string.Format("Exception, failed to connect to {0}:{1}. SSL: {2}. Message: {3}", host, port, isSslEnabled, e.Message);

                m_logger.OnEventLog(EventLogLevel.INFO, sErrorMsg, e);

                throw new FXConnectionException(sErrorMsg, false, e);
            }
        }

        public async Task ConnectAsync()
        {

            FXConnectionException mostRecentException = null;

            // Get next server address...
            ServerAddrBook.ResetRunningAddress();
            // Each call restarts from the first running address, and the loop ends when
            // NextRunningAddress returns null.
            ServerAddress address = ServerAddrBook.NextRunningAddress();
            while (address != null)
            {
                try
                {
                    await ConnectAsync(address.IP, address.Port, address.IsSslEnabled);
                    return;
                }
                catch (FXConnectionException e)
                {
                    mostRecentException = e;
                    if (e.CanResolveByReconnection == false)
                        throw e;
                }
                finally
                {
                    // This also runs on success and on the rethrow, but both leave the method, so
                    // the address it fetches is never used.
                    address = ServerAddrBook.NextRunningAddress();
                }
            }

            m_logger.OnEventLog(EventLogLevel.INFO, "All server addresses cannot be connected!");     //indicating all addresses in logged-in list get failed.

            // If the book returned no address at all, nothing is thrown and IsConnected is left as
            // it was.
            if (mostRecentException != null)
                throw mostRecentException;
        }

        public async Task WriteAsync(GMessage msg)
        {
            if (!IsConnected)
                throw new System.IO.IOException("No connection!");

            byte[] arrayBytes = msg.ToByteArray(false);

            await m_socket.WriteToSocketAsync(arrayBytes, 0, arrayBytes.Length);
        }

        public async Task<GMessage> ReadAsync()
        {
            if (!IsConnected)
                throw new System.IO.IOException("No connection!");

            GMessage msg = new GMessage(true, false, true, true, 16384, 16384, 16384);

            // Parses bytes already buffered before reading the socket, and a buffer of fewer than
            // 3 bytes is never parsed; if an earlier read brought in two whole messages, the
            // second is returned here without a socket read.
            bool isParsed = m_readBuff.Size >= 3 && msg.Parse(m_readBuff.ToByteArray(), m_readBuff.Size);

            while (!isParsed)
            {
                // Keeps at least 16384 free bytes; for example, capacity 16384 holding 10000 bytes
                // grows to 32768, and the next read may take up to 22768 bytes.
                if (m_readBuff.Capacity - m_readBuff.Size < 16384)
                    m_readBuff.EnsureCapacity(m_readBuff.Capacity + 16384);

                // Reads straight into the buffer's shared backing array after the existing bytes,
                // so Size has to be advanced by hand afterwards.
                int readLen = await m_socket.ReadFromSocketAsync(m_readBuff.ToByteArrayShare(),
                                                                 m_readBuff.Size,
                                                                 m_readBuff.Capacity - m_readBuff.Size);

                // A count of zero or less is treated as the end of the stream.
                if (readLen <= 0)
                    throw new System.IO.IOException(string.Format("End of communication channel, read len: {0}", readLen));

                m_readBuff.Size += readLen;

                isParsed = msg.Parse(m_readBuff.ToByteArray(), m_readBuff.Size);
            }

            // remove parsed message from buffer
            m_readBuff.ShiftLeft(msg.MessageSize);

            return msg;
        }

        public async Task<GMessage> WriteAndReadAsync(GMessage msg)
        {
            // Uses the request timeout from the server properties, not SoTimeout.
            int soTimeout = FEServerProperties.FEInstance.nRequestTimeout;

            using (var releaser = await m_asyncLock.LockAsync())
            {
                // Unwrap gives a task for the whole async write rather than only for starting it.
                Task task = Task.Factory.StartNew(() => WriteAsync(msg)).Unwrap();

                // The timeout applies to the write and to the read separately, so one request can
                // take up to twice nRequestTimeout. On timeout the connection is closed, so the
                // pending write or read ends instead of sharing the socket with a later request.
                if (await Task.WhenAny(new Task[] { task, Task.Delay(soTimeout) }) != task)
                {
                    Close();
                    throw new System.Exception();
                }

                // The read is chained so it starts only after the write task has finished.
                Task<GMessage> readTask = task.ContinueWith(
                                            (t) => ReadAsync(),
                                            TaskContinuationOptions.AttachedToParent
                                            ).Unwrap();

                if (await Task.WhenAny(new Task[] { readTask, Task.Delay(soTimeout) }) != readTask)
                {
                    Close();
                    throw new System.Exception();
                }

                // readTask has already finished here, so Result does not block; if the read
                // faulted, Result throws an AggregateException.
                return readTask.Result;
            }
        }
        
        /// <summary>
        /// Can be called more than once: a null socket is skipped, dispose errors are logged
        /// instead of thrown, and the buffer is always cleared.
        /// </summary>
        public void Close()
        {
            IsConnected = false;

            try
            {
                if (m_socket != null)
                    m_socket.Dispose();
            }
            catch (Exception e)
            {
                m_logger.OnEventLog(EventLogLevel.ERROR, "Error closing socket!", e);
            }
            finally {
                m_socket = null;
                m_readBuff.Reset();                
            }
        }

    }
}
