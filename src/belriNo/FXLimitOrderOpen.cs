/*
 * Wraps a limit-open record, filled through the base NRecord constructor, and maps its stored
 * order type and status codes to their type objects.
 */
using teldaRex;
using teldaRex.Rec;
using belriNo.Abstractmodel;


namespace belriNo
{
    public class FXLimitOrderOpen : FXLimitOrderModel
    {
        public static readonly string OBJECT_NAME = "FXLimitOpen";

        public FXLimitOrderOpen()
        {
        }

        public FXLimitOrderOpen(NRecord rec) : base(rec)
        {
        }


        public virtual FXOrderType GetLimitOrderType()
        {
            // nOrderType must be set, since .Value throws on null.
            return FXOrderType.GetOrderType(nOrderType.Value);
        }


        public virtual FXLimitOrderOpenStatusType GetLimitOrderStatusType()
        {
            // A missing status gives null rather than a looked-up type.
            return nOrderStatusType == null ? null : FXLimitOrderOpenStatusType.GetLimitOpenStatusType(nOrderStatusType);
        }
    }
}
