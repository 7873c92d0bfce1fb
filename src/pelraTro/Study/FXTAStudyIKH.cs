/*
 * Computes an Ichimoku-style price study and keeps its six outputs as chart result sets. The
 * static Compute builds five nullable line series and one range series from the bars. It uses a
 * helper that averages the highest high and lowest low of a trailing window. The instance Compute
 * reads the data and intervals under m_lock, calls the static version, and then either patches
 * each stored set from startIdx or replaces it in ListResult. SetParameter fills the intervals and
 * colors that Compute uses. UpdateParameter reads all six result sets, so it expects Compute to
 * have created them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using pelraTro.Data;
using zalviVo;

namespace pelraTro.Study
{
    public class FXTAStudyIKH : FXTAStudy
    {
        public FXTAStudyIKH(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Together with the inherited m_resultSet (Tenkan), these hold, in order, Kijun, Chikou,
        /// Senkou Span A, Senkou Span B and the range series drawn between the two spans; the "_1"
        /// to "_6" identifier suffixes follow the same order.
        /// </summary>
        private pelraTro.Data.FXTAStudyResult m_resultSet2;
        private pelraTro.Data.FXTAStudyResult m_resultSet3;
        private pelraTro.Data.FXTAStudyResult m_resultSet4;
        private pelraTro.Data.FXTAStudyResult m_resultSet5;
        private pelraTro.Data.FXTAStudyResult m_resultSet6;

        /// <summary>
        /// Interval1 is the Tenkan window. Interval2 is both the Kijun window and the number of
        /// bars the Chikou and span series are shifted. Interval3 is the Span B window. All three
        /// stay 0 until SetParameter runs.
        /// </summary>
        private int Interval1 = 0; //default interval
        private int Interval2 = 0;
        private int Interval3 = 0;

        /// <summary>
        /// These colors are taken from SetParameter and used when Compute creates a result set or
        /// when UpdateParameter recolors one.
        /// </summary>
        private Color TenkanSenColor { get; set; }
        private Color KijunSenColor { get; set; }
        private Color ChikouSenColor { get; set; }
        private Color SenkouSpanAColor { get; set; }
        private Color SenkouSpanBColor { get; set; }
        private Color KumoColor { get; set; }
        
        public override FXTAParameter[] RequiredParameter()
        {
            // SetParameter reads these entries by position, so their order here must match the
            // indices it uses.
            FXTAParameter[] ret = new FXTAParameter[9];
            ret[0] = new FXTAParameter("Tenkan Average Interval", FXTAParameter.ValueType.INTERVAL, 9);
            ret[1] = new FXTAParameter("Kijun-Senkou Interval", FXTAParameter.ValueType.INTERVAL, 26);
            ret[2] = new FXTAParameter("Senkou Span B Average Interval", FXTAParameter.ValueType.INTERVAL, 52);
            ret[3] = new FXTAParameter("Tenkan Sen Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 0, 0));
            ret[4] = new FXTAParameter("Kijun Sen Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0, 0, 255));
            ret[5] = new FXTAParameter("Chikou Sen Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0, 0, 255));
            ret[6] = new FXTAParameter("Senkou Span A Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0, 255, 0));
            ret[7] = new FXTAParameter("Senkou Span B Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0, 255, 0));
            ret[8] = new FXTAParameter("Kumo Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0, 255, 0));

            return ret;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            // The array is read by fixed index 0 to 8, so it must have at least nine entries in
            // the order RequiredParameter returns.
            base.SetParameter(param);
            Interval1 = param[0].GetInterval();
            Interval2 = param[1].GetInterval();
            Interval3 = param[2].GetInterval();
            TenkanSenColor = param[3].GetColor();
            KijunSenColor = param[4].GetColor();
            ChikouSenColor = param[5].GetColor();
            SenkouSpanAColor = param[6].GetColor();
            SenkouSpanBColor = param[7].GetColor();
            KumoColor = param[8].GetColor();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            // Each stored set gets its new color, and the chart series with the same identifier is
            // recolored, so the drawn lines change without a recompute.
            m_resultSet.Color = this.TenkanSenColor;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color); 

            m_resultSet2.Color = this.KijunSenColor;
            chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);

            m_resultSet3.Color = this.ChikouSenColor;
            chartDetail.UpdateChartColor(m_resultSet3.Identifier, m_resultSet3.Color);

            m_resultSet4.Color = this.SenkouSpanAColor;
            chartDetail.UpdateChartColor(m_resultSet4.Identifier, m_resultSet4.Color);

            m_resultSet5.Color = this.SenkouSpanBColor;
            chartDetail.UpdateChartColor(m_resultSet5.Identifier, m_resultSet5.Color);

            m_resultSet6.Color = this.KumoColor;
            chartDetail.UpdateChartColor(m_resultSet6.Identifier, m_resultSet6.Color);
        }

        public override string GetName()
        {
            return "Ichimoku Kinko Hyo - IKH";
        }

        public override string GetShortName()
        {
            return "IKH";
        }
       
        public override Boolean IsShowInExtraPanel()
        {
            return false;
        }

        protected override Boolean IsUseMaxMinCustomLabel()
        {
            return false;
        }

        protected override Boolean IsFixedDecimalPlaces() {
            return false;
        }

        protected override int GetDecimalPlacesAdjustment() {
            return 1;
        }

        public override void Compute(int startIdx)
        {
            // Locking on the instance serializes whole computations, while m_lock is held only to
            // read inputs and to swap results, so the static calculation runs outside it.
            lock (this)
            {
                // The decimal pattern and places are reset from the price's decimal places on
                // every run.
                SetDecimalFormatPattern();
                SetDecimalPlace(GetPriceDecimalPlaces());

                List<FXChartData> dataset;
                int ti;
                int ki;
                int si;

                lock (m_lock)
                {
                    dataset = this.RawData;
                    ti = Interval1;
                    ki = Interval2;
                    si = Interval3;
                }


                // The static Compute always recalculates every bar; startIdx only decides how much
                // of each stored set is replaced below.
                FXTAResult result = pelraTro.Study.FXTAStudyIKH.Compute(dataset, ti, ki, si, startIdx);

                lock (m_lock)
                {
                    // The static Compute returns null for an empty dataset, so an empty dataset
                    // leaves every stored set unchanged.
                    if ((null != result) && (result.resultSets.Length > 2))
                    {
                        List<double?> tenKanResultSet = result.resultSets[0];
                        // Incremental path: the tail from startIdx is dropped and the fresh values
                        // from startIdx on are appended. For example, with a stored set of 100
                        // values, 101 new values and startIdx 98, entries 98 and 99 are removed
                        // and new entries 98 to 100 are added. If there is no set, startIdx is 0,
                        // or the set is shorter than startIdx, the set is rebuilt from scratch.
                        if ((m_resultSet != null) && (startIdx > 0) && (m_resultSet.Count() >= startIdx))
                        {
                            m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                            m_resultSet.AddRange((tenKanResultSet.GetRange(startIdx, tenKanResultSet.Count - startIdx)));
                        }
                        else
                        {
                            // The old set is taken out of ListResult before its replacement is
                            // added, so each identifier appears only once in the list.
                            ListResult.Remove(m_resultSet);
                            m_resultSet = new pelraTro.Data.FXTAStudyResult(Identifier + "_1", tenKanResultSet, TenkanSenColor, FXChartConst.FXChartType.LINE, "Tenkan:");
                            this.ListResult.Add(m_resultSet);
                        }

                        List<double?> kiJunResultSet = result.resultSets[1];
                        if ((m_resultSet2 != null) && (startIdx > 0) && (m_resultSet2.Count() >= startIdx))
                        {
                            m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                            m_resultSet2.AddRange(kiJunResultSet.GetRange(startIdx, kiJunResultSet.Count - startIdx));
                        }
                        else
                        {
                            ListResult.Remove(m_resultSet2);
                            m_resultSet2 = new pelraTro.Data.FXTAStudyResult(Identifier + "_2", kiJunResultSet, KijunSenColor, FXChartConst.FXChartType.LINE, "Kijun:");
                            this.ListResult.Add(m_resultSet2);
                        }

                        List<double?> chikouResultSet = result.resultSets[2];
                        if ((m_resultSet3 != null) && (startIdx > 0) && (m_resultSet3.Count() >= startIdx))
                        {
                            m_resultSet3.RemoveRange(startIdx, m_resultSet3.Count() - startIdx);
                            m_resultSet3.AddRange(chikouResultSet.GetRange(startIdx, chikouResultSet.Count - startIdx));
                        }
                        else
                        {
                            ListResult.Remove(m_resultSet3);
                            m_resultSet3 = new pelraTro.Data.FXTAStudyResult(Identifier + "_3", chikouResultSet, ChikouSenColor, FXChartConst.FXChartType.LINE, "Chikou:");
                            this.ListResult.Add(m_resultSet3);
                        }

                        List<double?> spanAResultSet = result.resultSets[3];
                        if ((m_resultSet4 != null) && (startIdx > 0) && (m_resultSet4.Count() >= startIdx))
                        {
                            m_resultSet4.RemoveRange(startIdx, m_resultSet4.Count() - startIdx);
                            m_resultSet4.AddRange(spanAResultSet.GetRange(startIdx, spanAResultSet.Count - startIdx));
                        }
                        else
                        {
                            ListResult.Remove(m_resultSet4);
                            m_resultSet4 = new pelraTro.Data.FXTAStudyResult(Identifier + "_4", spanAResultSet, SenkouSpanAColor, FXChartConst.FXChartType.LINE, "SenKou Span A:");
                            this.ListResult.Add(m_resultSet4);
                        }

                        List<double?> spanBResultSet = result.resultSets[4];
                        if ((m_resultSet5 != null) && (startIdx > 0) && (m_resultSet5.Count() >= startIdx))
                        {
                            m_resultSet5.RemoveRange(startIdx, m_resultSet5.Count() - startIdx);
                            m_resultSet5.AddRange(spanBResultSet.GetRange(startIdx, spanBResultSet.Count - startIdx));
                        }
                        else
                        {
                            ListResult.Remove(m_resultSet5);
                            m_resultSet5 = new pelraTro.Data.FXTAStudyResult(Identifier + "_5", spanBResultSet, SenkouSpanBColor, FXChartConst.FXChartType.LINE, " SenKou Span B:");
                            this.ListResult.Add(m_resultSet5);
                        }

                        // The range series comes from resultSetsRange rather than resultSets. Its
                        // new result set is created without values and then given the range list
                        // and the RESULT_RANGE type.
                        List<FXRangeChartData> rangeChartSet = result.resultSetsRange[0];
                        if ((m_resultSet6 != null) && (startIdx > 0) && (m_resultSet6.Count() >= startIdx))
                        {
                            m_resultSet6.RemoveRange(startIdx, m_resultSet6.Count() - startIdx);
                            m_resultSet6.AddRange(rangeChartSet.GetRange(startIdx, rangeChartSet.Count - startIdx));
                        }
                        else
                        {
                            ListResult.Remove(m_resultSet6);
                            m_resultSet6 = new pelraTro.Data.FXTAStudyResult(Identifier + "_6", KumoColor, FXChartConst.FXChartType.RANGE, "");
                            m_resultSet6.ResultSetRange = rangeChartSet;
                            m_resultSet6.resultType = pelraTro.Data.FXTAStudyResult.FXTAResultType.RESULT_RANGE;
                            this.ListResult.Add(m_resultSet6);
                        }
                    }

                    // UpdateValue is fed only the Tenkan values, paired with each bar's timestamp.
                    // The loop stops at the shorter of the two lists.
                    if (m_resultSet != null)
                    {
                        for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                        {
                            UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds all six series at the full length of dataset, with null wherever a value cannot
        /// be formed. It returns null when dataset is empty. startIdx is accepted but not used in
        /// the calculation.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int interval1, int interval2, int interval3, int startIdx = 0)
        {
            int size = dataset.Count;
            if (size == 0) return null;
            // tenkan - avg of highest high and lowest low over last x bars
            List<double?> tenKan = new List<double?>();
            // The lists are pre-filled with nulls so that the loop below can assign by index.
            tenKan.AddRange(Enumerable.Repeat((double?)null, size));
            // kijun - avg of highest high and lowest low over last x bars
            List<double?> kiJun = new List<double?>();
            kiJun.AddRange(Enumerable.Repeat((double?)null, size));
            // chikou - close plotted x bars behind.
            List<double?> chikou = new List<double?>();
            chikou.AddRange(Enumerable.Repeat((double?)null, size));
            // spanA - multiplot (tenkan + kijun)/2 plotted x bars ahead
            List<double?> spanA = new List<double?>();
            spanA.AddRange(Enumerable.Repeat((double?)null, size));
            // spanB - multiplot of avg high/low over last y bars plotted x bars ahead
            List<double?> spanB = new List<double?>();
            spanB.AddRange(Enumerable.Repeat((double?)null, size));
            // kumo - calculated
            List<FXRangeChartData> kumo = new List<FXRangeChartData>();
            for (int idx = 0; idx < size; idx++)
            {
                kumo.Add(null);
            }

            for (int i = 0; i < size; i++)
            {
                // Tenkan and Kijun use the same helper and differ only in window length.
                tenKan[i] = GetAverageHighestHighAndLowestLowInPeriod(i, interval1, dataset);
                kiJun[i] = GetAverageHighestHighAndLowestLowInPeriod(i, interval2, dataset);
                // Chikou at bar i holds the close from interval2 bars later, which plots each
                // close interval2 bars behind. For example, with 100 bars and interval2 26,
                // chikou[73] is the close of bar 99 and bars 74 to 99 are null.
                if (i + interval2 >= size)
                {
                    chikou[i] = null;
                }
                else
                {
                    chikou[i] = dataset[i + interval2].Close;
                }
                // Span A at bar i is the mean of Tenkan and Kijun taken interval2 bars earlier. It
                // is null until both of those are non-null, and it never reaches past the last
                // bar.
                if (((i - interval2) >= 0) && (tenKan[i - interval2] != null) && (kiJun[i - interval2] != null))
                {
                    spanA[i] = (tenKan[i - interval2].Value + kiJun[i - interval2].Value) / 2;
                }
                else
                {
                    spanA[i] = null;
                }
                // Span B at bar i is the helper's average over an interval3 window ending
                // interval2 bars earlier. This guard matches the helper's own current >= period
                // test. With intervals 26 and 52, the first Span B value is at bar 78.
                if ((i - interval2 - interval3) < 0)
                {
                    spanB[i] = null;
                }
                else
                {
                    spanB[i] = GetAverageHighestHighAndLowestLowInPeriod(i - interval2, interval3, dataset);
                }
                // A range point is made only where both spans exist. High is always Span A and Low
                // is always Span B, whichever of the two is larger.
                if ((spanA[i] != null) && (spanB[i] != null))
                {
                    FXRangeChartData fRc = new FXRangeChartData();
                    fRc.High = spanA[i].Value;
                    fRc.Low = spanB[i].Value;
                    kumo[i] = fRc;
                }
            }

            FXTAResult ret = new FXTAResult();
            // The order here (Tenkan, Kijun, Chikou, Span A, Span B) is the order the instance
            // Compute reads back by index.
            ret.resultSets = new List<double?>[] { tenKan, kiJun, chikou, spanA, spanB };
            ret.resultSetsRange = new List<FXRangeChartData>[] { kumo };
            return ret;
        }

        /// <summary>
        /// Returns the midpoint of the highest High and lowest Low over the period bars ending at
        /// current, counting backwards. It returns null while current &lt; period, so the first
        /// value appears at index period. For example, with period 9 the first value is at index 9
        /// and covers bars 1 to 9. With period 0 the loop is skipped and the result is
        /// (Double.MinValue + Double.MaxValue) / 2, which is 0.
        /// </summary>
        private static double? GetAverageHighestHighAndLowestLowInPeriod(int current, int period, List<FXChartData> dataset)
        {
            double? ret;
            ret = null;
            if (current >= period)
            {
                Double maxHigh = Double.MinValue;
                Double lowLow = Double.MaxValue;
                for (int i = 0; i < period; i++)
                {
                    // High.Value and Low.Value throw InvalidOperationException if any bar in the
                    // window has a null High or Low.
                    maxHigh = Math.Max(maxHigh, dataset[current - i].High.Value);
                    lowLow = Math.Min(lowLow, dataset[current - i].Low.Value);
                }
                ret = (maxHigh + lowLow) / 2;
            }
            return ret;
        }

        /// <summary>
        /// Under m_lock, each of the six sets is removed from ListResult and then passed by ref to
        /// the base ClearResultSet, in the same order they were created.
        /// </summary>
        protected internal override void Clear()
        {
            lock (m_lock)
            {
                this.ListResult.Remove(m_resultSet);
                FXTAStudy.ClearResultSet(ref m_resultSet);
                this.ListResult.Remove(m_resultSet2);
                FXTAStudy.ClearResultSet(ref m_resultSet2);
                this.ListResult.Remove(m_resultSet3);
                FXTAStudy.ClearResultSet(ref m_resultSet3);
                this.ListResult.Remove(m_resultSet4);
                FXTAStudy.ClearResultSet(ref m_resultSet4);
                this.ListResult.Remove(m_resultSet5);
                FXTAStudy.ClearResultSet(ref m_resultSet5);
                this.ListResult.Remove(m_resultSet6);
                FXTAStudy.ClearResultSet(ref m_resultSet6);
            }
        }
    }
}
