/*
 * Authenticates the current session with the server and wraps request and response exchanges in
 * session and connection handling for this part of ControlManager. AuthUserAsync sends an
 * AUTH_USER_EX command built from the session ID, agent flag and login ID. It then either loads
 * the client list from a result set or checks a plain reply string. WriteAndReadAsync records each
 * request time and reconnects first when the state manager reports a lost connection. It sends the
 * message, turns NOT_AUTH and ERROR replies into exceptions, and on failure either raises the
 * override event or closes the connection before rethrowing.
 */
#region Namespace Imports ...

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Conn = velveVan.Conn;
using FXCore = velveVan;
using Mkt = zalleVan;
using Util = jaldaNia;
using MsgObj = teldaRex;
using Rec = teldaRex.Rec;
using FXModel = belriNo;
using velveVan.Exceptions;
using belriNo;

#endregion Namespace Imports ...

namespace velveVan
{
    public partial class ControlManager
    {
        /// <summary>
        /// Returns true whenever it does not throw. isLogoutUser stops an invalid-session reply
        /// from throwing and lets an empty result clear the client list. isReconnect keeps the
        /// existing ClientList instead of reloading it.
        /// </summary>
        private async Task<bool> AuthUserAsync(bool isLogoutUser, bool isReconnect)
        {
            // Checked before the command is built, so a shutdown already in progress surfaces as
            // an FXConnectionException rather than a NullReferenceException on the call below.
            if (m_conn == null)
                throw new FXConnectionException("Connection was null, might be shutdown in progress!", false);

            // The Add calls below fix the argument order in the command: session ID, then agent
            // flag, then login ID.
            CommandBuilder m_VoMregAccessCmd = new CommandBuilder("AUTH_USER_EX", 2);

            m_VoMregAccessCmd.Add(SessionID);
            m_VoMregAccessCmd.Add(UserInfo.bAgent);
            m_VoMregAccessCmd.Add(UserInfo.sLoginID);

            try
            {
                MsgObj.GMessage respMsg = await m_conn.WriteAndReadAsync(m_VoMregAccessCmd.GetCommand());

                // A header of 2 is read as a result set. Any other header is read below as a
                // single untagged string field.
                if (respMsg.Header == 2)
                {
                    Rec.NResultSet NResultSet = Rec.NResultSet.ReadFrom(respMsg, Rec.NEncoding.DefaultEncoding());

                    // An empty result set only changes ClientList when logging out, where it
                    // becomes a new empty list.
                    if (NResultSet.Next())
                    {
                        // Login Override Case
                        Rec.NRecord NRecord = NResultSet.Rec();
                        // A first record carrying both sReturn and nLoginOverrideStatus is treated
                        // as a login override status, not as client data. Only "Invalid Session!"
                        // outside logout raises the override event and throws. Any other value
                        // returns true and leaves ClientList unchanged.
                        if (NRecord.ContainsTag("sReturn") && NRecord.ContainsTag("nLoginOverrideStatus"))
                        {
                            // Login Override Exception
                            string loginStatus = (string)NRecord.GetValueByTag("sReturn");
                            if (loginStatus.Equals("Invalid Session!") && !isLogoutUser)
                            {
                                OnASOverrided(null);
                                throw new FXSessionException("Login Overrided", false);
                            }
                        }
                        else
                        {
                            if (!isReconnect) this.ClientList = FXModel.ModelHelper.NResultSetToClientList(NResultSet).Cast<FXModel.FXClient>().ToList();
                        }
                    }
                    else if (isLogoutUser)
                        this.ClientList = new List<FXModel.FXClient>();
                }
                else
                {
                    // REPLY_DONE and any reply matching none of the three constants both fall
                    // through to return true.
                    string sReply = (string)Rec.NField.ReadFromNoTag(respMsg).Value;

                    // Success
                    if (sReply.Equals(ModelConst.REPLY_DONE))
                    {
                    }
                    else if (sReply.Equals(ModelConst.REPLY_NOT_AUTH))
                    {
                        Log(Util.EventLogLevel.Warning, ModelConst.REPLY_NOT_AUTH);
                        throw new FXSessionException(ModelConst.REPLY_NOT_AUTH, true);
                    }
                    else if (sReply.Equals(ModelConst.REPLY_ERROR))
                    {
                        Log(Util.EventLogLevel.Warning, ModelConst.REPLY_ERROR);
                        throw new FXProcessException(ModelConst.REPLY_ERROR, true);
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                // The message records whether m_conn is null when the exception is caught, for
                // example "(True)" if it was cleared while the call was awaited.
                string msg = string.Format("Connection was null ({0}), might be shutdown in progress!", (m_conn == null));
                Log(Util.EventLogLevel.Fatal, msg, ex);
                throw new FXConnectionException(msg, false, ex);
            }
            catch (MsgObj.MessageException ex)
            {
                Log(Util.EventLogLevel.Fatal, "Message Exception", ex);
                throw new FXConnectionException("Message Exception", true, ex);
            }
            catch (System.IO.IOException ex)
            {
                Log(Util.EventLogLevel.Fatal, "Network IO Exception", ex);
                throw new FXConnectionException("Network IO Exception", true, ex);
            }

            return true;
        }

        /// <summary>
        /// Each pass of the loop ends in a return or a throw, so the body runs once per call.
        /// Returns null for a REPLY_DONE reply and otherwise the response message. When logging
        /// out, a lost connection throws instead of reconnecting.
        /// </summary>
        private async Task<MsgObj.GMessage> WriteAndReadAsync(MsgObj.GMessage reqMsg, bool isLogoutUser)
        {
            for (; ; )
            {
                // Enqueued before the checks below, so calls rejected for an expired session or a
                // failed reconnect are still recorded.
                RequestedDateTime.Enqueue(DateTime.Now);

                if (IsSessionExpired)
                    throw new FXSessionException("Login Overrided", false);

                if (m_asStateMgr.State == Conn.ASConnectionState.ConnectionLost)
                {
                    if (isLogoutUser)
                        throw new FXConnectionException("Connection Lost", true);

                    await ReconnectAndAuthUser();
                    // Only a reconnect that ends in LoggedIn lets the request go ahead.
                    if (m_asStateMgr.State != Conn.ASConnectionState.LoggedIn)
                        throw new FXConnectionException("Connection Failed", true);
                }
                Exception _ex = null;
                MsgObj.GMessage respMsg = null;
                try
                {
                    string sReply = string.Empty;
                    respMsg = null;

                    try
                    {
                        if (m_conn == null)
                            throw new FXConnectionException("Connection was null, might be shutdown in progress!", false);

                        respMsg = await m_conn.WriteAndReadAsync(reqMsg);

                        // Only a header of 5 is read as a reply string. For other headers sReply
                        // stays empty and the message is returned unchanged.
                        if (respMsg.Header == 5)
                            sReply = (string)Rec.NField.ReadFromNoTag(respMsg).Value;
                    }
                    catch (ArgumentNullException ex)
                    {
                        string msg = "Connection was null (" + (m_conn == null) + "), might be shutdown in progress!";
                        Log(Util.EventLogLevel.Fatal, msg, ex);
                        throw new FXConnectionException(msg, false, ex);
                    }
                    catch (MsgObj.MessageException ex)
                    {
                        Log(Util.EventLogLevel.Fatal, "Message Exception", ex);
                        throw new FXConnectionException("Message Exception", true, ex);
                    }
                    catch (System.IO.IOException ex)
                    {
                        Log(Util.EventLogLevel.Fatal, "Network IO Exception", ex);
                        throw new FXConnectionException("Network IO Exception", true, ex);
                    }

                    // Success
                    if (sReply.Equals(FXModel.ModelConst.REPLY_DONE))
                    {
                        respMsg = null;
                    }
                    else if (sReply.Equals(FXModel.ModelConst.REPLY_NOT_AUTH))
                    {
                        Log(Util.EventLogLevel.Warning, FXModel.ModelConst.REPLY_NOT_AUTH);
                        throw new FXSessionException(FXModel.ModelConst.REPLY_NOT_AUTH, true);
                    }
                    else if (sReply.Equals(FXModel.ModelConst.REPLY_ERROR))
                    {
                        Log(Util.EventLogLevel.Warning, FXModel.ModelConst.REPLY_ERROR);
                        throw new FXProcessException(FXModel.ModelConst.REPLY_ERROR, true);
                    }
                }
                catch (Exception ex)
                {
                    // Every exception from the block above, including the ones it throws itself,
                    // is captured here so the state handling below runs in one place.
                    _ex = ex;
                }
                if (_ex != null)
                {
                    // if Session Expired, it didn't shutdown
                    if ((m_asStateMgr.State != Conn.ASConnectionState.LoggedOut)
                        && (!(_ex is FXProcessException)))
                    {
                        // This runs only when the state is not LoggedOut and the error is not an
                        // FXProcessException. A session exception with IsNotYetAuth false raises
                        // the override event. Every other error closes the connection and raises
                        // the connection-lost event.
                        if ((_ex is FXSessionException) && (!((FXSessionException)_ex).IsNotYetAuth))
                            OnASOverrided(_ex as FXSessionException);
                        else
                        {
                            CloseASConnection();
                            OnASConnectionLost();
                        }
                    }
                    // Rethrown in every case after the handling above, so callers still see the
                    // same exception object.
                    throw _ex;
                }
                else
                    return respMsg;
            }
        }
    }
}
