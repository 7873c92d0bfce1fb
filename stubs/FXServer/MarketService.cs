// Stand-in for the real market server (MS) that 003's MarketClient talks to: 008 GMessage frames
// (short length, CRC, header) carrying TRecords. It answers chart subscriptions with bars built
// from the price feed's history and pushes the changed bars on every price step, and serves the
// headlines and stories of its news file (stories dated in the future are pushed when they come).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using teldaRex;
using teldaRex.Rec;
using zalleVan.Common;
using H = zalleVan.Common.MarketConst.Header;
using Q = zalleVan.Common.MarketConst.RequestHeader;

namespace FXServer
{
    public class MarketService : TcpService
    {
        class Story
        {
            public string ID, Lang, Headline, Text;
            public DateTime Time;
        }

        class Subscription
        {
            public int RequestID, MarketCode, Interval, Points;
            public string Lang;
            public DateTime NewsSeen;
        }

        class Connection : GParserListener
        {
            public MarketService Service;
            public Stream Stream;
            public bool Closed;
            public readonly List<Subscription> Charts = new List<Subscription>(), News = new List<Subscription>();

            public bool OnMessage(GMessage msg)
            {
                Service.Handle(this, msg);
                return !Closed;
            }

            public void OnParseError(MessageException ex) { Closed = true; }

            public void Send(byte header, TRecord rec)
            {
                var m = new GMessage(false, false, true, true, 1024, 1024, 1024) { Header = header };
                rec.WriteTo(m);
                m.Pack();
                byte[] b = m.ToByteArray(false);
                lock (this)
                {
                    try { Stream.Write(b, 0, b.Length); }
                    catch (Exception) { Closed = true; }
                }
            }
        }

        const int HeartbeatMs = 10000, DefaultPoints = 500;
        readonly PriceFeed feed;
        readonly Func<string, bool> isSession;
        readonly List<Story> stories = new List<Story>();
        readonly List<Connection> connections = new List<Connection>();
        long lastHeartbeat;

        public MarketService(ServerSettings settings, PriceFeed feed, Func<string, bool> isSession) : base(settings)
        {
            this.feed = feed;
            this.isSession = isSession;
            ReadNews(Settings.PathOf(Settings.NewsFile));
            feed.Ticked += OnTick;
        }

        /// <summary>News file: "id|minutes before start (negative: after)|language|headline",
        /// then the story's lines up to a line ".".</summary>
        void ReadNews(string path)
        {
            DateTime start = DateTime.Now;
            Story story = null;
            foreach (string line in File.ReadAllLines(path))
            {
                if (story == null)
                {
                    string[] f = line.Split(new[] { '|' }, 4);
                    if (line.StartsWith("#") || f.Length < 4)
                        continue;
                    story = new Story { ID = f[0], Time = start.AddMinutes(-double.Parse(f[1], System.Globalization.CultureInfo.InvariantCulture)), Lang = f[2], Headline = f[3], Text = "" };
                }
                else if (line.Trim() == ".")
                {
                    stories.Add(story);
                    story = null;
                }
                else
                    story.Text += line + "\n";
            }
        }

        protected override void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var conn = new Connection { Service = this, Stream = stream };
            var parser = new GParser(1024, 1024, 1024, conn, false);
            lock (connections) connections.Add(conn);
            try
            {
                while (!conn.Closed && parser.TransferToBufferSync(stream) > 0) { }
            }
            finally { lock (connections) connections.Remove(conn); }
        }

        static TRecord Reply(int requestID, int result) =>
            new TRecord().Add(MarketConst.CommonTag.REQUEST_ID, requestID).Add(MarketConst.ReplyMsgTag.RESULT_TYPE, result);

        /// <summary>Compressed (QuickByteBuffer Deflate) bytes of a TResultSet, as the client's DecompressBuffer reads them.</summary>
        static byte[] Packed(TResultSet rs)
        {
            var m = new GMessage(false, false, false, false, 1024, 1024, 1024);
            rs.WriteTo(m, TEncoding.DefaultEncoding());
            m.Pack();
            byte[] raw = m.Payload;
            return new QuickByteBuffer(raw, raw.Length, true).Compress().ToByteArray();
        }

