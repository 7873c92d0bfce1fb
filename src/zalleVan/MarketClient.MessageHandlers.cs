/*
 * Turns reply messages into listener callbacks for news lists, news stories and chart data. Each
 * handler reads a TRecord from the GMessage and pulls fields by the tags in RecordTags. When the
 * Reason field is 1, the handler takes a binary field, decompresses it and either parses it as a
 * TResultSet of rows or decodes it as text. Rows become NewsItem lists or the parallel arrays of a
 * ChartDataForMS, which go to the listener; any other Reason goes to a failure callback instead.
 * Unsubscribe acknowledgements are forwarded as read, and error replies are only logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using jaldaNia;
using teldaRex;
using teldaRex.Rec;
using zalleVan.Common;

namespace zalleVan
{
    /// <summary>
    /// A <tt>MarketClient</tt> is a client for providing market data,
    /// see the <tt>MarketConst</tt> under Common folder.
    /// The MarketClient provides the following data:
    ///     - News History and Update
    ///     - News Story
    ///     - Chart Data History and Update
    /// </summary>
    public partial class MarketClient : MarketConst, GParserListener
    {
        /// <summary>
        /// Tags of the fields read from the reply records.
        /// </summary>
        private static class RecordTags
        {
            /// <summary>
            /// Handlers cast each stored object straight to the type they expect. A field held
            /// under one of these tags with a different boxed type makes that cast throw
            /// InvalidCastException, and a missing value-type field fails the same way.
            /// </summary>
            public const int RequestID = 2;
            public const int Reason = 800000;
            public const int ErrorType = 990000;
            public const int ErrorMessage = 990001;

            public const int NewsID = 1000;
            public const int NewsItemID = 1001;
            public const int NewsBin = 1003;
            public const int PublishTime = 1004;
            public const int ExpireTime = 1005;
            public const int Publisher = 1006;
            public const int Category = 1007;
            public const int ID2 = 1008;
            public const int RecentUpdate = 1009;

            public const int StoryID = 1020;
            public const int StoryEncoding = 1021;
            public const int StoryData = 1022;

            public const int ChartTableID = 2001;
            public const int ChartTableName = 2002;
            public const int ChartPeriod = 2003;
            public const int ChartFlags = 2004;
            public const int ChartData = 2005;

            public const int BarTime = 2020;
            public const int BarHigh = 2021;
            public const int BarLow = 2022;
            public const int BarOpen = 2023;
            public const int BarClose = 2024;

            public const int TickTime = 2040;
            public const int TickPrice = 2041;
        }

        /// <summary>
        /// Handles the news.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="full">If set to <c>true</c> full.</param>
        private void HandleNews(GMessage msg, bool full)
        {
			var record = TRecord.ReadFrom(msg);
			int reqID = (int)record.GetValueByTag(RecordTags.RequestID);
			string newsID = (string)record.GetValueByTag(RecordTags.NewsID);
			string category = (string)record.GetValueByTag(RecordTags.Category);
			int reason = (int)record.GetValueByTag(RecordTags.Reason);
			bool recentUpdate = false;
			byte[] binData = null;

			// Reason 1 is the only value treated as success. Any other value is passed unchanged
			// to OnNewsSubscribeFailed, with newsID in the langCode slot, and an Error entry is
			// logged.
			if (reason != 1) {
				NotifyNewsSubscribeFailed(listener, reqID, newsID, reason);
				LogEvent(m_logger, EventLogLevel.Error, "Market Client, Handle News, OnNewsSubscribeFailed.", null);
				return;
			}

			// The blob is decompressed and parsed as a result set with one row per news item. The
			// field must be present, because its Length is read to size the buffer.
			binData = (byte[])record.GetValueByTag(RecordTags.NewsBin);
			var qbuf = new QuickByteBuffer(binData, binData.Length, true);
			var rs = ReadResultSetFrom(DecompressBuffer(qbuf));

			// An empty result set still reaches OnNewsUpdate after an Error-level log entry, but
			// with a null list rather than an empty one.
			if (rs.RecordCount == 0) {
				LogEvent(m_logger, EventLogLevel.Error, "Market Client, Handle News, OnNewsUpdate.", null);
				listener.OnNewsUpdate(reqID, newsID, full, null);
				return;
			}

			var news = new List<NewsItem>(rs.RecordCount);

			for (int i = 0; i < rs.RecordCount; ++i)
			{
				var indRecord = rs.GetRecord(i);
				string id = (string)indRecord.GetValueByTag(RecordTags.NewsItemID);
				DateTime publishTime = (DateTime)indRecord.GetValueByTag(RecordTags.PublishTime);
				DateTime expiryTime = (DateTime)indRecord.GetValueByTag(RecordTags.ExpireTime);
				string author = (string)indRecord.GetValueByTag(RecordTags.Publisher);
				// recentUpdate is reassigned for every row, so each item carries its own row's
				// flag.
				recentUpdate = (bool)indRecord.GetValueByTag(RecordTags.RecentUpdate);

				// Every item takes its category from the outer record and gets 0 in the slot where
				// HandleRequestNews passes the row's ID2 value.
				news.Add(new NewsItem(id, publishTime, expiryTime, newsID, author, category, 0,
						recentUpdate));
			}
			listener.OnNewsUpdate(reqID, newsID, full, news);
        }

        /// <summary>
        /// Handles the news unsubscribe ack.
        /// </summary>
        /// <param name="msg">Message.</param>
        private void HandleNewsUnsubscribeAck(GMessage msg)
        {
			var record = TRecord.ReadFrom(msg);
			int reqID = (int)record.GetValueByTag(RecordTags.RequestID);
			string newsID = (string)record.GetValueByTag(RecordTags.NewsID);
            int reason = (int)record.GetValueByTag(RecordTags.Reason);
            // The reason is forwarded without a check, so success and failure reach the listener
            // through this same callback.
            listener.OnNewsUnsubscribeAck(reqID, newsID, reason);
        }
        /// <summary>
        /// Handles the news story.
        /// </summary>
        /// <param name="msg">Message.</param>
        private void HandleNewsStory(GMessage msg)
        {
			var record = TRecord.ReadFrom(msg);
			int reqID = (int)record.GetValueByTag(RecordTags.RequestID);
			// The story is keyed by StoryID, not NewsID, and that value goes into both the reply
			// item and the failure callback.
			string newsID = (string)record.GetValueByTag(RecordTags.StoryID);
			string encodingName = (string)record.GetValueByTag(RecordTags.StoryEncoding);
			int reason = (int)record.GetValueByTag(RecordTags.Reason);
			byte[] binData = null;
			StringReader textData = null;
			string returnValue = null;
			StringWriter sw = null;

			if (reason != 1)
			{
				// Unlike HandleNews, a failed story request is not logged.
				NotifyStoryRequestFailed(listener, reqID, newsID, reason);
				return;
			}

			binData = (byte[])record.GetValueByTag(RecordTags.StoryData);
			var qbuf = new QuickByteBuffer(binData, binData.Length, true);
			var textBytes = ToByteArrayShared(DecompressBuffer(qbuf));
			// The decompressed bytes are decoded with the encoding named in the reply.
			// Encoding.GetEncoding throws if that name is null or not recognised.
			returnValue = Encoding.GetEncoding(encodingName).GetString(textBytes, 0, textBytes.Length);
			textData = new StringReader(returnValue);

			try
			{
				string data;
				sw = new StringWriter();
				// Skips leading lines that are empty or whitespace only. When the loop ends, data
				// holds the first line with content, or null if there is none.
				while ((data = textData.ReadLine()) != null && data.Trim().Length <= 0)
				{
				}
				// The remaining lines are rewritten one by one, so every line break in the story
				// comes out as Environment.NewLine.
				while (data != null)
				{
					sw.WriteLine(data);
					data = textData.ReadLine();
				}
				// If every line was blank, nothing was written and returnValue becomes the empty
				// string.
				returnValue = sw.ToString();
			}
			finally
			{
                // Both the reader and the writer are disposed even if the rewrite throws.
                if (sw != null)
                    sw.Dispose();
                if (textData != null)
                    textData.Dispose();
            }
			// Trailing whitespace is removed. Example: lines "", "  ", "Hello", "World", "" become
			// "Hello", a newline, then "World".
			returnValue = returnValue.TrimEnd(null);
            listener.OnStoryReply(reqID, new NewsStoryItem(newsID, returnValue, encodingName));
        }
        /// <summary>
        /// Handles the request news.
        /// </summary>
        /// <param name="msg">Message.</param>
        private void HandleRequestNews(GMessage msg)
        {
			var record = TRecord.ReadFrom(msg);
			int reqID = (int)record.GetValueByTag(RecordTags.RequestID);
			string newsID = (string)record.GetValueByTag(RecordTags.NewsID);
			// Although named found, this is the same Reason field. Any value other than 1 is sent
			// to OnNewsRequestFailed.
			int found = (int)record.GetValueByTag(RecordTags.Reason);
			byte[] binData;
			int i;
			
			if (found != 1) {
				NotifyNewsRequestFailed(listener, reqID, newsID, found);
				return;
			}

			binData = (byte[])record.GetValueByTag(RecordTags.NewsBin);
			var qbuf = new QuickByteBuffer(binData, binData.Length, true);
			var rs = ReadResultSetFrom(DecompressBuffer(qbuf));

			// An empty result gives OnNewsRequest a null list, and nothing is logged.
			if (rs.RecordCount == 0) {
				listener.OnNewsRequest(reqID, newsID, null);
				return;
			}

			var news = new List<NewsItem>(rs.RecordCount);
			
			for (i = 0; i < rs.RecordCount; ++i) {
				var data = rs.GetRecord(i);
				string id = (string)data.GetValueByTag(RecordTags.NewsItemID);
				DateTime publishTime = (DateTime)data.GetValueByTag(RecordTags.PublishTime);
				DateTime expiryTime = (DateTime)data.GetValueByTag(RecordTags.ExpireTime);
				string publisher = (string)data.GetValueByTag(RecordTags.Publisher);
				// Unlike HandleNews, category and ID2 are read from each row instead of being
				// shared or fixed at 0.
				string category = (string)data.GetValueByTag(RecordTags.Category);
				int id2 = (int)data.GetValueByTag(RecordTags.ID2);
				bool recentUpdate = (bool)data.GetValueByTag(RecordTags.RecentUpdate);
				
				news.Add(new NewsItem(id, publishTime, expiryTime, newsID, publisher, category, id2,
						recentUpdate));
			}
			
			listener.OnNewsRequest(reqID, newsID, news);
		}

        /// <summary>
        /// Handles the chart publication.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="full">If set to <c>true</c> full.</param>
        private void HandleChartPublication(GMessage msg, bool full)
        {		            
            // These three constants are only compared with period, to decide whether serverOffset
            // applies.
            const int BIT_PER_MIN = 1440;
            const int CHART_NO_TABLE = 32767;
            const int CHART_MAX_EVENT = 31;

            var record = TRecord.ReadFrom(msg);
            int reqID = (int)record.GetValueByTag(RecordTags.RequestID);
            int tableID = (int)record.GetValueByTag(RecordTags.ChartTableID);
            string tableName = (string)record.GetValueByTag(RecordTags.ChartTableName);
            int period = (int)record.GetValueByTag(RecordTags.ChartPeriod);
            int flags = (int)record.GetValueByTag(RecordTags.ChartFlags);
            int reason = (int)record.GetValueByTag(RecordTags.Reason);

            if (reason != 1)
            {
                // A failed subscription passes tableID, period and flags into the marketCode,
                // interval and points slots.
                NotifyChartSubscribeFailed(listener, reqID, tableID, period, flags, reason);
                return;
            }

            var msgBytes = (byte[])record.GetValueByTag(RecordTags.ChartData);
            var qbuf = new QuickByteBuffer(msgBytes, msgBytes.Length, true);
            var rs = ReadResultSetFrom(DecompressBuffer(qbuf));
            int resultLength = rs.RecordCount, i;

            if (resultLength == 0)
            {
                // An empty result set yields a null ChartData instead of empty arrays.
                NotifyChartUpdate(listener, reqID, full, null);
                return;
            }

            long serverOffset = 0;
            long timeDiff = 0;

            // serverOffset is nonzero only for these periods. Example: if the local base offset is
            // 7200000 ms and ServerTimeZone is 3600000, serverOffset is 3600000. A bar time then
            // becomes stamp + 7200000 − 3600000 = stamp + 3600000, plus the daylight hour.
            if (period == BIT_PER_MIN || period == CHART_NO_TABLE || period == CHART_MAX_EVENT)
            {
                TimeSpan utcOffset = TimeZoneInfo.Local.BaseUtcOffset;
                serverOffset = (long)utcOffset.TotalMilliseconds - ServerTimeZone;
            }


            double[] time = new double[resultLength];
            double[] open = new double[resultLength];
            double[] high = new double[resultLength];
            double[] low = new double[resultLength];
            double[] close = new double[resultLength];

            for (i = 0; i < time.Length; i++)
            {
                // Arrays are filled in reverse record order, so index 0 holds the last record of
                // the result set and the last index holds the first. For ticks the price goes in
                // open, as ChartDataForMS keeps it, and high, low and close stay 0.
                var record2 = rs.GetRecord(resultLength - i - 1);
                // Daylight saving is judged at each bar's or tick's own time, so bars from the other
                // season get their own shift.
                long stamp = (long)record2.GetValueByTag(period <= 0 ? RecordTags.TickTime : RecordTags.BarTime);
                // The extra 3600000 ms (one hour) is added only when the local zone is in daylight
                // saving at that stamp's UTC instant.
                timeDiff = TimeZoneInfo.Local.IsDaylightSavingTime(DateTimeOffset.FromUnixTimeMilliseconds(stamp).UtcDateTime) ? 3600000 : 0;
                // A period of 0 or less means tick rows, and a positive period means bar rows. The
                // time tag above is chosen by the same test.
                if (period <= 0)
                {
                    // Tick times get the local base offset and the daylight hour, but never
                    // serverOffset.
                    time[i] = stamp + TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds + timeDiff;
                    // Prices are unboxed as float, so the stored values must be floats. They are
                    // widened to double in the arrays.
                    open[i] = (float)record2.GetValueByTag(RecordTags.TickPrice);
                }
                else
                {
                    double barTime = stamp;
                    // For periods outside the three checked above, serverOffset is 0, so bars are
                    // shifted exactly like ticks.
                    time[i] = barTime + TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds - serverOffset + timeDiff;
                    open[i] = (float)record2.GetValueByTag(RecordTags.BarOpen);
                    high[i] = (float)record2.GetValueByTag(RecordTags.BarHigh);
                    low[i] = (float)record2.GetValueByTag(RecordTags.BarLow);
                    close[i] = (float)record2.GetValueByTag(RecordTags.BarClose);
                }
            }
            // tableName is used for both name arguments, and the period's decimal text is used as
            // its label.
            var chartData = new ChartDataForMS(tableName, tableName, period, period.ToString(), time, open, high, low, close);
            NotifyChartUpdate(listener, reqID, full, chartData);
        }

        /// <summary>
        /// Handles the chart unsubscribe ack.
        /// </summary>
        /// <param name="msg">Message.</param>
        private void HandleChartUnsubscribeAck(GMessage msg)
		{
			var record = TRecord.ReadFrom(msg);
			int reqID = (int)record.GetValueByTag(RecordTags.RequestID);
			int tableID = (int)record.GetValueByTag(RecordTags.ChartTableID);
			int period = (int)record.GetValueByTag(RecordTags.ChartPeriod);
			int flags = (int)record.GetValueByTag(RecordTags.ChartFlags);
			int reason = (int)record.GetValueByTag(RecordTags.Reason);

			// All fields are forwarded as read, with no check of the reason.
			NotifyChartUnsubscribeAck(listener, reqID, tableID, period, flags, reason);
		}


		/// <summary>
		/// Handles the error reply.
		/// </summary>
		/// <param name="msg">Message.</param>
		private void HandleErrorReply(GMessage msg)
		{
			var record = TRecord.ReadFrom(msg);
			// No listener callback follows, so the request with this reqID gets no reply through
			// the listener.
			int reqID = (int)record.GetValueByTag(RecordTags.RequestID);
			int errorType = (int)record.GetValueByTag(RecordTags.ErrorType);
			
			// The log text joins the request ID, the error type and the message field. A null
			// message field is concatenated as empty text.
			LogEvent(m_logger, EventLogLevel.Error, "Error reply found: ReqestID-" + reqID + ", errorType-" + errorType + ", errorMsg-" + (string)record.GetValueByTag(RecordTags.ErrorMessage), null);
		}

        private static void NotifyNewsSubscribeFailed(MarketListener listener, int requestID, string langCode, int resultType)
        {
            // HandleNews and HandleRequestNews pass their newsID in as langCode.
            listener.OnNewsSubscribeFailed(requestID, langCode, resultType);
        }

        private static void NotifyNewsRequestFailed(MarketListener listener, int requestID, string langCode, int resultType)
        {
            listener.OnNewsRequestFailed(requestID, langCode, resultType);
        }

        private static void NotifyStoryRequestFailed(MarketListener listener, int requestID, string newsID, int resultType)
        {
            listener.OnStoryRequestFailed(requestID, newsID, resultType);
        }

        private static void NotifyChartSubscribeFailed(MarketListener listener, int requestID, int marketCode, int interval, int points, int resultType)
        {
            // The failure is forwarded with marketCode, interval and points in the order given.
            listener.OnChartSubscribeFailed(requestID, marketCode, interval, points, resultType);
        }

        private static void NotifyChartUpdate(MarketListener listener, int requestID, bool fullUpdate, ChartData chartData)
        {
            listener.OnChartUpdate(requestID, fullUpdate, chartData);
        }

        private static void NotifyChartUnsubscribeAck(MarketListener listener, int requestID, int marketCode, int interval, int points, int resultType)
        {
            listener.OnChartUnsubscribeAck(requestID, marketCode, interval, points, resultType);
        }

        private static void LogEvent(EventLogger logger, EventLogLevel level, string msg, System.Exception ex)
        {
            // The logger is passed in by each caller, not read from a field here.
            logger.Log(level, msg, ex);
        }

        /// <summary>
        /// The news, story and chart blobs are Deflate-compressed (QuickByteBuffer.Compress).
        /// </summary>
        private static QuickByteBuffer DecompressBuffer(QuickByteBuffer buff)
        {
            // Every handler decompresses its blob with this step before parsing or decoding it.
            return buff.Decompress();
        }

        private static TResultSet ReadResultSetFrom(QuickByteBuffer buff)
        {
            // Reads the result set whose rows the news and chart handlers index from 0 to
            // RecordCount − 1.
            return TResultSet.ReadFrom(buff);
        }

        private static byte[] ToByteArrayShared(QuickByteBuffer buff)
        {
            // ToByteArrayShare is used when Size equals Capacity, and ToByteArray otherwise.
            // HandleNewsStory decodes the full length of whichever array comes back.
            return buff.Size == buff.Capacity ? buff.ToByteArrayShare() : buff.ToByteArray();
        }
    }
}
