/*
 * Sends an option order through OptionWorker and turns the first row of the result into an
 * FXResponse. When m_bAgentPassword or m_bUserPassword is set, the call returns a refusal before
 * anything is sent. Otherwise the row's nReply and sMessage fill the response. Then, depending on
 * nOptionType, the row is copied tag by tag into either a DNTOptionOrderReply or a
 * GenOptionOrderReply, with any missing tag becoming null. After parsing, ControlManager is told
 * to check for client updates, and a MessageException from any step is rethrown wrapped in an
 * FXProcessException.
 */
using System;
using System.Security;
using System.Threading.Tasks;
using teldaRex;
using teldaRex.Rec;
using jaldaNia;
using velveVan.Exceptions;
using velveVan.Trade;

namespace velveVan
{
    public partial class RequestManager
    {
	    // Commands area
		public async Task<FXResponse> OpenGenOptionOrder(long? nID, int? nBranchCode, string sClientCode, bool bAgent, int? nMarketCode, int? nOptionType, int? nStrategy, int? nSide, int? nScenGroupID, int? nDeliveryType, decimal? nOrderSize, DateTime? dtExDate, int? nCutTime, DateTime? dtSpot, decimal? numStrike, decimal? numTrigger, decimal? numHiTrigger, decimal? numLoTrigger, decimal? numOptPremium, decimal? numSpotReference = null, decimal? numSettlementAmount = null, decimal? numOutVolity = null, decimal? numOutDelta = null, decimal? numOutGamma = null, decimal? numOutVega = null, decimal? numOutPhi = null, decimal? numOutRho = null, string sOutParams = null, string sRemark = null, int? nBatchID = null, int? nMaxDevRange = null, int? nPlanID = null, decimal? numPayoutRate = null, int? nUBSeq = null, int? nLBSeq = null, decimal? numSpreadReference = null, int? nCutTimeSecond = null, int? nTimeSpanSecond = null, decimal? numOptPremiumRaw = null, decimal? numOptPrice = null, decimal? numMarkupPct1 = null, decimal? numMarkupPct2 = null, bool blockUntilOrdersUpdate = false, decimal? numMarkupPct3 = null, decimal? numExchangeRate1 = null, decimal? numExchangeRate2 = null)
		{
			// Validation area
			FXResponse response = new FXResponse();
			// This early exit sends nothing and skips ForceCheckClientUpdate. It puts the text in
			// both Message and ObjResponse with ObjType "String", so a caller that switches on
			// ObjType still gets a readable object.
			if (m_bAgentPassword || m_bUserPassword) {
				response.Reply = -1;
				response.Message = "Please Change Password First";
				response.ObjType = "String";
				response.ObjResponse = "Please Change Password First";
				return response;
			}

			// Submit area
			try
			{
				// Every order parameter is forwarded in signature order except
				// blockUntilOrdersUpdate, which is kept for the update check further down.
				// numMarkupPct3 comes after blockUntilOrdersUpdate in the signature but is passed
				// here right after numMarkupPct2.
				NResultSet rcvDataSet = await OptionWorker.OpenGenOptionOrder(ControlManager, nID, nBranchCode, sClientCode, bAgent, nMarketCode, nOptionType, nStrategy, nSide, nScenGroupID, nDeliveryType, nOrderSize, dtExDate, nCutTime, dtSpot, numStrike, numTrigger, numHiTrigger, numLoTrigger, numOptPremium, numSpotReference, numSettlementAmount, numOutVolity, numOutDelta, numOutGamma, numOutVega, numOutPhi, numOutRho, sOutParams, sRemark, nBatchID, nMaxDevRange, nPlanID, numPayoutRate, nUBSeq, nLBSeq, numSpreadReference, nCutTimeSecond, nTimeSpanSecond, numOptPremiumRaw, numOptPrice, numMarkupPct1, numMarkupPct2, numMarkupPct3, numExchangeRate1, numExchangeRate2);
				// Processing area
				rcvDataSet.Next();
				// Only the first row is read, and Next is called first to move onto it.
				NRecord row = rcvDataSet.Rec();
				// GetIntValueByTag returns a nullable here, so if nReply is missing or null,
				// .Value throws InvalidOperationException. That exception is not a
				// MessageException, so it reaches the caller unwrapped. The guarded reads below
				// turn a missing tag into null instead.
				response.Reply = row.GetIntValueByTag("nReply").Value;
				response.Message = row.GetStringValueByTag("sMessage");
				// This stays null unless the second branch runs.
				Trade.GenOptionOrderReply m_GenOptionOrderReply = null;
				string sMessage = null;
				// nOptionType is nullable. A null or unlisted type, such as 5, matches neither
				// branch, so ObjType and ObjResponse stay unset. Reply and Message are still
				// filled from the row, and the update check still runs.
				if (nOptionType == 11)
				{
					Trade.DNTOptionOrderReply m_DNTOptionOrderReply = new Trade.DNTOptionOrderReply();
					response.ObjType = "DNTOptionOrderReply";
					m_DNTOptionOrderReply.Reply = !row.ContainsTag("nReply") ? (int?)null : row.GetIntValueByTag("nReply");
					sMessage = row.ContainsTag("sMessage") ? row.GetStringValueByTag("sMessage") : null;
					// Only a positive reply code swaps the raw text for OrderReplyMessage's
					// version. For example, Reply 3 is translated, while Reply 0, a negative code
					// or null keeps the raw sMessage. response.Message, set above, always keeps
					// the raw text.
					if (m_DNTOptionOrderReply.Reply != null && m_DNTOptionOrderReply.Reply.Value > 0)
					{
						sMessage = OrderReplyMessage.GetOrderReplyMessage(m_DNTOptionOrderReply.Reply.Value, sMessage);
					}
					m_DNTOptionOrderReply.Message = sMessage;
					// Each field follows the same pattern: check the tag with ContainsTag, then
					// read it with the getter for the property's type, or store null. Some tag
					// names differ from the property names, for example numInvest feeds
					// InvestmentAmount.
					m_DNTOptionOrderReply.Order = !row.ContainsTag("nOrder") ? (int?)null : row.GetIntValueByTag("nOrder");
					m_DNTOptionOrderReply.ClientCode = row.ContainsTag("sClientCode") ? row.GetStringValueByTag("sClientCode") : null;
					m_DNTOptionOrderReply.BranchCode = !row.ContainsTag("nBranchCode") ? (int?)null : row.GetIntValueByTag("nBranchCode");
					m_DNTOptionOrderReply.AgentCode = row.ContainsTag("sAgentCode") ? row.GetStringValueByTag("sAgentCode") : null;
					m_DNTOptionOrderReply.NID = !row.ContainsTag("nID") ? (long?)null : row.GetLongValueByTag("nID");
					m_DNTOptionOrderReply.DtProcessed = !row.ContainsTag("dtProcessed") ? (DateTime?)null : row.GetDateValueByTag("dtProcessed");
					m_DNTOptionOrderReply.DtProcessedTrade = !row.ContainsTag("dtProcessedTrade") ? (DateTime?)null : row.GetDateValueByTag("dtProcessedTrade");
					m_DNTOptionOrderReply.NMarketCode = !row.ContainsTag("nMarketCode") ? (int?)null : row.GetIntValueByTag("nMarketCode");
					m_DNTOptionOrderReply.Commission = !row.ContainsTag("numCommission") ? (decimal?)null : row.GetDecimalValueByTag("numCommission");
					m_DNTOptionOrderReply.ProductName = row.ContainsTag("sProductName") ? row.GetStringValueByTag("sProductName") : null;
					m_DNTOptionOrderReply.NDecimal = !row.ContainsTag("nDecimal") ? (int?)null : row.GetIntValueByTag("nDecimal");
					m_DNTOptionOrderReply.InvestmentAmount = !row.ContainsTag("numInvest") ? (decimal?)null : row.GetDecimalValueByTag("numInvest");
					m_DNTOptionOrderReply.NStructID = !row.ContainsTag("nStructID") ? (int?)null : row.GetIntValueByTag("nStructID");
					m_DNTOptionOrderReply.SPeriodDuration = row.ContainsTag("sPeriodDuration") ? row.GetStringValueByTag("sPeriodDuration") : null;
					m_DNTOptionOrderReply.NInvestID = !row.ContainsTag("nInvestID") ? (int?)null : row.GetIntValueByTag("nInvestID");
					m_DNTOptionOrderReply.NInvestSeq = !row.ContainsTag("nInvestSeq") ? (int?)null : row.GetIntValueByTag("nInvestSeq");
					m_DNTOptionOrderReply.DtOptionExpiry = !row.ContainsTag("dtOptionExpiry") ? (DateTime?)null : row.GetDateValueByTag("dtOptionExpiry");
					m_DNTOptionOrderReply.PayoutRate = !row.ContainsTag("numPayoutRate") ? (decimal?)null : row.GetDecimalValueByTag("numPayoutRate");
					m_DNTOptionOrderReply.Payout = !row.ContainsTag("numPayout") ? (decimal?)null : row.GetDecimalValueByTag("numPayout");
					// HiTrigger and LoTrigger are filled only for type 11; the other reply type
					// has no trigger fields.
					m_DNTOptionOrderReply.HiTrigger = !row.ContainsTag("numHiTrigger") ? (decimal?)null : row.GetDecimalValueByTag("numHiTrigger");
					m_DNTOptionOrderReply.LoTrigger = !row.ContainsTag("numLoTrigger") ? (decimal?)null : row.GetDecimalValueByTag("numLoTrigger");
					m_DNTOptionOrderReply.OptionStatusType = !row.ContainsTag("nOptionStatusType") ? (int?)null : row.GetIntValueByTag("nOptionStatusType");
					// The tag bRenewable is read as an integer, not a bool, so Renewable holds
					// whatever number the row carries.
					m_DNTOptionOrderReply.Renewable = !row.ContainsTag("bRenewable") ? (int?)null : row.GetIntValueByTag("bRenewable");
					m_DNTOptionOrderReply.OptionType = !row.ContainsTag("nOptionType") ? (int?)null : row.GetIntValueByTag("nOptionType");
					m_DNTOptionOrderReply.NReturnRateDecimal = !row.ContainsTag("nReturnRateDecimal") ? (int?)null : row.GetIntValueByTag("nReturnRateDecimal");
					response.ObjResponse = m_DNTOptionOrderReply;
				}
				else if (nOptionType == 12 || nOptionType == 8 || nOptionType == 2)
				{
					// Types 12, 8 and 2 share one reply shape. Unlike type 11, it has no triggers
					// or Renewable but adds Strike.
					m_GenOptionOrderReply = new Trade.GenOptionOrderReply();
					response.ObjType = "GenOptionOrderReply";
					m_GenOptionOrderReply.Reply = !row.ContainsTag("nReply") ? (int?)null : row.GetIntValueByTag("nReply");
					sMessage = row.ContainsTag("sMessage") ? row.GetStringValueByTag("sMessage") : null;
					// This applies the same rule as the type 11 branch: only a positive code is
					// translated, and any other value keeps the raw row message.
					if (m_GenOptionOrderReply.Reply != null && m_GenOptionOrderReply.Reply.Value > 0)
					{
						sMessage = OrderReplyMessage.GetOrderReplyMessage(m_GenOptionOrderReply.Reply.Value, sMessage);
					}
					m_GenOptionOrderReply.Message = sMessage;
					m_GenOptionOrderReply.Order = !row.ContainsTag("nOrder") ? (int?)null : row.GetIntValueByTag("nOrder");
					m_GenOptionOrderReply.ClientCode = row.ContainsTag("sClientCode") ? row.GetStringValueByTag("sClientCode") : null;
					m_GenOptionOrderReply.BranchCode = !row.ContainsTag("nBranchCode") ? (int?)null : row.GetIntValueByTag("nBranchCode");
					m_GenOptionOrderReply.AgentCode = row.ContainsTag("sAgentCode") ? row.GetStringValueByTag("sAgentCode") : null;
					m_GenOptionOrderReply.NID = !row.ContainsTag("nID") ? (long?)null : row.GetLongValueByTag("nID");
					m_GenOptionOrderReply.DtProcessed = !row.ContainsTag("dtProcessed") ? (DateTime?)null : row.GetDateValueByTag("dtProcessed");
					m_GenOptionOrderReply.DtProcessedTrade = !row.ContainsTag("dtProcessedTrade") ? (DateTime?)null : row.GetDateValueByTag("dtProcessedTrade");
					m_GenOptionOrderReply.NMarketCode = !row.ContainsTag("nMarketCode") ? (int?)null : row.GetIntValueByTag("nMarketCode");
					m_GenOptionOrderReply.Commission = !row.ContainsTag("numCommission") ? (decimal?)null : row.GetDecimalValueByTag("numCommission");
					m_GenOptionOrderReply.ProductName = row.ContainsTag("sProductName") ? row.GetStringValueByTag("sProductName") : null;
					m_GenOptionOrderReply.NDecimal = !row.ContainsTag("nDecimal") ? (int?)null : row.GetIntValueByTag("nDecimal");
					m_GenOptionOrderReply.InvestmentAmount = !row.ContainsTag("numInvest") ? (decimal?)null : row.GetDecimalValueByTag("numInvest");
					m_GenOptionOrderReply.NStructID = !row.ContainsTag("nStructID") ? (int?)null : row.GetIntValueByTag("nStructID");
					m_GenOptionOrderReply.SPeriodDuration = row.ContainsTag("sPeriodDuration") ? row.GetStringValueByTag("sPeriodDuration") : null;
					m_GenOptionOrderReply.NInvestID = !row.ContainsTag("nInvestID") ? (int?)null : row.GetIntValueByTag("nInvestID");
					m_GenOptionOrderReply.NInvestSeq = !row.ContainsTag("nInvestSeq") ? (int?)null : row.GetIntValueByTag("nInvestSeq");
					m_GenOptionOrderReply.DtOptionExpiry = !row.ContainsTag("dtOptionExpiry") ? (DateTime?)null : row.GetDateValueByTag("dtOptionExpiry");
					m_GenOptionOrderReply.PayoutRate = !row.ContainsTag("numPayoutRate") ? (decimal?)null : row.GetDecimalValueByTag("numPayoutRate");
					m_GenOptionOrderReply.Payout = !row.ContainsTag("numPayout") ? (decimal?)null : row.GetDecimalValueByTag("numPayout");
					m_GenOptionOrderReply.OptionStatusType = !row.ContainsTag("nOptionStatusType") ? (int?)null : row.GetIntValueByTag("nOptionStatusType");
					m_GenOptionOrderReply.OptionType = !row.ContainsTag("nOptionType") ? (int?)null : row.GetIntValueByTag("nOptionType");
					m_GenOptionOrderReply.NReturnRateDecimal = !row.ContainsTag("nReturnRateDecimal") ? (int?)null : row.GetIntValueByTag("nReturnRateDecimal");
					// The strike comes from the numStrikePrice tag, and only this branch reads it.
					m_GenOptionOrderReply.Strike = !row.ContainsTag("numStrikePrice") ? (decimal?)null : row.GetDecimalValueByTag("numStrikePrice");
					response.ObjResponse = m_GenOptionOrderReply;
				}
				// This runs after every successful parse, whether or not a reply object was built.
				// The caller's blockUntilOrdersUpdate flag, false by default, is passed through.
				// It is skipped on the password exit and whenever an exception escapes the try.
				ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
			}
			catch (MessageException ex)
			{
				// Only MessageException is wrapped, keeping the original as the inner exception.
				// Other exceptions, including one from a missing nReply, propagate unchanged.
				throw new FXProcessException("Message exception in open option order!", false, ex);
			}
			// Both the parsed path and the unmatched-type path return here, with ObjResponse
			// possibly unset for the latter.
			return response;
		}
    }
}
