/*
 * Base class for chart studies: it takes price bars, has a subclass fill result series, and hands
 * those series and their legend lines to a chart panel. SetRawData stores the bars and either runs
 * Compute from a start index or runs ComputeAll, which also rebuilds the legend list. AddToChart
 * or the chart-detail constructor binds a panel; UpdateSeries then pads each result to the bar
 * count and registers it with that panel. Legend slot 0 is the study's own title, and slot n+1
 * belongs to ListResult[n]. The lock object guards only the single m_resultSet slot, in
 * RemoveValue and Clear.
 */
using System;
using System.Collections.Generic;
using System.Text;
using zalviVo;
using zalviVo.Drawing;
using System.Drawing;
using zalviVo.ChartSeries;
using pelraTro.Data;
using System.Linq;


namespace pelraTro.Study
{
    /// <summary>
    /// inter class between ifxchart and fxtastudy.
    /// In MVC pattern ifxchart is the model, and this class will receive the datarelated to study from the model.
    /// It will then compute the actual result and push the result back to the model.
    /// </summary>
    public abstract partial class FXTAStudy : zalviVo.Data.IFXChartLegend
    {
        /// <summary>
        /// Plain members are numbered 0 to 6 in declaration order. Each alias below shares its
        /// target's number, so HL2 == MEDIAN. For a shared number, .NET does not define which of
        /// the names Enum.ToString returns.
        /// </summary>
        public enum StudyCalculationPrice
        {
            CLOSE,
            OPEN,
            HIGH,
            LOW,
            MEDIAN,
            TYPICAL,
            WEIGHTED,

            // Other names callers use for the same prices.
            Close = CLOSE, CS_PRICE_CLOSE = CLOSE, Open = OPEN, High = HIGH, Low = LOW,
            HL2 = MEDIAN, HLC3 = TYPICAL, CS_PRICE_TYPICAL = TYPICAL, WeightedClose = WEIGHTED
        }

        /// <summary>
        /// SMA is 0 and EMA is 1; the aliases below reuse those numbers.
        /// </summary>
        public enum StudyMovingAverageMethod
        {
            SMA,
            EMA,

            // Other names callers use for the same methods.
            SIMPLE = SMA, Simple = SMA, EXPONENTIAL = EMA
        }

        /// <summary>
        /// Taken only by RemoveValue and Clear, around reads and writes of m_resultSet.
        /// </summary>
        protected readonly Object m_lock;
        protected FXTAParameter[] m_param = null;
        protected String decimalFormat;
        /// <summary>
        /// Scale of 10^10 used by RoundDouble to keep ten decimal places.
        /// </summary>
        private static readonly long prec = 10000000000;
        /// <summary>
        /// Set through SetDecimalPlace. It is passed to the chart with every series and is the base
        /// for GetPriceDecimalPlaces when places are not fixed.
        /// </summary>
        private int m_nDecimalPlace;
        protected FXChartConst.FXChartType chartType;
        protected zalviVo.ChartDetail.FXChartDetail chartDetail;
        protected FXChart chart;
        /// <summary>
        /// The one result that Clear takes out of ListResult and RemoveValue trims; it may be null.
        /// </summary>
        protected FXTAStudyResult m_resultSet;
        protected List<FXTAStudyResult> ListResult;
        /// <summary>
        /// Y-axis grid values. They stay null until a subclass sets them or
        /// UpdateAxisCustomLabelUsingMaxMin builds them.
        /// </summary>
        protected List<double> ListAxisLabels;
        /// <summary>
        /// Slot 0 holds the study title; slot n+1 holds the text for ListResult[n].
        /// </summary>
        protected List<FXLegendText> ListLegend;
        /// <summary>
        /// Copy of ListLegend made by GetDataDescriptionAt and returned by LegendAtIndex.
        /// </summary>
        protected List<FXLegendText> LegendTextList;

        /// <summary>
        /// Bars that Compute works on; SetRawData assigns them before any computation runs.
        /// </summary>
        public List<FXChartData> RawData { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set; }

        /// <summary>
        /// Time-axis source for every series. Its count is the length each result set is padded to
        /// in UpdateSeries.
        /// </summary>
        public List<FXChartData> RawDataShiftLeft { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set; }

        /// <summary>
        /// Either the short name alone (chart-detail constructor) or the short name with the chart
        /// ID wrapped in "%%", e.g. "RSI%%12%%".
        /// </summary>
        protected String Identifier { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set; }

