/*
 * Builds positional request commands for opening, settling and combine-settling market orders and
 * for opening option orders, and sends them through a ControlManager. Most operations are split
 * into a Create…Command builder and an async wrapper that calls it. The builder appends values one
 * by one to a VERSION_2 CommandBuilder named after the command. The wrapper awaits
 * SendRequestReply, turns the reply into an NResultSet with ModelHelper.GetNResultSetResult, logs
 * that result and returns it. Trailing fields are appended only when
 * FEServerProperties.FEInstance.IsSupportRemarkAndAlgoSource is true, so a command's length
 * depends on that setting at the time it is built.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using belriNo;
using teldaRex;
using teldaRex.Rec;
using jaldaNia;
using velveVan.FEModule;

namespace velveVan
{
    public static class MarketOrderWorker
    {
        #region OpenMarketOrder
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CommandBuilder CreateCommandOpenMarketOrder(
            string sSessionID, bool bAgent, string sClientCode, int nBranchCode,
            int nMarketCode, int nSide, decimal nOrderSize,
            decimal? numOrderPrice, int nLimitSettleType, decimal? numLimitPrice,
            decimal? numStopPrice, string sReference, int nBatchID, DateTime? dtActivated,
            decimal? numUpperBarrier, decimal? numLowerBarrier, int nPriceDev, int nPriceType, int nSourceOrderType, string sRemark)
        {
            // Add takes no field names, so the receiver can only tell values apart by their
            // position. Inserting, removing or reordering any Add shifts every later field in the
            // command.
            CommandBuilder cb = new CommandBuilder("OPEN_MARKET_ORDER", CommandBuilder.VERSION_2);
            cb.Add(sSessionID);
            cb.Add(bAgent);
            cb.Add(sClientCode);
            cb.Add(nBranchCode);
            cb.Add(nMarketCode);
            // A constant true is always sent in this slot, whatever arguments are passed.
            cb.Add(true);
            cb.Add(nSide);
            cb.Add(nOrderSize);
            // The lifted comparison is false for null, so both null and non-positive prices are
            // sent as null. For example, 0 gives null, null gives null and 1.25 stays 1.25. The
            // limit and stop prices below follow the same rule.
            cb.Add((numOrderPrice > 0) ? numOrderPrice : null);
            cb.Add(nLimitSettleType);
            cb.Add((numLimitPrice > 0) ? numLimitPrice : null);
            cb.Add((numStopPrice > 0) ? numStopPrice : null);
            cb.Add(sReference);
            // A batch ID of -1 means no batch and is sent as null. The (int?) cast gives both
            // branches of the conditional the same nullable type.
            cb.Add((nBatchID != -1) ? nBatchID : (int?)null);
            cb.Add(dtActivated);
            cb.Add(numUpperBarrier);
            cb.Add(numLowerBarrier);
            // A null string placeholder always fills this slot.
            cb.Add((string)null);
            cb.Add(nPriceDev);
            cb.Add(nPriceType);

            // With the flag set, eight more fields are appended. Only the last two, source order
            // type and remark, come from the arguments. The rest are fixed defaults: Variant is 0
            // and the others are null.
            if(FEServerProperties.FEInstance.IsSupportRemarkAndAlgoSource)
            {
                cb.Add(0); //Variant
                cb.Add((string)null); //AlgoGUID
                cb.Add((Int64?)null); //AlgoParentID
                cb.Add((int?)null); //TrackingNo
                cb.Add((string)null); //AlgoClientCode
                cb.Add((bool?)null); //AcceptPD
                cb.Add(nSourceOrderType);
                cb.Add(sRemark);
            }
            return cb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<NResultSet> OpenMarketOrder(
            ControlManager controlMgr, string sSessionID, bool bAgent, string sClientCode, int nBranchCode,
            int nMarketCode, int nSide, decimal nOrderSize,
            decimal? numOrderPrice, int nLimitSettleType, decimal? numLimitPrice,
            decimal? numStopPrice, string sReference, int nBatchID, DateTime? dtActivated,
            decimal? numUpperBarrier, decimal? numLowerBarrier, int nPriceDev, int nPriceType, int nSourceOrderType, string sRemark)
        {
            // The builder is called with the same arguments in the same order, so a change to its
            // parameter list must be made here as well.
            CommandBuilder cb = CreateCommandOpenMarketOrder(sSessionID, bAgent, sClientCode, nBranchCode, nMarketCode,
                                                             nSide, nOrderSize, numOrderPrice, nLimitSettleType,
                                                             numLimitPrice, numStopPrice, sReference, nBatchID,
                                                             dtActivated, numUpperBarrier, numLowerBarrier, nPriceDev, nPriceType ,nSourceOrderType, sRemark);
            // Logging and the return happen only after the reply message has arrived.
            GMessage gmsg = await controlMgr.SendRequestReply(cb);
            NResultSet nrs = ModelHelper.GetNResultSetResult(gmsg);
            // The whole result set is logged at Information level using its string form.
            controlMgr.Log(EventLogLevel.Information, string.Format("Open Market Order: {0}", nrs));
            return nrs;
        }
        #endregion OpenMarketOrder

        #region SettleMarketOrder
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<NResultSet> SettleMarketOrder(
            ControlManager controlMgr, string sSessionID, bool bAgent, long nID, string sClientCode, int nBranchCode,
            int nMarketCode, int nSide, decimal nSettleSize,
            decimal? numSettlePrice, bool? bLimitStopCancel, string sLimitStopIDs, string sReduceToSizes, string sRefID, int nPriceDev, int nPriceType, int nSourceOrderType, string sRemark)
        {
            CommandBuilder cb = CreateSettleMarketOrderCommand(controlMgr, sSessionID, bAgent, nID, sClientCode, nBranchCode, nMarketCode,
                                                               nSide, nSettleSize, numSettlePrice, bLimitStopCancel, sLimitStopIDs, 
                                                               sReduceToSizes, sRefID, nPriceDev, nPriceType, nSourceOrderType, sRemark);
            GMessage gmsg = await controlMgr.SendRequestReply(cb);
            NResultSet nrs = ModelHelper.GetNResultSetResult(gmsg);
            // The log text says "Close" although the command sent is SETTLE_MARKET_ORDER.
            controlMgr.Log(EventLogLevel.Information, string.Format("Close Market Order: {0}", nrs));
            return nrs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CommandBuilder CreateSettleMarketOrderCommand(
            ControlManager controlMgr, string sSessionID, bool bAgent, long nID, string sClientCode, int nBranchCode,
            int nMarketCode, int nSide, decimal nSettleSize,
            decimal? numSettlePrice, bool? bLimitStopCancel, string sLimitStopIDs, string sReduceToSizes, string sRefID, int nPriceDev, int nPriceType, int nSourceOrderType, string sRemark)
        {
            // The layout matches the open command up to the side, except that the position ID nID
            // is inserted after bAgent. The settle size then takes the order size's slot.
            CommandBuilder cb = new CommandBuilder("SETTLE_MARKET_ORDER", CommandBuilder.VERSION_2);
            cb.Add(sSessionID);
            cb.Add(bAgent);
            cb.Add(nID);
            cb.Add(sClientCode);
            cb.Add(nBranchCode);
            cb.Add(nMarketCode);
            cb.Add(true);
            cb.Add(nSide);
            cb.Add(nSettleSize);
            // Negative and zero prices become null. A null price falls through to the else branch
            // and is sent as null anyway. A positive price is sent unchanged. For example, -5
            // gives null and 2.5 stays 2.5.
            if((numSettlePrice <= 0) && (numSettlePrice != null))
                cb.Add((decimal?)null);
            else
                cb.Add(numSettlePrice);
            // A null flag is sent as a typed null bool, and a present flag as its unwrapped bool
            // value.
            if(bLimitStopCancel == null)
                cb.Add((bool?)null);
            else
                cb.Add(bLimitStopCancel.Value);
            // The limit/stop IDs, the reduce-to sizes and the reference ID are passed through as
            // the caller formatted them, with no parsing or checking here.
            cb.Add(sLimitStopIDs);
            cb.Add(sReduceToSizes);
            cb.Add(sRefID);
            cb.Add((string)null);
            cb.Add(nPriceDev);
            cb.Add(nPriceType);


            // This optional block has five fields, and its order differs from the open command's
            // block: the remark comes second here rather than last, and the source order type
            // comes last. Each command's order has to be kept separately.
            if(FEServerProperties.FEInstance.IsSupportRemarkAndAlgoSource)
            {
                cb.Add((int?)null); //AlgoParentID
                cb.Add(sRemark);
                cb.Add((string)null); //AlgoGUID
                cb.Add((int?)null); //Variant
                cb.Add(nSourceOrderType);
            }
            return cb;
        }

        #endregion SettleMarketOrder

        #region COMBINE_HEDGE_SETTLE_MARKET_ORDER
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<NResultSet> CombineHedgeSettleOrder(
            ControlManager controlMgr, string sSessionID, bool bAgent, int nBranchCode, string sClientCode,
            int nMarketCode, decimal? numSettleBidPrice, decimal? numSettleAskPrice,
            string nIDs, string sSettleSizes, string sLimitStopCancels, string sAllLimitStopIDs, string sAllReduceToSizes, int nSourceType, string sRemark)
        {
            // The arguments are forwarded in the builder's parameter order, which puts nBranchCode
            // before sClientCode.
            CommandBuilder cb = CreateCombineHedgeSettleOrderCommand(controlMgr, sSessionID, bAgent, nBranchCode, sClientCode, nMarketCode, 
                                                                     numSettleBidPrice, numSettleAskPrice, nIDs, sSettleSizes, 
                                                                     sLimitStopCancels, sAllLimitStopIDs, sAllReduceToSizes, nSourceType, sRemark);
            GMessage gmsg = await controlMgr.SendRequestReply(cb);
            NResultSet nrs = ModelHelper.GetNResultSetResult(gmsg);
            controlMgr.Log(EventLogLevel.Information, string.Format("Combine Hedge Settle Market Order: {0}", nrs));
            return nrs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CommandBuilder CreateCombineHedgeSettleOrderCommand(ControlManager controlMgr, string sSessionID,
            bool bAgent, int nBranchCode, string sClientCode, int nMarketCode, decimal? numSettleBidPrice,
            decimal? numSettleAskPrice, string nIDs, string sSettleSizes, string sLimitStopCancels, string sAllLimitStopIDs, string sAllReduceToSizes, int nSourceType, string sRemark)
        {
            // Unlike the single-order commands, no session-level true flag is added. The bid and
            // ask prices are sent as given, so zero or negative values are not turned into null.
            CommandBuilder cb = new CommandBuilder("COMBINE_HEDGE_SETTLE_MARKET_ORDER", CommandBuilder.VERSION_2);
            cb.Add(sSessionID);
            cb.Add(bAgent);
            cb.Add(nBranchCode);
            cb.Add(sClientCode);
            cb.Add(nMarketCode);
            cb.Add(numSettleBidPrice);
            cb.Add(numSettleAskPrice);
            // The IDs, settle sizes, cancel flags, limit/stop IDs and reduce-to sizes each travel
            // as a single preformatted string.
            cb.Add(nIDs);
            cb.Add(sSettleSizes);
            cb.Add(sLimitStopCancels);
            cb.Add(sAllLimitStopIDs);
            cb.Add(sAllReduceToSizes );
            // With the flag set, four fields follow: the AlgoGUID placeholder, an unnamed null
            // string, the source type and the remark.
            if (FEServerProperties.FEInstance.IsSupportRemarkAndAlgoSource)
            {
                cb.Add((string)null); // AlgoGUID 
                cb.Add((string)null);
                cb.Add(nSourceType);
                cb.Add(sRemark);
            }
            return cb;
        }
        #endregion COMBINE_HEDGE_SETTLE_MARKET_ORDER

        #region OPEN_OPTION_ORDER
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<NResultSet> OpenOptionOrder(
            ControlManager controlMgr, bool bAgent, string sClientCode, int nOptionID,
            int nSide, decimal nOrderSize, decimal? numOrderPrice, int nOptionExpiryType,
            decimal? numStrikeLevel, decimal? numPayoutRate, string sCutDate)
        {
            // Builds the command inline with no separate builder, taking the session ID and branch
            // code from controlMgr rather than from parameters.
            CommandBuilder cb = new CommandBuilder("OPEN_OPTION_ORDER", CommandBuilder.VERSION_2);
            cb.Add(controlMgr.SessionID);
            cb.Add(bAgent);
            cb.Add(sClientCode);
            cb.Add(controlMgr.BranchCode);
            cb.Add(nOptionID);
            cb.Add(nSide);
            cb.Add(nOrderSize);
            // The order price is sent as given, with no conversion of non-positive values to null,
            // and no optional fields depend on the server flag.
            cb.Add(numOrderPrice);
            cb.Add(nOptionExpiryType);
            cb.Add(numStrikeLevel);
            cb.Add(numPayoutRate);
            cb.Add(sCutDate);

            GMessage gmsg = await controlMgr.SendRequestReply(cb);
            NResultSet nrs = ModelHelper.GetNResultSetResult(gmsg);
            // This result is logged at Debug level, while the other operations here log at
            // Information.
            controlMgr.Log(EventLogLevel.Debug, string.Format("Open Option Order: {0}", nrs));
            return nrs;
        }
        #endregion OPEN_OPTION_ORDER

        #region COMBINE_SETTLE_MARKET_ORDER
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CommandBuilder CreateCombineSettleMarketOrderCommand(
            string sSessionID, bool bAgent, string nIDs, string sClientCode, int nBranchCode,
            int nMarketCode, int nSide, string sSettleSizes,
            decimal? numSettlePrice, string sLimitStopCancels, string sReduceIDs, string sLimitStopIDs, string sReduceToSizes, int nBatchID , 
            string sDealerSessionID, int nMaxDevRange, int nPriceType)
        {
            // No server flag is checked, so this command always carries the same 18 fields.
            CommandBuilder cb = new CommandBuilder("COMBINE_SETTLE_MARKET_ORDER", CommandBuilder.VERSION_2);
            cb.Add(sSessionID);
            cb.Add(bAgent);
            cb.Add(nIDs);
            cb.Add(sClientCode);
            cb.Add(nBranchCode);
            cb.Add(nMarketCode);
            cb.Add(true);
            cb.Add(nSide);
            cb.Add(sSettleSizes);
            cb.Add(numSettlePrice);
            cb.Add(sLimitStopCancels);
            cb.Add(sReduceIDs);
            cb.Add(sLimitStopIDs);
            cb.Add(sReduceToSizes);
            // As in the open command, a batch ID of -1 is sent as null.
            cb.Add((nBatchID != -1) ? nBatchID : (int?)null);
            // The dealer session ID is a separate argument from sSessionID, and both are sent.
            cb.Add(sDealerSessionID);
            cb.Add(nMaxDevRange);
            cb.Add(nPriceType);
            return cb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<NResultSet> CombineSettleMarketOrder(
            ControlManager controlMgr, string sSessionID, bool bAgent, string nIDs, string sClientCode, int nBranchCode,
            int nMarketCode, int nSide, string sSettleSizes,
            decimal? numSettlePrice, string sLimitStopCancels, string sReduceIDs, string sLimitStopIDs, string sReduceToSizes, int nBatchID,
            string sDealerSessionID, int nMaxDevRange, int nPriceType)
        {
            // This only wraps the builder. Any change to the field layout belongs in
            // CreateCombineSettleMarketOrderCommand.
            CommandBuilder cb = CreateCombineSettleMarketOrderCommand(sSessionID, bAgent, nIDs, sClientCode, nBranchCode, nMarketCode, 
                                                                      nSide, sSettleSizes, numSettlePrice, sLimitStopCancels, sReduceIDs, 
                                                                      sLimitStopIDs, sReduceToSizes, nBatchID, sDealerSessionID, 
                                                                      nMaxDevRange, nPriceType);
            GMessage gmsg = await controlMgr.SendRequestReply(cb);
            NResultSet nrs = ModelHelper.GetNResultSetResult(gmsg);
            controlMgr.Log(EventLogLevel.Information, string.Format("Combine Settle Market Order: {0}", nrs));
            return nrs;
        }
        #endregion COMBINE_SETTLE_MARKET_ORDER
    }
}
