using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using velveVan.Trade;
using zalleVan;
using iFX;
using teldaRex;
using teldaRex.Rec;

namespace velveVan
{
    #region Classes
    public partial class RequestManager
    {
        #region Request Methods

        /// <summary>
        /// Moves numWithdraw to the linked account type for the given client and branch, then
        /// refreshes the client. The refresh runs even when the result code is not a success value,
        /// as long as no exception is thrown.
        /// </summary>
        public async Task<int> Transfer(bool bAgent, string sClientCode,int nBranchCode, string sLinkedAccountType,decimal numWithdraw,bool blockUntilOrdersUpdate=false)
        {
            int nResult;
            // The transfer is awaited first so that the refresh below reads client data after the
            // move of funds. If the transfer throws, no refresh is done.
            nResult = await AccountWorker.Transfer(this.ControlManager, bAgent, sClientCode, nBranchCode, sLinkedAccountType, numWithdraw);
            // blockUntilOrdersUpdate is passed straight through and defaults to false. The caller
            // decides whether this refresh should wait for the order update.
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate); //refresh client
            // The worker's integer result is returned unchanged; this method does not check it.
            return nResult;
        }

        /// <summary>
        /// Lists the option plans for one market code. The result set comes back from the worker
        /// unchanged, and no client refresh follows.
        /// </summary>
        public async Task<NResultSet> GetOptionDNTPlanList(int nMarketCode)
        {
            return await OptionWorker.GetOptionDNTPlanList(this.ControlManager,nMarketCode);
        }

        /// <summary>
        /// Lists the payout rates for one plan ID. As with the plan list, nothing is refreshed
        /// afterwards.
        /// </summary>
        public async Task<NResultSet> GetOptionDNTPlanReturnRateList(int nPlanID)
        {
            return await OptionWorker.GetOptionDNTPlanReturnRateList(this.ControlManager, nPlanID);
        }

