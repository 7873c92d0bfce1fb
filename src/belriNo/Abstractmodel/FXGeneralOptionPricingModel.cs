/*
 * Carries the inputs and results of one FX option pricing request as a flat set of nullable
 * fields. These cover strategy and scenario group as code-plus-name pairs, face and counter
 * currencies, horizon and spot dates, amount and spot price, and a group of Out values named after
 * volatility and the Greeks. No field depends on another and nothing is computed here, so callers
 * fill and read the properties directly. Because Equals and GetHashCode are not overridden, two
 * instances are equal only when they are the same reference.
 */
using System;

namespace belriNo.Abstractmodel
{
	public class FXGeneralOptionPricingModel
	{
	   
		/// <summary>
		/// Type name constant shared by all instances, distinct from the per-instance sObjName.
		/// Unlike the dealer login model, this class has no GetObjName accessor.
		/// </summary>
		public static readonly string OBJECT_NAME = "FXGeneralOptionPricingModel";
        private string _sObjName;
        private int? _nStrategy;
        private string _sStrategy;
        /// <summary>
        /// Nullable decimals let an unset value stay null instead of defaulting to zero, so a
        /// missing premium can be told apart from a zero premium.
        /// </summary>
        private decimal? _numOptPremium;
        private decimal? _numSettlement;
        private int? _nScenGroupID;
        private string _sScenGroupName;
        private string _sFaceCcy;
        private string _sCtrFaceCcy;
        private System.DateTime? _dtHorDate;
        private System.DateTime? _dtSpotDate;
        private decimal? _numIndicativeLevel;
        private decimal? _numOutVolity;
        private decimal? _numOutDelta;
        private decimal? _numOutGamma;
        private decimal? _numOutVega;
        private decimal? _numOutPhi;
        private decimal? _numOutRho;
        private decimal? _numAmount;
        private decimal? _numSpotPrice;
        /// <summary>
        /// Kept as one raw string; nothing in this class parses or checks its contents.
        /// </summary>
        private string _sParams;
        private int? _nDecimal;

		public string sObjName
        {
		    get{ return this._sObjName; }
		    set{ this._sObjName=value; }
        }
		public int? nStrategy
        {
		    get{ return this._nStrategy; }
		    set{ this._nStrategy=value; }
        }
		public string sStrategy
        {
		    get{ return this._sStrategy; }
		    set{ this._sStrategy=value; }
        }
		public decimal? numOptPremium
        {
		    get{ return this._numOptPremium; }
		    set{ this._numOptPremium=value; }
        }
		public decimal? numSettlement
        {
		    get{ return this._numSettlement; }
		    set{ this._numSettlement=value; }
        }
		public int? nScenGroupID
        {
		    get{ return this._nScenGroupID; }
		    set{ this._nScenGroupID=value; }
        }
		public string sScenGroupName
        {
		    get{ return this._sScenGroupName; }
		    set{ this._sScenGroupName=value; }
        }
		public string sFaceCcy
        {
		    get{ return this._sFaceCcy; }
		    set{ this._sFaceCcy=value; }
        }
		public string sCtrFaceCcy
        {
		    get{ return this._sCtrFaceCcy; }
		    set{ this._sCtrFaceCcy=value; }
        }
		public System.DateTime? dtHorDate
        {
		    get{ return this._dtHorDate; }
		    set{ this._dtHorDate=value; }
        }
		public System.DateTime? dtSpotDate
        {
		    get{ return this._dtSpotDate; }
		    set{ this._dtSpotDate=value; }
        }
		public decimal? numIndicativeLevel
        {
		    get{ return this._numIndicativeLevel; }
		    set{ this._numIndicativeLevel=value; }
        }
		public decimal? numOutVolity
        {
		    get{ return this._numOutVolity; }
		    set{ this._numOutVolity=value; }
        }
		public decimal? numOutDelta
        {
		    get{ return this._numOutDelta; }
		    set{ this._numOutDelta=value; }
        }
		public decimal? numOutGamma
        {
		    get{ return this._numOutGamma; }
		    set{ this._numOutGamma=value; }
        }
		public decimal? numOutVega
        {
		    get{ return this._numOutVega; }
		    set{ this._numOutVega=value; }
        }
		public decimal? numOutPhi
        {
		    get{ return this._numOutPhi; }
		    set{ this._numOutPhi=value; }
        }
		public decimal? numOutRho
        {
		    get{ return this._numOutRho; }
		    set{ this._numOutRho=value; }
        }
		public decimal? numAmount
        {
		    get{ return this._numAmount; }
		    set{ this._numAmount=value; }
        }
		public decimal? numSpotPrice
        {
		    get{ return this._numSpotPrice; }
		    set{ this._numSpotPrice=value; }
        }
		public string sParams
        {
		    get{ return this._sParams; }
		    set{ this._sParams=value; }
        }
		public int? nDecimal
        {
		    get{ return this._nDecimal; }
		    set{ this._nDecimal=value; }
        }

        /// <summary>
        /// Returns an empty string rather than the type name, so logging or binding that relies on
        /// ToString shows nothing for these objects.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

    }//end class
}//end namespace
