/*
 * Holds one option plan record. The constructor takes every value as a nullable input and swaps
 * each missing one for a fixed default, so callers read plain non-nullable properties. The private
 * setters keep every property unchanged after construction.
 */
using System;

namespace belriNo
{
    public class FXGenOptionPlan
    {
        public int StructID { get; private set; }

        public int MarketCode { get; private set; }

        public int PlanID { get; private set; }

        public string StructName { get; private set; }

        public int PeriodDuration { get; private set; }

        public string DurationType { get; private set; }

        public int Period { get; private set; }

        public int OptionType { get; private set; }
        public DateTime OptionExpiryTrade { get; private set; }

        public int CutTime { get; private set; }

        public string AvailableStrikeLevel { get; private set; }

        public bool SupportOpenBuy { get; private set; }

        public bool SupportOpenSell { get; private set; }

        public int ReturnRateDecimal { get; private set; }

        public int UnderlyingProduct { get; private set; }

        public int SupportedDeliveryType { get; private set; }

        /// <summary>
        /// Strings are stored as given, null included. Every other argument falls back to a default
        /// when it has no value: -1 for most integers, false for the two flags, DateTime.MinValue
        /// for the expiry and 6 for ReturnRateDecimal.
        /// </summary>
        public FXGenOptionPlan(int? nStructID, int? nMarketCode, int? nPlanID, string sStructName, int? nPeriodDuration, string sDurationType, int? nPeriod, int? nOptionType, DateTime? dtOptionExpiryTrade, int? nCutTime, string sAvailableStrikeLevel, bool? bSupportOpenBuy, bool? bSupportOpenSell, int? nReturnRateDecimal, int? nUnderlyingProduct, int? nSupportedDeliveryType)
        {
            // A missing ID reads back as -1, so callers test for -1 rather than null.
            this.StructID = nStructID.HasValue ? nStructID.Value : -1;
            this.MarketCode = nMarketCode.HasValue ? nMarketCode.Value : -1;
            this.PlanID = nPlanID.HasValue ? nPlanID.Value : -1;
            this.StructName = sStructName;
            this.PeriodDuration = nPeriodDuration.HasValue ? nPeriodDuration.Value : -1;
            this.DurationType = sDurationType;
            this.Period = nPeriod.HasValue ? nPeriod.Value : -1;
            this.OptionType = nOptionType.HasValue ? nOptionType.Value : -1;
            // A null expiry becomes DateTime.MinValue, which sorts before any real date in
            // comparisons.
            this.OptionExpiryTrade = dtOptionExpiryTrade.HasValue ? dtOptionExpiryTrade.Value : DateTime.MinValue;
            this.CutTime = nCutTime.HasValue ? nCutTime.Value : -1;
            this.AvailableStrikeLevel = sAvailableStrikeLevel;
            // A missing flag reads as false, the same as an explicit false.
            this.SupportOpenBuy = bSupportOpenBuy.HasValue ? bSupportOpenBuy.Value : false;
            this.SupportOpenSell = bSupportOpenSell.HasValue ? bSupportOpenSell.Value : false;
            // This is the one integer whose missing value defaults to 6 rather than -1.
            this.ReturnRateDecimal = nReturnRateDecimal.HasValue ? nReturnRateDecimal.Value : 6;
            this.UnderlyingProduct = nUnderlyingProduct.HasValue ? nUnderlyingProduct.Value : -1;
            this.SupportedDeliveryType = nSupportedDeliveryType.HasValue ? nSupportedDeliveryType.Value : -1;
        }
    }
}
