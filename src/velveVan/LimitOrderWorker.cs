/*
 * Builds commands for placing, cancelling and listing limit open and limit settle orders, sends
 * each through the given ControlManager and awaits the reply. Every method follows the same path:
 * create a CommandBuilder with a command name, add the session ID, the agent flag and any order
 * fields, await SendRequestReply, convert the reply with ModelHelper into an NResultSet or an int,
 * log it and return it. The two Set methods add a source order type and a remark only when the
 * front-end server properties report support for them. No state is kept between calls; all context
 * comes in through the parameters.
 */
using System;
using velveVan.FEModule;
using teldaRex;
using teldaRex.Rec;
using belriNo;
using System.Threading.Tasks;
using jaldaNia;

namespace velveVan
{
    public static class LimitOrderWorker
    {
            /// <summary>
            /// Places or updates a limit open order with optional stop loss and take profit,
            /// returning the server's result set.
            /// </summary>
            public static async Task<NResultSet> SetLimitOpenWithSLTPEx(ControlManager controlMgr, string sSessionID, bool bAgent, long nLimitOpenID,
                            string sClientCode, int nBranchCode, int nMarketCode, int nSide, decimal nSize,
                            int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, decimal? numStopLoss, decimal? numTakeProfit, DateTime? dtActivated,
                            decimal? numUpperBarrier, decimal? numLowerBarrier, string sReference, int nSourceOrderType, string sRemark)
        {
            CommandBuilder builder = new CommandBuilder("SET_LIMIT_OPEN_ORDER_SLTP", 2);
            builder.Add(sSessionID);
            builder.Add(bAgent);

            // A negative ID is sent as a null int, so a value such as -1 asks for no existing
            // order to be referenced, while 0 or more is sent as given.
            if (nLimitOpenID >= 0)
                builder.Add(nLimitOpenID);
            else
                builder.Add((int?)null);
            builder.Add(sClientCode);
            builder.Add(nBranchCode);
            builder.Add(nMarketCode);
            builder.Add(nSide);
            builder.Add(nSize);
            builder.Add(nOrderType);

            // Null stays null, a positive price is kept, and zero or a negative price becomes
            // null. For example, 0 or -2.5 are sent as null and 1.25 as 1.25; the next three lines
            // apply the same rule to stop price, stop loss and take profit.
            builder.Add(!(numLimitPrice <= 0 && numLimitPrice != null) ? numLimitPrice : (decimal?)null);
            builder.Add(!(numStopPrice <= 0 && numStopPrice != null) ? numStopPrice : (decimal?)null);
            builder.Add(!(numStopLoss <= 0 && numStopLoss != null) ? numStopLoss : (decimal?)null);
            builder.Add(!(numTakeProfit <= 0 && numTakeProfit != null) ? numTakeProfit : (decimal?)null);
            builder.Add(sReference);
            builder.Add(dtActivated);
            builder.Add(numUpperBarrier);
            builder.Add(numLowerBarrier);
            // This null string is always added, whether or not the optional fields below follow.
            builder.Add((string)null);

            // The double negation reduces to a check that IsSupportRemarkAndAlgoSource is true;
            // only then are a second null string, the source order type and the remark added after
            // the fields above.
            if (!(!FEServerProperties.FEInstance.IsSupportRemarkAndAlgoSource))
            {
                builder.Add((string)null);
                builder.Add(nSourceOrderType);
                builder.Add(sRemark);
            }

            // The caller is suspended until the reply arrives; any failure raised by the send
            // passes up unhandled.
            GMessage msg = await controlMgr.SendRequestReply(builder);
            NResultSet rslt = ModelHelper.GetNResultSetResult(msg);

            controlMgr.Log(EventLogLevel.Info, string.Format("Set Limit Open: {0}", rslt));
            return rslt;
        }

        /// <summary>
        /// Cancels a limit open order and returns the integer result; unlike the Set method, the ID
        /// is sent as given, even when negative.
        /// </summary>
        public static async Task<int> CancelLimitOpen(ControlManager controlMgr, string sSessionID, bool bAgent,
                                long nLimitOpenID, string sClientCode, int nBranchCode)
        {
            CommandBuilder builder = new CommandBuilder("CANCEL_LIMIT_OPEN_ORDER", 1);
            builder.Add(sSessionID);
            builder.Add(bAgent);
            builder.Add(nLimitOpenID);
            builder.Add(sClientCode);
            builder.Add(nBranchCode);

            GMessage msg = await controlMgr.SendRequestReply(builder);
            int nRslt = ModelHelper.GetIntResult(msg);

            controlMgr.Log(EventLogLevel.Info, string.Format("Cancel Limit Open: {0}", nRslt));
            return nRslt;
        }

