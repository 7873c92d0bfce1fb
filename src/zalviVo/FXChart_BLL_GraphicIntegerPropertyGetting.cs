/*
 * Reads one integer-valued property of a named drawing on the chart and returns it as a 64-bit
 * value, with Int64.MinValue meaning that nothing was read. GetChartGraphicInteger walks the
 * chart's drawing list and dispatches on the property ID for each drawing whose name matches. Pen,
 * font and visibility values come straight from the drawing. Time and screen-position values go
 * through the FXChartDetail found by the drawing's chart identifier, and level values come from
 * the retracement and fan-line subclasses. The propModifier argument picks a point or level index
 * where a property has several, and exceptions are logged and reported through the same MinValue
 * sentinel instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

using zalviVo.ChartDrawing;
using zalviVo.ChartDetail;
using jaldaNia;
 
namespace zalviVo
{
    public partial class FXChart
    {
        /// <summary>
        /// Returns Int64.MinValue when the name is null, no drawing has that name, the property is
        /// not handled for that drawing's tool, propModifier is out of range, or an exception
        /// occurs. The loop does not stop at the first match, so when several drawings share a
        /// name, the last one that sets a value decides the result.
        /// </summary>
        public Int64 GetChartGraphicInteger(string objectName, FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER propID, int propModifier)
        {
            // Sentinel for "no value". Every branch that cannot produce a value leaves it
            // untouched, so callers must test for MinValue rather than zero, because zero is a
            // real answer for properties such as OBJPROP_HIDDEN.
            Int64 result = Int64.MinValue;
            if (objectName == null)
            {
                // A null name cannot match any drawing, so the sentinel is returned without
                // scanning the list.
                return result;
            }
            // Shared across the cases below: fXChartDetail holds the chart the drawing lives on,
            // and i holds the number of valid indices for the requested property.
            FXChartDetail fXChartDetail = null;
            int i = 0;
            try
            {
                List<FXChartDrawing> list = this.listChartDrawing;
                // Enumerating the live list means that adding or removing drawings while this loop
                // runs raises InvalidOperationException, which the catch below logs.
                using (List<FXChartDrawing>.Enumerator enumerator = list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        FXChartDrawing current = enumerator.Current;
                        // Drawings without a name are skipped, and the name test is an exact,
                        // case-sensitive string comparison.
                        if (current.GetObjectName() == null || current.GetObjectName() != objectName)
                        {
                            continue;
                        }
                        switch (propID)
                        {
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TYPE:
                                {
                                    // Delegates to GetChartGraphicType, which looks the object up
                                    // by name itself; the returned enum is widened to its integer
                                    // value.
                                    result = (int)this.GetChartGraphicType(objectName);
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIME:
                                {
                                                                        // Times are stored as chart timestamps, so the
                                                                        // owning chart detail is needed to turn them into a
                                                                        // DateTime.
                                                                        fXChartDetail = this.GetChartDetailByIdentifier(current.ChartIdentifier);
                                    // i becomes the number of anchor points the tool keeps in
                                    // SelectedPoint: four for the two parallel-line tools, one for
                                    // the single-point tools listed next, and two for every other
                                    // tool.
                                    if (current.DrawingTool == FXChart.DrawingTool.ParallelLine
                                        || current.DrawingTool == FXChart.DrawingTool.ProjectedParallelLine)
                                    {
                                        i = 4;
                                    }
                                    else if (current.DrawingTool == FXChart.DrawingTool.HorizontalLine
                                        || current.DrawingTool == FXChart.DrawingTool.Picture
                                        || current.DrawingTool == FXChart.DrawingTool.Text
                                        || current.DrawingTool == FXChart.DrawingTool.CycleLine)
                                    {
                                        i = 1;
                                    }
                                    else
                                    {
                                        i = 2;
                                    }
                                    // propModifier chooses the point. For a two-point drawing (i =
                                    // 2), modifier 0 or 1 returns a time, while 2 or -1 leaves the
                                    // result unchanged.
                                    if (propModifier < 0 || propModifier >= i)
                                    {
                                        break;
                                    }
                                    DateTime dateTime = fXChartDetail.TimestampTransDateTime(current.SelectedPoint[propModifier].Timestamp);
                                    // Returned as DateTime ticks (100-nanosecond units counted
                                    // from DateTime.MinValue), not as the raw chart timestamp.
                                    result = dateTime.Ticks;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_COLOR:
                                {
                                    // ToArgb packs alpha, red, green and blue into one int, and
                                    // that int is sign-extended to Int64. An opaque colour
                                    // therefore comes out negative: opaque red, 0xFFFF0000, gives
                                    // -65536.
                                    result = current.drawPen.Color.ToArgb();
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_STYLE:
                                {
                                    // The pen's DashStyle enum value, where Solid is 0.
                                    result = (int)current.drawPen.DashStyle;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_WIDTH:
                                {
                                    // The float pen width is truncated toward zero by the cast, so
                                    // a width of 2.7 is reported as 2.
                                    result = (long)current.drawPen.Width;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_FONTSIZE:
                                {
                                    // The font size is in the font's own unit and is truncated the
                                    // same way, so 10.5 is reported as 10.
                                    result = (long)current.drawFont.Size;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_HIDDEN:
                                {
                                    // Inverted visibility: a visible drawing reports 0 and a
                                    // hidden one reports 1.
                                    result = System.Convert.ToInt64(!current.IsVisible);
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TEXT_HIDDEN:
                                {
                                    // Same inversion, applied to the drawing's text visibility
                                    // flag instead of the whole drawing.
                                    result = System.Convert.ToInt64(!current.drawTextVisible);
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTABLE:
                                {
                                    result = System.Convert.ToInt64(current.IsSelectable);
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTED:
                                {
                                    // Starts at 0 and becomes 1 only when the chart's selected
                                    // drawing has the same name. The test is by name, so the
                                    // answer depends on the name alone, not on which of several
                                    // same-named drawings is selected.
                                    result = System.Convert.ToInt64(false);
                                    if (this.selectedChartDrawing == null)
                                    {
                                        break;
                                    }
                                    if (this.selectedChartDrawing.GetObjectName() == null)
                                    {
                                        break;
                                    }
                                    if (this.selectedChartDrawing.GetObjectName() != objectName)
                                    {
                                        break;
                                    }
                                    result = System.Convert.ToInt64(true);
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELS:
                                {
                                    // Only retracement and fan-line drawings have levels. For any
                                    // other tool the result is left unchanged rather than set to
                                    // 0.
                                    if (current.DrawingTool == FXChart.DrawingTool.RetracementLine)
                                    {
                                        result = ((FXChartDrawingRetracement)current).gap.Count;
                                    }
                                    else if (current.DrawingTool == FXChart.DrawingTool.FanLine)
                                    {
                                        result = ((FXChartDrawingFanLine)current).gap.Count;
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELCOLOR:
                                {
                                    if (current.DrawingTool == FXChart.DrawingTool.RetracementLine)
                                    {
                                        // The index is bounded by the entry count of gap, but the
                                        // pen is read from pengap, so the two lists are read in
                                        // step by level index. An index outside 0..Count-1 leaves
                                        // the result unchanged.
                                        i = ((FXChartDrawingRetracement)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        // Packed ARGB, sign-extended as for OBJPROP_COLOR.
                                        result = ((FXChartDrawingRetracement)current).pengap[propModifier].Color.ToArgb();
                                    }
                                    else if (current.DrawingTool == FXChart.DrawingTool.FanLine)
                                    {
                                        i = ((FXChartDrawingFanLine)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        // The fan-line branch mirrors the retracement branch with
                                        // the same bound check on its own gap list.
                                        result = ((FXChartDrawingFanLine)current).pengap[propModifier].Color.ToArgb();
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELSTYLE:
                                {
                                    if (current.DrawingTool == FXChart.DrawingTool.RetracementLine)
                                    {
                                        i = ((FXChartDrawingRetracement)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        // Uses the same level bound as OBJPROP_LEVELCOLOR and
                                        // returns the level pen's DashStyle value.
                                        result = (int)((FXChartDrawingRetracement)current).pengap[propModifier].DashStyle;
                                    }
                                    else if (current.DrawingTool == FXChart.DrawingTool.FanLine)
                                    {
                                        i = ((FXChartDrawingFanLine)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        result = (int)((FXChartDrawingFanLine)current).pengap[propModifier].DashStyle;
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELWIDTH:
                                {
                                    if (current.DrawingTool == FXChart.DrawingTool.RetracementLine)
                                    {
                                        i = ((FXChartDrawingRetracement)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        // The level pen width, truncated toward zero as in
                                        // OBJPROP_WIDTH.
                                        result = (long)((FXChartDrawingRetracement)current).pengap[propModifier].Width;
                                    }
                                    else if (current.DrawingTool == FXChart.DrawingTool.FanLine)
                                    {
                                        i = ((FXChartDrawingFanLine)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        result = (long)((FXChartDrawingFanLine)current).pengap[propModifier].Width;
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIMEFRAMES:
                                {
                                    // No value is read for this property, so the result stays as
                                    // it was; OBJPROP_CORNER below behaves the same way.
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_CORNER:
                                {
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XDISTANCE:
                                {
                                    fXChartDetail = this.GetChartDetailByIdentifier(current.ChartIdentifier);
                                    // Only text drawings report this distance; for other tools the
                                    // result is left unchanged.
                                    if (current.DrawingTool != FXChart.DrawingTool.Text)
                                    {
                                        break;
                                    }
                                    // The first anchor point is mapped to a bar index and then to
                                    // a pixel. Subtracting the plot bound's left edge turns it
                                    // into a distance from that edge: pixel X 350 with Left 50
                                    // gives 300.
                                    int num10 = fXChartDetail.FindXIndexForTimestamp(current.SelectedPoint[0].Timestamp);
                                    Point screenPoint = fXChartDetail.PixelPointAt(num10, current.SelectedPoint[0].YValue);
                                    Rectangle zoneRectangle = fXChartDetail.GetChartBound();
                                    result = screenPoint.X - zoneRectangle.Left;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XOFFSET:
                                {
                                    fXChartDetail = this.GetChartDetailByIdentifier(current.ChartIdentifier);
                                    // The Picture tool and the four order-marker tools use the
                                    // same pixel calculation as OBJPROP_XDISTANCE, reported under
                                    // the offset property instead.
                                    if (current.DrawingTool != FXChart.DrawingTool.Picture
                                        && current.DrawingTool != FXChart.DrawingTool.OpenBuyTool
                                        && current.DrawingTool != FXChart.DrawingTool.OpenSellTool
                                        && current.DrawingTool != FXChart.DrawingTool.SettleBuyTool
                                        && current.DrawingTool != FXChart.DrawingTool.SettleSellTool)
                                    {
                                        break;
                                    }
                                    int num11 = fXChartDetail.FindXIndexForTimestamp(current.SelectedPoint[0].Timestamp);
                                    Point pictureScreenPoint = fXChartDetail.PixelPointAt(num11, current.SelectedPoint[0].YValue);
                                    Rectangle pictureZoneRectangle = fXChartDetail.GetChartBound();
                                    result = pictureScreenPoint.X - pictureZoneRectangle.Left;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YDISTANCE:
                                {
                                    fXChartDetail = this.GetChartDetailByIdentifier(current.ChartIdentifier);
                                    // As in OBJPROP_XDISTANCE, only text drawings are measured
                                    // here.
                                    if (current.DrawingTool != FXChart.DrawingTool.Text)
                                    {
                                        break;
                                    }
                                    int num12 = fXChartDetail.FindXIndexForTimestamp(current.SelectedPoint[0].Timestamp);
                                    Point screenPointByPaintedChartValue = fXChartDetail.PixelPointAt(num12, current.SelectedPoint[0].YValue);
                                    int num13 = fXChartDetail.GetChartBound().Top;
                                    // Measured downward from the plot bound's top edge in long
                                    // arithmetic: pixel Y 120 with Top 20 gives 100. A point above
                                    // the plotted area gives a negative value.
                                    result = (long)screenPointByPaintedChartValue.Y - (long)num13;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YOFFSET:
                                {
                                    fXChartDetail = this.GetChartDetailByIdentifier(current.ChartIdentifier);
                                    // Same picture and order-marker set as OBJPROP_XOFFSET,
                                    // combined with the vertical calculation of OBJPROP_YDISTANCE.
                                    if (current.DrawingTool != FXChart.DrawingTool.Picture
                                        && current.DrawingTool != FXChart.DrawingTool.OpenBuyTool
                                        && current.DrawingTool != FXChart.DrawingTool.OpenSellTool
                                        && current.DrawingTool != FXChart.DrawingTool.SettleBuyTool
                                        && current.DrawingTool != FXChart.DrawingTool.SettleSellTool)
                                    {
                                        break;
                                    }
                                    int num12 = fXChartDetail.FindXIndexForTimestamp(current.SelectedPoint[0].Timestamp);
                                    Point screenPointByPaintedChartValue2 = fXChartDetail.PixelPointAt(num12, current.SelectedPoint[0].YValue);
                                    int num14 = fXChartDetail.GetChartBound().Top;
                                    result = (long)screenPointByPaintedChartValue2.Y - (long)num14;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XSIZE:
                                {
                                    if (current.DrawingTool == FXChart.DrawingTool.Picture
                                        || current.DrawingTool == FXChart.DrawingTool.OpenBuyTool
                                        || current.DrawingTool == FXChart.DrawingTool.OpenSellTool
                                        || current.DrawingTool == FXChart.DrawingTool.SettleBuyTool
                                        || current.DrawingTool == FXChart.DrawingTool.SettleSellTool)
                                    {
                                        // The order-marker tools are read through
                                        // FXChartDrawingPicture, so their drawings must be of that
                                        // type; any other type throws InvalidCastException and
                                        // ends in the catch.
                                        result = ((FXChartDrawingPicture)current).width;
                                    }
                                    else if (current.DrawingTool == FXChart.DrawingTool.Text)
                                    {
                                        // Text keeps no stored size. GetTextSize fills both
                                        // dimensions through ref arguments, and only the width is
                                        // kept.
                                        int textWidth = 0;
                                        int textHeight = 0;
                                        ((FXChartDrawingText)current).GetTextSize(ref textWidth, ref textHeight);
                                        result = textWidth;
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YSIZE:
                                {
                                    if (current.DrawingTool == FXChart.DrawingTool.Picture
                                        || current.DrawingTool == FXChart.DrawingTool.OpenBuyTool
                                        || current.DrawingTool == FXChart.DrawingTool.OpenSellTool
                                        || current.DrawingTool == FXChart.DrawingTool.SettleBuyTool
                                        || current.DrawingTool == FXChart.DrawingTool.SettleSellTool)
                                    {
                                        result = ((FXChartDrawingPicture)current).height;
                                    }
                                    else if (current.DrawingTool == FXChart.DrawingTool.Text)
                                    {
                                        // Same call as for OBJPROP_XSIZE, keeping the height
                                        // instead.
                                        int textWidth = 0;
                                        int textHeight = 0;
                                        ((FXChartDrawingText)current).GetTextSize(ref textWidth, ref textHeight);
                                        result = textHeight;
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_ALIGN:
                                {
                                    // StringAlignment Near, Center and Far have the values of ALIGN_LEFT, ALIGN_CENTER and
                                    // ALIGN_RIGHT.
                                    result = (int)current.drawFontFormat.Alignment;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_ANCHOR:
                                {
                                    // Unlike the size and offset cases, the plain Picture tool is
                                    // not in this list, so it reports no anchor.
                                    if (current.DrawingTool == FXChart.DrawingTool.OpenBuyTool
                                        || current.DrawingTool == FXChart.DrawingTool.OpenSellTool
                                        || current.DrawingTool == FXChart.DrawingTool.SettleBuyTool
                                        || current.DrawingTool == FXChart.DrawingTool.SettleSellTool)
                                    {
                                        result = (int)((FXChartDrawingPicture)current).Anchor;
                                    }
                                    else if (current.DrawingTool == FXChart.DrawingTool.Text)
                                    {
                                        // The text anchor enum is returned as its underlying
                                        // integer.
                                        result = (int)((FXChartDrawingText)current).Anchor;
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged here, such as a bad cast, a null chart detail, or a
                // SelectedPoint shorter than the point count assumed above. The method then
                // returns whatever result held at that moment.
                Lanvibex.Logger.Log(EventLogLevel.High, "Error when getting chart grahpic integer!!!", ex);
            }
            // Single exit for every path after the null check, including the no-match,
            // unhandled-property and exception paths.
            return result;
        }
    }
}
