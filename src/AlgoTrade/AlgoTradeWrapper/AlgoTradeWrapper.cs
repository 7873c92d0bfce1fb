/*
 * Loads a trading program type, either from an assembly file read into memory or from a given
 * Type, creates it around a shared AlgoTradeBaseFunction, and drives its lifecycle. Initialize
 * shows an overridable prompt for the fields marked InputParameter. Execute then runs
 * ExecuteInitAndStart, which calls Init, sets up a custom indicator when the program overrides
 * OnCalculate, and either hands price and chart modes to thread-pool runs or runs scripts and back
 * tests once and unloads. PriceUpdated and ExecuteOnTimer queue Start/OnTick and OnTimer runs,
 * guarded by isStopped, the last quote time and bWithPriceRunning. Running threads are tracked so
 * Unload can call Deinit, abort them and raise AlgoTradeDidFinished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using AlgoTrade.Interface;
using velveVan;
using velveVan.FEModule;
using RS = Localization.Localizer;
using pelraTro.Study;
using jaldaNia;

namespace AlgoTrade.AlgoTradeWrapper
{
    using belriNo;

    public partial class AlgoTradeWrapper : IDisposable
    {
        #region Fields
        /// <summary>
        /// Host control used to marshal the input prompt and error boxes to the UI thread, and,
        /// when it implements IFXTAStudyExecutor, the owner of the custom indicator.
        /// </summary>
        protected Control parent;
        /// <summary>
        /// Set at construction; decides whether quotes, the timer, chart requests or the
        /// single-shot script path apply.
        /// </summary>
        protected AlgoTradeProgramType AlgoTradeRunMode;
        /// <summary>
        /// Instance of the wrapped Program subclass; Init, Start, OnTick, OnTimer, Deinit and
        /// input-field reflection all go through it.
        /// </summary>
        protected Program AlgoTradeProgram;
        /// <summary>
        /// The Program subclass being wrapped; its public instance fields marked InputParameter are
        /// the editable inputs.
        /// </summary>
        protected Type AlgoTradeType;
        /// <summary>
        /// Function object shared with the program, which receives it in its constructor; the
        /// wrapper also uses it for mode, timer, max bars, the custom indicator and quote reloads.
        /// </summary>
        protected AlgoTradeBaseFunction iGalvoFenFunction;
        /// <summary>
        /// Must be set before ExecuteInitAndStart in price or chart mode, since that path reads
        /// sQSDescription from it without a null test.
        /// </summary>
        public FXClientProductParam SelectedProductParam;
        /// <summary>
        /// Backing event raised by OnLogMessage; it carries only the wrapper's own messages.
        /// </summary>
        event EventHandler<LogMessageEventArgs> WrapperLogMessage;
        /// <summary>
        /// One subscription attaches the handler both to this wrapper's messages and to those of
        /// iGalvoFenFunction, so it receives both streams.
        /// </summary>
        public event EventHandler<LogMessageEventArgs> LogMessage
        {
            add
            {
                this.WrapperLogMessage += value;
                this.iGalvoFenFunction.LogMessage += value;
            }
            remove
            {
                this.WrapperLogMessage -= value;
                this.iGalvoFenFunction.LogMessage -= value;
            }
        }
        /// <summary>
        /// Raised at the end of the first Unload, with true when the last run recorded no
        /// exception.
        /// </summary>
        public event AlgoTradeDidFinishedHandler AlgoTradeDidFinished;

        [Obsolete]
        public const string AT_PRICE_SYMBOL = "PriceSymbol";

        /// <summary>
        /// Set by the first Unload so later calls skip Deinit, the thread aborts and the finish
        /// event.
        /// </summary>
        protected bool isUnloaded;
        /// <summary>
        /// True from construction until ExecuteInitAndStart succeeds, and again after Unload;
        /// PriceUpdated, ExecuteStart and ExecuteTimer return early while it is set.
        /// </summary>
        protected bool isStopped;
        /// <summary>
        /// Keyed by Thread.GetHashCode of each thread currently inside ExecuteStart or
        /// ExecuteTimer.
        /// </summary>
        protected Dictionary<int, Thread> dictRunningThread;
        /// <summary>
        /// Timestamp of the last quote that queued a run; quotes with an equal or older timestamp
        /// are ignored.
        /// </summary>
        protected long LastProcessedQuoteTime { get; set; }

        /// <summary>
        /// Set before a run is queued and cleared in that run's finally block, so PriceUpdated and
        /// ExecuteOnTimer do not queue another while one is pending.
        /// </summary>
        private bool bWithPriceRunning;
        /// <summary>
        /// Cleared at the start of each run and set when it fails; Unload reports success when it
        /// is null.
        /// </summary>
        public Exception lastException;

        // for back testing cases and chart loaded case
        private AutoResetEvent InitHandle;

        /// <summary>
        /// Null until SelectedProductParam is set; it is the symbol used for the chart data
        /// request.
        /// </summary>
        public string PriceSymbol
        {
            get
            {
                if (this.SelectedProductParam != null)
                {
                    return this.SelectedProductParam.sQSDescription;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns -1 when no product is selected.
        /// </summary>
        public int MarketCode
        {
            get
            {
                if (this.SelectedProductParam != null)
                {
                    return (int)this.SelectedProductParam.nMarketCode;
                }
                return -1;
            }
        }

        /// <summary>
        /// Both start at -1 in the non-obsolete constructors; Point goes to SetMaxBars and Period
        /// to the chart request.
        /// </summary>
        public int Period { get; set; }
        public int Point { get; set; }
        public string AlgoName => iGalvoFenFunction.AlgoName;

        public IEnumerable<FieldInfo> UserDeclaredInputParameters
        {
            get
            {
                // Public instance fields of the wrapped type, inherited ones included, kept only
                // when marked InputParameter; the reflection runs again on every read.
                IEnumerable<FieldInfo> infoArray =
                    AlgoTradeType.GetFields(BindingFlags.Public | BindingFlags.Instance);
                IEnumerable<FieldInfo> fields = infoArray.Where(f => f.IsDefined(typeof(InputParameter), false));
                return fields;
            }
        }

        #endregion

        #region Reverse-Wrapper to inner class.
        /// <summary>
        /// Here the caller supplies the function object, which is passed to the program's
        /// constructor as is; Period and Point are not set and stay 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete]
        public AlgoTradeWrapper(Control parent, AlgoTradeProgramType programType, string assemblyFile,
            IAlgoTradeFunction function, IAlgoTradeHookedForm hookedForm)
        {
            this.dictRunningThread = new Dictionary<int, Thread>();

            // Wait Handle for Initialization
            this.InitHandle = new AutoResetEvent(false);
            this.parent = parent;
            this.AlgoTradeRunMode = programType;

            // Only an exact AlgoTradeBaseFunction is kept; for a subclass iGalvoFenFunction stays
            // null, and LogMessage subscription would then fail.
            if (function.GetType() == typeof(AlgoTradeBaseFunction))
            {
                this.iGalvoFenFunction = (AlgoTradeBaseFunction) function;
                this.iGalvoFenFunction.SetAlgoTradeMode(programType);
            }

            // During construction no handler can be subscribed yet, so a read failure logged by
            // LoadAssemblyFile is not delivered, and Assembly.Load then throws on the null data.
            byte[] assemblyFileData = this.LoadAssemblyFile(assemblyFile);
            Assembly assembly = Assembly.Load(assemblyFileData);
            // First throws if the assembly has no Program subclass; with several, the first in
            // GetTypes order is taken.
            this.AlgoTradeType = assembly.GetTypes().First(t => t.IsSubclassOf(typeof(Program)));
            // The program must declare a public constructor taking IAlgoTradeFunction, otherwise
            // GetConstructor returns null and the Invoke line throws.
            var c = this.AlgoTradeType.GetConstructor(new Type[] {typeof (IAlgoTradeFunction)});
            this.AlgoTradeProgram = (Program)c.Invoke(new object[] { function });

            this.isStopped = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AlgoTradeWrapper(Control parent, AlgoTradeProgramType programType, string assemblyFile)
        {
            this.dictRunningThread = new Dictionary<int, Thread>();
            this.InitHandle = new AutoResetEvent(false);
            this.parent = parent;
            this.AlgoTradeRunMode = programType;
            byte[] assemblyFileData = this.LoadAssemblyFile(assemblyFile);
            Assembly assembly = Assembly.Load(assemblyFileData);
            this.AlgoTradeType = assembly.GetTypes().First(t => t.IsSubclassOf(typeof(Program)));
            var methods = AlgoTradeType.GetMethods();
            // Finds an OnCalculate declared directly on the wrapped type whose base definition is
            // a different method, meaning it is an override; any match turns on the custom
            // indicator.
            var algoTradeMethods = methods.Where(m => m.DeclaringType == this.AlgoTradeType && m.Name.Equals("OnCalculate") && !m.Equals(m.GetBaseDefinition()));
            // Overridable factory, so a subclass can supply another function object for each mode.
            AlgoTradeBaseFunction fun = this.GetAlgoTradeFunction(programType);
            fun.IsApplyCustomIndicator(algoTradeMethods.Count() > 0);
            // The indicator object is only built and registered when the host control implements
            // IFXTAStudyExecutor.
            if (fun.bApplyCustomIndicator && parent is IFXTAStudyExecutor)
            {
                fun.CustomIndicator = new FXTAStudyCustom((IFXTAStudyExecutor)parent);
                fun.CustomIndicator.SetShortName("");
                ((IFXTAStudyExecutor)parent).SetCustomIndicator(fun.CustomIndicator);
            }

            this.iGalvoFenFunction = fun;
            this.iGalvoFenFunction.SetAlgoTradeMode(programType);
            // AlgoName is the assembly's simple name here, and the class name in the Type-based
            // constructor.
            this.iGalvoFenFunction.AlgoName = assembly.GetName().Name;
            // Back-reference so the function can reach this wrapper.
            this.iGalvoFenFunction.Wrapper = this;
            // Activator picks a constructor that accepts the function object; the program type
            // must have one.
            this.AlgoTradeProgram = (Program)Activator.CreateInstance(this.AlgoTradeType, fun);
            // -1 marks Period and Point as not yet set by the caller.
            this.Period = -1;
            this.Point = -1;
            this.isStopped = true;
        }
        /// <summary>
        /// Same setup as the file-based constructor, for a type that is already loaded, so no file
        /// is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AlgoTradeWrapper(Control parent, AlgoTradeProgramType programType, Type classType)
        {
            this.dictRunningThread = new Dictionary<int, Thread>();
            this.InitHandle = new AutoResetEvent(false);
            this.parent = parent;
            this.AlgoTradeRunMode = programType;
            AlgoTradeType = classType;
            var methods = AlgoTradeType.GetMethods();
            var algoTradeMethods = methods.Where(m => m.DeclaringType == this.AlgoTradeType && m.Name.Equals("OnCalculate") && !m.Equals(m.GetBaseDefinition()));
            AlgoTradeBaseFunction fun = this.GetAlgoTradeFunction(programType);
            fun.IsApplyCustomIndicator(algoTradeMethods.Count() > 0);

            if (fun.bApplyCustomIndicator && parent is IFXTAStudyExecutor)
            {
                fun.CustomIndicator = new FXTAStudyCustom((IFXTAStudyExecutor)parent);
                fun.CustomIndicator.SetShortName("");
                ((IFXTAStudyExecutor)parent).SetCustomIndicator(fun.CustomIndicator);
            }

            this.iGalvoFenFunction = fun;
            this.iGalvoFenFunction.SetAlgoTradeMode(programType);
            this.iGalvoFenFunction.AlgoName = classType.Name;
            this.iGalvoFenFunction.Wrapper = this;
            this.AlgoTradeProgram = (Program)Activator.CreateInstance(classType, fun);
            this.Period = -1;
            this.Point = -1;
            this.isStopped = true;
        }

        /// <summary>
        /// Returns null after logging when the read fails; a missing file gets its own message
        /// naming the path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected byte[] LoadAssemblyFile(string assemblyFile)
        {
            byte[] assemblyFileData = null;
            try
            {
                assemblyFileData = File.ReadAllBytes(assemblyFile);
            }
            catch (FileNotFoundException)
            {
                this.OnLogMessage("File not Found: " + assemblyFile);
            }
            catch (Exception)
            {
                this.OnLogMessage("Load File Failed");
            }
            return assemblyFileData;
        }
        #endregion

        /// <summary>
        /// Each newer quote queues one Start/OnTick run. Example: quotes stamped 100, 100, 105
        /// arrive while idle; 100 runs and is stored, the second 100 is dropped as not newer, and
        /// 105 runs only if the first run has already cleared bWithPriceRunning, otherwise it is
        /// dropped and 100 stays stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PriceUpdated(AlgoTradeHelper.EADataUpdateEventArgs e1)
        {
            if (this.AlgoTradeRunMode != AlgoTradeProgramType.RUN_WITH_PRICE
                && this.AlgoTradeRunMode != AlgoTradeProgramType.RUN_WITH_CHART)
                return;

            if (this.isStopped)
                return;

            if (e1.QuoteData.timestamp <= this.LastProcessedQuoteTime
                || this.bWithPriceRunning)
                return;

            // Stored before queuing so the same quote cannot start a second run.
            this.LastProcessedQuoteTime = e1.QuoteData.timestamp;

            this.ExecuteRunWith();
        }

        /// <summary>
        /// Back tests never get timer runs; otherwise OnTimer is queued only when no run is
        /// pending, and a tick that comes while busy is skipped, not deferred.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecuteOnTimer()
        {
            if (this.AlgoTradeRunMode != AlgoTradeProgramType.BACKTEST)
            {
                if (!this.bWithPriceRunning)
                {
                    this.bWithPriceRunning = true;
                    WaitCallback wc = this.ExecuteTimer;
                    ThreadPool.QueueUserWorkItem(wc);
                }
            }
        }

        /// <summary>
        /// Unlike ExecuteOnTimer it does not test bWithPriceRunning first; PriceUpdated tests it
        /// before calling, and ExecuteInitAndStart calls it right after a successful Init.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecuteRunWith()
        {
            this.bWithPriceRunning = true;
            // Protected Platform from Blocking while quoteSocket in Action
            WaitCallback wc = this.ExecuteStart;
            ThreadPool.QueueUserWorkItem(wc);
        }

        /// <summary>
        /// The base returns null, which GetInputParameters treats as a cancelled prompt, so
        /// Initialize returns false unless a subclass returns edited values keyed by field name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual IDictionary<string, Program.MValue> PromptForEditInputParameter(
            IDictionary<FieldInfo, Program.MValue> dictionary)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual AlgoTradeBaseFunction GetAlgoTradeFunction(AlgoTradeProgramType programType)
        {
            // The base ignores programType and always returns a live-trade function.
            return new AlgoTrade.LiveTrade.AlgoTradeFunction();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetEditedInputParameters(IDictionary<FieldInfo, Program.MValue> defaultValues,
            IDictionary<string, Program.MValue> returnValues)
        {
            // Applies the edits to the wrapper's own program instance.
            this.SetEditedInputParameters(defaultValues, returnValues, this.AlgoTradeProgram);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetEditedInputParameters(IDictionary<FieldInfo, Program.MValue> defaultValues,
            IDictionary<string, Program.MValue> returnValues, Program runningProgram)
        {
            // Each returned name is matched against the field names, and names without a matching
            // field are skipped; matches are written into runningProgram by reflection and listed
            // as name=value pairs in one log line after inputs:. A null or empty result changes
            // nothing and logs nothing.
            if (returnValues != null && returnValues.Count > 0)
            {
                StringBuilder sb = new StringBuilder("inputs:");
                foreach (string retString in returnValues.Keys)
                {
                    foreach (FieldInfo fieldInfo in defaultValues.Keys)
                    {
                        if (fieldInfo.Name == retString)
                        {
                            fieldInfo.SetValue(runningProgram, returnValues[retString]);
                            sb.AppendFormat("{0}={1}; ", fieldInfo.Name, returnValues[retString]);
                            break;
                        }
                    }
                }
                this.OnLogMessage(sb.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool GetInputParameters(IEnumerable<FieldInfo> inputParameters)
        {
            // 1. Prompt For Input Parameters
            IDictionary<FieldInfo, Program.MValue> dictionary =
                inputParameters.ToDictionary(f => f, f => (Program.MValue) f.GetValue(this.AlgoTradeProgram));

            IDictionary<string, Program.MValue> returnValues;

            // Invoke blocks this thread until the UI thread has returned the prompt's result.
            if (this.parent.InvokeRequired)
            {
                returnValues = (IDictionary<string, Program.MValue>) (this.parent.Invoke(
                    (Func<IDictionary<FieldInfo, Program.MValue>, IDictionary<string, Program.MValue>>)
                    this.PromptForEditInputParameter, new object[] {dictionary}));
            }
            else
            {
                returnValues = this.PromptForEditInputParameter(dictionary);
            }

            // An empty but non-null result still counts as accepted, with no fields changed.
            if (returnValues != null)
            {
                this.SetEditedInputParameters(dictionary, returnValues);
                return true;
            }
            else
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool Initialize()
        {
            // Returns false when the prompt is cancelled; this method does not start the program,
            // Execute does.
            bool result = false;
            if (this.AlgoTradeRunMode == AlgoTradeProgramType.BACKTEST)
            {
                this.OnLogMessage(RS.T("Back Test Loaded Successfully"));
            }
            else
                this.OnLogMessage(RS.T("Loaded Successfully"));

            result = true;
            IEnumerable<FieldInfo> inputParameters = this.UserDeclaredInputParameters;

            result = this.GetInputParameters(inputParameters);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Unload()
        {
            // bInitCompleted is cleared on every call, before the isUnloaded test, while
            // everything below happens only on the first call.
            if (this.iGalvoFenFunction.GetType() == typeof(AlgoTrade.LiveTrade.AlgoTradeFunction))
            {
                ((AlgoTrade.LiveTrade.AlgoTradeFunction) this.iGalvoFenFunction).bInitCompleted = false;
            }
            if (this.isUnloaded)
                return;
            this.isUnloaded = true;
            // Deinit is called with reason 0 while running threads are still alive; they are
            // aborted only afterwards.
            this.ExecuteDeinit(0);
            this.iGalvoFenFunction.SetTimer(false, -1L);
            this.isStopped = true;
            //Work like Real Terminal
            lock (this.dictRunningThread)
            {
                // Each other aborted thread removes its own entry in its finally block, which
                // needs this lock and so waits until the loop ends; the dictionary stays unchanged
                // while it is enumerated.
                foreach (Thread t in this.dictRunningThread.Values)
                {
                    try
                    {
                        // Aborting the current thread (a run that unloads itself) raises
                        // ThreadAbortException here; ResetAbort cancels it so the loop and the
                        // finish notification can go on.
                        t.Abort();
                    }
                    catch (ThreadAbortException)
                    {
                        Thread.ResetAbort();
                    }
                }
            }
            this.OnLogMessage("Stopped \"" + this.ToString() + "\"");

            if (this.AlgoTradeDidFinished != null)
            {
                this.AlgoTradeDidFinished(this.lastException == null, this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PromptErrorMessageBoxThreadSafe(string message)
        {
            // BeginInvoke does not block, so a failing worker thread does not wait for the message
            // box to be closed.
            if (this.parent.InvokeRequired)
            {
                this.parent.BeginInvoke(new Action<string>(this.PromptErrorMessageBox), new object[] {message});
            }
            else
            {
                this.PromptErrorMessageBox(message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void PromptErrorMessageBox(string message)
        {
            MessageBox.Show(this.parent, message, "Failed to run Algo", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete]
        public virtual void ExecuteScript()
        {
            this.ExecuteStart(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Execute()
        {
            // Any exception other than an abort is shown to the user, logged and followed by
            // Unload; an abort is swallowed.
            try
            {
                // Point is passed as the maximum bar count, -1 unless the caller set it.
                this.iGalvoFenFunction.SetMaxBars(Point);
                this.ExecuteInitAndStart();
            }
            catch (ThreadAbortException)
            {
                //Ignore error, user operation
            }
            catch (Exception e)
            {
                this.PromptErrorMessageBoxThreadSafe("Failed to run Algo!\n" + e.Message);
                Lanvibex.Logger.Log(EventLogLevel.Error, "Failed to run Algo!\n" + e.Message, e);
                this.Unload();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecuteInitAndStart()
        {
            // Price and chart modes need SelectedProductParam and request chart data before Init
            // runs.
            if (this.AlgoTradeRunMode == AlgoTradeProgramType.RUN_WITH_PRICE || this.AlgoTradeRunMode == AlgoTradeProgramType.RUN_WITH_CHART)
            {
                this.AlgoTradeProgram.SelectedProductDesc = this.SelectedProductParam.sQSDescription;
                this.StartChartRequest();
            }
            // A nonzero Init result stops the start: Unload runs Deinit and raises
            // AlgoTradeDidFinished before the failure code is logged.
            int returnCode = this.AlgoTradeProgram.Init();
            if (returnCode != 0)
            {
                this.Unload();
                this.OnLogMessage("initialization failed (" + returnCode + ")");
                return;
            }
            // Indicator checks run after Init so that the window type and index buffers Init sets
            // are seen.
            if (this.iGalvoFenFunction.bApplyCustomIndicator)
            {
                // Falls back to the chart window when the program chose no window type.
                if (!this.AlgoTradeProgram.bSetWindowType)
                {
                    this.AlgoTradeProgram.indicator_chart_window = true;
                    this.OnLogMessage("no indicator window property is defined, indicator_chart_window is applied.");
                }
                if (!this.iGalvoFenFunction.IsSetAllIndexBuffers())
                {
                    this.OnLogMessage("indicator buffers amount is less than needed.");
                }
                this.iGalvoFenFunction.HookedForm.AddCustomIndicator(this.iGalvoFenFunction.CustomIndicator);
            }
            // bInitCompleted is set only in chart mode with the live-trade function; Unload clears
            // it.
            if (this.AlgoTradeRunMode == AlgoTradeProgramType.RUN_WITH_CHART)
            {
                if (this.iGalvoFenFunction.GetType() == typeof(AlgoTrade.LiveTrade.AlgoTradeFunction))
                {
                    ((AlgoTrade.LiveTrade.AlgoTradeFunction) this.iGalvoFenFunction).bInitCompleted = true;
                }
            }
            this.OnLogMessage("initialized");
            // Cleared only now, so quotes and timer ticks arriving earlier are ignored.
            this.isStopped = false;
            if (this.AlgoTradeRunMode == AlgoTradeProgramType.RUN_WITH_PRICE || this.AlgoTradeRunMode == AlgoTradeProgramType.RUN_WITH_CHART)
            {
                this.ExecuteRunWith();
            }
            else
            {
                // Script and back-test modes run through ExecuteStart once on the calling thread,
                // with OnTick too unless in SCRIPT mode, then unload at once.
                this.ExecuteScript();
                this.Unload();
            }
        }

        /// <summary>
        /// Casts to the live-trade function, so price and chart modes need GetAlgoTradeFunction to
        /// return that type or a subclass; InitHandle is signalled after the request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartChartRequest()
        {
            ((AlgoTrade.LiveTrade.AlgoTradeFunction)this.iGalvoFenFunction).requestChartDataBySymbolAndInterval(this.PriceSymbol, this.Period);
            this.InitHandle.Set();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecuteStart(object stateInfo)
        {
            // Shared body of every Start run, on a pool thread or the caller's; failures are
            // logged with stack trace, kept in lastException and end the program through Unload
            // and Dispose.
            if (this.isStopped)
                return;
            // Threads are keyed by their hash code so Unload can abort them; the entry is removed
            // in finally, and every access to the dictionary takes its lock.
            lock (this.dictRunningThread)
                this.dictRunningThread[Thread.CurrentThread.GetHashCode()] = Thread.CurrentThread;
            this.lastException = null;
            try
            {
                // Chart mode skips reloading cached quotes; the other modes reload them before
                // each Start.
                if (AlgoTradeRunMode != AlgoTradeProgramType.RUN_WITH_CHART)
                {
                    this.iGalvoFenFunction.ReloadCachedQuote();
                }
                // Start time is taken from the server clock on every run.
                this.iGalvoFenFunction.AlgoStartTime = FEModule.FEControlManager.CurrentServerTime;
                this.AlgoTradeProgram.Start();
                if (AlgoTradeRunMode != AlgoTradeProgramType.SCRIPT)
                    this.AlgoTradeProgram.OnTick();
            }
            catch (ThreadAbortException)
            {
                //Ignore error, user operation
                // Might be called by User Operation
                this.Unload();
                this.Dispose();
            }
            catch (Exception e)
            {
                this.OnLogMessage(e.Message);
                this.OnLogMessage(e.StackTrace);
                this.lastException = e;
                this.Unload();
                this.Dispose();
            }
            finally
            {
                lock (this.dictRunningThread)
                    this.dictRunningThread.Remove(Thread.CurrentThread.GetHashCode());
                // Clearing the flag in finally lets the next quote or tick queue a new run, even
                // after a failure.
                this.bWithPriceRunning = false;
            }
        }

        /// <summary>
        /// Logs the reason code and returns Deinit's result; Unload passes 0 and ignores the
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int ExecuteDeinit(int reason)
        {
            this.OnLogMessage("uninit reason " + reason);

            return this.AlgoTradeProgram.Deinit();
        }

        /// <summary>
        /// Same thread registration and error handling as ExecuteStart, but calls only OnTimer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ExecuteTimer(object stateInfo)
        {
            if (this.isStopped)
                return;

            lock (this.dictRunningThread)
                this.dictRunningThread[Thread.CurrentThread.GetHashCode()] = Thread.CurrentThread;
            this.lastException = null;
            try
            {
                this.AlgoTradeProgram.OnTimer();
            }
            catch (ThreadAbortException)
            {
                //Ignore error, user operation
                // Might be called by User Operation
                this.Unload();
                this.Dispose();
            }
            catch (Exception e)
            {
                this.OnLogMessage(e.Message);
                this.OnLogMessage(e.StackTrace);
                this.lastException = e;
                this.Unload();
                this.Dispose();
            }
            finally
            {
                lock (this.dictRunningThread)
                    this.dictRunningThread.Remove(Thread.CurrentThread.GetHashCode());
                this.bWithPriceRunning = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnLogMessage(LogMessageEventArgs e)
        {
            // Copying the delegate to a local means an unsubscribe on another thread between the
            // test and the call cannot leave a null to invoke.
            EventHandler<LogMessageEventArgs> handler = this.WrapperLogMessage;
            if (handler != null)
                handler(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnLogMessage(string message)
        {
            this.OnLogMessage(new LogMessageEventArgs(message));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return "AlgoTrade Program [" + this.AlgoTradeType.Name + "] [Copyright = " + AlgoTradeProgram.Copyright +
                   ", Link = " + AlgoTradeProgram.Link + "]";
        }

        /// <summary>
        /// Only logs a removal message; besides explicit calls it is reached from the error paths
        /// of ExecuteStart and ExecuteTimer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing happens.
            if (disposing)
            {
                if (AlgoTradeRunMode == AlgoTradeProgramType.BACKTEST)
                {
                    this.OnLogMessage(RS.T("Back Test Removed"));
                }
                else
                {
                    this.OnLogMessage(RS.T("Removed"));
                }
            }
        }
    }
}
