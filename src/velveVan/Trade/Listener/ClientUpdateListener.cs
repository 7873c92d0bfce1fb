using System.Collections.Generic;
using belriNo;

namespace velveVan.Trade.Listener
{
    /// <summary>
    /// Told by ControlManager's client update thread of new account and order data.
    /// </summary>
    public interface ClientUpdateListener
    {
        /// <summary>
        /// Every callback here runs on ControlManager's client update thread, so an implementation
        /// that touches state bound to another thread must switch threads itself.
        /// </summary>
        void OnClientAccountChanged(List<FXClientAccount> newClientAccountList);
        void OnOpenPositionChanged(List<FXOrderOpen> newPosList);
        void OnOrderConsolidateChanged(List<FXOrderConsolidate> newConsolidate);
        void OnOrderConsolidateHistoricalChanged(List<FXOrderConsolidateHistorical> newConsolidateHistorical);
        /// <summary>
        /// Unlike OnOrderConsolidateHistoricalChanged, this call carries no list, so the
        /// implementation receives no data from it.
        /// </summary>
        void OnOrderConsolidateHistChanged();
        void OnClosedPositionChanged(List<FXOrderClose> newDailyClosedList);
        void OnLimitOpenChanged(List<FXLimitOrderOpen> newLimitOpenList);
        void OnLimitSettleChanged(List<FXLimitOrderSettle> newLimitSettleList);
        void OnUserSessionInvalid(int nLoginOverrideStatus);
        /// <summary>
        /// Takes an array of client codes, so one call can cover several clients.
        /// </summary>
        void OnClientSessionInvalid(string[] sClientCode);
        void OnAppServerLost();
        void OnAppServerResume();
        void RebuildProductList(bool isSwitchAccount);
        void RebuildAgentAndClientParameter();
    }
}
