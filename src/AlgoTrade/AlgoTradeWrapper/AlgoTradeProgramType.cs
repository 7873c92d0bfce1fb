namespace AlgoTrade.AlgoTradeWrapper
{
    /// <summary>
    /// How a loaded program is run: once as a script, on every price update, on every chart
    /// update, or by the backtester. BasicProgram and MarketProgram are the platform's forms'
    /// names of the price and chart modes.
    /// </summary>
    public enum AlgoTradeProgramType
    {
        SCRIPT,
        RUN_WITH_PRICE,
        RUN_WITH_CHART,
        BACKTEST,
        BasicProgram = RUN_WITH_PRICE,
        MarketProgram = RUN_WITH_CHART
    }
}
