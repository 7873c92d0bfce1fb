// Stand-in for MS Chart (System.Windows.Forms.DataVisualization.Charting): chart areas, axes,
// series, points, strip lines and labels, with the value-to-pixel mapping the project relies on.
// Own code written from the project's callers; only the members they use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class ChartElement
    {
        public object Tag { get; set; }
    }

    public class ChartNamedElement : ChartElement
    {
        public virtual string Name { get; set; }
    }

    /// <summary>A collection whose items can also be found by name.</summary>
    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        internal Chart Owner;

        public T this[string name]
        {
            get
            {
                T item = FindByName(name);
                if (item == null)
                    throw new ArgumentException("No element named " + name);
                return item;
            }
        }

        public T FindByName(string name)
        {
            return this.FirstOrDefault(x => x.Name == name);
        }

        public int IndexOf(string name)
        {
            T item = FindByName(name);
            return item == null ? -1 : IndexOf(item);
        }

        /// <summary>
        /// Empty in this stub, so each change still repaints at once. MS Chart holds back repaints
        /// until ResumeUpdates.
        /// </summary>
        public void SuspendUpdates() { }

        public void ResumeUpdates()
        {
            Owner?.Changed();
        }

        protected override void InsertItem(int index, T item)
        {
            Attach(item);
            base.InsertItem(index, item);
            Owner?.Changed();
        }

        protected override void SetItem(int index, T item)
        {
            Attach(item);
            base.SetItem(index, item);
            Owner?.Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Owner?.Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Owner?.Changed();
        }

        protected virtual void Attach(T item) { }
    }

    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea>
    {
        public ChartArea Add(string name)
        {
            ChartArea area = new ChartArea(name);
            Add(area);
            return area;
        }

        protected override void Attach(ChartArea item)
        {
            item.Chart = Owner;
        }
    }

    public class SeriesCollection : ChartNamedElementCollection<Series>
    {
        public Series Add(string name)
        {
            Series series = new Series(name);
            Add(series);
            return series;
        }

        protected override void Attach(Series item)
        {
            item.Chart = Owner;
        }
    }

    public class LegendCollection : ChartNamedElementCollection<Legend> { }

    public class TitleCollection : ChartNamedElementCollection<Title> { }

    public class Legend : ChartNamedElement
    {
        public Legend() { }
        public Legend(string name) { Name = name; }
        public bool Enabled { get; set; } = true;
        public Docking Docking { get; set; } = Docking.Right;
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public bool IsDockedInsideChartArea { get; set; } = true;
        public string DockedToChartArea { get; set; } = "NotSet";
    }

    public class Title : ChartNamedElement
    {
        public Title() { }
        public Title(string text) { Text = text; }
        public string Text { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Docking Docking { get; set; }
    }

    /// <summary>A position in percent of the parent (0 to 100); Auto until it is set.</summary>
    public class ElementPosition
    {
        private float x, y, width, height;

        public ElementPosition() { Auto = true; }

        public ElementPosition(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public bool Auto { get; set; }
        public float X { get { return x; } set { x = value; Auto = false; } }
        public float Y { get { return y; } set { y = value; Auto = false; } }
        public float Width { get { return width; } set { width = value; Auto = false; } }
        public float Height { get { return height; } set { height = value; Auto = false; } }
        public float Right { get { return x + width; } }
        public float Bottom { get { return y + height; } }

        internal RectangleF Of(RectangleF parent)
        {
            return new RectangleF(parent.X + parent.Width * x / 100f, parent.Y + parent.Height * y / 100f,
                parent.Width * width / 100f, parent.Height * height / 100f);
        }
    }

    public class LabelStyle
    {
        public bool Enabled { get; set; } = true;
        public string Format { get; set; } = "";
        public Color ForeColor { get; set; } = Color.Black;
        public Font Font { get; set; } = new Font("Microsoft Sans Serif", 8f);
        public double Interval { get; set; } = double.NaN;
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public int Angle { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public Color LineColor { get; set; } = Color.Black;
        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
        public int LineWidth { get; set; } = 1;
        public double Interval { get; set; } = double.NaN;
    }

    public class TickMark : Grid
    {
        public float Size { get; set; } = 1f;
        public TickMarkStyle TickMarkStyle { get; set; } = TickMarkStyle.OutsideArea;
    }

    public class AxisScrollBar
    {
        public bool Enabled { get; set; } = true;
        public bool IsPositionedInside { get; set; } = true;
        public double Size { get; set; } = 14;
        public ScrollBarButtonStyles ButtonStyle { get; set; } = ScrollBarButtonStyles.All;
        public Color BackColor { get; set; }
        public Color ButtonColor { get; set; }
        public Color LineColor { get; set; }
    }

    /// <summary>
    /// The visible range of an axis. While not zoomed, Position and Size are NaN and the view is
    /// the axis' whole range.
    /// </summary>
    public class AxisScaleView
    {
        internal Axis Axis;

        public double Position { get; set; } = double.NaN;
        public double Size { get; set; } = double.NaN;
        public bool Zoomable { get; set; } = true;
        public double SmallScrollMinSize { get; set; } = 1;
        public DateTimeIntervalType SmallScrollMinSizeType { get; set; }
        public DateTimeIntervalType SmallScrollSizeType { get; set; }
        public double SmallScrollSize { get; set; } = double.NaN;

        public bool IsZoomed { get { return !double.IsNaN(Position) && !double.IsNaN(Size); } }

        public double ViewMinimum { get { return IsZoomed ? Position : Axis.Minimum; } }

        public double ViewMaximum { get { return IsZoomed ? Position + Size : Axis.Maximum; } }

        public void Zoom(double viewStart, double viewEnd)
        {
            Position = viewStart;
            Size = viewEnd - viewStart;
            Axis.Invalidate();
        }

        /// <summary>Undoes zooms; this stand-in keeps no history, so any count returns to the full view.</summary>
        public void ZoomReset(int numberOfViews)
        {
            Position = double.NaN;
            Size = double.NaN;
            Axis.Invalidate();
        }

        public void ZoomReset()
        {
            ZoomReset(1);
        }
    }

    public class Cursor
    {
        public double Interval { get; set; } = 1;
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public AxisType AxisType { get; set; }
        public double Position { get; set; } = double.NaN;
        public double SelectionStart { get; set; } = double.NaN;
        public double SelectionEnd { get; set; } = double.NaN;
        public Color LineColor { get; set; }
        public Color SelectionColor { get; set; }

        public void SetSelectionPosition(double start, double end)
        {
            SelectionStart = start;
            SelectionEnd = end;
        }

        public void SetCursorPosition(double position)
        {
            Position = position;
        }
    }

    public class StripLine : ChartElement
    {
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public double StripWidth { get; set; }
        public DateTimeIntervalType StripWidthType { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.Solid;
        public Color ForeColor { get; set; } = Color.Black;
        public string Text { get; set; } = "";
        public StringAlignment TextAlignment { get; set; } = StringAlignment.Far;
        public StringAlignment TextLineAlignment { get; set; } = StringAlignment.Near;
        public TextOrientation TextOrientation { get; set; }
        public Font Font { get; set; } = new Font("Microsoft Sans Serif", 8f);
        public string ToolTip { get; set; }
    }

    public class CustomLabel : ChartElement
    {
        public CustomLabel() { }

        public CustomLabel(double fromPosition, double toPosition, string text, int rowIndex, LabelMarkStyle markStyle)
        {
            FromPosition = fromPosition;
            ToPosition = toPosition;
            Text = text;
            RowIndex = rowIndex;
            LabelMark = markStyle;
        }

        public CustomLabel(double fromPosition, double toPosition, string text, int rowIndex, LabelMarkStyle markStyle, GridTickTypes gridTick)
            : this(fromPosition, toPosition, text, rowIndex, markStyle)
        {
            GridTicks = gridTick;
        }

        public double FromPosition { get; set; }
        public double ToPosition { get; set; }
        public string Text { get; set; }
        public int RowIndex { get; set; }
        public LabelMarkStyle LabelMark { get; set; }
        public GridTickTypes GridTicks { get; set; }
        public Color ForeColor { get; set; } = Color.Empty;
        public Color MarkColor { get; set; } = Color.Empty;
        public string ToolTip { get; set; }
    }

    public class CustomLabelsCollection : Collection<CustomLabel>
    {
        public CustomLabel Add(double fromPosition, double toPosition, string text)
        {
            CustomLabel label = new CustomLabel(fromPosition, toPosition, text, 0, LabelMarkStyle.None);
            Add(label);
            return label;
        }

        public CustomLabel Add(double fromPosition, double toPosition, string text, int rowIndex, LabelMarkStyle markStyle)
        {
            CustomLabel label = new CustomLabel(fromPosition, toPosition, text, rowIndex, markStyle);
            Add(label);
            return label;
        }
    }

    public class StripLinesCollection : Collection<StripLine> { }

    /// <summary>
    /// One axis of a chart area. Minimum and Maximum are NaN while automatic; reading them then
    /// gives the range worked out from the data.
    /// </summary>
    public class Axis : ChartNamedElement
    {
        private double minimum = double.NaN;
        private double maximum = double.NaN;

        internal ChartArea Area;
        internal bool IsVertical;
        internal bool IsSecondary;

        public Axis()
        {
            ScaleView = new AxisScaleView { Axis = this };
        }

        internal Axis(ChartArea area, bool vertical, bool secondary) : this()
        {
            Area = area;
            IsVertical = vertical;
            IsSecondary = secondary;
            Enabled = secondary ? AxisEnabled.Auto : AxisEnabled.True;
        }

        public AxisEnabled Enabled { get; set; }
        public AxisScaleView ScaleView { get; set; }
        public LabelStyle LabelStyle { get; set; } = new LabelStyle();
        public Grid MajorGrid { get; set; } = new Grid();
        public Grid MinorGrid { get; set; } = new Grid { Enabled = false };
        public TickMark MajorTickMark { get; set; } = new TickMark();
        public TickMark MinorTickMark { get; set; } = new TickMark { Enabled = false };
        public AxisScrollBar ScrollBar { get; set; } = new AxisScrollBar();
        public StripLinesCollection StripLines { get; } = new StripLinesCollection();
        public CustomLabelsCollection CustomLabels { get; } = new CustomLabelsCollection();
        public Font TitleFont { get; set; } = new Font("Microsoft Sans Serif", 8f);
        public string Title { get; set; } = "";
        public Color TitleForeColor { get; set; } = Color.Black;
        public Color LineColor { get; set; } = Color.Black;
        public Color InterlacedColor { get; set; }
        public bool IsLabelAutoFit { get; set; } = true;
        public LabelAutoFitStyles LabelAutoFitStyle { get; set; }
        public int LabelAutoFitMinFontSize { get; set; } = 6;
        public int LabelAutoFitMaxFontSize { get; set; } = 10;
        public bool IsStartedFromZero { get; set; } = true;
        public bool IsMarginVisible { get; set; } = true;
        public bool IsReversed { get; set; }
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }

        internal bool IsMinimumSet { get { return IsUsable(minimum); } }
        internal bool IsMaximumSet { get { return IsUsable(maximum); } }

        public double Minimum
        {
            get { return Range()[0]; }
            set { minimum = value; Invalidate(); }
        }

        public double Maximum
        {
            get { return Range()[1]; }
            set { maximum = value; Invalidate(); }
        }

        private static bool IsUsable(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && Math.Abs(value) < 1e300;
        }

        internal void Invalidate()
        {
            Area?.Chart?.Changed();
        }

        /// <summary>The axis range: the values set, else the range of the data on this axis.</summary>
        internal double[] Range()
        {
            if (IsUsable(minimum) && IsUsable(maximum) && maximum > minimum)
                return new[] { minimum, maximum };

            if (IsVertical && IsSecondary && Area != null && Area.AxisY.IsMinimumSet && Area.AxisY.IsMaximumSet)
            {
                // A secondary axis without a range of its own shares the primary one, so series
                // on either axis line up.
                return Area.AxisY.Range();
            }

            double[] auto = Area == null ? null : Area.DataRange(this);
            if (auto == null)
                return new[] { 0d, 100d };

            double min = IsUsable(minimum) ? minimum : auto[0];
            double max = IsUsable(maximum) ? maximum : auto[1];
            if (max <= min)
                max = min + 1;
            return new[] { min, max };
        }

        /// <summary>The visible range: the scale view's when zoomed, else the axis range.</summary>
        internal double[] ViewRange()
        {
            if (!IsVertical && Area != null && Area.AlignedArea != null)
                return Area.AlignedArea.AxisX.ViewRange();
            if (ScaleView.IsZoomed && ScaleView.Size > 0)
                return new[] { ScaleView.Position, ScaleView.Position + ScaleView.Size };
            return Range();
        }

        /// <summary>
        /// IsReversed is ignored here and in the three conversions below. MS Chart maps a reversed
        /// axis the other way round.
        /// </summary>
        public double ValueToPixelPosition(double axisValue)
        {
            RectangleF plot = Area.PlotRectangle();
            double[] view = ViewRange();
            double share = (axisValue - view[0]) / (view[1] - view[0]);
            if (IsVertical)
                return plot.Bottom - share * plot.Height;
            return plot.Left + share * plot.Width;
        }

        public double PixelPositionToValue(double position)
        {
            RectangleF plot = Area.PlotRectangle();
            double[] view = ViewRange();
            double share = IsVertical ? (plot.Bottom - position) / plot.Height : (position - plot.Left) / plot.Width;
            return view[0] + share * (view[1] - view[0]);
        }

        /// <summary>The value at a relative position (0 to 100) along the axis.</summary>
        public double PositionToValue(double position)
        {
            double[] view = ViewRange();
            double share = IsVertical ? (100 - position) / 100 : position / 100;
            return view[0] + share * (view[1] - view[0]);
        }

        public double ValueToPosition(double axisValue)
        {
            double[] view = ViewRange();
            double share = (axisValue - view[0]) / (view[1] - view[0]);
            return IsVertical ? 100 - share * 100 : share * 100;
        }
    }

    public class ChartArea : ChartNamedElement
    {
        public ChartArea() : this("") { }

        public ChartArea(string name)
        {
            Name = name;
            AxisX = new Axis(this, false, false);
            AxisY = new Axis(this, true, false);
            AxisX2 = new Axis(this, false, true);
            AxisY2 = new Axis(this, true, true);
        }

        internal Chart Chart;

        public Axis AxisX { get; set; }
        public Axis AxisY { get; set; }
        public Axis AxisX2 { get; set; }
        public Axis AxisY2 { get; set; }
        public Axis[] Axes { get { return new[] { AxisX, AxisY, AxisX2, AxisY2 }; } }
        public Cursor CursorX { get; set; } = new Cursor();
        public Cursor CursorY { get; set; } = new Cursor();
        public ElementPosition Position { get; set; } = new ElementPosition();
        public ElementPosition InnerPlotPosition { get; set; } = new ElementPosition();
        public Color BackColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public ChartDashStyle BorderDashStyle { get; set; }
        public bool Visible { get; set; } = true;
        public string AlignWithChartArea { get; set; } = "NotSet";
        public AreaAlignmentOrientations AlignmentOrientation { get; set; } = AreaAlignmentOrientations.Vertical;
        public AreaAlignmentStyles AlignmentStyle { get; set; } = AreaAlignmentStyles.All;

        /// <summary>The area whose X view this one follows, if any.</summary>
        internal ChartArea AlignedArea
        {
            get
            {
                if (Chart == null || (AlignmentStyle & AreaAlignmentStyles.AxesView) == 0)
                    return null;
                ChartArea other = Chart.ChartAreas.FindByName(AlignWithChartArea);
                return other == this ? null : other;
            }
        }

        /// <summary>The area's rectangle in the chart's pixels.</summary>
        internal RectangleF AreaRectangle()
        {
            RectangleF client = Chart == null ? new RectangleF(0, 0, 300, 300) : (RectangleF)Chart.ClientRectangle;
            if (!Position.Auto)
                return Position.Of(client);

            // Areas without a position share the height equally, top to bottom.
            List<ChartArea> visible = Chart == null ? new List<ChartArea> { this } : Chart.ChartAreas.Where(a => a.Visible).ToList();
            int index = Math.Max(0, visible.IndexOf(this));
            float height = client.Height / Math.Max(1, visible.Count);
            return new RectangleF(client.X, client.Y + index * height, client.Width, height);
        }

        /// <summary>The plot rectangle (inside the axes) in the chart's pixels.</summary>
        internal RectangleF PlotRectangle()
        {
            RectangleF area = AreaRectangle();
            if (!InnerPlotPosition.Auto && InnerPlotPosition.Width > 0 && InnerPlotPosition.Height > 0)
                return InnerPlotPosition.Of(area);
            return new RectangleF(area.X + 5, area.Y + 5, Math.Max(1, area.Width - 70), Math.Max(1, area.Height - 25));
        }

        internal IEnumerable<Series> SeriesOnArea()
        {
            if (Chart == null)
                return Enumerable.Empty<Series>();
            return Chart.Series.Where(s => s.Enabled && (s.ChartArea == Name || (string.IsNullOrEmpty(s.ChartArea) && Chart.ChartAreas.IndexOf(this) == 0)));
        }

        /// <summary>The range of the data plotted against the given axis, or null with no data.</summary>
        internal double[] DataRange(Axis axis)
        {
            // IsStartedFromZero is ignored, so the Y range fits the data alone. MS Chart widens an
            // automatic range to include zero when that flag is set, which is the default.
            double min = double.MaxValue, max = double.MinValue;
            foreach (Series s in SeriesOnArea())
            {
                if (axis.IsVertical && (s.YAxisType == AxisType.Secondary) != axis.IsSecondary)
                    continue;
                foreach (DataPoint p in s.Points)
                {
                    if (p.IsEmpty)
                        continue;
                    if (axis.IsVertical)
                    {
                        foreach (double y in p.YValues)
                        {
                            if (double.IsNaN(y))
                                continue;
                            min = Math.Min(min, y);
                            max = Math.Max(max, y);
                        }
                    }
                    else
                    {
                        min = Math.Min(min, p.XValue);
                        max = Math.Max(max, p.XValue);
                    }
                }
            }

            if (min > max)
                return null;
            if (!axis.IsVertical)
                return new[] { min - 1, max + 1 };
            double margin = (max - min) * 0.05;
            if (margin == 0)
                margin = Math.Abs(max) * 0.01 + 1e-9;
            return new[] { min - margin, max + margin };
        }
    }

    public class DataPointCustomProperties : ChartNamedElement
    {
        private readonly Dictionary<string, string> customProperties = new Dictionary<string, string>();

        public string this[string name]
        {
            get { string value; return customProperties.TryGetValue(name, out value) ? value : null; }
            set { customProperties[name] = value; }
        }

        public Color Color { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.Solid;
        public Color BackSecondaryColor { get; set; } = Color.Empty;
        public int MarkerSize { get; set; } = 5;
        public MarkerStyle MarkerStyle { get; set; }
        public Color MarkerColor { get; set; } = Color.Empty;
        public string Label { get; set; }
        public string ToolTip { get; set; }
        public string AxisLabel { get; set; } = "";
        public string LegendText { get; set; } = "";
        public bool IsVisibleInLegend { get; set; } = true;
    }

    public class DataPoint : DataPointCustomProperties
    {
        public DataPoint() { YValues = new double[1]; }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public DataPoint(double xValue, double[] yValues)
        {
            XValue = xValue;
            YValues = yValues;
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public bool IsEmpty { get; set; }

        public DataPoint Clone()
        {
            DataPoint copy = (DataPoint)MemberwiseClone();
            copy.YValues = (double[])YValues.Clone();
            return copy;
        }
    }

    /// <summary>The points of a series, filled by data binding: each item's named field, or the item itself.</summary>
    public class DataPointCollection : Collection<DataPoint>
    {
        internal Series Series;

        public DataPoint Add(params double[] y)
        {
            DataPoint point = new DataPoint(Count, y);
            Add(point);
            return point;
        }

        public int AddXY(double xValue, params double[] yValues)
        {
            Add(new DataPoint(xValue, yValues));
            return Count - 1;
        }

        public int AddY(params double[] yValues)
        {
            Add(new DataPoint(Count, yValues));
            return Count - 1;
        }

        public DataPoint FindMaxByValue(string valueName = "Y", int startIndex = 0)
        {
            return Find(valueName, startIndex, (a, b) => a > b);
        }

        public DataPoint FindMinByValue(string valueName = "Y", int startIndex = 0)
        {
            return Find(valueName, startIndex, (a, b) => a < b);
        }

        private DataPoint Find(string valueName, int startIndex, Func<double, double, bool> better)
        {
            DataPoint found = null;
            for (int i = Math.Max(0, startIndex); i < Count; i++)
            {
                double value = Value(this[i], valueName);
                if (found == null || better(value, Value(found, valueName)))
                    found = this[i];
            }
            return found;
        }

        private static double Value(DataPoint point, string valueName)
        {
            if (valueName == "X")
                return point.XValue;
            int index = valueName.Length > 1 ? int.Parse(valueName.Substring(1)) - 1 : 0;
            return index < point.YValues.Length ? point.YValues[index] : double.NaN;
        }

        public void DataBindY(IEnumerable yValue, string yFields)
        {
            DataBindXY(null, null, yValue, yFields);
        }

        public void DataBindY(params IEnumerable[] yValues)
        {
            DataBindXY(null, yValues);
        }

        public void DataBindXY(IEnumerable xValue, params IEnumerable[] yValues)
        {
            List<object> xs = xValue == null ? null : xValue.Cast<object>().ToList();
            List<List<object>> ys = yValues.Select(y => y.Cast<object>().ToList()).ToList();
            int count = ys.Count == 0 ? 0 : ys.Min(y => y.Count);
            Rebind(count, i => xs == null || i >= xs.Count ? i : ToDouble(xs[i]), (i, k) => ToDouble(ys[k][i]), ys.Count);
        }

        public void DataBindXY(IEnumerable xValue, string xField, IEnumerable yValue, string yFields)
        {
            List<object> xs = xValue == null ? null : xValue.Cast<object>().ToList();
            List<object> ys = yValue.Cast<object>().ToList();
            string[] fields = string.IsNullOrEmpty(yFields) ? new[] { "" } : yFields.Split(',').Select(f => f.Trim()).ToArray();
            Rebind(ys.Count, i => xs == null || i >= xs.Count ? i : ToDouble(Field(xs[i], xField)), (i, k) => ToDouble(Field(ys[i], fields[k])), fields.Length);
        }

        private void Rebind(int count, Func<int, double> x, Func<int, int, double> y, int yCount)
        {
            ClearItems();
            for (int i = 0; i < count; i++)
            {
                double[] values = new double[yCount];
                bool empty = false;
                for (int k = 0; k < yCount; k++)
                {
                    // A missing value makes an empty point whose Y value reads 0.
                    values[k] = y(i, k);
                    if (double.IsNaN(values[k]))
                    {
                        empty = true;
                        values[k] = 0;
                    }
                }
                base.InsertItem(i, new DataPoint(x(i), values) { IsEmpty = empty });
            }
            Series?.Chart?.Changed();
        }

        /// <summary>The named property of an item; a primitive item is its own value.</summary>
        private static object Field(object item, string field)
        {
            if (item == null || string.IsNullOrEmpty(field) || item is IConvertible)
                return item;
            PropertyInfo property = item.GetType().GetProperty(field);
            return property == null ? item : property.GetValue(item, null);
        }

        private static double ToDouble(object value)
        {
            if (value == null)
                return double.NaN;
            if (value is IConvertible && !(value is string))
                return Convert.ToDouble(value);
            double result;
            return double.TryParse(value.ToString(), out result) ? result : double.NaN;
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            Series?.Chart?.Changed();
        }
    }

    public class Series : DataPointCustomProperties
    {
        public Series() : this("") { }

        public Series(string name)
        {
            Name = name;
            Points = new DataPointCollection { Series = this };
        }

        internal Chart Chart;

        public DataPointCollection Points { get; private set; }
        public string ChartArea { get; set; } = "";
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public string Legend { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public AxisType YAxisType { get; set; }
        public AxisType XAxisType { get; set; }
        public int YValuesPerPoint { get; set; } = 1;

        /// <summary>
        /// Empty in this stub, so point changes still repaint at once. MS Chart defers them until
        /// ResumeUpdates.
        /// </summary>
        public void SuspendUpdates() { }

        public void ResumeUpdates()
        {
            Chart?.Changed();
        }
    }

    public class ChartPaintEventArgs : EventArgs
    {
        public ChartPaintEventArgs(Chart chart, object chartElement, Graphics graphics)
        {
            Chart = chart;
            ChartElement = chartElement;
            Graphics = graphics;
        }

        public Chart Chart { get; private set; }
        public object ChartElement { get; private set; }
        public Graphics Graphics { get; private set; }
    }

    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(Axis axis, double newPosition, double newSize)
        {
            Axis = axis;
            NewPosition = newPosition;
            NewSize = newSize;
        }

        public Axis Axis { get; private set; }
        public ChartArea ChartArea { get { return Axis.Area; } }
        public double NewPosition { get; set; }
        public double NewSize { get; set; }
    }

    public class CursorEventArgs : EventArgs
    {
        public CursorEventArgs(ChartArea chartArea, Axis axis, double newSelectionStart, double newSelectionEnd)
        {
            ChartArea = chartArea;
            Axis = axis;
            NewSelectionStart = newSelectionStart;
            NewSelectionEnd = newSelectionEnd;
        }

        public ChartArea ChartArea { get; private set; }
        public Axis Axis { get; private set; }
        public double NewSelectionStart { get; set; }
        public double NewSelectionEnd { get; set; }
        public double NewPosition { get { return NewSelectionEnd; } }
    }

    public class HitTestResult
    {
        public ChartArea ChartArea { get; set; }
        public Series Series { get; set; }
        public int PointIndex { get; set; } = -1;
        public object Object { get; set; }
    }
}
