namespace Backtester
{
    /// <summary>
    /// Line of the ADX study a script asks for, in the order of the study's result sets.
    /// </summary>
    public enum ADXMode
    {
        MODE_ADX = 0,
        MODE_PLUSDI = 1,
        MODE_MINUSDI = 2
    }
}
