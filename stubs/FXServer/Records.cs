// Stand-in for the real trade server: its books as the NRecords of 009's models (tag = the model's
// property name, "sObjName" = the model the client's ModelHelper builds).
using System;
using System.Collections.Generic;
using System.Linq;
using belriNo;
using teldaRex.Rec;

namespace FXServer
{
    public static class Records
    {
        /// <summary>An NRecord from tag/value pairs; each value is written with the field type of its own
        /// type, and a Type stands for a null of that type (nulls are left out).</summary>
        public static NRecord Rec(params object[] tagsAndValues)
        {
            var r = new NRecord();
            for (int i = 0; i < tagsAndValues.Length; i += 2)
            {
                string tag = (string)tagsAndValues[i];
                switch (tagsAndValues[i + 1])
                {
                    case null: break;
                    case string v: r.Add(tag, v); break;
                    case int v: r.Add(tag, (int?)v); break;
                    case long v: r.Add(tag, (long?)v); break;
                    case decimal v: r.Add(tag, (decimal?)v); break;
                    case bool v: r.Add(tag, (bool?)v); break;
                    case DateTime v: r.Add(tag, (DateTime?)v); break;
                    case byte[] v: r.Add(tag, v); break;
                    case Type t when t == typeof(int): r.Add(tag, (int?)null); break;
                    case Type t when t == typeof(decimal): r.Add(tag, (decimal?)null); break;
                    case Type t when t == typeof(DateTime): r.Add(tag, (DateTime?)null); break;
                    case Type t when t == typeof(string): r.Add(tag, (string)null); break;
                    default: throw new ArgumentException(tag);
                }
            }
            return r;
        }

        public static NResultSet Rows(IEnumerable<NRecord> records)
        {
            var rs = new NResultSet();
            foreach (var r in records)
                rs.Add(r);
            return rs;
        }

        /// <summary>The client as FXClient.GetNRecord(false) writes it.</summary>
        public static NRecord Client(Account a, int branch) => Rec("sObjName", "FXClient", "sClientCode", a.ClientCode,
            "nBranchCode", branch, "dtChgTimestamp", a.ChangedAt, "bLite", false, "sAgentCode", "", "sLoginID", a.LoginID,
            "sFirstName", a.FirstName, "sLastName", a.LastName, "nClientStatusType", 1, "bAutoMargin", false,
            "bFreeMargin", false, "sAgentPassword", "", "nChgDiscount", 0L, "nChgAccount", a.Changes,
            "nChgProductParam", 0L, "nChgOrder", a.Changes, "nChgOrderSettle", a.Changes, "nChgLimitOpen", a.Changes,
            "nChgLimitSettle", a.Changes);

        public static NResultSet Clients(Account a, int branch) => Rows(new[] { Client(a, branch) });

