/*
 * Describes a branch currency by type code, description, symbol and number of calculation
 * decimals, and uses that decimal count to round and format amounts. Equality and hashing both
 * rest only on the type code. Two instances with the same code but different symbols or decimals
 * are therefore equal and hash alike.
 */
using System;
using teldaRex.Rec;

namespace belriNo
{
    public class FXBranchCurrency
    {
		private static readonly string OBJECT_NAME = "FXBranchCurrency";
		private string _sObjName;
		private int _nBranchCurrencyType;
		private string _sDescription;
		private string _sSymbol;
		private int _nCalcDecimal;
		public string sObjName {
			get { return _sObjName; }
			set { _sObjName = value; }
		}
        public int nBranchCurrencyType
        {
			get { return _nBranchCurrencyType; }
			set { _nBranchCurrencyType = value; }
        }
        public string sDescription
        {
			get { return _sDescription; }
			set { _sDescription = value; }
        }
        public string sSymbol
        {
			get { return _sSymbol; }
			set { _sSymbol = value; }
        }
        public int nCalcDecimal
        {
			get { return _nCalcDecimal; }
			set { _nCalcDecimal = value; }
		}
        public FXBranchCurrency(int nBranchCurrencyType, String sDescription, String sSymbol, int nCalcDecimal)
		{
			this.nBranchCurrencyType = nBranchCurrencyType;
			this.sDescription = sDescription;
			this.sSymbol = sSymbol;
			this.nCalcDecimal = nCalcDecimal;
			sObjName = OBJECT_NAME;
        }
		
        public virtual bool NeedRoundCalcField()
        {
			// True when no decimal places are kept, that is when nCalcDecimal is 0 or negative.
			return (nCalcDecimal <= 0);
        }
        public decimal Round(decimal d)
        {
			return jaldaNia.DecimalHelper.Round (d, nCalcDecimal);
		}
		public Nullable<decimal> Round(Nullable<decimal> d)
		{
			return jaldaNia.DecimalHelper.Round (d, nCalcDecimal);
		}
        public String FormatPriceValue(Nullable<decimal> d)
        {
			if (d == null) {
				// The null branch formats with the current culture's separators, not the fixed
				// ones set up below.
				return sSymbol + (new decimal (0)).ToString ("n" + nCalcDecimal);
			}

			System.Globalization.NumberFormatInfo nf = new System.Globalization.NumberFormatInfo();
			nf.NumberGroupSeparator = ",";
			nf.NumberDecimalSeparator = ".";
			// The sign is written before the symbol and the absolute value is formatted. With
			// symbol "$", two decimals and -1234.5, the result is "-$1,234.50".
			return ((d < 0) ? "-" : "") + sSymbol + Math.Abs (d.Value).ToString ("n" + nCalcDecimal, nf);
        }
		public override bool Equals(object obj)
		{
			if (this == obj) {
				return true;
			}
			if (obj is FXBranchCurrency) {
				int? other = ((FXBranchCurrency)obj).nBranchCurrencyType;
				// Boxing to int? and then calling Equals compares the two type codes by value.
				return other.Equals(nBranchCurrencyType);
			}
			return false;
		}
		public override String ToString()
		{
			return sDescription;
		}
		public override int GetHashCode() 
		{
			return nBranchCurrencyType;
		}
		public virtual String GetObjName() {
			return sObjName;
		}
        
	} 
}
