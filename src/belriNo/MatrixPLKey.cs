/*
 * Holds the three lookup fields of a matrix entry (branch currency, product currency and market
 * code) and converts them to and from an NRecord tagged with this type's own object name. Equality
 * is conditional. Branch currency is always compared, and this key's own positive product
 * currency, or failing that its positive market code, picks the second field to compare against
 * the other key.
 */
using teldaRex;
using teldaRex.Rec;
using System;

namespace belriNo
{
    public class MatrixPLKey
    {
        public static readonly string OBJECT_NAME = "MatrixPLKey";

        private string _object_name;

        private int? _nBranchCurrency;
        private int? _nProductCurrency;
        private int? _nMarketCode;

        public string sObjName
        {
            get { return _object_name; }
            set { _object_name = value; }
        }
      
        /// <summary>
        /// Branch Currency
        /// </summary>
        public int? nBranchCurrency
        {
            get { return _nBranchCurrency; }
            set { _nBranchCurrency = value; }
        }

        /// <summary>
        /// Product Currency
        /// </summary>
        public int? nProductCurrency
        {
            get { return _nProductCurrency; }
            set { _nProductCurrency = value; }
        }

        public int? nMarketCode
        {
            get { return _nMarketCode; }
            set { _nMarketCode = value; }
        }

        /// <summary>
        /// Starts all three fields at zero, so Equals returns false against any key until product
        /// currency or market code is set positive.
        /// </summary>
        public MatrixPLKey()
        {
            sObjName = OBJECT_NAME;
            nBranchCurrency = 0;
            nProductCurrency = 0;
            nMarketCode = 0;
        }
        public MatrixPLKey( int? nBranchCurrency
                            , int? nProductCurrency
                            , int? nMarketCode)
        {
            sObjName = OBJECT_NAME;
           
            this.nBranchCurrency = nBranchCurrency;
            this.nProductCurrency = nProductCurrency;
            this.nMarketCode = nMarketCode;
        }


        /// <summary>
        /// Uses branch currency only, the one field every match compares, so keys that differ
        /// only in product or market currency collide.
        /// </summary>
        public override int GetHashCode()
        {
            int id = this.nBranchCurrency.GetHashCode();
            return id;
        }

        /// <summary>
        /// When product currency is positive, branch and product currencies decide and market code
        /// is ignored: this (5, 7, 0) equals (5, 7, 9). Otherwise a positive market code makes
        /// branch and market decide: this (5, 0, 3) equals (5, 8, 3). Only this key's fields choose
        /// the case, so this (5, 8, 3) against (5, 0, 3) compares product currencies and returns
        /// false.
        /// </summary>
        public override bool Equals(object o)
        {
            MatrixPLKey key;
            if (o != null && o is MatrixPLKey) {
                key = (MatrixPLKey)o;

                if (nProductCurrency > 0)
                {
                    int? id = key.nBranchCurrency;
                    if (!id.Equals(nBranchCurrency))
                    {
                        return false;
                    }
                    id = key.nProductCurrency;
                    return id.Equals(nProductCurrency);
                }

                // Null and zero both fail these > 0 tests, since a lifted comparison with null
                // yields false.
                if (nMarketCode > 0)
                {
                    int? id = key.nBranchCurrency;
                    if (!id.Equals(nBranchCurrency))
                    {
                        return false;
                    }
                    id = key.nMarketCode;
                    return id.Equals(nMarketCode);
                }
                // With neither field positive there is nothing to match on, so even a key compared
                // with itself is unequal.
                return false;
            }
            return false;
        }
        /// <summary>
        /// Throws MessageException for any record whose object-name tag is not OBJECT_NAME, so a
        /// MatrixPL record cannot be read as a key.
        /// </summary>
        public MatrixPLKey(NRecord rec)
        {
            if (((string)rec.GetValueByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG)).Equals(OBJECT_NAME))
            {
                sObjName = OBJECT_NAME;
               
                nBranchCurrency = rec.GetIntValueByTag("nBranchCurrency");
                nProductCurrency = rec.GetIntValueByTag("nProductCurrency");
                nMarketCode = rec.GetIntValueByTag("nMarketCode");
            }
            else throw new MessageException();

        }

        /// <summary>
        /// Writes the tags the record constructor reads, so a key whose sObjName is unchanged
        /// survives a round trip.
        /// </summary>
        public virtual NRecord GetNRecord()
        {
            NRecord rec = new NRecord();
            rec.Add(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG, sObjName);

            rec.Add("nBranchCurrency", nBranchCurrency);
            rec.Add("nProductCurrency", nProductCurrency);
            rec.Add("nMarketCode", nMarketCode);

            return rec;
        }

    }
}
