using velveVan.Exceptions;
using velveVan.Trade;
using teldaRex;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace velveVan {
    /// <summary>
    /// This class is used to handle all request processing and response objects.
    /// </summary>
    public partial class RequestManager {

    	/// <summary>
    	/// This method is used to open an option.
    	/// </summary>
    	/// <param name="bAgent">Determines if the request is made as an agent.</param>
    	/// <param name="sClientCode">The client code of the client instance to update</param>
    	/// <param name="nOptionID">Payout ID.</param>
    	/// <param name="nSide">The side of the option.</param>
    	/// <param name="nOrderSize">The size of the option to open.</param>
    	/// <param name="numOrderPrice">Price at which the option should open.</param>
    	/// <param name="nOptionExpiryType">The expiry type of the option.</param>
    	/// <param name="numStrikeLevel">The strike level of the option.</param>
    	/// <param name="numPayoutRate">The payout rate of the option.</param>
    	/// <param name="sCutDate">The expiry date of the option position.</param>
    	/// <param name="blockUntilOrdersUpdate">Determines if the method call should wait until the call to force a client update returns.</param>
    	public async Task<FXResponse> OpenOptionOrder(bool bAgent, string sClientCode, int nOptionID, int nSide
            , decimal nOrderSize, decimal? numOrderPrice, int nOptionExpiryType, decimal? numStrikeLevel
            , decimal? numPayoutRate, string sCutDate, bool blockUntilOrdersUpdate) {
            FXResponse fxresponse = new FXResponse();
            // Either pending password change, agent or user, blocks the order before anything is
            // sent; the refusal comes back as Reply -1 with a string payload instead of an
            // exception.
            if (this.m_bAgentPassword || this.m_bUserPassword) {
                fxresponse.Reply = -1;
                fxresponse.Message = "Please Change Password First";
                fxresponse.ObjType = "String";
                fxresponse.ObjResponse = "Please Change Password First";
                return fxresponse;
            }
            try {
                NResultSet nilrr = null;
                nilrr = await MarketOrderWorker.OpenOptionOrder(this.ControlManager
                    , bAgent, sClientCode, nOptionID, nSide
                    , nOrderSize, numOrderPrice, nOptionExpiryType, numStrikeLevel
                    , numPayoutRate, sCutDate);

                //below is receipt of the results
                nilrr.Next();
                var result = nilrr.Rec();

                OptionOrderReply optionOrderReply = new OptionOrderReply();
                // Each field is read only when its tag is present, so tags missing from the reply
                // leave the matching property null instead of throwing.
                optionOrderReply.Result = result.ContainsTag("nResult") ? result.GetIntValueByTag("nResult") : null;
                // The presence check uses the tag "nreply" while the read uses "nReply"; whether
                // these match depends on how NRecord compares tag names.
                optionOrderReply.Reply = result.ContainsTag("nreply") ? result.GetIntValueByTag("nReply") : null;
                optionOrderReply.Message = result.ContainsTag("sMessage") ? result.GetStringValueByTag("sMessage") : null;
                optionOrderReply.Ticket = result.ContainsTag("nTicket") ? result.GetIntValueByTag("nTicket") : null;
                optionOrderReply.Manual = result.ContainsTag("bManual") ? result.GetBooleanValueByTag("bManual") : null;
                optionOrderReply.Order = result.ContainsTag("nOrder") ? result.GetIntValueByTag("nOrder") : null;
                optionOrderReply.StrikePrice = result.ContainsTag("numStrikePrice") ? result.GetDecimalValueByTag("numStrikePrice") : null;
                optionOrderReply.StrikeLevel = result.ContainsTag("numStrikeLevel") ? result.GetDecimalValueByTag("numStrikeLevel") : null;

                // Unlike the optional reads above, this dereferences the value unguarded, so a
                // reply record with no "nreply" value fails here rather than leaving Reply unset.
                fxresponse.Reply = result.GetIntValueByTag("nreply").Value;
                fxresponse.Message = result.GetStringValueByTag("sMessage");
                fxresponse.ObjType = "OptionOrderReply";
                fxresponse.ObjResponse = optionOrderReply;

                // The client refresh runs only after the reply is packed, and is skipped when an
                // exception escapes from the order call or the reply parsing.
                this.ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
            } catch (MessageException me) {
                // Only MessageException is wrapped; other exceptions from the worker or the record
                // reads pass through unchanged.
                throw new FXProcessException("Message exception in open option order!", false, me);
            }
            return fxresponse;
        }

        /// <summary>
    	/// This method is used to withdraw an amount from a client account.
    	/// </summary>
    	/// <param name="bAgent">Determines if the request is made as an agent.</param>
    	/// <param name="sClientCode">The client code of the client instance to update</param>
    	/// <param name="nBranchCode"></param>
    	/// <param name="amount"></param>
    	/// <param name="refernece"></param>
    	/// <param name="blockUntilOrdersUpdate">Determines if the method call should wait until the call to force a client update returns.</param>
        public async Task<int> Withdraw(bool bAgent, string sClientCode, int nBranchCode, decimal amount, string refernece,bool blockUntilOrdersUpdate) {
            int result = await AccountWorker.AskAgentClientFundEx(this.ControlManager, bAgent, sClientCode, nBranchCode
                , refernece, amount);
            // The refresh follows the withdrawal whatever result code the worker returned, and
            // does not run if the worker throws.
            this.ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
            return result;
        }
    	/// <summary>
    	/// This method is used to check an internal transfer of a client.
    	/// </summary>
    	/// <param name="bAgent">Determines if the request is made as an agent.</param>
    	/// <param name="sClientCode">The client code of the client instance to check</param>
    	/// <param name="nBranchCode"></param>
            public async Task<teldaRex.Rec.NResultSet> CheckInternalTransfer(bool bAgent, string sClientCode,int nBranchCode) {
            // bAgent is accepted but not passed on to the worker, and no client refresh follows
            // this check.
            return await AccountWorker.CheckInternalLink(this.ControlManager, sClientCode, nBranchCode);
        }
    }
}
