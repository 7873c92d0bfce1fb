namespace AlgoTrade
{
    /// <summary>
    /// Indicator property ids as AlgoTradeBaseFunction.SetStudyInteger reads them.
    /// </summary>
    public enum EIndicatorProperty
    {
        IP_LEVELSTYLE = 4,
        IP_LEVELWIDTH = 5
    }
}
