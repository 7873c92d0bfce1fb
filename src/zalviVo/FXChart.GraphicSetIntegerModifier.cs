#region "  USING DICLARACTIONS  "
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
#endregion

namespace zalviVo
{
    #region FXChart
    /// <summary>
    /// briraRaChart class is the abstraction layer of MetaTrader 4 MT4 Chart. We implement this FXChartClass to mimic some behaviors from MT4 Chart such as set/get chart size as well as manipulate some graphic on the chart.
    /// </summary>
    public partial class FXChart : System.Windows.Forms.UserControl,INotifyPropertyChanged
    {

        #region "  FXChart Graphic Object Set Function  "

        /// <summary>
        /// Set the integer property to the chart's graphic object.
        /// </summary>
        /// <param name="objectName">The graphic object name to be update.</param>
        /// <param name="propID">The enum specify the graphic object property to be update.</param>
        /// <param name="propModifier">The optional parameter specify the position in the array for the requested property.</param>
        /// <param name="propValue">The graphic property value.</param>
        /// <returns>True if the update success.</returns>
        public bool SetChartGraphicInteger(
                                         string objectName,
                                         FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER propID,
                                         int propModifier,
                                         //propValue is a parameter that DateTime properties are received in ticks;
                                         //And when Color properties values are set or received they must be in BGR (B-G-R,
                                         //i.e. "Blue-Green-Red") format.
                                         Int64 propValue)
        {
            bool resultSet = false;     //Flag to indentify whether the integer property is set.
            // This holds the count of valid modifiers for the drawing currently being handled, and
            // every case below refreshes it before use.
            int retIdx = Int32.MinValue;    //Record the upper bound of the valid modifiers of the graphic.

            // Without this check, a null name could never match a drawing, and the whole list
            // would be scanned for nothing.
            if (objectName == null)
                return false;   //Return false if the requested object name is null.

            FXChartDetail chartDetail = null;    //Store the chart detail the graphic is drawn on.
            FXChartDrawingPoint point = null;   //Store the drawing point corresponding to the requested time.

            // Any exception inside the search or an update is logged and swallowed. The caller
            // sees only false, or true when a drawing that matched before the failure was already
            // updated.
            try
            {
                //Find the graphic object according to the object name from the draw graphic list.
                foreach (FXChartDrawing drawing in this.listChartDrawing)
                {
                    //The graphic is found.
                    if (drawing.ObjectName == objectName)
                    {
                        //Update the requested graphic propery.
                        switch (propID)
                        {
                            //The requested property is to move an anchor point of the graphic to a new time.
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIME:
                                //The horizontal line has no time anchor.
                                if (drawing.DrawingTool == DrawingTool.HorizontalLine)
                                    break;

                                // Valid anchor indices run from 0 to SelectedPoint.Count - 1. A
                                // drawing with two anchors accepts only 0 and 1; anything else
                                // skips the update and the method returns false.
                                retIdx = drawing.SelectedPoint.Count;
                                chartDetail = GetChartDetailByIdentifier(drawing.ChartIdentifier);

                                if (propModifier >= retIdx || propModifier < 0)
                                    break;

                                // propValue is read as DateTime ticks. The new anchor snaps to the
                                // start of the candle holding that time and keeps its old price,
                                // so only the time axis moves.
                                DateTime time = new DateTime(propValue);
                                long candleTime = chartDetail.GetCandleTime(time);      //Get the candle starting time for the requested time.
                                int candleIdx = chartDetail.FindXIndexForTimestamp(candleTime); //Get the candle index corresponding to the candle time.
                                double price = drawing.SelectedPoint[propModifier].YValue;
                                Point p = chartDetail.PixelPointAt(candleIdx, price);   //Get the point corrsponding to the candle.

                                point = new FXChartDrawingPoint(p, candleIdx, candleTime, price, drawing.ChartIdentifier);

                                //Move the requested anchor point and anchor the graphic again.
                                drawing.EditingPoint = propModifier;
                                drawing.DrawEditingLineOnDrawLayer(drawLayer, point, chartDetail);
                                drawing.UpdateMousePoint(chartDetail);
                                drawing.UpdateMousePoint();
                                UpdateLineDrawing(drawing);

                                resultSet = true;
                                break;
                            // OBJPROP_SELECTABLE and OBJPROP_LEVELS change nothing, so for these
                            // the method returns false.
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTABLE:
                                break;
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELS:
                                break;
                            // Level colour, style and width apply only to retracement and fan
                            // drawings. Any other tool leaves resultSet false.
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELCOLOR:
                                if (drawing.DrawingTool == DrawingTool.RetracementLine)
                                {
                                    // The number of levels comes from the drawing's gap, so the
                                    // valid level indices are 0 up to that count minus one. The
                                    // retracement case also calls the FXChartFanLine helper to get
                                    // this count.
                                    retIdx = ((FXChartDrawingRetracement)drawing).gap.Count;

                                    if (propModifier < retIdx && propModifier >= 0)
                                    {
                                        // The colour arrives in BGR (Win32) form, so FromWin32
                                        // turns it into a Color. Convert.ToInt32 throws
                                        // OverflowException for values outside the int range, and
                                        // that exception lands in the catch below.
                                        ((FXChartDrawingRetracement)drawing).SetPenColor(ColorTranslator.FromWin32(Convert.ToInt32(propValue)), propModifier);
                                        UpdateLineDrawing(drawing);
                                        resultSet = true;
                                    }
                                }
                                else if (drawing.DrawingTool == DrawingTool.FanLine)
                                {
                                    retIdx = ((FXChartDrawingFanLine)drawing).gap.Count;

                                    if (propModifier < retIdx && propModifier >= 0)
                                    {
                                        ((FXChartDrawingFanLine)drawing).SetPenColor(ColorTranslator.FromWin32(Convert.ToInt32(propValue)), propModifier);
                                        UpdateLineDrawing(drawing);
                                        resultSet = true;
                                    }
                                }
                                break;
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELSTYLE:
                                if (drawing.DrawingTool == DrawingTool.RetracementLine)
                                {
                                    retIdx = ((FXChartDrawingRetracement)drawing).gap.Count;

                                    if (propModifier < retIdx && propModifier >= 0)
                                    {
                                        // The raw value is cast straight to ENUM_LINE_STYLE. A
                                        // number with no matching enum member still gets through
                                        // the cast unchanged.
                                        ((FXChartDrawingRetracement)drawing).SetPenStyle((FXChartEnumEx.ENUM_LINE_STYLE)(int)propValue, propModifier);
                                        UpdateLineDrawing(drawing);
                                        resultSet = true;
                                    }
                                }
                                else if (drawing.DrawingTool == DrawingTool.FanLine)
                                {
                                    retIdx = ((FXChartDrawingFanLine)drawing).gap.Count;

                                    if (propModifier < retIdx && propModifier >= 0)
                                    {
                                        ((FXChartDrawingFanLine)drawing).SetPenStyle((FXChartEnumEx.ENUM_LINE_STYLE)(int)propValue, propModifier);
                                        UpdateLineDrawing(drawing);
                                        resultSet = true;
                                    }
                                }
                                break;
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELWIDTH:
                                if (drawing.DrawingTool == DrawingTool.RetracementLine)
                                {
                                    retIdx = ((FXChartDrawingRetracement)drawing).gap.Count;

                                    // For retracement levels the width must be positive. A zero or
                                    // negative width leaves the level as it was and returns false.
                                    if (propModifier < retIdx && propModifier >= 0 && propValue > 0)
                                    {
                                        // The cast to int keeps only the low 32 bits of propValue.
                                        // An oversized value is cut off here rather than rejected.
                                        ((FXChartDrawingRetracement)drawing).SetPenWidth((int)propValue, propModifier);
                                        UpdateLineDrawing(drawing);
                                        resultSet = true;
                                    }
                                }
                                else if (drawing.DrawingTool == DrawingTool.FanLine)
                                {
                                    retIdx = ((FXChartDrawingFanLine)drawing).gap.Count;

                                    // The fan-line branch checks only the level index, so a zero
                                    // or negative width is passed through to UpdateFanLineWidth.
                                    if (propModifier < retIdx && propModifier >= 0)
                                    {
                                        ((FXChartDrawingFanLine)drawing).SetPenWidth((int)propValue, propModifier);
                                        UpdateLineDrawing(drawing);
                                        resultSet = true;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ge)
            {
                Lanvibex.Logger.Log(jaldaNia.EventLogLevel.FATAL, "Error when setting chart grahpic integer with modifier!!!", ge);
            }

            return resultSet;
        }
        #endregion
    }
    #endregion
}
