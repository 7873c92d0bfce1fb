/*
 * Keeps the set of client-update listeners and passes account, order, position, limit-order,
 * session, server and settings events on to each of them. m_clientUpdateListenerListLock guards
 * the list: adding and removing take the write lock. The Notify methods that loop over listeners
 * hold the read lock for the whole loop, except NotifyUserSessionInvalid, which copies the list
 * first. The internal entry points at the end are the way in: some store the new list with a Set
 * method and then call the matching Notify method. The ClientUpdateThread built with this manager
 * is also started, stopped and woken here, and ForceCheckClientUpdate can wake it and optionally
 * wait on clientUpdateThreadHandle.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;




using belriNo;
using teldaRex;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using velveVan.Trade.Listener;
using velveVan.FEModule;
using System.Linq;
using jaldaNia;


namespace velveVan
{
    /// <summary>
    /// TradeRequest/TradeResponse 管理類別
    /// </summary>
    public partial class ControlManager
    {
        #region OnApplicationServerTerminated
        #endregion

        #region ForceCheckClientUpdate
        /// <summary>
        /// Wakes the client update thread; with blocking set, it also waits on
        /// clientUpdateThreadHandle until that handle is signalled again.
        /// </summary>
        public void ForceCheckClientUpdate(bool blocking = false)
        {
            if (blocking)
            {
                // The reset has to happen before the wake-up so that a signal left over from an
                // earlier cycle cannot make WaitOne return at once.
                this.clientUpdateThreadHandle.Reset();
            }
            this.WakeUpClientUpdateThread();
            if (blocking)
            {
                // If the thread was not alive, or was stopped, WakeUpClientUpdateThread did
                // nothing, and this wait lasts until some other code sets the handle.
                this.clientUpdateThreadHandle.WaitOne();
            }
        }
        #endregion

        #region AddClientUpdateListener
        /// <summary>
        /// Takes the write lock, so it waits for any notification loop that is holding the read
        /// lock to finish.
        /// </summary>
        public void AddClientUpdateListener(ClientUpdateListener listener)
        {
            this.m_clientUpdateListenerListLock.EnterWriteLock();
            try
            {
                // The Contains check keeps a listener from being registered twice, so one Notify
                // call reaches it only once.
                if (!this.m_clientUpdateListenerList.Contains(listener))
                {
                    this.m_clientUpdateListenerList.Add(listener);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitWriteLock();
            }
        }
        #endregion

        #region RemoveClientUpdateListener
        /// <summary>
        /// List.Remove removes the first match and does nothing if the listener is not registered.
        /// </summary>
        public void RemoveClientUpdateListener(ClientUpdateListener listener)
        {
            this.m_clientUpdateListenerListLock.EnterWriteLock();
            try
            {
                this.m_clientUpdateListenerList.Remove(listener);
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitWriteLock();
            }
        }
        #endregion

        #region NotifyClientAccountChanged
        /// <summary>
        /// Calls each listener in list order while holding the read lock, so Add or Remove on
        /// another thread waits until the loop ends. If a listener throws, the remaining listeners
        /// are skipped and the exception propagates once finally has released the lock. The
        /// list-based Notify methods below follow the same pattern.
        /// </summary>
        private void NotifyClientAccountChanged(List<FXClientAccount> newClientAccountList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnClientAccountChanged(newClientAccountList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion

        #region NotifyOpenPositionChanged
        private void NotifyOpenPositionChanged(List<FXOrderOpen> newPosList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnOpenPositionChanged(newPosList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyOpenPositionChanged
        /// <summary>
        /// This overload is picked when the argument is a List&lt;FXOrderConsolidate&gt;, and it
        /// calls OnOrderConsolidateChanged rather than OnOpenPositionChanged.
        /// </summary>
        private void NotifyOpenPositionChanged(List<FXOrderConsolidate> newPosList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnOrderConsolidateChanged(newPosList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyHistoricalChanged
        private void NotifyHistoricalChanged(List<FXOrderConsolidateHistorical> newHistoricalList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnOrderConsolidateHistoricalChanged(newHistoricalList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyClosedPositionChanged
        private void NotifyClosedPositionChanged(List<FXOrderClose> newDailyClosedList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnClosedPositionChanged(newDailyClosedList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion

        #region NotifyConsolidateHistoricalPositionChanged
        /// <summary>
        /// Passes no data; each listener is only told that the consolidated history changed.
        /// </summary>
        private void NotifyConsolidateHistoricalPositionChanged()
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnOrderConsolidateHistChanged();
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyLimitOpenChanged
        private void NotifyLimitOpenChanged(List<FXLimitOrderOpen> newLimitOpenList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnLimitOpenChanged(newLimitOpenList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyLimitSettleChanged
        private void NotifyLimitSettleChanged(List<FXLimitOrderSettle> newLimitSettleList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnLimitSettleChanged(newLimitSettleList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyUserSessionInvalid
        /// <summary>
        /// Unlike the other Notify methods, this one holds the read lock only while it copies the
        /// list and calls listeners outside it.
        /// </summary>
        private void NotifyUserSessionInvalid(int onUserSessionInvalid)
        {
            List<velveVan.Trade.Listener.ClientUpdateListener> tListenerList;
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                // Because of the copy, a listener can call AddClientUpdateListener or
                // RemoveClientUpdateListener from OnUserSessionInvalid without asking for the
                // write lock while this thread still holds the read lock, and such changes do not
                // affect the loop in progress.
                tListenerList = new List<velveVan.Trade.Listener.ClientUpdateListener>(this.m_clientUpdateListenerList);
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }

            // The try wraps the whole loop, so the first listener that throws ends the loop for
            // everyone after it. The exception is logged as a warning and is not rethrown to the
            // caller.
            try
            {
                foreach (ClientUpdateListener listener in tListenerList)
                {
                    listener.OnUserSessionInvalid(onUserSessionInvalid);
                }
            }
            catch (Exception ex)
            {
                this.m_logger.Write(EventLogLevel.Warning, "Error when notifyUserSessionInvalid", ex);
            }
        }
        #endregion
        #region NotifyClientSessionInvalid
        private void NotifyClientSessionInvalid(String[] sClientCode)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnClientSessionInvalid(sClientCode);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyAppServerResume
        private void NotifyAppServerResume()
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnAppServerResume();
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyAppServerLost
        private void NotifyAppServerLost()
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (ClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnAppServerLost();
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        



        #region NotifyClientProductParamChanged
        /// <summary>
        /// From here on, the foreach loops declare FEClientUpdateListener, so each element is cast
        /// to that type. A registered listener that is not one throws InvalidCastException, and the
        /// read lock is still released by finally.
        /// </summary>
        private void NotifyClientProductParamChanged(List<FXClientProductParam> newClientProductParamList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (FEClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnClientProductParamChanged(newClientProductParamList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyDailyOrderChanged
        private void NotifyDailyOrderChanged(List<FXOrderOpen> newDailyOrderList)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (FEClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnDailyOrderChanged(newDailyOrderList);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyServerTimeChanged
        /// <summary>
        /// Both values reach every listener unchanged.
        /// </summary>
        private void NotifyServerTimeChanged(DateTime serverTime, long serverLocalTimeDiff)
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (FEClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnServerTimeChanged(serverTime, serverLocalTimeDiff);
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyBranchSettingChanged
        private void NotifyBranchSettingChanged()
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (FEClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnBranchSettingChanged();
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyOrderListChanged
        /// <summary>
        /// This notifier is public, unlike its neighbours, so code outside this class can make
        /// listeners reload their order lists.
        /// </summary>
        public void NotifyOrderListChanged()
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (FEClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnOrderListChanged();
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyPriceRateUpdateMapChanged
        private void NotifyPriceRateUpdateMapChanged()
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (FEClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnPriceRateUpdateMapChanged();
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyInitClientUpdateThreadIntervals
        private void NotifyInitClientUpdateThreadIntervals()
        {
            this.m_clientUpdateListenerListLock.EnterReadLock();
            try
            {
                foreach (FEClientUpdateListener listener in this.m_clientUpdateListenerList)
                {
                    listener.OnInitClientUpdateThreadIntervals();
                }
            }
            finally
            {
                this.m_clientUpdateListenerListLock.ExitReadLock();
            }
        }
        #endregion
        #region NotifyOptionNMChanged
        /// <summary>
        /// There is no await in the body, so OnActiveClientUpdate runs synchronously on the
        /// caller's thread before this method returns.
        /// </summary>
        public async void NotifyOptionNMChanged()
        {
            this.OnActiveClientUpdate();
        }
        #endregion

        #region StartClientUpdateThread
        /// <summary>
        /// Creates and starts a new thread when there is none, when the old one has ended, or when
        /// the old one has been stopped; otherwise calling this again does nothing.
        /// </summary>
        internal void StartClientUpdateThread()
        {
            if (this.m_clientUpdateThread == null
                || !this.m_clientUpdateThread.IsAlive
                || this.m_clientUpdateThread.IsStopped)
            {
                this.m_clientUpdateThread = new ClientUpdateThread(this);
                // All three last-polling times get the same current-millisecond value before
                // Start, so the new thread never sees values left over from an earlier thread
                // instance.
                this.m_lastOpenClosingPolling = this.m_lastOrderPolling = this.m_lastOptionNMPolling = DateTimeHelper.CurrentMillisecond();
                this.m_clientUpdateThread.Start();
            }
        }
        #endregion
        #region StopClientUpdateThread
        /// <summary>
        /// Stops the thread only when it is alive and not already stopped; otherwise this is a
        /// no-op, and the thread object stays assigned so StartClientUpdateThread can replace it
        /// later.
        /// </summary>
        internal void StopClientUpdateThread()
        {
            if (this.m_clientUpdateThread != null)
            {
                if (this.m_clientUpdateThread.IsAlive && !this.m_clientUpdateThread.IsStopped)
                {
                    this.m_clientUpdateThread.Stop();
                }
            }
        }
        #endregion
        #region WakeUpClientUpdateThread
        /// <summary>
        /// Same guard as StopClientUpdateThread: a missing, finished or stopped thread is not
        /// woken.
        /// </summary>
        internal void WakeUpClientUpdateThread()
        {
            if (this.m_clientUpdateThread != null)
            {
                if (this.m_clientUpdateThread.IsAlive && !this.m_clientUpdateThread.IsStopped)
                {
                    this.m_clientUpdateThread.WakeUp();
                }
            }
        }
        #endregion


        #region checkClientUpdate
        /// <summary>
        /// Entry points that take a new list and pass it on to the listeners through the matching
        /// Notify method.
        /// </summary>
        internal void ClientAccountChanged(List<FXClientAccount> clientAccountList)
        {
            this.NotifyClientAccountChanged(clientAccountList);
        }
        internal void OrderConsolidateChanged(List<FXOrderConsolidate> orderConsolidateList)
        {
            // The list is stored before any listener runs, so the store always comes first and the
            // notification second.
            this.SetClientOpenedPositions(orderConsolidateList);
            this.NotifyOpenPositionChanged(orderConsolidateList);
        }
        internal void OrderConsolidateHistoricalChanged(List<FXOrderConsolidateHistorical> orderConsolidateHistoricalList)
        {
            this.NotifyHistoricalChanged(orderConsolidateHistoricalList);
        }
        /// <summary>
        /// This overload has no list and leads to OnOrderConsolidateHistChanged, not
        /// OnOrderConsolidateHistoricalChanged.
        /// </summary>
        internal void OrderConsolidateHistoricalChanged()
        {
            this.NotifyConsolidateHistoricalPositionChanged();
        }
        internal void OpenPositionChanged(List<FXOrderOpen> openPositionList)
        {
            this.SetClientOpenedPositions(openPositionList);
            this.NotifyOpenPositionChanged(openPositionList);
        }
        internal void ClosedPositionChanged(List<FXOrderClose> closedPositionList)
        {
            // As with open positions, the closed list is stored through SetClientClosedPosition
            // before the listeners are notified.
            this.SetClientClosedPosition(closedPositionList);
            this.NotifyClosedPositionChanged(closedPositionList);
        }
        internal void LimitOpenChanged(List<FXLimitOrderOpen> limitOpenList)
        {
            this.NotifyLimitOpenChanged(limitOpenList);
        }
        internal void LimitSettleChanged(List<FXLimitOrderSettle> limitSettleList)
        {
            this.NotifyLimitSettleChanged(limitSettleList);
        }
        internal void ClientProductParamChanged(List<FXClientProductParam> clientProductParamList)
        {
            this.NotifyClientProductParamChanged(clientProductParamList);
        }
        internal void DailyOrderChanged(List<FXOrderOpen> dailyOrderList)
        {
            this.NotifyDailyOrderChanged(dailyOrderList);
        }
        #endregion
    }
}
