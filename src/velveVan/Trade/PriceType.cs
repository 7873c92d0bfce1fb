/*
 * Exposes three shared price-type instances, each built once in the static constructor with its
 * own Type code and an empty description.
 */
namespace velveVan.Trade
{
    using System;
    using RS = Localization.Localizer;
    
    public class PriceType : TypeModel
    {
        public static readonly PriceType PROVIDED_PRICE;

        public static readonly PriceType PROVIDED_PRICE_WITH_VAR;

        public static readonly PriceType LATEST_PRICE;

        static PriceType()
        {
            // Numbering starts at 1 rather than 0 as in OrderSide, so no instance here has Type 0.
            PriceType provided = new PriceType();
            provided.Type = 1;
            provided.Desc = "";
            PROVIDED_PRICE = provided;

            PriceType providedWithVar = new PriceType();
            providedWithVar.Type = 2;
            providedWithVar.Desc = "";
            PROVIDED_PRICE_WITH_VAR = providedWithVar;

            PriceType latest = new PriceType();
            latest.Type = 3;
            latest.Desc = "";
            LATEST_PRICE = latest;
        }
    }
}
