/*
 * Holds the shared delimiter strings of a text data format and a parser for one engine price row.
 * EnginePriceUpdate splits the row on the '|' of FILED_DELIM and assigns each column, by position,
 * to a property. It converts the code, timestamp and sequence to numbers and keeps the price
 * columns as text.
 */
using System;

namespace QuoteClient
{
    /// <summary>
    /// Abstract with a protected constructor, so it serves only as a base for item classes such as
    /// EnginePriceUpdate.
    /// </summary>
    public abstract class QSDataItem
    {
        public const string DATA_BLOCK_DELIM    = "&";
        public const string RECORD_DELIM        = "^";
        public const string FILED_DELIM         = "|";
        public const string INTER_FIELD_DELIM   = "+";

        protected QSDataItem()
        {
        }
    }

    public class EnginePriceUpdate : QSDataItem
    {
        /// <summary>
        /// Zero-based column positions in the split row, matched by the switch in SetData.
        /// </summary>
        public const int    FIELD_MARKET_CODE = 0;
        public const int    FIELD_BID = 1;
        public const int    FIELD_HIGH_BID = 2;
        public const int    FIELD_LOW_BID = 3;
        public const int    FIELD_TIMESTAMP = 4;
        public const int    FIELD_RAW_BID = 5;
        public const int    FIELD_SEQUENCE = 6;

        /// <summary>
        /// Set only while the constructor parses the row; a column missing from a short row leaves
        /// its property null or zero.
        /// </summary>
        public int      nMarketCode { get; private set; }
        public string   sRawBid     { get; private set; }
        public string   Bid         { get; private set; }
        public string   sHigh       { get; private set; }
        public string   LowBid      { get; private set; }
        public long     timestamp   { get; private set; }
        public int      nSequence   { get; private set; }

        public EnginePriceUpdate(string enginePriceDataRow)
        {
            SetData(enginePriceDataRow);
        }

        private void SetData(string enginePriceDataRow)
        {
            int                     nDataField;
            string[]                columns;

            nDataField = 0;
            // Only the first character of FILED_DELIM is used. Columns past index 6 are ignored,
            // and an empty or non-numeric market code, timestamp or sequence makes Convert.ToInt32
            // or long.Parse throw FormatException.
            columns = enginePriceDataRow.Split(FILED_DELIM[0]);
            foreach (string sItem in columns)
            {
                switch (nDataField)
                {
                    case FIELD_MARKET_CODE:
                        nMarketCode = Convert.ToInt32(sItem);
                        break;

                    case FIELD_BID:
                        Bid = sItem;
                        break;

                    case FIELD_HIGH_BID:
                        sHigh = sItem;
                        break;

                    case FIELD_LOW_BID:
                        LowBid = sItem;
                        break;

                    case FIELD_TIMESTAMP:
                        timestamp = long.Parse(sItem);
                        break;

                    case FIELD_RAW_BID:
                        sRawBid = sItem;
                        break;

                    case FIELD_SEQUENCE:
                        nSequence = Convert.ToInt32(sItem);
                        break;
                }
                nDataField++;
            }
        }
    }
}
