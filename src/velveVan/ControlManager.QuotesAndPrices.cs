using System;
using System.Globalization;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using velveVan.Trade.Listener;
using velveVan.Conn.Client;
using System.Threading;
using System.Collections;
using zalleVan;
using belriNo;
    using jaldaNia;

namespace velveVan
{
    public partial class ControlManager 
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ServerTimeChanged(DateTime serverTime, long serverLocalTimeDiff)
        {
            TimeSpan local = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
            TimeSpan gmt = default(TimeSpan);
            gmt = TimeSpan.FromMilliseconds(UserInfo.serverGMT.Value);
            ServerLocalTimeZoneAdjust = local.Subtract(gmt);
            NotifyServerTimeChanged(serverTime, serverLocalTimeDiff);
        }

        /// <param name="onUserSessionInvalid">
        /// -1 Connection Error / Force Logout
        /// 0x11 Maximum of three login only +SessionPool deleted, also logout Remote Server
        /// 0x12 SessionPool deleted, also logout Remote Server
        /// 0x13 SessionPool deleted, also logout Remote Server
        /// 0x20 Socket Timeout / Client Hung Up (Error)
        /// 0x30 Server Error
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void LoginOverrided(int onUserSessionInvalid = -1)
        {
            OnASOverrided(null, onUserSessionInvalid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddQuoteListener(QuoteListener listener)
        {
            if (m_qsMgr != null)
            {
                m_qsMgr.AddListener(listener);
            }
            m_qsListenerList.Add(listener);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveQuoteListener(QuoteListener listener)
        {
            if (m_qsMgr != null)
            {
                m_qsMgr.RemoveListener(listener);
            }
            m_qsListenerList.Remove(listener);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RestartQuote(string[] sQuoteIP, int[] nQuoteFromPort, int[] nQuoteToPort)
        {
            if (m_qsMgr != null)
            {
                m_qsMgr.Close();
            }
            m_qsMgr = null;

            m_qsMgr = new QSManager(this, sQuoteIP, nQuoteFromPort,
                nQuoteToPort, m_qsListenerList);

            m_qsMgr.IsEnableAutoReconnect = IsQSAutoReconnect;
            m_qsMgr.StartStreamConnector();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Close()
        {
#if DEBUG
            Debug.WriteLine("ControlManager Close called");
#endif
            await CloseClientUpdateThread();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal? GetPrevClosingPrice(int nMarketCode)
        {
            decimal? closingPrice = null;
            m_priceLock.AcquireReaderLock(-1);
            try
            {
                if (m_priceDictionary != null)
                {
                    if (m_priceDictionary.Count > 0)
                    {
                        string[] rateValues = null;
                        if (m_priceDictionary.ContainsKey(nMarketCode.ToString()))
                        {
                            rateValues = (string[])m_priceDictionary[nMarketCode.ToString()];
                        }
                        if (rateValues != null)
                        {
                            if (rateValues.Length > 1)
                            {
                                string prevClosingPriceStr = rateValues[1];
                                if (prevClosingPriceStr != null)
                                {
                                    decimal prevPriceClosing = 0;
                                    if (decimal.TryParse(prevClosingPriceStr, NumberStyles.Number, CultureInfo.InvariantCulture, out prevPriceClosing))
                                    {
                                        closingPrice = prevPriceClosing;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log(EventLogLevel.Error, "Error getting PrevClosingPrice!", e);
            }
            finally
            {
                m_priceLock.ReleaseReaderLock();
            }

            return closingPrice;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal? GetTodayOpenPrice(int nMarketCode)
        {
            decimal? openPrice = null;
            try
            {
                object openPriceObj;
                if (m_openPriceDictionary.TryGetValue(nMarketCode.ToString(), out openPriceObj) && openPriceObj != null)
                {
                    openPrice = decimal.Parse((string)openPriceObj, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                Log(EventLogLevel.Error, "Error in getTodayClosingPrice", e);
            }

            return openPrice;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal? GetTodayClosingPrice(int nMarketCode)
        {
            decimal? closingPrice = null;
            try
            {
                if (m_priceDictionary != null)
                {
                    Object rateValuesObj = null;
                    string todayClosingPriceStr = null;
                    if (m_priceDictionary.TryGetValue(nMarketCode.ToString(), out rateValuesObj))
                    {
                        todayClosingPriceStr = ((string[])rateValuesObj)[0];
                    }

                    if (todayClosingPriceStr != null)
                    {
                        closingPrice = decimal.Parse(todayClosingPriceStr, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception e)
            {
                Log(EventLogLevel.Error, "Error in getTodayClosingPrice", e);
            }

            return closingPrice;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CloseExRate GetCloseExRate(int nMarketCode)
        {
            CloseExRate closexRate = null;
            try
            {
                string sMarketCode = nMarketCode.ToString();

                if (m_closeExRateDictionary != null)
                {
                    if (m_closeExRateDictionary.ContainsKey(sMarketCode))
                    {
                        closexRate = m_closeExRateDictionary[sMarketCode];
                    }
                }
            }
            catch (Exception e)
            {
                Log(EventLogLevel.Info, "Error in getCloseExRate", e);
            }

            return closexRate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MatrixRebase GetMatrixRebase(int nBranchCurrency, int nProductCurrency, int nMarketCode)
        {
            MatrixRebaseKey key = new MatrixRebaseKey(nBranchCurrency, nProductCurrency, nMarketCode);

            if (m_matrixRebaseMap.Count == 0)
            {
                return null;
            }

            return m_matrixRebaseMap[key];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MatrixPL GetMatrixPL(int nBranchCurrency, int nProductCurrency, int nMarketCode)
        {
            MatrixPLKey key = null;
            MatrixPL matrixPL = null;

            key = new MatrixPLKey(nBranchCurrency, nProductCurrency, nMarketCode);

            m_priceLock.AcquireReaderLock(-1);
            try
            {
                if (m_matrixPLDictionary.ContainsKey(key))
                {
                    matrixPL = m_matrixPLDictionary[key];
                }
            }
            finally
            {
                m_priceLock.ReleaseReaderLock();
            }

            return matrixPL;
        }
    }
}
