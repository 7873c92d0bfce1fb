/*
 * Each method builds a named command, appends its arguments in order, sends it through the
 * ControlManager, awaits the reply and converts it with a ModelHelper method into a result set or
 * an integer, logging along the way. The methods keep no state of their own, and LogoutUser alone
 * reads session data held by the ControlManager.
 */
namespace velveVan
{
	using jaldaNia;
	using belriNo;
	using teldaRex;
	using teldaRex.Rec;
	using System;
	using System.Threading.Tasks;
	using System.Collections.Generic;

	/// <summary>
	/// Static helper class for Account operations
	/// </summary>
	public static partial class AccountWorker
	{
		public static async Task<FXResultSet> GetUserSessionOverrideCheckByAgent(ControlManager controlMgr, string sClientCodes, int nBranchCode = -1)
		{
			FXResultSet rs = null;
			CommandBuilder cb = new CommandBuilder("GET_USER_SESSION_OVERRIDE_CHECK_BY_AGENT", (byte)2);
			cb.Add(sClientCodes);
			// nBranchCode defaults to -1 and is sent as is when the caller omits it.
			cb.Add(nBranchCode);
			GMessage response = await controlMgr.SendRequestReply(cb);

			// The raw response is logged here, not the parsed result set.
			controlMgr.Log(EventLogLevel.Info, string.Format("Get user session override check by agent: {0}", response));

			rs = ModelHelper.GetFXResultSetResult(response);

			return rs;
		}

		public static async Task<int> LogoutUser(ControlManager controlMgr)
		{
			CommandBuilder cb = new CommandBuilder("LOGOUT_USER", (byte)1);
			// Session ID and agent flag come from the ControlManager, so UserInfo must be non-null
			// before this call or the next line throws.
			cb.Add(controlMgr.SessionID);
			cb.Add(controlMgr.UserInfo.bAgent);
			GMessage response = await controlMgr.SendRequestReply(cb.GetCommand(), true);
			int nUserSession = ModelHelper.GetIntResult(response);

			controlMgr.Log(EventLogLevel.Verbose, string.Format("Logout user: {0}", nUserSession));

			return nUserSession;
		}

		public static async Task<NResultSet> AuthUserEx(ControlManager controlMgr, string sSessionID, bool bAgent, string sLoginID)
		{
			NResultSet rs = null;
			CommandBuilder cb = new CommandBuilder("AUTH_USER_EX", (byte)2);
			// Arguments are sent in the order they are added, so reordering these calls changes
			// the request.
			cb.Add(sSessionID);
			cb.Add(bAgent);
			cb.Add(sLoginID);
			GMessage response = await controlMgr.SendRequestReply(cb.GetCommand(), false);
			rs = ModelHelper.GetNResultSetResult(response);

			controlMgr.Log(EventLogLevel.Info, string.Format("Auth User: {0}", rs));

			return rs;
		}

		public static async Task<NResultSet> GetClientListWithEffectiveMarginByAgent(ControlManager controlMgr, string sSessionID)
		{
			NResultSet rs = null;
			CommandBuilder cb = new CommandBuilder("GET_CLIENT_LIST_WITH_EFFECTIVE_MARGIN_BY_AGENT", (byte)2);
			cb.Add(sSessionID);
			GMessage response = await controlMgr.SendRequestReply(cb);
			rs = ModelHelper.GetNResultSetResult(response);

			controlMgr.Log(EventLogLevel.Verbose, string.Format("Get Client List By Agent: {0}", rs));

			return rs;
		}
	}
}
