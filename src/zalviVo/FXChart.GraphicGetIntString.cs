/*
 * Reads and writes properties of named chart drawings held in listChartDrawing, finding drawings
 * by ObjectName on every call. The string getter scans the whole list, so the last matching
 * drawing supplies the value. The double setters mostly stop at the first drawing that accepts the
 * change; the angle setter instead updates every matching angle trend line. The ref-parameter
 * wrappers turn exceptions from the value-returning overloads into a logged error and a false
 * result. Only the modifier-based double setter invalidates drawLayer after a successful change.
 */
namespace zalviVo
{
    using static zalviVo.FXChartEnumEx;
    using zalviVo.ChartDetail;
    using zalviVo.ChartDrawing;
    using zalviVo.Drawing;
    using jaldaNia;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// properties
    /// </summary>
    public partial class FXChart
    {
        /// <summary>
        /// Gets the Chart Graphic Object Integer Value
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetChartGraphicInteger(string objectName, ENUM_OBJECT_PROPERTY_INTEGER propID, int propModifier, ref long var)
        {
            // A null name fails before any lookup. On any false result var keeps its previous
            // value, because it is assigned only when the inner call returns normally.
            if (objectName == null)
                return false;

            bool r = false;
            try
            {
                var = GetChartGraphicInteger(objectName, propID, propModifier);
                r = true;
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the caller sees only false.
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic integer with var reference parameter!!!", e);
            }
            return r;
        }

