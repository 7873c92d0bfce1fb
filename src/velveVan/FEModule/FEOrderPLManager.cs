/*
 * Keeps a cache of floating profit and loss for each open order, plus per-client sums of it. The
 * cache is recomputed from quote updates sent by the quote server this class listens to, while the
 * control manager's refresh switch is on. A recalculation pass reprices each outstanding FX order
 * whose market matches an updated quote and copies option orders' own reported PL into the cache.
 * It then rebuilds the totals of the clients whose orders changed and, if any did, notifies the
 * control manager. The GetFloatingPL overloads turn a price gap into the branch currency using
 * close rates, live quotes or fixed branch rates, guided by a PL matrix. One reader-writer lock
 * guards the cache and totals, and a second guards a flag so only one pass runs at a time.
 */
using velveVan.Trade.Listener;
using belriNo;
using jaldaNia;
using QuoteClient;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace velveVan.FEModule
{
    /// <summary>
    /// Becomes a quote listener only at the end of its constructor, after the maps are seeded, so
    /// the first callback finds a zero total for every known client.
    /// </summary>
    public class FEOrderPLManager : QuoteListener
    {
        /// <summary>
        /// Created on first use and then reused, so every log entry of this class goes through one
        /// EventLogger named after it.
        /// </summary>
        private EventLogger Logger
        {
            get
            {
                if (m_logger == null)
                {
                    m_logger = new EventLogger("FEOrderPLManager");
                }
                return m_logger;
            }
        }
        private EventLogger m_logger;

        /// <summary>
        /// Taken once from FEModule in the constructor. It supplies the order lists, client list,
        /// product parameters, branch settings, PL matrices and the quote server manager used
        /// throughout.
        /// </summary>
        private FEControlManager m_feControlManager;

        /// <summary>
        /// Guards all four maps below. The getters take it as readers, while RecalculateOrderPL and
        /// ResetClientTotalFloatingPLMap take it as writer. The pass calls the reset while already
        /// holding it, which works because ReaderWriterLock lets the owning thread take the writer
        /// lock again.
        /// </summary>
        private ReaderWriterLock m_mapFPLLock;
        /// <summary>
        /// Per-order cache keyed by order ID: the last bid used, the exchange rates used and the
        /// floating PL they produced. CalculateOrderPL compares against these to skip work when
        /// nothing moved.
        /// </summary>
        private Dictionary<long, OrderFloatingPLDetail> m_mapOpenFPL;
        /// <summary>
        /// Floating PL total per client code. Every client known to the control manager is seeded
        /// with 0, so GetClientTotalFPL gives 0 for a known client without orders and null only for
        /// a code never seeded or summed.
        /// </summary>
        private Dictionary<string, decimal?> m_mapClientTotalFPL;
        /// <summary>
        /// Sum per client of the PL reported on long option orders themselves, rebuilt together
        /// with the totals above.
        /// </summary>
        private Dictionary<string, decimal> m_mapClientTotalLongOptionFPL;
        /// <summary>
        /// Sum per client of the PL reported on short binary option orders themselves, rebuilt in
        /// the same step.
        /// </summary>
        private Dictionary<string, decimal> m_mapClientTotalShortBinaryFPL;

        /// <summary>
        /// Guards only m_bRefreshing. It is kept apart from the map lock so a caller can see that a
        /// pass is running without waiting for that pass to finish.
        /// </summary>
        private ReaderWriterLock m_refreshingLock;
        /// <summary>
        /// True while a recalculation pass runs. A call that sees it set returns at once instead of
        /// queuing, so the quotes it carried are not applied by that call.
        /// </summary>
        private bool m_bRefreshing;

        private bool m_disposed;

        public FEOrderPLManager()
        {
            m_feControlManager = FEModule.FEControlManager;
            m_mapOpenFPL = new Dictionary<long, OrderFloatingPLDetail>();
            m_mapFPLLock = new ReaderWriterLock();
            m_mapClientTotalFPL = new Dictionary<string, decimal?>();
            m_mapClientTotalLongOptionFPL = new Dictionary<string, decimal>();
            m_mapClientTotalShortBinaryFPL = new Dictionary<string, decimal>();

            m_refreshingLock = new ReaderWriterLock();

            // Has an empty body, so this call changes no state.
            OnQuoteServerConnected();
            // Passing null clears every map, including the order cache, and seeds zero totals for
            // each client in the control manager's client list.
            ResetClientTotalFloatingPLMap(null);

            // Registered last, so callbacks through this registration only arrive once the seeded
            // maps are in place.
            m_feControlManager.QSManager.AddListener(this);
        }

        /// <summary>
        /// Empties the order cache and the client totals, then detaches from the quote server
        /// manager so later quote changes no longer start passes here.
        /// </summary>
        public void Stop()
        {
            m_mapOpenFPL.Clear();
            m_mapClientTotalFPL.Clear();

            // Detaching is skipped when the control manager has no quote server manager.
            if (m_feControlManager.QSManager != null)
            {
                m_feControlManager.QSManager.RemoveListener(this);
            }
        }

        /// <summary>
        /// Returns the cached floating PL of one order, or null when the order has no entry yet,
        /// such as before the first pass that priced it. A cached entry can itself hold null, which
        /// a caller cannot tell apart from a missing one.
        /// </summary>
        public decimal? GetFloatingPL(long nID)
        {
            // A timeout of -1 waits without limit. A running pass holds the writer lock, so this
            // blocks until that pass ends.
            m_mapFPLLock.AcquireReaderLock(-1);
            try
            {
                if (m_mapOpenFPL.ContainsKey(nID))
                {
                    return m_mapOpenFPL[nID].numFloatingPL;
                }
                return null;
            }
            finally
            {
                m_mapFPLLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Unlike the order cache, this can return 0 for a seeded client with no priced orders.
        /// Totals are reset and summed under the writer lock, so a reader waits rather than seeing
        /// a total partway through a pass.
        /// </summary>
        public decimal? GetClientTotalFPL(string sClientCode)
        {
            m_mapFPLLock.AcquireReaderLock(-1);
            try
            {
                if (m_mapClientTotalFPL.ContainsKey(sClientCode))
                {
                    return m_mapClientTotalFPL[sClientCode];
                }
                return null;
            }
            finally
            {
                m_mapFPLLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// The stored decimal is returned as decimal?, so an unknown client gives null rather than
        /// 0.
        /// </summary>
        public decimal? GetClientTotalLongOptionFPL(string sClientCode)
        {
            m_mapFPLLock.AcquireReaderLock(-1);
            try
            {
                if (m_mapClientTotalLongOptionFPL.ContainsKey(sClientCode))
                {
                    return m_mapClientTotalLongOptionFPL[sClientCode];
                }
                return null;
            }
            finally
            {
                m_mapFPLLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Same lookup for the short binary sum. A seeded client without such orders gives 0.
        /// </summary>
        public decimal? GetClientTotalShortBinaryFPL(string sClientCode)
        {
            m_mapFPLLock.AcquireReaderLock(-1);
            try
            {
                if (m_mapClientTotalShortBinaryFPL.ContainsKey(sClientCode))
                {
                    return m_mapClientTotalShortBinaryFPL[sClientCode];
                }
                return null;
            }
            finally
            {
                m_mapFPLLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Runs one pass over the cache. When both arguments are null it is a full refresh: quotes
        /// come from the quote server manager and every client's totals are rebuilt. A null list
        /// alone uses every stream product as the updated quotes. A call that finds another pass
        /// running does nothing.
        /// </summary>
        public void RecalculateOrderPL(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList)
        {
            // This cheap first check lets concurrent callers leave before fetching order lists. It
            // is repeated under the writer lock further down.
            m_refreshingLock.AcquireReaderLock(-1);
            try
            {
                if (m_bRefreshing)
                {
                    return;
                }
            }
            finally
            {
                m_refreshingLock.ReleaseReaderLock();
            }

            // openOrderList drives the totals rebuild, fxOrderList the repricing, and
            // optionOrderList the copy of option PL into the cache.
            List<FXOrderConsolidate> openOrderList = m_feControlManager.OpenOrderConsolidateList;
            List<FXOrderConsolidate> fxOrderList = FEModule.FEControlManager.OpenOrderFXList;
            List<FXOrderConsolidate> optionOrderList = FEModule.FEControlManager.GetOpenOrderGenOptionList(-1);
            List<string> updatedClientList = new List<string>();
            bool bClientTotalUpdated = false;

            //All
            if (fullQuoteMap == null && updatedQuoteList == null)
            {
                // A full refresh forces the totals rebuild for every client even when no order's
                // price changed, so totals are rebuilt from whatever the cache holds.
                bClientTotalUpdated = true;
                updatedClientList.AddRange(m_feControlManager.ClientList.Select(app => app.sClientCode));
            }
            //Full Map
            if (updatedQuoteList == null)
            {
                // A caller-supplied map is kept. Only when none is given is the full map fetched;
                // it is later used to look up exchange rate quotes by description.
                if (fullQuoteMap == null)
                {
                    //full quote map
                    fullQuoteMap = m_feControlManager.QSManager.GetFullQuotePriceUpdateMap();
                }
                // Copied into a new list, so the pass iterates its own list rather than the
                // manager's.
                updatedQuoteList = new List<object>(m_feControlManager.QSManager.StreamProductTradingList);
            }

            if (updatedQuoteList == null)
            {
                return;
            }

            // The flag is set only here, after the lists are fetched, so that the finally below
            // clears it whatever is thrown later.
            m_refreshingLock.AcquireWriterLock(-1);
            try
            {
                // Checked again under the writer lock, so two passes that both saw false above
                // cannot both start.
                if (m_bRefreshing)
                {
                    return;
                }
                m_bRefreshing = true;
            }
            finally
            {
                m_refreshingLock.ReleaseWriterLock();
            }

            // The pass writes m_mapOpenFPL, so it holds the writer lock and no getter reads the
            // map meanwhile.
            m_mapFPLLock.AcquireWriterLock(-1);
            try
            {
                foreach (object oUpdated in updatedQuoteList)
                {
                    // Elements are either raw price updates or, when the list was built above,
                    // stream products. Both are reduced to one price update.
                    QuotePriceUpdate quoteUpdated = null;
                    if (oUpdated is QuotePriceUpdate)
                    {
                        quoteUpdated = (QuotePriceUpdate)oUpdated;
                    }
                    else if (oUpdated is StreamProductTrading)
                    {
                        // A stream product contributes its current price. Any other element type
                        // leaves quoteUpdated null, and a pass without a price skips that quote.
                        quoteUpdated = ((StreamProductTrading)oUpdated).GetCurrPrice();
                    }
                    if (quoteUpdated == null)
                    {
                        continue;
                    }

                    // Every FX order is checked against each quote, so the work grows with quotes
                    // times orders. Only outstanding orders in the quote's own market are
                    // repriced.
                    foreach (FXOrderConsolidate orderItem in fxOrderList)
                    {
                        if (orderItem.IsOutstandingOrder && orderItem.nMarketCode == quoteUpdated.nMarketCode)
                        {
                            bool bUpdated = false;
                            OrderFloatingPLDetail orderFPL = null;

                            // An order seen for the first time gets a fresh detail. It enters the
                            // cache only when CalculateOrderPL stores it.
                            if (m_mapOpenFPL.ContainsKey(orderItem.nID.Value))
                            {
                                orderFPL = m_mapOpenFPL[orderItem.nID.Value];
                            }
                            if (orderFPL == null)
                            {
                                orderFPL = InitOrderFloatingPLDetail(orderItem);
                            }

                            // Each rate stays null when it is not needed or not found. A null rate
                            // is ignored by CalculateOrderPL's change check, and GetFloatingPL
                            // then falls back to its own lookup.
                            decimal? numExRate1 = null;
                            decimal? numExRate2 = null;

                            try
                            {
                                // A slot value of -1 means the detail has no exchange rate product
                                // there. A value of 0 stands for the order's own market.
                                if (orderFPL.nExchangeRateProduct1 != -1 || orderFPL.nExchangeRateProduct2 != -1)
                                {
                                    if (orderFPL.nExchangeRateProduct1 != -1)
                                    {
                                        int marketCodeToCheck = orderFPL.nExchangeRateProduct1;
                                        if (marketCodeToCheck == 0)
                                        {
                                            marketCodeToCheck = orderItem.nMarketCode.Value;
                                        }
                                        // For a quote whose indicator is "I", the close exchange
                                        // rate record of the order's market is tried first. Its
                                        // rate is used when either of its two market codes equals
                                        // the product needed; if the record's second code matches,
                                        // its numExchangeRate2 becomes rate 1.
                                        if (quoteUpdated.sIndicator == "I")
                                        {
                                            CloseExRate closeEx = FEModule.FEControlManager.GetCloseExRate(orderItem.nMarketCode.Value);
                                            if (closeEx != null && closeEx.nMarketCodeExRate == marketCodeToCheck)
                                            {
                                                numExRate1 = closeEx.numExchangeRate;
                                            }
                                            else if (closeEx != null && closeEx.nMarketCodeExRate2 == marketCodeToCheck)
                                            {
                                                numExRate1 = closeEx.numExchangeRate2;
                                            }
                                        }
                                        // Otherwise the live bid of the rate product is read from
                                        // the full quote map, keyed by the pair's quote server
                                        // description. With no entry the rate stays null, and a
                                        // bid that fails to parse throws into the catch below.
                                        if (!numExRate1.HasValue)
                                        {
                                            QuotePriceUpdate quotePriceUpdateEX1 = null;
                                            if (fullQuoteMap.TryGetValue(m_feControlManager.GetFXCurrencyPair(marketCodeToCheck).sQSDescription, out quotePriceUpdateEX1))
                                            {
                                                numExRate1 = decimal.Parse(quotePriceUpdateEX1.sBid, CultureInfo.InvariantCulture);
                                            }
                                        }
                                    }
                                    // Rate 2 follows the same two steps for the second exchange
                                    // rate product.
                                    if (orderFPL.nExchangeRateProduct2 != -1)
                                    {
                                        int marketCodeToCheck = orderFPL.nExchangeRateProduct2;
                                        if (marketCodeToCheck == 0)
                                        {
                                            marketCodeToCheck = orderItem.nMarketCode.Value;
                                        }
                                        if (quoteUpdated.sIndicator == "I")
                                        {
                                            CloseExRate closeEx = FEModule.FEControlManager.GetCloseExRate(orderItem.nMarketCode.Value);
                                            if (closeEx != null && closeEx.nMarketCodeExRate == marketCodeToCheck)
                                            {
                                                numExRate2 = closeEx.numExchangeRate;
                                            }
                                            else if (closeEx != null && closeEx.nMarketCodeExRate2 == marketCodeToCheck)
                                            {
                                                numExRate2 = closeEx.numExchangeRate2;
                                            }
                                        }
                                        if (!numExRate2.HasValue)
                                        {
                                            QuotePriceUpdate quotePriceUpdateEX2 = null;
                                            if (fullQuoteMap.TryGetValue(m_feControlManager.GetFXCurrencyPair(marketCodeToCheck).sQSDescription, out quotePriceUpdateEX2))
                                            {
                                                numExRate2 = decimal.Parse(quotePriceUpdateEX2.sBid, CultureInfo.InvariantCulture);
                                            }
                                        }
                                    }
                                }

                                // Bid and ask are parsed with the invariant culture, so a dot is
                                // the expected decimal separator. A parse failure is caught below
                                // like any other error for this order.
                                bUpdated = CalculateOrderPL(orderItem, orderFPL, decimal.Parse(quoteUpdated.sBid, CultureInfo.InvariantCulture), decimal.Parse(quoteUpdated.sAsk, CultureInfo.InvariantCulture), numExRate1, numExRate2);

                                // A client can be added more than once when several of its orders
                                // move. The later reset and Contains check treat duplicates the
                                // same as a single entry.
                                if (bUpdated)
                                {
                                    updatedClientList.Add(orderItem.sClientCode);
                                }
                                // The or-assignment keeps the flag true once any order in this
                                // pass has changed.
                                bClientTotalUpdated |= bUpdated;
                            }
                            catch (Exception exOuter)
                            {
                                // The log entry shows which rate products were needed and what was
                                // found, printing "null" for unused slots. The failing order's
                                // client is not added to updatedClientList, so its totals are
                                // rebuilt only if another of its orders changed or this is a full
                                // refresh.
                                Logger.Log(EventLogLevel.Error, string.Format("RecalculateOrderPL - Failed to calculate floating PL, market code: {0}, exchange rate 1: {1} ({2}), exchange rate 2: {3} ({4}", orderItem.nMarketCode, orderFPL.nExchangeRateProduct1, orderFPL.nExchangeRateProduct1 == -1 ? "null" : numExRate1.ToString(), orderFPL.nExchangeRateProduct2, orderFPL.nExchangeRateProduct2 == -1 ? "null" : numExRate2.ToString()), exOuter);

                                //Unable to get exchange rate, mark client total updated
                                bClientTotalUpdated = true;
                            }
                        }
                    }
                }

                // Option orders are not priced from quotes here. Every open option order has its
                // own reported floating PL copied into the cache on each pass, with null stored as
                // 0, and these copies alone never set bClientTotalUpdated.
                foreach (FXOrderConsolidate orderOption in optionOrderList)
                {
                    OrderFloatingPLDetail orderFPL = null;
                    if (m_mapOpenFPL.ContainsKey(orderOption.nID.Value))
                    {
                        orderFPL = m_mapOpenFPL[orderOption.nID.Value];
                    }
                    if (orderFPL == null)
                    {
                        orderFPL = InitOrderFloatingPLDetail(orderOption);
                    }
                    orderFPL.numFloatingPL = orderOption.numFloatingPL == null ? 0 : orderOption.numFloatingPL;
                    m_mapOpenFPL[orderOption.nID.Value] = orderFPL;
                }

                if (bClientTotalUpdated)
                {
                    // Totals are only rewritten when at least one order changed. The pass already
                    // holds the writer lock, so the upgrade only counts it once more.
                    // ResetClientTotalFloatingPLMap takes the writer lock again, which
                    // ReaderWriterLock allows for the thread that already holds it.
                    LockCookie lock2 = m_mapFPLLock.UpgradeToWriterLock(-1);
                    try
                    {
                        //reset total amount
                        ResetClientTotalFloatingPLMap(updatedClientList);

                        //recalculate
                        foreach (FXOrderConsolidate orderConsolidate in openOrderList)
                        {
                            // Only outstanding orders of clients whose totals were zeroed above
                            // are summed. Every other client keeps its previous totals.
                            if (updatedClientList.Contains(orderConsolidate.sClientCode) && orderConsolidate.IsOutstandingOrder)
                            {
                                OrderFloatingPLDetail orderFPL = null;
                                // Example: client A has cached order PLs of 120.5 and -20.
                                // Starting from the 0 set by the reset, the total becomes 120.5,
                                // then 100.5. A null cached PL adds 0.
                                if (m_mapOpenFPL.TryGetValue(orderConsolidate.nID.Value, out orderFPL))
                                {
                                    decimal? numClientTotalFPL = 0;

                                    if (m_mapClientTotalFPL.ContainsKey(orderConsolidate.sClientCode))
                                    {
                                        numClientTotalFPL = m_mapClientTotalFPL[orderConsolidate.sClientCode];
                                        numClientTotalFPL = (numClientTotalFPL == null ? 0 : numClientTotalFPL.Value) + (orderFPL.numFloatingPL == null ? 0 : orderFPL.numFloatingPL.Value);
                                    }

                                    m_mapClientTotalFPL[orderConsolidate.sClientCode] = numClientTotalFPL;
                                }
                                else if (orderConsolidate.IsOption && (orderConsolidate.nOptionType != (int)FXOptionType.AMERICAN) && (orderConsolidate.nOptionType != (int)FXOptionType.DOUBLE_BARRIER))
                                {
                                    Logger.Log(EventLogLevel.Error, string.Format("Failed to get floating PL of {0} {1}", orderConsolidate.nID, orderConsolidate.nMarketCode));
                                }

                                // The long option and short binary sums use the PL reported on the
                                // order itself, not the cached detail, so they need no cache
                                // entry.
                                if (orderConsolidate.IsOption && orderConsolidate.nSide == (int)GenOptionSide.LONG)
                                {
                                    decimal numLongOptionTotalFPL = 0;

                                    if (m_mapClientTotalLongOptionFPL.ContainsKey(orderConsolidate.sClientCode))
                                    {
                                        numLongOptionTotalFPL = m_mapClientTotalLongOptionFPL[orderConsolidate.sClientCode];
                                        numLongOptionTotalFPL = numLongOptionTotalFPL + (orderConsolidate.numFloatingPL == null ? 0 : orderConsolidate.numFloatingPL.Value);
                                    }

                                    m_mapClientTotalLongOptionFPL[orderConsolidate.sClientCode] = numLongOptionTotalFPL;
                                }

                                if (orderConsolidate.IsOption && orderConsolidate.nOptionType == (int)FXOptionType.BINARY && orderConsolidate.nSide == (int)BinaryOptionSide.SHORT)
                                {
                                    decimal numShortBinaryTotalFPL = 0;

                                    if (m_mapClientTotalShortBinaryFPL.ContainsKey(orderConsolidate.sClientCode))
                                    {
                                        numShortBinaryTotalFPL = m_mapClientTotalShortBinaryFPL[orderConsolidate.sClientCode];
                                        numShortBinaryTotalFPL = numShortBinaryTotalFPL + (orderConsolidate.numFloatingPL == null ? 0 : orderConsolidate.numFloatingPL.Value);
                                    }

                                    m_mapClientTotalShortBinaryFPL[orderConsolidate.sClientCode] = numShortBinaryTotalFPL;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Downgrading gives back the pass's own writer lock, so the single
                        // ReleaseWriterLock in the outer finally balances both paths.
                        m_mapFPLLock.DowngradeFromWriterLock(ref lock2);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the pass is logged and swallowed. The cache and totals keep
                // whatever was written before the failure.
                Logger.Log(EventLogLevel.Fatal, "Failed to calculate FPL", ex);
            }
            finally
            {
                // The map lock is released first and the flag cleared after, so by the time
                // another caller can start a pass the map lock is already free.
                m_mapFPLLock.ReleaseWriterLock();

                m_refreshingLock.AcquireWriterLock(-1);
                try
                {
                    m_bRefreshing = false;
                }
                finally
                {
                    m_refreshingLock.ReleaseWriterLock();
                }
            }

            // Sent after both locks are released and the flag is cleared, so code reacting to it
            // can call the getters or start a pass without waiting. It is also sent when a
            // per-order failure forced the flag.
            if (bClientTotalUpdated)
            {
                m_feControlManager.NotifyOrderPLChange();
            }
        }

        /// <summary>
        /// Null resets everything and also empties the order cache, so every order is priced from
        /// scratch on the next pass. A list zeroes only the three totals of the listed codes,
        /// adding entries for codes not yet present, and leaves the cache and other clients alone.
        /// </summary>
        public void ResetClientTotalFloatingPLMap(List<string> clientCodeList)
        {
            m_mapFPLLock.AcquireWriterLock(-1);
            try
            {
                if (clientCodeList == null)
                {
                    m_mapOpenFPL.Clear();
                    m_mapClientTotalFPL.Clear();
                    m_mapClientTotalLongOptionFPL.Clear();
                    m_mapClientTotalShortBinaryFPL.Clear();
                    foreach (FXClient c in m_feControlManager.ClientList)
                    {
                        // (int)0 converts implicitly to decimal and decimal?, so every seeded
                        // total starts at exactly 0.
                        m_mapClientTotalFPL[c.sClientCode] = (int)0;
                        m_mapClientTotalLongOptionFPL[c.sClientCode] = (int)0;
                        m_mapClientTotalShortBinaryFPL[c.sClientCode] = (int)0;
                    }
                }
                else
                {
                    foreach (string clientCode in clientCodeList)
                    {
                        m_mapClientTotalFPL[clientCode] = (int)0;
                        m_mapClientTotalLongOptionFPL[clientCode] = (int)0;
                        m_mapClientTotalShortBinaryFPL[clientCode] = (int)0;
                    }
                }
            }
            finally
            {
                m_mapFPLLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Recomputes only when the detail has no price yet, the bid differs from the cached one,
        /// or a supplied rate differs from the cached rate; a null rate never triggers it. Example:
        /// cached bid 1.1050, new bid 1.1050 and null rates return false with nothing written,
        /// while a new bid of 1.1060 reprices. Change is judged by the bid and the supplied rates
        /// only.
        /// </summary>
        private bool CalculateOrderPL(FXOrderConsolidate order, OrderFloatingPLDetail orderFPL, decimal numBid, decimal numAsk, decimal? numExchangeRate1, decimal? numExchangeRate2)
        {
            bool bUpdated = false;
            if (orderFPL.numMarketPrice == null || orderFPL.numMarketPrice != numBid || (numExchangeRate1.HasValue && orderFPL.numExchangeRate1 != numExchangeRate1) || (numExchangeRate2.HasValue && orderFPL.numExchangeRate2 != numExchangeRate2))
            {
                // The PL scale comes from the branch currency's nCalcDecimal. The contract size is
                // the order's unit contract size when set, and otherwise the one in the client's
                // product parameter.
                decimal? numFloatingPL = GetFloatingPL(order.nMarketCode.Value, order.nOutstandingSize.Value, order.nSide.Value,
                    order.numOpenPrice, numBid, numAsk, m_feControlManager.GetProductParam(order.sClientCode, order.nMarketCode.Value),
                    m_feControlManager.BranchSetting, m_feControlManager.BranchCurrency, m_feControlManager.QSManager.StreamProductTradingList, m_feControlManager.BranchCurrency.nCalcDecimal, numExchangeRate1, numExchangeRate2, order.nUnitContractSize);

                // All four fields are overwritten together, so a null rate replaces a cached one
                // and the next call compares against what was actually used. Storing the detail
                // here is how a first-seen FX order enters the cache.
                orderFPL.numFloatingPL = numFloatingPL;
                orderFPL.numMarketPrice = numBid;
                orderFPL.numExchangeRate1 = numExchangeRate1;
                orderFPL.numExchangeRate2 = numExchangeRate2;
                m_mapOpenFPL[order.nID.Value] = orderFPL;
                bUpdated = true;
            }
            return bUpdated;
        }

        /// <summary>
        /// Builds a detail holding only the order ID. Exchange rate products are filled only when
        /// the branch uses real-time rates: slot i+1 gets entry i of
        /// GetRelatedExchangeRateMarketCode, so a two-element result fills slots 1 and 2, and
        /// entries of -1 are skipped.
        /// </summary>
        private OrderFloatingPLDetail InitOrderFloatingPLDetail(FXOrderConsolidate order)
        {
            OrderFloatingPLDetail orderFPL = new OrderFloatingPLDetail();
            orderFPL.nOrderID = order.nID.Value;

            if (m_feControlManager.BranchSetting.IsRealtimeExchangeRate())
            {
                int[] arrExchangeRateProducts = GetRelatedExchangeRateMarketCode(m_feControlManager.GetProductParam(order.sClientCode, order.nMarketCode.Value), m_feControlManager.BranchCurrency, order.nMarketCode.Value);

                if (arrExchangeRateProducts != null)
                {
                    for (int i = 0; i < arrExchangeRateProducts.Length; i++)
                    {
                        if (arrExchangeRateProducts[i] != -1)
                        {
                            orderFPL.SetExchangeRateProduct(i + 1, arrExchangeRateProducts[i]);
                        }
                    }
                }
            }

            return orderFPL;
        }

        /// <summary>
        /// Same lookup without a close rate record.
        /// </summary>
        public decimal? GetExchangeRate(FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes, int nMarketCode)
        {
            return GetExchangeRate(setting, baseCurr, latestQuotes, nMarketCode, null);
        }

        /// <summary>
        /// Looks up a rate for a market code in three stages. First comes a close rate record of
        /// type 2 whose first market code matches. For real-time branches, the bid of a live stream
        /// quote in that market follows. Last is a fixed rate from the branch setting, and null is
        /// returned for a code no stage knows.
        /// </summary>
        public decimal? GetExchangeRate(FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes, int nMarketCode, CloseExRate closeEx)
        {
            // Only the record's first market code is checked here. Its second rate is read only in
            // RecalculateOrderPL.
            if (closeEx != null)
            {
                if (closeEx.nType == 2)
                {
                    if (closeEx.nMarketCodeExRate == nMarketCode)
                    {
                        return closeEx.numExchangeRate;
                    }
                }
            }

            if (setting.IsRealtimeExchangeRate())
            {
                QuotePriceUpdate quoteExRate = null;
                // The scan stops at the first matching quote that has a price. An empty or missing
                // bid there ends the scan and falls through to the fixed rates rather than trying
                // further quotes.
                foreach (StreamProductTrading quote in latestQuotes)
                {
                    if (quote.GetMarketCode() == nMarketCode)
                    {
                        quoteExRate = quote.GetCurrPrice();
                    }
                    if (quoteExRate != null)
                    {
                        if (quoteExRate.sBid != null && quoteExRate.sBid.Length > 0)
                        {
                            return decimal.Parse(quoteExRate.sBid, CultureInfo.InvariantCulture);
                        }
                        break;
                    }
                }
            }

            // settingEx refers to the same object as setting. The later pairs read it after a null
            // check, inside a try that logs and falls through to null on failure.
            FXBranchSetting settingEx = null;
            if (setting != null)
            {
                settingEx = setting;
            }

            // USDJPY is read as numUSDRate for a JPY branch and as numJPYRate for any other
            // branch.
            if (nMarketCode == ModelConst.CurrencyPair.USDJPY.nMarketCode)
            {
                if (baseCurr.Equals(ModelConst.BranchCurrency.JPY))
                {
                    return setting.numUSDRate;
                }
                return setting.numJPYRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.CHFJPY.nMarketCode)
            {
                return setting.numCHFJPYRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.CADJPY.nMarketCode)
            {
                return setting.numCADJPYRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.EURUSD.nMarketCode)
            {
                return setting.numEURRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.GBPUSD.nMarketCode)
            {
                return setting.numGBPRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.EURJPY.nMarketCode)
            {
                return setting.numEURJPYRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.GBPJPY.nMarketCode)
            {
                return setting.numGBPJPYRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.EURGBP.nMarketCode)
            {
                return setting.numEURGBPRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.USDIDR.nMarketCode)
            {
                return setting.numUSDIDRRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.AUDUSD.nMarketCode)
            {
                return setting.numAUDUSDRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.EURAUD.nMarketCode)
            {
                return setting.numEURAUDRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.AUDJPY.nMarketCode)
            {
                return setting.numAUDJPYRate;
            }

            else if (nMarketCode == ModelConst.CurrencyPair.USDCNY.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numUSDCNYRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numUSDCNYRate from FXBranchSettingEx", ex);
                }
            }

            else if (nMarketCode == ModelConst.CurrencyPair.USDTWD.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numUSDTWDRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numUSDTWDRate from FXBranchSettingEx", ex);
                }
            }

            else if (nMarketCode == ModelConst.CurrencyPair.GBPTWD.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numGBPTWDRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numGBPTWDRate from FXBranchSettingEx", ex);
                }
            }

            else if (nMarketCode == ModelConst.CurrencyPair.EURTWD.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numEURTWDRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numEURTWDRate from FXBranchSettingEx", ex);
                }
            }

            else if (nMarketCode == ModelConst.CurrencyPair.TWDJPY.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numTWDJPYRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numTWDJPYRate from FXBranchSettingEx", ex);
                }
            }

            else if (nMarketCode == ModelConst.CurrencyPair.USDHKD.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numUSDHKDRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numUSDHKDRate from FXBranchSettingEx", ex);
                }
            }

            else if (nMarketCode == ModelConst.CurrencyPair.GBPHKD.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numGBPHKDRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numGBPHKDRate from FXBranchSettingEx", ex);
                }
            }

            else if (nMarketCode == ModelConst.CurrencyPair.EURHKD.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numEURHKDRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numEURHKDRate from FXBranchSettingEx", ex);
                }
            }

           else if (nMarketCode == ModelConst.CurrencyPair.HKDJPY.nMarketCode)
            {
                try
                {
                    if (settingEx != null)
                    {
                        return settingEx.numHKDJPYRate;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "GetExchangeRate - fail to get numHKDJPYRate from FXBranchSettingEx", ex);
                }
            }

            // Reached for market codes with no branch rate, and for the later pairs when settingEx
            // is null or reading from it failed.
            return null;
        }

        /// <summary>
        /// Maps each related exchange rate market code to its product description. Lookups use an
        /// empty user code for agents and the user's own code otherwise. A code with no product
        /// parameter leaves a null entry, so positions match the market code array.
        /// </summary>
        public string[] GetRelatedExchangeRateProductName(FXClientProductParam param, FXBranchCurrency branchCurrency, int nMarketCode)
        {
            string[] exchangeRateProductNames = null;

            int[] arrExchangeRateProducts = GetRelatedExchangeRateMarketCode(param, branchCurrency, nMarketCode);

            if (arrExchangeRateProducts != null)
            {
                exchangeRateProductNames = new string[arrExchangeRateProducts.Length];

                // For agents the user code is empty.
                string sUserCode = m_feControlManager.UserInfo.bAgent ? "" : m_feControlManager.UserInfo.sUserCode;

                for (int i = 0; i < arrExchangeRateProducts.Length; i++)
                {
                    FXClientProductParam productParam = m_feControlManager.GetProductParam(sUserCode, arrExchangeRateProducts[i]);
                    if (productParam != null)
                    {
                        exchangeRateProductNames[i] = productParam.sDescription;
                    }
                }
            }

            return exchangeRateProductNames;
        }

        /// <summary>
        /// Decides which exchange rate markets a product needs to convert its PL into the branch
        /// currency. Missing parameter fields are logged and fall back to conversion type 0,
        /// currency type 3 and master type 1, and a null param keeps all three defaults.
        /// </summary>
        public int[] GetRelatedExchangeRateMarketCode(FXClientProductParam param, FXBranchCurrency branchCurrency, int nMarketCode)
        {
            int nConversionType = 0;
            int nCurrencyType = 3;
            int nMasterType = 1;

            if (param != null)
            {
                int? nConver = param.nConversionType;
                if (nConver.HasValue)
                {
                    nConversionType = nConver.Value;
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "GetRelatedExchangeRateMarketCode - fail to get nConversionType from FXClientProductParam");
                }

                int? nCurrencyTypeSetting = param.nCurrencyType;
                if (nCurrencyTypeSetting.HasValue)
                {
                    nCurrencyType = nCurrencyTypeSetting.Value;
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "GetRelatedExchangeRateMarketCode - fail to get nCurrencyType from FXClientProductParam");
                }

                int? nMasterTypeSetting = param.nMasterType;
                if (nMasterTypeSetting.HasValue)
                {
                    nMasterType = nMasterTypeSetting.Value;
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "GetRelatedExchangeRateMarketCode - fail to get nMasterType from FXClientProductParam");
                }
            }

            // Master type 3 needs no rate products at all.
            if (nMasterType == 3)
            {
                return null;
            }

            // For an IDR branch, master type 0 products use USDIDR alone, decided before the
            // matrix is consulted.
            if (branchCurrency.Equals(ModelConst.BranchCurrency.IDR) && nMasterType == 0)
            {
                return new int[1] { ModelConst.CurrencyPair.USDIDR.nMarketCode };
            }

            // Conversion type 1 looks the matrix up by currency type with market 0. Any other
            // conversion type uses the product's own market code with currency type 0.
            // GetFloatingPL builds the same key, so both pick the same matrix.
            MatrixPL matrix = m_feControlManager.GetMatrixPL(branchCurrency.nBranchCurrencyType, nConversionType == 1 ? nCurrencyType : 0, nConversionType == 1 ? 0 : nMarketCode);
            if (matrix != null)
            {
                int[] arrExchangeRateProducts = null;

                // The result holds the matrix's positive currency codes in order. Currency 1 = 5
                // and currency 2 = 0 give {5}, 0 and 7 give {7}, 5 and 7 give {5, 7}, and no
                // positive code gives null.
                if (matrix.nCurrency1 > 0)
                {
                    //using currency 1
                    arrExchangeRateProducts = new int[1] { matrix.nCurrency1.Value };
                }

                if (matrix.nCurrency2 > 0)
                {
                    if (arrExchangeRateProducts == null)
                    {
                        //using currency 2 only
                        arrExchangeRateProducts = new int[1] { matrix.nCurrency2.Value };
                    }
                    else
                    {
                        //using currency 1 and currency 2
                        int[] arrExtended = new int[arrExchangeRateProducts.Length + 1];
                        Array.Copy(arrExchangeRateProducts, arrExtended, arrExchangeRateProducts.Length);
                        arrExtended[arrExchangeRateProducts.Length] = matrix.nCurrency2.Value;
                        arrExchangeRateProducts = arrExtended;
                    }
                }

                return arrExchangeRateProducts;
            }
            else if (branchCurrency.Equals(ModelConst.BranchCurrency.JPY))
            {
                int[] arrExchangeRateProducts = new int[1];

                arrExchangeRateProducts[0] = ModelConst.CurrencyPair.USDJPY.nMarketCode;

                return arrExchangeRateProducts;
            }
            else if (branchCurrency.Equals(ModelConst.BranchCurrency.EUR))
            {
                int[] arrExchangeRateProducts = new int[1];

                arrExchangeRateProducts[0] = ModelConst.CurrencyPair.EURUSD.nMarketCode;

                return arrExchangeRateProducts;
            }
            else if (branchCurrency.Equals(ModelConst.BranchCurrency.GBP))
            {
                int[] arrExchangeRateProducts = new int[1];

                arrExchangeRateProducts[0] = ModelConst.CurrencyPair.GBPUSD.nMarketCode;

                return arrExchangeRateProducts;
            }

            return null;
        }

        /// <summary>
        /// Form for an open order: any null input gives null. Otherwise it uses the lot from
        /// GetOutstandingLot and the branch currency's nCalcDecimal, with no supplied rates.
        /// </summary>
        public decimal? GetFloatingPL(FXOrderOpen order, decimal? numBid, decimal? numAsk, FXClientProductParam param, FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes)
        {
            if (order == null || numBid == null || numAsk == null || param == null || setting == null || baseCurr == null)
            {
                return null;
            }

            return GetFloatingPL(order.nMarketCode.Value, order.GetOutstandingLot(), order.nSide.Value, order.numOpenPrice,
                numBid, numAsk, param, setting, baseCurr, latestQuotes, baseCurr.nCalcDecimal);
        }

        /// <summary>
        /// Passes no supplied rates and no unit contract size, so rates come from GetExchangeRate
        /// and the contract size from the parameter.
        /// </summary>
        public decimal? GetFloatingPL(int nMarketCode, decimal nSize, int nSide, decimal? numPrice, decimal? numBid, decimal? numAsk,
            FXClientProductParam param, FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes, int nPLScale)
        {
            return GetFloatingPL(nMarketCode, nSize, nSide, numPrice, numBid, numAsk, param, setting, baseCurr,
                latestQuotes, nPLScale, null, null, null);
        }

        /// <summary>
        /// Computes an order's floating PL in the branch currency. It multiplies size by contract
        /// size by the price gap, then converts through the IDR step, the PL matrix or a
        /// branch-currency fallback, then rounds.
        /// </summary>
        public decimal? GetFloatingPL(int nMarketCode, decimal nSize, int nSide, decimal? numPrice, decimal? numBid, decimal? numAsk,
            FXClientProductParam param, FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes, int nPLScale, decimal? numExchangeRate1, decimal? numExchangeRate2, int? nUnitContractSize)
        {
            if (numPrice == null || numBid == null || numAsk == null || param == null || setting == null || baseCurr == null)
            {
                return null;
            }

            // Example for a long order: 2 lots, contract size 10000, open 1.1000 and bid 1.1050
            // give 20000 x 0.0050 = 100. A short order of the same size with open 1.1000 and ask
            // 1.1020 gives 20000 x -0.0020 = -40. Any side other than long is treated as short.
            double numPLResult = (double)nSize * (nUnitContractSize.HasValue ? nUnitContractSize.Value : param.nContractSize.Value);
            // The settle price is bid for long and ask for short. A matrix currency of 0 converts
            // by it.
            double numSettlePrice = 0;

            if (nSide == (int)GenOptionSide.LONG)
            {
                numPLResult *= (double)(numBid.Value - numPrice.Value);
                numSettlePrice = (double)numBid.Value;
            }
            else
            {
                numPLResult *= (double)(numPrice.Value - numAsk.Value);
                numSettlePrice = (double)numAsk.Value;
            }

            int nConversionType = 0;
            int nCurrencyType = 3;
            // Master type defaults to forex when the parameter leaves it unset.
            int nMasterType = (int)ProductMaster.FOREX;

            if (param != null)
            {
                int? nConver = param.nConversionType;
                if (nConver.HasValue)
                {
                    nConversionType = nConver.Value;
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "GetFloatingPL - fail to get nConversionType from FXClientProductParam");
                }

                int? nCurrencyTypeSetting = param.nCurrencyType;
                if (nCurrencyTypeSetting.HasValue)
                {
                    nCurrencyType = nCurrencyTypeSetting.Value;
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "GetFloatingPL - fail to get nCurrencyType from FXClientProductParam");
                }

                int? nMasterTypeSetting = param.nMasterType;
                if (nMasterTypeSetting.HasValue)
                {
                    nMasterType = nMasterTypeSetting.Value;
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "GetFloatingPL - fail to get nMasterType from FXClientProductParam");
                }
            }

            // Fixed income products always report 0, before any conversion.
            if (nMasterType == (int)ProductMaster.FIXED_INCOME)
            {
                return 0;
            }

            // IDR branches multiply non-CFD products by rate 1 or, without it, by the USDIDR rate
            // from GetExchangeRate. If that lookup gives null, .Value throws and the exception
            // reaches the caller.
            if (baseCurr.Equals(ModelConst.BranchCurrency.IDR))
            {
                if (!FXCalcWorker.IsCFD(nMasterType))
                {
                    numPLResult *= numExchangeRate1.HasValue ? (double)numExchangeRate1.Value : (double)GetExchangeRate(setting, baseCurr, latestQuotes, ModelConst.CurrencyPair.USDIDR.nMarketCode).Value;
                }
            }

            // Keyed the same way as in GetRelatedExchangeRateMarketCode.
            MatrixPL matrix = m_feControlManager.GetMatrixPL(baseCurr.nBranchCurrencyType, (nConversionType == 1 ? nCurrencyType : 0), (nConversionType == 1 ? 0 : nMarketCode));
            if (matrix != null)
            {
                // The second operator is only applied when the first one is set. A matrix with
                // only operator 2 does no conversion.
                // Supplied rates follow GetRelatedExchangeRateMarketCode: rate 1 is for the first
                // positive matrix currency and rate 2 for currency 2 after it. An IDR branch's
                // master type 0 products have USDIDR as rate 1 instead, so they use none here.
                bool bMatrixRates = !(baseCurr.Equals(ModelConst.BranchCurrency.IDR) && nMasterType == 0);
                if (matrix.nOperator1 > 0)
                {
                    numPLResult = DoMatrixCalculation(numPLResult, numSettlePrice, matrix.nOperator1.Value, matrix.nCurrency1.Value, setting, baseCurr, latestQuotes, null, bMatrixRates ? numExchangeRate1 : null);
                    if (matrix.nOperator2 > 0)
                    {
                        //Complex calculation
                        numPLResult = DoMatrixCalculation(numPLResult, numSettlePrice, matrix.nOperator2.Value, matrix.nCurrency2.Value, setting, baseCurr, latestQuotes, null, !bMatrixRates ? null : matrix.nCurrency1 > 0 ? numExchangeRate2 : numExchangeRate1);
                    }
                }
            }
            else
            {
                // Without a matrix, JPY, CNY, TWD and HKD branches multiply by their USD pair, EUR
                // and GBP branches divide by it, and any other branch currency leaves the amount
                // as it is. Example: 100 for an EUR branch with EURUSD at 1.25 becomes 80.
                if (baseCurr.Equals(ModelConst.BranchCurrency.JPY))
                {
                    numPLResult *= numExchangeRate1.HasValue ? (double)numExchangeRate1.Value : (double)GetExchangeRate(setting, baseCurr, latestQuotes, ModelConst.CurrencyPair.USDJPY.nMarketCode).Value;
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.EUR))
                {
                    numPLResult /= numExchangeRate1.HasValue ? (double)numExchangeRate1.Value : (double)GetExchangeRate(setting, baseCurr, latestQuotes, ModelConst.CurrencyPair.EURUSD.nMarketCode).Value;
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.GBP))
                {
                    numPLResult /= numExchangeRate1.HasValue ? (double)numExchangeRate1.Value : (double)GetExchangeRate(setting, baseCurr, latestQuotes, ModelConst.CurrencyPair.GBPUSD.nMarketCode).Value;
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.CNY))
                {
                    numPLResult *= numExchangeRate1.HasValue ? (double)numExchangeRate1.Value : (double)GetExchangeRate(setting, baseCurr, latestQuotes, ModelConst.CurrencyPair.USDCNY.nMarketCode).Value;
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.TWD))
                {
                    numPLResult *= numExchangeRate1.HasValue ? (double)numExchangeRate1.Value : (double)GetExchangeRate(setting, baseCurr, latestQuotes, ModelConst.CurrencyPair.USDTWD.nMarketCode).Value;
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.HKD))
                {
                    numPLResult *= numExchangeRate1.HasValue ? (double)numExchangeRate1.Value : (double)GetExchangeRate(setting, baseCurr, latestQuotes, ModelConst.CurrencyPair.USDHKD.nMarketCode).Value;
                }
            }

            // The double result is converted to decimal and rounded half away from zero, so 80.125
            // at scale 2 becomes 80.13. Dividing by a zero rate gives an infinite double, and this
            // conversion to decimal then throws OverflowException.
            return Math.Round((decimal)numPLResult, nPLScale, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Currency 0 converts at the settle price of the traded pair itself. Any other code is
        /// looked up as an exchange rate, unless one is supplied, and throws if none is found.
        /// Operator 1 multiplies and 2 divides. Any other value leaves the PL unchanged.
        /// </summary>
        private double DoMatrixCalculation(double numPL, double numSettlePrice, int nOperator, int nCurrency, FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes, CloseExRate closeEx, decimal? numExchangeRate = null)
        {
            double exRate = nCurrency == 0 ? numSettlePrice : numExchangeRate.HasValue ? (double)numExchangeRate.Value
                : (double)GetExchangeRate(setting, baseCurr, latestQuotes, nCurrency, closeEx).Value;

            // Example: a PL of 100 with a rate of 1.25 becomes 125 under operator 1 and 80 under
            // operator 2.
            if (nOperator == 1)
            {
                //Multiple
                numPL = numPL * exRate;
            }
            else if (nOperator == 2)
            {
                //Devide
                numPL = numPL / exRate;
            }

            return numPL;
        }

        /// <summary>
        /// Form with neither a close rate record nor a supplied rate, so any nonzero currency is
        /// resolved through GetExchangeRate's live and fixed lookups.
        /// </summary>
        private double DoMatrixCalculation(double numPL, double numSettlePrice, int nOperator, int nCurrency, FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes)
        {
            return DoMatrixCalculation(numPL, numSettlePrice, nOperator, nCurrency, setting, baseCurr, latestQuotes, null);
        }

        #region QuoteListener
        /// <summary>
        /// Has an empty body, so the constructor's call to it changes nothing.
        /// </summary>
        public void OnQuoteServerConnected()
        {

        }

        /// <summary>
        /// Passes the changed quotes on only while the control manager's IsRefreshPLCalc is set,
        /// and newQuoteList is not used. A call that arrives during a running pass is dropped by
        /// RecalculateOrderPL.
        /// </summary>
        public void OnQuoteChange(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuotePriceUpdate> newQuoteList)
        {
            if (m_feControlManager.IsRefreshPLCalc)
            {
                RecalculateOrderPL(fullQuoteMap, updatedQuoteList);
            }
        }

        /// <summary>
        /// Nothing happens on a lost connection. Cached values stay as they were until a resume or
        /// the next quote change.
        /// </summary>
        public void OnQuoteServerLost()
        {

        }

        /// <summary>
        /// After a resume the whole cache is refreshed. With both arguments null,
        /// RecalculateOrderPL fetches the full quote map and rebuilds every client's totals.
        /// </summary>
        public void OnQuoteServerResumed()
        {
            if (m_feControlManager.IsRefreshPLCalc)
            {
                RecalculateOrderPL(null, null);
            }
        }
        #endregion
    }
}
