/*
 * Replays fetched historical chart data through a loaded trading program as a backtest. Initialize
 * reads the program's declared input parameters. StartOptimization runs on a worker thread. It
 * subscribes to each chart interval in turn and blocks until ChartDataDidUpdated has stored that
 * interval's data, then hands the collected data to the backtest function. evaluateOnce feeds the
 * configured interval's records to the program one tick at a time, closes positions and builds a
 * portfolio from the recorded trades. Afterwards the wrapper unloads and disposes itself.
 */
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.BaseFunction;
using static AlgoTrade.Program;
using Backtester.LanvibexAlgoTradeBacktest;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using zalviVo;
using zalleVan.Common;
using belriNo;
using PortfolioEvaluator;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Backtester
{
    public class AlgoTradeOptimizationWrapper : AlgoTradeWrapper, IDisposable, IFEChartRequestCaller
    {
        #region Protected Members

        protected FXClientProductParam cpp;
        protected Decimal commissionPerLot;
        protected Decimal spread;
        protected Decimal initBalance;
        /// <summary>
        /// Key of the interval replayed from historicalDataDict. It must be one of
        /// FEMarketControlManager.CHART_INTERVAL_VALUES, or the lookup in StartOptimization throws
        /// and the run ends through its catch.
        /// </summary>
        protected int historicalTimeInterval;
        /// <summary>
        /// Number of points requested in each chart subscription.
        /// </summary>
        protected int historicalPoints;
        protected int historicalPriceType;
        /// <summary>
        /// Written by ChartDataDidUpdated and polled by StartOptimization to know when the current
        /// interval has arrived.
        /// </summary>
        private bool bRequestedChartUpdate;
        /// <summary>
        /// Holds one ChartData per subscribed interval, keyed by the interval the data reports. It
        /// is recreated at the start of each run, before any subscription, so the callback always
        /// has a dictionary to add to.
        /// </summary>
        private Dictionary<int, ChartData> historicalDataDict;
        protected bool bInputReady = false;
        #endregion

        public AlgoTradeOptimizationWrapper(Control parent, AlgoTradeProgramType programType, string assemblyFile) :
            base(parent, programType, assemblyFile)
        {
        }

        #region Override member

        protected override AlgoTradeBaseFunction GetAlgoTradeFunction(AlgoTradeProgramType programType)
        {
            // StartOptimization casts iGalvoFenFunction back to AlgoTradeBacktestFunction, which
            // relies on this override.
            return new AlgoTradeBacktestFunction();
        }

        #endregion

        public override bool Initialize()
        {
            OnLogMessage("Optimizer loaded successfully");

            bool bRet = true;
            IEnumerable<FieldInfo> inputs = UserDeclaredInputParameters;
            bRet = GetInputParameters(inputs);

            return bRet;
        }

        protected void StartOptimization(Object stateInfo)
        {
            OnLogMessage("Optimizer starting execution...");

            Debug.WriteLine("Thread running start " + Thread.CurrentThread);

            // The thread is registered by its hash code for the duration of the run and removed
            // again in the finally block.
            dictRunningThread[Thread.CurrentThread.GetHashCode()] = Thread.CurrentThread;
            try
            {
                historicalDataDict = new Dictionary<int, ChartData>();

                AlgoTradeBacktestFunction backtestFunction = iGalvoFenFunction as AlgoTradeBacktestFunction;

                for (int i = 0; i < FEMarketControlManager.CHART_INTERVAL_VALUES.Length; i++)
                {
                    int interval = FEMarketControlManager.CHART_INTERVAL_VALUES[i];

                    // Reset before subscribing, so the loop waits for this interval's callback
                    // rather than seeing the flag left by the previous interval.
                    bRequestedChartUpdate = false;
                    FEChartRequestManager.Instance.SubscribeChart(this, cpp.nMarketCode.Value, interval, historicalPoints);

                    while (!bRequestedChartUpdate) Thread.Sleep(200);
                }

                ChartData fetchedData = historicalDataDict[historicalTimeInterval];

                backtestFunction.SetHistoricalDataDict(historicalDataDict);
                backtestFunction.SetSpread(spread);
                backtestFunction.SetHistoricalTimeInterval(historicalTimeInterval);

                evaluateOnce(backtestFunction, fetchedData);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                OnLogMessage(ex.ToString());
            }
            finally
            {
                // Runs on success or failure, so the wrapper is always unloaded and disposed once
                // the run ends.
                Unload();
                this.Dispose();
                dictRunningThread.Remove(Thread.CurrentThread.GetHashCode());
            }
        }

        private void evaluateOnce(AlgoTradeBacktestFunction backtestFunction, ChartData fetchedData)
        {
            #region Unpack Raw OHLC Data

            var rawData = fetchedData.GetRawData();
            double[] timestampArray = rawData[0];
            double[] priceAArray = rawData[1];
            // For tick data these arrays stay null, and the loop then passes NaN for priceB and
            // priceC.
            double[] priceBArray = fetchedData.IsTick() ? null : rawData[2];
            double[] priceCArray = fetchedData.IsTick() ? null : rawData[3];
            // Tick data carries only timestamp and one price, so rawData[1] serves as both priceA
            // and the close passed as volume; OHLC data keeps the close in rawData[4].
            double[] volumeArray = fetchedData.IsTick() ? rawData[1] : rawData[4];

            #endregion

            AlgoTradeProgram.Start();

            // Each stored record becomes exactly one OnTick call, processed in stored order.
            for (int index = 0; index < fetchedData.GetRecordCount(); index++)
            {
                long timestampRaw = (long)timestampArray[index];
                double priceA = priceAArray[index];
                double priceB = priceBArray == null ? double.NaN : priceBArray[index];
                double priceC = priceCArray == null ? double.NaN : priceCArray[index];
                double volume = volumeArray == null ? double.NaN : volumeArray[index];

                // Timestamps are milliseconds since the Unix epoch in UTC, so 86,400,000 becomes 2
                // January 1970 00:00 UTC.
                DateTime timestamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                    .AddMilliseconds(timestampArray[index]);

                backtestFunction.SetCurrentTime(timestamp);
                backtestFunction.SetHistoricalData(timestampRaw, priceA, priceB, priceC, volume,
                    historicalPriceType, cpp.nDecimal.Value, spread);

                AlgoTradeProgram.OnTick();
            }

            // Positions still open after the last record are closed before the trade map is read.
            backtestFunction.OrderCloseAll((MInt)0);

            try
            {
                // initBalance is the starting balance. A failure here is only logged, so the run
                // still completes through the normal path.
                Portfolio backtestResult = PortfolioEvaluator.PortfolioEvaluator
                    .GeneratePortfolio(initBalance, backtestFunction.GetTradeMap().Values.ToArray());
            }
            catch (Exception ex)
            {
                OnLogMessage("Unable to generate backtest result, exception thrown: " + ex.Message);
            }
        }

        public void ChartDataDidUpdated(List<FXChartData> productChartList,
            ChartData rawChartData, bool fullUpdate, int smallestUpdateIndex,
            Double price, int decimalPlace,
            FEChartRequestWorker.ChartDataUpdateType updateType)
        {
            // We only care about the first update carrying chart data
            if (updateType != FEChartRequestWorker.ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE) return;
            // Unsubscribing on the first chart-data update stops further updates for this
            // subscription before StartOptimization subscribes to the next interval.
            FEChartRequestManager.Instance.UnsubscribeChart(this);

            Debug.WriteLine("Chart Data Did Recieved in API_Timeseries");

            // Add throws if an interval key is already present. In that case the flag below is not
            // set.
            historicalDataDict.Add(rawChartData.GetInterval(), rawChartData);

            // Only an update carrying chart data releases the waiting loop in StartOptimization;
            // any other update type leaves it sleeping until a later chart-data update arrives.
            bRequestedChartUpdate = updateType == FEChartRequestWorker.ChartDataUpdateType.QUOTE_AND_CHART_DATA_UPDATE;
        }
    }
}
