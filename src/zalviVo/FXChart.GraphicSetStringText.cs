/*
 * Sets and reads text properties of the chart's drawings, finding them by object name in
 * listChartDrawing, and places new text drawings on a chart pane. The setters walk the current
 * list and change matching drawings through the drawings' own setters. The font and text changes
 * then call UpdateLineDrawing so they are redrawn. Each method reports success as a bool, and all
 * but the level-text overload log and swallow exceptions. OutputText never edits the shared
 * drawing list in place; it replaces it with an extended copy under lockObj, so every loop here
 * iterates whichever list object it read at the start. The font kept in defaultFontContent is used
 * for new text drawings and for measuring text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using zalviVo.Drawing;
using zalviVo.ChartDrawing;
using zalviVo.ChartDetail;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using jaldaNia;

namespace zalviVo
{
    public partial class FXChart : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
#pragma warning disable 1591

        /// <summary>
        /// Applies a string property to every drawing whose ObjectName equals objectName, using a
        /// case-sensitive string Equals. Returns true once any drawing is changed. A null
        /// objectName returns false at once, and a propID with no case below changes nothing and
        /// returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetChartGraphicString(string objectName, FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING propID, string propValue)
        {
            if (objectName == null) return false;
            bool func_success = false;

            try
            {
                // Only the reference is taken, not a copy. OutputText swaps in a new list instead
                // of adding to this one, so its additions don't disturb this loop.
                List<FXChartDrawing> chartDrawingsSnapshot = this.listChartDrawing;
                foreach (FXChartDrawing cd in chartDrawingsSnapshot)
                {
                    // Drawings without a name can never match, and skipping them here keeps Equals
                    // from being called on null.
                    if (cd.ObjectName == null)
                    {
                        continue;
                    }

                    if (!cd.ObjectName.Equals(objectName))
                    {
                        continue;
                    }

                    // Each case ends with continue, which moves on to the next drawing, so all
                    // drawings sharing the name are updated rather than only the first.
                    switch (propID)
                    {
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING.OBJPROP_NAME:
                            {
                                // Unlike the font and text cases, renaming and tooltip changes are
                                // not followed by UpdateLineDrawing.
                                cd.SetObjectName(drawLayer, propValue);
                                func_success = true;
                                continue;
                            }
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING.OBJPROP_TOOLTIP:
                            {
                                cd.SetToolTip(propValue);
                                func_success = true;
                                continue;
                            }
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING.OBJPROP_FONT:
                            {
                                // Only the font face changes. The current size is kept but
                                // truncated to int (10.5 becomes 10), and the style is reset to
                                // regular.
                                cd.SetTextFont(propValue, (int)cd.drawFont.Size, FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR);
                                UpdateLineDrawing(cd);
                                func_success = true;
                                continue;
                            }
                        case FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING.OBJPROP_TEXT:
                            {
                                cd.SetDescription(propValue);
                                UpdateLineDrawing(cd);
                                func_success = true;
                                continue;
                            }
                    }
                }
            }
            catch (Exception exceptionObj)
            {
                // The exception is logged and swallowed, and func_success still reflects any
                // drawings changed before the failure.
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when setting chart grahpic string!!!", exceptionObj);
            }

            return func_success;
        }

        /// <summary>
        /// Sets one indexed level label, with propModifier as the zero-based index. Any propID
        /// other than OBJPROP_LEVELTEXT returns false. This overload has no try/catch, so
        /// exceptions reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetChartGraphicString(string objectName, FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING propID, int propModifier, string propValue)
        {
            if (objectName == null) return false;
            bool func_success = false;

            List<FXChartDrawing> tempListChartDrawing = this.listChartDrawing;
            FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING langProperty = propID;

            //  Only level texts are handled with a modifier
            if (langProperty != FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING.OBJPROP_LEVELTEXT)
            {
                return func_success;
            }

            int gapCount = 0;

            foreach (FXChartDrawing cd in tempListChartDrawing)
            {
                if (cd.ObjectName == null)
                {
                    continue;
                }

                if (!cd.ObjectName.Equals(objectName))
                {
                    continue;
                }

                // Retracement labels are stored in strgap. An index outside 0..Count-1 skips this
                // drawing, and a successful write stops the search at the first match.
                if (cd.DrawingTool == DrawingTool.RetracementLine)
                {
                    gapCount = ((FXChartDrawingRetracement)cd).strgap.Count;
                    if (propModifier >= gapCount)
                    {
                        continue;
                    }
                    if (propModifier < 0)
                    {
                        continue;
                    }

                    ((FXChartDrawingRetracement)cd).strgap[propModifier] = propValue;
                    UpdateLineDrawing(cd);

                    func_success = true;
                    break;
                }

                if (cd.DrawingTool == DrawingTool.FanLine)
                {
                    gapCount = ((FXChartDrawingFanLine)cd).strgap.Count;
                    if (propModifier >= gapCount)
                    {
                        continue;
                    }
                    if (propModifier < 0)
                    {
                        continue;
                    }
                    // Fan lines also skip an index whose gap entry is exactly 1 or 0, leaving that
                    // label unchanged while the search goes on.
                    if (((FXChartDrawingFanLine)cd).gap[propModifier] == 1)
                    {
                        continue;
                    }
                    if (((FXChartDrawingFanLine)cd).gap[propModifier] == 0)
                    {
                        continue;
                    }

                    ((FXChartDrawingFanLine)cd).strgap[propModifier] = propValue;
                    UpdateLineDrawing(cd);

                    func_success = true;
                    break;
                }

                // Any other tool treats the index as a selected point, checks it against
                // SelectedPoint.Count and then edits the matching SelectedPointName entry.
                gapCount = cd.SelectedPoint.Count;
                if (propModifier >= gapCount)
                {
                    continue;
                }
                if (propModifier < 0)
                {
                    continue;
                }

                // The old name is cut at each "P:" marker, empty pieces are dropped, and a name
                // with fewer than two pieces is left alone. Example: "Top P:1.25" splits into "Top
                // " and "1.25", so propValue "High" becomes "HighP:1.25". The text before the
                // first marker is replaced and the rest is kept.
                string[] values = cd.SelectedPointName[propModifier].Split(new string[] { "P:" }, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length <= 1)
                {
                    continue;
                }

                for (int i = 1; i < values.Length; i++)
                {
                    propValue += "P:" + values[i];
                }

                // The layer receives both the old name and the new one, so this call must come
                // before the list entry is overwritten. This branch has no break, so further
                // drawings with the same name are still visited.
                drawLayer.SetText(cd.SelectedPointName[propModifier], propValue);
                cd.SelectedPointName[propModifier] = propValue;
                func_success = true;
            }

            return func_success;
        }

        /// <summary>
        /// Sets the default text font and applies it, with its style and angle, to every drawing,
        /// then redraws all lines. Returns false if anything throws, for example when the Font
        /// constructor rejects a size of zero or less.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetChartGraphicTextFont(string fontName, int fontSize, FXChartEnumEx.ENUM_FONT_STYLE fontStyle, int fontOrientation = 0)
        {
            bool func_success = false;

            try
            {
                FontStyle winFontstyle = FontStyle.Regular;
                // Styles map one to one, and a value with no case keeps Regular. The result is
                // always a single style, never a combination.
                switch (fontStyle)
                {
                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR:
                        {
                            winFontstyle = FontStyle.Regular;
                        }
                        break;
                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_BOLD:
                        {
                            winFontstyle = FontStyle.Bold;
                        }
                        break;
                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_ITALIC:
                        {
                            winFontstyle = FontStyle.Italic;
                        }
                        break;
                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_STRIKEOUT:
                        {
                            winFontstyle = FontStyle.Strikeout;
                        }
                        break;
                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_UNDERLINE:
                        {
                            winFontstyle = FontStyle.Underline;
                        }
                        break;
                }

                // Any non-zero orientation is replaced by 0, so the stored and applied angles are
                // always zero.
                if (fontOrientation != 0)
                {
                    fontOrientation = 0;
                }

                defaultFontContent.font = new Font(fontName, fontSize, winFontstyle);
                defaultFontContent.font_Style = fontStyle;
                defaultFontContent.font_Orientation = fontOrientation;

                List<FXChartDrawing> tempListChartDrawing = this.listChartDrawing;

                foreach (FXChartDrawing ctd in tempListChartDrawing)
                {
                    ctd.SetTextFont(defaultFontContent.font);
                    ctd.SetTextStyle(fontStyle);
                    ctd.SetTextAngle(fontOrientation);
                }

                UpdateLineDrawing();

                func_success = true;
            }
            catch (Exception exceptionObj)
            {
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when setting chart grahpic text font!!!", exceptionObj);
            }

            return func_success;
        }

        /// <summary>
        /// Places a text drawing at pixel (x, y) of the pane chosen by subWindows. A value of 0, or
        /// anything outside 1..3, means the main chart, and 1 to 3 select the sub charts. Returns
        /// false when the point lies outside that pane's bounds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OutputText(string text, int x, int y, FXChartEnumEx.ENUM_ANCHOR_POINT anchor, ref int[] data, int width, int height, Color color, int colorFormat, int subWindows = 0)
        {
            bool func_success = false;

            try
            {
                // The drawing is built in the shared selectedChartDrawing field with the current
                // default font. The field is cleared only after the drawing has been added to the
                // list.
                selectedChartDrawing = new FXChartDrawingText(DrawingTool.Text, this, defaultFontContent.font);
                FXChartDetail mainChartDetail;
                switch (subWindows)
                {
                    case 0:
                        mainChartDetail = GetMainChartDetail();
                        break;
                    case 1:
                        mainChartDetail = GetSubChart1();
                        break;
                    case 2:
                        mainChartDetail = GetSubChart2();
                        break;
                    case 3:
                        mainChartDetail = GetSubChart3();
                        break;
                    default:
                        mainChartDetail = GetMainChartDetail();
                        break;
                }

                Rectangle mainChartDetailRec = mainChartDetail.GetChartBound();
                if (mainChartDetailRec.Contains(new Point(x, y)))
                {
                    ((FXChartDrawingText)selectedChartDrawing).SetDescription(text);
                    // The pixel x is snapped to a bar index and converted to that bar's time,
                    // while y converts straight to a price. The text is therefore anchored in
                    // chart coordinates rather than pixels.
                    long time = mainChartDetail.XValueAtIndex(mainChartDetail.XIndexAtPixelValue(x));
                    double price = mainChartDetail.YValueAt(y);
                    selectedChartDrawing.SetTextColor(color);
                    selectedChartDrawing.SetTextAnchor(anchor);
                    ((FXChartDrawingText)selectedChartDrawing).DrawText(drawLayer, time, price, mainChartDetail);

                    // Copy-on-write: a new list with the drawing appended replaces the old one
                    // under lockObj, so loops holding the previous list keep iterating an
                    // unchanged collection.
                    lock (lockObj)
                    {
                        List<FXChartDrawing> tempListChartDrawings = new List<FXChartDrawing>(this.listChartDrawing);
                        tempListChartDrawings.Add(selectedChartDrawing);
                        listChartDrawing = tempListChartDrawings;
                    }

                    func_success = true;
                    // Invalidate asks the layer to repaint so the new text appears.
                    drawLayer.Invalidate();
                    selectedChartDrawing = null;
                }
            }
            catch (Exception exceptionObj)
            {
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when outputting text!!!", exceptionObj);
            }

            return func_success;
        }

        /// <summary>
        /// Measures textName in the default font and returns the pixel size through width and
        /// height, truncated toward zero (52.7 becomes 52). The bitmap only supplies a Graphics for
        /// MeasureString; nothing is drawn on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetChartGraphicTextSize(string textName, ref int width, ref int height)
        {
            bool func_success = false;

            try
            {
                Bitmap bitmap = new Bitmap(200, 200);
                Graphics graphics = Graphics.FromImage(bitmap);

                SizeF sizeF = graphics.MeasureString(textName, defaultFontContent.font);
                width = (int)sizeF.Width;
                height = (int)sizeF.Height;

                func_success = true;

                // The Graphics is released before the bitmap it was created from.
                graphics.Dispose();
                bitmap.Dispose();
            }
            catch (Exception exceptionObj)
            {
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when getting chart graphic text size!!!", exceptionObj);
            }

            return func_success;
        }

        /// <summary>
        /// Returns the ToString of the first drawing named objectName. It returns an empty string
        /// when nothing matches, when objectName is null, or when an exception occurs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetChartGraphicDesc(string objectName)
        {
            string result = "";

            try
            {
                foreach (FXChartDrawing chartDrawing in this.listChartDrawing)
                {
                    // There is no null check on ObjectName here. An unnamed drawing reached before
                    // a match throws, and the catch logs it, leaving the result empty.
                    if (!chartDrawing.ObjectName.Equals(objectName))
                    {
                        continue;
                    }

                    result = chartDrawing.ToString();
                    break;
                }
            }
            catch (Exception exceptionObj)
            {
                Lanvibex.Logger.Log(EventLogLevel.ERROR, "Error when getting chart graphic desc!!!", exceptionObj);
            }

            return result;
        }
    }

#pragma warning restore 1591

}
