namespace AlgoTrade.Interface
{
    /// <summary>
    /// Colour constants of the script API; CLR_NONE means "no colour" (nothing is drawn).
    /// </summary>
    public static class Const
    {
        public const int CLR_NONE = -1;
    }
}
