/*
 * Drives a real MarketClient against a TcpListener on the loopback interface and plays the market
 * server by hand. Receive decodes what the client sends, and Send writes reply records in the same
 * framing. Listener calls come back through Recorder, a blocking queue that the assertions drain
 * in order with Next. xUnit builds a new instance for each test, so every test gets its own
 * listener, client and accepted socket. The constructor has already taken the OnConnected call off
 * the queue before the test body runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using teldaRex;
using teldaRex.Rec;
using Xunit;
using zalleVan;
using zalleVan.Common;

namespace Lanvibex.Tests.Market
{
    public class MarketClientTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint once the
        /// listener has started.
        /// </summary>
        private readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        private readonly Recorder events = new Recorder();
        private readonly MarketClient client;
        private Socket link;

        public MarketClientTests()
        {
            server.Start();
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            // "SESSION" is the session ID that the chart test later expects in each request the
            // client sends.
            client = new MarketClient(new[] { "127.0.0.1" }, new[] { port }, new[] { port }, 5000, 10,
                "SESSION", 3, MarketConst.UserType.CLIENT, "alice", events);
            client.Start();
            Task<Socket> accept = server.AcceptSocketAsync();
            // Fails the constructor, and so the test, if no connection arrives within five
            // seconds.
            Assert.True(accept.Wait(5000), "the client did not connect");
            link = accept.Result;
            // ReceiveTimeout makes Receive throw instead of blocking forever when the client sends
            // nothing.
            link.ReceiveTimeout = 5000;
            Assert.Equal("OnConnected", events.Next()[0]);
        }

        public void Dispose()
        {
            client.Close();
            link?.Close();
            server.Stop();
        }

        [Fact]
        public async Task SubscribeChart_ReplyRecord_BecomesChartDataBarsOldestFirst()
        {
            // The values 7, 101 and 5 must come back in the request as request ID, market code and
            // interval.
            await client.SubscribeChart(7, 101, 5, 3, 0L);
            TRecord req = Receive(MarketConst.RequestHeader.BYTE_CHART_SUBSCRIBE);
            Assert.Equal("SESSION", req.GetStringValueByTag(MarketConst.CommonTag.SESSION_ID));
            Assert.Equal(7, req.GetIntValueByTag(MarketConst.CommonTag.REQUEST_ID));
            Assert.Equal(101, req.GetIntValueByTag(MarketConst.ChartTag.MARKET_CODE));
            Assert.Equal(5, req.GetIntValueByTag(MarketConst.ChartTag.CHART_INTERVAL));

            // The server lists bars newest first: time, high, low, open, close.
            long t0 = 1700000000000L;
            // Bar times are Unix milliseconds in UTC; the chart must hold them shifted into local
            // time and ordered oldest first.
            var bars = new TResultSet();
            bars.Add(Bar(t0 + 600000, 1.30f, 1.20f, 1.25f, 1.28f));
            bars.Add(Bar(t0 + 300000, 1.20f, 1.10f, 1.15f, 1.18f));
            bars.Add(Bar(t0, 1.10f, 1.00f, 1.05f, 1.08f));
            Send(MarketConst.Header.BYTE_CHART_FULL, ChartReply(7, 1).Add(MarketConst.ChartTag.CHART_DATA, Blob(bars)));

            object[] update = events.Next();
            Assert.Equal("OnChartUpdate", update[0]);
            Assert.Equal(7, update[1]);
            var chart = (ChartDataForMS)update[3];
            Assert.Equal("EUR/USD", chart.GetCurr());
            Assert.Equal(5, chart.GetInterval());
            double[][] raw = chart.GetRawData();
            // Expected shift is the base UTC offset plus one hour when t0 falls in daylight-saving
            // time; for a zone at UTC+1 in summer, that adds 7200000 ms to each bar.
            double shift = TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds
                + (TimeZoneInfo.Local.IsDaylightSavingTime(DateTimeOffset.FromUnixTimeMilliseconds(t0).UtcDateTime) ? 3600000 : 0);
            Assert.Equal(new[] { t0 + shift, t0 + 300000 + shift, t0 + 600000 + shift }, raw[ChartData.INDEX_TS]);
            // Prices travel as floats, so they are rounded to five places before comparing; 1.05f
            // read as a double is about 1.0499999523, which rounds to 1.05.
            Assert.Equal(new[] { 1.05, 1.15, 1.25 }, Round(raw[ChartData.INDEX_OPEN]));
            Assert.Equal(new[] { 1.10, 1.20, 1.30 }, Round(raw[ChartData.INDEX_HIGH]));
            Assert.Equal(new[] { 1.00, 1.10, 1.20 }, Round(raw[ChartData.INDEX_LOW]));
            Assert.Equal(new[] { 1.08, 1.18, 1.28 }, Round(raw[ChartData.INDEX_CLOSE]));
        }

        [Fact]
        public async Task ChartReply_AcrossADaylightSavingChange_ShiftsEachBarByItsOwnSeason()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            // TZ selects the local zone on platforms where TimeZoneInfo reads it, and
            // ClearCachedData makes TimeZoneInfo.Local pick up the change.
            Environment.SetEnvironmentVariable("TZ", "Europe/London");
            TimeZoneInfo.ClearCachedData();
            try
            {
                await client.SubscribeChart(7, 101, 5, 2, 0L);
                Receive(MarketConst.RequestHeader.BYTE_CHART_SUBSCRIBE);
                // Noon UTC on 30 March 2024 is GMT, noon UTC on 1 April 2024 is BST.
                long winter = 1711800000000L, summer = 1711972800000L;
                var bars = new TResultSet();
                bars.Add(Bar(summer, 1.20f, 1.10f, 1.15f, 1.18f));
                bars.Add(Bar(winter, 1.10f, 1.00f, 1.05f, 1.08f));
                Send(MarketConst.Header.BYTE_CHART_FULL, ChartReply(7, 1).Add(MarketConst.ChartTag.CHART_DATA, Blob(bars)));

                var chart = (ChartDataForMS)events.Next()[3];
                // The winter bar keeps its UTC time because GMT has no offset, while the summer
                // bar gains 3600000 ms for BST, so each bar is shifted by the season at its own
                // time.
                Assert.Equal(new double[] { winter, summer + 3600000 }, chart.GetRawData()[ChartData.INDEX_TS]);
            }
            finally
            {
                // Restores TZ and clears the cache again, so later tests see the original local
                // zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public async Task ChartFailureAndUnknownHeader_ReachTheListenerAndDropTheLink()
        {
            // No subscription was sent first, yet the failure reply still reaches the listener
            // with the request ID, the market code, interval and point count from ChartReply, and
            // the result code.
            Send(MarketConst.Header.BYTE_CHART_FULL, ChartReply(8, MarketConst.ResultType.FAIL_NO_SUCH_PRODUCT));
            Assert.Equal(new object[] { "OnChartSubscribeFailed", 8, 101, 5, 3, MarketConst.ResultType.FAIL_NO_SUCH_PRODUCT }, events.Next());

            // Header 42 is one the client does not handle: it reports a lost connection, clears
            // isConnected, and a later request fails with IOException.
            Send(42, new TRecord().Add(2, (int?)1));
            Assert.Equal("OnConnectionLost", events.Next()[0]);
            Assert.False(client.isConnected);
            await Assert.ThrowsAsync<IOException>(() => client.SubscribeChart(9, 101, 5, 3, 0L));
        }

        [Fact]
        public async Task NewsAndStoryReplies_BecomeNewsItemsAndTrimmedStory()
        {
            await client.SubscribeNews(4, "en", 240, 0L, false);
            TRecord req = Receive(MarketConst.RequestHeader.BYTE_NEWS_SUBSCRIBE);
            Assert.Equal("en", req.GetStringValueByTag(MarketConst.NewsTag.LANG_CODE));
            // Only the language and hour fields of the request are checked.
            Assert.Equal(240, req.GetIntValueByTag(MarketConst.NewsTag.HOUR_BEFORE));

            var published = new DateTime(2024, 3, 5, 6, 7, 8, DateTimeKind.Local);
            var items = new TResultSet();
            // As the assertion below shows, the value under 1004 is read as lastUpdate and the one
            // a day later under 1005 as create, while lang and charset come from the outer record
            // rather than from the item.
            items.Add(new TRecord().Add(1001, "N1").Add(1004, (DateTime?)published).Add(1005, (DateTime?)published.AddDays(1))
                .Add(1006, "Dow Jones").Add(1009, (bool?)true));
            Send(MarketConst.Header.BYTE_NEWS_FULL, new TRecord().Add(2, (int?)4).Add(1000, "en").Add(1007, "utf-8")
                .Add(800000, (int?)1).Add(1003, Blob(items)));

            object[] update = events.Next();
            // Only name, request ID, language and the full-update flag are compared here; the
            // headline list is checked separately.
            Assert.Equal(new object[] { "OnNewsUpdate", 4, "en", true }, new[] { update[0], update[1], update[2], update[3] });
            var news = Assert.Single((IList<NewsItem>)update[4]);
            Assert.Equal(new object[] { "N1", published, published.AddDays(1), "en", "Dow Jones", "utf-8", true },
                new object[] { news.newsID, news.lastUpdate, news.create, news.lang, news.headline, news.charset, news.isWithStory });

            await client.RequestStory(5, "en", "N1");
            Assert.Equal("N1", Receive(MarketConst.RequestHeader.BYTE_NEWS_STORY).GetStringValueByTag(MarketConst.NewsTag.NEWS_ID));
            // The story arrives compressed, with leading blank and whitespace-only lines and
            // trailing empty lines; the listener must get only the two text lines, joined with
            // Environment.NewLine.
            byte[] text = Encoding.UTF8.GetBytes("\r\n  \nRates rise.\nMore later.\n\n");
            Send(MarketConst.Header.BYTE_STORY, new TRecord().Add(2, (int?)5).Add(1020, "N1").Add(1021, "utf-8")
                .Add(800000, (int?)1).Add(1022, new QuickByteBuffer(text, text.Length, true).Compress().ToByteArray()));

            object[] reply = events.Next();
            Assert.Equal("OnStoryReply", reply[0]);
            Assert.Equal("Rates rise." + Environment.NewLine + "More later.", ((NewsStoryItem)reply[2]).story);
        }

        private static TRecord Bar(long time, float high, float low, float open, float close)
        {
            // Writes the five bar fields under consecutive tags in the argument order time, high,
            // low, open, close.
            return new TRecord().Add(2020, (long?)time).Add(2021, (float?)high).Add(2022, (float?)low)
                .Add(2023, (float?)open).Add(2024, (float?)close);
        }

        private static TRecord ChartReply(int requestID, int result)
        {
            // Every chart reply carries market code 101, symbol EUR/USD, interval 5 and 3 points;
            // only the request ID and the result vary.
            return new TRecord().Add(2, (int?)requestID).Add(2001, (int?)101).Add(2002, "EUR/USD")
                .Add(2003, (int?)5).Add(2004, (int?)3).Add(800000, (int?)result);
        }

        private static double[] Round(double[] values)
        {
            return Array.ConvertAll(values, v => Math.Round(v, 5));
        }

        /// <summary>A result set as the market server ships it: its bytes, Deflate-compressed.</summary>
        private static byte[] Blob(TResultSet rs)
        {
            var msg = new GMessage(true, false, false, false, 1024, 1024, 1024);
            rs.WriteTo(msg, TEncoding.DefaultEncoding());
            byte[] bytes = msg.Payload;
            return new QuickByteBuffer(bytes, bytes.Length, true).Compress().ToByteArray();
        }

        private void Send(byte header, TRecord rec)
        {
            // The header byte is set before the record is written, and only the first MessageSize
            // bytes are sent once Pack has run.
            var msg = new GMessage(false, false, true, true, 1024, 1024, 1024);
            msg.Header = header;
            rec.WriteTo(msg);
            msg.Pack();
            link.Send(msg.ToByteArray(false), msg.MessageSize, SocketFlags.None);
        }

        private TRecord Receive(byte header)
        {
            var buff = new byte[4096];
            int len = 0;
            var msg = new GMessage(1024, 1024, 1024);
            do
            {
                // One Receive may return only part of a message, so reads append to the same
                // buffer until Parse accepts a whole message.
                len += link.Receive(buff, len, buff.Length - len, SocketFlags.None);
            } while (!msg.Parse(buff, len));
            // The header must match the expected request header before the body is read as a
            // TRecord.
            Assert.Equal(header, msg.Header);
            return TRecord.ReadFrom(msg);
        }

        /// <summary>Records each listener call as its name followed by its arguments.</summary>
        private class Recorder : MarketListener
        {
            /// <summary>
            /// The blocking queue lets the test wait for calls made on other threads and hands them
            /// over in the order they arrived.
            /// </summary>
            private readonly BlockingCollection<object[]> calls = new BlockingCollection<object[]>();

            public object[] Next()
            {
                object[] call;
                // Waits up to five seconds and fails the test with "no listener call" if nothing
                // arrives.
                Assert.True(calls.TryTake(out call, 5000), "no listener call");
                return call;
            }

            private void Add(string name, params object[] args)
            {
                // Slot 0 holds the name and the arguments follow it, so update[3] in the tests is
                // the third argument.
                var call = new object[args.Length + 1];
                call[0] = name;
                args.CopyTo(call, 1);
                calls.Add(call);
            }

            public void OnConnected(string host, int port) { Add("OnConnected", host, port); }
            public void OnConnectionLost() { Add("OnConnectionLost"); }
            public void OnConnectionFailed() { Add("OnConnectionFailed"); }
            /// <summary>
            /// Heartbeats are not recorded, so they cannot slip in between the calls the tests
            /// expect.
            /// </summary>
            public void OnHeartBeat() { }
            public void OnExceptionCaught(Exception ex) { Add("OnExceptionCaught", ex); }
            public void OnNewsSubscribeFailed(int requestID, string langCode, int resultType) { Add("OnNewsSubscribeFailed", requestID, langCode, resultType); }
            public void OnNewsUpdate(int requestID, string langCode, bool fullUpdate, IList<NewsItem> headlineList) { Add("OnNewsUpdate", requestID, langCode, fullUpdate, headlineList); }
            public void OnNewsUnsubscribeAck(int requestID, string langCode, int resultType) { Add("OnNewsUnsubscribeAck", requestID, langCode, resultType); }
            public void OnNewsRequestFailed(int requestID, string langCode, int resultType) { Add("OnNewsRequestFailed", requestID, langCode, resultType); }
            public void OnNewsRequest(int requestID, string langCode, IList<NewsItem> requestedHeadlineList) { Add("OnNewsRequest", requestID, langCode, requestedHeadlineList); }
            public void OnStoryRequestFailed(int requestID, string newsID, int resultType) { Add("OnStoryRequestFailed", requestID, newsID, resultType); }
            public void OnStoryReply(int requestID, NewsStoryItem story) { Add("OnStoryReply", requestID, story); }
            public void OnChartSubscribeFailed(int requestID, int marketCode, int interval, int points, int resultType) { Add("OnChartSubscribeFailed", requestID, marketCode, interval, points, resultType); }
            public void OnChartUpdate(int requestID, bool fullUpdate, ChartData chartData) { Add("OnChartUpdate", requestID, fullUpdate, chartData); }
            public void OnChartUnsubscribeAck(int requestID, int marketCode, int interval, int points, int resultType) { Add("OnChartUnsubscribeAck", requestID, marketCode, interval, points, resultType); }
        }
    }
}
