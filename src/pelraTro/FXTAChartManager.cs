/*
 * Keeps the technical-analysis studies attached to one chart and drives their lifecycle. GetStudy
 * builds an unconfigured study from an enum value, AddStudyToChart configures and draws it, and
 * the study is then held in ListStudy. Each data update is passed to the held studies in three
 * steps: decimal places, then raw data, then a series refresh. All removal goes through
 * RemoveStudy(int), which drops the study from the list before taking it off the chart. The
 * constructor hooks the chart's series-deleted event so that deleting a series on the chart also
 * removes the matching study. A static counter hands out chart ids shared by every manager
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FXTAStudy = pelraTro.FXTAChartConst.FXTAStudy;
using pelraTro.Study;
using System.Runtime.CompilerServices;
using zalviVo;

namespace pelraTro 
{
    public class FXTAChartManager
    {
        #region // static
        /// <summary>
        /// Shared by all instances and starts at 0, so the first id handed out by
        /// GetNextUniversalChartID is 1.
        /// </summary>
        static long UniversalChartIdentifier;
        #endregion

        #region member
        /// <summary>
        /// Passed to every study built by GetStudy, so all studies from this manager draw onto the
        /// same chart.
        /// </summary>
        private zalviVo.FXChart chart;
        /// <summary>
        /// Studies in the order they were added. The setter is private, but the list object itself
        /// is returned, so callers can still change its contents.
        /// </summary>
        public List<Study.FXTAStudy> ListStudy { get; private set; }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXTAChartManager(FXChart chart)
	    {
            ListStudy = new List<Study.FXTAStudy>();
            this.chart = chart;
            // With this subscription, deleting a series from the chart also removes the matching
            // study through Chart_SeriesDidDelete.
            chart.SeriesDidDelete += new FXChart.SeriesDidDeleteHandler(Chart_SeriesDidDelete);
	    }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Chart_SeriesDidDelete(string identifier)
        {
            for (int index = 0; index < this.ListStudy.Count; index++)
            {
                Study.FXTAStudy lstudy = this.ListStudy[index];
                if (identifier.Contains(lstudy.SeriesIdentifier))
                {
                    this.RemoveStudy(lstudy);

                    // Stops after one match. RemoveStudy shifts the later list entries down, so
                    // carrying on from index + 1 would skip the study that moved into this slot.
                    break;
                }
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Study.FXTAStudy GetStudy(FXTAStudy study)
        {
            Study.FXTAStudy newStudy = null;
            switch (study)
            {
                case FXTAStudy.WMA:
                    newStudy = new FXTAStudyWMA(this.chart);
                    break;
                case FXTAStudy.WAD:
                    newStudy = new FXTAStudyWAD(this.chart);
                    break;
                case FXTAStudy.ADX:
                    newStudy = new FXTAStudyADX(this.chart);
                    break;
                // BOL_SHADOW and BOL, further down, both build FXTAStudyBOL_Shadow.
                case FXTAStudy.BOL_SHADOW:
                    newStudy = new FXTAStudyBOL_Shadow(this.chart);
                    break;
                case FXTAStudy.MOM:
                    newStudy = new FXTAStudyMOM(this.chart);
                    break;
                case FXTAStudy.Alligator:
                    newStudy = new FXTAStudyAlligator(this.chart);
                    break;
                case FXTAStudy.RVI:
                    newStudy = new FXTAStudyRVI(this.chart);
                    break;
                case FXTAStudy.AO:
                    newStudy = new FXTAStudyAO(this.chart);
                    break;
                case FXTAStudy.StdDev:
                    newStudy = new FXTAStudySD(this.chart);
                    break;
                case FXTAStudy.MI:
                    newStudy = new FXTAStudyMI(this.chart);
                    break;
                case FXTAStudy.SSTO:
                    newStudy = new FXTAStudySSTO(this.chart);
                    break;
                case FXTAStudy.Envelope:
                    newStudy = new FXTAStudyEnvelopes(this.chart);
                    break;
                case FXTAStudy.WC:
                    newStudy = new FXTAStudyWC(this.chart);
                    break;
                case FXTAStudy.CV:
                    newStudy = new FXTAStudyCV(this.chart);
                    break;
                case FXTAStudy.DPO:
                    newStudy = new FXTAStudyDPO(this.chart);
                    break;
                case FXTAStudy.AC:
                    newStudy = new FXTAStudyAC(this.chart);
                    break;
                case FXTAStudy.SMA:
                    newStudy = new FXTAStudySMA(this.chart);
                    break;
                case FXTAStudy.BearPower:
                    newStudy = new FXTAStudyBearPower(this.chart);
                    break;
                case FXTAStudy.BullPower:
                    newStudy = new FXTAStudyBullPower(this.chart);
                    break;
                case FXTAStudy.FSTO:
                    newStudy = new FXTAStudyFSTO(this.chart);
                    break;
                case FXTAStudy.ATR:
                    newStudy = new FXTAStudyATR(this.chart);
                    break;
                case FXTAStudy.Fractal:
                    newStudy = new FXTAStudyFractals(this.chart);
                    break;
                case FXTAStudy.OsMA:
                    newStudy = new FXTAStudyOsMA(this.chart);
                    break;
                case FXTAStudy.Ichimoku:
                    newStudy = new FXTAStudyIKH(this.chart);
                    break;
                case FXTAStudy.DeMarker:
                    newStudy = new FXTAStudyDeMarker(this.chart);
                    break;
                case FXTAStudy.ROC:
                    newStudy = new FXTAStudyROC(this.chart);
                    break;
                case FXTAStudy.BOL:
                    newStudy = new FXTAStudyBOL_Shadow(this.chart);
                    break;
                // MACD_SHADOW and MACD, further down, both build FXTAStudyMACD_Shadow.
                case FXTAStudy.MACD_SHADOW:
                    newStudy = new FXTAStudyMACD_Shadow(this.chart);
                    break;
                case FXTAStudy.EMA:
                    newStudy = new FXTAStudyEMA(this.chart);
                    break;
                case FXTAStudy.SAR:
                    newStudy = new FXTAStudySAR(this.chart);
                    break;
                case FXTAStudy.Gator:
                    newStudy = new FXTAStudyGator(this.chart);
                    break;
                case FXTAStudy.MACD:
                    newStudy = new FXTAStudyMACD_Shadow(this.chart);
                    break;
                case FXTAStudy.WR:
                    newStudy = new FXTAStudyWR(this.chart);
                    break;
                case FXTAStudy.RSI:
                    newStudy = new FXTAStudyRSI(this.chart);
                    break;
                case FXTAStudy.CCI:
                    newStudy = new FXTAStudyCCI(this.chart);
                    break;
                case FXTAStudy.PO:
                    newStudy = new FXTAStudyPO(this.chart);
                    break;

                default:
                    break;

            }

            return newStudy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStudyToChart(
            Study.FXTAStudy taStudy, FXTAParameter[] param, 
            List<FXChartData> rawData, List<FXChartData> rawDataShiftLeft)
        {
            // With null parameters nothing happens: the study is neither drawn nor tracked, and no
            // error is raised.
            if(param != null)
            {
             
                taStudy.SetParameter(param);
                // Studies that report IsAlgoTradeCustomStudy get no raw data here and are drawn
                // with only their parameters set.
                if (!taStudy.IsAlgoTradeCustomStudy())
                {
                    taStudy.SetRawData(rawData, rawDataShiftLeft, 0);
                }
                taStudy.AddToChart();
                this.AddStudy(taStudy);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStudy(Study.FXTAStudy study)
        {
            if (study != null)
            {
                this.ListStudy.Add(study);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveStudy(Study.FXTAStudy study)
        {
            int index = ListStudy.IndexOf(study);
            if (index >= 0)
            {
                RemoveStudy(index);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveStudy(int index)
        {
            if (index < 0 || this.ListStudy.Count <= index)
            {
                return;
            }
            Study.FXTAStudy study = this.ListStudy[index];
            // The study is dropped from the list before RemoveFromChart runs, so the list no
            // longer holds it while the chart removes its series.
            this.ListStudy.RemoveAt(index);
            study.RemoveFromChart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAllStudies()
        {
            while (this.ListStudy.Count > 0)
            {
                this.RemoveStudy(0);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChartDataDidUpdated(List<FXChartData> data, List<FXChartData> dataShiftLeft, int index, int sourceDecimal)
        {
            // Any study call here that adds to or removes from ListStudy makes the foreach throw
            // InvalidOperationException.
            foreach (Study.FXTAStudy lstudy in this.ListStudy)
            {
                lstudy.SetDecimalPlace(sourceDecimal);
                // Decimal places are set before the raw data and the refresh, so the redrawn
                // series uses the new precision.
                lstudy.SetRawData(data, dataShiftLeft, index);
                lstudy.UpdateSeries();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChartDataDidUpdated(List<FXChartData> data, List<FXChartData> dataShiftLeft, int index, int sourceDecimal, bool bChartFormDidUpdated)
        {
            foreach (Study.FXTAStudy lstudy in this.ListStudy)
            {
                if (bChartFormDidUpdated || (!lstudy.IsAlgoTradeCustomStudy()))
                {
                    lstudy.SetDecimalPlace(sourceDecimal);
                    lstudy.SetRawData(data, dataShiftLeft, index);
                    lstudy.UpdateSeries();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChartDataReset()
        {
            foreach (Study.FXTAStudy lstudy in this.ListStudy)
            {
                lstudy.Clear();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DescriptionForStudies(FXTAStudy study)
        {
            string strDescription = "";
            FXTAStudy lstudy = study;

            switch (lstudy)
            {
                case FXTAStudy.BOL:
                    strDescription = "Bollinger Bands - BOL";
                    break;
                case FXTAStudy.ADX:
                    strDescription = "Average Directional Movement Index - ADX";
                    break;
                case FXTAStudy.SMA:
                    strDescription = "Simple Moving Average - SMA";
                    break;
                case FXTAStudy.WR:
                    strDescription = "Williams % R - W%R";
                    break;
                case FXTAStudy.BullPower:
                    strDescription = "Bull Power";
                    break;
                case FXTAStudy.CV:
                    strDescription = "Chaikin Volatility - CV";
                    break;
                case FXTAStudy.WAD:
                    strDescription = "Williams Accumulation Distribution - WAD";
                    break;
                case FXTAStudy.RVI:
                    strDescription = "Relative Vigor Index - RVI";
                    break;
                case FXTAStudy.Gator:
                    strDescription = "Gator";
                    break;
                case FXTAStudy.WC:
                    strDescription = "Weighted Close - WC";
                    break;
                case FXTAStudy.OsMA:
                    strDescription = "Moving Average of Oscillator - OsMA";
                    break;
                case FXTAStudy.StdDev:
                    strDescription = "Standard Deviation - StdDev";
                    break;
                case FXTAStudy.MI:
                    strDescription = "Mass Index - MI";
                    break;
                case FXTAStudy.Ichimoku:
                    strDescription = "Ichimoku Kinko Hyo - IKH";
                    break;
                case FXTAStudy.Alligator:
                    strDescription = "Alligator";
                    break;
                case FXTAStudy.CCI:
                    strDescription = "Commodity Channel Index - CCI";
                    break;
                case FXTAStudy.DPO:
                    strDescription = "Detrended Price Oscillator - DPO";
                    break;
                case FXTAStudy.SAR:
                    strDescription = "Parabolic - SAR";
                    break;
                case FXTAStudy.Envelope:
                    strDescription = "Envelopes - ENV";
                    break;
                case FXTAStudy.RSI:
                    strDescription = "Relative Strength Index - RSI";
                    break;
                case FXTAStudy.DeMarker:
                    strDescription = "DeMarket Indicator - DeM";
                    break;
                case FXTAStudy.FSTO:
                    strDescription = "Fast Stochastic Oscillator - FSTO";
                    break;
                case FXTAStudy.ATR:
                    strDescription = "Average True Range - ATR";
                    break;
                case FXTAStudy.EMA:
                    strDescription = "Exponential Moving Average - EMA";
                    break;
                case FXTAStudy.PO:
                    strDescription = "Price Oscillator - PO";
                    break;
                case FXTAStudy.SSTO:
                    strDescription = "Slow Stochastic Oscillator - SSTO";
                    break;
                case FXTAStudy.WMA:
                    strDescription = "Weighted Moving Average - WMA";
                    break;
                case FXTAStudy.MOM:
                    strDescription = "MOM";
                    break;
                case FXTAStudy.ROC:
                    strDescription = "Rate of Change - ROC";
                    break;
                case FXTAStudy.MACD_SHADOW:
                    strDescription = "MACD_SHADOW";
                    break;
                case FXTAStudy.BearPower:
                    strDescription = "Bear Power";
                    break;
                case FXTAStudy.AO:
                    strDescription = "Awesome Osillator";
                    break;
                case FXTAStudy.AC:
                    strDescription = "Accelerator/Decelerator Oscillator - AC";
                    break;
                case FXTAStudy.Fractal:
                    strDescription = "Fractals - FRA";
                    break;
                case FXTAStudy.MACD:
                    strDescription = "MACD";
                    break;
                case FXTAStudy.BOL_SHADOW:
                    strDescription = "Bollinger Bands Shadow - BOL_SHADOW";
                    break;


                default:
                    break;
            }
            return strDescription;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetNextUniversalChartID()
        {
            if (UniversalChartIdentifier == Int64.MaxValue)
            {
                UniversalChartIdentifier = 0;
            }
            UniversalChartIdentifier++;
            return UniversalChartIdentifier;
        }
    }
}
