/*
 * Computes a volatility line from each bar's high minus low: the ranges are smoothed with
 * FXTAStudyEMA.Compute over Interval bars, and each result is the percent change between the
 * smoothed range and the smoothed range Interval bars earlier. The instance Compute reads RawData
 * and Interval under m_lock and runs the static Compute outside it. It then takes the lock again
 * to either splice the new values from startIdx onto the stored result set or replace that set,
 * and finally pushes each value with its bar timestamp through UpdateValue. SetParameter fills
 * Interval and Color, which Compute and UpdateParameter then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zalviVo;
using System.Drawing;
using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudyCV : FXTAStudy
    {
        public FXTAStudyCV(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Serves both as the EMA period and as the lag in bars for the percent change.
        /// </summary>
        private int Interval;
        private Color Color;

        public override FXTAParameter[] RequiredParameter()
        {
            // SetParameter reads index 0 as the interval and index 1 as the color, so the order
            // here must match it.
            FXTAParameter[] param = new FXTAParameter[2];
            param[0] = new FXTAParameter("CV Interval", FXTAParameter.ValueType.INTERVAL, 10);
            param[1] = new FXTAParameter("CV Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            Color color = param[1].GetColor();
            int interval = param[0].GetInterval();

            Color = color;
            Interval = interval;
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            // Copies the stored Color onto the existing result set, then recolors its chart line,
            // looked up by the set's Identifier.
            m_resultSet.Color = Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Chaikin Volatility - CV";
        }

        public override string GetShortName()
        {
            return "CV";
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
            return 3;
        }

        public override void Compute(int startIdx)
        {
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            List<FXChartData> cData;
            int interval;
            lock (m_lock)
            {
                cData = RawData;
                interval = Interval;
                // A stored set shorter than startIdx would leave a gap after splicing, so
                // everything is recomputed from bar 0.
                if (m_resultSet == null || m_resultSet.Count() < startIdx)
                {
                    startIdx = 0;
                }
            }

            // The calculation runs without holding m_lock; only the reads and the result update
            // are locked.
            FXTAResult res = Compute(cData, interval, startIdx);

            lock (m_lock)
            {
                if (res != null && res.resultSets.Length > 0)
                {
                    List<double?> cv = res.resultSets[0];

                    // Incremental path example: with 100 stored values, startIdx 98 and 101 new
                    // values, two values are removed and cv[98..100] is appended, giving 101.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(cv.GetRange(startIdx, cv.Count - startIdx));
                    }
                    else
                    {
                        // Removing the old set before adding the new one keeps a single entry for
                        // this study in ListResult.
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, cv, Color, FXChartConst.FXChartType.LINE, "");
                        ListResult.Add(m_resultSet);
                    }
                }
                if (m_resultSet != null)
                {
                    // Every stored value that has a matching bar in cData is pushed back with its
                    // bar timestamp.
                    for (int i = 0; i < m_resultSet.Count() && i < cData.Count; ++i)
                    {
                        UpdateValue(i, m_resultSet.ValueAt(i), cData[i].Timestamp);
                    }
                }
            }
        }

        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx)
        {
            int capacity = dataset.Count;

            if (capacity == 0)
            {
                return null;
            }

            List<double?> cv = new List<double?>();
            cv.AddRange(Enumerable.Repeat<double?>(null, capacity));

            List<double?> diff = new List<double?>();
            diff.AddRange(Enumerable.Repeat<double?>(null, capacity));

            double tmp;

            for (int i = 0; i < capacity; i++)
            {
                FXChartData chartData = dataset[i];
                if (!(chartData is null))
                {
                    tmp = (double)(chartData.High - chartData.Low);
                    // Null bars leave their diff entry null, so no value is produced where a later
                    // step needs it.
                    diff[i] = tmp;
                }
            }

            diff = FXTAStudyEMA.Compute(diff, interval);

            // Starting at interval keeps i - interval in range. Entries before startIdx stay null,
            // but the instance Compute copies only values from startIdx onward.
            for (int i = Math.Max(startIdx, interval); i < capacity; i++)
            {
                if (!(diff[i] is null || diff[i - interval] is null))
                {
                    tmp = (double)(diff[i] - diff[i - interval]);
                    // A zero earlier range yields 0 instead of dividing by zero.
                    if ((double)diff[i - interval] == 0)
                    {
                        cv[i] = 0.0;
                    }
                    else
                    {
                        // Example: a smoothed range of 1.2 now and 1.0 ten bars earlier gives (0.2
                        // / 1.0) * 100 = 20.
                        tmp /= (double)diff[i - interval];
                        tmp *= 100;
                        cv[i] = tmp;
                    }
                }
            }

            FXTAResult r = new FXTAResult();

            r.resultSets = new List<double?>[] { cv };

            return r;
        }
    }
}
