/*
 * Holds the parameters of one chart request (caller, market, interval, point count and passive
 * flag), which cannot change after construction, along with two ways to compare it with another
 * request.
 */
using velveVan.FEModule;
using QuoteClient;

namespace velveVan.FEModule.ChartModule
{
    public class FEChartRequestDetail
    {
        public IFEChartRequestCaller caller { get; private set; }
        public int MarketCode { get; private set; }
        public int Interval { get; private set; }
        public int RequestedPoints { get; private set; }
        public bool IsPassiveRequest { get; private set; }

        public FEChartRequestDetail(IFEChartRequestCaller caller, int nMarketCode, int nInterval, int nRequestedPoint, bool isPassiveRequest)
        {
            this.caller = caller;
            this.MarketCode = nMarketCode;
            this.Interval = nInterval;
            this.RequestedPoints = nRequestedPoint;
            this.IsPassiveRequest = isPassiveRequest;
        }

        /// <summary>
        /// Matches on market and interval only, so requests from different callers or for different
        /// point counts count as the same chart.
        /// </summary>
        public bool IsSameChartRequest(FEChartRequestDetail request)
        {
            return this.MarketCode == request.MarketCode
                && this.Interval == request.Interval;
        }

        /// <summary>
        /// Compares the caller by reference, and returns true only when the same caller asks for
        /// the same chart with a different number of points.
        /// </summary>
        public bool IsRequestPointsChangedOnly(FEChartRequestDetail request)
        {
            return this.MarketCode == request.MarketCode &&
                   this.Interval == request.Interval &&                   
                   (this.caller == request.caller) &&
                   (this.RequestedPoints != request.RequestedPoints);
        }
    }
}
