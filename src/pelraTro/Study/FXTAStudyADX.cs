/*
 * Computes and draws a three-line directional movement study (ADX, +DM and -DM lines) in its own
 * chart panel. RequiredParameter, SetParameter and UpdateParameter share one parameter order:
 * interval first, then the three line colours. The instance Compute reads RawData and Interval
 * under m_lock and runs the static Compute outside the lock. It then takes the lock again to
 * either splice the new values onto the existing result sets from startIdx or replace those sets,
 * and pushes every point through UpdateValue. Axis labels are refreshed after the lock is
 * released, and Clear drops all three sets under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using System.Threading;
using System.Linq;
using zalviVo;
using static zalviVo.FXChartConst;
using pelraTro.Data;
using pelraTro.Util;
using zalviVo.ChartSeries;

namespace pelraTro.Study
{
    public class FXTAStudyADX : FXTAStudy
    {
        public FXTAStudyADX(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Smoothing length passed to every EMA and ATR step in the static Compute; the instance
        /// Compute reads it under m_lock.
        /// </summary>
        private int Interval;
        /// <summary>
        /// Holds the +DM line; the inherited m_resultSet holds the ADX line and m_resultSet3 the
        /// -DM line.
        /// </summary>
        private FXTAStudyResult m_resultSet2 = null;
        private FXTAStudyResult m_resultSet3 = null;

        private Color ADXColor { get; set; }
        private Color PostDMColor { get; set; }
        private Color NegDMColor { get; set; }

        public override FXTAParameter[] RequiredParameter()
        {
            // SetParameter and UpdateParameter read these by index, so the order here (interval,
            // ADX colour, +DM colour, -DM colour) must stay in step with them.
            FXTAParameter[] param = new FXTAParameter[4];
            param[0] = new FXTAParameter("Interval",
                FXTAParameter.ValueType.INTERVAL,
                14);
            param[1] = new FXTAParameter("Average Directional Color",
                FXTAParameter.ValueType.COLOR,
                Color.FromArgb(255, 128, 128, 128));
            param[2] = new FXTAParameter("Positive Directional Color",
                FXTAParameter.ValueType.COLOR,
                Color.FromArgb(255, 128, 128, 128));
            param[3] = new FXTAParameter("Negative Directional Color",
                FXTAParameter.ValueType.COLOR,
                Color.FromArgb(255, 128, 128, 128));
            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            Interval = param[0].GetInterval();
            ADXColor = param[1].GetColor();
            PostDMColor = param[2].GetColor();
            NegDMColor = param[3].GetColor();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            // Only the interval and colours are stored here; no recompute is started from this
            // method.
            int _Interval = param[0].GetInterval();
            if (Interval != _Interval)
            {
                Interval = _Interval;
            }

            ADXColor = param[1].GetColor();
            PostDMColor = param[2].GetColor();
            NegDMColor = param[3].GetColor();

            // Result sets that Compute has not created yet are null and are skipped.
            if (m_resultSet != null)
            {
                m_resultSet.Color = ADXColor;
                chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
            }

            if (m_resultSet2 != null)
            {
                m_resultSet2.Color = PostDMColor;
                chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);
            }

            if (m_resultSet3 != null)
            {
                m_resultSet3.Color = NegDMColor;
                chartDetail.UpdateChartColor(m_resultSet3.Identifier, m_resultSet3.Color);
            }
        }

        public override string GetName()
        {
            return "Average Directional Movement Index - ADX";
        }

        public override string GetShortName()
        {
            return "ADX";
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

        public override void Compute(int startIdx)
        {
            // Decimal places follow the price data's precision, adjusted through the fixed-decimal
            // overrides above.
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());
            bool locked = false;
            List<FXChartData> RawDataCopy = null;
            FXTAResult tmpResult = null;
            int interval;
            // Interval and RawData are read together under the lock so the calculation below sees
            // one consistent pair while the lock is not held.
            lock (m_lock)
            {
                RawDataCopy = RawData;
                interval = Interval;
            }
            // The heavy calculation runs without the lock; only publishing the results is guarded.
            tmpResult = Compute(RawDataCopy, interval, startIdx);
            List<double?> ADValue = null;
            List<double?> PosDMValue = null;
            List<double?> NegDMValue = null;
            try
            {
                // The ref flag records whether the lock was really taken, so the finally block
                // exits the monitor only in that case.
                System.Threading.Monitor.Enter(m_lock, ref locked);
                // The static Compute returns null for an empty dataset, and its three lists come
                // in the order ADX, +DM, -DM, which the indexes below rely on.
                if (tmpResult != null && tmpResult.resultSets.Length > 2)
                {
                    ADValue = tmpResult.resultSets[0];
                    // Incremental path: with an existing set of at least startIdx points, the tail
                    // from startIdx is swapped for new values. For example, with 100 stored points
                    // and startIdx 98, two are removed and ADValue[98..] is appended. Otherwise,
                    // including startIdx 0, the whole set is rebuilt.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(ADValue.GetRange(startIdx, ADValue.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet);
                        // Suffixes _1, _2 and _3 keep the three lines' identifiers distinct under
                        // this study's Identifier.
                        m_resultSet = new FXTAStudyResult(Identifier + "_1", ADValue, ADXColor, FXChartType.LINE, "AD:");
                        ListResult.Add(m_resultSet);
                    }

                    PosDMValue = tmpResult.resultSets[1];
                    if (m_resultSet2 != null && startIdx > 0 && m_resultSet2.Count() >= startIdx)
                    {
                        m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                        m_resultSet2.AddRange(PosDMValue.GetRange(startIdx, PosDMValue.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet2);
                        m_resultSet2 = new FXTAStudyResult(Identifier + "_2", PosDMValue, PostDMColor, FXChartType.LINE, "+DM:");
                        ListResult.Add(m_resultSet2);
                    }

                    NegDMValue = tmpResult.resultSets[2];
                    if (m_resultSet3 != null && startIdx > 0 && m_resultSet3.Count() >= startIdx)
                    {
                        m_resultSet3.RemoveRange(startIdx, m_resultSet3.Count() - startIdx);
                        m_resultSet3.AddRange(NegDMValue.GetRange(startIdx, NegDMValue.Count - startIdx));
                    }
                    else
                    {
                        ListResult.Remove(m_resultSet3);
                        m_resultSet3 = new FXTAStudyResult(Identifier + "_3", NegDMValue, NegDMColor, FXChartType.LINE, "-DM:");
                        ListResult.Add(m_resultSet3);
                    }
                }

                if (m_resultSet != null)
                {
                    // Every point is pushed again, not just those from startIdx, up to the
                    // shorter of m_resultSet and RawDataCopy.
                    for (int i = 0; i < m_resultSet.Count() && i < RawDataCopy.Count; i++)
                    {
                        UpdateValue(i, m_resultSet.ValueAt(i), RawDataCopy[i].Timestamp);
                    }
                }
            }
            finally
            {
                if (locked)
                {
                    System.Threading.Monitor.Exit(m_lock);
                }
            }
            // Called after the lock is released; it reads series bounds from chartDetail, not the
            // result sets.
            UpdateAxisCustomLabel();
        }

        protected override void UpdateAxisCustomLabel()
        {
            if (chartDetail == null)
            {
                return;
            }
            // Labels come from the series registered under the bare Identifier; without a chart or
            // that series nothing changes.
            FXSeries series = chartDetail.GetSeriesByIdentifier(Identifier);
            if (series == null)
            {
                return;
            }
            double max = series.Max;
            double min = series.Min, offset = 0;
            // Labels are the series maximum, minimum and a fixed 0, in that order.
            ListAxisLabels = new List<double> { max, min, offset };
            base.UpdateAxisCustomLabel();
        }

        /// <summary>
        /// Returns the lists ADX, +DM, -DM, each as long as dataset, with null where no value
        /// exists. For an empty dataset it returns null.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int interval1, int startIdx, StudyCalculationPrice calcPrice = StudyCalculationPrice.CLOSE)
        {
            int ArrayLength = dataset.Count;
            if (ArrayLength == 0)
            {
                return null;
            }
            List<double?> HighMinusPrevHigh = new List<double?>(ArrayLength);
            HighMinusPrevHigh.AddRange(Enumerable.Repeat((double?)null, ArrayLength));
            List<double?> LowMinusPrevLow = new List<double?>(ArrayLength);
            LowMinusPrevLow.AddRange(Enumerable.Repeat((double?)null, ArrayLength));
            List<double?> PrevPriceMinusLow = new List<double?>(ArrayLength);
            PrevPriceMinusLow.AddRange(Enumerable.Repeat((double?)null, ArrayLength));
            // Walks backwards comparing bar i with bar i-1, so index 0 never gets a value and
            // stays null.
            for (int i = dataset.Count - 1; i > 0; i--)
            {
                var CurrData = dataset[i - 1];
                var NextData = dataset[i];
                // A missing bar or close on either side leaves that index null, which then stays
                // null through the smoothing below.
                if (CurrData == null || CurrData.Close == null || NextData == null || NextData.Close == null)
                {
                    HighMinusPrevHigh[i] = null;
                    LowMinusPrevLow[i] = null;
                    PrevPriceMinusLow[i] = null;
                    continue;
                }
                double price1 = Helper.GetDataFromChartData(CurrData, calcPrice);
                double high2 = NextData.High.Value, low2 = NextData.Low.Value, high1 = CurrData.High.Value, low1 = CurrData.Low.Value;
                // Up move is the rise in highs and down move the fall in lows. For example, highs
                // 10 to 12 and lows 8 to 7 give up 2 and down 1.
                double highMinusPrevHigh = high2 - high1, lowMinusPrevLow = low1 - low2;
                // Only the larger positive move is kept and the other is set to 0. Both are 0 when
                // neither is positive or they tie, so highs 10 to 12 with lows 8 to 7 give +2 and
                // 0.
                if ((highMinusPrevHigh <= 0 && lowMinusPrevLow <= 0) || (highMinusPrevHigh == lowMinusPrevLow))
                {
                    HighMinusPrevHigh[i] = 0;
                    LowMinusPrevLow[i] = 0;
                }
                else if (highMinusPrevHigh > lowMinusPrevLow)
                {
                    HighMinusPrevHigh[i] = highMinusPrevHigh;
                    LowMinusPrevLow[i] = 0;
                }
                else if (highMinusPrevHigh < lowMinusPrevLow)
                {
                    HighMinusPrevHigh[i] = 0;
                    LowMinusPrevLow[i] = lowMinusPrevLow;
                }
                double prevPriceMinusLow = Math.Max(high2 - low2, Math.Max(high2 - price1, price1 - low2));
                PrevPriceMinusLow[i] = prevPriceMinusLow;
            }
            List<double?> EMAHighMinusPrevHigh = FXTAStudyEMA.Compute(HighMinusPrevHigh, interval1);
            List<double?> EMALowMinusPrevLow = FXTAStudyEMA.Compute(LowMinusPrevLow, interval1);
            // Both directional averages are divided by this EMA-based average range, started from
            // index 0.
            List<double?> ATR = FXTAStudyATR.Compute(dataset, interval1, 0, StudyMovingAverageMethod.EMA).resultSets[0];
            for (int i = 0; i < dataset.Count; i++)
            {
                // Values are kept only past the warm-up and with a positive ATR. With interval1
                // 14, indices 0 to 14 become null and the first value can appear at 15.
                if (i > interval1 && EMAHighMinusPrevHigh[i] != null && ATR[i] != null && ATR[i].Value > 0)
                {
                    EMAHighMinusPrevHigh[i] = 100 * (EMAHighMinusPrevHigh[i].Value / ATR[i].Value);
                }
                else
                {
                    EMAHighMinusPrevHigh[i] = null;
                }
                if (i > interval1 && EMALowMinusPrevLow[i] != null && ATR[i] != null && ATR[i].Value > 0)
                {
                    EMALowMinusPrevLow[i] = 100 * (EMALowMinusPrevLow[i].Value / ATR[i].Value);
                }
                else
                {
                    EMALowMinusPrevLow[i] = null;
                }
            }
            List<double?> DXValue = new List<double?>();
            // DX is 100 times the gap between the two directional values over their sum. For
            // example, +30 and -10 give 100 * 20 / 40 = 50. A zero sum gives 0 instead of
            // dividing.
            for (int i = 0; i < dataset.Count; i++)
            {
                // A null here keeps DX null at this index and nulls both directional lines, so all
                // three outputs share the same gaps.
                if (EMAHighMinusPrevHigh[i] == null || ATR[i] == null)
                {
                    EMAHighMinusPrevHigh[i] = null;
                    EMALowMinusPrevLow[i] = null;
                    DXValue.Add(null);
                    continue;
                }
                double sum_EMA = EMAHighMinusPrevHigh[i].Value + EMALowMinusPrevLow[i].Value;
                if (sum_EMA == 0)
                {
                    DXValue.Add(0);
                    continue;
                }
                double dxValue = Math.Abs(EMAHighMinusPrevHigh[i].Value - EMALowMinusPrevLow[i].Value);
                dxValue = 100 * (dxValue / sum_EMA);
                DXValue.Add(dxValue);
            }
            // ADX is DX smoothed once more by the same interval, so its first values arrive later
            // than the DM lines'.
            List<double?> ADXValue = FXTAStudyEMA.Compute(DXValue, interval1);
            FXTAResult r = new FXTAResult()
            {
                resultSets = new List<double?>[]
                {
                    ADXValue,
                    EMAHighMinusPrevHigh,
                    EMALowMinusPrevLow
                }
            };
            return r;
        }

        protected internal override void Clear()
        {
            // Removal from ListResult and clearing happen under the same lock as Compute, so a
            // concurrent Compute cannot publish into sets being dropped.
            lock (m_lock)
            {
                ListResult.Remove(m_resultSet);
                ListResult.Remove(m_resultSet2);
                ListResult.Remove(m_resultSet3);
                ClearResultSet(ref m_resultSet);
                ClearResultSet(ref m_resultSet2);
                ClearResultSet(ref m_resultSet3);
            }
        }
    }
}
