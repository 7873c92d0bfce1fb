using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using pelraTro;
using pelraTro.Data;
using Xunit;
using zalviVo;

namespace Lanvibex.Tests.TA
{
    public class FXTAChartManagerTests
    {
        [Fact]
        public void StudiesAreDrawnOnTheirPaneAndTakenOffAgain()
        {
            // Bars are 60000 apart with every price rising 0.001 per bar.
            List<FXChartData> bars = Enumerable.Range(0, 40)
                .Select(i => (FXChartData)new FXTATempData(i * 60000, 1.1 + i * 0.001, 1.102 + i * 0.001, 1.099 + i * 0.001, 1.101 + i * 0.001))
                .ToList();
            var chart = new FXChart();
            chart.SetDataSource(FXChartConst.MAIN_CHART, "EURUSD", bars, "TimestampDesc", 5, true, 4, Color.Black, "EURUSD", 1, true, false);
            var manager = new FXTAChartManager(chart);

            var sma = manager.GetStudy(FXTAChartConst.FXTAStudy.SMA);
            // The same bar list is passed as both data arguments.
            manager.AddStudyToChart(sma, sma.RequiredParameter(), bars, bars);
            var rsi = manager.GetStudy(FXTAChartConst.FXTAStudy.RSI);
            manager.AddStudyToChart(rsi, rsi.RequiredParameter(), bars, bars);

            // ListStudy keeps the order in which the studies were added.
            Assert.Equal(new[] { sma, rsi }, manager.ListStudy);
            // An overlay goes on the price pane; an oscillator gets the first sub pane.
            Assert.NotNull(chart.GetMainChartDetail().GetSeriesByIdentifier(sma.SeriesIdentifier));
            Assert.NotNull(chart.GetSubChart1().GetSeriesByIdentifier(rsi.SeriesIdentifier));

            // Removing one study leaves the other study's series and list entry in place.
            manager.RemoveStudy(sma);
            Assert.Null(chart.GetMainChartDetail().GetSeriesByIdentifier(sma.SeriesIdentifier));
            Assert.Equal(new[] { rsi }, manager.ListStudy);

            manager.RemoveAllStudies();
            Assert.Empty(manager.ListStudy);
            // The emptied oscillator pane leaves the chart with its study.
            Assert.Null(chart.GetSubChart1());
        }
    }
}
