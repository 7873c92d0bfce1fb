/*
 * Manages one chart pane: it applies theme colors, zooms the X axis and resets it, computes the
 * plot's pixel bounds, and adds or removes series. AddSeries creates or reuses an FXSeries in
 * dictSeries and fills it. When the data is main, it also becomes mainSeries, which the zoom
 * methods need and without which they do nothing. CanZoom and Zoom both compute the target X range
 * with TargetZoomArea. Every zoom change is followed by an explicit UpdateYMinMaxForRange call.
 * UpdatePlotArea stores the PlotMinXY and PlotMaxXY corners that GetChartBound turns into a
 * rectangle.
 */
namespace zalviVo.ChartDetail {
    using System;
    using zalviVo.Themes;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms.DataVisualization.Charting;
    using zalviVo.ChartSeries;
    using zalviVo.Drawing;
    using static zalviVo.Themes.FXChartStyle;

    public partial class FXChartDetail {

        /**
         * 선트를 제외한 컬러 테마 업데이트 ..
         */
        public void UpdateColorTheme(StyleTheme theme) {
            // The theme is stored first because AddSeries later passes Theme to AddSeriesBase, so
            // series added after this call pick up the new theme.
            this.Theme = theme;
            Color bgColor = FXChartStyle.ColorForKey(theme, "BgColor");
            Color fgColor = FXChartStyle.ColorForKey(theme, "FgColor");
            Color axisColor = FXChartStyle.ColorForKey(theme, "AxisColor");
            Color gridColor = FXChartStyle.ColorForKey(theme, "GridColor");

            // 확대 및 축소를 위해 사용되는 Scrollbar Color 변경
            var scroolBarButtonColor = FXChartStyle.ColorForKey(theme, "ScrollBarButtonColor");

            ChartArea.BackColor = bgColor;

            //Axies XY01~ 컬러 세팅
            for (int i = 0, nSize = ChartArea.Axes.Length; i < nSize; i++) {
                var item = ChartArea.Axes[i];

                item.LineColor = axisColor;
                item.MajorGrid.LineColor = gridColor;
                item.MajorTickMark.LineColor = fgColor;
                item.TitleForeColor = fgColor;
                item.LabelStyle.ForeColor = fgColor;
                item.ScrollBar.LineColor = gridColor;
                item.ScrollBar.ButtonColor = scroolBarButtonColor;
                item.ScrollBar.BackColor = bgColor;

                foreach (var stripLine in item.StripLines) {
                    stripLine.BackColor = fgColor;
                    stripLine.BorderColor = fgColor;
                }
            }

            // Only the main pane recolors its main series; in other panes, series colors are not
            // touched here.
            if (IsMainChartArea) {
                // Point로 사용되는 메인 CandleSeries의 Color를 mainseries에서 구한 다음 할당
                if (mainSeries != null) {
                    mainSeries.UpdateSeriesColor(fgColor, theme);
                }
            }

            // This runs after the per-axis loop, so strip lines it colors are not overwritten by
            // that loop.
            SetSpecificStripLineColor(fgColor);
        }
        public string GetMainDataIdentifier() {
            return mainDataIdentifier;
        }

        /**
         * 확대 / 축소가 가능한지
         */
        public bool CanZoom(int times, double scaleUnit, FXChartConst.FXChartZoomType zoomType) {
            // Without a main series there is no point count to zoom against, so the answer is
            // false.
            bool bCan = false;
            if (mainSeries == null) {
                return bCan;
            }
            double[] nArea = TargetZoomArea(times, scaleUnit, zoomType);
            double nStart = nArea[0];
            double nEnd = nArea[1];

            // Three conditions must all hold: more points than scaleUnit, a current view at least
            // scaleUnit wide, and a target range at least scaleUnit wide. Example: 100 points,
            // Linear, times 2, scaleUnit 10 gives target 20..100 (width 80), allowed if the view
            // spans 10 or more.
            if (mainSeries != null && mainSeries.SeriesPointCount() > scaleUnit) {
                if (ChartArea.AxisX.ScaleView.ViewMaximum - ChartArea.AxisX.ScaleView.ViewMinimum >= scaleUnit &&
                    nEnd - nStart >= scaleUnit) {
                    bCan = true;
                }
            }

            return bCan;
        }