        /// <summary>
        /// Nullable; subclasses set it through the protected setter.
        /// </summary>
        public FXTAChartConst.FXTAStudy? StudyIdentifier { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected set; }

        /// <summary>
        /// Taken from FXTAChartManager by the chart and parameterless constructors; the
        /// chart-detail constructor leaves it at 0.
        /// </summary>
        protected Int64 nUniversalChartID { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private set; }

        public String SeriesIdentifier { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return Identifier; } }

        /// <summary>
        /// Constructor for study for incremental update.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public FXTAStudy(FXChart chart)
        {
            // GetShortName is abstract, so the call below runs the subclass override before that
            // subclass's own constructor body has run.
            m_lock = new Object();
            decimalFormat = "";
            nUniversalChartID = FXTAChartManager.GetNextUniversalChartID();
            Identifier = GetShortName() + "%%" + nUniversalChartID + "%%";
            ListResult = new List<FXTAStudyResult>();
            ListLegend = new List<FXLegendText>();
            this.chart = chart;
        }

        /// <summary>
        /// Constructor for study for initial incremental update.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public FXTAStudy(zalviVo.ChartDetail.FXChartDetail chartDetail) //Extra Panel
        {
            m_lock = new Object();
            decimalFormat = "";
            // Unlike the other constructors, no chart ID is added here, and the chart field stays
            // unset.
            Identifier = GetShortName();
            ListResult = new List<FXTAStudyResult>();
            // This constructor creates ListLegend here. UpdateWithChartDetail reads
            // ListLegend.Count, so ListLegend must be set before this call is reached.
            ListLegend = new List<FXLegendText>();
            // Binds the panel at once, so UpdateSeries and the legend header run during
            // construction.
            UpdateWithChartDetail(chartDetail);
        }

        /// <summary>
        /// Constructor for study for bulk computation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public FXTAStudy()
        {
            m_lock = new Object();
            decimalFormat = "";
            nUniversalChartID = FXTAChartManager.GetNextUniversalChartID();
            Identifier = GetShortName() + "%%" + nUniversalChartID + "%%";
            ListResult = new List<FXTAStudyResult>();
            ListLegend = new List<FXLegendText>();
        }

        #region IFXTAChartStudy Members

        /// <summary>
        /// Must describe the parameters that SetParameter later supplies.
        /// </summary>
        public abstract FXTAParameter[] RequiredParameter();

        public abstract String GetName();

        public abstract String GetShortName();

        /// <summary>
        /// Picks the main panel or a new panel in AddToChart; a false result also turns off custom
        /// axis labels.
        /// </summary>
        public abstract Boolean IsShowInExtraPanel();

        protected abstract Boolean IsFixedDecimalPlaces();

        protected abstract int GetDecimalPlacesAdjustment();

        /// <summary>
        /// When true, axis labels come from the series' max and min rather than from
        /// ListAxisLabels.
        /// </summary>
        protected abstract Boolean IsUseMaxMinCustomLabel();

