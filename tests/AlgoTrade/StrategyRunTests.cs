/*
 * Runs strategies, indicators and compiled strategy files through a Runner built on
 * AlgoTradeWrapper, after StandInSession logs in. The strategies report back through global
 * variables. These are read and cleared through one static host, since every host shares them.
 * Each test logs in, sets the product with RunOn where it needs one, and runs Execute, often on a
 * worker thread. It then polls StandInSession.WaitFor until the globals, orders or signals it
 * expects appear, and finally unloads and logs out. Some tests compile C# source at run time with
 * CSharpCodeProvider and load the result as a strategy file or as a custom indicator library.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlgoTrade;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.Interface;
using AlgoTrade.LiveTrade;
using belriNo;
using belriNo.Abstractmodel;
using pelraTro.Study;
using zalviVo;
using Lanvibex.Tests.Engine;
using Microsoft.CSharp;
using velveVan.FEModule;
using Xunit;
using static AlgoTrade.Helper.AlgoTradeHelper;
using static AlgoTrade.Program;
using Wrapper = AlgoTrade.AlgoTradeWrapper.AlgoTradeWrapper;

namespace Lanvibex.Tests.AlgoTrade
{
    /// <summary>
    /// Strategies loaded and run by AlgoTradeWrapper on the live host, logged in to the stand-in
    /// server. They report through global variables, which every host shares.
    /// </summary>
    public class StrategyRunTests : IClassFixture<StandInSession>, IDisposable
    {
        /// <summary>
        /// One StandInSession is shared by all tests in the class through IClassFixture. Each test
        /// logs it in and out itself.
        /// </summary>
        private readonly StandInSession session;
        /// <summary>
        /// This host runs no strategy. It only reads and clears globals, which works because
        /// globals are shared with the hosts that run the strategies.
        /// </summary>
        private static readonly AlgoTradeFunction Globals = new AlgoTradeFunction();

        public StrategyRunTests(StandInSession session)
        {
            this.session = session;
            // The strategies' parent controls would otherwise install a WinForms context that no
            // message loop serves, and the awaits after them would never resume.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // xUnit builds a new instance for each test, so every test starts with no globals. An
            // unset global reads as 0, which the script test relies on for "tick".
            Globals.RemoveAllGlobalVars(null);
        }

        public void Dispose()
        {
            WindowsFormsSynchronizationContext.AutoInstall = true;
        }

        public class RecordingStrategy : Program
        {
            /// <summary>
            /// Runner's PromptForEditInputParameter returns the values unchanged, so Lots stays 1,
            /// and Init stores that 1 under "init".
            /// </summary>
            [InputParameter] public MDouble Lots = 1;

            public RecordingStrategy(IAlgoTradeFunction function) : base(function) { }

            /// <summary>
            /// SetTimer makes the host call OnTimer, which counts into "timer". After a script
            /// finishes, the timer duration is back to 0.
            /// </summary>
            public override int Init() { SetGlobalVar("init", Lots); SetTimer(true, 100); return 0; }
            public override int Start() { Count("start"); return 0; }
            public override int OnTimer() { Count("timer"); return 0; }
            public override int Deinit() { SetGlobalVar("deinit", 1); return 0; }

            public override int OnTick()
            {
                // Only the first tick submits an order, and its return value is kept under
                // "ticket". It is the engine's ticket in auto mode and 1 in manual mode.
                if (Count("tick") == 1)
                    SetGlobalVar("ticket", SubmitOpenOrder(null, 0, Lots, 0, 3, 0, 0));
                return 0;
            }

            private int Count(string name)
            {
                // Each call reads, increments and writes back one global, and returns the new
                // count. So the first call on a fresh name returns 1.
                MDouble count = GetGlobalVar(name) + 1;
                SetGlobalVar(name, count);
                return (int)(double)count;
            }
        }

        /// <summary>
        /// Joins the live host the way the platform's own wrapper does: trade mode, product and
        /// chart come from the launch settings, and the input parameters are taken as they are.
        /// </summary>
        class Runner : Wrapper
        {
            public readonly List<FXConsolidateOrderModel> Signals = new List<FXConsolidateOrderModel>();
            /// <summary>
            /// Finished stays null until AlgoTradeDidFinished fires, and then it holds the success
            /// flag.
            /// </summary>
            public bool? Finished;

            /// <summary>
            /// A new Control is used when no parent is given, and Hook runs after the base
            /// constructor, which is when Host is in place.
            /// </summary>
            public Runner(AlgoTradeProgramType mode, Type type, Control parent = null) : base(parent ?? new Control(), mode, type) { Hook(); }
            public Runner(AlgoTradeProgramType mode, string file) : base(new Control(), mode, file) { Hook(); }

            void Hook()
            {
                AlgoTradeDidFinished += (success, wrapper) => Finished = success;
                Host.AlgoTradeSignalDidChanged += list => Signals.AddRange(list);
                // The parent is passed on only if it implements IAlgoTradeHookedForm, as ChartHost
                // does. Otherwise null is passed.
                Host.SetAlgoTradeHookedForm(parent as IAlgoTradeHookedForm);
            }

            public AlgoTradeFunction Host => (AlgoTradeFunction)iGalvoFenFunction;
            public global::AlgoTrade.Program Strategy => AlgoTradeProgram;

            /// <summary>
            /// Tests call this before Initialize and Execute. It sets trade mode, product and chart
            /// details on the host, and the same product, period and point on the wrapper.
            /// </summary>
            public void RunOn(string product, int tradeMode)
            {
                FXClientProductParam param = FEModule.FEControlManager.GetProductParam(FEModule.User.sUserCode, product);
                Host.TradeMode = tradeMode;
                Host.SetSelectedProduct(param);
                Host.SetChartDetails(50, 1);
                SelectedProductParam = param;
                Period = 1;
                Point = 50;
            }

            public override void Unload()
            {
                base.Unload();
                // Only market and basic programs also drop the product chart subscription after
                // the base unload.
                if (AlgoTradeRunMode == AlgoTradeProgramType.MarketProgram || AlgoTradeRunMode == AlgoTradeProgramType.BasicProgram)
                    Host.requireProductChartUnsubsciptionByEA();
            }

            protected override IDictionary<string, MValue> PromptForEditInputParameter(IDictionary<FieldInfo, MValue> dictionary)
            {
                // Replaces the interactive prompt: each input field's name is mapped to its
                // current value as it is.
                return dictionary.ToDictionary(p => p.Key.Name, p => p.Value);
            }
        }

        public class DoublingIndicator : global::AlgoTrade.Program
        {
            public MDouble[] Doubled;

            public DoublingIndicator(IAlgoTradeFunction function) : base(function) { }

            /// <summary>
            /// indicator_buffers = 1 declares one buffer, and SetIndexBuffer(0, out Doubled) makes
            /// the host supply the array that becomes buffer 0.
            /// </summary>
            public override int Init() { indicator_buffers = 1; SetIndexBuffer(0, out Doubled); return 0; }

            public override int OnCalculate(MInt rates_total, MInt prev_calculated, MDateTime[] time, MDouble[] open, MDouble[] high, MDouble[] low, MDouble[] close, MDouble[] volume)
            {
                // Index 0 is the newest bar, since the test matches Doubled[0] with the last
                // RawData close. Leaving index rates_total - 1 unset therefore blanks the oldest
                // bar, which is why the description at position 0 is empty and the one at bars - 1
                // is not.
                for (int i = 0; i < rates_total - 1; i++) // the oldest bar is left unset
                    Doubled[i] = close[i] * 2;
                SetGlobalVar("calculated", rates_total);
                return rates_total;
            }
        }

        /// <summary>The chart form a custom indicator is drawn on.</summary>
        class ChartHost : Control, IFXTAStudyExecutor, IAlgoTradeHookedForm
        {
            /// <summary>
            /// These fields are volatile because the host sets them from its run threads while the
            /// test thread polls Updated.
            /// </summary>
            public volatile FXTAStudyCustom Study, Updated;
            public void SetCustomIndicator(FXTAStudyCustom study) { Study = study; }
            public readonly FXChart Chart = new FXChart();
            /// <summary>
            /// Attaches the study to this control's FXChart with the parameters the study itself
            /// requires, then adds it to the chart.
            /// </summary>
            public void AddCustomIndicator(FXTAStudyCustom study) { study.SetChart(Chart); study.SetParameter(study.RequiredParameter()); study.AddToChart(); }
            public void UpdateStudySeries(FXTAStudyCustom study) { Updated = study; }
        }

        static double Global(string name) => (double)Globals.GetGlobalVar(name);

        [Fact]
        public async Task AScript_RunsInitStartAndDeinitOnce()
        {
            await session.Login();
            try
            {
                var run = new Runner(AlgoTradeProgramType.SCRIPT, typeof(RecordingStrategy));
                Assert.True(run.Initialize());
                // In script mode Execute returns only after Deinit, so Finished and the globals
                // can be checked right away. Tick stays 0 because a script gets no ticks.
                run.Execute();

                Assert.True(run.Finished);
                Assert.Equal(1, Global("init"));
                Assert.Equal(1, Global("start"));
                Assert.Equal(0, Global("tick"));
                Assert.Equal(1, Global("deinit"));
                Assert.Equal(0, run.Host.GetTimerDuration());
            }
            finally
            {
                await session.Logout();
            }
        }

        [Fact]
        public async Task ACompiledStrategyFile_IsLoadedAndRun()
        {
            string source = "using AlgoTrade; using AlgoTrade.Interface;\n" +
                "public class Compiled : Program {\n" +
                "  public Compiled(IAlgoTradeFunction f) : base(f) { }\n" +
                "  public override int Start() { SetGlobalVar(\"compiled\", ConvertStrToDouble(\"2.5\")); return 0; }\n" +
                "}\n";
            // A unique name in the temp folder keeps parallel or repeated runs from clashing over
            // the compiled file.
            string file = Path.Combine(Path.GetTempPath(), "algo-" + Guid.NewGuid().ToString("N") + ".ale");
            // References the framework assemblies and the AlgoTrade assembly that defines Program,
            // which the source derives from.
            var options = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll", typeof(Program).Assembly.Location }, file);
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>()));

            await session.Login();
            try
            {
                // The file constructor loads the compiled Compiled type. Execute is called with no
                // Initialize first, and Start still sets the global.
                var run = new Runner(AlgoTradeProgramType.SCRIPT, file);
                run.Execute();
                Assert.True(run.Finished);
                Assert.Equal(2.5, Global("compiled"));
            }
            finally
            {
                await session.Logout();
                File.Delete(file);
            }
        }

        [Fact]
        public async Task ACustomIndicatorLibrary_IsLoadedOnceThoughCalledOnEachTick()
        {
            // GetStudyCustom is called with the name "CountedIndicator", and the library is placed
            // in the AlgoTrade folder beside the executable.
            string dir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "AlgoTrade");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "CountedIndicator.dll");
            string source = "using AlgoTrade; using AlgoTrade.Interface;\n" +
                "public class CountedAlgoTrade : Program { public CountedAlgoTrade(IAlgoTradeFunction f) : base(f) { } public override int Start() { return 0; } }\n";
            var options = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll", typeof(Program).Assembly.Location }, file);
            Assert.False(new CSharpCodeProvider().CompileAssemblyFromSource(options, source).Errors.HasErrors);

            await session.Login();
            var host = new AlgoTradeFunction();
            try
            {
                host.SetSelectedProduct(FEModule.FEControlManager.GetProductParam(FEModule.User.sUserCode, "EURUSD"));
                host.SetChartDetails(50, 1);
                for (int i = 0; i < 3; i++)
                    await Task.Run(() => host.GetStudyCustom("EURUSD", 1, "CountedIndicator", 0, 0));
                // Three calls from worker threads must leave exactly one loaded assembly with that
                // name.
                Assert.Equal(1, AppDomain.CurrentDomain.GetAssemblies().Count(a => a.GetName().Name == "CountedIndicator"));
            }
            finally
            {
                // Drops the product chart subscription that the study calls set up on this host.
                host.requireProductChartUnsubsciptionByEA();
                await session.Logout();
                File.Delete(file);
            }
        }

        [Fact]
        public async Task AStrategyWithPrices_TicksPerQuote_AndPlacesAnOrderThroughTheEngine()
        {
            await session.Login();
            var run = new Runner(AlgoTradeProgramType.RUN_WITH_PRICE, typeof(RecordingStrategy));
            try
            {
                run.RunOn("EURUSD", 1);
                Assert.True(run.Initialize());
                await Task.Run(() => run.Execute());
                // WaitFor polls until the first tick has counted and submitted, and "ticket" is no
                // longer 0.
                Assert.True(await StandInSession.WaitFor(() => Global("tick") == 1 && Global("ticket") != 0));
                int ticket = (int)Global("ticket");
                Assert.True(ticket > 0);
                Assert.True(await StandInSession.WaitFor(() => FEModule.FEControlManager.OpenOrderFXList.Any(o => o.nOrder == ticket)));

                var quote = FEModule.TradeManager.LatestQuoteMap["EURUSD"];
                // Feeding the latest quote in again causes a second tick. Count sees 2, so no
                // second order is sent.
                run.PriceUpdated(new EADataUpdateEventArgs(quote, null, null, null));
                Assert.True(await StandInSession.WaitFor(() => Global("tick") == 2));
                Assert.True(await StandInSession.WaitFor(() => Global("timer") >= 1));

                // The order must be selected before the GetOrder calls report its ticket, type 0
                // and product.
                Assert.True(run.Host.SelectOrder(ticket, 1, null));
                Assert.Equal(ticket, (int)run.Host.GetOrderTicket());
                Assert.Equal(0, (int)run.Host.GetOrderType());
                Assert.Equal("EURUSD", (string)run.Host.GetOrderProductDesc());
                Assert.True(run.Strategy.SubmitCloseOrder(ticket, 1, run.Strategy.Bid, 3));
                Assert.True(await StandInSession.WaitFor(() => FEModule.FEControlManager.OpenOrderFXList.All(o => o.nOrder != ticket)));
            }
            finally
            {
                run.Unload();
                await session.Logout();
            }
            // These are checked after the finally block, so they confirm that Unload ran Deinit
            // and raised AlgoTradeDidFinished.
            Assert.Equal(1, Global("deinit"));
            Assert.True(run.Finished);
        }

        [Fact]
        public async Task ACustomIndicator_FillsItsIndexBufferInOnCalculate()
        {
            await session.Login();
            var chart = new ChartHost();
            // With ChartHost as the parent, the host reaches it both as the hooked form and as the
            // study executor, so the indicator draws on its FXChart.
            var run = new Runner(AlgoTradeProgramType.RUN_WITH_CHART, typeof(DoublingIndicator), chart);
            try
            {
                run.RunOn("EURUSD", 1);
                await Task.Run(() => run.Execute());
                Assert.True(await StandInSession.WaitFor(() => chart.Updated != null));
                run.Unload();
                // The study passed to SetCustomIndicator is the same object later passed to
                // UpdateStudySeries.
                Assert.Same(chart.Study, chart.Updated);
                int bars = (int)Global("calculated");
                var indicator = (DoublingIndicator)run.Strategy;
                Assert.Equal(bars, indicator.Doubled.Length);
                Assert.Equal(bars, chart.Updated.RawData.Count);
                Assert.Equal(2 * chart.Updated.RawData.Last().Close.Value, (double)indicator.Doubled[0], 5);
                chart.Updated.ComputeAll();
                Assert.Equal("", chart.Updated.GetDataDescriptionAt(0)[1].Text);
                Assert.NotEqual("", chart.Updated.GetDataDescriptionAt(bars - 1)[1].Text);
                // Drawn on the price chart, it sets no bound of its own on the price axis.
                Assert.Equal(double.MaxValue, chart.Chart.GetMainChartDetail().GetCustomMinYAxis());
            }
            finally
            {
                run.Unload();
                await session.Logout();
            }
        }

        [Fact]
        public async Task InManualTradeMode_AnOrderBecomesASignalToConfirm()
        {
            await session.Login();
            var run = new Runner(AlgoTradeProgramType.RUN_WITH_PRICE, typeof(RecordingStrategy));
            try
            {
                // In MANUAL mode the order is not sent to the engine. It is raised as one
                // MarketOpen signal, and SubmitOpenOrder returns 1, which the strategy stores as
                // its ticket.
                run.RunOn("EURUSD", TradeModeConstants.MANUAL);
                await Task.Run(() => run.Execute());
                Assert.True(await StandInSession.WaitFor(() => run.Signals.Count == 1));
                var signal = (FXSignalConsolidateOrderModel)run.Signals[0];
                Assert.Equal(FXSignalConsolidateOrderModel.SignalTradeType.MarketOpen, signal.SignalTradeOrderType);
                Assert.Equal("EURUSD", signal.sProductName);
                Assert.Equal(1, Global("ticket"));
            }
            finally
            {
                run.Unload();
                await session.Logout();
            }
        }
    }
}
