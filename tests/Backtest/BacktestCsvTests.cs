/*
 * Exercises the wrapper's non-public line parsers through reflection, one CSV line at a time. Each
 * call builds a backtest wrapper around a strategy with no trading logic, looks up the nested
 * non-public DataParsingFormat enum and the named parse method, and invokes it. On success the
 * parser returns a QuoteCandle; on failure it returns null and writes a message to its fifth, out,
 * argument. One test reads a good line in each of the four layouts, and the other feeds lines that
 * the chosen layout must refuse.
 */
using System;
using System.Reflection;
using AlgoTrade;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.Interface;
using Backtester;
using Lanvibex.MideNia.AlgoTradeForm;
using Xunit;

namespace Lanvibex.Tests.Backtest
{
    public class BacktestCsvTests
    {
        /// <summary>A strategy that does nothing: the parsers only need a wrapper to run on.</summary>
        public class IdleStrategy : Program
        {
            /// <summary>
            /// Only the constructor the wrapper needs to build the strategy from its type is
            /// declared.
            /// </summary>
            public IdleStrategy(IAlgoTradeFunction function) : base(function) { }
        }

        /// <summary>
        /// method names the parser (ParseTickData or ParseOHLCData) and format names a
        /// DataParsingFormat member as text.
        /// </summary>
        private static QuoteCandle Parse(string method, string format, string line, out string error)
        {
            var wrapper = new AlgoTradeBacktestWrapper(null, AlgoTradeProgramType.BACKTEST, typeof(IdleStrategy));
            // The enum is nested and non-public, so it is found by name, and each format string
            // becomes its value through Enum.Parse. An unknown name throws there.
            Type formatType = typeof(AlgoTradeBacktestWrapper).GetNestedType("DataParsingFormat", BindingFlags.NonPublic);
            // A tick file's interval 0 is not a chart interval, so LoadHistorical passes index -1.
            object[] args = { "EURUSD", Enum.Parse(formatType, format), line, method == "ParseTickData" ? -1 : 0, null };
            // Reflection writes out parameters back into the same args array, which is how the
            // error reaches args[4]. Any exception from the parser arrives wrapped in
            // TargetInvocationException.
            var candle = (QuoteCandle)typeof(AlgoTradeBacktestWrapper).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wrapper, args);
            error = (string)args[4];
            return candle;
        }

        [Fact]
        public void EachCsvLayout_Parsed_WithBidAskAndVolumeKept()
        {
            string error;
            // MT tick layout: date with milliseconds, bid, ask, bid volume, ask volume. The close
            // is expected to equal the bid.
            QuoteCandle mtTick = Parse("ParseTickData", "MT_TICK", "2014.03.05 10:15:30.250,1.3701,1.3703,2,3", out error);
            Assert.Null(error);
            Assert.Equal(new DateTime(2014, 3, 5, 10, 15, 30, 250), mtTick.dtDate);
            Assert.Equal(1.3701, mtTick.numBid);
            Assert.Equal(1.3703, mtTick.numAsk);
            Assert.Equal(1.3701, mtTick.numClose);
            Assert.Equal(2, mtTick.numBidVolume);
            Assert.Equal(3, mtTick.numAskVolume);

            // The DALSATRA tick layout starts with the ticker and carries no volumes.
            QuoteCandle dsTick = Parse("ParseTickData", "DALSATRA_TICK", "EURUSD,2014-03-05 10:15:30,1.3701,1.3704", out error);
            Assert.Equal(new DateTime(2014, 3, 5, 10, 15, 30), dsTick.dtDate);
            Assert.Equal(1.3701, dsTick.numBid);
            Assert.Equal(1.3704, dsTick.numAsk);

            // MT bar layout: date, open, high, low, close, volume. The single volume is expected
            // in numBidVolume.
            QuoteCandle mtBar = Parse("ParseOHLCData", "MT_OHLC", "2014.03.05 10:15:00,1.37,1.38,1.36,1.375,42", out error);
            Assert.Equal(new DateTime(2014, 3, 5, 10, 15, 0), mtBar.dtDate);
            Assert.Equal(new[] { 1.37, 1.38, 1.36, 1.375 }, new[] { mtBar.numOpen, mtBar.numHigh, mtBar.numLow, mtBar.numClose });
            Assert.Equal(42, mtBar.numBidVolume);

            QuoteCandle dsBar = Parse("ParseOHLCData", "DALSATRA_OHLC", "EURUSD,2014-03-05 10:15:00,1.37,1.38,1.36,1.375", out error);
            Assert.Equal(new DateTime(2014, 3, 5, 10, 15, 0), dsBar.dtDate);
            Assert.Equal(new[] { 1.37, 1.38, 1.36, 1.375 }, new[] { dsBar.numOpen, dsBar.numHigh, dsBar.numLow, dsBar.numClose });
        }

        [Fact]
        public void LineOfAnotherLayoutOrWithABadNumber_GivesNoCandleAndTheReason()
        {
            string error;
            // An MT bar date on the DALSATRA layout (whose first field is the ticker) is refused,
            // which is how LoadHistorical tells the two 6-field layouts apart.
            Assert.Null(Parse("ParseOHLCData", "MT_OHLC", "EURUSD,2014-03-05 10:15:00,1.37,1.38,1.36,1.375", out error));
            Assert.Contains("invalid date", error);
            // A non-numeric ask field is named in the error.
            Assert.Null(Parse("ParseTickData", "MT_TICK", "2014.03.05 10:15:30.250,1.3701,x,2,3", out error));
            Assert.Contains("invalid ask", error);
            // A line with too few fields gets a message quoting the expected field order.
            Assert.Null(Parse("ParseTickData", "DALSATRA_TICK", "EURUSD,2014-03-05,1.3701", out error));
            Assert.Contains("TICKER,DATE,BID,ASK", error);
        }
    }
}
