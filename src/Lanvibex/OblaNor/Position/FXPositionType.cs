namespace Lanvibex.OblaNor.Position
{
    /// <summary>
    /// The numeric values are explicit: open is 0 and close is 1. POSITION is the name the grids
    /// give an open position.
    /// </summary>
    public enum FXPositionType
    {
        OPEN_POSITION = 0,
        CLOSE_POSITION = 1,
        POSITION = OPEN_POSITION,
    }
}
