namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// The ticket an order function returns when it fails.
    /// </summary>
    public enum MCode
    {
        ERROR = -1
    }
}
