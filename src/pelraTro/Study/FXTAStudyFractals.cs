/*
 * Marks Fractals on a price chart. For each bar it looks for a strict peak in the highs and a
 * strict trough in the lows across a five-bar window. The static Compute scans the raw bars and
 * returns two parallel nullable series, up then down. The instance Compute takes the bar list
 * under m_lock, scans it outside the lock, then under the lock merges or rebuilds m_resultSet and
 * m_resultSet2 and pushes the up values through UpdateValue. The colours come from SetParameter
 * and are reapplied to the existing series by UpdateParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;
using pelraTro.Data;
using zalviVo;
using zalviVo.ChartDetail;

namespace pelraTro.Study
{
    public class FXTAStudyFractals : FXTAStudy
    {
        public FXTAStudyFractals(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Holds the down-fractal series, paired with the inherited m_resultSet that holds the up
        /// fractals.
        /// </summary>
        private FXTAStudyResult m_resultSet2;
        private Color UpColor { get; set; }
        private Color DownColor { get; set; }

        /// <summary>
        /// The array order is the contract SetParameter relies on: index 0 is the up colour and
        /// index 1 is the down colour. Both defaults are the same colour value.
        /// </summary>
        public override FXTAParameter[] RequiredParameter()
        {
            FXTAParameter[] param = new FXTAParameter[2];
            param[0] = new FXTAParameter("Up Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            param[1] = new FXTAParameter("Down Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            return param;
        }

        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            // Reads by position, so param must contain at least the two entries that
            // RequiredParameter defines, in that order.
            UpColor = param[0].GetColor();
            DownColor = param[1].GetColor();
        }

        /// <summary>
        /// Dereferences both result sets, so Compute must have created them before this is called.
        /// Otherwise m_resultSet2 in particular is still null.
        /// </summary>
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            m_resultSet.Color = UpColor;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
            m_resultSet2.Color = DownColor;
            chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);
        }

        /// <summary>
        /// Get name for this study
        /// </summary>
        /// <returns>name as string</returns>
        public override string GetName()
        {
            return "Fractals - FRA";
        }

        public override string GetShortName()
        {
            return "FRA";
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
            return 0;
        }

        /// <summary>
        /// Updates the chart series starting at startIdx, reusing the earlier values before that
        /// index when it can.
        /// </summary>
        public override void Compute(int startIdx)
        {
            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());
            bool lockTaken = false;
            List<FXChartData> rawData;
            try
            {
                Monitor.Enter(m_lock, ref lockTaken);
                // Only the list reference is taken under the lock. The scan below runs without
                // holding m_lock.
                rawData = RawData;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_lock);
            }
            FXTAResult result = Compute(rawData, startIdx);
            lockTaken = false;

            try
            {
                Monitor.Enter(m_lock, ref lockTaken);

                // A null result comes from an empty bar list. In that case both existing series
                // are left as they were.
                if (result != null && result.resultSets.Length > 1)
                {
                    List<double?> up = result.resultSets[0];
                    // Incremental path. It needs an existing series, startIdx > 0 and at least
                    // startIdx stored values. With Count 100 and startIdx 98, entries 98–99 are
                    // removed and up[98..] is appended. A startIdx of 0 always takes the rebuild
                    // branch.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(up.GetRange(startIdx, up.Count - startIdx));
                    }
                    else
                    {
                        //clear the old result set
                        ListResult.Remove(m_resultSet);
                        m_resultSet = new FXTAStudyResult(Identifier, up, UpColor, FXChartConst.FXChartType.CATEGORICAL, "Up:");
                        ListResult.Add(m_resultSet);
                    }

                    List<double?> down = result.resultSets[1];
                    if (m_resultSet2 != null && startIdx > 0 && m_resultSet2.Count() >= startIdx)
                    {
                        m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
                        m_resultSet2.AddRange(down.GetRange(startIdx, down.Count - startIdx));
                    }
                    else
                    {
                        //clear the old result set
                        ListResult.Remove(m_resultSet2);
                        // The "_2" suffix gives the down series an identifier distinct from the up
                        // series. UpdateParameter uses that identifier to recolour it.
                        m_resultSet2 = new FXTAStudyResult(Identifier + "_2", down, DownColor, FXChartConst.FXChartType.CATEGORICAL, "Down:");
                        ListResult.Add(m_resultSet2);
                    }
                }

                // Only the up series feeds UpdateValue. The loop stops at the shorter of that
                // series and rawData.
                if (m_resultSet != null)
                {
                    int i = 0;
                    while (i < m_resultSet.Count() && i < rawData.Count)
                    {
                        UpdateValue(i, m_resultSet.ValueAt(i), rawData[i].Timestamp);
                        i++;
                    }
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_lock);
            }
        }

        /// <summary>
        /// Returns null for an empty list. Otherwise it returns up and down lists of the same
        /// length as dataset. A bar's entry is its High or Low when it is a fractal, and null when
        /// it is not. startIdx is not used by the scan; every bar is evaluated each time.
        /// </summary>
        public static FXTAResult Compute(List<FXChartData> dataset, int startIdx = 0)
        {
            int size = dataset.Count;

            if (size == 0)
            {
                return null;
            }

            List<double?> upSet = new List<double?>();
            // Pre-filling with nulls keeps index i aligned with bar i, so callers can use GetRange
            // and ValueAt by bar index.
            upSet.AddRange(Enumerable.Repeat<double?>(null, dataset.Count));
            List<double?> downSet = new List<double?>();
            downSet.AddRange(Enumerable.Repeat<double?>(null, dataset.Count));
            for (int i = 0; i < size; i++)
            {
                FXChartData data = dataset[i];
                // Both neighbours on each side are required, so the first two and last two bars
                // always stay null.
                if (i - 2 >= 0 && i + 2 < size && data != null)
                {
                    double middle = (double)dataset[i].High;
                    double middle2 = (double)dataset[i].High;
                    bool isUpper = true;
                    bool isUpper2 = true;
                    // middle tracks the previous value seen moving outward, so the highs must fall
                    // strictly at each step away from bar i. For highs 1,2,5,3,2 bar 2 is marked.
                    // For highs 3,2,5,4,1 it is not, because 3 is not below 2, even though 5 is
                    // the maximum.
                    for (int j = 1; j <= 2; j++)
                    {
                        if (isUpper)
                        {
                            if ((double)dataset[i - j].High < middle)
                            {
                                middle = (double)dataset[i - j].High;
                                isUpper = true;
                            }
                            else
                            {
                                isUpper = false;
                            }
                        }
                        if (isUpper2)
                        {
                            if ((double)dataset[i + j].High < middle2)
                            {
                                middle2 = (double)dataset[i + j].High;
                                isUpper2 = true;
                            }
                            else
                            {
                                isUpper2 = false;
                            }
                        }
                    }
                    // An up fractal needs both the left and the right strict sequences to hold. A
                    // tie at any step clears the flag.
                    if (isUpper)
                    {
                        if (isUpper2)
                        {
                            upSet[i] = dataset[i].High;
                        }
                    }

                    // This is the mirror test on lows: they must rise strictly at each step away
                    // from bar i. For lows 5,4,1,2,3 bar 2 is marked with its Low of 1.
                    middle = (double)dataset[i].Low;
                    middle2 = (double)dataset[i].Low;
                    bool isLower = true;
                    bool isLower2 = true;
                    for (int j = 1; j <= 2; j++)
                    {
                        if (isLower)
                        {
                            if ((double)dataset[i - j].Low > middle)
                            {
                                middle = (double)dataset[i - j].Low;
                                isLower = true;
                            }
                            else
                            {
                                isLower = false;
                            }
                        }
                        if (isLower2)
                        {
                            if ((double)dataset[i + j].Low > middle2)
                            {
                                middle2 = (double)dataset[i + j].Low;
                                isLower2 = true;
                            }
                            else
                            {
                                isLower2 = false;
                            }
                        }
                    }
                    if (isLower)
                    {
                        if (isLower2)
                        {
                            downSet[i] = dataset[i].Low;
                        }
                    }
                }
            }

            // Index 0 is up and index 1 is down. The instance Compute reads them in that order.
            return new FXTAResult() { resultSets = new List<double?>[] { upSet, downSet } };
        }

        /// <summary>
        /// Clear all result set
        /// </summary>
        protected internal override void Clear()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lock, ref lockTaken);
                // Both series are detached from ListResult and cleared under m_lock, the same lock
                // Compute merges under, so a clear cannot interleave with a merge.
                ListResult.Remove(m_resultSet);
                ListResult.Remove(m_resultSet2);
                ClearResultSet(ref m_resultSet);
                ClearResultSet(ref m_resultSet2);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_lock);
            }
        }
    }
}
