/*
 * Receives client-update callbacks and keeps the manager's cached account and order lists current.
 * Each list callback swaps in the whole new list under a reader-writer lock, with m_accountLock
 * for accounts and m_orderLock for order lists. Some callbacks then trigger premium or P&L
 * recalculation, order processing or a change notification, always after the lock is released. The
 * file also runs a polling loop that sends server-time ticks to registered timer listeners until a
 * stop flag is set. It also looks up agent and client parameters, falling back to a
 * caller-supplied default.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using belriNo;
using belriNo.Abstractmodel;

using velveVan.Trade.Listener;
using jaldaNia;

namespace velveVan.FEModule
{
    /// <summary>
    /// Front-End的 Control Manager
    /// </summary>
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
        #region Event handling for price update

        /// <summary>
        /// This is async void, so an exception from the P&amp;L reload cannot be awaited by the
        /// caller. Task.Run keeps the P&amp;L reload off the thread that raised the price event.
        /// </summary>
        public async void OnPriceRateUpdateMapChanged()
        {
            // ConfigureAwait(false) means the method's continuation does not return to the
            // caller's context, and nothing follows the await anyway.
            await Task.Run(() =>
            {
                // The P&L manager may not be set yet, and a price event arriving before then is
                // simply ignored.
                if (m_plManager != null)
                    m_plManager.RecalculateOrderPL(null, null);
            }).ConfigureAwait(false);
        }

        #endregion

        #region ClientUpdateListener
        /// <summary>
        /// Init the interval
        /// </summary>
        public void OnInitClientUpdateThreadIntervals()
        {
        }

        #region Client account list

        /// <summary>
        /// 有帐户更动
        /// </summary>
        /// <param name="newClientAccountList"></param>
        public void OnClientAccountChanged(List<FXClientAccount> newClientAccountList)
        {
            // Timeout.Infinite makes this block until every reader and writer has released the
            // lock, so it can never time out.
            m_accountLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                // The caller's list reference is stored, not copied, so later changes the caller
                // makes to that list are seen here too.
                this.m_accountList = newClientAccountList;
            }
            finally
            {
                this.m_accountLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Accounts are matched by nID only, and sClientCode is not read. The loop has no break, so
        /// every account sharing the nID gets both NM values. If none match, nothing changes.
        /// </summary>
        internal void UpdateNM(String sClientCode, FXClientAccountBackDate updatedCA)
        {
            // The writer lock is needed because account objects in the shared list are changed in
            // place.
            m_accountLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                foreach (FXClientAccount account in m_accountList)
                {
                    if (account.nID == updatedCA.nID)
                    {
                        account.numOptNM = updatedCA.numOptNM;
                        account.numNM = updatedCA.numNM;
                    }
                }
            }
            finally
            {
                m_accountLock.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// The writer lock is taken even though this only reads, so the call also excludes
        /// concurrent readers.
        /// </summary>
        internal List<FXClientAccount> ClientAccountListGet()
        {
            m_accountLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (m_accountList == null)
                {
                    return null;
                }
                else
                {
                    // This is a shallow copy. Callers can add to or remove from it freely, but the
                    // account objects are shared, so UpdateNM changes show through.
                    return new List<FXClientAccount>(m_accountList);
                }
            }
            finally
            {
                this.m_accountLock.ReleaseWriterLock();
            }

        }

        #endregion

        #region Order

        /// <summary>
        /// 动态的持仓单发生变化
        /// </summary>
        /// <param name="newConsolidate"></param>
        public void OnOrderConsolidateChanged(List<FXOrderConsolidate> newConsolidate)
        {
            m_orderLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                this.m_openOrderList = newConsolidate;
            }
            finally
            {
                this.m_orderLock.ReleaseWriterLock();
            }

            // Both recalculations run after the lock is released, so they can read the new list
            // through locked accessors. Premium is recalculated before P&L.
            RecalculateOutstandingPremium();
            m_plManager?.RecalculateOrderPL(null, null);
        }

        /// <summary>
        /// 动态的历史平仓单发生变化
        /// </summary>
        /// <param name="newConsolidateHistorical"></param>
        public void OnOrderConsolidateHistoricalChanged(List<FXOrderConsolidateHistorical> newConsolidateHistorical)
        {
            m_orderLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                this.m_closeOrderList = newConsolidateHistorical;
            }
            finally
            {
                this.m_orderLock.ReleaseWriterLock();
            }

            // Order processing runs only after the writer lock is released. It is given true,
            // unlike the other callbacks here.
            ProcessingOrderInfo(true);
        }



        /// <summary>
        /// Because this is async void, a failure in the refresh cannot be caught or awaited by the
        /// caller.
        /// </summary>
        public async void OnOrderConsolidateHistChanged()
        {
            await RefreshHistoricalConsolidateList();
        }

        /// <summary>
        /// 未平仓单发生变化
        /// </summary>
        /// <param name="newPosList"></param>
        public void OnOpenPositionChanged(List<FXOrderOpen> newPosList)
        {
            m_orderLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                // Unlike the consolidated-order callbacks, this only stores the list and triggers
                // no recalculation or notification.
                this.m_outstandingOrderList = newPosList;

            }
            finally
            {
                this.m_orderLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 今日平仓单发生变化
        /// </summary>
        /// <param name="newDailyClosedList"></param>
        public void OnClosedPositionChanged(List<FXOrderClose> newDailyClosedList)
        {
            m_orderLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                // This only stores the list and sends no notification.
                m_dailySettleList = newDailyClosedList;


            }
            finally
            {
                this.m_orderLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 限价开仓单发生变化
        /// </summary>
        /// <param name="newLimitOpenList"></param>
        public void OnLimitOpenChanged(List<FXLimitOrderOpen> newLimitOpenList)
        {
            m_orderLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                m_limitOpenList = newLimitOpenList;
            }
            finally
            {
                this.m_orderLock.ReleaseWriterLock();
            }

            // The notification fires after the lock is released, so listeners that read order
            // lists under the lock do not deadlock.
            NotifyOrderListChange();
        }

        /// <summary>
        /// 限价平仓单发生变化
        /// </summary>
        /// <param name="newLimitSettleList"></param>
        public void OnLimitSettleChanged(List<FXLimitOrderSettle> newLimitSettleList)
        {
            m_orderLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                m_limitSettleList = newLimitSettleList;
            }
            finally
            {
                this.m_orderLock.ReleaseWriterLock();
            }
            // This is the same pattern as the limit-open callback: swap under the lock, then
            // notify outside it.
            NotifyOrderListChange();
        }


        #endregion

        /// <summary>
        /// 用户Session无效(被踢掉了)
        /// </summary>
        /// <param name="nLoginOverrideStatus"></param>
        public void OnUserSessionInvalid(int nLoginOverrideStatus)
        {
        }

        /// <summary>
        /// 用户的某些Client Session被重置了(即别的终端登录了自己的帐户)
        /// </summary>
        /// <param name="sClientCode"></param>
        public void OnClientSessionInvalid(string[] sClientCode)
        {
        }

        /// <summary>
        /// 应用服务器连接丢失
        /// </summary>
        public void OnAppServerLost()
        {
        }

        /// <summary>
        /// 应用服务器连接恢复
        /// </summary>
        public void OnAppServerResume()
        {
        }


        /// <summary>
        /// 根据市场代码获取市场之前的收盘价
        /// </summary>
        /// <param name="nMarketCode"></param>
        /// <returns></returns>
        public decimal? GetPrevClosingPrice(int nMarketCode)
        {
            // This passes straight through to the inner control manager, and a null result comes
            // back unchanged.
            return this.m_controlManager.GetPrevClosingPrice(nMarketCode);
        }

        public decimal? GetTodayOpenPrice(int nMarketCode)
        {
            return m_controlManager.GetTodayOpenPrice(nMarketCode);
        }

        /// <summary>
        /// 根据市场代码获取市场今日的收盘价
        /// </summary>
        /// <param name="nMarketCode"></param>
        /// <returns></returns>
        public decimal? getTodayClosingPrice(int nMarketCode)
        {
            // The method name is lower-case but it calls the capitalised GetTodayClosingPrice.
            return this.m_controlManager.GetTodayClosingPrice(nMarketCode);
        }

        /// <summary>
        /// 根据Outstanding单ID获取Consolidated订单
        /// </summary>
        /// <param name="nID"></param>
        /// <returns></returns>
        public FXOrderConsolidate GetOutstandingOrderByID(long nID)
        {
            FXOrderConsolidate result = null;

            // The list is read through the property once, so the scan works on a single snapshot
            // reference.
            List<FXOrderConsolidate> orders = this.OpenOrderConsolidateList;

            if (orders == null)
            {
                result = null;
            }
            else
            {
                foreach (FXOrderConsolidate order in orders)
                {
                    // Both conditions must hold. An order with the right nID that is not
                    // outstanding is skipped, and the scan stops at the first match.
                    if (order.IsOutstandingOrder 
					   && (order.nID == nID))
                    {
                        result = order;
                        break;
                    }
                }
            }

            // The result is null when the list is null or nothing matches.
            return result;
        }

        /// <summary>
        /// 根据Outstanding单ID 锁仓单
        /// </summary>
        /// <param name="nID"></param>
        /// <returns></returns>
        public List<FXOrderConsolidate> GetLimitSettleByID(long nID)
        {
            // Unlike GetOutstandingOrderByID, this ignores IsOutstandingOrder and returns every
            // order with that nID.
            var orders = OpenOrderConsolidateList;

            // An empty list is returned rather than null, so callers can iterate without a null
            // check.
            if (orders == null)
                return new List<FXOrderConsolidate>();

            return orders.Where(order => order.nID == nID).ToList();
        }

        #endregion ClientUpdateListener

        #region FETimeServerProperty

        /// <summary>
        /// 本地时间转换为服务器时间
        /// </summary>
        /// <param name="localTime"></param>
        /// <returns></returns>
        public DateTime ToServerTime(DateTime localTime)
        {
            // For example, with an adjustment of +8 hours, a local time of 10:00 becomes 02:00
            // server time. A negative adjustment moves the time forward.
            return localTime.Subtract(TimeZoneAdjustment);
        }

        /// <summary>
        /// The loop polls server time every 100 ms and notifies only when the millisecond part is
        /// under 100, which is roughly once per second. For example, 12:00:05.040 fires but
        /// 12:00:05.140 does not. Because the sleep can drift, a given second may fire once, not at
        /// all, or twice.
        /// </summary>
        private void StartTimerSecondThread()
        {
            while (!timerThreadShouldStop)
            {
                DateTime time = CurrentServerTime;

                if (time.Millisecond < 100)
                {
                    // The local time is taken separately, so it can differ slightly from the
                    // server time captured above.
                    DateTime localTime = DateTime.Now;

                    // Notify runs on this thread, so a slow listener delays the next poll.
                    m_timerListenerManager.Notify(fETimerListener => fETimerListener.OnTimer(time, localTime));
                }

                // The stop flag is checked only once per iteration. Stopping therefore takes
                // effect after the current sleep and any notification in progress.
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 停止旧定时器线程
        /// </summary>
        public void StopTimerSecondThread()
        {
            // This only sets the flag and does not wait for the loop to exit.
            timerThreadShouldStop = true;
        }

        #endregion FETimeServerProperty

        #region TimerListener

        public void AddTimerListener(IFETimerListener listener)
        {
            // Listeners are kept in m_timerListenerManager, which the timer loop notifies.
            m_timerListenerManager.Add(listener);
        }

        public void RemoveTimerListener(IFETimerListener listener)
        {
            m_timerListenerManager.Remove(listener);
        }

        #endregion TimerListener

        #region IFE Remote Function

        /// <summary>
        /// 获取 Agent 参数值
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public object GetAgentParameter(string sParameterName, object defaultValue)
        {
            // If there is no agent object, the default is returned without any lookup.
            if (m_fxAgent != null)
            {
                object value;
                if (m_fxAgent.agentParameters.TryGetValue(sParameterName, out value))
                {
                    // A stored value is returned as is, even if it is null, and is never replaced
                    // by the default.
                    return value;
                }
                else
                {
                    return defaultValue;
                }
            }
           
            return defaultValue;
        }

        /// <summary>
        /// 获取 Client 参数值
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public object GetClientParameter(string sParameterName, object defaultValue)
        {
            // Only the first client in the list is consulted. A null or empty list yields the
            // default.
            if (this.ClientList?.Count > 0)
            {
                var parameters = ClientList[0].clientParameters;

                // Agent users always get the default, even when the client has the parameter.
                if ((UserInfo.bAgent == false) && (parameters != null))
                {
                    object value;
                    if (parameters.TryGetValue(sParameterName, out value))
                    {
                        return value;
                    }
                    else
                    {
                        return defaultValue;
                    }
                }

                return defaultValue;
            }
            else
            {
                return defaultValue;
            }
        }

        #endregion IFE Remote Function
    }
}
