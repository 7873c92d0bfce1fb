/*
 * Computes momentum, meaning each bar's price minus the price `interval` bars earlier, and keeps
 * it as one line series drawn in a separate panel. SetParameter stores the interval and color, and
 * UpdateParameter applies the color to the existing result. The instance Compute copies RawData
 * and Interval under m_lock and runs the static Compute outside the lock. It then either replaces
 * the tail of the stored result from startIdx or builds a new result, and re-publishes every value
 * with its timestamp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using zalviVo;
using pelraTro.Data;
using pelraTro.Util;
using zalviVo.ChartDetail;
using static zalviVo.FXChartConst;

namespace pelraTro.Study
{
    public class FXTAStudyMOM : FXTAStudy
    {
        public FXTAStudyMOM(FXChart chart) : base(chart)
        {
        }

        private int Interval = 0;
        private System.Drawing.Color Color;
        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] param = new FXTAParameter[2];
            param[0] = new FXTAParameter("MOM Interval", FXTAParameter.ValueType.INTERVAL, 10);
            param[1] = new FXTAParameter("MOM Color", FXTAParameter.ValueType.COLOR, System.Drawing.Color.FromArgb(255, 255, 0, 0));
            return param;
        }
        /// <summary>
        /// Indexes follow the order built in RequiredParameter: slot 0 is the interval and slot 1
        /// is the color.
        /// </summary>
        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            Color = param[1].GetColor();
            Interval = param[0].GetInterval();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            // Takes the Color field as last stored by SetParameter, then tells the chart detail
            // about the new color through the result's identifier.
            m_resultSet.Color = this.Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "MOM";
        }

        public override string GetShortName()
        {
            return "MOM";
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
            return 0;
        }

        public override void Compute(int startIdx)
        {
            SetDecimalFormatPattern();

            SetDecimalPlace(this.GetPriceDecimalPlaces());

            List<FXChartData> dataset;
            int interval;
            lock (m_lock)
            {
                dataset = RawData;
                interval = Interval;
            }
            FXTAResult input = Compute(dataset,
                                    interval,
                                    startIdx,
                                    FXTAStudy.StudyCalculationPrice.CLOSE);

            lock (m_lock)
            {
                if (input != null && input.resultSets.Length > 0)
                {
                    List<Double?> output = input.resultSets[0];
                    // Only an existing result at least startIdx long with startIdx above zero is
                    // patched in place. For example, with 100 stored values and startIdx 95, five
                    // entries are dropped and output[95..] is appended. Any other case rebuilds
                    // the whole result.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(output.GetRange(startIdx, output.Count - startIdx));
                    }
                    else
                    {
                        // The old result is removed before the new one is added, so ListResult
                        // keeps a single entry for this study.
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, output, this.Color, FXChartType.Line, "");
                        ListResult.Add(m_resultSet);
                    }
                }
                if (m_resultSet != null)
                {
                    // Every value is pushed again, not only the new tail, up to the shorter of
                    // the series and the raw data copied above.
                    for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                    {
                        UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                    }
                }
            }
        }

        public static FXTAResult Compute(List<FXChartData> dataset,
                                                int interval,
                                                int startIdx = 0,
                                                FXTAStudy.StudyCalculationPrice applied_price = FXTAStudy.StudyCalculationPrice.CLOSE)
        {
            // startIdx does not limit the work here: the full series is always computed, and the
            // caller slices off the part it needs.
            int count = dataset.Count;
            if (count == 0)
            {
                return null;
            }
            List<Double?> output = new List<double?>();
            // Pre-filling with nulls leaves the first `interval` positions and any bar with
            // missing data as gaps.
            output.AddRange(Enumerable.Repeat((double?)null, count));

            // With interval 10 and 25 bars, i runs from 0 to 14 and fills output[10..24] with
            // price[i+10] minus price[i]. If interval is at least the bar count, the loop never
            // runs and every value stays null.
            for (int i = 0; i < count - interval; i++)
            {
                FXChartData data1 = dataset[i];
                FXChartData data2 = dataset[i + interval];
                if (data1 != null && data2 != null)
                {
                    double dataPrice = Helper.GetDataFromChartData(data2, applied_price);
                    double dataPrevPrice = Helper.GetDataFromChartData(data1, applied_price);
                    double momo = FXTAStudy.RoundDouble(dataPrice - dataPrevPrice);
                    output[i + interval] = momo;
                }
            }
            return new FXTAResult() { resultSets = new List<Double?>[] { output } };
        }
    }
}
