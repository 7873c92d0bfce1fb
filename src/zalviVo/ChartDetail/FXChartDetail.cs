/*
 * Manages one chart area inside a WinForms Chart: it builds and styles a ChartArea, keeps the
 * area's series keyed by data identifier, and tracks legend sources and drawings for that area.
 * The constructor creates the area and applies axis, cursor and grid defaults. Property setters
 * push flags straight onto the axes and cursors. The update methods swap the main series when the
 * chart type changes, bind data to it, and recolour series by key. UpdateChartType reads
 * mainSeries without a null check, so a main series must already be in place before it is called.
 */
using zalviVo.Themes;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using static zalviVo.FXChartConst;
using zalviVo.ChartDrawing;
using zalviVo.ChartSeries;
using zalviVo.Data;
using zalviVo.Drawing;
using static zalviVo.Themes.FXChartStyle;

namespace zalviVo.ChartDetail
{
    public partial class FXChartDetail
    {
        #region - Display Fields -
        /// <summary>
        /// Series keyed by data identifier; UpdateChartColor looks series up here, and
        /// UpdateChartType overwrites the entry stored under mainDataIdentifier.
        /// </summary>
        protected Dictionary<string, FXSeries> dictSeries;
        /// <summary>
        /// Filled and emptied through AddLegendSource and RemoveLegendSource when the main series
        /// is replaced.
        /// </summary>
        protected List<IFXChartLegend> listLegendSource;
        protected Dictionary<string, FXChartDrawing> dictDrawing;
        protected string mainDataFormat;

