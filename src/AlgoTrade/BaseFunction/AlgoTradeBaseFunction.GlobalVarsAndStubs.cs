/*
 * Keeps a set of named numbers with the time each was last written, shared by every instance of
 * every subclass, plus a repeating timer and an order printout. Each global-variable method locks
 * the one static dictionary, so reads and writes from different scripts and timer threads never
 * interleave. Most of them set _LastError to 0 on success or to the not-found code on a missing
 * name or bad index, so a caller checks it after a call. SetTimer replaces any running timer, and
 * GetTimerDuration reads it. The remaining members throw NotSupportedException until a host
 * subclass overrides them, and PrintOrderDetailsDesc depends on those overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using AlgoTrade.Interface;
using static AlgoTrade.Program;

namespace AlgoTrade.BaseFunction
{
    /// <summary>
    /// AlgoTradeの基本的な関数を集約したBaseFunction群
    /// </summary>
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        /// <summary>
        /// Every script registers here under its host function when it is created, so the host can
        /// find the script it serves (see caller).
        /// </summary>
        public static class Run_Script
        {
            /// <summary>
            /// Keys are held weakly, so an entry does not keep a function alive and disappears once
            /// that function is collected; adding and looking up are thread-safe without extra
            /// locking.
            /// </summary>
            public static readonly ConditionalWeakTable<IAlgoTradeFunction, Program> Programs = new ConditionalWeakTable<IAlgoTradeFunction, Program>();
        }

        /// <summary>
        /// Global variables are shared by every script in the terminal: name, value and the time
        /// of the last write.
        /// </summary>
        private static readonly SortedDictionary<string, KeyValuePair<double, DateTime>> globalVars = new SortedDictionary<string, KeyValuePair<double, DateTime>>(StringComparer.Ordinal);

        /// <summary>
        /// A hook for subclasses, run at the end of the constructor.
        /// </summary>
        protected virtual void InitializeBaseFunction()
        {
        }

        /// <summary>
        /// Print output goes to the log subscribers of the function and its wrapper.
        /// </summary>
        protected virtual void WriteLog(string message)
        {
            // Overriding WriteLog redirects all output of this class, including
            // PrintOrderDetailsDesc, which logs only through here.
            this.OnLogMessage(message);
        }

        /// <summary>
        /// Lookup is by exact ordinal name, so "Var" and "var" are different variables; a missing
        /// name is not an error here, and _LastError is cleared either way.
        /// </summary>
        public virtual MBool CheckGlobalVar(MString name)
        {
            // SortedDictionary is not thread-safe, and the instance is static, so this lock is
            // what serialises every script using global variables.
            lock (globalVars)
            {
                this._LastError = 0;
                return globalVars.ContainsKey((string)name);
            }
        }

        /// <summary>
        /// Returns false for a name that does not exist, but still clears _LastError, unlike
        /// GetGlobalVar.
        /// </summary>
        public virtual MBool RemoveGlobalVar(MString name)
        {
            lock (globalVars)
            {
                this._LastError = 0;
                return globalVars.Remove((string)name);
            }
        }

        public virtual MDouble GetGlobalVar(MString name)
        {
            lock (globalVars)
            {
                KeyValuePair<double, DateTime> entry;
                // A missing name returns 0, which is also a valid stored value, so a caller tells
                // the two apart only through _LastError or CheckGlobalVar.
                if (!globalVars.TryGetValue((string)name, out entry))
                {
                    this._LastError = 4058; // Global variable not found
                    return 0;
                }
                this._LastError = 0;
                return entry.Key;
            }
        }

        /// <summary>
        /// Indexes follow ordinal sort order, not insertion order: with "b", "A" and "a" stored,
        /// index 0 is "A", 1 is "a" and 2 is "b", because uppercase code points sort first.
        /// </summary>
        public virtual MString GetGlobalVarName(MInt index)
        {
            lock (globalVars)
            {
                // Any negative index or one at or past the count gives null with the not-found
                // code, including every index when the store is empty.
                if ((int)index < 0 || (int)index >= globalVars.Count)
                {
                    this._LastError = 4058;
                    return (string)null;
                }
                this._LastError = 0;
                // ElementAt walks the keys from the start, so each call is linear, and an index
                // can point to a different name once another script adds or removes a variable
                // between calls.
                return globalVars.Keys.ElementAt((int)index);
            }
        }

        /// <summary>
        /// Returns the time of the write.
        /// </summary>
        public virtual MDateTime SetGlobalVar(MString name, MDouble value)
        {
            // Creates the variable or overwrites it, refreshing its timestamp; the same UTC time
            // is stored and returned, so the caller can match it to the stored entry.
            lock (globalVars)
            {
                DateTime now = DateTime.UtcNow;
                globalVars[(string)name] = new KeyValuePair<double, DateTime>((double)value, now);
                this._LastError = 0;
                return now;
            }
        }

        /// <summary>
        /// Writes value only when the variable exists and holds check_value.
        /// </summary>
        public virtual MBool SetGlobalVarIf(MString name, MDouble value, MDouble check_value)
        {
            // The check and the write happen under one lock, so two scripts racing on the same
            // name cannot both succeed with the same check_value.
            lock (globalVars)
            {
                KeyValuePair<double, DateTime> entry;
                if (!globalVars.TryGetValue((string)name, out entry))
                {
                    // A missing name returns false with the not-found code; a value mismatch also
                    // returns false but with _LastError 0, which is how callers distinguish the
                    // two.
                    this._LastError = 4058;
                    return false;
                }
                this._LastError = 0;
                // Exact double equality: a stored 0.3 does not match a check_value computed as 0.1
                // + 0.2, so values compared here should come from the same source.
                if (entry.Key != (double)check_value)
                    return false;
                // The timestamp is refreshed only when the write actually happens.
                globalVars[(string)name] = new KeyValuePair<double, DateTime>((double)value, DateTime.UtcNow);
                return true;
            }
        }

        /// <summary>
        /// Removes every variable whose name starts with prefix_name (all of them without one) and
        /// returns how many went.
        /// </summary>
        public virtual MInt RemoveAllGlobalVars(MString? prefix_name)
        {
            lock (globalVars)
            {
                // A null or empty prefix matches every name, so both remove the whole store.
                string prefix = prefix_name.HasValue ? (string)prefix_name.Value : null;
                // Names are copied into a list first because removing from a SortedDictionary
                // while enumerating its keys throws. Matching is ordinal and case-sensitive: with
                // "gA", "gB" and "h" stored, prefix "g" removes two and leaves "h", while prefix
                // "G" removes none.
                List<string> names = globalVars.Keys.Where(n => string.IsNullOrEmpty(prefix) || n.StartsWith(prefix, StringComparison.Ordinal)).ToList();
                foreach (string n in names)
                    globalVars.Remove(n);
                this._LastError = 0;
                return names.Count;
            }
        }

        /// <summary>
        /// Unlike the other accessors, this leaves _LastError untouched.
        /// </summary>
        public virtual MInt GetGlobalVarsCount()
        {
            lock (globalVars)
            {
                return globalVars.Count;
            }
        }

        /// <summary>
        /// The timer interval in milliseconds, 0 when no timer runs.
        /// </summary>
        public virtual Int64 GetTimerDuration()
        {
            // The field is read once into a local so a concurrent SetTimer cannot null it between
            // the check and the read; the double interval is truncated to whole milliseconds.
            System.Timers.Timer timer = this.EventTimer;
            return timer == null ? 0L : (Int64)timer.Interval;
        }

        /// <summary>
        /// Starts (or restarts) a timer that runs the script's OnTimer through the wrapper every
        /// duration milliseconds, or stops it when isSubscribe is false.
        /// </summary>
        public virtual void SetTimer(Boolean isSubscribe, Int64 duration)
        {
            System.Timers.Timer timer = this.EventTimer;
            // The field is cleared before the old timer is stopped, so GetTimerDuration reports 0
            // while no replacement is running.
            this.EventTimer = null;
            if (timer != null)
            {
                timer.Stop();
                // Elapsed may still fire once after Stop or Dispose when a callback was already
                // queued, so OnTimer can run once more after a timer is cancelled.
                timer.Dispose();
            }
            // A false isSubscribe or a non-positive duration only stops the current timer; for
            // example, SetTimer(true, 0) is the same as unsubscribing.
            if (!isSubscribe || duration <= 0)
                return;
            // The Timer constructor throws for an interval above Int32.MaxValue milliseconds, and
            // by then the previous timer has already been disposed.
            timer = new System.Timers.Timer(duration);
            timer.AutoReset = true;
            // With no SynchronizingObject set, Elapsed runs on a thread-pool thread, so OnTimer
            // can run at the same time as other script callbacks. Wrapper is checked on each tick,
            // so ticks are skipped while it is null.
            timer.Elapsed += (sender, e) =>
            {
                if (this.Wrapper != null)
                    this.Wrapper.ExecuteOnTimer();
            };
            // The field is set before Start, so GetTimerDuration sees the new interval as soon as
            // the first tick can occur.
            this.EventTimer = timer;
            timer.Start();
        }

        public virtual MString GetExecutorAlgoName()
        {
            return this.AlgoName;
        }

        /// <summary>
        /// Logs the selected order's ticket, open time, type, lots, product, prices, stops, close
        /// time, commission, profit and remark.
        /// </summary>
        public virtual void PrintOrderDetailsDesc()
        {
            // Reads the currently selected order, so SelectOrder must have succeeded first. Every
            // getter used here throws NotSupportedException in this class, so the method works
            // only where a host overrides them all.
            StringBuilder sb = new StringBuilder();
            // The line starts with "#" and the ticket, followed by space-separated fields; the
            // type is printed as its number, both times use the yyyy.MM.dd HH:mm:ss pattern, and
            // doubles use the current culture's number format.
            sb.Append('#').Append((int)GetOrderTicket()).Append(' ')
                .Append(GetOpenOrderTime().csDatetime.ToString("yyyy.MM.dd HH:mm:ss")).Append(' ')
                .Append((int)GetOrderType()).Append(' ')
                .Append((double)GetOrderLotSize()).Append(' ')
                .Append((string)GetOrderProductDesc()).Append(' ')
                .Append((double)GetOpenOrderPrice()).Append(' ')
                .Append((double)GetOrderStopLoss()).Append(' ')
                .Append((double)GetOrderTakeProfit()).Append(' ')
                .Append(GetOrderCloseTime().csDatetime.ToString("yyyy.MM.dd HH:mm:ss")).Append(' ')
                .Append((double)GetOrderClosePrice()).Append(' ')
                .Append((double)GetOrderCommission()).Append(' ')
                .Append((double)GetOrderPL()).Append(' ')
                .Append((string)GetOrderRemark());
            // The remark is appended last, so a remark containing spaces cannot shift the position
            // of any field before it.
            this.WriteLog(sb.ToString());
        }

        /// <summary>
        /// The members below have no platform-independent meaning; a host overrides those it
        /// supports.
        /// </summary>
        public virtual MInt ArrayCopyHistoricalData(Array array, MInt series_index, MString? product, MInt period) { throw new NotSupportedException(); }
        public virtual MInt ArrayCopyHistoricalRates(out MRates[] rates_array, MString? symbol, MInt? timeframe) { throw new NotSupportedException(); }
        public virtual MInt ArrayCopyHistoricalRates(out MDouble[,] dest_array, MString? symbol, MInt? timeframe) { throw new NotSupportedException(); }
        public virtual MInt ArrayCopyHistoricalData<T>(out T[] array, MInt series_index, MString symbol, MInt? timeframe) { throw new NotSupportedException(); }
        public virtual MBool IsConnected() { throw new NotSupportedException(); }
        public virtual MBool IsDemo() { throw new NotSupportedException(); }
        public virtual MBool IsAllowingDLL() { throw new NotSupportedException(); }
        public virtual MBool IsAlgoTradeEnabled() { throw new NotSupportedException(); }
        public virtual MBool IsAllowingLibraries() { throw new NotSupportedException(); }
        public virtual MBool IsOptimizingMode() { throw new NotSupportedException(); }
        public virtual MBool IsStopped() { throw new NotSupportedException(); }
        public virtual MBool IsTestingMode() { throw new NotSupportedException(); }
        public virtual MBool IsAllowingTrade() { throw new NotSupportedException(); }
        public virtual MBool IsTradeContextBusy() { throw new NotSupportedException(); }
        public virtual MBool IsVisualMode_NotSupported() { throw new NotSupportedException(); }
        public virtual MInt GetUninitReason() { throw new NotSupportedException(); }
        public virtual void SetChartText(params Object[] args) { throw new NotSupportedException(); }
        public virtual void SetIndexArrow(MInt index, MInt code) { throw new NotSupportedException(); }
        public virtual void PromptAlert(params Object[] args) { throw new NotSupportedException(); }
        public virtual MBool SendNotification_NotSupport(MString message) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyCustom(MString product, MInt period, MString name, MInt mode, MInt shift, params Object[] args) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyDeMarker(MString product, MInt period, MInt interval, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyEnvelopes(MString product, MInt period, MInt ma_period, MInt ma_method, MInt ma_shift, MInt applied_price, MDouble deviation, MInt mode, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyEnvelopesOnArray(MDouble[] array, MInt total, MInt ma_period, MInt ma_method, MInt ma_shift, MDouble deviation, MInt mode, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyForce_NotSupport(MString product, MInt period, MInt interval, MInt ma_method, MInt applied_price, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyFractals(MString product, MInt period, MInt mode, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyGator(MString product, MInt period, MInt jaw_period, MInt jaw_shift, MInt teeth_period, MInt teeth_shift, MInt lips_period, MInt lips_shift, MInt ma_method, MInt applied_price, MInt mode, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyIchimoku(MString product, MInt period, MInt tenkan_sen, MInt kijun_sen, MInt senkou_span_b, MInt mode, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyBWMFI_NotSupport(MString product, MInt period, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyMomentum(MString product, MInt period, MInt interval, MInt applied_price, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyMomentumOnArray(MDouble[] array, MInt total, MInt period, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyMFI_NotSupport(MString product, MInt period, MInt interval, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyMA(MString product, MInt period, MInt interval, MInt ma_shift, MInt ma_method, MInt applied_price, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyMAOnArray(MDouble[] array, MInt total, MInt period, MInt ma_shift, MInt ma_method, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyOsMA(MString product, MInt period, MInt fast_ema_period, MInt slow_ema_period, MInt signal_period, MInt applied_price, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyMACD(MString product, MInt period, MInt fast_ema_period, MInt slow_ema_period, MInt signal_period, MInt applied_price, MInt mode, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyOBV(MString product, MInt period, MInt applied_price, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudySAR(MString product, MInt period, MDouble step, MDouble maximum, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyRSI(MString product, MInt period, MInt interval, MInt applied_price, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyRSIOnArray(MDouble[] array, MInt total, MInt period, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyRVI(MString product, MInt period, MInt interval, MInt mode, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyStdDev(MString product, MInt period, MInt ma_period, MInt ma_shift, MInt ma_method, MInt applied_price, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyStdDevOnArray(MDouble[] array, MInt total, MInt ma_period, MInt ma_shift, MInt ma_method, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyStochastic(MString product, MInt period, MInt kperiod, MInt dperiod, MInt showing, MInt method, MInt price_field, MInt mode, MInt shift) { throw new NotSupportedException(); }
        public virtual MDouble GetStudyWPR(MString product, MInt period, MInt interval, MInt shift) { throw new NotSupportedException(); }
        public virtual MInt GetOutstandingOrderCount() { throw new NotSupportedException(); }
        public virtual MInt GetHistoricalOrderCount() { throw new NotSupportedException(); }
        /// <summary>
        /// The order getters below read the order chosen here, so a host that overrides them must
        /// override this too.
        /// </summary>
        public virtual MBool SelectOrder(MInt index, MInt select, MInt? pool) { throw new NotSupportedException(); }
        public virtual MInt GetOrderTicket() { throw new NotSupportedException(); }
        public virtual MInt GetOrderID() { throw new NotSupportedException(); }
        public virtual MInt GetOrderType() { throw new NotSupportedException(); }
        public virtual MString GetOrderProductDesc() { throw new NotSupportedException(); }
        public virtual MDouble GetOrderLotSize() { throw new NotSupportedException(); }
        public virtual MDouble GetOpenOrderPrice() { throw new NotSupportedException(); }
        public virtual MDateTime GetOpenOrderTime() { throw new NotSupportedException(); }
        public virtual MDouble GetOrderCommission() { throw new NotSupportedException(); }
        public virtual MDouble OrderSwap_NotSupport() { throw new NotSupportedException(); }
        public virtual MDateTime GetOrderExpiry() { throw new NotSupportedException(); }
        public virtual MDouble GetOrderStopLoss() { throw new NotSupportedException(); }
        public virtual MDouble GetOrderTakeProfit() { throw new NotSupportedException(); }
        public virtual MDouble GetOrderPL() { throw new NotSupportedException(); }
        public virtual MDouble GetOrderClosePrice() { throw new NotSupportedException(); }
        public virtual MDateTime GetOrderCloseTime() { throw new NotSupportedException(); }
        public virtual MString GetOrderRemark() { throw new NotSupportedException(); }
        /// <summary>
        /// The second overload adds limit and stop prices; a host overrides each overload it
        /// supports separately.
        /// </summary>
        public virtual MInt SubmitOpenOrder(MString product, MInt cmd, MDouble volume, MDouble price, MInt slippage, MDouble stoploss, MDouble takeprofit, MString? comment, MInt? magic, MDateTime? expiration, MColor? arrowcolor) { throw new NotSupportedException(); }
        public virtual MInt SubmitOpenOrder(MString product, MInt cmd, MDouble volume, MDouble price, MInt slippage, MDouble stoploss, MDouble takeprofit, MString? comment, MInt? magic, MDateTime? expiration, MColor? arrowcolor, MDouble limitprice, MDouble stopprice) { throw new NotSupportedException(); }
        public virtual MBool SubmitChangeOrder(MInt ticket, MDouble price, MDouble stoploss, MDouble takeprofit, MDateTime expiration, MColor? arrowcolor) { throw new NotSupportedException(); }
        public virtual MBool SubmitChangeOrder(MInt ticket, MDouble price, MDouble stoploss, MDouble takeprofit, MDateTime? expiration, MColor? arrowcolor, MDouble limitprice, MDouble stopprice, MInt cmd) { throw new NotSupportedException(); }
        public virtual MBool SubmitCloseOrder(MInt ticket, MDouble lots, MDouble price, MInt slippage, MColor? arrowcolor) { throw new NotSupportedException(); }
        public virtual MBool SubmitCloseOrder(MInt ticket, MDouble lots, MDouble price, MInt slippage, MColor? arrowcolor, MString? comment) { throw new NotSupportedException(); }
        public virtual MBool OrderCloseBy_NotSupport(MInt ticket, MInt opposite, MColor? arrowcolor) { throw new NotSupportedException(); }
        public virtual MBool SubmitCancelOrder(MInt ticket, MColor? arrowcolor) { throw new NotSupportedException(); }
        public virtual MInt OptionOrderSend(MString product, MInt optionType, MInt cmd, MDouble volume, MDouble strike, MInt tenor) { throw new NotSupportedException(); }
        public virtual MInt OptionOrderClose(MInt ticket, MDouble volume) { throw new NotSupportedException(); }
        public virtual void HideTestStudy(MBool hide) { throw new NotSupportedException(); }
        public virtual MInt GetPeriod() { throw new NotSupportedException(); }
        public virtual MBool ReloadCachedQuote() { throw new NotSupportedException(); }
        public virtual MString GetProductDesc() { throw new NotSupportedException(); }
        public virtual MInt GetExecutorBarsCount() { throw new NotSupportedException(); }
        public virtual MInt GetExecutorByStudy(MString name) { throw new NotSupportedException(); }
        public virtual MInt GetExecutorFirstVisibleBar() { throw new NotSupportedException(); }
        public virtual MInt GetExecutorHandle(MString product, MInt period) { throw new NotSupportedException(); }
        public virtual MBool IsExecutorVisible(MInt index) { throw new NotSupportedException(); }
        public virtual MInt WindowOnDropped_NotSupport() { throw new NotSupportedException(); }
        public virtual MDouble GetExecutorMaxPrice(MInt? index) { throw new NotSupportedException(); }
        public virtual MDouble GetExecutorMinPrice(MInt? index) { throw new NotSupportedException(); }
        public virtual MDouble WindowPriceOnDropped_NotSupport() { throw new NotSupportedException(); }
        public virtual void RefreshExecutor() { throw new NotSupportedException(); }
        public virtual MBool SnapshotExecutor(MString filename, MInt size_x, MInt size_y, MInt? start_bar, MInt? chart_scale, MInt? chart_mode) { throw new NotSupportedException(); }
        public virtual MDateTime WindowTimeOnDropped_NotSupport() { throw new NotSupportedException(); }
        public virtual MInt GetExecutorStudyCount() { throw new NotSupportedException(); }
        public virtual MInt WindowXOnDropped_NotSupport() { throw new NotSupportedException(); }
        /// <summary>
        /// Like every stub above, this throws NotSupportedException until overridden, so code
        /// probing for host support must catch that exception.
        /// </summary>
        public virtual MInt WindowYOnDropped_NotSupport() { throw new NotSupportedException(); }
    }
}
