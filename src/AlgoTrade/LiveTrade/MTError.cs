namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// Last-error codes of the account and product functions, numbered as
    /// GetLastExecuteErrorDesc reads them.
    /// </summary>
    public static class MTError
    {
        public const int ERR_NO_ERROR = 0;
        public const int ERR_INVALID_TRADE_VOLUME = 131;
        public const int ERR_NOT_ENOUGH_MONEY = 134;
    }
}
