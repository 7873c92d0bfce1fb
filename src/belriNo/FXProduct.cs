/*
 * Copies one product's fields out of a record into nullable properties, looking up each value by
 * its tag.
 */
using teldaRex.Rec;

namespace belriNo
{
    /*
   * @ Description This Model will as container for Product detail
   * @ Since 2016.08.09
   */
    public class FXProduct
    {
        public int? nMarketCode { get; set; }
        public int? nContractSize { get; set; }
        public string sProductName { get; set; }
        public decimal? numDayMargin { get; set; }
        public decimal? numDayHedgeMargin { get; set; }
        public int? nMarginType { get; set; }

        /// <summary>
        /// The product name comes from the sForexProductDescription tag, not from a tag named after
        /// the property; every other value is stored just as the record's getter returns it.
        /// </summary>
        public FXProduct(NRecord rec)
        {
            nMarketCode = rec.GetIntValueByTag("nMarketCode");
            nContractSize = rec.GetIntValueByTag("nContractSize");
            sProductName = rec.GetStringValueByTag("sForexProductDescription");
            numDayMargin = rec.GetDecimalValueByTag("numDayMargin");
            numDayHedgeMargin = rec.GetDecimalValueByTag("numDayHedgeMargin");
            nMarginType = rec.GetIntValueByTag("nMarginType");
        }
    }
}
