// Stand-in for the real trade server (AS): reads the client's commands (009 CommandBuilder's TRecord
// in a 008 GMessage: tag 100 the name, tags 0.. the parameters) and answers each from its TradeBook
// with the reply header the client reads (1 int, 2 NResultSet, 5 string, 6 NRecord).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using belriNo;
using jaldaNia;
using teldaRex;
using teldaRex.Rec;
using static FXServer.Records;

namespace FXServer
{
    public class TradeService : TcpService
    {
        readonly TradeBook book;
        PriceFeed Feed => book.Feed;

        public TradeService(ServerSettings settings, TradeBook book) : base(settings) { this.book = book; }

        /// <summary>One client connection: the account that logged in or re-authenticated on it.</summary>
        class Connection : GParserListener
        {
            public TradeService Service;
            public NetworkStream Stream;
            /// <summary>The session that logged in or re-authenticated on this connection.</summary>
            public string Session;
            public bool Broken;

            public bool OnMessage(GMessage msg)
            {
                GMessage reply = msg.Header == ModelConst.BinaryCmd.SINGLE_COMMAND_HEADER ? Service.Handle(this, msg) : Service.HandleMulti(this, msg);
                byte[] b = reply.ToByteArray(false);
                Stream.Write(b, 0, b.Length);
                return true;
            }

            public void OnParseError(MessageException ex) { Broken = true; }
        }

        protected override void Serve(TcpClient client)
        {
            var conn = new Connection { Service = this, Stream = client.GetStream() };
            var parser = new GParser(16384, 16384, 16384, conn, false);
            while (!conn.Broken && parser.TransferToBufferSync(conn.Stream) > 0) { }
        }

        // ---- replies ----

        static GMessage Reply(byte header)
        {
            return new GMessage(true, false, true, true, 1024, 1024, 1024) { Header = header };
        }

        static GMessage Packed(GMessage m) { m.Pack(); return m; }

        static GMessage Int(int value)
        {
            var m = Reply(1);
            Rec("", value).GetFieldByIndex(0).WriteTo(m, new NEncoding(), false);
            return Packed(m);
        }

        static GMessage Str(string value)
        {
            var m = Reply(5);
            Rec("", value).GetFieldByIndex(0).WriteTo(m, new NEncoding(), false);
            return Packed(m);
        }

        static GMessage Record(NRecord rec) { var m = Reply(6); rec.WriteTo(m, new NEncoding()); return Packed(m); }

        static GMessage Table(IEnumerable<NRecord> rows) { var m = Reply(2); Rows(rows).WriteTo(m, new NEncoding()); return Packed(m); }

        static GMessage Table(NResultSet rows) { var m = Reply(2); rows.WriteTo(m, new NEncoding()); return Packed(m); }

        static readonly GMessage NotAuthenticated = Str(ModelConst.REPLY_NOT_AUTH);

        // ---- commands ----

        /// <summary>A multi-command (header 1): an NRecord of compressed commands, answered by
        /// an NRecord of the compressed replies under the same tags.</summary>
        GMessage HandleMulti(Connection conn, GMessage msg)
        {
            var replies = new Dictionary<object, object>();
            foreach (var kv in ModelHelper.NRecordToLinkedHashMapReply(NRecord.ReadFrom(msg, new NEncoding())))
                replies[kv.Key] = Handle(conn, (GMessage)kv.Value);
            return Record(ModelHelper.LinkedHashMapReplyToNRecord(replies));
        }

        GMessage Handle(Connection conn, GMessage msg)
        {
            TRecord cmd = TRecord.ReadFrom(msg);
            string name = cmd.GetStringValueByTag(100);
            var p = new List<object>();
            for (int i = 0; cmd.ContainsTag(i); i++)
                p.Add(cmd.GetValueByTag(i));
            try
            {
                return Handle(conn, name, p);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("AS: " + name + " failed: " + e.Message);
                return Str(ModelConst.REPLY_ERROR);
            }
        }

