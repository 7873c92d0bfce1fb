using System;
using System.Collections.Generic;
using belriNo;
using velveVan.Trade.Listener;

namespace velveVan.FEModule
{
    /// <summary>
    /// A ClientUpdateListener that is also told of the settings, prices and timing the client
    /// update thread polls.
    /// </summary>
    public interface FEClientUpdateListener : ClientUpdateListener
    {
        void OnClientProductParamChanged(List<FXClientProductParam> newClientProductParamList);
        void OnDailyOrderChanged(List<FXOrderOpen> newDailyOrderList);
        void OnServerTimeChanged(DateTime serverTime, long serverLocalTimeDiff);
        void OnBranchSettingChanged();
        void OnOrderListChanged();
        void OnPriceRateUpdateMapChanged();
        void OnInitClientUpdateThreadIntervals();
    }

    /// <summary>
    /// An FEClientUpdateListener that is also told when an agent's client needs new margin figures.
    /// </summary>
    public interface FEClientUpdateListenerEx : FEClientUpdateListener
    {
        void OnNecessaryMarginChanged();
    }
}
