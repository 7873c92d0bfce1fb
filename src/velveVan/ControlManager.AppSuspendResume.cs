/*
 * Keeps margin data for an agent's clients up to date, tears down the client update machinery, and
 * passes app suspend and resume on to the AS handlers. For agent users, each activated client's
 * consolidated orders are scanned. Only clients holding a bought put option have their account
 * balance recomputed, passed to the FE control manager through UpdateNM, and announced to the
 * extended client-update listeners. Shutdown closes m_qsMgr when present, stops the update thread,
 * awaits cancellation of the reconnect task, and closes the AS connection last.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using teldaRex;
using jaldaNia;
using belriNo;
using belriNo.Abstractmodel;
using velveVan.Trade.Listener;
using velveVan.FEModule;

namespace velveVan
{
    public partial class ControlManager
    {
        /// <summary>
        /// Declared async void, so callers cannot await it or catch its errors; each client's work
        /// is wrapped in its own try block so one failure does not end the loop.
        /// </summary>
        private async void OnActiveClientUpdate()
        {
            // Non-agent users skip the refresh entirely.
            if (UserInfo.bAgent)
            {
                foreach (var clientId in this.m_activatedClientList)
                {
                    try
                    {
                        // Becomes true at the first option order with a put strategy on the buy
                        // side; non-option orders are skipped. Clients with no consolidated order
                        // list are passed over silently.
                        var isNotionalContractExist = false;
                        // Client's consolidate order list for notional market.
                        if (this.m_clientConsolidateOrderListMap.TryGetValue(clientId, out List<FXOrderConsolidate> consolidateOrderList))
                        {
                            foreach (var consolidateOrder in consolidateOrderList)
                            {
                                if (!consolidateOrder.IsOption)
                                {
                                    continue;
                                }
                                else if (consolidateOrder.nOptionType == ModelConst.OPTION_STRATEGY_PUT
                                    && consolidateOrder.nSide == ModelConst.ORDER_SIDE_BUY)
                                {
                                    isNotionalContractExist = true;
                                    break;
                                }
                            }

                            if (isNotionalContractExist)
                            {
                                // The balance is computed for this client and branch as of the
                                // server trade date, cast to DateTime here.
                                FXClientAccountBackDate accountBalance
                                    = await AccountWorker.ComputeAccountBalance(this, clientId, this.BranchCode, (DateTime)this.ServerTradeDate);
                                var clientData = accountBalance;
                                (FEModule.FEModule.FEControlManager as FEControlManager).UpdateNM(clientId, clientData);

                                // Update client watcher pane.
                                this.m_clientUpdateListenerListLock.EnterReadLock();
                                // The listener list is read under a read lock, released in finally
                                // even if a listener throws.
                                try
                                {
                                    foreach (var listener in this.m_clientUpdateListenerList)
                                    {
                                        // Only FEClientUpdateListenerEx listeners receive the
                                        // necessary-margin notice; other listener types are
                                        // ignored.
                                        if (listener is FEClientUpdateListenerEx)
                                        {
                                            (listener as FEClientUpdateListenerEx).OnNecessaryMarginChanged();
                                        }
                                    }
                                }
                                finally
                                {
                                    this.m_clientUpdateListenerListLock.ExitReadLock();
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // The failure is logged and the loop moves on to the next client.
                        this.m_logger.Log(EventLogLevel.Error, "Failed to get account balance for option NM ", ex);
                        continue;
                    }
                }
            }
        }

        private async Task CloseClientUpdateThread()
        {
            if (m_qsMgr != null)
            {
                m_qsMgr.Close();
            }

            this.StopClientUpdateThread();
            // The reconnect task is cancelled and awaited before the AS connection is closed.
            await CancelReconnectTask();
            this.CloseASConnection();
        }

        /// <summary>
        /// Call this function when OS suspended app.
        /// </summary>
        public async Task OnAppSuspended()
        {
            await this.OnASSuspended();
        }

        /// <summary>
        /// Call this function when OS restart app.
        /// </summary>
        public async Task OnAppResumed(bool isSuspendedForLongTime)
        {
            // The long-suspension flag is passed through unchanged.
            await this.OnASResumed(isSuspendedForLongTime);
        }
    }
}
