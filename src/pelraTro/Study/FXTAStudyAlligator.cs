/*
 * Computes three moving averages of chart prices, called Jaw, Teeth and Lips, moves each one
 * forward by its own number of bars, and publishes them as three line series. SetParameter or
 * UpdateParameter copy a fixed nine-slot parameter array into the fields. Compute(int) copies
 * those fields and RawData under m_lock, runs the static Compute outside the lock, then locks
 * again to splice or replace each result series and to pass the Jaw values to UpdateValue. Clear
 * takes all three series out of ListResult and resets them.
 */
namespace pelraTro.Study
{
    using zalviVo;
    using zalviVo.ChartDetail;
    using zalviVo.ChartSeries;
    using pelraTro;
    using pelraTro.Data;
    using pelraTro.Study;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Indicator 鰐のあごや Alligator
    /// 収束した市場では押し目買い戦略、（そのレンジからの）トレンドが始まると順張り（または急落のあと高値を取って逆張り）戦略に変化しますが判断や応用が曖昧な指標です。
    /// </summary>
    public class FXTAStudyAlligator : FXTAStudy
    {
        public FXTAStudyAlligator(zalviVo.FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Each interval is the averaging period of one line and each shift is how many bars that
        /// line is moved later; all six are set only from the parameter array.
        /// </summary>
        private int JawInterval;    // Jawの期間
        private int JawShift;
        private int TeethInterval;  // Teethの期間
        private int TeethShift;
        private int LipsInterval;   // Lipsの期間
        private int LipsShift;

        /// <summary>
        /// Jaw is kept in the inherited m_resultSet, Teeth in m_resultSet2 and Lips in
        /// m_resultSet3; the last two stay null until Compute first creates them.
        /// </summary>
        private Color JawColor, TeethColor, LipsColor;
        private FXTAStudyResult m_resultSet2 = null;
        private FXTAStudyResult m_resultSet3 = null;

        #region implements FXTAStudy

        public override FXTAParameter[] RequiredParameter()
        {
            // The order here fixes the indices that SetParameter and UpdateParameter read: 0 to 2
            // are Jaw, 3 to 5 Teeth and 6 to 8 Lips, each as interval, shift and color, with
            // defaults 13/8, 8/5 and 5/3.
            return new FXTAParameter[]{
                    new FXTAParameter("Jaw Interval", FXTAParameter.ValueType.INTERVAL, 13),
                    new FXTAParameter("Jaw Shift", FXTAParameter.ValueType.INTERVAL, 8),
                    new FXTAParameter("Jaw Color", FXTAParameter.ValueType.COLOR, Color.FromArgb( 255, 0, 0, 255) ),
                    new FXTAParameter("Teeth Interval", FXTAParameter.ValueType.INTERVAL, 8),
                    new FXTAParameter("Teeth Shift", FXTAParameter.ValueType.INTERVAL, 5),
                    new FXTAParameter("Teeth Color", FXTAParameter.ValueType.COLOR, Color.FromArgb( 255, 255, 0, 0) ),
                    new FXTAParameter("Lips Interval", FXTAParameter.ValueType.INTERVAL, 5),
                    new FXTAParameter("Lips Shift", FXTAParameter.ValueType.INTERVAL, 3),
                    new FXTAParameter("Lips Color", FXTAParameter.ValueType.COLOR, Color.FromArgb( 255, 0, 255, 0) )
            };
        }

        /// <summary>
        /// Only stores the values; a new color reaches a series when Compute builds that series
        /// anew, because splicing keeps the existing series object.
        /// </summary>
        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            JawInterval = param[0].GetInterval();
            JawShift = param[1].GetInterval();
            JawColor = param[2].GetColor();
            TeethInterval = param[3].GetInterval();
            TeethShift = param[4].GetInterval();
            TeethColor = param[5].GetColor();
            LipsInterval = param[6].GetInterval();
            LipsShift = param[7].GetInterval();
            LipsColor = param[8].GetColor();
        }

        /// <summary>
        /// Besides storing the values, pushes each color into the existing series and to
        /// chartDetail by identifier, so colors change without a recompute; new intervals and
        /// shifts apply only on the next Compute.
        /// </summary>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            JawInterval = param[0].GetInterval();
            JawShift = param[1].GetInterval();
            JawColor = param[2].GetColor();
            TeethInterval = param[3].GetInterval();
            TeethShift = param[4].GetInterval();
            TeethColor = param[5].GetColor();
            LipsInterval = param[6].GetInterval();
            LipsShift = param[7].GetInterval();
            LipsColor = param[8].GetColor();

            m_resultSet.Color = JawColor;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);

