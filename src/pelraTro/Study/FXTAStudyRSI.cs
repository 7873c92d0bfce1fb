/*
 * Computes a Relative Strength Index line from closing prices and keeps it in step with the
 * chart's data. The instance Compute takes the raw bars and the interval under m_lock, then runs
 * the static Compute over the whole series. It then merges the fresh values into the stored result
 * from startIdx onward and pushes each value to the chart by timestamp. The static Compute splits
 * consecutive price changes into a gain series and a loss series, averages each with FXTAStudyEMA,
 * and turns their ratio into a value from 0 to 100. Interval and Color come from SetParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using pelraTro.Data;
using pelraTro.Util;
using zalviVo;

namespace pelraTro.Study
{
    public class FXTAStudyRSI : FXTAStudy
    {
        public FXTAStudyRSI(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Per-bar gain averages kept from the last Compute; the entry at startIdx - 1 is read back
        /// as a seed, and a missing or null entry leaves that seed at -1.
        /// </summary>
        private List<double?> m_prevUpAvgSet;
        /// <summary>
        /// Per-bar loss averages, kept and read back the same way as m_prevUpAvgSet.
        /// </summary>
        private List<double?> m_prevDownAvgSet;
        private Int32 Interval;
        private Color Color;

        public override FXTAParameter[] RequiredParameter()
        {
            // Order matters: SetParameter reads index 0 as the interval (default 14) and index 1
            // as the line colour (default opaque red).
            FXTAParameter[] param = new FXTAParameter[2];
            param[0] = new FXTAParameter("RSI Interval", FXTAParameter.ValueType.INTERVAL, 14);
            param[1] = new FXTAParameter("RSI Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            Int32 _interval = param[0].GetInterval();
            Color color = param[1].GetColor();

            base.SetParameter(param);
            Interval = _interval;
            Color = color;
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            // Assumes Compute has already created m_resultSet; the stored Color is copied onto it,
            // and the chart series with the same identifier is recoloured.
            base.UpdateParameter(param);

            m_resultSet.Color = Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override String GetName()
        {
            return "Relative Strength Index - RSI";
        }

        public override String GetShortName()
        {
            return "RSI";
        }

        public override Boolean IsShowInExtraPanel()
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

        /**
         * <strong>Override specific for RSI</strong>
         * <br/><br/>
         * Compute the RSI of FXTA study.
         * 
         * @param startIdx  start index of the (wanted)result in datalist to start
         */
        public override void Compute(int startIdx)
        {
            // The lock on the instance serialises whole recomputations, while m_lock guards only
            // the short snapshot and merge phases around the calculation.
            lock (this)
            {
                SetDecimalFormatPattern();
                SetDecimalPlace(GetPriceDecimalPlaces());

                List<FXChartData> dataSet;
                Int32 interval;
                double prevUpAvgValue = -1, prevDownAvgValue = -1;

                lock (m_lock)
                {
                    dataSet = RawData;
                    interval = Interval;

                    // A seed is taken only for an incremental run (startIdx above 0) whose stored
                    // list reaches back to startIdx - 1 and holds a value there.
                    if (m_prevUpAvgSet != null && startIdx != 0 && m_prevUpAvgSet.Count >= startIdx && m_prevUpAvgSet[startIdx - 1].HasValue)
                    {
                        prevUpAvgValue = m_prevUpAvgSet[startIdx - 1].Value;
                    }

                    if (m_prevDownAvgSet != null && startIdx != 0 && m_prevDownAvgSet.Count >= startIdx && m_prevDownAvgSet[startIdx - 1].HasValue)
                    {
                        prevDownAvgValue = m_prevDownAvgSet[startIdx - 1].Value;
                    }
                }

                // The full calculation runs outside m_lock on the references taken above; the
                // static method restarts from index 0 whatever startIdx is.
                FXTAResult allResult = FXTAStudyRSI.Compute(dataSet, interval, startIdx, prevUpAvgValue, prevDownAvgValue, StudyCalculationPrice.CLOSE);

                lock (m_lock)
                {
                    // A null result (empty data) leaves the stored line untouched, though its
                    // existing values are still pushed to the chart below.
                    if (allResult != null && allResult.resultSets.Length > 2)
                    {
                        List<double?> tempRes = allResult.resultSets[0];

                        // An incremental merge keeps the values before startIdx and replaces the
                        // tail. For example, 100 stored values, startIdx 98 and 101 fresh values
                        // remove two and append three, giving 101.
                        if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                        {
                            m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                            m_resultSet.AddRange(tempRes.GetRange(startIdx, tempRes.Count - startIdx));
                        }
                        else
                        {
                            // On a first or full run, the old series object is swapped out of
                            // ListResult for a new one built from the whole fresh list.
                            ListResult.Remove(m_resultSet);
                            m_resultSet = new FXTAStudyResult(this.Identifier, tempRes, Color, FXChartConst.FXChartType.LINE, "");
                            ListResult.Add(m_resultSet);
                        }

                        // keep FXTAStudyEMA temp result for next time computation
                        List<double?> upAvgSet = allResult.resultSets[1];
                        if (m_prevUpAvgSet != null && startIdx > 0 && m_prevUpAvgSet.Count >= startIdx)
                        {
                            m_prevUpAvgSet.RemoveRange(startIdx, m_prevUpAvgSet.Count - startIdx);
                            m_prevUpAvgSet.AddRange(upAvgSet.GetRange(startIdx, upAvgSet.Count - startIdx));
                        }
                        else
                        {
                            m_prevUpAvgSet = upAvgSet;
                        }

                        List<double?> downAvgSet = allResult.resultSets[2];
                        if (m_prevDownAvgSet != null && startIdx > 0 && m_prevDownAvgSet.Count >= startIdx)
                        {
                            m_prevDownAvgSet.RemoveRange(startIdx, m_prevDownAvgSet.Count - startIdx);
                            m_prevDownAvgSet.AddRange(downAvgSet.GetRange(startIdx, downAvgSet.Count - startIdx));
                        }
                        else
                        {
                            m_prevDownAvgSet = downAvgSet;
                        }
                    }

                    if (m_resultSet != null)
                    {
                        // Every stored value is pushed again, up to the shorter of the result and
                        // the data, each paired with its bar's timestamp.
                        for (Int32 i = 0; i < m_resultSet.Count() && i < dataSet.Count; i++)
                        {
                            UpdateValue(i, m_resultSet.ValueAt(i), dataSet[i].Timestamp);
                        }
                    }
                }

                UpdateAxisCustomLabel();
            }
        }

        public static FXTAResult Compute(List<FXChartData> dataset, Int32 interval, Int32 startIdx, double prevUpAvg, double prevDownAvg, StudyCalculationPrice applied_price)
        {
            Int32 datasetLen = dataset.Count;
            double resultValue;

            // Empty input yields null, which the instance Compute treats as nothing to merge.
            if (datasetLen == 0)
            {
                return null;
            }

            startIdx = 0; // start from beginning
            List<double?> resultSet = new List<double?>();
            // All three output lists start as nulls, one slot per bar, so their indexes line up
            // with dataset.
            resultSet.AddRange(Enumerable.Repeat<double?>(null, datasetLen));
            List<double?> upAvgSet = new List<double?>();
            upAvgSet.AddRange(Enumerable.Repeat<double?>(null, datasetLen));
            List<double?> downAvgSet = new List<double?>();
            downAvgSet.AddRange(Enumerable.Repeat<double?>(null, datasetLen));
            double upCount, downCount;
            List<FXChartData> upDataSet = new List<FXChartData>();
            List<FXChartData> downDataSet = new List<FXChartData>();
            FXTAResult allResult = null;

            // With startIdx forced to 0, the second test always holds for a positive interval, so
            // fewer bars than the interval returns the all-null sets.
            if (datasetLen < interval && startIdx - interval < 0)
            {
                allResult = new FXTAResult();
                allResult.resultSets = new List<double?>[] { resultSet, upAvgSet, downAvgSet };
                return allResult;
            }

            for (Int32 i = startIdx; i < datasetLen; i++)
            {
                if (i < 0)
                {
                    continue;
                }

                // Bar 0 has no predecessor and gets null placeholders. Every pass adds exactly one
                // entry to each list, so upDataSet index i stays aligned with bar i.
                if (i == 0)
                {
                    upDataSet.Add(null);
                    downDataSet.Add(null);

                    continue;
                }

                FXChartData prevData = dataset[i - 1];
                FXChartData data = dataset[i];

                if (prevData == null || data == null)
                {
                    upDataSet.Add(null);
                    downDataSet.Add(null);

                    continue;
                }

                // A rise goes wholly to the gain side and a fall, as a positive amount, to the
                // loss side; an unchanged price counts 0 on both.
                double diff = Helper.GetDataFromChartData(data, applied_price) - Helper.GetDataFromChartData(prevData, applied_price);

                if (diff > 0)
                {
                    upCount = diff;
                    downCount = 0;
                }
                else
                {
                    upCount = 0;
                    downCount = -diff; // abs(negative)
                }

                // Each amount is wrapped as chart data with only the last field set, so it can be
                // passed to FXTAStudyEMA in a list of chart data.
                upDataSet.Add(new FXTATempData(0, 0, 0, 0, upCount));
                downDataSet.Add(new FXTATempData(0, 0, 0, 0, downCount));
            }


            // Both series are averaged with the same interval and with 1.0 / interval as the final
            // argument, about 0.0714 for the default 14.
            List<double?> upAvgList = FXTAStudyEMA.Compute(upDataSet, interval, startIdx, -1, 1.0 / interval).resultSets[0];
            List<double?> downAvgList = FXTAStudyEMA.Compute(downDataSet, interval, startIdx, -1, 1.0 / interval).resultSets[0];

            for (Int32 j = 0; j < upAvgList.Count; j++)
            {
                if (upAvgList[j] == null)
                {
                    continue;
                }

                if (downAvgList[j] == null)
                {
                    continue;
                }

                if (upDataSet[j] == null || downDataSet[j] == null)
                {
                    continue;
                }

                // The first interval bars are left null, so with interval 14 the earliest value
                // appears at index 14.
                if (j < interval)
                {
                    continue;
                }

                // For example, an average gain of 0.6 and an average loss of 0.2 give rawRs 3 and
                // 100 - 100 / 4 = 75. A zero loss with a positive gain makes rawRs infinite and
                // the expression 100.
                double rawRs = upAvgList[j].Value / downAvgList[j].Value;
                resultValue = FXTAStudy.RoundDouble(100 - 100 / (1 + rawRs));
                resultSet[startIdx + j] = resultValue;
            }

            allResult = new FXTAResult();
            // upAvgSet and downAvgSet go out in slots 1 and 2, which the instance Compute stores
            // as its seed lists.
            allResult.resultSets = new List<double?>[] { resultSet, upAvgSet, downAvgSet };
            return allResult;
        }
    }
}
