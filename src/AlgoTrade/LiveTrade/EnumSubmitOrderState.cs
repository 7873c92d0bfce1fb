namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// Last-error codes set by the order functions, numbered as GetLastExecuteErrorDesc reads
    /// them.
    /// </summary>
    public enum EnumSubmitOrderState
    {
        SUBMIT_ORDER_SUCCESS = 0,
        ERR_TRADESERVER_BUSY = 4,
        ERR_PENDING_PRICE_IS_NOT_PROVIDED = 129,
        ERROR_TRADE_DISABLED = 133,
        ERROR_VALUE_ERROR = 4051
    }
}
