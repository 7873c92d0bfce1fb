namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// Order commands of the script API (cmd of SubmitOpenOrder, GetOrderType): 0/1 market buy
    /// and sell, 2-5 limit and stop orders, 6/7 stop-limit orders.
    /// </summary>
    public enum OrderTypes
    {
        Buy = 0,
        Sell = 1,
        BuyLimit = 2,
        SellLimit = 3,
        BuyStop = 4,
        SellStop = 5,
        BuyStopLimit = 6,
        SellStopLimit = 7
    }
}
