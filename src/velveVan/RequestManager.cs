using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using belriNo;
using teldaRex;
using teldaRex.Rec;
using jaldaNia;
using velveVan.Trade;

namespace velveVan
{
    /// <summary>
    /// RequestManager
    /// </summary>
    public partial class RequestManager
    {
        #region Properties

        /// <summary>
        /// Control Manager
        /// </summary>
        public ControlManager ControlManager { get; private set; }

        /// <summary>
        /// AnnouncementHost
        /// </summary>
        public string[] AnnouncementHost { get; private set; }

        /// <summary>
        /// sQuoteIP
        /// </summary>
        private string[] m_sQuoteIP;

        /// <summary>
        /// nQuoteFromPort
        /// </summary>
        private int[] m_nQuoteFromPort;

        /// <summary>
        /// nQuoteToPort
        /// </summary>
        private int[] m_nQuoteToPort;

        /// <summary>
        /// bAgentPassword
        /// </summary>
        private bool m_bAgentPassword;

        /// <summary>
        /// bUserPassword
        /// </summary>
        private bool m_bUserPassword;

        #endregion

        /// <summary>
        /// RequestManager Logger
        /// </summary>
        private EventLogger m_logger;

        /// <summary>
        /// RequestManager Constructor
        /// </summary>
        /// <param name="sAppIP">Application IP</param>
        /// <param name="nAppFromPort">Application From Port</param>
        /// <param name="nAppToPort">Application To Port</param>
        /// <param name="bAppIsEnableSsl">Application Enable SSL</param>
        /// <param name="sQuoteIP">Quotation IP</param>
        /// <param name="nQuoteFromPort">Quotation From Port</param>
        /// <param name="nQuoteToPort">Quotation To Port</param>
        /// <param name="sAnnounceHosts">Announcement Hosts</param>
        public RequestManager(string[] sAppIP, int[] nAppFromPort, int[] nAppToPort, bool[] bAppIsEnableSsl, 
                              string[] sQuoteIP, int[] nQuoteFromPort, int[] nQuoteToPort, 
                              string[] sAnnounceHosts)
        {
            // The application endpoints and announcement hosts go to the ControlManager, which
            // owns the server connection. The quote arrays are only stored here, so a change to
            // how quotes connect belongs elsewhere.
            this.ControlManager = new ControlManager(sAppIP, nAppFromPort, nAppToPort, bAppIsEnableSsl, sAnnounceHosts);
            // The arrays are kept by reference, not copied. A caller that changes an array after
            // construction also changes what this instance holds.
            this.m_sQuoteIP = sQuoteIP;
            this.m_nQuoteFromPort = nQuoteFromPort;
            this.m_nQuoteToPort = nQuoteToPort;
            // The same array goes to both the ControlManager and this property, so both see one
            // set of announcement hosts.
            this.AnnouncementHost = sAnnounceHosts;
            this.m_logger = new EventLogger("Request Manager");
        }

        /// <summary>
        /// Connect To AppServer
        /// </summary>
        /// <returns>Connection Control ManagerLogon Task</returns>
        public async Task ConnectToAppServer()
        {
            // The connect result is bridged from an event rather than a per-call callback. The
            // task finishes on the first onConnect raise, whatever the success flag says.
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();

            // The handler is added on every call and never removed. Each call to this method
            // leaves one more subscriber on onConnect. A raise before this line is not seen, so
            // the wait covers only a raise that comes after subscribing.
            this.ControlManager.onConnect += (success, response) =>
            {
                // Later raises reach a source that is already completed. TrySetResult ignores
                // them, where SetResult would throw inside the event.
                tcs.TrySetResult(response); // if event is called multiple times
            };

            await this.ControlManager.ConnectToAppServer();

            // The response is awaited but dropped, so callers learn only that a connect event
            // happened, not whether it succeeded; ControlManager.ConnectToAppServer raises it on
            // both outcomes.
            await tcs.Task;
        }       

        /// <summary>
        /// Get Period Liquidation Record: the client's settled orders between two dates
        /// </summary>
        public async Task<FXResponse> GetPeriodLiquidationRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            if (m_bAgentPassword || m_bUserPassword)
                return new FXResponse(-1, "Please Change Password First", "String", "Please Change Password First");
            NResultSet resultSet = await AccountWorker.GetClosedPositions(ControlManager, sClientCode, ControlManager.BranchCode, sDateFrom, sDateTo);
            return new FXResponse(WorkerConstant.SUCCESS_CODE, WorkerConstant.SUCCESS_MESSAGE, "resultSet", resultSet);
        }

        /// <summary>
        /// Get Consolidate Period Liquidation Record: the client's settled consolidated orders
        /// between two dates
        /// </summary>
        public async Task<FXResponse> GetConsolidatePeriodLiquidationRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            if (m_bAgentPassword || m_bUserPassword)
                return new FXResponse(-1, "Please Change Password First", "String", "Please Change Password First");
            NResultSet resultSet = await AccountWorker.GetClosedPositionsConsolidate(ControlManager, sClientCode, ControlManager.BranchCode, sDateFrom, sDateTo);
            return new FXResponse(WorkerConstant.SUCCESS_CODE, WorkerConstant.SUCCESS_MESSAGE, "resultSet", resultSet);
        }

        /// <summary>
        /// Create Combine Settle Market Order
        /// </summary>
        /// <param name="nIDs">Linked Open OrderIDs</param>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="nSide">Market Side</param>
        /// <param name="sSettleSizes">Settle Sizes</param>
        /// <param name="numSettlePrice">Settle Price</param>
        /// <param name="sLimitStopCancels">Limit / Stop Cancel Flags</param>
        /// <param name="sReduceIDs">Reduce Open Order IDs</param>
        /// <param name="sLimitStopIDs">Limit / Stop Order IDs</param>
        /// <param name="sReduceToSizes">Reduce To Sizes</param>
        /// <param name="nBatchID">Batch ID</param>
        /// <param name="nMarketCode">Market Code</param>
        /// <returns>CommandBuilder</returns>
        public CommandBuilder CreateCombineSettleMarketOrderCommand(string nIDs, string sClientCode, int nMarketCode, int nSide, string sSettleSizes, decimal? numSettlePrice, string sLimitStopCancels, string sReduceIDs, string sLimitStopIDs, string sReduceToSizes, int nBatchID, int nMaxDevRange, int nPriceType, bool blockUntilOrdersUpdate = false)
        {
            // The session ID, the agent flag and the branch code are read from the ControlManager
            // when the command is built. UserInfo must be set before this runs, or reading bAgent
            // throws NullReferenceException. The null and the two trailing arguments are placed by
            // position, so their order must match MarketOrderWorker.
            return MarketOrderWorker.CreateCombineSettleMarketOrderCommand(
                this.ControlManager.SessionID, this.ControlManager.UserInfo.bAgent,
                nIDs, sClientCode, this.ControlManager.BranchCode, nMarketCode, nSide,
                sSettleSizes, numSettlePrice, sLimitStopCancels, sReduceIDs, sLimitStopIDs,
                sReduceToSizes, nBatchID, null, nMaxDevRange, nPriceType);
        }
    }
}
