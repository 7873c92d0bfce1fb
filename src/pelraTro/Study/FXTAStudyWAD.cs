/*
 * Builds the Williams Accumulation/Distribution line for a chart study drawn in its own panel. The
 * instance Compute works out under m_lock whether it can resume at startIdx from the stored
 * result, then takes the running total from the stored value just before that point. It runs the
 * static Compute outside the lock, then splices the new tail into the stored result or replaces
 * it, and pushes each value with its bar's timestamp through UpdateValue. The line colour used
 * when a new result set is created comes from SetParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using zalviVo;
using static zalviVo.FXChartConst;
using pelraTro.Data;
using zalviVo.ChartDetail;

namespace pelraTro.Study
{
    /// <summary>
    /// Williams Accumulation / Distribution - WAD
    /// </summary>
    public class FXTAStudyWAD : FXTAStudy
    {
        public FXTAStudyWAD(FXChart chart) : base(chart)
        {
        }

        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] result = new FXTAParameter[1];
            // The only parameter is the line colour, which defaults to opaque red.
            result[0] = new FXTAParameter("WAD Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            return result;
        }

        private Color color;
        private Color Color { get { return color; } set { this.color = value; } }

        public override bool IsShowInExtraPanel()
        {
            return true;
        }

        /// <summary>
        /// Williams Accumulation / Distribution - WAD
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int startIdx, double prevWAD)
        {
            int size = dataset.Count;
            // An empty dataset gives null, and the instance Compute then leaves the stored result
            // unchanged.
            if (size == 0) return null;

            List<Double?> WAD = new List<Double?>();
            // The list is filled with nulls so its indexes match the dataset, and entries before
            // the start or next to a missing bar stay null.
            WAD.AddRange(Enumerable.Repeat<Double?>(null, size));

            double tmp;
            // The loop starts at 1 or later because each bar needs the previous bar's close.
            for (int i = Math.Max(1, startIdx); i < size; i++)
            {
                FXChartData prev = dataset[i-1];
                FXChartData now = dataset[i];
                // A skipped bar leaves its slot null and keeps prevWAD, so the running total
                // carries over it.
                if (prev == null || now == null) continue;

                double prevClose = prev.Close.Value;
                double nowClose = now.Close.Value;
                double TRH = now.High.Value;
                double TRL = now.Low.Value;
                // True range high is max(previous close, high) and true range low is min(previous
                // close, low). For example, with previous close 10, high 12 and low 9, a close of
                // 11 adds 11 - 9 = 2, a close of 9.5 adds 9.5 - 12 = -2.5, and a close of 10 adds
                // 0.
                double TR = prevClose > TRH ? prevClose : TRH;
                double TRL2 = prevClose < TRL ? prevClose : TRL;
                
                double timePriceAdj = 0;
                if (nowClose > prevClose)
                {
                    timePriceAdj = nowClose - TRL2;
                }
                else if (nowClose < prevClose)
                {
                    timePriceAdj = nowClose - TR;
                }
                tmp = timePriceAdj + prevWAD;
                WAD[i] = tmp;
                prevWAD = tmp;
            }

            FXTAResult result = new FXTAResult();
            result.resultSets = new List<double?>[]{WAD};
            return result;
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
            return 0;
        }

        public override void Compute(int startIdx)
        {
            FXTAResult resultSet;
            List<FXChartData> dataset;
            double prevWAD;

            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            lock (m_lock)
            {
                // Resuming needs a stored non-null value at startIdx - 1; otherwise everything is
                // computed again from bar 0 with a total of 0.
                if (startIdx > 0 && m_resultSet != null)
                {
                    if (m_resultSet.Count() >= startIdx)
                    {
                        double? d = m_resultSet.ValueAt(startIdx - 1);
                        if (d == null)
                        {
                            startIdx = 0;
                        }
                    }
                    else
                    {
                        startIdx = 0;
                    }
                }
                else
                {
                    startIdx = 0;
                }
                dataset = this.RawData;

                if (startIdx > 0)
                {
                    double? d = m_resultSet.ValueAt(startIdx - 1);
                    prevWAD = (d == null) ? 0 : d.Value;
                }
                else
                {
                    prevWAD = 0;
                }
            }

            // The dataset reference was taken under the lock, but the calculation runs outside it.
            resultSet = FXTAStudyWAD.Compute(dataset, startIdx, prevWAD);

            lock (m_lock)
            {
                if (resultSet != null && resultSet.resultSets.Length > 0)
                {
                    List<double?> values = resultSet.resultSets[0];
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        // Stored values before startIdx are kept, and only the newly computed tail
                        // is appended; the new list's leading nulls are dropped by GetRange.
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(values.GetRange(startIdx, values.Count - startIdx));
                    }
                    else
                    {
                        // A full recompute swaps in a new result set in ListResult.
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(this.Identifier, values, Color, FXChartType.LINE, "");
                        ListResult.Add(m_resultSet);
                    }
                }

                if (m_resultSet != null)
                {
                    // Every stored value is pushed again, not only the changed tail.
                    for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                    {
                        // Indexes dataset by result position, up to the shorter of the two; a
                        // missing bar has no timestamp and is skipped.
                        if (dataset[i] == null)
                        {
                            continue;
                        }
                        UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                    }
                }
            }
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            // param[0] is the colour parameter declared in RequiredParameter.
            Color = param[0].GetColor();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            // This relies on m_resultSet having already been created by an earlier Compute.
            m_resultSet.Color = Color;

            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Williams Accumulation Distribution - WAD";
        }

        public override string GetShortName()
        {
            return "WAD";
        }
    }
}
