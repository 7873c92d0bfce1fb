/*
 * Runs three session requests through the shared ControlManager: agent password change, OTP check
 * and logout. Each wraps its outcome in an FXResponse whose Message and ObjResponse hold the same
 * text. Password change and logout turn an integer reply into that text through
 * AccountWorkerReply, while OTP reads the result and message from a returned record.
 */
using velveVan.Trade;
using teldaRex.Rec;
using System.Threading.Tasks;

namespace velveVan
{
	public partial class RequestManager
	{
		public async Task<FXResponse> SetAgentPassword(string sCurrentPassword, string sNewPassword)
		{
			FXResponse response = new FXResponse();
			int nReply = await AccountWorker.SetAgentPassword(ControlManager, ControlManager.SessionID, sCurrentPassword, sNewPassword);
			response.Reply = nReply;
			response.Message = AccountWorkerReply.GetAgentPasswordSetMessage(nReply);
			response.ObjType = "String";
			response.ObjResponse = AccountWorkerReply.GetAgentPasswordSetMessage(nReply);
			// Only a reply of 1 clears m_bAgentPassword; other replies leave it unchanged.
			if (response.Reply == 1)
			{
				m_bAgentPassword = false;
			}
			return response;
		}

		public async Task<FXResponse> VerifyUserOTP(string sLoginID, string sOTPSecret, string sOTP)
		{
			FXResponse response = new FXResponse();
			NResultSet resultSet = await AccountWorker.VerifyUserOTP(ControlManager, sLoginID, sOTPSecret, sOTP);
			// Moves to the first record, which Rec() then reads.
			resultSet.Next();
			NRecord record = resultSet.Rec();
			// A missing nResult yields a reply of 0.
			response.Reply = record.GetIntValueByTag("nResult").HasValue ? record.GetIntValueByTag("nResult").Value : 0;
			response.Message = record.GetStringValueByTag("sMessage");
			response.ObjType = "String";
			response.ObjResponse = record.GetStringValueByTag("sMessage");
			return response;
		}

		public async Task<FXResponse> Logout()
		{
			try
			{
				FXResponse response = new FXResponse();
				ControlManager.StopClientUpdateThread();
				int nReply = await AccountWorker.LogoutUser(ControlManager);
				// Session fields are reset whatever value the logout reply has.
				ControlManager.SessionID = string.Empty;
				ControlManager.BranchCode = -1;
				ControlManager.UserInfo = null;
				await ControlManager.Close();
				response.Reply = nReply;
				response.Message = AccountWorkerReply.GetLogoutMessage(nReply);
				response.ObjType = "String";
				response.ObjResponse = AccountWorkerReply.GetLogoutMessage(nReply);
				return response;
			}
			finally
			{
				// LoginInfo is cleared even when a step throws; the exception still propagates.
				ControlManager.LoginInfo = null;
			}
		}
	}
}
