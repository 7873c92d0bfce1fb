/*
 * Fetches the client's order lists from the server and swaps them into shared fields while holding
 * m_orderLock as writer, then has order PL and outstanding premium recalculated from the new data.
 * RefreshIntradayOrderList decodes five compressed result sets from one record.
 * ProcessConsolidateOrder replaces the consolidated list only on a success reply and tells the
 * control manager. CloseControlManager stops the PL manager and timer thread before closing the
 * connection and market managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using velveVan.Trade;
using velveVan.Trade.Listener;
using teldaRex;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;

namespace velveVan.FEModule
{
    /// <summary>
    /// Description: here handles all events that is fired from Client UI, then take corresponding actions.
    /// </summary>
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
        #region Login

        public async Task RefreshIntradayOrderList()
        {
            // The server call is awaited before the lock is taken, so readers are not blocked
            // while it runs.
            NRecord record = await MiscellaneousWorker.RefreshOrderList(m_controlManager, m_controlManager.SessionID, m_controlManager.UserInfo.bAgent);

            // Update order list here
            m_orderLock.AcquireWriterLock(-1);
            try
            {
                // Each slot is a compressed byte array turned into a result set and cast per item;
                // if a cast fails, lists already assigned stay replaced and later ones stay old,
                // while finally still releases the lock.
                m_outstandingOrderList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])(record.GetValueByIndex(0)))).Cast<FXOrderOpen>().ToList();

                if (m_plManager != null)
                {
                    // Runs after the outstanding list is replaced but before the limit and daily
                    // lists are.
                    m_plManager.RecalculateOrderPL(null, null);
                }

                // Slots 1 and 2 hold limit open and limit settle orders.
                m_limitOpenList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])(record.GetValueByIndex(1)))).Cast<FXLimitOrderOpen>().ToList();
                m_limitSettleList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])(record.GetValueByIndex(2)))).Cast<FXLimitOrderSettle>().ToList();

                // Slots 3 and 4 hold the day's opened and closed orders.
                m_dailyOrderList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])(record.GetValueByIndex(3)))).Cast<FXOrderOpen>().ToList();
                m_dailySettleList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])(record.GetValueByIndex(4)))).Cast<FXOrderClose>().ToList();

                // Still under the writer lock, so it sees all five lists from the same refresh.
                RecalculateOutstandingPremium();
            }
            finally
            {
                m_orderLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// As async void, it returns to its caller at the first await; the market manager is closed
        /// only after m_controlManager.Close completes.
        /// </summary>
        private async void CloseControlManager()
        {
            if (m_plManager != null)
            {
                m_plManager.Stop();
            }

            StopTimerSecondThread();

            if (m_controlManager != null)
            {
                await m_controlManager.Close();
            }

            if (FEModule.FEMarketControlManager != null)
            {
                FEModule.FEMarketControlManager.Close();
            }
        }

        #endregion



        #region Report

        #endregion

        #region Sales

        #endregion

        #region Administration Rights - Users

        #endregion

        #region VIP / sub VIP account

        #endregion

        #region Download

        #endregion

        #region Order

        private static bool IsLimitOrderProcessed(FXLimitOrderSettle o, FXOrderOpen orderOpen)
        {
            // Matches by ID alone.
            return o.nID == orderOpen.nID;
        }

        private static bool IsConsolidateOrderProcessed(FXOrderConsolidate o, FXOrderConsolidate orderOpen)
        {
            // Needs both a matching ID and the IsLimitSettle flag on the first argument.
            return o.nID == orderOpen.nID && o.IsLimitSettle;
        }

        private async Task ProcessConsolidateOrder()
        {
            FXResponse respone = await FEModule.TradeManager.GetConsolidateOrderList();
            if (respone.Reply == WorkerConstant.SUCCESS_CODE)
            {
                m_orderLock.AcquireWriterLock(-1);
                try
                {
                    m_openOrderList = (List<FXOrderConsolidate>)respone.ObjResponse;
                    m_controlManager.OrderConsolidateChanged(m_openOrderList);
                }
                finally
                {
                    m_orderLock.ReleaseWriterLock();
                }
                // Runs outside the lock, and only on a success reply.
                if (m_plManager != null)
                {
                    m_plManager.RecalculateOrderPL(null, null);
                }
            }
        }

        #endregion
    }
}
