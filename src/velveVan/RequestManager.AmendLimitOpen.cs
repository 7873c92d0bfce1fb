/*
 * Sends limit orders to the trading server, for both new orders and amendments to existing ones,
 * and wraps the server's reply in an FXResponse. OpenLimitWithSLTP rejects the call if either
 * password flag is set. Otherwise it looks up the product's market code, calls
 * LimitOrderWorker.SetLimitOpenWithSLTPEx, and reads the first record of the result into a
 * LimitOrderReply. It then asks ControlManager to check for client updates. The two AmendLimitOpen
 * overloads take the order's identity from an existing order object and forward everything to
 * SetLimitOpenWithSLTP.
 */
using velveVan.Trade;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using System;
using System.Threading.Tasks;

namespace velveVan
{
    public partial class RequestManager
    {
        /// <summary>
        /// Unlike the amend overloads, nSourceOrderType defaults to 4 here, and the market code
        /// comes from the client's product settings rather than from an order object.
        /// </summary>
        public async Task<FXResponse> OpenLimitWithSLTP(
            string sClientCode,
            string sProductName,
                int nSide, decimal nSize,
                int nOrderType,
                decimal? numLimitPrice, decimal? numStopPrice,
                decimal? numStopLoss, decimal? numTakeProfit,
                DateTime? dtActivated,
                decimal? numUpperBarrier, decimal? numLowerBarrier,
                string sReference,
            bool blockUntilOrdersUpdate,
            int nSourceOrderType = 4,
            string sRemark = null)
        {
            // The same response object is used for the early password rejection and for the normal
            // reply, so both paths fill Reply, Message, ObjType and ObjResponse.
            FXResponse o = new FXResponse();

            // If either flag is set, the call returns before any server call or client-update
            // check. Reply is -1 and ObjType is "String".
            if (this.m_bAgentPassword || this.m_bUserPassword)
            {
                o.Reply = -1;
                o.Message = "Please Change Password First";
                o.ObjType = "String";
                o.ObjResponse = "Please Change Password First";
                return o;
            }

            string sMessage = null;
            int nReply;
            int? nLimitVariation;

            // The market code is looked up by client code and product name through the front-end
            // control manager and cast from FXClientProductParamModel.
            int nMarketCode = (int)((FXClientProductParamModel)FEModule.FEModule.FEControlManager.GetProductParam(sClientCode, sProductName)).nMarketCode;

            LimitOrderReply reply = new LimitOrderReply();
            // Session, agent flag and branch all come from ControlManager. The fourth argument is
            // the fixed value -1.
            NResultSet rs =
            await LimitOrderWorker.SetLimitOpenWithSLTPEx(this.ControlManager,
                                                          this.ControlManager.SessionID,
                                                          this.ControlManager.UserInfo.bAgent,
                                                          -1,
                                                          sClientCode,
                                                          this.ControlManager.BranchCode,
                                                          nMarketCode,
                                                          nSide,
                                                          nSize, nOrderType,
                                                          numLimitPrice, numStopPrice,
                                                          numStopLoss, numTakeProfit,
                                                          dtActivated,
                                                          numUpperBarrier, numLowerBarrier,
                                                          sReference, nSourceOrderType, sRemark);

            // Only the first record of the result set is read, and the return value of Next is not
            // used.
            rs.Next();
            NRecord rec = rs.Rec();

            sMessage = rec.ContainsTag("sMessage") ? rec.GetStringValueByTag("sMessage") : null;
            // A missing nReply gives -1, the same code the password rejection uses.
            nReply = rec.ContainsTag("nReply") ? (int)rec.GetIntValueByTag("nReply") : -1;

            // Only positive reply codes are turned into text by OrderReplyMessage. Zero or
            // negative codes keep the server's own sMessage, which may be null.
            sMessage = nReply > 0 ? OrderReplyMessage.GetOrderReplyMessage(nReply, sMessage) : sMessage;

            nLimitVariation = rec.ContainsTag("nLimitVariation") ? rec.GetIntValueByTag("nLimitVariation") : null;

            // Result and Ticket stay null when the record lacks nResult or nTicket, so callers
            // must handle null.
            reply.Result = rec.ContainsTag("nResult") ? rec.GetIntValueByTag("nResult") : null;
            reply.LimitVariation = nLimitVariation;
            reply.Ticket = rec.ContainsTag("nTicket") ? rec.GetIntValueByTag("nTicket") : null;
            // Builds the readable reply message. The server text may hold a "%1" placeholder for
            // the price variation: it gets the variation number (for example 5 turns "moved by %1"
            // into "moved by 5"), or an empty string when the record has no nLimitVariation. If
            // the record had no sMessage and nReply is not positive, sMessage is still null here
            // and stays null.
            if (nLimitVariation.HasValue)
                sMessage = sMessage?.Replace("%1", nLimitVariation.ToString());
            else
                sMessage = sMessage?.Replace("%1", "");

            reply.Message = sMessage;
            reply.Reply = nReply;

            o.Reply = nReply;
            o.Message = reply.Message;
            o.ObjType = "LimitOrderReply";
            o.ObjResponse = reply;

            // This runs after every server call, whatever nReply is, and passes the caller's
            // blocking flag through.
            this.ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            return o;
        }


