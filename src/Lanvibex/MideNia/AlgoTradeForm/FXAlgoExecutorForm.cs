using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using jaldaNia;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.MideNia.Chart;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Util;
using QuoteClient;
using velveVan.FEModule;
using velveVan.Trade.Listener;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// Runs one compiled program (.ale) or program type: as a script, on every price of its
    /// product, hooked to a chart window, or as a backtest. The launch dialog of the wrapper asks
    /// for its inputs; the program's messages are listed here.
    /// </summary>
    public class FXAlgoExecutorForm : FXBaseForm, QuoteListener
    {
        /// <summary>
        /// Parallel to ModeNames: combo index i shows ModeNames[i] and runs Modes[i], so both
        /// arrays must keep the same order.
        /// </summary>
        private static readonly AlgoTradeProgramType[] Modes = { AlgoTradeProgramType.SCRIPT, AlgoTradeProgramType.BasicProgram, AlgoTradeProgramType.MarketProgram, AlgoTradeProgramType.BACKTEST };
        private static readonly string[] ModeNames = { "Script", "Run with prices", "Run with chart", "Backtest" };

        private readonly TextBox tbProgram, tbLog;
        private readonly ComboBox cbMode;
        private readonly Button btnStart, btnStop;
        private AlgoTradeWrapper wrapper;
        private bool bListening;

        /// <summary>The program file to run; ExecutedClassType, when set, is run instead.</summary>
        public string ExecutedFile { get; set; }
        public Type ExecutedClassType { get; set; }
        public AlgoTradeProgramType SelectedProgramType
        {
            // No selection (index -1) reads as Modes[0], and a value not in Modes also selects
            // index 0.
            get { return Modes[Math.Max(0, cbMode.SelectedIndex)]; }
            set { cbMode.SelectedIndex = Math.Max(0, Array.IndexOf(Modes, value)); }
        }
        /// <summary>The chart window the running program is hooked to, if any.</summary>
        public FXChartForm SelectedChartForm { get; set; }

        public FXAlgoExecutorForm()
        {
            this.Key = FXMenuItemKey.ViewAATExecutor;
            Text = RS.T("Algo Executor");
            Size = new Size(760, 440);
            tbProgram = new TextBox { ReadOnly = true, Width = 230 };
            Button btnBrowse = new Button { Text = RS.T("Browse"), AutoSize = true };
            cbMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            foreach (string name in ModeNames)
                cbMode.Items.Add(RS.T(name));
            cbMode.SelectedIndex = 1;
            btnStart = new Button { Text = RS.T("Start"), AutoSize = true };
            btnStop = new Button { Text = RS.T("Stop"), AutoSize = true, Enabled = false };
            tbLog = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
            btnBrowse.Click += (s, e) =>
            {
                string file = FileHelper.ChooseFileName(AlgoTradeConst.AlgoTradeExeuctableFolder, AlgoTradeConst.ALGOTRADE_EXECUTABLE_FILTER, 1);
                if (file != null)
                {
                    ExecutedFile = file;
                    // Execute prefers ExecutedClassType over ExecutedFile, so the type is cleared
                    // for the chosen file to run.
                    ExecutedClassType = null;
                    tbProgram.Text = System.IO.Path.GetFileName(file);
                }
            };
            btnStart.Click += (s, e) => Execute();
            btnStop.Click += (s, e) => Stop();

            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { new Label { Text = RS.T("Program"), AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, tbProgram, btnBrowse,
                new Label { Text = RS.T("Mode"), AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, cbMode, btnStart, btnStop });
            Controls.Add(tbLog);
            Controls.Add(bar);
        }

        public bool IsAlgoExecuting()
        {
            return wrapper != null;
        }

        /// <summary>
        /// Loads the program, asks for its inputs in the wrapper's launch dialog and runs it on a
        /// worker thread.
        /// </summary>
        public void Execute()
        {
            // Does nothing while a run is active, or when neither a file nor a type is chosen.
            if (wrapper != null || (ExecutedClassType == null && ExecutedFile == null))
                return;
            if (ExecutedClassType != null)
                tbProgram.Text = ExecutedClassType.Name;
            AlgoTradeProgramType type = SelectedProgramType;
            AlgoTradeWrapper w;
            try
            {
                if (type == AlgoTradeProgramType.BACKTEST)
                    w = ExecutedClassType != null ? new LanvibexAlgoTradeBacktestWrapper(this, type, ExecutedClassType) : new LanvibexAlgoTradeBacktestWrapper(this, type, ExecutedFile);
                else
                    w = ExecutedClassType != null ? new LanvibexAlgoTradeWrapper(this, type, ExecutedClassType) : new LanvibexAlgoTradeWrapper(this, type, ExecutedFile);
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Failed to load Algo!", ex);
                // Shows the inner exception's message when there is one, since the outer exception
                // may only wrap the load failure.
                AppendLog(RS.T("Failed to load Algo!") + " " + (ex.InnerException ?? ex).Message);
                return;
            }
            w.LogMessage += (s, e) => AppendLog(e.Message);
            w.AlgoTradeDidFinished += Wrapper_AlgoTradeDidFinished;
            // A cancelled w is never stored, so Start stays enabled and any later finish event
            // from it fails the w != wrapper check.
            if (!w.Initialize())
            {
                AppendLog(RS.T("Cancelled"));
                return;
            }
            wrapper = w;
            btnStart.Enabled = cbMode.Enabled = false;
            btnStop.Enabled = true;
            if (type != AlgoTradeProgramType.BACKTEST && type != AlgoTradeProgramType.SCRIPT)
            {
                FEModule.TradeManager.AddQuoteListener(this);
                bListening = true;
            }
            // A background thread does not keep the process alive on exit.
            new Thread(w.Execute) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            // The buttons, listener and wrapper are reset only in Wrapper_AlgoTradeDidFinished,
            // not here.
            if (wrapper != null)
                wrapper.Unload();
        }

        private void Wrapper_AlgoTradeDidFinished(bool success, AlgoTradeWrapper w)
        {
            // This may be raised on the worker thread. BeginInvoke needs a window handle, so
            // without one the finish is dropped.
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke(new Action(() =>
            {
                if (w != wrapper)
                    return;
                if (bListening)
                    FEModule.TradeManager.RemoveQuoteListener(this);
                bListening = false;
                wrapper = null;
                SelectedChartForm = null;
                btnStart.Enabled = cbMode.Enabled = true;
                btnStop.Enabled = false;
                AppendLog(success ? RS.T("Finished") : RS.T("Finished with an error"));
            }));
        }

        private void AppendLog(string message)
        {
            if (IsDisposed)
                return;
            // LogMessage may arrive on the worker thread, so the text is marshalled to the UI
            // thread. Without a handle it is dropped.
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action<string>(AppendLog), message);
                return;
            }
            tbLog.AppendText(DateTime.Now.ToString("HH:mm:ss") + "  " + message + Environment.NewLine);
        }

        #region QuoteListener
        /// <summary>Each new quote of the running program's product starts one more run.</summary>
        public void OnQuoteChange(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuotePriceUpdate> newQuoteList)
        {
            // Read once into a local, so wrapper being cleared between the check and the call
            // cannot cause a null reference.
            AlgoTradeWrapper w = wrapper;
            QuotePriceUpdate quote;
            // Quotes without an entry for the program's PriceSymbol start no run.
            if (w != null && w.PriceSymbol != null && fullQuoteMap != null && fullQuoteMap.TryGetValue(w.PriceSymbol, out quote))
                w.PriceUpdated(new AlgoTradeHelper.EADataUpdateEventArgs(quote, fullQuoteMap, updatedQuoteList, newQuoteList));
        }

        public void OnQuoteServerConnected() { }
        public void OnQuoteServerLost() { }
        public void OnQuoteServerResumed() { }
        #endregion

        protected override void OnClosed(EventArgs e)
        {
            Stop();
            // Removed here as well, because the finished handler returns early once the form is
            // disposed.
            if (bListening)
                FEModule.TradeManager.RemoveQuoteListener(this);
            base.OnClosed(e);
        }
    }
}