        /// <summary>
        /// Returns [start, end], where end is always the main series point count. Zoom types not
        /// handled leave both values at 0. mainSeries must be non-null; CanZoom checks that before
        /// either caller gets here.
        /// </summary>
        private double[] TargetZoomArea(int times, double scaleUnit, FXChartConst.FXChartZoomType zoomType) {
            double nStart = 0.0;
            double nEnd = 0.0;
            double[] nReturnArea = new double[2];

            switch (zoomType) {
                case FXChartConst.FXChartZoomType.Linear:
                    nStart = times * scaleUnit;
                    nEnd = mainSeries.SeriesPointCount();
                    break;
                case FXChartConst.FXChartZoomType.Magnification:
                    nEnd = mainSeries.SeriesPointCount();
                    if (FXChartConst.MAIN_CHART.Equals(this.chartIdentifier)) {
                        // On the main chart the current view width minus one is scaled by
                        // scaleUnit and counted back from the end. Example: 200 points, view
                        // 150..200, scaleUnit 2 gives 200 - 49*2 = 102.
                        nStart = nEnd - (ChartArea.AxisX.ScaleView.ViewMaximum - ChartArea.AxisX.ScaleView.ViewMinimum - 1 ) * scaleUnit;
                    } else {
                        // Sub panes instead move the start one point to the right of the current
                        // view minimum.
                        nStart = ChartArea.AxisX.ScaleView.ViewMinimum + 1;
                    }

                    // Any negative start is clamped to -1.
                    if (nStart < 0) {
                        nStart = -1;
                    }
                    break;
            }

            nReturnArea[0] = nStart;
            nReturnArea[1] = nEnd;
            return nReturnArea;
        }


        /**
         * 확대 및 축소
         */
        public void Zoom(int times, double scaleUnit, FXChartConst.FXChartZoomType zoomType) {
            if (CanZoom(times, scaleUnit, zoomType)) {
                var min = TargetZoomArea(times, scaleUnit, zoomType)[0];
                var max = TargetZoomArea(times, scaleUnit, zoomType)[1];
                // The casts truncate, so a fractional start such as 102.5 zooms from 102.
                ZoomScale((int)min, (int)max);
            }
        }


        /// <summary>
        /// Returns false and leaves the view unchanged when there is no main series. Otherwise it
        /// zooms to start..end and recomputes the Y range for that same range.
        /// </summary>
        internal bool ZoomScale(int start, int end) {
            bool bRet = false;
            if (mainSeries != null) {
            
                ChartArea.AxisX.ScaleView.Zoom(start, end);
                bRet = true;
                UpdateYMinMaxForRange(start, end);

            
            }
            return bRet;
        }


        /**
         * Zoom 리셋
         */
        public void ZoomReset() {
            // ValueCount is the X count of the most recently added series. When the main series is
            // longer than that, the view jumps to its last FXChart.MAX_DATA_SHOWN points.
            if (mainSeries != null && mainSeries.SeriesPointCount() > ValueCount) {
                ChartArea.AxisX.ScaleView.Zoom(
                            mainSeries.SeriesPointCount() - FXChart.MAX_DATA_SHOWN,
                            mainSeries.SeriesPointCount());
                // Zoom은 이벤트를 전달하지 않기 때문에 다시 한번 변경한다.
                UpdateYMinMaxForRange(mainSeries.SeriesPointCount() - FXChart.MAX_DATA_SHOWN, FXChart.MAX_DATA_SHOWN);
            } else {
                // ZoomReset(999) pops up to 999 stored zoom states, which returns the axis to its
                // unzoomed view.
                ChartArea.AxisX.ScaleView.ZoomReset(999);
                // ZoomReset은 이벤트를 발생하지 않아서 강제로 Yminmax에 이벤트를 전달한다
                UpdateYMinMaxForRange(0, 0);
            }
            // The selection on both cursors is collapsed to 0 so no highlighted range survives the
            // reset.
            ChartArea.CursorX.SetSelectionPosition(0.0, 0.0);
            ChartArea.CursorY.SetSelectionPosition(0.0, 0.0);
        }



