using System.Collections.Generic;
using zalviVo;

namespace velveVan.FEModule.ChartModule
{
    /// <summary>
    /// The worker is passed along, so one handler can serve several workers.
    /// </summary>
    public delegate void ChartDataDidUpdateHandler(FEChartRequestWorker worker, List<FXChartData> productChartList, bool fullUpdate, int smallestUpdateIndex, FEChartRequestWorker.ChartDataUpdateType dataUpdateType, double price, int decimalPlace);
}
