using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using pelraTro.Data;
using zalviVo;
using zalviVo.ChartDetail;
using static zalviVo.FXChartConst;
using pelraTro.Util;

namespace pelraTro.Study
{
    /// <summary>
    /// For user custom indicator
    /// </summary>
    public class FXTAStudyCustom : FXTAStudy
    {
        private FXTAStudyResult m_resultSet2;
        private FXTAStudyResult m_resultSet3;

        private List<List<double?>> m_resultSetList;
        private int nIndicatorBufferSize;

        private int Interval1;
        private int Interval2;
        private int Interval3;
        private string sShortName; //store short form of indicator name

        //MinCustomYAxis and numMaxCustomYAxis are used to label custom min and max on the Y axis;
        //like the chart detail's, they start at "no bound" so an unset one does not pull the axis to 0.
        private double numMinCustomYAxis = double.MaxValue;
        private double numMaxCustomYAxis = double.MinValue;

        private List<StripLine> stripLines;

        private Color latestStripColor;
        private ChartDashStyle latestStripStyle;
        private int nLatestBorderWidth;
        private int? nChartWindowsHeight; //nil is allowed
        private bool bFixedDecimalPlaces;
        private int nDecimalPlacesAdjustment;

        private Color HistogramColor {
            get;
            set;
        }

        private Color MACDColor {
            get;
            set;
        }

        private Color SignalColor {
            get;
            set;
        }

        private FXTAParameter[] parameterList;
        public IFXTAStudyExecutor executor
        {
            get;
            private set;
        }

        public bool bHideTestIndicators {
            get;
            set;
        }
        public bool bShowInExtraPanel;

        /// <summary>
        /// The custom indicator of an algo-trade program, drawn by the control that hosts it. The
        /// levels start with the FXStripLine defaults.
        /// </summary>
        public FXTAStudyCustom(IFXTAStudyExecutor executor) : base()
        {
            this.executor = executor;
            m_resultSetList = new List<List<double?>>();
            stripLines = new List<StripLine>();
            m_emptyValueList = new List<double?>();
            m_beginValueList = new List<int?>();
            m_shiftValueList = new List<int?>();
            latestStripStyle = FXStripLine.DEFAULT_LINE_STYLE;
            nLatestBorderWidth = FXStripLine.DEFAULT_BORDER_WIDTH;
            latestStripColor = FXStripLine.DEFAULT_BORDER_COLOR;
        }

        /// <summary>
        /// To assign a chart object to this indicator
        /// </summary>
        /// <param name="chart"></param>
        public void SetChart(FXChart chart)
        {
            // The chart is assigned without taking m_lock.
            this.chart = chart;
        }

        /// <summary>
        /// For checking, to test whether the chart object is assigned to this indicator
        /// </summary>
        /// <returns></returns>
        public bool IsAttachedToChart()
        {
            return chart != null;
        }

        /// <summary>
        /// To get the chart object
        /// </summary>
        /// <returns></returns>
        public FXChart GetChart()
        {
            return this.chart;
        }

        /// <summary>
        /// Observe required parameters
        /// </summary>
        /// <returns></returns>
        public override FXTAParameter[] RequiredParameter()
        {
            return new FXTAParameter[] { };
        }

        /// <summary>
        /// Required to observe the list of parameters
        /// </summary>
        /// <param name="parameterList"></param>
        public void SetParameterList(FXTAParameter[] parameterList)
        {
        }

        //Set parameter
        #region SetParameter function

        /// <summary>
        /// The function to set parameters. When this indicator has been created, user MUST use the function.
        /// </summary>
        /// <param name="param"></param>
        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            // MACDColor is fixed to red every time parameters are set. It is applied to the second
            // result set in UpdateParameter.
            MACDColor = Color.Red;
        }

        #endregion

