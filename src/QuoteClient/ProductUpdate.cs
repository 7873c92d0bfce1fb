/*
 * Parses a pipe-delimited product row whose first value is the integer market code and second the
 * description.
 */
using System;

namespace QuoteClient
{
    public class ProductUpdate:QSDataItem
    {
        public int nMarketCode { get; private set; }
        public string sQSDescription { get; private set; }
        public const int FIELD_MARKET_CODE = 0;
        public const int FIELD_QS_DESCRIPTION = 1;

        public ProductUpdate(string productDataRow)
        {
            SetData(productDataRow);
        }

        private void SetData(string productDataRow)
        {
            string[] arrData = productDataRow.Split('|');
            nMarketCode = Convert.ToInt32(arrData[0]);
            // Values after the second are ignored; a row without a pipe throws here on index 1.
            sQSDescription = arrData[1];
        }
    }
}
