// Stand-in for the real trade server's books: the accounts of its account file, sessions, open
// positions, settled orders and limit orders, filled at the price feed's current quote.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FXServer
{
    public class Account
    {
        public string LoginID, Password, ClientCode, FirstName, LastName, Session;
        public decimal Balance, OpeningBalance;
        /// <summary>Counts every change of the account's orders or balance, and when the last one
        /// was (in whole, rising milliseconds): the client polls it as dtChgTimestamp.</summary>
        public long Changes;
        public DateTime ChangedAt;
        /// <summary>Set when another login took the session over (the client reads nLoginOverrideStatus).</summary>
        public string OverriddenSession;
        /// <summary>Whether the client gets SMS notifications (set from the SMS settings window).</summary>
        public bool EnableSMS;
    }

    public class Order
    {
        public long ID;
        public string ClientCode;
        public int MarketCode, Side;   // side 0 buy, 1 sell
        public decimal Size, Price, Outstanding;
        public DateTime Time;
        // A settlement: the position it closed, its price and time, and the P/L in branch currency.
        public long OpenID;
        public decimal OpenPrice, PL;
        public DateTime OpenTime;
        // A limit order: limit and/or stop price, attached stop loss / take profit, the
        // position a settle limit closes (OpenID), and the time it was filled.
        public decimal? Limit, Stop, StopLoss, TakeProfit;
        public int LimitType;
        public DateTime? Reached;
        public bool Cancelled;
    }

    public class TradeBook
    {
        public const int OK = 1, INVALID_SESSION = 10, SIZE_BELOW_MIN = 12, SIZE_EXCEEDS_OUTSTANDING = 15,
            NO_QUOTE = 20, NOT_FOUND = 22, INSUFFICIENT = 80;
        public const decimal MarginPct = 1m;   // per cent of the contract value

        readonly ServerSettings settings;
        readonly PriceFeed feed;
        public PriceFeed Feed => feed;
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        /// <summary>Open positions; every position ever opened; settlements; pending and done limit orders.</summary>
        public readonly List<Order> Open = new List<Order>(), Opened = new List<Order>(), Settled = new List<Order>(),
            LimitOpen = new List<Order>(), LimitSettle = new List<Order>(), DoneLimits = new List<Order>();
        long nextID = 1;
        public DateTime Started = DateTime.Now;

        public TradeBook(ServerSettings settings, PriceFeed feed)
        {
            this.settings = settings;
            this.feed = feed;
            foreach (string line in File.ReadAllLines(settings.PathOf(settings.AccountFile)))
            {
                string[] f = line.Split('|');
                if (line.StartsWith("#") || f.Length < 6)
                    continue;
                decimal balance = decimal.Parse(f[5], System.Globalization.CultureInfo.InvariantCulture);
                accounts[f[0]] = new Account
                {
                    LoginID = f[0], Password = f[1], ClientCode = f[2], FirstName = f[3], LastName = f[4],
                    Balance = balance, OpeningBalance = balance,
                };
                Touch(accounts[f[0]]);
            }
            feed.Ticked += FillLimits;
        }

        public bool IsSession(string session)
        {
            lock (this) return session != null && sessions.ContainsKey(session);
        }

        public Account BySession(string session)
        {
            lock (this) return session != null && sessions.TryGetValue(session, out Account a) ? a : null;
        }

        /// <summary>The session that another login took over, or null.</summary>
        public Account ByOverriddenSession(string session)
        {
            lock (this) return accounts.Values.FirstOrDefault(a => session != null && a.OverriddenSession == session);
        }

        /// <summary>Login status: 2 client logged in, 10 wrong login or password, 13 already logged on.</summary>
        public int Login(string loginID, string password, bool takeOver, out Account account)
        {
            lock (this)
            {
                if (!accounts.TryGetValue(loginID ?? "", out account) || account.Password != password)
                    return 10;
                if (account.Session != null && !takeOver)
                    return 13;
                if (account.Session != null)
                {
                    account.OverriddenSession = account.Session;
                    sessions.Remove(account.Session);
                }
                account.Session = Guid.NewGuid().ToString("N");
                sessions[account.Session] = account;
                return 2;
            }
        }

        public void Logout(Account account)
        {
            lock (this)
            {
                sessions.Remove(account.Session);
                account.Session = null;
            }
        }

        /// <summary>1 changed, 10 wrong password, 12 the new one is the old one.</summary>
        public int ChangePassword(Account account, string oldPassword, string newPassword)
        {
            lock (this)
            {
                if (account.Password != oldPassword || string.IsNullOrEmpty(newPassword))
                    return 10;
                if (newPassword == oldPassword)
                    return 12;
                account.Password = newPassword;
                return 1;
            }
        }

        public Account ByClientCode(string clientCode)
        {
            lock (this) return accounts.Values.FirstOrDefault(a => a.ClientCode == clientCode);
        }

        void Touch(Account a)
        {
            DateTime now = DateTime.Now;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
            a.ChangedAt = now > a.ChangedAt ? now : a.ChangedAt.AddMilliseconds(1);
            a.Changes++;
        }

        // ---- prices and money ----

        /// <summary>The price a side trades at: buy at the ask, sell at the bid.</summary>
        public static decimal PriceFor(Quote q, int side) => side == 0 ? q.Ask : q.Bid;

        /// <summary>An amount in the product's quote currency, in branch currency.</summary>
        decimal ToBranch(ProductSetting p, decimal amount, decimal price)
        {
            string code = p.QSCode;
            return code.StartsWith(settings.BranchCurrency) && !code.EndsWith(settings.BranchCurrency) ? amount / price : amount;
        }

        public decimal PL(Order open, decimal closePrice)
        {
            var p = settings.Product(open.MarketCode);
            decimal diff = (closePrice - open.Price) * (open.Side == 0 ? 1 : -1);
            return Math.Round(ToBranch(p, diff * open.Outstanding * p.ContractSize, closePrice), 2);
        }

        public decimal FloatingPL(Order open)
        {
            var q = feed.Current(open.MarketCode);
            return PL(open, PriceFor(q, 1 - open.Side));
        }

        public decimal Margin(Order open)
        {
            var p = settings.Product(open.MarketCode);
            return Math.Round(ToBranch(p, open.Outstanding * p.ContractSize * open.Price, open.Price) * MarginPct / 100, 2);
        }

        public decimal Equity(Account a)
        {
            lock (this) return a.Balance + Open.Where(o => o.ClientCode == a.ClientCode).Sum(FloatingPL);
        }

        public decimal UsedMargin(Account a)
        {
            lock (this) return Open.Where(o => o.ClientCode == a.ClientCode).Sum(Margin);
        }

        // ---- market orders ----

        /// <summary>Opens a position at the current quote; the reply code of OrderReplyMessage.</summary>
        public int OpenMarket(Account a, int marketCode, int side, decimal size, out Order order)
        {
            order = null;
            var q = feed.Current(marketCode);
            if (q == null)
                return NO_QUOTE;
            if (size <= 0)
                return SIZE_BELOW_MIN;
            lock (this)
            {
                var o = new Order
                {
                    ID = nextID++, ClientCode = a.ClientCode, MarketCode = marketCode, Side = side,
                    Size = size, Outstanding = size, Price = PriceFor(q, side), Time = DateTime.Now,
                };
                if (UsedMargin(a) + Margin(o) > Equity(a))
                    return INSUFFICIENT;
                Open.Add(order = o);
                Opened.Add(o);
                Touch(a);
                return OK;
            }
        }

        /// <summary>Closes (part of) a position at the current quote and books the P/L.</summary>
        public int Settle(Account a, long openID, decimal size, out Order settle)
        {
            settle = null;
            lock (this)
            {
                var open = Open.FirstOrDefault(o => o.ID == openID && o.ClientCode == a.ClientCode);
                if (open == null)
                    return NOT_FOUND;
                if (size <= 0)
                    return SIZE_BELOW_MIN;
                if (size > open.Outstanding)
                    return SIZE_EXCEEDS_OUTSTANDING;
                var q = feed.Current(open.MarketCode);
                settle = SettleAt(a, open, size, PriceFor(q, 1 - open.Side));
                return OK;
            }
        }

        Order SettleAt(Account a, Order open, decimal size, decimal price)
        {
            var part = new Order { Price = open.Price, Side = open.Side, Outstanding = size, MarketCode = open.MarketCode };
            var s = new Order
            {
                ID = nextID++, OpenID = open.ID, ClientCode = a.ClientCode, MarketCode = open.MarketCode,
                Side = 1 - open.Side, Size = size, Price = price, OpenPrice = open.Price, OpenTime = open.Time, Time = DateTime.Now,
                PL = PL(part, price),
            };
            Settled.Add(s);
            a.Balance += s.PL;
            open.Outstanding -= size;
            if (open.Outstanding == 0)
                Open.Remove(open);
            // A position's take profit / stop loss closes what is left of it.
            foreach (var l in LimitSettle.Where(l => l.OpenID == open.ID).ToList())
                if (open.Outstanding == 0)
                    LimitSettle.Remove(l);
                else
                    l.Size = l.Outstanding = open.Outstanding;
            Touch(a);
            return s;
        }

        // ---- limit orders ----

        /// <summary>A new limit/stop open order, or (id > 0) an amendment of a pending one.</summary>
        public int SetLimitOpen(Account a, long id, int marketCode, int side, decimal size, decimal? limit, decimal? stop,
            decimal? stopLoss, decimal? takeProfit, int limitType, out Order order)
        {
            order = null;
            if (size <= 0 || (limit == null && stop == null))
                return SIZE_BELOW_MIN;
            lock (this)
            {
                if (id > 0)
                {
                    order = LimitOpen.FirstOrDefault(l => l.ID == id && l.ClientCode == a.ClientCode);
                    if (order == null)
                        return NOT_FOUND;
                }
                else
                    LimitOpen.Add(order = new Order { ID = nextID++, ClientCode = a.ClientCode, Time = DateTime.Now });
                order.MarketCode = marketCode; order.Side = side; order.Size = order.Outstanding = size;
                order.Limit = limit; order.Stop = stop; order.StopLoss = stopLoss; order.TakeProfit = takeProfit;
                order.LimitType = limitType;
                Touch(a);
                return OK;
            }
        }

        /// <summary>A take-profit (limit) and/or stop-loss (stop) order closing a position.</summary>
        public int SetLimitSettle(Account a, long openID, long id, decimal? limit, decimal? stop, out Order order)
        {
            order = null;
            lock (this)
            {
                var open = Open.FirstOrDefault(o => o.ID == openID && o.ClientCode == a.ClientCode);
                if (open == null || (limit == null && stop == null))
                    return NOT_FOUND;
                order = LimitSettle.FirstOrDefault(l => l.ID == id && l.OpenID == openID);
                if (order == null)
                    LimitSettle.Add(order = new Order { ID = nextID++, OpenID = openID, ClientCode = a.ClientCode, Time = DateTime.Now });
                order.MarketCode = open.MarketCode; order.Side = 1 - open.Side; order.Size = order.Outstanding = open.Outstanding;
                order.Limit = limit; order.Stop = stop;
                Touch(a);
                return OK;
            }
        }

        /// <summary>1 cancelled, 22 not found.</summary>
        public int Cancel(Account a, List<Order> list, long id)
        {
            lock (this)
            {
                var l = list.FirstOrDefault(o => o.ID == id && o.ClientCode == a.ClientCode);
                if (l == null)
                    return NOT_FOUND;
                list.Remove(l);
                l.Cancelled = true;
                DoneLimits.Add(l);
                Touch(a);
                return OK;
            }
        }

        /// <summary>Fills the limit orders the new quotes cross: a buy limit at or under the ask,
        /// a buy stop at or over it; a sell the other way round against the bid.</summary>
        void FillLimits(IList<Quote> quotes)
        {
            lock (this)
            {
                foreach (var q in quotes)
                {
                    foreach (var l in LimitOpen.Where(l => l.MarketCode == q.Product.MarketCode && Crossed(l, q)).ToList())
                    {
                        var a = ByClientCode(l.ClientCode);
                        LimitOpen.Remove(l);
                        l.Reached = DateTime.Now;
                        DoneLimits.Add(l);
                        var open = new Order
                        {
                            ID = nextID++, ClientCode = l.ClientCode, MarketCode = l.MarketCode, Side = l.Side,
                            Size = l.Size, Outstanding = l.Size, Price = PriceFor(q, l.Side), Time = DateTime.Now,
                        };
                        Open.Add(open);
                        Opened.Add(open);
                        if (l.StopLoss != null || l.TakeProfit != null)
                            LimitSettle.Add(new Order
                            {
                                ID = nextID++, OpenID = open.ID, ClientCode = l.ClientCode, MarketCode = l.MarketCode,
                                Side = 1 - l.Side, Size = l.Size, Outstanding = l.Size, Limit = l.TakeProfit, Stop = l.StopLoss,
                                Time = DateTime.Now,
                            });
                        Touch(a);
                    }
                    foreach (var l in LimitSettle.Where(l => l.MarketCode == q.Product.MarketCode && Crossed(l, q)).ToList())
                    {
                        var open = Open.FirstOrDefault(o => o.ID == l.OpenID);
                        LimitSettle.Remove(l);
                        l.Reached = DateTime.Now;
                        DoneLimits.Add(l);
                        if (open != null)
                            SettleAt(ByClientCode(l.ClientCode), open, open.Outstanding, PriceFor(q, l.Side));
                    }
                }
            }
        }

        static bool Crossed(Order l, Quote q)
        {
            decimal price = PriceFor(q, l.Side);
            return l.Side == 0
                ? (l.Limit != null && price <= l.Limit) || (l.Stop != null && price >= l.Stop)
                : (l.Limit != null && price >= l.Limit) || (l.Stop != null && price <= l.Stop);
        }
    }
}
