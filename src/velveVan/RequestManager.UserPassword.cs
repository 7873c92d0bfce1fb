/*
 * Sends a password change for the current session's user to AccountWorker, passing the session ID
 * and agent flag from ControlManager, and packs the numeric reply and its message into an
 * FXResponse.
 */
using System;
using System.Collections.Generic;
using belriNo;
using System.Net.Sockets;
using velveVan.Trade;
using velveVan.Exceptions;
using velveVan.Conn;
using System.Threading.Tasks;
using velveVan.Trade.Listener;
using teldaRex;
using teldaRex.Rec;
using System.Runtime.CompilerServices;

namespace velveVan
{
    public partial class RequestManager
    {

        public async Task<FXResponse> SetUserPassword(string sCurrentPassword, string sNewPassword)
        {
            FXResponse response = new FXResponse();
            int nReply = await AccountWorker.SetUserPassword(ControlManager, ControlManager.SessionID, ControlManager.UserInfo.bAgent, sCurrentPassword, sNewPassword);
            response.Reply = nReply;
            response.Message = AccountWorkerReply.GetUserPasswordSetMessage(nReply);
            response.ObjType = "String";
            response.ObjResponse = AccountWorkerReply.GetUserPasswordSetMessage(nReply);
            // Only a reply of 1 clears m_bUserPassword; any other reply leaves it unchanged,
            // though Message and ObjResponse still carry that reply's text.
            if (response.Reply == 1)
            {
                m_bUserPassword = false;
            }
            return response;
        }
        #region Private Methods

        /// <summary>
        /// The task argument is ignored; the method always forces a client update check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckClientUpdateCallback(Task t)
        {
            ControlManager.ForceCheckClientUpdate(true);
        }
        #endregion Private Methods
    }
}
