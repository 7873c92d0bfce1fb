/*
 * Handles two RequestManager calls: forwarding exception log entries through MiscellaneousWorker,
 * and sending a batch of activate or deactivate commands. When either password flag is set, the
 * batch path sends nothing and returns a fixed password reply for each key. Otherwise it sends the
 * dictionary, maps each reply code to a login or logout message, calls ControlManager.AuthUser,
 * and waits one second before returning.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using teldaRex;
using zalleVan;
using belriNo;
using jaldaNia;
using QuoteClient;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace velveVan
{
    public partial class RequestManager
    {
        public async Task<int> SendExceptionLog(List<object> exceptionLogList)
        {
            return await MiscellaneousWorker.SendExceptionLog(ControlManager, exceptionLogList);
        }

        public async Task<Dictionary<string, FXResponse>> ActivateDeactivateDictRequest(Dictionary<string, CommandBuilder> dict)
        {
            Dictionary<string, FXResponse> result = new Dictionary<string, FXResponse>();
            // While either flag is set, each input key gets Reply -1 and the change-password text,
            // so the caller still receives one entry per key.
            if(m_bAgentPassword || m_bUserPassword)
            {
                foreach (string key in dict.Keys)
                {
                    FXResponse r = new FXResponse();
                    r.Reply = -1;
                    r.Message = "Please Change Password First";
                    r.ObjType = "String";
                    r.ObjResponse = "Please Change Password First";
                    result.Add(key, r);
                }
                return result;
            }
            Dictionary<object, object> dictResp = await this.SendDictionaryRequest(dict);

            foreach (KeyValuePair<object, object> val in dictResp)
            {
                string request = (string)val.Key;
                GMessage gm = (GMessage)val.Value;
                int nReply = ModelHelper.GetIntResult(gm);
                // The second semicolon-separated segment of the request key selects the message
                // mapping; any other value still adds a response with default fields.
                string[] splitStr = request.Split(';');
                FXResponse fr = new FXResponse();
                if (splitStr[1] == "Activate")
                {
                    string strMessage = AccountWorkerReply.GetLoginClientMessage(nReply);
                    fr.Reply = nReply;
                    fr.Message = strMessage;
                    fr.ObjType = "String";
                    fr.ObjResponse = strMessage;
                }
                else if (splitStr[1] == "Deactivate")
                {
                    string strMessage = AccountWorkerReply.GetLogoutClientMessage(nReply);
                    fr.Reply = nReply;
                    fr.Message = strMessage;
                    fr.ObjType = "String";
                    fr.ObjResponse = strMessage;
                }
                result.Add(request, fr);
            }
            // Runs once per batch, after every reply has been mapped, with both arguments false.
            await ControlManager.AuthUser(false, false);
            await Task.Delay(1000).ContinueWith(ar => { });
            return result;
        }
    }
}
