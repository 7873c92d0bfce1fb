namespace velveVan.Trade
{
    /// <summary>
    /// Option strategies: call and put as ModelConst.OPTION_STRATEGY_CALL and _PUT; Packaged, the
    /// strategy the DNT facade sends, follows them.
    /// </summary>
    public enum OptionStrategy
    {
        Call = 0,
        Put = 1,
        Packaged = 2
    }
}
