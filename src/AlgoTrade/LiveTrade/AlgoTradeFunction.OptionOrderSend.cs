/*
 * Places an option order on behalf of a trading script and returns the new order number, or -1
 * with _LastError set. It checks that the product is active and has client parameters, then turns
 * the script's option type and command codes into trade codes. It takes the first option plan
 * whose period matches the tenor code and prices it against the current quote. It then opens a
 * vanilla or binary order. Every server call blocks on the task's Result, so the method runs to
 * completion synchronously.
 */
using System;
using System.Threading.Tasks;
using velveVan;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using velveVan.Trade;
using belriNo;
using jaldaNia;
using QuoteClient;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : BaseFunction.AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        /// <summary>
        /// Each early exit returns -1 and leaves a code in _LastError: 132 for an inactive market,
        /// 4051 for parameter or plan problems, 129 for pricing problems and 3 for a rejected
        /// order.
        /// </summary>
        public override Program.MInt OptionOrderSend(Program.MString product, Program.MInt optionType, Program.MInt cmd, Program.MDouble volume, Program.MDouble strike, Program.MInt tenor)
        {
            string productCode = (string)product;
            // This is the only failure that also writes a log message. The others report only
            // through _LastError.
            if (!AlgoTrade.Helper.AlgoTradeHelper.IsProductActive(productCode))
            {
                _LastError = 132;
                this.OnLogMessage(Localization.Localizer.T("Err_Market_Inactive_Fail"));
                return new Program.MInt(-1);
            }

            string clientCode = FEModule.User.sUserCode;
            int BuySellType = -1;
            int Direction = -1;
            int OTypeCode = -1;

            // These parameters are found by user and product code and supply the market code. A
            // second lookup further down uses the market code instead.
            FXClientProductParam clientProductParam = FEModule.FEControlManager.GetProductParam(FEModule.User.sUserCode, productCode);
            if (clientProductParam == null)
            {
                _LastError = 4051;
                return new Program.MInt(-1);
            }
            int MarketCode = clientProductParam.nMarketCode.Value;

            // Option type 0 maps to code 2 (vanilla) and 1 maps to code 8 (binary). Any other
            // value leaves -1, and that -1 is then passed to the plan query.
            switch ((int)optionType)
            {
                case 0:
                    OTypeCode = 2; //香草
                    break;
                case 1:
                    OTypeCode = 8; //二元
                    break;
            }

            // Command codes 0 to 3 cover every buy/sell and direction pair. For example, cmd 2
            // gives BuySellType 1 with Direction 0. Any other value leaves both at -1, which the
            // check after the plan scan rejects.
            switch ((int)cmd)
            {
                case 0:
                    BuySellType = 0;
                    Direction = 0;
                    break;
                case 1:
                    BuySellType = 0;
                    Direction = 1;
                    break;
                case 2:
                    BuySellType = 1;
                    Direction = 0;
                    break;
                case 3:
                    BuySellType = 1;
                    Direction = 1;
                    break;
            }

            FXGenOptionPlan optionPlan = null;
            try
            {
                // Result blocks until the plan list arrives. Any exception raised here or while
                // reading records is caught below and reported as 4051.
                Task<teldaRex.Rec.NResultSet> optionPlanListTask = FEModule.TradeManager.GetOptionPlanList(MarketCode, OTypeCode);
                optionPlanListTask.ConfigureAwait(true);
                teldaRex.Rec.NResultSet resultSet = optionPlanListTask.Result;
                while (resultSet.Next())
                {
                    teldaRex.Rec.NRecord record = resultSet.CurrentRecord;

                    // Delivery type is optional in the record, so it stays null when the tag is
                    // absent.
                    int? delivery = null;
                    if (record.ContainsTag("nDeliveryType"))
                    {
                        delivery = record.GetIntValueByTag("nDeliveryType");
                    }

                    FXGenOptionPlan genOptionPlan = new FXGenOptionPlan(
                        record.GetIntValueByTag("nStructID"),
                        record.GetIntValueByTag("nMarketCode"),
                        record.GetIntValueByTag("nPlanID"),
                        (string)record.GetValueByTag("sStructName"),
                        record.GetIntValueByTag("nPeriodDuration"),
                        (string)record.GetValueByTag("sDurationType"),
                        record.GetIntValueByTag("nPeriod"),
                        record.GetIntValueByTag("nOptionType"),
                        record.GetDateValueByTag("dtOptionExpiryTrade"),
                        record.GetIntValueByTag("nCutTime"),
                        (string)record.GetValueByTag("sAvailableStrikePcts"),
                        record.GetBooleanValueByTag("bAllowOpenBuy"),
                        record.GetBooleanValueByTag("bAllowOpenSell"),
                        record.GetIntValueByTag("nReturnRateDecimal"),
                        record.GetIntValueByTag("nUnderlyingProduct"),
                        delivery);

                    // Tenor codes map to periods as follows: 0 is one day, 1 one week, 2 two
                    // weeks, 3 one month, 4 two months, 5 six months and 6 one year. For example,
                    // tenor 4 matches a record with duration 2 and type "M". The first matching
                    // record wins, and the remaining records are not read.
                    int tenorValue = (int)tenor;
                    int duration = genOptionPlan.PeriodDuration;
                    string durationType = genOptionPlan.DurationType;
                    bool isTenorMatched = (tenorValue == 0 && duration == 1 && durationType == "D")
                                          || (tenorValue == 1 && duration == 1 && durationType == "W")
                                          || (tenorValue == 2 && duration == 2 && durationType == "W")
                                          || (tenorValue == 3 && duration == 1 && durationType == "M")
                                          || (tenorValue == 4 && duration == 2 && durationType == "M")
                                          || (tenorValue == 5 && duration == 6 && durationType == "M")
                                          || (tenorValue == 6 && duration == 1 && durationType == "Y");
                    if (isTenorMatched)
                    {
                        optionPlan = genOptionPlan;
                        break;
                    }
                }

                // All of these checks run after the scan, so bad command codes still trigger the
                // server query before the method fails with 4051.
                if (BuySellType == -1 || Direction == -1 || optionPlan == null || MarketCode == -1)
                {
                    _LastError = 4051;
                    return new Program.MInt(-1);
                }
            }
            catch (Exception)
            {
                _LastError = 4051;
                return new Program.MInt(-1);
            }

            QuotePriceUpdate quotePriceUpdateAsk = null;
            // If the product has no entry in the quote map, both prices stay at -1 and pricing is
            // skipped. The method then fails with 129.
            bool isQSSuccess = FEModule.FEControlManager.QSManager.GetFullQuotePriceUpdateMap().TryGetValue(productCode, out quotePriceUpdateAsk);
            decimal d1edAskPrice = Convert.ToDecimal(-1);
            decimal d1edBidPrice = Convert.ToDecimal(-1);

            // The second lookup is keyed by market code and supplies the contract size used below.
            FXClientProductParam tradeProductParam = FEModule.FEControlManager.GetProductParam(clientCode, MarketCode);
            // For vanilla orders the pricing amount is volume times contract size, so volume 2
            // with contract size 100 gives 200. Binary orders price the raw volume.
            decimal amount = (decimal)volume;
            if (OTypeCode == 2 && tradeProductParam != null)
            {
                // A missing tradeProductParam skips this and is reported by the pricing checks below.
                amount = (decimal)(volume * new Program.MInt(tradeProductParam.nContractSize.Value));
            }

            FXGenOptionPricing genOptionPricing = null;
            if (isQSSuccess && tradeProductParam != null)
            {
                try
                {
                    d1edAskPrice = Convert.ToDecimal(quotePriceUpdateAsk.Ask);
                    d1edBidPrice = Convert.ToDecimal(quotePriceUpdateAsk.Bid);

                    // Bid is passed before ask, followed by the strike, three zero values, the
                    // computed amount, and the plan's expiry, cut time and ID.
                    Task<teldaRex.Rec.NResultSet> optionPricingTask = FEModule.TradeManager.GetOptionPricing(FEModule.FEControlManager.BranchSetting.nBranchCode.Value, MarketCode, OTypeCode, BuySellType, Direction,
                        optionPlan.OptionExpiryTrade, d1edBidPrice, d1edAskPrice, (decimal)strike, 0m, 0m, 0m, amount, optionPlan.CutTime, clientCode, optionPlan.PlanID, false);
                    optionPricingTask.ConfigureAwait(true);
                    teldaRex.Rec.NResultSet recordSet = optionPricingTask.Result;
                    // Only the first returned record is used. An empty result leaves
                    // genOptionPricing null, which fails with 129.
                    if (recordSet.Next())
                    {
                        teldaRex.Rec.NRecord record1 = recordSet.CurrentRecord;
                        genOptionPricing = new FXGenOptionPricing(record1.GetDateValueByTag("dtOptionExpiryTrade"), record1.GetIntValueByTag("nOptionType"), record1.GetIntValueByTag("nStrategy"),
                            record1.GetIntValueByTag("nCalcDecimal"), record1.GetDecimalValueByTag("numPrice"), null,
                            record1.GetDecimalValueByTag("numOptPremium"), record1.GetDecimalValueByTag("numFloatingPL"),
                            record1.GetDecimalValueByTag("numPayoutRate"), record1.GetDecimalValueByTag("numOutDelta"), record1.GetDecimalValueByTag("numOutVega"), record1.GetDecimalValueByTag("numOutVolity"));
                    }
                }
                catch (Exception)
                {
                    _LastError = 129;
                    return new Program.MInt(-1);
                }
            }

            if (genOptionPricing == null)
            {
                _LastError = 129;
                return new Program.MInt(-1);
            }

            // Commands 0 and 3 take the ask price, and commands 1 and 2 take the bid price.
            bool useAskPrice = (BuySellType == 0 && Direction == 0) || (BuySellType == 1 && Direction == 1);
            decimal estBuyPrice = useAskPrice ? d1edAskPrice : d1edBidPrice;
            // This is the bid minus the ask, so it is normally zero or negative. For example, bid
            // 1.1000 and ask 1.1002 give -0.0002.
            decimal estProfit = d1edBidPrice - d1edAskPrice;

            Task<FXResponse> OpentHKTask = null;
            if (OTypeCode == 2)
            {
                // The vanilla order receives the raw volume rather than the contract-size amount
                // used for pricing.
                OpentHKTask = FEModule.TradeManager.OpenVanillaOrder(FEModule.FEControlManager.BranchSetting.nBranchCode, FEModule.User.sUserCode, FEModule.User.bAgent, MarketCode, Direction,
                    (decimal)volume, estBuyPrice, optionPlan.PlanID, estProfit, 1, BuySellType, (decimal)strike,
                    genOptionPricing.OptPremium, genOptionPricing.FloatingPL, genOptionPricing.OutDelta, genOptionPricing.OutVega, genOptionPricing.OutVolity,
                    optionPlan.OptionExpiryTrade, optionPlan.CutTime, null, null, null, null, true, null, null, null);
            }
            else if (OTypeCode == 8)
            {
                // The binary order takes the same inputs as the vanilla order, without the
                // constant 1, and adds the payout rate from pricing.
                OpentHKTask = FEModule.TradeManager.OpenBinaryOrder(FEModule.FEControlManager.BranchSetting.nBranchCode, FEModule.User.sUserCode, FEModule.User.bAgent, MarketCode, Direction,
                    (decimal)volume, estBuyPrice, optionPlan.PlanID, estProfit, BuySellType, (decimal)strike,
                    genOptionPricing.OptPremium, genOptionPricing.FloatingPL, genOptionPricing.OutDelta, genOptionPricing.OutVega, genOptionPricing.OutVolity,
                    optionPlan.OptionExpiryTrade, optionPlan.CutTime, genOptionPricing.PayoutRate, null, null, null, null, true, null, null, null);
            }

            OpentHKTask.ConfigureAwait(true);
            FXResponse response = OpentHKTask.Result;
            // A null response or any reply code other than success is reported as error 3.
            if (response == null || response.Reply != WorkerConstant.SUCCESS_CODE) //下單失敗
            {
                _LastError = 3;
                return new Program.MInt(-1);
            }

            GenOptionOrderReply reply = (GenOptionOrderReply)response.ObjResponse;
            // _LastError is cleared before the order number is checked. A success reply with no
            // order number therefore returns -1 with error 0.
            _LastError = 0;
            if (!reply.Order.HasValue)
            {
                return new Program.MInt(-1);
            }
            return new Program.MInt(reply.Order.Value); //回傳下單編號
        }
    }
}
