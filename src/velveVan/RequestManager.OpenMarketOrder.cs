/*
 * Opens a market order for a client's product and turns the server's reply record into an
 * FXResponse. The request is refused up front while either password flag is set. Otherwise the
 * product parameters supply the market code, MarketOrderWorker sends the order, and tagged fields
 * are read from the returned record into a MarketOrderReply. A client update check is then forced
 * before returning. MessageException from the order call is rethrown wrapped in
 * FXProcessException.
 */
using System;
using System.Threading.Tasks;

using velveVan.FEModule;
using velveVan.Exceptions;
using belriNo;
using teldaRex;
using teldaRex.Rec;
using zalleVan;
using velveVan.Trade;
using jaldaNia;
using zalviVo;

namespace velveVan
{
    public partial class RequestManager
    {

        public async Task<FXResponse> OpenMarketOrder(string sProductName, decimal nSize, int nSide, string sClientCode,
            string sRefID, int nBatchID,
            decimal? numPrice,
            decimal? numLimitPrice, decimal? numStopPrice,
            DateTime? dtActivated,
            decimal? numUpperBarrier, decimal? numLowerBarrier,
            int nPriceDev, int nPriceType, int nLimitSettleType, bool blockUntilOrdersUpdate,
            int nSourceOrderType, string sRemark)
        {
            FXResponse fxResponse = new FXResponse();
            // While either flag is set, no order is sent: Reply is -1 and the same text goes into
            // both Message and ObjResponse.
            if (m_bAgentPassword || m_bUserPassword)
            {
                fxResponse.Reply = -1;
                fxResponse.Message = "Please Change Password First";
                fxResponse.ObjType = "String";
                fxResponse.ObjResponse = "Please Change Password First";
                return fxResponse;
            }

            // A missing product throws instead of returning an FXResponse, so callers see two
            // failure styles: a thrown exception here and Reply -1 above.
            FXClientProductParam product = FEModule.FEModule.FEControlManager.GetProductParam(sClientCode, sProductName);
            if (null == product)
            {
                throw new FXProcessException(String.Format("Product not found: {0}", sProductName), false);
            }
            // The worker is given this market code taken from the product parameters, not the
            // product name.
            int nMarketCode = (int)product.nMarketCode;
            try
            {
                NResultSet rsOrder = await MarketOrderWorker.OpenMarketOrder(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, sClientCode, ControlManager.BranchCode, nMarketCode, nSide, nSize,
                    numPrice, nLimitSettleType, numLimitPrice, numStopPrice, sRefID, nBatchID, dtActivated, numUpperBarrier, numLowerBarrier, nPriceDev, nPriceType, nSourceOrderType, sRemark);
                rsOrder.Next(); // only 1 record
                NRecord rec = rsOrder.Rec();

                string sMessage = rec.ContainsTag("sMessage") ? rec.GetStringValueByTag("sMessage") : null;
                // A record without nReply gets -1, the same code the password refusal returns.
                int nReply = rec.ContainsTag("nReply") ? (int)rec.GetIntValueByTag("nReply") : -1;
                // Only positive reply codes are mapped through OrderReplyMessage, which also
                // receives the server text; for example, a reply of 0 or -1 keeps the server's
                // sMessage as it was sent.
                sMessage = (nReply > 0) ? OrderReplyMessage.GetOrderReplyMessage(nReply, sMessage) : sMessage;

                int? nLimitVariance = rec.ContainsTag("nLimitVariation") ? rec.GetIntValueByTag("nLimitVariation") : null;
                // The message may hold a "%1" placeholder for the limit variation; it is filled in
                // when the server sends one and removed otherwise. A null sMessage stays null.
                if (null != nLimitVariance)
                {
                    sMessage = sMessage?.Replace("%1", nLimitVariance.ToString());
                }
                else
                {
                    sMessage = sMessage?.Replace("%1", "");
                }

                MarketOrderReply orderReply = new MarketOrderReply();
                // Each optional field stays null when its tag is absent, so callers can tell a
                // missing value from a zero.
                orderReply.Result = rec.ContainsTag("nResult") ? rec.GetIntValueByTag("nResult") : null;
                orderReply.Reply = nReply;
                orderReply.Ticket = rec.ContainsTag("nTicket") ? rec.GetIntValueByTag("nTicket") : null;
                orderReply.LimitVariation = nLimitVariance;
                orderReply.Message = sMessage;
                orderReply.Manual = rec.ContainsTag("bManual") ? rec.GetBooleanValueByTag("bManual") : null;
                orderReply.Order = rec.ContainsTag("nOrder") ? rec.GetIntValueByTag("nOrder") : null;
                orderReply.OrderPrice = rec.ContainsTag("numOrderPrice") ? rec.GetDecimalValueByTag("numOrderPrice") : null;
                orderReply.SettleExecutions = rec.ContainsTag("sSettleExecutions") ? rec.GetStringValueByTag("sSettleExecutions") : null;
                orderReply.ID = rec.ContainsTag("nID") ? rec.GetLongValueByTag("nID") : null;

                fxResponse.Reply = nReply;
                fxResponse.Message = sMessage;
                fxResponse.ObjType = "MarketOrderReply";
                fxResponse.ObjResponse = orderReply;
                // Reached only after the reply is built; blockUntilOrdersUpdate is passed straight
                // through to ForceCheckClientUpdate.
                ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);
                return fxResponse;
            }
            catch (MessageException ex)
            {
                // Only MessageException is wrapped here; any other exception from the order call
                // propagates unchanged.
                throw new FXProcessException("Message exception in open market order!", false, ex);
            }
        }
    }
}