        /// <summary>
        /// The main method which will be invoked by the chart when the chart receive an 
        /// incremental update.
        /// The Implement class need to override this method and add its own calculation
        /// logic.
        /// </summary>
        public abstract void Compute(int startIdx);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected internal void AddValue(double? value, long time)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected internal void UpdateValue(int index, double? value, long time)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected internal void RemoveValue(int index)
        {
            // The same lock as Clear, so a removal cannot run while m_resultSet is being cleared
            // and set to null.
            lock (m_lock)
            {
                if (m_resultSet != null)
                {
                    m_resultSet.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Intermediate method to signal FXTAChart to remove the current study
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void RemoveFromChart()
        {
            // Needs chartDetail to be set by AddToChart or by the chart-detail constructor; every
            // result series is removed by its own identifier.
            foreach (FXTAStudyResult studyResult in ListResult)
            {
                chartDetail.RemoveSeries(studyResult.Identifier, true);
            }
            chartDetail.RemoveLegendSource(this);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public virtual void AddToChart()
        {
            zalviVo.ChartDetail.FXChartDetail chartDetail = null;
            // Main-panel studies draw over the price chart; others get the panel that
            // GetNextChartDetail returns.
            if (IsShowInExtraPanel() == false)
            {
                chartDetail = chart.GetMainChartDetail();
            }
            else
            {
                chartDetail = chart.GetNextChartDetail();
            }

            UpdateWithChartDetail(chartDetail);
        }

        /// <summary>
        /// Update chart detail information to current FXTA study. 
        /// Invoked after FXChartDetail panel has been initialized.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void UpdateWithChartDetail(zalviVo.ChartDetail.FXChartDetail chartDetail)
        {
            this.chartDetail = chartDetail;
            UpdateSeries();

            // Adds the title header only once, so binding again does not duplicate slot 0.
            if (ListLegend.Count == 0)
            {
                ListLegend.Add(new FXLegendText((LegendName()), System.Drawing.Color.Transparent));
            }
        }

        /// <summary>
        /// Update FXChart drawing
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void UpdateSeries()
        {
            zalviVo.ChartSeries.FXSeries series = null;

            // With no panel bound, nothing is drawn and no legend source is added.
            if (chartDetail == null)
            {
                return;
            }

            foreach (FXTAStudyResult fxtaObj in ListResult)
            {
                if (RawDataShiftLeft != null)
                {
                    if (fxtaObj.resultType == FXTAStudyResult.FXTAResultType.RESULT_DOUBLE)
                    {
                        // Pads with nulls at the end until the value list is as long as the time
                        // axis, e.g. 95 results over 100 bars gets 5 nulls.
                        while (fxtaObj.ResultSet.Count < RawDataShiftLeft.Count)
                        {
                            //make EA generated chart list end with the newest value
                            fxtaObj.ResultSet.Add(null);
                        } //while
                        // A single-value series: one "Value" field per point, plotted against
                        // "TimestampDesc".
                        chartDetail.AddSeries(fxtaObj.Identifier,
                                               RawDataShiftLeft,
                                               "TimestampDesc",
                                               fxtaObj.ResultSet,
                                               "Value",
                                               1,
                                               GetDecimalPlace(),
                                               this.IsShowInExtraPanel(),
                                               fxtaObj.Color,
                                               fxtaObj.ChartType,
                                               fxtaObj.LegendTitle,
                                               null,
                                               fxtaObj.nBorderWidth,
                                               fxtaObj.lineStyle);
                    }
                    else if (fxtaObj.resultType == FXTAStudyResult.FXTAResultType.RESULT_RANGE)
                    {
                        // A range result is padded the same way, with typed nulls.
                        while (fxtaObj.ResultSetRange.Count < RawDataShiftLeft.Count)
                        {
                            fxtaObj.ResultSetRange.Add((FXRangeChartData)null);
                        } //while
                        // Two values per point, read from the "High" and "Low" fields.
                        series = chartDetail.AddSeries(fxtaObj.Identifier,
                                               RawDataShiftLeft,
                                               "TimestampDesc",
                                               fxtaObj.ResultSetRange,
                                               "High,Low",
                                               2,
                                               GetDecimalPlace(),
                                               this.IsShowInExtraPanel(),
                                               fxtaObj.Color,
                                               fxtaObj.ChartType,
                                               fxtaObj.LegendTitle,
                                               null);
                        // Sent behind the other series so the range fill does not cover the lines.
                        chartDetail.SendSeriesToBack(series);
                    } //if else
                    chart.UpdateDrawing(chartDetail.chartIdentifier);
                } //if
                // Runs once for each result, even when RawDataShiftLeft is null and no series was
                // added.
                UpdateAxisCustomLabel();
            }
            // Registered once after the loop, even when ListResult is empty.
            chartDetail.AddLegendSource(this, System.Drawing.Color.Black);
        }

        /// <summary>
        /// Update the axis with pre-defined labels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void UpdateAxisCustomLabel()
        {
            // Custom labels apply only to studies in their own panel.
            if ((IsShowInExtraPanel() == false) || (chartDetail == null))
            {
                return;
            }

            if (IsUseMaxMinCustomLabel())
            {
                UpdateAxisCustomLabelUsingMaxMin();
            }
            else
            {
                if (ListAxisLabels != null)
                {
                    chartDetail.SetCustomYAxisGrid(ListAxisLabels);
                }
            }
        }

        /// <summary>
        /// Update the axis with pre-defined labels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void UpdateAxisCustomLabelUsingMaxMin()
        {
            double max;
            double middle;
            double min = 0;

            if (chartDetail != null)
            {
                // Looks up the series by the study Identifier, not by a result identifier.
                if (chartDetail.GetSeriesByIdentifier(Identifier) != null)
                {
                    max = chartDetail.GetSeriesByIdentifier(Identifier).Max;
                    middle = chartDetail.GetSeriesByIdentifier(Identifier).Min;
                    // Labels in order: the series Max, the series Min, then 0.
                    ListAxisLabels = new List<double>();
                    ListAxisLabels.Add(max);
                    ListAxisLabels.Add(middle);
                    ListAxisLabels.Add(min);
                    chartDetail.SetCustomYAxisGrid(ListAxisLabels);
                }
            }
        }

        #endregion

        #region Study Parameter API

        /// <summary>
        /// Set the study parameter 
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public virtual void SetParameter(FXTAParameter[] param)
        {
            // Stores the array reference as given.
            m_param = param;
        }

        /// <summary>
        /// Update the study parameter
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public virtual void UpdateParameter(FXTAParameter[] param)
        {
            SetParameter(param);
        }

        /// <summary>
        /// Return all the paramter for current study.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public FXTAParameter[] GetParameter()
        {
            return m_param;
        }

        /// <summary>
        /// Return the outcome of GetParameter but in a string format separated by comma.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public string GetParameterString()
        {
            string param = "";
            if (m_param != null)
            {
                for (int i = 0; i < m_param.Length; i++)
                {
                    FXTAParameter parameter = m_param[i];
                    // Only INTERVAL and FACTOR values are written; other kinds are skipped.
                    if (parameter.GetValueType() == FXTAParameter.ValueType.INTERVAL)
                    {
                        param += parameter.GetInterval() + ",";
                    }
                    else if (parameter.GetValueType() == FXTAParameter.ValueType.FACTOR)
                    {
                        param += parameter.GetFactor() + ",";
                    }
                }

                int paramLength = param.Length;
                // Drops the trailing comma, e.g. interval 14 and factor 2 give "14,2". No
                // parameters, or a null array, gives "".
                if (paramLength > 0)
                {
                    param = param.Remove(paramLength - 1);
                }
            }
            return param;
        }


        #endregion

        #region TA Study helper function and API
        /// <summary>
        /// Get the description of the study name and its parameter.
        /// The return value will be used as FXTAStudyResult LegendTitle.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public String GetLegendTitle()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(GetShortName());
            // GetParameter must return a non-null array here.
            if (GetParameter().Length > 0)
            {
                sb.Append(" ");
                for (int i = 0; i < GetParameter().Length; i++)
                {
                    FXTAParameter parameter = GetParameter()[i];
                    if (parameter.GetValueType() == FXTAParameter.ValueType.FACTOR)
                    {
                        sb.Append(parameter.GetFactor());
                        sb.Append(",");
                    }
                    else if (parameter.GetValueType() == FXTAParameter.ValueType.INTERVAL)
                    {
                        sb.Append(parameter.GetInterval());
                        sb.Append(",");
                    }
                }

                // Removes the last character. Usually that is a trailing comma, e.g. "MA 14,2". If
                // no parameter is INTERVAL or FACTOR, it removes the space and leaves only the
                // short name.
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Clear previously computed result set
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected internal virtual void Clear()
        {
            lock (m_lock)
            {
                // The result is taken out of ListResult before ClearResultSet sets m_resultSet to
                // null. Swapping the two steps would make Remove look for null.
                ListResult.Remove(m_resultSet);
                ClearResultSet(ref m_resultSet);
            }
        }

        /// <summary>
        /// Constructor a new decimal formatting pattern according to the internal result value
        /// and study constructor
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void SetDecimalFormatPattern()
        {
            int dp = GetPriceDecimalPlaces();
            // Builds "0." followed by one zero per place, e.g. 3 places gives "0.000". Zero places
            // gives "0.".
            StringBuilder sb = new StringBuilder("0.");
            for (int i = 0; i < dp; i++)
            {
                sb.Append("0");
            }
            decimalFormat = sb.ToString();
        }

        /// <summary>
        /// Method to perform computation on selected TAStudy
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void ComputeAll()
        {
            // Recomputes from the first bar.
            Compute(0);
            ListLegend.Clear();
            // ListLegend was just cleared, so Count is 0 and never equals ListResult.Count + 1.
            // The legend is therefore always rebuilt: the title first, then one entry per result
            // with its color.
            if (ListLegend.Count != ListResult.Count + 1)
            {
                ListLegend = new List<FXLegendText>(ListResult.Count + 1);
                ListLegend.Add(new FXLegendText((LegendName()), Color.Transparent));
                foreach (FXTAStudyResult studyResult in ListResult)
                {
                    ListLegend.Add(new FXLegendText((studyResult.LegendTitle), studyResult.Color));
                }
            }
        }
        #endregion

        #region utils
        /// <summary>
        /// Round a double to ten decimal places
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected static double RoundDouble(double d)
        {
            // Adds ±0.5 before the cast, which truncates toward zero, so halves round away from
            // zero. For example, 1.23456789015 becomes 12345678902 and then 1.2345678902.
            // Magnitudes above about 9.2e8 overflow a long after scaling.
            return (((long)(d * prec + (d >= 0 ? .5 : -.5))) / (double)prec);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected static void ClearResultSet(ref FXTAStudyResult result)
        {
            // The ref parameter lets the caller's field be set to null after the result is
            // emptied.
            if (result != null)
            {
                result.Clear();
                result = null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected int GetPriceDecimalPlaces()
        {
            // Fixed studies use the adjustment alone. Otherwise it is added to the price places,
            // e.g. 5 + 2 = 7.
            if (IsFixedDecimalPlaces())
                return GetDecimalPlacesAdjustment();
            else
                return GetDecimalPlace() + GetDecimalPlacesAdjustment();
        }

        #endregion

        #region decimal place helper functions

        /// <summary>
        /// Set the number of decimal place to be output by the study.
        /// Used to reduce the memory footprint of the study result and also output format.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public virtual void SetDecimalPlace(int dp)
        {
            m_nDecimalPlace = dp;
        }


        /// <summary>
        /// Get the number of decimal place to be output by the study.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected internal int GetDecimalPlace()
        {
            return m_nDecimalPlace;
        }
        #endregion

        /// <summary>
        /// Set all the chartData to the study, and perform computation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetRawData(List<FXChartData> rawData, List<FXChartData> rawDataShiftLeft, int startIndex)
        {
            try
            {
                RawData = rawData;
                RawDataShiftLeft = rawDataShiftLeft;
                // A positive start index runs an incremental Compute and leaves the legend list as
                // it is; 0 or less runs ComputeAll.
                if (startIndex > 0)
                {
                    Compute(startIndex);
                }
                else
                {
                    ComputeAll();
                }
            }
            catch (Exception)
            {
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public List<FXLegendText> GetDataDescriptionAt(int x)
        {
            // For a negative x nothing is updated, and LegendTextList keeps its previous contents.
            if (x >= 0)
            {
                for (int n = 0; n < ListResult.Count; n++)
                {
                    FXTAStudyResult fxtaObj = ListResult[n];
                    // Slot n+1 must exist; a result without a legend slot is skipped.
                    if (ListLegend.Count() > n + 1)
                    {
                        FXLegendText legendText = ListLegend[n + 1];
                        if (x < fxtaObj.Count())
                        {
                            double? d = fxtaObj.ResultSet[x];
                            if (d != null)
                            {
                                // The text is the result's legend title followed by the value at
                                // bar x in decimalFormat. An empty format gives the default double
                                // text.
                                legendText.Text = fxtaObj.LegendTitle + fxtaObj.ResultSet[x].Value.ToString(decimalFormat);
                                legendText.Color = fxtaObj.Color;
                                ListLegend[n + 1] = legendText;
                                continue;
                            }
                        }
                        legendText.Text = "";
                    }
                } //for

                if (ListLegend.Count > 0) {
                    // ToList makes a new list, so LegendTextList keeps its order even when
                    // ListLegend is later rebuilt.
                    LegendTextList = ListLegend.ToList();
                } //if
             }
            return ListLegend;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override List<FXLegendText> LegendAtIndex(int x)
        {
            GetDataDescriptionAt(x);
            // Returns the copy, not ListLegend. It is null if GetDataDescriptionAt has never run
            // with x >= 0.
            return LegendTextList;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override string LegendIdentifier()
        {
            return Identifier;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override string LegendName()
        {
            // Equals GetLegendTitle, so the header reads like "MA 14,2".
            return GetLegendTitle();
        }

        //inter class to quickly return user's custom indicator
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public Boolean IsAlgoTradeCustomStudy()
        {
            // Matches the exact type only; a subclass of FXTAStudyCustom returns false.
            return this.GetType() == typeof(FXTAStudyCustom);
        }
    }
}
