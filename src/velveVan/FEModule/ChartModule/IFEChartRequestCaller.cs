using System.Collections.Generic;
using zalleVan.Common;
using zalviVo;

namespace velveVan.FEModule.ChartModule
{
    /// <summary>
    /// A subscriber of FEChartRequestManager: told of the bars of the market and interval it asked
    /// for.
    /// </summary>
    public interface IFEChartRequestCaller
    {
        void ChartDataDidUpdated(List<FXChartData> productChartList, ChartData rawChartData, bool fullUpdate, int smallestUpdateIndex, double price, int decimalPlace, FEChartRequestWorker.ChartDataUpdateType updateType);
    }
}
