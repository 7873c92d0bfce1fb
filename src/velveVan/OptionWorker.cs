/*
 * Wraps a set of option-trading server commands, one public method per command. Each method builds
 * a CommandBuilder named for the command with a version byte of 2, appends its arguments by
 * position, sends it through the given ControlManager and waits for the reply, then turns that
 * reply message into an NResultSet with ModelHelper. The methods share no state; the session id
 * and the transport both come from the ControlManager passed into each call. The lookup and
 * pricing methods return plan, rate and price data, while OpenGenOptionOrder and
 * SettleGenOptionOrder submit orders.
 */
using System;
using System.Threading.Tasks;
using belriNo;
using teldaRex;
using teldaRex.Rec;

namespace velveVan
{
    /// <summary>
    /// Holds no fields, so concurrent calls share nothing here beyond whatever ControlManager
    /// instance they are given.
    /// </summary>
    public static class OptionWorker
    {
        #region Public Methods

        /// <summary>
        /// To get list of Time slot option for a market/exchange
        /// </summary>
        public static async Task<NResultSet> GetOptionDNTPlanList(ControlManager controlMgr, int nMarketCode)
        {
            GMessage _tempMsg;
            NResultSet _tempResult;

            // The catch below uses a bare throw, which keeps the original stack trace, so any
            // failure while building, sending or parsing reaches the awaiting caller unchanged.
            try
            {
                //build & send request
                CommandBuilder _builder = new CommandBuilder("GET_GEN_OPTION_DNT_PLAN", (byte)2);
                // The session id goes first and the server reads fields by position, so reordering
                // these Add calls changes what each value means.
                _builder.Add(controlMgr.SessionID);
                _builder.Add(nMarketCode);
                
                // ConfigureAwait(false) lets the rest of the method resume on any thread-pool
                // thread, so nothing after the await may rely on a UI or request context.
                _tempMsg = await controlMgr.SendRequestReply(_builder.GetCommand(), false).ConfigureAwait(false);

                // Turning the reply into a result set is left to ModelHelper; this method never
                // inspects the reply message itself.
                _tempResult = ModelHelper.GetNResultSetResult(_tempMsg);
                return _tempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// To get option plan details list, including payout rates percentage
        /// </summary>
        public static async Task<NResultSet> GetOptionDNTPlanReturnRateList(ControlManager controlMgr, int nPlanID)
        {
            GMessage _tempMsg;
            NResultSet _tempResult;

            try
            {
                //build & send request
                CommandBuilder _builder = new CommandBuilder("GET_GEN_OPTION_DNT_RETURN_RATE", (byte)2);
                _builder.Add(controlMgr.SessionID);
                // The layout matches GetOptionDNTPlanList, except that the second field is a plan
                // id rather than a market code.
                _builder.Add(nPlanID);
                
                _tempMsg = await controlMgr.SendRequestReply(_builder.GetCommand(), false).ConfigureAwait(false);

                _tempResult = ModelHelper.GetNResultSetResult(_tempMsg);
                return _tempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Open and book an option order
        /// </summary>
        public static async Task<NResultSet> OpenGenOptionOrder(ControlManager controlMgr, long? nID, int? nBranchCode, string sClientCode, bool bAgent, int? nMarketCode, 
            int? nOptionType, int? nStrategy, int? nSide, int? nScenGroupID, int? nDeliveryType, decimal? nOrderSize, DateTime? dtExDate, int? nCutTime,
            DateTime? dtSpot, decimal? numStrike, decimal? numTrigger, decimal? numHiTrigger, decimal? numLoTrigger, decimal? numOptPremium, decimal? numSpotReference,
            decimal? numSettlementAmount, decimal? numOutVolity, decimal? numOutDelta, decimal? numOutGamma, decimal? numOutVega, decimal? numOutPhi, decimal? numOutRho, 
            string sOutParams, string sRemark, int? nBatchID, int? nMaxDevRange, int? nPlanID, decimal? numPayoutRate, int? nUBSeq, int? nLBSeq, decimal? numSpreadReference,
            int? nCutTimeSecond, int? nTimeSpanSecond, decimal? numOptPremiumRaw, decimal? numOptPrice, decimal? numMarkupPct1, decimal? numMarkupPct2, decimal? numMarkupPct3,
            decimal? numExchangeRate, decimal? numExchangeRate2)
        {
            GMessage _tempMsg;
            NResultSet _tempResult;

            try
            {
                //build & send request
                CommandBuilder _builder = new CommandBuilder("OPEN_GENERAL_OPTION_ORDER", (byte)2);
                // The session id is followed by the order fields. Nullable values are passed as
                // they are, so how a null is encoded is left to CommandBuilder.Add.
                _builder.Add(controlMgr.SessionID);
                _builder.Add(nID);
                _builder.Add(nBranchCode);
                _builder.Add(sClientCode);
                // bAgent is added as a bool here, whereas SettleGenOptionOrder sends it as the
                // integer 1 or 0.
                _builder.Add(bAgent);
                _builder.Add(nMarketCode);
                _builder.Add(nOptionType);
                _builder.Add(nStrategy);
                _builder.Add(nSide);
                _builder.Add(nScenGroupID);
                _builder.Add(nDeliveryType);
                _builder.Add(nOrderSize);
                // The expiry date is passed as a DateTime? value, unlike GetOptionPricing, which
                // sends the expiry as a formatted string.
                _builder.Add(dtExDate);
                _builder.Add(nCutTime);
                _builder.Add(dtSpot);
                _builder.Add(numStrike);
                _builder.Add(numTrigger);
                _builder.Add(numHiTrigger);
                _builder.Add(numLoTrigger);
                _builder.Add(numOptPremium);
                _builder.Add(numSpotReference);
                _builder.Add(numSettlementAmount);
                _builder.Add(numOutVolity);
                _builder.Add(numOutDelta);
                _builder.Add(numOutGamma);
                _builder.Add(numOutVega);
                _builder.Add(numOutPhi);
                _builder.Add(numOutRho);
                _builder.Add(sOutParams);
                _builder.Add(sRemark);
                _builder.Add(nBatchID);
                _builder.Add(nMaxDevRange);
                _builder.Add(nPlanID);
                _builder.Add(numPayoutRate);
                _builder.Add(nUBSeq);
                _builder.Add(nLBSeq);
                _builder.Add(numSpreadReference);
                _builder.Add(nCutTimeSecond);
                _builder.Add(nTimeSpanSecond);
                _builder.Add(numOptPremiumRaw);
                _builder.Add(numOptPrice);
                _builder.Add(numMarkupPct1);
                _builder.Add(numMarkupPct2);
                // Both exchange rates are written before numMarkupPct3, so the order on the wire
                // differs from the parameter list, where numMarkupPct3 comes before them. Any new
                // field has to be placed by the server's order, not the signature's.
                _builder.Add(numExchangeRate);
                _builder.Add(numExchangeRate2);
                _builder.Add(numMarkupPct3);

                // Unlike every other method here, this passes the builder itself instead of
                // GetCommand() with false, so it goes through a different SendRequestReply
                // overload.
                _tempMsg = await controlMgr.SendRequestReply(_builder).ConfigureAwait(false);

                _tempResult = ModelHelper.GetNResultSetResult(_tempMsg);
                return _tempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// to get spread percentage level for a specific order value
        /// </summary>
        public static async Task<NResultSet> GetOptionPlanReturnByTimeSpan(ControlManager controlMgr, int? nPlanID, int? nStrategy, int nMarketCode, int nOptionType, int nBranchCode)
        {
            GMessage _tempMsg;
            NResultSet _tempResult;

            try
            {
                //build & send request
                CommandBuilder _builder = new CommandBuilder("GET_GEN_OPTION_RETURN_RATE", (byte)2);
                // Only the plan id and strategy may be null here. Market code, option type and
                // branch code are always sent as plain ints.
                _builder.Add(controlMgr.SessionID);
                _builder.Add(nPlanID);
                _builder.Add(nStrategy);
                _builder.Add(nMarketCode);
                _builder.Add(nOptionType);
                _builder.Add(nBranchCode);

                _tempMsg = await controlMgr.SendRequestReply(_builder.GetCommand(), false).ConfigureAwait(false);

                _tempResult = ModelHelper.GetNResultSetResult(_tempMsg);
                return _tempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// To get plans applicable to a client code. The list is for new option booking.
        /// </summary>
        public static async Task<NResultSet> GetOptionPlanList(ControlManager controlMgr, int nMarketCode, int nOptionType, string sClientCode)
        {
            GMessage _tempMsg;
            NResultSet _tempResult;

            try
            {
                //build & send request
                CommandBuilder _builder = new CommandBuilder("GET_GEN_OPTION_PLAN", (byte)2);
                _builder.Add(controlMgr.SessionID);
                _builder.Add(nMarketCode);
                _builder.Add(nOptionType);
                // The client code is optional. With a null client code the request carries three
                // fields (session, market, option type); otherwise it carries four.
                if (sClientCode!=null)
                    _builder.Add(sClientCode);
                
                _tempMsg = await controlMgr.SendRequestReply(_builder.GetCommand(), false).ConfigureAwait(false);

                _tempResult = ModelHelper.GetNResultSetResult(_tempMsg);
                return _tempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// To get option pricing
        /// </summary>
        public static async Task<NResultSet> GetOptionPricing(ControlManager controlMgr, int nBranchCode, int nMarketCode, 
            int nOptionType, int nSide, int nStrategy, DateTime dtExpiryDate, 
            decimal numMarketBid, decimal numMarketAsk, decimal numStrike, decimal numTrigger, 
            decimal numHiTrigger, decimal numLoTrigger, decimal numAmount, int nCutTime, string sClientCode, int nPlanID, bool bSettle)
        {
            GMessage _tempMsg;
            NResultSet _tempResult;

            try
            {
                //build & send request
                CommandBuilder _builder = new CommandBuilder("GENERAL_OPTION_ORDER_PRICING", (byte)2);
                // This request starts with the branch code rather than the session id that most
                // other commands here put first.
                _builder.Add(nBranchCode);
                _builder.Add(nMarketCode);
                _builder.Add(nOptionType);
                _builder.Add(nSide);
                _builder.Add(nStrategy);
                // The expiry is sent as text: a two-digit day, the English abbreviated month name,
                // a four-digit year, then 24-hour hours and minutes. Seconds are dropped. The
                // en-US culture keeps the month name the same whatever culture the machine uses.
                _builder.Add(dtExpiryDate.ToString("dd MMM yyyy HH:mm", new System.Globalization.CultureInfo("en-US")));
                _builder.Add(numMarketBid);
                _builder.Add(numMarketAsk);
                _builder.Add(numStrike);
                // The high and low triggers follow the strike directly, so the fields from here to
                // the end sit one position earlier than the parameter list would suggest.
                _builder.Add(numHiTrigger);
                _builder.Add(numLoTrigger);
                _builder.Add(numAmount);
                _builder.Add(nCutTime);
                _builder.Add(sClientCode);
                _builder.Add(nPlanID);
                // bSettle is the last field, so extra fields added after it must also be appended
                // here to keep positions stable.
                _builder.Add(bSettle);

                _tempMsg = await controlMgr.SendRequestReply(_builder.GetCommand(), false).ConfigureAwait(false);

                _tempResult = ModelHelper.GetNResultSetResult(_tempMsg);
                return _tempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        ///  To show the settlement size (integer), premium local currency and settlement premium, based on intended present bid and ask price
        /// </summary>
        public static async Task<NResultSet> GetOptionSettlePricing(ControlManager controlMgr, int nBranchCode, string sClientCode,
            long nID, decimal numSettleSize, decimal? numMarketBid, decimal? numMarketAsk)
        {
            GMessage _tempMsg;
            NResultSet _tempResult;

            try
            {
                //build & send request
                CommandBuilder _builder = new CommandBuilder("GENERAL_OPTION_ORDER_SETTLE_PRICING", (byte)2);
                // Like the pricing request, this one begins with the branch code and carries no
                // session id field.
                _builder.Add(nBranchCode);
                _builder.Add(sClientCode);
                // nID picks out the existing order whose settlement is being priced. It is a long
                // here, the same type used by SettleGenOptionOrder.
                _builder.Add(nID);
                _builder.Add(numSettleSize);
                // Bid and ask may be null; they are passed as they are, so the request always has
                // six fields whatever the caller supplies.
                _builder.Add(numMarketBid);
                _builder.Add(numMarketAsk);

                _tempMsg = await controlMgr.SendRequestReply(_builder.GetCommand(), false).ConfigureAwait(false);

                _tempResult = ModelHelper.GetNResultSetResult(_tempMsg);
                return _tempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// early settlement for an option
        /// </summary>
        public static async Task<NResultSet> SettleGenOptionOrder(ControlManager controlMgr, int nBranchCode, string sClientCode, bool bAgent,
            long nID, decimal numSettleSize, decimal numSettlePremium, decimal? numSettlePremiumRaw=null, decimal? numOptPrice= null, decimal? numMarkupPct1= null, decimal? numMarkupPct2= null, 
            decimal? numMarkupPct3= null, decimal? numExchangeRate1= null, decimal? numExchangeRate2=null)
        {
            GMessage _tempMsg;
            NResultSet _tempResult;

            try
            {
                //build & send request
                CommandBuilder _builder = new CommandBuilder("GENERAL_OPTION_EARLY_SETTLE", (byte)2);
                // Early settlement does send the session id first, unlike the two pricing requests
                // above.
                _builder.Add(controlMgr.SessionID);
                _builder.Add(nBranchCode);
                _builder.Add(sClientCode);
                // The agent flag goes out as an int, 1 for true and 0 for false, not as a bool.
                _builder.Add(bAgent ? 1 : 0);
                _builder.Add(nID);
                _builder.Add(numSettleSize);
                _builder.Add(numSettlePremium);
                // All seven trailing parameters default to null. A caller that supplies only size
                // and premium still sends seven null slots, which keeps the positions of every
                // field fixed.
                _builder.Add(numSettlePremiumRaw);
                _builder.Add(numOptPrice);
                _builder.Add(numMarkupPct1);
                _builder.Add(numMarkupPct2);
                // Here numMarkupPct3 comes before both exchange rates, the reverse of the order
                // used in OpenGenOptionOrder.
                _builder.Add(numMarkupPct3);
                _builder.Add(numExchangeRate1);
                _builder.Add(numExchangeRate2);

                // This call uses the same send path as the lookup methods, GetCommand() with
                // false, not the builder overload used when opening an order.
                _tempMsg = await controlMgr.SendRequestReply(_builder.GetCommand(), false).ConfigureAwait(false);

                _tempResult = ModelHelper.GetNResultSetResult(_tempMsg);
                return _tempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
