/*
 * Tracks orders waiting for a pending open or settle to complete, and derives pending and
 * remaining sizes from the consolidated open-order list. ProcessingOrderInfo scans
 * m_closeOrderList under the writer lock and fills m_pendingOrder and m_pendingSettleOrder, keyed
 * by ticket. It then drops entries whose order was rejected or timed out and reports those orders
 * after the lock is released. The getters and record methods read these two dictionaries. The size
 * helpers sum nSize over matching entries of OpenOrderConsolidateList.
 */
using teldaRex;
using belriNo;
using belriNo.Abstractmodel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using velveVan.Trade.Listener;

namespace velveVan.FEModule
{    
    /// <summary>
    /// FE Order Control Manager
    /// </summary>
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
        /// <summary>
        /// Returns how much of an order's outstanding size is not yet covered by consolidated
        /// entries with the same ticket. For example, an outstanding size of 10 with matching
        /// entries of 3 and 2 returns 5. A missing list, a null order or a status above 2 returns
        /// -1. Every matching entry must have nSize set, because its Value is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal GetLimitSettleSizeLeft(FXOrderConsolidate orderOpen)
        {
            List<belriNo.FXOrderConsolidate> keyValueList = this.OpenOrderConsolidateList;
            if (keyValueList == null)
            {
                return -1;
            }
            belriNo.FXOrderConsolidate orderOpenTemp = orderOpen;
            if (orderOpenTemp == null)
            {
                return -1;
            }
            if (orderOpenTemp.nOrderStatusType > 2)
            {
                return -1;
            }
            decimal sumSettleSize = new decimal(0);
            // Matching is by nTicket only. If no entry matches, the sum stays 0 and the full
            // outstanding size is returned.
            foreach (belriNo.FXOrderConsolidate order in keyValueList.Where(FEC => FEC.nTicket == orderOpenTemp.nTicket).ToList())
            {                
                sumSettleSize += order.nSize.Value;
            }
            return orderOpenTemp.nOutstandingSize.Value - sumSettleSize;
        }

