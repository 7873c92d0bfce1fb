/*
 * Turns a settle request into a list of FXResponse replies, one per record returned by
 * MarketOrderWorker.CombineSettleMarketOrder. A pending password change stops it before the worker
 * is called. Otherwise every argument is passed on with the session, agent flag and branch from
 * ControlManager. Each returned record's optional tagged fields are read, a display message is
 * built, and a MarketOrderReply is wrapped into the list. Finally ControlManager is asked to check
 * for client updates.
 */
#region Imports

using velveVan.Trade;
using Microsoft.CSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using teldaRex.Rec;
using RS = Localization.Localizer;

#endregion

namespace velveVan
{
    public partial class RequestManager
    {
        public async Task<List<FXResponse>> SettleMarketOrder(String nIDs, String sClientCode, 
            int nMarketCode, int nSide, String sSettleSizes, decimal? numSettlePrice,
            String sLimitStopCancels, String sReduceIDs, String sLimitStopIDs, String sReduceToSizes,
            int nMaxDevRange, int nPriceType, bool blockUntilOrdersUpdate)
        {
            List<FXResponse> replyList = new List<FXResponse>();
            FXResponse resp = null;

            // A pending agent or user password change returns a single -1 reply without calling
            // the worker and without the client update check at the end.
            if (m_bAgentPassword || m_bUserPassword)
            {
                resp = new FXResponse();
                resp.Reply = -1;
                resp.Message = "Please Change Password First";
                resp.ObjType = "String";
                resp.ObjResponse = "Please Change Password First";
                replyList.Add(resp);
                return replyList;
            }

            NResultSet rsSettle = await MarketOrderWorker.CombineSettleMarketOrder(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, nIDs, sClientCode, ControlManager.BranchCode, nMarketCode, nSide, sSettleSizes, numSettlePrice, sLimitStopCancels, sReduceIDs, sLimitStopIDs, sReduceToSizes, -1, null, nMaxDevRange, nPriceType);

            while (rsSettle.Next())
            {
                NRecord rec = rsSettle.Rec() as NRecord;
                string sMessage;


                if (rec.ContainsTag("sMessage"))
                    sMessage = rec.GetStringValueByTag("sMessage");
                else
                    sMessage = null;

                int nReply;

                // A record with no nReply tag counts as -1, so the reply-message lookup below is
                // skipped, since only positive codes are translated.
                if (rec.ContainsTag("nReply"))
                    nReply = rec.GetIntValueByTag("nReply").Value;
                else
                    nReply = -1;

                if (nReply > 0)
                {
                    //Get the Reply Message
                    sMessage = OrderReplyMessage.GetOrderReplyMessage(nReply, sMessage);
                }

                int? nLimitVariation;

                if (rec.ContainsTag("nLimitVariation"))
                    nLimitVariation = rec.GetIntValueByTag("nLimitVariation");
                else
                    nLimitVariation = null;

                int? nTicket = null;

                // The ticket only affects the message when the reply equals SUCCESS_CODE. In that
                // case the localized "Processing" text replaces whatever message the reply lookup
                // produced.
                if (nReply == WorkerConstant.SUCCESS_CODE && rec.ContainsTag("nTicket"))
                    nTicket = rec.GetIntValueByTag("nTicket");

                if (nTicket.HasValue)
                {
                    sMessage = RS.T("Processing", new string[0]);
                }
                else if (nLimitVariation.HasValue)
                {
                    // For example, a variation of 5 turns each "%1" into "5". Without a variation
                    // the placeholder is removed instead. A null message stays null because of the
                    // null-conditional call.
                    sMessage = sMessage?.Replace("%1", nLimitVariation.ToString());  //Replace the variation into the message
                }
                else
                {
                    sMessage = sMessage?.Replace("%1", "");
                }

                MarketOrderReply marketOrderReply = new MarketOrderReply();
                marketOrderReply.Result = rec.ContainsTag("nResult") ? rec.GetIntValueByTag("nResult") : null;
                marketOrderReply.Reply = nReply;
                marketOrderReply.Message = sMessage;
                // Unlike nTicket above, this reads the ticket whatever the reply code is, so a
                // failed record can still carry one.
                marketOrderReply.Ticket = rec.ContainsTag("nTicket") ? rec.GetIntValueByTag("nTicket") : null;
                marketOrderReply.LimitVariation = nLimitVariation;
                marketOrderReply.Manual = rec.ContainsTag("bManual") ? rec.GetBooleanValueByTag("bManual") : null;
                marketOrderReply.Order = rec.ContainsTag("nOrder") ? rec.GetIntValueByTag("nOrder") : null;
                marketOrderReply.SettlePrice = rec.ContainsTag("numSettlePrice") ? rec.GetDecimalValueByTag("numSettlePrice") : null;
                marketOrderReply.ID = rec.ContainsTag("nID") ? rec.GetLongValueByTag("nID") : null;

                resp = new FXResponse();
                resp.Reply = nReply;
                resp.Message = sMessage;
                resp.ObjType = "MarketOrderReply";
                resp.ObjResponse = marketOrderReply;

                replyList.Add(resp);
            }

            // This runs once after all records are processed, even when the result set is empty.
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            // If the worker returns no records, the list is empty.
            return replyList;
        }
    }
}
