namespace Backtester
{
    /// <summary>
    /// Product states read by the backtest's market information.
    /// </summary>
    public static class Jalmerex
    {
        /// <summary>
        /// FXClientProductParam.nTradability values; a product is tradable in these two states.
        /// </summary>
        public enum ProductTradability
        {
            PriceChangeAndDirectionAvailable = 2,
            OnlyPriceChangeInformationAvailable = 3
        }
    }
}
