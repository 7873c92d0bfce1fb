/*
 * Runs one client-update polling pass for the control manager on a background task.
 * DoClientUpdateCheckInThread starts DoClientUpdateCheck on a task tied to m_ctsCancel. When the
 * session is logged in, that check fetches a client update map from MiscellaneousWorker, fetches
 * it a second time when the server flags an update, and passes each list in the map to the
 * matching m_ctrlMgr change handler. Order-related keys also fetch fresh consolidated and
 * historical order lists from the trade manager. Each pass ends by firing the order, open/closing
 * and option NM notifications whose intervals have elapsed, using timestamps kept on m_ctrlMgr,
 * and cancellation is checked between stages.
 */
using velveVan.Conn;
using velveVan.Exceptions;
using velveVan.Trade;
using teldaRex;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using velveVan.FEModule;

namespace velveVan
{
    public partial class ControlManager
    {
        internal partial class ClientUpdateThread
        {
            /// <summary>
            /// Declared async void, so callers cannot await it. The inner lambda catches everything
            /// the check throws, which leaves only cancellation of the task itself to be caught
            /// below.
            /// </summary>
            private async void DoClientUpdateCheckInThread()
            {
                try
                {
                    // StartNew receives m_ctsCancel.Token, so if the token is already cancelled
                    // the task never runs and awaiting it throws an OperationCanceledException.
                    bool isRunning = await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            DoClientUpdateCheck();
                        }
                        catch
                        {
                            // Any exception ends this pass quietly. isRunning is not read, so neither
                            // result is acted on.
                            // The catch block resets all three polling timestamps when the
                            // check fails. So the next refresh of each kind waits a full interval
                            // after this pass.
                            m_ctrlMgr.m_lastOptionNMPolling = DateTimeHelper.CurrentMillisecond();
                            m_ctrlMgr.m_lastOrderPolling = DateTimeHelper.CurrentMillisecond();
                            m_ctrlMgr.m_lastOpenClosingPolling = DateTimeHelper.CurrentMillisecond();
                            return false;
                        }

                        return true;
                    }, m_ctsCancel.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }

