namespace Lanvibex.MideNia.Position.CloseOrderConsolidate
{
    /// <summary>
    /// Preferences of the closed positions (history) windows: columns, sorting and the kinds of
    /// orders shown.
    /// </summary>
    public class FXCloseOrderConsolidatePrefV2 : FXPositionPrefV2
    {
        public FXCloseOrderConsolidatePrefV2() : base(null) { }

        public FXCloseOrderConsolidatePrefV2(string prefString) : base(prefString) { }
    }
}
