/*
 * Computes Bollinger Bands: a middle moving-average line plus an upper and a lower band set a
 * chosen number of standard deviations away from it. SetParameter stores the interval, the factor
 * and three colours. The instance Compute copies the shared inputs under m_lock and runs the
 * static Compute on that copy. It then either replaces the tail of each of the three result sets
 * from startIdx or builds new ones, and registers them in ListResult. UpdateParameter recolours
 * result sets that already exist, so it expects Compute to have created them first.
 */
using zalviVo;
using zalviVo.ChartDetail;
using pelraTro.Data;
using pelraTro.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using static zalviVo.FXChartConst;

namespace pelraTro.Study
{
    /// <summary>
    /// Class to hold BOL/BB study
    /// </summary>
    public class FXTAStudyBOL : FXTAStudy
    {
        public FXTAStudyBOL(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// <para>This is Result Set for upper bollinger lane.</para>
        /// </summary>
        protected FXTAStudyResult m_resultSet2;
        /// <summary>
        /// <para>This is Result Set for lower bollinger lane.</para>
        /// </summary>
        protected FXTAStudyResult m_resultSet3;

        /// <summary>
        /// <para>This is field to hold interval value </para>
        /// </summary>
        protected int Interval1;

        /// <summary>
        /// <para>This is field to hold factor value</para>
        /// </summary>
        protected float Factor;
        /// <summary>
        /// <para>This is property to hold color value</para>
        /// </summary>
        protected Color Color1
        {
            get; set;
        }
        /// <summary>
        /// <para>This is property to hold color value</para>
        /// </summary>
        protected Color Color2
        {
            get; set;
        }
        /// <summary>
        /// <para>This is property to hold color value</para>
        /// </summary>
        protected Color Color3
        {
            get; set;
        }

        /// <summary>
        /// Builds the parameter list in a fixed order that SetParameter reads by index: interval
        /// (default 10), upper colour, middle colour, lower colour, then the standard-deviation
        /// factor (default 2.0).
        /// </summary>
        public override FXTAParameter[] RequiredParameter()
        {
            var Res = new FXTAParameter[5];
            Res[0] = new FXTAParameter("BOL Interval", FXTAParameter.ValueType.INTERVAL, (Object)10);
            Res[1] = new FXTAParameter("UB Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            Res[2] = new FXTAParameter("MB Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 0, 0, 255));
            Res[3] = new FXTAParameter("LB Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 0, 255, 0));
            Res[4] = new FXTAParameter("Number of Standard Deviations", FXTAParameter.ValueType.FACTOR, (Object)(2.0f));
            return Res;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            // we only setParameter on the launching point, so we won't change the 
            // result set, we will keep the result set, update the variable value only,
            // and the next time call compute function, the new value processed.
            Color Col2, Col1, Col3;
            int tmpInt;
            float tmpFloat;

            base.SetParameter(param);

            // Index 0 is the interval and index 4 is the factor; the three colours sit between
            // them, as RequiredParameter lays them out.
            tmpInt = param[0].GetInterval();
            tmpFloat = (param[4].GetFactor());
            Col1 = (param[1].GetColor());
            Col2 = (param[2].GetColor());
            Col3 = (param[3].GetColor());

            this.Interval1 = tmpInt;
            this.Color1 = Col1;
            this.Color2 = Col2;
            this.Color3 = Col3;
            this.Factor = tmpFloat;
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            // Color2 (the "MB Color" parameter) belongs to the middle line in m_resultSet, Color1
            // to the upper band in m_resultSet2 and Color3 to the lower band in m_resultSet3. The
            // chart is then told each new colour by its identifier.
            m_resultSet.Color = this.Color2;
            m_resultSet2.Color = this.Color1;
            m_resultSet3.Color = this.Color3;

            this.chartDetail.UpdateChartColor(this.m_resultSet.Identifier, this.m_resultSet.Color);
            this.chartDetail.UpdateChartColor(this.m_resultSet2.Identifier, this.m_resultSet2.Color);
            this.chartDetail.UpdateChartColor(this.m_resultSet3.Identifier, this.m_resultSet3.Color);
        }

        public override string GetName()
        {
            return "Bollinger Bands - BOL";
        }
        public override string GetShortName()
        {
            return "BOL";
        }

        public override bool IsShowInExtraPanel()
        {
            return false;
        }

        protected override bool IsUseMaxMinCustomLabel()
        {
            return false;
        }

        protected override bool IsFixedDecimalPlaces() {
            return false;
        }
        protected override int GetDecimalPlacesAdjustment() {
            return 1;
        }

        /// <summary>
        /// <para>Compute and handling the Bollinger Bending</para>
        /// </summary>
        /// <param name="startIdx"> for indicate the last idx of the result set</param>
        public override void Compute(int startIdx)
        {
            int Interval;
            float Factor;
            List<FXChartData> dt1;

            // The outer lock serialises whole Compute calls, while m_lock only guards the short
            // reads and writes of shared state.
            lock (this)
            {
                SetDecimalFormatPattern();
                base.SetDecimalPlace(GetPriceDecimalPlaces());

                lock (m_lock)
                {
                    // The data, interval and factor are read together under m_lock so the
                    // calculation sees one consistent set, even if SetParameter runs at the same
                    // time.
                    dt1 = RawData;
                    Interval = this.Interval1;
                    Factor = this.Factor;
                }

                // The calculation runs outside m_lock, so other users of that lock are not blocked
                // for the whole pass over the data.
                FXTAResult tmpTA = Compute(dt1, Interval, Factor, startIdx);

                lock (m_lock)
                {
                    List<double?> SMA, UB, LB;

                    // Results are merged only when all three series came back; a null result from
                    // empty data leaves the existing sets untouched.
                    if (tmpTA != null && tmpTA.resultSets.Length > 2)
                    {
                        SMA = tmpTA.resultSets[0];

                        // This is an incremental update: when an earlier result covers at least
                        // startIdx points, everything from startIdx onward is dropped and
                        // replaced. For example, with 100 stored points and startIdx 98, two
                        // values are removed and SMA[98..] is appended. A startIdx of 0 always
                        // takes the rebuild path.
                        if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                        {
                            // copy only updated result
                            m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                            m_resultSet.AddRange(SMA.GetRange(startIdx, SMA.Count - startIdx));
                        }
                        else
                        {
                            // add new result set
                            ListResult.Remove(m_resultSet);
                            // The identifier suffixes _1, _2 and _3 give the middle, upper and
                            // lower series the distinct identifiers that UpdateParameter later
                            // passes to UpdateChartColor.
                            m_resultSet = new FXTAStudyResult(Identifier + "_1", SMA, Color2, global::zalviVo.FXChartConst.FXChartType.LINE, "MA:");
                            ListResult.Add(m_resultSet);
                        }

                        UB = tmpTA.resultSets[1];

                        if (m_resultSet2 != null && startIdx > 0 && m_resultSet2.Count() >= startIdx)
                        {
                            // copy only updated result
                            m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                            m_resultSet2.AddRange(UB.GetRange(startIdx, UB.Count - startIdx));
                        }
                        else
                        {
                            // add new result set
                            ListResult.Remove(m_resultSet2);
                            m_resultSet2 = new FXTAStudyResult(Identifier + "_2", UB, Color1, global::zalviVo.FXChartConst.FXChartType.LINE, "UB:");
                            ListResult.Add(m_resultSet2);
                        }

                        LB = tmpTA.resultSets[2];

                        if (m_resultSet3 != null && startIdx > 0 && m_resultSet3.Count() >= startIdx)
                        {
                            // copy only updated result
                            m_resultSet3.RemoveRange(startIdx, m_resultSet3.Count() - startIdx);
                            m_resultSet3.AddRange(LB.GetRange(startIdx, LB.Count - startIdx));
                        }
                        else
                        {
                            // add new result set
                            ListResult.Remove(m_resultSet3);
                            m_resultSet3 = new FXTAStudyResult(Identifier + "_3", LB, Color3, global::zalviVo.FXChartConst.FXChartType.LINE, "LB:");
                            ListResult.Add(m_resultSet3);
                        }
                    }

                    if (m_resultSet != null)
                    {
                        // Only the middle-line values are passed to UpdateValue; the loop stops at
                        // whichever of the result or the snapshot is shorter.
                        for (int j = 0; j < m_resultSet.Count() && j < dt1.Count; j++)
                        {
                            // Timestamps are read from the snapshot by the same index, up to
                            // the end of dt1.
                            UpdateValue(j, m_resultSet.ValueAt(j), dt1[j].Timestamp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the middle line, the upper band and the lower band, in that order, or null when
        /// the dataset is empty.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int interval, float factor, int startIdx = 0, StudyCalculationPrice appliedPrice = StudyCalculationPrice.CLOSE)
        {
            int length = dataset.Count;
            if (length == 0)
            {
                return null;
            }

            List<double?> resOut1 = new List<double?>();
            // Both band lists start as nulls for every bar, so a bar without a full window keeps
            // null.
            resOut1.AddRange(Enumerable.Repeat<double?>(null, length));

            List<double?> resOut2 = new List<double?>();
            resOut2.AddRange(Enumerable.Repeat<double?>(null, length));

            List<double?> SMAResult;

            // compute SMA
            SMAResult = FXTAStudySMA.Compute(dataset, interval, appliedPrice, startIdx).resultSets[0];

            double data, dataAverage, stdDev, r1, r2;
            List<double?> averages = Helper.ComputeSMA(dataset, interval, appliedPrice);
            for (int j = 0; j < averages.Count; j++)
            {
                double? average = averages[j];

                if (average != null)
                {
                    bool allValid = true;
                    stdDev = 0;
                    dataAverage = (double)averages[j];
                    // The mean averages[j] is compared against the interval prices starting at
                    // dataset[j]. Any null bar in that window abandons the band for this j.
                    for (int k = 0; k < interval; k++)
                    {
                        if (dataset[j + k] == null)
                        {
                            allValid = false;
                            break;
                        }
                        data = Helper.GetDataFromChartData(dataset[j + k], appliedPrice);
                        stdDev += (data - dataAverage) * (data - dataAverage);
                    }

                    if (allValid)
                    {
                        // This divides by interval, so it is the population standard deviation.
                        // Example: prices 1, 2, 3 with mean 2 give squared deviations 1 + 0 + 1 =
                        // 2. Then 2 / 3 is about 0.667, whose square root is about 0.816. With
                        // factor 2 the bands are about 3.633 and 0.367.
                        stdDev = Math.Sqrt(stdDev / interval);
                        r1 = dataAverage + stdDev * factor;
                        r2 = dataAverage - stdDev * factor;
                        // The band value is stored at the last bar of its window; for interval 3
                        // and j = 0, it goes to index 2.
                        resOut1[j + interval - 1] = r1;
                        resOut2[j + interval - 1] = r2;
                    }
                }
            }
            FXTAResult res = new FXTAResult();
            res.resultSets = new List<double?>[] { SMAResult, resOut1, resOut2 };
            return res;
        }

        protected internal override void Clear()
        {
            // Under m_lock, the three series are first taken out of ListResult and then each field
            // is passed by reference to ClearResultSet. If that leaves a field null, the next
            // Compute creates fresh series for it.
            lock (m_lock)
            {
                ListResult.Remove(m_resultSet);
                ListResult.Remove(m_resultSet2);
                ListResult.Remove(m_resultSet3);
                FXTAStudy.ClearResultSet(ref m_resultSet);
                FXTAStudy.ClearResultSet(ref m_resultSet2);
                FXTAStudy.ClearResultSet(ref m_resultSet3);
            }
        }
    }
}
