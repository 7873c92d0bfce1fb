using System;
using teldaRex.Rec;
using jaldaNia;

using belriNo.Abstractmodel;

namespace belriNo
{
    /// <summary>
    /// Closing-order view that turns raw settle fields into typed values; OBJECT_NAME is
    /// "FXOrderSettle", not a name derived from the class.
    /// </summary>
    public class FXOrderClose : FXOrderModel
    {
        public static readonly String OBJECT_NAME = "FXOrderSettle";

        public FXOrderClose(NRecord rec) : base(rec)
        {
        }

        /**
         * Returns Amount. Return -1 if "numSize" is not present/null
         * 
         * @return the Order size
         */
        public virtual decimal GetLot()
        {
            decimal? outNumber = 0;
            if(numSize != null)
            {
                outNumber = numSize;
            }
            else
            {
                return -1;
            }
            return (decimal)outNumber;
        }

        /**
         * Returns the Close Order Type
         * 
         * @return the order type represented by nOrderSettleType
         */
        public virtual FXOrderType GetCloseOrderType()
        {
            // The cast throws if nOrderSettleType is null, so the settle type must be present
            // before calling.
            return FXOrderType.GetOrderType((int)(nOrderSettleType));
        }

        /**
         * Returns the Close Order Status
         * 
         * @return the close status type represented by nOrderSettleStatusType
         */
        public virtual FXOrderCloseStatusType GetCloseOrderStatusType()
        {
            // Throws when nOrderSettleStatusType is null, unlike the limit settle lookup, which
            // returns null.
            return FXOrderCloseStatusType.GetCloseStatusType((int)(nOrderSettleStatusType));
        }


        /**
         * Returns the Option Status
         * 
         * @return the Option status type represented by nOptionStatusType
         */

        public virtual FXGeneralOptionStatusType GetOptionStatusType()
        {
            // Throws when nOptionStatusType is null, so check it before calling on orders that may
            // carry no option status.
            return FXGeneralOptionStatusType.GetOptionStatusType((int)(nOptionStatusType));
        }

        /**
         * Returns Order decimal "nDecimal". Return -1 if none is found
         * 
         * @return the Order decimal
         */
        public virtual int GetDecimal()
        {
            int? outNumber = 0;
            if(nDecimal != null)
            {
                outNumber = nDecimal;
            }
            else
            {
                return -1;
            }
            return (int)outNumber;
        }
    }
}
