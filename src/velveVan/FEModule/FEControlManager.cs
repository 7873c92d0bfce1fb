/*
 * Acts as a facade over a ControlManager. It forwards branch, user, client, server-cluster and
 * account-switch data, and derives server and local times from saved offsets. It also holds the
 * locks and lists for product parameters, accounts and orders, and fans change notifications out
 * to separate listener sets. The constructor only builds the locks, lists and listener managers.
 * Init then starts the timer and, only if that succeeds, refreshes the intraday orders and
 * registers this object for client updates. Stop unregisters it and drops the control manager,
 * after which the null-checked forwarding properties return null.
 */
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using velveVan.APIData;
using velveVan.APIData.SwitchAccount;
using velveVan.Trade.Listener;
using System.Runtime.CompilerServices;

namespace velveVan.FEModule
{
    public partial class FEControlManager: FEClientUpdateListener
    {
		/// <summary>
		/// Created on the first read of Logger and reused afterwards.
		/// </summary>
		private EventLogger m_logger;
        private EventLogger Logger
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_logger ?? (m_logger = new EventLogger ("FEControlManager"));
			}
		}

		#region Control Manager
		
		/// <summary>
		/// Supplies every forwarded property below; set by the constructor and cleared by Stop.
		/// </summary>
		private ControlManager m_controlManager;
		
		/// <summary>
		/// Replaced by a new instance on each StartPLCalculateManager call.
		/// </summary>
		FEOrderPLManager m_plManager;
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public async Task<bool> Init ()
		{
			// Stamped both before and after startup, so CurrentLocalTime has a value while the
			// awaits run and then reflects the moment startup finished.
			LatestSavedServerTime = DateTime.Now;

			// Loads the settings, product params and consolidated orders and starts the timer
			// thread; the intraday order lists and the client update polling follow.
			bool isStarted = await StartTimer ();
			// If the timer does not start, the order lists are not refreshed, polling is not
			// registered and Init returns false.
			if (isStarted) {
				await RefreshIntradayOrderList ();
				StartClientUpdatePolling ();
			}

			LatestSavedServerTime = DateTime.Now;

			return isStarted;
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void StartPLCalculateManager ()
		{
			// The refresh count is raised before the manager is built, so IsRefreshPLCalc already
			// reads true while the first recalculation runs.
			StartRefreshPLCalc ();
			m_plManager = new FEOrderPLManager ();
			m_plManager.RecalculateOrderPL(null, null);
			ChangeOrderExtraProduct();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void StopPLCalculateManager ()
		{
			// Decrements only while the count is positive, so extra calls here never take the
			// counter below zero.
			if (IsRefreshPLCalc == true) {
				StopRefreshPLCalc ();
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public FEControlManager (ControlManager controlMgr)
		{
			m_controlManager = controlMgr;

			m_orderListenerManager = new ListenerManager<IFEOrderListener> ();
			m_clientProductParamManager = new ListenerManager<IFEClientProductParamListener> ();

			// Each data group (products, accounts, orders, outstanding premium) gets its own
			// reader/writer lock.
			m_productLock = new System.Threading.ReaderWriterLock ();
			m_accountLock = new System.Threading.ReaderWriterLock ();
			
			m_orderLock = new System.Threading.ReaderWriterLock ();
			m_openOrderList = new List<FXOrderConsolidate> ();
			m_closeOrderList = new List<FXOrderConsolidateHistorical> ();
			m_pendingOrder = new Dictionary<long, FXOrderConsolidateHistorical> ();
			m_pendingSettleOrder = new Dictionary<long, FXOrderConsolidateHistorical> ();
			
			m_clientOutstandingPremiumLock = new System.Threading.ReaderWriterLock ();

			m_timerListenerManager = new ListenerManager<IFETimerListener>();
			m_agentListenerManager = new ListenerManager<IFEAgentListener> ();
			m_paramSettingListenerManager = new ListenerManager<IFEParamSettingListener> ();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Stop ()
		{
			// Unregisters before clearing the reference, because the listener removal needs the
			// control manager.
			m_controlManager.RemoveClientUpdateListener (this);
			m_controlManager = null;
		}
		
		#endregion
		
		#region Local Data

		public QSManager QSManager
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// Returns null once Stop has cleared the control manager; the next four properties
				// follow the same rule.
				return m_controlManager != null ? m_controlManager.QSManager : null;
			}
		}

		public FXBranchSetting BranchSetting
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager != null ? m_controlManager.BranchSetting : null;
			}
		}

		public FXBranchCurrency BranchCurrency
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager != null ? m_controlManager.BranchCurrency : null;
			}
		}

		public FXSecuritySetting SecuritySetting
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager != null ? m_controlManager.SecuritySetting : null;
			}
		}

		public List<FXClient> ClientList
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager != null ? m_controlManager.ClientList : null;
			}
		}

		public FXUserInfo UserInfo
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager != null ? m_controlManager.UserInfo : null;
			}
		}
		
		public List<String> ActivatedClientList
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager.ActivatedClientList;
			}
		}
		#endregion

		#region Local Time

		/// <summary>
		/// Local clock minus server clock; it is zero until assigned, so CurrentServerTime equals
		/// DateTime.Now until then.
		/// </summary>
		TimeSpan ServerLocalTimeDiff;

		TimeSpan TimeZoneAdjustment;

		public DateTime CurrentServerTime
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// Example: local clock 10:05 with a 5-minute difference gives a server time of
				// 10:00.
				return DateTime.Now.Subtract (ServerLocalTimeDiff);
			}
		}

		DateTime LatestSavedServerTime;

		public DateTime CurrentLocalTime
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// Built from the last saved time rather than the live clock, so it only advances
				// when LatestSavedServerTime is stamped again. Example: saved 12:00 with an 8-hour
				// adjustment gives 04:00.
				return LatestSavedServerTime.Subtract (TimeZoneAdjustment);
			}
		}

		public DateTime? ServerTradeDate
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// Returns null after Stop. Otherwise it prefers the control manager's trade date
				// and falls back to the date part of CurrentServerTime.
				if (m_controlManager != null)
				{
					if (m_controlManager.ServerTradeDate != null)
						return m_controlManager.ServerTradeDate;
					else
						return CurrentServerTime.Date;
				}
				else
					return null;
			}
		}

		public Int64? ServerGMT
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// Returns null after Stop; otherwise it reads the user info's serverGMT.
				if (m_controlManager != null)
					return m_controlManager.UserInfo.serverGMT;
				else
					return null;
			}
		}
		#endregion
		
		#region PAMM
		public bool IsPAMM
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager.IsPAMM;
			}
		}
		#endregion

		#region Switch Account param / method
		public List<String> AccountTypeList
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager.AccountTypeList;
			}
		}
		public int AccountTypeCount
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// Returns 0 when no account type list is available, instead of failing.
				if (AccountTypeList != null)
					return AccountTypeList.Count;
				else
					return 0;
			}
		}
		public Dictionary<String, ClientCluster> ClientClusterMap
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager.ClientClusterMap;
			}
		}
		public String CurrentAccountType
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager.CurrentAccountType;
			}
		}
		public Dictionary<String, ServerCluster> ServerClusterMap
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager.ServerClusterMap;
			}
		}
		public String CurrentServer
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return m_controlManager.CurrentServer;
			}
		}
		#endregion
		#region store quotetab setting
        public Dictionary<string, FEQuoteTabDetail> DictQuoteType { [MethodImpl (MethodImplOptions.NoInlining)] get; [MethodImpl (MethodImplOptions.NoInlining)] private set; }
        public List<string> ListQuoteType { [MethodImpl (MethodImplOptions.NoInlining)] get; [MethodImpl (MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Starts out false until the quote tab settings are marked valid.
        /// </summary>
        private bool isQuoteTabSettingValid = false;
		#endregion

		#region Refresh PL Calculation

		/// <summary>
		/// Nesting counter: each StartRefreshPLCalc must be matched by a StopRefreshPLCalc.
		/// Example: two starts and one stop leave 1, so IsRefreshPLCalc stays true.
		/// </summary>
		int m_nRefreshPLCalc;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void StartRefreshPLCalc ()
		{
			Interlocked.Increment (ref m_nRefreshPLCalc);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void StopRefreshPLCalc ()
		{
			Interlocked.Decrement (ref m_nRefreshPLCalc);
		}

		public bool IsRefreshPLCalc
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return (m_nRefreshPLCalc > 0);
			}
		}
		#endregion

		#region Client Update Polling
		int m_nClientUpdatePolling;
		/// <summary>
		/// While set, starting polling never registers the listener and any stop call unregisters
		/// it, but the counter keeps counting either way.
		/// </summary>
		bool m_bSuspendClientUpdatePolling;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void StartClientUpdatePolling ()
		{
			// The count rises even while suspended, so later stops stay balanced with earlier
			// starts.
			Interlocked.Increment (ref m_nClientUpdatePolling);

			if (!m_bSuspendClientUpdatePolling)
			{
				m_controlManager.AddClientUpdateListener(this);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void StopClientUpdatePolling ()
		{
			// The decrement sits on the left of the OR, so it always runs. Example: two starts
			// give 2, the first stop leaves 1 and stays registered unless suspended, and the
			// second reaches 0 and unregisters.
			if (Interlocked.Decrement (ref m_nClientUpdatePolling) == 0 || m_bSuspendClientUpdatePolling)
			{
				m_controlManager.RemoveClientUpdateListener (this);
			}
		}

		public bool IsClientPolling
        {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return (m_nClientUpdatePolling > 0);
			}
		}
		#endregion

		#region Agent Listener

		ListenerManager<IFEAgentListener> m_agentListenerManager;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddAgentListener (IFEAgentListener listener)
		{
			m_agentListenerManager.Add (listener);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void RemoveAgentListener (IFEAgentListener listener)
		{
			m_agentListenerManager.Remove (listener);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void NotifyClientActivated ()
		{
			// Runs the callback for each registered agent listener; the other Notify methods work
			// the same way for their own listener sets.
			m_agentListenerManager.Notify ((IFEAgentListener listener) =>
			{
				listener.ClientActivated ();
			});
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void NotifyClientDeactivated ()
		{
			m_agentListenerManager.Notify ((IFEAgentListener listener) =>
			{
				listener.ClientDeactivated ();
			});
		}
		#endregion

		#region Order Listener

		ListenerManager<IFEOrderListener> m_orderListenerManager;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddOrderListener (IFEOrderListener listener)
		{
			m_orderListenerManager.Add (listener);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void RemoveOrderListener (IFEOrderListener listener)
		{
			m_orderListenerManager.Remove (listener);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void NotifyOrderListChange ()
		{
			m_orderListenerManager.Notify ((IFEOrderListener listener) =>
			{
				listener.OrderListChanged ();
			});
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void NotifyOrderPLChange ()
		{
			m_orderListenerManager.Notify ((IFEOrderListener listener) =>
			{
				listener.OrderPLChanged ();
			});
		}
		#endregion

		#region Client Product Param Listener

		ListenerManager<IFEClientProductParamListener> m_clientProductParamManager;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddClientProductParamListener (IFEClientProductParamListener listener)
		{
			m_clientProductParamManager.Add (listener);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void RemoveClientProductParamListener (IFEClientProductParamListener listener)
		{
			m_clientProductParamManager.Remove (listener);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void NotifyClientProductParamChanged ()
		{
			m_clientProductParamManager.Notify ((IFEClientProductParamListener listener) =>
			{
				listener.ClientProductParamChanged ();
			});
		}
		#endregion

		#region Product Param

		System.Threading.ReaderWriterLock m_productLock;

		List<FXClientProductParam> m_productParamList;

		List<String> m_productDescriptionList;

		List<String> m_productQSDescriptionList;

		List<Int32> m_productMarketCodeList;

		List<FXCurrencyPair> m_productFXCurrencyPairList;

		Dictionary<Object, Object> m_productQuoteTypeDictionary;

		List<Object> m_productQuoteTypeList;
		#endregion

		#region Account

		System.Threading.ReaderWriterLock m_accountLock;

		List<FXClientAccount> m_accountList;

		FXAgent m_fxAgent;

		#endregion

		#region Order

		System.Threading.ReaderWriterLock m_orderLock;

		List<FXOrderOpen> m_outstandingOrderList;

		List<FXOrderOpen> m_dailyOrderList;

		List<FXOrderClose> m_dailySettleList;

		List<FXLimitOrderOpen> m_limitOpenList;

		List<FXLimitOrderSettle> m_limitSettleList;

		List<FXOrderConsolidate> m_openOrderList;

		List<FXOrderConsolidateHistorical> m_closeOrderList;

		Dictionary<long, FXOrderConsolidateHistorical> m_pendingSettleOrder;

		Dictionary<long, FXOrderConsolidateHistorical> m_pendingOrder;

		System.Threading.ReaderWriterLock m_clientOutstandingPremiumLock;
		Dictionary<string, System.Nullable<decimal>> m_mapClientOutstandingPremium;

		#endregion

		#region Timer
		ListenerManager<IFETimerListener> m_timerListenerManager;

		Thread timerThread;
		bool timerThreadShouldStop;
		#endregion

		#region UpdateManager

		ListenerManager<IFEParamSettingListener> m_paramSettingListenerManager;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddParamSettingListener(IFEParamSettingListener listener) {
			// Checks the current listeners first, so registering the same listener twice leaves
			// one entry; the other Add methods do no such check.
			if (!this.m_paramSettingListenerManager.GetAllListeners().Contains(listener))
				this.m_paramSettingListenerManager.Add(listener);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void RemoveParamSettingListener(IFEParamSettingListener listener) {
			this.m_paramSettingListenerManager.Remove(listener);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void NotifyParamSettingChanged() {
			m_paramSettingListenerManager.Notify((IFEParamSettingListener listener) => {
				listener.ParamSettingChanged();
			});
		}
		#endregion

		#region MiscMethods

		/// <summary>
		/// Returns the shared field itself, not a copy; it stays null until the daily settle list
		/// is assigned. The next two getters behave the same way.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public List<FXOrderClose> GetDailySettleList ()
		{
			return m_dailySettleList;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public List<FXLimitOrderSettle> GetLimitSettleList ()
		{
			return m_limitSettleList;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public List<FXOrderOpen> GetDailyOrderList ()
		{
			return m_dailyOrderList;
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public List<Int32> GetLimitOpenOrderType (int nMarketCode)
		{
			// Uses the current user's code as the client code. This expects a product param for
			// the market whose nLimitOpenPerm has a value, since .Value throws on an empty
			// nullable.
			String sClientCode = FEModule.User.sUserCode;
			var prodparam = GetProductParam (sClientCode, nMarketCode);
			return FEUtilWorker.GetOrderType (prodparam.nLimitOpenPerm.Value);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public List<Int32> GetLimitStopOrderType (int nMarketCode)
		{
			// Same lookup as above, but it decodes the stop-permission value instead.
			String sClientCode = FEModule.User.sUserCode;
			var prodparam = GetProductParam (sClientCode, nMarketCode);
			return FEUtilWorker.GetOrderType (prodparam.nLimitStopPerm.Value);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public decimal GetLimitSettleSizeLeft (FXOrderOpen orderOpen)
		{
			// -1 is the sentinel for a null order, a status type above 2, or a settle list that
			// has not been loaded.
			decimal ret = new decimal (-1);

			if (orderOpen == null)
				return ret;

			if (orderOpen.nOrderStatusType > 2)
				return ret;

			// The settle list is copied, or left null when it hasn't been loaded yet.
			List<FXLimitOrderSettle> sourceSettle = GetLimitSettleList ();
			// Works on a separate copy of the shared settle list, so later changes to the field do
			// not affect the filtering below.
			List<FXLimitOrderSettle> listSettle = sourceSettle == null ? null : sourceSettle.Cast<FXLimitOrderSettle> ().ToList ();
			if (listSettle == null)
				return ret;

			decimal totalLimitSettleSize = new decimal (0);

			// Settles are matched to this order by its ID; settles for other orders are ignored.
			var filteredListSettle = listSettle.Where ((item) =>
			{
				return item.nID == orderOpen.nID;
			})
			.ToList ();

			// Adds up the sizes of every settle matched to this order; each matched settle must
			// have a size value.
			foreach (var x in filteredListSettle) {
				totalLimitSettleSize += x.numSize.Value;
			}

			var numOutstandingSize = orderOpen.numOutstandingSize;

			// Example: outstanding size 10 with matching settles of 3 and 2 returns 5; with no
			// matching settles the full outstanding size is returned.
			return numOutstandingSize.Value - totalLimitSettleSize;
		}

		#endregion
	}
}
