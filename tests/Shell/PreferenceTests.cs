using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.MideNia.Chart;
using Lanvibex.MideNia.Login;
using Lanvibex.MideNia.Main;
using Lanvibex.MideNia.Quote;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Preference;
using Xunit;

namespace Lanvibex.Tests.Shell
{
    public class PreferenceTests
    {
        public PreferenceTests()
        {
            // xUnit builds a new instance for each test, so every test saves to the temp file
            // rather than the default path.
            FEPreferenceManager.PrefFilePath = Path.Combine(Path.GetTempPath(), "lanvibex-test.pref");
        }

        [Fact]
        public void WindowPreferences_AreSavedToTheFile_AndLoadedBackWithTheirTypes()
        {
            FEPreferenceManager manager = FEPreferenceManager.Instance;
            var chartItem = new FXMenuItem(FXMenuItemKey.ViewChart, null, "Chart", "Chart", typeof(FXChartPref));
            // With id "2" the panel is keyed as the menu item's number plus "_2", as read back
            // below.
            var chart = (FXChartPref)manager.GetAndCreatePanelPreferences(chartItem, true, "2");
            chart.MarketCode = "5";
            chart.ChartHeight = new[] { 70f, 30f };
            // Asking again with the same item and id returns the same object, not a new one.
            Assert.Same(chart, manager.GetAndCreatePanelPreferences(chartItem, true, "2"));
            var quoteItem = new FXMenuItem(FXMenuItemKey.ViewAdvQuote, null, "Advanced Quote", "Advanced Quote", typeof(FXAdvancedQuoteGroupPref));
            // Without an id the key is just the item's number.
            var quotes = (FXAdvancedQuoteGroupPref)manager.GetAndCreatePanelPreferences(quoteItem, false, null);
            quotes.AdvQuoteList = new List<string> { "EUR/USD", "USD/JPY" };
            quotes.ShowConfirm = false;
            FEPreferenceManager.MainPreference().IsShowToolbar = false;
            // One save writes every panel created so far, including the main window's preferences.
            manager.SavePreferencesToFile();

            // A new manager, so every value checked below comes from the file alone.
            var loaded = new FEPreferenceManager();
            loaded.LoadPreferencesFromFile();
            var chart2 = Assert.IsType<FXChartPref>(loaded.GetPanelPreferences((int)FXMenuItemKey.ViewChart + "_2", false));
            Assert.Equal("5", chart2.MarketCode);
            Assert.Equal(new[] { 70f, 30f }, chart2.ChartHeight);
            var quotes2 = Assert.IsType<FXAdvancedQuoteGroupPref>(loaded.GetPanelPreferences(((int)FXMenuItemKey.ViewAdvQuote).ToString(), false));
            Assert.Equal(new[] { "EUR/USD", "USD/JPY" }, quotes2.AdvQuoteList);
            Assert.False(quotes2.ShowConfirm);
            // The main window's preferences come back under key "36" with their own type.
            Assert.False(Assert.IsType<FXMainWindowPref>(loaded.GetPanelPreferences("36", false)).IsShowToolbar);
            // A panel never created is not in the file.
            Assert.Null(loaded.GetPanelPreferences(((int)FXMenuItemKey.ViewNews).ToString(), false));
        }

        [Fact]
        public void MainWindowFont_IsKeptPerClient_AndFallsBackToTheLastLogin()
        {
            // A null string starts with no stored values.
            var main = new FXMainWindowPref(null);
            main.RecordDefaultFontPref(new Font(FontFamily.GenericSansSerif, 9.75f, FontStyle.Bold | FontStyle.Italic));
            Font font = main.LoadDefaultFont();
            Assert.Equal(9.75f, font.Size);
            Assert.Equal(FontStyle.Bold | FontStyle.Italic, font.Style);
            // The recorded font is kept under a single client key.
            Assert.Single(main.GetPreferenceKeyValueIgnoreClient("Font"));

            // Nothing stored for the current client: the font of the client who logged in last.
            var other = new FXMainWindowPref("C7%@%Font%=%" + FontFamily.GenericSerif.Name + ",12,2%;%");
            // Makes C7 the last client to log in, which LoadDefaultFont falls back to.
            FEPreferenceManager.Instance.SetPanelPreferences(((int)FXMenuItemKey.ConnectionLogin).ToString(), new FXLoginPref(null) { LoginID = "C7" });
            font = other.LoadDefaultFont();
            Assert.Equal(12f, font.Size);
            Assert.Equal(FontStyle.Italic, font.Style);
            Assert.Equal(1, other.GetPreferenceKeyValueIgnoreClient("Font").Count);
            Assert.Equal("C7", other.GetPreferenceKeyValueIgnoreClient("Font").Keys.Single());
        }

        [Fact]
        public void AlgoTradeInputValues_AreStoredBesideTheProgram_OneAlgoALine()
        {
            // The file sits beside the executable, not in the preference path, and is removed in
            // finally.
            string file = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "AlgoTradeParamPref.pref");
            try
            {
                var pref = new AlgoTradeParamPref("MovingAverage", new Dictionary<string, string> { { "Lots", "0.5" }, { "Period", "14" } });
                AlgoTradeParamPrefManager.Instance.SetAlgoTradeParam(pref);
                // A second set for the same algo replaces the first, so one line holds Lots 1 and
                // Period 20.
                AlgoTradeParamPrefManager.Instance.SetAlgoTradeParam(new AlgoTradeParamPref("MovingAverage", new Dictionary<string, string> { { "Lots", "1" }, { "Period", "20" } }));

                // Each line starts with the algo name and "%:%".
                string line = File.ReadAllLines(file).Single(l => l.StartsWith("MovingAverage%:%"));
                var read = new AlgoTradeParamPref(line);
                Assert.Equal("1", read.AlgoTradeParam["Lots"]);
                Assert.Equal("20", read.AlgoTradeParam["Period"]);
                Assert.Equal("20", AlgoTradeParamPrefManager.Instance.GetAlgoTradeParam("MovingAverage").AlgoTradeParam["Period"]);
                // An algo never stored gives null.
                Assert.Null(AlgoTradeParamPrefManager.Instance.GetAlgoTradeParam("Other"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
