// Stand-in for the real quote server (QS): takes the text handshake of 012's StreamConnector and
// streams binary quote frames (the layout BinaryPacketParser reads) for the products of its settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace FXServer
{
    public class QuoteService : TcpService
    {
        class Subscriber
        {
            public NetworkStream Net;
            public bool Started;
            public long IntervalMs, LastSent;
        }

        readonly PriceFeed feed;
        readonly Func<string, bool> isSession;
        readonly List<Subscriber> streams = new List<Subscriber>();

        public QuoteService(ServerSettings settings, PriceFeed feed, Func<string, bool> isSession)
            : base(settings)
        {
            this.feed = feed;
            this.isSession = isSession;
            feed.Ticked += OnTick;
        }

        protected override void Serve(TcpClient client)
        {
            var s = new Subscriber { Net = client.GetStream() };
            lock (streams) streams.Add(s);
            try
            {
                var command = new StringBuilder();
                const string next = "REQUEST_QUOTE_STREAM_";
                for (int b = s.Net.ReadByte(); b >= 0; b = s.Net.ReadByte())
                {
                    // A command ends at '~', or where the next one starts (the stop of
                    // StreamConnector.stopStreamOnly is sent without '~').
                    if (b != '~')
                    {
                        command.Append((char)b);
                        string text = command.ToString();
                        if (text.Length <= next.Length || !text.EndsWith(next))
                            continue;
                        if (!Handle(s, text.Substring(0, text.Length - next.Length).Trim()))
                            return;
                        command.Clear().Append(next);
                        continue;
                    }
                    if (!Handle(s, command.ToString().Trim()))
                        return;
                    command.Clear();
                }
            }
            finally { lock (streams) streams.Remove(s); }
        }

        /// <summary>Returns false to drop the connection (unknown session).</summary>
        bool Handle(Subscriber s, string command)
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
            Subscriber[] all;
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

        static void Send(Subscriber s, byte[] frame) => s.Net.Write(frame, 0, frame.Length);

        /// <summary>One frame: 02, length (whole frame, big-endian), the quotes, then the checksum.</summary>
        static byte[] Frame(Subscriber s, IEnumerable<Quote> quotes)
        {
            var body = new MemoryStream();
            foreach (var q in quotes)
            {
                int dec = q.Product.Decimals;
                body.WriteByte(1); Put(body, q.Product.MarketCode, 2);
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

        static void Put(Stream o, long value, int bytes)
        {
            for (int i = bytes - 1; i >= 0; i--)
                o.WriteByte((byte)(value >> (8 * i)));
        }
    }
}
