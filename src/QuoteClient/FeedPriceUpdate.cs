/*
 * Parses one pipe-delimited feed price row into typed fields and lazily derives two display values
 * from them. The constructor passes the row to SetData, which uses the FIELD_ constants to decide
 * which split position fills which property. GetSmallPrice and GetTime compute and cache a price
 * suffix and a formatted time. SetData clears both caches whenever it writes the price or
 * timestamp they depend on.
 */
using System;
using jaldaNia;

namespace QuoteClient
{
    public class FeedPriceUpdate:QSDataItem
    {
        /// <summary>
        /// Zero-based positions of each value within the pipe-split row; SetData switches on these,
        /// so changing one changes which column fills which property.
        /// </summary>
        public const int FIELD_VENDOR_ID = 0;
        public const int FIELD_MARKET_CODE = 1;
        public const int FIELD_PRICE = 2;
        public const int FIELD_TIMESTAMP = 3;
        public const int FIELD_PRICE_TYPE = 4;
        public const int FIELD_UNALIGNED_MID = 5;
        public const int FIELD_UNALIGNED_EMA_MID = 6;
        public const int FIELD_UNALIGNED_BID = 7;
        public const int FIELD_UNALIGNED_ASK = 8;
        public const int FIELD_UNALIGNED_LAST = 9;
        public const int FIELD_MID_ALIGN = 10;

        public int nVendorID { get; private set; }
        public int nMarketCode { get; private set; }
        public string sPrice { get; private set; }
        public string sSmallPrice { get; private set; }
        public string priceType { get; private set; }
        public long timestamp { get; private set; }
        private string time { get; set; }
        public string unalignedMid { get; private set; }
        public string unalignedEmaMid { get; private set; }
        public string unalignedBid { get; private set; }
        public string unalignedAsk { get; private set; }
        public string unalignedLast { get; private set; }

        public string midAlign {get;private set;}

        public FeedPriceUpdate(string feedPriceDataRow)
        {
            SetData(feedPriceDataRow);
        }

        private void SetData(string feedPriceDataRow)
        {
            // Positions past FIELD_MID_ALIGN match no case and are ignored; a short row leaves the
            // later properties at null or 0, and an empty vendor, market or timestamp field makes
            // its numeric conversion throw.
            string[] arrPriceData = feedPriceDataRow.Split('|');

            for (int i = 0; i < arrPriceData.Length; i++)
            { 
                string fieldValue = arrPriceData[i] as string;
                switch (i)
                {
                    case FIELD_VENDOR_ID:
                        nVendorID = Convert.ToInt32(fieldValue);
                        break;
                    case FIELD_MARKET_CODE:
                        nMarketCode = Convert.ToInt32(fieldValue);
                        break;
                    case FIELD_PRICE:
                        this.sPrice = fieldValue.Substring(0, fieldValue.Length);//no cut more of 2 digits after decimal point
                        // Clearing the cached suffix makes GetSmallPrice recompute it from the new
                        // price.
                        this.sSmallPrice = null;
                        break;
                    case FIELD_TIMESTAMP:
                        this.timestamp = long.Parse(fieldValue);
                        this.time = null;
                        break;
                    case FIELD_PRICE_TYPE:
                        priceType = fieldValue;
                        break;
                    case FIELD_UNALIGNED_MID:
                        unalignedMid = fieldValue;
                        break;
                    case FIELD_UNALIGNED_EMA_MID:
                        unalignedEmaMid = fieldValue;
                        break;
                    case FIELD_UNALIGNED_BID:
                        unalignedBid = fieldValue;
                        break;
                    case FIELD_UNALIGNED_ASK:
                        unalignedAsk = fieldValue;
                        break;
                    case FIELD_UNALIGNED_LAST:
                        unalignedLast = fieldValue;
                        break;
                    case FIELD_MID_ALIGN:
                        midAlign = fieldValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Picks trailing characters by where the last '.' sits: "1234" gives "34", "12.5" gives
        /// "2.5", "1.25" gives "25", "1.255" gives "55", "1.2345" gives "45", and "123.0000" gives
        /// "23" through the four-zero branch. A dot further left matches no branch, so null is
        /// returned and nothing is cached.
        /// </summary>
        public virtual string GetSmallPrice()
        {
            if (sSmallPrice == null)
                if (sPrice.LastIndexOf(".") == -1)
                    sSmallPrice = sPrice.Substring(sPrice.Length - 2);
                else if (sPrice.LastIndexOf(".") == sPrice.Length - 2)
                    sSmallPrice = sPrice.Substring(sPrice.Length - 3);
                else if (sPrice.LastIndexOf(".") == sPrice.Length - 3)
                    sSmallPrice = sPrice.Substring(sPrice.Length - 2);
                else if (sPrice.LastIndexOf(".") == sPrice.Length - 4)
                    sSmallPrice = sPrice.Substring(sPrice.Length - 2);
                else if (sPrice.LastIndexOf(".") == sPrice.Length - 5)
                    if (sPrice.EndsWith("0000") && sPrice.Length > 6)
                        sSmallPrice = sPrice.Substring(sPrice.Length - 7, 2);
                    else
                        sSmallPrice = sPrice.Substring(sPrice.Length - 2);
            return sSmallPrice;
        }

        /// <summary>
        /// The first result is cached and returned on every later call, even with a different
        /// formatter, until SetData writes a new timestamp.
        /// </summary>
        public virtual string GetTime(string formatter)
        {
            if (time != null)
                return time;
            this.time = DateTimeHelper.DateTimeFromMillisecond(timestamp).ToString(formatter);
            return this.time;
        }
    }
}
