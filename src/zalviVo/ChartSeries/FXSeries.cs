/*
 * Wraps one chart Series from Windows Forms charting together with the data it was bound from, its
 * legend entries and the raw bar records used for lookups by point index. AddSeriesBase stores the
 * X and Y sources and builds an integer index list (0, 1, 2, ...) unless one is supplied. The
 * first call creates the Series through SetSeries; points are then bound against those indexes,
 * and the Y range is computed. UpdateDataBindXY, UpdateSeries and UpdateSeriesMaxMin later rebind
 * or rescan through the protected fields. The lookup and legend helpers read rawData when the X
 * source was a List<FXChartData>, and otherwise fall back to the points' axis labels, so
 * AddSeriesBase has to run before any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.Drawing;
using zalviVo.Themes;
using System.Drawing;
using zalviVo.Data;

namespace zalviVo.ChartSeries
{
    public class FXSeries : IFXChartLegend
    {
        /// <summary>
        /// Set by AddSeriesBase and UpdateIdentifier; FindMaxMinInRange checks whether it starts
        /// with FXChartConst.DRAWING_ID_PREFIX to choose how it scans points.
        /// </summary>
        public string Identifier { get; private set; }
        /// <summary>
        /// Assigned before SetSeries runs, so the first legend entry that SetSeries creates is
        /// given this title.
        /// </summary>
        public string LegendTitle;
        /// <summary>
        /// Built by SetFormat from the decimal count, e.g. 3 gives "0.000"; GetLegendText passes it
        /// to ToString.
        /// </summary>
        public string Format { get; private set; }
        public int NumberofDecimal { get; private set; }
        /// <summary>
        /// Both Max and Min come from FindMaxMinInRange and are NaN when no point qualified.
        /// </summary>
        public double Max { get; private set; }
        public double Min { get; private set; }
        
        /// <summary>
        /// Holds the X source only when that source is a List&lt;FXChartData&gt;; when it is null,
        /// the lookup methods fall back to point axis labels or return empty values.
        /// </summary>
        protected List<FXChartData> rawData;
        /// <summary>
        /// SetSeries appends two entries: index 0 carries the title and index 1 carries the
        /// per-point text that LegendAtIndex rewrites.
        /// </summary>
        protected List<FXLegendText> LegendList = new List<FXLegendText>();

        /// <summary>
        /// Takes the wrapped Series out of the chart's collection, but the Series field keeps its
        /// reference.
        /// </summary>
        public void RemoveSeries(string dataIdentifier, Chart chartContainer)
        {
            chartContainer.Series.Remove(Series);
        }

        /// <summary>
        /// Passes a null index list, so indexes 0..n-1 are generated from the X values.
        /// </summary>
        public virtual void AddSeriesBase(string dataIdentifier, IEnumerable xValue, string xField, IEnumerable yValue, string yFields, int yValuePerPoint, int numberOfDecimal, ChartArea chartArea, Color color, Chart chartContainer, FXChartConst.FXChartType chartType, string sLegendTitle, FXChartStyle.StyleTheme theme)
        {
            AddSeriesBase(dataIdentifier, xValue, xField, yValue, yFields, yValuePerPoint, numberOfDecimal, chartArea, color, chartContainer, chartType, sLegendTitle, theme, null);
        }

        /// <summary>
        /// Passes no border width or dash style, so the chart defaults apply when the Series is
        /// created.
        /// </summary>
        public virtual void AddSeriesBase(string dataIdentifier, IEnumerable xValue, string xField, IEnumerable yValue, string yFields, int yValuePerPoint, int numberOfDecimal, ChartArea chartArea, Color color, Chart chartContainer, FXChartConst.FXChartType chartType, string sLegendTitle, FXChartStyle.StyleTheme theme, List<int> xIndex)
        {
            AddSeriesBase(dataIdentifier, xValue, xField, yValue, yFields, yValuePerPoint, numberOfDecimal, chartArea, color, chartContainer, chartType, sLegendTitle, theme, xIndex, null, null);
        }
        
        /// <summary>
        /// Points are bound with integer indexes as X, so point i sits at position i on the axis.
        /// The real X values are kept only for label and timestamp lookups.
        /// </summary>
        public virtual void AddSeriesBase(string dataIdentifier, IEnumerable xValue, string xField, IEnumerable yValue, string yFields, int yValuePerPoint, int numberOfDecimal, ChartArea chartArea, Color color, Chart chartContainer, FXChartConst.FXChartType chartType, string sLegendTitle, FXChartStyle.StyleTheme theme, List<int> xIndex, int? nBorderWidth, ChartDashStyle? lineStyle)
        {
            // Does nothing at all if either source is null, and Series stays unset on a first
            // call.
            if (xValue != null && yValue != null)
            {
                this.xValue = xValue;
                this.xField = xField;

                // A non-matching X source leaves rawData as it was; UpdateDataBindXY resets it
                // instead.
                if (xValue is List<FXChartData>)
                {
                    rawData = (List<FXChartData>)xValue;
                }

                // A supplied index list is used as given, with "Value" as its field name;
                // otherwise indexes are regenerated when their count no longer matches the X
                // values.
                if (xIndex != null)
                {
                    this.xIndexValue = xIndex;
                    this.xIndexField = "Value";
                }
                else
                {
                    UpdateXIndexToXValue();
                }
                Identifier = dataIdentifier;
                //Set up series part
                LegendTitle = sLegendTitle;

                //Set yaxis display layout base on the number of decimal
                SetFormat(numberOfDecimal);

                // Smallest Y step: 4 decimals gives 1 / 10^4 = 0.0001, while 0 or a negative count
                // gives 1. It is used for the Y cursor interval and the secondary Y axis scroll
                // size.
                double scrollSize = 1;
                if (numberOfDecimal > 0)
                {
                    scrollSize = 1 / Math.Pow(10, numberOfDecimal);
                }
                chartArea.CursorY.Interval = scrollSize;;
                NumberofDecimal = numberOfDecimal;

                // The Series is created only once per instance. Later calls rebind data into it,
                // and their chart type, colour, border width and dash style have no effect.
                if (Series == null)
                {
                    SetSeries(dataIdentifier, chartContainer, chartArea, chartType, color, theme, nBorderWidth, lineStyle);
                }
                // A field list overrides the given count, e.g. "High,Low,Open,Close" makes 4 Y
                // values per point.
                string[] yField = yFields != null ? yFields.Split(',') : null;
                yValuePerPoint = yField != null ? yField.Count() : yValuePerPoint;
                Series.YValuesPerPoint = yValuePerPoint;
                // In range mode yValue must be a List<FXRangeChartData>. This branch runs even
                // without yFields and binds two Y lists, High then Low, with a null entry becoming
                // a null value.
                if (Series.ChartType == SeriesChartType.Range)
                {
                    this.yFields = yFields;
                    this.yValue = yValue;
                    Series.Points.DataBindXY(xIndexValue, new IEnumerable[]{
                        ((List<FXRangeChartData>)yValue).Select(range => range != null ? (double?)range.High : null).ToList(),
                        ((List<FXRangeChartData>)yValue).Select(range => range != null ? (double?)range.Low : null).ToList()});
                }
                else if (yValue != null && yFields != null)
                {
                    this.yFields = yFields;
                    this.yValue = yValue;
                    // Each Y item supplies the named fields in order, bound against the generated
                    // or supplied indexes.
                    Series.Points.DataBindXY(xIndexValue, xIndexField, yValue, yFields);
                }
                else if (yValue != null)
                {
                    this.yFields = null;
                    this.yValue = yValue;
                    // Without field names, the Y source itself is the single list of Y values.
                    Series.Points.DataBindXY(xIndexValue, new IEnumerable[]{yValue});
                }
                // Runs after binding because the scan reads Series.Points. It also counts yValue
                // through ICollection, which bounds the scanned range.
                UpdateSeriesMaxMin();

                //set up axis base on number of decimal
                chartArea.AxisY2.ScaleView.SmallScrollMinSize = scrollSize;
                // The secondary Y axis is the one SetSeries assigns to the Series, so its scroll
                // settings follow the decimal step.
                chartArea.AxisY2.ScaleView.SmallScrollMinSizeType = DateTimeIntervalType.Auto;
                chartArea.AxisY2.ScaleView.SmallScrollSizeType = DateTimeIntervalType.Auto;
                
                //Set up legend part
                if (sLegendTitle != null)
                {
                    // Relies on SetSeries having added legend entries on this instance, or on a
                    // list shared through CopySeriesSettingTo.
                    LegendList[0].Text = sLegendTitle;
                }
            }
        }

        /// <summary>
        /// Rebinds only the Y values of the existing points and keeps their X values. yFields must
        /// be set, because it is split after either branch to reset the values-per-point count.
        /// </summary>
        public void UpdateSeries()
        {
            string[] yField;
            if (yValue != null && yFields != null)
            {
                Series.Points.DataBindY(yValue, yFields);
            }
            else if (yValue != null)
            {
                Series.Points.DataBindY(new IEnumerable[] { yValue });
            }
            yField = yFields.Split(',');
            int yValuePerPoint = yField.Count();
            Series.YValuesPerPoint = yValuePerPoint;
        }

        public void UpdateIdentifier(String identifier)
        {
            Identifier = identifier;
        }

        /// <summary>
        /// Example: 2 decimals gives "0." + "00" = "0.00", which is stored in Format, and "{0.00}"
        /// is returned. A count of 0 or less gives "0".
        /// </summary>
        private String SetFormat(int numberOfDecimal)
        {
            string format = "0";

            if (numberOfDecimal > 0)
            {
                format = "0.";
            }

            for (int dec = 0; dec < numberOfDecimal; dec++)
            {
                format = format + "0";
            }

            Format = format;
            format = "{" + format + "}";

            return format;
        }

        protected virtual void SetSeries(string dataIdentifier, Chart chartContainer, ChartArea chartArea, FXChartConst.FXChartType chartType, Color color, FXChartStyle.StyleTheme theme)
        {
            SetSeries(dataIdentifier, chartContainer, chartArea, chartType, color, theme, null, null);
        }
        
        /// <summary>
        /// Creates the Series, attaches it to the chart and the given area, and adds the two legend
        /// entries. Chart types missing from the switch keep the Series default type.
        /// </summary>
        protected virtual void SetSeries(string dataIdentifier, Chart chartContainer, ChartArea chartArea, FXChartConst.FXChartType chartType, Color color, FXChartStyle.StyleTheme theme, int? nBorderWidth, ChartDashStyle? lineStyle)
        {
            ChartType = chartType;
            //Setup series
            Series s = new Series();
            s.BackSecondaryColor = Color.Black;
            s.ChartArea = chartArea.Name;

            switch (chartType)
            {
                case FXChartConst.FXChartType.LINE:
                    s.ChartType = SeriesChartType.Line;
                    break;
                case FXChartConst.FXChartType.CANDLE:
                    s.ChartType = SeriesChartType.Candlestick;
                    break;
                case FXChartConst.FXChartType.BAR:
                    s.ChartType = SeriesChartType.Bar;
                    break;
                case FXChartConst.FXChartType.OHLC:
                    s.ChartType = SeriesChartType.Stock;
                    break;
                case FXChartConst.FXChartType.DOT:
                    s.ChartType = SeriesChartType.Point;
                    s.MarkerSize = 2;
                    break;
                case FXChartConst.FXChartType.AREA:
                    s.ChartType = SeriesChartType.Area;
                    break;
                case FXChartConst.FXChartType.COLUMN:
                    s.ChartType = SeriesChartType.Column;
                    break;
                case FXChartConst.FXChartType.RANGE:
                    s.ChartType = SeriesChartType.Range;
                    break;
            }

            // Hidden from the chart's own legend; legend text is served through LegendList and the
            // IFXChartLegend methods instead.
            s.IsVisibleInLegend = false;
            s.Name = dataIdentifier;
            // X values are bound as indexes and treated as strings, so the axis shows categories
            // rather than a numeric scale.
            s.XValueType = ChartValueType.String;
            s.YValueType = ChartValueType.Double;
            s.LegendText = dataIdentifier; 

            //Set axis type
            s.YAxisType = AxisType.Secondary;

            // A colour with alpha 0, such as Color.Transparent or Color.Empty, falls back to the
            // theme's "FgColor".
            Color defaultColor = FXChartStyle.ColorForKey(theme, "FgColor");
            if (color.A > 0)
            {
                SeriesColor = color;
            }
            else
            {
                SeriesColor = defaultColor;
            }
            s.Color = SeriesColor;
            s.BorderColor = SeriesColor;
            if (nBorderWidth != null)
            {
                s.BorderWidth = (int)nBorderWidth;
            }
            if (lineStyle != null)
            {
                s.BorderDashStyle = (ChartDashStyle)lineStyle;
            }

            chartContainer.Series.Add(s);
            Series = s;
            // Custom property that draws each bar, column or candle at half of its slot width.
            Series["PointWidth"] = "0.5";

            // Both legend entries take the theme default colour here; UpdateSeriesColor later sets
            // them to the series colour.
            LegendList.Add(new FXLegendText(LegendTitle, defaultColor));
            LegendList.Add(new FXLegendText("", defaultColor));
        }

        /// <summary>
        /// Scans from point 0 across as many positions as yValue has items, so yValue must be an
        /// ICollection.
        /// </summary>
        public void UpdateSeriesMaxMin()
        {
            var maxMin = FindMaxMinInRange(0, ((ICollection)yValue).Count);
            Min = maxMin[0];
            Max = maxMin[1];
        }

        /// <summary>
        /// Returns {min, max}. For drawing identifiers it reads only the first Y value of each
        /// point, filtered by XValue within [start, start + size], or over all points when size is
        /// 0 or less. Otherwise it walks positions start..start + size inclusive, stopping at the
        /// point count, and reads every Y value. In either mode max starts at 0, so it is never
        /// below 0.
        /// </summary>
        public double[] FindMaxMinInRange(int start, int size)
        {
            bool isEOD = Identifier.StartsWith(FXChartConst.DRAWING_ID_PREFIX);

            double[] retValue = new double[2];
            retValue[0] = double.NaN;
            retValue[1] = double.NaN;

            double max = 0;
            double min = double.MaxValue;
            double scaledValue;
            double minValue;
            double maxValue;
            int i;
            int j;
            DataPoint p;

            if (isEOD)
            {
                for (i = 0; i < Series.Points.Count; i++)
                {
                    p = Series.Points[i];
                    if (size > 0 && (p.XValue < start || p.XValue > size + start))
                        continue;

                    scaledValue = p.YValues[0];
                    max = Math.Max(max, scaledValue);
                    min = Math.Min(min, scaledValue);
                }
            }
            else
            {
                // Example: points (1.2, 1.5), (0, 0), (1.1, 1.3) with start 0 and size 2 span
                // three points. The all-zero point is skipped, giving min 1.1 and max 1.5.
                for (i = start; i <= size + start && i < Series.Points.Count; i++)
                {
                    p = Series.Points[i];
                    maxValue = 0;
                    minValue = double.MaxValue;
                    for (j = 0; j < Series.YValuesPerPoint; j++)
                    {
                        scaledValue = p.YValues[j];
                        maxValue = Math.Max(scaledValue, maxValue);
                        minValue = Math.Min(scaledValue, minValue);
                    }
                    //Skip points whose values are all zero
                    if (maxValue == minValue && maxValue == 0)
                        continue;

                    max = Math.Max(max, maxValue);
                    min = Math.Min(min, minValue);
                }
            }

            // min stays at double.MaxValue when no point qualified, which exceeds max, so both are
            // reported as NaN.
            if (min > max)
            {
                max = double.NaN;
                min = double.NaN;
            }

            retValue[0] = min;
            retValue[1] = max;
            return retValue;
        }

        /// <summary>
        /// Does nothing until a Series exists. A null X source keeps the previous X values and
        /// indexes. It does not reset YValuesPerPoint or recompute Min and Max; UpdateSeriesMaxMin
        /// does that.
        /// </summary>
        public void UpdateDataBindXY(IEnumerable xValue, string xField, IEnumerable yValue, string yFields)
        { 
            if(Series != null)
            {
                if (xValue != null)
                {
                    this.xValue = xValue;
                    this.xField = xField;
                    // The as cast clears rawData when the new X source is not a List<FXChartData>,
                    // so the lookups switch to axis labels.
                    rawData = xValue as List<FXChartData>;
                    UpdateXIndexToXValue();
                }
                this.yValue = yValue;
                this.yFields = yFields;
                Series.Points.DataBindXY(xIndexValue, xIndexField, yValue, yFields);
            }
        }

        /// <summary>
        /// Numbers the points 0, 1, 2, ... as their X index when the index list is missing or no
        /// longer as long as the X values.
        /// </summary>
        private void UpdateXIndexToXValue()
        {
            // An existing list with a matching count is kept, even one supplied by a caller; e.g.
            // 100 X values and 100 indexes means no rebuild. The X source must implement IList.
            if (this.xIndexValue == null || ((IList)this.xIndexValue).Count != ((IList)this.xValue).Count)
            {
                List<int> _x = new List<int>();
                for (int i = 0 ; i < ((IList)this.xValue).Count ; i++)
                {
                    _x.Add(i);
                }
                this.xIndexValue = _x;
                this.xIndexField = "Value";
            }
        }

        /// <summary>
        /// Hands over references, so both objects then share the same Series, legend list and data
        /// sources, and a change through one shows in the other.
        /// </summary>
        public void CopySeriesSettingTo(FXSeries newSeries)
        {
            newSeries.LegendList = LegendList;
            newSeries.Format = Format;
            newSeries.ChartType = ChartType;
            newSeries.rawData = rawData;
            newSeries.Series = Series;
            newSeries.xField = xField;
            newSeries.yValue = yValue;
            newSeries.Min = Min;
            newSeries.LegendTitle = LegendTitle;
            newSeries.yFields = yFields;
            newSeries.SeriesColor = SeriesColor;
            newSeries.Theme = Theme;
            newSeries.xIndexField = xIndexField;
            newSeries.xIndexValue = xIndexValue;
            newSeries.xValue = xValue;
            newSeries.Max = Max;
            newSeries.Identifier = Identifier;
            newSeries.NumberofDecimal = NumberofDecimal;
            newSeries.Series.XValueType = Series.XValueType;
            newSeries.Series.YValueType = Series.YValueType;
            newSeries.Series.YAxisType = Series.YAxisType;
        }

        /// <summary>
        /// Only line, candle, OHLC and bar are mapped, and any other type leaves the Series
        /// unchanged. The ChartType field is not updated.
        /// </summary>
        public void UpdateChartType(FXChartConst.FXChartType chartType)
        {
            if (Series != null)
            {
                switch (chartType)
                {
                    case FXChartConst.FXChartType.LINE:
                        Series.ChartType = SeriesChartType.Line;
                        break;
                    case FXChartConst.FXChartType.CANDLE:
                        Series.ChartType = SeriesChartType.Candlestick;
                        break;
                    case FXChartConst.FXChartType.OHLC:
                        Series.ChartType = SeriesChartType.Stock;
                        break;
                    case FXChartConst.FXChartType.BAR:
                        Series.ChartType = SeriesChartType.Bar;
                        break;
                }
            }
        }

        public bool IsEmpty()
        {
            return Series == null || Series.Points == null || SeriesPointCount() == 0;
        }

        public int SeriesPointCount()
        {
            if (Series == null || Series.Points == null)
            {
                return 0;
            }
            return Series.Points.Count;
        }

        /// <summary>
        /// A colour with alpha 0 keeps the current SeriesColor but still reapplies it. Every legend
        /// entry is recoloured to match the series.
        /// </summary>
        public virtual void UpdateSeriesColor(Color color, FXChartStyle.StyleTheme theme)
        {
            if (color.A > 0)
            {
                SeriesColor = color;
            }
            Series.Color = SeriesColor;
            Series.BorderColor = SeriesColor;
            foreach (FXLegendText l in LegendList)
            {
                l.Color = SeriesColor;
            }
        }

        //Data releated function

        public long TimestampAt(int x)
        {
            // Returns -1 when there is no raw data or x is out of range.
            long timestamp = -1;

            if (rawData != null && x >= 0 && x < rawData.Count)
            {
                timestamp = rawData[x].Timestamp;
            }
            return timestamp;
        }

        /// <summary>
        /// Uses the raw record's full description when raw data exists, and otherwise the bound
        /// point's axis label at that position.
        /// </summary>
        public string XAxisFormattedValueAt(int x)
        {
            string value = "";
            if (rawData != null)
            {
                if (x >= 0 && x < rawData.Count)
                {
                    value = rawData[x].FullTimestampDesc;
                }
            }
            else if (x >= 0 && x < Series.Points.Count)
            {
                value = Series.Points[x].AxisLabel;
            }

            return value;
        }

        /// <summary>
        /// Like XAxisFormattedValueAt, but with the short description, and a null raw record gives
        /// "".
        /// </summary>
        public string XAxisShortValueAt(int x)
        {
            string value = "";
            if (rawData != null)
            {
                if (x >= 0 && x < rawData.Count && rawData[x] != null)
                {
                    value = rawData[x].TimestampDesc;
                }
            }
            else if (x >= 0 && x < Series.Points.Count)
            {
                value = Series.Points[x].AxisLabel;
            }

            return value;
       }

        public string DateDescAt(int x)
        {
            string value;

            if (rawData != null && x >= 0 && x < rawData.Count)
            {
                value = rawData[x].DateDesc;
            }
            else 
            {
                value = "";
            }

            return value;
        }

        /// <summary>
        /// Returns null unless the series carries at least 4 Y values per point, so only
        /// high/low/open/close bindings expose their records.
        /// </summary>
        public virtual FXChartData GetRawData(int xIndex)
        {
            FXChartData retValue = null;
            if (rawData != null && rawData.Count > xIndex && xIndex >= 0)
            {
                if (Series.YValuesPerPoint < 4)
                    return null;
                retValue = rawData[xIndex];
            }
            return retValue;
        }

        /// <summary>
        /// Needs raw data even in single-value mode. With fewer than 4 Y values, it formats the
        /// first Y value, e.g. 1.23456 with "0.000" gives "1.235". Otherwise it gives timestamp,
        /// high, low, open and close.
        /// </summary>
        public virtual string GetLegendText(int xIndex)
        {
            string textFormat;

            if (rawData != null && rawData.Count > xIndex && xIndex >= 0)
            {
                if (Series.YValuesPerPoint < 4)
                {
                    return Series.Points[xIndex].YValues[0].ToString(Format);
                }
                FXChartData data = rawData.ElementAt(xIndex);
                textFormat = data.FullTimestampDesc + " H:" + data.HighDesc + " L:" + data.LowDesc + " O:" + data.OpenDesc + " C:" + data.CloseDesc;
            }
            else
            {
                return "";
            }

            return textFormat;
        }

        /// <summary>
        /// Scans from the end and returns the highest index whose timestamp is at or before the
        /// target. Example: timestamps 100, 200, 300 with target 250 give 1, and 50 gives -1.
        /// rawData must be set.
        /// </summary>
        public int IndexForTimestamp(long timestamp)
        {
            int retValue = -1;
            int sz = rawData.Count - 1;
            
            while (sz >= 0)
            {
                FXChartData c = rawData[sz];
                if (c.Timestamp <= timestamp)
                {
                    retValue = sz;
                    break;
                }
                sz--;
            }

            return retValue;
        }

        /// <summary>
        /// Rewrites entry 1 in place and returns the same list every time, so earlier callers see
        /// the text change.
        /// </summary>
        public override List<FXLegendText> LegendAtIndex(int x)
        {
            LegendList[1].Text = GetLegendText(x);
            return LegendList;
        }

        public override String LegendIdentifier()
        {
            return Identifier;
        }

        public override String LegendName()
        {
            return LegendTitle;
        }

        #region Extra property
        protected FXChartStyle.StyleTheme Theme;

        protected FXChartConst.FXChartType ChartType;

        /// <summary>
        /// Comma-separated field names read from each Y item, or null when yValue holds the values
        /// directly.
        /// </summary>
        protected string yFields;
        protected IEnumerable yValue;

        protected string xField;
        protected IEnumerable xValue;

        /// <summary>
        /// "Value" whenever the index list is generated or supplied, used as the X field name in
        /// DataBindXY.
        /// </summary>
        protected string xIndexField;
        protected IEnumerable xIndexValue;

        /// <summary>
        /// Transparent until SetSeries picks the given colour or the theme default.
        /// </summary>
        public Color SeriesColor = Color.Transparent;

        /// <summary>
        /// Null until the first AddSeriesBase call with non-null X and Y sources.
        /// </summary>
        public Series Series;

        // A series attached to another one; FXChartDetail leaves it out of the Y scale.
        public bool IsSubSeries { get; set; }

        #endregion
}
}