        void Handle(Connection conn, GMessage msg)
        {
            TRecord r = TRecord.ReadFrom(msg);
            int req = Int(r, MarketConst.CommonTag.REQUEST_ID, 0);
            if (!isSession(r.ContainsTag(MarketConst.CommonTag.SESSION_ID) ? r.GetStringValueByTag(MarketConst.CommonTag.SESSION_ID) : null))
            {
                conn.Send(H.BYTE_ERROR, Reply(req, MarketConst.ResultType.FAIL_INVALID_SESSION)
                    .Add(MarketConst.ErrorMsgTag.ERROR_TYPE, (int?)MarketConst.ResultType.FAIL_INVALID_SESSION)
                    .Add(MarketConst.ErrorMsgTag.ERROR_MSG, "Invalid session"));
                conn.Closed = true;
                return;
            }
            switch (msg.Header)
            {
                case Q.BYTE_INFO:
                    conn.Send(H.BYTE_CONTROL, Reply(req, MarketConst.ResultType.SUCCESS));
                    break;
                case Q.BYTE_NEWS_SUBSCRIBE:   // language, hours before, from (ms), FIFO
                {
                    var sub = new Subscription { RequestID = req, Lang = r.GetStringValueByTag(MarketConst.NewsTag.LANG_CODE), NewsSeen = DateTime.Now };
                    DateTime from = DateTime.Now.AddHours(-(Int(r, MarketConst.NewsTag.HOUR_BEFORE, 24)));
                    lock (conn.News) conn.News.Add(sub);
                    conn.Send(H.BYTE_NEWS_FULL, Headlines(req, sub.Lang, from, sub.NewsSeen, false));
                    break;
                }
                case Q.BYTE_NEWS_UNSUBSCRIBE:
                {
                    string lang = r.GetStringValueByTag(MarketConst.NewsTag.LANG_CODE);
                    lock (conn.News) conn.News.RemoveAll(s => s.Lang == lang);
                    conn.Send(H.BYTE_NEWS_UNSUBSCRIBE_ACK, Reply(req, MarketConst.ResultType.SUCCESS).Add(MarketConst.NewsTag.LANG_CODE, lang));
                    break;
                }
                case Q.BYTE_NEWS_REQUEST:   // language, from, to (ms)
                {
                    string lang = r.GetStringValueByTag(MarketConst.NewsTag.LANG_CODE);
                    conn.Send(H.BYTE_NEWS_REQUEST, Headlines(req, lang, Time(Long(r, MarketConst.NewsTag.TIME_FROM)),
                        Time(Long(r, MarketConst.NewsTag.TIME_TO)), true));
                    break;
                }
                case Q.BYTE_NEWS_STORY:   // language, news ID
                {
                    string id = r.GetStringValueByTag(MarketConst.NewsTag.NEWS_ID);
                    var story = stories.FirstOrDefault(s => s.ID == id && s.Time <= DateTime.Now);
                    var reply = Reply(req, story == null ? MarketConst.ResultType.FAIL_NO_SUCH_STORY : MarketConst.ResultType.SUCCESS)
                        .Add(MarketConst.NewsStoryTag.NEWS_ID, id).Add(MarketConst.NewsStoryTag.NEWS_CHARSET, "utf-8");
                    if (story != null)
                    {
                        byte[] text = Encoding.UTF8.GetBytes(story.Text);
                        reply.Add(MarketConst.NewsStoryTag.NEWS_STORY, new QuickByteBuffer(text, text.Length, true).Compress().ToByteArray());
                    }
                    conn.Send(H.BYTE_STORY, reply);
                    break;
                }
                case Q.BYTE_CHART_SUBSCRIBE:   // market code, interval (minutes; 0 ticks), points, from (ms)
                {
                    var sub = new Subscription
                    {
                        RequestID = req, MarketCode = Int(r, MarketConst.ChartTag.MARKET_CODE, 0),
                        Interval = Int(r, MarketConst.ChartTag.CHART_INTERVAL, 1),
                        Points = Int(r, MarketConst.ChartTag.CHART_POINT, DefaultPoints),
                    };
                    long from = Long(r, MarketConst.ChartTag.TIME_FROM) ?? 0;
                    if (Settings.Product(sub.MarketCode) == null)
                    {
                        conn.Send(H.BYTE_CHART_FULL, ChartHead(req, sub, MarketConst.ResultType.FAIL_NO_SUCH_PRODUCT));
                        break;
                    }
                    conn.Send(H.BYTE_CHART_FULL, Chart(sub, from, sub.Points <= 0 ? DefaultPoints : sub.Points));
                    lock (conn.Charts) conn.Charts.Add(sub);
                    break;
                }
                case Q.BYTE_CHART_UNSUBSCRIBE:   // market code, interval, points
                {
                    int market = Int(r, MarketConst.ChartTag.MARKET_CODE, 0), interval = Int(r, MarketConst.ChartTag.CHART_INTERVAL, 0);
                    Subscription sub;
                    lock (conn.Charts)
                    {
                        sub = conn.Charts.FirstOrDefault(s => s.MarketCode == market && s.Interval == interval);
                        conn.Charts.Remove(sub);
                    }
                    conn.Send(H.BYTE_CHART_UNSUBSCRIBE_ACK, ChartHead(req, sub ?? new Subscription { MarketCode = market, Interval = interval },
                        sub == null ? MarketConst.ResultType.FAIL_NO_SUCH_PRODUCT : MarketConst.ResultType.SUCCESS));
                    break;
                }
                case Q.BYTE_DISCONNECT:
                    conn.Closed = true;
                    break;
            }
        }

        static long? Long(TRecord r, int tag) => r.ContainsTag(tag) && r.GetValueByTag(tag) != null ? Convert.ToInt64(r.GetValueByTag(tag)) : (long?)null;

