/*
 * Models an open order built from an NRecord. It also reads a market price that the base order
 * model does not load. The open-side properties are aliases over base fields, and the Get helpers
 * turn stored codes into status objects or replace missing numbers with -1.
 */
using System;
using belriNo.Abstractmodel;
using teldaRex.Rec;
using belriNo;

namespace belriNo
{
    public class FXOrderOpen : FXOrderModel
    {
        public static readonly string OBJECT_NAME = "FXOrderOpen";

        public FXOrderOpen(NRecord rec) : base(rec)
        {
            // Runs after the base constructor has loaded the record. The protected setter means
            // only this class and its subclasses can change the value later.
            numMarketPrice = rec.TryGetDecimalValueByTag("numMarketPrice");
        }

        /// <summary>
        /// These four overrides read and write the base nSide, nOrder, numPrice and dtCreateTrade,
        /// so setting nOpenPrice also changes numPrice.
        /// </summary>
        public override int? nOpenSide { get { return this.nSide; } set { this.nSide = value; } }
        public override int? nOpenOrder { get { return this.nOrder; } set { this.nOrder = value; } }
        public override decimal? numOpenPrice { get { return this.numPrice; } set { this.numPrice = value; } }
        public override DateTime? dtOpenTrade { get { return this.dtCreateTrade; } set { this.dtCreateTrade = value; } }

        public string sClient { get { return sClientCode; } }

        private decimal? _numMarketPrice;
        public decimal? numMarketPrice
        {
            get
            {
                return this._numMarketPrice;
            }
            protected set
            {
                this._numMarketPrice = value;
            }
        }

        /// <summary>
        /// Delegates code-to-object mapping to FXOrderType using the stored nOrderType.
        /// </summary>
        public virtual FXOrderType GetOpenOrderType()
        {
            return FXOrderType.GetOrderType((int)this.nOrderType);
        }

        public virtual FXOrderOpenStatusType GetOpenOrderStatusType()
        {
            return FXOrderOpenStatusType.GetOpenStatusType((int)this.nOrderStatusType);
        }

        /// <summary>
        /// Returns -1 when nID is unset, so callers must treat -1 as "no ID" rather than a real
        /// identifier.
        /// </summary>
        public virtual Int64 GetID()
        {
            return nID != null ? nID.Value : -1;
        }

        /// <summary>
        /// Returns -1 when the outstanding size is unset, which is distinct from a genuine zero
        /// lot.
        /// </summary>
        public virtual decimal GetOutstandingLot()
        {
            return numOutstandingSize != null ? numOutstandingSize.Value : -1;
        }

        public virtual FXGeneralOptionStatusType GetOptionStatusType()
        {
            return FXGeneralOptionStatusType.GetOptionStatusType((int)this.nOptionStatusType);
        }

        public virtual int GetDecimal()
        {
            return nDecimal != null ? nDecimal.Value : -1;
        }
    }
}
