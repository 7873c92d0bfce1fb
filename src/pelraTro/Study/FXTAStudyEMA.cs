/*
 * Computes an exponential moving average over chart bars and publishes it as a line series on the
 * price chart. The instance Compute reads the interval from the stored parameters and seeds from
 * the previously computed value when recomputing from a later index. It then runs a static Compute
 * overload and either splices the new tail into the existing series or replaces that series, and
 * finally pushes each value to the base class with its bar timestamp. The static overloads share
 * one recurrence: the first usable price becomes the EMA, each later price is blended with the
 * previous EMA, and -1 stands for "no previous value".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using zalviVo;
using pelraTro.Data;
using zalviVo.ChartDetail;

namespace pelraTro.Study
{
    public class FXTAStudyEMA : FXTAStudy
    {
        public FXTAStudyEMA(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Fallback interval that Compute uses when fewer than two parameters are stored.
        /// </summary>
        private static readonly int m_interval = 10;

        /// <summary>
        /// Set by SetParameter from parameter index 0; Compute reads the interval from m_param
        /// rather than from this field.
        /// </summary>
        private int Interval;

        /// <summary>
        /// Set by SetParameter from parameter index 1; used when Compute creates a new series and
        /// when UpdateParameter recolors the chart.
        /// </summary>
        private Color Color;

        public override FXTAParameter[] RequiredParameter()
        {
            // The order is fixed: index 0 is the interval and index 1 the color, and SetParameter
            // and Compute read them by these positions.
            FXTAParameter[] param = new FXTAParameter[2];

            param[0] = new FXTAParameter("EMA Interval", FXTAParameter.ValueType.INTERVAL, 10);
            // Default line color is opaque red.
            param[1] = new FXTAParameter("EMA Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));

            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            // Reads param[0] and param[1] directly, so the array must hold at least two entries.
            Color color = param[1].GetColor();

            Color = color;

            int interval2 = param[0].GetInterval();

            Interval = interval2;
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            // Applies the color stored by SetParameter to the existing series and the chart.
            // m_resultSet is used without a null check, so Compute must have created it first.
            m_resultSet.Color = Color;

            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }

        public override string GetName()
        {
            return "Exponential Moving Average - EMA";
        }

        public override string GetShortName()
        {
            return "EMA";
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
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            // -1 tells the static Compute that no earlier EMA exists, so the first non-null bar's
            // close seeds the average.
            double lastValue = -1;
            int interval;

            lock (m_lock)
            {
                if (m_param == null || m_param.Length < 2)
                {
                    interval = m_interval;
                }
                else
                {
                    interval = m_param[0].GetInterval();
                }

                // When recomputing from a later bar, the stored EMA at startIdx-1 becomes the seed
                // so the recurrence continues instead of restarting. If that stored value is null,
                // the seed stays -1.
                if (m_resultSet != null && startIdx != 0 && m_resultSet.Count() >= startIdx)
                {
                    var lastResult = m_resultSet.ValueAt(startIdx - 1);

                    if (lastResult.HasValue)
                    {
                        lastValue = lastResult.Value;
                    }
                }
            }

            // The calculation runs without holding m_lock; only the parameter read and the result
            // update are guarded.
            FXTAResult resultSet = Compute(RawData, interval, startIdx, lastValue);

            lock (m_lock)
            {
                if (resultSet != null && resultSet.resultSets.Length > 0)
                {
                    var line = resultSet.resultSets[0];
                    // Splices in only the recomputed tail. With 100 stored values, startIdx 98 and
                    // a new line of 101, it removes 2 entries and appends 3, giving 101.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(line.GetRange(startIdx, line.Count - startIdx));
                    }
                    else
                    {
                        // Otherwise the whole series is replaced, and ListResult is updated so it
                        // holds the new object instead of the old one.
                        ListResult.Remove(m_resultSet);

                        m_resultSet = new FXTAStudyResult(Identifier, line, Color, FXChartConst.FXChartType.LINE, String.Empty);

                        ListResult.Add(m_resultSet);
                    }
                }

                if (m_resultSet != null)
                {
                    // Bounded by the shorter of the series and RawData; null bars are skipped so
                    // they receive no timestamped value.
                    for (int i = 0; i < m_resultSet.Count() && i < RawData.Count; i++)
                    {
                        if (RawData[i] == null)
                        {
                            continue;
                        }

                        UpdateValue(i, m_resultSet.ValueAt(i), RawData[i].Timestamp);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same recurrence as the interval overload but with a caller-supplied smoothing
        /// factor sf; interval only decides whether the data is too short.
        /// </summary>
        public static new FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx, double lastValue, double sf)
        {
            int count = dataset.Count;
            if (count == 0)
            {
                return null;
            }

            List<double?> resultSet = new List<double?>();
            // Entries before startIdx, and entries for null bars, stay null in the returned
            // series.
            resultSet.AddRange(Enumerable.Repeat<double?>(null, count));

            FXTAResult output = new FXTAResult();

            // When interval is at or beyond the bar count, an all-null series is returned rather
            // than null.
            if (interval >= count)
            {
                output.resultSets = new List<double?>[1] { resultSet };
                return output;
            }

            double ema;

            for (int i = startIdx; i < count; i++)
            {
                var data = dataset[i];
                // A null bar gets no value and leaves lastValue unchanged, so the next bar blends
                // with the last real EMA.
                if (data == null)
                {
                    resultSet[i] = null;
                    continue;
                }

                ema = (double)dataset[i].Close;
                if (lastValue != -1)
                {
                    ema = (sf * ema) + ((1 - sf) * lastValue);
                }

                ema = RoundDouble(ema);
                lastValue = ema;
                resultSet[i] = ema;
            }

            output.resultSets = new List<double?>[1] { resultSet };
            return output;
        }

        public static new FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx, double lastValue)
        {
            int count = dataset.Count;
            if (count == 0)
            {
                return null;
            }

            List<double?> resultSetEMA = new List<double?>();
            resultSetEMA.AddRange(Enumerable.Repeat<double?>(null, count));

            double ema;
            // Standard EMA smoothing factor. For interval 10, diff2 = 2/11 ≈ 0.1818; a close of
            // 1.2000 after an EMA of 1.1900 gives 0.1818·1.2 + 0.8182·1.19 ≈ 1.1918 before
            // rounding.
            double diff2 = 2.0d / ((double)interval + 1.0);

            FXTAResult output = new FXTAResult();

            // The too-short check comes after diff2 is computed but before any bar is read.
            if (interval >= count)
            {
                output.resultSets = new List<double?>[1] { resultSetEMA };
                return output;
            }

            for (int i = startIdx; i < count; i++)
            {
                var data = dataset[i];
                if (data == null)
                {
                    resultSetEMA[i] = null;
                    continue;
                }

                // Without a seed, the raw close is the first EMA value; there is no simple-average
                // warm-up period.
                ema = (double)dataset[i].Close;
                if (lastValue != -1)
                {
                    ema = diff2 * ema + ((1.0d - diff2) * lastValue);
                }

                // Rounding happens before the value is stored as lastValue, so each later step
                // blends with the rounded figure.
                ema = RoundDouble(ema);
                lastValue = ema;
                resultSetEMA[i] = ema;
            }

            output.resultSets = new List<double?>[1] { resultSetEMA };
            return output;
        }

        /// <summary>
        /// Same recurrence as the interval overload, but the input price for each bar is chosen by
        /// applied_price instead of always being the close.
        /// </summary>
        public static new FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx, double lastValue, FXTAStudy.StudyCalculationPrice applied_price)
        {
            int count = dataset.Count;
            if (count == 0)
            {
                return null;
            }

            List<double?> resultSetEMA = new List<double?>();
            resultSetEMA.AddRange(Enumerable.Repeat<double?>(null, count));

            FXTAResult output = new FXTAResult();

            if (interval >= count)
            {
                output.resultSets = new List<double?>[1] { resultSetEMA };
                return output;
            }

            double price = 0.0;

            double diff2 = 2.0d / ((double)interval + 1.0);

            for (int i = startIdx; i < count; i++)
            {
                var data = dataset[i];
                if (data == null)
                {
                    resultSetEMA[i] = null;
                    continue;
                }

                // MEDIAN averages high and low, TYPICAL adds the close, and WEIGHTED counts the
                // close twice out of four.
                switch (applied_price)
                {
                    case FXTAStudy.StudyCalculationPrice.CLOSE:
                        price = (double)data.Close;
                        break;
                    case FXTAStudy.StudyCalculationPrice.OPEN:
                        price = (double)data.Open;
                        break;
                    case FXTAStudy.StudyCalculationPrice.HIGH:
                        price = (double)data.High;
                        break;
                    case FXTAStudy.StudyCalculationPrice.LOW:
                        price = (double)data.Low;
                        break;
                    case FXTAStudy.StudyCalculationPrice.MEDIAN:
                        price = (double)((data.High + data.Low) / 2.0);
                        break;
                    case FXTAStudy.StudyCalculationPrice.TYPICAL:
                        price = (double)((data.High + data.Low + data.Close) / 3.0);
                        break;
                    case FXTAStudy.StudyCalculationPrice.WEIGHTED:
                        price = (double)((data.High + data.Low + data.Close + data.Close) / 4.0);
                        break;
                }

                // As in the other overloads, -1 in lastValue means no earlier EMA, so the selected
                // price itself becomes the first value.
                if (lastValue != -1)
                {
                    price = diff2 * price + ((1.0d - diff2) * lastValue);
                }

                price = RoundDouble(price);
                lastValue = price;
                resultSetEMA[i] = price;
            }

            output.resultSets = new List<double?>[1] { resultSetEMA };
            return output;
        }

        /// <summary>
        /// Smooths an already computed nullable series, such as another indicator's output. It
        /// always starts at index 0 with no seed, has no interval-versus-count check and does no
        /// rounding; null entries stay null and do not break the chain.
        /// </summary>
        public static List<double?> Compute(List<double?> dataset, int interval)
        {
            int count = dataset.Count;
            if (count == 0)
            {
                return null;
            }

            List<double?> resultSet = new List<double?>();
            resultSet.AddRange(Enumerable.Repeat<double?>(null, count));

            double ema;
            double lastValue = -1;

            double diff2 = 2.0d / ((double)interval + 1.0);

            for (int i = 0; i < count; i++)
            {
                if (dataset[i].HasValue)
                {
                    ema = (double)dataset[i];
                    if (lastValue != -1)
                    {
                        ema = diff2 * ema + ((1.0d - diff2) * lastValue);
                    }
                    // lastValue only advances on entries with a value, so the EMA continues across
                    // gaps from the last real point.
                    lastValue = ema;
                    resultSet[i] = ema;
                }
            }

            return resultSet;
        }
    }
}
