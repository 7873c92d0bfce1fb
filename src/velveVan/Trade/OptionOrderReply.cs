using System;
namespace velveVan.Trade
{
    /// <summary>
    /// All fields are nullable, so a field the reply leaves out stays null rather than becoming 0
    /// or false.
    /// </summary>
    public class OptionOrderReply
    {
        //        12	OrderOption	BinaryOption	Option order created.
        //0	Result	[Integer]	0 - OK, 1 - Error.
        //1	Reply	[Integer]	Reply type code. Always 12.
        //2	Message	[Text]	In case the function resulted in error, here you have the error description.
        //3	Ticket	[Integer]	Number identifying the operation.
        //4	Manual	[Boolean]	True if the order required further quote confirmation. False otherwise.
        //5	Order	[Integer]	Number identifying the option order.
        //6	StrikePrice	[Decimal]	Quote price where the option was struck. Only if the order was immediately granted (Manual = False).
        //7	StrikeLevel	[Integer]	Matching option level index. Only if the order was immediately granted (Manual = False).

        #region// properties

        public int? Result { get; set; }
        public int? Reply { get; set; }
        public string Message { get; set; }
        public int? Ticket { get; set; }
        /// <summary>
        /// When Manual is true, StrikePrice and StrikeLevel are expected to stay null. Read them
        /// only after checking Manual is false.
        /// </summary>
        public bool? Manual { get; set; }
        public int? Order { get; set; }
        public decimal? StrikePrice { get; set; }
        public decimal? StrikeLevel { get; set; }

        #endregion
        #region// constructor

        public OptionOrderReply ()
        {

        }

        #endregion
    }
}
