/*
 * Applies one numbered attribute change to every chart drawing whose object name matches, and
 * reports whether any drawing accepted it. Each matching drawing goes through a switch on the
 * attribute index. Cases 0–3 move the time or price of one of the first two anchor points. Case 5
 * shifts a parallel line's second side, cases 6–8 and 100 set pen and font, and 101–102 move a
 * text. Cases 200–203 and 210–241 configure the levels of retracement and fan lines. Pixel and bar
 * positions come from the FXChartDetail found by each drawing's ChartIdentifier, and each accepted
 * change ends with UpdateLineDrawing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;


using jaldaNia;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;

namespace zalviVo
{
   // Let this control support data binding. (MVVM pattern)
   public partial class FXChart : UserControl, INotifyPropertyChanged
   {
        /// <summary>
        /// Returns true if at least one matching drawing accepted the change. A null name, no
        /// matching drawing, an unknown index or an out-of-range value all give false. The loop
        /// does not stop at the first match, so drawings sharing a name all get the same change. An
        /// exception is logged and the method returns whatever bRet held at that moment. That can
        /// still be true if an earlier drawing had already succeeded.
        /// </summary>
        public bool SetChartGraphicAttr(
            String objectName,
            int index, 
            double value)
        {
            // Starts false and is set true only inside a case that completed its update; nothing
            // resets it, so one success among several matches is enough.
            bool bRet = false;

            // A null name could never match and returns false before the drawing list is touched.
            if (objectName == null)
                return bRet;

            // Reassigned per case from the drawing's own ChartIdentifier, since matching drawings
            // may belong to different chart panes.
            FXChartDetail chartDetail = null;

            // Exceptions from casts, list indexing or chart lookups anywhere in the loop land in
            // the catch below, which logs and returns the current bRet.
            try
            {
                // These scratch values are shared by all cases and start at MinValue. As used
                // below, ep holds a point or level count, l the point or level index, y a bar
                // index from FindXIndexForTimestamp, and x a timestamp.
                int ep = int.MinValue;
                int l = int.MinValue;
                int y = int.MinValue;
                long x = long.MinValue;

                FXChartDrawingPoint mouseLocationPoint = null;

                // A break inside a case leaves only the switch, so a rejected value for one
                // drawing still lets later drawings with the same name be tried.
                foreach (FXChartDrawing chartDrawing in listChartDrawing)
                {
                    // Drawings without a name are skipped before the comparison, so an unnamed
                    // drawing never matches.
                    if (chartDrawing.GetObjectName() == null)
                        continue;

                    // String.Equals here is ordinal and case-sensitive, so a name differing only
                    // in letter case does not match.
                    if (!String.Equals(chartDrawing.GetObjectName(), objectName))
                        continue;

                    switch (index)
                    {
                        // Time of the first or the second point
                        case 0:
                        case 2:
                            {
                                // Index 0 addresses anchor point 0 and index 2 addresses anchor
                                // point 1.
                                l = (index == 0) ? 0 : 1;

                                // A drawing with a single anchor point has count 1, so index 2
                                // (point 1) is rejected by the check below for it.
                                ep = chartDrawing.SelectedPoint.Count;

                                if (l < 0 || l >= ep)
                                    break;

                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                // The value is read as DateTime ticks, so it must be a whole tick
                                // count in the valid DateTime range. GetCandleTime maps that time
                                // onto the chart's time axis, and GetXByTime turns the result into
                                // a pixel column.
                                DateTime newTime = new DateTime((long)value);

                                // The chart's time for the new DateTime is then turned into a bar
                                // index, and that bar index is paired with the point's unchanged
                                // price to get the pixel position.
                                x = chartDetail.GetCandleTime(newTime);

                                y = chartDetail.FindXIndexForTimestamp(x);

                                Point dpReturn = chartDetail.PixelPointAt(y,
                                    chartDrawing.SelectedPoint[l].YValue);

                                // The rebuilt point keeps the old price and chart identifier and
                                // takes the new bar index and time.
                                mouseLocationPoint = new FXChartDrawingPoint(dpReturn, y, x,
                                    chartDrawing.SelectedPoint[l].YValue,
                                    chartDrawing.SelectedPoint[l].ChartIdentifier);

                                // The edited point's index is stored on the drawing before the
                                // draw and update calls that follow it.
                                chartDrawing.EditingPoint = l;

                                // The new point is passed together with chartDetail into the
                                // drawing's editing path, which draws on the shared drawLayer.
                                chartDrawing.DrawEditingLineOnDrawLayer(drawLayer, mouseLocationPoint, chartDetail);

                                chartDrawing.UpdateMousePoint(chartDetail);

                                chartDrawing.UpdateMousePoint();

                                UpdateLineDrawing(chartDrawing);

                                // Success is recorded only after the drawing was redrawn.
                                bRet = true;
                                break;
                            }

                        // Price of the first or the second point
                        case 1:
                        case 3:
                            {
                                // Index 1 addresses anchor point 0 and index 3 addresses anchor
                                // point 1, the price halves of the pairs handled by cases 0 and 2.
                                l = (index == 1) ? 0 : 1;

                                ep = chartDrawing.SelectedPoint.Count;

                                if (l < 0 || l >= ep)
                                    break;

                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                // Only the price changes, so the bar index comes from the point's
                                // stored timestamp and the new value goes straight in as price.
                                y = chartDetail.FindXIndexForTimestamp(chartDrawing.SelectedPoint[l].Timestamp);

                                Point dpReturn = chartDetail.PixelPointAt(y, value);

                                mouseLocationPoint = new FXChartDrawingPoint(dpReturn, y,
                                    chartDrawing.SelectedPoint[l].Timestamp, value,
                                    chartDrawing.SelectedPoint[l].ChartIdentifier);

                                chartDrawing.EditingPoint = l;

                                chartDrawing.DrawEditingLineOnDrawLayer(drawLayer, mouseLocationPoint, chartDetail);

                                chartDrawing.UpdateMousePoint(chartDetail);

                                chartDrawing.UpdateMousePoint();

                                UpdateLineDrawing(chartDrawing);

                                bRet = true;
                                break;
                            }

                        // Offset of the parallel side
                        case 5:
                            {
                                // Drawings of any other tool fall through this case and leave bRet
                                // unchanged.
                                if (chartDrawing.DrawingTool == DrawingTool.ParallelLine)
                                {
                                    // A parallel line keeps its second side in slots 2 and 3 of
                                    // SelectedPoint, mirroring the times of slots 0 and 1.
                                    FXChartDrawingParallelLine parallelLine = (FXChartDrawingParallelLine)chartDrawing;

                                    chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                    long firstTime = parallelLine.SelectedPoint[0].Timestamp;
                                    long secondTime = parallelLine.SelectedPoint[1].Timestamp;

                                    int firstX = chartDetail.FindXIndexForTimestamp(firstTime);
                                    int secondX = chartDetail.FindXIndexForTimestamp(secondTime);

                                    double firstPrice = parallelLine.SelectedPoint[0].YValue;
                                    double secondPrice = parallelLine.SelectedPoint[1].YValue;

                                    // The value is a price offset, not an absolute price. With
                                    // anchors at 1.1000 and 1.1200 and value 0.0050, the second
                                    // side runs at 1.1050 and 1.1250.
                                    parallelLine.SetThirdPrice(value);

                                    // The pixel positions use the same bar indices as the anchors,
                                    // so the second side stays vertically aligned with the first.
                                    Point firstPoint = chartDetail.PixelPointAt(firstX, firstPrice + value);
                                    Point secondPoint = chartDetail.PixelPointAt(secondX, secondPrice + value);

                                    // Slots 2 and 3 are overwritten in place, so SelectedPoint
                                    // must already hold at least four points; a shorter list
                                    // throws into the catch.
                                    parallelLine.SelectedPoint[2] = new FXChartDrawingPoint(firstPoint, firstX,
                                        firstTime, firstPrice + value, chartDrawing.ChartIdentifier);

                                    parallelLine.SelectedPoint[3] = new FXChartDrawingPoint(secondPoint, secondX,
                                        secondTime, secondPrice + value, chartDrawing.ChartIdentifier);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                else if (chartDrawing.DrawingTool == DrawingTool.ProjectedParallelLine)
                                {
                                    // Same offset logic as the parallel line branch, applied to
                                    // the projected parallel drawing's own type.
                                    FXChartDrawingProjectedParallel projectedParallel = (FXChartDrawingProjectedParallel)chartDrawing;

                                    chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                    long firstTime = projectedParallel.SelectedPoint[0].Timestamp;
                                    long secondTime = projectedParallel.SelectedPoint[1].Timestamp;

                                    int firstX = chartDetail.FindXIndexForTimestamp(firstTime);
                                    int secondX = chartDetail.FindXIndexForTimestamp(secondTime);

                                    double firstPrice = projectedParallel.SelectedPoint[0].YValue;
                                    double secondPrice = projectedParallel.SelectedPoint[1].YValue;

                                    // The offset is stored before slots 2 and 3 are rebuilt from
                                    // the anchor prices plus the same value.
                                    projectedParallel.SetThirdPrice(value);

                                    Point firstPoint = chartDetail.PixelPointAt(firstX, firstPrice + value);
                                    Point secondPoint = chartDetail.PixelPointAt(secondX, secondPrice + value);

                                    projectedParallel.SelectedPoint[2] = new FXChartDrawingPoint(firstPoint, firstX,
                                        firstTime, firstPrice + value, chartDrawing.ChartIdentifier);

                                    projectedParallel.SelectedPoint[3] = new FXChartDrawingPoint(secondPoint, secondX,
                                        secondTime, secondPrice + value, chartDrawing.ChartIdentifier);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                break;
                            }

                        // Pen color
                        case 6:
                            {
                                // The value is read as a Win32 COLORREF with red in the low byte,
                                // so 255 gives pure red. The double is truncated by the int cast
                                // before conversion.
                                chartDrawing.SetPenColor(ColorTranslator.FromWin32((int)value));

                                UpdateLineDrawing(chartDrawing);

                                bRet = true;
                                break;
                            }

                        // Pen style
                        case 7:
                            {
                                // The value is truncated to an int and cast to the line style enum
                                // without a range check.
                                chartDrawing.SetPenStyle((FXChartEnumEx.ENUM_LINE_STYLE)(int)value);

                                UpdateLineDrawing(chartDrawing);

                                bRet = true;
                                break;
                            }

                        // Pen width
                        case 8:
                            {
                                // Only widths above 0 and below 6 are accepted. A fractional value
                                // is truncated, so 5.9 passes the check and becomes width 5.
                                if (value > 0 && value < 6)
                                {
                                    chartDrawing.SetPenWidth((int)value);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                break;
                            }

                        // Font size
                        case 100:
                            {
                                // Only the size changes: the new font reuses the current font's
                                // name, and the value is truncated to a whole size before becoming
                                // a float.
                                chartDrawing.SetTextFont(new System.Drawing.Font(
                                    chartDrawing.drawFont.Name, (float)(int)value));

                                UpdateLineDrawing(chartDrawing);

                                bRet = true;
                                break;
                            }

                        // Horizontal position of a text
                        case 101:
                            {
                                // chartDetail is looked up before the tool check, so the lookup
                                // runs even when the drawing then turns out not to be a text.
                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                if (chartDrawing.DrawingTool != DrawingTool.Text)
                                    break;

                                // The value is a pixel column that must lie in the chart bounds'
                                // half-open range. With Left 50 and Right 800, 50 through 799 pass
                                // and 800 is rejected.
                                if ((int)value < chartDetail.GetChartBound().Left ||
                                    (int)value >= chartDetail.GetChartBound().Right)
                                    break;

                                string identifier = chartDrawing.SelectedPoint[0].ChartIdentifier;

                                // The pixel column becomes a timestamp, then a bar index, so the
                                // text lands on a bar while its price stays as before.
                                x = chartDetail.XValueAt((int)value);

                                y = chartDetail.FindXIndexForTimestamp(x);

                                double price = chartDrawing.SelectedPoint[0].YValue;

                                Point dpReturn = chartDetail.PixelPointAt(y, price);

                                mouseLocationPoint = new FXChartDrawingPoint(dpReturn, y, x, price, identifier);

                                ((FXChartDrawingText)chartDrawing).UpdatePoint(mouseLocationPoint);

                                UpdateLineDrawing(chartDrawing);

                                bRet = true;
                                break;
                            }

                        // Vertical position of a text
                        case 102:
                            {
                                chartDetail = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);

                                if (chartDrawing.DrawingTool != DrawingTool.Text)
                                    break;

                                // Same half-open bounds test as the horizontal case, on Top and
                                // Bottom, so the value is a pixel row.
                                if ((int)value < chartDetail.GetChartBound().Top ||
                                    (int)value >= chartDetail.GetChartBound().Bottom)
                                    break;

                                string identifier = chartDrawing.SelectedPoint[0].ChartIdentifier;

                                // The time is kept from the text's first point and only the price
                                // is recomputed from the pixel row.
                                x = chartDrawing.SelectedPoint[0].Timestamp;

                                y = chartDetail.FindXIndexForTimestamp(x);

                                // YValueAt converts the pixel row back to a price, which
                                // PixelPointAt then maps to the text's new pixel position.
                                double price = chartDetail.YValueAt((int)value);

                                Point dpReturn = chartDetail.PixelPointAt(y, price);

                                mouseLocationPoint = new FXChartDrawingPoint(dpReturn, y, x, price, identifier);

                                ((FXChartDrawingText)chartDrawing).UpdatePoint(mouseLocationPoint);

                                UpdateLineDrawing(chartDrawing);

                                bRet = true;
                                break;
                            }

                        // Number of levels
                        case 200:
                            {
                                // Levels are accepted from 0 through 31 after truncation, matching
                                // the 32 per-level indices 210–241 handled in the default case.
                                if (chartDrawing.DrawingTool == DrawingTool.RetracementLine &&
                                    (int)value >= 0 && (int)value < 32)
                                {
                                    ((FXChartDrawingRetracement)chartDrawing).GapSetting(drawLayer, (int)value);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                else if (chartDrawing.DrawingTool == DrawingTool.FanLine &&
                                    (int)value >= 0 && (int)value < 32)
                                {
                                    ((FXChartDrawingFanLine)chartDrawing).GapSetting(drawLayer, (int)value);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                break;
                            }

                        // Color of all levels
                        case 201:
                            {
                                // Every existing level receives the same color, one SetPenColor
                                // call per entry in gap.
                                if (chartDrawing.DrawingTool == DrawingTool.RetracementLine)
                                {
                                    FXChartDrawingRetracement retracement = (FXChartDrawingRetracement)chartDrawing;

                                    // Convert.ToInt32 rounds to the nearest integer, with ties
                                    // going to the even number, while case 6 truncates with a
                                    // cast. So 255.6 becomes 256 here but 255 there.
                                    for (int i = 0; i < retracement.gap.Count; i++)
                                        retracement.SetPenColor(ColorTranslator.FromWin32(Convert.ToInt32(value)), i);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                else if (chartDrawing.DrawingTool == DrawingTool.FanLine)
                                {
                                    FXChartDrawingFanLine fanLine = (FXChartDrawingFanLine)chartDrawing;

                                    for (int i = 0; i < fanLine.gap.Count; i++)
                                        fanLine.SetPenColor(ColorTranslator.FromWin32(Convert.ToInt32(value)), i);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                break;
                            }

                        // Style of all levels
                        case 202:
                            {
                                if (chartDrawing.DrawingTool == DrawingTool.RetracementLine)
                                {
                                    FXChartDrawingRetracement retracement = (FXChartDrawingRetracement)chartDrawing;

                                    // The style is applied to each level by index; with an empty
                                    // gap list nothing changes, yet bRet still becomes true.
                                    for (int i = 0; i < retracement.gap.Count; i++)
                                        retracement.SetPenStyle((FXChartEnumEx.ENUM_LINE_STYLE)(int)value, i);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                else if (chartDrawing.DrawingTool == DrawingTool.FanLine)
                                {
                                    FXChartDrawingFanLine fanLine = (FXChartDrawingFanLine)chartDrawing;

                                    for (int i = 0; i < fanLine.gap.Count; i++)
                                        fanLine.SetPenStyle((FXChartEnumEx.ENUM_LINE_STYLE)(int)value, i);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                break;
                            }

                        // Width of all levels
                        case 203:
                            {
                                if (chartDrawing.DrawingTool == DrawingTool.RetracementLine)
                                {
                                    FXChartDrawingRetracement retracement = (FXChartDrawingRetracement)chartDrawing;

                                    // Unlike case 8, no width range is checked here, so any
                                    // truncated integer is passed to every level.
                                    for (int i = 0; i < retracement.gap.Count; i++)
                                        retracement.SetPenWidth((int)value, i);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                else if (chartDrawing.DrawingTool == DrawingTool.FanLine)
                                {
                                    FXChartDrawingFanLine fanLine = (FXChartDrawingFanLine)chartDrawing;

                                    for (int i = 0; i < fanLine.gap.Count; i++)
                                        fanLine.SetPenWidth((int)value, i);

                                    UpdateLineDrawing(chartDrawing);

                                    bRet = true;
                                }
                                break;
                            }

                        // Indices not named in a case land here; only 210 through 241 do anything,
                        // and all others leave bRet false.
                        default:
                            {
                                // Value of a single level
                                if (index >= 210 && index <= 241)
                                {
                                    if (chartDrawing.DrawingTool == DrawingTool.RetracementLine)
                                    {
                                        FXChartDrawingRetracement retracement = (FXChartDrawingRetracement)chartDrawing;

                                        ep = retracement.gap.Count;

                                        // The index selects a level directly: 210 is level 0 and
                                        // 241 is level 31. Levels beyond the current gap count are
                                        // rejected.
                                        l = index - 210;

                                        if (l < 0 || l >= ep)
                                            break;

                                        // The value is a percentage and the level is stored as a
                                        // fraction, so 61.8 becomes 0.618 in gap and the string
                                        // "61.8" in strgap.
                                        double levelValue = value / 100;

                                        // The 0% and 100% levels cannot be changed
                                        if (retracement.gap[l] == 1 || retracement.gap[l] == 0)
                                            break;

                                        // A level is protected only when its current value is
                                        // exactly 0 or 1, the check on the line above, which is
                                        // why that check comes before this write.
                                        retracement.gap[l] = levelValue;

                                        retracement.strgap[l] = string.Format("{0}", levelValue * 100);

                                        // This call passes no drawing, unlike the other cases,
                                        // which pass the changed drawing.
                                        UpdateLineDrawing();

                                        bRet = true;
                                    }
                                    else if (chartDrawing.DrawingTool == DrawingTool.FanLine)
                                    {
                                        FXChartDrawingFanLine fanLine = (FXChartDrawingFanLine)chartDrawing;

                                        ep = fanLine.gap.Count;

                                        l = index - 210;

                                        // The same 210-based level index and bounds check as the
                                        // retracement branch, but no level is protected here, so 0
                                        // and 1 can be changed too.
                                        if (l < 0 || l >= ep)
                                            break;

                                        double levelValue = value / 100;

                                        // The percentage-to-fraction conversion matches the
                                        // retracement branch.
                                        fanLine.gap[l] = levelValue;

                                        fanLine.strgap[l] = string.Format("{0}", levelValue * 100);

                                        UpdateLineDrawing();

                                        bRet = true;
                                    }
                                }
                                break;
                            }
                    }
                }
            }            
            catch (Exception ex)
            {
                // Failures are logged at error level and not rethrown, so callers learn of them
                // only through the returned bool.
                Lanvibex.Logger.Log(EventLogLevel.EventLogLevel_Error, "Error when setting chart graphic attribute!!!", ex);
            }

            // The result reflects every matching drawing together: true if any one accepted the
            // change.
            return bRet;
        }
   }
}
