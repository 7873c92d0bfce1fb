namespace Lanvibex.OblaNor.Position
{
    /// <summary>
    /// The numeric values are explicit: open is 0 and close is 1.
    /// </summary>
    public enum FXPositionType
    {
        OPEN_POSITION = 0,
        CLOSE_POSITION = 1,
    }
}
