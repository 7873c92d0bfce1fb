/*
 * Holds one price quote, built either by splitting a pipe-separated text row into columns by
 * position or from values already taken out of a binary message. Prices stay as strings. The get
 * methods and derived-price properties parse them on each call with the invariant culture and give
 * null when a value does not parse, so derived prices follow later changes made through the public
 * high and low bid setters.
 */
using System;

namespace QuoteClient
{
    public class QuotePriceUpdate : QSDataItem
    {
        #region Fields
        /// <summary>
        /// These are column positions within a text row. FIELD_TIME has no case in SetData, so
        /// column 5 is passed over and the timestamp comes from column 7.
        /// </summary>
        public const int FIELD_QS_DESCRIPTION = 0;
        public const int FIELD_BID = 1;
        public const int FIELD_ASK = 2;
        public const int FIELD_HIGH_BID = 3;
        public const int FIELD_LOW_BID = 4;
        public const int FIELD_TIME = 5;
        public const int FIELD_INDICATOR = 6;
        public const int FIELD_TIMESTAMP = 7;
        public const int FIELD_MARKET_CODE = 8;
        #endregion

        #region Properties
        public string sQSDescription { get; private set; }
        public string Bid { get; private set; }
        public string Ask { get; private set; }
        public string sHighBid { get; set; }
        public string LowBid { get; set; }
        public string sIndicator { get; private set; }
        public long timestamp { get; private set; }
        public int nMarketCode { get; private set; }
        public string rawDataRow { get; private set; }

        public string sBid { get { return Bid; } }
        public string sAsk { get { return Ask; } }
        public string sLowBid { get { return LowBid; } }
        #endregion

        /// <summary>A quote of the text stream: desc|bid|ask|hiBid|loBid|time|indicator|timestamp|marketCode.</summary>
        public QuotePriceUpdate(string rawDataRow)
        {
            SetData(rawDataRow);
        }

        /// <summary>
        /// A quote of the binary stream; its 2-byte increment is the product's market code and
        /// the indicator is 'A' (open) or 'I' (inactive).
        /// </summary>
        public QuotePriceUpdate(string sQSDescription, int nIncrement, string sBid, string sAsk, long time, string sHighBid, string sLowAsk, char cIndicator)
        {
            // rawDataRow stays null for quotes built this way.
            this.sQSDescription = sQSDescription;
            this.nMarketCode = nIncrement;
            this.Bid = sBid;
            this.Ask = sAsk;
            this.timestamp = time;
            this.sHighBid = sHighBid;
            this.LowBid = sLowAsk;
            this.sIndicator = cIndicator.ToString();
        }

        public decimal? GetBidValue()
        {
            return ToDecimal(Bid);
        }

        public decimal? GetAskValue()
        {
            return ToDecimal(Ask);
        }

        /// <summary>
        /// The day's median (high + low) / 2, typical (high + low + bid) / 3 and weighted
        /// (high + low + 2 bid) / 4 prices; null while a part is missing.
        /// </summary>
        public decimal? MedianPrice { get { return (ToDecimal(sHighBid) + ToDecimal(LowBid)) / 2; } }
        /// <summary>
        /// Lifted decimal operators make the result null if any operand is null. With high 1.30,
        /// low 1.20 and bid 1.26, the median is 1.25, typical is 3.76 / 3 ≈ 1.2533 and weighted is
        /// 5.02 / 4 = 1.255.
        /// </summary>
        public decimal? TypicalPrice { get { return (ToDecimal(sHighBid) + ToDecimal(LowBid) + GetBidValue()) / 3; } }
        public decimal? WeightedPrice { get { return (ToDecimal(sHighBid) + ToDecimal(LowBid) + 2 * GetBidValue()) / 4; } }

        private static decimal? ToDecimal(string price)
        {
            decimal value;
            // NumberStyles.Number accepts a sign, surrounding whitespace, '.' as decimal point and
            // ',' as thousands separator. Null, empty or other text gives null rather than an
            // exception.
            return decimal.TryParse(price, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : (decimal?)null;
        }

        #region Methods
        void SetData(string rawDataRow)
        {
            this.rawDataRow = rawDataRow;
            int nTextCol = 0;
            // Each column is matched only by its position through nTextCol. A short row leaves the
            // later properties at their defaults, and columns past the ninth are ignored. A null
            // row throws here.
            string[] columns = rawDataRow.Split('|');

            foreach (string text in columns)
            {
                switch (nTextCol)
                {
                    case FIELD_QS_DESCRIPTION:
                        sQSDescription = text;
                        break;
                    case FIELD_BID:
                        Bid = text;
                        break;
                    case FIELD_ASK:
                        Ask = text;
                        break;
                    case FIELD_HIGH_BID:
                        sHighBid = text;
                        break;
                    case FIELD_LOW_BID:
                        LowBid = text;
                        break;
                    case FIELD_TIMESTAMP:
                        // Unlike the price columns, this and the market code are parsed at once.
                        // An empty or non-numeric value throws FormatException, leaving the
                        // columns after it unset.
                        timestamp = long.Parse(text);
                        break;
                    case FIELD_INDICATOR:
                        sIndicator = text;
                        break;
                    case FIELD_MARKET_CODE:
                        nMarketCode = Convert.ToInt32(text);
                        break;
                }

                nTextCol++;
            }
        }
        #endregion
    }
}
