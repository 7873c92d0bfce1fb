using System;

namespace zalviVo.ChartDetail
{
    public partial class FXChartDetail
    {
        /// <summary>
        /// The timestamp of the bar that holds the given time (the last bar starting at or before
        /// it), or -1 when no bar does.
        /// </summary>
        public long GetCandleTime(DateTime time)
        {
            return XValueAtIndex(FindXIndexForTimestamp(DateTimeTransTimestamp(time)));
        }

        /// <summary>
        /// Forgets the main series, so the pane has no main data until a series is added as main
        /// data again.
        /// </summary>
        public void ResetMainData()
        {
            mainSeries = null;
            mainDataIdentifier = null;
            mainDataFormat = null;
        }
    }
}
