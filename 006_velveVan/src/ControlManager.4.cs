using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using velveVan.Trade.Listener;
using MarketClient.Event;
using QuoteClient.Map;
using velveVan.Conn.Client;
using velveVan.Chart;
using System.Threading;
using velveVan.Chart.http;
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
                m_qsMgr.AddQuoteListener(listener);
            }
            m_qsListenerList.Add(listener);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveQuoteListener(QuoteListener listener)
        {
            if (m_qsMgr != null)
            {
                m_qsMgr.RemoveQuoteListener(listener);
            }
            m_qsListenerList.Remove(listener);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RestartQuote(string[] sQuoteIP, int[] nQuoteFromPort, int[] nQuoteToPort)
        {
            if (m_qsMgr != null)
            {
                m_qsMgr.ExitThread();
            }
            m_qsMgr = null;

            m_qsMgr = new QSManager(this, sQuoteIP, nQuoteFromPort,
                nQuoteToPort, m_qsListenerList);

            m_qsMgr.Start();
            m_qsMgr.AutoReconnect(IsQSAutoReconnect);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Close()
        {
#if DEBUG
            Debug.WriteLine("ControlManager Close called");
#endif
            await m_clientConn.Close();
        }

        /// <summary>
        /// Expects to be invoked when app goes to background
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async public Task OnAppSuspended()
        {
        }

        /// <summary>
        /// Expects to be invoked when app comes to foreground
        /// </summary>
        /// <param name="isSuspendedForLongTime">is device/process suspended for long time</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async public Task OnAppResumed(bool isSuspendedForLongTime)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async public Task RefreshPriceRateUpdateMap()
        {
            try
            {
                HashSet<int> marketCodeSet = null;
                m_productLock.AcquireReaderLock(-1);
                try
                {
                    marketCodeSet = new HashSet<int>();

                    if (m_productList != null)
                    {
                        foreach (Product product in m_productList)
                        {
                            int productType = product.nProductType;

                            if (productType == (int)APIProductType.PRODUCT_TYPE_FX)
                            {
                                marketCodeSet.Add((int)belriNo.ModelConst.MarketCode.MARKET_CODE_FXCASH);
                                marketCodeSet.Add((int)belriNo.ModelConst.MarketCode.MARKET_CODE_FXMARGIN);
                            }
                            else
                            {
                                marketCodeSet.Add((int)product.MarketCode);
                            }
                        }
                    }
                }
                finally
                {
                    m_productLock.ReleaseReaderLock();
                }

                var payload = new List<KeyValuePair<string, object>>();

                payload.Add(new KeyValuePair<string, object>(Constant.GenConst.GenConstFx.PARAM_NAME_RATE_ID, m_nRateID));

                payload.Add(new KeyValuePair<string, object>(Constant.GenConst.GenConstFx.PARAM_NAME_ACCOUNT_CODE, this.m_username));

                payload.Add(new KeyValuePair<string, object>(Constant.GenConst.GenConstFx.PARAM_NAME_MARKET_CODE_SET, Util.ArrayListToJsonString(new ArrayList(new List<int>(marketCodeSet)))));

                Message committed = new Message(new MessageSocketMode[] { MessageSocketMode.PUBLIC, MessageSocketMode.PRIVATE }, MessageType.COMMAND);
                committed.SetValue(MessageStructure.COMMAND_CODE, Constant.GenConst.GenConstMessage.COMMAND_CODE_REFRESHRATE);
                committed.SetValue(MessageStructure.REFERENCE, m_clientConn.GetReferenceCounter().IncrementAndGet());
                committed.SetValue(MessageStructure.PAYLOAD, payload);

                string commitResult = await this.m_clientConn.SendRequest(SocketModeCode.Private, committed, 5000);

                lock (m_priceLock)
                {
                    m_priceLock.AcquireWriterLock(-1);

                    m_priceDictionary = new Dictionary<string, object>();
                    m_openPriceDictionary = new Dictionary<string, object>();
                    m_closeExRateDictionary = new Dictionary<string, CloseExRate>();

                    var resultObj = ParseCommit(committed, commitResult);

                    var rateList = (List<KeyValuePair<string, object>>)(resultObj[PAYLOAD]);
                    var resultCode = (int)(resultObj[RESULT_CODE]);
                    switch (resultCode)
                    {
                        case RESULT_SUCCEED:
                            {
                                CloseExRate closeEx = null;

                                foreach (var rate in rateList)
                                {
                                    if (rate.Key.Equals(Constant.GenConst.GenConstFx.CLOSING_EXCHANGE_RATE))
                                    {
                                        closeEx = (CloseExRate)rate.Value;
                                        continue;
                                    }

                                    if (rate.Key.Equals(Constant.GenConst.GenConstFx.TODAY_OPENING_PRICE))
                                    {
                                        Dictionary<string, object> openPriceMap = (Dictionary<string, object>)rate.Value;

                                        foreach (KeyValuePair<string, object> entry in openPriceMap)
                                        {
                                            string marketCode = entry.Key;
                                            string openPrice = (string)entry.Value;
                                            //a lot of null opening price when market is close
                                            if (openPrice != null)
                                            {
                                                m_openPriceDictionary.Add(marketCode, openPrice);
                                            }

                                        }

                                        continue;
                                    }

                                    string marketDate = SecurityExt.GetMarketDate();

                                    if (rate.Key.Equals(Constant.GenConst.GenConstFx.TODAY_OPENING_DATE))
                                    {
                                        Dictionary<string, object> openingDateMap = (Dictionary<string, object>)rate.Value;

                                        foreach (KeyValuePair<string, object> entry in openingDateMap)
                                        {
                                            string marketCode = entry.Key;
                                            string openingDate = (string)entry.Value;

                                            if (openingDate != null)
                                            {
                                                if (!marketDate.Equals(openingDate))
                                                {
                                                    if (m_openPriceDictionary.ContainsKey(marketCode))
                                                        m_openPriceDictionary.Remove(marketCode);
                                                }
                                            }
                                        }

                                        continue;
                                    }

                                    string[] rateValueList = (string[])rate.Value;
                                    m_priceDictionary.Add(rate.Key, rateValueList);
                                }


                                if (closeEx != null)
                                {
                                    string[] rate_values = (string[])m_priceDictionary[closeEx.nMarketCode.ToString()];

                                    string buy = rate_values[7];
                                    string sell = rate_values[8];

                                    CloseExRate obj;
                                    m_closeExRateDictionary.TryGetValue(closeEx.nToMarketCode.ToString(), out obj);
                                    if (obj != null)
                                    {
                                        closeEx.dToClosingBuyPrice = obj.dToClosingBuyPrice;
                                        closeEx.dToClosingSellPrice = obj.dToClosingSellPrice;
                                    }
                                    closeEx.dClosingBuyPrice = decimal.Parse(buy);
                                    closeEx.dClosingSellPrice = decimal.Parse(sell);

                                    m_closeExRateDictionary.Add(closeEx.nMarketCode.ToString(), closeEx);
                                }
                            }
                            break;

                        case RESULT_SYSTEM_BUSY:
                            {
                                Log(EventLogLevel.Error, string.Format("Refresh price map failed: {0}", ErrCode.ERR_CODE_SERVER_BUSY));
                            }
                            break;

                        case RESULT_SYSTEM_ERROR:
                            {
                                Log(EventLogLevel.Error, string.Format("Refresh price map failed: {0}", ErrCode.ERR_CODE_INTERNAL_ERROR));
                            }
                            break;

                        case RESULT_ERROR:
                            {
                                String errorCode = (String)resultObj[ERROR_CODE];
                                Log(EventLogLevel.Error, string.Format("Refresh price map failed: {0}", errorCode));
                            }
                            break;
                    }
                } //end-lock (m_priceLock)
            }
            catch (Exception e)
            {
                Log(EventLogLevel.Error, "Refresh price map failed", e);
            }
            finally
            {
                if (m_priceLock.IsWriterLockHeld)
                {
                    m_priceLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Refreshes the server time and the cash and margin market open states
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async public Task RefreshProductSetting()
        {
            string productString = await m_clientConn.SendRequest(SocketModeCode.Private, (Message)MessageFactory.g_TRADE_MESSAGE_COMMAND_FX_REQUEST_PRODUCTTIME(), 5000);

            if (string.Equals("ERROR", productString))
            {
                Log(EventLogLevel.Error, "Failed to refresh market & product");
                return;
            }
            else if (!string.Equals("ERROR", productString))
            {
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(productString);

                var Listproduct = xmldoc.SelectSingleNode("//product");

                var servertimeChild = Listproduct.SelectSingleNode("ServerTime");

                this.ServerTimeChanged(DateTime.Parse(servertimeChild.InnerText), QuoteClient.DecimalDate.getLongSystemTime(DateTime.Now));

                var cashOpenChild = Listproduct.SelectSingleNode("CashOpen");
                this.CashOpen = Boolean.Parse(cashOpenChild.InnerText);

                var marginOpenChild = Listproduct.SelectSingleNode("MarginOpen");
                this.MarginOpen = Boolean.Parse(marginOpenChild.InnerText);
            }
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
                                string prevClosingPriceStr = ((string[])rateValues)[1];
                                if (prevClosingPriceStr != null)
                                {
                                    decimal prevPriceClosing = 0;
                                    if (decimal.TryParse(prevClosingPriceStr, out prevPriceClosing))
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
                    openPrice = decimal.Parse((string)openPriceObj);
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
                        closingPrice = decimal.Parse(todayClosingPriceStr);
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
                        closexRate = (CloseExRate)m_closeExRateDictionary[sMarketCode];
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

            return (MatrixRebase)m_matrixRebaseMap[key];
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
                    matrixPL = (MatrixPL)m_matrixPLDictionary[key];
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