        GMessage Handle(Connection conn, string name, List<object> p)
        {
            int branch = Settings.BranchCode;
            switch (name)
            {
                case "LOGIN_USER_BY_FRONT_END_EX2":   // loginID, password, override, front end, source type, API version
                {
                    int status = book.Login((string)p[0], (string)p[1], (bool)p[2], out Account a);
                    if (status <= 2)
                        conn.Session = a.Session;
                    return Record(Login(status, a, Settings));
                }
                case "GET_SECURITY_SETTING":   // branch, "Agent"/"Client"
                    return Table(new[] { Rec("nBranchCode", branch, "sType", (string)p[1], "nLoginFailLock", 0,
                        "nPasswordAgeDay", 0, "nPasswordRemindDay", 0, "nPasswordMinLength", 4, "nPasswordKeep", 0,
                        "nPasswordDisabled", 0, "nAgentPwdCheck", 1) });
                case "GET_LATEST_CLOSING_LIST":   // branch, last update: today's and yesterday's close by market code
                case "GET_OPEN_PRICE":
                    return Record(ModelHelper.PriceHashMapToNRecord(PriceMap(name == "GET_OPEN_PRICE")));
                case "GET_LATEST_CLOSE_EXCHANGE_LIST":
                    return Record(new NRecord());
                case "SEND_EXCEPTION_LOG":
                    return Record(Rec("nResult", 1));
            }

            // The other commands name the session first.
            Account acc = book.BySession(p.Count > 0 ? p[0] as string : null);
            if (name == "AUTH_USER_EX")   // session, agent, login ID
            {
                var taken = book.ByOverriddenSession((string)p[0]);
                if (taken != null)
                    return Table(new[] { Rec("sReturn", ModelConst.REPLY_AUTH_INVALID_SESSION, "nLoginOverrideStatus", 3) });
                if (acc == null)
                    return NotAuthenticated;
                conn.Session = acc.Session;
                return Table(Clients(acc, branch));
            }
            if (name == "GET_CLIENT_UPDATE_MAP_LT" && acc == null && book.ByOverriddenSession((string)p[0]) != null)
                return Record(Rec("serverTime", DateTime.Now, "isSessionValid", "0", "nLoginOverrideStatus", 3));
            acc = acc ?? book.BySession(conn.Session);
            if (acc == null)
                return NotAuthenticated;

            switch (name)
            {
                case "LOGOUT_USER":
                    book.Logout(acc);
                    conn.Session = null;
                    return Int(1);
                case "LOGIN_USER_BY_AUTO_SWITCH":   // session, login ID, agent, server, source type: one server, one account
                    return Record(Login(acc.LoginID.Equals((string)p[1], StringComparison.OrdinalIgnoreCase) ? 2 : 10, acc, Settings));
                case "SET_AGENT_CLIENT_PARAM":   // agent, session, parameter, type, value, "NA": the client sets only bEnableSMS
                    if ((string)p[2] == "bEnableSMS")
                        acc.EnableSMS = (string)p[4] == "1";
                    return Int(1);
                case "SET_USER_PASSWORD":   // session, agent, old, new
                    return Int(book.ChangePassword(acc, (string)p[2], (string)p[3]));
                case "GET_USER_CLIENT_CLUSTER_VIEW_GET":
                    return Table(new[] { Rec("sAccountType", "FX", "bCurrent", true, "nBranchCode", branch,
                        "sServerName", Settings.ClientProperties.TryGetValue("channelNames_1", out string server) ? server : "Demo",
                        "sClientLoginID", acc.LoginID, "sAgentLoginID", "", "sClientCode", acc.ClientCode, "sAgentCode", "",
                        "sLastAccountType", "FX") });
                case "GET_LATEST_SETTING_LIST":   // branch setting, product params, accounts, agent
                    lock (book)
                        return Record(Rec("branchSetting", ModelHelper.NRecordToCompressByte(BranchSetting(Settings, Feed, 0)),
                            "productParamList", ModelHelper.NResultSetToCompressByte(Rows(Settings.Products.Select(x => ProductParam(acc, x, Settings)))),
                            "clientAccountList", ModelHelper.NResultSetToCompressByte(Rows(new[] { ClientAccount(acc, book, Settings) })),
                            "agent", ModelHelper.NRecordToCompressByte(null)));
                case "GET_PRODUCT_SETTING_LIST":   // matrix P/L, closing prices, open prices, rebase, close exchange rates
                    return Record(Rec("matrixPL", ModelHelper.MatrixPLMapToCompressByte(new Dictionary<MatrixPLKey, MatrixPL>()),
                        "price", ModelHelper.PriceHashMapToCompressByte(PriceMap(false)),
                        "openPrice", ModelHelper.PriceHashMapToCompressByte(PriceMap(true)),
                        "rebase", ModelHelper.MatrixRebaseMapToCompressByte(new Dictionary<MatrixRebaseKey, MatrixRebase>()),
                        "closeExRate", ModelHelper.NRecordToCompressByte(new NRecord())));
                case "GET_LATEST_DATA_LIST_EX":   // outstanding, limit open, limit settle, today's orders, today's settlements
                    lock (book)
                        return Record(Rec("outstandingOrderList", Packed(Opens(acc)), "limitOpenList", Packed(LimitOpens(acc)),
                            "limitSettleList", Packed(LimitSettles(acc)), "dailyOrderList", Packed(Dailies(acc)),
                            "dailyOrderSettleList", Packed(Settles(acc))));
                case "GET_DAILY_OPEN_ORDER_LIST_EX":
                    lock (book) return Table(Dailies(acc));
                case "GET_DAILY_SETTLE_ORDER_LIST_EX":
                    lock (book) return Table(Settles(acc));
                case "GET_CLIENT_UPDATE_MAP_LT":   // session, agent, the client's compressed client list, branch change counter
                    return Record(Poll(acc, ModelHelper.CompressByteToNResultSet((byte[])p[2])));
                case "OPEN_MARKET_ORDER":   // session, agent, client, branch, market, true, side, size, ...
                {
                    int r = book.OpenMarket(acc, Convert.ToInt32(p[4]), Convert.ToInt32(p[6]), Convert.ToDecimal(p[7]), out Order o);
                    return Table(new[] { OrderReply(r, o) });
                }
                case "SETTLE_MARKET_ORDER":   // session, agent, ID, client, branch, market, true, side, size, ...
                {
                    int r = book.Settle(acc, Convert.ToInt64(p[2]), Convert.ToDecimal(p[8]), out Order o);
                    return Table(new[] { OrderReply(r, o) });
                }
                case "SET_LIMIT_OPEN_ORDER_SLTP":   // session, agent, ID|null, client, branch, market, side, size, type, limit, stop, SL, TP, ...
                {
                    int r = book.SetLimitOpen(acc, p[2] == null ? 0 : Convert.ToInt64(p[2]), Convert.ToInt32(p[5]),
                        Convert.ToInt32(p[6]), Convert.ToDecimal(p[7]), (decimal?)p[9], (decimal?)p[10], (decimal?)p[11],
                        (decimal?)p[12], Convert.ToInt32(p[8]), out Order o);
                    return Table(new[] { OrderReply(r, o) });
                }
                case "CANCEL_LIMIT_OPEN_ORDER":   // session, agent, ID, client, branch
                    return Int(book.Cancel(acc, book.LimitOpen, Convert.ToInt64(p[2])));
                case "SET_LIMIT_SETTLE_ORDER":   // session, agent, position ID, limit stop ID|null, client, branch, market, side, size, type, limit, stop, ...
                {
                    int r = book.SetLimitSettle(acc, Convert.ToInt64(p[2]), p[3] == null ? 0 : Convert.ToInt64(p[3]),
                        (decimal?)p[10], (decimal?)p[11], out Order o);
                    return Table(new[] { OrderReply(r, o) });
                }
                case "CANCEL_LIMIT_SETTLE_ORDER":   // session, agent, position ID, limit stop ID, client, branch
                    return Int(book.Cancel(acc, book.LimitSettle, Convert.ToInt64(p[3])));
                case "GET_CONSOLIDATE_ORDER":   // session: positions, pending limit opens and limit settles
                    lock (book)
                        return Table(book.Open.Where(o => o.ClientCode == acc.ClientCode).Select(o => Consolidated(1, o, o.Outstanding, book, Settings))
                            .Concat(book.LimitOpen.Where(o => o.ClientCode == acc.ClientCode).Select(o => Consolidated(3, o, o.Size, book, Settings)))
                            .Concat(book.LimitSettle.Where(o => o.ClientCode == acc.ClientCode).Select(o => Consolidated(4, o, o.Size, book, Settings))).ToList());
                case "GET_CONSOLIDATE_HISTORICAL_ORDER":   // session, from, to: the settlements between
                    lock (book)
                        return Table(book.Settled.Where(o => o.ClientCode == acc.ClientCode && o.Time >= (DateTime)p[1] && o.Time <= (DateTime)p[2])
                            .Select(o => Consolidated(2, o, 0, book, Settings)).ToList());
                case "GET_ACCOUNT_BALANCE":   // client, branch, "dd/MM/yyyy ...", null, 1: the balance at the end of that day
                case "GET_ACCOUNT_OUTSTANDING_ORDER":   // client, branch, date, 2, session: the positions open at its end
                case "GET_ACCOUNT_CONSOLIDATE_OUTSTANDING_ORDER":
                case "GET_ACCOUNT_STATEMENT_SETTLE_ORDER":   // client, branch, date, 2, session: that day's settlements
                case "GET_ACCOUNT_STATEMENT_CONSOLIDATE_SETTLE_ORDER":
                {
                    var client = book.ByClientCode((string)p[0]);
                    if (client != acc)
                        return NotAuthenticated;
                    DateTime day = Day((string)p[2], "dd/MM/yyyy");
                    return Table(Statement(name, acc, day, day.AddDays(1)));
                }
                case "GET_ACCOUNT_BALANCE_MONTHLY":   // from, to ("dd/MM/yyyy ..."), client, branch: the period's balance row
                case "GET_ACCOUNT_OUTSTANDING_ORDER_MONTHLY":   // from, to, client, branch[, 2]: the positions open at its end
                case "GET_ACCOUNT_CONSOLIDATE_OUTSTANDING_ORDER_MONTHLY":
                case "GET_ACCOUNT_STATEMENT_SETTLE_ORDER_MONTHLY":   // from, to, client, branch[, 2]: the period's settlements
                case "GET_ACCOUNT_STATEMENT_CONSOLIDATE_SETTLE_ORDER_MONTHLY":
                {
                    if (book.ByClientCode((string)p[2]) != acc)
                        return NotAuthenticated;
                    DateTime from = Day((string)p[0], "dd/MM/yyyy"), to = Day((string)p[1], "dd/MM/yyyy").AddDays(1);
                    if (name == "GET_ACCOUNT_BALANCE_MONTHLY")
                        lock (book) return Table(new[] { PeriodBalance(acc, book, Settings, from, to) });
                    return Table(Statement(name, acc, from, to));
                }
                case "GET_HISTORICAL_TRADING_LOG":   // session, agent, from, to ("MM/dd/yyyy ..."): positions opened and settlements
                case "GET_LIMIT_OPEN_HISTORY":   // session, agent, from, to: limit opens done, cancelled or pending
                case "GET_LIMIT_SETTLE_HISTORY":
                {
                    DateTime from = Day((string)p[2]), to = Day((string)p[3]).AddDays(1);
                    lock (book)
                    {
                        bool In(Order o) => o.ClientCode == acc.ClientCode && o.Time >= from && o.Time < to;
                        if (name == "GET_HISTORICAL_TRADING_LOG")
                            return Table(book.Opened.Concat(book.Settled).Where(In).OrderBy(o => o.Time).Select(o => History(o, Settings)).ToList());
                        bool opens = name == "GET_LIMIT_OPEN_HISTORY";
                        return Table(book.DoneLimits.Concat(opens ? book.LimitOpen : book.LimitSettle).Where(o => In(o) && (o.OpenID == 0) == opens)
                            .Select(o => opens ? LimitOpen(o, Settings) : LimitSettle(o, Settings)).ToList());
                    }
                }
                case "GET_TRADING_LOG_BY_NID_BY_API":   // session, agent, client, branch, position ID: its opening and settlements
                    lock (book)
                        return Table(book.Opened.Concat(book.Settled).Where(o => o.ClientCode == acc.ClientCode && (o.ID == Convert.ToInt64(p[4]) && o.OpenID == 0 || o.OpenID == Convert.ToInt64(p[4])))
                            .OrderBy(o => o.Time).Select(o => History(o, Settings)).ToList());
                case "GET_LIMIT_OPEN_ORDER":
                    lock (book) return Table(LimitOpens(acc));
                case "GET_LIMIT_SETTLE_ORDER":
                    lock (book) return Table(LimitSettles(acc));
            }
            Console.Error.WriteLine("AS: command not served: " + name);
            return Str(ModelConst.REPLY_ERROR);
        }

