using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.ComponentModel;

namespace zalviVo
{
    /// <summary>
    /// FXChart class. Used to create a new chart with chart drawing capabilities.
    /// </summary>
    public partial class FXChart : System.Windows.Forms.UserControl, INotifyPropertyChanged
    {
        #region Public Functions
        /// <summary>
        /// Sets the chart into a selecting drawing mode, thereby indicating the user intends to be able to select any existing drawing.
        /// </summary>
        public void SetSelectDrawingMode()
        {
            UpdateZoomEnabled(false);

            // UpdateZoomEnabled(false) is expected to clear IsZoomEnabled; the zoom buttons are
            // then shown in their on state.
            if (!IsZoomEnabled)
            {
                btnZoomToTheRight.Selected = true;
                btnZoomIn.Selected = true;
            }

            IsDrawingMode = false;
            IsSelectDrawingMode = true;
            // Every draw-type flag is the inverse of select mode, so none stays on while the user
            // is selecting.
            bool drawingFlag = !IsSelectDrawingMode;
            IsDrawTrendLine = drawingFlag;
            IsDrawProjectedTrendLine = drawingFlag;
            IsDrawRetracementLine = drawingFlag;
            IsDrawProjectedParallelLine = drawingFlag;
            IsDrawHorizontalLine = drawingFlag;
            IsDrawArcLine = drawingFlag;
            IsDrawCycleLine = drawingFlag;
            IsDrawFanLine = drawingFlag;
            IsDrawArrow = drawingFlag;
            IsDrawParallelLine = drawingFlag;
        }

        /// <summary>
        /// Ends all select and/or drawing modes.
        /// </summary>
        public void EndSelectDrawingMode()
        {
            EndSelectDrawingMode(false);
        }

        /// <summary>
        /// Ends all select and/or drawing modes.
        /// </summary>
        /// <param name="bClearingChartData">Flag indicating whether or not we are currently clearing our chart data behind the chart.</param>
        public void EndSelectDrawingMode(bool bClearingChartData)
        {
            EndDrawingMode(bClearingChartData);
            IsSelectDrawingMode = false;
            IsDrawingMode = false;

            // Need to redraw our drawings to pick up whether we are selected or not.
            List<FXChartDrawing> tmp = listChartDrawing;
            foreach (FXChartDrawing drawing in tmp)
            {
                // Point(-1, -1) is passed as the point for ending edit mode on every drawing.
                EndDrawingEditMode(drawing, new Point(-1, -1));
                UpdateLineDrawing(drawing);
            }
            // Cleared after the loop so no drawing stays marked as selected once the modes end.
            selectedChartDrawing = null;

            // IsSelectDrawingMode was just set false, so this turns every draw-type flag off.
            bool drawingFlag = IsSelectDrawingMode;
            IsDrawTrendLine = drawingFlag;
            IsDrawProjectedTrendLine = drawingFlag;
            IsDrawRetracementLine = drawingFlag;
            IsDrawProjectedParallelLine = drawingFlag;
            IsDrawHorizontalLine = drawingFlag;
            IsDrawArcLine = drawingFlag;
            IsDrawCycleLine = drawingFlag;
            IsDrawFanLine = drawingFlag;
            IsDrawArrow = drawingFlag;
            IsDrawParallelLine = drawingFlag;

            // Focus goes back to the draw layer so it receives the next mouse and key input.
            drawLayer.Focus();
        }

        /// <summary>
        /// Retrieves all of our drawing details.
        /// </summary>
        /// <returns>Generic list of all drawings.</returns>
        public List<FXChartDrawing> AllDrawingDetails()
        {
            // Returns the live list, not a copy; it is replaced wholesale on each removal.
            return listChartDrawing;
        }

        /// <summary>
        /// Sets the drawing details.
        /// </summary>
        /// <param name="drawingList">Generic list of all chart drawings.</param>
        public void SetDrawingDetails(List<FXChartDrawing> drawingList)
        {
            foreach (FXChartDrawing drawing in drawingList)
            {
                // Drawings without an owner are bound to this chart; ones already tied to another
                // chart keep their owner.
                if (drawing.Chart == null)
                {
                    drawing.Chart = this;
                }
            }

            // The caller's list is stored as is, not copied, so later changes the caller makes to
            // it show up here.
            lock (lockObj) { listChartDrawing = drawingList; }
        }
        /// <summary>
        /// Remove drawing details from drawing list.
        /// </summary>
        /// <param name="drawing">zalviVo drawing to be removed</param>
        public void RemoveDrawingDetails(FXChartDrawing drawing)
        {
            // Visual teardown on the draw layer comes before the list update, so the drawing is
            // off screen even if later steps find no matching chart detail.
            drawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
            drawing.RemoveHotSpotOnDrawLayer(drawLayer);
            drawing.RemoveDescription(drawLayer);

            lock (lockObj)
            {
                // Copy-on-write: a new list replaces the shared one, so loops that captured the
                // old reference (e.g. RemoveAllDrawingDetails) keep iterating an unchanged list
                // and never hit a modified-collection exception.
                List<FXChartDrawing> list = new List<FXChartDrawing>(listChartDrawing);
                list.Remove(drawing);
                listChartDrawing = list;
            }

            // Only removes the series when a chart detail exists for the drawing's
            // ChartIdentifier; a drawing whose chart is gone is still dropped from the list.
            RemoveDrawingFromChart((drawing.ChartIdentifier), (drawing.DrawingIdentifier));
        }

