/*
 * Wraps a single RequestManager, built once in the constructor from the app-server, quote-server
 * and announcement endpoint arrays, and forwards every call to it. Callers get connection setup,
 * login and password changes, account and order queries, market, limit, settle and option orders,
 * client activation, quote and client-update listeners, and reconnect flags. Some wrappers add to
 * a plain pass-through: they fix flag or enum arguments, unwrap nullable values, or turn option
 * types into a general option-order call. A few read the ControlManager's session and user info,
 * so that info must be set before those calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using velveVan.Conn;
using velveVan.Trade.Listener;

namespace velveVan
{
    public class TradeManager
    {
        /// <summary>
        /// The one collaborator behind every member. It is assigned only in the constructor, so
        /// every wrapper works on the same connection and session state.
        /// </summary>
        private RequestManager m_reqMgr;

        /// <summary>
        /// The endpoint arrays are handed to RequestManager unchanged. Any checks on their lengths
        /// or on how the from/to ports line up are left to that class.
        /// </summary>
        public TradeManager(
            string[] sAppIPs,
            int[] nAppFromPorts,
            int[] nAppToPorts,
            bool[] isEnableSsls,
            string[] sQuoteIPs,
            int[] nQuoteFromPorts,
            int[] nQuoteToPorts,
            string[] sAnnounceHosts )
        {
            m_reqMgr = new RequestManager(sAppIPs, nAppFromPorts, nAppToPorts, isEnableSsls, sQuoteIPs, nQuoteFromPorts, nQuoteToPorts, sAnnounceHosts);
        }

        /// <summary>
        /// Returns the request manager's task without awaiting it, so connection failures surface
        /// only when the caller awaits it.
        /// </summary>
        public Task ConnectToAppServer()
        {
            return m_reqMgr.ConnectToAppServer();
        }

		/// <summary>
		/// Starts the same quote listener as StartQuoteUpdateListener further down. Both names
		/// reach one RequestManager method.
		/// </summary>
		public void StartQuote()
		{ 
			m_reqMgr.StartQuoteUpdateListener();
		}

        /// <summary>
        /// Changes the logged-in user's own password. ChangeServicePassword below goes to the agent
        /// password call instead.
        /// </summary>
        public Task<Trade.FXResponse> ChangePassword(string sCurrentPassword, string sNewPassword)
        {
            return m_reqMgr.SetUserPassword(sCurrentPassword, sNewPassword);
        }

		public Task<Trade.FXResponse> ChangeServicePassword(string sCurrentPassword, string sNewPassword)
		{
			return m_reqMgr.SetAgentPassword(sCurrentPassword, sNewPassword);
		}

        public Task<Trade.FXResponse> LogoutUser()
        {
            return m_reqMgr.Logout();
        }

        /// <summary>
        /// Awaits the override-status task and returns its integer. Because the method is async,
        /// any exception from GetLoginOverrideStatus comes back through the returned task and is
        /// not thrown at the call site.
        /// </summary>
        public async Task<int> GetUserSessionOverrideCheckByAgent(string sClientCodes)
        {
            Task<int> taskInteger;
            taskInteger = m_reqMgr.GetLoginOverrideStatus(sClientCodes);

            return await taskInteger;

        }

        /// <summary>
        /// Gives the balance for one date. GetPeriodAccountBalance below asks for a from/to range
        /// through a separate request.
        /// </summary>
        public Task<Trade.FXResponse> GetAccountBalance(string sClientCode, DateTime date)
        {
            return m_reqMgr.GetAccountBalance(sClientCode, date);
        }
        
        public Task<Trade.FXResponse> GetPeriodAccountBalance(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            return m_reqMgr.GetAccountBalanceByPeriod(sClientCode, sDateFrom, sDateTo);
        }

        /// <summary>
        /// Gives open positions for one client and one date. The overload further down also takes a
        /// branch code, for callers who must target a specific branch.
        /// </summary>
        public Task<Trade.FXResponse> GetOpenPositionRecord(string sClientCode, DateTime date)
        {
            return m_reqMgr.GetAccountOutstanding(sClientCode, date);
        }

        public Task<Trade.FXResponse> GetPeriodOpenPositionRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            return m_reqMgr.RequestOutstandingOrderByPeriod(sClientCode, sDateFrom, sDateTo);
        }

        public Task<Trade.FXResponse> GetOpenPositionRecord(string sClientCode, int nBranchCode, DateTime date)
        {
            return m_reqMgr.GetAccountOutstanding(sClientCode, nBranchCode, date);
        }

        /// <summary>
        /// The consolidate variants ask for positions grouped as consolidated orders, while the
        /// plain variants ask for individual open positions.
        /// </summary>
        public Task<Trade.FXResponse> GetConsolidateOpenPositionRecord(string sClientCode, DateTime date)
        {
            return m_reqMgr.GetAccountConsolidateOutstanding(sClientCode, date);
        }

        public Task<Trade.FXResponse> GetConsolidatePeriodOpenPositionRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            return m_reqMgr.RequestConsolidateOutstandingOrderByPeriod(sClientCode, sDateFrom, sDateTo);
        }

        /// <summary>
        /// The single-date liquidation record is served by the statement period settle request,
        /// which takes just that one date.
        /// </summary>
        public Task<Trade.FXResponse> GetLiquidationRecord(string sClientCode, DateTime date)
        {
            return m_reqMgr.RequestStatementPeriodSettleOrder(sClientCode, date);
        }

        public Task<Trade.FXResponse> GetPeriodLiquidationRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            return m_reqMgr.GetPeriodLiquidationRecord(sClientCode, sDateFrom, sDateTo);
        }

        /// <summary>
        /// The single-date consolidated liquidation is served by the consolidated historical
        /// request, which takes just that one date.
        /// </summary>
        public Task<Trade.FXResponse> GetConsolidateLiquidationRecord(string sClientCode, DateTime date)
        {
            return m_reqMgr.RequestConsolidateHistoricalOrderByPeriod(sClientCode, date);
        }

        public Task<Trade.FXResponse> GetConsolidatePeriodLiquidationRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            return m_reqMgr.GetConsolidatePeriodLiquidationRecord(sClientCode, sDateFrom, sDateTo);
        }

		/// <summary>
		/// Converts nSide and nPriceType to their integer Type codes before forwarding.
		/// blockUntilOrderUpdate defaults to false, so the returned task does not wait for an order
		/// update unless the caller asks for it.
		/// </summary>
		public Task<Trade.FXResponse> OpenMarketOrder(string sProductName, decimal nSize, Trade.OrderSide nSide, string sClientCode, string sRefID, int nBatchID, decimal? numPrice, decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated, decimal? numUpperBarrier, decimal? numLowerBarrier, int nPriceDev, Trade.PriceType nPriceType, int nLimitSettleType, bool blockUntilOrderUpdate = false, int nSourceOrderType = Trade.SourceType.LANVIBEX, string sRemark = null)
		{
				return m_reqMgr.OpenMarketOrder(sProductName, nSize, nSide.Type, sClientCode, sRefID, nBatchID, numPrice, numLimitPrice, numStopPrice, dtActivated, numUpperBarrier, numLowerBarrier, nPriceDev, nPriceType.Type, nLimitSettleType, blockUntilOrderUpdate, nSourceOrderType, sRemark);
		}

        /// <summary>
        /// Settles part or all of one open order by size. The overload below takes a consolidated
        /// order and can also cancel or reduce the limit/stop orders attached to it.
        /// </summary>
        public Task<Trade.FXResponse> CloseMarketOrder(belriNo.FXOrderOpen openOrder, decimal nSize, decimal? numPrice, string sRefID, int nPriceDev, Trade.PriceType nPriceType, bool blockUntilOrderUpdate = false, int nSourceOrderType = Trade.SourceType.LANVIBEX, string sRemark = null)
        {
            return m_reqMgr.SettleMarketOrder(openOrder, nSize, numPrice, sRefID, nPriceDev, nPriceType.Type, blockUntilOrderUpdate, nSourceOrderType, sRemark);
        }

        /// <summary>
        /// The limit/stop IDs and reduce-to sizes are passed as strings, which RequestManager
        /// parses. bLimitStopCancel may be null, and the request manager decides what that means.
        /// </summary>
        public Task<Trade.FXResponse> CloseMarketOrder(belriNo.FXOrderConsolidate consolidateOrder, decimal nSize, decimal? numPrice, bool? bLimitStopCancel, string sLimitStopIDs, string sReduceToSizes, string sRefID, int nPriceDev, Trade.PriceType nPriceType, bool blockUntilOrderUpdate = false, int nSourceOrderType = Trade.SourceType.LANVIBEX, string sRemark = null)
        {
            return m_reqMgr.SettleConsolidateOrder(consolidateOrder, nSize, numPrice, bLimitStopCancel, sLimitStopIDs, sReduceToSizes, sRefID, nPriceDev, nPriceType.Type, blockUntilOrderUpdate, nSourceOrderType, sRemark);
        }

        /// <summary>
        /// Settles several orders together. IDs, sizes and cancel flags arrive as strings, and the
        /// result holds one response per settled part. The final flag passed on is always false.
        /// </summary>
        public Task<List<Trade.FXResponse>> CombineSettleMarketOrder(string nIDs, string sClientCode, int nMarketCode, int nSide, string sSettleSizes, decimal? numSettlePrice, string sLimitStopCancels, string sReduceIDs, string sLimitStopIDs, string sReduceToSizes, int nMaxDevRange, int nPriceType)
        {
            return m_reqMgr.SettleMarketOrder(nIDs, sClientCode, nMarketCode, nSide, sSettleSizes, numSettlePrice, sLimitStopCancels, sReduceIDs, sLimitStopIDs, sReduceToSizes, nMaxDevRange, nPriceType, false);
        }

        /// <summary>
        /// Builds the same combined-settle command without sending it. That lets callers put it in
        /// a dictionary for CombineSettleDictRequest or SendDictionaryRequest. The final flag
        /// passed on is always false.
        /// </summary>
        public belriNo.CommandBuilder CreateCombineSettleMarketOrderCommand(string nIDs, string sClientCode, int nMarketCode, int nSide, string sSettleSizes, decimal? numSettlePrice, string sLimitStopCancels, string sReduceIDs, string sLimitStopIDs, string sReduceToSizes, int nBatchID, int nMaxDevRange, int nPriceType)
        {
            return m_reqMgr.CreateCombineSettleMarketOrderCommand(nIDs, sClientCode, nMarketCode, nSide, sSettleSizes, numSettlePrice, sLimitStopCancels, sReduceIDs, sLimitStopIDs, sReduceToSizes, nBatchID, nMaxDevRange, nPriceType, false);
        }

        /// <summary>
        /// Forwards to LimitOrderSettingAsync with blocking off, the default source type and a null
        /// trailing argument. Callers cannot change those three here.
        /// </summary>
        public Task<List<Trade.FXResponse>> HedgeSettleOrder(string sClientCode, int nMarketCode, decimal? numSettleBidPrice,
                                decimal? numSettleAskPrice, string nIDs, string sSettleSizes, string sLimitStopCancels,
                                string sAllLimitStopIDs, string sAllReduceToSizes)
        {
            return m_reqMgr.LimitOrderSettingAsync(sClientCode, nMarketCode, numSettleBidPrice, numSettleAskPrice, nIDs, sSettleSizes, sLimitStopCancels, sAllLimitStopIDs, sAllReduceToSizes, false, Trade.SourceType.LANVIBEX, null);
        }

        public Task<Trade.FXResponse> GetTradingHistoryRecord(DateTime dtDateFrom, DateTime dtDateTo)
        {
            return m_reqMgr.GetHistoricalTradingLog(dtDateFrom, dtDateTo);
        }

        /// <summary>
        /// Fetches one trading-log entry by its numeric ID, scoped to a client and branch.
        /// </summary>
        public Task<Trade.FXResponse> GetTradingHistoryRecordByNID(string sClientCode, int nBranchCode, long nID)
        {
            return m_reqMgr.GetHistoricalTradingLogQ(sClientCode, nBranchCode, nID);
        }

		public Task<Trade.FXResponse> GetLimitOpenRecord()
		{
			return m_reqMgr.QueryLimitOrderInformationAsync();
		}

		/// <summary>
		/// Each limit query here maps to a RequestManager method with a different name. Match on
		/// the call target, not on the wrapper's name.
		/// </summary>
		public Task<Trade.FXResponse> GetLimitSettleRecord()
		{
			return m_reqMgr.GetPriceLimitSettle();
		}

		public Task<Trade.FXResponse> GetLimitOpenLog(DateTime dtDateFrom, DateTime dtDateTo)
		{
			return m_reqMgr.GetLimitOpenLog(dtDateFrom, dtDateTo);
		}

		public Task<Trade.FXResponse> GetLimitSettleLog(DateTime dtDateFrom, DateTime dtDateTo)
		{
			return m_reqMgr.GetLimitOrderSettleHistory(dtDateFrom, dtDateTo);
		}

        /// <summary>
        /// The one-argument overload asks for the product list for the current user. The
        /// two-argument overload names a client code.
        /// </summary>
        public Task<Trade.FXResponse> GetForexProductList(DateTime dtDateAdded)
		{
			return m_reqMgr.GetForexProductList(dtDateAdded);
		}

        public Task<Trade.FXResponse> GetForexProductList(DateTime dtDateAdded, string sClientCode)
        {
            return m_reqMgr.GetForexProductList(dtDateAdded, sClientCode);
        }

        public Task<Trade.FXResponse> GetConsolidateOrderList()
        {
            return m_reqMgr.RetrieveConsolidateOrder();
        }

        public Task<Trade.FXResponse> GetConsolidateHistoricalOrderList(DateTime dtDateFrom, DateTime dtDateTo)
        {
            return m_reqMgr.RetrieveConsolidateHistorical(dtDateFrom, dtDateTo);
        }

        /// <summary>
        /// nSize and nOrderType are nullable here, but .Value throws InvalidOperationException when
        /// either is null. Both must have a value. nSide is reduced to its Type code.
        /// </summary>
        public Task<Trade.FXResponse> SetLimitOpen(
				string sClientCode, 
				string sProductName, Trade.OrderSide nSide, 
				decimal? nSize,  int? nOrderType,
				decimal? numLimitPrice, decimal? numStopPrice, 
				decimal? numStopLoss, decimal? numTakeProfit, 
				DateTime? dtActivated, 
				decimal? numUpperBarrier, decimal? numLowerBarrier, 
				string sReference = null, 
				bool blockUntilOrderUpdate = false
                , int nSourceOrderType = Trade.SourceType.LANVIBEX
                ,string sRemark = null)
		{
            	return m_reqMgr.OpenLimitWithSLTP(
				sClientCode, 
				sProductName, nSide.Type, 
				nSize.Value,  nOrderType.Value,
				numLimitPrice, numStopPrice, 
				numStopLoss, numTakeProfit, 
				dtActivated, 
				numUpperBarrier, numLowerBarrier, 
				sReference, 
				blockUntilOrderUpdate, nSourceOrderType, sRemark);
		}

        /// <summary>
        /// Amends a plain limit-open order. This overload has no blocking flag, and
        /// nSourceOrderType defaults to -1 rather than the default source type used by the opening
        /// methods.
        /// </summary>
        public Task<Trade.FXResponse> AmendLimitOpen(
                belriNo.FXLimitOrderOpen order,
                decimal? nSize, int? nOrderType,
                decimal? numLimitPrice, decimal? numStopPrice,
                decimal? numStopLoss, decimal? numTakeProfit,
                DateTime? dtActivated,
                decimal? numUpperBarrier, decimal? numLowerBarrier,
                string sReference = null, int nSourceOrderType = -1, string sRemark = null)
        {
            return m_reqMgr.AmendLimitOpen(order, nSize.Value, nOrderType.Value, numLimitPrice, numStopPrice, numStopLoss, numTakeProfit, dtActivated, numUpperBarrier, numLowerBarrier, sReference, nSourceOrderType, sRemark);                      
        }

        /// <summary>
        /// Amends a limit attached to a consolidated order and, unlike the overload above, lets the
        /// caller block until the order update arrives. nSize and nOrderType must be non-null for
        /// the same .Value reason.
        /// </summary>
        public Task<Trade.FXResponse> AmendLimitOpen(
                belriNo.FXOrderConsolidate order,
                decimal? nSize, int? nOrderType,
                decimal? numLimitPrice, decimal? numStopPrice,
                decimal? numStopLoss, decimal? numTakeProfit,
                DateTime? dtActivated,
                decimal? numUpperBarrier, decimal? numLowerBarrier,
                bool blockUntilOrderUpdate = false, string sReference = null, int nSourceOrderType = -1, string sRemark = null)
        {
            return m_reqMgr.AmendLimitOpen(order, nSize.Value, nOrderType.Value, numLimitPrice, numStopPrice, numStopLoss, numTakeProfit, dtActivated, numUpperBarrier, numLowerBarrier, blockUntilOrderUpdate, sReference, nSourceOrderType, sRemark);
        }

        /// <summary>
        /// A plain limit order is always cancelled without blocking. Use the consolidated overload
        /// below when the caller needs to wait.
        /// </summary>
        public Task<Trade.FXResponse> CancelLimitOpen(belriNo.FXLimitOrderOpen order)
        {
            return m_reqMgr.CancelLimitOpen(order, false);
        }

        public Task<Trade.FXResponse> CancelLimitOpen(belriNo.FXOrderConsolidate consolidate, bool blockUntilOrderUpdate = false)
        {
            return m_reqMgr.CancelLimit(consolidate, blockUntilOrderUpdate);
        }

        /// <summary>
        /// nOrderType must be non-null because .Value is read. Activation time and barriers default
        /// to null, so a caller can set just a limit or stop price.
        /// </summary>
        public Task<Trade.FXResponse> SetLimitSettle(belriNo.FXOrderOpen order, decimal nSize, int? nOrderType, 
                                                decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated = null, 
                                                decimal? nUpperBarrier = null, decimal? nLowerBarrier = null, 
                                                bool blockUntilOrdersUpdate = false,
                                                string sReference = null, int nSourceOrderType = Trade.SourceType.LANVIBEX, string sRemark = null)
        {
            return m_reqMgr.SetLimitSettle(order, nSize, nOrderType.Value, numLimitPrice, numStopPrice, dtActivated, nUpperBarrier, nLowerBarrier, blockUntilOrdersUpdate, 
                                            sReference, nSourceOrderType, sRemark);
        }

        /// <summary>
        /// Same as the overload above but for a consolidated order. Both reach one
        /// RequestManager.SetLimitSettle name, and C# overload resolution picks the target from the
        /// order's type.
        /// </summary>
        public Task<Trade.FXResponse> SetLimitSettle(belriNo.FXOrderConsolidate order, decimal nSize, int? nOrderType, 
                                                decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated = null, 
                                                decimal? nUpperBarrier = null, decimal? nLowerBarrier = null, 
                                                bool blockUntilOrderUpdate = false,
                                                string sReference = null, int nSourceOrderType = Trade.SourceType.LANVIBEX, string sRemark = null)
        {
            return m_reqMgr.SetLimitSettle(order, nSize, nOrderType.Value, numLimitPrice, numStopPrice, dtActivated, nUpperBarrier, nLowerBarrier, blockUntilOrderUpdate, 
                                            sReference, nSourceOrderType, sRemark);
        }

        /// <summary>
        /// Cancels a single limit-settle order through CancelLimitStop, always without blocking.
        /// </summary>
        public Task<Trade.FXResponse> CancelLimitSettle(belriNo.FXLimitOrderSettle order)
        {
            return m_reqMgr.CancelLimitStop(order, false);
        }

        public Task<Trade.FXResponse> CancelLimitSettle(belriNo.FXOrderConsolidate order, bool blockUntilOrderUpdate = false)
        {
            return m_reqMgr.CancelLimitSettle(order, blockUntilOrderUpdate);
        }

        /// <summary>
        /// Parameter names here differ only in spelling from the overload below. Named arguments
        /// written against one overload will not match the other.
        /// </summary>
        public Task<Trade.FXResponse> AmendLimitSettle(belriNo.FXLimitOrderSettle order, decimal nSize, int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, bool blockUntilOrdersUpdat = false,
                                                       string sReferenc = null, int nSourceOrderTyp = Trade.SourceType.LANVIBEX, string sRemark = null)
        {
            return m_reqMgr.AmendLimitSettle(order, nSize, nOrderType, numLimitPrice, numStopPrice, blockUntilOrdersUpdat, sReferenc, nSourceOrderTyp, sRemark);
        }

        public Task<Trade.FXResponse> AmendLimitSettle(belriNo.FXOrderConsolidate order, decimal nSize, int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, bool blockUntilOrderUpdate = false,
                                                       string sReference = null, int nSourceOrderType = Trade.SourceType.LANVIBEX, string sRemark = null)
        {
            return m_reqMgr.AmendLimitSettle(order, nSize, nOrderType, numLimitPrice, numStopPrice, blockUntilOrderUpdate, sReference, nSourceOrderType, sRemark);
        }

        /// <summary>
        /// Activation is a client login through LoginClientR with the final flag always false.
        /// GetActivateClientCommand returns the unsent command for batching through
        /// ActivateDeactivateDictRequest.
        /// </summary>
        public Task<Trade.FXResponse> ActivateClient(string sClientCode, string sPassword)
        {
            return m_reqMgr.LoginClientR(sClientCode, sPassword, false);
        }
        public belriNo.CommandBuilder GetActivateClientCommand(string sClientCode, string sPassword)
        {
            return m_reqMgr.GetActivateClientCommand(sClientCode, sPassword);
        }

        /// <summary>
        /// Lists all clients, including effective margin figures, in one call.
        /// </summary>
        public Task<Trade.FXResponse> GetAllClientInfoList()
        {
            return m_reqMgr.GetClientListWithEffMargin();
        }

        /// <summary>
        /// Deactivation logs the client out. GetDeactivateClientCommand below builds the same
        /// request as a command for dictionary batching.
        /// </summary>
        public Task<Trade.FXResponse> DeactivateClient(string sClientCode)
        {
            return m_reqMgr.ClientLogout(sClientCode);
        }
        public belriNo.CommandBuilder GetDeactivateClientCommand(string sClientCode)
        {
            return m_reqMgr.GetDeactivateClientCommand(sClientCode);
        }

        /// <summary>
        /// Exposes whatever the request manager's LatestQuoteMap property returns, keyed by string,
        /// so readers see its quote updates.
        /// </summary>
        public Dictionary<string, QuoteClient.QuotePriceUpdate> LatestQuoteMap { get { return m_reqMgr.LatestQuoteMap; } }

		/// <summary>
		/// Passes through the request manager's list of activated client codes without filtering.
		/// </summary>
		public List<string> ActivatedClientList 
		{ 
			get 
			{
				return m_reqMgr.ActivatedClientList;
			}	
		}

		/// <summary>
		/// Re-authenticates the current user through ReAuthUser. The returned task carries no
		/// result value.
		/// </summary>
		public Task AuthUser()
		{
			return m_reqMgr.ReAuthUser();
		}

        /// <summary>
        /// Listener start and registration are separate steps. AddClientUpdateListener only
        /// registers a callback, while this starts the update stream that feeds callbacks.
        /// </summary>
        public void StartClientUpdateListener()
        {
            m_reqMgr.StartClientUpdateListener();
        }

        public void StartQuoteUpdateListener()
        {
            m_reqMgr.StartQuoteUpdateListener();
        }

        /// <summary>
        /// Registers a listener for quote updates. Remove it with the matching Remove method so it
        /// stops receiving updates.
        /// </summary>
        public void AddQuoteListener(QuoteListener listener)
        {
            m_reqMgr.AddQuoteListener(listener);
        }

        public void RemoveQuoteListener(QuoteListener listener)
        {
            m_reqMgr.RemoveQuoteListener(listener);
        }

        public void AddClientUpdateListener(ClientUpdateListener listener)
        {
            m_reqMgr.AddClientUpdateListener(listener);
        }

        public void RemoveClientUpdateListener(ClientUpdateListener listener)
        {
            m_reqMgr.RemoveClientUpdateListener(listener);
        }

		/// <summary>
		/// Auto-reconnect flag for the app-server connection. The getter and setter act on the
		/// request manager directly, and this class stores no copy.
		/// </summary>
		public bool IsASAutoReconnect { get { return m_reqMgr.IsASAutoReconnect; } set { m_reqMgr.IsASAutoReconnect = value; }}

		/// <summary>
		/// Same pass-through as above, but for the quote-server connection.
		/// </summary>
		public bool IsQSAutoReconnect { get { return m_reqMgr.IsQSAutoReconnect; } set { m_reqMgr.IsQSAutoReconnect = value;}}

		/// <summary>
		/// Current app-server connection state, read live from the request manager on every access.
		/// </summary>
		public ASConnectionState ASConnectionState { get { return m_reqMgr.ASConnectionState; } }

		public void AddASConnectionStateListener(ASConnectionStateListener listener)
		{
			m_reqMgr.AddASConnectionStateListener (listener);
		}

		public void RemoveASConnectionStateListener(ASConnectionStateListener listener)
		{
			m_reqMgr.RemoveASConnectionStateListener (listener);
		}

		/// <summary>
		/// App lifecycle hooks. Call OnAppSuspended when the app goes to the background, then
		/// OnAppResumed with whether the suspension was long, so the request manager can choose how
		/// to restore connections.
		/// </summary>
		public void OnAppSuspended()
		{
			m_reqMgr.OnAppSuspended ();
		}

		public void OnAppResumed(bool isSuspendedForLongTime)
		{
			m_reqMgr.OnAppResumed (isSuspendedForLongTime);
		}

		/// <summary>
		/// The ControlManager holds the session ID and user info that AnnouncementHost and
		/// GetInternalTransferLink read.
		/// </summary>
		public ControlManager ControlManager { get { return m_reqMgr.ControlManager; } }

		/// <summary>
		/// bOverride and sFrontEnd go straight through. Their effect on an existing session is
		/// decided inside the request manager.
		/// </summary>
		public Task<Trade.FXResponse> LoginUserByFrontEnd(string sLoginID, string sPassword, bool bOverride, string sFrontEnd)
		{
			return m_reqMgr.LoginUserByFrontEnd(sLoginID, sPassword, bOverride, sFrontEnd);
		}

		/// <summary>
		/// Logs in by switching to the account server for the given account type.
		/// </summary>
		public Task<velveVan.Trade.FXResponse> LoginUserByAutoSwitch(string sAccountType)
		{
			return m_reqMgr.SwitchAccountServer(sAccountType);
		}

        /// <summary>
        /// Checks a one-time password for a login ID against the given secret.
        /// </summary>
        public Task<Trade.FXResponse> VerifyUserOTP(string sLoginID,
                                                    string sOTPSecret, string sOTP)
        {
            return m_reqMgr.VerifyUserOTP(sLoginID, sOTPSecret, sOTP);
        }

        /// <summary>
        /// Sends an option order with the final flag always false. nSide and the expiry type are
        /// raw integers, not enum wrappers.
        /// </summary>
        public Task<Trade.FXResponse> OpenOptionOrder(bool bAgent, string sClientCode, int nOptionID, 
                                    int nSide, decimal nOrderSize, decimal? numOrderPrice, int nOptionExpiryType,
                                    decimal? numStrikeLevel, decimal? numPayoutRate,
									string sCutDate)
        {
			return m_reqMgr.OpenOptionOrder(bAgent, sClientCode, nOptionID, 
                                            nSide, nOrderSize, numOrderPrice, 
                                            nOptionExpiryType, numStrikeLevel, 
                                            numPayoutRate, sCutDate, false);
        }

        /// <summary>
        /// Uses the logged-in user's bAgent flag from ControlManager.UserInfo, so user info must be
        /// loaded first or the call throws NullReferenceException.
        /// </summary>
        public Task<teldaRex.Rec.NResultSet> GetInternalTransferLink(string sClientCode, int nBranchCode)
        {
            return m_reqMgr.CheckInternalTransfer(m_reqMgr.ControlManager.UserInfo.bAgent, sClientCode, nBranchCode);
        }

        /// <summary>
        /// Returns false at once for agent users, without a request. For others, the result is true
        /// only when the link result set has at least one row: Size 0 gives false, Size 2 gives
        /// true. Any exception is logged and swallowed, leaving false. The check and the query go
        /// through the static FEModule references, not through this instance.
        /// </summary>
        public async Task<bool> CheckInternalTransfer(string sClientCode, int nBranchCode)
        {
            bool bHasLinkedAccount = false;

            if (velveVan.FEModule.FEModule.FEControlManager.UserInfo.bAgent)
            {
                return bHasLinkedAccount;
            }

            try
            {
                teldaRex.Rec.NResultSet resultSet = await velveVan.FEModule.FEModule.TradeManager.GetInternalTransferLink(sClientCode, nBranchCode);
                bHasLinkedAccount = (resultSet.Size > 0) ? true : false;
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(jaldaNia.EventLogLevel.Error, "FXConnectionException in checkInternalLink", e);
            }

            return bHasLinkedAccount;
        }


        /// <summary>
        /// Withdraw and Transfer return an integer result code, not an FXResponse. Both always pass
        /// false as the final flag.
        /// </summary>
        public Task<int> Withdraw(bool bAgent, string sClientCode, int nBranchCode, decimal amount, string refernece)
        {
            return m_reqMgr.Withdraw(bAgent, sClientCode, nBranchCode, amount, refernece, false);
        }

        public Task<int> Transfer(bool bAgent, string sClientCode, int nBranchCode, string sLinkedAccountType, decimal numWithdraw)
        {
            return m_reqMgr.Transfer(bAgent, sClientCode, nBranchCode, sLinkedAccountType, numWithdraw, false);
        }

		/// <summary>
		/// Builds the announcement page address by plain concatenation. It puts the announcement
		/// page path on AnnouncementHost[0], then adds session ID, platform, login ID, a fixed
		/// theme and the last seen announcement ID as query parameters. The first host must end
		/// with a path separator, and the session and login values must already be set.
		/// </summary>
		public string AnnouncementHost(string platform, string sLastAnnounceID)
		{
			return m_reqMgr.AnnouncementHost[0] 
				+ "announcement/announcement.asp?SessionID=" + m_reqMgr.ControlManager.SessionID
                + "&Platform=" + platform
				+ "&LoginID=" + m_reqMgr.ControlManager.UserInfo.sLoginID
				+ "&sTheme=Lanvibex"
				+ "&sLastID=" + sLastAnnounceID;
		}

        /// <summary>
        /// Returns only the announcement folder under the first host, with no query string. The
        /// array must have at least one element or indexing throws.
        /// </summary>
        public string BaseAnnouncementHost()
        {
            return m_reqMgr.AnnouncementHost[0] + "announcement/";
        }

        public Task<teldaRex.Rec.NResultSet> GetOptionDNTPlanList(int nMarketCode)
        {
            return m_reqMgr.GetOptionDNTPlanList(nMarketCode);
        }

        public Task<teldaRex.Rec.NResultSet> GetOptionDNTPlanReturnRateList(int nPlanID)
        {
            return m_reqMgr.GetOptionDNTPlanReturnRateList(nPlanID);
        }

        /// <summary>
        /// General option entry point. The Open*Order helpers below call the request manager's
        /// OpenGenOptionOrder directly with preset values.
        /// </summary>
        public Task<Trade.FXResponse> OpenGenOptionOrder(
                        long? nID, int? nBranchCode, string sClientCode, bool bAgent,
                        int? nMarketCode, int? nOptionType, int? nStrategy,
                        int? nSide, int? nScenGroupID, int? nDeliveryType, decimal? nOrderSize,
                        DateTime? dtExDate, int? nCutTime, DateTime? dtSpot,
                        decimal? numStrike, decimal? numTrigger, decimal? numHiTrigger, decimal? numLoTrigger,
                        decimal? numOptPremium, decimal? numSpotReference, decimal? numSettlementAmount,
                        decimal? numOutVolity, decimal? numOutDelta, decimal? numOutGamma,
                        decimal? numOutVega, decimal? numOutPhi, decimal? numOutRho, string sOutParams,
                        string sRemark, int? nBatchID, int? nMaxDevRange, bool bMarginCheck,
                        int? nPlanID, decimal? numPayoutRate, int? nSourceType,
                        int? nUBSeq, int? nLBSeq, decimal? numSpreadReference,
                        decimal? numOptPremiumRaw, decimal? numOptPrice,
                        decimal? numMarkupPct1, decimal? numMarkupPct2)
        {
            return m_reqMgr.OpenGenOptionOrder(
                nID, nBranchCode, sClientCode, bAgent,
                nMarketCode, nOptionType, nStrategy,
                nSide, nScenGroupID, nDeliveryType, nOrderSize,
                dtExDate, nCutTime, dtSpot,
                numStrike, numTrigger, numHiTrigger, numLoTrigger,
                numOptPremium, numSpotReference, numSettlementAmount,
                numOutVolity, numOutDelta, numOutGamma,
                numOutVega, numOutPhi, numOutRho, sOutParams,
                sRemark, nBatchID, nMaxDevRange,
                nPlanID, numPayoutRate,
                nUBSeq, nLBSeq, numSpreadReference,
                numOptPremiumRaw: numOptPremiumRaw, numOptPrice: numOptPrice,
                numMarkupPct1: numMarkupPct1,
                numMarkupPct2: numMarkupPct2
                );
        }

        /// <summary>
        /// Fixes the option type to DNT, the strategy to packaged, the side to BUY, the scenario
        /// group to High and delivery to cash. The caller supplies only the barriers, spot
        /// reference, plan and expiry. Expiry and cut time take the ex-date and cut-time slots, and
        /// the spot slot, strike, Greeks and batch ID are null.
        /// </summary>
        public Task<Trade.FXResponse> OpenDNTOrder(
        long? nID, int? nBranchCode, string sClientCode, bool bAgent,
        int? nMarketCode, decimal? nOrderSize,
        decimal? numHiTrigger, decimal? numLoTrigger, decimal? numSpotReference, 
        string sRemark, int? nMaxDevRange,
        int? nPlanID, decimal? numPayoutRate,
		int? nUBSeq, int? nLBSeq, decimal? numSpreadReference,
		DateTime? dtOptionExpiry, int? nCutTime
        )
        {
            // Output parameters are sent as an empty string here, where OpenVanillaOrder and
            // OpenBinaryOrder send null. Any code reading them must accept both.
            return m_reqMgr.OpenGenOptionOrder(
                nID, nBranchCode, sClientCode, bAgent,
                nMarketCode, (int?)Trade.OptionType.DNT, (int?)Trade.OptionStrategy.Packaged,
                (int?)Trade.OrderSide.BUY.Type, (int?)Trade.ScenGroup.High, (int?)Trade.OptionDeliveryType.CASH, nOrderSize,
                dtOptionExpiry, nCutTime, null,
                null, null, numHiTrigger, numLoTrigger,
                null, numSpotReference, null,
                null, null, null,
                null, null, null, "",
                sRemark, null, nMaxDevRange,
                nPlanID, numPayoutRate,
                nUBSeq, nLBSeq, numSpreadReference
                );
        }

        /// <summary>
        /// Despite its name, this calls GetOptionPlan with the plan, strategy, market, option type
        /// and branch filters.
        /// </summary>
        public Task<teldaRex.Rec.NResultSet> GetOptionPlanReturnByTimeSpan(
                        int? nPlanID, int? nStrategy,
                int nMarketCode, int nOptionType, int nBranchCode)
        {
            return m_reqMgr.GetOptionPlan(nPlanID, nStrategy, nMarketCode, nOptionType, nBranchCode);
        }

        /// <summary>
        /// Uses a fixed literal option type, side BUY, High scenario and cash delivery, with no
        /// order ID. nHourMinute fills the cut-time slot. The spot reference fills both the strike
        /// position and the named spot reference argument. The non-nullable premium is widened to
        /// decimal?, and the max deviation range is fixed at 0.
        /// </summary>
        public Task<Trade.FXResponse> OpenBinOrder(
        int? nBranchCode, string sClientCode, bool bAgent,
        int? nMarketCode, int? nStrategy, decimal? nOrderSize,
        int? nHourMinute,
        decimal? numSpotReference, int? nPlanID, decimal? numReturnRate,
        decimal? numSpreadReference, int? nCutTimeSecond,
        int? nTimeSpanSecond, decimal numOptionPremium, DateTime? dtExDate)
        {
            return m_reqMgr.OpenGenOptionOrder(
                null, nBranchCode, sClientCode, bAgent,
                nMarketCode, 12, nStrategy,
                (int?)Trade.OrderSide.BUY.Type, (int?)Trade.ScenGroup.High, (int?)Trade.OptionDeliveryType.CASH, nOrderSize,
                dtExDate, nHourMinute, null,
                numSpotReference, null, null, null, numOptionPremium, numSpotReference: numSpotReference, 
                nMaxDevRange: 0,
                nPlanID: nPlanID, numPayoutRate: numReturnRate,
                numSpreadReference: numSpreadReference, nCutTimeSecond: nCutTimeSecond, nTimeSpanSecond: nTimeSpanSecond
                );
        }

        /// <summary>
        /// Shorthand for the three-argument overload with a null client code.
        /// </summary>
        public Task<teldaRex.Rec.NResultSet> GetOptionPlanList(
                            int nMarketCode, int nOptionType)
        {
            return GetOptionPlanList(nMarketCode, nOptionType, null);
        }

        public Task<teldaRex.Rec.NResultSet> GetOptionPlanList(
                    int nMarketCode, int nOptionType, string sClientCode)
        {
            return m_reqMgr.GetOptionList(nMarketCode, nOptionType, sClientCode);
        }


        /// <summary>
        /// Fixes the type to Vanilla and the scenario group to High, with max deviation 0, and
        /// payout rate and barrier sequences set to null. Volatility, delta and vega map to the
        /// volity, delta and vega slots, while gamma, phi and rho are null. The non-nullable expiry
        /// and cut time are widened to match the nullable parameters.
        /// </summary>
        public Task<Trade.FXResponse> OpenVanillaOrder(
        int? nBranchCode, string sClientCode, bool bAgent,
        int? nMarketCode, int? nStrategy, decimal? nOrderSize,
        decimal? numSpotReference, int? nPlanID,
        decimal? numSpreadReference, int? nDeliveryType, int? nSide,
        decimal? numStrike, decimal? numPremium,
        decimal? numSettlementAmount, decimal? numDelta, decimal? numVega, decimal? numVol,
        DateTime dtExpiryTrade, int nCutTime
          , decimal? numOptPremiumRaw, decimal? numOptPrice, decimal? numMarkupPct1, decimal? numMarkupPct2
          , bool blockUntilOrdersUpdate
          , decimal? numMarkupPct3
          , decimal? numExchangeRate1
          , decimal? numExchangeRate2
        )
        {
            // Argument order is positional up to the remark and batch slots, both null here.
            // Everything after uses named arguments, so reordering the positional part would
            // silently shift values.
            return m_reqMgr.OpenGenOptionOrder(
                null, nBranchCode, sClientCode, bAgent,
                nMarketCode, (int?)Trade.OptionType.Vanilla, nStrategy,
                nSide, (int?)Trade.ScenGroup.High, nDeliveryType, nOrderSize,
                dtExpiryTrade, nCutTime, null,
                numStrike, null, null, null,
                numPremium, numSpotReference, numSettlementAmount,
                numVol, numDelta, null, numVega, null, null, null,
                null, null, nMaxDevRange: 0,
                nPlanID: nPlanID, numPayoutRate: null,
                nUBSeq: null, nLBSeq: null, numSpreadReference: numSpreadReference,
                numOptPremiumRaw: numOptPremiumRaw, numOptPrice: numOptPrice,
                numMarkupPct1: numMarkupPct1, numMarkupPct2: numMarkupPct2, 
                blockUntilOrdersUpdate:blockUntilOrdersUpdate, numMarkupPct3:numMarkupPct3,
                numExchangeRate1:numExchangeRate1, numExchangeRate2:numExchangeRate2
            );
        }

        /// <summary>
        /// Same layout as OpenVanillaOrder, but the type is Binary, delivery type is sent as null
        /// and the caller's payout rate is forwarded.
        /// </summary>
        public Task<Trade.FXResponse> OpenBinaryOrder(
        int? nBranchCode, string sClientCode, bool bAgent,
        int? nMarketCode, int? nStrategy, decimal? nOrderSize,
        decimal? numSpotReference, int? nPlanID,
        decimal? numSpreadReference, int? nSide,
        decimal? numStrike, decimal? numPremium,
        decimal? numSettlementAmount, decimal? numDelta, decimal? numVega, decimal? numVol,
        DateTime dtExpiryTrade, int nCutTime, decimal? numPayoutRate
          , decimal? numOptPremiumRaw, decimal? numOptPrice, decimal? numMarkupPct1, decimal? numMarkupPct2
          , bool blockUntilOrdersUpdate
          , decimal? numMarkupPct3
          , decimal? numExchangeRate1
          , decimal? numExchangeRate2
              
        )
        {
            return m_reqMgr.OpenGenOptionOrder(
                null, nBranchCode, sClientCode, bAgent,
                nMarketCode, (int?)Trade.OptionType.Binary, nStrategy,
                nSide, (int?)Trade.ScenGroup.High, null, nOrderSize,
                dtExpiryTrade, nCutTime, null,
                numStrike, null, null, null,
                numPremium, numSpotReference, numSettlementAmount,
                numVol, numDelta, null, numVega, null, null, null,
                null, null, nMaxDevRange: 0,
                nPlanID: nPlanID, numPayoutRate: numPayoutRate,
                nUBSeq: null, nLBSeq: null, numSpreadReference: numSpreadReference,
                numOptPremiumRaw: numOptPremiumRaw, numOptPrice: numOptPrice,
                numMarkupPct1: numMarkupPct1, numMarkupPct2: numMarkupPct2,
                blockUntilOrdersUpdate:blockUntilOrdersUpdate, numMarkupPct3:numMarkupPct3,
                numExchangeRate1:numExchangeRate1, numExchangeRate2:numExchangeRate2
            );
        }


        /// <summary>
        /// Awaits the pricing request and passes on its result set. Market bid and ask are passed
        /// so the pricing can use the current quote.
        /// </summary>
        public async Task<teldaRex.Rec.NResultSet> GetOptionPricing(
            int nBranchCode, int nMarketCode, int nOptionType, int nSide, int nStrategy,
            DateTime dtExpiryDate, decimal numMarketBid, decimal numMarketAsk, 
            decimal numStrike, decimal numTrigger, decimal numHiTrigger, decimal numLoTrigger, decimal numAmount, 
            int nCutTime, string sClientCode, int nPlanID, bool bSettle
            )
        {
            return await m_reqMgr.GetOptionPricing(nBranchCode, nMarketCode,
            nOptionType, nSide, nStrategy, dtExpiryDate, numMarketBid, numMarketAsk,
            numStrike, numTrigger, numHiTrigger, numLoTrigger, numAmount, 
            nCutTime, sClientCode, nPlanID, bSettle);
        }

        /// <summary>
        /// Reads nBranchCode and nID from the consolidated order through .Value, so both must be
        /// set or InvalidOperationException is thrown. The request goes to SetOptionSettlePricing.
        /// </summary>
        public async Task<teldaRex.Rec.NResultSet> GetOptionSettlePricing(belriNo.FXOrderConsolidate order, 
            decimal numSettleSize, decimal? numMarketBid, decimal? numMarketAsk)
        {
            return await m_reqMgr.SetOptionSettlePricing(order.nBranchCode.Value, order.sClientCode, order.nID.Value,
            numSettleSize, numMarketBid, numMarketAsk);
        }

        /// <summary>
        /// Settles a general option order by ID. Raw premium, price, markups and exchange rates
        /// default to null, so basic callers can give just size and premium.
        /// </summary>
        public async Task<Trade.FXResponse> SettleGenOptionOrder(int nBranchCode, string sClientCode, bool bAgent,
                                             long nID, decimal numSettleSize, decimal numSettlePremium,
                                             bool blockUntilOrdersUpdate = false, 
                                             decimal? numSettlePremiumRaw = null, decimal? numOptPrice = null, 
                                             decimal? numMarkupPct1 = null, decimal? numMarkupPct2 = null,
                                             decimal? numMarkupPct3 = null,
                                             decimal? numExchangeRate1 = null,
                                             decimal? numExchangeRate2 = null
                                             )
        {
            return await m_reqMgr.SettleGenOptionOrder(nBranchCode, sClientCode, bAgent, nID,
                                        numSettleSize, numSettlePremium,
                                        blockUntilOrdersUpdate,
                                        numSettlePremiumRaw, numOptPrice, numMarkupPct1, 
                                        numMarkupPct2, numMarkupPct3, numExchangeRate1, numExchangeRate2
                                        );
        }

        /// <summary>
        /// Awaits the SMS-enable request and returns the server response unchanged.
        /// </summary>
        public async Task<Trade.FXResponse> SetSMSEnable(bool bEnable)
        {
            Trade.FXResponse fxResponse = await m_reqMgr.SetSMSEnable(bEnable);
            return fxResponse;
        }

		/// <summary>
		/// Sends a batch of prepared CommandBuilder requests keyed by string. The awaited
		/// dictionary uses object keys and values, so callers must cast the results.
		/// </summary>
		public async Task<Dictionary<object, object>> SendDictionaryRequest(Dictionary<string, belriNo.CommandBuilder> dict)
		{
			var dictObj = await m_reqMgr.SendDictionaryRequest(dict);
			return dictObj;
		}
		/// <summary>
		/// Sends a batch of combined-settle commands, such as those from
		/// CreateCombineSettleMarketOrderCommand, through SNG_ExtImSellBack. The result maps each
		/// key to its list of responses.
		/// </summary>
		public async Task<Dictionary<string, List<Trade.FXResponse>>> CombineSettleDictRequest(Dictionary<string, belriNo.CommandBuilder> dict)
		{
			var dictObj = await m_reqMgr.SNG_ExtImSellBack(dict);
			return dictObj;
		}

		/// <summary>
		/// Sends collected exception log entries and returns the integer result from the request
		/// manager.
		/// </summary>
		public async Task<int> SendExceptionLog(List<object> exceptionLogList)
		{
			var result = await m_reqMgr.SendExceptionLog (exceptionLogList);
			return result;
		}

        /// <summary>
        /// Sends batched activate and deactivate commands, such as those from
        /// GetActivateClientCommand and GetDeactivateClientCommand. Each result is keyed by the
        /// caller's string key, one response per entry.
        /// </summary>
        public async Task<Dictionary<string, Trade.FXResponse>> ActivateDeactivateDictRequest(Dictionary<string, belriNo.CommandBuilder> dict)
        {
            var dictObj = await m_reqMgr.ActivateDeactivateDictRequest(dict);
            return dictObj;
        }
	}
}
