using teldaRex.DataModel;
using teldaRex;
using teldaRex.Rec;
using teldaRex.Rec.Bussiness;
using belriNo.Abstractmodel;
using iFXUtil.Interface.Log;
using teldaRex.Serializer;


namespace belriNo
{
    public class FXLimitOrderOpen : FXLimitOrderModel
    {
        public static readonly string OBJECT_NAME = "FXLimitOpen";

        public FXLimitOrderOpen()
        {
        }


        /// <summary>
        /// Throws if nOrderType is null.
        /// </summary>
        public virtual FXOrderType GetLimitOrderType()
        {
            return FXOrderType.GetOrderType(nOrderType.Value);
        }


        /// <summary>
        /// A null status code maps to null instead of a status type.
        /// </summary>
        public virtual FXLimitOrderOpenStatusType GetLimitOrderStatusType()
        {
            return nOrderStatusType == null ? null : FXLimitOrderOpenStatusType.GetLimitOpenStatusType(nOrderStatusType);
        }
    }
}
