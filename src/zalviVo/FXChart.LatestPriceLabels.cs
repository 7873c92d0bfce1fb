/*
 * Keeps the latest-price and latest-time labels in step with incoming quotes and with the main
 * chart area's axes, and clears chart series. SetLatestPrice moves onto the UI thread, rounds the
 * price, colours both labels by comparing it with the previous value in numLatestBid, then stores
 * and formats it. UpdateLatestPriceLabel later turns that stored value into a pixel position on
 * the main chart's Y axis, while SetLatestTime stores a data position in nLastValidData and places
 * the time label under the chart area. Both positioning methods skip work while the axis view
 * minimum is double.MaxValue or the maximum is double.MinValue, and they hide their label and log
 * if positioning throws.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

using zalviVo.ChartDetail;
using zalviVo.Drawing;

using jaldaNia;
using zalviVo.Themes;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveAllChartSeries()
        {
            // The loop walks a copied list of keys, not the dictionary itself, so details can be
            // removed while it runs.
            List<string> lChartDetails = dictChartDetails.Keys.ToList();
            foreach (string strKey in lChartDetails)
            {
                // Every detail other than the main chart is removed outright. The main chart is
                // only cleared.
                if (string.Compare(strKey, FXChartConst.MAIN_CHART) != 0)
                {
                    RemoveChartDetail(strKey);
                    continue;
                }

                // since main chart can only release after form close, so only reset, not delete
                FXChartDetail chartDetail = GetChartDetailByIdentifier(strKey);
                if (chartDetail != null)
                    chartDetail.RemoveAllSeries(false);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetLatestPrice(double price)
        {
            // Reuses the decimal place count stored by the last call.
            this.SetLatestPrice(price, this.decimalPlace);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetLatestPrice(double price, int decimalPlace)
        {
            decimal numPrice;
            decimal numOldPrice;
            NumberFormatInfo nfi;

            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the same call, where InvokeRequired is
                // false and the else branch does the work.
                Invoke(new MethodInvoker(delegate { SetLatestPrice(price, decimalPlace); }));
            }
            else
            {
                // A zero price blanks the label and resets numLatestBid to 0. The next nonzero
                // price then takes the "no previous price" branch of UpdateLatestLabelsColor.
                // Colours and numOldBid are left as they were.
                if (price.Equals(0))
                {
                    lblLatestPrice.Text = "";
                    numLatestBid = 0;
                    this.decimalPlace = decimalPlace;
                    return;
                }

                // Convert.ToDecimal throws OverflowException for NaN or infinity. decimal.Round
                // uses round-half-to-even, so 1.23455 at 4 places gives 1.2346, and 1.23465 also
                // gives 1.2346.
                numPrice = decimal.Round(Convert.ToDecimal(price), decimalPlace);

                numOldPrice = numLatestBid;

                // Colouring must run before numLatestBid is overwritten, because it compares
                // against the previous value.
                UpdateLatestLabelsColor(numPrice, numOldPrice);

                numOldBid = numLatestBid;
                numLatestBid = numPrice;
                this.decimalPlace = decimalPlace;

                // A fixed en-US format with no group separator gives output that does not depend
                // on the machine culture. For example, 1234.5 at 2 places shows "1234.50", not
                // "1,234.50".
                nfi = new CultureInfo("en-US", false).NumberFormat;
                nfi.NumberGroupSeparator = "";
                lblLatestPrice.Text = numLatestBid.ToString("n" + this.decimalPlace, nfi);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateLatestLabelsColor(decimal numNewPrice, decimal numOldPrice)
        {
            // A missing previous price (0 after a reset) gives the neutral background. The fore
            // colour is left unchanged.
            if (numOldPrice <= 0)
            {
                lblLatestPrice.BackColor = lblLatestTime.BackColor = colorUnchange;
                return;
            }

            if (numNewPrice > numOldPrice)
            {
                lblLatestPrice.BackColor = lblLatestTime.BackColor = colorUp;
                lblLatestPrice.ForeColor = lblLatestTime.ForeColor = FXChartStyle.ColorForKey(Theme, "CrossHairForeColorLight");
            }
            else if (numNewPrice < numOldPrice)
            {
                lblLatestPrice.BackColor = lblLatestTime.BackColor = colorDown;
                lblLatestPrice.ForeColor = lblLatestTime.ForeColor = FXChartStyle.ColorForKey(Theme, "CrossHairForeColorLight");
            }
            else
            {
                // When this flag is set, an unchanged quote keeps the last up or down colours.
                if (IsUnchangedQuoteUsePreviousColor)
                    return;

                lblLatestPrice.BackColor = lblLatestTime.BackColor = colorUnchange;
                lblLatestPrice.ForeColor = lblLatestTime.ForeColor = FXChartStyle.ColorForKey(Theme, "CrossHairForeColorDark");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowLatestPrice()
        {
            lblLatestPrice.Visible = true;
            lblLatestTime.Visible = this.CrossHairEnabled;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void HideLatestPrice()
        {
            lblLatestPrice.Visible = false;
            lblLatestTime.Visible = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateLatestPriceLabel()
        {
            if (GetMainChartDetail().ChartArea.AxisY.ScaleView.ViewMinimum == double.MaxValue
                    || GetMainChartDetail().ChartArea.AxisX.ScaleView.ViewMaximum == double.MinValue)
                return;

            lblLatestPrice.Visible = true;

            try
            {
                Axis axisY = GetMainChartDetail().ChartArea.AxisY;

                Rectangle chartAreaBound = ChartAreaBound();
                // The label is centred vertically on the price's pixel row, 3 px to the right of
                // the chart area's right edge.
                int top = (int)axisY.ValueToPixelPosition((double)numLatestBid);
                int left = chartAreaBound.Right;

                lblLatestPrice.Location = new Point(left + 3, top - lblLatestPrice.Height / 2);
            }
            catch (Exception ex)
            {
                // Hiding the label on failure means it is not left at a stale position.
                lblLatestPrice.Visible = false;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when updating latest price label!!!", ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetLatestTime(string timeDesc, int position)
        {
            lblLatestTime.Text = timeDesc;
            // The position is an X-axis value. UpdateLatestTimeLabel converts it to pixels.
            nLastValidData = position;

            UpdateLatestTimeLabel();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateLatestTimeLabel()
        {
            // The Y-axis check uses the last chart detail, but the X position comes from the main
            // chart.
            Axis axisY = GetLastChartDetail().ChartArea.AxisY;
            Axis axisX = GetMainChartDetail().ChartArea.AxisX;
            if (axisY.ScaleView.ViewMinimum == double.MaxValue || axisX.ScaleView.ViewMaximum == double.MinValue)
                return;

            if (DataSource == null)
                return;

            lblLatestTime.Visible = this.CrossHairEnabled;
            try
            {
                Rectangle chartAreaBound = ChartAreaBound();

                int top = chartAreaBound.Bottom;
                int left = (int)axisX.ValueToPixelPosition(nLastValidData);

                // A point past the chart area's right edge hides the label, but its location is
                // still set.
                if (left > chartAreaBound.Right)
                    lblLatestTime.Visible = false;
                left -= lblLatestTime.Width / 2;

                // The label is clamped to the draw layer's padded right edge. For example, centre
                // 500 and width 80 give left 460 and right 540; with a bound of 520, left becomes
                // 440.
                int localX = left + lblLatestTime.Width;
                int localRightBound = drawLayer.Right - drawLayer.Padding.Right;
                if (localX > localRightBound)
                {
                    left = drawLayer.Right - drawLayer.Padding.Right - lblLatestTime.Width;
                }

                lblLatestTime.Location = new Point(left, top + 3);
            }
            catch (Exception ex)
            {
                lblLatestTime.Visible = false;
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when updating latest time label!!!", ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetChartArea()
        {
            try
            {
                // The height is adjusted before the size is updated, and only then do listeners
                // hear of the change. Any exception is logged and the event is not raised.
                ChartAdjustHeight();
                UpdateChartSize();

                if (chartHeightDidChanged != null)
                    chartHeightDidChanged(this);
            }
            catch (Exception ex)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when resetting chart area!!!", ex);
            }
        }
    }
}
