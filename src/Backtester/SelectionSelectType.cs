namespace Backtester
{
    /// <summary>
    /// How SelectOrder reads its index: a position in an order pool, or an order's ticket.
    /// </summary>
    public static class SelectionSelectType
    {
        public const int SELECT_BY_POS = 0;
        public const int SELECT_BY_TICKET = 1;
    }
}
