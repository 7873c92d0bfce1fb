namespace Backtester
{
    /// <summary>
    /// Side of a simulated order (GalvoFen.nSide): 0 buy, 1 sell, as the portfolio report reads it.
    /// </summary>
    public enum FXSide
    {
        Buy = 0,
        Sell = 1
    }
}
