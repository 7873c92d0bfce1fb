// Stand-in for the real servers: the prices they quote, a seeded random walk per product, with the
// tick history the market server builds chart bars from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace FXServer
{
    public class Quote
    {
        public ProductSetting Product;
        public long Time;          // ms since the Unix epoch (UTC)
        public decimal Bid, Ask, HighBid, LowBid;
    }

    public class PriceFeed
    {
        const int HistoryStepMs = 10000;
        const int MaxTicks = 200000;

        readonly ServerSettings settings;
        readonly Random random;
        readonly Dictionary<int, long> midPoints = new Dictionary<int, long>();
        readonly Dictionary<int, List<Quote>> history = new Dictionary<int, List<Quote>>();
        readonly Dictionary<int, Quote> current = new Dictionary<int, Quote>();
        Timer timer;

        /// <summary>Raised after every step with the new quote of each product.</summary>
        public event Action<IList<Quote>> Ticked;

        public PriceFeed(ServerSettings settings)
        {
            this.settings = settings;
            random = new Random(settings.Seed);
            foreach (var p in settings.Products)
            {
                midPoints[p.MarketCode] = (long)(p.StartMid / p.Point);
                history[p.MarketCode] = new List<Quote>();
            }
            // The walk starts HistoryHours back, so charts have bars from the first request.
            long now = NowMs();
            for (long t = now - settings.HistoryHours * 3600000L; t < now; t += HistoryStepMs)
                Step(t);
        }

        public static long NowMs() => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;

        public void Start()
        {
            timer = new Timer(_ => OnTimer(), null, settings.QuoteIntervalMs, settings.QuoteIntervalMs);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }

        void OnTimer()
        {
            IList<Quote> quotes;
            lock (this)
                quotes = Step(NowMs());
            try { Ticked?.Invoke(quotes); }
            catch (Exception e) { Console.Error.WriteLine("price feed listener: " + e.Message); }
        }

        List<Quote> Step(long time)
        {
            var quotes = new List<Quote>();
            foreach (var p in settings.Products)
            {
                // Box-Muller normal step of about half a spread.
                double n = Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
                long mid = Math.Max(p.SpreadPoints * 2, midPoints[p.MarketCode] + (long)Math.Round(n * p.SpreadPoints / 2.0));
                midPoints[p.MarketCode] = mid;
                decimal bid = (mid - p.SpreadPoints / 2) * p.Point, ask = bid + p.SpreadPoints * p.Point;
                current.TryGetValue(p.MarketCode, out Quote last);
                bool sameDay = last != null && last.Time / 86400000 == time / 86400000;
                var q = new Quote
                {
                    Product = p, Time = time, Bid = bid, Ask = ask,
                    HighBid = sameDay ? Math.Max(last.HighBid, bid) : bid,
                    LowBid = sameDay ? Math.Min(last.LowBid, bid) : bid,
                };
                current[p.MarketCode] = q;
                var list = history[p.MarketCode];
                list.Add(q);
                if (list.Count > MaxTicks)
                    list.RemoveRange(0, list.Count - MaxTicks);
                quotes.Add(q);
            }
            return quotes;
        }

        public Quote Current(int marketCode)
        {
            lock (this)
                return current.TryGetValue(marketCode, out Quote q) ? q : null;
        }

        public List<Quote> CurrentAll()
        {
            lock (this)
                return settings.Products.Select(p => current[p.MarketCode]).ToList();
        }

        /// <summary>The ticks of a product from a time on (ms), oldest first.</summary>
        public List<Quote> History(int marketCode, long fromMs)
        {
            lock (this)
                return history.TryGetValue(marketCode, out var list)
                    ? list.Where(q => q.Time >= fromMs).ToList() : new List<Quote>();
        }
    }
}
