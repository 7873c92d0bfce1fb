namespace zalviVo.ChartDetail
{
    public partial class FXChartDetail
    {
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