        /// <summary>
        /// Builds one option order record from the arguments, sends it as a limit order simulation,
        /// then refreshes the client. bAgent is accepted but never put in the record.
        /// </summary>
        public async Task<FXResponse> OptionSimulate(       long? nID,                              //order id
                                                            int? nBranchCode, 
                                                            string sClientCode,
                                                            bool bAgent,                            //not used
                                                            int? nMarketCode, 
                                                            int? nOptionType,
                                                            int? nStrategy,                     
                                                            int? nSide,                             
                                                            int? nScenGroupID,                      
                                                            int? nDeliveryType,
                                                            decimal? nOrderSize, 
                                                            DateTime? dtExDate,                         
                                                            int? nCutTime,                          
                                                            DateTime? dtSpot,                           
                                                            decimal? numStrike,                         
                                                            decimal? numTrigger,                        
                                                            decimal? numHiTrigger,                      
                                                            decimal? numLoTrigger,                      
                                                            decimal? numOptPremium,                     
                                                            decimal? numSpotReference,                  
                                                            decimal? numSettlementAmount,               
                                                            decimal? numOutVolity,                      
                                                            decimal? numOutDelta,                       
                                                            decimal? numOutGamma,                       
                                                            decimal? numOutVega,                        
                                                            decimal? numOutPhi,                         
                                                            decimal? numOutRho,                         
                                                            string sOutParams,                          
                                                            string sRemark,                             
                                                            int? nBatchID,                              
                                                            int? nMaxDevRange,                          
                                                            int? nPlanID,
                                                            decimal? numPayoutRate,                     
                                                            int? nUBSeq,                                
                                                            int? nLBSeq,                                
                                                            decimal? numSpreadReference,                
                                                            int? nCutTimeSecond,                        
                                                            int? nTimeSpanSecond,                       
                                                            decimal? numOptPremiumRaw,                  
                                                            decimal? numOptPrice,                       
                                                            decimal? numMarkupPct1,                     
                                                            decimal? numMarkupPct2,                     
                                                            bool blockUntilOrdersUpdate=false, 
                                                            decimal? numMarkupPct3=0, 
                                                            decimal? numExchangeRate1=0, 
                                                            decimal? numExchangeRate2=0)
        {
            //build record
            FXResponse fxResp = new FXResponse();
        

            // A new set and record are built on each call, so concurrent calls do not share state
            // here.
            NResultSet rset = new NResultSet();
            // The set holds exactly one record, so each call sends a single order.
            rset.RecordSet = new NRecord[1];

            NRecord nrec = new NRecord();
            // Every argument is added even when it is null, so the record always carries the same
            // set of keys. Each key is added exactly once per record.
            nrec.DataSource.Add("f_id", nID);
            nrec.DataSource.Add("F_BRANCH_CODE", nBranchCode);
            nrec.DataSource.Add("F_CLIENT_CODE", sClientCode);
            nrec.DataSource.Add("f_market_code", nMarketCode);
            nrec.DataSource.Add("f_option_type", nOptionType);
            nrec.DataSource.Add("f_strategy", nStrategy);
            nrec.DataSource.Add("f_side", nSide);
            nrec.DataSource.Add("f_scen_group_id", nScenGroupID);
            nrec.DataSource.Add("f_delivery_type", nDeliveryType);
            // The order size is a nullable decimal despite its n prefix, and it is sent as passed.
            nrec.DataSource.Add("f_order_size", nOrderSize);
            nrec.DataSource.Add("f_ex_date", dtExDate);
            nrec.DataSource.Add("f_cut_time", nCutTime);
            nrec.DataSource.Add("f_spot_date", dtSpot);
            nrec.DataSource.Add("f_price_strike", numStrike);
            nrec.DataSource.Add("f_price_trigger", numTrigger);
            nrec.DataSource.Add("f_price_upper_touch_trigger1", numHiTrigger);
            nrec.DataSource.Add("f_price_lower_touch_trigger1", numLoTrigger);
            nrec.DataSource.Add("f_opt_premium", numOptPremium);
            nrec.DataSource.Add("f_spot_reference", numSpotReference);
            nrec.DataSource.Add("f_settlement_amount", numSettlementAmount);
            nrec.DataSource.Add("f_out_volatility", numOutVolity);
            nrec.DataSource.Add("f_out_delta", numOutDelta);
            nrec.DataSource.Add("f_out_gamma", numOutGamma);
            nrec.DataSource.Add("f_out_vega", numOutVega);
            nrec.DataSource.Add("f_out_phi", numOutPhi);
            nrec.DataSource.Add("f_out_rho", numOutRho);
            nrec.DataSource.Add("f_out_parameters", sOutParams);
            nrec.DataSource.Add("f_remark", sRemark);
            nrec.DataSource.Add("f_batch_id", nBatchID);
            // nMaxDevRange is sent under a key in pips, so the caller passes a pip count.
            nrec.DataSource.Add("f_max_dev_range_pips", nMaxDevRange);
            nrec.DataSource.Add("f_plan_id", nPlanID);
            // The payout rate is keyed FX_RETURN_RATE, not F_ or f_. The key strings are passed as
            // written, so their exact spelling and case must be kept.
            nrec.DataSource.Add("FX_RETURN_RATE", numPayoutRate);
            // The upper bound sequence nUBSeq maps to F_UP_SEQ and the lower one, nLBSeq, to
            // F_LOW_SEQ.
            nrec.DataSource.Add("F_UP_SEQ", nUBSeq);
            nrec.DataSource.Add("F_LOW_SEQ", nLBSeq);
            nrec.DataSource.Add("F_PRICE_SPOT_REFERENCE_SPREAD", numSpreadReference);
            // The cut time is sent twice: nCutTime as f_cut_time and nCutTimeSecond as
            // F_CUT_SECOND. They are separate arguments, and neither is derived from the other
            // here.
            nrec.DataSource.Add("F_CUT_SECOND", nCutTimeSecond);
            nrec.DataSource.Add("F_TIME_SPAN_SECOND", nTimeSpanSecond);
            nrec.DataSource.Add("F_OPTN_PREMIUM_RAW", numOptPremiumRaw);
            // numOptPrice goes to F_OPTN_PREMIUM, while numOptPremium goes to f_opt_premium above.
            // The two premium keys differ only in spelling and case, so swapping the arguments
            // would send each value under the other field.
            nrec.DataSource.Add("F_OPTN_PREMIUM", numOptPrice);
            // Markup percentages 1 and 2 are sent as F_MARGINTOTAL and F_MARGINGROSS. The third
            // markup and both exchange rates use the generic F_EDITPRM1 to F_EDITPRM3 keys. Their
            // order is the only link between argument and field.
            nrec.DataSource.Add("F_MARGINTOTAL", numMarkupPct1);
            nrec.DataSource.Add("F_MARGINGROSS", numMarkupPct2);
            nrec.DataSource.Add("F_EDITPRM1", numMarkupPct3);
            nrec.DataSource.Add("F_EDITPRM2", numExchangeRate1);
            // The last three keys take the optional trailing arguments, which default to 0 rather
            // than null. A caller that omits them sends zeros, not empty fields.
            nrec.DataSource.Add("F_EDITPRM3", numExchangeRate2);

            // The record is placed in the set only after all keys are added. The set is not shared
            // until the send call.
            rset.RecordSet[0] = nrec;
           
            // The refresh below runs only after this send has completed. If the send throws, the
            // exception leaves the method before the refresh, and no response is returned.
            fxResp.Responses = await OptionWorker.SendSimulateLimitOrderData(this.ControlManager,rset);
           
            // refresh clients
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            // Only Responses is filled in; the other members of the FXResponse keep their
            // defaults.
            return fxResp;
        }

