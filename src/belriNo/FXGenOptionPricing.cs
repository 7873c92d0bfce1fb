/*
 * Holds one option pricing result as nullable values, including expiry, option type, strategy,
 * decimal count, price, premium, floating P/L, payout rate and the delta, vega and volity outputs,
 * plus optional raw premium, markup percentages and exchange rates. Every setter is private, so
 * values are fixed at construction. Two obsolete constructors take values directly, and the longer
 * one chains into the shorter one before adding three more. The record constructors read named
 * tags instead, fill each optional group only when all three of its tags exist, and leave the
 * delta, vega and volity outputs out for settlement records.
 */
using System;
using System.Runtime.CompilerServices;
using teldaRex.Rec;

namespace belriNo
{
    public class FXGenOptionPricing
    {
        public DateTime? OptionExpiryTrade { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int? OptionType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int? Strategy { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int? Decimal { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? Price { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? OptPremium { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? FloatingPL { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? PayoutRate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? OutDelta { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? OutVega { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? OutVolity { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// OptPremiumRaw, MarkupPct1 and MarkupPct2 stay null unless the fifteen-parameter
        /// constructor is used or the record carries all three of their tags.
        /// </summary>
        public decimal? OptPremiumRaw { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// MarkupPct3 is set only by the record constructor, and only together with both exchange
        /// rates.
        /// </summary>
        public decimal? MarkupPct1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? MarkupPct2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? MarkupPct3 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Neither direct constructor sets the exchange rates, so they are null unless they are
        /// read from a record.
        /// </summary>
        public decimal? ExchangeRate1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public decimal? ExchangeRate2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete]
        public FXGenOptionPricing(DateTime? dtOptionExpiryTrade, int? nOptionType, int? nStrategy, int? nDecimal, 
            decimal? numPrice, decimal? numSettlePrice, decimal? numOptPremium, decimal? numFloatingpL, 
            decimal? numPayoutRate, decimal? numOutDelta, decimal? numOutVega, decimal? numOutVolity)
        {
            // MarkupPct3, both exchange rates and the raw-premium group remain null after this
            // constructor alone.
            this.OptionExpiryTrade = dtOptionExpiryTrade;
            this.OptionType = nOptionType;
            this.Strategy = nStrategy;
            this.Decimal = nDecimal;
            this.Price = numPrice;
            this.OptPremium = numOptPremium;
            this.FloatingPL = numFloatingpL;
            this.PayoutRate = numPayoutRate;
            this.OutDelta = numOutDelta;
            this.OutVega = numOutVega;
            this.OutVolity = numOutVolity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete]
        public FXGenOptionPricing(DateTime? dtOptionExpiryTrade, int? nOptionType, int? nStrategy, int? nDecimal, 
            decimal? numPrice, decimal? numSettlePrice, decimal? numOptPremium, decimal? numFloatingpL, 
            decimal? numPayoutRate, decimal? numOutDelta, decimal? numOutVega, decimal? numOutVolity,
            decimal? numOptPremiumRaw, decimal? numMarkupPct1, decimal? numMarkupPct2)
            : this(dtOptionExpiryTrade, nOptionType, nStrategy, nDecimal, numPrice, numSettlePrice, numOptPremium,
                   numFloatingpL, numPayoutRate, numOutDelta, numOutVega, numOutVolity)
        {
            // This body runs after the chained twelve-parameter constructor has assigned the base
            // fields, so only these three properties need setting here.
            this.OptPremiumRaw = numOptPremiumRaw;
            this.MarkupPct1 = numMarkupPct1;
            this.MarkupPct2 = numMarkupPct2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXGenOptionPricing(NRecord rec, bool isSettle)
        {
            // GetIntValueByTag and GetDecimalValueByTag supply the nullable values directly, so a
            // missing or empty tag yields whatever those methods return rather than failing here.
            this.OptionType = rec.GetIntValueByTag("nOptionType");
            this.Strategy = rec.GetIntValueByTag("nStrategy");
            // The decimal count is read from the tag "nCalcDecimal", not from a tag named after
            // the property.
            this.Decimal = rec.GetIntValueByTag("nCalcDecimal");
            this.Price = rec.GetDecimalValueByTag("numPrice");
            this.OptPremium = rec.GetDecimalValueByTag("numOptPremium");
            this.FloatingPL = rec.GetDecimalValueByTag("numFloatingPL");
            this.PayoutRate = rec.GetDecimalValueByTag("numPayoutRate");
            // The three tags are read as a group. For example, a record with numOptPremiumRaw and
            // numMarkupPct1 but no numMarkupPct2 leaves all three properties null rather than
            // filling only two of them.
            if (rec.ContainsTag("numOptPremiumRaw") && rec.ContainsTag("numMarkupPct1") && rec.ContainsTag("numMarkupPct2"))
            {
                this.OptPremiumRaw = rec.GetDecimalValueByTag("numOptPremiumRaw");
                this.MarkupPct1 = rec.GetDecimalValueByTag("numMarkupPct1");
                this.MarkupPct2 = rec.GetDecimalValueByTag("numMarkupPct2");
            }
            // This group is checked separately from the one above, so a record may fill either
            // group, both, or neither.
            if (rec.ContainsTag("numMarkupPct3") && rec.ContainsTag("numExchangeRate1") && rec.ContainsTag("numExchangeRate2"))
            {
                this.MarkupPct3 = rec.GetDecimalValueByTag("numMarkupPct3");
                this.ExchangeRate1 = rec.GetDecimalValueByTag("numExchangeRate1");
                this.ExchangeRate2 = rec.GetDecimalValueByTag("numExchangeRate2");
            }
            // Settlement records skip the delta, vega and volity tags, which leaves those three
            // properties null whether or not the record contains them.
            if (!isSettle)
            {
                this.OutDelta = rec.GetDecimalValueByTag("numOutDelta");
                this.OutVega = rec.GetDecimalValueByTag("numOutVega");
                this.OutVolity = rec.GetDecimalValueByTag("numOutVolity");
            }
        }

        /// <summary>
        /// Treats the record as non-settlement, so the delta, vega and volity values are always
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXGenOptionPricing(NRecord rec) : this(rec, false) { }
        

    }

	
}