        /**
         * 전체 Plot Area 를 재계산
         */
        public void UpdatePlotArea() {
            // Pixel Y grows downward, so the Y view minimum gives the bottom edge. PlotMaxXY is
            // the bottom-right corner (X view maximum, Y view minimum) and PlotMinXY is the
            // top-left.
            if (ChartArea.AxisY.ScaleView.ViewMinimum < double.MaxValue &&
                ChartArea.AxisX.ScaleView.ViewMaximum > double.MinValue) {
                // 이처럼 (int)로 형변환 자동 내림을 해줘야 최소, 최대를 '어느정도' 같게 맞출 수 있다.
                int maxY = (int) ChartArea.AxisY.ValueToPixelPosition(ChartArea.AxisY.ScaleView.ViewMinimum);
                int maxX = (int) ChartArea.AxisX.ValueToPixelPosition(ChartArea.AxisX.ScaleView.ViewMaximum);
                PlotMaxXY = new Point(maxX, maxY);

                int minY = (int) ChartArea.AxisY.ValueToPixelPosition(ChartArea.AxisY.ScaleView.ViewMaximum);
                int minX = (int) ChartArea.AxisX.ValueToPixelPosition(ChartArea.AxisX.ScaleView.ViewMinimum);
                PlotMinXY = new Point(minX, minY);

                // The legend is repositioned only after both corners are updated, so it reads the
                // new bounds.
                LegendLayer.UpdateLegendPosition(this);
            }
        }


        public Rectangle GetChartBound() {
            Rectangle rect = new Rectangle();

            // If either corner is still Point.Empty the bounds are unknown and an empty rectangle
            // is returned. Example: min (50,20), max (450,320) gives X 50, Y 20, width 400, height
            // 300.
            if (PlotMaxXY != Point.Empty && PlotMinXY != Point.Empty) {
                rect.Height = Math.Abs(PlotMaxXY.Y - PlotMinXY.Y);
                rect.Width = Math.Abs(PlotMaxXY.X - PlotMinXY.X);
                rect.Y = PlotMinXY.Y;
                rect.X = PlotMinXY.X;
            }
            else {
                rect = new Rectangle(0, 0, 0, 0);
            }

            return rect;
        }


       
        
        
        /**
         * 라인 제거
         */
        public void RemoveSeries(string dataIdentifier, bool bRemoveEmptyChartArea) {

            FXSeries item;
            // An unknown identifier does nothing. Otherwise the entry leaves dictSeries first,
            // then the series, its legend entry and its legend source are removed.
            if (dictSeries.TryGetValue(dataIdentifier, out item)) {
                dictSeries.Remove(dataIdentifier);
                item.RemoveSeries(dataIdentifier, ChartContainer);
                LegendLayer.RemoveLegend(this, dataIdentifier);
                RemoveLegendSource(item);

                // When the caller asked for empty areas to be removed, an emptied sub pane is
                // taken off the chart; the main chart stays and only refreshes its info panel.
                if (bRemoveEmptyChartArea && dictSeries.Count == 0) {
                    if (!FXChartConst.MAIN_CHART.Equals(chartIdentifier)) {
                        // The return skips UpdateSeries because this pane no longer belongs to the
                        // chart.
                        chart.RemoveChartDetail(chartIdentifier);
                        return;
                    }
                    chart.UpdateInfoPanel(chartIdentifier);
                }

                // The remaining series are refreshed after any removal that keeps the pane.
                UpdateSeries();
            }
        }


        /**
         * 모든 라인 제거
         */
        public void RemoveAllSeries(bool bRemoveChartArea) {
            // The first key is taken anew on each pass because RemoveSeries changes the
            // dictionary. If removing a sub pane's last series removes the pane, dictSeries is
            // already empty and the loop ends.
            while (dictSeries.Count > 0) {
                var identifier = dictSeries.Keys.First();
                RemoveSeries(identifier, bRemoveChartArea);
            }
        }


        

        // ValueCount 변수 때문에 override
        // candle 차트일때는 character로 들어오기 때문에 convert가 되지않기 때문에 이런식으로 들어오는 값을 double로 넘기기 위해 override를 시켰다.
        public FXSeries AddSeries(string dataIdentifier, System.Collections.IEnumerable xValue, string xField,
            System.Collections.IEnumerable yValue, string yFields, int yValuePerPoint, int numberOfDecimal,
            bool isMainData, Color color, FXChartConst.FXChartType chartType, string sLegendTitle, List<int> xIndexList) {
                
            // Passing null for both border width and line style makes the full overload use the
            // AddSeriesBase call without them.
            return AddSeries(dataIdentifier, xValue, xField, yValue, yFields, yValuePerPoint, numberOfDecimal, isMainData, color, chartType, sLegendTitle, xIndexList, null, null);
        }

