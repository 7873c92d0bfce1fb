/*
 * Lays out the stacked chart areas and manages the per-panel detail objects held in
 * dictChartDetails, keyed by identifier. UpdateChartSize sets each area's inner plot rectangle as
 * percentages of the area. It leaves room on the right for the main chart's price label and, in
 * the last area only, a bottom band for the x-axis title and tick marks. It then refreshes the
 * x-axis, the latest price and time labels and the crosshair bounds. Chart type changes set
 * YFields and rebind the main series to DataSource, and GetNextChartDetail hands out sub panels 1,
 * 2, 3 in order before reusing the last area.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.ChartDetail;
using zalviVo.Drawing;
using jaldaNia;
using System.ComponentModel;
using zalviVo.Data;

namespace zalviVo
{
    public partial class FXChart : UserControl  , INotifyPropertyChanged
    {
        public void UpdateChartSize()
        {
            // Stays 0 when there are no chart areas, so no bottom band is reserved.
            double plotBoundHeight = 0.0;

            int areaCount = chartContainer.ChartAreas.Count;

            if (areaCount > 0)
            {
                // The band is one line of x-axis title text plus 20 plus the major tick size; for
                // example 15 + 20 + 5 gives 40.
                var sizestr = TextRenderer.MeasureText("test", chartContainer.ChartAreas.Last().AxisX.TitleFont);

                plotBoundHeight = sizestr.Height + 20 + chartContainer.ChartAreas.Last().AxisX.MajorTickMark.Size;
            }

            // Kept across iterations, so details visited after the main chart reuse its width,
            // while those visited first get the 92 fallback.
            float plotWidth = 0f;

            foreach (FXChartDetail fxChartDetail in dictChartDetails.Values)
            {
                fxChartDetail.UpdatePlotArea();

                // Only the main chart with a positive AxisY2 maximum measures its price label to
                // size the right margin.
                if (fxChartDetail.chartIdentifier == FXChartConst.MAIN_CHART && fxChartDetail.ChartArea.AxisY2.Maximum > 0.0)
                {
                    fxChartDetail.ChartArea.AxisY2.PositionToValue(0.0);
                    double lastPrice = fxChartDetail.ChartArea.AxisY2.PositionToValue(0.0);

                    // The value at relative position 0 is formatted with decimalPlace digits and
                    // measured in Arial at the axis' maximum auto-fit label size.
                    string text = lastPrice.ToString("n" + decimalPlace);
                    Font font = new Font("Arial", (float)fxChartDetail.ChartArea.AxisY2.LabelAutoFitMaxFontSize);
                    Size size3 = TextRenderer.MeasureText(text, font);

                    Size size2 = chartContainer.Size;
                    int num2 = size2.Width - size3.Width;

                    float remainingWidth = num2;
                    // Width left after the label, as a percent of the container; for example 800
                    // wide with a 64-wide label gives 736 / 800 * 100 = 92.
                    plotWidth = remainingWidth / chartContainer.Size.Width * 100f;
                }

                // Falls back to 92 percent when the area has no laid-out inner plot yet, no
                // label width was measured, or the container is no wider than the label (e.g.
                // minimized), which would give an infinite or negative width.
                if (fxChartDetail.ChartArea.InnerPlotPosition.Width == 0f || plotWidth <= 0f)
                {
                    plotWidth = 92f;
                }

                // Only the last area carries the x-axis band, so the other areas use 96 percent
                // height starting 2 percent down.
                if (fxChartDetail.ChartArea != chartContainer.ChartAreas.Last())
                {
                    fxChartDetail.ChartArea.InnerPlotPosition = new ElementPosition(0f, 2f, plotWidth, 96f);
                    continue;
                }

                // Position.Height is a percent of the container, converted to pixels here; for
                // example 50 percent of 800 gives 400.
                double areaRatio = fxChartDetail.ChartArea.Position.Height / 100f;
                double height = chartContainer.Size.Height * areaRatio;

                if (height <= plotBoundHeight)
                {
                    continue;
                }

                // Fraction of this area left after reserving the x-axis band, as a percent.
                // Example: plotBoundHeight 40 in a 400 px area gives (1 - 40/400) * 100 = 90. An
                // area that is not taller than plotBoundHeight keeps its current inner plot position.
                int plotHeight = (int)Math.Round((1.0 - plotBoundHeight / height) * 100.0);

                fxChartDetail.ChartArea.InnerPlotPosition = new ElementPosition(0f, 2f, plotWidth, (float)plotHeight);
            }

            if (DataSource != null)
            {
                foreach (var d in dictChartDetails.Values)
                {
                    // Each detail's date labels and lines follow the new plot bounds.
                    d.UpdateXAxis(ChartAreaBound(), DataSource.Count);
                }
            }

            // These label updates run after every area's plot position has been set.
            UpdateLatestPriceLabel();

            UpdateLatestTimeLabel();

            drawLayer.UpdateCrossHairBoundary(ChartAreaBound());
        }

        /// <summary>
        /// Tick mode forces a line chart and passes shouldAddNewSeries as false. In tick mode the
        /// candle, OHLC and line buttons are disabled and the line button is shown as selected.
        /// </summary>
        private void UpdateToTickChart(bool isTick)
        {
            this.UpdateMainChartTypeTo(this.ChartType, isTick, false);

            this.btnCandle.Enabled = !this.IsTick;
            this.btnOHLC.Enabled = !this.IsTick;
            this.btnLine.Selected = this.IsTick;
            this.btnLine.Enabled = !this.IsTick;
        }



        void UpdateMainChartTypeTo(FXChartConst.FXChartType chartType, bool isTick, bool shouldAddNewSeries)
        {
            // No work is done when neither the tick mode nor the type changes.
            if (this.IsTick == isTick && this.ChartType == chartType)
            {
                return;
            }

            if (isTick)
            {
                chartType = FXChartConst.FXChartType.LINE;
            }


            if (chartType != FXChartConst.FXChartType.LINE)
            {
                // Candle and OHLC types bind four y values in the order High, Low, Open, Close,
                // and a line binds only Close.
                this.YFields = "High,Low,Open,Close";
            }
            else
            {
                this.YFields = "Close";
            }

            // IsTick, ChartType and YFields are stored even when there is no main detail or data
            // yet, so the state is already in place when a later call finds them.
            this.IsTick = isTick;
            this.ChartType = chartType;

            var mainChartDetail = this.GetMainChartDetail();

            if (mainChartDetail == null || this.DataSource == null)
            {
                return;
            }

            // The type is switched first, then the series is rebound to DataSource with the new
            // YFields, then the series are updated.
            mainChartDetail.UpdateChartType(chartType, shouldAddNewSeries);
            mainChartDetail.UpdateDataBindXY(this.DataSource, this.XField, this.DataSource, this.YFields);
            mainChartDetail.UpdateSeries();

            this.chartContainer.HitTest(0, 0);
        }

        /// <summary>
        /// Keeps the current tick mode and adds a new series. The flags are refreshed afterwards
        /// even if the type did not change.
        /// </summary>
        public void UpdateMainChartTypeTo(FXChartConst.FXChartType chartType)
        {
            this.UpdateMainChartTypeTo(chartType, this.IsTick, true);
            this.OnChartTypeUpdated();
        }



        public void OnChartTypeUpdated()
        {
            // At most one flag is true; a type other than these three leaves all of them false.
            this.IsLineChart = (this.ChartType == FXChartConst.FXChartType.LINE);
            this.IsCandleChart = (this.ChartType == FXChartConst.FXChartType.CANDLE);
            this.IsOHLCChart = (this.ChartType == FXChartConst.FXChartType.OHLC);
        }
        

     
        #region 차트 생성 처리
        public FXChartDetail GetChartDetailByIdentifier(string identifier)
        {
            FXChartDetail result;
            
            FXChartDetail fxChartDetail;
            
                // A null identifier or an identifier with no entry yields null.
                result =
                    (identifier != null && this.dictChartDetails.TryGetValue(identifier,
                     out fxChartDetail) ? fxChartDetail : null);
            
            return result;
        }


        /// <summary>
        /// 메인차트 Detail을 반환한다.
        /// </summary>
        /// <returns></returns>
        public FXChartDetail GetMainChartDetail()
        {


                return this.GetChartDetailByIdentifier(FXChartConst.MAIN_CHART);
            
        }



        /// <summary>
        /// 서브차트1 Detail을 반환한다.
        /// </summary>
        /// <returns></returns>
        public FXChartDetail GetSubChart1()
        {

                return this.GetChartDetailByIdentifier(FXChartConst.SUB_CHART1);
        }

        /// <summary>
        /// 서브차트2 Detail을 반환한다.
        /// </summary>
        /// <returns></returns>
        public FXChartDetail GetSubChart2()
        {

            return this.GetChartDetailByIdentifier(FXChartConst.SUB_CHART2);

        }

        

        /// <summary>
        /// 서브차트3 Detail을 반환한다.
        /// </summary>
        /// <returns></returns>
        public FXChartDetail GetSubChart3()
        {
            return this.GetChartDetailByIdentifier(FXChartConst.SUB_CHART3);
        }



    #endregion

        /// <summary>
        /// 지표가 들어갈 수 있는 차트 타입을 반환한다.
        /// </summary>
        /// <returns></returns>
        public FXChartDetail GetNextChartDetail()
        {
            // Empty sub panels are created in order 1, 2, 3.
            if (this.GetSubChart1() == null)
            {
                return this.AddNewChartDetail(FXChartConst.SUB_CHART1);
            }
            if (this.GetSubChart2() == null)
            {
                return this.AddNewChartDetail(FXChartConst.SUB_CHART2);
            }
            if (this.GetSubChart3() == null)
            {
                return this.AddNewChartDetail(FXChartConst.SUB_CHART3);
            }

            // The name of the last chart area is used as the dictionary key; Last throws on an
            // empty collection, and the indexer throws when that name has no entry.
            FXChartDetail lastChart = this.dictChartDetails[(from ca in this.chartContainer.ChartAreas
                                                             select ca.Name).Last<string>()];

            string ci = lastChart.chartIdentifier;

            // Clears the last panel's series so it can be reused for the new indicator.
            lastChart.RemoveAllSeries(false);

            // The seriesDidDelete callback is told the identifier of the closed panel, but only when it is
            // non-empty.
            if (this.seriesDidDelete != null && ci != null && ci != "")
            {
                this.seriesDidDelete(ci);
            }

            return lastChart;
        }

        /// <summary>
        /// Same lookup as the reuse branch above, but the series are left in place.
        /// </summary>
        public FXChartDetail GetLastChartDetail()
        {
            return this.dictChartDetails[(from ca in this.chartContainer.ChartAreas
                select ca.Name).Last<string>()];
        }
    }
}
