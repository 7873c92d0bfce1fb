namespace velveVan.FEModule
{
    /// <summary>
    /// Status codes of an open order, as FEConst.GetOrderStatusDesc names them.
    /// </summary>
    public enum FXOrderStatus
    {
        OUTSTANDING = 1,
        PARTIAL_SETTLED = 2,
        FULLY_SETTLED = 3,
        ORDER_DONE = 4,
        DEALER_PENDING = 5,
        REQUOTE = 6,
        PRICE_EXPIRED = 8,
        TIMEOUT = 10
    }
}
