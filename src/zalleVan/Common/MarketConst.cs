/*
 * Numeric protocol codes, grouped into nested abstract classes that hold only constants. The byte
 * constants in Header and RequestHeader label message kinds and form two separate code spaces. The
 * int constants are field tags and user types, with tag numbers split by area: common tags at 1 to
 * 5, news at 1000s, charts and quotes at 2000s, reply fields at 800000 and error fields at 990000.
 */
namespace zalleVan.Common
{
    public class MarketConst
    {
		/// <summary>
		/// The same byte means different things here and in RequestHeader. For example, 2 is
		/// BYTE_CONTROL here but BYTE_NEWS_SUBSCRIBE there, so a byte must be read against the
		/// class it belongs to.
		/// </summary>
		public abstract class Header
		{
			public const byte BYTE_HEARTBEAT = 1;
			public const byte BYTE_CONTROL = 2;
			public const byte BYTE_NEWS_FULL = 3;
			public const byte BYTE_NEWS_PARTIAL = 4;
			public const byte BYTE_NEWS_REQUEST = 5;
			public const byte BYTE_STORY = 6;
			public const byte BYTE_CHART_FULL = 7;
			public const byte BYTE_CHART_PARTIAL = 8;
			public const byte BYTE_NEWS_UNSUBSCRIBE_ACK = 9;
			public const byte BYTE_CHART_UNSUBSCRIBE_ACK = 10;
			public const byte BYTE_ERROR = 99;
		}
		
		public abstract class RequestHeader
		{
			public const byte BYTE_INFO = 1;
			public const byte BYTE_NEWS_SUBSCRIBE = 2;
			public const byte BYTE_NEWS_UNSUBSCRIBE = 3;
			public const byte BYTE_NEWS_STORY = 4;
			public const byte BYTE_NEWS_REQUEST = 5;
			public const byte BYTE_CHART_SUBSCRIBE = 6;
			public const byte BYTE_CHART_UNSUBSCRIBE = 7;
			public const byte BYTE_DISCONNECT = 8;
		}
		
		public abstract class CommonTag
		{
			public const int SESSION_ID = 1;
			public const int REQUEST_ID = 2;
			public const int USER_TYPE = 3;
			public const int BRANCH_CODE = 4;
			public const int LOGIN_ID = 5;
		}
		
		public abstract class NewsTag
		{
			public const int LANG_CODE = 1000;
			public const int NEWS_ID = 1001;
			public const int HOUR_BEFORE = 1002;
			public const int NEWS_CONTENT = 1003;
			public const int LAST_UPDATE = 1004;
			public const int CREATE_TIME = 1005;
			public const int HEADLINE = 1006;
			public const int NEWS_CHARSET = 1007;
			public const int NEWS_TIMEZONE = 1008;
			public const int WITH_STORY = 1009;
			public const int TIME_FROM = 1010;
			public const int TIME_TO = 1011;
			public const int FLAG_FIFO = 1012;
		}
		
		/// <summary>
		/// NEWS_ID and NEWS_CHARSET repeat NewsTag names with different numbers (1020 and 1021
		/// against 1001 and 1007), so each constant must be taken from the class that matches the
		/// message.
		/// </summary>
		public abstract class NewsStoryTag
		{
			public const int NEWS_ID = 1020;
			public const int NEWS_CHARSET = 1021;
			public const int NEWS_STORY = 1022;
		}
		
		public abstract class ChartTag
		{
			public const int CHART_ID = 2000;
			public const int MARKET_CODE = 2001;
			public const int PRODUCT_DESC = 2002;
			public const int CHART_INTERVAL = 2003;
			public const int CHART_POINT = 2004;
			public const int CHART_DATA = 2005;
			public const int CHART_POINT_COUNT = 2006;
			/// <summary>
			/// TIME_FROM is 2007 here but 1010 in NewsTag.
			/// </summary>
			public const int TIME_FROM = 2007;
		}
		
		public abstract class QuoteDataTag
		{
			public const int QUOTE_DATA_TIME = 2020;
			public const int QUOTE_DATA_HIGH = 2021;
			public const int QUOTE_DATA_LOW = 2022;
			public const int QUOTE_DATA_OPEN = 2023;
			public const int QUOTE_DATA_CLOSE = 2024;
		}
		
		public abstract class QuoteTickTag
		{
			public const int QUOTE_TICK_TIME = 2040;
			public const int QUOTE_TICK_BID = 2041;
		}
		
		public abstract class UserType
		{
			public const int CLIENT = 1;
			public const int AGENT = 2;
			public const int DEALER = 3;
		}
		
		/// <summary>
		/// Result codes follow the same ranges as the tags: 1 is success, 10 to 13 are general
		/// failures, 1000s concern news and 2000s concern charts.
		/// </summary>
		public abstract class ResultType
		{
			public const int SUCCESS = 1;
			public const int FAIL_INVALID_SESSION = 10;
			public const int FAIL_DATABASE_ERROR = 11;
			public const int FAIL_IO_ERROR = 12;
			public const int FAIL_MESSAGE_EXCEPTION = 13;
			public const int FAIL_NO_SUCH_LANG = 1000;
			public const int FAIL_NO_SUCH_STORY = 1001;
			public const int FAIL_NO_SUCH_INTERVAL = 2000;
			public const int FAIL_NO_SUCH_PRODUCT = 2001;
		}
		
		public abstract class ReplyMsgTag
		{
			public const int RESULT_TYPE = 800000;
		}
		
		public abstract class ErrorMsgTag
		{
			public const int ERROR_TYPE = 990000;
			public const int ERROR_MSG = 990001;
		}

    }
}
