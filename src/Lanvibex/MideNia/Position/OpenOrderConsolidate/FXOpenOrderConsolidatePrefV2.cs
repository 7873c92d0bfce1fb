namespace Lanvibex.MideNia.Position.OpenOrderConsolidate
{
    /// <summary>
    /// Preferences of the open positions windows: columns, sorting and the kinds of orders shown.
    /// </summary>
    public class FXOpenOrderConsolidatePrefV2 : FXPositionPrefV2
    {
        public FXOpenOrderConsolidatePrefV2() : base(null) { }

        public FXOpenOrderConsolidatePrefV2(string prefString) : base(prefString) { }
    }
}