        /// <summary>
        /// Removes selected drawing.
        /// </summary>
        public void RemoveDrawingSeleted()
        {
            if (selectedChartDrawing != null)
            {
                RemoveDrawingDetails(selectedChartDrawing);
                selectedChartDrawing = null;
                drawLayer.Focus();
            }

            // Ending and re-entering select mode redraws the remaining drawings unselected and
            // leaves the user able to pick another drawing, even when nothing was selected.
            EndSelectDrawingMode();
            SetSelectDrawingMode();
        }

        /// <summary>
        /// Removes all of our drawing details.
        /// </summary>
        /// <returns>Count of drawings that were removed.</returns>
        public int RemoveAllDrawingDetails()
        {
            return RemoveAllDrawingDetails(false);
        }

        /// <summary>
        /// Removes all of our drawing details.
        /// </summary>
        /// <param name="bClearingChartData">Flag indicating whether or not we are currently clearing our chart data behind the chart.</param>
        /// <returns>Count of drawings that were removed.</returns>
        public int RemoveAllDrawingDetails(bool bClearingChartData)
        {
            EndDrawingMode(bClearingChartData);

            int count = 0;

            // This holds the list as it was before any removal; each RemoveDrawingDetails call
            // swaps in a new list, so this loop still visits every original drawing once and count
            // equals the starting number of drawings.
            List<FXChartDrawing> tmp = listChartDrawing;

            foreach (FXChartDrawing drawing in tmp)
            {
                RemoveDrawingDetails(drawing);
                count++;
            }

            drawLayer.Focus();
            // Runs after all removals, so the redraw loop inside it finds an empty list.
            EndSelectDrawingMode(bClearingChartData);

            return count;
        }

        /// <summary>
        /// Updates a drawing.  This is intended for a single chart with multiple drawings on it being updated.
        /// </summary>
        /// <param name="chartIdentifier">Identifier for your chart to be updated with any existing drawings.</param>
        public void UpdateDrawing(string chartIdentifier)
        {
            List<FXChartDrawing> tmp = listChartDrawing;

            foreach (FXChartDrawing drawing in tmp)
            {
                if (drawing.ChartIdentifier.Equals(chartIdentifier))
                {
                    // A drawing being edited is skipped so a chart refresh does not overwrite the
                    // in-progress edit.
                    if (drawing.IsEditing) { continue; }
                    FXChartDetail detail = GetChartDetailByIdentifier(chartIdentifier);
                    // No detail for this identifier means there is no chart to draw on; the
                    // drawing stays in the list untouched.
                    if (detail == null) { continue; }
                    detail.AddDrawingSeries(drawing.DrawingIdentifier, SeriesChartType.Line, drawing);
                }
            }
        }

        /// <summary>
        /// Updates all existing drawings to their identifier name after a save was done.
        /// </summary>
        /// <param name="oldIdentifier">Old identifier name to find all drawings by.</param>
        /// <param name="newIdentifier">New identifier to update all existing drawings to.</param>
        private void UpdateDrawingChartIdentifier(string oldIdentifier, string newIdentifier)
        {
            List<FXChartDrawing> tmp = listChartDrawing;

            foreach (FXChartDrawing drawing in tmp)
            {
                // Equal identifiers are skipped, so renaming to the same name changes nothing.
                if (drawing.ChartIdentifier.Equals(oldIdentifier) && oldIdentifier != newIdentifier)
                {
                    drawing.UpdateChartIdentifier(newIdentifier);
                }
            }
        }

        /// <summary>
        /// Removes all our drawing visually and from our chart object.
        /// </summary>
        public void RemoveAllDrawingFromChart()
        {
            List<FXChartDrawing> tmp = listChartDrawing;
            foreach (FXChartDrawing drawing in tmp)
            {
                RemoveDrawingFromChart(drawing.ChartIdentifier, drawing.DrawingIdentifier);
            }
        }

        /// <summary>
        /// Removes a drawing visually and from our chart object.
        /// </summary>
        /// <param name="chartIdentifier">Identifier of chart to remove drawing from.</param>
        /// <param name="drawingIdentifier">Identifier of drawing to remove.</param>
        public void RemoveDrawingFromChart(string chartIdentifier, string drawingIdentifier)
        {
            FXChartDetail currentDetail = GetChartDetailByIdentifier(chartIdentifier);
            if (currentDetail != null)
            {
                currentDetail.RemoveDrawingSeries(drawingIdentifier, false);
            }
        }
        #endregion
    }
}
