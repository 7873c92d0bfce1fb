/*
 * Sends request-reply commands through ControlManager to authenticate a user, fetch the latest
 * settings record and fetch the client cluster view. Each method builds a command from a name and
 * a byte, adds its arguments in a fixed order, awaits SendRequestReply and then reads the GMessage
 * reply. The login method acts on ControlManager: it either signals a login override or replaces
 * its ClientList, and it throws on not-authorized or error statuses. The settings method rejects
 * records with fewer than four fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using belriNo;
using teldaRex;
using teldaRex.Rec;
using jaldaNia;
using velveVan.Exceptions;

namespace velveVan
{
    public static partial class AccountWorker
    {
        /*
         * Starts a sub-request to login with given session ID 
         */
        public static async Task LoginWorkerAsync(ControlManager controlMgr,
            string sSessionID, bool bAgent, string sLoginID, bool isLogoutUser = false)
        {
            /*
             * Generate sub request
             */
            CommandBuilder cb = new CommandBuilder("AUTH_USER_EX", (byte)2);

            // Arguments are appended in order: session ID, agent flag, then login ID.
            cb.Add(sSessionID);
            cb.Add(bAgent);
            cb.Add(sLoginID);

            var taskSub = controlMgr.SendRequestReply(cb.GetCommand(), false);
            await taskSub;

            /*
             * Analyse sub-request result
             */
            GMessage gmRs = taskSub.GetAwaiter().GetResult();

            // A header of 2 means the reply carries a result set; any other header is read as a
            // single untagged status string.
            if (gmRs.Header == 2)
            {
                NResultSet nrs = NResultSet.ReadFrom(gmRs, new NEncoding());
                NRecord nr = nrs.GetRecord(0);

                // Only a first record holding both sReturn and nLoginOverrideStatus is treated as
                // an override notice; otherwise the whole result set becomes the client list.
                if (nr.ContainsTag("sReturn") && nr.ContainsTag("nLoginOverrideStatus"))
                {
                    /*
                     * Login overrided
                     */
                    string sResult = (string)nr.GetValueByTag("sReturn");
                    // During logout an "Invalid Session!" reply does not raise an override; other
                    // sReturn texts are ignored.
                    if (sResult.Equals("Invalid Session!") && !isLogoutUser)
                    {
                        controlMgr.LoginOverrided(-1);
                    }
                }
                else
                {
                    // Replaces the client list with a new list cast element by element, so an
                    // element that is not an FXClient throws InvalidCastException.
                    controlMgr.ClientList = Enumerable.Cast<FXClient>((System.Collections.IEnumerable)ModelHelper.NResultSetToClientList(nrs)).ToList<FXClient>();
                }
            }
            else
            {
                string sMethod = (string)NField.ReadFromNoTag(gmRs).Value;
                // REPLY_DONE and any unrecognized status return without error; only the
                // not-authorized and error statuses log and throw.
                if (!sMethod.Equals(ModelConst.REPLY_DONE))
                {
                    if (sMethod.Equals(ModelConst.REPLY_NOT_AUTH))
                    {
                        controlMgr.Log(EventLogLevel.INFO, ModelConst.REPLY_NOT_AUTH, null);
                        throw new FXSessionException(ModelConst.REPLY_NOT_AUTH, true);
                    }
                    else if (sMethod.Equals(ModelConst.REPLY_ERROR))
                    {
                        /*
                         * Exception if account has problem
                         */
                        controlMgr.Log(EventLogLevel.INFO, ModelConst.REPLY_ERROR, null);
                        throw new FXProcessException(ModelConst.REPLY_ERROR, true);
                    }
                }
            }
        }
        /*
         * Gets the latest settings
         */
        public static async Task<NRecord> GetLatestSettingAsync(ControlManager controlMgr,
            string sSessionID, bool bAgent, int nBranchCode)
        {
            CommandBuilder cb = new
                CommandBuilder("GET_LATEST_SETTING_LIST",
                (byte)6);

            cb.Add(sSessionID);
            cb.Add(bAgent);
            cb.Add(nBranchCode);

            var taskAsync = controlMgr.SendRequestReply(cb);
            // Awaits only when the task is unfinished; GetResult then returns the reply or
            // rethrows the task's exception.
            if (!taskAsync.IsCompleted) await taskAsync;

            GMessage gmRs = taskAsync.GetAwaiter().GetResult();

            NRecord nrs = ModelHelper.GetNRecordResult(gmRs);
            int nValues = nrs.FieldCount;

            // A record with three fields, for example, throws a general Exception naming the
            // count; four or more fields are returned as they are.
            if (nValues < 4)
                throw new Exception(
                    string.Format("Expected 4 items while getting latest setting, now: {0}", nValues));

            return nrs;
        }
        /*
         * Gets the client cluster view
         */
        public static async Task<NResultSet> GetClientClusterAsync(ControlManager controlMgr)
        {
            CommandBuilder cb = new
                CommandBuilder("GET_USER_CLIENT_CLUSTER_VIEW_GET",
                (byte)2);

            // The command carries the session ID and the full grouping.
            cb.Add(controlMgr.SessionID);
            cb.Add(GMessage.GROUPING_FULL);

            var taskAsync = controlMgr.SendRequestReply(cb.GetCommand(), false);
            if (!taskAsync.IsCompleted) await taskAsync;

            GMessage gmRs = taskAsync.GetAwaiter().GetResult();

            // The reply is parsed as a result set without checking its header, unlike the login
            // reply.
            return NResultSet.ReadFrom(gmRs, new NEncoding());
        }
    }
}
