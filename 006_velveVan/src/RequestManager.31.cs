using velveVan.Trade;
using teldaRex.Rec;
using RS = Localization.Localizer;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace velveVan
{
	public partial class RequestManager
	{

		/// <summary>
		/// Returns the plan list as given; reading the records is left to the caller.
		/// </summary>
		public async Task<NResultSet> GetOptionList(int nMarketCode, int nOptionType, string sClientCode)
		{			
			NResultSet rsA = await OptionWorker.GetOptionPlanList(ControlManager, nMarketCode, nOptionType, sClientCode);
			return rsA;
		}

		public async Task<NResultSet> GetOptionPlan(System.Nullable<int> nPlanID, System.Nullable<int> nStrategy, int nMarketCode, int nOptionType, int nBranchCode)
		{			
			NResultSet rsA = await OptionWorker.GetOptionPlanReturnByTimeSpan(ControlManager, nPlanID, nStrategy, nMarketCode, nOptionType, nBranchCode);
			return rsA;
		}

		/// <summary>
		/// Forwards every pricing input unchanged to OptionWorker.GetOptionPricing; nothing is
		/// validated here, so callers own the ranges of strike, triggers and amount.
		/// </summary>
		public async Task<NResultSet> GetOptionPricing(int nBranchCode, int nMarketCode, int nOptionType, int nSide, int nStrategy, DateTime dtExpiryDate, decimal numMarketBid, decimal numMarketAsk, decimal numStrike, decimal numTrigger, decimal numHiTrigger, decimal numLoTrigger, decimal numAmount, int nCutTime, string sClientCode, int nPlanID, bool bSettle)
		{			
			NResultSet rsA = await OptionWorker.GetOptionPricing(ControlManager, nBranchCode, nMarketCode, nOptionType, nSide, nStrategy, dtExpiryDate, numMarketBid, numMarketAsk, numStrike, numTrigger, numHiTrigger, numLoTrigger, numAmount, nCutTime, sClientCode, nPlanID, bSettle);
			return rsA;
		}

		public async Task<FXResponse> AddOptionRequest(string sClientCode, string sAgentCode, string sMarketCode, string sOptionType, string sDirection, int nOptionPlanID, long nTradeID, decimal numTradeSize, decimal numTradePrice, decimal numHighTrigger, decimal numLowTrigger, decimal numCustomerCABid, decimal numCustomerCAAsk, string sDeviceCode, string sIpAddress)
		{
			FXResponse fxRep = new FXResponse();
			// The leading 1 marks this request as a new order; DeleteOptionRequest builds the same
			// request type with 4 instead.
			OptionOrderRequest optionOrderRequest = new OptionOrderRequest(1, ApplicationCode, sClientCode, sAgentCode, sMarketCode, sOptionType, sDirection, nOptionPlanID, nTradeID, numTradeSize, numTradePrice, numHighTrigger, numLowTrigger, numCustomerCABid, numCustomerCAAsk, sDeviceCode, sIpAddress);			
			int nReply = await OptionWorker.SubmitOrderRequest(optionOrderRequest);
			// Turns the numeric reply into a message, with "No reply from server" as the fallback
			// text passed in.
			GenOptionOrderReply returnReply = OptionOrderReplyMessage.GetGenOrderReplyMessage(nReply, "No reply from server");
			fxRep.Reply = nReply;
			fxRep.Message = returnReply.Message;
			// Both order calls tag the response "50801" so callers can tell an order reply from
			// the "50901" offer lists.
			fxRep.ObjType = "50801";
			fxRep.ObjResponse = returnReply;
			return fxRep;
		}

		public async Task<FXResponse> DeleteOptionRequest(string sClientCode, string sAgentCode, string sMarketCode, string sOptionType, string sDirection, int nOptionPlanID, long nTradeID, decimal numCustomerCABid, decimal numCustomerCAAsk, string sDeviceCode, string sIpAddress)
		{
			FXResponse fxRep = new FXResponse();
			// Size, price and both triggers go as null because a cancel needs only the plan, trade
			// and customer quotes to identify the order.
			OptionOrderRequest optionOrderRequest = new OptionOrderRequest(4, ApplicationCode, sClientCode, sAgentCode, sMarketCode, sOptionType, sDirection, nOptionPlanID, nTradeID, null, null, null, null, numCustomerCABid, numCustomerCAAsk, sDeviceCode, sIpAddress);			
			int nReply = await OptionWorker.SubmitOrderRequest(optionOrderRequest);
			GenOptionOrderReply returnReply = OptionOrderReplyMessage.GetGenOrderReplyMessage(nReply, "No reply from server");
			fxRep.Reply = nReply;
			fxRep.Message = returnReply.Message;
			fxRep.ObjType = "50801";
			fxRep.ObjResponse = returnReply;
			return fxRep;
		}

		public async Task<FXResponse> GetOptionRequestDNT(string sClientCode)
		{
			FXResponse fxRep = new FXResponse();
			// The market code is fixed at 1 for DNT listings, unlike GetOptionRequestKO, which
			// uses 20011.
			NResultSet rs = await OptionWorker.GetOptionPlanList(ControlManager, 1, (int)enumProductSubType.cnfDNT, sClientCode);
			List<DNTOptionOrderReply> returnReply = new List<DNTOptionOrderReply>();
			while (rs.Next())
			{
				NRecord dr = rs.Rec();
				returnReply.Add(new DNTOptionOrderReply()
				{
					Message = (dr.ContainsTag("VL") && dr.ContainsTag("VS") ? dr.GetStringValueByTag("VL") + " DNT. Contact us for more strike" : dr.GetStringValueByTag("VS")),
					ClientCode = dr.GetStringValueByTag("CO"),
					AgentCode = dr.GetStringValueByTag("CG"),
					ProductName = dr.GetStringValueByTag("NP"),
					SPeriodDuration = dr.GetStringValueByTag("IP")
				});
			}			
			// Reply is always 200, even for an empty result set, so an empty list is a normal
			// answer.
			fxRep.Reply = 200;
			fxRep.Message = "";
			fxRep.ObjType = "50901";
			fxRep.ObjResponse = returnReply;
			return fxRep;
		}

		public async Task<FXResponse> GetOptionRequestKO(string sClientCode)
		{
			FXResponse fxRep = new FXResponse();
			// KO offers are listed under market code 20011 and returned as GenOptionOrderReply,
			// not a KO-specific type.
			NResultSet rs = await OptionWorker.GetOptionPlanList(ControlManager, 20011, (int)enumProductSubType.cnfKO, sClientCode);
			List<GenOptionOrderReply> returnReply = new List<GenOptionOrderReply>();
			while (rs.Next())
			{
				NRecord dr = rs.Rec();
				returnReply.Add(new GenOptionOrderReply()
				{
					Message = (dr.ContainsTag("VL") && dr.ContainsTag("VS") ? dr.GetStringValueByTag("VL") + " KO. Contact us for more strike" : dr.GetStringValueByTag("VS")),
					ClientCode = dr.GetStringValueByTag("CO"),
					AgentCode = dr.GetStringValueByTag("CG"),
					ProductName = dr.GetStringValueByTag("NP"),
					SPeriodDuration = dr.GetStringValueByTag("IP")
				});
			}
			
			fxRep.Reply = 200;
			fxRep.Message = "";
			fxRep.ObjType = "50901";
			fxRep.ObjResponse = returnReply;
			return fxRep;
		}
		
	}
}
