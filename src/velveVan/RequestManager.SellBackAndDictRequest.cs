/*
 * Sends a batch of keyed commands and turns each reply into a list of FXResponse objects filed
 * under the same key. When either password flag is set, nothing is sent and every key gets one
 * failure response with reply -1 and a change-password message. Otherwise the batch goes through
 * SendDictionaryRequest to the worker. Each returned message is read as a result set, and each
 * record becomes a MarketOrderReply wrapped in an FXResponse. A client update check runs after a
 * batch is sent.
 */
using teldaRex.Rec;
using zalleVan;
using System.Threading.Tasks;
using System.Collections.Generic;
using belriNo;
using velveVan.Trade;
using System;
using teldaRex;
using RS = Localization.Localizer;

namespace velveVan
{
    public partial class RequestManager
    {
        public async Task<Dictionary<string, List<FXResponse>>> SNG_ExtImSellBack(
        Dictionary<string, CommandBuilder> dict)
        {
            Dictionary<string, List<FXResponse>> hDict =
                new Dictionary<string, List<FXResponse>>();

            // While a password change is pending, no request is sent, but the output still holds
            // one entry per input key, so callers find every key they asked for.
            if (m_bAgentPassword || m_bUserPassword)
                foreach (string s in dict.Keys)
                {
                    List<FXResponse> lfx = new List<FXResponse>();
                    FXResponse fx = new FXResponse();
                    fx.Reply = -1;
                    fx.Message = "Please Change Password First";
                    lfx.Add(fx);
                    fx.ObjType = "String";
                    fx.ObjResponse = "Please Change Password First";
                    hDict.Add(s, lfx);
                }
            else
            {
                Dictionary<object, object> hDict2 =
                    await SendDictionaryRequest(dict);

                foreach (KeyValuePair<object, object> kp2 in hDict2)
                {
                    // Keys and values come back untyped, so these casts throw InvalidCastException
                    // if the worker returns anything other than string keys and GMessage values.
                    string sKey = (string)kp2.Key;
                    GMessage gMsg = (GMessage)kp2.Value;
                    NResultSet rs = ModelHelper.GetNResultSetResult(gMsg);
                    List<FXResponse> lfx = new List<FXResponse>();
                    while (rs.Next())
                    {
                        NRecord r = rs.Rec();

                        string sMsg = r.ContainsTag("sMessage")
                            ? r.GetStringValueByTag("sMessage") : null;

                        // A record without nReply counts as -1. That value is not positive, so the
                        // lookup below is skipped and the record keeps its own message.
                        int nReply2 = r.ContainsTag("nReply") ? r.GetIntValueByTag("nReply").Value : -1;

                        // Positive codes replace the message with the text OrderReplyMessage gives
                        // for that code, passing the record's message along.
                        if (nReply2 > 0)
                            sMsg = OrderReplyMessage.GetOrderReplyMessage(nReply2, sMsg);

                        int? nOrder = r.ContainsTag("nLimitVariation")
                            ? r.GetIntValueByTag("nLimitVariation") : (int?)null;

                        // Success with a ticket shows the localized "Processing" text. Otherwise
                        // any "%1" becomes the nLimitVariation value, or is removed when that tag
                        // is absent. For example, "Moved %1" with 5 gives "Moved 5".
                        if (nReply2 == WorkerConstant.SUCCESS_CODE && r.ContainsTag("nTicket")
                            && r.GetIntValueByTag("nTicket").HasValue)
                            sMsg = RS.T("Processing", new string[0]);
                        else
                            sMsg = sMsg?.Replace("%1", nOrder != null ? nOrder.ToString() : "");

                        MarketOrderReply mor = new MarketOrderReply();
                        mor.Result =
                            r.ContainsTag("nResult") ? r.GetIntValueByTag("nResult") : (int?)null;

                        mor.Reply = nReply2;
                        mor.Message = sMsg;
                        mor.Ticket = r.ContainsTag("nTicket") ? r.GetIntValueByTag("nTicket") : (int?)null;

                        mor.LimitVariation = nOrder;

                        mor.Manual =
                            r.ContainsTag("bManual") ? r.GetBooleanValueByTag("bManual") : (bool?)null;

                        mor.Order = r.ContainsTag("nOrder") ? r.GetIntValueByTag("nOrder") : (int?)null;

                        mor.SettlePrice = r.ContainsTag("numSettlePrice")
                            ? r.GetDecimalValueByTag("numSettlePrice") : (decimal?)null;

                        mor.ID = r.ContainsTag("nID") ? r.GetLongValueByTag("nID") : (long?)null;

                        FXResponse fx = new FXResponse();
                        fx.Reply = nReply2;
                        fx.Message = sMsg;
                        fx.ObjType = "MarketOrderReply";
                        fx.ObjResponse = mor;
                        lfx.Add(fx);
                    }
                    // A key whose result set has no records still gets an empty list.
                    hDict.Add(sKey, lfx);

                }
                // Runs once after all keys are handled, and only on the path that sent a request.
                ControlManager.ForceCheckClientUpdate(false);
            }
            return hDict;
        }


        /// <summary>
        /// Passes the shared ControlManager and the command dictionary to the worker and returns
        /// its untyped key/value results unchanged.
        /// </summary>
        public async Task<Dictionary<object, object>> SendDictionaryRequest(Dictionary<string, CommandBuilder> dict)
        {
            return await MiscellaneousWorker.SendDictionaryRequest(ControlManager, dict);
        }
    }
}
