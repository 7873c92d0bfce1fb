// Stand-in for the real quote server (QS): takes the text handshake of 012's StreamConnector and
// streams binary quote frames (the layout BinaryPacketParser reads) for the products of its settings.
// The client opens its market-server link (003 MarketClient) to the QS hosts and ports too
// (FEModule.ReconnectMarketServer), so a connection whose first byte is a GMessage flags byte
// (below 0x10; the text starts with 'R') is handed to the market server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace FXServer
{
    public class QuoteService : TcpService
    {
        class Stream
        {
            public NetworkStream Net;
            public bool Started;
            public long IntervalMs, LastSent;
            public short Increment;
        }

        readonly PriceFeed feed;
        readonly Func<string, bool> isSession;
        readonly MarketService market;
        readonly List<Stream> streams = new List<Stream>();

        public QuoteService(ServerSettings settings, PriceFeed feed, Func<string, bool> isSession, MarketService market)
            : base(settings)
        {
            this.feed = feed;
            this.isSession = isSession;
            this.market = market;
            feed.Ticked += OnTick;
        }

        protected override void Serve(TcpClient client)
        {
            var s = new Stream { Net = client.GetStream() };
            int b = s.Net.ReadByte();
            if (b >= 0 && b < 0x10)
            {
                market.Serve(s.Net, (byte)b);
                return;
            }
            lock (streams) streams.Add(s);
            try
            {
                var command = new StringBuilder();
                for (; b >= 0; b = s.Net.ReadByte())
                {
                    if (b != '~') { command.Append((char)b); continue; }
                    if (!Handle(s, command.ToString().Trim()))
                        return;
                    command.Clear();
                }
            }
            finally { lock (streams) streams.Remove(s); }
        }

        /// <summary>Returns false to drop the connection (unknown session).</summary>
        bool Handle(Stream s, string command)
        {
            string[] f = command.Split('|');
            switch (f[0])
            {
                case "REQUEST_QUOTE_STREAM_BINARY_START":
                    // |clientType|session|branch|interval or TICK|N|Y|Y|Y|quoteType|[extras|][FeedUpdate=type]
                    if (f.Length < 11 || !isSession(f[2]))
                        return false;
                    lock (s)
                    {
                        s.IntervalMs = f[4] == "TICK" ? 0 : long.Parse(f[4]);
                        s.Started = true;
                        Send(s, Frame(s, feed.CurrentAll()));
                    }
                    return true;
                case "REQUEST_QUOTE_STREAM_MOBILE_CHANGE":
                    // |branch|quoteType|interval[|extras][|FeedUpdate=type]
                    if (f.Length > 3)
                        lock (s) s.IntervalMs = f[3] == "TICK" ? 0 : long.Parse(f[3]);
                    return true;
                case "REQUEST_QUOTE_STREAM_STOP":
                    lock (s) s.Started = false;
                    return true;
                default:
                    Console.Error.WriteLine("QS: unknown command " + command);
                    return true;
            }
        }

        void OnTick(IList<Quote> quotes)
        {
            Stream[] all;
            lock (streams) all = streams.ToArray();
            long now = PriceFeed.NowMs();
            foreach (var s in all)
                lock (s)
                {
                    if (!s.Started || now - s.LastSent < s.IntervalMs)
                        continue;
                    s.LastSent = now;
                    try { Send(s, Frame(s, quotes)); }
                    catch (Exception) { s.Started = false; }
                }
        }

        static void Send(Stream s, byte[] frame) => s.Net.Write(frame, 0, frame.Length);

        /// <summary>One frame: 02, length (whole frame, big-endian), the quotes, then the checksum.</summary>
        static byte[] Frame(Stream s, IEnumerable<Quote> quotes)
        {
            var body = new MemoryStream();
            foreach (var q in quotes)
            {
                int dec = q.Product.Decimals;
                body.WriteByte(1); Put(body, ++s.Increment, 2);
                byte[] code = Encoding.ASCII.GetBytes(q.Product.QSCode);
                body.WriteByte(2); body.WriteByte((byte)code.Length); body.Write(code, 0, code.Length);
                body.WriteByte(3); body.WriteByte((byte)dec);
                body.WriteByte(4); Put(body, Scaled(q.Bid, dec), 3);
                body.WriteByte(5); Put(body, Scaled(q.Ask, dec), 3);
                body.WriteByte(6); Put(body, q.Time, 8);
                body.WriteByte(7); Put(body, Scaled(q.HighBid, dec), 3);
                body.WriteByte(8); Put(body, Scaled(q.LowBid, dec), 3);
                body.WriteByte(9);
            }
            byte[] b = body.ToArray();
            sbyte x = 0;
            foreach (byte c in b)
                x ^= (sbyte)c;
            var frame = new MemoryStream();
            frame.WriteByte(2);
            Put(frame, b.Length + 4, 2);
            frame.Write(b, 0, b.Length);
            frame.WriteByte((byte)(sbyte)(x % 11));
            return frame.ToArray();
        }

        static long Scaled(decimal price, int decimals) => (long)Math.Round(price * (decimal)Math.Pow(10, decimals));

        static void Put(System.IO.Stream o, long value, int bytes)
        {
            for (int i = bytes - 1; i >= 0; i--)
                o.WriteByte((byte)(value >> (8 * i)));
        }
    }
}
