/*
 * Draws a candlestick series and colours each bar by whether it closed above or below its open,
 * using the theme's up and down colours, and builds a one-line legend for a chosen bar. Both
 * AddSeriesBase and the public UpdateSeriesColor end in the private per-point pass, so the colours
 * are applied again after data is loaded and after a colour or theme change. The code uses
 * base-class state: rawData, xValue, yValue, Series, LegendList and SeriesColor.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo.Drawing;
using zalviVo.Themes;
using static zalviVo.Themes.FXChartStyle;

#endregion

namespace zalviVo.ChartSeries
{
    internal class FXCandleSeries : FXSeries
    {
        #region Overrides of FXSeries

        public override string GetLegendText(int xIndex)
        {
            // A negative index, null rawData or an index past the end all give an empty string
            // rather than throwing.
            if ((xIndex >= 0) && (rawData != null) && (rawData.Count > xIndex))
            {
                var data = rawData.ElementAt(xIndex);
                // The nine parts join with no separator, giving the timestamp followed by " H:high
                // L:low O:open C:close".
                var sLegend = new string[9];
                sLegend[0] = data.FullTimestampDesc;
                sLegend[1] = " H:";
                sLegend[2] = data.HighDesc;
                sLegend[3] = " L:";
                sLegend[4] = data.LowDesc;
                sLegend[5] = " O:";
                sLegend[6] = data.OpenDesc;
                sLegend[7] = " C:";
                sLegend[8] = data.CloseDesc;
                return String.Concat(sLegend);
            }
            return "";
        }

        protected override void SetSeries(string dataIdentifier, Chart chartContainer, ChartArea chartArea,
                                          FXChartConst.FXChartType chartType, Color color,
                                          FXChartStyle.StyleTheme theme)
        {
            base.SetSeries(dataIdentifier, chartContainer, chartArea, chartType, color, theme);
            // The series border is cleared here so that each candle's outline comes only from the
            // per-point BorderColor set later.
            Series.BorderColor = Color.Transparent;
        }

        public override void AddSeriesBase(string dataIdentifier, IEnumerable xValue, string xField,
                                           IEnumerable yValue, string yFields, int yValuePerPoint, int numberOfDecimal,
                                           ChartArea chartArea,
                                           Color color, Chart chartContainer, FXChartConst.FXChartType chartType,
                                           string sLegendTitle, FXChartStyle.StyleTheme theme, List<int> xIndex)
        {
            base.AddSeriesBase(dataIdentifier, xValue,
                               xField, yValue, yFields, yValuePerPoint, numberOfDecimal, chartArea, color,
                               chartContainer,
                               chartType, sLegendTitle, theme, xIndex);
            // The theme colours are applied only after the base call, because they need the points
            // it creates.
            UpdateSeriesColor(theme);
        }

        public override void UpdateSeriesColor(Color color, FXChartStyle.StyleTheme theme)
        {
            // A fully transparent colour (alpha 0) does not replace SeriesColor, but the legend
            // text is still recoloured with the colour already held.
            if (color.A > 0)
            {
                SeriesColor = color;
            }
            foreach (var text in LegendList)
            {
                text.Color = SeriesColor;
            }
            UpdateSeriesColor(theme);
        }

        private void UpdateSeriesColor(FXChartStyle.StyleTheme theme)
        {
            Color upColor;
            Color downColor;
            Series.BorderColor = Color.Transparent;
            // The border is reset before this check, so it is transparent even when there are no
            // points to colour.
            if ((xValue == null) || (yValue == null) || (Series.Points == null))
            {
                return;
            }
            upColor = FXChartStyle.GetUpColor(theme);
            downColor = FXChartStyle.GetDownColor(theme);
            for (var i = 0; i < Series.Points.Count; i++)
            {
                var dataPoint = Series.Points[i];
                // YValues are read in the order high, low, open, close, and the bar colour depends
                // on that order.
                var high = Convert.ToDecimal(dataPoint.YValues[0]);
                var low = Convert.ToDecimal(dataPoint.YValues[1]);
                var open = Convert.ToDecimal(dataPoint.YValues[2]);
                var close = Convert.ToDecimal(dataPoint.YValues[3]);

                // A flat bar, where high equals low or open equals close, takes the else branch
                // and gets the up colour on its border and secondary colour only.
                if ((high != low) && (open != close))
                {
                    // Inside this branch open never equals close, so the test is effectively open
                    // < close. Open 1.10 with close 1.12 is drawn in the up colour, and open 1.12
                    // with close 1.10 in the down colour.
                    if (open <= close)
                    {
                        Series.Color = upColor;
                        dataPoint.BorderColor = upColor;
                        dataPoint.BackSecondaryColor = upColor;
                        dataPoint.Color = upColor;
                    }
                    else
                    {
                        dataPoint.BackSecondaryColor = downColor;
                        dataPoint.BorderColor = downColor;
                        dataPoint.Color = downColor;
                        // Series.Color is set to the up colour in every branch, so only the
                        // per-point colours tell rising bars from falling ones.
                        Series.Color = upColor;
                    }
                }
                else
                {
                    Series.Color = upColor;
                    dataPoint.BackSecondaryColor = upColor;
                    dataPoint.BorderColor = upColor;
                }
            }
        }

        #endregion
    }
}
