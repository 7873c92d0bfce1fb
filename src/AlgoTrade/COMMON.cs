namespace AlgoTrade
{
    /// <summary>
    /// Result codes of the chart graphic calls; S_OK is success.
    /// </summary>
    public static class COMMON
    {
        public enum ERROR_CODE
        {
            S_OK = 0
        }
    }
}
