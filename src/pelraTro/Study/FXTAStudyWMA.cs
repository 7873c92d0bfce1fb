/*
 * Computes a weighted moving average of bar prices and publishes it as a line series on the main
 * chart rather than in an extra panel. RequiredParameter declares the interval and colour, and
 * SetParameter reads them back by the same array positions. Compute(startIdx) copies RawData and
 * Interval under m_lock, runs the static calculation outside the lock, then locks again to merge
 * the output into m_resultSet and push each value with its bar timestamp. UpdateParameter
 * re-applies the stored Color to the existing result set and the chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading;

using pelraTro.Data;
using zalviVo.ChartDetail;

using zalviVo;

namespace pelraTro.Study
{
    public class FXTAStudyWMA : FXTAStudy
    {
        public FXTAStudyWMA(FXChart chart) : base(chart)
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
            FXTAParameter[] param;
            param = new FXTAParameter[2];

            // Defaults are a 10-bar interval and opaque red.
            param[0] = new FXTAParameter("WMA Interval", FXTAParameter.ValueType.INTERVAL, 10);
            param[1] = new FXTAParameter("WMA Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255,255,0,0));

            return param;
        }        

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            // Index 1 holds the colour and index 0 the interval, matching the order built in
            // RequiredParameter.
            Color = param[1].GetColor();
            Interval = param[0].GetInterval();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            m_resultSet.Color = Color;
            // Assumes Compute has already created m_resultSet.
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Weighted Moving Average - WMA";
        }

        public override string GetShortName()
        {
            return "WMA";
        }

        public override bool IsShowInExtraPanel()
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
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            bool lockTaken = false;
            List<FXChartData> dataset;
            int interval;
            try
            {
                // Only the data reference and the interval are read under the lock, so the
                // weighted loop runs without holding m_lock.
                Monitor.Enter(m_lock, ref lockTaken);
                dataset = RawData;
                interval = Interval;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lock);
            }
            var ret = Compute(dataset, interval, startIdx);

            lockTaken = false;
            try
            {
                Monitor.Enter(m_lock, ref lockTaken);

                if (ret != null && ret.resultSets.Length > 0)
                {
                    List<double?> resultSet = ret.resultSets[0];
                    // The static calculation leaves entries before startIdx null. When an existing
                    // series covers startIdx, it keeps its first startIdx values and takes only
                    // the fresh tail. A startIdx of 0, or a series shorter than startIdx, rebuilds
                    // the whole series instead.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        // update last values
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(resultSet.GetRange(startIdx, resultSet.Count - startIdx));
                    }
                    else
                    {
                        // remove old one
                        ListResult.Remove(m_resultSet);
                        // create new one
                        m_resultSet = new FXTAStudyResult(Identifier, resultSet, this.Color, FXChartConst.FXChartType.Line, "");
                        ListResult.Add(m_resultSet);
                    }
                }

                if (m_resultSet != null)
                {
                    // Bounded by both counts, so a series longer than the bar list never indexes
                    // past the data.
                    for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                    {
                        // Pairs each value with the timestamp of the bar at the same index.
                        this.UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lock);
            }
        }

        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx = 0)
        {
            return Compute(dataset, interval, startIdx, StudyCalculationPrice.CLOSE);
        }

        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx, StudyCalculationPrice applied_price)
        {
            // An empty list returns null, which the instance Compute skips before merging.
            int size = dataset.Count;
            if (size == 0)
                return null;

            List<double?> retArray = new List<double?>();
            // Every slot starts null, so bars before the first full window and bars before
            // startIdx stay empty.
            retArray.AddRange(Enumerable.Repeat((double?)null, size));
            double wma;
            double tmp = 0;
            // tmp is the sum of the weights 1..interval; for the default 10 it is 55.
            for (int i = 1; i <= interval; i++)
            {
                tmp += i;
            }
            for (int i = startIdx; i < size; i++)
            {
                // The first full window ends at index interval-1; with interval 3 that is index 2.
                if (i >= (interval-1))
                {
                    wma = 0;
                    bool m_no_data = true;
                    // k counts back from the newest bar. The newest bar gets weight interval, and
                    // the oldest gets weight 1.
                    for (int k = 0; k < interval; k++)
                    {
                        FXChartData val = dataset[i - k];
                        // A null bar anywhere in the window clears the flag, and that output slot
                        // stays null.
                        if (val == null)
                        {
                            m_no_data = false;
                            break;
                        }
                        // Close is the fallback, so an unlisted price type in the default branch
                        // still uses Close.
                        double m_val = (double)val.Close;
                        switch (applied_price)
                        {
                            case StudyCalculationPrice.CLOSE:
                                m_val = (double)val.Close;
                                break;
                            case StudyCalculationPrice.OPEN:
                                m_val = (double)val.Open;
                                break;
                            case StudyCalculationPrice.HIGH:
                                m_val = (double)val.High;
                                break;
                            case StudyCalculationPrice.LOW:
                                m_val = (double)val.Low;
                                break;
                            case StudyCalculationPrice.MEDIAN:
                                m_val = ((double)val.High + (double)val.Low) / 2;
                                break;
                            case StudyCalculationPrice.TYPICAL:
                                m_val = ((double)val.High + (double)val.Low + (double)val.Close) / 3;
                                break;
                            case StudyCalculationPrice.WEIGHTED:
                                // Close is counted twice, giving (High + Low + 2·Close) / 4.
                                m_val = ((double)val.High + (double)val.Low + (double)val.Close + (double)val.Close) / 4;
                                break;
                            default:
                                break;
                        }
                        // With interval 3 and prices 10, 11, 12 ending at i=2: 3·12 + 2·11 + 1·10
                        // = 68, and 68 / 6 ≈ 11.33.
                        wma += m_val * (interval - k);
                    }
                    if (m_no_data)
                    {
                        wma = wma / tmp;
                        retArray[i] = wma;
                    }
                }
            }

            FXTAResult ret = new FXTAResult();
            // A single series is returned at resultSets[0].
            ret.resultSets = new List<double?>[] { retArray };
            return ret;
        }
    }
}
