#region

using System.Collections.Generic;
using System.Threading.Tasks;
using velveVan.Trade.Listener;
using belriNo;
using jaldaNia;
using QuoteClient;

#endregion

namespace velveVan
{
    /// <summary>
    ///     A manager to handle the request or receiving updates about the quote.
    /// </summary>
    /// <date>19/05/2015</date>
    /// <since>MobileGUI 3.12</since>
    public class QSManager : StreamListener
    {
        #region Constructors

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="controlMgr">The control manager of UFX client</param>
        /// <param name="qsHosts">The array of quote server host</param>
        /// <param name="qsFromPorts">The array of quote server "from" port (the server port which the client sends data to)</param>
        /// <param name="qsToPorts">The array of quote server "to" port (the server port which the client receives data from)</param>
        /// <param name="listeners">The quote listeners</param>
        public QSManager(ControlManager controlMgr, string[] qsHosts, int[] qsFromPorts, int[] qsToPorts,
            List<QuoteListener> listeners = null)
        {
            m_controlMgr = controlMgr;
            m_qsHosts = qsHosts;
            m_qsFromPorts = qsFromPorts;
            m_qsToPorts = qsToPorts;
            if (listeners != null)
            {
                foreach (var listener in listeners)
                {
                    m_listenerManager.Add(listener);
                }
            }
        }

        #endregion

        #region Fields and properties

        private readonly ControlManager m_controlMgr;
        private string[] m_qsHosts;
        private int[] m_qsFromPorts;
        private int[] m_qsToPorts;
 
        private readonly ListenerManager<QuoteListener> m_listenerManager =
            new ListenerManager<QuoteListener>();
        private StreamConnector m_streamConnector;
        private int m_nBranchCode = -1; // Keep last branch code to restart StreamConnector

        private bool m_bLogout;

        private int m_quoteType = -1; // Request specific quote type to Quote Server. -1 means do not request

        private string m_allExtraProducts = string.Empty; // A temp variable to store previous used product code list

        private bool m_bQuoteTabSettingChanged; // Flag; the change of quote extra product for connection won't take place until there is another quote extra product change that take place immediately

        private List<string> m_quoteExtraProductList = new List<string>();
        private List<string> m_quoteAdvancedExtraProductList = new List<string>();
        private List<string> m_priceExtraProductList = new List<string>();
        private List<string> m_chartProductList = new List<string>();
        private List<string> m_placeOrderProductList = new List<string>();
        private string m_pipCalculaterProduct;

