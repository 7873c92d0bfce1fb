namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// MANUAL is the TradeMode in which orders only become signals for the user to confirm.
    /// OPEN and DELAYED_OPEN tell GetSubmittedConsolidate how a new order is found: a filled
    /// market order by its order number, a pending one by its ticket.
    /// </summary>
    public static class TradeModeConstants
    {
        public const int MANUAL = 0;
        public const int OPEN = 0;
        public const int DELAYED_OPEN = 1;
    }
}
