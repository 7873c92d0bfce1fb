using Lanvibex.Preference;

namespace Lanvibex.MideNia.Position.PortfolioSummary
{
    /// <summary>
    /// Grid preferences (columns and sorting) of the portfolio summary window.
    /// </summary>
    public class FXPortfolioSummaryPrefV2 : FXGridPref
    {
        public FXPortfolioSummaryPrefV2() : base(null) { }

        public FXPortfolioSummaryPrefV2(string prefString) : base(prefString) { }
    }
}
