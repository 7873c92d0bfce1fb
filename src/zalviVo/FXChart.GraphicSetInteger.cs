/*
 * Sets one integer property on every chart drawing whose name matches the given name. A switch on
 * the property ID routes the value to pen, size, position, anchor, text, visibility, selection or
 * level settings. Most cases that change a drawing then call UpdateLineDrawing on it. Position
 * cases convert a pixel value into chart time or price through the drawing's FXChartDetail, then
 * rebuild the drawing's first point from the result. Any exception is logged, stops the loop and
 * leaves the result as it stood.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;
using jaldaNia;

namespace zalviVo 
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        #region Chart_SetProperties

        /// <summary>
        /// Returns true only if at least one matching drawing accepted the value in a case that
        /// sets result. Selection and selectability changes act but still return false. A value
        /// that is out of range or does not fit the drawing's tool is skipped without error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean SetChartGraphicInteger(
            String objectName,
            FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER propID,
            long propValue
            )
        {
            // Starts false, so a name that matches no drawing, or a property ID with no handling,
            // returns false.
            Boolean result = false;

            // A null name cannot match, so the method returns before touching listChartDrawing.
            if (objectName == null)
                return false;

            result = false;

            // Each position and anchor case looks this up again from the current drawing's
            // ChartIdentifier, because matching drawings may belong to different chart panes.
            FXChartDetail chartDetail = null;

            // An exception from any drawing ends the loop, so later drawings with the same name
            // are left unchanged.
            try
            {
                // The loop does not stop at the first match: every drawing with this name gets the
                // value, and result stays true once any of them accepts it.
                foreach (FXChartDrawing chartDrawing in listChartDrawing)
                {
                    if (chartDrawing.GetObjectName() == null) continue;

                    // String.Equals with two strings is an ordinal, case-sensitive comparison, so
                    // "Line1" and "line1" are different objects.
                    if (!String.Equals(chartDrawing.GetObjectName(), objectName)) continue;

                    switch (propID)
                    {
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTED:
                            {
                                // Convert.ToInt64(true) is 1, so only a value of exactly 1 on a
                                // selectable drawing selects it; 0, 2 or -1 all fall to the else
                                // branch and end selection.
                                if (propValue == Convert.ToInt64(true) && chartDrawing.IsSelectable)
                                {
                                    // Leaves any current selection mode before entering a new one,
                                    // so only one drawing is in edit mode at a time;
                                    // selectedChartDrawing must be set before StartDrawingEditMode
                                    // uses its identifier.
                                    EndSelectDrawingMode();

                                    SetSelectDrawingMode();

                                    selectedChartDrawing = chartDrawing;

                                    StartDrawingEditMode(selectedChartDrawing.DrawingIdentifier);
                                }
                                else
                                {
                                    // Runs even when this drawing is not the selected one, so a
                                    // deselect request on any matching name ends the current
                                    // selection mode.
                                    EndSelectDrawingMode();
                                }
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_COLOR:
                            {
                                // FromWin32 reads the value as a COLORREF laid out as 0x00BBGGRR,
                                // so 255 gives red and 0xFF0000 gives blue; bits above 32 are lost
                                // in the int cast.
                                chartDrawing.SetPenColor(ColorTranslator.FromWin32((int)propValue));

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_STYLE:
                            {
                                // The value is cast straight to ENUM_LINE_STYLE with no range
                                // check.
                                chartDrawing.SetPenStyle((FXChartEnumEx.ENUM_LINE_STYLE)(Int32)propValue);

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_WIDTH:
                            {
                                // Only widths 1 to 5 are applied; for example 0 or 6 breaks out of
                                // the switch and leaves result unchanged.
                                if (propValue <= 0 || propValue >= 6) break;
                                chartDrawing.SetPenWidth((Int32)propValue);

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YSIZE:
                            {
                                // Only picture-type drawings, including the four order tools, have
                                // a height; the cast below relies on this check, and other tools
                                // are ignored.
                                if (chartDrawing.DrawingTool == DrawingTool.Picture ||
                                    chartDrawing.DrawingTool == DrawingTool.OpenBuyTool ||
                                    chartDrawing.DrawingTool == DrawingTool.OpenSellTool ||
                                    chartDrawing.DrawingTool == DrawingTool.SettleBuyTool ||
                                    chartDrawing.DrawingTool == DrawingTool.SettleSellTool)
                                {
                                    ((FXChartDrawingPicture)chartDrawing).SetHeight((Int32)propValue);

                                    UpdateLineDrawing(chartDrawing);

                                    result = true;
                                }
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XSIZE:
                            {
                                // Same tool check as the height case; the width is cast to int
                                // without a range check.
                                if (chartDrawing.DrawingTool == DrawingTool.Picture ||
                                    chartDrawing.DrawingTool == DrawingTool.OpenBuyTool ||
                                    chartDrawing.DrawingTool == DrawingTool.OpenSellTool ||
                                    chartDrawing.DrawingTool == DrawingTool.SettleBuyTool ||
                                    chartDrawing.DrawingTool == DrawingTool.SettleSellTool)
                                {
                                    ((FXChartDrawingPicture)chartDrawing).SetWidth((Int32)propValue);

                                    UpdateLineDrawing(chartDrawing);

                                    result = true;
                                }
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YOFFSET:
                            {
                                // The detail is fetched before the tool check because the bounds
                                // test below needs it.
                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                if (chartDrawing.DrawingTool != DrawingTool.Picture &&
                                    chartDrawing.DrawingTool != DrawingTool.OpenBuyTool &&
                                    chartDrawing.DrawingTool != DrawingTool.OpenSellTool &&
                                    chartDrawing.DrawingTool != DrawingTool.SettleBuyTool &&
                                    chartDrawing.DrawingTool != DrawingTool.SettleSellTool)
                                    break;

                                // The value is a pixel row and must lie in [Top, Bottom) of the
                                // chart area; with Top 50 and Bottom 400, 120 is accepted while
                                // 400 or 30 is ignored.
                                if (propValue < chartDetail.GetChartBound().Top ||
                                    propValue >= chartDetail.GetChartBound().Bottom)
                                    break;

                                // The time and the text come from the drawing's first point, so a
                                // vertical move keeps the same bar.
                                long time = chartDrawing.SelectedPoint[0].Timestamp;
                                Int32 index = chartDetail.FindXIndexForTimestamp(time);
                                // YValueAt turns the pixel row into a price; PixelPointAt then
                                // rebuilds the pixel location from the bar index and that price,
                                // so location, index, time and price stay consistent.
                                double price = chartDetail.YValueAt((Int32)propValue);
                                Point location = chartDetail.PixelPointAt(index, price);
                                String text = chartDrawing.SelectedPoint[0].ChartIdentifier;

                                FXChartDrawingPoint point = new FXChartDrawingPoint(location, index, time, price, text);

                                ((FXChartDrawingPicture)chartDrawing).UpdatePoint(point);

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XOFFSET:
                            {
                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                if (chartDrawing.DrawingTool != DrawingTool.Picture &&
                                    chartDrawing.DrawingTool != DrawingTool.OpenBuyTool &&
                                    chartDrawing.DrawingTool != DrawingTool.OpenSellTool &&
                                    chartDrawing.DrawingTool != DrawingTool.SettleBuyTool &&
                                    chartDrawing.DrawingTool != DrawingTool.SettleSellTool)
                                    break;

                                // The value is a pixel column and must lie in [Left, Right) of the
                                // chart area.
                                if (propValue < chartDetail.GetChartBound().Left ||
                                    propValue >= chartDetail.GetChartBound().Right)
                                    break;

                                // XValueAt turns the pixel column into a timestamp, and the bar
                                // index is looked up from that timestamp.
                                long time = chartDetail.XValueAt((Int32)propValue);
                                Int32 index = chartDetail.FindXIndexForTimestamp(time);
                                // Keeping the first point's price means a horizontal move does not
                                // shift the drawing vertically.
                                double price = chartDrawing.SelectedPoint[0].YValue;
                                String text = chartDrawing.SelectedPoint[0].ChartIdentifier;
                                Point location = chartDetail.PixelPointAt(index, price);

                                FXChartDrawingPoint point = new FXChartDrawingPoint(location, index, time, price, text);

                                ((FXChartDrawingPicture)chartDrawing).UpdatePoint(point);

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_ANCHOR:
                            {
                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                // Only the four order tools take an anchor through the picture
                                // path; a plain Picture drawing is not handled here and falls to
                                // the Text test below.
                                if (chartDrawing.DrawingTool == DrawingTool.OpenBuyTool ||
                                    chartDrawing.DrawingTool == DrawingTool.OpenSellTool ||
                                    chartDrawing.DrawingTool == DrawingTool.SettleBuyTool ||
                                    chartDrawing.DrawingTool == DrawingTool.SettleSellTool)
                                {
                                    // Anchor values 0, 1 and 2 are accepted; anything else leaves
                                    // the drawing unchanged and result false.
                                    if (propValue >= 0 && propValue < 3)
                                    {
                                        ((FXChartDrawingPicture)chartDrawing).SetAnchor((FXChartEnumEx.ENUM_ARROW_ANCHOR)(Int32)propValue);

                                        ((FXChartDrawingPicture)chartDrawing).DrawPicture(drawLayer, chartDetail);

                                        // The picture is redrawn on drawLayer with the new anchor
                                        // before the shared update runs.
                                        UpdateLineDrawing(chartDrawing);

                                        result = true;
                                    }
                                }
                                else if (chartDrawing.DrawingTool == DrawingTool.Text &&
                                         propValue >= 0 && propValue < 3)
                                {
                                    ((FXChartDrawingText)chartDrawing).SetAnchor((FXChartEnumEx.ENUM_ARROW_ANCHOR)(Int32)propValue);

                                    ((FXChartDrawingText)chartDrawing).DrawText(drawLayer, chartDetail);

                                    // Text drawings get the same 0 to 2 check and are redrawn with
                                    // DrawText before the update.
                                    UpdateLineDrawing(chartDrawing);

                                    result = true;
                                }
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_ALIGN:
                            {
                                // Applies to any drawing tool; the value is cast to
                                // ENUM_ANCHOR_POINT with no range check.
                                chartDrawing.SetTextAnchor((FXChartEnumEx.ENUM_ANCHOR_POINT)(Int32)propValue);

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_FONTSIZE:
                            {
                                // Keeps the current font name but always resets the style to
                                // regular, so a bold or italic font loses its style when its size
                                // changes.
                                chartDrawing.SetTextFont(chartDrawing.drawFont.Name, (Int32)propValue, FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR);

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_HIDDEN:
                            {
                                // The flag is inverted before it is passed: 0 passes true, and any
                                // nonzero value passes false. Convert.ToBoolean treats every
                                // nonzero long as true.
                                chartDrawing.SetDrawingHidden(drawLayer, !Convert.ToBoolean(propValue));

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TEXT_HIDDEN:
                            {
                                // Unlike the drawing-level flag above, this value is passed
                                // without inversion: 0 passes false and any nonzero value passes
                                // true.
                                chartDrawing.SetTextHidden(Convert.ToBoolean(propValue));

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_SELECTABLE:
                            {
                                // When a drawing that is currently selected is made unselectable,
                                // its selection mode is ended first, so editing never continues on
                                // a drawing that can no longer be selected.
                                if (selectedChartDrawing != null &&
                                    propValue == Convert.ToInt64(false) &&
                                    String.Equals(chartDrawing.DrawingIdentifier, selectedChartDrawing.DrawingIdentifier))
                                {
                                    EndSelectDrawingMode();
                                }

                                // Any nonzero value makes the drawing selectable; this case never
                                // sets result.
                                chartDrawing.SetSelectable(Convert.ToBoolean(propValue));
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_XDISTANCE:
                            {
                                // Text drawings only: the value is a pixel column, bounded like
                                // XOFFSET, and it is moved through the text's own UpdatePoint.
                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                if (chartDrawing.DrawingTool != DrawingTool.Text) break;

                                if (propValue < chartDetail.GetChartBound().Left ||
                                    propValue >= chartDetail.GetChartBound().Right)
                                    break;

                                // Text, price and index are taken or derived as in the XOFFSET
                                // case, so only the time of the first point changes.
                                String text = chartDrawing.SelectedPoint[0].ChartIdentifier;
                                long time = chartDetail.XValueAt((Int32)propValue);
                                Int32 index = chartDetail.FindXIndexForTimestamp(time);
                                double price = chartDrawing.SelectedPoint[0].YValue;
                                Point location = chartDetail.PixelPointAt(index, price);

                                FXChartDrawingPoint point = new FXChartDrawingPoint(location, index, time, price, text);

                                ((FXChartDrawingText)chartDrawing).UpdatePoint(point);

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_YDISTANCE:
                            {
                                // Text drawings only: the value is a pixel row within [Top,
                                // Bottom), converted to a price while the first point's time is
                                // kept.
                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                if (chartDrawing.DrawingTool != DrawingTool.Text) break;

                                if (propValue < chartDetail.GetChartBound().Top ||
                                    propValue >= chartDetail.GetChartBound().Bottom)
                                    break;

                                String text = chartDrawing.SelectedPoint[0].ChartIdentifier;
                                long time = chartDrawing.SelectedPoint[0].Timestamp;
                                Int32 index = chartDetail.FindXIndexForTimestamp(time);
                                double price = chartDetail.YValueAt((Int32)propValue);
                                Point location = chartDetail.PixelPointAt(index, price);

                                FXChartDrawingPoint point = new FXChartDrawingPoint(location, index, time, price, text);

                                ((FXChartDrawingText)chartDrawing).UpdatePoint(point);

                                UpdateLineDrawing(chartDrawing);

                                result = true;
                            }
                            break;
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELS:
                            {
                                // Only retracement and fan lines have levels; each is cast to its
                                // own type, and its GapSetting uses drawLayer.
                                if (chartDrawing.DrawingTool == DrawingTool.RetracementLine)
                                {
                                    // Zero or negative level counts are ignored, so result stays
                                    // false.
                                    if (propValue <= 0) break;

                                    ((FXChartDrawingRetracement)chartDrawing)
                                        .GapSetting(drawLayer, (Int32)propValue);

                                    UpdateLineDrawing(chartDrawing);

                                    result = true;
                                }
                                else if (chartDrawing.DrawingTool == DrawingTool.FanLine)
                                {
                                    if (propValue <= 0) break;

                                    ((FXChartDrawingFanLine)chartDrawing)
                                        .GapSetting(drawLayer, (Int32)propValue);

                                    UpdateLineDrawing(chartDrawing);

                                    result = true;
                                }
                            }
                            break;
                        // These property IDs are accepted but not handled, so they change nothing
                        // and return false unless another case set result.
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIME:
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TYPE:
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_CORNER:
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELCOLOR:
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELSTYLE:
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_LEVELWIDTH:
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIMEFRAMES:
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed; the caller sees only the boolean, which may
                // already be true if an earlier drawing was updated.
                Lanvibex.Logger.Log(EventLogLevel.Error,
                    "Error when setting chart grahpic integer!!!",
                    ex);
            }

            return result;
        }

        #endregion
    }
}
