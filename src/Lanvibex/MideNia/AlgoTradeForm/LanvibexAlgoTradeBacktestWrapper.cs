/*
 * Runs a strategy against historical prices instead of live prices, using inputs and backtest
 * settings the user picks in a launch dialog. Input collection can start on a worker thread, so
 * the dialog is shown synchronously on the UI thread. On OK, the edited values are written back
 * into the strategy and the backtest settings are stored in wrapper fields. Execute later reads
 * those fields to configure the backtest function, loads history, initializes the strategy and
 * starts the backtest. CreateReport then builds a report window on the UI thread from the
 * resulting portfolio, the trade map and the raw historical data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlgoTrade.AlgoTradeWrapper;
using static AlgoTrade.Program;
using Lanvibex.OblaNor.AlgoTradeData;
using Backtester.LanvibexAlgoTradeBacktest;
using velveVan.FEModule;
using belriNo;
using jaldaNia;
using PortfolioEvaluator;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    public class LanvibexAlgoTradeBacktestWrapper : AlgoTradeBacktestWrapper
    {
        public LanvibexAlgoTradeBacktestWrapper(Control parent, AlgoTradeProgramType programType, String assemblyFile)
            : base(parent, programType, assemblyFile)
        {
            var inputParameters = UserDeclaredInputParameters;
        }

        /// <summary>
        /// Type of the AlgoTrade class, this is a specified constructor for debug purpose.
        /// </summary>
        public LanvibexAlgoTradeBacktestWrapper(Control parent, AlgoTradeProgramType programType, Type classType)
            : base(parent, programType, classType)
        {
           var inputParameters = UserDeclaredInputParameters;
        }

        #region OverrideFunction
        protected override bool GetInputParameters(System.Collections.Generic.IEnumerable<FieldInfo> inputParameters)
        {
            // Reads each declared input field's current value from the strategy instance through
            // reflection, so the dialog opens pre-filled with the strategy's defaults.
            IDictionary<FieldInfo, MValue> dictionary = inputParameters.ToDictionary(f => f, f => ((MValue)f.GetValue(this.AlgoTradeProgram)));
            // Invoke is synchronous: the worker waits until the dialog closes, so bInputReady is
            // final by the time it is returned.
            if (this.parent.InvokeRequired)
                this.parent.Invoke(new Action<IDictionary<FieldInfo, MValue>>(PromptForEditInputParameterAndBackTest), dictionary);
            else
                PromptForEditInputParameterAndBackTest(dictionary);
            // This path sets the flag to true only when the dialog is confirmed with OK.
            return bInputReady;
        }

        protected void PromptForEditInputParameterAndBackTest(IDictionary<FieldInfo, MValue> dictionary)
        {
            // The using block disposes the modal form once its edited values have been copied out.
            using (var form = new AlgoTradeLaunchForm(AlgoTradeRunMode))
            {
                IEnumerable<AlgoTradeInputParameter> inputParameters = dictionary.Select(kvp => new AlgoTradeInputParameter(kvp.Key.Name, kvp.Key.FieldType, kvp.Value));
                form.SetInputParameter(this.iGalvoFenFunction.AlgoName, inputParameters);
                if (SelectedProductParam != null)
                    form.SetSelectedProduct(SelectedProductParam);
                if (form.ShowDialog(parent) == DialogResult.OK)
                {
                    // Edited values are keyed by variable name, which SetEditedInputParameters
                    // matches against the field dictionary.
                    var inputDict = form.EditedValues.ToDictionary(v => v.Variable, v => v.MValue);
                    var backtestDict = form.BacktestValues;
                    SetEditedInputParameters(dictionary, inputDict);
                    // The inputs are applied before the backtest settings, and the ready flag is
                    // raised only after both have been stored.
                    SetEditedBacktest(backtestDict);
                    bInputReady = true;
                }
            }
        }

        #region function from AlgoTradeBacktestForm
        /// <summary>
        /// Copies the dialog's backtest settings into the fields that Execute and the base class
        /// read. Each value is stored as object and unboxed to an exact type, so a missing key or a
        /// value of a different boxed type throws here.
        /// </summary>
        private void SetEditedBacktest(Dictionary<AlgoTradeLaunchForm.BackTestParameter, object> backtestData)
        {
            cpp = (FXClientProductParam)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestClientProductParam];
            initBalance = (decimal)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestInitBalance];
            commissionPerLot = (decimal)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestCommission];
            spread = (decimal)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestSpread];

            // The tick source is either a system interval and point count, or a custom interval
            // with an optional list of data files.
            if ((int)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestTickSourceType] == (int)BackTestTickSourceType.ISystemIntOrPoint)
            {
                historicalTimeInterval = (int)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestTickSourceParamSystemInterval];
                historicalPoints = (int)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestTickSourceParamSystemPoint];
            }
            else
            {
                historicalTimeInterval = (int)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestTickSourceCustomInterval];
                // When no file list is supplied, customFilePathList keeps whatever value it
                // already had.
                if (backtestData.ContainsKey(AlgoTradeLaunchForm.BackTestParameter.BackTestTickSourceCustomFilePathList))
                {
                    customFilePathList = (List<KeyValuePair<int, string>>)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestTickSourceCustomFilePathList];
                }
            }
            historicalPriceType = (int)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestPriceType];
            backtestPLCalculationType = (int)backtestData[AlgoTradeLaunchForm.BackTestParameter.BackTestPLCalculationType];
        }
        #endregion
        #endregion

        /// <summary>
        /// Main thread for running the bot
        /// </summary>
        public override void Execute()
        {
            try
            {
                #region backtesting function
                // Only a backtest function can be configured here; any other function type ends
                // the run silently.
                if ((this.iGalvoFenFunction as AlgoTradeBacktestFunction) == null)
                    return;
                var function = (this.iGalvoFenFunction as AlgoTradeBacktestFunction);
                var commission = commissionPerLot;
                // The product description doubles as the symbol the backtest trades.
                var productSymbol = cpp.sQSDescription;
                function.SetFXClientProductParam(cpp);
                function.SetProductSymbol(productSymbol);
                function.SetAcctUsername(FEModule.User.sUserCode);

                function.SetLoginChannel(ServerProperties.Instance.Platform);
                function.SetAcctCompany(FEModule.User.sBranchCompanyName);

                function.SetBranchCode((short)FEModule.FEControlManager.BranchSetting.nBranchCode);
                function.SetAcctCurrency(FEModule.User.sBranchCurrency);

                function.SetCommissionPerLot(commission);
                // The backtest function is given the wall-clock start time rather than a
                // historical time.
                function.SetCurrentTime(DateTime.Now);
                #endregion
                // Init and the backtest run only when the historical data loads successfully.
                if (LoadHistorical())
                {
                    ExecuteInitAndBacktest();
                }

                // Reached after a normal run, whether or not the history loaded; an exception
                // skips it.
                Unload();
            }
            catch (ThreadAbortException)
            {
                // Thread stopped by user, no further action.
            }
            catch (Exception ex)
            {
                PromptErrorMessageBoxThreadSafe("Failed to run Algo!\n" + ex.Message);
                Logger.Log(EventLogLevel.ERROR, "Failed to run Algo!\n" + ex.Message, ex);
            }
        }

        private void ExecuteInitAndBacktest()
        {
            // A nonzero return code from Init means failure. The strategy is unloaded and the code
            // is logged, for example "initialization failed (3)".
            var initCode = AlgoTradeProgram.Init();
            if (initCode != 0)
            {
                Unload();
                OnLogMessage("initialization failed (" + initCode + ")");
                return;
            }
            else
            {
                OnLogMessage("initialized");
            }
            // The stop flag is cleared so that the check in ExecuteBacktest lets this run start.
            isStopped = false;

            ExecuteBacktest();
        }
        public void ExecuteBacktest()
        {
            OnLogMessage("Executing Backtest...");
            // Callers that reach this method after a stop request do not start a backtest.
            if (isStopped)
                return;

            StartBackTest();
        }

        protected override void CreateReport(Portfolio portfolio)
        {
            // The portfolio text goes to the log before the report window opens.
            OnLogMessage(portfolio.ToString());

            // The report form has to be created on the UI thread; Invoke blocks the backtest
            // thread until the form is shown.
            parent.Invoke(new MethodInvoker(() =>
            {
                AlgoTradeReportBrowserInternForm BFIReport = new AlgoTradeReportBrowserInternForm();
                // Trades come from the values of the backtest function's trade map, in that
                // collection's order.
                List<Trade> tradeList = ((AlgoTradeBacktestFunction)this.iGalvoFenFunction).GetTradeMap().Values.ToList();
                BFIReport.Init(portfolio, tradeList, this.cpp, this.historicalData.GetRawData());

                // The report is shown modeless and owned by the main form, so the call returns
                // without waiting for the user.
                BFIReport.Show(Program.MainForm);
            }));
        }

    }
}
