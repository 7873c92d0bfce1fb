/*
 * Static helpers for a client–server session. Each one builds a CommandBuilder for one request
 * type, appends its arguments in a fixed positional order, and sends it through the ControlManager
 * with either SendRequestReplyInternal or SendRequestReply. ModelHelper then unpacks the reply
 * into an NRecord, a result set, a list or a dictionary. The class keeps no state of its own. The
 * only side effect on shared state is RefreshSecuritySetting, which replaces
 * controlMgr.SecuritySetting. Callers must supply arguments in the order each request expects,
 * because the command is read by position.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using belriNo;
using jaldaNia;
using teldaRex;
using velveVan.Exceptions;
using System.IO;
using teldaRex.Rec;

namespace velveVan
{
    /// <summary>
    /// Has no fields, so concurrent calls share nothing here beyond the ControlManager passed in.
    /// </summary>
    public static class MiscellaneousWorker
    {

        /// <summary>
        /// Sends the caller's known client list, compressed, with nChgOverall and returns a map
        /// keyed by reply tag names. A tag the server did not send has no entry in the map, so
        /// callers must check ContainsKey before reading. An IOException becomes an
        /// FXProcessException. Any other failure, such as a bad cast or a null unboxed to int,
        /// makes the method return null instead of throwing.
        /// </summary>
        public static async Task<Dictionary<string, object>> GetClientUpdateMap(ControlManager controlMgr, string sSessionID, Boolean bAgent, List<FXClient> oldClientList, long nChgOverall, Boolean bLite)
        {
            // Declared outside the try so the general catch can set it to null and the single
            // return at the end can hand back either outcome.
            Dictionary<string, object> replyMap;
            try
            {
                CommandBuilder cmd = new CommandBuilder(RequestType.GET_CLIENT_UPDATE_MAP_LT, Priority.Urgent);
                NResultSet clientList = ModelHelper.ClientListToNResultSet(oldClientList, bLite);
                // String.Format calls ToString on the result set, so the debug log shows whatever
                // text NResultSet produces for the whole list.
                controlMgr.Log(EventLogLevel.Debug, String.Format("Check client update: {0}", clientList));
                byte[] clientListByte = ModelHelper.NResultSetToCompressByte(clientList);

                // The order session, agent flag, compressed list, change counter must match what
                // the server reads positionally; reordering these Add calls changes the request's
                // meaning.
                cmd.Add(sSessionID);
                cmd.Add(bAgent);
                cmd.Add(clientListByte);
                cmd.Add(nChgOverall);
                replyMap = new Dictionary<string, object>();

                GMessage reply = await controlMgr.SendRequestReplyInternal(cmd); // Should be Urgent
                NRecord recMsg = ModelHelper.GetNRecordResult(reply) ;

                //Since server time is returned in every communication, we return it as an item in the Map
                //This is used to sync the application with server
                if (recMsg.ContainsTag("serverTime"))
                {
                    // A present tag with a null value still adds a "serverTime" entry whose value
                    // is null, since the nullable cast accepts null.
                    DateTime? dServerTime = (DateTime?)recMsg.GetValueByTag("serverTime");
                    replyMap.Add("serverTime", dServerTime);
                }

                if (recMsg.ContainsTag("isSessionValid"))
                {
                    string isSessionValid = (String)recMsg.GetValueByTag("isSessionValid");
                    replyMap.Add("isSessionValid", isSessionValid);
                }

                if (recMsg.ContainsTag("isClientUpdated"))
                {
                    // Unboxing straight to int throws if the tag holds null or a non-int boxed
                    // number; the general catch then turns that into a null return for the whole
                    // map.
                    int nIsClientUpdated = (int)recMsg.GetValueByTag("isClientUpdated");
                    replyMap.Add("isClientUpdated", nIsClientUpdated);
                }

                if (recMsg.ContainsTag("branchSetting"))
                {
                    byte[] sBranchSetting = (byte[])recMsg.GetValueByTag("branchSetting");
                    // The branch setting arrives as a compressed record, unlike the lists below,
                    // which arrive as compressed result sets.
                    FXBranchSetting branchSetting = new FXBranchSetting(ModelHelper.CompressByteToNRecord(sBranchSetting));
                    replyMap.Add("branchSetting", branchSetting);
                }

                if (recMsg.ContainsTag("clientList"))
                {
                    // Only the client list goes through NResultSetToClientList; every other list
                    // tag uses the generic NResultSetToArrayList conversion.
                    List<object> reloadedClientList = ModelHelper.NResultSetToClientList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("clientList")));
                    replyMap.Add("clientList", reloadedClientList);
                }

                if (recMsg.ContainsTag("clientAccountList"))
                {
                    List<object> reloadedClientAccountList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("clientAccountList")));
                    replyMap.Add("clientAccountList", reloadedClientAccountList);
                }

                if (recMsg.ContainsTag("clientDiscountList"))
                {
                    List<object> reloadedClientDiscountList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("clientDiscountList")));
                    replyMap.Add("clientDiscountList", reloadedClientDiscountList);
                }

                if (recMsg.ContainsTag("clientProductParamList"))
                {
                    List<object> reloadedClientProductParamList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("clientProductParamList")));
                    replyMap.Add("clientProductParamList", reloadedClientProductParamList);
                }

                if (recMsg.ContainsTag("outstandingOrderList"))
                {
                    List<object> reloadedOutstandingOrderList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("outstandingOrderList")));
                    replyMap.Add("outstandingOrderList", reloadedOutstandingOrderList);
                }

                if (recMsg.ContainsTag("dailyOrderList"))
                {
                    List<object> reloadedDailyOrderList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("dailyOrderList")));
                    replyMap.Add("dailyOrderList", reloadedDailyOrderList);
                }

                if (recMsg.ContainsTag("dailyOrderSettleList"))
                {
                    List<object> reloadedDailyOrderSettleList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("dailyOrderSettleList")));
                    replyMap.Add("dailyOrderSettleList", reloadedDailyOrderSettleList);
                }

                if (recMsg.ContainsTag("limitOpenList"))
                {
                    List<object> reloadedLimitOpenList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("limitOpenList")));
                    replyMap.Add("limitOpenList", reloadedLimitOpenList);
                }

                if (recMsg.ContainsTag("limitSettleList"))
                {
                    List<object> reloadedLimitSettleList = ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])recMsg.GetValueByTag("limitSettleList")));
                    replyMap.Add("limitSettleList", reloadedLimitSettleList);
                }

                if (recMsg.ContainsTag("nLoginOverrideStatus"))
                {
                    int nLoginOverrideStatus = (int)recMsg.GetValueByTag("nLoginOverrideStatus");
                    replyMap.Add("nLoginOverrideStatus", nLoginOverrideStatus);
                }

            }
            catch (IOException e)
            {
                // The FXProcessException thrown next is not caught by the sibling catch
                // (Exception) below, so the caller sees it rather than a null map.
                controlMgr.Log(EventLogLevel.Fatal, "Invaild client list", e);
                throw new FXProcessException("Invaild client list", true);
            }
            catch (Exception)
            {
                // Every non-IO failure ends here, so a null return covers a failed send, a bad
                // reply and a cast error alike.
                replyMap = null;
            }

            return replyMap;
        }

        /// <summary>
        /// Requests the product settings for one branch and returns the raw record. With fewer than
        /// 5 fields it logs and throws. With more than 5 it only logs at Fatal level and still
        /// returns the record. For example, 4 fields throws "Expected 5 items ... now: 4", while 6
        /// fields is logged and returned.
        /// </summary>
        public static async Task<NRecord> RefreshProductSetting(ControlManager controlMgr, string sSessionID, Boolean bAgent, int nBranchCode)
        {

            CommandBuilder cmd = new CommandBuilder(RequestType.GET_PRODUCT_SETTING_LIST, Priority.Normal);

            cmd.Add(sSessionID);
            cmd.Add(bAgent);
            cmd.Add(nBranchCode);

            GMessage gMsg = await controlMgr.SendRequestReplyInternal(cmd);
            NRecord recMsg =ModelHelper.GetNRecordResult(gMsg) ;
            int iLen = recMsg.FieldCount;
            int iExpected = 5;
            if (iLen != iExpected)
            {
                string errMsg = String.Format("Expected {0} items while getting product setting, now: {1}", iExpected, iLen);
                controlMgr.Log(EventLogLevel.Fatal, errMsg);
                if (iLen < iExpected)
                    throw new Exception(errMsg);
            }

            return recMsg;
        }

        /// <summary>
        /// Takes object-typed arguments and casts them, so passing anything other than a
        /// ControlManager and a string throws InvalidCastException. isInternal defaults to true,
        /// which sends through SendRequestReplyInternal. The public overload below passes false to
        /// use SendRequestReply.
        /// </summary>
        internal static async Task<NRecord> RefreshOrderList(object controlMgr, object sSessionID, bool bAgent, bool isInternal = true)
        {

            CommandBuilder cmd = new CommandBuilder(RequestType.GET_LATEST_DATA_LIST_EX, Priority.Normal);

            cmd.Add((string)sSessionID);
            cmd.Add(bAgent);
            GMessage gMsg;
            if (isInternal)
                gMsg = await ((ControlManager)controlMgr).SendRequestReplyInternal(cmd);
            else
                gMsg = await ((ControlManager)controlMgr).SendRequestReply(cmd); 
            NRecord recMsg = ModelHelper.GetNRecordResult(gMsg);
            int iLen = recMsg.FieldCount;
            //Fewer than 5 items in the reply is considered an error
            if (iLen < 5)
            {
                string errMsg = String.Format("Expected 5 items while getting latest data list, now: {0}", iLen);
                throw new Exception(errMsg);
            }

            return recMsg;
        }

        /// <summary>
        /// Public entry point that always uses the non-internal send path by passing isInternal as
        /// false.
        /// </summary>
        public static async Task<NRecord> RefreshOrderList(ControlManager controlMgr, string sSessionID, Boolean bAgent)
        {
            return await RefreshOrderList((object)controlMgr, (object)sSessionID, bAgent, false);
        }

        /// <summary>
        /// Despite being the object-typed internal variant, this passes isInternal as false, so the
        /// request goes through SendRequestReply rather than SendRequestReplyInternal.
        /// </summary>
        internal static async Task<List<object>> RefreshDailyOrderList(object controlMgr, object sSessionID, bool bAgent)
        {
            return await RefreshDailyOrderList((ControlManager)controlMgr, (string)sSessionID, bAgent, false);
        }

        /// <summary>
        /// isInternal has no default here, so every caller chooses the send path explicitly; the
        /// reply is read as a result set and flattened into a list.
        /// </summary>
        public static async Task<List<object>> RefreshDailyOrderList(ControlManager controlMgr, string sSessionID, Boolean bAgent, bool isInternal)
        {

            CommandBuilder cmd = new CommandBuilder(RequestType.GET_DAILY_OPEN_ORDER_LIST_EX, Priority.Urgent);

            cmd.Add(sSessionID);
            cmd.Add(bAgent);
            GMessage gMsg;
            if (isInternal)
                gMsg = await controlMgr.SendRequestReplyInternal(cmd);
            else
                gMsg = await controlMgr.SendRequestReply(cmd);

            return ModelHelper.NResultSetToArrayList(ModelHelper.GetNResultSetResult(gMsg));
        }

        /// <summary>
        /// Same shape as RefreshDailyOrderList, but isInternal defaults to true, so callers that
        /// omit it use SendRequestReplyInternal.
        /// </summary>
        public static async Task<List<Object>> RefreshDailySettleList(ControlManager controlMgr, string sSessionID, Boolean bAgent, bool isInternal = true)
        {
            CommandBuilder cmd = new CommandBuilder(RequestType.GET_DAILY_SETTLE_ORDER_LIST_EX, Priority.Urgent);

            cmd.Add(sSessionID);
            cmd.Add(bAgent);
            GMessage gMsg;
            if (isInternal)
                gMsg = await controlMgr.SendRequestReplyInternal(cmd);
            else
                gMsg = await controlMgr.SendRequestReply(cmd);

            return ModelHelper.NResultSetToArrayList(ModelHelper.GetNResultSetResult(gMsg));
        }

        /// <summary>
        /// dtLastUpdate is passed through as is, including null, so the server receives whatever
        /// CommandBuilder encodes for a missing timestamp.
        /// </summary>
        public static async Task<Dictionary<string, object>> GetClosingPriceUpdateMap(ControlManager controlMgr, int nBranchCode, DateTime? dtLastUpdate)
        {
            CommandBuilder cmd = new CommandBuilder(RequestType.GET_LATEST_CLOSING_LIST, Priority.Normal);
            cmd.Add(nBranchCode);
            cmd.Add(dtLastUpdate);

            GMessage reply = await controlMgr.SendRequestReplyInternal(cmd);
            NRecord recMsg =ModelHelper.GetNRecordResult(reply);
            return ModelHelper.NRecordToPriceHashMap(recMsg);
        }

        /// <summary>
        /// Shares NRecordToPriceHashMap with the closing-price request, so both replies must use
        /// the same record layout.
        /// </summary>
        public static async Task<Dictionary<string, object>> GetOpenPriceUpdateMap(ControlManager controlMgr, int nBranchCode, DateTime? dtLastUpdate)
        {
            CommandBuilder cmd = new CommandBuilder(RequestType.GET_OPEN_PRICE, Priority.Normal);
            cmd.Add(nBranchCode);
            cmd.Add(dtLastUpdate);
            GMessage reply = await controlMgr.SendRequestReplyInternal(cmd);

            NRecord recMsg = ModelHelper.GetNRecordResult(reply);
            return ModelHelper.NRecordToPriceHashMap(recMsg);
        }

        /// <summary>
        /// Differs from the two price requests only in the request type and in using
        /// NRecordToCloseExRate for the conversion.
        /// </summary>
        public static async Task<Dictionary<string, object>> GetCloseExRateUpdateMap(ControlManager controlMgr, int nBranchCode, DateTime? dtLastUpdate)
        {
            CommandBuilder cmd = new CommandBuilder(RequestType.GET_LATEST_CLOSE_EXCHANGE_LIST, Priority.Normal);
            cmd.Add(nBranchCode);
            cmd.Add(dtLastUpdate);

            GMessage reply = await controlMgr.SendRequestReplyInternal(cmd);
            NRecord recMsg = ModelHelper.GetNRecordResult(reply);
            return ModelHelper.NRecordToCloseExRate(recMsg);
        }

        /*Method to Refresh FXSecuritySetting Object which will replace SecuritySetting Object*/
        public static async Task<bool> RefreshSecuritySetting(ControlManager controlMgr, int nBranchCode, string sType)
        {
            // Reads only the first row of the reply. A field whose tag is missing or null keeps
            // the FXSecuritySetting default, except nPasswordDisabled, which is set to 0
            // explicitly. The method returns true whenever it completes; failures surface as
            // exceptions.
            CommandBuilder cmd = new CommandBuilder(RequestType.GET_SECURITY_SETTING, Priority.Urgent);

            cmd.Add(nBranchCode);
            cmd.Add(sType);
            GMessage gMsg = await controlMgr.SendRequestReplyInternal(cmd);
            FXResultSet rs = ModelHelper.GetFXResultSetResult(gMsg);

            // The result set must be advanced once before Rec() returns the first row.
            rs.Next();
            FXSecuritySetting secSetting = new FXSecuritySetting();
            secSetting.nBranchCode = nBranchCode;
            secSetting.sType = sType;
            NRecord rec = rs.Rec();

            // Checking both presence and non-null before the int cast keeps a null value from
            // throwing during unboxing.
            if (rec.ContainsTag("nLoginFailLock") && rec.GetValueByTag("nLoginFailLock") != null)
                secSetting.nLoginFailLock = (int)rec.GetValueByTag("nLoginFailLock");

            if (rec.ContainsTag("nPasswordAgeDay") && rec.GetValueByTag("nPasswordAgeDay") != null)
                secSetting.nPasswordAgeDay = (int)rec.GetValueByTag("nPasswordAgeDay");

            if (rec.ContainsTag("nPasswordRemindDay") && rec.GetValueByTag("nPasswordRemindDay") != null)
                secSetting.nPasswordRemindDay = (int)rec.GetValueByTag("nPasswordRemindDay");

            if (rec.ContainsTag("nPasswordMinLength") && rec.GetValueByTag("nPasswordMinLength") != null)
                secSetting.nPasswordMinLength = (int)rec.GetValueByTag("nPasswordMinLength");

            if (rec.ContainsTag("nPasswordKeep") && rec.GetValueByTag("nPasswordKeep") != null)
                secSetting.nPasswordKeep = (int)rec.GetValueByTag("nPasswordKeep");

            // This is the only field with an explicit fallback, so a missing or null value always
            // leaves it at 0.
            if (rec.ContainsTag("nPasswordDisabled") && rec.GetValueByTag("nPasswordDisabled") != null)
                secSetting.nPasswordDisabled = (int)rec.GetValueByTag("nPasswordDisabled");
            else
                secSetting.nPasswordDisabled = 0;

            if (rec.ContainsTag("nAgentPwdCheck") && rec.GetValueByTag("nAgentPwdCheck") != null)
                secSetting.nAgentPwdCheck = (int)rec.GetValueByTag("nAgentPwdCheck");
            // Assigns a new object rather than mutating the old one, so code that kept a reference
            // to the previous SecuritySetting keeps seeing the old values.
            controlMgr.SecuritySetting = secSetting;

            return true;
        }


        /// <summary>
        /// Takes the session from controlMgr.SessionID instead of a parameter. Client codes and
        /// sizes are sent as single strings, passed through unchanged, and the reply comes back as
        /// a result set.
        /// </summary>
        public static async Task<NResultSet> GetMarketOrderBatch(ControlManager controlMgr, int nBranchCode, int nMarketCode, int nSide, Decimal numOrderPrice, String sClientCodes, String sSizes)
        {
            CommandBuilder cmd = new CommandBuilder(RequestType.GET_MARKET_ORDER_BATCH, Priority.Urgent);
            cmd.Add(controlMgr.SessionID);
            cmd.Add(nBranchCode);
            cmd.Add(nMarketCode);
            cmd.Add(nSide);
            cmd.Add(numOrderPrice);
            cmd.Add(sClientCodes);
            cmd.Add(sSizes);
            GMessage gMsg = await controlMgr.SendRequestReply(cmd);

            return ModelHelper.GetNResultSetResult(gMsg);
        }

        /// <summary>
        /// Asks the server for the strike point of one market on a trade date and returns it as a
        /// double.
        /// </summary>
        public static async Task<double> GetProductStrikePoint(ControlManager controlMgr, int nBranchCode, int nMarketCode, DateTime dtTradeDate, DateTime dtNow)
        {
            CommandBuilder cmd = new CommandBuilder(RequestType.GET_PRODUCT_STRIKE_POINT, Priority.Urgent);
            cmd.Add(nBranchCode);
            cmd.Add(nMarketCode);
            // .Date drops the time of day, so a dtNow of 14:30 is sent as midnight of the same
            // day; only calendar dates reach the server.
            cmd.Add(dtTradeDate.Date);
            cmd.Add(dtNow.Date);

            GMessage gMsg = await controlMgr.SendRequestReply(cmd);

            FXResultSet rs = ModelHelper.GetFXResultSetResult(gMsg);
            rs.Next();
            NRecord rec = rs.Rec();
            decimal? numStrikePoint = rec.GetDecimalValueByTag("numStrikePoint");

            // Casting the nullable decimal to Decimal throws InvalidOperationException if the
            // lookup yields null. The later conversion to double can lose decimal digits.
            return (double)(Decimal)numStrikePoint;
        }
        /// <summary>
        /// Serialises the exception entries into a compressed result set and returns the server's
        /// nResult code, or -1 when the reply has no such tag.
        /// </summary>
        public static async Task<int> SendExceptionLog(ControlManager controlMgr, List<object> exceptionList)
        {
            NResultSet nResultSetForRequest = ModelHelper.ExceptionLogListToNResultSet(exceptionList);
            CommandBuilder cmd = new CommandBuilder(RequestType.SEND_EXCEPTION_LOG, Priority.Urgent);
            // Logs the uncompressed set, so the debug output stays readable even though only the
            // compressed bytes are sent.
            controlMgr.Log(EventLogLevel.Debug, String.Format("Send exception log: {0}", nResultSetForRequest));
            byte[] nResultSetInBytes = ModelHelper.NResultSetToCompressByte(nResultSetForRequest);
            cmd.Add(nResultSetInBytes);

            GMessage gMsg = await controlMgr.SendRequestReplyInternal(cmd);
            NRecord recMsg = ModelHelper.GetNRecordResult(gMsg);

            if (recMsg.ContainsTag("nResult"))
            {
                Int32? n = recMsg.GetIntValueByTag("nResult");
                // If the tag exists but holds null, .Value throws InvalidOperationException rather
                // than returning -1.
                return n.Value;
            }
            return -1;

        }

        /// <summary>
        /// Bundles several prepared commands into one MultiCommandBuilder, keyed by the
        /// dictionary's keys in the order the dictionary enumerates them. All of them go out in a
        /// single SendRequestReply round trip. The reply record is converted back into a dictionary
        /// for the caller to look up by key.
        /// </summary>
        public static async Task<Dictionary<object, object>> SendDictionaryRequest(ControlManager controlMgr, Dictionary<string, CommandBuilder> dict)
        {
            MultiCommandBuilder cmd = new MultiCommandBuilder();
            foreach (var cmdMap in dict)
            {
                cmd.Add(cmdMap.Key, cmdMap.Value);
            }

            GMessage gMsg = await controlMgr.SendRequestReply(cmd.GetCommand());

            return ModelHelper.NRecordToLinkedHashMapReply(ModelHelper.GetNRecordResult(gMsg));
        }
    }
}
