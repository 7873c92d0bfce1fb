/*
 * Receives changes to product quotes and notice when the quote server is lost or resumes.
 */
namespace Lanvibex.OblaNor.Quote
{
    public interface FXAdvancedQuoteListener
    {
        void OnQuoteChanged(FXProductQuote quote);
        void OnQuoteServerLost();
        void OnQuoteServerResumed();
    }
}
