namespace AlgoTrade.AlgoTradeWrapper
{
    /// <summary>
    /// Raised by AlgoTradeWrapper.Unload; success is false when the last run threw.
    /// </summary>
    public delegate void AlgoTradeDidFinishedHandler(bool success, AlgoTradeWrapper wrapper);
}
