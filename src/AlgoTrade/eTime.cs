namespace AlgoTrade
{
    /// <summary>
    /// Flags of ConvertTimeToStr: the date, hours and minutes, and seconds.
    /// </summary>
    public enum eTime
    {
        TIME_DATE = 1,
        TIME_MINUTES = 2,
        TIME_SECONDS = 4
    }
}
