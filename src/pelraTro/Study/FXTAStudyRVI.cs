/*
 * Computes a two-line vigor study for a price chart. For each bar it takes the ratio of the
 * close-minus-open move to the high-low range. A simple moving average of these ratios forms the
 * RVI line, and a weighted moving average of the same ratios forms the signal line. The static
 * Compute does the arithmetic over a bar list, while the instance Compute reads the configured
 * intervals and raw bars, calls it, and stores or splices both series into the chart's result
 * list. SetParameter must run before Compute so the intervals and colors are set, and Clear takes
 * both series back out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo;
using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudyRVI : FXTAStudy
    {
        public FXTAStudyRVI(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Signal line series; the RVI line is held in the inherited m_resultSet.
        /// </summary>
        private FXTAStudyResult m_resultSet2;

        private int RVIInterval;
        private int SignalInterval;

        private Color RVIColor { get; set; }
        private Color SignalColor { get; set; }

        /// <summary>
        /// The array order is fixed because SetParameter reads it back by index: 0 RVI interval, 1
        /// signal interval, 2 RVI color, 3 signal color, defaulting to 10, 4, red and blue.
        /// </summary>
        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] param = new FXTAParameter[4];
            param[0] = new FXTAParameter("RVI Interval", FXTAParameter.ValueType.INTERVAL, 10);
            param[1] = new FXTAParameter("Signal Interval", FXTAParameter.ValueType.INTERVAL, 4);
            param[2] = new FXTAParameter("RVI Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            param[3] = new FXTAParameter("Signal Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 0, 0, 255));
            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            RVIInterval = param[0].GetInterval();
            SignalInterval = param[1].GetInterval();
            RVIColor = param[2].GetColor();
            SignalColor = param[3].GetColor();
        }

        /// <summary>
        /// Expects both series to exist already, which means Compute has run, since it writes their
        /// colors directly before pushing them to the chart detail.
        /// </summary>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            m_resultSet.Color = RVIColor;
            m_resultSet2.Color = SignalColor;
            //update chartDetail
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
            chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);
        }

        public override string GetName()
        {
            return "Relative Vigor Index - RVI";
        }

        public override string GetShortName()
        {
            return "RVI";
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
            return true;
        }

        protected override int GetDecimalPlacesAdjustment()
        {
            return 4;
        }

        public override void Compute(int startIdx)
        {
            // lock(this) keeps whole recomputations from overlapping, while m_lock is held only
            // while reading settings and while changing the result series, so the calculation
            // itself runs without m_lock.
            lock (this)
            {
                SetDecimalFormatPattern();
                SetDecimalPlace(GetPriceDecimalPlaces());

                List<FXChartData> d;
                int interval, interval2;
                lock (m_lock)
                {
                    interval = RVIInterval;
                    d = RawData;
                    interval2 = SignalInterval;
                }

                FXTAResult result = Compute(d, interval, interval2, startIdx);

                lock (m_lock)
                {
                    if (result != null && result.resultSets.Length >= 2)
                    {
                        List<double?> rvi, ss;

                        rvi = result.resultSets[0];
                        // Rebuilds the series when there is none, on a full recompute (startIdx 0
                        // or less), or when it holds fewer values than startIdx, since splicing
                        // would then leave a gap; otherwise values before startIdx are kept.
                        if (m_resultSet == null || startIdx <= 0 || m_resultSet.Count() < startIdx)
                        {
                            ListResult.Remove(m_resultSet);
                            m_resultSet = new FXTAStudyResult(Identifier + "_1", rvi, RVIColor, FXChartConst.FXChartType.LINE, "RVI:");
                            ListResult.Add(m_resultSet);
                        }
                        else
                        {
                            // Drops stored values from startIdx onward and appends the freshly
                            // computed tail; for example 100 stored, startIdx 95 and 101 computed
                            // removes 5, adds 6 and leaves 101.
                            m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                            m_resultSet.AddRange(rvi.GetRange(startIdx, rvi.Count - startIdx));
                        }

                        ss = result.resultSets[1];
                        if (m_resultSet2 == null || startIdx <= 0 || m_resultSet2.Count() < startIdx)
                        {
                            ListResult.Remove(m_resultSet2);
                            m_resultSet2 = new FXTAStudyResult(Identifier + "_2", ss, SignalColor, FXChartConst.FXChartType.LINE, "Signal:");
                            ListResult.Add(m_resultSet2);
                        }
                        else
                        {
                            m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                            m_resultSet2.AddRange(ss.GetRange(startIdx, ss.Count - startIdx));
                        }
                    }

                    // Pushes RVI values with their bar timestamps, stopping at whichever of the
                    // series and the data is shorter.
                    if (m_resultSet != null)
                    {
                        for (int i = 0; i < m_resultSet.Count() && i < d.Count; i++)
                            UpdateValue(i, m_resultSet.ValueAt(i), d[i].Timestamp);
                    }
                }
            }
        }

        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int interval2, int startIdx)
        {
            // Both output lists start as n nulls so every bar has a slot, and bars without a ratio
            // stay null before smoothing.
            int n = dataset.Count;
            List<double?> rvi = new List<double?>();
            rvi.AddRange(Enumerable.Repeat<double?>(null, n));
            List<double?> s = new List<double?>();
            s.AddRange(Enumerable.Repeat<double?>(null, n));
            FXTAResult result = new FXTAResult();

            if (n == 0)
            {
                result.resultSets = new List<double?>[2] { rvi, s };
                return result;
            }

            List<FXChartData> dataForWMA = new List<FXChartData>();
            double v = 0;
            for (int i = 0; i < n; i++)
            {
                // Null bars and bars whose High equals Low get no ratio, which also avoids
                // dividing by zero.
                if (dataset[i] != null && dataset[i].High != dataset[i].Low)
                {
                    // Example: open 1.1000, close 1.1010, high 1.1020, low 1.1000 gives 0.0010 /
                    // 0.0020 = 0.5; when open and close lie within the bar's range the value falls
                    // between -1 and 1.
                    v = (double)(dataset[i].Close - dataset[i].Open) / (double)(dataset[i].High- dataset[i].Low);
                    rvi[i] = v;
                    // The weighted average takes bar objects, so each ratio is passed as the last
                    // constructor argument of a temporary bar with zeros elsewhere, and a null
                    // entry keeps positions aligned with the dataset.
                    dataForWMA.Add(new FXTATempData(0, 0, 0, 0, v));
                }
                else
                    dataForWMA.Add(null);
            }
            // Both averages run over the ratios for every bar, so the signal line smooths the raw
            // ratios rather than the RVI line.
            rvi = FXTAStudySMA.Compute(rvi, interval, 0).resultSets[0];
            s = FXTAStudyWMA.Compute(dataForWMA, interval2, 0).resultSets[0];

            result.resultSets = new List<double?>[2] { rvi, s };
            return result;
        }

        protected internal override void Clear()
        {
            lock (m_lock)
            {
                // Removal uses the current field references, so it happens before ClearResultSet,
                // which receives the fields by reference.
                ListResult.Remove(m_resultSet);
                ListResult.Remove(m_resultSet2);
                ClearResultSet(ref m_resultSet);
                ClearResultSet(ref m_resultSet2);
            }
        }
    }
}
