/*
 * Works out the Rate of Change line for a chart and keeps it in step with the chart's bar data.
 * The static Compute gives the percent change of each bar's close against the close a set number
 * of bars earlier. The instance Compute copies the data and interval under a shared lock and
 * calculates without holding it. It then takes the lock again to merge the new values into the
 * stored result line and push them to the chart. Parameters arrive in the order RequiredParameter
 * defines them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.Drawing;

using zalviVo;
using static zalviVo.FXChartConst;
using zalviVo.ChartDetail;

using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudyROC : FXTAStudy
    {
        public FXTAStudyROC(FXChart chart) : base(chart)
        {
        }

        private int Interval;
        private Color _color;

        private Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// The order here sets the indexes SetParameter reads: index 0 is the look-back interval
        /// (default 10) and index 1 is the line colour (opaque red).
        /// </summary>
        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] p = new FXTAParameter[2];
            p[0] = new FXTAParameter("ROC Interval", FXTAParameter.ValueType.INTERVAL, 10);
            p[1] = new FXTAParameter("ROC Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            return p;
        }

        /// <summary>
        /// Reads values by position, so the array must follow RequiredParameter's order; the base
        /// handling runs first.
        /// </summary>
        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            Color = param[1].GetColor();
            Interval = param[0].GetInterval();
        }

        /// <summary>
        /// Applies the stored Color to the existing result line and passes it to the chart detail
        /// by the line's identifier, so only the colour changes, not the values.
        /// </summary>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            m_resultSet.Color = Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Rate Of Change - ROC";
        }

        public override string GetShortName()
        {
            return "ROC";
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
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            List<FXChartData> dataset;
            int interval;
            // Copies the data list reference and the interval under the lock, so the calculation
            // can run unlocked on matching inputs.
            lock (m_lock)
            {
                dataset = RawData;
                interval = Interval;
            }

            FXTAResult result = Compute(dataset, interval, startIdx);

            bool acquireLock = false;
            try
            {
                // acquireLock tells the finally block whether an Exit is owed, so a failed Enter
                // never releases a lock that was not taken.
                Monitor.Enter(m_lock, ref acquireLock);

                if (result != null && result.resultSets.Length > 0)
                {
                    List<double?> resultData = result.resultSets[0];

                    // Rebuilds the whole line when none exists, when a full recompute is asked
                    // for, or when the stored line is shorter than startIdx and a tail splice
                    // would leave a gap; the old line is swapped out of ListResult.
                    if (m_resultSet == null || startIdx <= 0 || m_resultSet.Count() < startIdx)
                    {
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, resultData, Color, FXChartType.LINE, "");
                        ListResult.Add(m_resultSet);
                    }
                    else
                    {
                        // Otherwise keeps the values before startIdx and replaces the rest with
                        // the new tail: with 100 stored and startIdx 95, it removes 5 and appends
                        // resultData from index 95 on.
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(resultData.GetRange(startIdx, resultData.Count - startIdx));
                    }
                }

                if (m_resultSet != null)
                {
                    for (int idx = 0; idx < m_resultSet.Count() && idx < dataset.Count; idx++)
                    {
                        // Pushes every stored value that has a bar in dataset, not just the
                        // changed tail.
                        UpdateValue(idx, m_resultSet.ValueAt(idx), dataset[idx].Timestamp);
                    }
                }
            }
            finally
            {
                if (acquireLock)
                    Monitor.Exit(m_lock);
            }
        }

        /// <summary>
        /// Returns null for an empty dataset; otherwise returns one series as long as dataset, with
        /// null wherever no value can be worked out.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx)
        {
            int count = dataset.Count;

            if (count == 0)
            {
                return null;
            }

            List<double?> roc = new List<double?>();
            // Filling with nulls first keeps each index aligned with its bar, and the first
            // interval entries stay null.
            roc.AddRange(Enumerable.Repeat((double?)null, count));

            // With count 25 and interval 10, i runs from 0 to 14 and fills indexes 10 to 24; when
            // interval is count or more, no value is set.
            for (int i = 0; i < count - interval; i++)
            {
                FXChartData data = dataset[i];
                FXChartData nextData = dataset[i + interval];

                // A null bar at either end leaves that slot null.
                if ((data != null) && (nextData != null))
                {
                    // Divides by the earlier close: closes 100 then 110 give
                    // (110-100)/100*100 = 10. An earlier close of zero has no guard here.
                    double rocSingle = (double)((nextData.Close - data.Close) / data.Close);
                    roc[i + interval] = rocSingle * 100;
                }
            }
            FXTAResult fxRes = new FXTAResult();
            fxRes.resultSets = new List<double?>[] { roc };
            return fxRes;
        }
    }
}
