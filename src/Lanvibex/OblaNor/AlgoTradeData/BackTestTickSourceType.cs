namespace Lanvibex.OblaNor.AlgoTradeData
{
    /// <summary>
    /// Where a backtest takes its history: the server's bars with the interval and number of
    /// points of the system settings, or a custom interval (optionally from files).
    /// </summary>
    public enum BackTestTickSourceType
    {
        ISystemIntOrPoint = 0,
        ICustomInterval = 1,
    }
}
