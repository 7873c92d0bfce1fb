using System;
using System.Collections.Generic;
using System.Linq;
using zalleVan.Exception;

namespace zalleVan.Common
{
    /// <summary>
    /// A class that provides all message validation functions.
    /// </summary>
    public class Utilities : MessageConst
    {
        public Utilities()
        {
        }

        /// <summary>
        /// True when running on the Mono runtime.
        /// </summary>
        public static bool IsPlatformMono()
        {
            return Type.GetType("Mono.Runtime") != null;
        }

        /// <summary>
        /// Check if the input string is numeric.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Boolean IsNumeric(String input)
        {
            // cannot allow decimal point
            if (input.IndexOf(".") >= 0)
                return false;

            // int.Parse accepts surrounding whitespace and a leading sign, so " -7" counts as
            // numeric. Empty text or anything beyond Int32 range, such as "2147483648", returns
            // false.
            try
            {
                int.Parse(input);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Check if the input is a valid date string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Boolean IsDate(String input)
        {
            // The DateTime is built only so that its range check runs. "0" passes, while "-1" or
            // anything above DateTime.MaxValue.Ticks (3155378975999999999) fails.
            try
            {
                // Get Ticks from the parameter.
                Int64 lnTicks = Int64.Parse(input);

                // Make DateTime from Ticks.
                DateTime ldtDateTime = new DateTime(lnTicks);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static byte[] CharToByteArray(char c)
        {
            byte[] result = new byte[2];

            result[0] = (byte)(c & 0xFF);
            result[1] = (byte)((c >> 8) & 0xFF);
            return result;
        }

        /// <summary>
        /// Check if the language is defined.
        /// </summary>
        /// <param name="lang"></param>
        public static void ValidateLanguageCode(String lang)
        {
            Boolean match = false;
            // The comparison is exact and case-sensitive. If LANG_CODE is empty, every code is
            // rejected.
            for (int i = 0; i < Language.LANG_CODE.Length; i++)
            {
                if (lang.Equals(Language.LANG_CODE[i]))
                {
                    // language code is valid
                    match = true;
                    break;
                }
            }
            if (!match)
                throw new InvalidMessageFormatException(null, null, "Invalid language code");
        }

        /// <summary>
        /// Check if the compression value is valid.
        /// </summary>
        /// <param name="code"></param>
        public static void ValidateCompressionCode(String code)
        {
            // Only the exact text "0" or "1" passes. "01" and " 1" are rejected, although
            // IsNumeric would accept them.
            if (!code.Equals("1") && !code.Equals("0"))
                throw new InvalidMessageFormatException(null, null, "Invalid compression value");
        }

        /// <summary>
        /// Check if the obligatory tags are present in the command.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="tagsKey"></param>
        public static void ValidateMessageTagValue(Dictionary<String, String> cmd, String[] tagsKey)
        {
            // Only the key is checked, so an empty value still passes. The first missing tag, in
            // tagsKey order, is the one reported.
            for (int i = 0; i < tagsKey.Length; i++)
            {
                if (!cmd.ContainsKey(tagsKey[i]))
                {
                    throw new InvalidMessageFormatException(null, null, "Missing " + tagsKey[i]);
                }
            }
        }

        /// <summary>
        /// Check if the branch code is valid.
        /// </summary>
        /// <param name="branch"></param>
        public static void ValidateBranchCode(String branch)
        {
            if (!IsNumeric(branch))
                throw new InvalidMessageFormatException(null, null, "Invalid branch code");
        }

        /// <summary>
        /// Check if the agent indicator is valid.
        /// </summary>
        /// <param name="isAgent"></param>
        public static void ValidateIsAgent(String isAgent)
        {
            // Any Int32 passes here, so values such as 2 or -1 are accepted.
            if (!IsNumeric(isAgent))
                throw new InvalidMessageFormatException(null, null, "Invalid agent indicator");
        }

        /// <summary>
        /// Check if the logout indicator is valid.
        /// </summary>
        /// <param name="hourBefore"></param>
        public static void ValidateHourBefore(String hourBefore)
        {
            if (!IsNumeric(hourBefore))
                throw new InvalidMessageFormatException(null, null, "Invalid hourBefore indicator");
        }

        /// <summary>
        /// Check if the date is valid.
        /// </summary>
        /// <param name="date"></param>
        public static void ValidateDate(String date)
        {
            if (!IsDate(date))
                throw new InvalidMessageFormatException(null, null, "Invalid date indicator");
        }

        /// <summary>
        /// Check if the chart interval is valid.
        /// </summary>
        /// <param name="interval"></param>
        public static void ValidateChartInterval(String interval)
        {
            if (!IsNumeric(interval))
                throw new InvalidMessageFormatException(null, null, "Invalid chart interval");
        }

        /// <summary>
        /// Check if the chart start point is valid.
        /// </summary>
        /// <param name="point"></param>
        public static void ValidateChartPoint(String point)
        {
            if (!IsNumeric(point))
                throw new InvalidMessageFormatException(null, null, "Invalid chart point");
        }

        /// <summary>
        /// Check if the reply status is valid.
        /// </summary>
        /// <param name="status"></param>
        public static void ValidateReplyStatus(String status)
        {
            // The check is case-sensitive, so "ok" and "Fail" are rejected.
            if (!status.Equals("OK") && !status.Equals("FAIL"))
                throw new InvalidMessageFormatException(null, null, "Invalid reply status value");
        }

        /// <summary>
        /// Check if the charset is valid.
        /// </summary>
        /// <param name="charset"></param>
        public static void ValidateCharset(String charset)
        {
            // The name must equal the WebName exactly, including case.
            if (!charset.Equals(MessageConst.MarketCharset.Get(false, null).WebName))
                throw new InvalidMessageFormatException(null, null, "Charset of the message must be " + MessageConst.MarketCharset.Get(false, null).WebName); 
        }

        /// <summary>
        /// Check if the currency description is valid.
        /// </summary>
        /// <param name="desc"></param>
        public static void ValidateQSDesc(String desc)
        {
            // no requirement in the message spec, return
            return;
        }

        /// <summary>
        /// Check if the quote streaming interval is valid
        /// </summary>
        /// <param name="interval"></param>
        public static void ValidateQSInterval(String interval)
        {
            // The match is against column 0 of each qsInterval row. Column 1 holds the description
            // that GetQSIntervalDesc returns.
            for (int i = 0; i < MessageConst.QuoteData_Interval.qsInterval.Length; i++)
            {
                if (interval.Equals(MessageConst.QuoteData_Interval.qsInterval[i][0]))
                {
                    return;
                }
            }
            throw new InvalidMessageFormatException(null, null, "Invalid currency description");
        }


        /// <summary>
        /// Get the quote streaming interval description from the interval 
        /// </summary>
        /// <param name="interval"></param>
        public static string GetQSIntervalDesc(String interval)
        {
            for (int i = 0; i < MessageConst.QuoteData_Interval.qsInterval.Length; i++)
            {
                if (interval.Equals(MessageConst.QuoteData_Interval.qsInterval[i][0]))
                {
                    return MessageConst.QuoteData_Interval.qsInterval[i][1];
                }
            }
            // Callers must handle null. A value accepted by ValidateQSInterval always finds a row
            // above.
            return null;
        }

        /// <summary>
        /// Check if the quote streaming point is valid
        /// </summary>
        /// <param name="point"></param>
        public static void ValidateQSPoint(String point)
        {
            for (int i = 0; i < MessageConst.QuoteData_Interval.qsPoint.Length; i++)
            {
                // Entries are compared by their ToString() text with no parsing, so the input must
                // equal that text exactly.
                if (point.Equals(MessageConst.QuoteData_Interval.qsPoint[i].ToString()))
                {
                    return;
                }
            }
            throw new InvalidMessageFormatException(null, null, "Invalid point");
        }

        /// <summary>
        /// Check the format of the requestID
        /// </summary>
        /// <param name="requestID"></param>
        public static void ValidateRequestID(String requestID)
        {
            // Request ids above 2147483647 fail, because IsNumeric parses into Int32.
            if (!IsNumeric(requestID))
                throw new InvalidMessageFormatException(null, null, "Invalid requestID");
        }
    }
}
