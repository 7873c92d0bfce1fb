/*
 * Builds a client's product parameters from an NRecord. The constructor copies each tag into the
 * property of the same name, mostly on the FXClientProductParamModel base, using typed TryGet
 * readers for strings, ints, decimals, one boolean and one timestamp. Two properties are declared
 * here, and three read-only aliases expose the base description fields under other names. The
 * class declares no parameterless constructor, so an instance is only made from a record.
 */
using teldaRex.Rec;
using belriNo.Abstractmodel;

namespace belriNo
{
    /// <summary>
    /// A client's product parameter information on the chartbook.
    /// </summary>
    public class FXClientProductParam : FXClientProductParamModel
    {
        /// <summary>
        /// Group code of the branch setting the product belongs to; empty when it has none.
        /// </summary>
        public string sBranchSetCode { get; set; }

        /// <summary>
        /// The option types the product supports, as a comma-separated list of numbers.
        /// </summary>
        public string sOptionProduct { get; set; }

        /// <summary>
        /// The product's name on the quote stream.
        /// </summary>
        public string sQSPair { get { return sQSDescription; } }

        /// <summary>
        /// Like sQSPair, this property and sProductDescription have only a getter that reads
        /// sDescription on each access. Neither can be assigned, and both reflect any later change
        /// to sDescription right away.
        /// </summary>
        public string sSymbol { get { return sDescription; } }
        public string sProductDescription { get { return sDescription; } }

