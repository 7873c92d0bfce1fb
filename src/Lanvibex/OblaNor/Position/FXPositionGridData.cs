namespace Lanvibex.OblaNor.Position
{
    /// <summary>
    /// A row of a position grid: whether it is an open or a closed position, and the status of its
    /// order, from which the grids tell a pending row.
    /// </summary>
    public class FXPositionGridData
    {
        public FXPositionType positionType;
        public int nOrderStatus;
    }
}
