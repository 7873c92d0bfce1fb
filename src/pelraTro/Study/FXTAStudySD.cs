/*
 * Computes a rolling standard deviation of prices over a trailing window and plots it as a line in
 * an extra chart panel. The instance Compute copies RawData and Interval under m_lock, runs the
 * static close-price overload outside the lock, then either splices the new values into the
 * existing result or replaces it. Finally it pushes each value with its bar timestamp through
 * UpdateValue. Each window's mean comes from the SMA (or EMA) study, and the squared deviations
 * are divided by interval, not interval minus one.
 */
using System;
using System.Collections.Generic;
using zalviVo.ChartDetail;
using System.Linq;
using System.Drawing;
using pelraTro.Data;
using pelraTro.Util;
using zalviVo;

namespace pelraTro.Study
{
    public class FXTAStudySD : FXTAStudy
    {
        public FXTAStudySD(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Window length taken from parameter index 0; it stays 0 until SetParameter runs.
        /// </summary>
        int Interval;
        Color Color { get; set; }

        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] paramList = new FXTAParameter[2];
            paramList[0] = new FXTAParameter("SD Interval", FXTAParameter.ValueType.INTERVAL, 10);
            paramList[1] = new FXTAParameter("SD Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            return paramList;

        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            // Parameters are read by position, matching RequiredParameter: index 0 is the
            // interval, index 1 the color.
            Color = param[1].GetColor();
            Interval = param[0].GetInterval();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            // Copies the Color field onto the current result and recolors the plotted series,
            // found by its identifier.
            m_resultSet.Color = Color;

            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Standard Deviation - StdDev";
        }

        public override string GetShortName()
        {
            return "SD";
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
            double max;
            double min;
            double avg;

            // Labels the Y axis at the series max, min and their midpoint: max 0.0042 and min
            // 0.0010 give 0.0042, 0.0010 and 0.0026.
            if (null != chartDetail)
            {
                max = chartDetail.GetSeriesByIdentifier(Identifier).Max;
                min = chartDetail.GetSeriesByIdentifier(Identifier).Min;
                avg = (max + min) / 2;

                ListAxisLabels = new List<double>() { max, min, avg };

                chartDetail.SetCustomYAxisGrid(ListAxisLabels);
            }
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

            List<FXChartData> dataset;
            int interval;
            // Only the snapshot is taken under the lock, so the calculation itself does not hold
            // it.
            lock (m_lock)
            {
                dataset = RawData;
                interval = this.Interval;
            }


            FXTAResult result = Compute(dataset, interval, startIdx);

            lock (m_lock)
            {
                if (result != null && result.resultSets.Length > 0)
                {
                    List<double?> resultSD = result.resultSets[0];

                    // Incremental path: values before startIdx are kept and the tail is replaced.
                    // With 100 stored values, startIdx 98 and a new 101-value result, 2 are
                    // removed and indices 98 to 100 are appended.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);

                        m_resultSet.AddRange(resultSD.GetRange(startIdx, resultSD.Count - startIdx));
                    }
                    else
                    {
                        // Taken on a first run, when startIdx is 0, or when startIdx lies past the
                        // stored values. The old series leaves ListResult so only one copy is
                        // shown.
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, resultSD, Color, FXChartConst.FXChartType.Line, "");

                        ListResult.Add(m_resultSet);
                    }
                }

                //update
                if (m_resultSet != null)
                {
                    // Bounded by both lengths so a result longer than the data never reads past
                    // dataset.
                    for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                    {
                        UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                    }
                }
            }

        }


        /// <summary>
        /// Same calculation with a chosen moving average and applied price. Returns null for an
        /// empty dataset. For any method other than SMA or EMA, calculatedMA stays all null, so
        /// every output entry stays null. The EMA branch ignores startIdx.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx, StudyMovingAverageMethod movingAverageMethod, StudyCalculationPrice applied_price)
        {
            int len = dataset.Count;
            if (len == 0) return null;

            List<double?> closeSD = new List<double?>(Enumerable.Repeat((double?)null, len));

            List<double?> calculatedMA = new List<double?>(Enumerable.Repeat((double?)null, len));

            switch (movingAverageMethod)
            {
                case StudyMovingAverageMethod.SMA:
                    calculatedMA = FXTAStudySMA.Compute(dataset, interval, applied_price, startIdx).resultSets[0];
                    break;

                case StudyMovingAverageMethod.EMA:
                    calculatedMA = FXTAStudyEMA.Compute(dataset, interval, 0, -1, applied_price).resultSets[0];
                    break;
            }



            // Entries before startIdx, and those whose mean is null, stay null.
            for (int i = startIdx; i < len; i++)
            {
                double tmpVal;
                double mean;

                if (calculatedMA[i].HasValue)
                {
                    tmpVal = 0;

                    mean = calculatedMA[i].Value;

                    bool ignoreValue = false;

                    // Covers bars i - interval + 1 through i. This is only computed where the
                    // moving average has a value.
                    for (int j = 0; j < interval; j++)
                    {
                        FXChartData chart = dataset[i - j];

                        if (null == chart)
                        {
                            // A null bar anywhere in the window leaves this index null rather than
                            // using a partial window.
                            ignoreValue = true;
                            break;
                        }

                        tmpVal += Math.Pow(Helper.GetDataFromChartData(chart, applied_price) - mean, 2);
                    }

                    if (true == ignoreValue) continue;

                    // Population deviation: closes 1, 2, 3 with mean 2 give squares 1, 0, 1, sum
                    // 2, divided by 3 is about 0.667, square root about 0.816.
                    tmpVal = tmpVal / interval;
                    tmpVal = Math.Sqrt(tmpVal);

                    closeSD[i] = tmpVal;
                }
            }

            FXTAResult res = new FXTAResult();
            res.resultSets = new List<double?>[] { closeSD };
            return res;

        }

        /// <summary>
        /// Close-price overload used by the instance Compute. It takes its mean from the SMA study,
        /// and Close must have a value for each bar inside a window.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx)
        {
            int len = dataset.Count;
            if (len == 0) return null;

            List<double?> closeSD = new List<double?>(Enumerable.Repeat((double?)null, len));


            List<double?> calculatedSMA = FXTAStudySMA.Compute(dataset, interval, startIdx).resultSets[0];

            for (int i = startIdx; i < len; i++)
            {
                double tmpVal;
                double mean;

                if (calculatedSMA[i].HasValue)
                {
                    tmpVal = 0;
                    mean = calculatedSMA[i].Value;

                    bool ignoreValue = false;


                    for (int j = 0; j < interval; j++)
                    {
                        FXChartData chart = dataset[i - j];

                        if (null == chart)
                        {
                            ignoreValue = true;
                            break;
                        }

                        tmpVal += Math.Pow(chart.Close.Value - mean, 2);
                    }

                    if (true == ignoreValue) continue;

                    tmpVal = tmpVal / interval;
                    tmpVal = Math.Sqrt(tmpVal);
                    closeSD[i] = tmpVal;
                }
            }

            FXTAResult res = new FXTAResult();
            res.resultSets = new List<double?>[] { closeSD };
            return res;

        }

    }
}
