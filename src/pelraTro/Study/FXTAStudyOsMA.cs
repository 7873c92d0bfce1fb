/*
 * Computes the OsMA study by running FXTAStudyMACD.Compute and keeping only the third series it
 * returns, drawn as a histogram in its own panel. SetParameter stores the three intervals and the
 * colour; Compute copies them and RawData under m_lock, calculates outside the lock, then re-takes
 * the lock to merge the new values into m_resultSet. That merge either rewrites the tail from
 * startIdx or replaces the whole series. Each stored value is then pushed to the chart through
 * UpdateValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace pelraTro.Study
{
    /// <summary>
    /// Moving Average of Oscillator
    /// </summary>
    public class FXTAStudyOsMA : FXTAStudy
    {
        public FXTAStudyOsMA(zalviVo.FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// MACD intervals
        /// </summary>
        private int Interval1;
        private int Interval2;
        private int Interval3;
        private Color OsMAColor { get; set; }

        /// <summary>
        /// Required parameters
        /// </summary>
        /// <returns></returns>
        public override FXTAParameter[] RequiredParameter()
        {
            // The order matters: SetParameter reads the parameters back by these indices, so
            // reordering them changes which value becomes which interval or the colour.
            FXTAParameter[] param = new FXTAParameter[4];
            param[0] = new FXTAParameter("MACD Short-Interval", FXTAParameter.ValueType.INTERVAL, 12);
            param[1] = new FXTAParameter("MACD Long-Interval", FXTAParameter.ValueType.INTERVAL, 26);
            param[2] = new FXTAParameter("MACD Signal-Interval", FXTAParameter.ValueType.INTERVAL, 9);
            param[3] = new FXTAParameter("OsMA Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0xFF, 88, 88, 88));

            return param;
        }

        /// <summary>
        /// Set chart parameter
        /// </summary>
        /// <param name="param"></param>
        public override void SetParameter(FXTAParameter[] param)
        {
            // The base class handles the array first; only then are the colour and intervals read
            // from it.
            base.SetParameter(param);

            // Set colour
            OsMAColor = param[3].GetColor();

            // Indices 0, 1 and 2 follow the order set in RequiredParameter: short, long and signal
            // interval.
            int interval1 = param[0].GetInterval();
            Interval1 = interval1;
            int interval2 = param[1].GetInterval();
            Interval2 = interval2;
            int interval3 = param[2].GetInterval();
            Interval3 = interval3;
        }

        /// <summary>
        /// Update chart parameter
        /// </summary>
        /// <param name="param"></param>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            // The colour applied here is whatever SetParameter last stored in OsMAColor; it is
            // then pushed to the chart entry with the same identifier.
            m_resultSet.Color = OsMAColor;

            // Update colour
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Moving Average of Oscillator - OsMA";
        }

        public override string GetShortName()
        {
            return "OsMA";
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

        /// <summary>
        /// Compute the study
        /// </summary>
        /// <param name="startIdx"></param>
        public override void Compute(int startIdx)
        {
            // The decimal format is set before any value is computed, so values passed to
            // UpdateValue below use the price's decimal places.
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            List<zalviVo.FXChartData> dataset;
            int interval1, interval2, interval3;

            // The inputs are read together under the lock, so one run sees a consistent set, while
            // the calculation itself runs without holding the lock.
            lock (m_lock)
            {
                dataset = RawData;
                interval1 = Interval1;
                interval2 = Interval2;
                interval3 = Interval3;
            }
            FXTAResult result = Compute(dataset, interval1, interval2, interval3, startIdx, FXTAStudy.StudyCalculationPrice.CLOSE);

            lock (m_lock)
            {
                if (result != null && result.resultSets.Length > 0)
                {
                    List<Nullable<double>> mvResult = result.resultSets[0];

                    // A partial update happens only when a series already exists, startIdx is
                    // positive and the series has at least startIdx values. For example, with 100
                    // stored values and startIdx 95, the last 5 are removed and mvResult from
                    // index 95 onward is appended.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        // From the startIdx to the end of the result, set all as null
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);

                        // Put the result from start to the end
                        m_resultSet.AddRange(mvResult.GetRange(startIdx, mvResult.Count - startIdx));
                    }
                    else
                    {
                        // Otherwise the old series is removed from ListResult and a new one named
                        // Identifier + "_1" replaces it, so the list never holds two OsMA series.
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new Data.FXTAStudyResult(Identifier + "_1", mvResult, OsMAColor, zalviVo.FXChartConst.FXChartType.HISTOGRAM_NO_ZERO_ORIGIN, "");
                        ListResult.Add(m_resultSet);
                    }
                }

                // With no new result and no earlier series there is nothing to draw.
                if (m_resultSet == null)
                {
                    return;
                }

                // Update whole line graph
                //---------------------------------
                for (int dataIdx = 0; dataIdx < m_resultSet.Count() && dataIdx < dataset.Count; dataIdx++)
                {
                    // The loop stops at the shorter of the series and the dataset, so each value
                    // is paired with the timestamp of the bar at the same index.
                    UpdateValue(dataIdx, m_resultSet.ValueAt(dataIdx), dataset[dataIdx].Timestamp);
                }
            }
        }

        /// <summary>
        /// Compute OsMA
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="interval1"></param>
        /// <param name="interval2"></param>
        /// <param name="interval3"></param>
        /// <param name="startIdx"></param>
        /// <param name="priceMode"></param>
        /// <returns></returns>
        public static FXTAResult Compute(List<zalviVo.FXChartData> dataset, int interval1, int interval2, int interval3, int startIdx, FXTAStudy.StudyCalculationPrice priceMode)
        {
            int length = dataset.Count;
            FXTAResult result = new FXTAResult();

            // An empty dataset yields one empty series rather than null, so callers can still read
            // resultSets[0].
            if (length == 0)
            {
                List<Nullable<double>> mv = new List<Nullable<double>>();
                mv.AddRange(Enumerable.Repeat((Nullable<double>)null, length));

                result.resultSets = new List<Nullable<double>>[] { mv };

                return result;
            }

            // startIdx is not passed on; MACD is always computed from index 0, so the returned
            // series covers the whole dataset.
            FXTAResult ret = FXTAStudyMACD.Compute(dataset, interval1, interval2, interval3, 0, priceMode);
            List<Nullable<double>> resultset = ret.resultSets[2];

            result.resultSets = new List<Nullable<double>>[] { resultset };
            return result;
        }
    }
}
