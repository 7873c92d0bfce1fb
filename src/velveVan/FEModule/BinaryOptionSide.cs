namespace velveVan.FEModule
{
    /// <summary>
    /// Side of a binary option, as ModelConst.ORDER_SIDE_BUY and ORDER_SIDE_SELL.
    /// </summary>
    public enum BinaryOptionSide
    {
        LONG = 0,
        SHORT = 1
    }
}