        //This function is used to update the parameter setting.
        public override void UpdateParameter(FXTAParameter[] param)
        {
            //Call the inherited one to ensure param value inside the object is updated
            base.UpdateParameter(param);

            // The colours are applied in order: HistogramColor to result 1, MACDColor to result 2
            // and SignalColor to result 3. Each null set is skipped.
            if (m_resultSet != null)
            {
                if (!HistogramColor.IsEmpty) {
                    m_resultSet.Color = HistogramColor;
                }
                chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);

            }
            if (m_resultSet2 != null)
            {
                m_resultSet2.Color = MACDColor;
                chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);

            }
            if (m_resultSet3 != null)
            {
                m_resultSet3.Color = SignalColor;
                chartDetail.UpdateChartColor(m_resultSet3.Identifier, m_resultSet3.Color);

            }
        }

        /// <summary>
        /// Get the indicator name
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "Custom Indicator";
        }

        /// <summary>
        /// Get short form of indicator name 
        /// </summary>
        /// <returns></returns>
        public override string GetShortName()
        {
            return this.sShortName;
        }

        /// <summary>
        /// Set short form of indicator name
        /// </summary>
        /// <param name="sShortName"></param>
        public void SetShortName(string sShortName)
        {
            this.sShortName = sShortName;
        }

        /// <summary>
        /// Determine whether custom indicator in Extra Panel
        /// </summary>
        /// <returns></returns>
        public override bool IsShowInExtraPanel()
        {
            return this.bShowInExtraPanel;
        }

        /// <summary>
        /// Determine whether to show custom min/max Y axis.
        /// </summary>
        /// <returns></returns>
        protected override bool IsUseMaxMinCustomLabel()
        {
            return true;
        }

        /// <summary>
        /// Determine whether the indicator has fixed decimal places
        /// </summary>
        /// <returns></returns>
        protected override bool IsFixedDecimalPlaces()
        {
            return bFixedDecimalPlaces;
        }

        /// <summary>
        /// Get the indicator decimal places adjustment
        /// </summary>
        /// <returns></returns>
        protected override int GetDecimalPlacesAdjustment()
        {
            return nDecimalPlacesAdjustment;
        }

        //Set data
        #region set data

        /// <summary>
        /// Assign a list of indicator buffer. Using this variable because it is in order.
        /// </summary>
        /// <param name="m_resultSetList"></param>
        public void AssignIndexBuffers(List<List<double?>> m_resultSetList)
        {
            // The buffers are replaced under m_lock so that Compute never binds a half-replaced
            // list.
            lock (m_lock)
            {
                // Only the references to the inner lists are taken, not their contents. Later
                // changes the caller makes to those inner lists are seen by Compute.
                this.m_resultSetList.Clear();
                this.m_resultSetList.AddRange(m_resultSetList);
            }
        }

        /// <summary>
        /// The function assigns the indicator buffers to the result sets
        /// </summary>
        /// <param name="startIdx"></param>
        public override void Compute(int startIdx)
        {
            // The decimal format and decimal places are set before the buffers are bound, so the
            // new values are shown with the current settings.
            SetDecimalFormatPattern();
            this.SetDecimalPlace(GetPriceDecimalPlaces());

            FXTAStudyResult tempResult;
            lock (m_lock)
            {
                for (int i = 0; i < m_resultSetList.Count; i++)
                {
                    // ListResult must hold at least as many entries as there are assigned buffers,
                    // otherwise indexing throws. Buffer i is bound to result i, and result 0 also
                    // becomes m_resultSet.
                    tempResult = ListResult[i];
                    if (i == 0)
                    {
                        m_resultSet = tempResult;
                    }
                    tempResult.ResultSet = m_resultSetList[i];
                }
            }
        }

        /// <summary>
        /// Add a result set into the chart
        /// </summary>
        public override void AddToChart()
        {
            lock (m_lock)
            {
                // The base class adds the series first. The custom Y range and strip line colour
                // stored while detached are then passed to chartDetail.
                base.AddToChart();
                chartDetail.SetCustomMinYAxis(this.numMinCustomYAxis);
                chartDetail.SetCustomMaxYAxis(this.numMaxCustomYAxis);
                chartDetail.SetSpecificStripLineColor(latestStripColor);
                // Lines are added only when at least one level exists.
                if (stripLines.Count > 0)
                {
                    chartDetail.AddStripLineToYAxis(stripLines);

                }

            }
        }

        /// <summary>
        /// Update the custom minimum of the Y axis
        /// </summary>
        /// <param name="numMinCustomYAxis"></param>
        public void UpdateMinCustomYAxis(double numMinCustomYAxis)
        {
            lock (m_lock)
            {
                if (chartDetail != null)
                {
                    chartDetail.SetCustomMinYAxis(numMinCustomYAxis);
                }
                else if (this.numMinCustomYAxis > numMinCustomYAxis)
                {
                    this.numMinCustomYAxis = numMinCustomYAxis;
                }
            }
        }

        /// <summary>
        /// Update the custom maximum of the Y axis
        /// </summary>
        /// <param name="numMaxCustomYAxis"></param>
        public void UpdateMaxCustomYAxis(double numMaxCustomYAxis)
        {
            lock (m_lock)
            {
                if (chartDetail != null)
                {
                    chartDetail.SetCustomMaxYAxis(numMaxCustomYAxis);
                }
                else if (this.numMaxCustomYAxis < numMaxCustomYAxis)
                {
                    this.numMaxCustomYAxis = numMaxCustomYAxis;
                }
            }
        }

        /// <summary>
        /// Add horizontal levels. Set default values by incremental, to indicate the indice, one after one.
        /// </summary>
        /// <param name="nTotalLevels"></param>
        public void AddHorizontalLevels(int nTotalLevels)
        {
            lock (m_lock)
            {
                int count = 0;
                // Calling this replaces every existing level. New levels sit at offset 0 and are
                // named "0" to "n-1", and a count of 0 or less leaves no levels.
                if (stripLines.Count > 0 ) {
                    stripLines.Clear();
                }
                while (count < nTotalLevels)
                {
                    stripLines.Add((StripLine)new FXStripLine(0, "", count.ToString(), latestStripStyle, nLatestBorderWidth, latestStripColor));
                    count++;
                }
                // This pushes the new set to the Y axis when attached, because the count has
                // changed.
                AddStripLinesToStudy();
            }
        }

        /// <summary>
        /// Assign values to all horizontal levels.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="nNewVal"></param>
        /// <returns></returns>
        public bool UpdateHorizontalLevelValue(int index, double nNewVal)
        {
            bool nResult;
            lock (m_lock)
            {
                // Only level indices 0 to 31 are accepted. Anything outside that range leaves the
                // list untouched and returns false.
                if (index < 32 && index >= 0)
                {
                    if (index < stripLines.Count) {
                        stripLines[index].IntervalOffset = nNewVal;
                    } else {
                        //Create indexes if not exists
                        while (index >= stripLines.Count)
                        {
                            stripLines.Add((StripLine)new FXStripLine(nNewVal, "", index.ToString(), latestStripStyle, nLatestBorderWidth, latestStripColor));
                        }
                    }
                    AddStripLinesToStudy();
                    nResult = true;
                } else {
                    nResult = false;
                }
            }
            return nResult;
        }

        /// <summary>
        /// Change the text of the horizontal levels
        /// </summary>
        /// <param name="index"></param>
        /// <param name="sNewVal"></param>
        public void UpdateHorizontalLevelText(int index, string sNewVal)
        {
            lock (m_lock)
            {

                // An index past the end pads the list up to that index. Every padded line carries
                // the new text and the name index.ToString(). A negative index is not checked
                // here.
                if (index < stripLines.Count)
                {
                    stripLines[index].Text = sNewVal;
                }
                else
                {
                    //Create a new stripline for the index
                    while (index >= stripLines.Count)
                    {
                        stripLines.Add((StripLine)new FXStripLine(0, sNewVal, index.ToString(), latestStripStyle, nLatestBorderWidth, latestStripColor));
                    }
                }
                AddStripLinesToStudy();
            }

        }

        /// <summary>
        /// Change the color in Argb of the Horizontal levels
        /// </summary>
        /// <param name="nNewColorCode"></param>
        public void UpdateHorizontalLevelColor(int nNewColorCode)
        {
            //Using lock to prevent updating collection when looping
            lock (m_lock)
            {
                // The code reads the int as 0x00RRGGBB, and anything in the top byte is discarded,
                // so the colour is always fully opaque. For example, 0x336699 gives R=51, G=102,
                // B=153.
                int nRed = (nNewColorCode >> 16) & 0xff;
                int nGreen = (nNewColorCode >> 8) & 0xff;
                int nBlue = (nNewColorCode & 0xff);
                latestStripColor = Color.FromArgb(nRed, nGreen, nBlue);

                // While the indicator is detached, only latestStripColor is stored. AddToChart
                // later passes it to the chart through SetSpecificStripLineColor.
                if (chartDetail != null)
                {
                    chartDetail.SetSpecificStripLineColor(latestStripColor);
                    foreach (StripLine sl in stripLines)
                    {
                        sl.BorderColor = latestStripColor;
                    }
                }
            }
        }

        /// <summary>
        /// Overloaded methods in Argb colour scheme for setting the index colour
        /// If index is bigger than the count of strip lines, add new ones in the strip lines.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="nNewColorCode"></param>
        public void UpdateHorizontalLevelColor(int index, int nNewColorCode)
        {
            lock (m_lock)
            {

                int nRed = (nNewColorCode >> 16) & 0xff;
                int nGreen = (nNewColorCode >> 8) & 0xff;
                int nBlue = nNewColorCode & 0xff;
                Color clr = Color.FromArgb(nRed, nGreen, nBlue);
                // An index past the end pads the list. Every padded line gets the new colour,
                // while style and width come from the latest shared settings.
                if (index < stripLines.Count)
                {
                    // Only this line's colour changes. latestStripColor is left alone, so later
                    // new lines still use the shared colour.
                    stripLines[index].BorderColor = clr;
                }
                else
                {
                    //Create a new strip line
                    while (index >= stripLines.Count)
                    {
                        stripLines.Add((StripLine)new FXStripLine(0, "", index.ToString(), latestStripStyle, nLatestBorderWidth, clr));
                    }
                }
                AddStripLinesToStudy();
            }
        }

        /// <summary>
        /// To Change the line style
        /// </summary>
        /// <param name="lineStyle"></param>
        public void UpdateHorizontalLevelStyle(ChartDashStyle lineStyle)
        {
            lock (m_lock)
            {

                // The style is stored as well as applied, so lines created afterwards use it too.
                latestStripStyle = lineStyle;
                foreach (StripLine sl in stripLines)
                {
                    sl.BorderDashStyle = latestStripStyle;
                }
            }
        }

        /// <summary>
        /// Set Width, Style and Colour for horizontal strip line all together
        /// </summary>
        /// <param name="lineStyle"></param>
        /// <param name="line_width"></param>
        /// <param name="clr"></param>
        public void UpdateHorizontalLevelStyle(ChartDashStyle? lineStyle, int? line_width, Color clr)
        {
            lock (m_lock)
            {
                // A null style or width keeps the current shared value. All existing lines are
                // then reset to the shared style, width and colour, which overwrites any per-index
                // settings.
                if (lineStyle.HasValue) {
                    latestStripStyle = lineStyle.Value;
                }
                if (line_width.HasValue) {
                    nLatestBorderWidth = line_width.Value;
                }
                // Color.Empty means "keep the current colour", so callers can change only the
                // style or width.
                if (clr != null && (!clr.IsEmpty)) {
                    latestStripColor = clr;
                }

                foreach (StripLine sl in stripLines) {
                    sl.BorderDashStyle = latestStripStyle;
                    sl.BorderWidth = nLatestBorderWidth;
                    sl.BorderColor = latestStripColor;
                }
            }
        }

        /// <summary>
        /// To Change the line style
        /// </summary>
        /// <param name="index"></param>
        /// <param name="lineStyle"></param>
        public void UpdateHorizontalLevelStyle(int index, ChartDashStyle lineStyle)
        {
            lock (m_lock)
            {

                // An index past the end pads the list, and each new line takes the given style.
                // The shared latestStripStyle is not changed.
                if (index < stripLines.Count)
                {
                    stripLines[index].BorderDashStyle = lineStyle;
                }
                else
                {
                    //Create a new strip line
                    while (index >= stripLines.Count)
                    {
                        stripLines.Add((StripLine)new FXStripLine(0, "", index.ToString(), lineStyle, nLatestBorderWidth, latestStripColor));
                    }
                }
                AddStripLinesToStudy();
            }
        }

        /// <summary>
        /// To Change the line width
        /// </summary>
        /// <param name="nBorderWidth"></param>
        public void UpdateHorizontalLevelWidth(int nBorderWidth)
        {
            lock (m_lock)
            {

                // The width is stored as well as applied, so lines created afterwards use it too.
                nLatestBorderWidth = nBorderWidth;
                foreach (StripLine sl in stripLines)
                {
                    sl.BorderWidth = nLatestBorderWidth;
                }
            }
        }

        /// <summary>
        /// Overloaded methods to set width for the index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="nBorderWidth"></param>
        public void UpdateHorizontalLevelWidth(int index, int nBorderWidth)
        {
            lock (m_lock)
            {
                // An index past the end pads the list, and each new line takes the given width.
                // The shared nLatestBorderWidth is not changed.
                if (index < stripLines.Count)
                {
                    stripLines[index].BorderWidth = nBorderWidth;
                }
                else
                {
                    //Create a new strip line
                    while (index >= stripLines.Count)
                    {
                        stripLines.Add((StripLine)new FXStripLine(0, "", index.ToString(), latestStripStyle, nBorderWidth, latestStripColor));
                    }
                }
                AddStripLinesToStudy();
            }
        }

        /// <summary>
        /// To change the legend title
        /// </summary>
        /// <param name="index"></param>
        /// <param name="text"></param>
        public void SetIndexLabel(int index, string text)
        {
            lock (m_lock)
            {
                // Making sure result 0 exists lets labels and styles be set before
                // SetIndicatorBufferSize is called.
                CheckAndInitFirstIndex();
                // An index at or beyond ListResult.Count is ignored without error. A negative
                // index is not checked.
                if (index < ListResult.Count)
                {
                    ListResult[index].LegendTitle = text;
                }
            }
        }

        /// <summary>
        /// And note that in MQL index starts from 0. The chart type cannot be none.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="type"></param>
        /// <param name="style"></param>
        /// <param name="width"></param>
        /// <param name="clr"></param>
        public void SetIndexStyle(int index, FXChartType? type, ChartDashStyle? style, int? width, Color clr)
        {
            lock (m_lock)
            {
                CheckAndInitFirstIndex();

                if (index < ListResult.Count)
                {
                    FXTAStudyResult result = ListResult[index];

                    //Assign empty when not specified
                    if (type != null && type.HasValue) {
                        result.ChartType = (FXChartType)type;
                    }

                    if (style != null && style.HasValue) {
                        result.lineStyle = style;
                    }

                    if (width != null && width.HasValue) {
                        result.nBorderWidth = width;
                    }

                    // Color.Empty leaves the series colour unchanged.
                    if (clr != null && (!clr.IsEmpty)) {
                        result.Color = clr;
                    }
                }
            }
        }

        /// <summary>
        /// Set the displayed placeholder for unavailable buffer
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetIndexEmptyValue(int index, double value)
        {
            lock (m_lock)
            {
                CheckAndInitFirstIndex();

                if (index < ListResult.Count)
                {
                    // The list is padded with null up to the index, so unset buffers have no empty
                    // value. For example, index 2 on an empty list gives [null, null, value].
                    while (index >= this.m_emptyValueList.Count)
                    {
                        this.m_emptyValueList.Add(null);
                    }
                    m_emptyValueList[index] = value;
                }
            }
        }

        /// <summary>
        /// Sets the beginning of the series of drawings of the indicator. Specifies the number of bars that does not have calculated values when the indicator starts to be built. This value is invariable and cannot be changed with the help of the IndicatorSetInteger() function.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="begin"></param>
        public void SetIndexDrawBegin(int index, int begin)
        {
            lock (m_lock)
            {
                CheckAndInitFirstIndex();

                if (index < ListResult.Count)
                {
                    // The list is padded with null the same way, so an entry stays null until its
                    // buffer's draw start is set.
                    while (index >= this.m_beginValueList.Count)
                    {
                        this.m_beginValueList.Add(null);
                    }
                    m_beginValueList[index] = begin;
                }
            }
        }

        /// <summary>
        /// Set index shift -> To some scripting languages, it returns the indice of the x-axis after shifting of the indicator for some number of bars to the right/left horizontally. But for this function it is the x-axis of a different data stream so that it cannot be used.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="shift"></param>
        public void SetIndexShift(int index, int shift)
        {
            lock (m_lock)
            {
                CheckAndInitFirstIndex();

                if (index < ListResult.Count)
                {
                    // The list is padded with null the same way, so an entry stays null until its
                    // buffer's shift is set.
                    while (index >= this.m_shiftValueList.Count)
                    {
                        this.m_shiftValueList.Add(null);
                    }
                    m_shiftValueList[index] = shift;
                }
            }
        }

        /// <summary>
        /// Index range from 0 ~ 7
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static bool CheckWhetherIndexAllowcation(int index)
        {
            // Accepted indices run from 0 to 7, eight buffers in all, inclusive at both ends.
            if (index < 0 || index > 7)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Some time, the index of chart starts from 2, not the first index 0. This function it to ensure the first reserved index exists. 
        /// </summary>
        private void CheckAndInitFirstIndex()
        {
            //Ensure that the index 0 exist. Indicators start from index 1.
            if (ListResult.Count == 0)
            {
                m_resultSet = new FXTAStudyResult(this.Identifier + "_1", Color.Empty, FXChartType.None);
                ListResult.Add(m_resultSet);
            }
        }

        /// <summary>
        /// To add the stripLines into the FXTAStudy
        /// </summary>
        private void AddStripLinesToStudy()
        {
            if (chartDetail != null)
            {
                // The list is re-sent to the Y axis only when the line counts differ. Edits to
                // existing lines are made on the StripLine objects held in stripLines and are not
                // re-sent here.
                if (chartDetail.GetStripLineCountFromYAxis() != stripLines.Count())
                {
                    //To remove all striplines first before updating entire list.
                    chartDetail.RemoveAllStripLineFromYAxis();
                    chartDetail.AddStripLineToYAxis(stripLines);
                }
            }
        }

        /// <summary>
        /// Set number of indicator buffer
        /// </summary>
        /// <param name="nSize"></param>
        public void SetIndicatorBufferSize(int nSize)
        {
            FXTAStudyResult tempResult;
            int i;

            lock (m_lock)
            {
                nIndicatorBufferSize = nSize;

                // Shrinking happens only when the new size is greater than 1. A size of 0 or 1
                // never removes existing result sets.
                if (ListResult.Count > nIndicatorBufferSize && nIndicatorBufferSize > 1)
                {
                    ListResult.RemoveRange(nIndicatorBufferSize, ListResult.Count - nIndicatorBufferSize);
                }

                // New result sets are named by 1-based position to match the "_1" set made in
                // CheckAndInitFirstIndex. For example, growing from 1 to 3 adds Identifier_2 and
                // Identifier_3.
                for (i = ListResult.Count; i < nIndicatorBufferSize; i++)
                {
                    tempResult = new FXTAStudyResult(this.Identifier + "_" + (i + 1), Color.Empty, FXChartType.None);
                    ListResult.Add(tempResult);
                }
            }
        }
        #endregion

        /// <summary>
        /// return arrays
        /// </summary>
        /// <returns></returns>
        public List<double?> GetEmptyValueList()
        {
            // The live list is returned, not a copy, so callers see later changes and can also
            // change it.
            return this.m_emptyValueList;
        }

        /// <summary>
        /// Return arrays
        /// </summary>
        /// <returns></returns>
        public List<int?> GetBeginValueList()
        {
            return this.m_beginValueList;
        }

        /// <summary>
        /// Return arrays
        /// </summary>
        /// <returns></returns>
        public List<int?> GetShiftValueList()
        {
            return this.m_shiftValueList;
        }

        //These 'm_*' are defined in MQL. They are for buffer level.
        private List<double?> m_emptyValueList;
        private List<int?> m_beginValueList;
        private List<int?> m_shiftValueList;

        /// <summary>
        /// To update indicator with fixed decimal point digit
        /// </summary>
        /// <param name="nDigits"></param>
        public void UpdateIndicatorDigits(int nDigits)
        {
            lock (m_lock)
            {
                // Once set, the fixed decimal places flag is never cleared by the code shown.
                // Later calls change only the digit count.
                if (!this.bFixedDecimalPlaces)
                {
                    this.bFixedDecimalPlaces = true;
                }
                this.nDecimalPlacesAdjustment = nDigits;
            }
        }

        /// <summary>
        /// Clear all result sets
        /// </summary>
        protected internal override void Clear()
        {
            lock (m_lock)
            {
                //Remove from chart
                ListResult.Remove(m_resultSet);
                FXTAStudy.ClearResultSet(ref m_resultSet);

                ListResult.Remove(m_resultSet2);
                FXTAStudy.ClearResultSet(ref m_resultSet2);

                ListResult.Remove(m_resultSet3);
                FXTAStudy.ClearResultSet(ref m_resultSet3);
            }
        }

        /// <summary>
        /// Get the indicator decimal places adjustment
        /// </summary>
        /// <returns></returns>
        public int GetnDecimalPlacesAdjustment()
        {
            return this.nDecimalPlacesAdjustment;
        }

        #region names the algo-trade functions use
        // The property ids of IndicatorSetInteger/Double/String: 0 digits, 2 level count,
        // 3 level colour, 4 level style, 5 level width, 6/7 minimum/maximum, 9 short name,
        // 10 level text.

        public bool HideIndicator
        {
            get { return bHideTestIndicators; }
            set { bHideTestIndicators = value; }
        }

        public string Text
        {
            get { return GetShortName(); }
            set { SetShortName(value); }
        }

        public int DecimalPrecision
        {
            get { return nDecimalPlacesAdjustment; }
            set { UpdateIndicatorDigits(value); }
        }

        public void SetStudyBufferSize(int nSize) { SetIndicatorBufferSize(nSize); }

        public void SetStudyIndexEmptyValue(int index, double value) { SetIndexEmptyValue(index, value); }

        public void SetStudyIndexLabel(int index, string text) { SetIndexLabel(index, text); }

        public void UpdateStudyIndexDrawBegin(int index, int begin) { SetIndexDrawBegin(index, begin); }

        public void UpdateStudyIndexShift(int index, int shift) { SetIndexShift(index, shift); }

        public void SetIndexMinMax(int index, double value) { UpdateHorizontalLevelValue(index, value); }

        public void SetMinimum(double value) { UpdateMinCustomYAxis(value); }

        public void SetMaximum(double value) { UpdateMaxCustomYAxis(value); }

        public void SetDigits(int nDigits) { UpdateIndicatorDigits(nDigits); }

        public void SetLabel(string sShortName) { SetShortName(sShortName); }

        public void UpdateAttribute(int nTotalLevels) { AddHorizontalLevels(nTotalLevels); }

        public void UpdateAttribute(int index, int nNewColorCode) { UpdateHorizontalLevelColor(index, nNewColorCode); }

        public void SetColor(int nNewColorCode) { UpdateHorizontalLevelColor(nNewColorCode); }

        public void SetLineStyle(ChartDashStyle lineStyle) { UpdateHorizontalLevelStyle(lineStyle); }

        public void UpdateLineStyle(int index, ChartDashStyle lineStyle) { UpdateHorizontalLevelStyle(index, lineStyle); }

        public void UpdateLineOpacity(int nBorderWidth) { UpdateHorizontalLevelWidth(nBorderWidth); }

        public void UpdateLineOpacity(int index, int nBorderWidth) { UpdateHorizontalLevelWidth(index, nBorderWidth); }

        public void SetLineString(int index, string sNewVal) { UpdateHorizontalLevelText(index, sNewVal); }
        #endregion
    }
}
