/*
 * Wraps an NRecord as a historical consolidated order, sets its object name, and re-exposes the
 * base's outstanding and close flags as IsOpenOrder and IsCloseOrder.
 */
using belriNo.Abstractmodel;
using teldaRex.Rec;

namespace belriNo
{
    public class FXOrderConsolidateHistorical : FXConsolidateOrderModel
    {
        public const string OBJECT_NAME = "FXOrderConsolidateHistorical";

        public FXOrderConsolidateHistorical(NRecord rec) : base(rec)
        {
            sObjName = OBJECT_NAME;
        }

        public bool IsOpenOrder { get { return IsOutstandingOrder; } }
        public bool IsCloseOrder { get { return IsClose; } }
    }
}
