/*
 * Holds one client's FX discount settings (a margin discount, buy and sell price adjustments and a
 * product group type) as nullable values behind plain properties, keyed by client code. Equals and
 * GetHashCode both use sClientCode alone, so two records for the same client with different
 * discounts or product group types compare equal and collide in a set or dictionary. ToString
 * formats the client code, date and adjustment values for display.
 */
using System;

namespace belriNo.Abstractmodel
{
    public class FXClientDiscountModel
    {
        /// <summary>
        /// Static and fixed for the type; GetObjName does not return it, since that reads the
        /// per-instance sObjName, which stays null until assigned.
        /// </summary>
        public static readonly string OBJECT_NAME = "FXClientDiscount";
        string _sObjName, _sClientCode;
        DateTime? _dtDateAdded;
        decimal? _numDTMarginDiscount;
        /// <summary>
        /// The price adjustments are whole numbers while the margin discount is a decimal; null in
        /// any of them means the value was never set, and nothing here substitutes a default.
        /// </summary>
        int? _nBuyPriceAdjust, _nSellPriceAdjust, _nProductGroupType;
        public string sObjName
        {
            set
            {
                _sObjName = value;
            }
            get
            {
                return _sObjName;
            }
        }
        public string sClientCode
        {
            set
            {
                _sClientCode = value;
            }
            get
            {
                return _sClientCode;
            }
        }

        public DateTime? dtDateAdded
        {
            set
            {
                _dtDateAdded = value;
            }
            get
            {
                return _dtDateAdded;
            }
        }

        public decimal? numDTMarginDiscount
        {
            set
            {
                _numDTMarginDiscount = value;
            }
            get
            {
                return _numDTMarginDiscount;
            }
        }

        public int? nBuyPriceAdjust
        {
            set
            {
                _nBuyPriceAdjust = value;
            }
            get
            {
                return _nBuyPriceAdjust;
            }
        }

        public int? nSellPriceAdjust
        {
            set
            {
                _nSellPriceAdjust = value;
            }
            get
            {
                return _nSellPriceAdjust;
            }
        }
        public int? nProductGroupType
        {
            set
            {
                _nProductGroupType = value;
            }
            get
            {
                return _nProductGroupType;
            }
        }

        public FXClientDiscountModel()
        { }

        public override bool Equals(object obj)
        {
            // The same reference returns true at once, before any field is read.
            if (this == obj)
            {
                return true;
            }
            FXClientDiscountModel oModel = obj as FXClientDiscountModel;

            if (oModel == null)
            {
                return false;
            }

            return (oModel.sClientCode).Equals(this.sClientCode);
        }

        public override string ToString()
        {
            // Null values concatenate as empty text, so an unset discount prints as "Discount: "
            // with nothing after it; nProductGroupType is not included.
            return this.sClientCode + " DateAdded: " + dtDateAdded + " Discount: " + numDTMarginDiscount + " Adjust: " +
              nBuyPriceAdjust + "/" + nSellPriceAdjust;
        }

        public override int GetHashCode()
        {
            return this.sClientCode.GetHashCode();
        }
        public virtual string GetObjName()
        {
            return sObjName;
        }
    }
}
