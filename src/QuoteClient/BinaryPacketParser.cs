/*
 * Decodes a binary quote stream into QuotePriceUpdate objects and builds the ASCII stream-stop
 * request. ParseQuoteUpdateList walks a tag-prefixed byte sequence. It uses the private helpers to
 * read big-endian fixed-width numbers and a length-prefixed text field, and keeps the latest value
 * of each field until a terminator tag closes a quote. ConvertToPrice then turns the scaled
 * integers into decimal strings using the last decimal count seen. Every member is static and the
 * constructor is private, so no state survives between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using teldaRex;

namespace QuoteClient
{
    public class BinaryPacketParser
    {
        /// <summary>
        /// Private, so callers reach the class only through its static methods.
        /// </summary>
        private BinaryPacketParser()
        {
        }

        // Convert ASCII Byte fields to string
        private static string ByteArrayToString(byte[] b, int offset, int size)
        {
            // Each byte becomes one char with the same code (0–255), so multi-byte text is not
            // decoded; offset + size must lie within the array.
            StringBuilder sb;
            int idx;

            sb = new StringBuilder(size);
            idx = 0;

            while (idx < size)
            {
                sb.Append((char)b[offset + idx]);
                idx++;
            }

            return sb.ToString();
        }


        // Convert 3 byte integers to int
        private static int ByteArrayToInt(byte[] b, int offset)
        {
            // Reads three bytes big-endian as an unsigned value from 0 to 16777215; for example
            // 0x01 0x02 0x03 gives 65536 + 512 + 3 = 66051.
            return ((b[offset] & 0xff) << 16)
                    + ((b[offset + 1] & 0xff) << 8)
                    + (b[offset + 2] & 0xff);
        }

        // Convert 2 byte short to int (works for small numbers)
        private static short ByteArrayToShort(byte[] b, int offset)
        {
            // Big-endian; the cast to short turns values from 0x8000 up negative, so bytes 0x80
            // 0x00 give -32768.
            return (short)(((b[offset] & 0xff) << 8)
                + (b[offset + 1] & 0xff));
        }

        /// <summary>
        /// Reads eight bytes big-endian into a long; the first byte lands on the sign bit, so a
        /// leading byte of 0x80 or more gives a negative result.
        /// </summary>
        private static long ByteArrayToLong(byte[] b, int offset)
        {
            return (((long)b[offset]) << 56)
                + (((long)(b[offset + 1] & 0xff)) << 48)
                + (((long)(b[offset + 2] & 0xff)) << 40)
                + (((long)(b[offset + 3] & 0xff)) << 32)
                + ((long)(b[offset + 4] & 0xff) << 24)
                + ((b[offset + 5] & 0xff) << 16)
                + ((b[offset + 6] & 0xff) << 8)
                + (b[offset + 7] & 0xff);
        }

        /// <summary>
        /// Renders a scaled integer as text with a point nDecimal digits from the right; zero
        /// decimals returns the plain number.
        /// </summary>
        private static string ConvertToPrice(int nValue, int nDecimal)
        {
            StringBuilder sbPrice;
            if (nDecimal == 0)
            {
                return nValue.ToString();
            }
            else
            {
                sbPrice = new StringBuilder(10);
                sbPrice.Append(nValue);
                // Left-pads with zeros until at least one digit precedes the point: 5 with 2
                // decimals becomes "005", then "0.05", while 12345 becomes "123.45".
                while (sbPrice.Length <= nDecimal)
                {
                    sbPrice.Insert(0, '0');
                }
                sbPrice.Insert(sbPrice.Length - nDecimal, '.');
            }
            return sbPrice.ToString();
        }

        /// <summary>
        /// The stop request of a stream started with REQUEST_QUOTE_STREAM_BINARY_START: the text
        /// command "REQUEST_QUOTE_STREAM_STOP~" in ASCII.
        /// </summary>
        public static QuickByteBuffer SerializeStreamStopMessage()
        {
            byte[] message = Encoding.ASCII.GetBytes("REQUEST_QUOTE_STREAM_STOP~");
            return new QuickByteBuffer(message, message.Length, true);
        }

        /// <summary>
        /// Reads tags from pointer up to the smaller of messageSize and the array length, adding
        /// one update per accepted quote in stream order. A field that would run past that limit
        /// stops parsing, returning the quotes built so far and dropping the partial one.
        /// </summary>
        public static List<QuotePriceUpdate> ParseQuoteUpdateList(byte[] message, int pointer, int messageSize)
        {
            List<QuotePriceUpdate> quoteUpdateList = new List<QuotePriceUpdate>();
            int nIncrement = 0;
            int nNumberOfDecimals = 0;
            // Exchange code and decimal count are not reset after a quote, so they carry over to
            // later quotes in the same message until a new tag 2 or 3 replaces them.
            string sLocalExchangeCode = null;
            int nBid = 0;
            int nAsk = 0;
            long nTime = 0;
            int nHighBid = 0;
            int nLowAsk = 0;
            Boolean bOpen = false;
            Boolean bQuoteReady = false;

            int limit = Math.Min(messageSize, message.Length);

            while (pointer < limit)
            {
                // Keys outside 1–10 match no case and consume only their own byte, so the next
                // byte is read as a key.
                int key = message[pointer];
                pointer++;
                switch (key)
                {
                    case 1:
                        if (pointer + 2 > limit)
                        {
                            return quoteUpdateList;
                        }
                        nIncrement = ByteArrayToShort(message, pointer);
                        pointer += 2;
                        break;

                    case 2:
                        if (pointer >= limit)
                        {
                            return quoteUpdateList;
                        }
                        // Tag 2 is a one-byte length followed by that many ASCII bytes, trimmed of
                        // surrounding whitespace.
                        int bytes = message[pointer++];
                        if (pointer + bytes > limit)
                        {
                            return quoteUpdateList;
                        }
                        sLocalExchangeCode = ByteArrayToString(message, pointer, bytes).Trim();
                        pointer += bytes;
                        break;

                    case 3:
                        if (pointer >= limit)
                        {
                            return quoteUpdateList;
                        }
                        nNumberOfDecimals = message[pointer];
                        pointer++;
                        break;

                    case 4:
                        if (pointer + 3 > limit)
                        {
                            return quoteUpdateList;
                        }
                        nBid = ByteArrayToInt(message, pointer);
                        pointer += 3;
                        break;

                    case 5:
                        if (pointer + 3 > limit)
                        {
                            return quoteUpdateList;
                        }
                        nAsk = ByteArrayToInt(message, pointer);
                        pointer += 3;
                        break;

                    case 6:
                        if (pointer + 8 > limit)
                        {
                            return quoteUpdateList;
                        }
                        nTime = ByteArrayToLong(message, pointer);
                        pointer += 8;
                        break;

                    case 7:
                        if (pointer + 3 > limit)
                        {
                            return quoteUpdateList;
                        }
                        nHighBid = ByteArrayToInt(message, pointer);
                        pointer += 3;
                        break;

                    case 8:
                        if (pointer + 3 > limit)
                        {
                            return quoteUpdateList;
                        }
                        nLowAsk = ByteArrayToInt(message, pointer);
                        pointer += 3;
                        break;

                    // Tags 9 and 10 carry no payload; they close the quote and set its status, 'A'
                    // for 9 and 'I' for 10.
                    case 9:
                        bOpen = true;
                        bQuoteReady = true;
                        break;

                    case 10:
                        bOpen = false;
                        bQuoteReady = true;
                        break;
                }

                if (bQuoteReady)
                {
                    // A quote with a zero ask, or with bid or ask at 16777215 (the largest
                    // three-byte value), is discarded. Either way the per-quote fields are cleared
                    // so none leak into the next quote.
                    if (nAsk <= 0 || nBid == 16777215 || nAsk == 16777215)
                    {
                        nIncrement = 0;
                        nBid = 0;
                        nAsk = 0;
                        nTime = 0;
                        nHighBid = 0;
                        nLowAsk = 0;
                        bQuoteReady = false;
                    }
                    else
                    {
                        // A high bid or low ask of zero is passed as null rather than as a price.
                        QuotePriceUpdate priceUpdate = new QuotePriceUpdate(
                                sLocalExchangeCode,
                                nIncrement,
                                ConvertToPrice(nBid, nNumberOfDecimals),
                                ConvertToPrice(nAsk, nNumberOfDecimals),
                                nTime,
                                nHighBid > 0 ? ConvertToPrice(nHighBid, nNumberOfDecimals) : null,
                                nLowAsk > 0 ? ConvertToPrice(nLowAsk, nNumberOfDecimals) : null,
                                bOpen ? 'A' : 'I');
                        quoteUpdateList.Add(priceUpdate);

                        nIncrement = 0;
                        nBid = 0;
                        nAsk = 0;
                        nTime = 0;
                        nHighBid = 0;
                        nLowAsk = 0;
                        bQuoteReady = false;
                    }
                }
            }

            return quoteUpdateList;
        }
    }
}
