using System.Collections.Generic;
using System.Linq;
using pelraTro.Data;
using pelraTro.Study;
using Xunit;
using zalviVo;

namespace Lanvibex.Tests.TA
{
    public class StudyComputeTests
    {
        static List<FXChartData> Closes(params double[] closes)
        {
            return closes.Select((c, i) => (FXChartData)new FXTATempData(i, c, c, c, c)).ToList();
        }

        // Bars around the given median, each wider than the last (close = low).
        static List<FXChartData> Medians(params double[] medians)
        {
            return medians.Select((m, i) => (FXChartData)new FXTATempData(i, m, m + i + 1, m - i - 1, m - i - 1)).ToList();
        }

        static void Equal(double?[] expected, List<double?> actual)
        {
            Assert.Equal(expected.Length, actual.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                if (expected[i] == null) Assert.Null(actual[i]);
                else Assert.Equal(expected[i].Value, actual[i].Value, 9);
            }
        }

        [Fact]
        public void SmaAveragesTheWindowAndRecomputesFromStartIndex()
        {
            var bars = Closes(1, 2, 6, 4);
            Equal(new double?[] { null, null, 3, 4 }, FXTAStudySMA.Compute(bars, 3, 0).resultSets[0]);
            // The incremental form leaves the bars before startIdx empty.
            Equal(new double?[] { null, null, null, 4 }, FXTAStudySMA.Compute(bars, 3, 3).resultSets[0]);
            // A missing bar leaves every window holding it empty.
            bars[1] = null;
            Equal(new double?[] { null, null, null, null }, FXTAStudySMA.Compute(bars, 3, 0).resultSets[0]);
        }

        [Fact]
        public void EmaSeedsWithTheFirstCloseAndWeighsTwoOverIntervalPlusOne()
        {
            // interval 3: weight 0.5
            var ema = FXTAStudyEMA.Compute(Closes(1, 2, 3, 4, 5), 3, 0, -1).resultSets[0];
            Equal(new double?[] { 1, 1.5, 2.25, 3.125, 4.0625 }, ema);
        }

        [Fact]
        public void RsiComesFromSmoothedGainsAndLosses()
        {
            // gains 1, 0, 1 and losses 0, 0.5, 0 smoothed with 1/2: up 1, 0.5, 0.75; down 0, 0.25, 0.125
            var rsi = FXTAStudyRSI.Compute(Closes(1, 2, 1.5, 2.5), 2, 0, -1, -1, FXTAStudy.StudyCalculationPrice.CLOSE).resultSets[0];
            Equal(new double?[] { null, null, 100 - 100 / 3.0, 100 - 100 / 7.0 }, rsi);
        }

        [Fact]
        public void MacdIsFastMinusSlowEmaWithSignalAndHistogram()
        {
            // fast EMA(1) = close; slow EMA(3) = 1, 1.5, 2.25, 3.125; signal EMA(3) of the MACD line
            var res = FXTAStudyMACD.Compute(Closes(1, 2, 3, 4), 1, 3, 3, 0, FXTAStudy.StudyCalculationPrice.CLOSE);
            Equal(new double?[] { 0, 0.5, 0.75, 0.875 }, res.resultSets[0]);
            Equal(new double?[] { 0, 0.25, 0.5, 0.6875 }, res.resultSets[1]);
            Equal(new double?[] { 0, 0.25, 0.25, 0.1875 }, res.resultSets[2]);
        }

        [Fact]
        public void BollingerBandsSitFactorDeviationsAroundTheAppliedPriceAverage()
        {
            // typical price = close + 1 here: 3, 5, 5, 5, 6, 6, 8, 10 has mean 6 and deviation 2
            var bars = new double[] { 2, 4, 4, 4, 5, 5, 7, 9 }
                .Select((c, i) => (FXChartData)new FXTATempData(i, c, c + 3, c, c)).ToList();
            var res = FXTAStudyBOL.Compute(bars, 8, 2f, 0, FXTAStudy.StudyCalculationPrice.TYPICAL);
            Assert.Equal(6, res.resultSets[0][7].Value, 9);
            Assert.Equal(10, res.resultSets[1][7].Value, 9);
            Assert.Equal(2, res.resultSets[2][7].Value, 9);
            Assert.Null(res.resultSets[1][6]);
        }

        [Fact]
        public void AwesomeOscillatorIsFastMinusSlowAverageOfTheMedianPrice()
        {
            // SMA2 of the medians 1, 2, 4, 8: -, 1.5, 3, 6; SMA3: -, -, 7/3, 14/3
            var ao = FXTAStudyAO.Compute(Medians(1, 2, 4, 8), 2, 3).resultSets[0];
            Equal(new double?[] { null, null, 3 - 7 / 3.0, 6 - 14 / 3.0 }, ao);
        }

        [Fact]
        public void RateOfChangeDividesByTheEarlierClose()
        {
            // (110-100)/100 and (99-110)/110, in percent
            Equal(new double?[] { null, 10, -10 }, FXTAStudyROC.Compute(Closes(100, 110, 99), 1, 0).resultSets[0]);
        }

        [Fact]
        public void WadUpdateAfterAMissingBarKeepsTheRunningTotal()
        {
            // Closes 10, 11, -, 12, 13: bar 1 adds 1, bars 2 and 3 have no value, bar 4 adds 1 more.
            var bars = Closes(10, 11, 0, 12, 13);
            bars[2] = null;
            var wad = new FXTAStudyWAD(null);
            wad.SetParameter(wad.RequiredParameter());
            wad.SetDecimalPlace(2);
            wad.SetRawData(bars, bars, 0);
            Assert.Equal(2.0.ToString("0.00"), wad.GetDataDescriptionAt(4)[1].Text);
            // A new tick on the last bar recomputes from it; the stored value before it is empty.
            wad.SetRawData(bars, bars, 4);
            Assert.Equal(2.0.ToString("0.00"), wad.GetDataDescriptionAt(4)[1].Text);
        }

        [Fact]
        public void WilliamsRKeepsBarsBeforeStartIndexAndCarriesAFlatWindow()
        {
            // interval 2: (13-12)/(13-10), (14-14)/(14-11), (14-10)/(14-10), each times -100
            var bars = new[] { new[] { 12.0, 10, 11 }, new[] { 13.0, 11, 12 }, new[] { 14.0, 12, 14 }, new[] { 14.0, 10, 10 } }
                .Select((b, i) => (FXChartData)new FXTATempData(i, b[2], b[0], b[1], b[2])).ToList();
            Equal(new double?[] { null, -100 / 3.0, 0, -100 }, FXTAStudyWR.Compute(bars, 2, 3).resultSets[0]);
            // interval 1 with a flat first bar: nothing to carry at bar 0; the flat bar 2 carries bar 1.
            var flat = Closes(10, 11, 11);
            flat[1] = new FXTATempData(1, 11, 12, 10, 11);
            Equal(new double?[] { null, -50, -50 }, FXTAStudyWR.Compute(flat, 1, 0).resultSets[0]);
        }
    }
}
