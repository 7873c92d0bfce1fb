/*
 * Holds integer source codes as compile-time constants: LANVIBEX is 25 and ALGO_TRADE is 29.
 */
namespace velveVan.Trade
{
    public class SourceType
    {
        public const int LANVIBEX = 25;

        public const int ALGO_TRADE = 29;
    }
}