        public string mainDataIdentifier
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] protected set;
        } // main data type

        public string chartIdentifier
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] protected set;
        } // chart identifier

        protected FXSeries mainSeries
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        } // main series

        protected FXChart chart
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        } // parent chart

        public bool IsMainChartArea
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        } // mainchartarea or not

        public ChartArea ChartArea
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }

        public Chart ChartContainer
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }// container chart object

        /// <summary>
        /// Horizontal grid lines come from the Y axis major grid, so this flag drives AxisY rather
        /// than AxisX.
        /// </summary>
        public bool HorizontalGridEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _HorizontalGridEnabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _HorizontalGridEnabled = value;
                // Relies on ChartArea, which the constructor creates, so the setter only works on
                // a constructed instance.
                ChartArea.AxisY.MajorGrid.Enabled = value;
            }
        }

        /// <summary>
        /// Vertical grid lines are the X axis major grid.
        /// </summary>
        public bool VerticalGridEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _VerticalGridEnabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _VerticalGridEnabled = value;
                ChartArea.AxisX.MajorGrid.Enabled = value;
            }
        }

        /// <summary>
        /// Only stores the flag; nothing in this setter touches the chart.
        /// </summary>
        public bool HighLowIncludeStripLineEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _HighLowIncludeStripLineEnabled; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { _HighLowIncludeStripLineEnabled = value; }
        }

        public bool ZoomEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _ZoomEnabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ZoomEnabled = value;
                // Turns X-axis zooming and both user cursors on or off together; Y-axis zooming
                // stays off as the constructor set it.
                ChartArea.AxisX.ScaleView.Zoomable = ZoomEnabled;
                ChartArea.CursorY.IsUserEnabled = ZoomEnabled;
                ChartArea.CursorX.IsUserEnabled = ZoomEnabled;
            }
        }

        private bool _HorizontalGridEnabled;
        private bool _VerticalGridEnabled;
        private bool _HighLowIncludeStripLineEnabled;
        private bool _ZoomEnabled;

        public Point PlotMaxXY
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }

        public Point PlotMinXY
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }

        public int ValueCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }
        #endregion

        private FXDrawLayerControl LegendLayer;

        private StyleTheme Theme;

        private double numMinCustomYAxis;
        private double numMaxCustomYAxis;

        private Color specificStripLineColor;
        private ChartDashStyle specificStripLineStyle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXChartDetail(Chart chartContainer, bool isMainChartArea, string chartName, FXChart chart, FXDrawLayerControl legendLayer,
            StyleTheme theme)
        {
            // 미리 초기화
            listLegendSource = new List<IFXChartLegend>();
            dictDrawing = new Dictionary<string, FXChartDrawing>();

            // The range starts inverted (min at double.MaxValue, max at double.MinValue), so any
            // real value compared with these with a min or max takes their place.
            numMinCustomYAxis = double.MaxValue;
            numMaxCustomYAxis = double.MinValue;

            this.chart = chart;
            chartIdentifier = chartName;

            ChartContainer = chartContainer;
            ChartArea = new ChartArea();
            dictSeries = new Dictionary<string, FXSeries>();

            IsMainChartArea = isMainChartArea;

            ChartArea.Name = chartName;
            // The Y cursor follows the secondary axis and snaps in steps of 0.0001.
            ChartArea.CursorY.AxisType = AxisType.Secondary;
            ChartArea.CursorY.Interval = 0.0001;
            ChartArea.CursorY.IsUserEnabled = true;
            ChartArea.CursorX.IsUserEnabled = true;

            ChartArea.AxisX.IsLabelAutoFit = true;
            ChartArea.AxisX.LabelAutoFitStyle = LabelAutoFitStyles.IncreaseFont | LabelAutoFitStyles.DecreaseFont;
            ChartArea.AxisX.MinorTickMark.Enabled = true;
            ChartArea.AxisX.MajorGrid.LineColor = Color.White;
            ChartArea.AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
            ChartArea.AxisX.MajorTickMark.TickMarkStyle = TickMarkStyle.AcrossAxis;
            ChartArea.AxisX.ScrollBar.Enabled = false;
            ChartArea.AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.SmallScroll;

            ChartArea.AxisY.IsLabelAutoFit = true;
            ChartArea.AxisY.LabelAutoFitStyle = LabelAutoFitStyles.DecreaseFont;
            ChartArea.AxisY.LabelAutoFitMinFontSize = 10;
            ChartArea.AxisY.LabelAutoFitMaxFontSize = 10;
            ChartArea.AxisY.MinorTickMark.Enabled = true;
            ChartArea.AxisY.MajorGrid.LineColor = Color.White;
            ChartArea.AxisY.Maximum = double.MaxValue;
            ChartArea.AxisY.Minimum = double.MinValue;
            ChartArea.AxisY.MajorTickMark.TickMarkStyle = TickMarkStyle.AcrossAxis;
            // The Y scale includes zero.
            ChartArea.AxisY.IsStartedFromZero = true;

            // Only the X axis can be zoomed by default; ZoomEnabled later toggles this same
            // setting.
            ChartArea.AxisX.ScaleView.Zoomable = true;
            ChartArea.AxisY.ScaleView.Zoomable = false;
            ChartArea.AxisY.ScrollBar.IsPositionedInside = false;

            LegendLayer = legendLayer;

            // The strip-line colour below reads Theme, so it is taken after this call.
            UpdateColorTheme(theme);

            specificStripLineColor = FXChartStyle.ColorForKey(Theme, "FgColor");
        }

        #region - Update Methods -
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateChartIdentifier(string identifier)
        {
            // Only the stored identifier is guarded; ChartArea.Name is overwritten on every call,
            // even when the identifier is unchanged.
            if (chartIdentifier != identifier)
            {
                chartIdentifier = identifier;
            }

            ChartArea.Name = identifier;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateChartType(FXChartConst.FXChartType chartType, bool shouldAddNewSeries)
        {
            // Stays null for any type not listed below, and the method then returns with the
            // current series left untouched.
            FXSeries newSeries = null;

            switch (chartType)
            {
                case FXChartConst.FXChartType.RANGE:
                    newSeries = new FXRangeSeries();
                    break;

                // CANDLE and OHLC share one series class, and the five plain types share FXSeries;
                // the exact type reaches the new series only through the UpdateChartType call at
                // the end.
                case FXChartConst.FXChartType.CANDLE:
                case FXChartConst.FXChartType.OHLC:
                    newSeries = new FXCandleSeries();
                    break;

                case FXChartConst.FXChartType.LINE:
                case FXChartConst.FXChartType.BAR:
                case FXChartConst.FXChartType.DOT:
                case FXChartConst.FXChartType.AREA:
                case FXChartConst.FXChartType.COLUMN:
                    newSeries = new FXSeries();
                    break;

                default:
                    break;
            }

            if (newSeries == null)
            {
                return;
            }

            // remove old series from chart and legend, add new one
            mainSeries.CopySeriesSettingTo(newSeries);
            mainSeries.RemoveSeries(mainDataIdentifier, ChartContainer);
            LegendLayer.RemoveLegend(this, mainDataIdentifier);
            RemoveLegendSource(mainSeries);

            // With false, the old series is gone from the container and the legend, but mainSeries
            // and dictSeries still refer to it.
            if (shouldAddNewSeries == false)
            {
                return;
            }

            // Keeps the dictionary entry and mainSeries pointing at the same object.
            dictSeries[mainDataIdentifier] = newSeries;
            mainSeries = newSeries;

            AddLegendSource((IFXChartLegend)newSeries, newSeries.SeriesColor);

            // The new series is added to the container before its chart type is applied.
            ChartContainer.Series.Add(newSeries.Series);

            mainSeries.UpdateChartType(chartType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultMainSeriesColor()
        {
            if (mainSeries != null)
            {
                // Passes Color.Empty instead of a concrete colour, so UpdateSeriesColor decides
                // the colour together with the theme.
                mainSeries.UpdateSeriesColor(Color.Empty, Theme);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDataBindXY(IEnumerable xValue, string xField, IEnumerable yValue, string yFields)
        {
            // Does nothing when there is no main series.
            if (mainSeries != null)
            {
                mainSeries.UpdateDataBindXY(xValue, xField, yValue, yFields);

                // The number of comma-separated Y field names sets the Y values per point, for
                // example "High,Low,Open,Close" gives 4. A null yFields throws here, after the
                // binding call has already run.
                string[] fieldArr = yFields.Split(',');
                int num = fieldArr.Count();
                mainSeries.Series.YValuesPerPoint = num;

                // Max and min are recomputed from the newly bound data before the area is
                // refreshed through UpdateSeries.
                mainSeries.UpdateSeriesMaxMin();
                UpdateSeries();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateChartColor(string identifier, Color color)
        {
            // An unknown identifier raises KeyNotFoundException, and the empty catch swallows it,
            // as it does any exception from UpdateSeriesColor, so the call then has no effect.
            try
            {
                FXSeries series = dictSeries[identifier];

                series.UpdateSeriesColor(color, Theme);
            }
            catch
            {
            }
        }
        #endregion
    }
}