        /// <summary>
        /// Gets the Chart Graphic Object String Value
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetChartGraphicString(string objectName, ENUM_OBJECT_PROPERTY_STRING propID, int propModifier = 0)
        {
            // A null name yields null, while a name that matches no drawing yields the initial
            // empty result.
            if (objectName == null)
                return null;

            string r = "";
            int cnt = 0;

            // Nothing breaks out of this loop, so each drawing with the matching name overwrites r
            // and the last one in list order wins. A later match that leaves the switch early
            // keeps the earlier match's value.
            foreach (var draw in listChartDrawing)
            {
                if (draw.ObjectName == null || draw.ObjectName != objectName)
                    continue;

                // Property IDs without a case leave r unchanged for this drawing.
                switch(propID)
                {
                    case ENUM_OBJECT_PROPERTY_STRING.OBJPROP_NAME://return the Object Name of the Chart Drawing.
                        r = draw.ObjectName;
                        break;

                    case ENUM_OBJECT_PROPERTY_STRING.OBJPROP_TOOLTIP://return the mouse over tooltip of the Chart Drawing.
                        r = draw.DrawingToolTip;
                        break;

                    case ENUM_OBJECT_PROPERTY_STRING.OBJPROP_TEXT://return the text of the Drawing if this is a text based drawing.
                        r = draw.DrawingDescription;
                        break;

                    case ENUM_OBJECT_PROPERTY_STRING.OBJPROP_FONT:
                        // Exceptions raised while reading these properties are not caught in this
                        // overload; the ref overload below catches and logs them.
                        r = draw.drawFont.Name;
                        break;

                    case ENUM_OBJECT_PROPERTY_STRING.OBJPROP_LEVELTEXT://return the Suffix Text of the level of the Retracement Line and FanLine, start from index 0
                        // propModifier is a zero-based level index. A negative index, or one at or
                        // past the count, leaves r as it was. For example, with five entries in
                        // strgap, modifier 4 reads the last entry and modifier 5 reads nothing.
                        if (propModifier < 0)
                            break;
                        if (draw.DrawingTool == DrawingTool.RetracementLine)
                        {
                            // The cast depends on DrawingTool matching the concrete drawing type;
                            // a mismatch throws to the caller.
                            cnt = ((FXChartDrawingRetracement)draw).strgap.Count();
                            if (propModifier >= cnt)
                                break;
                            r = ((FXChartDrawingRetracement)draw).strgap[propModifier];
                        }
                        else if(draw.DrawingTool == DrawingTool.FanLine)
                        {
                            cnt = ((FXChartDrawingFanLine)draw).strgap.Count();
                            if (propModifier >= cnt)
                                break;
                            r = ((FXChartDrawingFanLine)draw).strgap[propModifier];
                        }
                        else
                        {
                            // For other tools the index is bounded by the SelectedPoint count, and
                            // the text is read from SelectedPointName at that same index.
                            cnt = draw.SelectedPoint.Count();
                            if (propModifier >= cnt)
                                break;
                            r = draw.SelectedPointName[propModifier];
                        }
                        break;
                }
            }

            return r;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetChartGraphicString(string objectName, ENUM_OBJECT_PROPERTY_STRING propID, int propModifier, ref string stringVar)
        {
            if (objectName == null)
                return false;

            bool r = false;
            try
            {
                // Any exception from the lookup above, such as a failed cast or index, leaves
                // stringVar untouched and produces false.
                stringVar = GetChartGraphicString(objectName, propID, propModifier);
                r = true;
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart grahpic string with stringVar reference parameter!!!", e);
            }
            return r;
        }

        /// <summary>
        /// Sets the value of modifier-specific Chart Graphic Object double property
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetChartGraphicDouble(string objectName, ENUM_OBJECT_PROPERTY_DOUBLE propID, int propModifier, double propValue)
        {
            if (objectName == null)
                return false;

            bool r = false;
            int cnt = 0;

            // A negative modifier is rejected for every property ID before any drawing is
            // searched.
            if (propModifier < 0)
                return r;

            FXChartDrawingPoint tmp = null;
            FXChartDetail detail = null;
            try
            {
                switch(propID)
                {
                    case ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_PRICE:
                        foreach (var draw in listChartDrawing)
                        {
                            if (draw.ObjectName == null || draw.ObjectName != objectName)
                                continue;
                            // Cycle lines are skipped here, and the search moves on to the next
                            // drawing with the same name.
                            if (draw.DrawingTool == DrawingTool.CycleLine)
                                continue;
                            // A drawing with too few points is skipped, and the search continues
                            // to other drawings with the same name.
                            cnt = draw.SelectedPoint.Count();
                            if (propModifier >= cnt)
                                continue;
                            draw.EditingPoint = propModifier;
                            tmp = draw.SelectedPoint[propModifier];//get original chart point
                            detail = GetChartDetailByIdentifier(tmp.ChartIdentifier);
                            // The new point keeps the original X value, timestamp and chart
                            // identifier, and changes only the price. Its pixel position is
                            // recomputed by PixelPointAt from the X value and the new price.
                            tmp = new FXChartDrawingPoint(detail.PixelPointAt(tmp.XValue, propValue), tmp.XValue, tmp.Timestamp, propValue, tmp.ChartIdentifier);//new chart point by changing double value
                            // The new point is not written into SelectedPoint here. It is passed
                            // to DrawEditingLineOnDrawLayer with EditingPoint already set to the
                            // index, and then both mouse-point updates and UpdateLineDrawing run
                            // in that order.
                            draw.DrawEditingLineOnDrawLayer(drawLayer, tmp, detail);
                            draw.UpdateMousePoint(detail);
                            draw.UpdateMousePoint();
                            UpdateLineDrawing();
                            r = true;
                            // Leaving the loop here means only the first qualifying drawing is
                            // changed.
                            break;
                        }
                        break;

                    case ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_LEVELVALUE://set modifier-specific Retracement Line and FanLine Text Suffix and its level value
                        foreach (var draw in listChartDrawing)
                        {
                            if (draw.ObjectName == null || draw.ObjectName != objectName)
                                continue;
                            if (propModifier < 0)
                                continue;
                            if (draw.DrawingTool == DrawingTool.RetracementLine)
                            {
                                cnt = ((FXChartDrawingRetracement)draw).gap.Count();
                                if (propModifier >= cnt)
                                    continue;
                                // The incoming value is a percentage: 38.2 becomes 0.382 in gap,
                                // and strgap gets the text of 0.382 times 100. Every path after
                                // this division leaves the loop, so the value is divided at most
                                // once.
                                propValue /= 100;
                                // Levels currently at exactly 1 or 0 are fixed. The break exits
                                // the loop with r false, and no other drawing is tried.
                                if (((FXChartDrawingRetracement)draw).gap[propModifier] == 1)
                                    break;
                                if (((FXChartDrawingRetracement)draw).gap[propModifier] == 0)
                                    break;
                                ((FXChartDrawingRetracement)draw).gap[propModifier] = propValue;
                                ((FXChartDrawingRetracement)draw).strgap[propModifier] = string.Format("{0}", propValue * 100);
                                UpdateLineDrawing();
                                r = true;
                                break;
                            }
                            else if(draw.DrawingTool == DrawingTool.FanLine)
                            {
                                cnt = ((FXChartDrawingFanLine)draw).gap.Count();
                                if (propModifier >= cnt)
                                    continue;
                                propValue /= 100;
                                if (((FXChartDrawingFanLine)draw).gap[propModifier] == 1)
                                    break;
                                if (((FXChartDrawingFanLine)draw).gap[propModifier] == 0)
                                    break;
                                ((FXChartDrawingFanLine)draw).gap[propModifier] = propValue;
                                ((FXChartDrawingFanLine)draw).strgap[propModifier] = string.Format("{0}", propValue * 100);
                                UpdateLineDrawing();
                                r = true;
                                break;
                            }
                        }
                        break;

                    case ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_DEVIATION://modifier-specific Standard Deviation Channel Deviation Value
                        break;

                    case ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_ANGLE: //set the angle of the Trending Line by Angle.
                        foreach (var draw in listChartDrawing)
                        {
                            if (draw.ObjectName == null || draw.ObjectName != objectName)
                                continue;
                            // Only angle trend lines are affected; other drawings sharing the name
                            // are skipped.
                            if (draw.DrawingTool != DrawingTool.TrendLineByAngle)
                                continue;
                            // Angles from 0 to 360 inclusive are accepted. With no break, every
                            // matching angle line is updated, and r becomes true if any of them
                            // was.
                            if (propValue >= 0 && propValue <= 360)
                            {
                                // Reading SelectedPoint[1] needs at least two points; otherwise
                                // the exception is caught and logged below.
                                FXChartDetail chartDetail = GetChartDetailByIdentifier(draw.SelectedPoint[1].ChartIdentifier);

                                ((FXChartDrawingTrendLineByAngle)draw).SetAngle(propValue, drawLayer, chartDetail);
                                r = true;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Changes made before the exception stay in place. r may already be true from an
                // earlier angle line, in which case drawLayer is still invalidated afterwards.
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when setting chart grahpic double with modifier!!!", e);
            }

            //update view
            if (r)
                drawLayer.Invalidate();

            return r;
        }

        /// <summary>
        /// Sets The Value of Chart Graphic Object double property
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetChartGraphicDouble(string objectName, ENUM_OBJECT_PROPERTY_DOUBLE propID, double propValue)
        {
            if (objectName == null)
                return false;

            bool r = false;

            try
            {
                switch (propID)
                {
                    case ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_PRICE: //set the first price of the Chart Drawing
                        foreach (var draw in listChartDrawing)
                        {
                            if (draw.ObjectName == null || draw.ObjectName != objectName)
                                continue;
                            // Only these single-anchor tool kinds take a plain price. Drawings
                            // with the same name but another tool are skipped, and the loop keeps
                            // searching.
                            if (draw.DrawingTool == DrawingTool.HorizontalLine
                                || draw.DrawingTool == DrawingTool.OpenBuyTool
                                || draw.DrawingTool == DrawingTool.OpenSellTool
                                || draw.DrawingTool == DrawingTool.SettleBuyTool
                                || draw.DrawingTool == DrawingTool.SettleSellTool
                                || draw.DrawingTool == DrawingTool.Picture
                                || draw.DrawingTool == DrawingTool.Text)
                            {
                                FXChartDrawingPoint p = draw.SelectedPoint[0];
                                // Point 0 is replaced by a copy with the new price. The copy keeps
                                // the old pixel Point, X value, timestamp and identifier, so
                                // unlike the modifier overload the pixel position is not
                                // recomputed, and drawLayer is not invalidated afterwards.
                                draw.SelectedPoint[0] = (new FXChartDrawingPoint(p.Point, p.XValue, p.Timestamp, propValue, p.ChartIdentifier));
                                UpdateLineDrawing();
                                r = true;
                                break;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when setting chart grahpic double!!!", e);
            }
            // The result is true after the first accepted drawing, and false for any other
            // property ID or when no listed tool matches.
            return r;
        }
    }
}
