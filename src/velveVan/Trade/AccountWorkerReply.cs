using System.Runtime.CompilerServices;
using System.Timers;
using System.Security.Cryptography;
using System.Reflection;
using jaldaNia;

namespace velveVan.Trade
{
	/// <summary>
	/// Various AccountWorker reply to present in a human-readable format
	/// </summary>
	public class AccountWorkerReply
	{
		/// <summary>
		/// Password set reply
		/// </summary>
		/// <param name="nReply">The reply</param>
		/// <returns>Reply in a human-readable format</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetUserPasswordSetMessage(int nReply)
		{
			// Codes 1, 10 and 11 match GetAgentPasswordSetMessage; only this user variant also
			// knows 12. Any other value, including 0 and negatives, falls to the default text with
			// the raw number.
			switch (nReply)
			{
				case 1:
					return "Success";

				case 10:
					return "Invalid Session or Wrong Password";

				case 11:
					return "Transaction Error";

				case 12:
					return "Password Reused";

				default:
					return string.Format("Error: {0}", nReply);
			}
		}

		/// <summary>
		/// Password set reply
		/// </summary>
		/// <param name="nReply">The reply</param>
		/// <returns>Reply in a human-readable format</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetAgentPasswordSetMessage(int nReply)
		{
			switch (nReply)
			{
				case 1:
					return "Success";

				case 10:
					return "Invalid Session or Wrong Password";

				case 11:
					return "Transaction Error";

				default:
					return string.Format("Error: {0}", nReply);
			}
		}

		/// <summary>
		/// Login reply in a human-readable format
		/// </summary>
		/// <param name="nLoginStatus">Login status</param>
		/// <param name="nSecurityStatus">Security status</param>
		/// <param name="nErrorLoginType">Login error type</param>
		/// <returns>Login status in a human-readable format</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetUserLoginReplyMessage(int nLoginStatus, int nSecurityStatus, int nErrorLoginType)
		{
			// Only nLoginStatus 1, 13, 100 and 101 are mapped directly. Any other status is
			// decoded from nErrorLoginType, and then nSecurityStatus only refines code 13.
			switch (nLoginStatus)
			{
				case 1:
					switch (nSecurityStatus)
					{
						case 0:
							return "Success";

						// A security status of -1 means the login went through with a pending
						// action, which nErrorLoginType then names. Codes 0 and -2 both give
						// "Change Agent Password".
						case -1:
							switch (nErrorLoginType)
							{
								case 0:
									return "Change Agent Password";

								case 1:
									return "Change User Password";

								case 2:
									return "Agent Login Sucess";

								case -1:
									return "Change Agent Password and User Password";

								case -2:
									return "Change Agent Password";

								case -3:
									return "Change User Password and Agent Login Sucess";

								case -4:
									return "Change User Password and Change Agent Password";
							}
							// Any nErrorLoginType not listed here leaves the switch and reaches
							// the generic three-value error at the end of the method.
							break;

						// Under -2, every nErrorLoginType without a case gives the day-count
						// message. The count shown is nErrorLoginType.
						case -2:
							switch (nErrorLoginType)
							{
								case 0:
									return "Password Expired";

								case -1:
									return "Change Agent Password and User Password";

								case -2:
									return "Agent Login Sucess";

								case -3:
									return "Change User Password";

								case -4:
									return "Change Agent Password";

								default:
									return string.Format("Password Will Expired in {0} days", nErrorLoginType);
							}

						// Any other security status with login status 1, positive or negative,
						// counts as a client login success.
						default:
							return "Client Login Sucess";
					}
					break;

				case 13:
					return "Err_Logged";

				case 100:
					return "Err_CS_Already_In_Cluster";

				case 101:
					return "Err_CS_In_Other_Cluster";

				default:
					switch (nErrorLoginType)
					{
						// Security status 1 or 2 gives the CS text. 0, -1 and every other value
						// give the agent text.
						case 13:
							switch (nSecurityStatus)
							{
								case 2:
									return "Err_CS_Logged";

								case 1:
									return "Err_CS_Logged";

								case 0:
									return "Err_Agent_Logged";

								case -1:
									return "Err_Agent_Logged";
							}

							return "Err_Agent_Logged";

						case 7:
							return "Err_Invalid_CS_LoginID";

						case 10:
							return "Err_Invalid_Login";

						case 11:
							return "Err_Account_Not_Active";

						case 12:
							return "Err_Account_Not_Subscribe";

						case 14:
							return "Err_Missing_Info";

						case 15:
							return "Err_Lock_Acct";

						case 16:
							return "Err_Invalid_Front_End";

						case 17:
							return "Err_Unauthorize_Access";

						case 18:
							return "Agent not allow to login through mobile web";

						case 19:
							return "User is not allowed to login through API";

						case 20:
							return "API version outdated. Please download new set of API";

						default:
							// The error text lists all three inputs in parameter order. For
							// example, (3, 0, 99) gives "Error: 3 0 99".
							return string.Format("Error: {0} {1} {2}", nLoginStatus, nSecurityStatus, nErrorLoginType);
					}
			}

			// Reached only when login status is 1, security status is -1 and nErrorLoginType has
			// no case there. Every other path returns inside the switch.
			return string.Format("Error: {0} {1} {2}", nLoginStatus, nSecurityStatus, nErrorLoginType);
		}

