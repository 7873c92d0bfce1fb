/*
 * Carries all the fields of one order or trade record as mutable members and has no behaviour of
 * its own. Nullable members such as nOpenOrder, numPrice, dtExpiration and numCommission can be
 * left unset, while the non-nullable ones fall back to their type defaults.
 */
namespace Backtester
{
    using System;

    public class GalvoFen
    {
        public string sProductName { get; set; }
        public int nOrder { get; set; }
        public int? nOpenOrder { get; set; }
        public int nTicket { get; set; }
        public int? nMagicNumber { get; set; }
        public int nSide { get; set; }
        public int nOrderType { get; set; }
        public decimal numSize { get; set; }
        public decimal? numOpenSize { get; set; }
        /// <summary>
        /// Unlike numOpenSize, this size cannot be null and starts at 0 until it is assigned.
        /// </summary>
        public decimal numOutstandingSize { get; set; }
        public decimal? numPrice { get; set; }
        public decimal? numOpenPrice { get; set; }

        public int nUnitContractSize { get; set; }
        public int nOrderStatusType { get; set; }
        public int nMarketCode { get; set; }
        public int nDecimal { get; set; }

        /// <summary>
        /// These two dates cannot be null and hold DateTime.MinValue until they are set.
        /// </summary>
        public DateTime dtCreate { get; set; }
        public DateTime dtCreateTrade { get; set; }
        public DateTime? dtProcessed { get; set; }
        public DateTime? dtOpenProcessedTrade { get; set; }
        public DateTime? dtOutstanding { get; set; }
        public DateTime? dtExpiration { get; set; }

        /// <summary>
        /// Every flag below starts as false on a new instance, so callers must set each one that
        /// applies.
        /// </summary>
        public bool bIsOutstandingOrder { get; set; }
        public bool bIsClosed { get; set; }
        public bool bIsLimitOrder { get; set; }
        public bool bIsStopOrder { get; set; }
        public bool bIsOCOOrder { get; set; }
        public bool bIsLimitSettle { get; set; }
        public bool bIsSLTPOrder { get; set; }

        public decimal? numLimitPrice { get; set; }
        public decimal? numStopPrice { get; set; }
        public decimal? numTakeProfit { get; set; }
        public decimal? numStopLoss { get; set; }
        public decimal? numCommission { get; set; }

        public string sRemark { get; set; }

        /// <summary>
        /// A public field rather than a property, so serializers or binders that read only
        /// properties will skip it.
        /// </summary>
        public decimal numPL;
    }
}
