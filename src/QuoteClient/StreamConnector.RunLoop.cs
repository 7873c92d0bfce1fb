using System;
using System.IO;

using System.Net.Sockets;
using System.Threading.Tasks;

using teldaRex;


namespace QuoteClient
{
	public partial class StreamConnector
	{
        /// <summary>
        /// Main connection loop. Each pass builds a socket, requests the stream, then reads until
        /// an error, and reconnects only while wantStop is unset and auto-reconnect is on.
        /// </summary>
        private async Task run()
        {
            if (enableAsyncEvent)
            {
                eventQueue = new SynLinkedList<AsyncEvent>();
                dispatcher = new AsyncEventDispatcher(this);
                dispatcher.Start();
            }
            QuickByteBuffer	bsByte = usingBinary ? new QuickByteBuffer(DEFAULT_SIZE) : null;
            QuickByteBuffer	bsByteTemp = usingBinary ? new QuickByteBuffer(DEFAULT_SIZE) : null;
			// True means the next valid update raises a resume notification; every loss sets it
			// back so each outage gets exactly one resume.
			bool notifyResume = true;
			isStop = false;
            while (!wantStop) // Don't kill a connection until user abort it / call RequestStreamStop
			{
				try
				{
					await connectToHost();
					if (usingBinary)
                    {
                        bsByte.Reset();
                        bsByteTemp.Reset();
                    }
                    // Cleared before the request so a failed start never leaves the previous
                    // connection's flag set.
                    streamStarted = false;
                    bool success = await RequestStreamStart();
					if (success)
					{
						streamStarted = true;
					}
                    else
                    {
                        LogInfo("Stopping the StreamConnector due to invalid request");
                        // A refused request ends the loop for good instead of retrying.
                        break;
                    }
				}
				catch (Exception e)
				{
					// The connected flag tells a failed connect apart from a failed stream
					// request; only the latter has a socket to kill.
					if (!connected)
					{
                        LogInfo("Error connecting to socket", e);
                    }
					else
					{
                        LogInfo("Error requesting stream start", e);
                        KillSocket();
					}
					NotifyQSLost();
					notifyResume = true;
					// Retries at once with no delay while wantStop stays false.
					continue;
				}

				// do the stream read here
				StreamReader tr = null;
				while (!wantStop)
				{
					string strRead = null;

					try
					{
						if (usingBinary == false)
						{
							// use stream reader - on string:
							if (tr == null)
							{
								tr = new StreamReader(new NetworkStream(socketConnection));
							}
							// A null line means the server closed the stream, so control falls
							// through to the loss handling below.
							strRead = tr.ReadLine();
							if (strRead != null)
							{
								ParseAndNotifyStringQuoteUpdate(strRead);
								if (notifyResume)
								{
									NotifyQSResume();
									notifyResume = false;
								}
								continue;
							}
						}
						else // using local buffer copy from socket recv:
						{
							// Keeps more than INCREMNTAL_SIZE bytes free before each receive so a
							// read never gets a zero-length window.
							if (bsByte.Capacity - bsByte.Size <= INCREMNTAL_SIZE)
							{
								bsByte.EnsureCapacity(bsByte.Capacity + INCREMNTAL_SIZE);
							}

							SocketError socketError;
							// Appends after the bytes already held, so a partial message from the
							// last read is completed by this one.
							int nRead = socketConnection.Receive(bsByte.ToByteArrayShare(), bsByte.Size, (bsByte.Capacity - bsByte.Size), SocketFlags.None, out socketError);
							if (socketError != SocketError.Success)
							{
								throw new Exception("Read error: " + socketError.ToString());
							}
							else if (nRead > 0)
							{
								// A zero-byte read means the peer closed; it skips this block and
								// drops the connection.
								bsByte.Size = bsByte.Size + nRead;
								// break the available byte into messages
								if (ProcessBinaryQuoteUpdate(bsByte))
								{
									// Stream Resumed !
									// Notify MA only when there is valid quote packet from the server
									if (notifyResume)
									{
										NotifyQSResume();
										notifyResume = false;
									}
									continue;
								}
							}
						}
					}
					catch (Exception e)
					{
                        LogInfo("Error reading streaming update, closing the connection ...", e);
					}
					// Reached on any error, closed stream or unusable data; every path out of the
					// read loop ends the connection.
					KillSocket();
					NotifyQSLost();
					notifyResume = true;
					break;
				}
				if (tr != null)
				{
					tr.Dispose();
				}
				if (!bAutoReconnect)
				{
					// Forced so listeners hear of the final loss even if a lost notice was already
					// sent.
					ForceNotifyQSLost(); // Force Lost notification
					break;				//  if AUto-Reconnect is not enable then break and stop the streamming
				}
			}

			try
			{
                if (connected)
                {
                    await RequestStreamStop();
                }
				// kill the socket
				KillSocket();
			}
			catch (IOException)
			{
			}

			// Listeners are cleared only after the final notifications above have been sent.
			listenerList.Clear(); // remove all listener reference - rule out the memory leaking problem when class inherit this to create a customized window
			feedListenerList.Clear();	// same as above

            // Set last, so callers see the loop as stopped only after the socket is closed and
            // listeners are released.
            isStop = true; // signal that this class is loop terminated
        }
    }
}
