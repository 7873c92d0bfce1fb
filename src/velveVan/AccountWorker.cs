/*
 * Wraps account, order, login and session requests to a remote service as static async methods.
 * Each method builds a CommandBuilder, either inline or through a builder method, and sends it
 * through the ControlManager it is given. It then returns the raw NResultSet or NRecord, reads
 * RET_CODE, or maps the records into FX model objects. Date arguments become request ranges
 * through GenMessageRec. The TIME_* and SERVER_DATE_FORMAT constants shape log text and, in the
 * consolidated statement, the end of one query range. The settle-order statements read the
 * settlement lock from the manager's reference data and, when the server date equals the lock
 * date, merge several queries into one list in a fixed order.
 */
using teldaRex;
using teldaRex.Rec;
using zalleVan;
using belriNo;
using jaldaNia;
using QuoteClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace velveVan
{
    public static partial class AccountWorker
    {
        #region Private Properties

        /// <summary>
        /// This is used as a DateTime custom format, not as text to append. It holds no date or
        /// time specifiers, so ToString(TIME_START) yields the space and zeros as written, joined
        /// by the culture's time separator. The result is ' 00:00:00' for any input, which gives
        /// the log lines a fixed start-of-day time.
        /// </summary>
        public static readonly string TIME_START = " 00:00:00";
        /// <summary>
        /// Formatted the same way, this yields ' 23:59:59' whatever the date, and marks the
        /// end-of-day bound in the log text.
        /// </summary>
        public static readonly string TIME_END = " 23:59:59";
        /// <summary>
        /// Day and month are two digits and hours run 00 to 23, so 14:07:09 on day 5 of month 3
        /// prints '05/03/&lt;year&gt; 14:07:09'. The format is passed without a culture, so '/' and
        /// ':' become the current culture's date and time separators.
        /// </summary>
        public static readonly string SERVER_DATE_FORMAT = "dd/MM/yyyy HH:mm:ss";
        #endregion

        #region 2023 function

        /// <summary>
        /// Builds the request only, with the branch code as its single parameter at branch context
        /// level; the caller sends it. NoInlining, which is set on every method here, keeps each
        /// one as its own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CommandBuilder GetBranchCurrencyType(int nBranchCode)
        {
            CommandBuilder cmd = new CommandBuilder("GET_BRANCH_CURR_TYPE", (byte)CtxLevel.BRANCH_CODE);

            cmd.AddParam(nBranchCode);

            return cmd;
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Requests one day of balances for a client and maps the reply into
        /// FXClientAccountBackDate. The Prior* fields come from the PRIOR_ tags. Balance, Margin,
        /// Equity, FloatPL and the two margin fields come from the YES_ tags, and the Today* fields
        /// from the unprefixed tags. The time of day is dropped before sending, so 09:00 and 14:30
        /// on the same day ask for the same data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<FXClientAccountBackDate> GetAccountBalance(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            try
            {
                NResultSet nResult = await controlMgr.iFXRtnNResult(GetAccountBalanceCommand(sClientCode, nBranchCode, sSelectDate.Date));

                List<NRecord> listBalance = nResult.GetRecords();

                // With no records FirstOrDefault gives null, and that null is returned as is, so
                // callers must check for it. With several records, only the first in reply order
                // is kept.
                FXClientAccountBackDate balance = (from bl in listBalance
                                                   select new FXClientAccountBackDate
                                                   {
                                                       ClientCode = bl.GetValue(TagID.CLIENT_CODE),
                                                       PriorBalance = bl.GetDecimalValue(TagID.PRIOR_BALANCE),
                                                       PriorMargin = bl.GetDecimalValue(TagID.PRIOR_MARGIN),
                                                       PriorEquity = bl.GetDecimalValue(TagID.PRIOR_EQUITY),
                                                       PriorUsedMargin = bl.GetDecimalValue(TagID.PRIOR_USED_MARGIN),
                                                       PriorUsableMargin = bl.GetDecimalValue(TagID.PRIOR_USABLE_MARGIN),
                                                       PriorPL = bl.GetDecimalValue(TagID.PRIOR_PL),
                                                       Balance = bl.GetDecimalValue(TagID.YES_BALANCE),
                                                       Margin = bl.GetDecimalValue(TagID.YES_MARGIN),
                                                       Equity = bl.GetDecimalValue(TagID.YES_EQUITY),
                                                       FloatPL = bl.GetDecimalValue(TagID.YES_FLOAT_PL),
                                                       UsedMargin = bl.GetDecimalValue(TagID.YES_USED_MARGIN),
                                                       UsableMargin = bl.GetDecimalValue(TagID.YES_USABLE_MARGIN),
                                                       TodayBalance = bl.GetDecimalValue(TagID.BALANCE),
                                                       TodayMargin = bl.GetDecimalValue(TagID.MARGIN),
                                                       TodayEquity = bl.GetDecimalValue(TagID.EQUITY),
                                                       TodayUsedMargin = bl.GetDecimalValue(TagID.USED_MARGIN),
                                                       TodayUsableMargin = bl.GetDecimalValue(TagID.USABLE_MARGIN),
                                                       ValueDate = bl.GetCDateTimeValue(TagID.VALUE_DATE),
                                                   }).FirstOrDefault();   //ClientCode is unique
                return balance;
            }
            catch (Exception ex)
            {
                // The exception is written to the debug log and then rethrown, so the caller still
                // receives the failure.
                DebugLibrary.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Account balance by period
        /// </summary>
        /// <param name="controlMgr"></param>
        /// <param name="sClientCode"></param>
        /// <param name="sDateFrom"></param>
        /// <param name="sDateTo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> GetAccountBalanceByPeriod(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            try
            {
                // Of these strings, only the two built from TIME_START and TIME_END appear in the
                // log line below. The request itself gets the DateTime values with their time of
                // day, unlike GetAccountBalance, which sends only the date.
                string sDateFromTxt = sDateFrom.ToString(SERVER_DATE_FORMAT);
                string sDateToTxt = sDateTo.ToString(SERVER_DATE_FORMAT);
                string sServerTimeFrom = sDateFrom.ToString(TIME_START);
                string sServerTimeTo = sDateTo.ToString(TIME_END);

                // This uses the two-date overload of the balance command builder, so one call
                // covers the whole period.
                NResultSet nResult = await controlMgr.iFXRtnNResult(GetAccountBalanceCommand(sClientCode, nBranchCode, sDateFrom, sDateTo));

                // The line is logged only after the reply arrives, so a failed request leaves just
                // the exception entry from the catch block.
                DebugLibrary.WriteInfo("[HIST][BA]", "ClientCode=" + sClientCode + ",DateFrom=" + sServerTimeFrom + ",DateTo=" + sServerTimeTo);

                return nResult;
            }
            catch (Exception ex)
            {
                DebugLibrary.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Fetches one day of open positions and folds each record into an FXOrderConsolidate of
        /// product, net quantity and consolidated value. It sends the same outstanding-order
        /// command as GetAccountOutstandingOrder; the two differ only in the fields they read and
        /// keep.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<List<FXOrderConsolidate>> GetAccountConsolidateOutstandingOrder(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            string sSelectDateFrom = sSelectDate.ToString(SERVER_DATE_FORMAT);
            string sSelectDateTo = sSelectDate.ToString(SERVER_DATE_FORMAT);
            string sServerTimeFrom = sSelectDate.ToString(TIME_START);
            string sServerTimeTo = sSelectDate.ToString(TIME_END);

            try
            {
                // The range is built from the date alone, so both ends fall on the same calendar
                // day whatever time sSelectDate carries.
                NResultSet nResult = await controlMgr.iFXRtnNResult(GetAccountOutstandingOrderCommand(sClientCode, nBranchCode,
                    GenMessageRec.GetDateFrom(sSelectDate.Date),
                    GenMessageRec.GetDateTo(sSelectDate.Date)));

                List<NRecord> listResult = nResult.GetRecords();

                // RetCode and the server message are logged but not tested. A nonzero code with no
                // records therefore still yields an empty list, not an exception.
                DebugLibrary.WriteInfo("[OPEN]", "ClientCode=" + sClientCode + ",DateFrom=" + sServerTimeFrom + ",DateTo=" + sServerTimeTo + ",RetCode=" + nResult.GetRetCode() + ",SeverMsg=" + nResult.GetServerMsg());

                List<FXOrderConsolidate> list = (from order in listResult

                                                 select new FXOrderConsolidate
                                                 {
                                                     // NetQty stays the raw text of its tag, while
                                                     // ConsValue is read as a decimal.
                                                     ProductCode = order.GetValue(TagID.PRODUCT_CODE),
                                                     NetQty = order.GetValue(TagID.NET_QTY),
                                                     ConsValue = order.GetDecimalValue(TagID.CONS_VALUE),
                                                 }).ToList();

                return list;

            }
            catch (Exception ex)
            {
                DebugLibrary.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Fetches one day of open orders and maps each record to an FXOrderOpen. An empty reply
        /// gives an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<List<FXOrderOpen>> GetAccountOutstandingOrder(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            string sSelectDateFrom = sSelectDate.ToString(SERVER_DATE_FORMAT);
            string sSelectDateTo = sSelectDate.ToString(SERVER_DATE_FORMAT);
            string sServerTimeFrom = sSelectDate.ToString(TIME_START);
            string sServerTimeTo = sSelectDate.ToString(TIME_END);

            try
            {
                NResultSet nResult = await controlMgr.iFXRtnNResult(GetAccountOutstandingOrderCommand(sClientCode, nBranchCode,
                    GenMessageRec.GetDateFrom(sSelectDate.Date),
                    GenMessageRec.GetDateTo(sSelectDate.Date)));

                List<NRecord> listResult = nResult.GetRecords();

                DebugLibrary.WriteInfo("[OPEN]", "ClientCode=" + sClientCode + ",DateFrom=" + sServerTimeFrom + ",DateTo=" + sServerTimeTo + ",RetCode=" + nResult.GetRetCode() + ",SeverMsg=" + nResult.GetServerMsg());

                List<FXOrderOpen> list = (from order in listResult

                                          select new FXOrderOpen
                                          {
                                              // The order number is read as long and cast to int
                                              // under C#'s default unchecked arithmetic, so values
                                              // above int.MaxValue wrap: 2147483648 becomes
                                              // -2147483648. TradeDate is parsed with a pattern
                                              // equal to SERVER_DATE_FORMAT. Volume comes from the
                                              // available-quantity tag.
                                              IntOrderNo = (int)(order.GetLongValue(TagID.ORDER_NO)),
                                              ProductCode = order.GetValue(TagID.PRODUCT_CODE),
                                              TradeDate = GenMessageRec.GetDateTimeFromServer(order.GetValue(TagID.ACCEPT_DATE), "dd/MM/yyyy HH:mm:ss"), //convert to datetime value
                                              Buysell = order.GetValue(TagID.BUY_SELL),
                                              Price = order.GetDecimalValue(TagID.PRICE),
                                              Volume = order.GetValue(TagID.AVAIL_QTY),

                                              Unit = order.GetValue(TagID.UNIT),
                                              Turnover = order.GetValue(TagID.TURNOVER),
                                              Dealer = order.GetValue(TagID.DEALER),
                                          }).ToList();
                return list;
            }
            catch (Exception ex)
            {
                DebugLibrary.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// This period variant returns the raw result set for the caller to map. Both range ends
        /// keep the times of sDateFrom and sDateTo instead of being cut to the date.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> GetAccountConsolidateOutstandingOrderByPeriod(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            string sSelectDateFrom = sDateFrom.ToString(SERVER_DATE_FORMAT);
            string sSelectDateTo = sDateTo.ToString(SERVER_DATE_FORMAT);
            string sServerTimeFrom = sDateFrom.ToString(TIME_START);
            string sServerTimeTo = sDateTo.ToString(TIME_END);

            try
            {
                NResultSet nResult = await controlMgr.iFXRtnNResult(GetAccountOutstandingOrderCommand(sClientCode, nBranchCode,
                    GenMessageRec.GetDateFrom(sDateFrom),
                    GenMessageRec.GetDateTo(sDateTo)));

                List<NRecord> listResult = nResult.GetRecords();

                // The [OPEN-CO] tag lets these entries be told apart from the [OPEN] lines, even
                // though the request is the same outstanding-order command.
                DebugLibrary.WriteInfo("[OPEN-CO]", "ClientCode=" + sClientCode + ",DateFrom=" + sServerTimeFrom + ",DateTo=" + sServerTimeTo + ",RetCode=" + nResult.GetRetCode() + ",SeverMsg=" + nResult.GetServerMsg());

                return nResult;
            }
            catch (Exception ex)
            {
                DebugLibrary.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sends the same request as the consolidated period method above; only the log tag
        /// differs, and the caller decides how to read the records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> GetAccountOutstandingOrderByPeriod(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            string sSelectDateFrom = sDateFrom.ToString(SERVER_DATE_FORMAT);
            string sSelectDateTo = sDateTo.ToString(SERVER_DATE_FORMAT);
            string sServerTimeFrom = sDateFrom.ToString(TIME_START);
            string sServerTimeTo = sDateTo.ToString(TIME_END);

            try
            {
                NResultSet nResult = await controlMgr.iFXRtnNResult(GetAccountOutstandingOrderCommand(sClientCode, nBranchCode,
                    GenMessageRec.GetDateFrom(sDateFrom),
                    GenMessageRec.GetDateTo(sDateTo)));

                List<NRecord> listResult = nResult.GetRecords();

                DebugLibrary.WriteInfo("[OPEN]", "ClientCode=" + sClientCode + ",DateFrom=" + sServerTimeFrom + ",DateTo=" + sServerTimeTo + ",RetCode=" + nResult.GetRetCode() + ",SeverMsg=" + nResult.GetServerMsg());

                return nResult;
            }
            catch (Exception ex)
            {
                DebugLibrary.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the closed orders for a statement. The path depends on whether the server's
        /// current date equals the settlement lock date, not on sSelectDate. On the lock date, the
        /// not-settled closes for the lock date come first, then the settled closes for today's
        /// server date. On any other day, only the settled closes for sSelectDate are fetched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<List<FXOrderClose>> GetAccountStatementSettleOrder(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            string sSelectDateFrom = sSelectDate.ToString(SERVER_DATE_FORMAT);
            string sSelectDateTo = sSelectDate.ToString(SERVER_DATE_FORMAT);
            string sServerTimeFrom = sSelectDate.ToString(TIME_START);
            string sServerTimeTo = sSelectDate.ToString(TIME_END);
            // The server time is read once, so the lock test and the settled-order range below use
            // the same instant.
            DateTime srvDate = TimeZoneUtil.ServerDateTime();
            // The as cast gives null when the stored object is absent or of another type. The next
            // line then throws NullReferenceException, and because this method has no try block,
            // nothing goes through WriteException.
            FXSettLock fxSettLock = controlMgr.fxRefData.Get(FXRefKey.SettLock) as FXSettLock;

            // DateTime equality compares ticks, so the test holds only when LockDate has no
            // time-of-day part. A LockDate at 08:00 on the same day never matches srvDate.Date.
            bool bIsLockDate = fxSettLock.LockDate == srvDate.Date;

            DebugLibrary.WriteDebug(DebugLevel.FLOW, "<GetAccountStmSettleOrder>", "ClientCode=" + sClientCode + ",serverDate=" + srvDate.Date + ",fxSettLock.LockDate=" + fxSettLock.LockDate + ",bIsLockDate=" + bIsLockDate);

            if (bIsLockDate)
            {
                sSelectDateFrom = fxSettLock.LastTradeDateTimeFormat;
                sSelectDateTo = sSelectDate.ToString(SERVER_DATE_FORMAT);

                // Rows are appended in query order without de-duplication, so a close returned by
                // two queries appears twice.
                List<FXOrderClose> orders = new List<FXOrderClose>();
                List<FXOrderClose> ordersHisCls = new List<FXOrderClose>();

                ordersHisCls = await GetListAccountStatementSettleOrder(controlMgr, "CUST_CLIENT_NO_SETTLE_CLOSE_ORDER",
                    sClientCode, nBranchCode,
                    GenMessageRec.GetDateFrom(fxSettLock.LockDate),
                    GenMessageRec.GetDateTo(fxSettLock.LockDate));

                // An empty first reply leads to a second request with the same command and
                // lock-date range. Its rows, if any, are used in place of the first reply.
                if (ordersHisCls.Count > 0)
                    orders.AddRange(ordersHisCls);
                else
                {
                    List<FXOrderClose> ordersUnSettled = await GetListAccountStatementSettleOrder(controlMgr, "CUST_CLIENT_NO_SETTLE_CLOSE_ORDER",
                        sClientCode, nBranchCode,
                        GenMessageRec.GetDateFrom(fxSettLock.LockDate),
                        GenMessageRec.GetDateTo(fxSettLock.LockDate));

                    if (ordersUnSettled.Count > 0)
                        orders.AddRange(ordersUnSettled);
                }

                // This range uses srvDate, not sSelectDate, so on the lock date the settled part
                // always reflects the server's current day whatever date was asked for.
                List<FXOrderClose> ordersSettled = await GetListAccountStatementSettleOrder(controlMgr, "CUST_CLIENT_SETTLE_CLOSE_ORDER",
                    sClientCode, nBranchCode,
                    GenMessageRec.GetDateFrom(srvDate),
                    GenMessageRec.GetDateTo(srvDate));

                if (ordersSettled.Count > 0)
                    orders.AddRange(ordersSettled);

                DebugLibrary.WriteInfo("[SETTLED]", "COUNT=" + orders.Count);

                return orders;
            }
            else
            {

                // Outside the lock date, only the settled closes for the requested day are
                // returned, with its time of day dropped.
                List<FXOrderClose> orders = await GetListAccountStatementSettleOrder(controlMgr, "CUST_CLIENT_SETTLE_CLOSE_ORDER",
               sClientCode, nBranchCode,
               GenMessageRec.GetDateFrom(sSelectDate.Date),
               GenMessageRec.GetDateTo(sSelectDate.Date));

                DebugLibrary.WriteInfo("[SETTLED]", "COUNT=" + orders.Count);

                return orders;
            }
        }

        /// <summary>
        /// Uses the same lock-date split as GetAccountStatementSettleOrder but for consolidated
        /// rows, and both branches end with one more not-settled query. That last query runs from
        /// the lock's last trade time to the current server time. On the lock date the order is
        /// lock-date not-settled rows, settled rows for today, then that trailing range. Otherwise
        /// it is not-settled rows from four days back, settled rows for sSelectDate, then the same
        /// trailing range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<List<FXOrderConsolidateHistorical>> GetAccountStatementConsolidateSettleOrder(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sSelectDate)
        {
            string sSelectDateFrom = sSelectDate.ToString(SERVER_DATE_FORMAT);
            string sSelectDateTo = sSelectDate.ToString(SERVER_DATE_FORMAT);
            string sServerTimeFrom = sSelectDate.ToString(TIME_START);
            string sServerTimeTo = sSelectDate.ToString(TIME_END);
            DateTime srvDate = TimeZoneUtil.ServerDateTime();
            // The lookup and null behaviour are the same as in the settle-order method above, and
            // LockDate must again carry no time of day for the match below to succeed.
            FXSettLock fxSettLock = controlMgr.fxRefData.Get(FXRefKey.SettLock) as FXSettLock;

            bool bIsLockDate = fxSettLock.LockDate == srvDate.Date;

            DebugLibrary.WriteDebug(DebugLevel.FLOW, "<GetAccountStmSettleOrder>", "ClientCode=" + sClientCode + ",serverDate=" + srvDate.Date + ",fxSettLock.LockDate=" + fxSettLock.LockDate + ",bIsLockDate=" + bIsLockDate);

            if (bIsLockDate)
            {
                sSelectDateFrom = fxSettLock.LastTradeDateTimeFormat;
                sSelectDateTo = sSelectDate.ToString(SERVER_DATE_FORMAT);

                List<FXOrderConsolidateHistorical> orders = new List<FXOrderConsolidateHistorical>();
                List<FXOrderConsolidateHistorical> ordersHis = new List<FXOrderConsolidateHistorical>();
                ordersHis = await GetListAccountStatementConsolidateSettleOrder(controlMgr, "CUST_CLIENT_NO_SETTLE_CLOSE_CO",
                    sClientCode, nBranchCode,
                    GenMessageRec.GetDateFrom(fxSettLock.LockDate),
                    GenMessageRec.GetDateTo(fxSettLock.LockDate));

                // An empty first reply leads to two more identical requests, and rows from both
                // are appended in turn.
                if (ordersHis.Count > 0)
                    orders.AddRange(ordersHis);
                else
                {
                    List<FXOrderConsolidateHistorical> ordersSettledNoClose = await GetListAccountStatementConsolidateSettleOrder(controlMgr, "CUST_CLIENT_NO_SETTLE_CLOSE_CO",
                        sClientCode, nBranchCode,
                        GenMessageRec.GetDateFrom(fxSettLock.LockDate),
                        GenMessageRec.GetDateTo(fxSettLock.LockDate));

                    if (ordersSettledNoClose.Count > 0)
                        orders.AddRange(ordersSettledNoClose);

                    List<FXOrderConsolidateHistorical> ordersUnSettled = await GetListAccountStatementConsolidateSettleOrder(controlMgr, "CUST_CLIENT_NO_SETTLE_CLOSE_CO",
                        sClientCode, nBranchCode,
                        GenMessageRec.GetDateFrom(fxSettLock.LockDate),
                        GenMessageRec.GetDateTo(fxSettLock.LockDate));

                    if (ordersUnSettled.Count > 0)
                        orders.AddRange(ordersUnSettled);
                }

                // This range uses the server's current day, not the requested date.
                List<FXOrderConsolidateHistorical> ordersSettled = await GetListAccountStatementConsolidateSettleOrder(controlMgr, "CUST_CLIENT_SETTLE_CLOSE_CO",
                    sClientCode, nBranchCode,
                    GenMessageRec.GetDateFrom(srvDate),
                    GenMessageRec.GetDateTo(srvDate));

                if (ordersSettled.Count > 0)
                    orders.AddRange(ordersSettled);

                // This range runs from the last trade time held by the lock object up to the
                // current server time, the same clock used elsewhere. Both ends use the
                // server date text format.
                List<FXOrderConsolidateHistorical> orderForex = await GetListAccountStatementConsolidateSettleOrder(controlMgr, "CUST_CLIENT_NO_SETTLE_CLOSE_CO",
                    sClientCode, nBranchCode,
                    fxSettLock.LastTradeDateTimeFormat,
                    TimeZoneUtil.ServerDateTime().ToString(AccountWorker.SERVER_DATE_FORMAT));

                // Rows from this range can overlap those already gathered for the lock date; all
                // of them are kept.
                if (orderForex.Count > 0)
                    orders.AddRange(orderForex);

                DebugLibrary.WriteInfo("[SETTLED-CO]", "COUNT=" + orders.Count);

                return orders;
            }
            else
            {
                // The start keeps sSelectDate's time of day because AddDays(-4) is applied without
                // .Date, while the end uses the date alone. For example, day 10 at 09:00 gives a
                // start of day 6 at 09:00 and an end of day 10 at 00:00 before GenMessageRec
                // builds the bounds.
                List<FXOrderConsolidateHistorical> ordersSettledNoClose = await GetListAccountStatementConsolidateSettleOrder(controlMgr, "CUST_CLIENT_NO_SETTLE_CLOSE_CO",
                 sClientCode, nBranchCode,
                 GenMessageRec.GetDateFrom(sSelectDate.AddDays(-4)),
                 GenMessageRec.GetDateTo(sSelectDate.Date));

                List<FXOrderConsolidateHistorical> orders = new List<FXOrderConsolidateHistorical>();

                if (ordersSettledNoClose.Count > 0)
                    orders.AddRange(ordersSettledNoClose);

                List<FXOrderConsolidateHistorical> ordersSettled = await GetListAccountStatementConsolidateSettleOrder(controlMgr, "CUST_CLIENT_SETTLE_CLOSE_CO",
                 sClientCode, nBranchCode,
                 GenMessageRec.GetDateFrom(sSelectDate.Date),
                 GenMessageRec.GetDateTo(sSelectDate.Date));

                if (ordersSettled.Count > 0)
                    orders.AddRange(ordersSettled);

                // This query runs in this branch too, so the trailing range from the lock's last
                // trade time is fetched even when today is not the lock date.
                List<FXOrderConsolidateHistorical> orderForex = await GetListAccountStatementConsolidateSettleOrder(controlMgr, "CUST_CLIENT_NO_SETTLE_CLOSE_CO",
                    sClientCode, nBranchCode,
                    fxSettLock.LastTradeDateTimeFormat,
                    TimeZoneUtil.ServerDateTime().ToString(AccountWorker.SERVER_DATE_FORMAT));

                if (orderForex.Count > 0)
                    orders.AddRange(orderForex);

                // Unlike the lock branch, this log line records srvDate and the lock flag along
                // with the count.
                DebugLibrary.WriteInfo("[CO]", ">> ClientCode=" + sClientCode + ",srvDate=" + srvDate + ",bIsLockDate=" + bIsLockDate + ",count=" + orders.Count);

                return orders;
            }
        }

        /// <summary>
        /// Returns the raw reply for settled consolidated closes over a period, with both ends
        /// keeping their time of day. With no try block here, failures propagate without a
        /// WriteException entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> GetAccountStatementConsolidateSettleOrderByPeriod(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            string sSelectDateFrom = sDateFrom.ToString(SERVER_DATE_FORMAT);
            string sSelectDateTo = sDateTo.ToString(SERVER_DATE_FORMAT);
            string sServerTimeFrom = sDateFrom.ToString(TIME_START);
            string sServerTimeTo = sDateTo.ToString(TIME_END);

            NResultSet nResult = await controlMgr.iFXRtnNResult(GetAccountStatementOrderCommand("CUST_CLIENT_SETTLE_CLOSE_CO", sClientCode, nBranchCode,
                GenMessageRec.GetDateFrom(sDateFrom),
                GenMessageRec.GetDateTo(sDateTo)));

            return nResult;
        }

        /// <summary>
        /// This is the order-level counterpart of the method above: the same range handling and raw
        /// reply, but for settled close orders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> GetAccountStatementSettleOrderByPeriod(ControlManager controlMgr, string sClientCode, int nBranchCode, DateTime sDateFrom, DateTime sDateTo)
        {
            string sSelectDateFrom = sDateFrom.ToString(SERVER_DATE_FORMAT);
            string sSelectDateTo = sDateTo.ToString(SERVER_DATE_FORMAT);
            string sServerTimeFrom = sDateFrom.ToString(TIME_START);
            string sServerTimeTo = sDateTo.ToString(TIME_END);

            NResultSet nResult = await controlMgr.iFXRtnNResult(GetAccountStatementOrderCommand("CUST_CLIENT_SETTLE_CLOSE_ORDER", sClientCode, nBranchCode,
                GenMessageRec.GetDateFrom(sDateFrom),
                GenMessageRec.GetDateTo(sDateTo)));

            return nResult;
        }

        /// <summary>
        /// The trade date, session, client and branch all go to GetProductListCommand, and the
        /// reply comes back unmapped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> GetProductList(ControlManager controlMgr, DateTime dtTrade, string sSessionID, string sClientCode, int nBranchCode)
        {
            NResultSet nResult = await controlMgr.iFXRtnNResult(GetProductListCommand(dtTrade, sSessionID, sClientCode, nBranchCode));

            return nResult;
        }

        /// <summary>
        /// Sends the current and new password with the agent flag and returns the server's RET_CODE
        /// as is; interpreting the code is left to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<int> SetUserPassword(ControlManager controlMgr, string sSessionID, bool bAgent, string sPwd, string newPwd)
        {
            try
            {
                NRecord nResult = await controlMgr.iFXRtnNRecord(RemoteService.SEND_UPDATE_ACC_PASSWORD_REQUEST, SetUserPasswordCommand(sSessionID, bAgent, sPwd, newPwd));
                int retCode = nResult.GetIntValue(TagID.RET_CODE);
                return retCode;
            }
            catch (Exception ex)
            {
                DebugLibrary.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// This agent variant uses a different remote service and command builder and has no agent
        /// flag, but returns RET_CODE the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<int> SetUserAgentPassword(ControlManager controlMgr, string sSessionID, string sPwd, string newPwd)
        {
            try
            {
                NRecord nResult = await controlMgr.iFXRtnNRecord(RemoteService.SEND_SET_ACC_AGENT_PASSWORD_REQUEST, SetUserPasswordCommand_Agent(sSessionID, sPwd, newPwd));
                int retCode = nResult.GetIntValue(TagID.RET_CODE);
                return retCode;
            }
            catch (Exception ex)
            {
                DebugLibrary.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Logs a client in on an agent's session and returns RET_CODE from the reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<int> LoginClientByAgent(ControlManager controlMgr, string sSessionID, string sClientCode, int nBranchCode, string sPassword)
        {
            NRecord response = await controlMgr.iFXRtnNRecord(RemoteService.SEND_LOGIN_CLIENT_BY_AGENT_REQUEST, GetLoginClientByAgentCommand(sSessionID, sClientCode, nBranchCode, sPassword));

            int userType = response.GetIntValue(TagID.USER);

            // Enum.Parse accepts any integer text, even one that no UserType member has, so this
            // line throws only for non-numeric text, which int.ToString never produces.
            UserType ut = (UserType)Enum.Parse(typeof(UserType), userType.ToString());

            int retCode = response.GetIntValue(TagID.RET_CODE);

            return retCode;
        }

        /// <summary>
        /// Parameters are added as session, client code, branch code and password, at agent context
        /// level. The command is returned unsent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CommandBuilder GetLoginClientByAgentCommand(string sSessionID, string sClientCode, int nBranchCode, string sPassword)
        {
            CommandBuilder cmd = new CommandBuilder(RequestCmdID.LOGIN_CLIENT, (byte)CtxLevel.AGENT);

            cmd.AddParam(sSessionID);
            cmd.AddParam(sClientCode);
            cmd.AddParam(nBranchCode);
            cmd.AddParam(sPassword);

            return cmd;
        }

        /// <summary>
        /// Logs a client out on an agent's session and returns RET_CODE from the reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<int> LogoutClientByAgent(ControlManager controlMgr, string sSessionID, string sClientCode, int nBranchCode)
        {
            NRecord response = await controlMgr.iFXRtnNRecord(RemoteService.SEND_LOGOUT_CLIENT_BY_AGENT_REQUEST, GetLogoutClientByAgentCommand(sSessionID, sClientCode, nBranchCode));

            return response.GetIntValue(TagID.RET_CODE);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CommandBuilder GetLogoutClientByAgentCommand(string sSessionID, string sClientCode, int nBranchCode)
        {
            // The same three identifying parameters as the login command are added, without the
            // password.
            CommandBuilder cmd = new CommandBuilder(RequestCmdID.LOGOUT_CLIENT, (byte)CtxLevel.AGENT);

            cmd.AddParam(sSessionID);
            cmd.AddParam(sClientCode);
            cmd.AddParam(nBranchCode);

            return cmd;
        }
        #region
        /// <summary>
        /// Sends the override check for sClientCodes and wraps the single reply record into a
        /// one-item list of CtxUserAction. The returned FXResultSet carries that list plus RET_CODE
        /// and CS_MESSAGE, and none of these fields is tested here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<FXResultSet> getUserSessionOverrideCheckByAgent(ControlManager controlMgr, string sClientCodes, int nBranchCode)
        {
            NRecord response = await controlMgr.iFXRtnNRecord(RemoteService.SEND_GET_SESSION_OVERRIDE_CHECK_BY_AGENT_REQUEST, getUserSessionOverrideCheckByAgentCommand(sClientCodes, nBranchCode));

            // The client code in the result comes from the reply, not from the argument.
            string sClientCode = response.GetValue(TagID.CLIENT_CODE);

            List<CtxUserAction> ctxUserActionList = new List<CtxUserAction>();

            DebugLibrary.WriteInfo("RecNum:", response.RecID.ToString());

            CtxUserAction ctxUserAction = new CtxUserAction(
                                                sClientCode,
                                                response.GetValue(TagID.TRADING_ACCOUNT_ID));

            ctxUserActionList.Add(ctxUserAction);

            FXResultSet _FXResultSet = new FXResultSet();

            _FXResultSet.Object = ctxUserActionList;
            _FXResultSet.RetCode = response.GetIntValue(TagID.RET_CODE);
            _FXResultSet.Message = response.GetValue(TagID.CS_MESSAGE);

            return _FXResultSet;
        }

        /// <summary>
        /// Pass-through that returns the client list with effective margin unmapped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> GetClientListWithEffMarginByAgent(ControlManager controlMgr, string sSessionID)
        {
            NResultSet resultSet = await controlMgr.iFXRtnNResult(RemoteService.SEND_ADMIN_VIEW_CLIENT_LIST_WITH_EFF_MARGIN_BY_AGENT_REQUEST, ClientListWithEffMarginByAgentCommand(sSessionID));
            return resultSet;
        }
        #endregion
        /// <summary>
        /// Builds the logout command inline with only the time-zone offset and sends it through the
        /// WithConn call, then returns RET_CODE. The two debug lines echo the reply's CS_MESSAGE
        /// and TIMEZONE_OFFSET fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<int> LogoutUser(ControlManager controlMgr)
        {
            CommandBuilder cmd = new CommandBuilder(RequestCmdID.LOGOUT_USER, (byte)CtxLevel.AGENT);

            cmd.AddParam(RequestParamID.TIMEZONE_OFFSET, TimeZoneUtil.TimeZoneOffset);

            NRecord response = await controlMgr.iFXRtnNRecordWithConn(RemoteService.SEND_LOGOUT_REQUEST, cmd);

            int nRetCode = response.GetIntValue(TagID.RET_CODE);

            DebugLibrary.WriteDebug(DebugLevel.FLOW, "<LogoutUser>", "excep:" + response.GetValue(TagID.CS_MESSAGE));

            DebugLibrary.WriteDebug(DebugLevel.FLOW, "<LogoutUser>", "nRetCode:" + response.GetIntValue(TagID.RET_CODE) + ",dateTime:" + response.GetValue(TagID.TIMEZONE_OFFSET));

            return nRetCode;
        }

        /// <summary>
        /// Authenticates and returns the whole reply unread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> AuthUser(ControlManager controlMgr, string sSessionID, bool bAgent, string sLoginID)
        {
            CommandBuilder cmd = AuthUserCommand(sSessionID, bAgent, sLoginID);

            NResultSet resultSet = await controlMgr.iFXRtnNResult(RemoteService.SEND_AUTHENTICATE_USER_REQUEST, cmd);

            return resultSet;
        }

        /// <summary>
        /// For logout user
        /// </summary>
        /// <param name="controlMgr"></param>
        /// <param name="sSessionID"></param>
        /// <param name="bAgent"></param>
        /// <param name="sLoginID"></param>
        /// <param name="isLogoutUser"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task AuthUser(ControlManager controlMgr, string sSessionID, bool bAgent, string sLoginID, bool isLogoutUser)
        {
            // This overload goes through SendCommand and reads no reply, so the caller gets no
            // result. The task completes when SendCommand's task does.
            CommandBuilder cmd = AuthUserCommand(sSessionID, bAgent, sLoginID, isLogoutUser);

            await controlMgr.SendCommand(RemoteService.SEND_AUTHENTICATE_USER_REQUEST, cmd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NRecord> RefreshLatestSetting(ControlManager controlMgr, string sSessionID, bool bAgent, int nBranchCode)
        {
            // Asks for the latest server settings at CONTRA_LVL_CLR context, sending the local
            // time-zone offset and the current server time.
            CommandBuilder cmd = new CommandBuilder(RequestCmdID.GET_LATEST_SETTING, (byte)CtxLevel.CONTRA_LVL_CLR);

            cmd.AddParam(RequestParamID.TIMEZONE_OFFSET, TimeZoneUtil.TimeZoneOffset);
            // The literal pattern matches SERVER_DATE_FORMAT, so the market time has the same text
            // layout as the other date strings here.
            cmd.AddParam(RequestParamID.MARKET_TIME, TimeZoneUtil.ServerDateTime().ToString("dd/MM/yyyy HH:mm:ss"));

            NRecord nResult = await controlMgr.iFXRtnNRecordWithConn(RemoteService.SEND_SERVER_SETTING_REQUEST, cmd);

            DebugLibrary.WriteDebug(DebugLevel.FLOW, "<GetLatestSetting>", "nRetCode:" + nResult.GetIntValue(TagID.RET_CODE) + ",dateTime:" + nResult.GetValue(TagID.TIMEZONE_OFFSET));

            return nResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<NResultSet> GetClientClusterView(ControlManager controlMgr)
        {
            // The command id alone selects the cluster listing at user context level; no
            // parameters are added.
            CommandBuilder cmd = new CommandBuilder(RequestCmdID.CUST_ACC_CLUSTER_TXT, (byte)CtxLevel.USER);

            NResultSet resultSet = await controlMgr.iFXRtnNResult(RemoteService.SEND_ACC_ADM_QUERY_LIST_REQUEST, cmd);

            return resultSet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<FXLogin> LoginUserByFrontEnd(ControlManager controlMgr, string sLoginID, string sPassword, bool bOverride, string sFrontEnd)
        {
            // The time-zone id is read from TimeZoneUtil at call time. bOverride and the front-end
            // name are forwarded unchanged, and the reply is wrapped in FXLogin.
            NResultSet resultSet = await controlMgr.iFXRtnNResult(RemoteService.SEND_LOGIN_REQUEST, LoginUserCommand(sLoginID, sPassword, bOverride, TimeZoneUtil.GetTimeZoneInfoID(), sFrontEnd));
            return new FXLogin(resultSet);
        }
        /// <summary>
        /// For auto switch, call this function.
        /// </summary>
        /// <param name="controlMgr"></param>
        /// <param name="sSessionID"></param>
        /// <param name="sNewLoginID"></param>
        /// <param name="bAgent"></param>
        /// <param name="sServerName"></param>
        /// <param name="nSourceType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<FXLogin> LoginUserByAutoSwitch(ControlManager controlMgr, string sSessionID, string sNewLoginID, bool bAgent, string sServerName, int nSourceType)
        {
            // sSessionID and sNewLoginID take the first two slots and override is fixed to false.
            // The int nSourceType selects the LoginUserCommand overload that takes a source type
            // instead of a front-end name.
            NResultSet resultSet = await controlMgr.iFXRtnNResult(RemoteService.SEND_LOGIN_REQUEST, LoginUserCommand(sSessionID, sNewLoginID, false, TimeZoneUtil.GetTimeZoneInfoID(), nSourceType));
            return new FXLogin(resultSet);
        }

        /// <summary>
        /// This function is for using auto switch after login successfully.
        /// </summary>
        /// <param name="controlMgr"></param>
        /// <param name="sSessionID"></param>
        /// <param name="sClientCodeOlds"></param>
        /// <param name="nBranchCodeOld"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async static Task<int> LoginClientUserByAutoSwitch(ControlManager controlMgr, string sSessionID, string sClientCodeOlds, int nBranchCodeOld)
        {
            // GetIntValueTask is called on the pending Task<NResultSet> itself, not on a result
            // set. The await applies to the task it returns, whose value is the reply's RET_CODE.
            return await controlMgr.iFXRtnNResult(RemoteService.SEND_AUTOSWITCH_ACC_LOGIN_REQUEST,
                AutoSwitch_LoginCommand(sSessionID, sClientCodeOlds, nBranchCodeOld)).GetIntValueTask(TagID.RET_CODE);
        }

        #endregion
    }
}