        /// <summary>
        /// Same record layout as OptionSimulate, sent as a dealer individual trade. It takes the
        /// same arguments in the same order, so a call can switch between the two methods
        /// unchanged.
        /// </summary>
        public async Task<FXResponse> OptionDealerIndividualTrade(long? nID,                              //order id
                                                                    int? nBranchCode,
                                                                    string sClientCode,
                                                                    bool bAgent,                            //not used
                                                                    int? nMarketCode,
                                                                    int? nOptionType,
                                                                    int? nStrategy,
                                                                    int? nSide,
                                                                    int? nScenGroupID,
                                                                    int? nDeliveryType,
                                                                    decimal? nOrderSize,
                                                                    DateTime? dtExDate,
                                                                    int? nCutTime,
                                                                    DateTime? dtSpot,
                                                                    decimal? numStrike,
                                                                    decimal? numTrigger,
                                                                    decimal? numHiTrigger,
                                                                    decimal? numLoTrigger,
                                                                    decimal? numOptPremium,
                                                                    decimal? numSpotReference,
                                                                    decimal? numSettlementAmount,
                                                                    decimal? numOutVolity,
                                                                    decimal? numOutDelta,
                                                                    decimal? numOutGamma,
                                                                    decimal? numOutVega,
                                                                    decimal? numOutPhi,
                                                                    decimal? numOutRho,
                                                                    string sOutParams,
                                                                    string sRemark,
                                                                    int? nBatchID,
                                                                    int? nMaxDevRange,
                                                                    int? nPlanID,
                                                                    decimal? numPayoutRate,
                                                                    int? nUBSeq,
                                                                    int? nLBSeq,
                                                                    decimal? numSpreadReference,
                                                                    int? nCutTimeSecond,
                                                                    int? nTimeSpanSecond,
                                                                    decimal? numOptPremiumRaw,
                                                                    decimal? numOptPrice,
                                                                    decimal? numMarkupPct1,
                                                                    decimal? numMarkupPct2,
                                                                    bool blockUntilOrdersUpdate = false,
                                                                    decimal? numMarkupPct3 = 0,
                                                                    decimal? numExchangeRate1 = 0,
                                                                    decimal? numExchangeRate2 = 0)
        {
            //build record
            FXResponse fxResp = new FXResponse();


            // Apart from the worker call that sends it, this record is built key for key as in
            // OptionSimulate. A field added or renamed in one method has to be changed in the
            // other too.
            NResultSet rset = new NResultSet();
            rset.RecordSet = new NRecord[1];

            // A new record is built on each call, as in OptionSimulate.
            NRecord nrec = new NRecord();
            nrec.DataSource.Add("f_id", nID);
            nrec.DataSource.Add("F_BRANCH_CODE", nBranchCode);
            nrec.DataSource.Add("F_CLIENT_CODE", sClientCode);
            nrec.DataSource.Add("f_market_code", nMarketCode);
            nrec.DataSource.Add("f_option_type", nOptionType);
            nrec.DataSource.Add("f_strategy", nStrategy);
            nrec.DataSource.Add("f_side", nSide);
            nrec.DataSource.Add("f_scen_group_id", nScenGroupID);
            nrec.DataSource.Add("f_delivery_type", nDeliveryType);
            nrec.DataSource.Add("f_order_size", nOrderSize);
            nrec.DataSource.Add("f_ex_date", dtExDate);
            nrec.DataSource.Add("f_cut_time", nCutTime);
            nrec.DataSource.Add("f_spot_date", dtSpot);
            nrec.DataSource.Add("f_price_strike", numStrike);
            nrec.DataSource.Add("f_price_trigger", numTrigger);
            nrec.DataSource.Add("f_price_upper_touch_trigger1", numHiTrigger);
            nrec.DataSource.Add("f_price_lower_touch_trigger1", numLoTrigger);
            nrec.DataSource.Add("f_opt_premium", numOptPremium);
            nrec.DataSource.Add("f_spot_reference", numSpotReference);
            nrec.DataSource.Add("f_settlement_amount", numSettlementAmount);
            nrec.DataSource.Add("f_out_volatility", numOutVolity);
            nrec.DataSource.Add("f_out_delta", numOutDelta);
            nrec.DataSource.Add("f_out_gamma", numOutGamma);
            nrec.DataSource.Add("f_out_vega", numOutVega);
            nrec.DataSource.Add("f_out_phi", numOutPhi);
            nrec.DataSource.Add("f_out_rho", numOutRho);
            nrec.DataSource.Add("f_out_parameters", sOutParams);
            nrec.DataSource.Add("f_remark", sRemark);
            nrec.DataSource.Add("f_batch_id", nBatchID);
            nrec.DataSource.Add("f_max_dev_range_pips", nMaxDevRange);
            nrec.DataSource.Add("f_plan_id", nPlanID);
            nrec.DataSource.Add("FX_RETURN_RATE", numPayoutRate);
            nrec.DataSource.Add("F_UP_SEQ", nUBSeq);
            nrec.DataSource.Add("F_LOW_SEQ", nLBSeq);
            nrec.DataSource.Add("F_PRICE_SPOT_REFERENCE_SPREAD", numSpreadReference);
            nrec.DataSource.Add("F_CUT_SECOND", nCutTimeSecond);
            nrec.DataSource.Add("F_TIME_SPAN_SECOND", nTimeSpanSecond);
            nrec.DataSource.Add("F_OPTN_PREMIUM_RAW", numOptPremiumRaw);
            nrec.DataSource.Add("F_OPTN_PREMIUM", numOptPrice);
            nrec.DataSource.Add("F_MARGINTOTAL", numMarkupPct1);
            nrec.DataSource.Add("F_MARGINGROSS", numMarkupPct2);
            nrec.DataSource.Add("F_EDITPRM1", numMarkupPct3);
            nrec.DataSource.Add("F_EDITPRM2", numExchangeRate1);
            nrec.DataSource.Add("F_EDITPRM3", numExchangeRate2);

            rset.RecordSet[0] = nrec;

            // This sends the same one-record set through the individual trade call rather than the
            // limit order simulation.
            fxResp.Responses = await OptionWorker.SendSimulateIndividualTrade(this.ControlManager, rset);

            // refresh clients
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            // The refresh above runs only when the trade call returns normally, as in
            // OptionSimulate.
            return fxResp;
        }
        #endregion


    }
    #endregion
}
