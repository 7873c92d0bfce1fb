/*
 * Edits the text of named user drawings, reports a drawing's tool, toggles display and interaction
 * flags, and starts or ends interactive drawing. Name lookups read the shared listChartDrawing
 * reference into a local once and scan it in order. SetDrawingMode builds a new drawing object in
 * selectedChartDrawing and raises its tool's IsDraw flag. EndDrawingMode then either commits that
 * drawing by swapping in a copied list under lockObj, or removes its partial lines from drawLayer.
 * Each parameterless Update method inverts the current flag and passes it to its bool overload.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using System.ComponentModel;

using jaldaNia;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;
using zalviVo.ChartDetail;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Writes text into slot index of strgap on the first drawing named objectName, but only
        /// for retracement and fan drawings. Returns true only when a label was written. A name
        /// match with any other tool does not stop the scan. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetChartGraphicFiboDesc(string objectName, int index, string text)
        {
            bool ret = false;
            int sizeGap = 0;

            if (objectName == null)
            {
                return false;
            }

            try
            {
                // Reading the field once means the loop walks a single list instance.
                // EndDrawingMode replaces listChartDrawing with a new list instead of changing the
                // old one, so this snapshot stays stable while it is enumerated.
                List<FXChartDrawing> tmpListChartDrawing = listChartDrawing;

                foreach (FXChartDrawing now in tmpListChartDrawing)
                {
                    if (now.GetObjectName() != null)
                    {
                        if (now.GetObjectName().Equals(objectName))
                        {
                            if (now.DrawingTool == DrawingTool.RetracementLine)
                            {
                                FXChartDrawingRetracement tmpGraphic = (FXChartDrawingRetracement)now;

                                sizeGap = tmpGraphic.strgap.Count;
                                // An out-of-range index leaves the labels alone and the method
                                // returns false. For example, with five labels, index 5 is
                                // rejected and index 4 is accepted.
                                if (index >= 0 && index < sizeGap)
                                {
                                    tmpGraphic.strgap[index] = text;
                                    UpdateLineDrawing(now);
                                    ret = true;
                                }
                                // The search stops at the first matching retracement, even when
                                // the index was rejected.
                                break;
                            }
                            if (now.DrawingTool == DrawingTool.FanLine)
                            {
                                FXChartDrawingFanLine tmpGraphic = (FXChartDrawingFanLine)now;

                                sizeGap = tmpGraphic.strgap.Count;
                                // Fan levels whose gap value is exactly 0 or 1 cannot be
                                // relabeled. For example, with gap values 0, 0.382 and 1, only
                                // index 1 passes.
                                if (index >= 0 && index < sizeGap && tmpGraphic.gap[index] != 1d && tmpGraphic.gap[index] != 0d)
                                {
                                    tmpGraphic.strgap[index] = text;
                                    UpdateLineDrawing(now);
                                    ret = true;
                                }
                                break;
                            }
                        }
                    }
                }

                // The redraw with no argument runs once, and only after a label actually changed.
                if (ret == true)
                {
                    UpdateLineDrawing();
                }
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when setting chart graphic fibo desc!!!", ex);
            }

            return ret;
        }

        /// <summary>
        /// Applies a description and font to the first drawing whose name matches, whatever its
        /// tool. The style is always regular. A fontSize of 0 and a null fontName are passed to
        /// SetTextFont as given. The color changes only when textColor has a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetChartGraphicText(string objectName, string text, int fontSize = 0, string fontName = null, Color? textColor=null)
        {
            if (objectName == null)
            {
                return false;
            }            

            bool ret = false;

            try
            {
                List<FXChartDrawing> tmpListChartDrawing = listChartDrawing;
                
                    foreach (FXChartDrawing now in tmpListChartDrawing)
                    {
                        if (now.GetObjectName() != null)
                        {
                            if (now.GetObjectName().Equals(objectName))
                            {
                                now.SetDescription(text);
                                now.SetTextFont(fontName, fontSize, FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR);
                                if (textColor.HasValue)
                                {
                                    now.SetTextColor(textColor.Value);
                                }
                                UpdateLineDrawing(now);
                                ret = true;
                                break;
                            }
                        }
                    }                
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when setting chart graphic text!!!", ex);
            }

            return ret;
        }

        /// <summary>
        /// The loop has no break, so when several drawings share a name, the last one in the list
        /// decides the result. The method returns None when nothing matches or an exception is
        /// logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawingTool GetChartGraphicType(string objectName)
        {
            if (objectName == null)
            {
                return DrawingTool.None;
            }
            DrawingTool ret = FXChart.DrawingTool.None;

            try
            {
                List<FXChartDrawing> tmpListChartDrawing = listChartDrawing;
                
                    foreach (FXChartDrawing now in tmpListChartDrawing)
                    {
                        if (now.GetObjectName() != null)
                        {
                            if (now.GetObjectName().Equals(objectName))
                            {
                                ret = now.DrawingTool;
                            }
                        }
                    }                
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when getting chart graphic type!!!", ex);
            }
                       
            return ret;
        }       

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCrossHairEnabled()
        {
            UpdateCrossHairEnabled(!CrossHairEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCrossHairEnabled(bool enable)
        {
            this.CrossHairEnabled = enable;
            // The crosshair layer and the latest-time label always follow the same flag.
            drawLayer.SetCrossHairVisible(CrossHairEnabled);
            lblLatestTime.Visible = enable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHorizontalGridEnabled()
        {
            UpdateHorizontalGridEnabled(!HorizontalGridEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHorizontalGridEnabled(bool enable)
        {
            this.HorizontalGridEnabled = enable;


            // Copies the control-level setting to every chart detail, so all panes show the same
            // horizontal grid state.
            foreach (FXChartDetail now in dictChartDetails.Values)
            {
                now.HorizontalGridEnabled = this.HorizontalGridEnabled;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateVerticalGridEnabled()
        {
            UpdateVerticalGridEnabled(!VerticalGridEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateVerticalGridEnabled(bool enable)
        {
            this.VerticalGridEnabled = enable;


            // Copies the same way as the horizontal grid, this time for vertical grid lines.
            foreach (FXChartDetail now in dictChartDetails.Values)
            {
                now.VerticalGridEnabled = this.VerticalGridEnabled;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateZoomEnabled()
        {
            UpdateZoomEnabled(!IsZoomEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateZoomEnabled(bool enable)
        {
            // Changing zoom first finishes any drawing in progress. EndDrawingMode commits it if
            // it has enough data and otherwise discards its partial lines.
            if (IsDrawingMode == true)
            {
                EndDrawingMode();
            }
            this.IsZoomEnabled = enable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAutoScrollEnabled()
        {
            UpdateAutoScrollEnabled(!IsAutoScrollEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAutoScrollEnabled(bool enable)
        {
            // Only the flag is stored here; no redraw happens in this method.
            this.IsAutoScrollEnabled = enable;            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHighLowIncludeStripLine()
        {
            UpdateHighLowIncludeStripLine(!IsHighLowIncludeStripLine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHighLowIncludeStripLine(bool enable)
        {
            this.IsHighLowIncludeStripLine = enable;
        }

        /// <summary>
        /// Puts the control into drawing mode for one tool and creates the drawing object that
        /// later mouse input fills in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDrawingMode(DrawingTool drawingTool)
        {
            // Selection mode is left first, so selecting and drawing are never both active.
            if (this.IsSelectDrawingMode == true)
            {
                EndSelectDrawingMode();
            }

            IsDrawingMode = true;
            IsSelectDrawingMode = false;
            drawLayer.SetDrawingMode(true);

            // IsSelectDrawingMode was just set to false, so these lines clear every IsDraw flag.
            // The switch below then sets exactly the chosen tool's flag back to true, because
            // IsDrawingMode is true.
            this.IsDrawTrendLine = IsSelectDrawingMode;
            this.IsDrawProjectedTrendLine = IsSelectDrawingMode;
            this.IsDrawParallelLine = IsSelectDrawingMode;
            this.IsDrawProjectedParallelLine = IsSelectDrawingMode;
            this.IsDrawHorizontalLine = IsSelectDrawingMode;
            this.IsDrawArcLine = IsSelectDrawingMode;
            this.IsDrawRetracementLine = IsSelectDrawingMode;
            this.IsDrawFanLine = IsSelectDrawingMode;
            this.IsDrawCycleLine = IsSelectDrawingMode;
            this.IsDrawArrow = IsSelectDrawingMode;

            switch (drawingTool)
            {
                case FXChart.DrawingTool.HorizontalLine:
                    this.selectedChartDrawing = new FXChartDrawingHorizontalLine(drawingTool, this);
                    this.IsDrawHorizontalLine = IsDrawingMode;                    
                    break;
                case FXChart.DrawingTool.TrendLine:                    
                    this.selectedChartDrawing = new FXChartDrawingTrendLine(drawingTool, this);
                    this.IsDrawTrendLine = IsDrawingMode;                    
                    break;
                case FXChart.DrawingTool.ProjectedTrendLine:
                    this.selectedChartDrawing = new FXChartDrawingProjectedTrend(drawingTool, this);
                    this.IsDrawProjectedTrendLine = IsDrawingMode;
                    break;
                case FXChart.DrawingTool.RetracementLine:
                    this.selectedChartDrawing = new FXChartDrawingRetracement(drawingTool, this);
                    this.IsDrawRetracementLine = IsDrawingMode;
                    break;
                case FXChart.DrawingTool.Arrow:
                    this.selectedChartDrawing = new FXChartDrawingArrow(drawingTool, this);
                    this.IsDrawArrow = IsDrawingMode;                    
                    break;
                case FXChart.DrawingTool.ArcLine:
                    this.selectedChartDrawing = new FXChartDrawingArcLine(drawingTool, this);
                    this.IsDrawArcLine = IsDrawingMode;
                    break;
                // A circle drawing is created, but no IsDraw flag is set for it.
                case FXChart.DrawingTool.CircleLine:
                    this.selectedChartDrawing = new FXChartDrawingCircleLine(drawingTool, this);
                    break;                    
                case FXChart.DrawingTool.ParallelLine:
                    this.selectedChartDrawing = new FXChartDrawingParallelLine(drawingTool, this);
                    this.IsDrawParallelLine = IsDrawingMode;
                    break;
                case FXChart.DrawingTool.CycleLine:
                    this.selectedChartDrawing = new FXChartDrawingCycle(drawingTool, this);
                    this.IsDrawCycleLine = IsDrawingMode;
                    break;
                case FXChart.DrawingTool.FanLine:
                    this.selectedChartDrawing = new FXChartDrawingFanLine(drawingTool, this);
                    this.IsDrawFanLine = IsDrawingMode;
                    break;
                case FXChart.DrawingTool.ProjectedParallelLine:
                    this.selectedChartDrawing = new FXChartDrawingProjectedParallel(drawingTool, this);
                    this.IsDrawProjectedParallelLine = IsDrawingMode;
                    break;
            }
        }

        /// <summary>
        /// Ends drawing mode and notifies listeners, since it passes false for bClearingChartData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndDrawingMode()
        {
            EndDrawingMode(false);
        }

        /// <summary>
        /// Commits or discards selectedChartDrawing, turns drawing mode off on drawLayer and clears
        /// the selection. Listeners are then told about the resulting list unless chart data is
        /// being cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndDrawingMode(bool bClearingChartData)
        {
            if (this.selectedChartDrawing != null)
            {
                // Only a drawing that reports enough data to draw is committed. Anything less is
                // treated as abandoned.
                if (selectedChartDrawing.IsDataReadyToDraw() == true)
                {
                    List<FXChartDrawing> listChartDrawing = null;

                    lock (lockObj)
                    {
                        // thread-safe for List.
                        listChartDrawing = new List<FXChartDrawing>(this.listChartDrawing);
                        // The Contains check keeps a drawing already in the list from getting a
                        // second series and a duplicate entry.
                        if (!listChartDrawing.Contains(this.selectedChartDrawing))
                        {
                            // The series goes to the chart detail whose identifier the drawing
                            // carries, so the line appears in the pane it was drawn on.
                            FXChartDetail tmpFXChartDetail = this.GetChartDetailByIdentifier(this.selectedChartDrawing.ChartIdentifier);
                            tmpFXChartDetail.AddDrawingSeries(this.selectedChartDrawing.DrawingIdentifier, SeriesChartType.Line, selectedChartDrawing);
                            listChartDrawing.Add(this.selectedChartDrawing);
                        }

                        // thread-safe. 
                        this.listChartDrawing = listChartDrawing;
                    }
                }
                else
                {
                    // An incomplete drawing is not stored. Only its preview lines are removed from
                    // drawLayer.
                    this.selectedChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);                                        
                }
            }

            drawLayer.SetDrawingMode(false);            
            // The selection is cleared on both paths, so the next SetDrawingMode always starts
            // with a fresh object.
            this.selectedChartDrawing = null;

            if (this.chartDrawingDidUpdated != null)
            {
                // While chart data is being cleared, listeners are not called. Otherwise they
                // receive the current list, including any drawing just committed.
                if (bClearingChartData == false)
                { 
                    // Invoking a local copy of the delegate means the handler checked for null is
                    // the one that gets called, even if subscribers change in between.
                    ChartDrawingDidUpdatedHandler copyObjectInstance = chartDrawingDidUpdated;
                    copyObjectInstance(this, this.listChartDrawing);
                }
            }
        }
    }
}
