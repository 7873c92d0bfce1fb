namespace velveVan.FEModule
{
    /// <summary>
    /// Status codes of a settle order, as FEConst.GetOrderSettleStatusDesc names them.
    /// </summary>
    public enum FXOrderSettleStatus
    {
        ACTIVE = 1,
        DONE = 2,
        DELETED = 3,
        DEALER_PENDING = 4,
        REQUOTE = 5,
        PRICE_EXPIRED = 7,
        TIMEOUT = 9
    }
}
