/*
 * Agent-side request handlers on the partial RequestManager that fetch the agent's client list
 * with effective margin, log a client out and re-authenticate. Each one delegates to AccountWorker
 * or ControlManager using ControlManager's session ID. Results are wrapped in FXResponse objects
 * whose Reply, Message, ObjType and ObjResponse carry the outcome.
 */
using System;
using System.Collections.Generic;
using velveVan.Trade;
using zalleVan;
using System.Threading.Tasks;
using belriNo;

namespace velveVan
{
	public partial class RequestManager
	{
		public async Task<FXResponse> GetClientListWithEffMargin()
		{
			// Awaited first, so the refresh finishes before the client list is requested.
			await this.ControlManager.RefreshAEPAMMList();

			var resultSet = await AccountWorker.GetClientListWithEffectiveMarginByAgent(
                this.ControlManager, 
                this.ControlManager.SessionID);

			List<FXClientInfo> list = new List<FXClientInfo>(resultSet.Size);
			// Each record is wrapped in an FXClientInfo; Size only sets the list's starting
			// capacity.
			while(resultSet.Next())
			{
				list.Add(new FXClientInfo(resultSet.Rec()));
			}

			FXResponse response = new FXResponse();

			response.Reply = WorkerConstant.SUCCESS_CODE;
			response.Message=WorkerConstant.SUCCESS_MESSAGE;
			response.ObjType = "List<object><FXClientInfo>";
			response.ObjResponse = list;

			return response;
		}

        public async Task<FXResponse> ClientLogout(string sClientCode, bool blockUntilOrdersUpdate=true)
        {
            FXResponse ofxResponse = new FXResponse();

            // If either password flag is set, the method returns Reply -1 without calling
            // AccountWorker.
            if (this.m_bAgentPassword || this.m_bUserPassword)
            {
                ofxResponse.Reply = -1;
                ofxResponse.Message = "Please Change Password First";
                ofxResponse.ObjType = "String";
                ofxResponse.ObjResponse = "Please Change Password First";
                return ofxResponse;
            }
            
            var rs = await AccountWorker.LogoutClientByAgent(
                this.ControlManager, 
                this.ControlManager.SessionID, 
                sClientCode, 
                this.ControlManager.BranchCode);

            // Only a result of 1 triggers re-authentication; the reply and message still reflect
            // rs for any value.
            if (rs == 1)
            {
                await ControlManager.AuthUser(true, false);
            }

            ofxResponse.Reply = rs;
            ofxResponse.Message = AccountWorkerReply.GetLogoutClientMessage(rs);
            ofxResponse.ObjType = "String";
            ofxResponse.ObjResponse = AccountWorkerReply.GetLogoutClientMessage(rs);

            // Runs for every result code, including failed logouts.
            this.ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate);

            return ofxResponse;
        }

        public async Task<bool> ReAuthUser()
        {
            await this.ControlManager.AuthUser(false, false);
            return true;
        }

	}
}
