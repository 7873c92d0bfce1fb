using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;

using zalviVo;
using zalviVo.ChartDetail;
using static zalviVo.FXChartConst;

using pelraTro.Data;
using pelraTro.Study;
using pelraTro.Util;


namespace pelraTro.Study
{
    /// <summary>
    /// Class that compute data for Bollinger Bands Study and only display the shadow.
    /// </summary>
    public class FXTAStudyBOL_Shadow : FXTAStudyBOL
    {
        public FXTAStudyBOL_Shadow(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Store the result for the 4th line of the Bollinger Bands.
        /// </summary>
        protected FXTAStudyResult m_resultSet4;

        /// <summary>
        /// Color of the shadow.
        /// </summary>
        protected Color ShadowColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets required parameter(s) for the study.
        /// </summary>
        /// <returns>Parameter(s) for the study.</returns>
        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] param = base.RequiredParameter();
            return param;
        }

        /// <summary>
        /// Sets parameter(s) required by the study.
        /// </summary>
        /// <param name="param">Parameter(s) for the study.</param>
        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            // Change to the shadow color
            Color color = param[2].GetColor();
            // Alpha 64 of 255 makes the band fill about one quarter opaque, so price bars stay
            // visible under the shaded area; only the RGB of the third parameter's colour is kept.
            ShadowColor = Color.FromArgb(64, color.R, color.G, color.B);
        }

        /// <summary>
        /// Update parameter(s) for the study. Update chart detail and result set's color.
        /// </summary>
        /// <param name="param">Parameter(s) for the study.</param>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            // UpdateParameter in the base class is expected to reach SetParameter, which refreshes
            // ShadowColor before it is copied here; m_resultSet4 must already exist from a
            // previous Compute.
            m_resultSet4.Color = ShadowColor;
            chartDetail.UpdateChartColor(m_resultSet4.Identifier, m_resultSet4.Color);
        }

        /// <summary>
        /// Gets the name of the study.
        /// </summary>
        /// <returns>The name of the study.</returns>
        public override string GetName()
        {
            return "Bollinger Bands - BOL";
        }

        /// <summary>
        /// Gets the short name of the study that will be used as the suffix for the result set(s).
        /// </summary>
        /// <returns>The name of the study to be used as result set's suffix.</returns>
        public override string GetShortName()
        {
            return "BOL";
        }

        /// <summary>
        /// Computes based on incoming data stream and generates result set(s).
        /// </summary>
        /// <param name="startIdx">The index to start the calculation.</param>
        public override void Compute(int startIdx)
        {
            List<FXChartData> dataset;
            int interval;
            float factor;
            List<FXRangeChartData> dataSetRange;

            base.Compute(startIdx);

            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);

                SetDecimalFormatPattern();
                SetDecimalPlace(this.GetPriceDecimalPlaces());

                // Inputs are copied under m_lock so the long calculation below runs without
                // holding m_lock.
                lock (m_lock)
                {
                    dataset = RawData;
                    interval = Interval1;
                    factor = Factor;
                }
                FXTAResult result = Compute(dataset, interval, factor, startIdx);

                lock (m_lock)
                {
                    // Returning here still releases both locks, because lock exits m_lock and the
                    // finally block exits the monitor on this.
                    if (result == null)
                    {
                        return;
                    }

                    // The range set is only updated when the base result carries the upper and
                    // lower bands at indexes 1 and 2.
                    if (result.resultSets.Length > 2)
                    {
                        dataSetRange = result.resultSetsRange[0];

                        // The range set is rebuilt from scratch on a full recompute, on first use,
                        // or when it holds fewer points than startIdx, since RemoveRange and
                        // GetRange below need startIdx within its current length.
                        if (m_resultSet4 == null || startIdx <= 0 || m_resultSet4.Count() < startIdx)
                        {
                            // Remove the old set before adding the new one so ListResult never
                            // holds two range sets for this study; when the set is null this
                            // happens before any set exists.
                            ListResult.Remove(m_resultSet4);
                            m_resultSet4 = new FXTAStudyResult(Identifier + "_4", ShadowColor, FXChartType.Range, "");
                            m_resultSet4.ResultSetRange = dataSetRange;
                            m_resultSet4.resultType = FXTAStudyResult.FXTAResultType.RESULT_RANGE;
                            ListResult.Add(m_resultSet4);
                        }
                        else
                        {
                            // Incremental path: drop stale points from startIdx onward, then
                            // append the freshly computed tail, so earlier points keep their
                            // existing objects.
                            m_resultSet4.RemoveRange(startIdx, m_resultSet4.Count() - startIdx);
                            m_resultSet4.AddRange(dataSetRange.GetRange(startIdx, dataSetRange.Count - startIdx));
                        }
                    }

                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Computes based on incoming dataset and parameters.
        /// </summary>
        /// <param name="dataset">the input dataset.</param>
        /// <param name="interval">the interval for the study.</param>
        /// <param name="factor">the factor for the study.</param>
        /// <param name="startIdx">the from index for the study.</param>
        /// <param name="appliedPrice">applied price.</param>
        /// <returns>The results of the study.</returns>
        public static new FXTAResult Compute(List<FXChartData> dataset, int interval, 
            float factor, int startIdx, StudyCalculationPrice appliedPrice = StudyCalculationPrice.CLOSE)
        {
            int dataSetLen = dataset.Count;
            // An empty dataset yields null, which the instance Compute treats as nothing to
            // update.
            if (dataSetLen == 0)
            { return null; }

            FXTAResult result = FXTAStudyBOL.Compute(dataset, interval, factor, startIdx, appliedPrice);
            // Pre-filling with null keeps dataSetRange aligned one-to-one with dataset; bars
            // without a full window stay null, so the range chart shows a gap there.
            List<FXRangeChartData> dataSetRange = new List<FXRangeChartData>();
            int ctr;
            for (ctr = 0; ctr < dataSetLen; ctr++)
            {
                dataSetRange.Add(null);
            }

            List<double?> bolHigh = result.resultSets[1];
            List<double?> bolLow = result.resultSets[2];
            List<double?> resultSMA = Helper.ComputeSMA(dataset, interval);
            for (int i = 0; i < resultSMA.Count; i++)
            {
                int j;
                FXRangeChartData fxRangeData;

                double? resultVal = resultSMA[i];
                if (resultVal.HasValue) {
                    bool allFXData = true;
                    // A window counts only when all interval bars from i are present; one null bar
                    // leaves that point empty.
                    for (j = 0; j < interval; j++) {
                        if (dataset[i + j] == null) {
                            allFXData = false;
                            break;
                        }
                    }
                    if (allFXData) {
                        // SMA index i stands for the window ending at i + interval - 1, so the
                        // band value is written at the window's last bar; with interval 20, i = 0
                        // fills index 19.
                        double? high = bolHigh[i + interval - 1];
                        if (high.HasValue) {
                            double? low = bolLow[i + interval -1];
                            if (low.HasValue) {
                                fxRangeData = new FXRangeChartData();
                                fxRangeData.High = bolHigh[i + interval - 1].Value;
                                fxRangeData.Low = bolLow[i + interval - 1].Value;
                                dataSetRange[i + interval - 1] = fxRangeData;
                            }
                        }
                    }
                }
            }
            result.resultSetsRange = new List<FXRangeChartData>[] { dataSetRange };
            return result;
        }

        /// <summary>
        /// Clear all computation and result set.
        /// </summary>
        protected internal override void Clear()
        {
            base.Clear();
            lock (m_lock)
            {
                // Removed from ListResult under m_lock first, so the list never refers to a result
                // set that has been cleared.
                this.ListResult.Remove(m_resultSet4);
                FXTAStudy.ClearResultSet(ref m_resultSet4);
            }
        }
    }
}
