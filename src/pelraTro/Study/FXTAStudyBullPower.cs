/*
 * Computes a Bull Power histogram: for each bar, the highest High over the trailing interval minus
 * an EMA of the close, shown in its own chart panel. The interval and color parameters arrive in a
 * fixed order. Compute snapshots the data under the lock and runs the static calculation. It then
 * splices or rebuilds the stored result, pushes each value to the chart and refreshes axis labels
 * at max, min and zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

using zalviVo;
using pelraTro.Data;
using zalviVo.ChartSeries;

namespace pelraTro.Study {
    public class FXTAStudyBullPower : FXTAStudy {
        public FXTAStudyBullPower(FXChart chart) : base(chart)
        {
        }

        private int _Interval;
        private Color Color;

        /// <summary>
        /// The order here sets the indices SetParameter reads: index 0 is the interval, defaulting
        /// to 13, and index 1 is the color, defaulting to opaque red.
        /// </summary>
        public override FXTAParameter[] RequiredParameter() {
            FXTAParameter[] param = new FXTAParameter[2];

            int i = 0;
            param[i] = new FXTAParameter("Interval", FXTAParameter.ValueType.INTERVAL, 13);
            i++;
            param[i] = new FXTAParameter("Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));

            return param;
        }

        public override void SetParameter(FXTAParameter[] param) {
            base.SetParameter(param);

            // These indices must match the order in RequiredParameter, or the wrong parameter
            // types would be read.
            Color = param[1].GetColor();
            _Interval = param[0].GetInterval();
        }

        public override void UpdateParameter(FXTAParameter[] param) {
            base.UpdateParameter(param);

            // Pushes the color last captured by SetParameter into the existing result set and its
            // chart series.
            m_resultSet.Color = Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName() {
            return "Bull Power";
        }

        public override string GetShortName() {
            return "Bull Power";
        }

        public override Boolean IsShowInExtraPanel() {
            return true;
        }

        protected override Boolean IsUseMaxMinCustomLabel() {
            return true;
        }

        protected override Boolean IsFixedDecimalPlaces() {
            return false;
        }

        protected override int GetDecimalPlacesAdjustment() {
            return 0;
        }

        public override void Compute(int startIdx) {
            List<FXChartData> dataset;
            int interval;
            // Copies the data reference and interval under the lock so the calculation can run
            // without holding it.
            lock (m_lock) {
                dataset = RawData;
                interval = _Interval;
            }

            FXTAResult resultSets = Compute(dataset, interval, startIdx, FXTAStudy.StudyCalculationPrice.CLOSE);

            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            lock (m_lock) {
                int i;
                if (resultSets != null && resultSets.resultSets.Length > 0) {
                    List<double?> col1 = resultSets.resultSets[0];

                    // Rebuilds when there is no prior result, startIdx asks for a full recompute,
                    // or the stored result is shorter than startIdx and can't be spliced.
                    // Otherwise only the tail from startIdx is replaced; e.g. with 100 stored and
                    // startIdx 98, 2 values are removed and col1 from 98 onward is appended.
                    if (m_resultSet == null || startIdx <= 0 || m_resultSet.Count() < startIdx) {
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, col1, Color, zalviVo.FXChartConst.FXChartType.HISTOGRAM, "");
                        ListResult.Add(m_resultSet);
                    } else {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(col1.GetRange(startIdx, col1.Count-startIdx));
                    }
                }

                if (m_resultSet != null) {
                    // Bounded by both counts so a result longer than the data never indexes past
                    // the dataset.
                    for (i = 0; i < m_resultSet.Count() && i < dataset.Count; i++) {
                        UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                    }
                }
            }

            // Runs after the lock is released and reads the series bounds from the chart.
            UpdateAxisCustomLabel();
        }

        protected override void UpdateAxisCustomLabel() {
            if (chartDetail != null) {
                FXSeries series = chartDetail.GetSeriesByIdentifier(Identifier);


                if (series != null) {
                    double max = series.Max;
                    double min = series.Min;
                    double mid = 0;

                    // Labels the axis at the series extremes plus zero, where Bull Power changes
                    // sign.
                    ListAxisLabels = new List<double>() { max, min, mid };

                    base.UpdateAxisCustomLabel();
                }

            }
        }

        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx, FXTAStudy.StudyCalculationPrice appliedPrice = StudyCalculationPrice.CLOSE) {
            int len = dataset.Count;
            // Empty input returns null, which instance Compute treats as no new result.
            if (len == 0)
                return null;

            /* Compute EMA at the given interval */

            List<double?> emaList = FXTAStudyEMA.Compute(dataset, interval, 0, -1d, appliedPrice).resultSets[0];

            List<double?> maxList = new List<double?>();

            /* Find largest high in that interval */

            double max = double.MinValue;
            int i;
            // The first interval bars get null. From there each bar takes the highest High over
            // itself and the previous interval-1 bars; with interval 3, bar 3 uses bars 3, 2 and
            // 1.
            for (i = 0; i < len; i += 1) {
                if (i < interval) {
                    maxList.Add(null);
                } else {
                    for (int j = 0; j < interval; j++) {
                        max = Math.Max(max, dataset[i - j].High.Value);
                    }
                    maxList.Add(max);
                    // Reset so each window starts fresh instead of carrying the previous maximum.
                    max = double.MinValue;
                }
            }

            List<double?> resultList = new List<double?>();
            double value = 0;
            for (i = 0; i < len; i += 1) {
                // A bar gets a value only when both its window maximum and its EMA exist; e.g. a
                // max of 1.2050 and an EMA of 1.2010 give 0.0040.
                if (maxList[i] == null || emaList[i] == null) {
                    resultList.Add(null);
                    continue;
                }

                value = maxList[i].Value - emaList[i].Value;

                resultList.Add(value);
            }

            FXTAResult result = new FXTAResult()
            {
                resultSets = new List<double?>[] {
                    resultList
                }
            };

            return result;
        }
    }
}
