/*
 * Drives a StreamConnector against a TcpListener on a free loopback port, with the test playing
 * the quote server's side. Each test accepts the connection, reads the start request up to its '~'
 * terminator, writes binary frames or text lines, and waits on blocking collections that the
 * Listener fills from its callbacks. The Quote and Frame helpers build the binary format byte by
 * byte, so the expected prices, times and indicators can be traced from the bytes sent. One test
 * reaches private fields and BuildSocket through reflection to check the connect step alone.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using QuoteClient;
using Xunit;

namespace Lanvibex.Tests.Quotes
{
    public class StreamConnectorTests
    {
        /// <summary>
        /// Puts callbacks into blocking collections so the test thread can wait for them with a
        /// timeout; quote lists and event names go into separate queues.
        /// </summary>
        private class Listener : StreamListener
        {
            public readonly BlockingCollection<List<object>> Quotes = new BlockingCollection<List<object>>();
            public readonly BlockingCollection<string> Events = new BlockingCollection<string>();

            public void OnStreamStartReply(bool status) { }
            public void OnHeartBeat() { Events.Add("heartbeat"); }
            public void OnQuoteDataChange(Dictionary<string, QuotePriceUpdate> priceUpdateMap, List<object> priceUpdateList, List<QuotePriceUpdate> newQuoteList)
            {
                Quotes.Add(priceUpdateList);
            }
            public void OnQuoteServerLost() { Events.Add("lost"); }
            public void OnQuoteServerResumeSuccess() { Events.Add("resume"); }
            public void OnInvalidChange(string description) { }
        }

        // One quote of a binary frame body: market code, product, decimals, bid, ask, time, open.
        private static byte[] Quote(int marketCode, string product, int bid, int ask, bool open)
        {
            // Tag 1 is followed by the market code in two big-endian bytes, and tag 2 by a length
            // byte and the product name in ASCII.
            var body = new List<byte> { 1, (byte)(marketCode >> 8), (byte)marketCode, 2, (byte)product.Length };
            body.AddRange(Encoding.ASCII.GetBytes(product));
            // Tag 3 carries 3 decimals, and tags 4 and 5 carry bid and ask in three big-endian
            // bytes each. For example, a bid of 1123450 with 3 decimals is read as 1123.450.
            body.AddRange(new byte[] { 3, 3, 4, (byte)(bid >> 16), (byte)(bid >> 8), (byte)bid, 5, (byte)(ask >> 16), (byte)(ask >> 8), (byte)ask });
            // Tag 6 is followed by eight big-endian bytes ending 01 02, which the tests expect to
            // read as timestamp 258.
            body.AddRange(new byte[] { 6, 0, 0, 0, 0, 0, 0, 1, 2 });
            // The test expects 9 to give indicator "A" and 10 to give "I".
            body.Add((byte)(open ? 9 : 10));
            return body.ToArray();
        }

        // A type-2 frame: 02, the whole frame's length (big-endian), the body, the checksum.
        private static byte[] Frame(byte[] body, int checksumDelta = 0)
        {
            // The checksum XORs every body byte as a signed value.
            sbyte ck = 0;
            foreach (byte b in body) ck ^= (sbyte)b;
            // The length counts the body plus 4: the type byte, the two length bytes and the
            // checksum byte.
            var frame = new List<byte> { 2, (byte)((body.Length + 4) >> 8), (byte)(body.Length + 4) };
            frame.AddRange(body);
            // The XOR is taken modulo 11; a negative sbyte gives a negative remainder, which the
            // byte cast wraps. A nonzero checksumDelta makes the checksum wrong on purpose.
            frame.Add((byte)(ck % 11 + checksumDelta));
            return frame.ToArray();
        }

        /// <summary>
        /// Stops at '~', at end of stream (-1) or at a zero byte, and returns the text without the
        /// '~'.
        /// </summary>
        private static string ReadRequest(Stream stream)
        {
            var sb = new StringBuilder();
            int c;
            while ((c = stream.ReadByte()) > 0 && c != '~') sb.Append((char)c);
            return sb.ToString();
        }

        /// <summary>
        /// All parts go out in one write, so several frames tend to arrive in a single read on the
        /// connector's side.
        /// </summary>
        private static void Send(Stream stream, params byte[][] parts)
        {
            var all = new List<byte>();
            foreach (var part in parts) all.AddRange(part);
            stream.Write(all.ToArray(), 0, all.Count);
        }

        private static StreamConnector Connect(TcpListener server, Listener listener)
        {
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            // The same port is given in both port arrays. "C", "S1", 7 and 500 reappear as fields
            // of the request string.
            var connector = new StreamConnector(listener, new[] { "127.0.0.1" }, new[] { port }, new[] { port }, true, "C", "S1", 7, 500);
            // Binary mode makes the connector send the BINARY_START request.
            connector.SetBinary(true);
            connector.Start();
            return connector;
        }

        [Fact]
        public void BinaryStream_TwoFramesInOneRead_ReachTheListenerAsQuotes()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var listener = new Listener();
            StreamConnector connector = Connect(server, listener);
            try
            {
                using (TcpClient client = server.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    // The request lists the client fields and ends in a fixed set of flags and -1.
                    Assert.Equal("REQUEST_QUOTE_STREAM_BINARY_START|C|S1|7|500|N|Y|Y|Y|-1|", ReadRequest(stream));

                    // A heartbeat and two frames in one write; the second frame holds an invalid
                    // quote (bid 0xFFFFFF), which is dropped, then a closed one.
                    Send(stream, new byte[] { 1, 0 }, Frame(Quote(1, "EUR/USD", 1123450, 1123500, true)),
                        Frame(Combine(Quote(3, "GBP/USD", 0xFFFFFF, 1270000, true), Quote(2, "USD/JPY", 150123, 150140, false))));

                    List<object> first, second;
                    // Each wait times out after 10 seconds, so a lost frame fails the test instead
                    // of hanging it.
                    Assert.True(listener.Quotes.TryTake(out first, 10000));
                    Assert.True(listener.Quotes.TryTake(out second, 10000));
                    var eur = (QuotePriceUpdate)Assert.Single(first);
                    Assert.Equal("EUR/USD", eur.sQSDescription);
                    Assert.Equal("1123.450", eur.sBid);
                    Assert.Equal(1123.5m, eur.GetAskValue());
                    Assert.Equal(258L, eur.timestamp);
                    Assert.Equal("A", eur.sIndicator);
                    // The invalid GBP/USD quote is dropped, so the second frame yields only the
                    // closed USD/JPY quote.
                    var jpy = (QuotePriceUpdate)Assert.Single(second);
                    Assert.Equal("USD/JPY", jpy.sQSDescription);
                    Assert.Equal(2, jpy.nMarketCode);
                    Assert.Equal("150.123", jpy.sBid);
                    Assert.Equal("I", jpy.sIndicator);
                    // Only EUR/USD and USD/JPY are kept in the map; the dropped GBP/USD quote adds
                    // no entry.
                    Assert.Equal(2, connector.GetQuotePriceUpdateMap().Count);
                    // The events come through the connector's dispatcher, maybe after the quotes.
                    var events = new List<string>();
                    // Keeps taking events until both heartbeat and resume have been seen or a wait
                    // times out.
                    while (!(events.Contains("heartbeat") && events.Contains("resume")) && listener.Events.TryTake(out string e, 10000))
                        events.Add(e);
                    Assert.Contains("heartbeat", events);
                    Assert.Contains("resume", events);

                    // A heartbeat split over two reads keeps the link and the quote after it.
                    Send(stream, new byte[] { 1 });
                    // The pause makes the two heartbeat bytes arrive in separate reads, so the
                    // connector must hold the first byte until the second arrives.
                    System.Threading.Thread.Sleep(300);
                    Send(stream, new byte[] { 0 }, Frame(Quote(1, "EUR/USD", 1123460, 1123510, true)));
                    Assert.True(listener.Quotes.TryTake(out first, 10000));
                    // The split heartbeat must not be taken as a broken link.
                    Assert.DoesNotContain("lost", listener.Events);
                }
            }
            finally
            {
                connector.Close();
                server.Stop();
            }
        }

        [Fact]
        public void BinaryStream_FrameWithBadChecksum_DropsTheConnectionAndRequestsTheStreamAgain()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var listener = new Listener();
            StreamConnector connector = Connect(server, listener);
            try
            {
                using (TcpClient client = server.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    ReadRequest(stream);
                    Send(stream, Frame(Quote(1, "EUR/USD", 1123450, 1123500, true)));
                    Assert.True(listener.Quotes.TryTake(out _, 10000));
                    // A checksum delta of 1 puts the checksum off by one.
                    Send(stream, Frame(Quote(1, "EUR/USD", 1123460, 1123510, true), 1));

                    string e;
                    // Other events may come first, so events are drained until "lost" appears.
                    do { Assert.True(listener.Events.TryTake(out e, 10000)); } while (e != "lost");
                    // The quote in the bad frame must not reach the listener.
                    Assert.True(listener.Quotes.Count == 0);
                }
                // After the drop, the connector connects again and must send a fresh start
                // request.
                using (TcpClient again = server.AcceptTcpClient())
                {
                    Assert.StartsWith("REQUEST_QUOTE_STREAM_BINARY_START|C|S1|", ReadRequest(again.GetStream()));
                }
            }
            finally
            {
                connector.Close();
                server.Stop();
            }
        }

        [Fact]
        public void TextStream_ReplyAndQuoteLinesInOneRead_AllReachTheListener()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var listener = new Listener();
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            // Text mode: quotes come as newline-ended lines of '|'-separated fields.
            var connector = new StreamConnector(listener, new[] { "127.0.0.1" }, new[] { port }, new[] { port }, true, "C", "S1", 7, 500);
            connector.SetBinary(false);
            connector.Start();
            try
            {
                using (TcpClient client = server.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    Assert.StartsWith("REQUEST_QUOTE_STREAM_START|C|S1|7|500|", ReadRequest(stream));
                    // The start reply and the first quote lines arrive in one write, then two
                    // more lines in another.
                    Send(stream, Encoding.ASCII.GetBytes("noData\nEUR/USD|1.1234|1.1236|1.13|1.12||A|100|1\nUSD/JPY|150.12|150.14|151|149||A|100|2\n"));
                    Send(stream, Encoding.ASCII.GetBytes("GBP/USD|1.2701|1.2703|1.28|1.26||A|101|3\nEUR/USD|1.1235|1.1237|1.13|1.12||A|102|1\n"));

                    var seen = new List<string>();
                    List<object> quotes;
                    while (seen.Count < 4 && listener.Quotes.TryTake(out quotes, 10000))
                        foreach (QuotePriceUpdate q in quotes)
                            seen.Add(q.sQSDescription + " " + q.sBid);
                    // The "noData" start reply yields no quote, and the lines arrive in the order
                    // sent even though they span two writes.
                    Assert.Equal(new[] { "EUR/USD 1.1234", "USD/JPY 150.12", "GBP/USD 1.2701", "EUR/USD 1.1235" }, seen);
                }
            }
            finally
            {
                connector.Close();
                server.Stop();
            }
        }

        [Fact]
        public void BuildSocket_ConnectsToTheChosenHost()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // Ports of 0 are never dialed; the host and port are set through the private fields
            // below.
            var connector = new StreamConnector(new Listener(), new[] { "127.0.0.1" }, new[] { 0 }, new[] { 0 }, true, "C", "S1", 7, 500);
            try
            {
                var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // Reflection sets the private host and port that BuildSocket connects to, skipping
                // Start and its request.
                typeof(StreamConnector).GetField("usingIP", flags).SetValue(connector, "127.0.0.1");
                typeof(StreamConnector).GetField("usingPort", flags).SetValue(connector, ((IPEndPoint)server.LocalEndpoint).Port);
                ((System.Threading.Tasks.Task)typeof(StreamConnector).GetMethod("BuildSocket", flags).Invoke(connector, null)).Wait(10000);

                // The connected socket is read back from a private field to check the connection.
                var socket = (Socket)typeof(StreamConnector).GetField("socketConnection", flags).GetValue(connector);
                Assert.True(socket != null && socket.Connected);
                // The connector is never closed in this test, so its socket is closed here.
                socket.Close();
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Joins two quote bodies so that one frame carries both quotes.
        /// </summary>
        private static byte[] Combine(byte[] a, byte[] b)
        {
            var all = new byte[a.Length + b.Length];
            a.CopyTo(all, 0);
            b.CopyTo(all, a.Length);
            return all;
        }
    }
}