            m_resultSet2.Color = TeethColor;
            chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);

            m_resultSet3.Color = LipsColor;
            chartDetail.UpdateChartColor(m_resultSet3.Identifier, m_resultSet3.Color);
        }

        public override string GetName()
        {
            return "Alligator";
        }

        public override string GetShortName()
        {
            return "Alligator";
        }

        /// <summary>
        /// Returns false, so the three lines are not placed in an extra panel.
        /// </summary>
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
            return 0;
        }

        /// <summary>
        /// 指定位置（startIdx）まで計算を行う
        /// </summary>
        /// <param name="startIdx"></param>
        public override void Compute(int startIdx)
        {
            // The averages are in price units, so the decimal places follow the price's.
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            List<FXChartData> dataset;
            int jawInterval, jawShift, teethInterval, teethShift, lipsInterval, lipsShift;
            // Parameters and data are copied under the lock so the long calculation can run
            // without holding it and sees one consistent set of values.
            lock (m_lock)
            {
                dataset = this.RawData;
                jawInterval = JawInterval;
                jawShift = JawShift;
                teethInterval = TeethInterval;
                teethShift = TeethShift;
                lipsInterval = LipsInterval;
                lipsShift = LipsShift;
            }
            // The full series are recomputed from the copied data; startIdx only chooses which
            // tail is copied into the stored series below.
            FXTAResult result = Compute(dataset, jawInterval, jawShift, teethInterval, teethShift, lipsInterval, lipsShift, startIdx);

            lock (m_lock)
            {
                // Needs all three result sets; otherwise the stored series are left as they were.
                if (result != null && result.resultSets.Length > 2)
                {
                    List<double?> buf = result.resultSets[0];
                    // Incremental path: when a series exists and holds at least startIdx values,
                    // everything from startIdx on is replaced by the new tail. For example, 100
                    // stored values, startIdx 98 and 101 new values: 2 are removed and 3 appended,
                    // giving 101. With startIdx 0, no series, or a shorter series, the series is
                    // rebuilt.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(buf.GetRange(startIdx, buf.Count - startIdx));
                    }
                    else
                    {
                        // The old series is removed before the new one is added, so ListResult
                        // keeps one entry per line.
                        ListResult.Remove(m_resultSet);
                        // The suffixes _1, _2 and _3 keep the identifiers of Jaw, Teeth and Lips
                        // apart.
                        m_resultSet = new FXTAStudyResult(Identifier + "_1", buf, JawColor, zalviVo.FXChartConst.FXChartType.FXLineChart, "Jaw:");
                        ListResult.Add(m_resultSet);
                    }

                    // Teeth uses the same splice-or-rebuild rule as Jaw.
                    List<double?> buf2 = result.resultSets[1];
                    if (m_resultSet2 != null && startIdx > 0 && m_resultSet2.Count() >= startIdx)
                    {
                        m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                        m_resultSet2.AddRange(buf2.GetRange(startIdx, buf2.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet2);
                        m_resultSet2 = new FXTAStudyResult(Identifier + "_2", buf2, TeethColor, zalviVo.FXChartConst.FXChartType.FXLineChart, "Teeth:");
                        ListResult.Add(m_resultSet2);
                    }

                    // Lips uses the same splice-or-rebuild rule as Jaw.
                    List<double?> buf3 = result.resultSets[2];
                    if (m_resultSet3 != null && startIdx > 0 && m_resultSet3.Count() >= startIdx)
                    {
                        m_resultSet3.RemoveRange(startIdx, m_resultSet3.Count() - startIdx);
                        m_resultSet3.AddRange(buf3.GetRange(startIdx, buf3.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet3);
                        m_resultSet3 = new FXTAStudyResult(Identifier + "_3", buf3, LipsColor, zalviVo.FXChartConst.FXChartType.FXLineChart, "Lips:");
                        ListResult.Add(m_resultSet3);
                    }
                }

                // Only the Jaw line feeds UpdateValue, so per-bar values reported through the base
                // class come from Jaw alone. The loop indexes dataset by the result position and
                // stops at the end of the snapshot taken above.
                if (m_resultSet != null)
                {
                    for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
                    {
                        UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
                    }
                }
            }

            // Runs after the lock is released.
            UpdateAxisCustomLabel();
        }

        /// <summary>
        /// Label に表示したい固有の文章があればここで更新する
        /// </summary>
        protected override void UpdateAxisCustomLabel()
        {
            if (chartDetail != null)
            {
                // The series is looked up by the plain Identifier, without a suffix; if none is
                // found, the labels are not changed.
                FXSeries series = chartDetail.GetSeriesByIdentifier(Identifier);
                if (series != null)
                {
                    double max = series.Max;
                    double min = series.Min;
                    // The third label value is always 0 rather than the last value of the series.
                    double lastValue = 0;
                    this.ListAxisLabels = new List<double> { max, min, lastValue };

                    base.UpdateAxisCustomLabel();
                }
            }
        }

        #endregion

        /// <summary>
        /// 基準期間 jawInterval でシフト値を jawShift としたい移動平均、
        /// 基準期間 teethInterval でシフト値を teethShift としたい移動平均、
        /// 基準期間 lipsInterval でシフト値を lipsShift としたい移動平均を算出する
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="jawInterval">Jawの期間</param>
        /// <param name="jawShift">Jawのシフト値</param>
        /// <param name="teethInterval">Teethの期間</param>
        /// <param name="teethShift">Teethのシフト値</param>
        /// <param name="lipsInterval">Lipsの期間</param>
        /// <param name="lipsShift">Lipsのシフト値</param>
        /// <param name="startIdx"></param>
        /// <param name="maMethod">SMA or EMA</param>
        /// <returns>
        /// 算出できた場合、resultSets = List[] を返します。
        /// 算出できない場合、result.resultSets = new Array[3] の配列を返します。
        /// 
        /// 移動平均のデータは resultSets[0] / resultSets[1]/ resultSets[2] にします。
        /// </returns>
        public static FXTAResult Compute(List<FXChartData> dataset, int jawInterval, int jawShift, int teethInterval, int teethShift, int lipsInterval, int lipsShift, int startIdx, StudyMovingAverageMethod maMethod = StudyMovingAverageMethod.EMA, StudyCalculationPrice calcPrice = StudyCalculationPrice.CLOSE)
        {
            int dataCount = dataset.Count;
            // All three lists are filled with nulls so that an empty dataset still returns three
            // lists of matching length, here empty.
            List<double?> valueArray = new List<double?>(dataCount);
            valueArray.AddRange(Enumerable.Repeat((double?)null, dataCount));
            List<double?> teethValueArray = new List<double?>(dataCount);
            teethValueArray.AddRange(Enumerable.Repeat((double?)null, dataCount));
            List<double?> lipsValueArray = new List<double?>(dataCount);
            lipsValueArray.AddRange(Enumerable.Repeat((double?)null, dataCount));
            FXTAResult result = new FXTAResult() { resultSets = new List<double?>[] { valueArray, teethValueArray, lipsValueArray } };

            if (dataCount == 0)
            {
                return result;
            }

            // EMA is the default; SMA and any other value use the simple average.
            switch (maMethod)
            {
                case StudyMovingAverageMethod.EMA:
                    valueArray = FXTAStudyEMA.Compute(dataset, jawInterval, 0, -1, applied_price: calcPrice).resultSets[0];
                    teethValueArray = FXTAStudyEMA.Compute(dataset, teethInterval, 0, -1, applied_price: calcPrice).resultSets[0];
                    lipsValueArray = FXTAStudyEMA.Compute(dataset, lipsInterval, 0, -1, applied_price: calcPrice).resultSets[0];
                    break;
                case StudyMovingAverageMethod.SMA:
                default:
                    valueArray = FXTAStudySMA.Compute(dataset, jawInterval, calcPrice, 0).resultSets[0];
                    teethValueArray = FXTAStudySMA.Compute(dataset, teethInterval, calcPrice, 0).resultSets[0];
                    lipsValueArray = FXTAStudySMA.Compute(dataset, lipsInterval, calcPrice, 0).resultSets[0];
                    break;
            }
            
            // shift data
            for (int i = dataCount - 1; i >= 0; i--)
            {
                if (i - jawShift >= 0)
                {
                    valueArray[i] = valueArray[i - jawShift];
                }
                if (i - teethShift >= 0)
                {
                    teethValueArray[i] = teethValueArray[i - teethShift];
                }
                if (i - lipsShift >= 0)
                {
                    lipsValueArray[i] = lipsValueArray[i - lipsShift];
                }
            }

            // The lists are placed in resultSets again because the three locals now refer to the
            // lists returned by the EMA or SMA calls, not to the null-filled ones.
            result.resultSets = new List<double?>[] { valueArray, teethValueArray, lipsValueArray };
            return result;
        }

        /// <summary>
        /// clear result
        /// </summary>
        protected internal override void Clear()
        {
            // Each series is removed from ListResult before ClearResultSet, which gets the field
            // by ref so it can reset the field itself.
            lock (m_lock)
            {
                if (m_resultSet != null)
                {
                    ListResult.Remove(m_resultSet);
                }
                if (m_resultSet2 != null)
                {
                    ListResult.Remove(m_resultSet2);
                }
                if (m_resultSet3 != null)
                {
                    ListResult.Remove(m_resultSet3);
                }

                ClearResultSet(ref m_resultSet);
                ClearResultSet(ref m_resultSet2);
                ClearResultSet(ref m_resultSet3);
            }
        }
    }
}
