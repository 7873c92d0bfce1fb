/*
 * Covers option settlement and the SMS setting for a client session. Pricing is forwarded
 * unchanged to OptionWorker. Settlement is refused while a password change is pending; otherwise
 * the worker's first result record is turned into an FXResponse that carries a
 * GenOptionOrderReply. The SMS toggle wraps AccountWorker's reply code the same way. Both
 * settlement and the toggle then call ControlManager.ForceCheckClientUpdate so the client's data
 * is refreshed.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.Timers;
using RS = Localization.Localizer;

namespace velveVan
{
	public partial class RequestManager
	{
		public async System.Threading.Tasks.Task<teldaRex.Rec.NResultSet> SetOptionSettlePricing(int nBranchCode, string sClientCode, long nID, decimal numSettleSize, decimal? numMarketBid = null, decimal? numMarketAsk = null)
		{
			return await OptionWorker.GetOptionSettlePricing(ControlManager, nBranchCode, sClientCode, nID, numSettleSize, numMarketBid, numMarketAsk);
		}

		public async System.Threading.Tasks.Task<Trade.FXResponse> SettleGenOptionOrder(int nBranchCode, string sClientCode, bool bAgent, long nID, decimal numSettleSize, decimal numSettlePremium, bool blockUntilOrdersUpdate, decimal? numSettlePremiumRaw, decimal? numOptPrice, decimal? numMarkupPct1, decimal? numMarkupPct2, decimal? numMarkupPct3, decimal? numExchangeRate1, decimal? numExchangeRate2)
		{
			Trade.FXResponse oResponse = new Trade.FXResponse();
			// If either password-change flag is set, the worker is never called and a fixed reply
			// of -1 is returned.
			if ((m_bAgentPassword) || (m_bUserPassword))
			{
				oResponse.Reply = -1;
				oResponse.Message = "Please Change Password First";
				oResponse.ObjType = "String";
				oResponse.ObjResponse = "Please Change Password First";
				return oResponse;
			}
			else
			{
				teldaRex.Rec.NRecord oRecord = null;

				teldaRex.Rec.NResultSet oResultSet = await OptionWorker.SettleGenOptionOrder
			(
				ControlManager,
				nBranchCode,
				sClientCode,
				bAgent,
				nID,
				numSettleSize,
				numSettlePremium,
				numSettlePremiumRaw,
				numOptPrice, numMarkupPct1, numMarkupPct2, numMarkupPct3, numExchangeRate1, numExchangeRate2);

				// Only the first record of the result set is read.
				oResultSet.Next();
				oRecord = oResultSet.Rec();
				oResponse.Reply = (int)oRecord.GetIntValueByTag("nReply");
				oResponse.Message = oRecord.GetStringValueByTag("sMessage");
				oResponse.ObjType = "GenOptionOrderReply";

				Trade.GenOptionOrderReply oOrderReply = new Trade.GenOptionOrderReply();

				oOrderReply.Reply = oRecord.ContainsTag("nReply") ? oRecord.GetIntValueByTag("nReply") : (int?)null;

				if (oOrderReply.Reply == WorkerConstant.SUCCESS_CODE)
				{
					// With no nOrder tag, a ticket number is stored negated to mark a pending
					// order. For example, nTicket 42 gives Order -42 and the message "Processing".
					// If nTicket is null, Order stays null, the null < 0 check is false, and the
					// success text is used.
					oOrderReply.Order = oRecord.ContainsTag("nOrder") ?
						  oRecord.GetIntValueByTag("nOrder") :
						  oRecord.GetIntValueByTag("nTicket") == null ? (int?)null : -1 * oRecord.GetIntValueByTag("nTicket");

					if (oOrderReply.Order < 0)
						oOrderReply.Message = Localization.Localizer.T("Processing");
					else
						oOrderReply.Message = Localization.Localizer.T("Sucess");
				}
				else
				{
					string sMessage = oRecord.ContainsTag("sMessage") ? oRecord.GetStringValueByTag("sMessage") : (String)null;

					// Positive codes are mapped through OrderReplyMessage. Zero, negative or null
					// codes pass the raw sMessage through.
					if (oOrderReply.Reply > 0)
						oOrderReply.Message = velveVan.Trade.OrderReplyMessage.GetOrderReplyMessage((int)oOrderReply.Reply, sMessage);
					else
						oOrderReply.Message = sMessage;
				}

				// Runs on success and failure alike; blockUntilOrdersUpdate decides whether this
				// call waits.
				ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

				oResponse.ObjResponse = oOrderReply;

				return oResponse;
			}
		}
	
	
		public async System.Threading.Tasks.Task<Trade.FXResponse> SetSMSEnable(bool bEnable)
		{
			Trade.FXResponse oResponse = new Trade.FXResponse();
		
				int nReply = await AccountWorker.SetAgentClientParam(ControlManager, ControlManager.UserInfo.bAgent, bEnable);
				
				string sMsg;

				// A failure appends the code, so reply 5 gives the localized text followed by
				// "(5)".
				if (nReply != WorkerConstant.SUCCESS_CODE)
					sMsg = Localization.Localizer.T("Err_Application_Server_Down") + "(" + nReply + ")";
				else
					sMsg = Localization.Localizer.T(WorkerConstant.SUCCESS_MESSAGE);

				oResponse.Reply = nReply;
				oResponse.Message = sMsg;
				oResponse.ObjResponse = sMsg;
				oResponse.ObjType = "String";

				ControlManager.ForceCheckClientUpdate(false);

				return oResponse;
			
		}
	
	}
}
