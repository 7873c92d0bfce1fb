using System.Text;
using System.Runtime.CompilerServices;


namespace AlgoTrade.Helper
{
    public class FXConsolidateOrderHelper
    {
       
        public FXConsolidateOrderHelper()
        {
        }

        /// <summary>
        /// Converts Model side to a buy or sell string
        /// </summary>
        /// <param name="nSide">Model side.</param>
        /// <returns>The converted side.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetsBuySell(int nSide)
        {
            StringBuilder sb = new StringBuilder();

            // Only a side of 1 yields Sell; every other value, including 0, negatives or unknown
            // codes, falls through to Buy.
            if (nSide == 1)
            {
                // The literal is a lookup key passed to Localization.Localizer.T, so it must stay unchanged.
                sb.Append(Localization.Localizer.T("Sell"));
            }
            else
            {
                sb.Append(Localization.Localizer.T("Buy"));
            }

            return sb.ToString();
        }
    }
}
