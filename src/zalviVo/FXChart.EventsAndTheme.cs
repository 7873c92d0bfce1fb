/*
 * Exposes the chart's events and applies a colour theme to the chart and the parts it holds. Each
 * event uses custom add and remove accessors that forward to a private delegate field, so code
 * inside the class can raise it through that field. SetColorTheme records the theme and the
 * up-colour choice, then refreshes the theme image and pushes the theme's colours to the
 * container, draw layer, detail panels and drawings.
 */
namespace zalviVo
{
    using zalviVo.Themes;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms.DataVisualization.Charting;
    using System.Windows.Forms;
    using zalviVo.Drawing;
    using zalviVo.ChartDetail;
    using zalviVo.ChartDrawing;

    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Subscribers are stored in the private seriesDidDelete field, which the class invokes to
        /// raise the event.
        /// </summary>
        public event SeriesDidDeleteHandler SeriesDidDelete
        {
            add { seriesDidDelete += value; }
            remove { seriesDidDelete -= value; }
        }

        [Category("Action")]
        [Description("Fires when MouseRightDown")]
        public event ChartClickedHandler ChartDidClick
        {
            add { chartDidClick += value; }
            remove { chartDidClick -= value; }
        }

        [Category("Action")]
        [Description("Fires when ChartTypeDidChanged")]
        public event ChartTypeChangedHandler ChartTypeDidChanged
        {
            add { chartTypeDidChanged += value; }
            remove { chartTypeDidChanged -= value; }
        }

        [Category("Action")]
        [Description("Fires when ChartHeightDidChanged")]
        public event ChartHeightDidChangedHandler ChartHeightDidChanged
        {
            add { chartHeightDidChanged += value; }
            remove { chartHeightDidChanged -= value; }
        }

        [Category("Action")]
        [Description("Fires when ChartDrawingDidUpdated")]
        public event ChartDrawingDidUpdatedHandler ChartDrawingDidUpdated
        {
            add { chartDrawingDidUpdated += value; }
            remove { chartDrawingDidUpdated -= value; }
        }

        [Category("Action")]
        [Description("Fires when ChartDrawHorizontalLineDidClick")]
        public event ChartDrawHorizontalLineClickedHandler chartDrawHorizontalLineDidClick
        {
            add { _chartDrawHorizontalLineDidClick += value; }
            remove { _chartDrawHorizontalLineDidClick -= value; }
        }

        /// <summary>
        /// Readable from outside, but only code inside the class can change it.
        /// </summary>
        public bool IsTick
        {
            get { return isTick; }
            private set { isTick = value; }
        }
        /// <summary>
        /// Each call creates a new ToolTip component and attaches the text to the given button.
        /// </summary>
        public void SetToolTip(System.Windows.Forms.Button btn, string tooltips)
        {
            var b = new System.Windows.Forms.ToolTip();
            b.SetToolTip(btn, tooltips);
        }

        public void SetColorTheme(FXChartStyle.StyleTheme theme, bool isGreenUp)
        {
            // Both values are stored before the two updates run, so those updates read the new
            // theme; IsGreenUp is set on the FXChartStyle type, not on this instance.
            Theme = theme;
            FXChartStyle.IsGreenUp = isGreenUp;
            UpdateThemeImage();
            UpdateColorTheme();
        }

        public void UpdateColorTheme()
        {
            // With no theme set, the call changes nothing, and each part below is skipped when it
            // is null.
            if (Theme != null)
            {
                // The "BgColor" entry colours both the container and the control itself so their
                // backgrounds match.
                var color = FXChartStyle.ColorForKey(Theme, "BgColor");
                if (chartContainer != null)
                {
                    chartContainer.BackColor = color;
                }
                this.BackColor = color;
                if (drawLayer != null)
                {
                    drawLayer.UpdateColorTheme(Theme);
                }
                if (dictChartDetails != null)
                {
                    // Only the dictionary's values are themed; its keys are not used here.
                    foreach (FXChartDetail d in dictChartDetails.Values)
                    {
                        d.UpdateColorTheme(Theme);
                    }
                }
                if (listChartDrawing != null)
                {
                    color = FXChartStyle.ColorForKey(Theme, "FgColor");
                    foreach (FXChartDrawing d in listChartDrawing)
                    {
                        d.UpdateColorTheme(Theme);
                    }
                }
            }
            return;
        }
    }
}
