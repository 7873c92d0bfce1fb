/*
 * Computes the Williams %R oscillator over chart bars: for each bar it takes the highest high and
 * lowest low of the last Interval bars and places the close between them on a scale where 0 is the
 * high and -100 is the low. RequiredParameter sets the order that SetParameter reads, interval
 * first and colour second. Compute(startIdx) copies the data and interval under m_lock and runs
 * the static calculation outside it. It then splices or replaces the stored result set and pushes
 * each value to the chart through UpdateValue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.Linq;
using zalviVo.ChartDetail;

using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudyWR : FXTAStudy
    {
        public FXTAStudyWR(zalviVo.FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Defaults are a 10-bar window and opaque red; the position of each entry is what
        /// SetParameter relies on.
        /// </summary>
        public override FXTAParameter[] RequiredParameter()
        {
            return new FXTAParameter[]
            {
                new FXTAParameter("W%R Interval", FXTAParameter.ValueType.INTERVAL, 10),
                new FXTAParameter("W%R Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0))
            };
        }

        private int Interval;
        private Color Color
        {
            get;
            set;
        }

        /// <summary>
        /// Reads by position, so param needs at least two entries in the order RequiredParameter
        /// gives.
        /// </summary>
        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            Color = param[1].GetColor();
            Interval = param[0].GetInterval();
        }

        /// <summary>
        /// Applies the stored Color to the existing series rather than reading param itself, and
        /// dereferences m_resultSet, so a result set must already exist.
        /// </summary>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            m_resultSet.Color = Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Williams % R - W%R";
        }

        public override string GetShortName()
        {
            return "W%R";
        }

        public override bool IsShowInExtraPanel()
        {
            return true;
        }

        protected override bool IsUseMaxMinCustomLabel()
        {
            return false;
        }

        protected override bool IsFixedDecimalPlaces()
        {
            return true;
        }

        protected override int GetDecimalPlacesAdjustment()
        {
            return 3;
        }

        /// <summary>
        /// The data and interval are copied under the lock so the full calculation runs without
        /// holding it.
        /// </summary>
        public override void Compute(int startIdx)
        {
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            List<zalviVo.FXChartData> data;
            int interval;
            lock (m_lock)
            {
                data = RawData;
                interval = Interval;
            }

            // The static method ignores startIdx and recomputes the whole series; startIdx only
            // decides how much of the stored set is replaced.
            FXTAResult result = Compute(data, interval, startIdx);

            lock (m_lock)
            {
                if (result != null && result.resultSets.Length > 0)
                {
                    List<double?> values = result.resultSets[0];

                    // Incremental path: with 100 stored values, startIdx 98 and 102 new values,
                    // two are removed and four appended, giving 102; otherwise the whole set is
                    // swapped in ListResult.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(values.GetRange(startIdx, values.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, values, Color, zalviVo.FXChartConst.FXChartType.Normal, "");
                        ListResult.Add(m_resultSet);
                    }
                }

                // Runs even when result was null, re-pushing the existing set up to the shorter of
                // the two lengths and skipping null bars.
                if (m_resultSet != null)
                {
                    for (int i = 0; i < m_resultSet.Count() && i < data.Count; i++)
                    {
                        if (data[i] != null)
                        {
                            UpdateValue(i, m_resultSet.ValueAt(i), data[i].Timestamp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for empty data; otherwise one list as long as the dataset, null wherever no
        /// full, gap-free window exists.
        /// </summary>
        public static FXTAResult Compute(List<zalviVo.FXChartData> dataset, int interval, int startIdx)
        {
            int dataCnt = dataset.Count;
            if (dataCnt == 0)
            {
                return null;
            }

            List<double?> results = new List<double?>();
            results.AddRange(Enumerable.Repeat<double?>(null, dataCnt));

            // A positive length means at least interval bars exist; with fewer, every entry stays
            // null.
            int length = dataCnt - interval + 1;
            FXTAResult res = new FXTAResult();

            zalviVo.FXChartData d;

            if (length > 0)
            {
                // The first bar with a full window of interval bars is interval - 1. Every bar from
                // there is computed, because a flat window carries the previous bar's value forward.
                for (int currentBar = Math.Max(interval - 1, 0); currentBar < dataCnt; currentBar++)
                {
                    d = dataset[currentBar];
                    if (d != null)
                    {
                        double min = (double)d.Low, max = (double)d.High;
                        bool valid = true;
                        // Scans the interval - 1 earlier bars; an interval of 1 or less uses only
                        // the bar's own high and low, and any null bar in the window leaves this
                        // bar null.
                        for(int i = 1; i < interval; i++)
                        {
                            zalviVo.FXChartData cd = dataset[currentBar - i];
                            if (cd == null)
                            {
                                valid = false;
                                break;
                            }
                            min = Math.Min(min, (double)cd.Low);
                            max = Math.Max(max, (double)cd.High);

                        }
                        if (valid)
                        {
                            if (min != max)
                            {
                                // Example: max 1.2, min 1.0, close 1.15 gives (1.2 - 1.15) / 0.2 =
                                // 0.25, so -25.
                                double value = (double)max - (double)dataset[currentBar].Close;
                                value = value / ((double)max - (double)min);
                                value = value * -100d;
                                results[currentBar] = value;
                            }
                            else
                            {
                                // If the previous bar is itself null, the carried value stays
                                // null.
                                results[currentBar] = currentBar > 0 ? results[currentBar - 1] : null;
                            }
                        }
                    }
                }
            }

            res.resultSets = new List<double?>[] { results };
            return res;
        }
    }
}
