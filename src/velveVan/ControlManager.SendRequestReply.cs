#define _active

using System;
using System.Linq;
using System.Threading.Tasks;
using teldaRex;
using belriNo;
using velveVan.Exceptions;
using velveVan.FEModule;
using jaldaNia;
using System.Collections.Concurrent;

namespace velveVan
{
    public partial class ControlManager
    {
#region Control Manager Methods
        /// <summary>
        /// Method to send a command
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public async Task<GMessage> SendRequestReply(CommandBuilder cmd)
        {
            try
            {
                // Encoding happens inside the try so a MessageException from GetCommand surfaces
                // as FXProcessException instead.
                var message = cmd.GetCommand();
                return await SendRequestReply(message, false);
            }
            catch (MessageException e)
            {
                throw new FXProcessException("Error encoding command", false, e);
            }
        }
        /// <summary>
        /// Method to send a message
        /// </summary>
        /// <param name="reqMsg"></param>
        /// <returns></returns>
        public async Task<GMessage> SendRequestReply(GMessage reqMsg)
        {
            return await SendRequestReply(reqMsg, false);
        }
        /// <summary>
        /// Method to send a message, applying the request flow control
        /// </summary>
        /// <param name="reqMsg"></param>
        /// <param name="isLogoutUser"></param>
        /// <returns></returns>
        public async Task<GMessage> SendRequestReply(GMessage reqMsg, bool isLogoutUser)
        {
            DateTime now = DateTime.Now;
            int flowControlPeriod = FEServerProperties.FEInstance.RequestFlowControlPeriod;
            int flowControlQuantity = FEServerProperties.FEInstance.RequestFlowControlQuantity;
            DateTime oldestRequestTime;
            // The queue is treated as a sliding window of recent request times; entries older than
            // the period (in seconds) are dropped from the front, so the oldest entry must be at
            // the head.
            while (RequestedDateTime.TryPeek(out oldestRequestTime) && RequestedDateTime.Count > 0)
            {
                if (now.Subtract(oldestRequestTime).TotalSeconds > flowControlPeriod)
                {
                    RequestedDateTime.TryDequeue(out oldestRequestTime);
                }
                else
                    break;
            }
            // A request is refused once more than the configured quantity fall within the period;
            // with quantity 5, a sixth queued timestamp still passes and a seventh is refused.
            if (RequestedDateTime.Count <= flowControlQuantity)
                return await SendRequestReplyInternal(reqMsg, isLogoutUser);
            else
                throw new Exception("Requested too frequently");
        }
        /// <summary>
        /// Method to send a command asynchronously
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public async Task<GMessage> SendRequestReplyAsync(CommandBuilder cmd)
        {
            try{
                // This overload goes straight to the internal send, so the request flow control is
                // not applied here.
                return await SendRequestReplyInternal(cmd.GetCommand(), false);
            }
            catch (MessageException e)
            {
                throw new FXProcessException("Error encoding command", false, e);
            }
        }
        /// <summary>
        /// Method to cancel the async ReconnectWebsocket
        /// </summary>
        /// <returns></returns>
        public async Task CancelReconnectTask()
        {
            // Get exclusive access to lock object - gets released once exit loop
            using (await m_ctsASReconnectLock.LockAsync())
            {
                // Null means no reconnect is pending, so there is nothing to cancel.
                if (m_ctsASReconnect != null)
                {
                    // Cancel before clearing the field so the running reconnect sees the request;
                    // clearing it makes a second call do nothing.
                    m_ctsASReconnect.Cancel();
                    m_ctsASReconnect = null;
                }
            }
        }
#endregion
    }
}
