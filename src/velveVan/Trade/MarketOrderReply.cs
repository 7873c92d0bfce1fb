using System;
using jaldaNia;
namespace velveVan.Trade
{
    /// <summary>
    /// Every field is nullable, so a field missing from a reply stays null instead of reading as 0
    /// or false. This keeps "not sent" apart from a real zero, such as Result 0 meaning OK.
    /// </summary>
    public class MarketOrderReply
    {
        #region// properties

        // 0	Result	[Integer]	0 - OK, 1 - Error.
        // 1	Reply	[Integer]	Reply type code. Always 0.
        // 2	Message	[Text]	In case the function resulted in error, here you have the error description.
        // 3	Ticket	[Integer]	Number identifying the operation.
        // 4	LimitVariation	[Integer, Optional]	Required pips variation between current market price and requested order rate for get confirmation of a limit order/stop trigger.
        // 5	Manual	[Boolean]	True if the order requires quote confirmation. FALSE if the order was processed synchronously and granted.
        // 6	Order	[Integer]	Number identifying the trade. Only present on confirmed trades (Manual=FALSE).
        // 7	OrderPrice	[Decimal]	Not available on confirmed trades (Manual=FALSE).
        // 8	SettleExecutions	[Text]	List of trade executions involved on the trade settlement, only for the Netting trading mode.
        // 9	SettleSize	[Decimal]	Confirmed trade size after settlement (only for the Netting trading mode).
        // 10	SettlePrice	[Decimal]	Confirmed trade price after settlement (only for the Netting trading mode).
        // 11 ID [Long, Optional] Message ID for tracking purposes.
        public int? Result { get; set; }
        public int? Reply { get; set; }
        public string Message { get; set; }
        public int? Ticket { get; set; }
        public int? LimitVariation { get; set; }
        /// <summary>
        /// Check Manual before reading the order fields. When it is false, Order is set and
        /// OrderPrice is expected to stay null.
        /// </summary>
        public bool? Manual { get; set; }
        public int? Order { get; set; }
        public decimal? OrderPrice { get; set; }
        /// <summary>
        /// These three settlement fields are expected to stay null outside netting mode, so callers
        /// must allow for null.
        /// </summary>
        public string SettleExecutions { get; set; }
        public decimal? SettleSize { get; set; }
        public decimal? SettlePrice { get; set; } 
        public long? ID { get; set; }
        #endregion
        #region// constructor

        /// <summary>
        /// The constructor sets nothing, so every property starts null until it is filled in.
        /// </summary>
        public MarketOrderReply ()
        {

        }

        #endregion
    }
}
