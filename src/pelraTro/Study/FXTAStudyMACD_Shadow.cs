/*
 * Extends the MACD study with a translucent band drawn between the MACD line and its signal line.
 * The static Compute runs the base MACD calculation, then builds a range series aligned bar for
 * bar with the input data. The instance Compute copies the raw data and intervals under m_lock and
 * calculates without holding the lock. It then takes the lock again to either rebuild the band
 * result or replace its tail from startIdx. SetParameter supplies ShadowColor, which the band gets
 * when it is created or when UpdateParameter runs, and Clear takes the band out of ListResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using zalviVo;
using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudyMACD_Shadow : FXTAStudyMACD
    {
        public FXTAStudyMACD_Shadow(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// The band series registered in ListResult; it stays null until a Compute whose result has
        /// more than two sets.
        /// </summary>
        protected FXTAStudyResult m_resultSet4;
        Color shadowColor;

        protected Color ShadowColor
        {
            get { return shadowColor; }
            set { shadowColor = value; }
        }

        public override FXTAParameter[] RequiredParameter()
        {
            return base.RequiredParameter();
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            Color Scolor;
            base.SetParameter(param);
            // The colour comes from parameter index 4, so the base parameter array must hold at
            // least five entries.
            Scolor = param[4].GetColor();
            // Alpha 64 out of 255 gives about a quarter opacity, so an opaque red (255,0,0)
            // becomes (64,255,0,0) and lines under the band stay visible.
            ShadowColor = Color.FromArgb(64, Scolor.R, Scolor.G, Scolor.B);
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            m_resultSet4.Color = ShadowColor;
            // Pushes the new colour to the chart under the band's identifier so an already drawn
            // band is recoloured.
            chartDetail.UpdateChartColor(m_resultSet4.Identifier, m_resultSet4.Color);
        }

        public override string GetName()
        {
            return "MACD";
        }

        public override string GetShortName()
        {
            return "MACD";
        }

        public override void Compute(int startIdx)
        {
            List<FXChartData> chartData;
            int interval1;
            int interval2;
            int interval3;
            FXTAResult res;
            List<FXRangeChartData> resultSetRange;
            base.Compute(startIdx);
            SetDecimalFormatPattern();
            this.SetDecimalPlace(GetPriceDecimalPlaces());
            // Snapshot the inputs under the lock so the calculation below runs without blocking
            // other users of m_lock.
            lock (m_lock)
            {
                chartData = this.RawData;
                interval1 = Interval1;
                interval2 = Interval2;
                interval3 = Interval3;
            }
            res = FXTAStudyMACD_Shadow.Compute(chartData, interval1, interval2, interval3, startIdx, FXTAStudy.StudyCalculationPrice.CLOSE);
            lock (m_lock)
            {
                if (res != null)
                {
                    if (res.resultSets.Length > 2)
                    {
                        resultSetRange = res.resultSetsRange[0];
                        // Rebuild from scratch when there is no band yet, on a full recompute, or
                        // when the band is too short to splice at startIdx. Otherwise, with 100
                        // points and startIdx 98, the last 2 points are removed and points 98
                        // onward are appended.
                        if (m_resultSet4 == null || startIdx <= 0 || m_resultSet4.Count() < startIdx)
                        {
                            ListResult.Remove(m_resultSet4);
                            m_resultSet4 = new FXTAStudyResult(Identifier + "_4", ShadowColor, FXChartConst.FXChartType.TYPE_RANGE, "");
                            m_resultSet4.ResultSetRange = resultSetRange;
                            m_resultSet4.resultType = FXTAStudyResult.FXTAResultType.RESULT_RANGE;
                            ListResult.Add(m_resultSet4);
                        }
                        else
                        {
                            m_resultSet4.RemoveRange(startIdx, m_resultSet4.Count() - startIdx);
                            m_resultSet4.AddRange(resultSetRange.GetRange(startIdx, resultSetRange.Count - startIdx));
                        }
                    }
                }
            }
        }

        public static new FXTAResult Compute(List<FXChartData> dataset, int interval1, int interval2, int interval3, int startIdx, StudyCalculationPrice priceMode)
        {
            int size;
            FXTAResult analysisTA;
            List<double?> macd;
            List<double?> signal;
            List<FXRangeChartData> resultSetRange;
            int i;
            double? high;
            double? low;
            FXRangeChartData range;
            size = dataset.Count;
            if (size == 0)
            {
                return null;
            }
            analysisTA = FXTAStudyMACD.Compute(dataset, interval1, interval2, interval3, startIdx, priceMode);
            macd = analysisTA.resultSets[0];
            signal = analysisTA.resultSets[1];
            resultSetRange = new List<FXRangeChartData>();
            // Pre-filling with null keeps index i matched to bar i; bars lacking either value stay
            // null, leaving gaps in the band.
            for (i = 0; i < size; i++)
            {
                resultSetRange.Add(null);
            }
            for (i = 0; i < signal.Count; i++)
            {
                high = macd[i];
                low = signal[i];
                if (high.HasValue && low.HasValue)
                {
                    range = new FXRangeChartData();
                    range.High = high.Value;
                    range.Low = low.Value;
                    resultSetRange[i] = range;
                }
            }
            // A single range series at index 0, which the instance Compute reads back as
            // resultSetsRange[0].
            analysisTA.resultSetsRange = new List<FXRangeChartData>[] { resultSetRange };
            return analysisTA;
        }

        protected internal override void Clear()
        {
            base.Clear();
            lock (m_lock)
            {
                // The band is taken out of ListResult before being cleared, so the list keeps no
                // stale entry.
                ListResult.Remove(m_resultSet4);
                FXTAStudy.ClearResultSet(ref m_resultSet4);
            }
        }
    }
}
