/*
 * Settles a consolidated order at market. It sends the order's identifiers and the caller's settle
 * options to MarketOrderWorker, along with the session, agent flag and branch code from
 * ControlManager. The first record of the returned result set becomes a MarketOrderReply, which is
 * wrapped in an FXResponse. If either password-change flag is set, the call returns early with
 * Reply -1 and sends nothing. After a reply is built, ControlManager is told to check for client
 * updates before the response is returned.
 */
using jaldaNia;
using velveVan.Trade;
using System;
using System.Threading.Tasks;
using QuoteClient;
using teldaRex;
using System.Linq;

using System.Security.Cryptography;
using belriNo;

using teldaRex.Rec;
using zalviVo;

namespace velveVan
{
    public partial class RequestManager
    {
        /*
         * Settle Market Order with full set of paramters
         *
         * @Params :
         *          @consolidateOrder       Consolidated order to be settled
         *          @nSize                  Settle Size
         *          @numPrice               Settle Price
         *          @blockUntilOrdersUpdate Passed to the client update check after settling
         *          @sRemark                Remark of the Order.
         *          @sRefID                 Reference Code of the Order
         *          
         *  @result : Return a FXResponse. FXResponse.Reply will define the reply result from Server. please refer to velveVan/Trade/OrderReplyMessage.cs for the detail return code
         *          
        */
        public async Task<FXResponse> SettleMarketOrderAsync(FXOrderConsolidate consolidateOrder, decimal nSize, decimal? numPrice = null, bool? bLimitStopCancel = null, string sLimitStopIDs = "", string sReduceToSizes = "", string sRefID = "", int nPriceDev = 0, int nPriceType = 0, bool blockUntilOrdersUpdate = true, int nSourceOrderType = SourceType.LANVIBEX, string sRemark ="")
        {
            // The same response object serves both early password exits and the normal result.
            FXResponse oResponse = new FXResponse();
            // The agent flag is checked before the user flag, but both branches return the same
            // message and reply code.
            if (m_bAgentPassword)
            {
                oResponse.Reply = -1;
                oResponse.Message = "Please Change Password First";
                oResponse.ObjType = "String";
                oResponse.ObjResponse = "Please Change Password First";
                return oResponse;
            }
            else if (m_bUserPassword)
            {
                oResponse.Reply = -1;
                oResponse.Message = "Please Change Password First";
                oResponse.ObjType = "String";
                oResponse.ObjResponse = "Please Change Password First";
                return oResponse;
            }
            MarketOrderReply oMarketOrderReply = new MarketOrderReply();
            // Casts narrow the consolidated order's ID to long and its market code and side to int
            // to match what the worker takes.
            NResultSet oResultSet = await MarketOrderWorker.SettleMarketOrder(this.ControlManager, this.ControlManager.SessionID, this.ControlManager.UserInfo.bAgent, (long)consolidateOrder.nID, consolidateOrder.sClientCode, this.ControlManager.BranchCode, 
                (int)consolidateOrder.nMarketCode, (int)consolidateOrder.nSide, nSize, numPrice, bLimitStopCancel, sLimitStopIDs, sReduceToSizes, sRefID, nPriceDev, nPriceType, nSourceOrderType, sRemark);

            // Only the first record of the result set is read, and every reply field comes from
            // it.
            oResultSet.Next();
            NRecord nRecord = oResultSet.Rec();
            String sMessage = nRecord.ContainsTag("sMessage") ? nRecord.GetStringValueByTag("sMessage") : null;

            // A missing nReply tag counts as -1. A positive code swaps the server text for
            // OrderReplyMessage's text, which is also given the server text.
            int nReply = nRecord.ContainsTag("nReply") ? nRecord.GetIntValueByTag("nReply").Value : -1;
            sMessage = nReply > 0 ? OrderReplyMessage.GetOrderReplyMessage(nReply, sMessage) : sMessage;
            // "%1" in the message is filled with nLimitVariation, so a value of 5 gives "5".
            // Without the tag, "%1" is removed. A null message stays null either way.
            int? nLimitVariation = nRecord.ContainsTag("nLimitVariation") ? nRecord.GetIntValueByTag("nLimitVariation") : null;
            if (nLimitVariation!=null)
                sMessage = sMessage?.Replace("%1", nLimitVariation.ToString());
            else
                sMessage = sMessage?.Replace("%1", "");

            oMarketOrderReply.Reply = nReply;
            // Each optional field is left null when its tag is missing from the record.
            oMarketOrderReply.Result = nRecord.ContainsTag("nResult") ? nRecord.GetIntValueByTag("nResult") : null;
            oMarketOrderReply.Message = sMessage;
            oMarketOrderReply.Ticket = nRecord.ContainsTag("nTicket") ? nRecord.GetIntValueByTag("nTicket") : null;
            oMarketOrderReply.Manual = nRecord.ContainsTag("bManual") ? nRecord.GetBooleanValueByTag("bManual") : null;
            oMarketOrderReply.Order = nRecord.ContainsTag("nOrder") ? nRecord.GetIntValueByTag("nOrder") : null;
            oMarketOrderReply.SettlePrice = nRecord.ContainsTag("numSettlePrice") ? nRecord.GetDecimalValueByTag("numSettlePrice") : null;
            oMarketOrderReply.ID = nRecord.ContainsTag("nID") ? nRecord.GetLongValueByTag("nID") : null;
            oMarketOrderReply.SettleSize = nRecord.ContainsTag("nSettleSize") ? nRecord.GetDecimalValueByTag("nSettleSize") : null;
            oMarketOrderReply.LimitVariation = nLimitVariation;

            // Reply and Message match the typed reply, and ObjType names its type so callers know
            // what ObjResponse holds.
            oResponse.Reply = nReply;
            oResponse.Message = sMessage;
            oResponse.ObjType = "MarketOrderReply";
            oResponse.ObjResponse = oMarketOrderReply;

            // This runs for every reply code, success or failure, once the server call has
            // returned.
            this.ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            return oResponse;
        }
    }
}