        public FXSeries AddSeries(string dataIdentifier, System.Collections.IEnumerable xValue, string xField,
            System.Collections.IEnumerable yValue, string yFields, int yValuePerPoint, int numberOfDecimal,
            bool isMainData, Color color, FXChartConst.FXChartType chartType, string sLegendTitle, List<int> xIndexList, int? nBorderWidth, ChartDashStyle? lineStyle) {

            bool bNewSeriesCreated = false;
            FXSeries series;
            // An existing identifier reuses its series and new data is added to it. A new one is
            // built by type: LINE, BAR, DOT, AREA and COLUMN use FXSeries, CANDLE and OHLC use
            // FXCandleSeries, RANGE uses FXRangeSeries.
            if (dictSeries.TryGetValue(dataIdentifier, out series) == false) {
                switch (chartType) {
                        case FXChartConst.FXChartType.LINE:
                        case FXChartConst.FXChartType.BAR:
                        case FXChartConst.FXChartType.DOT:
                        case FXChartConst.FXChartType.AREA:
                        case FXChartConst.FXChartType.COLUMN:
                            series = new FXSeries();
                            break;
                        case FXChartConst.FXChartType.CANDLE:
                        case FXChartConst.FXChartType.OHLC:
                            series = new FXCandleSeries();
                            break;
                        case FXChartConst.FXChartType.RANGE:
                            series = new FXRangeSeries();
                            break;
                    }
     
        
              
                dictSeries.Add(dataIdentifier, series);
                bNewSeriesCreated = true;
            }

            // Only when both styling values are null is the shorter overload used; if either is
            // given, both are passed on.
            if (nBorderWidth == null && lineStyle == null) {
                series.AddSeriesBase(dataIdentifier, xValue, xField, yValue, yFields, yValuePerPoint, numberOfDecimal, ChartArea,
                        color, ChartContainer, chartType, sLegendTitle, Theme, xIndexList);
            }
            else {
                series.AddSeriesBase(dataIdentifier, xValue, xField, yValue, yFields, yValuePerPoint, numberOfDecimal, ChartArea,
                        color, ChartContainer, chartType, sLegendTitle, this.Theme, xIndexList, nBorderWidth, lineStyle);
            }

            // Main data sets the AxisY2 label format and becomes mainSeries, which the zoom and
            // reset methods depend on.
            if (isMainData) {
                mainDataFormat = series.Format;

                ChartArea.AxisY2.LabelStyle.Format = mainDataFormat;

                mainDataIdentifier = series.Identifier;
                mainSeries = series;
            }

            // xValue is cast to List<FXChartData>, so any other enumerable type throws
            // InvalidCastException here. The count becomes ValueCount, used by ZoomReset.
            var tempArray = (List<FXChartData>) xValue;
            ValueCount = tempArray.Count();

            // 축소 및 확대가 되어 있는 내역을 모델에 가지고 있기 때문에 재계산을 하기위한 동기 작업. 안해주면 뭐 항목 하나 추가시 magnification error가 생김.
            var viewPosition = ChartArea.AxisX.ScaleView.Position;
            var viewSize = ChartArea.AxisX.ScaleView.Size;

            // An unset view (NaN) or one running past the main series end falls back to 0,0.
            // Example: position 180, size 50 and 200 points gives 230 > 200, so it resets.
            if (double.IsNaN(viewPosition) || double.IsNaN(viewSize) || (viewPosition + viewSize) > mainSeries.SeriesPointCount()) {
                viewPosition = 0.0;
                viewSize= 0.0;
            }

            UpdateYMinMaxForRange((int)viewPosition , (int)viewSize);

            // These legend steps run only the first time an identifier is added: the legend shows
            // index 0 and its text is hidden.
            if (bNewSeriesCreated) {
                ChartContainer.HitTest(0, 0);
                UpdateLegendByIndex(0);
                LegendLayer.SetLegendTextVisible(false);
            }
            return series;
        }
    }
}
