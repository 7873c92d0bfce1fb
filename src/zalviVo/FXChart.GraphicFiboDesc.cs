/*
 * Looks up the label text for one level of a named retracement or fan drawing on the chart. It
 * scans listChartDrawing and stops at the first drawing with the given name whose tool is
 * RetracementLine or FanLine, then returns that drawing's strgap entry at the index. A miss or an
 * out-of-range index gives an empty string, while a null name or an exception gives null.
 */
#region using
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using jaldaNia;
using System.Runtime.CompilerServices;
#endregion

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetChartGraphicFiboDesc(string objectName, int index)
        {
            string desc = null;
            int count = 0;

            if (objectName == null)
                return null;

            // Starting from "" rather than null means a miss returns an empty string, keeping null
            // for null input and failures.
            desc = "";
            count = 0;
            try
            {
                foreach (ChartDrawing.FXChartDrawing drawing in listChartDrawing)
                {
                    if (drawing.ObjectName == null)
                        continue;

                    // The loop breaks on the first name match of either tool, so later drawings
                    // sharing the name are never examined.
                    if (drawing.ObjectName == objectName && drawing.DrawingTool == DrawingTool.RetracementLine)
                    {
                        count = ((ChartDrawing.FXChartDrawingRetracement)drawing).strgap.Count;

                        // With count 5, an index of 5 or more, or any negative index, leaves desc
                        // as "".
                        if (index >= count)
                            break;
                        if (index < 0)
                            break;

                        desc = ((ChartDrawing.FXChartDrawingRetracement)drawing).strgap[index];
                        break;
                    }

                    if (drawing.ObjectName != objectName)
                        continue;

                    if (drawing.DrawingTool != DrawingTool.FanLine)
                        continue;

                    count = ((ChartDrawing.FXChartDrawingFanLine)drawing).strgap.Count;

                    if (index >= count)
                        break;
                    if (index < 0)
                        break;

                    // Fan levels whose gap is exactly 1 or 0 return "" instead of their label.
                    if (((ChartDrawing.FXChartDrawingFanLine)drawing).gap[index] == 1d)
                        break;
                    if (((ChartDrawing.FXChartDrawingFanLine)drawing).gap[index] == 0d)
                        break;

                    desc = ((ChartDrawing.FXChartDrawingFanLine)drawing).strgap[index];
                    break;
                }
            }
            catch (Exception e)
            {
                // Null here marks a failure, unlike the "" of a plain miss.
                desc = null;
                Lanvibex.Logger.Log(EventLogLevel.Exception, "Error when getting chart graphic fibo desc!!!", e);
            }
            return desc;
        }
    }
}
