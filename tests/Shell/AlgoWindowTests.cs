using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlgoTrade.AlgoTradeWrapper;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.MideNia.Chart;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Preference;
using Lanvibex.Tests.Engine;
using pelraTro;
using pelraTro.Study;
using velveVan.FEModule;
using Xunit;

namespace Lanvibex.Tests.Shell
{
    /// <summary>
    /// The chart window and the algo builder, logged in to the stand-in server.
    /// </summary>
    public class AlgoWindowTests : IClassFixture<StandInSession>, IDisposable
    {
        private readonly StandInSession session;

        public AlgoWindowTests(StandInSession session)
        {
            this.session = session;
            // The forms would otherwise install a WinForms context that no message loop serves.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // A fresh preference file per test instance keeps a study saved by one test out of
            // another; Dispose deletes it.
            FEPreferenceManager.PrefFilePath = Path.Combine(Path.GetTempPath(), "lanvibex-13-" + Guid.NewGuid().ToString("N") + ".pref");
        }

        public void Dispose()
        {
            File.Delete(FEPreferenceManager.PrefFilePath);
        }

        private class StandInPlatform : Platform
        {
            private readonly string url;
            public StandInPlatform(string url) { this.url = url; }
            /// <summary>
            /// Points the login at the session server's properties.
            /// </summary>
            public override string[] GetServerPropertiesUrls() { return new[] { url }; }
        }

        /// <summary>
        /// Logs in as a program that runs strategies does, through AlgoTradeBridge: the windows
        /// read the program's ServerProperties, which the bridge loads.
        /// </summary>
        private async Task Login()
        {
            Assert.True(await new Lanvibex.AlgoTradeBridge.AlgoTradeBridge().Login(new StandInPlatform(session.Server.PropertiesUrl), "demo", "demo1234", "en"));
        }

        /// <summary>A chart window whose study parameter dialog answers with a 7-bar interval.</summary>
        private class ChartWindow : FXChartForm
        {
            protected override FXTAParameter[] EditParameters(string title, FXTAParameter[] param)
            {
                // Returns the parameters with a 7-bar interval, without showing the dialog.
                param[0].SetInterval(7);
                return param;
            }
        }

        private static bool Pump(Func<bool> condition)
        {
            // Polls every 20 ms, processing window messages between checks so the forms can load;
            // gives up after 30 s.
            for (Stopwatch watch = Stopwatch.StartNew(); !condition(); Thread.Sleep(20))
            {
                Application.DoEvents();
                if (watch.ElapsedMilliseconds > 30000)
                    return false;
            }
            return true;
        }

        /// <summary>Opens the chart window of menu item "ViewChart_5", as the main window does.</summary>
        private static ChartWindow OpenChart(Func<ChartWindow, bool> ready)
        {
            // Both windows get key "5"; the reopened one shows the study the first one saved.
            var chart = new ChartWindow { MultiWindowKey = "5" };
            chart.SetMenuItem(new FXMenuItem(FXMenuItemKey.ViewChart, null, "Chart", "Chart", typeof(FXChartPref)));
            chart.Show();
            Assert.True(Pump(() => ready(chart)));
            return chart;
        }

        [Fact]
        public async Task AChartWindow_AddsAStudy_ShowsItAgainWhenReopened_AndRemovesIt()
        {
            await Login();
            try
            {
                // Waits for chart data before adding a study.
                ChartWindow chart = OpenChart(c => c.Chart.DataSource != null && c.Chart.DataSource.Count > 0);
                FXTAStudy sma = chart.AddStudy(FXTAChartConst.FXTAStudy.SMA);
                Assert.Equal(new[] { sma }, chart.StudyManager.ListStudy);
                Assert.NotNull(chart.Chart.GetMainChartDetail().GetSeriesByIdentifier(sma.SeriesIdentifier));
                // Closing saves the study for the next window with the same key.
                chart.Close();

                ChartWindow again = OpenChart(c => c.StudyManager.ListStudy.Count == 1);
                FXTAStudy restored = again.StudyManager.ListStudy[0];
                Assert.IsType(sma.GetType(), restored);
                // The 7 set by EditParameters survives the save and reload.
                Assert.Equal(7, restored.GetParameter()[0].GetInterval());
                again.RemoveStudy(restored);
                Assert.Empty(again.StudyManager.ListStudy);
                // Removing the study also removes its series from the chart.
                Assert.Null(again.Chart.GetMainChartDetail().GetSeriesByIdentifier(restored.SeriesIdentifier));
                again.Close();
            }
            finally
            {
                await session.Logout();
            }
        }

