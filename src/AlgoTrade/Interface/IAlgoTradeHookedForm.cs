using pelraTro.Study;

namespace AlgoTrade.Interface
{
    /// <summary>
    /// The chart form a custom indicator is drawn on.
    /// </summary>
    public interface IAlgoTradeHookedForm
    {
        void AddCustomIndicator(FXTAStudyCustom study);

        void UpdateStudySeries(FXTAStudyCustom study);
    }
}