        /// <summary>
        /// Returns one new list with all pending open records first, followed by all pending settle
        /// records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FXOrderConsolidateHistorical> GetPendingPositionRecord()
        {
            // 获取挂单开仓记录
            List<FXOrderConsolidateHistorical> openPendingList = this.GetPendingOrder().Values.ToList();
            // 获取挂单平仓记录
            List<FXOrderConsolidateHistorical> closePendingList = this.GetPendingSettleOrder().Values.ToList();

            List<FXOrderConsolidateHistorical> resultList = new List<FXOrderConsolidateHistorical>(openPendingList.Count + closePendingList.Count);
            resultList.AddRange(openPendingList);
            resultList.AddRange(closePendingList);
            return resultList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FXOrderConsolidateHistorical> GetPendingOpenPositionRecord()
        {
            // 获取挂单开仓记录
            List<FXOrderConsolidateHistorical> openPendingList = this.GetPendingOrder().Values.ToList();

            return openPendingList;
        }

        /// <summary>
        /// Sums nSize over entries flagged IsPendingClose whose nID equals the given order's nID.
        /// For example, two pending-close entries of 1.5 and 0.5 for that ID give 2.0. Entries not
        /// pending close are ignored whatever their ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal GetMarketSettlePendingSize(FXOrderOpen order)
        {
            decimal pendingSize = 0;
            foreach (var item in this.OpenOrderConsolidateList)
            {
                if (item.IsPendingClose == true)
                {
                    if (item.nID == order.nID)
                    {
                        pendingSize += item.nSize.Value;
                    }
                }
            }
            return pendingSize;
        }

        /// <summary>
        /// Works like the overload above, but takes the ID directly. With lifted nullable equality,
        /// a null nID matches entries whose nID is also null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal GetMarketSettlePendingSize(long? nID)
        {
            decimal pendingSize = 0;
            foreach (var item in this.OpenOrderConsolidateList)
            {
                if (item.IsPendingClose == true)
                {
                    if (item.nID == nID)
                    {
                        pendingSize += item.nSize.Value;
                    }
                }
            }
            return pendingSize;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FXOrderConsolidateHistorical> GetPendingSettlePositionRecord()
        {
            // 获取挂单平仓记录
            List<FXOrderConsolidateHistorical> closePendingList = this.GetPendingSettleOrder().Values.ToList();

            return closePendingList;
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers see and affect what
        /// ProcessingOrderInfo maintains.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<long, FXOrderConsolidateHistorical> GetPendingSettleOrder()
        {
            return this.m_pendingSettleOrder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<long, FXOrderConsolidateHistorical> GetPendingOrder()
        {
            return this.m_pendingOrder;
        }
        /// <summary>
        /// Both steps are awaited in turn, so the historical refresh starts only after
        /// consolidation has finished.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task RefreshOrderList()
        {
            await this.ProcessConsolidateOrder();
            await this.RefreshHistoricalConsolidateList();
        }

        /// <summary>
        /// 处理委托挂单否则授权
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessingOrderInfo(bool isResult = true)
        {
            List<FXOrderConsolidateHistorical> rejectList = new List<FXOrderConsolidateHistorical>();
            // A timeout of -1 waits without limit for the writer lock, which guards both pending
            // dictionaries during the two passes.
            m_orderLock.AcquireWriterLock(-1);
            try
            {
                // The first pass registers every order still in a pending status. Because
                // ContainsKey is checked, the first order seen for a ticket is kept and later ones
                // are not written over it.
                foreach (FXOrderConsolidateHistorical order in m_closeOrderList)
                {
                    // A missing ticket maps to key 0, so all ticketless orders share one slot.
                    long ticket = order.nTicket.HasValue ? order.nTicket.Value : 0L;
                    int status = order.nOrderStatusType.Value;
                    if (order.IsOpenOrder
                        && (status == FXOrderOpenStatusType.DEALER_PENDING.nType
                            || status == FXOrderOpenStatusType.REQUOTE.nType
                            || status == FXOrderOpenStatusType.FXCM_PENDING.nType
                            || status == FXOrderOpenStatusType.BML_PROCESSING.nType
                            || status == FXOrderOpenStatusType.CLIENT_PENDING.nType))
                    {
                        if (!m_pendingOrder.ContainsKey(ticket))
                        {
                            m_pendingOrder[ticket] = order;
                        }
                    }
                    else if (order.IsCloseOrder
                        && (status == FXOrderCloseStatusType.DEALER_PENDING.nType
                            || status == FXOrderCloseStatusType.REQUOTE.nType
                            || status == FXOrderCloseStatusType.FXCM_PENDING.nType
                            || status == FXOrderCloseStatusType.BML_PROCESSING.nType
                            || status == FXOrderCloseStatusType.CLIENT_PENDING.nType))
                    {
                        if (!m_pendingSettleOrder.ContainsKey(ticket))
                        {
                            m_pendingSettleOrder[ticket] = order;
                        }
                    }
                }

                // The second pass runs only after all pending orders are registered. A reject
                // therefore removes its ticket even if it appears before the pending order in the
                // list. For example, the list [reject for ticket 7, pending for ticket 7] ends
                // with ticket 7 removed and reported.
                foreach (FXOrderConsolidateHistorical order in m_closeOrderList)
                {
                    int status = order.nOrderStatusType.Value;
                    if (order.IsOpenOrder
                        && (status == FXOrderOpenStatusType.DEALER_PENDING.nType
                            || status == FXOrderOpenStatusType.REQUOTE.nType
                            || status == FXOrderOpenStatusType.FXCM_PENDING.nType
                            || status == FXOrderOpenStatusType.BML_PROCESSING.nType
                            || status == FXOrderOpenStatusType.CLIENT_PENDING.nType))
                    {
                        continue;
                    }
                    if (order.IsCloseOrder
                        && (status == FXOrderCloseStatusType.DEALER_PENDING.nType
                            || status == FXOrderCloseStatusType.REQUOTE.nType
                            || status == FXOrderCloseStatusType.FXCM_PENDING.nType
                            || status == FXOrderCloseStatusType.BML_PROCESSING.nType
                            || status == FXOrderCloseStatusType.CLIENT_PENDING.nType))
                    {
                        continue;
                    }

                    long ticket = order.nTicket.HasValue ? order.nTicket.Value : 0L;
                    if (order.IsCloseOrder && m_pendingSettleOrder.ContainsKey(ticket))
                    {
                        // Settle orders use the REJECT constant and open orders use REJECTED. Any
                        // other final status leaves the pending entry in place.
                        if (status == FXOrderCloseStatusType.REJECT.nType || status == FXOrderCloseStatusType.TIMEOUT.nType)
                        {
                            m_pendingSettleOrder.Remove(ticket);
                            rejectList.Add(order);
                        }
                    }
                    else if (order.IsOpenOrder && m_pendingOrder.ContainsKey(ticket))
                    {
                        if (status == FXOrderOpenStatusType.REJECTED.nType || status == FXOrderOpenStatusType.TIMEOUT.nType)
                        {
                            m_pendingOrder.Remove(ticket);
                            rejectList.Add(order);
                        }
                    }
                }
            }
            finally
            {
                // The lock is released before the callback, so the reject handler does not run
                // while the writer lock is held.
                m_orderLock.ReleaseWriterLock();
            }
            // The reject message is raised only when at least one pending order was removed during
            // this call.
            if (rejectList.Count > 0)
            {
                FEModule.ShowPendingRejectMessage.Invoke(rejectList);
            }
        }
    }
}
