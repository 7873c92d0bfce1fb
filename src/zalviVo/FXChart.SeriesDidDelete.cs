namespace zalviVo
{
    public partial class FXChart
    {
        /// <summary>
        /// Raised with the identifier of a series the chart has removed (FXTAChartManager drops the
        /// study that drew it).
        /// </summary>
        public delegate void SeriesDidDeleteHandler(string identifier);
    }
}
