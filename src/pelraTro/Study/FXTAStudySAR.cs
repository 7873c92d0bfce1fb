/*
 * Builds a Parabolic SAR indicator line over the chart's price bars and keeps it in the study's
 * result list. SetParameter stores a colour, a step and a step cap, which RequiredParameter
 * declares in that order. The instance Compute copies the data and parameters under m_lock, runs
 * the static Compute over every bar, then either replaces only the tail of the stored series or
 * rebuilds it. It then reports each value with its bar's timestamp. The static Compute walks the
 * bars once, carrying trend direction, extreme point and acceleration factor from bar to bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using zalviVo;
using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudySAR : FXTAStudy
    {
        public FXTAStudySAR(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// LONG and SHORT mark the current trend direction inside the static Compute; the code only
        /// compares against them.
        /// </summary>
        private static readonly int LONG = 1;
        private static readonly int SHORT = 2;

        /// <summary>
        /// Step is added to the acceleration factor each time a new extreme is reached, and Step2
        /// caps that factor; SetParameter fills both from parameters 1 and 2.
        /// </summary>
        private float Step;
        private float Step2;

        private Color m_color;

        private Color Color
        {
            get
            {
                return m_color;
            }

            set
            {
                m_color = value;
            }
        }

        /// <summary>
        /// SetParameter reads these by index, so the order colour, step, cap must hold; the
        /// defaults let the factor rise from 0.02 to 0.20.
        /// </summary>
        public override FXTAParameter[] RequiredParameter()
        {
            var array = new FXTAParameter[3];
            array[0] = new FXTAParameter("SAR Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0xff, 0xff, 0, 0));
            array[1] = new FXTAParameter("Step", FXTAParameter.ValueType.FACTOR, 0.02f);
            array[2] = new FXTAParameter("Max. Step", FXTAParameter.ValueType.FACTOR, 0.20f);
            return array;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            Color = param[0].GetColor();
            Step = param[1].GetFactor();
            Step2 = param[2].GetFactor();
        }

        /// <summary>
        /// Pushes the colour stored by SetParameter onto the current result set and onto the chart
        /// line with that result set's Identifier.
        /// </summary>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            m_resultSet.Color = Color;

            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Parabolic - SAR";
        }

        public override string GetShortName()
        {
            return "SAR";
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
            List<FXChartData> dataset;
            float step;
            float maxStep;
            FXTAResult result;
            List<double?> sar;

            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            // Inputs are copied under the lock so that the computation below runs without holding
            // it.
            lock (m_lock)
            {
                dataset = RawData;
                step = Step;
                maxStep = Step2;
            }

            // The whole series is recomputed from the first bar; startIdx only decides how much of
            // the stored result gets replaced.
            result = Compute(dataset, step, maxStep, startIdx);

            lock (m_lock)
            {
                if (result != null && result.resultSets.Length > 0)
                {
                    sar = result.resultSets[0];

                    // With 100 stored values and startIdx 95, the last 5 are dropped and sar from
                    // index 95 on is appended. Otherwise the old set is removed from ListResult
                    // and a new line result is added.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(sar.GetRange(startIdx, sar.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, sar, Color, FXChartConst.FXChartType.LINE, "");
                        ListResult.Add(m_resultSet);
                    }
                }

                // Stops at the shorter of the result set and the dataset.
                if (m_resultSet != null)
                {
                    for (var idx = 0; idx < m_resultSet.Count() && idx < dataset.Count; idx++)
                    {
                        UpdateValue(
                            idx,
                            m_resultSet.ValueAt(idx),
                            dataset[idx].Timestamp
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Returns one series as long as the dataset, or null when it is empty; startIdx is not
        /// read here.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, float step, float maxStep, int startIdx)
        {
            var dataLength = dataset.Count;

            if (dataLength == 0)
            {
                return null;
            }

            var sar = new List<double?>();
            sar.AddRange(Enumerable.Repeat((double?)null, dataLength));

            // Here af holds the current trend's extreme point, envelop the previous bar's extreme,
            // and x the acceleration factor, starting at step.
            var prevSAR = -1.0;
            double af = -1.0;
            double envelop = -1.0;
            var currentPos = LONG;

            var result = new FXTAResult();

            double x = step;
            var first = true;
            double priorHigh = -1.0;
            var priorLow = -1.0;

            for (var outIdx = 0; outIdx < dataLength; outIdx++)
            {
                var curData = dataset[outIdx];
                // A null bar keeps a null slot, and the state carries over to the next non-null
                // bar.
                if (curData == null)
                {
                    continue;
                }

                // The first non-null bar seeds a long trend with the SAR at its low and the
                // extreme at its high; its own slot stays null.
                if (first)
                {
                    first = false;
                    priorHigh = curData.High.Value;
                    priorLow = curData.Low.Value;
                    envelop = priorHigh;
                    af = priorHigh;
                    prevSAR = priorLow;
                }
                else
                {
                    double tempReal;
                    double nextSAR = prevSAR;

                    // Each bar shows the SAR derived from the bars before it, not from its own
                    // prices.
                    sar[outIdx] = (prevSAR);
                    tempReal = curData.High.Value;
                    var tempReal2 = curData.Low.Value;

                    if (currentPos == LONG)
                    {
                        // A low below the SAR flips the trend to short. The extreme becomes this
                        // low, the factor resets, and the new SAR is at least the higher of this
                        // bar's and the previous high.
                        if (tempReal2 < prevSAR)
                        {
                            currentPos = SHORT;
                            af = tempReal2;
                            x = step;

                            nextSAR = Math.Max(tempReal, priorHigh);
                            nextSAR = Math.Max(nextSAR, envelop + x * (af - envelop));
                        }
                        else
                        {
                            // A new high raises the extreme and adds step to the factor, capped at
                            // maxStep. Example with step 0.02: first bar H10 L9, next H11 L9.5
                            // gives factor 0.04 and 9 + 0.04*(11-9) = 9.08. That is capped by the
                            // prior low 9, so the SAR stays 9.
                            currentPos = LONG;
                            if (tempReal > envelop)
                            {
                                af = tempReal;
                                x = Math.Min(x + step, maxStep);
                            }
                            else
                            {
                                af = envelop;
                            }

                            nextSAR = Math.Min(tempReal2, priorLow);
                            nextSAR = Math.Min(nextSAR, prevSAR + x * (af - prevSAR));
                        }
                    }
                    else if (currentPos == SHORT)
                    {
                        // Mirrors the long case: a high above the SAR flips the trend to long, and
                        // otherwise the SAR never drops below this bar's or the previous high.
                        if (tempReal > prevSAR)
                        {
                            currentPos = LONG;
                            af = tempReal;
                            x = step;

                            nextSAR = Math.Min(tempReal2, priorLow);
                            nextSAR = Math.Min(nextSAR, envelop + x * (af - envelop));
                        }
                        else
                        {
                            currentPos = SHORT;
                            if (tempReal2 < envelop)
                            {
                                af = tempReal2;
                                x = Math.Min(x + step, maxStep);
                            }
                            else
                            {
                                af = envelop;
                            }

                            nextSAR = Math.Max(tempReal, priorHigh);
                            nextSAR = Math.Max(nextSAR, prevSAR + x * (af - prevSAR));
                        }
                    }

                    // This bar's SAR, extreme, high and low become the prior values for the next
                    // bar.
                    prevSAR = nextSAR;
                    envelop = af;
                    priorHigh = tempReal;
                    priorLow = tempReal2;
                }
            }

            result.resultSets = new List<double?>[] { sar };
            return result;
        }
    }
}
