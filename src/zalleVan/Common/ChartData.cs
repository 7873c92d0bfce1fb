using System;

using QuoteClient;

namespace zalleVan.Common {
	/**
	 * OHLC object.
	 * 
	 * This OHLC format used in charting.
	 * 
	 * Data format TS, BID, OPEN, HIGH, LOW, CLOSE
	 * 
	 */
	public abstract class ChartData {

		/// <summary>
		/// Column positions within each row of GetRawData and GetData results.
		/// </summary>
		public const int INDEX_TS = 0;
		public const int INDEX_BID = 1;

		/// <summary>
		/// Open shares column 1 with bid. A tick row is [TS, BID] and an OHLC row is [TS, OPEN,
		/// HIGH, LOW, CLOSE], so what column 1 holds depends on the series kind.
		/// </summary>
		public const int INDEX_OPEN = INDEX_BID;
		public const int INDEX_HIGH = 2;
		public const int INDEX_LOW = 3;
		/// <summary>
		/// Close is the last column, so an OHLC row holds five values.
		/// </summary>
		public const int INDEX_CLOSE = 4;

		/// <summary>
		/// Virtual time so bar is shifted to the right with a gap to max time/trade date.
		/// </summary>
		public const long VIRTUAL_TIME_SHIFT = 5L;

		/// <summary>
		/// Refresh OHLC data with quote data
		/// </summary>
		public abstract bool OnQuoteRefresh(long currentServerTimestamp, long currentTradeDate, QuoteClient.QuotePriceUpdate quote);

		/// <summary>
		/// Refresh OHLC data with quote data and returns a value about the result
		/// </summary>
		public abstract QuoteRefreshResult OnQuoteRefreshResult(long currentServerTimestamp, long currentTradeDate, QuoteClient.QuotePriceUpdate quote);

		/// <summary>
		/// Same inputs as the first refresh overload, plus a time zone.
		/// </summary>
		public abstract bool OnQuoteRefresh(long currentServerTimestamp, TimeZoneInfo timeZone, long currentTradeDate, QuoteClient.QuotePriceUpdate quote);

		/// <summary>
		/// Refresh OHLC data with quote data and returns a value about the result
		/// </summary>
		public abstract QuoteRefreshResult OnQuoteRefreshResult(long currentServerTimestamp, TimeZoneInfo timeZone, long currentTradeDate, QuoteClient.QuotePriceUpdate quote);

		/// <summary>
		/// Refreshes from a bare price instead of a QuotePriceUpdate.
		/// </summary>
		public abstract bool OnQuoteRefresh(long currentServerTimestamp, long currentTradeDate, double newValue);

		/// <summary>
		/// Refresh OHLC data with quote data and returns a value about the result
		/// </summary>
		public abstract QuoteRefreshResult OnQuoteRefreshResult(long currentServerTimestamp, long currentTradeDate, double newValue);

		/// <summary>
		/// gets quote currency
		/// </summary>
		public abstract string GetQSCurr();

		/// <summary>
		/// gets currency
		/// </summary>
		public abstract string GetCurr();

		/// <summary>
		/// gets description
		/// </summary>
		public abstract string GetDesc();

		/// <summary>
		 /// Sets number of decimal points.
		/// </summary>
		public abstract void SetDecimalPoint(int nDecimal);

		/// <summary>
		/// Gets number of decimal points.
		/// </summary>
		public abstract int GetDecimalPoint();

		/// <summary>
		 /// Raw data so far used in application side store purpose
		/// </summary>
		public abstract double[][] GetRawData();

		/// <summary>
		 /// Gets OHLC or TICK data by TS range
		/// 
		 /// Returns double[TS][O,H,L,C], double[TS][BID]
		 /// </summary>
		public abstract double[][] GetData(double tsStart, double tsStop);

		/// <summary>
		 /// Gets OHLC or TICK data by index range.
		/// Returns double[idx][BID], double[idx][O,H,L,C]
		/// </summary>
		public abstract double[][] GetData(int idxFrom, int idxTo);

		/// <summary>
		/// Is tick.
		/// </summary>
		public abstract bool IsTick();

		/// <summary>
		 /// Gets current record count
		/// </summary>
		public abstract int GetRecordCount();

		/// <summary>
		 /// Gets interval
		/// </summary>
		public abstract int GetInterval();

		/// <summary>
		/// NO_CHANGE is 0, so it is also the default of any unassigned field or array element of
		/// this type.
		/// </summary>
		public enum QuoteRefreshResult {
			NO_CHANGE = 0,
			LAST_TICK_UPDATED = 1,
			TICK_ADDED = 2,
			UPDATE_LAST_DATA_ONLY = LAST_TICK_UPDATED,
			NEW_DATA_POINT = TICK_ADDED,
		};

		/// <summary>
		 /// Default no-arg constructor.
		/// </summary>
		protected ChartData() {
		}
	}
}
