/*
 * Computes a fast stochastic oscillator from chart bars and keeps it as two line result sets, %K
 * and %D, for display in a separate panel. The instance Compute copies the intervals and bar list
 * under m_lock, runs the static Compute without the lock, and then, under the lock again, either
 * replaces both result sets or splices in only the recomputed tail. The static overloads find %K
 * from each bar's close against the lowest low and highest high of the last kInterval bars, and
 * then smooth %K into %D with a moving average. Clear removes both lines under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using static zalviVo.FXChartConst;
using pelraTro.Data;
using zalviVo;

namespace pelraTro.Study
{
    public class FXTAStudyFSTO : FXTAStudy
    {
        public FXTAStudyFSTO(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Read under m_lock in Compute, so a parameter change during a calculation cannot give one
        /// run mixed intervals.
        /// </summary>
        private int IntervalK;
        private int IntervalD;

        //result set for %D line...
        private FXTAStudyResult m_resultSet2;

        private Color ColorK;
        private Color ColorD;

        /// <summary>
        /// The array order (K interval, D interval, K color, D color) is the order that
        /// SetParameter reads back by index.
        /// </summary>
        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] param = new FXTAParameter[4];
            param[0] = new FXTAParameter("K Interval", FXTAParameter.ValueType.INTERVAL, 14);
            param[1] = new FXTAParameter("D Interval", FXTAParameter.ValueType.INTERVAL, 9);
            param[2] = new FXTAParameter("K Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            param[3] = new FXTAParameter("D Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 0, 0, 255));
            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            IntervalK = param[0].GetInterval();
            IntervalD = param[1].GetInterval();

            ColorK = param[2].GetColor();
            ColorD = param[3].GetColor();
        }

        /// <summary>
        /// Relies on Compute having already created both result sets, and pushes the stored colors
        /// to the chart through their identifiers.
        /// </summary>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            m_resultSet.Color = ColorK;
            m_resultSet2.Color = ColorD;

            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
            chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);
        }

        public override String GetName()
        {
            return "Fast Stochastic Oscillator - FSTO";
        }

        public override String GetShortName()
        {
            return "FSTO";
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
        /// startIdx of zero or less asks for a full rebuild; a positive value keeps existing points
        /// before startIdx and replaces only those from startIdx on.
        /// </summary>
        public override void Compute(int startIdx)
        {
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            List<FXChartData> dataset;
            int kInterval;
            int dInterval;
            lock (m_lock)
            {
                kInterval = IntervalK;
                dataset = RawData;
                dInterval = IntervalD;
            }
            FXTAResult res = Compute(dataset, kInterval, dInterval, startIdx);

            lock (m_lock)
            {
                // Both %K and %D results are needed; a null result leaves the existing lines
                // untouched, and so does an empty-list result on an incremental run.
                if ((res != null) && (res.resultSets.Length > 1) && (startIdx <= 0 || ((res.resultSets[0].Count > 0) && (res.resultSets[1].Count > 0))))
                {
                    List<Double?> kks = res.resultSets[0];

                    // The splice needs an existing line at least startIdx long. For example, with
                    // 100 stored points and startIdx 95, points 95 to 99 are dropped and the new
                    // list's entries from 95 on are appended. Any other case rebuilds the line
                    // under the identifier suffix "_1".
                    if ((m_resultSet != null) && (startIdx > 0) && (m_resultSet.Count() >= startIdx))
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(kks.GetRange(startIdx, kks.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier + "_1", kks, ColorK, FXChartType.LINE, "%K:");
                        ListResult.Add(m_resultSet);
                    }

                    List<Double?> dds = res.resultSets[1];

                    // %D follows the same splice-or-rebuild rule as %K, independently, under the
                    // suffix "_2".
                    if ((m_resultSet2 != null) && (startIdx > 0) && (m_resultSet2.Count() >= startIdx))
                    {
                        m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                        m_resultSet2.AddRange(dds.GetRange(startIdx, dds.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet2);
                        m_resultSet2 = new FXTAStudyResult(Identifier + "_2", dds, ColorD, FXChartType.LINE, "%D:");
                        ListResult.Add(m_resultSet2);
                    }
                }

                // Only %K values are passed to UpdateValue, and the loop stops at whichever is
                // shorter, the line or the bar list.
                if (m_resultSet != null)
                {
                    for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                    {
                        UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                    }
                }
            }
        }

        /// <summary>
        /// Same %K calculation as the four-argument overload, but %D is smoothed over slowAverage
        /// with the chosen method. dInterval only shifts the starting bar and takes part in the
        /// early-exit test. A method other than EMA or SMA leaves %D as an empty list.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int kInterval, int dInterval, int slowAverage, StudyMovingAverageMethod MAMethod, int startIdx)
        {
            int size = dataset.Count;
            if (size == 0) return null;

            List<Double?> ks = new List<Double?>(); //k values result set
            List<Double?> ds = new List<Double?>(); //d values result set

            // When the %D interval is longer than the %K interval, or there are fewer bars than
            // kInterval, the result is two empty lists and not null. Only an empty bar list
            // returns null.
            if ((dInterval > kInterval) || (size - kInterval + 1 <= 0))
            {
                FXTAResult k4res = new FXTAResult();
                k4res.resultSets = new List<Double?>[] { ks, ds };
                return k4res;
            }


            // Bars before kInterval - 1 have no full window. On an incremental run, %K also starts
            // dInterval - 1 bars before startIdx so the %D average at startIdx has its whole
            // window. For example, k=14, d=9: startIdx 0 gives 13 leading nulls, and startIdx 30
            // gives 22.
            int mini = Math.Max(kInterval - 1, startIdx - dInterval + 1);
            for (int i = 0; i < mini; i++)
                ks.Add(null);

            for (int i = mini; i < size; i++)
            {
                FXChartData curData = dataset[i];

                if (curData == null)
                {
                    ks.Add(null);
                    continue;
                }

                Double? min = curData.Low;
                Double? max = curData.High;
                bool independent = true;

                // Because i is at least kInterval - 1, i - j never goes below zero. A null bar
                // anywhere in the window makes this bar's %K null.
                for (int j = 1; j < kInterval; j++)
                {
                    FXChartData tempData = dataset[i - j];
                    if (tempData == null)
                    {
                        independent = false;
                        break;
                    }
                    min = Math.Min(min.Value, tempData.Low.Value);
                    max = Math.Max(max.Value, tempData.High.Value);
                }

                if (!independent)
                {
                    ks.Add(null);
                    continue;
                }

                // A flat window would divide by zero, so %K is set to the midpoint, 50.
                if (min == max)
                {
                    ks.Add(50);
                    continue;
                }

                // Example: with lowest low 1.10, highest high 1.20 and close 1.15, this gives
                // (0.05 / 0.10) * 100 = 50.
                Double? k = dataset[i].Close.Value - min;
                k /= max - min;
                k *= 100;
                ks.Add(k);
            }

            StudyMovingAverageMethod MA_BEING_USED = MAMethod;
            // Each %K value is wrapped as chart data so the moving-average routines can run over
            // it. A null %K stays a null entry in the same position.
            List<FXChartData> _dataset = new List<FXChartData>();
            foreach (double? k in ks)
            {
                if (k == null)
                {
                    _dataset.Add(null);
                    continue;
                }

                FXTATempData temp = new FXTATempData(0, 0, 0, 0, k.Value);
                _dataset.Add(temp);
            }

            switch (MA_BEING_USED)
            {
                case StudyMovingAverageMethod.EMA:
                    ds = FXTAStudyEMA.Compute(_dataset, slowAverage, startIdx, -1d).resultSets[0];
                    break;
                case StudyMovingAverageMethod.SMA:
                    ds = FXTAStudySMA.Compute(_dataset, slowAverage, startIdx).resultSets[0];
                    break;
            }
            
            FXTAResult res = new FXTAResult();
            res.resultSets = new List<Double?>[] { ks, ds };
            return res;
        }

        /// <summary>
        /// Default smoothing for the study: %D is a simple moving average of %K over interval2. %K
        /// uses the same window logic as the overload above.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int interval1, int interval2, int startIdx)
        {
            int size = dataset.Count;
            if (size == 0) return null;

            List<Double?> ks = new List<Double?>(); //k values result set
            List<Double?> ds; //d values result set

            // These conditions return two empty lists. With startIdx <= 0, the caller then
            // replaces both lines with empty ones.
            if ((interval2 > interval1) || (size - interval1 + 1 <= 0))
            {
                ds = new List<Double?>();
                FXTAResult k4res = new FXTAResult();
                k4res.resultSets = new List<Double?>[] { ks, ds };
                return k4res;
            }

            // The warm-up rule is the same as in the other overload: the later of the first full
            // %K window and interval2 - 1 bars before startIdx.
            int mini = Math.Max(interval1 - 1, startIdx - interval2 + 1);
            for (int i = 0; i < mini; i++)
                ks.Add(null);

            for (int i = mini; i < size; i++)
            {
                FXChartData curData = dataset[i];

                if (curData == null)
                {
                    ks.Add(null);
                    continue;
                }

                Double? min = curData.Low;
                Double? max = curData.High;
                bool independent = true;

                // A null bar inside the window gives a null %K for this bar, not a partial range.
                for (int j = 1; j < interval1; j++)
                {
                    FXChartData tempData = dataset[i - j];
                    if (tempData == null)
                    {
                        independent = false;
                        break;
                    }
                    min = Math.Min(min.Value, tempData.Low.Value);
                    max = Math.Max(max.Value, tempData.High.Value);
                }

                if (!independent)
                {
                    ks.Add(null);
                    continue;
                }

                if (min == max)
                {
                    ks.Add(50);
                    continue;
                }

                Double? k = dataset[i].Close.Value - min;
                k /= max - min;
                k *= 100;
                ks.Add(k);
            }

            List<FXChartData> _dataset = new List<FXChartData>();
            foreach (double? k in ks)
            {
                if (k == null)
                {
                    _dataset.Add(null);
                    continue;
                }

                FXTATempData temp = new FXTATempData(0, 0, 0, 0, k.Value);
                _dataset.Add(temp);
            }

            // startIdx is passed through so the average can start at the same point as the
            // incremental update.
            ds = FXTAStudySMA.Compute(_dataset, interval2, startIdx).resultSets[0];

            FXTAResult res = new FXTAResult();
            res.resultSets = new List<Double?>[] { ks, ds };
            return res;
        }

        /// <summary>
        /// Both lines leave ListResult before ClearResultSet runs on them, and all of this happens
        /// under m_lock so Compute cannot splice into a line while it is being cleared.
        /// </summary>
        protected internal override void Clear()
        {
            lock (m_lock)
            {
                ListResult.Remove(m_resultSet);
                ClearResultSet(ref m_resultSet);
                ListResult.Remove(m_resultSet2);
                ClearResultSet(ref m_resultSet2);
            }
        }
    }
}
