/*
 * Holds one client product's trading parameters as nullable fields, identified by
 * nForexProductCode. Six properties (decimal, OCO and variation limits) wrap protected nullable
 * backing properties and report -1 instead of null, while subclasses can still read the raw value.
 * Equality and hashing both rest on nForexProductCode. The constructor sets sObjName to
 * OBJECT_NAME, which GetObjName returns unless sObjName is later reassigned.
 */
namespace belriNo.Abstractmodel
{
    using System;

    public class FXClientProductParamModel
    {
        public string sObjName { get; set; }

        public string sClientCode { get; set; }

        public int? nMarketCode { get; set; }

        public string sDescription { get; set; }

        public string sQSDescription { get; set; }

        public int? nMarketType { get; set; }

        public int? nBidSide { get; set; }

        public int? nAskSide { get; set; }

        /// <summary>
        /// Raw storage for nDecimal; unlike the public getter, it still shows whether a value was
        /// ever set.
        /// </summary>
        protected int? _nDecimal { get; set; }

        /// <summary>
        /// The getter never yields null: after nDecimal = null it returns -1, and after nDecimal =
        /// 5 it returns 5. The same rule holds for the other five -1 wrappers below.
        /// </summary>
        public int? nDecimal
        {
            get { return this._nDecimal ?? -1; }
            set { this._nDecimal = value; }
        }

        public int? nPipette { get; set; }

        public int? nPriceSpread { get; set; }

        protected int? _nOCOLimit { get; set; }

        public int? nOCOLimit
        {
            get { return this._nOCOLimit ?? -1; }
            set { this._nOCOLimit = value; }
        }

        protected int? _nOCOStop { get; set; }

        public int? nOCOStop
        {
            get { return this._nOCOStop ?? -1; }
            set { this._nOCOStop = value; }
        }

        /// <summary>
        /// The backing properties are protected, so only this class and subclasses can tell an
        /// unset limit apart from a stored -1.
        /// </summary>
        protected int? _nPriceLimitVariationLimit { get; set; }

        public int? nPriceLimitVariationLimit
        {
            get { return this._nPriceLimitVariationLimit ?? -1; }
            set { this._nPriceLimitVariationLimit = value; }
        }

        protected int? _nPriceStopVariationLimit { get; set; }

        public int? nPriceStopVariationLimit
        {
            get { return this._nPriceStopVariationLimit ?? -1; }
            set { this._nPriceStopVariationLimit = value; }
        }

        protected int? _nSLTPVariationLimit { get; set; }

        public int? nSLTPVariationLimit
        {
            get { return this._nSLTPVariationLimit ?? -1; }
            set { this._nSLTPVariationLimit = value; }
        }

        public int? nMinChange { get; set; }

        public int? nInterestDayCount { get; set; }

        public int? nForexProductCode { get; set; }

        public int? nContractSize { get; set; }

        public decimal? numBuyInterest { get; set; }

        public decimal? numSellInterest { get; set; }

        public int? nDay { get; set; }

        public decimal? numDayCommission { get; set; }

        public decimal? numDayMargin { get; set; }

        public decimal? numDayHedgeMargin { get; set; }

        public int? nInterestType { get; set; }

        public int? nMarginType { get; set; }

        public int? nCommissionType { get; set; }

        public int? nMarginPctRoundUp { get; set; }

        public decimal? numMarginPct { get; set; }

        public decimal? numHedgeMarginPct { get; set; }

        public string sCategory { get; set; }

        public string sName { get; set; }

        public string sSuffix { get; set; }

        public int? nMonth { get; set; }

        public int? nLimitOpenPerm { get; set; }

        public int? nLimitStopPerm { get; set; }

        public int? nConversionType { get; set; }

        public int? nCurrencyType { get; set; }

        public int? nSort { get; set; }

        public decimal? numRescaleRatio { get; set; }

        public string sUnit { get; set; }

        public decimal? numDiscountCommission { get; set; }

        public int? nType { get; set; }

        public string sTypeName { get; set; }

        public string sNameEn { get; set; }

        public string sNameZhS { get; set; }

        public string sNameZhTw { get; set; }

        public int? nTradability { get; set; }

        public int? nVisibility { get; set; }

        public int? nBOTradability { get; set; }

        public decimal? numMinTrade { get; set; }

        public bool? bMinTradeBySize { get; set; }

        public decimal? numMinTradeMultiple { get; set; }

        public decimal? numMaxTrade { get; set; }

        public int? nOptionID { get; set; }

        public int? nOptionType { get; set; }

        public int? nDecimalTrade { get; set; }

        public string sPayoutName { get; set; }

        public int? nCutTime { get; set; }

        public decimal? numPremium { get; set; }

        public int? nOptionOpenTime { get; set; }

        public int? nOptionCloseTime { get; set; }

        public int? nMasterType { get; set; }

        public DateTime? dtClose { get; set; }

        public string sOptionList { get; set; }

        /// <summary>
        /// This is the default for sObjName. Because sObjName has a public setter, the two can
        /// differ after construction.
        /// </summary>
        public static readonly string OBJECT_NAME = "FXClientProductParam";

        /// <summary>
        /// Identity rests only on nForexProductCode. An instance of this class or of any subclass
        /// with the same code counts as equal, whatever its other fields hold. Nullable Equals also
        /// treats two null codes as equal, so two products that both lack a code compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj) || obj is FXClientProductParamModel && ((FXClientProductParamModel)obj).nForexProductCode.Equals(nForexProductCode);
        }

        /// <summary>
        /// Null nullable fields concatenate as empty text. For example, a null nContractSize gives
        /// "Contract Size: " followed directly by " Margin(Hedge): ".
        /// </summary>
        public override string ToString()
        {
            return sClientCode + " " + sDescription + " Contract Size: " + nContractSize + " Margin(Hedge): " + numDayMargin + "(" + numDayHedgeMargin + ") Buy/Sell Interest: " + numBuyInterest + "/" + numSellInterest + " IDC: " + nInterestDayCount;
        }

        /// <summary>
        /// This is consistent with Equals because both use nForexProductCode. Reading .Value
        /// requires the code to be set; when it is null, this throws InvalidOperationException, for
        /// example when the object is used as a dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return this.nForexProductCode.Value;
        }

        /// <summary>
        /// Virtual, so subclasses can report a different name without changing sObjName.
        /// </summary>
        public virtual string GetObjName()
        {
            return sObjName;
        }

        /// <summary>
        /// Setting sObjName here makes GetObjName return OBJECT_NAME for a freshly built instance.
        /// </summary>
        public FXClientProductParamModel()
        {
            this.sObjName = FXClientProductParamModel.OBJECT_NAME;
        }
    }
}
