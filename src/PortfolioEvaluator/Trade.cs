namespace PortfolioEvaluator
{
    using System;

    /// <summary>
    /// One closed (or partly closed) position as the backtest books it: the opening and settling
    /// orders, prices and dates, the side (0 buy, 1 sell), the closed size, the commission, the
    /// profit of the closed size and the account equity right after the close.
    /// </summary>
    public class Trade
    {
        private readonly string sTickerSymbol;
        private readonly int nOpenOrder;
        private readonly int nSettleOrder;
        private readonly int nOpenTicket;
        private readonly int nSettleTicket;
        private readonly string sRemark;
        private readonly string sClientCode;
        private readonly int nBranchCode;
        private readonly DateTime dtOpenDate;
        private readonly DateTime dtSettleDate;
        private readonly decimal numOpenPrice;
        private readonly decimal numSettlePrice;
        /// <summary>
        /// GeneratePortfolio counts 0 as a buy and any other value as a sell.
        /// </summary>
        private readonly int nSide;
        private readonly decimal numSize;
        private readonly decimal numCommission;
        /// <summary>
        /// GeneratePortfolio takes this as the trade's whole result and never reads the commission.
        /// Whether it is net of commission is up to whoever builds the Trade.
        /// </summary>
        private readonly decimal numPL;
        /// <summary>
        /// GeneratePortfolio rebuilds the balance from its own starting figure instead of reading
        /// this.
        /// </summary>
        private readonly decimal numEquity;

        /// <summary>
        /// Values are stored exactly as passed. Nothing is checked, so the strings may be null and
        /// the side may be any int.
        /// </summary>
        public Trade(string sTickerSymbol, int nOpenOrder, int nSettleOrder, int nOpenTicket, int nSettleTicket,
            string sRemark, string sClientCode, int nBranchCode, DateTime dtOpenDate, DateTime dtSettleDate,
            decimal numOpenPrice, decimal numSettlePrice, int nSide, decimal numSize, decimal numCommission,
            decimal numPL, decimal numEquity)
        {
            this.sTickerSymbol = sTickerSymbol;
            this.nOpenOrder = nOpenOrder;
            this.nSettleOrder = nSettleOrder;
            this.nOpenTicket = nOpenTicket;
            this.nSettleTicket = nSettleTicket;
            this.sRemark = sRemark;
            this.sClientCode = sClientCode;
            this.nBranchCode = nBranchCode;
            this.dtOpenDate = dtOpenDate;
            this.dtSettleDate = dtSettleDate;
            this.numOpenPrice = numOpenPrice;
            this.numSettlePrice = numSettlePrice;
            this.nSide = nSide;
            this.numSize = numSize;
            this.numCommission = numCommission;
            this.numPL = numPL;
            this.numEquity = numEquity;
        }

        public string GetTickerSymbol() { return sTickerSymbol; }
        public DateTime GetOpenDate() { return dtOpenDate; }
        public DateTime GetSettleDate() { return dtSettleDate; }
        public decimal GetOpenPrice() { return numOpenPrice; }
        public decimal GetSettlePrice() { return numSettlePrice; }
        public int GetSide() { return nSide; }
        public decimal GetSize() { return numSize; }
        public decimal GetCommission() { return numCommission; }
        public decimal GetPL() { return numPL; }
        public decimal GetEquity() { return numEquity; }
    }
}
