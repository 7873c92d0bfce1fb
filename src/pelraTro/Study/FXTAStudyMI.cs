/*
 * Computes a Mass Index line from chart bars and keeps it in the study's result list. Each bar's
 * high minus low is smoothed by a 9-period EMA, then that EMA is smoothed again. The ratio of
 * single to double EMA is summed over the last Interval bars. The instance Compute takes a
 * snapshot of RawData and Interval under m_lock and calls the static Compute outside the lock. It
 * then either splices the new tail into m_resultSet or replaces it, and pushes each value to the
 * chart.
 */
#pragma warning disable 1591
namespace pelraTro.Study {

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Windows.Forms.DataVisualization.Charting;
    using zalviVo.ChartDetail;
    using zalviVo.ChartSeries;
    using pelraTro.Data;

    ///<summary>
    ///Mass Index (MI).
    ///</summary>
    public class FXTAStudyMI : FXTAStudy
    {
        public FXTAStudyMI(zalviVo.FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Both fields are filled by SetParameter, and Compute reads Interval under m_lock.
        /// </summary>
        private int Interval;
        private Color Color;

        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] param = new FXTAParameter[2];
            param[0] = new FXTAParameter("MI Interval", FXTAParameter.ValueType.INTERVAL, 25);
            param[1] = new FXTAParameter("MI Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            // The indices follow the order built in RequiredParameter: 0 is the interval and 1 is
            // the color.
            Color = param[1].GetColor();
            Interval = param[0].GetInterval();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            // Copies the stored Color into the existing result set and the chart series, so the
            // line is recoloured without being recomputed.
            m_resultSet.Color = this.Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Mass Index - MI";
        }

        public override string GetShortName()
        {
            return "MI";
        }

        public override bool IsShowInExtraPanel()
        {
            return true;
        }

        protected override bool IsUseMaxMinCustomLabel()
        {
            return true;
        }

        protected override void UpdateAxisCustomLabelUsingMaxMin()
        {
            if (chartDetail != null)
            {
                double max = chartDetail.GetSeriesByIdentifier(Identifier).Max;
                double min = chartDetail.GetSeriesByIdentifier(Identifier).Min;
                // The y-axis gets three labels, for example max 27 and min 23 give mid 25.
                double mid = ((max + min) / 2);
                this.ListAxisLabels = new List<double>
                {
                    max,
                    min,
                    mid
                };
                chartDetail.SetCustomYAxisGrid(ListAxisLabels);
            }
        }

        #region Decimal Places

        protected override bool IsFixedDecimalPlaces()
        {
            return true;
        }

        protected override int GetDecimalPlacesAdjustment()
        {
            return 3;
        }

        #endregion

        #region Computation

        public override void Compute(int startIdx)
        {
            // decimal place
            SetDecimalFormatPattern();
            this.SetDecimalPlace(GetPriceDecimalPlaces());

            List<zalviVo.FXChartData> dataset;
            FXTAResult result = null;
            List<double?> maRes = null;
            int i;
            int interval;

            // Copies the inputs under the lock so that the computation itself runs without holding
            // it.
            lock (m_lock)
            {
                dataset = this.RawData;
                interval = this.Interval;
            }
            result = FXTAStudyMI.Compute(dataset, interval, startIdx);

            lock (m_lock)
            {
                if (result != null && result.resultSets.Length > 0)
                {
                    maRes = result.resultSets[0];
                    // This is the incremental path when the previous result has at least startIdx
                    // values. For example, with 100 stored values and startIdx 95, the last 5 are
                    // removed and maRes[95..] is appended. Otherwise the result is rebuilt and
                    // re-registered in ListResult.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(maRes.GetRange(startIdx, maRes.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, maRes, Color, zalviVo.FXChartConst.FXChartType.Line, "");
                        ListResult.Add(m_resultSet);
                    }
                }
                if (m_resultSet == null)
                {
                    return;
                }
                // Sends values up to the shorter of the result and the dataset, pairing each with
                // its bar's timestamp.
                for (i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                {
                    UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                }
            }
        }

        public static FXTAResult Compute(List<zalviVo.FXChartData> dataset, int interval, int startIdx)
        {
            // An empty dataset yields null, which leaves the instance Compute's result handling
            // untouched.
            int length = dataset.Count;
            if (length == 0)
            {
                return null;
            }
            int i;
            var res = new List<double?>();
            // res has one entry per bar, starting as null, so its indices line up with dataset.
            res.AddRange(Enumerable.Repeat<double?>(null, length));
            double sum;

            var hl = new List<double?>();
            hl.AddRange(Enumerable.Repeat<double?>(null, length));
            for (i = 0; i < length; i++)
            {
                zalviVo.FXChartData f = dataset[i];
                // A null bar leaves its range entry null.
                if (f != null)
                {
                    sum = f.High.Value - f.Low.Value;
                    hl[i] = sum;
                }
            }
            // The EMA period is fixed at 9 and does not depend on Interval.
            var singleEMA = FXTAStudyEMA.Compute(hl, 9);
            var doubleEMA = FXTAStudyEMA.Compute(singleEMA, 9);

            // Starting at interval - 1 keeps idx - j from going below 0. For example, interval 25
            // and startIdx 0 first give idx 24, which covers bars 0 to 24. Bars before startIdx
            // stay null in res.
            for (int idx = Math.Max(interval - 1, startIdx); idx < length; idx++)
            {
                sum = 0;
                bool complete = true;
                for (int j = 0; j < interval; j++)
                {
                    if (singleEMA[idx - j] == null || doubleEMA[idx - j] == null)
                    {
                        complete = false;
                        break;
                    }
                    // A zero double EMA is skipped, so it adds nothing to the sum instead of being
                    // divided by.
                    if (doubleEMA[idx - j].Value != 0)
                    {
                        sum += singleEMA[idx - j].Value / doubleEMA[idx - j].Value;
                    }
                }
                // A window with any null EMA value, or a sum that is not positive, leaves that bar
                // null.
                if (complete && sum > 0)
                {
                    res[idx] = sum;
                }
            }
            var result = new FXTAResult();
            result.resultSets = new List<double?>[] { res };
            return result;
        }

        #endregion    // computation end
    }
}
#pragma warning restore 1591
