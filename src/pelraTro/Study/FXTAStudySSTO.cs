/*
 * Computes a slow stochastic oscillator as two lines, K and D, drawn in an extra chart panel.
 * SetParameter stores three intervals and two colors. The instance Compute reads the raw data and
 * intervals under m_lock, runs the static Compute outside the lock, then either replaces each
 * result set's tail from startIdx or rebuilds the set, and finally pushes the K values to
 * UpdateValue. The static Compute finds where each close sits in the high-low range of the last
 * interval1 bars, averages that over interval2 bars to get K, and averages K over interval3 bars
 * to get D. UpdateParameter and Clear act on the two result sets that Compute creates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using zalviVo;
using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudySSTO : FXTAStudy
    {
        public FXTAStudySSTO(FXChart chart) : base(chart)
        {
        }

        //Slow Stochastic Oscillator - SSTO

        private FXTAStudyResult m_resultSet2 = null;

        //parameter

        private int IntervalKFast, IntervalKSlow, IntervalDSlow;

        private Color ColorK
        {
            get;
            set;
        }

        private Color ColorD
        {
            get;
            set;
        }

        /// <summary>
        /// The order of this array fixes the indices SetParameter reads: 0 to 2 are intervals and 3
        /// to 4 are colors.
        /// </summary>
        public override FXTAParameter[] RequiredParameter()
        {
            return new FXTAParameter[] {   
                    new FXTAParameter("K Fast Interval", FXTAParameter.ValueType.INTERVAL, 14),
                    new FXTAParameter("K Slow Interval", FXTAParameter.ValueType.INTERVAL, 3),
                    new FXTAParameter("D Slow Interval", FXTAParameter.ValueType.INTERVAL, 9),
                    new FXTAParameter("SSTO K Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255,255,0,0)),
                    new FXTAParameter("SSTO D Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255,0,0,255))
                };
        }


        //" K Fast Interval", "K Slow Interval", "D Slow Interval", " SSTO K Color", "SSTO D Color"
        public  override void SetParameter(FXTAParameter[] param)
        {   
            base.SetParameter(param);
            Color colorK = param[3].GetColor();
            ColorK = colorK;
            Color colorD = param[4].GetColor();
            ColorD = colorD;
            IntervalKFast = param[0].GetInterval();
            IntervalKSlow = param[1].GetInterval();
            IntervalDSlow = param[2].GetInterval();
        }

         public override void UpdateParameter(FXTAParameter[] param)
        {
                base.UpdateParameter(param);

                // The colors come from the properties, so the result sets take whatever
                // SetParameter last stored.
                m_resultSet.Color = ColorK;

                chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);

                m_resultSet2.Color = ColorD;
                   
                chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);
        }


        public override string GetName()
        {
            return "Slow Stochastic Oscillator - SSTO";
        }

        public override string GetShortName()
        {
            return "SSTO";
        }

        public override bool IsShowInExtraPanel()
        {
            return true;
        }

        protected override bool IsUseMaxMinCustomLabel()
        {
            return false;
        }

       

        protected override bool IsFixedDecimalPlaces() {
        
            return true;
        }

         protected override int GetDecimalPlacesAdjustment() {
            return 3;
        }

        public override void Compute(int startIdx)
        {
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            int interval1;
            int interval2;
            List<FXChartData> dataset;
            int interval3;
            // The data and intervals are copied under the lock so the long calculation can run
            // unlocked on one consistent set of values.
            lock (m_lock)
            {
                dataset = RawData;
                interval1 = this.IntervalKFast;
                interval2 = this.IntervalKSlow;
                interval3 = this.IntervalDSlow;
            }

            FXTAResult tempResult = Compute(dataset, interval1, interval2, interval3, startIdx);

            List<double?> resultV1;
            List<double?> resultV2;
            lock (m_lock)
            {
                // A null result, which comes from an empty dataset, leaves both result sets
                // untouched.
                if (tempResult != null && tempResult.resultSets.Length > 0)
                {
                    resultV1 = tempResult.resultSets[0];

                    // Incremental path: the first startIdx values are kept and the rest is
                    // replaced by the fresh tail. For example, with startIdx 100 and 120 stored
                    // values, 20 are removed and resultV1 from index 100 onward is appended.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(resultV1.GetRange(startIdx, resultV1.Count - startIdx));
                    }
                    else
                    {
                        // The old set is removed from ListResult before the new one is added, so
                        // the list never holds two K lines.
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier + "_1", resultV1, ColorK, FXChartConst.FXChartType.LINE_REAL_TIME, "K:");
                        ListResult.Add(m_resultSet);
                    }

                    resultV2 = tempResult.resultSets[1];

                    if (m_resultSet2 != null && startIdx > 0 && m_resultSet2.Count() >= startIdx)
                    {
                        m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                        m_resultSet2.AddRange(resultV2.GetRange(startIdx, resultV2.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet2);
                        m_resultSet2 = new FXTAStudyResult(Identifier + "_2", resultV2, ColorD, FXChartConst.FXChartType.LINE_REAL_TIME, "D:");
                        ListResult.Add(m_resultSet2);
                    }
                }

                if (m_resultSet != null)
                {
                    // The loop stops at the shorter of the two lists, and it skips null bars
                    // because they have no timestamp.
                    for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                    {
                        if (dataset[i] == null)
                        {
                            continue;
                        }
                        UpdateValue(i, m_resultSet.ValueAt(i),
                            (dataset[i]).Timestamp
                              );
                    }
                }
            }
        }

        public static FXTAResult Compute(List<FXChartData> dataset, int interval1, int interval2, int interval3, int startIdx)
        {
            int datasetCount = dataset.Count;
            if (datasetCount == 0)
            {
                return null;
            }


            //calculate result1

            List<double?> result1 = new List<double?>();
            // Two empty lists are returned when interval2 exceeds interval1 or when there are
            // fewer bars than interval1.
            if (interval2 > interval1 || datasetCount - interval1 + 1 <= 0)
            {
                List<double?> o1 = new List<double?>();
                List<double?> o2 = new List<double?>();
                FXTAResult fxtaRes = new FXTAResult();
                fxtaRes.resultSets = new List<double?>[2] { o1, o2 };
                return fxtaRes;
            }
            //add first value = null
            result1.AddRange(Enumerable.Repeat((double?)null, interval1 - 1));

            for (int i = interval1 - 1; i < datasetCount; i++)
            {
                var current = dataset[i];

                if (current == null)
                {
                    result1.Add(null);
                    continue;
                }

                double low = current.Low.Value;
                double high = current.High.Value;
                bool isAddResult = true;
                //find low and high
                for (int j = 1; j < interval1; j++)
                {
                    var next = dataset[i - j];
                    if (next == null)
                    {
                        isAddResult = false;
                        break;
                    }
                    low = Math.Min(low, next.Low.Value);
                    high = Math.Max(high, next.High.Value);
                }

                if (!isAddResult)
                {
                    result1.Add(null);
                }
                else
                {
                    // A flat range would divide by zero, so the midpoint 50 is used instead.
                    if (low == high)
                    {
                        result1.Add(50);
                    }
                    else
                    {
                        // Example: low 10, high 20 and close 17 give (17-10)/(20-10)*100 = 70.
                        double value = dataset[i].Close.Value - low;
                        value = value / (high - low);
                        value = value * 100;
                        result1.Add(RoundDouble(value));
                    }
                }
            }

            // interval1-1, +1 highlow +1 closeprice

            //calculate result2

            List<FXChartData> tempData1 = new List<FXChartData>(result1.Count);

            // The percentages are wrapped in FXTATempData so the SMA routine, which takes chart
            // data, can average them. Null entries stay null, so gaps carry through.
            foreach (double? d in result1)
            {
                if (d.HasValue)
                {
                    tempData1.Add(new FXTATempData(0, 0, 0, 0, d.Value));
                }
                else
                {
                    tempData1.Add(null);
                }
            }

            // The start index is moved back by interval3-1 and clamped at 0, so every K value
            // inside the first changed D window is recomputed. For example, startIdx 100 with
            // interval3 9 starts K at 92.
            var result1SMA = FXTAStudySMA.Compute(tempData1, interval2, Math.Max(0, startIdx - interval3 + 1));

            List<double?> result2 = result1SMA.resultSets[0];


            //calculate result3

            List<FXChartData> tempData2 = new List<FXChartData>(result2.Count);

            foreach (double? d in result2)
            {
                if (d.HasValue)
                {
                    tempData2.Add(new FXTATempData(0, 0, 0, 0, d.Value));
                }
                else
                {
                    tempData2.Add(null);
                }
            }

            var result2SMA = FXTAStudySMA.Compute(tempData2, interval3, startIdx);

            List<double?> result3 = result2SMA.resultSets[0];

            FXTAResult result = new FXTAResult();
            // Only the smoothed K (result2) and D (result3) are returned, and the raw percentages
            // in result1 are dropped.
            result.resultSets = new List<double?>[2] { result2, result3 };


            return result;

        }

        //---------------------Utility------------------------

        protected internal override void Clear()
        {
            // Both sets are detached from ListResult and then cleared while the lock is held, so
            // Compute cannot add to them during the clear.
            lock (m_lock)
            {
                ListResult.Remove(m_resultSet);
                ListResult.Remove(m_resultSet2);

                ClearResultSet(ref m_resultSet);
                ClearResultSet(ref m_resultSet2);
            }
        }

    }

}
