namespace pelraTro.Study
{
    /// <summary>
    /// A control that can host the custom indicator of an algo-trade program: the program's
    /// FXTAStudyCustom is handed to it to be drawn.
    /// </summary>
    public interface IFXTAStudyExecutor
    {
        void SetCustomIndicator(FXTAStudyCustom customIndicator);
    }
}