        /// <summary>
        /// Set whether or not to enable auto reconnect streamconnector to Quote Server when disconnected
        /// </summary>
        public bool IsEnableAutoReconnect
        {
            get { return m_isEnableAutoReconnect; }
            // The value is stored even when there is no connector yet, so StartStreamConnector can
            // apply it later.
            set {
                m_isEnableAutoReconnect = value;
                if (m_streamConnector != null)
                    m_streamConnector.SetEnableAutoReconnect(value);
            }
        }
        private bool m_isEnableAutoReconnect = true;
        public List<StreamProductTrading> StreamProductTradingList
        {
            get
            {
                // Returns null until StartStreamConnector has created a connector.
                return m_streamConnector != null ? m_streamConnector.GetStreamProductTradingList() : null;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        ///     Add a quote listener
        /// </summary>
        /// <param name="listener">A quote listener to be added</param>
        public void AddListener(QuoteListener listener)
        {
            m_listenerManager.Add(listener);
            if (m_streamConnector != null)
            {
                // A newly added listener asks an existing connector to resume building its socket.
                // Before any connector exists, the listener is only stored.
                m_streamConnector.ResumeToBuildSocket();
            }
        }

        /// <summary>
        ///     Remove a quote listener
        /// </summary>
        /// <param name="listener">A quote listener to be removed</param>
        public void RemoveListener(QuoteListener listener)
        {
            m_listenerManager.Remove(listener);
        }

        /// <summary>
        /// Set request to Quote Server for quote update a specific quote type
        /// </summary>
        /// <param name="quoteType">The quote type (0 for Best 5, 1 for Best 10, -1 for don't set)</param>
        /// <param name="bChangeSettingNow">Flag; change the quote type with the quotes request immediately</param>
        public void SetRequestQuoteType(int quoteType, bool bChangeSettingNow)
        {
            // The flag is set even when the quote type is unchanged, so the next ChangeSetting
            // call always sends.
            m_bQuoteTabSettingChanged = true;
            m_quoteType = quoteType;
            if (bChangeSettingNow)
            {
                // Only this setter forces the send. The product setters pass false.
                ChangeSetting(true);
            }
        }

        /// <summary>
        ///     Set extra product (for Pip Calc, chart or place order) to request quote update from QS server
        /// </summary>
        /// <param name="chartProductList">list of product code of the chart; if the input is null, not chart products will be included</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void SetChartProduct(List<string> chartProductList, bool bChangeSettingNow)
        {
            // Null clears the chart list without marking the setting as changed, so the removal is
            // sent only with a later change. An empty list is ignored and keeps the current chart
            // products.
            if (chartProductList == null)
            {
                m_chartProductList.Clear();
                return;
            }

            if (chartProductList.Count == 0) return;

            // The list is copied, so later changes by the caller do not alter what is subscribed.
            m_chartProductList = new List<string>(chartProductList);
            m_bQuoteTabSettingChanged = true;
         
            if (bChangeSettingNow)
            {
                ChangeSetting(false);
            }
        }

        /// <summary>
        ///     Add extra product (for Pip Calc, chart or place order) to request quote update from QS server
        /// </summary>
        /// <param name="product">A product code to be added</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void AddChartProduct(string product, bool bChangeSettingNow)
        {
            // Duplicates are allowed here. RemoveChartProduct removes one occurrence at a time,
            // while ChangeSetting sends each code once.
            m_chartProductList.Add(product);
            m_bQuoteTabSettingChanged = true;
            if (bChangeSettingNow)
            {
                ChangeSetting(false);
            }
        }

        /// <summary>
        ///     Remove extra product (for Pip Calc, chart or place order) to request quote update from QS server
        /// </summary>
        /// <param name="product">A product code to be removed</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void RemoveChartProduct(string product, bool bChangeSettingNow)
        {
            // Removing a code that is not in the list changes nothing and does not mark the
            // setting as changed.
            var index = m_chartProductList.IndexOf(product);
            if (index != -1)
            {
                m_chartProductList.RemoveAt(index);
                m_bQuoteTabSettingChanged = true;
                if (bChangeSettingNow)
                {
                    ChangeSetting(false);
                }
            }
        }

        /// <summary>
        ///     Set product code to request quote update from QS server for quote Pip Calculater
        /// </summary>
        /// <param name="product">product code to be added</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void SetPipCalculaterProduct(string product, bool bChangeSettingNow)
        {
            m_pipCalculaterProduct = product;
            m_bQuoteTabSettingChanged = true;
            if (bChangeSettingNow)
            {
                ChangeSetting(false);
            }
        }

        /// <summary>
        ///     Remove product code to request quote update from QS server for quote Pip Calculater
        /// </summary>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void RemovePipCalculaterProduct(bool bChangeSettingNow)
        {
            m_pipCalculaterProduct = null; // Remove the product for Pip Calculater
            m_bQuoteTabSettingChanged = true;
            if (bChangeSettingNow)
            {
                ChangeSetting(false);
            }
        }

        /// <summary>
        ///     Edit place order product list (to request quote update from QS server for place order)
        /// </summary>
        /// <param name="productAdd">product code to be added; null means don't add any product</param>
        /// <param name="productRemove">product code to be removed; null means don't remove any product</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public virtual void EditPlaceOrderProductList(string productAdd, string productRemove, bool bChangeSettingNow)
        {
            var updateSetting = false;

            // Removal runs before adding, so passing the same code to both ends with that code
            // present once more at the end of the list.
            if (productRemove != null)
            {
                // The setting is marked as changed even when the code to remove was not present.
                m_placeOrderProductList.Remove(productRemove);
                updateSetting = true;
            }

            if (productAdd != null)
            {
                m_placeOrderProductList.Add(productAdd);
                updateSetting = true;
            }

            if (updateSetting)
            {
                m_bQuoteTabSettingChanged = true;
                if (bChangeSettingNow)
                {
                    ChangeSetting(false);
                }
            }
        }

        /// <summary>
        ///     Set product code list to request quote update from QS server for quote tab extra product
        /// </summary>
        /// <param name="extraProductList">product code list to be added; null or empty list means just remove quote extra product code</param>
        /// <param name="quoteType">quote type of (0 for best 5, 1 for best 10), -1 means don't send the command</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void SetQuoteExtraProduct(List<string> extraProductList, int quoteType, bool bChangeSettingNow)
        {
            // The quote type is replaced on every call. Passing -1 stops ChangeSetting from
            // sending until another type is set.
            m_quoteType = quoteType;

            // Unlike SetChartProduct, null and empty both clear the list and mark the setting as
            // changed.
            if (extraProductList == null || extraProductList.Count == 0)
            {
                m_quoteExtraProductList.Clear(); // Remove the products for Quoate Extra Product
                m_bQuoteTabSettingChanged = true;
                if (bChangeSettingNow)
                {
                    ChangeSetting(false);
                }
            }
            else
            {
                m_quoteExtraProductList = new List<string>(extraProductList.ToArray());
                m_bQuoteTabSettingChanged = true;
                if (bChangeSettingNow)
                {
                    ChangeSetting(false);
                }
            }
        }

        /// <summary>
        ///     Edit quote tab advanced list (to request quote update from QS server)
        /// </summary>
        /// <param name="productAdd">product code to be added; null means don't add any product</param>
        /// <param name="productRemove">product code to be removed; null means don't remove any product</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public virtual void EditQuoteAdvancedList(string productAdd, string productRemove, bool bChangeSettingNow)
        {
            var needChange = false;
            // Removal runs before adding, as in EditPlaceOrderProductList.
            if (productRemove != null)
            {
                m_quoteAdvancedExtraProductList.Remove(productRemove);
                needChange = true;
            }

            if (productAdd != null)
            {
                m_quoteAdvancedExtraProductList.Add(productAdd);
                needChange = true;
            }

            if (needChange)
            {
                m_bQuoteTabSettingChanged = true;
                if(bChangeSettingNow)
                {
                    ChangeSetting(false);
                }
            }
        }

        /// <summary>
        ///     Set product code list to request quote update from QS server for price tab extra product
        /// </summary>
        /// <param name="extraProductList">product code list to be added; null or empty list means just remove price extra product code</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void SetPriceExtraProduct(List<string> extraProductList, bool bChangeSettingNow)
        {
            // Null and empty both clear the price tab list and still mark the setting as changed.
            if (extraProductList == null || extraProductList.Count == 0)
            {
                m_priceExtraProductList.Clear(); // Remove the products for Price Extra Product
                m_bQuoteTabSettingChanged = true;
                if (bChangeSettingNow)
                {
                    ChangeSetting(false);
                }
            }
            else
            {
                m_priceExtraProductList = new List<string>(extraProductList.ToArray());
                m_bQuoteTabSettingChanged = true;
                if (bChangeSettingNow)
                {
                    ChangeSetting(false);
                }
            }
        }

        /// <summary>
        ///     Add price extra product code (for Price Tab) to request quote update from QS server
        /// </summary>
        /// <param name="product">A product code to be added</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void AddPriceExtraProduct(string product, bool bChangeSettingNow)
        {
            m_priceExtraProductList.Add(product);
            m_bQuoteTabSettingChanged = true;
            if (bChangeSettingNow)
            {
                ChangeSetting(false);
            }
        }

        /// <summary>
        ///     Remove price extra product code (for Price Tab) to request quote update from QS server
        /// </summary>
        /// <param name="product">A product code to be removed</param>
        /// <param name="bChangeSettingNow">Flag; change the extra product code with the quotes request immediately</param>
        public void RemovePriceExtraProduct(string product, bool bChangeSettingNow)
        {
            // Only the first occurrence is removed. A code that is absent leaves the setting
            // unmarked.
            var index = m_priceExtraProductList.IndexOf(product);
            if (index != -1)
            {
                m_priceExtraProductList.RemoveAt(index);
                m_bQuoteTabSettingChanged = true;
                if (bChangeSettingNow)
                {
                    ChangeSetting(false);
                }
            }
        }

        /// <summary>
        ///     Change setting. Send a command to QS Server to update the product code list which the client application intrests
        /// </summary>
        /// <param name="forceChange">Force to  change the setting with the product code</param>
        public void ChangeSetting(bool forceChange)
        {
            // Nothing is sent while no quote type has been requested (-1). Collected product
            // changes stay pending until a valid type is set.
            if (m_quoteType == -1) return;

            // After StopStreamConnector has run, no setting change reaches the server again. No
            // method shown here clears this flag.
            if (m_bLogout) return;

            // Check if change is necessary
            if (!m_bQuoteTabSettingChanged)
            {
                return;
            }

            // The lists are merged in a fixed order: quote tab, price tab, advanced quote tab,
            // chart, place order, then Pip Calc. A code in several lists keeps only its first
            // position, so the order of these loops decides the order the server receives.
            var allProducts = "";
            var productList = new List<string>();

            // Add extra product for quote tab first
            for (var i = 0; i < m_quoteExtraProductList.Count; i++)
            {
                if (!productList.Contains(m_quoteExtraProductList[i]))
                {
                    productList.Add(m_quoteExtraProductList[i]);
                }
            }

            // Add product code for Price tab second
            for (var i = 0; i < m_priceExtraProductList.Count; i++)
            {
                if (!productList.Contains(m_priceExtraProductList[i]))
                {
                    productList.Add(m_priceExtraProductList[i]);
                }
            }
            
            // Add advanced extra product for quote tab third
            for (var i = 0; i < m_quoteAdvancedExtraProductList.Count; i++)
            {
                if (!productList.Contains(m_quoteAdvancedExtraProductList[i]))
                {
                    productList.Add(m_quoteAdvancedExtraProductList[i]);
                }
            }

            // Add extra product for chart
            for (var i = 0; i < m_chartProductList.Count; i++)
            {
                if (!productList.Contains(m_chartProductList[i]))
                {
                    productList.Add(m_chartProductList[i]);
                }
            }

            // Add Place Order product
            for (var i = 0; i < m_placeOrderProductList.Count; i++)
            {
                if (!productList.Contains(m_placeOrderProductList[i]))
                {
                    productList.Add(m_placeOrderProductList[i]);
                }
            }

            // Add product for Quote Pip Calc
            if (m_pipCalculaterProduct != null)
            {
                if (!productList.Contains(m_pipCalculaterProduct))
                {
                    productList.Add(m_pipCalculaterProduct);
                }
            }

            // The codes are joined with "+". For example, ["A1", "B2"] gives "A1+B2". An empty
            // merged list sends an empty string.
            if (productList.Count > 0)
            {
                for (var i = 0; i < productList.Count; i++)
                {
                    allProducts = allProducts + productList[i] + "+";
                }

                // Remove the last "+"
                if (allProducts.Length > 0)
                {
                    allProducts = allProducts.Substring(0, allProducts.Length - 1);
                }
            }

            // Only a forced change sends the list and remembers it in m_allExtraProducts. An
            // unforced call still builds the list and still clears the changed flag below, so the
            // pending change is not sent until a later forced call.
            if (forceChange)
            {
                m_allExtraProducts = allProducts;
                m_controlMgr.Log(EventLogLevel.Info,
                    "Change the setting to quoteType: " + m_quoteType + ", extraProducts: " + m_allExtraProducts);
                RestartStreamConnector(m_controlMgr.SessionID, m_nBranchCode, m_allExtraProducts, m_quoteType);
            }

            // The flag is cleared only after the list has been built. Any setter called after this
            // point marks the setting as changed again.
            m_bQuoteTabSettingChanged = false;
        }

        /// <summary>
        ///     Get a new dictionary of product code and quote update
        /// </summary>
        /// <returns>a new dictionary of product code and quote update</returns>
        public Dictionary<string, QuotePriceUpdate> GetFullQuotePriceUpdateMap()
        {
            var bTaken = false;
            Dictionary<string, QuotePriceUpdate> lockedMap = null;
            Dictionary<string, QuotePriceUpdate> newDictionary;
            try
            {
                // The map is locked as the connector's own instance, so the copy is taken while no
                // other code holding the same lock can change it. The reference is kept in
                // lockedMap so Exit releases exactly the object that was entered.
                System.Threading.Monitor.Enter(lockedMap = m_streamConnector.GetQuotePriceUpdateMap(), ref bTaken);
                // A new dictionary is returned so callers can enumerate it without holding the
                // lock and without seeing later updates.
                newDictionary = new Dictionary<string, QuotePriceUpdate>(m_streamConnector.GetQuotePriceUpdateMap());
            }
            finally
            {
                // Enter with the ref flag sets bTaken only once the lock is held, so an exception
                // before or during Enter never leads to an Exit on a lock this thread does not
                // own.
                if (bTaken) System.Threading.Monitor.Exit(lockedMap);
            }
            return newDictionary;
        }

        /// <summary>
        ///     Start the StreamConnector with the session ID is from the control manager
        /// </summary>
        /// <returns>
        ///     The stream connector for binary quote protocol
        /// </returns>
        public StreamConnector StartStreamConnector()
        {
            // -1 from the control manager means no branch code. In that case the last stored code
            // is reused.
            if (m_controlMgr.BranchCode != -1)
            {
                m_nBranchCode = m_controlMgr.BranchCode;
            }

            // Agents connect as "A" and everyone else as "C". The last argument, 500, matches the
            // value ResetSpeed sends back, while SpeedUp sends 300.
            m_streamConnector = new StreamConnector(this, m_qsHosts, m_qsFromPorts, m_qsToPorts, true,
                m_controlMgr.UserInfo.bAgent ? "A" : "C", m_controlMgr.SessionID, m_nBranchCode, 500);
            m_controlMgr.Log(EventLogLevel.Info, "Start binary quote message");
            // The auto-reconnect choice is pushed to each new connector, because the property
            // setter only reaches a connector that already exists.
            m_streamConnector.SetEnableAutoReconnect(m_isEnableAutoReconnect);
            m_streamConnector.SetBinary(true);
            m_streamConnector.Start();

            return m_streamConnector;
        }

        /// <summary>
        /// Restart StreamConnector to subscribe product code and quote type
        /// </summary>
        /// <param name="sSessionID">The session ID to login</param>
        /// <param name="nBranchCode">The branch code for target QS server</param>
        /// <param name="extraProducts">The list of product code to subscribe</param>
        /// <param name="quoteType">The quote type to change (0 = Best 5, 1 = Best 10)</param>
        /// <returns>The new instance of StreamConnector</returns>
        private StreamConnector RestartStreamConnector(string sSessionID, int nBranchCode, string extraProducts, int quoteType)
        {
            // With a running connector, the setting is changed on that connection instead of
            // opening a new one. The quote type is passed only when the quote tab is supported.
            if (m_streamConnector != null)
            {
                if (FEModule.FEModule.FEControlManager.IsSupportQuoteTab())
                {
                    m_streamConnector.ChangeSetting(nBranchCode, quoteType, extraProducts);
                }
                else
                {
                    m_streamConnector.ChangeSetting(nBranchCode, extraProducts);
                }
                return m_streamConnector;
            }

            // A branch code of -1 keeps the last known branch code, so a restart without one still
            // targets the previous server.
            if (nBranchCode != -1)
            {
                m_nBranchCode = nBranchCode;
            }

            StreamConnector streamConnector;
            if (FEModule.FEModule.FEControlManager.IsSupportQuoteTab())
            {
                streamConnector = new StreamConnector(this, m_qsHosts, m_qsFromPorts,
                    m_qsToPorts, true, "C", sSessionID, m_nBranchCode, 300, quoteType, extraProducts);
            }
            else
            {
                streamConnector = new StreamConnector(this, m_qsHosts, m_qsFromPorts,
                    m_qsToPorts, true, "C", sSessionID, m_nBranchCode, 300, extraProducts);
            }

            m_controlMgr.Log(EventLogLevel.Info, "Start binary quote message");
            streamConnector.SetBinary(true);
            streamConnector.Start();
            m_streamConnector = streamConnector;

            return streamConnector;
        }

        /// <summary>
        ///     Stop the StreamConnector
        /// </summary>
        public void StopStreamConnector()
        {
            if (m_streamConnector != null)
            {
                // The listener is detached before Close, so no further callbacks reach this
                // manager during shutdown.
                m_streamConnector.RemoveListener(this);
                m_streamConnector.Close();
            }

            // The flag is set even when no connector exists, which blocks all later ChangeSetting
            // sends.
            m_bLogout = true;
        }

        /// <summary>
        /// Speed up max
        /// </summary>
        public async Task SpeedUp()
        {
            if (m_streamConnector != null)
            {
                // The nulls leave the quote type and product list as they are, and only the rate
                // value, 300, is changed.
                await m_streamConnector.ChangeSetting(m_nBranchCode, null, null, 300);
            }
        }

        /// <summary>
        /// Reset speed
        /// </summary>
        public async Task ResetSpeed()
        {
            if (m_streamConnector != null)
            {
                // 500 is the rate value StartStreamConnector uses.
                await m_streamConnector.ChangeSetting(m_nBranchCode, null, null, 500);
            }
        }

        /// <summary>
        ///     Close the Quote Server Manager
        /// </summary>
        public void Close()
        {
            // The connector is stopped before the host and port arrays are cleared. The listeners
            // are kept.
            StopStreamConnector();
            m_qsHosts = null;
            m_qsFromPorts = null;
            m_qsToPorts = null;
            m_allExtraProducts = string.Empty;
            m_quoteExtraProductList.Clear();
            m_priceExtraProductList.Clear();
            m_quoteAdvancedExtraProductList.Clear();
            m_chartProductList.Clear();
            m_pipCalculaterProduct = null;
            m_placeOrderProductList.Clear();
        }
        #endregion

        #region Implementation of StreamListener

        /// <summary>
        ///     Notify the QuoteListener about connecting to QS server
        /// </summary>
        public async void OnStreamStartReply(bool status)
        {
            // A failed start is not passed on to listeners.
            if (status)
            {
                m_controlMgr.Log(EventLogLevel.Info, "OnStreamStartReply");
                // async void: an exception thrown here is not returned to the caller. Each notify
                // helper catches and logs listener exceptions itself.
                await m_listenerManager.NotifyAsync(NotifyOnQuoteServerConnected);
            }
        }

        /// <summary>
        ///     Handle the case when receive server's heart beat
        /// </summary>
        public void OnHeartBeat()
        {
        }

        /// <summary>
        ///     Update the Quote by the new quote received
        /// </summary>
        /// <param name="priceUpdateMap">a map of quote product code and quote information</param>
        /// <param name="priceUpdateList">a list of quote product code and quote information</param>
        public async void OnQuoteDataChange(Dictionary<string, QuotePriceUpdate> priceUpdateMap, List<object> priceUpdateList, List<QuotePriceUpdate> newQuoteList)
        {
            await
                    m_listenerManager.NotifyAsync(
                        q =>
                        {
                            // Each listener is wrapped separately, so one failing listener is
                            // logged and does not stop the others from receiving the update.
                            try
                            {
                                q.OnQuoteChange(priceUpdateMap, priceUpdateList, newQuoteList);
                            }
                            catch (System.Exception e)
                            {
                                m_controlMgr.Log(EventLogLevel.Error, "Error in QuoteListener#OnQuoteChange", e);
                            }
                        });
        }

        /// <summary>
        ///     Handle the case when connection between QS server and client is down
        /// </summary>
        public async void OnQuoteServerLost()
        {
            m_controlMgr.Log(EventLogLevel.Info, "OnQuoteServerLost");
            await m_listenerManager.NotifyAsync(NotifyOnQuoteServerLost);
        }

        /// <summary>
        ///     Notify the QuoteListener about resuming from QS server failure
        /// </summary>
        public async void OnQuoteServerResumeSuccess()
        {
            m_controlMgr.Log(EventLogLevel.Info, "OnQuoteServerResumeSuccess");
            await m_listenerManager.NotifyAsync(NotifyOnQuoteServerResumed);
        }

        /// <summary>
        ///     Handle the case of invalid format of protocol
        /// </summary>
        /// <param name="description">a message indicating the invalid format</param>
        public void OnInvalidChange(string description)
        {
        }

        #endregion

        #region QuoteListener methods. Notify quote update to UI listener

        /// <summary>
        ///     Notify the QuoteListener about connecting to QS server
        /// </summary>
        private void NotifyOnQuoteServerConnected(QuoteListener q)
        {
            // Listener exceptions are logged here rather than thrown, so one listener's fault does
            // not stop the others from being notified.
            try
            {
                q.OnQuoteServerConnected();
            }
            catch (System.Exception e)
            {
                m_controlMgr.Log(EventLogLevel.Error, "Error in QuoteListener#OnQuoteServerConnected", e);
            }
        }

        /// <summary>
        ///     Notify the QuoteListener about quote server failure
        /// </summary>
        private void NotifyOnQuoteServerLost(QuoteListener q)
        {
            try
            {
                q.OnQuoteServerLost();
            }
            catch (System.Exception e)
            {
                m_controlMgr.Log(EventLogLevel.Error, "Error in QuoteListener#OnQuoteServerLost", e);
            }
        }

        /// <summary>
        ///     Notify the QuoteListener about resuming from QS server failure
        /// </summary>
        private void NotifyOnQuoteServerResumed(QuoteListener q)
        {
            try
            {
                q.OnQuoteServerResumed();
            }
            catch (System.Exception e)
            {
                m_controlMgr.Log(EventLogLevel.Error, "Error in QuoteListener#OnQuoteServerResumed", e);
            }
        }

        #endregion
    }
}
