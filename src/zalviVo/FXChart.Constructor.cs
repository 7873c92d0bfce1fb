/*
 * Sets up an FXChart control, a candle chart by default, built on a Windows Forms chart with a
 * draw layer over it. The static constructor fixes the data-point limit once for all charts. The
 * instance constructor fills defaults and creates the components, then wires the chart's paint,
 * view and mouse events. It sends the draw layer's mouse events to the same handlers, and applies
 * theme and chart type last.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Lanvibex;
using zalviVo.Themes;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;
using zalviVo.ChartDetail;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        //=================
        #region Class Data
        //=================        
        #endregion

        //==================
        #region Constructor
        //==================
        static FXChart()
        {
            // Set once for every FXChart instance; each new chart starts by showing this many data
            // points.
            MAX_DATA_SHOWN = 200;
        }

        public FXChart()
        {
            dictChartDetails = new Dictionary<string, FXChartDetail>();
            listChartDrawing = new List<FXChartDrawing>();
            lockObj = new object();

            // Pane heights in percent, and the preset shares (adding up to 1) used when the
            // chart has one to four panes.
            initChartHeight = new float[4];
            diffChartHeight = new double[4];
            initChartHeight1 = new float[] { 1f, 0f, 0f, 0f };
            initChartHeight2 = new float[] { 0.7f, 0.3f, 0f, 0f };
            initChartHeight3 = new float[] { 0.6f, 0.2f, 0.2f, 0f };
            initChartHeight4 = new float[] { 0.55f, 0.15f, 0.15f, 0.15f };
            // Chained assignment sets both chartNO and startPosition to -1.
            chartAdjust.chartNO = chartAdjust.startPosition = -1;

            // Defaults are stored before InitializeComponent, but are pushed to the components
            // only by the three update calls at the end of the constructor.
            defaultFontContent.font = new Font("Arial", 8f, FontStyle.Regular);
            defaultFontContent.font_Style = FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR;
            numberOfDataShown = MAX_DATA_SHOWN;
            Theme = FXChartStyle.StyleTheme.DEFAULT;
            _chartType = FXChartConst.FXChartType.CANDLE;
            // Four Y fields in the High, Low, Open, Close order the charting library expects for
            // candlestick series, matching the CANDLE type set above.
            YFields = "High,Low,Open,Close";
            _IsAutoScrollEnabled = true;

            // chartContainer and drawLayer are touched only after both initialisation calls, so
            // these two calls must stay ahead of the crosshair, legend and event setup.
            InitializeComponent();
            InitializeCustomComponent();

            drawLayer.PrepareCrosshair();
            drawLayer.PrepareLegend();

            chartContainer.Resize += chartContainer_Resize;
            chartContainer.PrePaint += chartContainer_PrePaint;
            chartContainer.PostPaint += chartContainer_PostPaint;
            chartContainer.Customize += chartContainer_Customize;
            chartContainer.AxisViewChanging += chartContainer_AxisViewChanging;
            chartContainer.SelectionRangeChanged += chartContainer_SelectionRangeChanged;
            chartContainer.MouseDown += chartContainer_MouseDown;
            chartContainer.MouseUp += chartContainer_MouseUp;
            chartContainer.MouseClick += chartContainer_MouseClick;
            chartContainer.MouseMove += Chart1_MouseMove;
            chartContainer.MouseLeave += Chart1_MouseLeave;
            chartContainer.MouseEnter += chartContainer_MouseEnter;
            // Mono's Windows Forms does not honour the draw layer's HTTRANSPARENT hit test, so the
            // layer gets the mouse there; it hands it on to the chart below.
            drawLayer.MouseDown += (s, e) => chartContainer_MouseDown(chartContainer, e);
            drawLayer.MouseUp += (s, e) => chartContainer_MouseUp(chartContainer, e);
            drawLayer.MouseClick += (s, e) => chartContainer_MouseClick(chartContainer, e);
            drawLayer.MouseMove += (s, e) => Chart1_MouseMove(chartContainer, e);
            drawLayer.MouseLeave += (s, e) => Chart1_MouseLeave(chartContainer, e);
            drawLayer.MouseEnter += (s, e) => chartContainer_MouseEnter(chartContainer, e);

            // Runs last, after every handler is attached, so the first theme and chart-type pass
            // happens with the control fully wired.
            UpdateThemeImage();
            UpdateColorTheme();
            OnChartTypeUpdated();
        }
        #endregion

        //============
        #region Logs
        //============    
        #endregion

        //=================
        #region Public API
        //=================
        #endregion
        //=================
        #region Protected API
        //=================
        #endregion
        //===============
        #region Internal
        //===============
        #endregion
        //========
        #region Properties
        //========
        #endregion

        //========
        #region Public/Protected Methods
        //========
        //======
        #region Private Methods
        //======
        #endregion
        #endregion
    }
}
