using System;
using teldaRex.Rec;
using jaldaNia;

using belriNo.Abstractmodel;
namespace belriNo
{
    /// <summary>
    /// Settlement view of a limit order that turns raw nullable codes from the base model into
    /// typed values.
    /// </summary>
    public class FXLimitOrderSettle : FXLimitOrderModel
    {
        public static readonly String OBJECT_NAME = "FXLimitSettle";

        public FXLimitOrderSettle(NRecord rec) : base(rec)
        {
        }

        /**
         * Returns the Limit Order Settle Status, or null if none is present
         * 
         * @return the settle status type represented by nOrderSettleStatusType
         */

        public virtual FXLimitOrderSettleStatusType sSettleStatusType()
        {
            // Null check keeps the Value access from throwing; the caller receives null, not
            // UNKNOWNW, when no status is present.
            if(nOrderSettleStatusType.HasValue)
            {
                return FXLimitOrderSettleStatusType.GetLimitSettleStatusType(nOrderSettleStatusType.Value);
            }
            else
            {
                return null;
            }
        }

        /**
         * Returns the Order Type of the limit order settlement
         * 
         * @return the order type represented by nOrderSettleType
         */
        public virtual FXOrderType GetLimitOrderSettleType()
        {
            // The cast throws if nOrderSettleType is null, so this assumes the settle type is
            // always set.
            return FXOrderType.GetOrderType((int)nOrderSettleType);
        }

    }
}
