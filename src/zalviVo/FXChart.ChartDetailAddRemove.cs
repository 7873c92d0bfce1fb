/*
 * Adds and removes chart panes (chart areas) in the control and manages custom Y-axis strip lines
 * on them. Removing a pane also deletes its drawings, gives its height share to the remaining
 * panes, and renames the remaining sub-panes so their keys stay consecutive. Adding a pane picks
 * preset height shares for the new pane count. Both paths then clear the per-pane height offsets
 * and the drag-resize state, call ResetChartArea, and refresh drawings only when some exist. The
 * strip-line methods do nothing when no pane matches the identifier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;


using zalviVo.Drawing;
using jaldaNia;

namespace zalviVo
{
	public partial class FXChart : System.Windows.Forms.UserControl,INotifyPropertyChanged
    {
        //------------------------------
        #region Common Method
        /// <summary>
        /// 移除某一圖表，並重新排列其餘圖表
        /// </summary>
        /// <param name="identifier"></param>
        public void RemoveChartDetail(String identifier)
        {
            int chartIndex = 0;
            float removedHeight = 0, totalChartH = 0;
            List<FXChartDrawing> lCDrawings = listChartDrawing;

            foreach (FXChartDetail chartDetail in dictChartDetails.Values)
            {
                if (chartDetail.chartIdentifier.Equals(identifier))
                {
                    // The height slots follow the order of the chart areas, not the dictionary's.
                    chartIndex = chartContainer.ChartAreas.IndexOf(chartDetail.ChartArea);
                    // The index must be read before this removal, because afterwards the area is
                    // no longer in the collection.
                    chartContainer.ChartAreas.Remove(chartDetail.ChartArea);
                    dictChartDetails.Remove(identifier);
                    drawLayer.RemoveLegend(chartDetail);

                    //移除屬於此圖表的繪圖
                    int drawingIndex = 0;
                    if (lCDrawings.Count > 0)
                    {
                        bool finished = false;
                        while (!finished)
                        {
                            // The list is read through a 1-based counter. After each removal the
                            // counter goes back to 0 and the scan starts over on the list that
                            // RemoveDrawingDetails put in place. The scan ends when the counter
                            // reaches the list's count.
                            drawingIndex++;
                            // Example: with drawings [A on this pane, B on another], A matches at
                            // counter 1 and is removed, leaving [B]; the counter returns to 0,
                            // then B is read at counter 1, and 1 equals the count, so the scan
                            // stops.
                            FXChartDrawing drawing = lCDrawings[drawingIndex - 1];
                            if (String.Equals(drawing.ChartIdentifier, identifier))
                            {
                                // A selection that points at a drawing being deleted is cleared so
                                // that UpdateSelectedDrawing later finds nothing stale.
                                if (selectedChartDrawing != null &&
                                    String.Equals(selectedChartDrawing.DrawingIdentifier, drawing.DrawingIdentifier))
                                {
                                    selectedChartDrawing = null;
                                }
                                RemoveDrawingDetails(drawing);
                                drawingIndex = 0;
                                lCDrawings = listChartDrawing;
                            }

                            if (drawingIndex == lCDrawings.Count)
                            {
                                finished = true;
                            }
                        }
                    }

                    //將移除圖表的高度分配給其餘圖表
                    removedHeight = initChartHeight[chartIndex];
                    // The slots after the removed one move up by one, so the slot order keeps
                    // matching the order of the remaining chart areas.
                    initChartHeight[chartIndex] = 0;
                    for (int i = chartIndex + 1; i <= chartContainer.ChartAreas.Count; i++)
                    {
                        initChartHeight[i - 1] = initChartHeight[i];
                        initChartHeight[i] = 0;
                    }

                    // The removed share is divided by the remaining pane count, and zero slots are
                    // skipped. Example: 60/20/20 with the middle pane removed shifts to 60/20/0
                    // and becomes 70/30.
                    for (int i = 0; i < chartContainer.ChartAreas.Count; i++)
                    {
                        if (initChartHeight[i] == 0)
                        {
                            continue;
                        }
                        initChartHeight[i] += removedHeight / chartContainer.ChartAreas.Count;
                        totalChartH += initChartHeight[i];
                    }

                    // Any total above 100 percent is taken off the last remaining slot.
                    if (totalChartH > 100f)
                    {
                        initChartHeight[chartContainer.ChartAreas.Count - 1] -= totalChartH - 100f;
                    }
                    // Only the first pane with a matching identifier is handled; leaving the loop
                    // here also ends the enumeration of the dictionary that was just changed.
                    break;
                }
            }

            //依照名稱排序
            List<FXChartDetail> listChartDetail = new List<FXChartDetail>();
            foreach (FXChartDetail chartDetail in dictChartDetails.Values)
            {
                listChartDetail.Add(chartDetail);
            }
            // The default string ordering places "MainChart" before names starting with
            // "SubChart", so the main pane, when present, comes first in this list.
            listChartDetail = listChartDetail.OrderBy(m => m.chartIdentifier).ToList();

            // Every sub-pane is taken out of the dictionary and its legend removed, so that the
            // renamed keys added below cannot collide with keys still present.
            foreach (FXChartDetail chartDetail in listChartDetail)
            {
                if (chartDetail.chartIdentifier != "MainChart")
                {
                    dictChartDetails.Remove(chartDetail.chartIdentifier);
                    drawLayer.RemoveLegend(chartDetail);
                }
            }

            //重新命名子圖表
            chartIndex = 0;
            String lName = "";
            String oldName = "";
            FXChartDetail valueDetails = null;
            // The new name depends only on the position in the sorted list: position 0 is
            // "MainChart" and position n is "SubChart" followed by n.
            foreach (FXChartDetail cd in listChartDetail)
            {
                lName = "MainChart";
                oldName = cd.chartIdentifier;
                if (chartIndex > 0)
                {
                    lName = "SubChart" + chartIndex;
                }

                // The main pane keeps its key. The others become SubChart1, SubChart2, and so on,
                // with no gaps. Their legends come back under the new name, and the drawings
                // tied to each old name are moved to the new one.
                if (cd.chartIdentifier != "MainChart")
                {
                    cd.UpdateChartIdentifier(lName);
                    dictChartDetails.Add(lName, cd);
                    cd.AddLegendSource();
                    valueDetails = dictChartDetails[lName];
                    UpdateDrawingChartIdentifier(oldName, valueDetails.chartIdentifier);
                }
                chartIndex++;
            }

            // The four height offsets and the drag-resize state are cleared because they refer to
            // the old pane layout.
            for (int i = 0; i < 4; i++)
            {
                diffChartHeight[i] = 0;
            }

            chartAdjust.chartNO = chartAdjust.startPosition = -1;
            chartAdjust.chartIdentifier = null;
            chartAdjust.moveable = false;
            chartAdjust.mousePosition = 0;
            chartAdjust.chartHeight = 0;

            ResetChartArea();

            // When no drawings remain, the range, line and selection refresh is skipped.
            if (lCDrawings.Count <= 0) return;

            this.UpdateChartDrawingRange();
            UpdateLineDrawing();
            UpdateSelectedDrawing();
        }

        /// <summary>
        /// 新增一個子圖表
        /// </summary>
        public FXChartDetail AddNewChartDetail(String identifier)
        {
            FXChartDetail chartDetail = null;
            float chartHeight = 0;

            // The pane is flagged as the main pane only when the identifier equals
            // FXChartConst.MAIN_CHART.
            chartDetail = new FXChartDetail(
                chartContainer,
                identifier.Equals(FXChartConst.MAIN_CHART),
                identifier,
                this,
                drawLayer,
                this.Theme
            );

            chartDetail.HorizontalGridEnabled = HorizontalGridEnabled;
            chartDetail.VerticalGridEnabled = VerticalGridEnabled;
            chartDetail.HighLowIncludeStripLineEnabled = IsHighLowIncludeStripLine;
            // The Y axis is turned on but shows no labels or tick marks, which leaves only its
            // grid and strip lines visible.
            chartDetail.ChartArea.AxisY.Enabled = AxisEnabled.True;
            chartDetail.ChartArea.AxisY.LabelStyle.Enabled = false;
            chartDetail.ChartArea.AxisY.MajorTickMark.TickMarkStyle = TickMarkStyle.None;
            chartDetail.ChartArea.AxisY.MinorTickMark.Enabled = false;

            // Dictionary.Add throws on a duplicate key, and in that case the chart area is never
            // added to the container.
            dictChartDetails.Add(identifier, chartDetail);
            chartContainer.ChartAreas.Add(chartDetail.ChartArea);

            Size labelSize = TextRenderer.MeasureText("test", this.chartContainer.ChartAreas.Last().AxisX.TitleFont);
            var margin = this.chartContainer.ChartAreas.Last().AxisX.ScrollBar.Size;
            // The axis band is the measured height of the title font plus 20 plus the scroll bar
            // size. Example: a container 500 high, text 15 high and a scroll bar of 14 give 49, so
            // plotRatio is 451 / 500 = 0.902.
            double axisHeight = labelSize.Height + 20 + margin;
            double plotHeight = chartContainer.Size.Height - axisHeight;
            float plotRatio = (float)(plotHeight / chartContainer.Height);

            chartHeight = 0;
            for (int i = 0; i < initChartHeight.Length; i++)
            {
                diffChartHeight[i] = 0;
                chartHeight += initChartHeight[i];
            }

            // A first pane with no height set yet takes the full 100 percent.
            if (chartHeight == 0 && chartContainer.ChartAreas.Count == 1)
            {
                initChartHeight[0] = 100f;
            }
            else if (chartContainer.ChartAreas.Count == 2)
            {
                // The preset tables hold fractions that are scaled to percentages of the plot
                // band. With more than four panes, or with a single pane whose heights are already
                // set, the current heights are kept.
                for (int i = 0; i < initChartHeight.Length; i++)
                {
                    initChartHeight[i] = initChartHeight2[i] * 100 * plotRatio;
                }
            }
            else if (chartContainer.ChartAreas.Count == 3)
            {
                for (int i = 0; i < initChartHeight.Length; i++)
                {
                    initChartHeight[i] = initChartHeight3[i] * 100 * plotRatio;
                }
            }
            else if (chartContainer.ChartAreas.Count == 4)
            {
                for (int i = 0; i < initChartHeight.Length; i++)
                {
                    initChartHeight[i] = initChartHeight4[i] * 100 * plotRatio;
                }
            }

            for (int i = 0; i < 4; i++)
            {
                diffChartHeight[i] = 0;
            }

            chartAdjust.chartNO = chartAdjust.startPosition = -1;
            chartAdjust.chartIdentifier = null;
            chartAdjust.moveable = false;
            chartAdjust.mousePosition = 0;
            chartAdjust.chartHeight = 0;

            ResetChartArea();

            // The drawing refresh runs only when drawings exist, the same as at the end of
            // RemoveChartDetail.
            if (listChartDrawing.Count > 0)
            {
                UpdateChartDrawingRange();
                UpdateLineDrawing();
                UpdateSelectedDrawing();
            }

            return chartDetail;
        }

        public void AddCustomLineToYAxis(
            String chartIdentifier, List<StripLine> lines)
        {
            // Strip lines are added only when the pane exists, but the Y-range refresh below runs
            // either way.
            FXChartDetail chartDetail = this.GetChartDetailByIdentifier(chartIdentifier);
            if (chartDetail != null)
            {
                chartDetail.AddStripLineToYAxis(lines);
            }

            // Every pane, not only the target, gets the flag set again and its Y minimum and
            // maximum recalculated, so a new strip line can widen the visible range.
            if (IsHighLowIncludeStripLine)
            {
                foreach (FXChartDetail cD in dictChartDetails.Values)
                {
                    cD.HighLowIncludeStripLineEnabled = IsHighLowIncludeStripLine;
                    // The scale view's position and size are cut to whole numbers before they are
                    // passed as the range.
                    double leftX = cD.ChartArea.AxisX.ScaleView.Position,
                        rightX = cD.ChartArea.AxisX.ScaleView.Size;
                    cD.UpdateYMinMaxForRange((int)leftX, (int)rightX);
                }
            }
        }

        public bool RemoveCustomLineFromYAxis(String chartIdentifier, String tag)
        {
            // The result is false both when no pane matches and when the pane reports that nothing
            // was removed.
            bool removed = false;
            FXChartDetail chartDetail = this.GetChartDetailByIdentifier(chartIdentifier);
            if (chartDetail != null)
            {
                removed = chartDetail.RemoveStripLineFromYAxis(tag);
            }
            return removed;
        }

        public void RemoveAllCustomLine(String chartIdentifier)
        {
            // An unknown identifier is ignored without error.
            FXChartDetail chartDetail = this.GetChartDetailByIdentifier(chartIdentifier);
            if (chartDetail != null)
            {
                chartDetail.RemoveAllStripLineFromYAxis();
            }
        }
        #endregion
    }
}