        static DateTime Day(string text, string format = "MM/dd/yyyy") =>
            DateTime.ParseExact(text.Substring(0, 10), format, System.Globalization.CultureInfo.InvariantCulture);

        // ---- the account's lists ----

        static byte[] Packed(IEnumerable<NRecord> rows) => ModelHelper.NResultSetToCompressByte(Rows(rows));

        IEnumerable<NRecord> Opens(Account a) =>
            book.Open.Where(o => o.ClientCode == a.ClientCode).Select(o => OrderOpen(o, book, Settings)).ToList();

        IEnumerable<NRecord> Dailies(Account a) =>
            book.Opened.Where(o => o.ClientCode == a.ClientCode && o.Time >= DateTime.Today).Select(o => OrderOpen(o, book, Settings)).ToList();

        IEnumerable<NRecord> Settles(Account a) =>
            book.Settled.Where(o => o.ClientCode == a.ClientCode && o.Time >= DateTime.Today).Select(o => OrderSettle(o, Settings)).ToList();

        IEnumerable<NRecord> LimitOpens(Account a) =>
            book.LimitOpen.Where(o => o.ClientCode == a.ClientCode).Select(o => LimitOpen(o, Settings)).ToList();

        IEnumerable<NRecord> LimitSettles(Account a) =>
            book.LimitSettle.Where(o => o.ClientCode == a.ClientCode).Select(o => LimitSettle(o, Settings)).ToList();