		/// <summary>
		/// Login reply in a human-readable format
		/// </summary>
		/// <param name="nLoginStatus">Login status</param>
		/// <returns>Login status in a human-readable format</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetDealerLoginReplyMessage(int nLoginStatus)
		{
			// Dealer codes use their own table. 11 here means already logged in, while in
			// GetUserLoginReplyMessage 13 is the logged-in code. Unknown values read "Unknown
			// Status", not "Error".
			switch (nLoginStatus)
			{
				case 10:
					return "Invalid Login";

				case 11:
					return "This account is already logged in (possible if you did not logout during the last session)";

				case 12:
					return "Missing login information";

				case 13:
					return "Consecutive login fail, account locked.";


				case 14:
					return "You are not authorized to login to the Dealing Station.";

				case 15:
					return "Your IP address is banned to access the system.";

				case 16:
					return "Account is not active";

				case 17:
					return "Unauthorized Access";

				default:
					return string.Format("Unknown Status: {0}", nLoginStatus);
			}
		}

		/// <summary>
		/// Logout reply in a human-readable format
		/// </summary>
		/// <param name="nReply">Client login reply</param>
		/// <returns>Client login reply in a human-readable format</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLogoutMessage(int nReply)
		{
			switch (nReply)
			{
				case 1:
					return "Success";

				case 2:
					return "Transaction Error";

				default:
					return string.Format("Error: {0}", nReply);
			}
		}

        /// <summary>
        /// Client logout message in human readable format
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLogoutClientMessage(int nReply)
        {
            // Unlike GetLogoutMessage, 0 is mapped here (invalid session) and 2 gives a plain
            // "Error" instead of "Transaction Error".
            switch (nReply)
            {
                case 1:
                    return "Success";
                case 2:
                    return "Error";
                case 0:
                    return "Invalid Session";
                default:
                    return string.Format("Error: {0}", nReply);
            }
        }

		/// <summary>
		/// Client login reply in a human-readable format
		/// </summary>
		/// <param name="nReply">Client login reply</param>
		/// <returns>Client login reply in a human-readable format</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLoginClientMessage(int nReply)
		{
			// Codes 13 and 14 return the same text, so a caller cannot tell them apart from the
			// message alone.
			switch (nReply)
			{
				case 0:
					return "Inactive";

				case 1:
					return "Success";

				case 2:
					return "Activated by Client";

				case 10:
					return "Invalid Session";

				case 11:
					return "Invalid Password";

				case 12:
					return "Client Has Not Change Password";

				case 13:
					return "Agent Is Not Allowed to Trade";

				case 14:
					return "Agent Is Not Allowed to Trade";

				default:
					// String concatenation gives the same output as the string.Format form used
					// elsewhere, for example "Error: 5".
					return "Error: " + nReply;
			}
		}

		/// <summary>
		/// Client login reply in a human-readable format
		/// </summary>
		/// <param name="nReply">Client login reply</param>
		/// <returns>Client login reply in a human-readable format</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLoginClientMessageForAgent(int nReply)
		{
			// This is the same table as GetLoginClientMessage except that 1 reads "Activated"
			// instead of "Success", as an agent sees it.
			switch (nReply)
			{
				case 0:
					return "Inactive";

				case 1:
					return "Activated";

				case 2:
					return "Activated by Client";

				case 10:
					return "Invalid Sesion";

				case 11:
					return "Invalid Password";

				case 12:
					return "Client Has Not Change Password";

				case 13:
					return "Agent Is Not Allowed to Trade";

				case 14:
					return "Agent Is Not Allowed to Trade";

				default:
					return "Error: " + nReply;
			}
		}
	}
}
