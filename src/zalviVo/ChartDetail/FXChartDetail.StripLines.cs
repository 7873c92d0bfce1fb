/*
 * Adds, removes and counts strip lines on the chart area's X axis and on its secondary Y axis
 * (AxisY2), which is the axis every Y-axis method here works on. Removal works either by matching
 * a string tag or by clearing the whole collection. Adding to the X axis fills in any transparent
 * colors from the current theme.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms.DataVisualization.Charting;

using zalviVo.Themes;
using zalviVo.ChartSeries;
using zalviVo.Drawing;

namespace zalviVo.ChartDetail
{
    public partial class FXChartDetail
    {
        /// <summary>
        /// remove stripline from Yaxis
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveStripLineFromYAxis(String tag)
        {
            // Only the first strip whose tag equals the argument is removed, so duplicates stay.
            // Returning straight after Remove stops the loop from advancing over the changed
            // collection. A null tag matches a strip that has no tag.
            foreach (var strip in (ChartArea.AxisY2.StripLines))
            {
                if (tag == (string)strip.Tag)
                {
                    (ChartArea.AxisY2.StripLines).Remove(strip);

                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// remove all stripline from Yaxis
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAllStripLineFromYAxis()
        {
            ChartArea.AxisY2.StripLines.Clear();
        }

        /// <summary>
        /// returns the number of striplines on YAxis
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetStripLineCountFromYAxis()
        {
            // Counts only AxisY2 strips, not those on AxisX.
            return (ChartArea.AxisY2.StripLines.Count);
        }        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStripLineToXAxis(List<StripLine> stripLines)
        {
            // The theme color is looked up once for the whole batch.
            Color color = FXChartStyle.ColorForKey(Theme, "FgColor");

            // The caller's StripLine objects are changed in place before being added.
            foreach (var strip in stripLines)
            {
                //test color default to FgColor else alpha is 0 by deflaut
                if (strip.BorderColor.A == 0)
                {
                    strip.BorderColor = color;
                }

                // A color with zero alpha, such as an unset Color.Empty, counts as unset and is
                // replaced. A partly transparent color with alpha 1 or more is kept.
                if (strip.ForeColor.A == 0)
                {
                    strip.ForeColor = color;
                }

                ChartArea.AxisX.StripLines.Add(strip);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveStripLineFromXAxis(String tag)
        {
            // Uses the same first-match-only rule as the Y-axis removal.
            foreach (var strip in (ChartArea.AxisX.StripLines))
            {
                if (tag == (string)strip.Tag)
                {
                    (ChartArea.AxisX.StripLines).Remove(strip);

                    return (true);
                }
            }

            return (false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAllStripLineFromXAxis()
        {
            // Unlike removal by tag, this drops every strip whatever its tag.
            ChartArea.AxisX.StripLines.Clear();
        }
    }
}
