using velveVan.Base;
using velveVan.Conn;
using velveVan.Trade;
using velveVan.Trade.Base;
using velveVan.Trade.Listener;
using velveVan.Trade.Manager;
using velveVan.Util;
using belriNo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace velveVan {
    public partial class RequestManager {
        /// <summary>
        /// Builds the command without sending it. The current LoginID is read at call time, so
        /// build it after login.
        /// </summary>
        public CommandBuilder GetActivateClientCommand(string sClientCode, string sPassword) {
            return ControlManager.ClientManager.GetActivateClientCommand(sClientCode, ControlManager.LoginID, sPassword);
        }

        /// <summary>
        /// blockUntilOrdersUpdate is passed through, so with true the returned task may wait for an
        /// order update.
        /// </summary>
        public virtual async Task<FXResponse> DeactivateClient(string sClientCode, bool blockUntilOrdersUpdate = false) {
            return await ControlManager.ClientManager.DeactivateClient(sClientCode, ControlManager.LoginID, blockUntilOrdersUpdate);
        }

        public CommandBuilder GetDeactivateClientCommand(string sClientCode) {
            return ControlManager.ClientManager.GetDeactivateClientCommand(sClientCode, ControlManager.LoginID);
        }

        /// <summary>
        /// Returns the list held by ControlManager, not a snapshot.
        /// </summary>
        public List<string> ActivatedClientList {
            get { return ControlManager.ActivatedClientList; }
        }

        public async Task<FXResponse> GetAllClientInfoList() {
            return await ControlManager.ClientManager.GetAllClientInfoList();
        }

        public async Task<bool> AuthUser() {
            return await ControlManager.LoginManager.AuthUser();
        }

        public void AddClientUpdateListener(ClientUpdateListener listener) {
            ControlManager.ClientManager.AddClientUpdateListener(listener);
        }

        public void RemoveClientUpdateListener(ClientUpdateListener listener) {
            ControlManager.ClientManager.RemoveClientUpdateListener(listener);
        }

        public void StartClientUpdateListener() {
            ControlManager.ClientManager.StartClientUpdateListener();
        }

        /// <summary>
        /// Returns the shared map itself, not a copy, so callers see later updates and must not
        /// modify it.
        /// </summary>
        public Dictionary<string, QuoteClient.QuotePriceUpdate> LatestQuoteMap {
            get { return ControlManager.FullQuoteMap; }
        }

        public virtual void AddQuoteListener(QuoteListener listener) {
            ControlManager.QuoteManager.AddQuoteListener(listener);
        }

        public virtual void RemoveQuoteListener(QuoteListener listener) {
            ControlManager.QuoteManager.RemoveQuoteListener(listener);
        }

        /// <summary>
        /// Uses the quote address and port range held by this instance, which must be set before
        /// starting.
        /// </summary>
        public virtual void StartQuoteUpdateListener() {
            ControlManager.QuoteManager.StartQuoteUpdateListener(m_sQuoteIP, m_nQuoteFromPort, m_nQuoteToPort);
        }

        #region Auto Reconnect
        public bool IsASAutoReconnect {
            get { return ControlManager.IsASAutoReconnect; }
            set { ControlManager.IsASAutoReconnect = value; }
        }
        public bool IsQSAutoReconnect {
            get { return ControlManager.IsQSAutoReconnect; }
            set { ControlManager.IsQSAutoReconnect = value; }
        }
        #endregion

        #region AS Connection
        public ASConnectionState ASConnectionState {
            get { return ControlManager.ASConnectionStateManager.ConnState; }
        }

        public void AddASConnectionStateListener(ASConnectionStateListener listener) {
            ControlManager.ASConnectionStateManager.ListenerManager.Add(listener);
        }

        public void RemoveASConnectionStateListener(ASConnectionStateListener listener) {
            ControlManager.ASConnectionStateManager.ListenerManager.Remove(listener);
        }
        #endregion

        #region App Lifecycle
        /// <summary>
        /// async void: the caller cannot await this or observe its exceptions, so a failing logout
        /// surfaces on the synchronization context rather than to the caller. The AS logout only
        /// runs when OnSuspend reports true.
        /// </summary>
        public async void OnAppSuspended() {
            if (ControlManager.SuspendManager.OnSuspend()) {
                await ControlManager.SuspendManager.LogoutAS();
            }
        }

        /// <summary>
        /// async void: callers cannot wait for resume work to finish before issuing requests.
        /// </summary>
        public async void OnAppResumed(bool isSuspendedForLongTime) {
            // After a long suspension the awaited OnResume runs first, and then OnResume is called
            // a second time below without being awaited, so on this path it runs twice. On a short
            // suspension only the unawaited call runs.
            if (isSuspendedForLongTime) {
                await ControlManager.SuspendManager.OnResume();
            }    

            ControlManager.SuspendManager.OnResume();
        }
        #endregion

        /// <summary>
        /// Does nothing while logged out, so calling it early completes without contacting the
        /// server.
        /// </summary>
        public async Task RefreshClientClusterView() {
            if (ControlManager.IsLoggedIn()) {
                await ControlManager.ClientManager.RefreshClientClusterView();
            }
        }

        public async Task<FXResponse> LoginUserByFrontEnd(string sLoginID, string sPassword, bool bOverride, string sFrontEnd) {
            FXResponse response = await ControlManager.LoginManager.LoginUser(sLoginID, sPassword, bOverride, sFrontEnd);
            return response;
        }


        /// <summary>
        /// Returns false whenever AutoSwitch is anything other than exactly "Y", case-sensitive, so
        /// no probe is sent. Otherwise the result of QuoteAndTradeProbe with the stored account
        /// type and default switch code is returned.
        /// </summary>
        private async Task<bool> CheckAndAutoSwitch() {
            bool bSwitch = false;

            if (LocalSetting.Instance.AutoSwitch == "Y") {

                bSwitch = await ControlManager.LoginManager.QuoteAndTradeProbe(LocalSetting.Instance.AccountType, LocalSetting.Instance.DefaultSwitchCode);
            }

            return bSwitch;
        }
        /// <summary>
        /// Logs in with the account type in the login ID slot and null password and front end. A
        /// duplicated login returns at once without probing. Otherwise an AutoSwitch setting of "Y"
        /// triggers a server probe, and a successful switch changes the response code to
        /// LoginSwitch.
        /// </summary>
        public async Task<FXResponse> LoginUserByAutoSwitch(string sAccountType) {

            FXResponse response = await ControlManager.LoginManager.LoginUser(sAccountType, null, false, null);

            // Checking LoginDuplicated first keeps a duplicate session from being overwritten by a
            // switch attempt.
            if (response != null && response.ResponseCode == ResponseCode.LoginDuplicated) {
                return response;
            }
            else {
                if (await CheckAndAutoSwitch() == false) {
                    return response;
                }
                else {
                    // A null response from LoginUser reaches this line when the probe reports a
                    // switch, and this assignment then throws NullReferenceException.
                    response.ResponseCode = ResponseCode.LoginSwitch;
                    return response;
                }
            }
        }

        /// <summary>
        /// All order, pricing and fund calls below forward their arguments unchanged. Validation of
        /// sizes, prices and codes is left to the managers.
        /// </summary>
        public async Task<FXResponse> OpenOptionOrder(bool bAgent, string sClientCode, int nOptionID, int nSide, decimal nOrderSize, decimal? numOrderPrice, int nOptionExpiryType, decimal? numStrikeLevel, decimal? numPayoutRate, string sCutDate, bool blockUntilOrdersUpdate = false) {
            return await ControlManager.TradeManager.OpenOptionOrder(bAgent, sClientCode, nOptionID, nSide, nOrderSize, numOrderPrice, nOptionExpiryType, numStrikeLevel, numPayoutRate, sCutDate, blockUntilOrdersUpdate);
        }

        public async Task<teldaRex.Rec.NResultSet> GetInternalTransfer(string sClientCode, int nBranchCode) {
            return await ControlManager.ClientManager.GetInternalTransfer(sClientCode, nBranchCode);
        }

        /// <summary>
        /// The integer result comes straight from ClientManager, and this layer gives its values no
        /// meaning.
        /// </summary>
        public async Task<int> Withdraw(bool bAgent, string sClientCode, int nBranchCode, decimal amount, string refernece, bool blockUntilOrdersUpdate = false) {
            return await ControlManager.ClientManager.Withdraw(bAgent, sClientCode, nBranchCode, amount, refernece, blockUntilOrdersUpdate);
        }

        public async Task<int> Transfer(bool bAgent, string sClientCode, int nBranchCode, string sLinkedAccountType, decimal numWithdraw, bool blockUntilOrdersUpdate = false) {
            return await ControlManager.ClientManager.Transfer(bAgent, sClientCode, nBranchCode, sLinkedAccountType, numWithdraw, blockUntilOrdersUpdate);
        }

        public async Task<teldaRex.Rec.NResultSet> GetOptionDNTPlanList(int nMarketCode) {
            return await ControlManager.TradeManager.GetOptionDNTPlanList(nMarketCode);
        }
        public async Task<teldaRex.Rec.NResultSet> GetOptionDNTPlanReturnRateList(int nPlanID) {
            return await ControlManager.TradeManager.GetOptionDNTPlanReturnRateList(nPlanID);
        }


        /// <summary>
        /// The trailing optional parameters follow blockUntilOrdersUpdate, so callers passing them
        /// must use named arguments or also supply the flag.
        /// </summary>
        public async Task<FXResponse> OpenGenOptionOrder(long? nID, int? nBranchCode, string sClientCode, bool bAgent, int? nMarketCode, int? nOptionType, int? nStrategy, int? nSide, int? nScenGroupID, int? nDeliveryType, decimal? nOrderSize, DateTime? dtExDate, int? nCutTime, DateTime? dtSpot, decimal? numStrike, decimal? numTrigger, decimal? numHiTrigger, decimal? numLoTrigger, decimal? numOptPremium, decimal? numSpotReference, decimal? numSettlementAmount, decimal? numOutVolity, decimal? numOutDelta, decimal? numOutGamma, decimal? numOutVega, decimal? numOutPhi, decimal? numOutRho, string sOutParams, string sRemark, int? nBatchID, int? nMaxDevRange, int? nPlanID, decimal? numPayoutRate, int? nUBSeq, int? nLBSeq, decimal? numSpreadReference, int? nCutTimeSecond, int? nTimeSpanSecond, decimal? numOptPremiumRaw, decimal? numOptPrice, decimal? numMarkupPct1, decimal? numMarkupPct2, bool blockUntilOrdersUpdate = false
                                            , decimal? numMarkupPct3 = null, decimal? numExchangeRate1 = null, decimal? numExchangeRate2 = null) {
            return await ControlManager.TradeManager.OpenGenOptionOrder(nID, nBranchCode, sClientCode, bAgent, nMarketCode, nOptionType, nStrategy, nSide, nScenGroupID, nDeliveryType, nOrderSize, dtExDate, nCutTime, dtSpot, numStrike, numTrigger, numHiTrigger, numLoTrigger, numOptPremium, numSpotReference, numSettlementAmount, numOutVolity, numOutDelta, numOutGamma, numOutVega, numOutPhi, numOutRho, sOutParams, sRemark, nBatchID, nMaxDevRange, nPlanID, numPayoutRate, nUBSeq, nLBSeq, numSpreadReference, nCutTimeSecond, nTimeSpanSecond, numOptPremiumRaw, numOptPrice, numMarkupPct1, numMarkupPct2, blockUntilOrdersUpdate, numMarkupPct3, numExchangeRate1, numExchangeRate2);
        }
        public async Task<teldaRex.Rec.NResultSet> GetOptionPlanReturnByTimeSpan(int? nPlanID, int? nStrategy, int nMarketCode, int nOptionType, int nBranchCode) {
            return await ControlManager.TradeManager.GetOptionPlanReturnByTimeSpan(nPlanID, nStrategy, nMarketCode, nOptionType, nBranchCode);
        }
        public async Task<teldaRex.Rec.NResultSet> GetOptionPlanList(int nMarketCode, int nOptionType, string sClientCode) {
            return await ControlManager.TradeManager.GetOptionPlanList(nMarketCode, nOptionType, sClientCode);
        }
        public async Task<teldaRex.Rec.NResultSet> GetOptionPricing(int nBranchCode, int nMarketCode, int nOptionType, int nSide, int nStrategy, DateTime dtExpiryDate, decimal numMarketBid, decimal numMarketAsk, decimal numStrike, decimal numTrigger, decimal numHiTrigger, decimal numLoTrigger, decimal numAmount, int nCutTime, string sClientCode, int nPlanID, bool bSettle) {
            return await ControlManager.TradeManager.GetOptionPricing(nBranchCode, nMarketCode, nOptionType, nSide, nStrategy, dtExpiryDate, numMarketBid, numMarketAsk, numStrike, numTrigger, numHiTrigger, numLoTrigger, numAmount, nCutTime, sClientCode, nPlanID, bSettle);
        }
    }
}
