using System;
using System.Collections.Generic;
using System.Drawing;
using zalviVo;
using pelraTro.Data;

namespace pelraTro.Study
{
    /// <summary>
    /// Awesome Oscillator: AO = SMA(median, Interval1) - SMA(median, Interval2), drawn as a
    /// histogram in its own panel.
    /// </summary>
    public class FXTAStudyAO : FXTAStudy
    {
        public FXTAStudyAO(FXChart chart) : base(chart)
        {
        }

        private int Interval1;
        private int Interval2;
        private Color Color;

        public override FXTAParameter[] RequiredParameter()
        {
            return new FXTAParameter[] {
                new FXTAParameter("First Median Interval", FXTAParameter.ValueType.INTERVAL, 5),
                new FXTAParameter("Second Median Interval", FXTAParameter.ValueType.INTERVAL, 34),
                new FXTAParameter("Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 128, 128, 128))
            };
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            Interval1 = param[0].GetInterval();
            Interval2 = param[1].GetInterval();
            Color = param[2].GetColor();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            m_resultSet.Color = Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Awesome Oscillator - AO";
        }

        public override string GetShortName()
        {
            return "AO";
        }

        public override bool IsShowInExtraPanel()
        {
            return true;
        }

        protected override bool IsUseMaxMinCustomLabel()
        {
            return true;
        }

        protected override bool IsFixedDecimalPlaces()
        {
            return false;
        }

        protected override int GetDecimalPlacesAdjustment()
        {
            return 2;
        }

        public override void Compute(int startIdx)
        {
            List<FXChartData> dataset;
            int interval1;
            int interval2;

            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            lock (m_lock)
            {
                dataset = RawData;
                interval1 = Interval1;
                interval2 = Interval2;
            }
            // The calculation uses the values taken under the lock, so the lock is not held while
            // it runs.
            FXTAResult calRes = Compute(dataset, interval1, interval2, startIdx);

            lock (m_lock)
            {
                // A null result from an empty dataset leaves the existing histogram untouched.
                if (calRes != null && calRes.resultSets.Length > 0)
                {
                    List<double?> values = calRes.resultSets[0];
                    // Incremental path: keep the values before startIdx and replace the tail.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(values.GetRange(startIdx, values.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet);
                        // COLUMN draws the AO as a histogram, where the AC study draws a line.
                        m_resultSet = new FXTAStudyResult(Identifier, values, Color, FXChartConst.FXChartType.COLUMN, "");
                        ListResult.Add(m_resultSet);
                    }
                }
            }
        }

        /// <summary>
        /// One value per bar: bars where either average has no value yet (the first
        /// max(interval1, interval2) - 1, or before startIdx) stay null.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int interval1, int interval2, int startIdx = 0)
        {
            if (dataset.Count == 0)
            {
                return null;
            }

            // Both averages use the median price, and each is indexed like dataset.
            List<double?> sma1Arr = FXTAStudySMA.Compute(dataset, interval1, StudyCalculationPrice.MEDIAN, startIdx).resultSets[0];
            List<double?> sma2Arr = FXTAStudySMA.Compute(dataset, interval2, StudyCalculationPrice.MEDIAN, startIdx).resultSets[0];

            List<double?> outputReal = new List<double?>(dataset.Count);
            for (int i = 0; i < dataset.Count; i++)
            {
                if (sma1Arr[i] == null || sma2Arr[i] == null)
                {
                    outputReal.Add(null);
                }
                else
                {
                    // For example, a short average of 1.2050 and a long average of 1.2010 give an
                    // AO of 0.0040 before RoundDouble.
                    outputReal.Add(RoundDouble(sma1Arr[i].Value - sma2Arr[i].Value));
                }
            }

            // There is one set with one entry per bar, which the tail replacement in Compute(int)
            // indexes from startIdx.
            return new FXTAResult { resultSets = new List<double?>[] { outputReal } };
        }
    }
}
