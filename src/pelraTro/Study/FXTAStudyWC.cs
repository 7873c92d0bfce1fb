/*
 * Computes a weighted-close line, where each bar's value is (High + Low + Close × weight) / (2 +
 * weight), and draws it on the main price panel rather than an extra panel. The static Compute
 * builds a nullable series that lines up index-for-index with the raw bars. The instance Compute
 * copies RawData and the weight under m_lock and runs the static calculation outside the lock. It
 * then either splices the recomputed tail into the existing result set or replaces that set, and
 * pushes the values through UpdateValue. SetParameter must run before Compute so that the weight
 * and color are set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using zalviVo;
using zalviVo.ChartDetail;
using System.Windows.Forms.DataVisualization.Charting;
using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudyWC: FXTAStudy
    {
        public FXTAStudyWC(FXChart chart) : base(chart)
        {
        }

        private int Interval;
        private Color Color
        {
            get;
            set;
        }

        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] arrayFXTAParameter = new FXTAParameter[2];

            // The order of these two entries matters, because SetParameter reads the weight from
            // index 0 and the color from index 1.
            arrayFXTAParameter[0] = new FXTAParameter("WC Weight", FXTAParameter.ValueType.INTERVAL, 2);
            arrayFXTAParameter[1] = new FXTAParameter("WC Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0)); // Default Red Color

            return arrayFXTAParameter;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            Color col = param[1].GetColor();

            Color = col;

            int parameterInterval = param[0].GetInterval();

            Interval = parameterInterval;
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            // m_resultSet is used without a null check here, so an earlier Compute must already
            // have created it.
            m_resultSet.Color = Color;

            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override String GetName()
        {
            return "Weighted Close - WC";
        }

        public override String GetShortName()
        {
            return "WC";
        }

        public override Boolean IsShowInExtraPanel()
        {
            return false;
        }

        protected override bool IsUseMaxMinCustomLabel()
        {
            return false;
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
            List<FXChartData> listData;
            int param;

            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            lock (m_lock)
            {
                // Only the list reference is copied under the lock, so the calculation loop runs
                // without holding m_lock.
                listData = RawData;

                param = Interval;
            }

            FXTAResult result = Compute(listData, param, startIdx);

            lock (m_lock)
            {
                if (result != null && result.resultSets.Length > 0)
                {
                    List<Nullable<Double>> wcData = result.resultSets[0];

                    // If an earlier result holds at least startIdx values, entries from startIdx
                    // onward are dropped and replaced with the fresh tail. For example, startIdx
                    // 98 with 100 old values and 101 new ones removes 2 and appends 3. On the
                    // first run, when startIdx is 0, or when the old set is shorter, the whole
                    // series is rebuilt instead.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        // Pop the last x data.
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(wcData.GetRange(startIdx, wcData.Count - startIdx));
                    }
                    else
                    {
                        // The old set is removed first so it does not stay in ListResult next to
                        // its replacement.
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, wcData, Color, FXChartConst.FXChartType.LINE, "");
                        ListResult.Add(m_resultSet);
                    }
                }

                if (m_resultSet != null)
                {
                    // The loop is bounded by both counts in case the result and the bar list
                    // differ in length.
                    for (int i = 0; i < m_resultSet.Count() && i < listData.Count; i++)
                    {
                        // Every bar of listData is pushed again, not just the recomputed tail.
                        UpdateValue(i, m_resultSet.ValueAt(i), listData[i].Timestamp);
                    }
                }
            }
        }

        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx)
        {
            int datasetCount = dataset.Count;

            // The null result leaves the caller's result set unchanged.
            if (datasetCount == 0)
            {
                return null;
            }

            List<Nullable<Double>> wcData = new List<Nullable<Double>>();
            // The list is pre-filled with nulls so it has one slot per bar, and indexes below
            // startIdx or with null bars stay empty.
            wcData.AddRange(Enumerable.Repeat(default(Nullable<Double>), datasetCount));

            for (int idx = startIdx; idx < datasetCount; idx++)
            {
                FXChartData curData = dataset[idx];

                if (curData != null)
                {
                    // For example, with weight 2 and H 1.2, L 1.0, C 1.1, the value is (1.2 + 1.0
                    // + 2.2) / 4 = 1.1. A weight of 0 gives (H + L) / 2.
                    double wcValue = (curData.High.Value + curData.Low.Value + curData.Close.Value * interval) / (2 + interval);   // Usually interval is = 2, so Close value become double.

                    wcData[idx] = wcValue;
                }
            }

            FXTAResult result = new FXTAResult();
            result.resultSets = new List<Nullable<Double>>[]
            {
                wcData
            };

            return result;
        }
    }
}
