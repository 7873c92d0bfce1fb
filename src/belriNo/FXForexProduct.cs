/*
 * Builds a flat, writable snapshot of a forex product from an NRecord. Each value is read by a tag
 * equal to the property name, except isCurrent, which reads the tag bCurrent. The static
 * constructor sets OBJECT_NAME before any instance is built, so every instance's sObjName carries
 * that label. Beside it sit contract size, interest, commission and margin values, type codes,
 * market, dates and rescale ratio. Nothing is validated or computed here; the record's typed
 * getters decide each value, and every property stays publicly settable afterwards.
 */
using teldaRex.Rec;
using System;

namespace belriNo
{
    public class FXForexProduct
    {
        /// <summary>
        /// Assigned once in the static constructor; being readonly, no later code can change it.
        /// </summary>
        public static readonly string OBJECT_NAME;

        public string sObjName { get; set; }
        public int? nForexProductCode { get; set; }
        public int? nContractSize { get; set; }
        public decimal? numBuyInterest { get; set; }
        public decimal? numSellInterest { get; set; }
        public int? nDay { get; set; }
        public decimal? numDayCommission { get; set; }
        public decimal? numNightCommission { get; set; }
        public decimal? numDiscountCommission { get; set; }
        public decimal? numDayMargin { get; set; }
        public decimal? numNightMargin { get; set; }
        public decimal? numDayHedgeMargin { get; set; }
        public decimal? numNightHedgeMargin { get; set; }
        public int? nInterestType { get; set; }
        public int? nMarginType { get; set; }
        public int? nCommissionType { get; set; }
        public string sBranchName { get; set; }
        public string sForexProductDescription { get; set; }
        public string sAgentGroupName { get; set; }
        public bool? isCurrent { get; set; }
        public DateTime? dtDateAdded { get; set; }
        public DateTime? dtInterestDateAdded { get; set; }
        public int? nMarketCode { get; set; }
        public int? nTradability { get; set; }
        public int? nVisibility { get; set; }
        public DateTime? dtExpiryDate { get; set; }
        public decimal? numRescaleRatio { get; set; }

        /// <summary>
        /// Fills the properties one tag at a time. The getter called for each tag fixes which type
        /// is read, so renaming a tag or changing its type on the record side needs a matching
        /// change here.
        /// </summary>
        public FXForexProduct(NRecord rec)
        {
            // The static constructor has already run by this point, so each instance copies the
            // same non-null label.
            sObjName = OBJECT_NAME;
            nForexProductCode = rec.GetIntValueByTag("nForexProductCode");
            nContractSize = rec.GetIntValueByTag("nContractSize");
            numBuyInterest = rec.GetDecimalValueByTag("numBuyInterest");
            numSellInterest = rec.GetDecimalValueByTag("numSellInterest");
            nDay = rec.GetIntValueByTag("nDay");
            numDayCommission = rec.GetDecimalValueByTag("numDayCommission");
            numNightCommission = rec.GetDecimalValueByTag("numNightCommission");
            numDiscountCommission = rec.GetDecimalValueByTag("numDiscountCommission");
            numDayMargin = rec.GetDecimalValueByTag("numDayMargin");
            numNightMargin = rec.GetDecimalValueByTag("numNightMargin");
            numDayHedgeMargin = rec.GetDecimalValueByTag("numDayHedgeMargin");
            numNightHedgeMargin = rec.GetDecimalValueByTag("numNightHedgeMargin");
            nInterestType = rec.GetIntValueByTag("nInterestType");
            nMarginType = rec.GetIntValueByTag("nMarginType");
            nCommissionType = rec.GetIntValueByTag("nCommissionType");
            sBranchName = rec.GetStringValueByTag("sBranchName");
            sForexProductDescription = rec.GetStringValueByTag("sForexProductDescription");
            sAgentGroupName = rec.GetStringValueByTag("sAgentGroupName");
            // The only tag that differs from its property name; a search for isCurrent in record
            // data will not find it.
            isCurrent = rec.GetBooleanValueByTag("bCurrent");
            nMarketCode = rec.GetIntValueByTag("nMarketCode");
            dtDateAdded = rec.GetDateValueByTag("dtDateAdded");
            dtInterestDateAdded = rec.GetDateValueByTag("dtInterestDateAdded");
            nTradability = rec.GetIntValueByTag("nTradability");
            nVisibility = rec.GetIntValueByTag("nVisibility");
            dtExpiryDate = rec.GetDateValueByTag("dtExpiryDate");
            numRescaleRatio = rec.GetDecimalValueByTag("numRescaleRatio");
        }

        /// <summary>
        /// The runtime runs this before the first instance is created or a static member is used.
        /// That is why the instance constructor can rely on OBJECT_NAME being set.
        /// </summary>
        static FXForexProduct()
        {
            FXForexProduct.OBJECT_NAME = "FXForexProduct";
        }
    }
}
