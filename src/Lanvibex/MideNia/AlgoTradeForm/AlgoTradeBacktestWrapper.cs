/*
 * Runs a trading program against past prices instead of live quotes and reports the result as an
 * HTML page. LoadHistorical fills historicalDataDict with one price series per interval. It gets
 * them either by subscribing to server charts one interval at a time and blocking until
 * ChartDataDidUpdated delivers each reply, or by parsing CSV files whose tick or bar layout is
 * detected from the first data line. It then gives every series to the backtest function, picks
 * the series for historicalTimeInterval as historicalData, and primes the function with its first
 * record. StartBackTest needs LoadHistorical to have returned true; it replays every record of
 * historicalData through the program, closes orders, and passes the trades to CreateReport, which
 * writes ReportHtml's text to result.htm and opens it. Both phases reach the backtest function
 * through iGalvoFenFunction, which GetAlgoTradeFunction supplies.
 */
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using System;

using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using zalleVan;
using zalleVan.Common;
using belriNo;

using AlgoTrade;
using static AlgoTrade.Program;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.BaseFunction;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// Implements IFEChartRequestCaller so the chart request manager can deliver server chart data
    /// through ChartDataDidUpdated. The fields below are the settings and loaded data that
    /// LoadHistorical, StartBackTest and CreateReport share, so their values must be in place
    /// before LoadHistorical runs.
    /// </summary>
    public class AlgoTradeBacktestWrapper : AlgoTradeWrapper, IDisposable, IFEChartRequestCaller
    {
        /// <summary>
        /// Which CSV layout a file uses. Tick files are MT_TICK or DALSATRA_TICK and bar files are
        /// MT_OHLC or DALSATRA_OHLC. UNDEFINED means the layout has not been detected yet.
        /// </summary>
        private enum DataParsingFormat
        {
            UNDEFINED = 0,
            MT_TICK,
            MT_OHLC,
            DALSATRA_TICK,
            DALSATRA_OHLC
        };
        #region IFEChartRequestCaller 멤버

        /// <summary>
        /// Callback for the subscriptions opened in LoadHistorical, which waits on
        /// bRequestedChartUpdate until this method sets it. The chart reports its interval in
        /// minutes and the series is stored in seconds. For example, a subscription for interval
        /// 300 is sent as 5 and comes back stored under 300, the same key the rest of the class
        /// uses.
        /// </summary>
        public void ChartDataDidUpdated(
            List<zalviVo.FXChartData> productChartList,
            ChartData rawChartData,
            bool fullUpdate,
            int smallestUpdateIndex,
            double price,
            int decimalPlace,
            FEChartRequestWorker.ChartDataUpdateType updateType)
        {

            // Only an update carrying chart data is taken. Unsubscribe before storing, so this
            // subscription delivers only one update per requested interval.
            if (updateType != FEChartRequestWorker.ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE) return;
            FEChartRequestManager.Instance.UnsubscribeChart(this);
            // Debug output only; it has no effect on the stored data or on the wait in
            // LoadHistorical.
            System.Diagnostics.Debug.WriteLine("Chart Data Did Recieved in API_Timeseries");
            // Dictionary.Add throws ArgumentException if this interval is already stored.
            // historicalDataDict is recreated at the start of every LoadHistorical, so each load
            // starts with an empty dictionary.
            historicalDataDict.Add(rawChartData.GetInterval() * 60, rawChartData);
            // LoadHistorical waits on this flag. Only an update carrying chart data releases it,
            // so any other update type leaves the wait loop running.
            bRequestedChartUpdate = (updateType == FEChartRequestWorker.ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE);
        }
        #endregion

        /// <summary>
        /// Product settings. LoadHistorical reads nMarketCode for subscriptions, sQSDescription as
        /// the product name of parsed rows and built series, and nDecimal as the decimal places
        /// passed with every point. The nullable members are read with .Value, which throws
        /// InvalidOperationException when they hold no value, so they must be set before loading or
        /// replaying.
        /// </summary>
        protected FXClientProductParam cpp;
        protected decimal commissionPerLot;
        /// <summary>
        /// Given to SetSpread once in LoadHistorical, and again with every record passed to
        /// SetHistoricalData, both there and in StartBackTest.
        /// </summary>
        protected decimal spread;

        /// <summary>
        /// Starting account balance. It goes to SetAcctBalance during loading and later to
        /// GeneratePortfolio, which uses it as the base for the report figures.
        /// </summary>
        protected decimal initBalance;
        protected bool bInputReady = false;

        /// <summary>
        /// Interval in seconds of the series that is replayed. It must be a key of
        /// historicalDataDict once loading ends, or the lookup in LoadHistorical throws
        /// KeyNotFoundException. With custom files, 0 selects the tick file.
        /// </summary>
        protected int historicalTimeInterval;
        /// <summary>
        /// Number of points requested in each chart subscription. The file-loading path does not
        /// read it.
        /// </summary>
        protected int historicalPoints;
        /// <summary>
        /// Passed unchanged to SetHistoricalData with every record, both while priming and while
        /// replaying.
        /// </summary>
        protected int historicalPriceType;
        /// <summary>
        /// Passed unchanged to SetBacktestPLCalculationType during loading.
        /// </summary>
        protected int backtestPLCalculationType;
        /// <summary>
        /// Null means every chart interval is loaded from the server. Otherwise each pair holds an
        /// interval in seconds (0 for a tick file) and the path of its CSV file. An interval may
        /// appear only once, because each result is added to a dictionary.
        /// </summary>
        protected List<KeyValuePair<int, string>> customFilePathList;
        /// <summary>
        /// Cleared before each subscription and set by ChartDataDidUpdated. LoadHistorical polls it
        /// to know when the reply for the current interval has been stored.
        /// </summary>
        private bool bRequestedChartUpdate;
        /// <summary>
        /// Every loaded series, keyed by interval in seconds. It is handed to the backtest function
        /// whole, while only one entry is replayed.
        /// </summary>
        protected Dictionary<int, ChartData> historicalDataDict;
        /// <summary>
        /// The one series StartBackTest replays, taken from historicalDataDict by
        /// historicalTimeInterval at the end of a successful LoadHistorical.
        /// </summary>
        protected ChartData historicalData;

        #region 생성자
        public AlgoTradeBacktestWrapper(Control parent, AlgoTradeProgramType programType, string assemblyFile)
            : base(parent, programType, assemblyFile)
        {
        }

        public AlgoTradeBacktestWrapper(Control parent, AlgoTradeProgramType programType, Type classType)
            : base(parent, programType, classType)
        {
        }
        #endregion
        #region GetAlgoTradeFunction

        /// <summary>
        /// Every program type gets the backtest function. LoadHistorical and StartBackTest cast
        /// iGalvoFenFunction to this type and depend on that.
        /// </summary>
        protected override AlgoTradeBaseFunction GetAlgoTradeFunction(AlgoTradeProgramType programType)
        {
            switch (programType)
            {
                default:
                    return new Backtester.LanvibexAlgoTradeBacktest.AlgoTradeBacktestFunction();
            }
        }
        #endregion

        /// <summary>
        /// Parses one tick line in the given layout. On any failure it returns null and sets
        /// errorMsg. On success errorMsg stays null. DALSATRA_TICK needs exactly 4 comma-separated
        /// fields and MT_TICK exactly 5. chartIntervalIndex is used only to pick the interval name
        /// for error messages.
        /// </summary>
        private Backtester.QuoteCandle ParseTickData(string sProduct, DataParsingFormat format, string sLine, int chartIntervalIndex, out string errorMsg)
        {
            // Stays null on every failure path. Callers test the returned value against null, and
            // they read errorMsg only after that test.
            Backtester.QuoteCandle tick = null;
            errorMsg = null;
            // A tick file's interval is not in the chart intervals, so its index is -1.
            string intervalDesc = chartIntervalIndex >= 0 ? FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex] : "Tick";
            // The line is split at every comma, so the field count alone decides whether a layout
            // can fit. A trailing comma adds an empty field and makes the count check fail.
            string[] ss = sLine.Split(new char[] { ',' });
            switch (format)
            {
                // Ticker, date, bid, ask. The ticker field is read, but the candle is built with
                // sProduct, so the ticker written in the file never reaches the data.
                case DataParsingFormat.DALSATRA_TICK:
                    if (ss.Length != 4)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0} - the format must be TICKER,DATE,BID,ASK",
                                                             intervalDesc);
                        return tick;
                    }
                    string tmpTicker = ss[0];
                    string tmpDate = ss[1];
                    string tmpBid = ss[2];
                    string tmpAsk = ss[3];

                    DateTime? date;
                    try
                    {
                        // DateTime.Parse uses the current culture, so the date texts accepted here
                        // depend on the machine's regional settings. The MT branch uses a fixed
                        // pattern instead.
                        date = DateTime.Parse(tmpDate);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid date",
                                                             intervalDesc);
                        return tick;
                    }

                    double? bid;
                    try
                    {
                        // Numbers are read in the invariant culture, since the comma separates the
                        // fields: "1.2345" stays 1.2345 on any machine.
                        bid = double.Parse(tmpBid, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid bid",
                                                             intervalDesc);
                        return tick;
                    }

                    double? ask;
                    try
                    {
                        ask = double.Parse(tmpAsk, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid ask",
                                                             intervalDesc);
                        return tick;
                    }
                    // This layout carries no volumes, so 0 is passed for both volume arguments.
                    tick = new Backtester.QuoteCandle(sProduct, date.Value, bid.Value, ask.Value, 0, 0);
                    break;

                // MT tick layout: date, bid, ask, bid volume, ask volume, with no ticker. It needs
                // 5 fields while DALSATRA_TICK needs 4, so for any one line at most one of the two
                // tick layouts can pass the count check.
                case DataParsingFormat.MT_TICK:
                    if (ss.Length != 5)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0} - the format must be TICKER,DATE,BID,ASK",
                                                             intervalDesc);
                        return tick;
                    }
                    tmpDate = ss[0];
                    tmpBid = ss[1];
                    tmpAsk = ss[2];
                    string tmpBidVol = ss[3];
                    string tmpAskVol = ss[4];

                    try
                    {
                        // The exact pattern needs dots between the date parts, a space, and
                        // exactly three millisecond digits. A line whose time has no milliseconds
                        // fails here and is reported as an invalid date.
                        date = DateTime.ParseExact(tmpDate, "yyyy.MM.dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid date",
                                                             intervalDesc);
                        return tick;
                    }

                    try
                    {
                        bid = double.Parse(tmpBid, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid bid",
                                                             intervalDesc);
                        return tick;
                    }

                    try
                    {
                        ask = double.Parse(tmpAsk, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid ask",
                                                             intervalDesc);
                        return tick;
                    }

                    double? bidVol;
                    try
                    {
                        bidVol = double.Parse(tmpBidVol, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid bid vol",
                                                             intervalDesc);
                        return tick;
                    }

                    double? askVol;
                    try
                    {
                        askVol = double.Parse(tmpAskVol, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid ask vol",
                                                             intervalDesc);
                        return tick;
                    }
                    // The two volumes are passed as doubles after bid and ask, in the same
                    // positions where the DALSATRA branch passes zeros.
                    tick = new Backtester.QuoteCandle(sProduct, date.Value, bid.Value, ask.Value, bidVol.Value, askVol.Value);
                    break;
            }
            // A format that is neither tick layout matches no case, so the method returns null
            // with errorMsg still null.
            return tick;
        }

        /// <summary>
        /// Parses one bar line in the given layout. It follows the same contract as ParseTickData:
        /// null plus errorMsg on failure. Both layouts need exactly 6 fields. DALSATRA puts the ticker
        /// first, while MT ends the line with a volume field.
        /// </summary>
        private Backtester.QuoteCandle ParseOHLCData(string sProduct, DataParsingFormat format, string sLine,
            int chartIntervalIndex, out string errorMsg)
        {
            // Same contract as ParseTickData: null plus a message on failure, and errorMsg stays
            // null on success.
            Backtester.QuoteCandle candle = null;
            errorMsg = null;
            string[] ss = sLine.Split(new char[] { ',' });
            switch (format)
            {
                // Ticker, date, open, high, low, close. As in the tick parser, the ticker is
                // ignored in favour of sProduct, and the volume argument gets 0.
                case DataParsingFormat.DALSATRA_OHLC:
                    if (ss.Length != 6)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0} - the format must be TICKER,DATE,OPEN,HIGH,LOW,CLOSE",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }
                    string tmpTicker = ss[0];
                    string tmpDate = ss[1];
                    string tmpO = ss[2];
                    string tmpH = ss[3];
                    string tmpL = ss[4];
                    string tmpC = ss[5];

                    DateTime? date;
                    try
                    {
                        // Current-culture parse, as in the DALSATRA tick branch, so accepted date
                        // texts depend on the machine.
                        date = DateTime.Parse(tmpDate);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid date",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }

                    double? open;
                    try
                    {
                        open = double.Parse(tmpO, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0} - invalid open",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }
                    double? high;
                    try
                    {
                        high = double.Parse(tmpH, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0} - invalid high",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }
                    double? low;
                    try
                    {
                        low = double.Parse(tmpL, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0} - invalid low",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }
                    double? close;
                    try
                    {
                        close = double.Parse(tmpC, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for" +
                                            "{0} - invalid close", FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }
                    candle = new Backtester.QuoteCandle(sProduct, date.Value, open.Value, high.Value, low.Value, close.Value, 0);
                    break;
                // MT bar layout: date, open, high, low, close, volume. The date is given to the
                // second, with no milliseconds.
                case DataParsingFormat.MT_OHLC:
                    if (ss.Length != 6)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0} - the format must be TICKER,DATE,BID,ASK",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }
                    tmpDate = ss[0];
                    tmpO = ss[1];
                    tmpH = ss[2];
                    tmpL = ss[3];
                    tmpC = ss[4];
                    string tmpVol = ss[5];

                    try
                    {
                        // Here ss[0] is the date, while in DALSATRA_OHLC it is the ticker. A
                        // DALSATRA line therefore fails this exact parse, which is what moves
                        // detection on to the DALSATRA layout.
                        date = DateTime.ParseExact(tmpDate, "yyyy.MM.dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid date",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }

                    try
                    {
                        open = double.Parse(tmpO, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid open",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }

                    try
                    {
                        high = double.Parse(tmpH, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid high",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }

                    try
                    {
                        low = double.Parse(tmpL, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid low",
                                                             FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }

                    try
                    {
                        close = double.Parse(tmpC, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid close",
                                                              FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }

                    double? vol;
                    try
                    {
                        vol = double.Parse(tmpVol, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        errorMsg = String.Format("Invalid file format encountered for {0}  - invalid vol",
                                                            FEMarketControlManager.CHART_INTERVAL_DESC_VALUES[chartIntervalIndex]);
                        return candle;
                    }
                    // Volume is the last argument. DALSATRA_OHLC passes 0 in that position.
                    candle = new Backtester.QuoteCandle(sProduct, date.Value, open.Value, high.Value, low.Value, close.Value, vol.Value);
                    break;
            }
            // A format other than the two bar layouts matches no case and returns null with
            // errorMsg still null.
            return candle;
        }

        /// <summary>
        /// Fills historicalDataDict, builds per-interval point lists, and configures the backtest
        /// function. It returns false after a message box when a file line fails to parse or the
        /// replayed series is empty. Exceptions from opening files, from duplicate intervals or
        /// rows, and from a missing historicalTimeInterval key are not caught here and reach the
        /// caller. It must finish with true before StartBackTest, which reads historicalData.
        /// </summary>
        public bool LoadHistorical()
        {
            // A fresh dictionary on every call, so series from an earlier load are dropped, and
            // ChartDataDidUpdated adds into this new instance.
            historicalDataDict = new Dictionary<int, ChartData>();
            if (customFilePathList == null)
            {
                // Server path: one blocking subscription per chart interval, in array order. The
                // next interval is requested only after the previous reply is stored.
                for (int i = 0; i < FEMarketControlManager.CHART_INTERVAL_VALUES.Length; i++)
                {
                    int interval = FEMarketControlManager.CHART_INTERVAL_VALUES[i];
                    // Cleared before subscribing, so the wait below cannot end on the flag left
                    // set by the previous interval's reply.
                    bRequestedChartUpdate = false;
                    // The backtest counts intervals in seconds, the market server and the
                    // chart in minutes; the reply is stored under seconds again.
                    FEChartRequestManager.Instance.SubscribeChart(this,
                                                                  cpp.nMarketCode.Value,
                                                                  interval / 60,
                                                                  historicalPoints,
                                                                  false);
                    // Blocks the calling thread in 200 ms steps until ChartDataDidUpdated stores a
                    // chart-data update and sets the flag. Nothing else ends this loop.
                    while (!bRequestedChartUpdate)
                        System.Threading.Thread.Sleep(200);
                }

            }
            else
            {
                // File path: one file per listed interval, read in list order. Each file yields
                // one series under its interval key.
                foreach (KeyValuePair<int, string> intervalFilePath in customFilePathList)
                {
                    int interval = intervalFilePath.Key;
                    string filePath = intervalFilePath.Value;

                    // Finds the interval's position in CHART_INTERVAL_VALUES, which the parsers
                    // use only for the text of error messages. It stays -1 when the interval is
                    // not listed there.
                    int chartIndex = -1;
                    for (int i = 0; i < FEMarketControlManager.CHART_INTERVAL_VALUES.Length; i++)
                    {
                        if (FEMarketControlManager.CHART_INTERVAL_VALUES[i] == interval)
                        {
                            chartIndex = i;
                            break;
                        }
                    }

                    // FileMode.Open throws when the file does not exist. The using block closes
                    // the reader and stream when it ends, including the early returns after a
                    // parse error.
                    using (StreamReader sr = new StreamReader(new FileStream(filePath, FileMode.Open)))
                    {
                        // Epoch with unspecified kind. File times are counted from it in
                        // milliseconds, with no time-zone conversion applied.
                        DateTime utcBase = new DateTime(1970, 1, 1);

                        // The keys order the rows by QuoteCandle's own comparison, so the file
                        // need not be sorted. SortedList.Add throws ArgumentException for a row
                        // that compares equal to one already added.
                        SortedList<Backtester.QuoteCandle, Backtester.QuoteCandle> sortedCandles =
                                                                new SortedList<Backtester.QuoteCandle, Backtester.QuoteCandle>();

                        // Parallel arrays for ChartDataForMS: entry i of every list comes from the
                        // same parsed row.
                        List<double> X = new List<double>();
                        List<double> open = new List<double>();
                        List<double> high = new List<double>();
                        List<double> low = new List<double>();
                        List<double> close = new List<double>();
                        // Interval 0 marks a tick file. Any other interval is read as a bar file.
                        if (interval == 0)
                        {
                            DataParsingFormat writeFormat = DataParsingFormat.UNDEFINED;
                            while (!sr.EndOfStream)
                            {
                                string sLine = sr.ReadLine();
                                // Comment lines starting with # and blank lines are skipped before
                                // any parsing, so they neither set the layout nor end the load.
                                if (sLine.StartsWith("#") || sLine.Length == 0)
                                    continue;

                                string errorMsg;
                                // The layout is detected once, from the first data line. MT_TICK
                                // is tried before DALSATRA_TICK. After that, every later line must
                                // parse in the same layout or the whole load stops.
                                if (writeFormat == DataParsingFormat.UNDEFINED)
                                {
                                    // The first data line is tried against each tick layout in
                                    // turn. The field counts of 5 and 4 mean at most one of them
                                    // can succeed.
                                    if (ParseTickData(cpp.sQSDescription, DataParsingFormat.MT_TICK, sLine, chartIndex, out errorMsg) != null)
                                        writeFormat = DataParsingFormat.MT_TICK;
                                    else if (ParseTickData(cpp.sQSDescription, DataParsingFormat.DALSATRA_TICK, sLine, chartIndex, out errorMsg) != null)
                                        writeFormat = DataParsingFormat.DALSATRA_TICK;

                                    // A line starting with Time that fits neither layout is
                                    // treated as a header and skipped. Detection then tries again
                                    // on the next line.
                                    if (writeFormat == DataParsingFormat.UNDEFINED && sLine.StartsWith("Time"))
                                        continue;

                                    // If neither layout fits, the message shown is the one from
                                    // the DALSATRA attempt, because it was the last parse tried.
                                    if (writeFormat == DataParsingFormat.UNDEFINED)
                                    {
                                        System.Windows.Forms.MessageBox.Show(errorMsg);
                                        return false;
                                    }
                                }

                                // The line that set the layout is parsed again here with the fixed
                                // layout, so it is stored like every other line.
                                Backtester.QuoteCandle tick = ParseTickData(cpp.sQSDescription, writeFormat, sLine, chartIndex, out errorMsg);
                                if (tick == null)
                                {
                                    System.Windows.Forms.MessageBox.Show(errorMsg);
                                    return false;
                                }
                                sortedCandles.Add(tick, tick);
                            }
                            // Rows are read back in the order of the sorted keys, not in file
                            // order.
                            foreach (Backtester.QuoteCandle canlde in sortedCandles.Keys)
                            {
                                // Milliseconds since utcBase: for example, a row one second after
                                // the epoch gives X = 1000. The four price lists come from the
                                // candle's numOpen, numHigh, numLow and numClose.
                                X.Add(new TimeSpan(canlde.dtDate.Ticks - utcBase.Ticks).TotalMilliseconds);
                                open.Add(canlde.numOpen);
                                high.Add(canlde.numHigh);
                                low.Add(canlde.numLow);
                                close.Add(canlde.numClose);
                            }
                        }
                        else
                        {
                            // Bar files follow the same skip, detect and parse steps as tick
                            // files, using ParseOHLCData and the two bar layouts.
                            DataParsingFormat writeFormat = DataParsingFormat.UNDEFINED;
                            while (!sr.EndOfStream)
                            {
                                string sLine = sr.ReadLine();
                                if (sLine.StartsWith("#") || sLine.Length == 0)
                                    continue;

                                string errorMsg;
                                if (writeFormat == DataParsingFormat.UNDEFINED)
                                {
                                    // For bar files, MT_OHLC is tried before DALSATRA_OHLC. Both need 6
                                    // fields, so the date format is what tells them apart.
                                    if (ParseOHLCData(cpp.sQSDescription, DataParsingFormat.MT_OHLC, sLine, chartIndex, out errorMsg)
                                                                                    != null)
                                        writeFormat = DataParsingFormat.MT_OHLC;
                                    else if (ParseOHLCData(cpp.sQSDescription, DataParsingFormat.DALSATRA_OHLC, sLine, chartIndex, out errorMsg)
                                                                                    != null)
                                        writeFormat = DataParsingFormat.DALSATRA_OHLC;

                                    // As with tick files, a Time header line that fits neither bar
                                    // layout is skipped, and detection waits for the next line.
                                    if (writeFormat == DataParsingFormat.UNDEFINED && sLine.StartsWith("Time"))
                                        continue;

                                    if (writeFormat == DataParsingFormat.UNDEFINED)
                                    {
                                        System.Windows.Forms.MessageBox.Show(errorMsg);
                                        return false;
                                    }
                                }

                                // The detecting line is parsed again with the fixed layout and
                                // stored. Any later line in another layout stops the whole load
                                // with its message.
                                Backtester.QuoteCandle candle = ParseOHLCData(cpp.sQSDescription, writeFormat, sLine, chartIndex, out errorMsg);
                                if (candle == null)
                                {
                                    System.Windows.Forms.MessageBox.Show(errorMsg);
                                    return false;
                                }
                                // A bar row comparing equal to an earlier row makes Add throw, as
                                // for tick rows.
                                sortedCandles.Add(candle, candle);
                            }
                            foreach (Backtester.QuoteCandle candle in sortedCandles.Keys)
                            {
                                // Same millisecond count from the epoch as for ticks, so tick and
                                // bar series share one time axis.
                                X.Add(new TimeSpan(candle.dtDate.Ticks - utcBase.Ticks).TotalMilliseconds);
                                open.Add(candle.numOpen);
                                high.Add(candle.numHigh);
                                low.Add(candle.numLow);
                                close.Add(candle.numClose);
                            }
                        }
                        // One series per file. The product description is used for both name
                        // arguments, the interval is taken as given in the list, and the sorted
                        // arrays are passed. A file with no data rows yields empty arrays; the
                        // empty-data check further down covers only the replayed interval.
                        ChartData data = new ChartDataForMS(cpp.sQSDescription, cpp.sQSDescription, interval, "",
                            X.ToArray(), open.ToArray(), high.ToArray(), low.ToArray(), close.ToArray());
                        // Dictionary.Add throws if the list names the same interval twice.
                        historicalDataDict.Add(interval, data);
                    }
                }

            }

            // Converts every loaded series into FEChartDataPoint lists per interval for the
            // backtest function. This step runs for both loading paths.
            Dictionary<int, List<zalviVo.FXChartData>> intervalFXChartDataMap = new Dictionary<int, List<zalviVo.FXChartData>>();
            foreach (int interval in historicalDataDict.Keys)
            {
                double[][] rawArray = historicalDataDict[interval].GetRawData();
                // A series whose GetRawData returns null is left out of this map but stays in
                // historicalDataDict.
                if (rawArray == null)
                    continue;
                // Raw layout as read here: [0] timestamps and [1] values. For bar series [2], [3]
                // and [4] are taken as open, high and close. A tick series has no such columns, so
                // open and high stay null and [1] doubles as close.
                double[] timeStamps = rawArray[0];
                double[] timeValues = rawArray[1];
                double[] openValues = historicalDataDict[interval].IsTick() ? null : rawArray[2];
                double[] highValues = historicalDataDict[interval].IsTick() ? null : rawArray[3];
                double[] closeValues = historicalDataDict[interval].IsTick() ? rawArray[1] : rawArray[4];

                List<zalviVo.FXChartData> list = new List<zalviVo.FXChartData>(rawArray.Length);


                // One point per timestamp, with NaN where a column is missing, so tick points
                // carry NaN for open and high.
                for (int i = 0; i < timeStamps.Length; i++)
                {
                    FEChartDataPoint dataPoint = new FEChartDataPoint(
                        timeStamps[i],
                        timeValues[i],
                        openValues == null ? Double.NaN : openValues[i],
                        highValues == null ? Double.NaN : highValues[i],
                        closeValues == null ? Double.NaN : closeValues[i],
                        interval,
                        cpp.nDecimal.Value, 0);
                    list.Add(dataPoint);
                }
                // The keys come from historicalDataDict, so no interval is added twice here.
                intervalFXChartDataMap.Add(interval, list);
            }

            // The as-cast gives null for any other function type. GetAlgoTradeFunction returns
            // this type for every program type, so the setters below have an object to work on.
            Backtester.LanvibexAlgoTradeBacktest.AlgoTradeBacktestFunction algoFunction =
                                    iGalvoFenFunction as Backtester.LanvibexAlgoTradeBacktest.AlgoTradeBacktestFunction;

            // Throws KeyNotFoundException when historicalTimeInterval was not loaded. For example,
            // with custom files listed only for 0 and 60, a setting of 300 fails here.
            historicalData = historicalDataDict[historicalTimeInterval];

            // All setters run before the empty check below, so the function is already configured
            // even when this method then returns false.
            algoFunction.SetHistoricalDataDict(historicalDataDict);
            algoFunction.SetAcctBalance(initBalance);
            algoFunction.SetSpread(spread);
            algoFunction.SetHistoricalTimeInterval(historicalTimeInterval);
            algoFunction.SetIntervalFXChartDataMap(intervalFXChartDataMap);
            algoFunction.SetBacktestPLCalculationType(backtestPLCalculationType);

            // Same column layout as in the loop above, read for the replayed series only.
            double[][] rawArray1 = historicalData.GetRawData();
            double[] timeStamps1 = rawArray1[0];
            double[] timeValues1 = rawArray1[1];
            double[] openValues1 = historicalData.IsTick() ? null : rawArray1[2];
            double[] highValues1 = historicalData.IsTick() ? null : rawArray1[3];
            double[] closeValues1 = historicalData.IsTick() ? rawArray1[1] : rawArray1[4];

            // Only the replayed series is checked. The first record is read right after, so this
            // check must stay before that read.
            if (historicalData.GetRecordCount() == 0)
            {
                System.Windows.Forms.MessageBox.Show("Historical data is empty, aborting");
                return false;
            }

            // Epoch plus the first timestamp, marked as UTC. For example, 1000 gives one second
            // past the epoch. File rows were counted without a time-zone conversion, so they are
            // read back here as UTC times.
            DateTime currentTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(timeStamps1[0]);
            algoFunction.SetCurrentTime(currentTime);

            // Primes the function with the first record, so it holds a time and price before
            // StartBackTest runs. StartBackTest sends this same record again as its first step.
            algoFunction.SetHistoricalData((long)timeStamps1[0],
                                           timeValues1[0],
                                           openValues1 == null ? Double.NaN : openValues1[0],
                                           highValues1 == null ? Double.NaN : highValues1[0],
                                           closeValues1 == null ? Double.NaN : closeValues1[0],
                                           historicalPriceType, cpp.nDecimal.Value, spread);

            return true;
        }

        /// <summary>
        /// Replays historicalData record by record through the loaded program on the calling
        /// thread, then builds the report. It needs a prior LoadHistorical that returned true. If
        /// historicalData is still null, the exception that follows lands in the catch below. In
        /// every case Unload runs and the thread's entry in dictRunningThread is removed.
        /// </summary>
        protected void StartBackTest()
        {
            // Debug output naming the thread that runs the replay.
            System.Diagnostics.Debug.WriteLine("Thread running start " + Thread.CurrentThread);
            // Registered under its hash code so the finally block can remove the same entry. The
            // indexer assignment replaces any entry already stored under that code.
            dictRunningThread[Thread.CurrentThread.GetHashCode()] = Thread.CurrentThread;
            try
            {
                Backtester.LanvibexAlgoTradeBacktest.AlgoTradeBacktestFunction algoFunction =
                                    iGalvoFenFunction as Backtester.LanvibexAlgoTradeBacktest.AlgoTradeBacktestFunction;
                // Same column layout as in LoadHistorical: tick series have no open or high
                // columns, and their value column is also used as close.
                double[][] rawArray = historicalData.GetRawData();
                double[] timeStamps = rawArray[0];
                double[] timeValues = rawArray[1];
                double[] openValues = historicalData.IsTick() ? null : rawArray[2];
                double[] highValues = historicalData.IsTick() ? null : rawArray[3];
                double[] closeValues = historicalData.IsTick() ? rawArray[1] : rawArray[4];
                // Thrown into the outer catch, which shows the message in a box and writes it to
                // the log.
                if (historicalData.GetRecordCount() == 0)
                    throw new Backtester.BacktestException("Historical data is empty, aborting back test");

                int recordCount = historicalData.GetRecordCount();
                // For each record the clock is set, the prices are pushed, then the program is
                // called. Start and OnTick both run on every record, in that order, so the program
                // sees each price exactly once.
                for (int i = 0; i < recordCount; i++)
                {
                    // Timestamps are milliseconds since the UTC epoch, built the same way as when
                    // LoadHistorical primes the function.
                    DateTime currentTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(timeStamps[i]);
                    algoFunction.SetCurrentTime(currentTime);
                    algoFunction.SetHistoricalData((long)timeStamps[i],
                                                   timeValues[i],
                                                   openValues == null ? Double.NaN : openValues[i],
                                                   highValues == null ? Double.NaN : highValues[i],
                                                   closeValues == null ? Double.NaN : closeValues[i],
                                                   historicalPriceType, cpp.nDecimal.Value, spread);
                    AlgoTradeProgram.Start();
                    AlgoTradeProgram.OnTick();
                }

                // OrderCloseAll runs after the last record and before GetTradeMap is read for the
                // portfolio, with 0 as the magic number and null as the second argument.
                int magicNumber = 0;
                algoFunction.OrderCloseAll(magicNumber, null);
                try
                {
                    // Failures while building the portfolio or writing the report are logged here
                    // and do not reach the outer catch, so no message box appears for them.
                    PortfolioEvaluator.Portfolio portfolio = PortfolioEvaluator.PortfolioEvaluator.GeneratePortfolio(initBalance, algoFunction.GetTradeMap().Values.ToArray());
                    CreateReport(portfolio);
                }
                catch (Exception e1)
                {
                    OnLogMessage("Unable to generate backtest result, exception thrown: " + e1.Message);
                }
            }
            catch (Exception e)
            {
                // Any other failure, including empty data and errors thrown by the program, is
                // shown in a box and logged with its full text and stack trace.
                MessageBox.Show(e.ToString());
                OnLogMessage(e.ToString());
            }
            finally
            {
                // Runs on success and on failure alike, so the program is always unloaded and the
                // thread entry removed, even after an exception.
                Unload();
                dictRunningThread.Remove(System.Threading.Thread.CurrentThread.GetHashCode());
            }
        }

        /// <summary>
        /// Writes the HTML report beside the program and opens it.
        /// </summary>
        protected virtual void CreateReport(PortfolioEvaluator.Portfolio portfolio)
        {
            // The portfolio's own text goes to the log before the HTML file is written.
            OnLogMessage(portfolio.ToString());

            // The report goes beside the program; FileMode.Create overwrites any earlier one.
            string sReportPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "result.htm");
            // The report goes beside the program, and FileMode.Create overwrites any earlier
            // result.htm.
            using (StreamWriter sw = new StreamWriter(new FileStream(sReportPath, FileMode.Create)))
            {
                // Uses a direct cast, which throws InvalidCastException for any other function
                // type. Trades are written in the order of the trade map's Values.
                sw.Write(ReportHtml(portfolio, ((Backtester.LanvibexAlgoTradeBacktest.AlgoTradeBacktestFunction)iGalvoFenFunction).GetTradeMap().Values));
            }
            // Asks the shell to open the written file with the program the machine associates with
            // .htm files.
            Process.Start(sReportPath);
        }

        /// <summary>
        /// The HTML report. First comes one row per trade in the given order, then a total row,
        /// then a summary table from the portfolio statistics.
        /// </summary>
        public static string ReportHtml(PortfolioEvaluator.Portfolio portfolio, IEnumerable<PortfolioEvaluator.Trade> trades)
        {
            // The header row defines eleven columns. Each trade row below must append its cells in
            // this same order, or the values will sit under the wrong headings. DateTime.Now is
            // printed in the current culture's format.
            StringBuilder sb = new StringBuilder().Append("<html>").Append("\r\n")
                .Append("<head>").Append("\r\n")
                .Append("<style>").Append("\r\n")
                .Append("body {color: gray; font-family: verdana; font-size: 8pt;}").Append("\r\n")
                .Append("table {color: gray; font-family: verdana; font-size: 8pt;}").Append("\r\n")
                .Append("h1 {color: black; font-family: verdana; font-size: 12pt; text-align: center;}").Append("\r\n")
                .Append("</style>").Append("\r\n")
                .Append("<title>FXAlgo Backtest Result Report</title>").Append("\r\n")
                .Append("<h1>FXAlgo Backtest Report as of ").Append(DateTime.Now).Append("</h1><p>").Append("\r\n")
                .Append("</head>").Append("\r\n")
                .Append("<body>").Append("\r\n")
                .Append("<table style=\"width:1000px\" align=\"center\">").Append("\r\n")
                .Append("<tr style=\"background-color:#E5E5E5\">").Append("\r\n")
                .Append("<td><b>Ticket</b></td>").Append("\r\n")
                .Append("<td><b>OpenTime</b></td>").Append("\r\n")
                .Append("<td><b>Type</b></td>").Append("\r\n")
                .Append("<td><b>Size</b></td>").Append("\r\n")
                .Append("<td><b>Item</b></td>").Append("\r\n")
                .Append("<td><b>Price</b></td>").Append("\r\n")
                .Append("<td><b>CloseTime</b></td>").Append("\r\n")
                .Append("<td><b>Price</b></td>").Append("\r\n")
                .Append("<td><b>Commission</b></td>").Append("\r\n")
                .Append("<td><b>Profit</b></td>").Append("\r\n")
                .Append("<td><b>Equity</b></td>").Append("\r\n")
                .Append("</tr>").Append("\r\n");

            // Ticket numbers run 1, 2, 3 in iteration order. They are a row counter, not an
            // identifier read from the trade.
            int cnt = 0;
            foreach (PortfolioEvaluator.Trade trade in trades)
            {
                // Side 0 prints BUY and every other value prints SELL. Sizes and money figures are
                // rounded to 2 decimals and prices to 5. Numbers are appended in the current
                // culture, so the decimal separator follows the machine, unlike the invariant
                // parsing used for the input files.
                sb.Append("<tr>\r\n")
                    .Append("<td>").Append(++cnt).Append("</td>").Append("\r\n")
                    .Append("<td>").Append(trade.GetOpenDate()).Append("</td>").Append("\r\n")
                    .Append("<td>").Append((trade.GetSide() == 0) ? "BUY" : "SELL").Append("</td>").Append("\r\n")
                    .Append("<td>").Append(Math.Round(trade.GetSize(), 2)).Append("</td>").Append("\r\n")
                    .Append("<td>").Append(trade.GetTickerSymbol()).Append("</td>").Append("\r\n")
                    .Append("<td>").Append(Math.Round(trade.GetOpenPrice(), 5)).Append("</td>").Append("\r\n")
                    .Append("<td>").Append(trade.GetSettleDate()).Append("</td>").Append("\r\n")
                    .Append("<td>").Append(Math.Round(trade.GetSettlePrice(), 5)).Append("</td>").Append("\r\n")
                    .Append("<td>").Append(Math.Round(trade.GetCommission(), 2)).Append("</td>").Append("\r\n")
                    .Append("<td>").Append(Math.Round(trade.GetPL(), 2)).Append("</td>").Append("\r\n")
                    .Append("<td>").Append(Math.Round(trade.GetEquity(), 2)).Append("</td>").Append("\r\n")
                    .Append("</tr>\r\n");
            }

            // Total row: eight empty cells put the label under Commission and the PL value under
            // Profit, leaving Equity empty.
            sb.Append("<tr></tr><tr style=\"background-color:#E5E5E5\">").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td><b>Total PL:</b></td>").Append("\r\n")
                .Append("<td><b>").Append(Math.Round(portfolio.GetTotalPL(), 2)).Append("</b></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("</tr>").Append("\r\n");
            // Closes the trade table. The summary table that follows shows three label-value pairs
            // per row. Win ratios are scaled to percent, so 0.625 prints as 62.5%. The Maximum row
            // prints a count followed by an amount in parentheses; the Maximal row prints an
            // amount followed by a count.
            sb.Append("</table><p>").Append("\r\n");
          

            // tabulate all info
            sb.Append("<table style=\"width:1000px\" align=\"center\">").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Gross Profit:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetGrossProfit(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b>Gross Loss:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetGrossLoss(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b>Total Profit:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetTotalPL(), 2)).Append("</td>").Append("\r\n")
                .Append("</tr>").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Profit Factor:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetProfitFactor(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b>Expected Payoff:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetExpectedPayoff(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b>Relative Drawdown:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetMaxDrawdownDlr(), 2)).Append("</td>").Append("\r\n")
                .Append("</tr>").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Sharpe Ratio:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetSharpe(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b>Sortino Ratio:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetSortino(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b></b></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("</tr>").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Total Trade:</b></td>").Append("\r\n")
                .Append("<td>").Append(portfolio.GetTotalTrades()).Append("</td>").Append("\r\n")
                .Append("<td><b>Short Positions (won %):</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetWinRatioShort() * 100, 2)).Append("%</td>").Append("\r\n")
                .Append("<td><b>Long Positions (won %):</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetWinRatioLong() * 100, 2)).Append("%</td>").Append("\r\n")
                .Append("</tr>").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Largest</b></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td><b>Profit Trade:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetLargestProfitTrade(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b>Loss Trade:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetLargestLossTrade(), 2)).Append("</td>").Append("\r\n")
                .Append("</tr>").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Average</b></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td><b>Profit Trade:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetAvgProfitTradePL(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b>Loss Trade:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetAvgLossTradePL(), 2)).Append("</td>").Append("\r\n")
                .Append("</tr>").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Maximum</b></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td><b>Consecutive Win (pips):</b></td>").Append("\r\n")
                .Append("<td>").Append(portfolio.GetMaxConsecWinSeqCnt()).Append(" (")
                .Append(Math.Round(portfolio.GetMaxConsecWinSeqPL(), 2)).Append(")</td>").Append("\r\n")
                .Append("<td><b>Consecutive Losses (pips):</b></td>").Append("\r\n")
                .Append("<td>").Append(portfolio.GetMaxConsecLossSeqCnt()).Append(" (")
                .Append(Math.Round(portfolio.GetMaxConsecLossSeqPL(), 2)).Append(")</td>").Append("\r\n").Append("</tr>").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Maximal</b></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td><b>Consecutive Profit (Count):</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetMaxConsecProfitDlr(), 2)).Append(" (")
                .Append(portfolio.GetMaxConsecProfitCnt()).Append(")</td>").Append("\r\n")
                .Append("<td><b>Consecutive Loss (Count):</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetMaxConsecLossDlr(), 2)).Append(" (")
                .Append(portfolio.GetMaxConsecLossCnt()).Append(")</td>").Append("\r\n")
                .Append("</tr>").Append("\r\n")
                .Append("<tr>").Append("\r\n")
                .Append("<td><b>Average</b></td>").Append("\r\n")
                .Append("<td></td>").Append("\r\n")
                .Append("<td><b>Consecutive Wins:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetAvgConsecWin(), 2)).Append("</td>").Append("\r\n")
                .Append("<td><b>Consecutive Losses:</b></td>").Append("\r\n")
                .Append("<td>").Append(Math.Round(portfolio.GetAvgConsecLoss(), 2)).Append("</td>").Append("\r\n")
                .Append("</tr>").Append("\r\n");

            // Closes body and html. The result is CRLF-separated text that CreateReport writes out
            // as one file.
            sb.Append("</body>").Append("\r\n")
                .Append("</html>").Append("\r\n");
            // Returns the whole page as one string. Nothing is written to disk here, so the method
            // can also be used apart from CreateReport.
            return sb.ToString();
        }
    }
}
