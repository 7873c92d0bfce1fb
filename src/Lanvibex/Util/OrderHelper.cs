using belriNo;

namespace Lanvibex.Util
{
    /// <summary>
    /// Order status checks of the position grids: an order is pending while the dealer or the
    /// client still has to act on it (dealer pending, requote, FXCM pending, processing, client
    /// pending), the same states FEControlManager treats as pending.
    /// </summary>
    public static class OrderHelper
    {
        public static bool IsOpenPending(int nOrderStatus)
        {
            return nOrderStatus == FXOrderOpenStatusType.DEALER_PENDING.nType
                || nOrderStatus == FXOrderOpenStatusType.REQUOTE.nType
                || nOrderStatus == FXOrderOpenStatusType.FXCM_PENDING.nType
                || nOrderStatus == FXOrderOpenStatusType.BML_PROCESSING.nType
                || nOrderStatus == FXOrderOpenStatusType.CLIENT_PENDING.nType;
        }

        public static bool IsClosePending(int nOrderStatus)
        {
            return nOrderStatus == FXOrderCloseStatusType.DEALER_PENDING.nType
                || nOrderStatus == FXOrderCloseStatusType.REQUOTE.nType
                || nOrderStatus == FXOrderCloseStatusType.FXCM_PENDING.nType
                || nOrderStatus == FXOrderCloseStatusType.BML_PROCESSING.nType
                || nOrderStatus == FXOrderCloseStatusType.CLIENT_PENDING.nType;
        }
    }
}
