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
        /// Returns the requested integer property of the drawing named objectName, or
        /// Int64.MinValue when the name is null, no drawing matches, the property does not apply to
        /// that drawing's kind, or propModifier is out of range.
        /// </summary>
        public Int64 GetChartGraphicInteger(string objectName, FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER propID, int propModifier)
        {
            // Int64.MinValue is the "not found / not applicable" result; every case that cannot
            // answer leaves it untouched, so callers must test for it rather than for zero.
            Int64 result = Int64.MinValue;
            if (objectName == null)
            {
                return result;
            }
            FXChartDetail fXChartDetail = null;
            int i = 0;
            try
            {
                // The loop does not stop at the first match: if several drawings share the name,
                // each one overwrites result and the last match in list order wins.
                List<FXChartDrawing> list = this.listChartDrawing;
                using (List<FXChartDrawing>.Enumerator enumerator = list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        FXChartDrawing current = enumerator.Current;
                        // A drawing with a null name never matches, even though objectName itself
                        // has already been checked against null.
                        if (current.GetName() == null || current.GetName() != objectName)
                        {
                            continue;
                        }
                        switch (propID)
                        {
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TYPE:
                                {
                                    result = (int)this.GetChartGraphicType(objectName);
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIME:
                                {
                                    // GetData is cast to string to look up the chart detail; if it
                                    // holds another type the cast throws and the exception is
                                    // logged below, leaving result unchanged for that call.
                                    fXChartDetail = this.GetChartDetailByIdentifier((string)current.GetData());
                                    // The number of anchor points depends on the drawing kind:
                                    // parallel lines have four, single-anchor kinds have one, and
                                    // every other kind is treated as having two. propModifier
                                    // picks which anchor's time is returned.
                                    if (GetChartGraphicType(current) == FXChart.DrawingTool.ParallelLine
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.ProjectedParallelLine)
                                    {
                                        i = 4;
                                    }
                                    else if (GetChartGraphicType(current) == FXChart.DrawingTool.HorizontalLine
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.Picture
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.Text
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.CycleLine)
                                    {
                                        i = 1;
                                    }
                                    else
                                    {
                                        i = 2;
                                    }
                                    // An out-of-range propModifier returns the sentinel instead of
                                    // indexing past SelectedPoint; for example, a horizontal line
                                    // only accepts 0, and a trend line accepts 0 or 1.
                                    if (propModifier < 0 || propModifier >= i)
                                    {
                                        break;
                                    }
                                    // The anchor's X value is turned into a bar closing time, and
                                    // the result is DateTime.Ticks (100 ns units from 0001-01-01),
                                    // not a Unix timestamp.
                                    DateTime dateTime = fXChartDetail.GetClosingTime(current.SelectedPoint[propModifier].X);
                                    result = dateTime.Ticks;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_COLOR:
                                {
                                    // ToArgb packs alpha, red, green and blue into a signed int,
                                    // so an opaque colour comes out negative; for example, opaque
                                    // white is 0xFFFFFFFF, which reads as -1.
                                    result = GetChartGraphicLinePen(current).Color.ToArgb();
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_STYLE:
                                {
                                    result = (int)GetChartGraphicLinePen(current).DashStyle;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_WIDTH:
                                {
                                    // Pen width is a float and the cast truncates toward zero, so
                                    // a width of 1.5 reads back as 1.
                                    result = (long)GetChartGraphicLinePen(current).Width;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_FONTSIZE:
                                {
                                    // Font size is also truncated, so 10.5 pt reads back as 10.
                                    result = (long)GetChartGraphicFont(current).Size;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_HIDDEN:
                                {
                                    // The boolean flags come back as 1 for true and 0 for false.
                                    result = System.Convert.ToInt64(GetChartGraphicHidden(current));
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TEXT_HIDDEN:
                                {
                                    result = System.Convert.ToInt64(GetChartGraphicTextHidden(current));
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTABLE:
                                {
                                    result = System.Convert.ToInt64(GetChartGraphicSelectable(current));
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTED:
                                {
                                    // Selection is decided by name, not by reference, so any
                                    // drawing that shares the selected drawing's name also reports
                                    // 1.
                                    result = System.Convert.ToInt64(false);
                                    if (this.selectedChartDrawing == null)
                                    {
                                        break;
                                    }
                                    if (this.selectedChartDrawing.GetName() == null)
                                    {
                                        break;
                                    }
                                    if (this.selectedChartDrawing.GetName() != objectName)
                                    {
                                        break;
                                    }
                                    result = System.Convert.ToInt64(true);
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELS:
                                {
                                    // Only retracement and fan-line drawings have levels; every
                                    // other kind keeps the sentinel rather than returning 0.
                                    if (GetChartGraphicType(current) == FXChart.DrawingTool.RetracementLine)
                                    {
                                        result = ((FXChartDrawingRetracement)current).gap.Count;
                                    }
                                    else if (GetChartGraphicType(current) == FXChart.DrawingTool.FanLine)
                                    {
                                        result = ((FXChartDrawingFanLine)current).gap.Count;
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELCOLOR:
                                {
                                    if (GetChartGraphicType(current) == FXChart.DrawingTool.RetracementLine)
                                    {
                                        // The index is checked against gap.Count but then used on
                                        // pengap, so this relies on pengap having at least as many
                                        // entries as gap.
                                        i = ((FXChartDrawingRetracement)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        result = ((FXChartDrawingRetracement)current).pengap[propModifier].Color.ToArgb();
                                    }
                                    else if (GetChartGraphicType(current) == FXChart.DrawingTool.FanLine)
                                    {
                                        i = ((FXChartDrawingFanLine)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        result = ((FXChartDrawingFanLine)current).pengap[propModifier].Color.ToArgb();
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELSTYLE:
                                {
                                    if (GetChartGraphicType(current) == FXChart.DrawingTool.RetracementLine)
                                    {
                                        i = ((FXChartDrawingRetracement)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        result = (int)((FXChartDrawingRetracement)current).pengap[propModifier].DashStyle;
                                    }
                                    else if (GetChartGraphicType(current) == FXChart.DrawingTool.FanLine)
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
                                    if (GetChartGraphicType(current) == FXChart.DrawingTool.RetracementLine)
                                    {
                                        i = ((FXChartDrawingRetracement)current).gap.Count;
                                        if (propModifier >= i || propModifier < 0)
                                        {
                                            break;
                                        }
                                        result = (long)((FXChartDrawingRetracement)current).pengap[propModifier].Width;
                                    }
                                    else if (GetChartGraphicType(current) == FXChart.DrawingTool.FanLine)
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
                            // Timeframes and corner are accepted but never filled in, so they
                            // always return the sentinel.
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIMEFRAMES:
                                {
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_CORNER:
                                {
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XDISTANCE:
                                {
                                    // The detail is looked up before the kind check, so a failing
                                    // lookup or cast throws for any drawing kind, not only for
                                    // text.
                                    fXChartDetail = this.GetChartDetailByIdentifier((string)current.GetData());
                                    if (GetChartGraphicType(current) != FXChart.DrawingTool.Text)
                                    {
                                        break;
                                    }
                                    // The position is measured in screen pixels from the left edge
                                    // of the chart detail's zone, using the first anchor. The
                                    // value therefore shifts when the chart scrolls or is resized.
                                    // For example, an anchor painted at x=350 in a zone starting
                                    // at x=100 gives 250.
                                    int num10 = fXChartDetail.GetPaintedChartIndex(current.SelectedPoint[0].X);
                                    Point screenPoint = fXChartDetail.GetScreenPointByPaintedChartValue(num10, current.SelectedPoint[0].Y);
                                    Rectangle zoneRectangle = this.GetChartDetailZoneRectangle(fXChartDetail);
                                    result = screenPoint.X - zoneRectangle.Left;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XOFFSET:
                                {
                                    fXChartDetail = this.GetChartDetailByIdentifier((string)current.GetData());
                                    // X/YOFFSET apply only to picture-like kinds, while
                                    // X/YDISTANCE apply only to text; each returns the sentinel
                                    // for the other group.
                                    if (GetChartGraphicType(current) != FXChart.DrawingTool.Picture
                                        && GetChartGraphicType(current) != FXChart.DrawingTool.OpenBuyTool
                                        && GetChartGraphicType(current) != FXChart.DrawingTool.OpenSellTool
                                        && GetChartGraphicType(current) != FXChart.DrawingTool.SettleBuyTool
                                        && GetChartGraphicType(current) != FXChart.DrawingTool.SettleSellTool)
                                    {
                                        break;
                                    }
                                    int num11 = fXChartDetail.GetPaintedChartIndex(current.SelectedPoint[0].X);
                                    Point pictureScreenPoint = fXChartDetail.GetScreenPointByPaintedChartValue(num11, current.SelectedPoint[0].Y);
                                    Rectangle pictureZoneRectangle = this.GetChartDetailZoneRectangle(fXChartDetail);
                                    result = pictureScreenPoint.X - pictureZoneRectangle.Left;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YDISTANCE:
                                {
                                    fXChartDetail = this.GetChartDetailByIdentifier((string)current.GetData());
                                    if (GetChartGraphicType(current) != FXChart.DrawingTool.Text)
                                    {
                                        break;
                                    }
                                    int num12 = fXChartDetail.GetPaintedChartIndex(current.SelectedPoint[0].X);
                                    Point screenPointByPaintedChartValue = fXChartDetail.GetScreenPointByPaintedChartValue(num12, current.SelectedPoint[0].Y);
                                    int num13 = this.GetChartDetailZoneRectangle(fXChartDetail).Top;
                                    // The subtraction is done in long, giving pixels down from the
                                    // zone's top edge; the result is negative when the anchor lies
                                    // above the zone.
                                    result = (long)screenPointByPaintedChartValue.Y - (long)num13;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YOFFSET:
                                {
                                    fXChartDetail = this.GetChartDetailByIdentifier((string)current.GetData());
                                    if (GetChartGraphicType(current) != FXChart.DrawingTool.Picture
                                        && GetChartGraphicType(current) != FXChart.DrawingTool.OpenBuyTool
                                        && GetChartGraphicType(current) != FXChart.DrawingTool.OpenSellTool
                                        && GetChartGraphicType(current) != FXChart.DrawingTool.SettleBuyTool
                                        && GetChartGraphicType(current) != FXChart.DrawingTool.SettleSellTool)
                                    {
                                        break;
                                    }
                                    int num12 = fXChartDetail.GetPaintedChartIndex(current.SelectedPoint[0].X);
                                    Point screenPointByPaintedChartValue2 = fXChartDetail.GetScreenPointByPaintedChartValue(num12, current.SelectedPoint[0].Y);
                                    int num14 = this.GetChartDetailZoneRectangle(fXChartDetail).Top;
                                    result = (long)screenPointByPaintedChartValue2.Y - (long)num14;
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XSIZE:
                                {
                                    if (GetChartGraphicType(current) == FXChart.DrawingTool.Picture
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.OpenBuyTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.OpenSellTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.SettleBuyTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.SettleSellTool)
                                    {
                                        // The buy and sell tool kinds are cast to
                                        // FXChartDrawingPicture here, so this relies on those
                                        // kinds being picture drawings.
                                        result = GetChartGraphicPictureWidth((FXChartDrawingPicture)current);
                                    }
                                    else if (GetChartGraphicType(current) == FXChart.DrawingTool.Text)
                                    {
                                        int textWidth = 0;
                                        int textHeight = 0;
                                        ((FXChartDrawingText)current).GetTextSize(ref textWidth, ref textHeight);
                                        result = textWidth;
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YSIZE:
                                {
                                    if (GetChartGraphicType(current) == FXChart.DrawingTool.Picture
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.OpenBuyTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.OpenSellTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.SettleBuyTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.SettleSellTool)
                                    {
                                        result = GetChartGraphicPictureHeight((FXChartDrawingPicture)current);
                                    }
                                    else if (GetChartGraphicType(current) == FXChart.DrawingTool.Text)
                                    {
                                        int textWidth = 0;
                                        int textHeight = 0;
                                        ((FXChartDrawingText)current).GetTextSize(ref textWidth, ref textHeight);
                                        result = textHeight;
                                    }
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_ALIGN:
                                {
                                    result = GetChartGraphicAlignment(current);
                                    break;
                                }
                            case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_ANCHOR:
                                {
                                    // Picture drawings are left out of this list even though the
                                    // size and offset cases include them, so a plain picture gets
                                    // the sentinel for its anchor.
                                    if (GetChartGraphicType(current) == FXChart.DrawingTool.OpenBuyTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.OpenSellTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.SettleBuyTool
                                        || GetChartGraphicType(current) == FXChart.DrawingTool.SettleSellTool)
                                    {
                                        result = (int)GetChartGraphicAnchor((FXChartDrawingPicture)current);
                                    }
                                    else if (GetChartGraphicType(current) == FXChart.DrawingTool.Text)
                                    {
                                        result = (int)GetChartGraphicAnchor((FXChartDrawingText)current);
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed. The method then returns whatever result
                // held at that moment: the sentinel, or a value already set by an earlier drawing
                // with the same name.
                EventLog.UpdateEventLogByException(EventLogLevel.High, "Error when getting chart grahpic integer!!!", ex);
            }
            return result;
        }
    }
}
