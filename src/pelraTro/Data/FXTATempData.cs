/*
 * Holds one chart point built from a timestamp and open, high, low and close values, returned
 * through the FXChartData overrides. The description strings are made once in the constructor, and
 * the Update methods change only the numeric fields. Volume starts at zero and is set only through
 * UpdateVolume. The three timestamp and date descriptions always return empty strings.
 */
using System;
using zalviVo;

namespace pelraTro.Data
{
    public class FXTATempData : FXChartData
    {
        private long rawVolume;
        private string rawFullTimestampDesc;
        private string rawTimestampDesc;
        private long rawTimestamp;
        private double? rawOpen, rawHigh, rawLow, rawClose;
        

        public string rawOpenDesc { get; private set; }
        public string rawHighDesc { get; private set; }
        public string rawLowDesc { get; private set; }
        public string rawCloseDesc { get; private set; }

        public FXTATempData( double timestamp,
            double open,
            double high,
            double low,
            double close)
        {
            // The cast drops any fractional part toward zero, so 1700.9 is stored as 1700.
            rawTimestamp = (long)timestamp;
            
            rawOpen = open;
            rawHigh = high;
            rawLow = low;
            rawClose = close;

            // Convert the numeric data points to displayable strings here.
            rawOpenDesc = rawOpen.ToString();
            // These strings are snapshots. A later UpdateHigh(2.5) changes High, but HighDesc
            // keeps the text of the constructor value.
            rawHighDesc = rawHigh.ToString();
            rawLowDesc = rawLow.ToString();
            rawCloseDesc = rawClose.ToString();
        }

        public override double? Open
        {
            get { return rawOpen; }
        }

        public override double? High
        {
            get { return rawHigh; }
        }

        public override double? Low
        {
            get { return rawLow; }
        }

        public override double? Close
        {
            get { return rawClose; }
        }

        /// <summary>
        /// The constructor takes no volume, so this returns 0 until UpdateVolume is called.
        /// </summary>
        public override long Volume
        {
            get { return rawVolume; }
        }

        public override string OpenDesc
        {
            get { return rawOpenDesc; }
        }

        public override string HighDesc
        {
            get { return rawHighDesc; }
        }

        public override string LowDesc
        {
            get { return rawLowDesc; }
        }

        public override string CloseDesc
        {
            get { return rawCloseDesc; }
        }

        public override long Timestamp
        {
            get { return rawTimestamp; }
        }

        public override string TimestampDesc
        {
            get { return ""; }
        }

        public override string FullTimestampDesc
        {
            get { return ""; }
        }

        public override string DateDesc
        {
            get { return ""; }
        }

        public override void UpdateHigh(double high)
        {
            rawHigh = high;
        }

        public override void UpdateLow(double low)
        {
            rawLow = low;
        }

        public override void UpdateOpen(double open)
        {
            rawOpen = open;
        }

        public override void UpdateClose(double close)
        {
            rawClose = close;
        }

        public override void UpdateVolume(long volume)
        {
            rawVolume = volume;
        }

        /// <summary>
        /// Only the timestamp and the four prices are compared. Volume and the description strings
        /// are not. Nullable equality treats two nulls as equal and a null and a value as unequal.
        /// Two points with the same timestamp and prices but volumes 10 and 20 are therefore equal.
        /// </summary>
        public override bool IsEqual(FXChartData otherChartDataPoint)
        {
            return this.Timestamp == otherChartDataPoint.Timestamp &&
                High == otherChartDataPoint.High &&
                Low == otherChartDataPoint.Low &&
                Open == otherChartDataPoint.Open &&
                Close == otherChartDataPoint.Close;
        }
    }
}
