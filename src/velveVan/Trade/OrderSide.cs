/*
 * Exposes two shared order-side instances that the static constructor builds once, before first
 * use: BUY with Type 0 and SELL with Type 1.
 */
namespace velveVan.Trade
{
    using System;
    using RS = Localization.Localizer;
    
    public class OrderSide : TypeModel
    {
        public static readonly OrderSide BUY;

        public static readonly OrderSide SELL;

        static OrderSide()
        {
            OrderSide buy = new OrderSide();
            buy.Type = 0;
            // Desc holds the result of RS.T on the side's name with an empty argument array.
            buy.Desc = RS.T("Buy", new string[0]);
            BUY = buy;

            OrderSide sell = new OrderSide();
            sell.Type = 1;
            sell.Desc = RS.T("Sell", new string[0]);
            SELL = sell;
        }
    }
}
