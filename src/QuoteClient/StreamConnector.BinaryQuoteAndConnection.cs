/*
 * Decodes a binary quote stream and manages its TCP connection and stop sequence.
 * ProcessBinaryQuoteUpdate splits a receive buffer into frames: heartbeats notify and move on,
 * while quote frames are checksummed and handed to ParseAndNotifyBinaryQuoteUpdate. That method
 * merges each quote into quotePriceUpdateMap and streamProductTradingList, then passes a snapshot
 * to listeners either directly or through the event queue. BuildSocket opens the socket, and Run
 * waits for it, marks the stream started while connected, and sends a stop request once wantStop
 * is set by Close. Shared state is guarded by locks on this and on quotePriceUpdateMap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;
using teldaRex;

namespace QuoteClient
{
		/// <summary>
		/// Thread to listen to Stream event
		/// </summary>
		public partial class StreamConnector
		{

				/// <summary>
				/// Walks frames from the start of readBuff and returns true after removing only
				/// whole frames, so a trailing partial frame stays buffered for the next read. An
				/// unknown lead byte, a bad length, an ACK frame or a checksum mismatch empties the
				/// whole buffer and returns false.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private bool ProcessBinaryQuoteUpdate(QuickByteBuffer readBuff)
				{
						byte[] processBuff = readBuff.ToArray();

						int pointer = 0;
						int msgLength;


						while (pointer < readBuff.Size)
						{
								//first find out message type
								if (processBuff[pointer] == 2)
								{
										if (pointer + 3 > readBuff.Size)
										{
												//not enough bytes in process buffer, shift the current pointer to 0, modify the buffers
												break;
										}
										// Frame type 2 carries a big-endian 16-bit total length in
										// bytes 1 and 2, e.g. 0x00 0x0A gives 10. The cast to
										// short turns lengths above 32767 negative, so they fail
										// the check below.
										var wordBuff = BitConverter.ToUInt16(processBuff, pointer + 1);
										var length = IPAddress.NetworkToHostOrder((short)wordBuff);
										msgLength = length;
										// A frame needs at least the 3 header bytes plus the
										// trailing checksum byte.
										if (msgLength < 4)
										{
												LogInfo("Invalid message length! " + msgLength);
												readBuff.Reset();
												return false;
										}
								}
								else if (processBuff[pointer] == 3)
								{
										if (pointer + 2 > readBuff.Size)
										{
												//not enough bytes in process buffer, shift the current pointer to 0, modify the buffers
												break;
										}
										// An ACK frame is the lead byte, one length byte, then
										// that many payload bytes.
										int ackMsgLength = processBuff[pointer + 1];
										if (pointer + 2 + ackMsgLength > readBuff.Size)
										{
												//not enough bytes in process buffer, shift the current pointer to 0, modify the buffers
												break;
										}
										LogInfo("ACK Message: " + BitConverter.ToString(processBuff, pointer + 2, ackMsgLength));
										readBuff.Reset();
										return false;
								}
								else if (processBuff[pointer] == 1)
								{
										// A heartbeat is exactly two bytes and carries no payload
										// to parse.
										if (pointer + 2 > readBuff.Size)
										{
												//not enough bytes in process buffer, shift the current pointer to 0, modify the buffers
												break;
										}
										NotifyHeartBeat();
										pointer += 2;
										continue;
								}
								else
								{
										LogInfo("Invalid starting byte! " + processBuff[pointer]);
										readBuff.Reset();
										return false;
								}

								if (pointer + msgLength > readBuff.Size)
								{
										//not enough bytes in process buffer, shift the current pointer to 0, modify the buffers
										break;
								}

								// The checksum is the last byte of the frame, read as signed.
								var ck = (sbyte)processBuff[pointer + msgLength - 1];

								sbyte cal = 0;
								// XORs the payload bytes between the 3-byte header and the
								// checksum, then takes the remainder mod 11. For example, payload
								// bytes 0x05 and 0x0E give 11, and 11 % 11 = 0. The remainder
								// keeps the sign, so an XOR of -13 expects -2 (0xFE).
								for (int current = 3; current < msgLength - 1; current++)
								{
										cal ^= (sbyte)processBuff[pointer + current];
								}

								cal %= 11;
								if (ck != cal)
								{
										LogInfo("CRC check failed! " + ck + " " + cal);
										readBuff.Reset();
										return false;
								}

								processBuff = readBuff.ToArray();
								//now we start parsing
								ParseAndNotifyBinaryQuoteUpdate(processBuff, pointer + 3, pointer + msgLength - 1);

								// Moves past the whole frame, header and checksum included, to the
								// next lead byte.
								pointer += msgLength;
						}

						// Drops only the consumed bytes. If the loop broke on a partial frame,
						// pointer still marks that frame's start.
						readBuff.RemoveFromBeginning(pointer);
						return true;
				}

				/// <summary>
				/// Parses the payload between pointer and processBuffSize (exclusive), updates the
				/// per-product state and notifies listeners. The whole method holds the lock on
				/// this, and the map lock is held only while the state is updated.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private void ParseAndNotifyBinaryQuoteUpdate(byte[] processBuff, int pointer, int processBuffSize)
				{

						List<object> quoteList = new List<object>(BinaryPacketParser.ParseQuoteUpdateList(processBuff, pointer, processBuffSize));
						List<QuotePriceUpdate> activeUpdateList = null;
						Dictionary<string, QuotePriceUpdate> frozen;


						lock (this) //must sync because we may wish to reconstruct the listenerList after notification fails
						{
								lock (quotePriceUpdateMap)
								{
										// Taken before the batch, so products first seen while the
										// list was empty are tracked but not reported as newly
										// active.
										int existingTradingCount = streamProductTradingList.Count;

										for (int i = 0; i < quoteList.Count; i++)
										{
												var quoteUpdate = (QuotePriceUpdate)quoteList[i];
												string productKey = quoteUpdate.sQSDescription;

												// A quote missing sHighBid or LowBid inherits that
												// value from the last stored quote for the same
												// description. A product's first quote keeps its
												// nulls.
												if (quoteUpdate.sHighBid == null || quoteUpdate.LowBid == null)
												{
														QuotePriceUpdate existingUpdate = quotePriceUpdateMap.ContainsKey(productKey) ? quotePriceUpdateMap[productKey] : null;

														if (existingUpdate != null)
														{
																if (quoteUpdate.sHighBid == null)
																{
																		quoteUpdate.sHighBid = existingUpdate.sHighBid;
																}

																if (quoteUpdate.LowBid == null)
																{
																		quoteUpdate.LowBid = existingUpdate.LowBid;
																}
														}
												}

												quotePriceUpdateMap[productKey] = quoteUpdate;


												StreamProductTrading currentStreamProductTrading = null;
												// Finds the product by exact description match with
												// a linear scan, or creates and appends one.
												for (var j = 0; j < streamProductTradingList.Count; j++)
												{
														var streamProductTrading = streamProductTradingList[j];
														if (string.Equals(streamProductTrading.GetQSDescription(), productKey))
														{
																currentStreamProductTrading = streamProductTrading;
																break;
														}
												}

												if (currentStreamProductTrading == null)
												{
														currentStreamProductTrading = new StreamProductTrading(quoteUpdate.nMarketCode, productKey);
														streamProductTradingList.Add(currentStreamProductTrading);

														if (existingTradingCount > 0)
														{
																if (activeUpdateList == null)
																{
																		activeUpdateList = new List<QuotePriceUpdate>();
																}

																activeUpdateList.Add(quoteUpdate);
														}
												}

												currentStreamProductTrading.SetCurrPrice(quoteUpdate);
										}

										// Listeners get a copy of the map, so they see this
										// batch's state even if later updates change the map.
										frozen = new Dictionary<string, QuotePriceUpdate>(quotePriceUpdateMap);
								}


								if (enableAsyncEvent)
								{
										PublishNewEvent(new AsyncEvent(200, frozen, quoteList, activeUpdateList));
								}
								else
								{

										// Synchronous delivery runs each listener in turn on this
										// thread while the lock on this is still held.
										for (int i = 0; i < listenerList.Count; i++)
										{
												var listener = listenerList[i];

												listener.OnQuoteDataChange(frozen, quoteList, activeUpdateList);
										}
								}
						}
				}



				public virtual bool IsConnected()
				{
						return connected;
				}

				public virtual bool IsStreamStarted()
				{
						return streamStarted;
				}

				public virtual Dictionary<string, QuotePriceUpdate> GetQuotePriceUpdateMap()
				{
						Dictionary<string, QuotePriceUpdate> ret;

						lock (quotePriceUpdateMap)
						{
								// Hands out the live map, not a copy, so callers see later
								// updates.
								ret = quotePriceUpdateMap;
						}

						return ret;
				}


				[MethodImpl(MethodImplOptions.NoInlining)]
				async Task RequestStreamStop()
				{
						// Serializes and sends the stop message only in binary mode. Otherwise
						// nothing is sent.
						await Task.Run(() =>
						{
								lock (this)
								{

										bool ret = false;
										byte[] msgEncoded;

										if (usingBinary)
										{
												QuickByteBuffer buff = BinaryPacketParser.SerializeStreamStopMessage();
												msgEncoded = buff.ToArray();
												ret = SendMessage(msgEncoded);
										}

								}
						});
				}


				public virtual void Close()
				{
						try
						{
								// Run's loops check wantStop to end and to send the stop request.
								this.wantStop = true;
								this.Interrupt();
								if (dispatcher != null)
								{
										dispatcher.Interrupt();
								}
						} catch (Exception ex)
						{
								LogInfo("Error closing StreamConnector!", ex);
						}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				async Task BuildSocket()
				{
						await Task.Run(() =>
						{
								try
								{
										// Connect below is given every resolved address. The
										// socket's family, though, comes only from the first one.
										IPAddress[] ips = Dns.GetHostAddresses(usingIP);

										// DontLinger is a socket-level option, whatever the
										// address family of the first resolved address.
										var optionLevel = SocketOptionLevel.Socket;

										this.socketConnection = new System.Net.Sockets.Socket(ips[0].AddressFamily, System.Net.Sockets.SocketType.Stream,
											System.Net.Sockets.ProtocolType.Tcp);

										socketConnection.SetSocketOption(optionLevel, SocketOptionName.DontLinger, true);
										socketConnection.Blocking = true;
										socketConnection.NoDelay = true;


										// A linger of zero seconds makes Close discard unsent data
										// and reset the connection at once.
										socketConnection.LingerState = new System.Net.Sockets.LingerOption(true, 0);

										socketConnection.ReceiveBufferSize = 1 << 16;

										// connected is not set here, so success leaves that flag
										// as it was. Failure clears the socket and both flags.
										socketConnection.Connect(ips, usingPort);


								}
								catch (Exception e)
								{
										connected = false;
										streamStarted = false;
										this.socketConnection = null;
										LogInfo("Failed to establish connection", e);
								}
						});


				}


				[MethodImpl(MethodImplOptions.NoInlining)]
				private void BeginConnectCallback(IAsyncResult ar)
				{
						try
						{
								((System.Net.Sockets.Socket)ar.AsyncState).EndConnect(ar);
						}
						catch (Exception)
						{
								LogInfo("Failed to end connection, wait for retry");
						}
				}



				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual void ResumeToBuildSocket()
				{

						lock (this)
						{
								// Monitor.Pulse must be called while holding the monitor, hence
								// the lock. It wakes at most one thread waiting on this object.
								Monitor.Pulse(this);
						}
				}


				/// <summary>
				/// Sends a message on the stream's socket; false when there is no socket or the
				/// send fails.
				/// </summary>
				private bool SendMessage(byte[] message)
				{
						try
						{
								// A send that reports fewer bytes than the message length also
								// counts as failure.
								return socketConnection != null && socketConnection.Send(message) == message.Length;
						}
						catch (Exception e)
						{
								LogInfo("Failed to send message", e);
								return false;
						}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private void KillSocket()
				{
						try
						{


								if (socketConnection != null)
								{
										socketConnection.Close();
								}

						}
						catch (Exception ex)
						{
								LogInfo("Error kill socket, closing socket!", ex);
						}
						finally
						{
								// Runs even if Close throws, so the connector always ends in the
								// disconnected state.
								this.socketConnection = null;
								this.connected = false;
								this.streamStarted = false;
						}
				}


				[MethodImpl(MethodImplOptions.NoInlining)]
				private void LogInfo(Object msg, Exception ex)
				{

				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private void LogInfo(Object msg)
				{

				}





				[MethodImpl(MethodImplOptions.NoInlining)]
				public async Task Run()
				{
						await Task.Run(() =>
				  {
							  // Polls every 100 ms until BuildSocket has stored a socket or a stop
							  // is requested.
							  while ((!wantStop) && (socketConnection == null))
							  {
									  try
									  {

											  Thread.Sleep(100);
									  }
									  catch (Exception e)
									  {
											  LogInfo("Wait for stream build, interrupted! ", e);
									  }
							  }

							  // Loops without pausing until wantStop. streamStarted is set the
							  // first time connected is seen true.
							  while (!wantStop)
							  {
									  if (connected)
									  {
											  if (!streamStarted)
											  {
													  streamStarted = true;

											  }
									  }
							  }
							  isStop = true;

							  try
							  {

									  if (socketConnection != null)
									  {
											  if (streamStarted)
											  {
												  // The returned task is not awaited. In binary mode
												  // the 250 ms sleep gives the stop message time to go
												  // out before this task finishes.
												  RequestStreamStop();
													  if (usingBinary)
													  {
														  Thread.Sleep(250);
													  }
											  }
									  }
							  }
							  catch (Exception ex)
							  {
									  LogInfo("Error sending out last stream stop signal! ", ex);
							  }

					  });
				}



				[MethodImpl(MethodImplOptions.NoInlining)]
				private void PublishNewEvent(AsyncEvent @event)
				{
						// When more than 100 events are queued, up to 25 of the oldest are dropped
						// before the new one is added. For example, 101 queued becomes 76, then
						// 77.
						const int maxEvents = 100;
						const int eventDropOff = 25;

						if (eventQueue.Size > maxEvents)
						{
								try
								{
										LogInfo("Event queue exceed its max. size: " + maxEvents + " drop off #events: " + eventDropOff);
										for (int i = eventDropOff; i-- > 0 && eventQueue.Size != 0;)
										{
												eventQueue.RemoveFirst(1);
										}
								}

								catch (Exception e)
								{
										LogInfo("Clearing event queue clear with exception", e);
								}
						}

						eventQueue.AddLast(@event);
				}


				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual bool IsStopped()
				{
						return isStop;
				}


				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual void AddListener(StreamListener listener)
				{
						// A listener already in the list is ignored, so each one is notified once
						// per update.
						if (listenerList.Contains(listener))
						{
								return;
						}
						
						listenerList.Add(listener);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual bool RemoveListener(StreamListener listener)
				{
						return listenerList.Remove(listener);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual List<StreamListener> GetListenerList()
				{
						// Returns the live list, so changes made through it affect notification
						// directly.
						return listenerList;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual List<StreamProductTrading> GetStreamProductTradingList()
				{
						List<StreamProductTrading> ret;
						lock (this)
						{
								ret = streamProductTradingList;
						}

						return ret;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual void AddFeedListener(StreamFeedListener feedListener, String productType)
				{
						// A duplicate listener returns early and leaves productType unchanged. A
						// new one overwrites productType for all feed listeners.
						if (feedListenerList.Contains(feedListener))
						{
								return;
						}
						else
						{
								feedListenerList.Add(feedListener);
						}
						this.productType = productType;
						
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual bool RemoveFeedListener(StreamFeedListener feedListener)
				{
						// Clears productType even if the listener was not registered.
						productType = null;
						return feedListenerList.Remove(feedListener);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual List<StreamFeedListener> GetFeedListenerList()
				{
						return feedListenerList;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual void SetTimeout(int socketTimeout)
				{
						this.socketTimeout = socketTimeout;
						// The new timeout is stored either way but reaches the socket only if one
						// exists now.
						if (socketConnection != null)
						{
								
								socketConnection.ReceiveTimeout = this.socketTimeout;
								socketConnection.SendTimeout = this.socketTimeout;
						}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual void SetTimeout(int socketTimeoutShort, int socketTimeout)
				{
						// Values below 5000 are raised to 5000, e.g. 3000 becomes 5000, while 8000
						// is kept.
						if (socketTimeoutShort < 5000)
						{
								this.socketTimeoutShort = 5000;
						}
						else
						{
								this.socketTimeoutShort = socketTimeoutShort;
						}
						SetTimeout(socketTimeout);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual bool IsHardClose()
				{
						return hardClose;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public virtual void SetBinary(bool usingBinary)
				{
						// Checked by RequestStreamStop and Run, which send the stop message and
						// wait only in binary mode.
						this.usingBinary = usingBinary;
				}
		}

}
