/*
 * Keeps per-client order lists and connection state for the control manager. Full order lists are
 * filtered by client code into three maps keyed by activated client, and entries can be dropped
 * per client. The mode list and map are loaded from the server on first request and cached
 * afterward. Connecting, reconnecting with authentication, sending request/reply messages and
 * closing all work on the shared m_conn field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;

using teldaRex;
using velveVan.Conn.Client;
using velveVan.Exceptions;
using belriNo;
using belriNo.Abstractmodel;

using velveVan.Conn;

namespace velveVan
{
    public partial class ControlManager
    {
        /// <summary>
        /// Keeps only the orders whose client code matches exactly, using ordinal, case-sensitive
        /// string equality, in their original order. The foreach casts each element to T, so an
        /// element of another type throws InvalidCastException. If no order matches, the result is
        /// an empty list, never null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> ExtractOrderListByClient<T>(string sClientCode, List<FXConsolidateOrderModel> orders)
            where T: FXConsolidateOrderModel
        {
            var extracts = new List<T>();

            foreach (T order in orders)
            {
                if (order.sClientCode.Equals(sClientCode))
                {
                    extracts.Add(order);
                }
            }

            return extracts;
        }

        /// <summary>
        /// Whenever new FXOrderOpen list is called,
        /// create FXOrderList placeholders for all clients in m_clientOutstandingOrderListMap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClientOpenedPositions(List<FXOrderOpen> orders)
        {
            // allocate the list item for each client
            foreach (string sClientCode in m_activatedClientList)
            {
                // Replaces the whole entry for each activated client, so a client with no orders
                // gets an empty list. Map entries for clients that are not in
                // m_activatedClientList are left unchanged.
                m_clientOutstandingOrderListMap[sClientCode] = ControlManager.ExtractOrderListByClient<FXOrderOpen>(sClientCode, orders.Cast<FXOrderModel>().ToList());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClientOpenedPositions(List<FXOrderConsolidate> orders)
        {
            // allocate the list item for each client
            foreach (string sClientCode in m_activatedClientList)
            {
                // Works the same way as the open-order overload, but fills the consolidated-order
                // map.
                m_clientConsolidateOrderListMap[sClientCode] = ControlManager.ExtractOrderListByClient<FXOrderConsolidate>(sClientCode, orders.Cast<FXConsolidateOrderModel>().ToList());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveClientOpenedPositions(string sClientCode)
        {
            // Clears this client's consolidated and outstanding entries. A client with no entry is
            // skipped, so repeated calls do nothing.
            if (m_clientConsolidateOrderListMap.ContainsKey(sClientCode))
            {
                m_clientConsolidateOrderListMap.Remove(sClientCode);
            }

            if (m_clientOutstandingOrderListMap.ContainsKey(sClientCode))
            {
                m_clientOutstandingOrderListMap.Remove(sClientCode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClientClosedPosition(List<FXOrderClose> orders)
        {
            foreach (string sClientCode in m_activatedClientList)
            {
                // The whole list is cast and copied once for each activated client. With N
                // clients, the orders are scanned N times.
                m_clientClosedOrderListMap[sClientCode] = ExtractOrderListByClient<FXOrderClose>(sClientCode, orders.Cast<FXOrderModel>().ToList());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RemoveClientClosedPositions(string sClientCode)
        {
            if (m_clientClosedOrderListMap.ContainsKey(sClientCode))
            {
                m_clientClosedOrderListMap.Remove(sClientCode);
            }
        }
      
        #region aepamml

        
        /// <summary>
        /// This will be called inside resetUI and onEggAllocOrderPositionList.
        /// </summary>
        /// <remarks>
        /// This method will set m_mmModeList and m_mmModeMap.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<IReadOnlyList<FXPAMM>> GetmmModeList()
        {
            // Server query if m_mmModeList is not initialized.
            if (m_mmModeList == null)
            {
                // Only a null list triggers the server query. Once the list is set, it is returned
                // as cached without refreshing.
                await RefreshAEPAMMList();
            }

            return m_mmModeList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<IReadOnlyDictionary<string, FXPAMM>> GetmmModeMap()
        {
            // Server query if m_mmModeMap is not initialized.
            if (m_mmModeMap == null)
            {
                // This check is separate from the list check, so a null map triggers a refresh
                // even when the list is already loaded.
                await RefreshAEPAMMList();
            }

            return m_mmModeMap;
        }

        #endregion

        #region manageconn

        /// <summary>
        /// Raised once ConnectToAppServer has tried the addresses: true with Reply 1 when
        /// connected, false with the failure's message otherwise.
        /// </summary>
        public event Action<bool, velveVan.Trade.FXResponse> onConnect;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ConnectToAppServer()
        {
            try
            {
                // Failures never leave this method. Every exception is logged and reported through
                // onConnect, so awaiting callers see success even when the connection failed.
                await ReconnectToAppServer();
                onConnect?.Invoke(true, new velveVan.Trade.FXResponse(1, string.Empty, string.Empty, null));
            }
            catch (Exception ex)
            {
                m_logger.LogException(ex);
                // Reply -1 marks failure, and the message is the exception text.
                onConnect?.Invoke(false, new velveVan.Trade.FXResponse(-1, ex.Message, string.Empty, null));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async Task<GMessage> SendRequestReplyInternal(CommandBuilder cmd)
        {
            // Commands sent this way are always marked as not being a user logout.
            return await SendRequestReplyInternal(cmd.GetCommand(), false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal async Task<GMessage> SendRequestReplyInternal(GMessage reqMsg, bool isLogoutUser)
        {
            return await WriteAndReadAsync(reqMsg, isLogoutUser);
        }

        #endregion manageconn
        
        #region authuser

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> AuthUser(bool isLogoutUser, bool isReconnect)
        {
            return await AuthUserAsync(isLogoutUser, isReconnect);
        }

        #endregion authuser

        #region distribute

        /// <summary>
        /// Resume connection to AppServer to run user session.
        /// </summary>
        /// <remarks>
        /// Auth thread must be blocked until exception or completed.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task ReconnectAndAuthUser()
        {
            bool isReconnect = false;
            bool isLogoutUser = false;

            // An existing connection means this is a reconnect. It is closed before the new
            // connect so that only one connection is held in m_conn.
            if (m_conn != null)
            {
                isReconnect = true;
                isLogoutUser = false;
                CloseASConnection();
            }

            // No exceptions are caught here. A connect failure stops the method before
            // authentication runs, and the error reaches the caller.
            await ReconnectToAppServer();

            // The bool returned by the authentication call is discarded.
            await AuthUser(isLogoutUser, isReconnect);
        }

        #endregion distribute
        #region disconnect

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CloseASConnection()
        {
            if (m_conn != null)
            {
                m_conn.Close();
                // Setting the field to null makes a second call do nothing, and lets
                // ReconnectAndAuthUser treat the next connect as a first connection.
                m_conn = null;
            }
        }

        #endregion disconnect
    }
}
