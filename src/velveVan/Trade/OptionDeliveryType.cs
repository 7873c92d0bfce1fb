namespace velveVan.Trade
{
    /// <summary>
    /// Option delivery, as ModelConst.OPTION_DELIVERY_POSITION and OPTION_DELIVERY_CASH.
    /// </summary>
    public enum OptionDeliveryType
    {
        POSITION = 0,
        CASH = 1
    }
}