        static int Int(TRecord r, int tag, int absent) => (int)(Long(r, tag) ?? absent);

        static DateTime Time(long? ms) => ms == null ? DateTime.Now : jaldaNia.DateTimeHelper.DateTimeFromMillisecond(ms.Value);

        /// <summary>The headlines of a language published in [from, to); a range request also names each one's charset.</summary>
        TRecord Headlines(int req, string lang, DateTime from, DateTime to, bool range)
        {
            var rows = new TResultSet();
            foreach (var s in stories.Where(s => s.Lang == lang && s.Time >= from && s.Time < to).OrderByDescending(s => s.Time))
            {
                var row = new NewsItem(s.ID, s.Time, s.Time, s.Lang, s.Headline, "utf-8", 0, true).ToHeadlineTRecord();
                if (range)
                    row.Add(MarketConst.NewsTag.NEWS_CHARSET, "utf-8").Add(MarketConst.NewsTag.NEWS_TIMEZONE, (int?)0);
                rows.Add(row);
            }
            return Reply(req, MarketConst.ResultType.SUCCESS).Add(MarketConst.NewsTag.LANG_CODE, lang)
                .Add(MarketConst.NewsTag.NEWS_CHARSET, "utf-8").Add(MarketConst.NewsTag.NEWS_CONTENT, Packed(rows));
        }

        TRecord ChartHead(int req, Subscription sub, int result) => Reply(req, result)
            .Add(MarketConst.ChartTag.MARKET_CODE, sub.MarketCode).Add(MarketConst.ChartTag.PRODUCT_DESC, Settings.Product(sub.MarketCode)?.QSCode ?? "")
            .Add(MarketConst.ChartTag.CHART_INTERVAL, sub.Interval).Add(MarketConst.ChartTag.CHART_POINT, sub.Points);

        /// <summary>The newest bars (or ticks, interval 0) from a time on, newest first, built from the
        /// bid history of the price feed: a bar opens at its first bid, closes at its last.</summary>
        TRecord Chart(Subscription sub, long fromMs, int points)
        {
            var rows = new TResultSet();
            long span = sub.Interval * 60000L;
            var ticks = feed.History(sub.MarketCode, sub.Interval <= 0 ? fromMs : Math.Max(fromMs, Bucket(PriceFeed.NowMs(), span) - span * points));
            if (sub.Interval <= 0)
                foreach (var q in ticks.AsEnumerable().Reverse().Take(points))
                    rows.Add(new TRecord().Add(MarketConst.QuoteTickTag.QUOTE_TICK_TIME, q.Time).Add(MarketConst.QuoteTickTag.QUOTE_TICK_BID, (float)q.Bid));
            else
                foreach (var bar in ticks.GroupBy(q => Bucket(q.Time, span)).Reverse().Take(points))
                    rows.Add(new TRecord().Add(MarketConst.QuoteDataTag.QUOTE_DATA_TIME, bar.Key)
                        .Add(MarketConst.QuoteDataTag.QUOTE_DATA_HIGH, (float)bar.Max(q => q.Bid))
                        .Add(MarketConst.QuoteDataTag.QUOTE_DATA_LOW, (float)bar.Min(q => q.Bid))
                        .Add(MarketConst.QuoteDataTag.QUOTE_DATA_OPEN, (float)bar.First().Bid)
                        .Add(MarketConst.QuoteDataTag.QUOTE_DATA_CLOSE, (float)bar.Last().Bid));
            return ChartHead(sub.RequestID, sub, MarketConst.ResultType.SUCCESS).Add(MarketConst.ChartTag.CHART_DATA, Packed(rows));
        }

        static long Bucket(long time, long span) => time - time % span;

        /// <summary>Every price step: the changed bar (and the one it closed) of each chart
        /// subscription, headlines whose time has come, and a heartbeat every 10 s.</summary>
        void OnTick(IList<Quote> quotes)
        {
            Connection[] all;
            lock (connections) all = connections.ToArray();
            long now = PriceFeed.NowMs();
            bool beat = now - lastHeartbeat >= HeartbeatMs;
            if (beat)
                lastHeartbeat = now;
            foreach (var conn in all)
            {
                if (beat)
                    conn.Send(H.BYTE_HEARTBEAT, new TRecord());
                lock (conn.Charts)
                    foreach (var sub in conn.Charts)
                        conn.Send(H.BYTE_CHART_PARTIAL, Chart(sub, sub.Interval <= 0 ? now - 1000 : Bucket(now, sub.Interval * 60000L) - sub.Interval * 60000L, 2));
                lock (conn.News)
                    foreach (var sub in conn.News)
                    {
                        DateTime t = DateTime.Now;
                        if (stories.Any(s => s.Lang == sub.Lang && s.Time >= sub.NewsSeen && s.Time < t))
                            conn.Send(H.BYTE_NEWS_PARTIAL, Headlines(sub.RequestID, sub.Lang, sub.NewsSeen, t, false));
                        sub.NewsSeen = t;
                    }
            }
        }
    }
}
