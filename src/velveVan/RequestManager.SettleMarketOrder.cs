/*
 * Settles an open market order for the client and wraps the outcome in an FXResponse. A pending
 * password change stops the request at once; otherwise the market order worker is called and the
 * first record it returns is mapped, tag by tag, into a MarketOrderReply. A reply code above zero
 * swaps the message for a client prompt, and the "%1" placeholder is filled with the limit
 * variation. After the response is built, the control manager is asked to check client updates.
 * The consolidated-order method forwards its arguments to SettleMarketOrderAsync.
 */
using System;
using teldaRex.Rec;
using System.Threading.Tasks;
using jaldaNia;
using belriNo;
using belriNo.Abstractmodel;
using RS = Localization.Localizer;
using velveVan;
using velveVan.Trade;

namespace velveVan
{
	/// <summary>
	/// 處理Client端的要求
	/// </summary>
	public partial class RequestManager
	{
        /// <summary>
        /// 結算訂單
        /// </summary>
        /// <param name="openOrder">訂單</param>
		/// <param name="nSize">結算倉位</param>
		/// <param name="numPrice">結算價格</param>
        /// <returns>結算回應</returns>
        public async Task<FXResponse> SettleMarketOrder(FXOrderOpen openOrder, decimal nSize, decimal? numPrice, string sRefID, int nPriceDev, int nPriceType, bool blockUntilOrdersUpdate, int nSourceOrderType, string sRemark)
        {
			FXResponse response = new FXResponse();
            // If either flag is true, the call returns reply -1 with a string payload before any
            // settlement is attempted.
            if (m_bAgentPassword == true || m_bUserPassword == true)
            {
                response.Reply = -1;
                response.Message = "Please Change Password First";
                response.ObjType = "String";
                response.ObjResponse = "Please Change Password First";
                return response;
            }

            MarketOrderReply objResponse = new MarketOrderReply();

            // The order's ID, market code and side are read with .Value, so each must be set or an
            // InvalidOperationException is thrown; the fixed true and two nulls go to the worker
            // by position.
            NResultSet rs = await MarketOrderWorker.SettleMarketOrder(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, openOrder.nID.Value, openOrder.sClientCode,
                                                                    ControlManager.BranchCode, openOrder.nMarketCode.Value, openOrder.nSide.Value, nSize, numPrice,
                                                                    true, null, null, sRefID, nPriceDev, nPriceType, nSourceOrderType, sRemark);
            // Only the first record of the result set is read.
            rs.Next();
            NRecord rec = rs.Rec();
            string sMessage = rec.ContainsTag("sMessage") ? rec.GetStringValueByTag("sMessage") : null;
	        // A missing nReply tag counts as -1, so no client prompt lookup is made for it.
	        int nReply = rec.ContainsTag("nReply") ? (int)rec.GetIntValueByTag("nReply") : -1;
	        //Client端需要分別做提示
            sMessage = (nReply > 0) ? OrderReplyMessage.GetOrderReplyMessage(nReply, sMessage) : sMessage;
	        int? nLimitVariation = rec.ContainsTag("nLimitVariation") ? rec.GetIntValueByTag("nLimitVariation") : null;
	        // The "%1" placeholder takes the limit variation, for example 5 turns "%1 pips" into
	        // "5 pips", and is removed when the record has none. A null message stays null.
	        if (nLimitVariation != null) sMessage = sMessage?.Replace("%1", nLimitVariation.ToString());
            else sMessage = sMessage?.Replace("%1", "");

	        objResponse.Message = sMessage;
	        // Each optional field stays null when its tag is absent, so the client can tell a
	        // missing value from zero.
	        objResponse.Result = rec.ContainsTag("nResult") ? rec.GetIntValueByTag("nResult") : null;
            objResponse.Manual = rec.ContainsTag("bManual") ? rec.GetBooleanValueByTag("bManual") : null;
            objResponse.Reply = nReply;
	        objResponse.Order = rec.ContainsTag("nOrder") ? rec.GetIntValueByTag("nOrder") : null;
	        objResponse.SettlePrice = rec.ContainsTag("numSettlePrice") ? rec.GetDecimalValueByTag("numSettlePrice") : null;
            objResponse.ID = rec.ContainsTag("nID") ? rec.GetLongValueByTag("nID") : null;
            objResponse.Ticket = rec.ContainsTag("nTicket") ? rec.GetIntValueByTag("nTicket") : null;
	        objResponse.LimitVariation = nLimitVariation;

            // The top-level Reply and Message repeat those in objResponse, and ObjType names the
            // payload type for the client.
            response.Reply = nReply;
            response.Message = sMessage;
            response.ObjType = "MarketOrderReply";
	        response.ObjResponse = objResponse;

            // Only the settlement path reaches this call; the password-rejected path returns
            // earlier without it.
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            return response;
        }
		#region ConsolidateOrder
		/// <summary>
		/// Settles a consolidated order, as SettleMarketOrderAsync does.
		/// </summary>
		public async Task<FXResponse> SettleConsolidateOrder(FXOrderConsolidate consolidateOrder, decimal nSize, decimal? numPrice, bool? bLimitStopCancel, string sLimitStopIDs, string sReduceToSizes, string sRefID, int nPriceDev, int nPriceType, bool blockUntilOrdersUpdate, int nSourceOrderType, string sRemark)
		{
			// Every argument is forwarded unchanged and the result is awaited.
			return await SettleMarketOrderAsync(consolidateOrder, nSize, numPrice, bLimitStopCancel, sLimitStopIDs, sReduceToSizes, sRefID, nPriceDev, nPriceType, blockUntilOrdersUpdate, nSourceOrderType, sRemark);
		}
		#endregion
    }
}
