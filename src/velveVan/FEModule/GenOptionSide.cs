namespace velveVan.FEModule
{
    /// <summary>
    /// Side of a general option: a bought (long) or sold (short) option, as
    /// ModelConst.ORDER_SIDE_BUY and ORDER_SIDE_SELL.
    /// </summary>
    public enum GenOptionSide
    {
        LONG = 0,
        SHORT = 1
    }
}
