namespace velveVan.Trade
{
    /// <summary>
    /// The scenario group the option facades send; High is the only one they name.
    /// </summary>
    public enum ScenGroup
    {
        High = 0
    }
}