        /// <summary>
        /// Builds the product parameters from a server record whose tags are the property names.
        /// </summary>
        public FXClientProductParam(NRecord rec)
        {
            // Each tag name matches the property it fills. Every property assigned here, except
            // the last two, is inherited from FXClientProductParamModel. A new field added to the
            // model gets no value from the record until a matching line is added here.
            sClientCode = rec.TryGetStringValueByTag("sClientCode");
            nMarketCode = rec.TryGetIntValueByTag("nMarketCode");
            sDescription = rec.TryGetStringValueByTag("sDescription");
            sQSDescription = rec.TryGetStringValueByTag("sQSDescription");
            nMarketType = rec.TryGetIntValueByTag("nMarketType");
            nBidSide = rec.TryGetIntValueByTag("nBidSide");
            nAskSide = rec.TryGetIntValueByTag("nAskSide");
            nDecimal = rec.TryGetIntValueByTag("nDecimal");
            nPipette = rec.TryGetIntValueByTag("nPipette");
            nPriceSpread = rec.TryGetIntValueByTag("nPriceSpread");
            nOCOLimit = rec.TryGetIntValueByTag("nOCOLimit");
            nOCOStop = rec.TryGetIntValueByTag("nOCOStop");
            nPriceLimitVariationLimit = rec.TryGetIntValueByTag("nPriceLimitVariationLimit");
            nPriceStopVariationLimit = rec.TryGetIntValueByTag("nPriceStopVariationLimit");
            nSLTPVariationLimit = rec.TryGetIntValueByTag("nSLTPVariationLimit");
            nMinChange = rec.TryGetIntValueByTag("nMinChange");
            nInterestDayCount = rec.TryGetIntValueByTag("nInterestDayCount");
            nForexProductCode = rec.TryGetIntValueByTag("nForexProductCode");
            nContractSize = rec.TryGetIntValueByTag("nContractSize");
            // Interest, commission, margin and percentage values use the decimal reader, while the
            // surrounding codes, limits and counts use the int reader. Each reader matches the
            // type of the property it fills.
            numBuyInterest = rec.TryGetDecimalValueByTag("numBuyInterest");
            numSellInterest = rec.TryGetDecimalValueByTag("numSellInterest");
            nDay = rec.TryGetIntValueByTag("nDay");
            numDayCommission = rec.TryGetDecimalValueByTag("numDayCommission");
            numDayMargin = rec.TryGetDecimalValueByTag("numDayMargin");
            numDayHedgeMargin = rec.TryGetDecimalValueByTag("numDayHedgeMargin");
            nInterestType = rec.TryGetIntValueByTag("nInterestType");
            nMarginType = rec.TryGetIntValueByTag("nMarginType");
            nCommissionType = rec.TryGetIntValueByTag("nCommissionType");
            nMarginPctRoundUp = rec.TryGetIntValueByTag("nMarginPctRoundUp");
            numMarginPct = rec.TryGetDecimalValueByTag("numMarginPct");
            numHedgeMarginPct = rec.TryGetDecimalValueByTag("numHedgeMarginPct");
            sCategory = rec.TryGetStringValueByTag("sCategory");
            sName = rec.TryGetStringValueByTag("sName");
            sSuffix = rec.TryGetStringValueByTag("sSuffix");
            nMonth = rec.TryGetIntValueByTag("nMonth");
            nLimitOpenPerm = rec.TryGetIntValueByTag("nLimitOpenPerm");
            nLimitStopPerm = rec.TryGetIntValueByTag("nLimitStopPerm");
            nConversionType = rec.TryGetIntValueByTag("nConversionType");
            nCurrencyType = rec.TryGetIntValueByTag("nCurrencyType");
            nSort = rec.TryGetIntValueByTag("nSort");
            numRescaleRatio = rec.TryGetDecimalValueByTag("numRescaleRatio");
            sUnit = rec.TryGetStringValueByTag("sUnit");
            numDiscountCommission = rec.TryGetDecimalValueByTag("numDiscountCommission");
            nType = rec.TryGetIntValueByTag("nType");
            sTypeName = rec.TryGetStringValueByTag("sTypeName");
            sNameEn = rec.TryGetStringValueByTag("sNameEn");
            sNameZhS = rec.TryGetStringValueByTag("sNameZhS");
            sNameZhTw = rec.TryGetStringValueByTag("sNameZhTw");
            nTradability = rec.TryGetIntValueByTag("nTradability");
            nVisibility = rec.TryGetIntValueByTag("nVisibility");
            nBOTradability = rec.TryGetIntValueByTag("nBOTradability");
            numMinTrade = rec.TryGetDecimalValueByTag("numMinTrade");
            // bMinTradeBySize is the only tag read with the boolean reader. It sits between the
            // minimum trade and its multiple, which are both read as decimals.
            bMinTradeBySize = rec.TryGetBooleanValueByTag("bMinTradeBySize");
            numMinTradeMultiple = rec.TryGetDecimalValueByTag("numMinTradeMultiple");
            numMaxTrade = rec.TryGetDecimalValueByTag("numMaxTrade");
            nOptionID = rec.TryGetIntValueByTag("nOptionID");
            nOptionType = rec.TryGetIntValueByTag("nOptionType");
            nDecimalTrade = rec.TryGetIntValueByTag("nDecimalTrade");
            sPayoutName = rec.TryGetStringValueByTag("sPayoutName");
            nCutTime = rec.TryGetIntValueByTag("nCutTime");
            numPremium = rec.TryGetDecimalValueByTag("numPremium");
            nOptionOpenTime = rec.TryGetIntValueByTag("nOptionOpenTime");
            nOptionCloseTime = rec.TryGetIntValueByTag("nOptionCloseTime");
            nMasterType = rec.TryGetIntValueByTag("nMasterType");
            // dtClose is the only tag read with the timestamp reader.
            dtClose = rec.TryGetTimestampValueByTag("dtClose");
            sOptionList = rec.TryGetStringValueByTag("sOptionList");
            // A null from the record is replaced with an empty string, so sBranchSetCode is not
            // null right after construction. sOptionProduct on the next line is not coalesced and
            // can stay null, so code that splits its comma-separated list should check for null
            // first.
            sBranchSetCode = rec.TryGetStringValueByTag("sBranchSetCode") ?? "";
            sOptionProduct = rec.TryGetStringValueByTag("sOptionProduct");
        }
    }
}