        /// <summary>The account's statement of a day: its balance row, the positions open at the
        /// day's end, or the day's settlements.</summary>
        List<NRecord> Statement(string name, Account a, DateTime start, DateTime end)
        {
            lock (book)
            {
                var settled = book.Settled.Where(o => o.ClientCode == a.ClientCode && o.Time < end).ToList();
                if (name == "GET_ACCOUNT_BALANCE")
                    return new List<NRecord> { ClientAccount(a, book, Settings, start) };
                if (name.Contains("SETTLE"))
                    return settled.Where(o => o.Time >= start).Select(o => name.Contains("CONSOLIDATE")
                        ? Consolidated(2, o, 0, book, Settings) : OrderSettle(o, Settings)).ToList();
                var open = new List<NRecord>();
                foreach (var o in book.Opened.Where(o => o.ClientCode == a.ClientCode && o.Time < end))
                {
                    decimal left = o.Size - settled.Where(x => x.OpenID == o.ID).Sum(x => x.Size);
                    if (left > 0)
                        open.Add(name.Contains("CONSOLIDATE") ? Consolidated(1, o, left, book, Settings) : OrderOpen(o, book, Settings));
                }
                return open;
            }
        }

        /// <summary>The 3 s poll: "isClientUpdated" 1 when the client's change counters are behind the
        /// account's; a full request (records not bLite) gets the account's lists as well.</summary>
        NRecord Poll(Account a, NResultSet clients)
        {
            NRecord mine = clients?.Records.FirstOrDefault(r => r.TryGetStringValueByTag("sClientCode") == a.ClientCode);
            bool lite = mine?.TryGetBooleanValueByTag("bLite") ?? true;
            lock (book)
            {
                DateTime? seen = mine?.TryGetTimestampValueByTag("dtChgTimestamp");
                bool changed = seen == null || DateTimeHelper.MillisecondFromDateTime(seen.Value) != DateTimeHelper.MillisecondFromDateTime(a.ChangedAt);
                var reply = Rec("serverTime", DateTime.Now, "isSessionValid", "1", "isClientUpdated", changed ? 1 : 0);
                if (changed && !lite)
                {
                    reply.Add("clientList", ModelHelper.NResultSetToCompressByte(Clients(a, Settings.BranchCode)));
                    reply.Add("clientAccountList", Packed(new[] { ClientAccount(a, book, Settings) }));
                    reply.Add("outstandingOrderList", Packed(Opens(a)));
                    reply.Add("dailyOrderList", Packed(Dailies(a)));
                    reply.Add("dailyOrderSettleList", Packed(Settles(a)));
                    reply.Add("limitOpenList", Packed(LimitOpens(a)));
                    reply.Add("limitSettleList", Packed(LimitSettles(a)));
                }
                return reply;
            }
        }

        /// <summary>Closing prices ("market code" = [today's close so far, yesterday's close]) or
        /// today's open prices ("market code" = open), from the price feed's history.</summary>
        Dictionary<object, object> PriceMap(bool open)
        {
            var map = new Dictionary<object, object>();
            long today = (long)(DateTime.UtcNow.Date - new DateTime(1970, 1, 1)).TotalMilliseconds;
            foreach (var p in Settings.Products)
            {
                var ticks = Feed.History(p.MarketCode, today - 86400000L);
                var before = ticks.LastOrDefault(q => q.Time < today);
                var first = ticks.FirstOrDefault(q => q.Time >= today) ?? Feed.Current(p.MarketCode);
                string Price(Quote q) => q?.Bid.ToString(System.Globalization.CultureInfo.InvariantCulture);
                map[p.MarketCode.ToString()] = open ? (object)Price(first)
                    : new[] { Price(Feed.Current(p.MarketCode)), Price(before) };
            }
            map["dtLastUpdate"] = DateTime.Now;
            return map;
        }
    }
}
