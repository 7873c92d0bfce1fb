using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using belriNo;
using teldaRex;
using jaldaNia;
using velveVan.Trade;
using velveVan.RequestResponse;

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

            // The response is awaited but dropped, so callers learn only that a connect event
            // happened, not whether it succeeded. With no timeout, this await never ends if
            // onConnect is never raised.
            await tcs.Task;
        }       

        /// <summary>
        /// Change Login Password
        /// </summary>
        /// <param name="sCurrentPassword">Current Password</param>
        /// <param name="sNewPassword">New Password</param>
        /// <returns>Change Password Response</returns>
        public async Task<FXResponse> ChangePassword(string sCurrentPassword, string sNewPassword)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();

            // Each wrapper in this class follows one pattern: start the callback-based call,
            // finish the TaskCompletionSource from the callback, then await its task. Nothing here
            // adds a timeout or cancellation. If the ControlManager never calls back, the returned
            // task never completes. TrySetResult keeps a repeated callback from throwing.
            this.ControlManager.ChangePassword(sCurrentPassword, sNewPassword, response =>
            {
                // set the result on the task completion source
                // which will be exposed via its task property
                tcs.TrySetResult(response.Response);
            });

            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Change Service Password
        /// </summary>
        /// <param name="sCurrentPassword">Current Password</param>
        /// <param name="sNewPassword">New Password</param>
        /// <returns>Change Password Response</returns>
        public async Task<FXResponse> ChangeServicePassword(string sCurrentPassword, string sNewPassword)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();

            // Same as ChangePassword, but this goes to the service password path. Only the inner
            // Response of the callback argument reaches the caller.
            this.ControlManager.ChangeServicePassword(sCurrentPassword, sNewPassword, response =>
            {
                // set the result on the task completion source
                // which will be exposed via its task property
                tcs.TrySetResult(response.Response);
            });

            // await the completion of its task
            return await tcs.Task;
        }        

        /// <summary>
        /// Verify OTP Password
        /// </summary>
        /// <param name="sLoginID">Login ID</param>
        /// <param name="sOTPSecret">OTP Secret</param>
        /// <param name="sOTP">OTP</param>
        /// <returns>Verify OTP Password Response</returns>
        public async Task<FXResponse> VerifyUserOTP(string sLoginID, string sOTPSecret, string sOTP)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();

            // The OTP secret and code are passed on unchanged. Any checking of their form happens
            // in the ControlManager or on the server.
            this.ControlManager.VerifyUserOTP(sLoginID, sOTPSecret, sOTP, response =>
            {
                // set the result on the task completion source
                // which will be exposed via its task property
                tcs.TrySetResult(response.Response);
            });

            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Logout User Async
        /// </summary>
        /// <returns>Logout Response</returns>
        public async Task<FXResponse> LogoutUser()
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();

            // Logging out does not clear anything in this class. Any session state lives in the
            // ControlManager.
            this.ControlManager.LogoutUser(response =>
            {
                // set the result on the task completion source
                // which will be exposed via its task property
                tcs.TrySetResult(response.Response);
            });

            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get User Session Override Check By Agent
        /// </summary>
        /// <param name="sClientCodes">Client Codes</param>
        /// <returns>Session Override Check Result</returns>
        public async Task<int> GetUserSessionOverrideCheckByAgent(string sClientCodes)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();

            // Unlike the other wrappers, this callback hands back a plain int, so the task yields
            // that value directly and not an FXResponse.
            this.ControlManager.UserSessionOverrideCheckByAgent(sClientCodes, onResponse =>
            {
                // set the result on the task completion source
                // which will be exposed via its task property
                tcs.TrySetResult(onResponse);
            });

            // await the completion of its task
            return await tcs.Task;
        }

        #region Get Balance Record Async

        /// <summary>
        /// Get Account Balance
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="date">Date</param>
        /// <returns>Balance Response</returns>
        public async Task<FXResponse> GetAccountBalance(string sClientCode, DateTime date)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // The branch code is read from the ControlManager when the call is made, not saved at
            // construction. A branch change between calls is picked up.
            this.ControlManager.FXMonitorBalanceUpdate(sClientCode, this.ControlManager.BranchCode, date, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get Period Account Balance
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="sDateFrom">Date From</param>
        /// <param name="sDateTo">Date To</param>
        /// <returns>Balance Response</returns>
        public async Task<FXResponse> GetPeriodAccountBalance(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // This is the date-range overload of the same ControlManager method. The range bounds
            // are passed as given, and no check is made here that from comes before to.
            this.ControlManager.FXMonitorBalanceUpdate(sClientCode, this.ControlManager.BranchCode, sDateFrom, sDateTo, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }


        #endregion

        #region Get Position Record Async

        /// <summary>
        /// Get Open Position Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="date">Current Date</param>
        /// <returns>List of Open Position</returns>
        public async Task<FXResponse> GetOpenPositionRecord(string sClientCode, DateTime date)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // This overload passes no branch code, unlike the balance calls above. Use the
            // overload below when the branch must be stated.
            this.ControlManager.FXMonitorOpenPositionUpdate(sClientCode, date, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get Open Position Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="nBranchCode">Branch Code</param>
        /// <param name="date">Current Date</param>
        /// <returns>List of Open Position</returns>
        public async Task<FXResponse> GetOpenPositionRecord(string sClientCode, int nBranchCode, DateTime date)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // The caller's branch code is used here in place of ControlManager.BranchCode.
            this.ControlManager.FXMonitorOpenPositionUpdate(sClientCode, nBranchCode, date, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get Consolidate Open Position Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="date">Current Date</param>
        /// <returns>List of Open Position</returns>
        public async Task<FXResponse> GetConsolidateOpenPositionRecord(string sClientCode, DateTime date)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // Consolidated positions come from a separate ControlManager method, not from a flag
            // on the open-position call.
            this.ControlManager.FXMonitorConsolidateOpenPositionUpdate(sClientCode, date, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }


        /// <summary>
        /// Get Period Open Position Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="sDateFrom">Date From</param>
        /// <param name="sDateTo">Date To</param>
        /// <returns>List of Open Position</returns>
        public async Task<FXResponse> GetPeriodOpenPositionRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // This is the date-range form of FXMonitorOpenPositionUpdate. The bounds are forwarded
            // unchanged.
            this.ControlManager.FXMonitorOpenPositionUpdate(sClientCode, sDateFrom, sDateTo, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get Consolidate Period Open Position Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="sDateFrom">Date From</param>
        /// <param name="sDateTo">Date To</param>
        /// <returns>List of Open Position</returns>
        public async Task<FXResponse> GetConsolidatePeriodOpenPositionRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // Consolidated period positions use their own ControlManager method, separate from the
            // plain period query.
            this.ControlManager.FXMonitorConsolidatePeriodOpenPositionUpdate(sClientCode, sDateFrom, sDateTo, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        #endregion

        #region Get Liquidation Record Async

        /// <summary>
        /// Get Liquidation Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="date">Current Date</param>
        /// <returns>List of Liquidation</returns>
        public async Task<FXResponse> GetLiquidationRecord(string sClientCode, DateTime date)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // Liquidation queries mirror the position queries: a single date here, with
            // consolidated and ranged variants below.
            this.ControlManager.FXMonitorLiquidationUpdate(sClientCode, date, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get Consolidate Liquidation Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="date">Current Date</param>
        /// <returns>List of Liquidation</returns>
        public async Task<FXResponse> GetConsolidateLiquidationRecord(string sClientCode, DateTime date)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // Consolidated liquidations have their own ControlManager method.
            this.ControlManager.FXMonitorConsolidateLiquidationUpdate(sClientCode, date, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get Period Liquidation Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="sDateFrom">Date From</param>
        /// <param name="sDateTo">Date To</param>
        /// <returns>List of Liquidation</returns>
        public async Task<FXResponse> GetPeriodLiquidationRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // This is the date-range overload of FXMonitorLiquidationUpdate. The bounds are
            // forwarded unchanged.
            this.ControlManager.FXMonitorLiquidationUpdate(sClientCode, sDateFrom, sDateTo, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get Consolidate Period Liquidation Record
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="sDateFrom">Date From</param>
        /// <param name="sDateTo">Date To</param>
        /// <returns>List of Liquidation</returns>
        public async Task<FXResponse> GetConsolidatePeriodLiquidationRecord(string sClientCode, DateTime sDateFrom, DateTime sDateTo)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // Consolidated period liquidations have their own ControlManager method.
            this.ControlManager.FXMonitorConsolidatePeriodLiquidationUpdate(sClientCode, sDateFrom, sDateTo, response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }

        #endregion        

        #region Market Order Handler Async

        /// <summary>
        /// Open Market Order
        /// </summary>
        /// <param name="sProductName">Product Name</param>
        /// <param name="nSize">Size</param>
        /// <param name="nSide">Side</param>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="nBatchID">Batch ID</param>
        /// <param name="numPrice">Price</param>
        /// <param name="nPriceDev">Price Dev</param>
        /// <returns>Market Order Response</returns>
        public async Task<FXResponse> OpenMarketOrder(string sProductName, decimal nSize, int nSide, string sClientCode, string sRefID, int nBatchID, decimal? numPrice, decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated, decimal? numUpperBarrier, decimal? numLowerBarrier, int nPriceDev, int nPriceType, int nLimitSettleType, bool blockUntilOrdersUpdate, int nSourceOrderType, string sRemark)
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // Order calls return their own task as well as taking a callback. Both are awaited,
            // and the callback supplies the value returned.
            Task<FXResponse> tsk;
            
            // The branch code comes from the ControlManager at call time. Every other argument is
            // forwarded in the same order, so the parameter order must stay in step with
            // CreateMarketOrderCommand.
            tsk = this.ControlManager.CreateMarketOrderCommand(sProductName, nSize, nSide, sClientCode, this.ControlManager.BranchCode, sRefID, nBatchID, numPrice, numLimitPrice, numStopPrice, dtActivated, numUpperBarrier, numLowerBarrier, nPriceDev, nPriceType, nLimitSettleType, blockUntilOrdersUpdate, nSourceOrderType, sRemark, onResponse => 
            {
                // The callback may run before or after tsk finishes. The result is buffered in tcs
                // either way, so the order of the two awaits does not lose it.
                tcs.TrySetResult(onResponse.Response);
            });

            // Awaiting tsk first means a faulted send throws here, before the callback is waited
            // for. The FXResponse inside tsk is dropped, and only the callback's response is
            // returned.
            await tsk;

            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Close Market Order
        /// </summary>
        /// <param name="openOrder">FX Open Order</param>
        /// <param name="numPrice">Price</param>
        /// <param name="nPriceDev">Price Dev</param>
        /// <returns>Market Order Response</returns>
        public async Task<FXResponse> CloseMarketOrder(FXOrderOpen openOrder, decimal nSize, decimal? numPrice, string sRefID, int nPriceDev, int nPriceType, bool blockUntilOrdersUpdate, int nSourceOrderType, string sRemark)
        {
            // Closing an open order follows the same two-task pattern as OpenMarketOrder.
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            Task<FXResponse> tsk;

            // The literal true is passed in the position that marks this command as a close. The
            // open-order overload takes its size and price from the arguments, not from openOrder.
            tsk = this.ControlManager.CreateMarketOrderCommand(openOrder, nSize, numPrice, true, sRefID, nPriceDev, nPriceType, blockUntilOrdersUpdate, nSourceOrderType, sRemark, onResponse =>
            {
                // As with opening, the value returned comes from the callback, not from tsk.
                tcs.TrySetResult(onResponse.Response);
            });

            // A fault in sending the command comes out here. A command that is sent but never
            // answered leaves the final await waiting.
            await tsk;

            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Close Market Order
        /// </summary>
        /// <param name="consolidateOrder">Consolidate Order</param>
        /// <param name="nSize">Size</param>
        /// <param name="numPrice">Price</param>
        /// <param name="sRefID">Reference ID</param>
        /// <param name="nPriceDev">Price Dev</param>
        /// <returns>Market Order Response</returns>
        public async Task<FXResponse> CloseMarketOrder(FXOrderConsolidate consolidateOrder, decimal nSize, decimal? numPrice, bool? bLimitStopCancel, string sLimitStopIDs, string sReduceToSizes, string sRefID, int nPriceDev, int nPriceType, bool blockUntilOrdersUpdate, int nSourceOrderType, string sRemark)
        {
            // Closing a consolidated order follows the same two-task pattern.
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            Task<FXResponse> tsk;

            // The literal true again marks a close. The limit/stop cancel flag, the IDs and the
            // reduce-to sizes are passed on as given; any parsing of the strings happens further
            // down.
            tsk = this.ControlManager.CreateMarketOrderCommand(consolidateOrder, nSize, numPrice, true, bLimitStopCancel, sLimitStopIDs, sReduceToSizes, sRefID, nPriceDev, nPriceType, blockUntilOrdersUpdate, nSourceOrderType, sRemark, onResponse =>
            {
                // Only the single Response is taken, although the settlement methods below read
                // Responses.
                tcs.TrySetResult(onResponse.Response);
            });

            // A send failure is raised here before the callback result is read.
            await tsk;

            // await the completion of its task
            return await tcs.Task;
        }
        #endregion

        /// <summary>
        /// Combine Settle Market Order
        /// </summary>
        /// <param name="nIDs">Order ID</param>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="nMarketCode">Market Code</param>
        /// <param name="nSide">Side</param>
        /// <param name="sSettleSizes">Settle Sizes</param>
        /// <param name="numSettlePrice">Settle Price</param>
        /// <param name="sLimitStopCancels">Limit / Stop Cancel Flags</param>
        /// <param name="sReduceIDs">Reduce Open Order IDs</param>
        /// <param name="sLimitStopIDs">Limit / Stop Order IDs</param>
        /// <param name="sReduceToSizes">Reduce To Sizes</param>
        /// <param name="blockUntilOrdersUpdate">Block UI Until Order Updated</param>
        public async Task<List<FXResponse>> CombineSettleMarketOrder(string nIDs, string sClientCode, int nMarketCode, int nSide, string sSettleSizes, decimal? numSettlePrice, string sLimitStopCancels, string sReduceIDs, string sLimitStopIDs, string sReduceToSizes, int nMaxDevRange, int nPriceType, bool blockUntilOrdersUpdate = false)
        {
            // Combined settlement can yield one response per order, so the source holds a list
            // taken from Responses and not the single Response.
            TaskCompletionSource<List<FXResponse>> tcs = new TaskCompletionSource<List<FXResponse>>();
            // The task from the ControlManager still carries one FXResponse, which is awaited and
            // dropped.
            Task<FXResponse> tsk;

            // The command is built first with batch ID 0, then sent through the CommandBuilder
            // overload of CreateMarketOrderCommand. The ID, size and flag strings are passed
            // without checks here.
            tsk = this.ControlManager.CreateMarketOrderCommand(CreateCombineSettleMarketOrderCommand(nIDs, sClientCode, nMarketCode, nSide, sSettleSizes, numSettlePrice, sLimitStopCancels, sReduceIDs, sLimitStopIDs, sReduceToSizes, 0, nMaxDevRange, nPriceType, blockUntilOrdersUpdate), onResponse =>
            {
                // If the callback's Responses is null, the task yields null and not an empty list.
                tcs.TrySetResult(onResponse.Responses);
            });

            // A fault in sending is raised here, and the list is returned only after the callback
            // has run.
            await tsk;

            // await the completion of its task
            return await tcs.Task;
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

        /// <summary>
        /// Settle Hedge Order
        /// </summary>
        /// <param name="sClientCode">Client Code</param>
        /// <param name="nMarketCode">Market Code</param>
        /// <param name="numSettleBidPrice">Settle Bid Price</param>
        /// <param name="numSettleAskPrice">Settle Ask Price</param>
        /// <param name="nIDs">Linked Open OrderIDs</param>
        /// <param name="sSettleSizes">Settle Sizes</param>
        /// <param name="sLimitStopCancels">Limit / Stop Cancel Flags</param>
        /// <param name="sAllLimitStopIDs">Limit / Stop Order IDs</param>
        /// <param name="sAllReduceToSizes">Reduce To Sizes</param>
        /// <param name="blockUntilOrdersUpdate">Block UI Until Order Updated</param>
        /// <param name="nSourceOrderType">Source Order Type</param>
        /// <param name="sRemark">Remark</param>
        /// <returns>List of Market Order Response</returns>
        public async Task<List<FXResponse>> HedgeSettleOrder(string sClientCode, int nMarketCode, decimal? numSettleBidPrice, decimal? numSettleAskPrice, string nIDs, string sSettleSizes, string sLimitStopCancels, string sAllLimitStopIDs, string sAllReduceToSizes, bool blockUntilOrdersUpdate = false, int nSourceOrderType = 25, string sRemark = null)
        {
            // Hedge settlement returns a list of responses, like combined settlement.
            TaskCompletionSource<List<FXResponse>> tcs = new TaskCompletionSource<List<FXResponse>>();
            Task<FXResponse> tsk;

            // The 0 passed after the prices sits in the same batch position as in the combined
            // settle. nSourceOrderType defaults to 25 when the caller leaves it out.
            tsk = this.ControlManager.HedgeSettle(sClientCode, nMarketCode, numSettleBidPrice, numSettleAskPrice, 0, nIDs, sSettleSizes, sLimitStopCancels, sAllLimitStopIDs, sAllReduceToSizes, blockUntilOrdersUpdate, nSourceOrderType, sRemark, onResponse =>
            {
                // The list comes from Responses. A null there gives a null result.
                tcs.TrySetResult(onResponse.Responses);
            });

            // Awaiting the send task first lets a send fault surface before the callback wait.
            await tsk;

            // await the completion of its task
            return await tcs.Task;
        }

        /// <summary>
        /// Get Limit Open Record Async
        /// </summary>
        /// <returns>List of Limit Orders</returns>
        public async Task<FXResponse> GetLimitOpenRecord()
        {
            // create a TaskCompletionSource with the expected result type
            TaskCompletionSource<FXResponse> tcs = new TaskCompletionSource<FXResponse>();
            // No client or date is passed. Which limit orders come back is decided inside the
            // ControlManager.
            this.ControlManager.FXMonitorLimitOpenUpdate(response =>
            {
                // set the result on the task completion source
                tcs.TrySetResult(response.Response);
            });
            // await the completion of its task
            return await tcs.Task;
        }
    }
}
