using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.Remoting.Messaging;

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
            public const int BarClose = 2023;
            public const int BarVolume = 2024;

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
			var record = (TRecord)msg.Record;
			// Each cast unboxes a field and throws if the field is missing or holds a different
			// type, for example a long where an int is expected.
			int reqID = (int)record[RecordTags.RequestID];
			string newsID = (string)record[RecordTags.NewsID];
			string category = (string)record[RecordTags.Category];
			int reason = (int)record[RecordTags.Reason];
			bool recentUpdate = false;
			byte[] binData = null;

			// A reason of 1 is the only success value. Any other value goes to the failure
			// notification, and the listener gets no update.
			if (reason != 1) {
				NotifyNewsSubscribeFailed(listener, reqID, newsID, reason);
				LogEvent(m_logger, EventLogLevel.Error, "Market Client, Handle News, OnNewsSubscribeFailed.", null);
				return;
			}

			binData = (byte[])record[RecordTags.NewsBin];
			var qbuf = new QuickByteBuffer(binData, binData.Length, true);
			var rs = (TResultSet)ReadResultSetFrom(DecompressBuffer(qbuf));

			// An empty result set is logged at Error level and reported to the listener with a
			// null list, not an empty one.
			if (rs.Count == 0) {
				LogEvent(m_logger, EventLogLevel.Error, "Market Client, Handle News, OnNewsUpdate.", null);
				listener.OnNewsUpdate(reqID, newsID, full, null);
				return;
			}

			var news = new List<NewsItem>(rs.Count);

			for (int i = 0; i < rs.Count; ++i)
			{
				var indRecord = (TRecord)rs[i];
				string id = (string)indRecord[RecordTags.NewsItemID];
				DateTime publishTime = (DateTime)indRecord[RecordTags.PublishTime];
				DateTime expiryTime = (DateTime)indRecord[RecordTags.ExpireTime];
				string author = (string)indRecord[RecordTags.Publisher];
				// Every item gets the newsID and category of the outer record and an ID2 of 0.
				// Only the per-item fields come from each row.
				recentUpdate = (bool)indRecord[RecordTags.RecentUpdate];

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
			var record = (TRecord)msg.Record;
			int reqID = (int)record[RecordTags.RequestID];
			string newsID = (string)record[RecordTags.NewsID];
            int reason = (int)record[RecordTags.Reason];
            listener.OnNewsUnsubscribe(reqID, newsID, reason);
        }
        /// <summary>
        /// Handles the news story.
        /// </summary>
        /// <param name="msg">Message.</param>
        private void HandleNewsStory(GMessage msg)
        {
			var record = (TRecord)msg.Record;
			int reqID = (int)record[RecordTags.RequestID];
			string newsID = (string)record[RecordTags.StoryID];
			string encodingName = (string)record[RecordTags.StoryEncoding];
			int reason = (int)record[RecordTags.Reason];
			byte[] binData = null;
			StringReader textData = null;
			string returnValue = null;
			StringWriter sw = null;

			if (reason != 1)
			{
				NotifyStoryRequestFailed(listener, reqID, newsID, reason);
				return;
			}

			binData = (byte[])record[RecordTags.StoryData];
			var qbuf = new QuickByteBuffer(binData, binData.Length, true);
			var textBytes = (byte[])ToByteArrayShared(DecompressBuffer(qbuf));
			// Encoding.GetEncoding throws if the name is null or not a known encoding, so an
			// unusable name ends this handler before the listener is called.
			returnValue = Encoding.GetEncoding(encodingName).GetString(textBytes, 0, textBytes.Length);
			textData = new StringReader(returnValue);

			try
			{
				string data;
				sw = new StringWriter();
				// Skips leading lines that are empty or whitespace only. The loop leaves data
				// holding the first line with content, or null if there is none, in which case the
				// story becomes an empty string.
				while ((data = textData.ReadLine()) != null && data.Trim().Length <= 0)
				{
				}
				while (data != null)
				{
					// WriteLine rewrites every line break as Environment.NewLine.
					sw.WriteLine(data);
					data = textData.ReadLine();
				}
				returnValue = sw.ToString();
			}
			finally
			{
                if (sw != null)
                    sw.Dispose();
                if (textData != null)
                    textData.Dispose();
            }
			// Drops trailing whitespace, including the final line break added by WriteLine. For
			// example, "\r\n  \r\nHello\r\n\r\n" becomes "Hello".
			returnValue = returnValue.TrimEnd(null);
            listener.OnNewsStoryFor(reqID, new NewsStoryItem(newsID, returnValue, encodingName));
        }
        /// <summary>
        /// Handles the request news.
        /// </summary>
        /// <param name="msg">Message.</param>
        private void HandleRequestNews(GMessage msg)
        {
			var record = (TRecord)msg.Record;
			int reqID = (int)record[RecordTags.RequestID];
			string newsID = (string)record[RecordTags.NewsID];
			int found = (int)record[RecordTags.Reason];
			byte[] binData;
			int i;
			
			if (found != 1) {
				NotifyNewsRequestFailed(listener, reqID, newsID, found);
				return;
			}

			binData = (byte[])record[RecordTags.NewsBin];
			var qbuf = new QuickByteBuffer(binData, binData.Length, true);
			var rs = (TResultSet)ReadResultSetFrom(DecompressBuffer(qbuf));

			// An empty result set is reported with a null list, not an empty one.
			if (rs.Count == 0) {
				listener.OnNewsRequest(reqID, newsID, null);
				return;
			}

			var news = new List<NewsItem>(rs.Count);
			
			for (i = 0; i < rs.Count; ++i) {
				var data = (TRecord)rs[i];
				string id = (string)data[RecordTags.NewsItemID];
				DateTime publishTime = (DateTime)data[RecordTags.PublishTime];
				DateTime expiryTime = (DateTime)data[RecordTags.ExpireTime];
				string publisher = (string)data[RecordTags.Publisher];
				// Unlike HandleNews, category and ID2 come from each item's own row.
				string category = (string)data[RecordTags.Category];
				int id2 = (int)data[RecordTags.ID2];
				bool recentUpdate = (bool)data[RecordTags.RecentUpdate];
				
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
            const int BIT_PER_MIN = 1440;
            const int CHART_NO_TABLE = 32767;
            const int CHART_MAX_EVENT = 31;

            var record = (TRecord)msg.Record;
            int reqID = (int)record[RecordTags.RequestID];
            int tableID = (int)record[RecordTags.ChartTableID];
            string tableName = (string)record[RecordTags.ChartTableName];
            int period = (int)record[RecordTags.ChartPeriod];
            int flags = (int)record[RecordTags.ChartFlags];
            int reason = (int)record[RecordTags.Reason];

            if (reason != 1)
            {
                NotifyChartSubscribeFailed(listener, reqID, tableID, period, flags, reason);
                return;
            }

            var msgBytes = (byte[])record[RecordTags.ChartData];
            var qbuf = new QuickByteBuffer(msgBytes, msgBytes.Length, true);
            var rs = (TResultSet)ReadResultSetFrom(DecompressBuffer(qbuf));
            int resultLength = rs.Count, i;

            // An empty chart reply is passed on as null chart data.
            if (resultLength == 0)
            {
                NotifyChartUpdate(listener, reqID, full, null);
                return;
            }

            // Worked example, assuming ServerTimeZone is in milliseconds: with a local base offset
            // of +2 h (7,200,000) and ServerTimeZone 3,600,000, serverOffset is 3,600,000. A bar
            // then gets barTime + 7,200,000 - 3,600,000, so its net shift is ServerTimeZone plus
            // any daylight hour, not the local offset.
            long serverOffset = 0;
            long timeDiff = 0;

            // Only these three periods subtract the server offset. For every other bar period
            // serverOffset stays 0 and bars get the local base offset, as ticks do.
            if (period == BIT_PER_MIN || period == CHART_NO_TABLE || period == CHART_MAX_EVENT)
            {
                TimeSpan utcOffset = TimeZoneInfo.Local.BaseUtcOffset;
                serverOffset = (long)utcOffset.TotalMilliseconds - ServerTimeZone;
            }

            // Daylight saving is checked once, for the current moment, and the same one-hour shift
            // is added to every bar or tick in this reply, whatever its own date.
            if (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now))
            {
                timeDiff = 3600000;
            }

            double[] time = new double[resultLength];
            double[] close = new double[resultLength];
            double[] high = new double[resultLength];
            double[] low = new double[resultLength];
            double[] volume = new double[resultLength];

            for (i = 0; i < time.Length; i++)
            {
                // Arrays are filled in reverse record order, so index 0 holds the last record of
                // the result set and the last index holds the first. For ticks, high, low and
                // volume stay 0.
                var record2 = (TRecord)rs[resultLength - i - 1];
                if (period <= 0)
                {
                    // Tick times never use serverOffset; they get only the local base offset plus
                    // the daylight hour.
                    time[i] = (long)record2[RecordTags.TickTime] + TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds + timeDiff;
                    // Unboxing requires the stored value to be a boxed float; it is widened to
                    // double here.
                    close[i] = (float)record2[RecordTags.TickPrice];
                }
                else
                {
                    double barTime = (long)record2[RecordTags.BarTime];
                    time[i] = barTime + TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds - serverOffset + timeDiff;
                    close[i] = (float)record2[RecordTags.BarClose];
                    high[i] = (float)record2[RecordTags.BarHigh];
                    low[i] = (float)record2[RecordTags.BarLow];
                    volume[i] = (float)record2[RecordTags.BarVolume];
                }
            }
            var chartData = new ChartDataForMS(tableName, tableName, period, period.ToString(), time, close, high, low, volume);
            NotifyChartUpdate(listener, reqID, full, chartData);
        }

        /// <summary>
        /// Handles the chart unsubscribe ack.
        /// </summary>
        /// <param name="msg">Message.</param>
        private void HandleChartUnsubscribeAck(GMessage msg)
		{
			var record = (TRecord)msg.Record;
			int reqID = (int)record[RecordTags.RequestID];
			int tableID = (int)record[RecordTags.ChartTableID];
			int period = (int)record[RecordTags.ChartPeriod];
			int flags = (int)record[RecordTags.ChartFlags];
			int reason = (int)record[RecordTags.Reason];

			NotifyChartUnsubscribeAck(listener, reqID, tableID, period, flags, reason);
		}


		/// <summary>
		/// Handles the error reply.
		/// </summary>
		/// <param name="msg">Message.</param>
		private void HandleErrorReply(GMessage msg)
		{
			var record = (TRecord)msg.Record;
			int reqID = (int)record[RecordTags.RequestID];
			int errorType = (int)record[RecordTags.ErrorType];
			
			// Error replies are only logged; the listener is not notified.
			LogEvent(m_logger, EventLogLevel.Error, "Error reply found: ReqestID-" + reqID + ", errorType-" + errorType + ", errorMsg-" + (string)record[RecordTags.ErrorMessage], null);
		}

    }
}
