namespace belriNo
{
    /// <summary>
    /// Application server commands built through CommandBuilder(RequestType, Priority); each name is
    /// the command sent on the wire.
    /// </summary>
    public enum RequestType
    {
        GET_CLIENT_UPDATE_MAP_LT,
        GET_PRODUCT_SETTING_LIST,
        GET_LATEST_DATA_LIST_EX,
        GET_DAILY_OPEN_ORDER_LIST_EX,
        GET_DAILY_SETTLE_ORDER_LIST_EX,
        GET_LATEST_CLOSING_LIST,
        GET_OPEN_PRICE,
        GET_LATEST_CLOSE_EXCHANGE_LIST,
        GET_SECURITY_SETTING,
        GET_MARKET_ORDER_BATCH,
        GET_PRODUCT_STRIKE_POINT,
        SEND_EXCEPTION_LOG
    }
}
