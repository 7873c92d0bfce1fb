/*
 * Lays out the control's vertically stacked chart areas as percentages of the container. It first
 * applies a pending drag resize between one area and its neighbour, then restacks the other areas
 * with 0.5-percent gaps and stretches the last area to fill what remains. Stored heights live in
 * initChartHeight, which the layout pass both reads and writes back. diffChartHeight holds pending
 * deltas indexed by chartAdjust.chartNO. InitChartHeightSetting replaces the stored heights from
 * outside, and CurrentChartHeightSetting reports the areas' actual heights.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Windows.Forms.DataVisualization.Charting;
using jaldaNia;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChartAdjustHeight()
        {
            int index = 0;
            double diff = 0.0;
            double height = 0.0;
            int i = 0, j = 0;
            float h = 0.0f;
            // A chartNO of -1 means no drag is in progress, so diff stays 0 and every area is
            // simply restacked from its stored height.
            if (chartAdjust.chartNO >= 0)
            {
                diff = diffChartHeight[chartAdjust.chartNO];
            }
            for (index = 0; index < chartContainer.ChartAreas.Count; index++)
            {
                ChartArea area = chartContainer.ChartAreas[index];
                if (index == chartAdjust.chartNO)
                {
                    // Position 2 moves the boundary above the dragged area, so whatever this area
                    // loses the previous area gains. For example, with diff 5, previous/area
                    // heights of 40/30 become 45/25, and the area is then placed 0.5 below the
                    // previous area's new bottom.
                    if (chartAdjust.mousePosition == 2)
                    {
                        if (chartAdjust.chartNO > 0 && chartAdjust.chartNO < chartContainer.ChartAreas.Count)
                        {
                            ChartArea previous = chartContainer.ChartAreas[chartAdjust.chartNO - 1];
                            area.Position.Height = area.Position.Height - (float)diff;
                            previous.Position.Height = previous.Position.Height + (float)diff;
                            area.Position.Y = (float)(previous.Position.Bottom + 0.5);
                            initChartHeight[chartAdjust.chartNO - 1] = previous.Position.Height;
                            initChartHeight[chartAdjust.chartNO] = area.Position.Height;
                        }
                    }
                    else if (chartAdjust.mousePosition == 3)
                    {
                        // Position 3 moves the boundary below the dragged area, and the next area
                        // absorbs the change. The next area's Y is not set here; its own later
                        // iteration places it under this area.
                        if (chartAdjust.chartNO > -1 && chartAdjust.chartNO < chartContainer.ChartAreas.Count - 1)
                        {
                            ChartArea next = chartContainer.ChartAreas[chartAdjust.chartNO + 1];
                            area.Position.Height = area.Position.Height - (float)diff;
                            next.Position.Height = next.Position.Height + (float)diff;
                            initChartHeight[chartAdjust.chartNO] = area.Position.Height;
                            initChartHeight[chartAdjust.chartNO + 1] = next.Position.Height;
                        }
                    }
                }
                else if (index == 0)
                {
                    area.Position.Y = 0.0f;
                    area.Position.Height = initChartHeight[index];
                }
                else
                {
                    // Once the area above already ends past 100 percent, the method returns at
                    // once. That skips the remaining areas, the last-area fill and the reset of
                    // the drag state.
                    if (chartContainer.ChartAreas[index - 1].Position.Bottom + 0.5 > 100.0) return;
                    area.Position.Y = (float)(chartContainer.ChartAreas[index - 1].Position.Bottom + 0.5);
                    area.Position.Height = initChartHeight[index];
                }
                area.Position.X = 0.0f;
                area.Position.Width = 100.0f;
                // Every area hides its X-axis labels and ticks, and only the last area turns them
                // back on, so a single X axis shows at the bottom.
                area.AxisX.LabelStyle.Enabled = false;
                area.AxisX.MajorTickMark.Enabled = false;
                if (index != 0)
                {
                    // Areas other than the first align vertically with the main chart so that
                    // their plot regions line up.
                    area.AlignWithChartArea = FXChartConst.MAIN_CHART;
                    area.AlignmentOrientation = AreaAlignmentOrientations.Vertical;
                    area.AlignmentStyle = AreaAlignmentStyles.All;
                }
                if (index == chartContainer.ChartAreas.Count - 1)
                {
                    area.AxisX.LabelStyle.Enabled = true;
                    area.AxisX.MajorTickMark.Enabled = true;
                }
            }
            height = 0.0;
            for (i = 0; i < chartContainer.ChartAreas.Count; i++)
            {
                if (i != chartContainer.ChartAreas.Count - 1)
                {
                    // Each area except the last adds its height plus one 0.5 gap.
                    height += chartContainer.ChartAreas[i].Position.Height + 0.5;
                }
                else if (height < 100.0)
                {
                    // For example, with three areas where the first two are 50 and 30, height is
                    // 81 and the last area gets 100 − 1.5 − 81 = 17.5. A negative result is
                    // clamped to 0.
                    h = (float)(100.0 - chartContainer.ChartAreas.Count * 0.5 - height);
                    if (h < 0.0f) h = 0.0f;
                    chartContainer.ChartAreas[i].Position.Height = h;
                    initChartHeight[i] = chartContainer.ChartAreas[i].Position.Height;
                }
            }
            // When a drag was being tracked, the first four deltas are cleared and the adjust
            // state is reset, so the next pass is a plain restack.
            if (chartAdjust.chartIdentifier != null)
            {
                for (j = 0; j < 4; j++)
                {
                    diffChartHeight[j] = 0.0;
                }
                chartAdjust.chartNO = chartAdjust.startPosition = -1;
                chartAdjust.chartIdentifier = null;
                chartAdjust.moveable = false;
                chartAdjust.mousePosition = 0;
                chartAdjust.chartHeight = 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InitChartHeightSetting(float[] initHeight)
        {
            bool result = false;
            int count1 = 0, count2 = 0;
            int index1 = 0;
            float height = 0.0f;
            // A setting is accepted only if it has the same length and the same number of positive
            // entries as the current heights, and sums to at most 101. Smaller sums also pass.
            if (initHeight.Length == initChartHeight.Length)
            {
                foreach (float h in initHeight)
                {
                    if (h > 0) count1++;
                }
                foreach (float h in initChartHeight)
                {
                    if (h > 0) count2++;
                }
                if (count1 == count2)
                {
                    height = 0.0f;
                    for (index1 = 0; index1 < initHeight.Length; index1++)
                    {
                        height += initHeight[index1];
                    }
                    if (height - 100.0f <= 1.0f)
                    {
                        try
                        {
                            // The caller's array reference is kept rather than copied, so later
                            // layout passes write into that same array.
                            initChartHeight = initHeight;
                            result = true;
                        }
                        catch (Exception e)
                        {
                            result = false;
                            Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when initing chart height setting!!!", e);
                        }
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float[] CurrentChartHeightSetting()
        {
            // This is the same array object as initChartHeight, so filling it overwrites the
            // stored heights and hands the live array to the caller. Entries with no matching
            // area, or with a non-positive height, become 0.
            float[] currentHeight = initChartHeight;
            for (int i = 0; i < currentHeight.Length; i++)
            {
                currentHeight[i] = 0.0f;
                if (chartContainer.ChartAreas.Count <= i) continue;
                if (chartContainer.ChartAreas[i].Position.Height <= 0.0f) continue;
                currentHeight[i] = FinalChartHeight(i);
            }
            return currentHeight;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float FinalChartHeight(int index)
        {
            // An index outside the ChartAreas collection throws from the collection indexer.
            return chartContainer.ChartAreas[index].Position.Height;
        }
    }
}