        public static NRecord Login(int status, Account a, ServerSettings s) => status > 2
            ? Rec("sObjName", "FXLogin", "nLoginStatus", status, "nSecurityStatus", 0, "nErrorLoginType", -1)
            : Rec("sObjName", "FXLogin", "nLoginStatus", status, "sSessionID", a.Session, "sLoginID", a.LoginID,
                "bAgent", false, "bDealer", false, "sUserCode", a.ClientCode, "nBranchCode", s.BranchCode,
                "sFirstName", a.FirstName, "sLastName", a.LastName, "sBranchCompanyName", "Stand-in branch",
                "sBranchCurrency", s.BranchCurrency, "nSecurityStatus", 0, "nAgentGroupType", 0,
                "serverGMT", (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMilliseconds,
                "serverTimeZone", TimeZoneInfo.Local.Id, "dtCurrentTrade", DateTime.Today, "n2FAMode", 0,
                "nErrorLoginType", -1, "clientList", ModelHelper.NResultSetToCompressByte(Clients(a, s.BranchCode)));

        public static NRecord BranchSetting(ServerSettings s, PriceFeed feed, long changes)
        {
            decimal Mid(string code)
            {
                var p = s.Products.FirstOrDefault(x => x.QSCode == code);
                var q = p == null ? null : feed.Current(p.MarketCode);
                return q == null ? 0 : (q.Bid + q.Ask) / 2;
            }
            return Rec("sObjName", "FXBranchSetting", "nBranchCode", s.BranchCode, "sBranchName", "Stand-in branch",
                "nBranchCurrencyType", ModelConst.BranchCurrency.GetByBranchCurrencyDesc(s.BranchCurrency).nBranchCurrencyType,
                "nBranchType", 0, "nMarketType", 0, "sCurrentTradeDate", DateTime.Today.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                "nMinSize", 0.01m, "nMaxSize", 100m, "nOCOLimit", 1, "nPriceLimitVariationLimit", 0,
                "nPriceStopVariationLimit", 0, "nSLTPVariationLimit", 0, "nPriceLimitOpenVariationLimit", 0,
                "bFXQuote", true, "bAutoAccept", true, "bRealtimeExchangeRate", true, "bEnableStopLossTakeProfit", true,
                "numUSDRate", 1m, "numJPYRate", Mid("USDJPY"), "numEURRate", Mid("EURUSD"), "numGBPRate", Mid("GBPUSD"),
                "numAUDUSDRate", Mid("AUDUSD"), "dtDate", DateTime.Today, "nChgOverall", changes);
        }

        /// <summary>Limit orders allowed on every product: daily and good till cancelled (bits by
        /// order type), at least 10 points from the market.</summary>
        const int LimitPerm = (1 << FXOrderType.TYPE_LIMIT_DAILY) | (1 << FXOrderType.TYPE_LIMIT_GTC);

        /// <summary>The margin of one lot in the branch currency, at the product's starting price:
        /// MarginPct of the contract value, as the book charges it.</summary>
        static decimal DayMargin(ProductSetting p, ServerSettings s)
        {
            decimal value = p.ContractSize * p.StartMid * TradeBook.MarginPct / 100;
            return Math.Round(p.QSCode.StartsWith(s.BranchCurrency) && !p.QSCode.EndsWith(s.BranchCurrency) ? value / p.StartMid : value, 2);
        }

        public static NRecord ProductParam(Account a, ProductSetting p, ServerSettings s) => Rec("sObjName", "FXClientProductParam",
            "sClientCode", a.ClientCode, "nMarketCode", p.MarketCode, "sDescription", p.Name, "sQSDescription", p.QSCode,
            "sName", p.Name, "sNameEn", p.Name, "nMarketType", 0, "nMasterType", 0, "nPriceSpread", p.SpreadPoints,
            "nBidSide", 1, "nAskSide", 0, "nConversionType", 0,
            "nCurrencyType", ModelConst.ProductCurrency.GetProductCurrencyType(p.QSCode.Substring(p.QSCode.Length - 3)),
            "nMarginPctRoundUp", -ModelConst.BranchCurrency.GetByBranchCurrencyDesc(s.BranchCurrency).nCalcDecimal,
            "nMinChange", 1, "nPipette", 1, "nContractSize", p.ContractSize, "nForexProductCode", p.MarketCode,
            "numMarginPct", TradeBook.MarginPct, "numDayMargin", DayMargin(p, s), "numHedgeMarginPct", 0m, "numBuyInterest", 0m, "numSellInterest", 0m,
            "numDayCommission", 0m, "nCommissionType", 0, "nMarginType", 1, "nSort", p.MarketCode, "sCategory", "FX",
            "nTradability", 1, "nVisibility", 1, "nLimitOpenPerm", LimitPerm, "nLimitStopPerm", LimitPerm, "numMinTrade", 0.01m,
            "nPriceLimitVariationLimit", 10, "nPriceStopVariationLimit", 10, "nSLTPVariationLimit", 10, "nOCOLimit", 10, "nOCOStop", 10,
            "numMinTradeMultiple", 0.01m, "numMaxTrade", 100m, "nDecimalTrade", 2, "numRescaleRatio", 1m, "nType", 1, "nDecimal", p.Decimals);

        /// <summary>The account now, or (day given) its statement row of that day.</summary>
        public static NRecord ClientAccount(Account a, TradeBook book, ServerSettings s, DateTime? day = null)
        {
            var settled = book.Settled.Where(o => o.ClientCode == a.ClientCode).ToList();
            DateTime start = day ?? DateTime.Today, end = start.AddDays(1);
            decimal before = a.OpeningBalance + settled.Where(o => o.Time < start).Sum(o => o.PL);
            decimal dayPL = settled.Where(o => o.Time >= start && o.Time < end).Sum(o => o.PL);
            return Rec("sObjName", "FXClientAccount", "sClientCode", a.ClientCode, "dtDate", start,
                "numBalance", day == null ? a.Balance : before + dayPL, "numPreBalance", before, "numPL", dayPL,
                "numFloatingPL", book.Equity(a) - a.Balance, "numNM", book.UsedMargin(a), "numEM", book.Equity(a),
                "numCommission", 0m, "numInterest", 0m, "numMarginDeposit", 0m, "numMarginWithdrawal", 0m, "numCredit", 0m,
                "nCalcDecimal", 2, "sCurrDesc", s.BranchCurrency, "sFirstName", a.FirstName, "sLastName", a.LastName,
                "sBranchName", "Stand-in branch");
        }

        /// <summary>The account's statement row of a period: the balance before it, the P/L booked
        /// in it, and the margin and floating P/L now; no deposits, fees or interest are booked.</summary>
        public static NRecord PeriodBalance(Account a, TradeBook book, ServerSettings s, DateTime from, DateTime to)
        {
            var settled = book.Settled.Where(o => o.ClientCode == a.ClientCode).ToList();
            return Rec("sObjName", "FXClientAccount", "sClientCode", a.ClientCode, "sFirstName", a.FirstName, "sLastName", a.LastName,
                "numPreviousBalance", a.OpeningBalance + settled.Where(o => o.Time < from).Sum(o => o.PL),
                "numPL", settled.Where(o => o.Time >= from && o.Time < to).Sum(o => o.PL),
                "numNecessaryMargin", book.UsedMargin(a), "numFloatingPL", book.Equity(a) - a.Balance,
                "numDeposit", 0m, "nuMWithdrawal", 0m, "numAdjustment", 0m, "numCommission", 0m, "numClientCommission", 0m,
                "numAgentCommission", 0m, "numInterest", 0m, "numCustodianFee", 0m, "numBOE", 0m, "numOptLongFloatingPL", 0m,
                "numOptShortBinaryPayout", 0m, "numOptShortBinaryFloatingPL", 0m, "numOptPremium", 0m, "numCredit", 0m,
                "numSettlementLimit", 0m);
        }

        public static NRecord OrderOpen(Order o, TradeBook book, ServerSettings s)
        {
            var p = s.Product(o.MarketCode);
            return Rec("sObjName", "FXOrderOpen", "nID", o.ID, "nOrder", (int)o.ID, "nTicket", (int)o.ID, "nType", 1,
                "dtCreate", o.Time, "dtCreateTrade", o.Time.Date, "dtOutstanding", o.Time, "dtOutstandingTrade", o.Time.Date,
                "sClientCode", o.ClientCode, "nMarketCode", o.MarketCode, "nSide", o.Side, "numSize", o.Size,
                "numPrice", o.Price, "numOrgSize", o.Size, "numOutstandingSize", o.Outstanding, "nOrderType", 1,
                "nOrderStatusType", o.Outstanding == o.Size ? 1 : 2, "nUnitContractSize", p.ContractSize,
                "numFloatingPL", o.Outstanding > 0 ? book.FloatingPL(o) : 0m, "numInterest", 0m, "numCommission", 0m,
                "numDayMarginMBP", book.Margin(o), "sProductName", p.QSCode, "nDecimal", p.Decimals, "sAgentCode", "");
        }

        public static NRecord OrderSettle(Order o, ServerSettings s)
        {
            var p = s.Product(o.MarketCode);
            return Rec("sObjName", "FXOrderSettle", "nID", o.OpenID, "nSettleID", (int)o.ID, "nOrder", (int)o.ID,
                "nTicket", (int)o.ID, "nType", 1, "sClientCode", o.ClientCode, "nMarketCode", o.MarketCode,
                "nSide", o.Side, "nSettleSide", o.Side, "nOpenSide", 1 - o.Side, "nOpenOrder", (int)o.OpenID,
                "numSize", o.Size, "numPrice", o.Price, "numOpenPrice", o.OpenPrice, "numPL", o.PL, "numCommission", 0m, "numInterest", 0m,
                "nOrderSettleType", 1, "nOrderSettleStatusType", 2, "nOrderStatusType", 2,
                "dtExecute", o.Time, "dtExecuteTrade", o.Time.Date, "dtCreate", o.Time, "dtCreateTrade", o.Time.Date,
                "nUnitContractSize", p.ContractSize, "sProductName", p.QSCode, "nDecimal", p.Decimals, "sAgentCode", "");
        }

        public static NRecord LimitOpen(Order o, ServerSettings s)
        {
            var p = s.Product(o.MarketCode);
            return Rec("sObjName", "FXLimitOpen", "nLimitOpenID", o.ID, "nID", o.ID, "nOrder", (int)o.ID,
                "nTicket", (int)o.ID, "nType", 1, "sClientCode", o.ClientCode, "nMarketCode", o.MarketCode,
                "nSide", o.Side, "numSize", o.Size, "nOrderSize", o.Size, "nOrderType", o.LimitType,
                "numLimitPrice", o.Limit, "numStopPrice", o.Stop, "numStopLoss", o.StopLoss, "numTakeProfit", o.TakeProfit,
                "nOrderStatusType", o.Reached != null ? 1 : o.Cancelled ? 4 : 9, "dtLimitReached", o.Reached,
                "dtCreate", o.Time, "dtCreateTrade", o.Time.Date, "sProductName", p.QSCode, "nDecimal", p.Decimals, "sAgentCode", "");
        }

        public static NRecord LimitSettle(Order o, ServerSettings s)
        {
            var p = s.Product(o.MarketCode);
            return Rec("sObjName", "FXLimitSettle", "nLimitStopID", (int)o.ID, "nID", o.OpenID, "nOrder", (int)o.OpenID,
                "nTicket", (int)o.OpenID, "nType", 1, "sClientCode", o.ClientCode, "nMarketCode", o.MarketCode,
                "nSide", o.Side, "nSettleSide", o.Side, "nOpenSide", 1 - o.Side, "numSize", o.Size, "nOrderSize", o.Size,
                "nOrderType", 1, "numLimitPrice", o.Limit, "numStopPrice", o.Stop,
                "nOrderSettleStatusType", o.Reached != null ? 2 : o.Cancelled ? 3 : 1, "dtLimitReached", o.Reached,
                "dtCreate", o.Time, "dtCreateTrade", o.Time.Date, "sProductName", p.QSCode, "nDecimal", p.Decimals, "sAgentCode", "");
        }

        /// <summary>An order as FXOrderConsolidate reads it: type 1 position, 2 settlement, 3 limit open, 4 limit settle.</summary>
        public static NRecord Consolidated(int type, Order o, decimal outstanding, TradeBook book, ServerSettings s)
        {
            var p = s.Product(o.MarketCode);
            var q = book.Feed.Current(o.MarketCode);
            bool limit = type >= 3;
            return Rec("sObjName", "FXOrderConsolidate", "nType", type, "sClientCode", o.ClientCode, "nBranchCode", s.BranchCode,
                "sAgentCode", "", "nOrder", (int)o.ID, "nTicket", (int)o.ID, "nID", type == 2 || type == 4 ? o.OpenID : o.ID,
                "nSettleID", type == 2 ? (object)(int)o.ID : null, "nLimitOpenID", type == 3 ? (object)o.ID : null,
                "nLimitStopID", type == 4 ? (object)(int)o.ID : null, "dtCreate", o.Time, "dtCreateTrade", o.Time.Date,
                "dtOpenProcessed", type == 2 ? (object)o.OpenTime : null, "dtProcessed", o.Time, "dtProcessedTrade", o.Time.Date, "nOrderType", limit ? o.LimitType : 1,
                "nOrderStatusType", type == 1 ? (outstanding == o.Size ? 1 : 2) : type == 3 ? 9 : type == 4 ? 1 : 2,
                "nMarketCode", o.MarketCode, "nSide", o.Side, "nUnitContractSize", p.ContractSize, "nSize", o.Size,
                "nOrgOrderSize", o.Size, "nOutstandingSize", outstanding, "numPrice", limit ? (object)null : o.Price,
                "numLimitPrice", o.Limit, "numStopPrice", o.Stop, "numTakeProfit", o.TakeProfit, "numStopLoss", o.StopLoss,
                "numMarketPrice", TradeBook.PriceFor(q, type == 1 ? 1 - o.Side : o.Side), "numInterest", 0m, "numCommission", 0m,
                "numFloatingPL", type == 1 ? book.PL(new Order { MarketCode = o.MarketCode, Side = o.Side, Price = o.Price, Outstanding = outstanding }, TradeBook.PriceFor(q, 1 - o.Side)) : 0m,
                "numPL", o.PL, "sProductName", p.QSCode, "nDecimal", p.Decimals,
                "nOpenOrder", type == 2 ? (object)(int)o.OpenID : null, "numOpenPrice", type == 2 ? (object)o.OpenPrice : type == 1 ? (object)o.Price : null,
                "numDayMarginMBP", type == 1 ? book.Margin(o) : 0m);
        }

        /// <summary>A row of the trading log as FXHistoricalOrder reads it ("nOpenClose" 0 a position
        /// opened, 1 a settlement), every tag present.</summary>
        public static NRecord History(Order o, ServerSettings s)
        {
            var p = s.Product(o.MarketCode);
            bool settle = o.OpenID > 0;
            return Rec("nOpenClose", settle ? 1 : 0, "dtCreate", o.Time, "dtCreateTrade", o.Time.Date, "sClientCode", o.ClientCode,
                "sAgentCode", "", "sDescription", p.Name, "nMarketCode", o.MarketCode, "nOpenSide", settle ? 1 - o.Side : o.Side,
                "nSize", o.Size, "nTicket", (int)o.ID, "numOpenPrice", settle ? o.OpenPrice : o.Price,
                "nOpenOrder", (int)(settle ? o.OpenID : o.ID), "nOrder", (int)o.ID, "nID", settle ? o.OpenID : o.ID,
                "nDecimal", p.Decimals, "nAgentGroupType", 0, "numPremium", typeof(decimal), "dtOptionExpiry", typeof(DateTime),
                "numPayoutRate", typeof(decimal), "numStrikeLevel", typeof(decimal), "numSpotPrice", typeof(decimal),
                "sExpiryDesc", typeof(string), "nOptionStatusType", typeof(int), "nOrderType", 1, "nOrderStatusType", settle ? 2 : 1,
                "dtOutstanding", o.Time, "dtOutstandingTrade", o.Time.Date, "nSettleID", (int)o.ID, "dtExecute", o.Time,
                "dtExecuteTrade", o.Time.Date, "numSettlePrice", settle ? (object)o.Price : typeof(decimal),
                "numPL", settle ? (object)o.PL : typeof(decimal), "nSettleOrder", (int)o.ID, "nSourceType", 1, "sRefID", "");
        }

        /// <summary>The one-row reply of an order command.</summary>
        public static NRecord OrderReply(int reply, Order o) => Rec("nReply", reply, "nResult", reply,
            "sMessage", reply == TradeBook.OK ? "" : "Rejected (" + reply + ")", "nTicket", o == null ? (object)null : (int)o.ID,
            "nID", o?.ID, "nOrder", o == null ? (object)null : (int)o.ID, "numOrderPrice", o?.Price,
            "numSettlePrice", o?.Price, "nSettleSize", o?.Size, "bManual", false);
    }
}
