/*
 * Holds the fields of a reply to an option order as a plain bag of settable values, with no logic
 * of its own.
 */
using System;



namespace velveVan.Trade
{
    /// <summary>
    /// Every value-type property is nullable, so a field that a reply leaves out stays null instead
    /// of reading as zero or a default date.
    /// </summary>
    public class DNTOptionOrderReply
    {
        public int? Reply { get; set; }

        public string Message { get; set; }

        public int? Order { get; set; }

        public string ClientCode { get; set; }

        public int? BranchCode { get; set; }

        public string AgentCode { get; set; }

        public long? NID { get; set; }

        public DateTime? DtProcessed { get; set; }

        public DateTime? DtProcessedTrade { get; set; }

        public int? NMarketCode { get; set; }

        /// <summary>
        /// The amounts, rates and triggers use decimal rather than double, so they keep exact
        /// base-ten values.
        /// </summary>
        public decimal? Commission { get; set; }

        public string ProductName { get; set; }

        public int? NDecimal { get; set; }

        public decimal? InvestmentAmount { get; set; }

        public int? NStructID { get; set; }

        public string SPeriodDuration { get; set; }

        public int? NInvestID { get; set; }

        public int? NInvestSeq { get; set; }

        public DateTime? DtOptionExpiry { get; set; }

        public decimal? PayoutRate { get; set; }

        public decimal? Payout { get; set; }


        public decimal? HiTrigger { get; set; }

        public decimal? LoTrigger { get; set; }

        public int? OptionStatusType { get; set; }
        public int? Renewable { get; set; }

        public int? OptionType { get; set; }
        public int? NReturnRateDecimal { get; set; }
    }
}
