/*
 * Serves order lists, currency-pair lookups and margin and profit-and-loss queries for the front
 * end from lists shared with update callbacks. Readers take a reader lock, copy the list they
 * need, release the lock and then work on the copy. The update callbacks replace a whole list
 * under the writer lock and then notify. Margin figures come from FXCalcWorker and floating
 * amounts come from m_plManager, and most queries return null while m_plManager is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using velveVan.Trade.Listener;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;

namespace velveVan.FEModule
{
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
        /// <summary>
        /// Copies the product pair list under the product reader lock and searches the copy. Pairs
        /// held by the server take precedence over the fixed table below. Returns null for a code
        /// found in neither, for example 14.
        /// </summary>
        public FXCurrencyPair GetFXCurrencyPair(int nMarketCode)
        {
            List<FXCurrencyPair> list;
            m_productLock.AcquireReaderLock(-1);
            try
            {
                if (m_productFXCurrencyPairList != null)
                {
                    // The copy lets the search run without holding the lock, so a writer swapping
                    // the list cannot disturb it.
                    list = new List<FXCurrencyPair>(m_productFXCurrencyPairList);
                }
                else
                {
                    list = null;
                }
            }
            finally
            {
                m_productLock.ReleaseReaderLock();
            }

            if (list != null)
            {
                // The first pair with a matching code wins, and any later duplicates are ignored.
                foreach (var pair in list)
                {
                    if (pair.nMarketCode != nMarketCode)
                    {
                        continue;
                    }
                    return pair;
                }
            }

            // This switch is reached only when the list is null or has no pair with this code.
            switch (nMarketCode)
            {
                case 7:
                    return ModelConst.CurrencyPair.EURUSD;
                case 8:
                    return ModelConst.CurrencyPair.USDJPY;
                case 9:
                    return ModelConst.CurrencyPair.GBPUSD;
                case 10:
                    return ModelConst.CurrencyPair.USDCHF;
                case 11:
                    return ModelConst.CurrencyPair.AUDUSD;
                case 12:
                    return ModelConst.CurrencyPair.USDCAD;
                case 13:
                    return ModelConst.CurrencyPair.NZDUSD;
                case 15:
                    return ModelConst.CurrencyPair.EURJPY;
                case 16:
                    return ModelConst.CurrencyPair.GBPJPY;
                case 17:
                    return ModelConst.CurrencyPair.CHFJPY;
                case 18:
                    return ModelConst.CurrencyPair.AUDJPY;
                case 19:
                    return ModelConst.CurrencyPair.CADJPY;
                case 20:
                    return ModelConst.CurrencyPair.EURGBP;
                case 21:
                    return ModelConst.CurrencyPair.EURCHF;
                case 22:
                    return ModelConst.CurrencyPair.GBPCHF;
                case 23:
                    return ModelConst.CurrencyPair.EURCAD;
                case 24:
                    return ModelConst.CurrencyPair.EURAUD;
                case 25:
                    return ModelConst.CurrencyPair.AUDCAD;
                case 26:
                    return ModelConst.CurrencyPair.NZDJPY;
            }

            return null;
        }


        /// <summary>
        /// Each call returns a new list built under the order reader lock, so callers can change it
        /// without touching the shared list.
        /// </summary>
        public List<FXOrderOpen> OutstandingOrderList
        {
            get
            {
                m_orderLock.AcquireReaderLock(-1);
                try
                {
                    return new List<FXOrderOpen>(m_outstandingOrderList);
                }
                finally
                {
                    m_orderLock.ReleaseReaderLock();
                }
            }
        }
        public List<FXLimitOrderOpen> LimitOpenOrderList
        {
            get
            {
                m_orderLock.AcquireReaderLock(-1);
                try
                {
                    return new List<FXLimitOrderOpen>(m_limitOpenList);
                }
                finally
                {
                    m_orderLock.ReleaseReaderLock();
                }
            }
        }
        public List<FXOrderConsolidate> OpenOrderConsolidateList
        {
            get
            {
                m_orderLock.AcquireReaderLock(-1);
                try
                {
                    return new List<FXOrderConsolidate>(m_openOrderList);
                }
                finally
                {
                    m_orderLock.ReleaseReaderLock();
                }
            }
        }


        /// <summary>
        /// Builds the open-order view. With combined SL/TP enabled, a limit-settle order whose size
        /// equals the outstanding size of the outstanding order with the same ID is merged into
        /// that order and left out of the result. All other orders are kept. Example: a settle of
        /// 1000 against an outstanding 1000 is merged, while a settle of 500 against 1000 stays in
        /// the list.
        /// </summary>
        public List<FXOrderConsolidate> GetConsolidatedOpenOrderList()
        {
            List<FXOrderConsolidate> list = new List<FXOrderConsolidate>();
            if (FEServerProperties.FEInstance.IsCombinedSLTPOrder)
            {
                list = new List<FXOrderConsolidate>();

                foreach (var order in OpenOrderConsolidateList)
                {
                    if (order.IsLimitSettle)
                    {
                        bool bIsEqualSize = false;
                        // Reads nID.Value, so limit-settle orders are expected to carry an ID.
                        var settleOrder = GetOutstandingOrderByID(order.nID.Value);
                        if (settleOrder != null)
                        {
                            decimal? size = order.nSize;
                            decimal? orderSize = settleOrder.nOutstandingSize;
                            // This is a nullable comparison, so two null sizes count as equal and
                            // a single null counts as unequal.
                            bIsEqualSize = (size == orderSize);
                        }
                        if (!bIsEqualSize)
                        {
                            list.Add(order);
                        }
                        else
                        {
                            // settleOrder cannot be null here, because bIsEqualSize can only
                            // become true inside the null check.
                            settleOrder.UpdateToCombinedSLTPOrder(order);
                        }
                    }
                    else
                    {
                        list.Add(order);
                    }
                }
            }
            else
            {
                // With combined SL/TP disabled, SL/TP orders have nType set to 1 on the order
                // objects themselves, which also hold the shared list's elements.
                foreach (var order in OpenOrderConsolidateList)
                {
                    if (order.isSLTPOrder == true)
                    {
                        order.nType = 1;
                    }
                    list.Add(order);
                }
            }
            return list;
        }


        /// <summary>
        /// Rebuilt on each access from GetConsolidatedOpenOrderList, so the merge step and its side
        /// effects run every time; only non-option orders are kept.
        /// </summary>
        public List<FXOrderConsolidate> OpenOrderFXList
        {
            get
            {
                List<FXOrderConsolidate> list = new List<FXOrderConsolidate>();

                foreach (var order in GetConsolidatedOpenOrderList())
                {
                    if (!order.IsOption)
                    {
                        list.Add(order);
                    }
                }
                return list;
            }
        }

        public List<FXOrderConsolidate> GetOpenOrderGenOptionList(int optionType)
        {
            List<FXOrderConsolidate> list = new List<FXOrderConsolidate>();
            foreach (var order in GetConsolidatedOpenOrderList())
            {
                if (order.IsOption)
                {
                    // The && binds tighter than ||, so an order is included when its option type
                    // equals optionType, or when OnConLabel is requested and the order is
                    // European. Example: asking for OnConLabel returns both OnConLabel-typed and
                    // European orders.
                    if (optionType == (int)FXOptionPriceFlag.OnConLabel && order.nOptionType == (int)FXOptionPriceFlag.European || order.nOptionType == optionType)
                    {
                        list.Add(order);
                    }
                }
            }
            return list;
        }



        /// <summary>
        /// Ensures m_closeOrderList is non-null by storing a fresh copy, or an empty list, under
        /// the writer lock. It then awaits a background task that returns 0. Being async void, the
        /// method cannot be awaited by the caller.
        /// </summary>
        public async void SetCloseOrderRange(DateTime[] closeOrderRange)
        {
            if (m_controlManager == null)
            {
                return;
            }

            m_orderLock.AcquireReaderLock(-1);

            List<FXOrderConsolidateHistorical> orderList;
            try
            {
                if (m_closeOrderList != null)
                {
                    orderList = new List<FXOrderConsolidateHistorical>(m_closeOrderList);
                }
                else
                {
                    orderList = null;

                }
            }
            finally
            {
                m_orderLock.ReleaseReaderLock();
            }


            if (orderList == null)
            {
                orderList = new List<FXOrderConsolidateHistorical>();
            }

            // After this assignment m_closeOrderList is non-null, which the closed-order getters
            // below rely on when they enumerate or copy it.
            m_orderLock.AcquireWriterLock(-1);

            try
            {
                m_closeOrderList = orderList;
                
            }
            finally
            {
                m_orderLock.ReleaseWriterLock();
            }

            var t = Task<int>.Factory.StartNew(() =>
            {
                try
                {
                    return 0;
                }
                catch (Exception e)
                {
                    return -99;
                }
            });

            
            var result = await t;
        }

        public List<FXOrderConsolidateHistorical> CloseOrderConsolidateList
        {
            get
            {
                m_orderLock.AcquireReaderLock(-1);
                try
                {
                    return new List<FXOrderConsolidateHistorical>(m_closeOrderList);
                }
                finally
                {
                    m_orderLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Closed orders that are not options.
        /// </summary>
        public List<FXOrderConsolidateHistorical> CloseOrderHistoricalList
        {
            get
            {
                m_orderLock.AcquireReaderLock(-1);
                try
                {
                    List<FXOrderConsolidateHistorical> list = new List<FXOrderConsolidateHistorical>();
                    foreach (var order in m_closeOrderList)
                    {
                        if (!order.IsOption)
                        {
                            list.Add(order);
                        }
                    }
                    return new List<FXOrderConsolidateHistorical>(list);
                }
                finally
                {
                    m_orderLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Closed orders that are options and are also flagged IsPRI.
        /// </summary>
        public List<FXOrderConsolidateHistorical> CloseOrderDNTList
        {
            get
            {
                m_orderLock.AcquireReaderLock(-1);
                try
                {
                    List<FXOrderConsolidateHistorical> list = new List<FXOrderConsolidateHistorical>();
                    foreach (var order in m_closeOrderList)
                    {
                        if (order.IsOption && order.IsPRI)
                        {
                            list.Add(order);
                        }
                    }
                    return new List<FXOrderConsolidateHistorical>(list);
                }
                finally
                {
                    m_orderLock.ReleaseReaderLock();
                }
            }
        }

        public List<FXLimitOrderSettle> LimitSettleOrderList
        {
            get
            {
                m_orderLock.AcquireReaderLock(-1);
                try
                {
                    return new List<FXLimitOrderSettle>(m_limitSettleList);
                }
                finally
                {
                    m_orderLock.ReleaseReaderLock();
                }
            }
        }



        public MatrixPL GetMatrixPL(int nBranchCurrency, int nProductCurrency, int nMarketCode)
        {
            return m_controlManager.GetMatrixPL(nBranchCurrency, nProductCurrency, nMarketCode);
        }


        /// <summary>
        /// Returns null for a null code or a client with no entry. The key check runs before the
        /// lock is taken.
        /// </summary>
        public decimal? GetOutstandingPremium(string sClientCode)
        {
            if (sClientCode == null || !m_mapClientOutstandingPremium.ContainsKey(sClientCode))
            {
                return null;
            }
            m_clientOutstandingPremiumLock.AcquireReaderLock(-1);
            try
            {
                return m_mapClientOutstandingPremium[sClientCode];
            }
            finally
            {
                m_clientOutstandingPremiumLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Current margin: the same FXCalcWorker call as the projected version, but with the flag
        /// set to false.
        /// </summary>
        public decimal? GetNecessaryMargin(string sClientCode)
        {
            return FXCalcWorker.GetNecessaryMargin(sClientCode, m_productParamList, m_openOrderList, BranchCurrency, false, m_controlManager, BranchSetting, QSManager.StreamProductTradingList);
        }

        /// <summary>
        /// Identical to GetNecessaryMargin except that the flag passed is true, which selects the
        /// projected calculation.
        /// </summary>
        public decimal? GetProjectedNecessaryMargin(string sClientCode)
        {
            return FXCalcWorker.GetNecessaryMargin(sClientCode, m_productParamList, m_openOrderList, BranchCurrency, true, m_controlManager, BranchSetting, QSManager.StreamProductTradingList);
        }
        /// <summary>
        /// Returns the contract value over the outstanding orders. Yields null while m_plManager is
        /// absent, even though the calculation itself does not use it.
        /// </summary>
        public decimal? GetProjectedLeverage(string sClientCode)
        {
            if (m_plManager == null)
            {
                return null;
            }

            return FXCalcWorker.GetContractValue(sClientCode, m_productParamList, m_outstandingOrderList, BranchCurrency, BranchSetting, QSManager.StreamProductTradingList, m_controlManager);
        }
        /// <summary>
        /// Resolves the market code from the product description and uses the logged-in user's
        /// product parameters rather than a client's. The decimal margin result is cast to double.
        /// </summary>
        public double? GetProductLeverage(string sQSDescription, int nSide, decimal numSize)
        {
            if (m_plManager == null)
            {
                return null;
            }

            int nMarketCode = GetMarketCode(sQSDescription);
            var productParam = GetProductParam(FEModule.User.sUserCode, nMarketCode);
            return (double)FXCalcWorker.GetProductNecessaryMargin(nMarketCode, nSide, numSize, productParam, BranchCurrency, m_controlManager, BranchSetting, QSManager.StreamProductTradingList);
        }
        /// <summary>
        /// Floating P&amp;L of a single order by ID, or null while m_plManager is absent.
        /// </summary>
        public decimal? GetOrderFloatingPL(long nID)
        {
            if (m_plManager == null)
            {
                return null;
            }

            return m_plManager.GetFloatingPL(nID);
        }
        public decimal? GetClientTotalFPL(string sClientCode)
        {
            if (m_plManager == null)
            {
                return null;
            }
            return m_plManager.GetClientTotalFPL(sClientCode);
        }

        /// <summary>
        /// Adds the account's short binary payout, the client's total long-option FPL and the
        /// client's total short-binary FPL. Missing FPL totals count as 0. Example: 100 + null +
        /// (-20) gives 80. Returns null if the account or m_plManager is missing.
        /// </summary>
        public decimal? GetClientTotalFloatingLockAmount(string sClientCode)
        {
            var clientAccount = GetClientAccount(sClientCode);

            if (m_plManager == null || clientAccount == null)
            {
                return null;
            }

            decimal longOptionLockAmount = clientAccount.GetShortBinaryPayout();
            decimal putOPLockAmount =
                m_plManager.GetClientTotalLongOptionFPL(sClientCode) ?? 0;
            decimal callOPLockAmount =
                m_plManager.GetClientTotalShortBinaryFPL(sClientCode) ?? 0;
            return longOptionLockAmount + putOPLockAmount + callOPLockAmount;
        }
        /// <summary>
        /// Both the server-side flag and the local isQuoteTabSettingValid must be true.
        /// </summary>
        public bool IsSupportQuoteTab()
        {
            return FEServerProperties.FEInstance.IsSupportQuoteTab && isQuoteTabSettingValid;
        }
        /// <summary>
        /// Collects, in first-seen order and without duplicates, each open order's product plus the
        /// exchange-rate products related to it, then passes the set to QSManager so their prices
        /// are streamed. Does nothing if QSManager, m_plManager or the open list is null.
        /// </summary>
        internal void ChangeOrderExtraProduct()
        {
            if (QSManager == null) return;
            if (m_plManager == null) return;
            m_orderLock.AcquireReaderLock(-1);
            List<FXOrderConsolidate> orderList;
            try
            {
                if (m_openOrderList != null)
                {
                    orderList = new List<FXOrderConsolidate>(m_openOrderList);
                }
                else
                {
                    orderList = null;

                }
            }
            finally
            {
                m_orderLock.ReleaseReaderLock();
            }
            if (orderList == null) return;
            List<string> sProducts = new List<string>();
            FXClientProductParam productParam = null;
            foreach (var order in orderList)
            {
                // The order's own product is added even when its parameters or related products
                // turn out to be missing below.
                if (!sProducts.Contains(order.sQSDescription))
                {
                    sProducts.Add(order.sQSDescription);
                }
                productParam = GetProductParam(order.sClientCode, order.nMarketCode.Value);
                if (productParam == null) continue;
                string[] sProduct = m_plManager.GetRelatedExchangeRateProductName(productParam, BranchCurrency, order.nMarketCode.Value);
                if (sProduct == null) continue;
                for(int j=0;j<sProduct.Length;j++)
                {
                    string sProductItem = sProduct[j];
                    if (!sProducts.Contains(sProductItem))
                    {
                        sProducts.Add(sProductItem);
                    }
                }
            }
            QSManager.SetPriceExtraProduct(sProducts, true);
        }

        /// <summary>
        /// Stores the new parameters under the product writer lock first, so that the rebuild and
        /// the listeners notified afterwards see the new list.
        /// </summary>
        public void OnClientProductParamChanged(List<FXClientProductParam> newClientProductParamList)
        {
            m_productLock.AcquireWriterLock(-1);
            try
            {
                m_productParamList = newClientProductParamList;
            }
            finally
            {
                m_productLock.ReleaseWriterLock();
            }
            RebuildProductList(false);
            NotifyOrderListChange();
        }

        /// <summary>
        /// Swaps in the whole daily list under the order writer lock, then notifies listeners after
        /// the lock is released.
        /// </summary>
        public void OnDailyOrderChanged(List<FXOrderOpen> newDailyOrderList)
        {
            m_orderLock.AcquireWriterLock(-1);
            try
            {
                m_dailyOrderList = newDailyOrderList;
            }
            finally
            {
                m_orderLock.ReleaseWriterLock();
            }

            NotifyOrderListChange();
        }

        public void OnServerTimeChanged(DateTime serverTime, long serverLocalTimeDiff)
        {
            TimeZoneAdjustment = m_controlManager.ServerLocalTimeZoneAdjust;

            // Example: with a 9-hour adjustment and the local UTC clock 2 seconds ahead of
            // serverTime, the difference is 9h minus 2s, which is 8h59m58s.
            ServerLocalTimeDiff = TimeZoneAdjustment - (DateTime.Now.ToUniversalTime() - serverTime);
            // Stores the server time shifted by the same time-zone adjustment.
            LatestSavedServerTime = serverTime.Add(TimeZoneAdjustment);
        }
        public void OnBranchSettingChanged()
        {
        }

        /// <summary>
        /// Starts and awaits a background task that returns 0. As async void, its completion cannot
        /// be awaited by the caller.
        /// </summary>
        public async void OnOrderListChanged()
        {

            var t = Task<int>.Factory.StartNew(() =>
            {
                try
                {
                    return 0;
                }
                catch (Exception e)
                {
                    return -99;
                }
            });


            var result = await t;
        }

    }
}