            /// <summary>
            /// Returns false when not logged in and at the normal end. Most cancellation checks
            /// return true early instead, but the one before the option NM step returns false.
            /// Blocks its thread on each worker task until that task completes.
            /// </summary>
            internal bool DoClientUpdateCheck()
            {
                // Holds the request start time. It is later moved to the midpoint of the round
                // trip and used as the local reference for the server clock offset.
                long serverCurTime = 0;
                Dictionary<string, object> clientUpdateMap = null;
                List<FXOrderConsolidate> orderConsolidates;

                // Gates the branch-setting step. It is cleared when applying the other keys
                // throws, so a partly applied map does not also replace BranchSetting.
                bool bBranchSetting = true;

                // Unless the connection state is LoggedIn, nothing is polled, not even the
                // interval notifications at the end.
                if (m_ctrlMgr.m_asStateMgr.State != ASConnectionState.LoggedIn)
                {
                    return false;
                }

                try
                {
                    serverCurTime = DateTimeHelper.CurrentMillisecond();

                    if (m_ctsCancel.IsCancellationRequested)
                    {
                        return true;
                    }

                    // The last-but-one argument is the overall change value of the current branch
                    // setting, or -1 when none is held yet. The current ClientList is sent too, so
                    // a clientList received in an earlier pass shapes this request.
                    var task = MiscellaneousWorker.GetClientUpdateMap(m_ctrlMgr, m_ctrlMgr.SessionID, m_ctrlMgr.UserInfo.bAgent, m_ctrlMgr.ClientList, m_ctrlMgr.BranchSetting == null ? -1 : m_ctrlMgr.BranchSetting.GetChgOverall().Value, true);

                    try
                    {
                        clientUpdateMap = task.GetAwaiter().GetResult();

                        foreach (var item in clientUpdateMap)
                        { }
                    }
                    finally
                    {
                        task?.Dispose();
                    }

                    // When the first reply reports isClientUpdated as 1, a second call with the
                    // flag false replaces the map. The map is nulled first, so a failure in that
                    // call leaves nothing to apply.
                    if (clientUpdateMap != null && clientUpdateMap.ContainsKey("isClientUpdated") &&
                        (int)clientUpdateMap["isClientUpdated"] == 1)
                    {
                        if (m_ctsCancel.IsCancellationRequested)
                        {
                            return true;
                        }

                        clientUpdateMap = null;

                        var task2 = MiscellaneousWorker.GetClientUpdateMap(m_ctrlMgr, m_ctrlMgr.SessionID, m_ctrlMgr.UserInfo.bAgent, m_ctrlMgr.ClientList, m_ctrlMgr.BranchSetting == null ? -1 : m_ctrlMgr.BranchSetting.GetChgOverall().Value, false);
                        try
                        {
                            clientUpdateMap = task2.GetAwaiter().GetResult();
                        }
                        finally
                        {
                            task2?.Dispose();
                        }
                    }

                    // For example, a request sent at 1000 ms that returns at 1400 ms gives 1000 +
                    // 400 / 2 = 1200 ms. An FXProcessException skips this step, is logged, and the
                    // pass goes on with whatever map is held.
                    serverCurTime += (DateTimeHelper.CurrentMillisecond() - serverCurTime) / 2;
                }
                catch (FXProcessException e)
                {
                    m_ctrlMgr.Log(EventLogLevel.Error, "Error Polling Update, Please contact system provider", e);
                }

                // An empty or missing map skips straight to the interval notifications.
                if (clientUpdateMap != null && clientUpdateMap.Count != 0)
                {
                    if (m_ctsCancel.IsCancellationRequested)
                        return true;

                    bBranchSetting = true;

                    // Every key except branchSetting shares this try. One bad entry, such as a
                    // failed cast or a null trade date, stops the remaining keys in this block and
                    // is logged once.
                    try
                    {
                        if (clientUpdateMap.ContainsKey("clientAccountList"))
                        {
                            var dummy = (List<object>)clientUpdateMap["clientAccountList"];
                            m_ctrlMgr.ClientAccountChanged(dummy.Cast<FXClientAccount>().ToList());
                        }

                        if (clientUpdateMap.ContainsKey("clientProductParamList"))
                        {
                            var dummy = (List<object>)clientUpdateMap["clientProductParamList"];
                            m_ctrlMgr.ClientProductParamChanged(dummy.Cast<FXClientProductParam>().ToList());
                        }

                        // Any order-related key refreshes the consolidated views first, before the
                        // individual lists below are applied.
                        if (clientUpdateMap.ContainsKey("outstandingOrderList") ||
                            clientUpdateMap.ContainsKey("dailyOrderList") ||
                            clientUpdateMap.ContainsKey("limitOpenList") ||
                            clientUpdateMap.ContainsKey("limitSettleList") ||
                            clientUpdateMap.ContainsKey("dailyOrderSettleList"))
                        {
                            // Blocks on .Result. A reply other than SUCCESS_CODE leaves the
                            // consolidated list unchanged and logs nothing.
                            var taskcos = FEModule.FEModule.TradeManager.GetConsolidateOrderList();
                            try
                            {
                                var result = taskcos.Result;

                                if (result.Reply == WorkerConstant.SUCCESS_CODE)
                                {
                                    orderConsolidates = (List<FXOrderConsolidate>)result.ObjResponse;


                                    m_ctrlMgr.OrderConsolidateChanged(orderConsolidates);
                                }
                            }
                            finally
                            {
                                taskcos?.Dispose();
                            }

                            // Historical orders are fetched for the range held in the first two
                            // entries of m_closeOrderRange.
                            var tasknos = FEModule.FEModule.TradeManager.GetConsolidateHistoricalOrderList(m_ctrlMgr.m_closeOrderRange[0], m_ctrlMgr.m_closeOrderRange[1]);
                            try
                            {

                                var result = tasknos.Result;

                                if (result.Reply == WorkerConstant.SUCCESS_CODE)
                                {
                                    var con = (List<FXOrderConsolidateHistorical>)result.ObjResponse;

                                    m_ctrlMgr.OrderConsolidateHistoricalChanged(con);
                                }
                            }
                            finally
                            {
                                tasknos?.Dispose();
                            }


                        }

                        if (clientUpdateMap.ContainsKey("outstandingOrderList"))
                        {
                            var dummy = (List<object>)clientUpdateMap["outstandingOrderList"];
                            m_ctrlMgr.OpenPositionChanged(dummy.Cast<FXOrderOpen>().ToList());
                        }

                        if (clientUpdateMap.ContainsKey("dailyOrderList"))
                        {
                            var dummy = (List<object>)clientUpdateMap["dailyOrderList"];
                            m_ctrlMgr.DailyOrderChanged(dummy.Cast<FXOrderOpen>().ToList());
                        }


                        if (clientUpdateMap.ContainsKey("dailyOrderSettleList"))
                        {
                            var dummy = (List<object>)clientUpdateMap["dailyOrderSettleList"];
                            m_ctrlMgr.ClosedPositionChanged(dummy.Cast<FXOrderClose>().ToList());
                        }

                        if (clientUpdateMap.ContainsKey("limitOpenList"))
                        {
                            var dummy = (List<object>)clientUpdateMap["limitOpenList"];
                            m_ctrlMgr.LimitOpenChanged(dummy.Cast<FXLimitOrderOpen>().ToList());
                        }

                        if (clientUpdateMap.ContainsKey("limitSettleList"))
                        {
                            var dummy = (List<object>)clientUpdateMap["limitSettleList"];
                            m_ctrlMgr.LimitSettleChanged(dummy.Cast<FXLimitOrderSettle>().ToList());
                        }

                        if (clientUpdateMap.ContainsKey("serverTime"))
                        {
                            var serverTime = (DateTime)clientUpdateMap["serverTime"];
                            // The second argument is the server time in milliseconds minus the
                            // round-trip midpoint. For example, a server time of 5000 ms against a
                            // midpoint of 4200 ms gives an offset of 800 ms.
                            m_ctrlMgr.ServerTimeChanged(serverTime, DateTimeHelper.MillisecondFromDateTime(serverTime) - serverCurTime);
                        }

                        if (clientUpdateMap.ContainsKey("isSessionValid"))
                        {
                            var isValid = (string)clientUpdateMap["isSessionValid"];
                            // Only the string "0" marks the session as invalid, and other values
                            // are ignored.
                            if (isValid.Equals("0"))
                            {
                                if (m_ctsCancel.IsCancellationRequested)
                                    return true;

                                // -1 is passed on when the map has no override status or its value
                                // cannot be read as an int.
                                int loginOverrideStatus = -1;

                                try
                                {
                                    if (clientUpdateMap.ContainsKey("nLoginOverrideStatus"))
                                        loginOverrideStatus = (int)clientUpdateMap["nLoginOverrideStatus"];
                                }
                                catch (Exception exc)
                                {
                                    loginOverrideStatus = -1;
                                    m_ctrlMgr.Log(EventLogLevel.Error, "Error in geting login override status", exc);
                                }

                                m_ctrlMgr.LoginOverrided(loginOverrideStatus);
                            }
                        }

                        // The trade date is converted to milliseconds and back before it is
                        // stored. A branchSetting in the same map is applied later and overwrites
                        // this serverTradeDate.
                        if (clientUpdateMap.ContainsKey("dtCurrentTradeDate") && m_ctrlMgr.UserInfo != null)
                        {
                            var tradeDate = (DateTime?)clientUpdateMap["dtCurrentTradeDate"];
                            m_ctrlMgr.UserInfo.serverTradeDate = DateTimeHelper.DateTimeFromMillisecond(DateTimeHelper.MillisecondFromDateTime(tradeDate.Value));
                            m_ctrlMgr.Log(EventLogLevel.Info, "Trade date changed" + tradeDate, null);
                        }

                        if (clientUpdateMap.ContainsKey("clientList"))
                        {
                            // The new list replaces ClientList, which the next GetClientUpdateMap
                            // call sends, and the FE settings are then refreshed.
                            m_ctrlMgr.ClientList = ((List<object>)clientUpdateMap["clientList"]).Cast<FXClient>().ToList();
                            FEModule.FEModule.FEControlManager.RefreshLatestSetting(false);
                        }
                    }
                    catch (Exception exc)
                    {
                        bBranchSetting = false;
                        m_ctrlMgr.Log(EventLogLevel.Error, "Error in getting clientUpdateMap info (except branchSetting), please contact system provider", exc);
                    }

                    try
                    {
                        // Runs in its own try, so a failure here is logged separately and leaves
                        // the updates applied above in place.
                        if (bBranchSetting && clientUpdateMap.ContainsKey("branchSetting"))
                        {
                            var branchSetting = (FXBranchSetting)clientUpdateMap["branchSetting"];
                            m_ctrlMgr.BranchSetting = branchSetting;
                            m_ctrlMgr.UserInfo.serverTradeDate = branchSetting.ServerTradeDate;
                            m_ctrlMgr.Log(EventLogLevel.Info, "Trade date changed" + branchSetting.ServerTradeDate, null);
                        }
                    }
                    catch (Exception exc)
                    {
                        m_ctrlMgr.Log(EventLogLevel.Error, "Error in getting clientUpdateMap info branchSetting", exc);
                    }
                }

                if (!m_ctsCancel.IsCancellationRequested)
                {
                    // Each notification fires once its last timestamp plus its interval has been
                    // reached. For example, last 10000 ms with interval 5000 ms fires at 15000 ms
                    // or later, and the timestamp then becomes the current time.
                    if (m_ctrlMgr.m_lastOrderPolling + m_ctrlMgr.m_orderPollingInterval <= DateTimeHelper.CurrentMillisecond())
                    {
                        m_ctrlMgr.m_lastOrderPolling = DateTimeHelper.CurrentMillisecond();

                        m_ctrlMgr.NotifyOrderListChanged();
                    }
                }

                if (!m_ctsCancel.IsCancellationRequested)
                {
                    if (m_ctrlMgr.m_lastOpenClosingPolling + m_ctrlMgr.m_openClosingPollingInterval <= DateTimeHelper.CurrentMillisecond())
                    {
                        m_ctrlMgr.m_lastOpenClosingPolling = DateTimeHelper.CurrentMillisecond();
                        m_ctrlMgr.NotifyPriceRateUpdateMapChanged();
                    }
                }

                // This cancellation check returns false, unlike the earlier ones, and skips the
                // option NM notification.
                if (m_ctsCancel.IsCancellationRequested)
                {
                    return false;
                }

                // Uses the same interval rule as the order and open/closing checks above.
                if (m_ctrlMgr.m_lastOptionNMPolling + m_ctrlMgr.m_optionNMPollingInterval <= DateTimeHelper.CurrentMillisecond())
                {
                    m_ctrlMgr.m_lastOptionNMPolling = DateTimeHelper.CurrentMillisecond();
                    m_ctrlMgr.NotifyOptionNMChanged();
                }

                return false;
            }
        }
    }

}