        /// <summary>
        /// The limit-open ID, client code, market code and side come from the order. Calling .Value
        /// on a null value throws InvalidOperationException before any request is sent. The branch
        /// comes from ControlManager, not from the order. This overload always passes false where
        /// the other overload passes blockUntilOrderUpdate.
        /// </summary>
        public async Task<FXResponse> AmendLimitOpen(
                FXLimitOrderOpen order,
                decimal nSize,
                int nOrderType,
                decimal? numLimitPrice, decimal? numStopPrice,
                decimal? numStopLoss, decimal? numTakeProfit,
                DateTime? dtActivated,
                decimal? numUpperBarrier, decimal? numLowerBarrier,
                string sReference,
                int nSourceOrderType,
                string sRemark = null)
        {
            FXResponse res = await this.SetLimitOpenWithSLTP(
                                                order.nLimitOpenID.Value,
                                                order.sClientCode,
                                                this.ControlManager.BranchCode,
                                                order.nMarketCode.Value,
                                                order.nSide.Value,
                                                nSize,
                                                nOrderType,
                                                numLimitPrice, numStopPrice,
                                                numStopLoss, numTakeProfit,
                                                dtActivated,
                                                numUpperBarrier, numLowerBarrier,
                                                false,
                                                sReference,
                                                nSourceOrderType,
                                                sRemark);
            return res;
        }
        /// <summary>
        /// This works like the FXLimitOrderOpen overload but reads from an FXOrderConsolidate. It
        /// also forwards the caller's blockUntilOrderUpdate instead of a fixed false. The .Value
        /// calls on its nullable fields throw in the same way when a field is null.
        /// </summary>
        public async Task<FXResponse> AmendLimitOpen(
            FXOrderConsolidate order,
            decimal nSize,
            int nOrderType,
            decimal? numLimitPrice, decimal? numStopPrice,
            decimal? numStopLoss, decimal? numTakeProfit,
            DateTime? dtActivated,
            decimal? numUpperBarrier, decimal? numLowerBarrier,
            bool blockUntilOrderUpdate,
            string sReference,
            int nSourceOrderTyep,
            string sRemark = null)
        {
            FXResponse res = await this.SetLimitOpenWithSLTP(
                                                order.nLimitOpenID.Value,
                                                order.sClientCode,
                                                this.ControlManager.BranchCode,
                                                order.nMarketCode.Value,
                                                order.nSide.Value,
                                                nSize,
                                                nOrderType,
                                                numLimitPrice, numStopPrice,
                                                numStopLoss, numTakeProfit,
                                                dtActivated,
                                                numUpperBarrier, numLowerBarrier,
                                                blockUntilOrderUpdate,
                                                sReference,
                                                nSourceOrderTyep,
                                                sRemark);
            return res;
        }
    }
}