        /// <summary>
        /// Places or updates a limit settle order for the position nID and returns the server's
        /// result set.
        /// </summary>
        public static async Task<NResultSet> SetLimitSettleEx(ControlManager controlMgr, string sSessionID, bool bAgent, long nID, int nLimitStopID,
                string sClientCode, int nBranchCode, int nMarketCode, int nSide, decimal nSize,
                int nOrderType, decimal? numLimitPrice, decimal? numStopPrice, DateTime? dtActivated,
                decimal? nUpperBarrier, decimal? nLowerBarrier, string sReference, int nSourceOrderType, string sRemark)
        {
            CommandBuilder builder = new CommandBuilder("SET_LIMIT_SETTLE_ORDER", 2);
            builder.Add(sSessionID);
            builder.Add(bAgent);
            builder.Add(nID);

            // The same negative-to-null rule as the open order applies to nLimitStopID.
            if (nLimitStopID >= 0)
                builder.Add(nLimitStopID);
            else
                builder.Add((int?)null);
            builder.Add(sClientCode);
            builder.Add(nBranchCode);
            builder.Add(nMarketCode);
            builder.Add(nSide);
            builder.Add(nSize);
            builder.Add(nOrderType);
            // Limit and stop prices are sent exactly as received here; zero or negative values are
            // not turned into null as they are for open orders.
            builder.Add(numLimitPrice);
            builder.Add(numStopPrice);
            builder.Add(sReference);
            builder.Add(dtActivated);
            builder.Add(nUpperBarrier);
            builder.Add(nLowerBarrier);
            builder.Add((string)null);
            // As for open orders, the extra null string, the source order type and the remark are
            // added only when the server properties report support.
            if (!(!FEServerProperties.FEInstance.IsSupportRemarkAndAlgoSource))
            {
                builder.Add((string)null);
                builder.Add(nSourceOrderType);
                builder.Add(sRemark);
            }

            GMessage msg = await controlMgr.SendRequestReply(builder);
            NResultSet rslt = ModelHelper.GetNResultSetResult(msg);

            controlMgr.Log(EventLogLevel.Info, string.Format("Set Limit Settle: {0}", rslt));

            return rslt;
        }

        /// <summary>
        /// Cancels a limit settle order, identified by both nID and nLimitStopID, and returns the
        /// integer result.
        /// </summary>
        public static async Task<int> CancelLimitStop(ControlManager controlMgr, string sSessionID, bool bAgent,
                                long nID, int nLimitStopID, string sClientCode, int nBranchCode)
        {
            CommandBuilder builder = new CommandBuilder("CANCEL_LIMIT_SETTLE_ORDER", 1);
            builder.Add(sSessionID);
            builder.Add(bAgent);
            builder.Add(nID);
            builder.Add(nLimitStopID);
            builder.Add(sClientCode);
            builder.Add(nBranchCode);

            GMessage msg = await controlMgr.SendRequestReply(builder);
            int nRslt = ModelHelper.GetIntResult(msg);

            controlMgr.Log(EventLogLevel.Info, string.Format("Cancel Limit Settle: {0}", nRslt));

            return nRslt;
        }

        /// <summary>
        /// Fetches the limit open orders for the session and logs them at Verbose level rather than
        /// Info.
        /// </summary>
        public static async Task<teldaRex.Rec.NResultSet> GetLimitOpenRecord(ControlManager controlMgr, string sSessionID, bool bAgent)
        {
            CommandBuilder builder = new CommandBuilder("GET_LIMIT_OPEN_ORDER", 2);
            builder.Add(sSessionID);
            builder.Add(bAgent);

            GMessage msg = await controlMgr.SendRequestReply(builder);
            NResultSet rslt = ModelHelper.GetNResultSetResult(msg);

            controlMgr.Log(EventLogLevel.Verbose, string.Format("Get Limit Open: {0}", rslt));
            return rslt;
        }

        public static async Task<teldaRex.Rec.NResultSet> GetLimitSettleRecord(ControlManager controlMgr, string sSessionID, bool bAgent)
        {
            CommandBuilder builder = new CommandBuilder("GET_LIMIT_SETTLE_ORDER", 2);
            builder.Add(sSessionID);
            builder.Add(bAgent);
            // A fixed string argument is added after the session and agent flag; unlike
            // GetLimitOpenRecord, this request carries this third value.
            builder.Add("1;8;430");

            GMessage msg = await controlMgr.SendRequestReply(builder);
            NResultSet rslt = ModelHelper.GetNResultSetResult(msg);

            controlMgr.Log(EventLogLevel.Verbose, "Get Limit Settle " + rslt);
            return rslt;
        }
    }
}
