/*
 * Describes a product currency type with a description, a symbol and a number of calculation
 * decimals, and stamps every instance with a fixed object name. Equality and the hash code both
 * rest on the currency type number alone. So two instances with the same type but different
 * symbols count as equal, for example as dictionary keys.
 */
namespace belriNo
{
    public class FXProductCurrency
    {
        public static readonly string OBJECT_NAME = "FXProductCurrency";
        private string objName;
        private int productCurrencyType;
        private string description;
        private string symbol;
        private int calcDecimal;

        public string sObjName
        {
            get => objName;
            set => objName = value;
        }

        public int nProductCurrencyType
        {
            get => productCurrencyType;
            set => productCurrencyType = value;
        }

        public string sDescription
        {
            get => description;
            set => description = value;
        }

        public string sSymbol
        {
            get => symbol;
            set => symbol = value;
        }

        public int nCalcDecimal
        {
            get => calcDecimal;
            set => calcDecimal = value;
        }

        public FXProductCurrency(int nProductCurrencyType, string sDescription, string sSymbol, int nCalcDecimal)
        {
            sObjName = OBJECT_NAME;
            this.nProductCurrencyType = nProductCurrencyType;
            this.sDescription = sDescription;
            this.sSymbol = sSymbol;
            this.nCalcDecimal = nCalcDecimal;
        }

        /// <summary>
        /// Gives true when nCalcDecimal is zero or negative: 0 gives true and 2 gives false. The
        /// nullable result is never null here.
        /// </summary>
        public virtual bool? NeedRoundCalcField()
        {
            return (nCalcDecimal <= 0);
        }

        /// <summary>
        /// The same reference is equal at once, and any object that is not an FXProductCurrency is
        /// unequal, null included.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((object)this == obj)
            {
                return true;
            }
            if (!(obj is FXProductCurrency))
            {
                return false;
            }
            int compareToValue = ((FXProductCurrency)obj).nProductCurrencyType;
            return compareToValue.Equals(nProductCurrencyType);
        }

        public override string ToString()
        {
            return sDescription;
        }

        /// <summary>
        /// The type number itself is the hash, so it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return nProductCurrencyType;
        }

        public virtual string GetObjName()
        {
            return sObjName;
        }
    }
}
