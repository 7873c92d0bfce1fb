using System.Globalization;
using System.Threading;
using QuoteClient;
using Xunit;
using zalleVan.Common;

namespace Lanvibex.Tests.Market
{
    public class ChartDataForMSTests
    {
        [Fact]
        public void LiveQuote_UpdatesTheLastBar_ThenOpensANewBarPastTheInterval()
        {
            const long t0 = 1700000100000L; // a 5-minute boundary
            var chart = new ChartDataForMS("EUR/USD", "EUR/USD", 5, "5", new double[] { t0 - 300000, t0 },
                new[] { 1.10, 1.20 }, new[] { 1.15, 1.25 }, new[] { 1.05, 1.15 }, new[] { 1.12, 1.22 });

            // Inside the current bar: close follows the bid and high is raised to it.
            Assert.Equal(ChartData.QuoteRefreshResult.UPDATE_LAST_DATA_ONLY,
                chart.OnQuoteRefreshResult(t0 + 60000, t0, Quote(1.26, t0 + 60000)));
            double[][] raw = chart.GetRawData();
            Assert.Equal(new[] { 1.20, 1.26, 1.15, 1.26 }, new[] { raw[1][1], raw[2][1], raw[3][1], raw[4][1] });
            Assert.Equal(ChartData.QuoteRefreshResult.NO_CHANGE,
                chart.OnQuoteRefreshResult(t0 + 70000, t0, Quote(1.26, t0 + 70000)));

            // Past the boundary: the oldest bar drops out and a flat bar starts at the boundary.
            Assert.Equal(ChartData.QuoteRefreshResult.NEW_DATA_POINT,
                chart.OnQuoteRefreshResult(t0 + 301000, t0, Quote(1.24, t0 + 301000)));
            raw = chart.GetRawData();
            Assert.Equal(new double[] { t0, t0 + 300000 }, raw[ChartData.INDEX_TS]);
            Assert.Equal(new[] { 1.20, 1.24 }, raw[ChartData.INDEX_OPEN]);
            Assert.Equal(new[] { 1.26, 1.24 }, raw[ChartData.INDEX_CLOSE]);

            // Under a comma culture the feed's dot prices keep their value.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            QuotePriceUpdate late = Quote(1.23, t0 + 302000);
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                chart.OnQuoteRefreshResult(t0 + 302000, t0, late);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(1.23, chart.GetRawData()[ChartData.INDEX_CLOSE][1]);
        }

        private static QuotePriceUpdate Quote(double bid, long timestamp)
        {
            return new QuotePriceUpdate("EUR/USD|" + bid + "|" + (bid + 0.0002) + "|1.30|1.00||A|" + timestamp + "|101");
        }
    }
}
