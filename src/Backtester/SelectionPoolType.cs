namespace Backtester
{
    /// <summary>
    /// The order pool SelectOrder searches by position: open and pending orders, or closed ones.
    /// An omitted pool is passed as 0.
    /// </summary>
    public static class SelectionPoolType
    {
        public const int MODE_TRADES = 0;
        public const int MODE_HISTORY = 1;
    }
}