        [Fact]
        public async Task AStrategyCompiledInTheBuilder_IsLoadedAndRunByTheWrapper_AndBadSourceGivesItsErrors()
        {
            string source = Path.Combine(Path.GetTempPath(), "Compiled13.alg");
            // Lots is 2 and Start stores Lots × 3, so the global variable should read 6.
            File.WriteAllText(source, "using AlgoTrade; using AlgoTrade.Interface;\n" +
                "public class Compiled13 : Program {\n" +
                "  [InputParameter] public MDouble Lots = 2;\n" +
                "  public Compiled13(IAlgoTradeFunction f) : base(f) { }\n" +
                "  public override int Start() { SetGlobalVar(\"compiled13\", Lots * 3); return 0; }\n" +
                "}\n");
            await Login();
            try
            {
                var builder = new FXAlgoBuilderForm();
                builder.Open(source);
                // Compile returns the executable's path, an .ale file in the executable folder, or
                // null when the source has errors.
                string executable = builder.Compile();
                Assert.Equal(Path.Combine(AlgoTradeConst.AlgoTradeExeuctableFolder, "Compiled13.ale"), executable);

                var wrapper = new LanvibexAlgoTradeWrapper(new Control(), AlgoTradeProgramType.SCRIPT, executable);
                Assert.Equal("Compiled13", wrapper.AlgoName);
                Assert.Equal("Lots", wrapper.UserDeclaredInputParameters.Single().Name);
                bool? finished = null;
                wrapper.AlgoTradeDidFinished += (success, w) => finished = success;
                // Execute has finished by the time it returns, since finished is checked straight
                // after.
                wrapper.Execute();
                Assert.True(finished);
                Assert.Equal(6, (double)new global::AlgoTrade.LiveTrade.AlgoTradeFunction().GetGlobalVar("compiled13"));

                // zero is not declared, so the source no longer compiles.
                builder.Source = builder.Source.Replace("return 0;", "return zero;");
                Assert.Null(builder.Compile());
                // The executable sits in a shared folder, so it is deleted here.
                File.Delete(executable);
            }
            finally
            {
                await session.Logout();
                File.Delete(source);
            }
        }

        private class Idle : global::AlgoTrade.Program
        {
            /// <summary>
            /// Idle overrides nothing, so the backtest has no work of its own to do.
            /// </summary>
            public Idle(global::AlgoTrade.Interface.IAlgoTradeFunction f) : base(f) { }
        }

        /// <summary>What the backtest dialog of the executor window hands the wrapper.</summary>
        private class Backtest : LanvibexAlgoTradeBacktestWrapper
        {
            public Backtest(Control parent) : base(parent, AlgoTradeProgramType.BACKTEST, typeof(Idle))
            {
                // The fields the backtest dialog would fill: product, starting balance and the
                // historical data settings.
                cpp = FEModule.FEControlManager.GetProductParam(FEModule.User.sUserCode, "EURUSD");
                initBalance = 10000m;
                historicalTimeInterval = 60;
                historicalPriceType = 3;
                historicalPoints = 30;
            }
        }

        [Fact]
        public async Task ABacktestRunAsTheExecutorWindowRunsIt_TellsTheWindowItFinished()
        {
            await Login();
            var window = new Form();
            try
            {
                // Shown first so the window has a handle for BeginInvoke.
                window.Show();
                var backtest = new Backtest(window);
                // Log messages are posted to the window's thread; only the pump lets them run.
                backtest.LogMessage += (s, e) => window.BeginInvoke(new Action(() => { }));
                bool? finished = null;
                backtest.AlgoTradeDidFinished += (success, w) => finished = success;
                // Execute runs off the test thread, which keeps pumping so the posted log calls
                // and the finish can go through.
                new Thread(backtest.Execute) { IsBackground = true }.Start();
                Assert.True(Pump(() => finished != null), "the backtest did not tell it finished");
                Assert.True(finished);
            }
            finally
            {
                // The backtest opens report windows; they are closed so later tests start without
                // them.
                foreach (Form report in Application.OpenForms.OfType<AlgoTradeReportBrowserInternForm>().ToList())
                    report.Close();
                window.Close();
                await session.Logout();
            }
        }
    }
}
