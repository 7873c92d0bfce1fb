/*
 * Drives periodic refreshes of order, price and PL data and reacts to branch changes, keeping
 * state on the shared m_controlManager. Entry points are async void, so callers cannot await them;
 * order polling runs its refresh steps in sequence, then notifies listeners.
 */
using System;
using jaldaNia;
using belriNo;
using ModelConst = belriNo.ModelConst;
using velveVan.Trade.Listener;

namespace velveVan.FEModule
{
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
        #region Overridden Implementation

        async void ClientUpdateListener.RebuildProductList(bool isSwitchAccount)
        {
            // Explicit interface member that forwards the flag to the class's own
            // RebuildProductList.
            RebuildProductList(isSwitchAccount);
        }

        async void ClientUpdateListener.RebuildAgentAndClientParameter()
        {
            RebuildAgentAndClientParameter();
        }

        public async void OnBranchSettingChange()
        {
            // Maps the branch setting's currency type code to a currency and stores it before
            // listeners are notified.
            m_controlManager.BranchCurrency = ModelConst.BranchCurrency.Get(m_controlManager.BranchSetting.nBranchCurrencyType.Value);
            NotifyParamSettingChanged();
        }

        #endregion

        public async void UpdateCloseOrderRange(DateTime[] closeOrderRange)
        {
            m_controlManager.CloseOrderRange = closeOrderRange;
            await RefreshHistoricalConsolidateList();
        }

        public async void PollOrder()
        {
            // Refresh order list.
            try
            {
                // If any step throws, the remaining steps and the notification are skipped and the
                // exception is logged.
                await RefreshOrderList();
                await RefreshHistoricalConsolidateList();
                await ProcessConsolidateOrder();
                NotifyOrderListChange();
            }
            catch (Exception ex)
            {
                this.Logger.Log(EventLogLevel.Error, "Error polling order!", ex);
            }
        }

        public async void PollPriceRateUpdateMap()
        {
            // Refresh price rate update map.
            await m_controlManager.PollClose(null);

            // Calc Order PL.
            if (this.m_plManager != null)
            {
                // Runs only after the close poll completes, and is skipped when no PL manager is
                // set.
                this.m_plManager.RecalculateOrderPL(null, null);
            }
        }

        public async void PollPL()
        {
            await RefreshHistoricalConsolidateList();
        }
    }
}
