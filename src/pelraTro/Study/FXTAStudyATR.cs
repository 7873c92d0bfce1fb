/*
 * Computes an Average True Range line study and keeps its values in step with a chart panel. The
 * instance Compute copies the raw bars and interval under m_lock and calls the static Compute,
 * which turns each bar into a true range and smooths that series with a moving average. The result
 * then either replaces values from startIdx onward in the existing result set or replaces the
 * whole set. Afterwards it pushes each bar's value with its timestamp and rebuilds the axis
 * labels. SetParameter supplies Interval and Color before Compute uses them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using zalviVo;
using zalviVo.ChartDetail;
using zalviVo.ChartSeries;
using pelraTro.Data;

namespace pelraTro.Study
{
    // ATR
    public class FXTAStudyATR : FXTAStudy
    {
        public FXTAStudyATR(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Stays 0 until SetParameter runs, and is passed unchanged to the moving average as its
        /// period.
        /// </summary>
        private int Interval = 0;
        private Color Color { get; set; }

        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] param = new FXTAParameter[2];

            // The order matters: SetParameter reads index 0 as the interval and index 1 as the
            // color.
            param[0] = new FXTAParameter("ATR Interval", FXTAParameter.ValueType.INTERVAL, 10);
            param[1] = new FXTAParameter("ATR Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));

            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            Color c = param[1].GetColor();
            Color = c;

            int interval = param[0].GetInterval();
            Interval = interval;
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            // Reapplies the stored Color to the current result set and to its chart series, found
            // by identifier, without recomputing any values.
            m_resultSet.Color = Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Average True Range - ATR";
        }

        public override string GetShortName()
        {
            return "ATR";
        }

        public override Boolean IsShowInExtraPanel()
        {
            return true;
        }

        protected override Boolean IsUseMaxMinCustomLabel()
        {
            return true;
        }

        protected override Boolean IsFixedDecimalPlaces()
        {
            return false;
        }

        protected override int GetDecimalPlacesAdjustment()
        {
            return 2;
        }

        public override void Compute(int startIdx)
        {
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            List<FXChartData> data;
            int interval;

            // Only the references are taken under the lock, so the lock is not held while the
            // averages are computed.
            lock (m_lock)
            {
                data = RawData;
                interval = Interval;
            }

            FXTAResult result = Compute(data, interval, startIdx, StudyMovingAverageMethod.SMA);

            lock (m_lock)
            {
                if (result != null && result.resultSets.Length > 0)
                {
                    List<double?> rds = result.resultSets[0];

                    // Incremental path, for example with 100 stored values and startIdx 95:
                    // entries 95 to 99 are removed and rds[95..] is appended. GetRange needs rds
                    // to have at least startIdx entries.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(rds.GetRange(startIdx, rds.Count - startIdx));
                    }
                    else
                    {
                        // Full rebuild: the old set is dropped from ListResult first so the study
                        // is not listed twice.
                        if (m_resultSet != null)
                        {
                            ListResult.Remove(m_resultSet);
                        }

                        m_resultSet = new FXTAStudyResult(Identifier, rds, Color, FXChartConst.FXChartType.LINE_SERIES, "");
                        ListResult.Add(m_resultSet);
                    }
                }

                if (m_resultSet != null)
                {
                    // Bounded by both counts so a shorter result or data list stops the loop; null
                    // bars are skipped.
                    for (int i = 0; i < m_resultSet.Count() && i < data.Count(); i++)
                    {
                        if (data == null || data.ElementAt(i) == null)
                        {
                            continue;
                        }

                        UpdateValue(i, m_resultSet.ValueAt(i), data.ElementAt(i).Timestamp);
                    }
                }
            }

            UpdateAxisCustomLabel();
        }

        protected override void UpdateAxisCustomLabel()
        {
            FXSeries series;

            if (chartDetail == null)
            {
                return;
            }

            series = chartDetail.GetSeriesByIdentifier(Identifier);

            if (series == null)
            {
                return;
            }

            double max = series.Max;
            double min = series.Min;
            // The third label is fixed at zero, not at the midpoint of max and min.
            double mid = 0;
            
            this.ListAxisLabels = new List<double>();
            ListAxisLabels.Add(max);
            ListAxisLabels.Add(min);
            ListAxisLabels.Add(mid);

            base.UpdateAxisCustomLabel();
        }

        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx, StudyMovingAverageMethod MAMethod = StudyMovingAverageMethod.SMA)
        {
            int length = dataset.Count;

            // An empty dataset yields null, so the caller keeps its previous result set.
            if (length == 0)
            {
                return null;
            }

            List<FXChartData> input = new List<FXChartData>();

            if (length > 0)
            {
                // Bar 0 has no previous close, so a zero entry keeps input aligned index-for-index
                // with dataset. That zero then counts in the first average.
                input.Add(new FXTATempData(0, 0, 0, 0, 0));
            } 

            for (int i = 1; i < length; i++)
            {
                FXChartData data = dataset[i - 1], data0 = dataset[i];

                if (data == null || data0 == null)
                {
                    input.Add(new FXTATempData(0, 0, 0, 0, 0));
                    continue;
                }

                // Both bars must carry Close, High and Low, because reading .Value on an empty
                // nullable throws.
                double close = data.Close.Value;
                double high = data0.High.Value;
                double low = data0.Low.Value;

                double val1 = System.Math.Abs(high - low);
                double val2 = System.Math.Abs(close - high);
                double val3 = System.Math.Abs(close - low);

                // Example: previous close 1.10, high 1.15, low 1.12 gives ranges 0.03, 0.05 and
                // 0.02, so TR is 0.05, since the gap above the prior close outweighs the bar's own
                // span.
                double TRVal = FXTAStudy.RoundDouble(System.Math.Max(System.Math.Max(val1, val2), val3));

                input.Add(new FXTATempData(0, 0, 0, 0, TRVal));
            }

            List<double?> TRMAList;

            // The instance Compute always passes SMA, so the EMA branch runs only when another
            // caller asks for it.
            switch (MAMethod)
            {
                case StudyMovingAverageMethod.EMA:
                    TRMAList = FXTAStudyEMA.Compute(input, interval, startIdx, -1d).resultSets[0];
                    break;
                case StudyMovingAverageMethod.SMA:
                default:
                    TRMAList = FXTAStudySMA.Compute(input, interval, startIdx).resultSets[0];
                    break;
            }

            FXTAResult result = new FXTAResult();
            result.resultSets = new List<double?>[] { TRMAList };

            return result;
        }
    }
}
