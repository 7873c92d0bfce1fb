/*
 * Declares the state of a Windows Forms chart control. It holds chart details keyed by string, a
 * drawing layer, the latest-price and latest-time labels, up/down/unchanged colours, row-height
 * arrays, and one on/off button per grid, chart-type, zoom and line-drawing tool. Most options are
 * boolean backing fields exposed through properties with private setters, so outside code can read
 * or bind to them while only this class changes them. Nearly every setter raises a
 * property-changed notification. The two paint events store their handlers in the delegate fields
 * chartDidPaint and chartOnPaint.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using zalviVo.Themes;
using zalviVo.ChartDrawing;
using System.ComponentModel;
using zalviVo.Drawing;
using zalviVo.ChartDetail;

namespace zalviVo
{
	public partial class FXChart : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Chart details keyed by string; IsZoomEnabled walks its Values, so this must be assigned
		/// before that property is set.
		/// </summary>
		private Dictionary<string, FXChartDetail> dictChartDetails;
		private FXDrawLayerControl drawLayer;
		private Label lblLatestPrice;
		private Label lblLatestTime;
		private int nLastValidData;
		private Color colorUp;
		private Color colorDown;
		private Color colorUnchange;
		private decimal numLatestBid;
		private decimal numOldBid;
		private int decimalPlace;
		private int flowLayoutPanelHeight;
		/// <summary>
		/// The initial height arrays are float and diffChartHeight is double, so mixing them in
		/// arithmetic needs a conversion.
		/// </summary>
		private float[] initChartHeight;
		private double[] diffChartHeight;
		private float initChartHeightRatio;
		private float[] initChartHeight1;
		private float[] initChartHeight2;
		private float[] initChartHeight3;
		private float[] initChartHeight4;
		/// <summary>
		/// Static, so one value is shared by every FXChart instance; with no initializer it is 0
		/// until something assigns it.
		/// </summary>
		public static int MAX_DATA_SHOWN;
		private int numberOfDataShown;
		/// <summary>
		/// Declared as a plain object, which suits its use as a monitor target, separate from the
		/// control and its lists.
		/// </summary>
		private object lockObj;
		private List<FXChartDrawing> listChartDrawing;
		private bool _isShowChartDrawing;
		private bool _CrossHairEnabled;
		private bool _HorizontalGridEnabled;
		private bool _VerticalGridEnabled;
		private bool _IsLineChart;
		private bool _IsCandleChart;
		private bool _IsOHLCChart;
		private bool _IsOutputShown;
		private bool _IsZoomEnabled;
		private bool _IsZoomResetEnable;
		private bool _IsAutoScrollEnabled;
		private bool _IsHighLowIncludeStripLine;
		private bool _IsSelectMouseDown;
		private bool _IsDropChart;
		private bool _IsDrawingMode;
		private bool _IsSelectDrawingMode;
		private bool _IsDeleteSelectDrawingMode;
		private bool _IsDeleteAllDrawing;
		private bool _IsTurnOffLineTool;
		private bool _IsDrawTrendLine;
		private bool _IsDrawProjectedTrendLine;
		private bool _IsDrawParallelLine;
		private bool _IsDrawProjectedParallelLine;
		private bool _IsDrawHorizontalLine;
		private bool _IsDrawArrow;
		private bool _IsDrawArcLine;
		private bool _IsDrawRetracementLine;
		private bool _IsDrawFanLine;
		private bool _IsDrawCycleLine;
		private bool _isUnchangedQuoteUsePreviousColor;
		/// <summary>
		/// Holds a reference to one entry of a drawing list rather than a copy, so changes made
		/// through it affect that drawing.
		/// </summary>
		private FXChartDrawing selectedChartDrawing;
		private FXChartConst.FXChartType _chartType;
		/// <summary>
		/// A public field with no notification, so changing the theme raises no PropertyChanged
		/// event.
		/// </summary>
		public FXChartStyle.StyleTheme Theme;
		private bool IsShowZoomPlus;
		private chartAdjustInfo chartAdjust;
		private FontContent defaultFontContent;
		private Bitmap ChartImageToPrint;
		private int clickTimes;
		private IContainer components;
		public FXChartOnOffButton btnHorizontalGrid;
		public FXChartOnOffButton btnVerticalGrid;
		public FXChartOnOffButton btnCrossHair;
		public FXChartOnOffButton btnLine;
		public FXChartOnOffButton btnCandle;
		public FXChartOnOffButton btnOHLC;
		private PictureBox coverPictureBox;
		private TableLayoutPanel tableLayoutPanel1;
		private Label lblChartFreeText;
		private System.Windows.Forms.DataVisualization.Charting.Chart chartContainer;
		private TableLayoutPanel tableLayoutPanel2;
		public FXChartOnOffButton btnDeleteSeletedLine;
		public FXChartOnOffButton btnDeleteAllLine;
		public FXChartOnOffButton btnSeleteDrawnLine;
		public FXChartOnOffButton btnTurnOffLineTool;
		public FXChartOnOffButton btnDrawProjectedTrendLine;
		public FXChartOnOffButton btnDrawTrendLine;
		public FXChartOnOffButton btnDrawParallelLine;
		public FXChartOnOffButton btnDrawProjectedParallelLine;
		public FXChartOnOffButton btnDrawHorizontalLine;
		public FXChartOnOffButton btnDrawArcs;
		public FXChartOnOffButton btnDrawRetracementLine;
		public FXChartOnOffButton btnDrawFanLine;
		public FXChartOnOffButton btnZoomOut;
		public FXChartOnOffButton btnZoomIn;
		public FXChartOnOffButton btnDrawCycleLine;
		public FXChartOnOffButton btnZoomOutAll;
		public FXChartOnOffButton btnZoomToTheRight;
		private List<FXChartData> dataSource;
		private int productCode;
		private string xField;
		private string yFields;
		private bool stateFlag;

		/// <summary>
		/// Unlike most flags here, the setter is public and raises OnShowPropertyChanged instead of
		/// OnPropertyChanged with a name. It notifies on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		public bool IsShowChartDrawing
		{
			get { return _isShowChartDrawing; }
			set
			{
				_isShowChartDrawing = value;
				OnShowPropertyChanged();
			}
		}

		/// <summary>
		/// With no equality check, each of these setters raises OnPropertyChanged on every
		/// assignment, including one that repeats the current value. Each name string must match
		/// its property name exactly, or bound listeners will not react.
		/// </summary>
		public bool CrossHairEnabled { get { return _CrossHairEnabled; } private set { _CrossHairEnabled = value; OnPropertyChanged("CrossHairEnabled"); } }
		public bool HorizontalGridEnabled { get { return _HorizontalGridEnabled; } private set { _HorizontalGridEnabled = value; OnPropertyChanged("HorizontalGridEnabled");	} }
		public bool VerticalGridEnabled { get { return _VerticalGridEnabled; } private set { _VerticalGridEnabled = value; OnPropertyChanged("VerticalGridEnabled");	} }
		public bool IsLineChart { get { return _IsLineChart; } private set { _IsLineChart = value; OnPropertyChanged("IsLineChart"); } }
		public bool IsCandleChart { get { return _IsCandleChart; } private set { _IsCandleChart = value; OnPropertyChanged("IsCandleChart"); } }
		public bool IsOHLCChart { get { return _IsOHLCChart; } private set { _IsOHLCChart = value; OnPropertyChanged("IsOHLCChart"); } }
		public bool IsOutputShown { get { return _IsOutputShown; } private set { _IsOutputShown = value; OnPropertyChanged("IsOutputShown");	} }
		/// <summary>
		/// Before notifying, the setter copies the value to ZoomEnabled on each chart detail whose
		/// ChartArea is not null; details without a chart area are skipped. For example, with three
		/// details of which one has a null ChartArea, only two receive the new value.
		/// </summary>
		public bool IsZoomEnabled { get { return _IsZoomEnabled; } private set { _IsZoomEnabled = value; foreach (FXChartDetail chartDetail in dictChartDetails.Values) { if (chartDetail.ChartArea != null) { chartDetail.ZoomEnabled = value; } } OnPropertyChanged("IsZoomEnabled"); } }
		public bool IsZoomResetEnable { get { return _IsZoomResetEnable; } private set { _IsZoomResetEnable = value; OnPropertyChanged("IsZoomResetEnable"); } }
		public bool IsAutoScrollEnabled { get { return _IsAutoScrollEnabled; } private set { _IsAutoScrollEnabled = value; OnPropertyChanged("IsAutoScrollEnabled");} }
		public bool IsHighLowIncludeStripLine { get { return _IsHighLowIncludeStripLine; } private set { _IsHighLowIncludeStripLine = value; OnPropertyChanged("IsHighLowIncludeStripLine"); } }
		/// <summary>
		/// This setter and IsDropChart's raise no notification, so bindings on them will not
		/// refresh.
		/// </summary>
		public bool IsSelectMouseDown { get { return _IsSelectMouseDown; } private set { _IsSelectMouseDown = value; } }
		public bool IsDropChart { get { return _IsDropChart; } private set { _IsDropChart = value; } }
		public bool IsDrawingMode { get { return _IsDrawingMode; } private set { _IsDrawingMode = value; OnPropertyChanged("IsDrawingMode"); } }
		public bool IsSelectDrawingMode { get { return _IsSelectDrawingMode; } private set { _IsSelectDrawingMode = value; OnPropertyChanged("IsSelectDrawingMode"); } }
		public bool IsDeleteSelectDrawingMode { get { return _IsDeleteSelectDrawingMode; } private set { _IsDeleteSelectDrawingMode = value; OnPropertyChanged("IsDeleteSelectDrawingMode"); } }
		public bool IsDeleteAllDrawing { get { return _IsDeleteAllDrawing; } private set { _IsDeleteAllDrawing = value; OnPropertyChanged("IsDeleteAllDrawing"); } }
		public bool IsTurnOffLineTool { get { return _IsTurnOffLineTool; } private set { _IsTurnOffLineTool = value; OnPropertyChanged("IsTurnOffLineTool"); } }
		public bool IsDrawTrendLine { get { return _IsDrawTrendLine; } private set { _IsDrawTrendLine = value; OnPropertyChanged("IsDrawTrendLine"); } }
		public bool IsDrawProjectedTrendLine { get { return _IsDrawProjectedTrendLine; } private set { _IsDrawProjectedTrendLine = value; OnPropertyChanged("IsDrawProjectedTrendLine"); } }
		public bool IsDrawParallelLine { get { return _IsDrawParallelLine; } private set { _IsDrawParallelLine = value; OnPropertyChanged("IsDrawParallelLine"); } }
		public bool IsDrawProjectedParallelLine { get { return _IsDrawProjectedParallelLine; } private set { _IsDrawProjectedParallelLine = value; OnPropertyChanged("IsDrawProjectedParallelLine"); } }
		public bool IsDrawHorizontalLine { get { return _IsDrawHorizontalLine; } private set { _IsDrawHorizontalLine = value; OnPropertyChanged("IsDrawHorizontalLine"); } }
		public bool IsDrawArrow { get { return _IsDrawArrow; } private set { _IsDrawArrow = value; OnPropertyChanged("IsDrawArrow"); } }
		public bool IsDrawArcLine { get { return _IsDrawArcLine; } private set { _IsDrawArcLine = value; OnPropertyChanged("IsDrawArcLine"); } }
		public bool IsDrawRetracementLine { get { return _IsDrawRetracementLine; } private set { _IsDrawRetracementLine = value; OnPropertyChanged("IsDrawRetracementLine"); } }
		public bool IsDrawFanLine { get { return _IsDrawFanLine; } private set { _IsDrawFanLine = value; OnPropertyChanged("IsDrawFanLine"); } }
		public bool IsDrawCycleLine { get { return _IsDrawCycleLine; } private set { _IsDrawCycleLine = value; OnPropertyChanged("IsDrawCycleLine"); } }
		/// <summary>
		/// Publicly settable and raises no notification, unlike the private-set flags around it.
		/// </summary>
		public bool IsUnchangedQuoteUsePreviousColor { get { return _isUnchangedQuoteUsePreviousColor; } set { _isUnchangedQuoteUsePreviousColor = value;} }
		/// <summary>
		/// Returns the stored list reference itself, so callers can add or remove items without
		/// going through this class.
		/// </summary>
		public List<FXChartData> DataSource { get { return dataSource;} private set { dataSource = value; } }
		/// <summary>
		/// Changing the chart type raises a "ChartType" notification; the IsLineChart,
		/// IsCandleChart and IsOHLCChart flags are separate fields and are not updated by this
		/// setter.
		/// </summary>
		public FXChartConst.FXChartType ChartType { get { return _chartType; } private set { _chartType = value; OnPropertyChanged("ChartType"); } }
		/// <summary>
		/// ProductCode, XField and YFields are private-set plain wrappers with no notification.
		/// </summary>
		public int ProductCode { get { return productCode; } private set { productCode = value; } }
		public string XField { get { return xField;  } private set { xField = value; } }
		public string YFields { get { return yFields;  } private set { yFields = value;  } }

		/// <summary>
		/// Custom accessors add and remove handlers on the chartDidPaint delegate field, so
		/// subscribers are invoked only when this class raises that field.
		/// </summary>
		public event ChartDidPaintHandler ChartDidPaint { add { chartDidPaint += value; } remove { chartDidPaint -= value; } }
		/// <summary>
		/// Handlers are stored on the chartOnPaint field in the same way as ChartDidPaint, and this
		/// event is kept separate from it.
		/// </summary>
		public event ChartOnPaintHandler ChartOnPaint { add { chartOnPaint += value; } remove { chartOnPaint -= value; } }
	}
}
