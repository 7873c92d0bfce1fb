/*
 * Computes a MACD study from closing prices and publishes three chart series: the MACD line (short
 * EMA minus long EMA), the signal line (an EMA of the MACD line) and the histogram (MACD minus
 * signal). RequiredParameter defines six parameters whose order SetParameter relies on, and
 * UpdateParameter pushes the chosen colours to the chart. The instance Compute copies the data
 * reference and intervals under m_lock, runs the static Compute outside the lock, then locks again
 * to build or splice the three result sets in ListResult. Clear removes all three result sets.
 */
using zalviVo.ChartDetail;
using pelraTro.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace pelraTro.Study
{
    public class FXTAStudyMACD : FXTAStudy
    {
        public FXTAStudyMACD(zalviVo.FXChart chart) : base(chart)
        {
        }

        protected FXTAStudyResult m_resultSet2 = null;  //signal line
        protected FXTAStudyResult m_resultSet3 = null;  //histogram

        /// <summary>
        /// These defaults apply only until SetParameter copies in the user's intervals, whose
        /// offered defaults are 12, 26 and 9.
        /// </summary>
        protected int Interval1 = 10;
        protected int Interval2 = 30;
        protected int Interval3 = 10;
        protected Color HistogramColor { get; set; }
        protected Color MACDColor { get; set; }
        protected Color SignalColor { get; set; }

        public override FXTAParameter[] RequiredParameter()
        {
            // SetParameter reads this array by position (0–2 intervals, 3–5 colours), so any
            // reordering here must be matched there.
            FXTAParameter[] paramList = new FXTAParameter[]
            {
                new FXTAParameter("MACD Short-Interval", FXTAParameter.ValueType.INTERVAL, 12),
                new FXTAParameter("MACD Long-Interval", FXTAParameter.ValueType.INTERVAL, 26),
                new FXTAParameter("MACD Signal-Interval", FXTAParameter.ValueType.INTERVAL, 9),
                new FXTAParameter("Histogram Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 88, 88, 88)),
                new FXTAParameter("MACD Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, Color.Red)),
                new FXTAParameter("Signal Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 0, 0, 255)),
            };

            return paramList;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            // Expects at least six entries in the order RequiredParameter produces; a shorter
            // array throws here.
            HistogramColor = param[3].GetColor();
            MACDColor = param[4].GetColor();
            SignalColor = param[5].GetColor();
            Interval1 = param[0].GetInterval();
            Interval2 = param[1].GetInterval();
            Interval3 = param[2].GetInterval();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            // Needs all three result sets to exist, so Compute must have produced a result at
            // least once before colours can be updated.
            m_resultSet.Color = MACDColor;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
            m_resultSet2.Color = SignalColor;
            chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);
            m_resultSet3.Color = HistogramColor;
            chartDetail.UpdateChartColor(m_resultSet3.Identifier, m_resultSet3.Color);
        }

        public override string GetName()
        {
            return "MACD";
        }

        public override string GetShortName()
        {
            return "MACD";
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
            return 1;
        }

        public override void Compute(int startIdx)
        {
            int interval1;
            int interval2;
            int interval3;
            List<zalviVo.FXChartData> data;

            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            // Only the list reference and intervals are copied under the lock, so the EMA work
            // below runs without holding m_lock.
            lock (m_lock)
            {
                data = RawData;
                interval1 = Interval1;
                interval2 = Interval2;
                interval3 = Interval3;
            }
            // The price mode is fixed to the close, whatever the caller's data holds.
            FXTAResult resultSet = Compute(data, interval1, interval2, interval3, startIdx, FXTAStudy.StudyCalculationPrice.CLOSE);

            lock (m_lock)
            {
                // The static Compute returns null only for an empty dataset; otherwise it always
                // returns three series, each as long as the data.
                if (resultSet != null && resultSet.resultSets.Length > 2)
                {
                    List<double?> dataSeries1 = resultSet.resultSets[0];

                    // A full rebuild happens on the first run, when startIdx is zero or less, or
                    // when the stored series is shorter than startIdx and cannot be spliced.
                    // Otherwise the tail from startIdx is replaced. For example, with 100 stored
                    // values, startIdx 98 and a new 101-value series, two values are removed and
                    // three appended, giving 101.
                    if (m_resultSet == null || startIdx <= 0 || m_resultSet.Count() < startIdx) //first time or need to recompute because new edition
                    {
                        //remove old result
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier + "_1", dataSeries1, MACDColor, zalviVo.FXChartConst.FXChartType.LINE, "MACD:");
                        ListResult.Add(m_resultSet);
                    }
                    else
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(dataSeries1.GetRange(startIdx, dataSeries1.Count - startIdx));
                    }

                    List<double?> dataSeries2 = resultSet.resultSets[1];

                    // Uses the same rebuild-or-splice rule as the MACD line, so all three series
                    // stay the same length.
                    if (m_resultSet2 == null || startIdx <= 0 || m_resultSet2.Count() < startIdx) //first time or need to recompute because new edition
                    {
                        //remove old result
                        ListResult.Remove(m_resultSet2);
                        m_resultSet2 = new FXTAStudyResult(Identifier + "_2", dataSeries2, SignalColor, zalviVo.FXChartConst.FXChartType.LINE, "Signal:");
                        ListResult.Add(m_resultSet2);
                    }
                    else
                    {
                        m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                        m_resultSet2.AddRange(dataSeries2.GetRange(startIdx, dataSeries2.Count - startIdx));
                    }

                    List<double?> dataSeries3 = resultSet.resultSets[2];

                    if (m_resultSet3 == null || startIdx <= 0 || m_resultSet3.Count() < startIdx) //first time or need to recompute because new edition
                    {
                        //remove old result
                        ListResult.Remove(m_resultSet3);
                        // Unlike the two line series, the histogram is drawn as a stepped area.
                        m_resultSet3 = new FXTAStudyResult(Identifier + "_3", dataSeries3, HistogramColor, zalviVo.FXChartConst.FXChartType.SPLINESTEPAREA, "Histogram:");
                        ListResult.Add(m_resultSet3);
                    }
                    else
                    {
                        m_resultSet3.RemoveRange(startIdx, m_resultSet3.Count() - startIdx);
                        m_resultSet3.AddRange(dataSeries3.GetRange(startIdx, dataSeries3.Count - startIdx));
                    }
                }

                // Only MACD values are passed to UpdateValue, paired by index with each bar's
                // timestamp, up to the shorter of the two lists.
                if (m_resultSet != null)
                {
                    for (int i = 0; i < m_resultSet.Count() && i < data.Count; i++)
                    {
                        UpdateValue(i, m_resultSet.ValueAt(i), data[i].Timestamp);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an empty dataset, otherwise an FXTAResult holding the MACD, signal and
        /// histogram series in that order. Positions that cannot be computed stay null.
        /// </summary>
        public static FXTAResult Compute(List<zalviVo.FXChartData> dataset, int interval1, int interval2, int interval3, int startIdx, FXTAStudy.StudyCalculationPrice priceMode)
        {
            int dataCount = dataset.Count;

            if (dataCount == 0)
            {
                return null;
            }

            List<double?> m_dataSeries = new List<double?>();
            m_dataSeries.AddRange(Enumerable.Repeat((double?)null, dataCount));

            List<double?> m_dataSeriesSignalLine;

            List<double?> m_dataSeriesHistogram = new List<double?>();
            m_dataSeriesHistogram.AddRange(Enumerable.Repeat((double?)null, dataCount));

            double value = 0;
            FXTAResult resultSet = new FXTAResult();

            // If either interval exceeds the bar count, or both intervals are equal, no real
            // difference can be formed. In that case all three series come back as all-null lists
            // of dataCount length.
            if (interval1 > dataCount || interval2 > dataCount || interval1 == interval2)
            {
                m_dataSeriesSignalLine = new List<double?>();
                m_dataSeriesSignalLine.AddRange(Enumerable.Repeat((double?)null, dataCount));

                resultSet.resultSets = new List<double?>[] { m_dataSeries, m_dataSeriesSignalLine, m_dataSeriesHistogram };
                return resultSet;
            }
            else
            {
                List<double?> emaSeries1;
                List<double?> emaSeries2;

                // The caller's startIdx is ignored and both EMAs are recomputed from the first
                // bar. The instance Compute then takes the tail of this full result when splicing.
                startIdx = 0;
                double seedValue = -1;
                emaSeries1 = FXTAStudyEMA.Compute(dataset, interval1, startIdx, seedValue, priceMode).resultSets[0];
                emaSeries2 = FXTAStudyEMA.Compute(dataset, interval2, startIdx, seedValue, priceMode).resultSets[0];

                // Each index gets a MACD value only where both EMAs have one; elsewhere it stays
                // null.
                for (int idx = 0; idx < emaSeries1.Count; idx++)
                {
                    var data1 = emaSeries1[idx];
                    var data2 = emaSeries2[idx];

                    if (!data1.HasValue || !data2.HasValue)
                    {
                        continue;
                    }

                    value = RoundDouble(data1.Value - data2.Value);
                    m_dataSeries[idx] = value;
                }

                // Nulls become 0 here because this EMA overload takes the plain value list. As a
                // result, the signal line's early values are averaged over zeros for bars where
                // MACD had no value.
                List<double?> dataEMAsignalAPI = new List<double?>();
                foreach (var data in m_dataSeries)
                {
                    dataEMAsignalAPI.Add(data != null ? data.Value : 0);
                }
                m_dataSeriesSignalLine = FXTAStudyEMA.Compute(dataEMAsignalAPI, interval3);

                // Indexes m_dataSeries with the signal line's positions, so the signal series must
                // not be longer than dataCount.
                for (int idx = 0; idx < m_dataSeriesSignalLine.Count; idx++)
                {
                    var data1 = m_dataSeries[idx];
                    var data2 = m_dataSeriesSignalLine[idx];

                    if (!data1.HasValue || !data2.HasValue)
                    {
                        continue;
                    }

                    // For example, with MACD at 0.0012 and signal at 0.0008, the histogram gets
                    // 0.0004 after RoundDouble.
                    value = RoundDouble(data1.Value - data2.Value);
                    m_dataSeriesHistogram[idx] = value;
                }

                resultSet.resultSets = new List<double?>[] { m_dataSeries, m_dataSeriesSignalLine, m_dataSeriesHistogram };
                return resultSet;
            }
        }

        /// <summary>
        /// Holds m_lock so that removal cannot interleave with Compute's rebuild of the same
        /// fields.
        /// </summary>
        protected internal override void Clear()
        {
            lock (m_lock)
            {
                ListResult.Remove(m_resultSet);
                // Each field is passed by reference so ClearResultSet can act on the field itself
                // rather than on a copy.
                ClearResultSet(ref m_resultSet);

                if (m_resultSet2 != null)
                {
                    ListResult.Remove(m_resultSet2);
                }
                ClearResultSet(ref m_resultSet2);

                if (m_resultSet3 != null)
                {
                    ListResult.Remove(m_resultSet3);
                }
                ClearResultSet(ref m_resultSet3);
            }
        }
    }
}
