namespace velveVan.Trade
{
    /// <summary>
    /// Option order types the order facades send: the codes RequestManager.OpenGenOptionOrder
    /// reads back (2 vanilla, 8 binary, 11 DNT) and ModelConst.OPTION_ORDER_TYPE_GEN_VANILLA.
    /// </summary>
    public enum OptionType
    {
        Vanilla = 2,
        Binary = 8,
        DNT = 11
    }
}
