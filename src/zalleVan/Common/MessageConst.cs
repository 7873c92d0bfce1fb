/*
 * Defines the vocabulary of a tag-and-value text protocol for news, news stories, charts, server
 * status, heartbeats and request replies. Small nested classes supply single values: flag digits,
 * language and provider codes, control-character delimiters, and chart interval codes with display
 * labels. Each message class pairs a key array with a default-value array. Its static constructor
 * builds both the first time either array is read, and together they fix which tags a message has,
 * in what order, and what value each starts with. Apart from constants, the only value one class
 * reads from another is MarketCharset, which two constructors use to fill their charset defaults.
 */
using System.Text;

using teldaRex.Rec;

namespace zalleVan.Common
{
	/// <summary>
	/// Every message class below describes one message as two parallel arrays. TAGS_KEY lists the
	/// tag names in wire order, and TAGS_DEFAULT_VALUE holds the value for the tag at the same
	/// index. A tag added to one array has to go in at the same index in the other. Each message
	/// opens with ASX=DALSATRA and MSG_TYPE and closes with TAG_COUNT, whose value is the class's
	/// TAG_COUNT as text. const values are copied into calling assemblies when they compile, so
	/// changing one here needs those callers rebuilt.
	/// </summary>
	public abstract class MessageConst
	{
        public const string NOTRADESESSIONID = "NOTRADESESSIONID";
        /// <summary>
        /// Built once, when MessageConst is first initialized, from the framework's UTF-8 and
        /// US-ASCII encodings. The static constructors of Publish_News and Reply_NewsStory read it,
        /// so it is initialized before either of them fills its arrays. Which encoding Get(false,
        /// null) returns is decided inside TEncoding, not here.
        /// </summary>
        public static readonly TEncoding MarketCharset =
            new TEncoding(Encoding.GetEncoding("UTF-8"), Encoding.GetEncoding("US-ASCII"));
        /// <summary>
        /// Flags are the text digits "1" and "0", not bools or numbers. Compression.ON and OFF and
        /// the "1" compression defaults in the message arrays use the same strings, so any of them
        /// compares equal under ordinal string comparison.
        /// </summary>
        public const string YES = "1";
        public const string NO = "0";

        /// <summary>
        /// Being a const true, an if on it is folded by the compiler, and only one branch is
        /// reachable in the code that reads it.
        /// </summary>
        public const bool newVersion = true;

		/// <summary>
		/// Compression switch values
		/// </summary>
		public abstract class Compression
		{
			/// <summary>
			/// The compression defaults in the message arrays are written as the literal "1" rather
			/// than as a reference to ON, so editing ON here leaves those defaults unchanged.
			/// </summary>
			public const string ON = "1";
			public const string OFF = "0";
		}

		/// <summary>
		/// News language codes
		/// </summary>
		public abstract class Language
		{
			/// <summary>
			/// The "en" NEWS_LANG defaults in the message arrays are literals equal to this value,
			/// not references to it. Unsubscribe_News and Request_NewsStory leave NEWS_LANG empty
			/// instead.
			/// </summary>
			public const string LANG_ENGLISH = "en";
			public const string LANG_CHINESE_TRADITIONAL = "zh_t";
			public const string LANG_CHINESE_SIMPLIFIED = "zh_s";
			public const string LANG_JAPANESE = "jp";
			public const string LANG_JAPANESE_DOW_JONES = "jpdj";
			public const string LANG_JAPANESE_SEARCHINA = "jpsc";
			public const string LANG_JAPANESE_DJSC = "jpdjsc";
			public const string LANG_KOREAN = "kr";

			/// <summary>
			/// Holds five of the eight codes above: English, traditional Chinese, simplified
			/// Chinese, Japanese and Korean, in that order. jpdj, jpsc and jpdjsc are not in it, so
			/// a membership check against this array alone does not accept them.
			/// </summary>
			public static readonly string[] LANG_CODE;

			/// <summary>
			/// Runs once, before LANG_CODE is first read. Reading one of the const codes does not
			/// run it, because consts are substituted into the reading code at compile time.
			/// </summary>
			static Language()
			{
				LANG_CODE = new string[]{
					LANG_ENGLISH,
					LANG_CHINESE_TRADITIONAL,
					LANG_CHINESE_SIMPLIFIED,
					LANG_JAPANESE,
					LANG_KOREAN};
			}
		}

		/// <summary>
		/// Market SERVER Message header delimiters.
		/// IMPORTANT: such delimiter CANNOT be used in any text message.
		/// </summary>
		public abstract class Delimiter
		{
            /// <summary>
            /// static readonly rather than const, so the value is set when Delimiter is initialized
            /// and readers fetch it at run time instead of carrying a compiled-in copy.
            /// </summary>
            public static readonly string EMPTY_MESSSAGE;
            public const char NEW_LINE = '\n';
            public const char CARRIAGE_RETURN = '\r';
			/// <summary>
			/// Replacement for '='
			/// </summary>
            public const char TAG_DELIMITER = '\x1D';
			/// <summary>
			/// Replacement for ';'
			/// </summary>
            public const char DESC_DELIMITER = '\x1E';

			/// <summary>
			/// Runs once, on the first read of EMPTY_MESSSAGE. The const chars of this class can be
			/// read without it running.
			/// </summary>
			static Delimiter()
			{
                // The first operand is the string "<", so each + is string plus char and appends
                // that char, giving six characters: '<', four control characters, '>'. If the
                // first operand were the char '<' instead, 60 + 17 + 18 + 19 + 20 would be added
                // as ints, and the result would be the text "134>".
                EMPTY_MESSSAGE = "<" + '\u0011' + '\u0012' + '\u0013' + '\u0014' + ">";
            }
		};

		/// <summary>
		/// message tags
		/// </summary>
		public abstract class Tag
		{
			/// <summary>
			/// The message arrays below spell "ASX", "DALSATRA", "MSG_TYPE" and "TAG_COUNT" as literals
			/// instead of using these constants. Renaming one here therefore does not change any
			/// message.
			/// </summary>
			public const string HEADER_TAG = "ASX";
			public const string HEADER_VALUE = "DALSATRA";
			public const string MSG_TYPE_TAG = "MSG_TYPE";
			/// <summary>
			/// As a tag name, TAG_COUNT is separate from the int TAG_COUNT fields of the message
			/// classes. The tag carries that int, turned into text.
			/// </summary>
			public const string TRAILER_TAG = "TAG_COUNT";
		}

		/// <summary>
		/// news service provider
		/// </summary>
		public abstract class NewsProvider
		{
			/// <summary>
			/// Provider codes as plain text. News_Format declares a NEWS_PROVIDER tag, but its
			/// default there is empty, not one of these.
			/// </summary>
			public const string DJ = "DJ";
			public const string FX168 = "FX168";
		}

		/// <summary>
		/// News message format
		/// </summary>
		public abstract class News_Format
		{
            /// <summary>
            /// An ACK_NEWS message has no SESSION_ID tag. Every default other than the header, the
            /// type and the trailer is empty.
            /// </summary>
            public const string MSG_TYPE_VALUE = "ACK_NEWS";
            public const string NEWS_ID = "NEWS_ID";
            public const string NEWS_LASTUPDATE = "NEWS_LASTUPDATE";
            public const string NEWS_CREATE = "NEWS_CREATE";
            public const string NEWS_LANG = "NEWS_LANG";
            public const string NEWS_HEADLINE = "NEWS_HEADLINE";
            public const string NEWS_IMPORTANT = "NEWS_IMPORTANT";
            public const string NEWS_PROVIDER = "NEWS_PROVIDER";
            public const string NEWS_TIMEZONE = "NEWS_TIMEZONE";
            public const string NEWS_WITH_STORY = "NEWS_WITH_STORY";
            /// <summary>
            /// Counts every TAGS_KEY entry, including the ASX header, MSG_TYPE and the TAG_COUNT
            /// tag itself: 1 + 1 + 9 news tags + 1 = 12, which matches both array lengths.
            /// </summary>
            public const int TAG_COUNT = 12;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            /// <summary>
            /// Runs once, the first time TAGS_KEY or TAGS_DEFAULT_VALUE is read. Reading
            /// MSG_TYPE_VALUE or TAG_COUNT alone does not run it. The same holds for every message
            /// class below.
            /// </summary>
            static News_Format()
            {
                TAGS_KEY = new string[]{
			        //--- generic part
                    "ASX",
                    "MSG_TYPE",
                    NEWS_ID,
                    NEWS_LASTUPDATE,
                    NEWS_CREATE,
                    NEWS_LANG,
                    NEWS_HEADLINE,
                    NEWS_IMPORTANT,
                    NEWS_PROVIDER,
                    NEWS_TIMEZONE, 
                    NEWS_WITH_STORY,
                    "TAG_COUNT"};


                // A single array instance exists per class and is shared by everyone who reads the
                // field. The last entry is TAG_COUNT.ToString(), here "12", so the trailer value
                // is right only while TAG_COUNT equals the array length.
                TAGS_DEFAULT_VALUE = new string[] {
                    // generic part
                    "DALSATRA",
                    MSG_TYPE_VALUE,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty, 
                    string.Empty,
                    TAG_COUNT.ToString()
                };
            }
		}

		/// <summary>
		/// News story message format
		/// </summary>
		public abstract class NewsStory_Format
		{
            /// <summary>
            /// The id tag here is NEWSSTORY_NEWSID, while Reply_NewsStory uses NEWSSTORY_ID, so
            /// code that reads the story id from both shapes needs both keys.
            /// </summary>
            public const string MSG_TYPE_VALUE = "ACK_NEWSSTORY";
            public const string NEWSSTORY_NEWSID = "NEWSSTORY_NEWSID";
            public const string NEWSSTORY = "NEWSSTORY";
            /// <summary>
            /// Two header entries, NEWSSTORY_NEWSID, NEWSSTORY and the trailer: 5.
            /// </summary>
            public const int TAG_COUNT = 5;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static NewsStory_Format()
            {
                TAGS_KEY = new string[]{
			        //--- generic part
                    "ASX",
                    "MSG_TYPE",
                    NEWSSTORY_NEWSID,
                    NEWSSTORY,
                    "TAG_COUNT"};


                TAGS_DEFAULT_VALUE = new string[]{
                    // generic part
                    "DALSATRA",
                    MSG_TYPE_VALUE,
                    string.Empty,
                    string.Empty,
                    TAG_COUNT.ToString()
                };
            }
		}


		/// <summary>
		/// subscribe news message format
		/// </summary>
		public abstract class Subscribe_News
		{
			public const string MSG_TYPE_VALUE = "SUBSCRIBE_NEWS";

			/// <summary>
			/// SESSION_ID, NEWS_COMPRESSION and NEWS_HOURBEFORE are bound to
			/// Subscribe_News_Dealer's constants, so renaming one there renames it here. Because
			/// this is one const referring to another, it does not run Subscribe_News_Dealer's
			/// static constructor.
			/// </summary>
			public const string SESSION_ID = Subscribe_News_Dealer.SESSION_ID;
			public const string CLIENT_CODE = "CLIENT_CODE";
			public const string BRANCH_CODE = "BRANCH_CODE";
			public const string IS_AGENT = "IS_AGENT";
			public const string NEWS_LANG = "NEWS_LANG";
			public const string NEWS_COMPRESSION = Subscribe_News_Dealer.NEWS_COMPRESSION;
			public const string NEWS_HOURBEFORE = Subscribe_News_Dealer.NEWS_HOURBEFORE;
            /// <summary>
            /// Two header entries, seven subscribe tags and the trailer: 10.
            /// </summary>
            public const int TAG_COUNT = 10;

			public static readonly string[] TAGS_KEY;
			public static readonly string[] TAGS_DEFAULT_VALUE;
			
			static Subscribe_News()
			{
				TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
					"MSG_TYPE",
					// subscribe news message part
					SESSION_ID,
                    CLIENT_CODE,
					BRANCH_CODE,
					IS_AGENT,
					NEWS_LANG,
					NEWS_COMPRESSION,
					NEWS_HOURBEFORE,
					"TAG_COUNT"};

				// The only body tags with a default are NEWS_LANG, "en" at index 6, and
				// NEWS_COMPRESSION, "1" at index 7. Session, client, branch, agent flag and
				// hours-before start empty.
				TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
					MSG_TYPE_VALUE,
					// subscribe news message part
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					"en",
					"1",
					string.Empty,
					TAG_COUNT.ToString()};
			}
		}

		/// <summary>
		/// subscribe news dealer message format
		/// </summary>
		public abstract class Subscribe_News_Dealer
		{
            /// <summary>
            /// Same layout as Subscribe_News, but with LOGIN and PASSWORD where that class has
            /// CLIENT_CODE, BRANCH_CODE and IS_AGENT, which gives 9 tags against 10.
            /// </summary>
            public const string MSG_TYPE_VALUE = "SUBSCRIBE_NEWS_DEALER";

		    public const string SESSION_ID = "SESSION_ID";
			public const string LOGIN = "LOGIN";
            public const string PASSWORD = "PASSWORD";
			public const string NEWS_LANG = "NEWS_LANG";
			public const string NEWS_COMPRESSION = "NEWS_COMPRESSION";
			public const string NEWS_HOURBEFORE = "NEWS_HOURBEFORE";
            public const int TAG_COUNT = 9;

			public static readonly string[] TAGS_KEY;
			public static readonly string[] TAGS_DEFAULT_VALUE;
			
			static Subscribe_News_Dealer()
			{
				TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
					"MSG_TYPE",
					// subscribe news message part
					SESSION_ID,
					LOGIN,
                    PASSWORD,
					NEWS_LANG,
					NEWS_COMPRESSION,
					NEWS_HOURBEFORE,
					"TAG_COUNT"};

				// "en" sits at index 5 and "1" at index 6, lining up with NEWS_LANG and
				// NEWS_COMPRESSION at the same indexes in TAGS_KEY. Inserting a tag before them in
				// only one array would shift them onto LOGIN's and PASSWORD's neighbours.
				TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
					MSG_TYPE_VALUE,
					// subscribe news message part
					string.Empty,
					string.Empty,
					string.Empty,
					"en",
					"1",
					string.Empty,
					TAG_COUNT.ToString()};
			}
		}


		/// <summary>
		/// poll news message format
		/// </summary>
		public abstract class Poll_News
		{
            /// <summary>
            /// The class is named Poll_News, but the type it carries is POLL_NEWS_DEALER. Code that
            /// matches on the type has to compare against this value, not the class name.
            /// </summary>
            public const string MSG_TYPE_VALUE = "POLL_NEWS_DEALER";

			public const string SESSION_ID = "SESSION_ID";
			public const string NEWS_LANG = "NEWS_LANG";
			public const string NEWS_COMPRESSION = "NEWS_COMPRESSION";
			public const string NEWS_HOURBEFORE = "NEWS_HOURBEFORE";
			/// <summary>
			/// Starts empty here, while Reply_News and Publish_News start their NEWS_COUNT at "0".
			/// </summary>
			public const string NEWS_COUNT = "NEWS_COUNT";
            public const int TAG_COUNT = 8;

			public static readonly string[] TAGS_KEY;
			public static readonly string[] TAGS_DEFAULT_VALUE;
			
			static Poll_News()
			{
				TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
					"MSG_TYPE",
					// poll news message part
					SESSION_ID,
					NEWS_LANG,
					NEWS_COMPRESSION,
					NEWS_HOURBEFORE,
					NEWS_COUNT,
					"TAG_COUNT"};

				TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
					MSG_TYPE_VALUE,
					// poll news message part
					string.Empty,
					"en",
					"1",
					string.Empty,
					string.Empty,
					TAG_COUNT.ToString()};
			}
		}

		/// <summary>
		/// Request news message format
		/// </summary>
		public abstract class Request_News
		{
			/// <summary>
			/// Selects news by time window. TIME_FROM and TIME_TO start empty and are the only tags
			/// besides session, language and compression.
			/// </summary>
			public const string MSG_TYPE_VALUE = "REQ_NEWS";
			public const string SESSION_ID = "SESSION_ID";
			public const string NEWS_LANG = "NEWS_LANG";
			public const string NEWS_COMPRESSION = "NEWS_COMPRESSION";
			public const string TIME_FROM = "TIME_FROM";
			public const string TIME_TO = "TIME_TO";
            /// <summary>
            /// Two header entries, five request tags and the trailer: 8.
            /// </summary>
            public const int TAG_COUNT = 8;

			public static readonly string[] TAGS_KEY;
			public static readonly string[] TAGS_DEFAULT_VALUE;
			
			static Request_News()
			{
				TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
					"MSG_TYPE",
					// request news message part
					SESSION_ID,
					NEWS_LANG,
					NEWS_COMPRESSION,
					TIME_FROM,
					TIME_TO,
					"TAG_COUNT"};

				TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
					MSG_TYPE_VALUE,
					// request news message part
					string.Empty,
					"en",
					"1",
					string.Empty,
					string.Empty,
					TAG_COUNT.ToString()};
			}
		}

		/// <summary>
		/// Reply news message format
		/// </summary>
		public abstract class Reply_News
		{
            /// <summary>
            /// Carries no SESSION_ID, unlike the request it answers to by name.
            /// </summary>
            public const string MSG_TYPE_VALUE = "REPLY_REQ_NEWS";
            public const string NEWS_LANG = "NEWS_LANG";
            public const string NEWS_COMPRESSION = "NEWS_COMPRESSION";
            public const string NEWS_COUNT = "NEWS_COUNT";
            public const string NEWS_MSG = "NEWS_MSG";
            public const int TAG_COUNT = 7;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Reply_News()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // reply news message part
                    NEWS_LANG,
                    NEWS_COMPRESSION,
                    NEWS_COUNT,
                    NEWS_MSG,
                    "TAG_COUNT"};

                // NEWS_COUNT starts at "0" and NEWS_MSG empty, so a reply filled only from
                // defaults reports zero items.
                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // reply news message part
                    "en",
                    "1",
                    "0",
                    string.Empty,
                    TAG_COUNT.ToString()};
            }
        }

		/// <summary>
		/// unsubscribe news message format
		/// </summary>
		public abstract class Unsubscribe_News
		{
            /// <summary>
            /// Unlike the subscribe, poll and request messages, NEWS_LANG has no "en" default here,
            /// so both body tags start empty.
            /// </summary>
            public const string MSG_TYPE_VALUE = "UNSUBSCRIBE_NEWS";

            public const string SESSION_ID = "SESSION_ID";
            public const string NEWS_LANG = "NEWS_LANG";
            public const int TAG_COUNT = 5;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Unsubscribe_News()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // unsubscribe news message part
                    SESSION_ID,
                    NEWS_LANG,
                    "TAG_COUNT"};

                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // unsubscribe news message part
                    string.Empty,
                    string.Empty,
                    TAG_COUNT.ToString()};
            }
        }


		/// <summary>
		/// publish news message format
		/// </summary>
		public abstract class Publish_News
		{
            public const string MSG_TYPE_VALUE = "PUBLISH_NEWS";
			public const string NEWS_CHARSET = "NEWS_CHARSET";
			public const string NEWS_COMPRESSION = "NEWS_COMPRESSION";
			public const string NEWS_FULLUPDATE = "NEWS_FULLUPDATE";
			public const string NEWS_COUNT = "NEWS_COUNT";
			public const string NEWS_MSG = "NEWS_MSG";
            /// <summary>
            /// Two header entries, five publish tags and the trailer: 8.
            /// </summary>
            public const int TAG_COUNT = 8;

			public static readonly string[] TAGS_KEY;
			public static readonly string[] TAGS_DEFAULT_VALUE;
			
			static Publish_News()
			{
				TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
					"MSG_TYPE",
					// publish news message part
					NEWS_CHARSET,
					NEWS_COMPRESSION,
					NEWS_FULLUPDATE,
					NEWS_COUNT,
					NEWS_MSG,
					"TAG_COUNT"};

				// The NEWS_CHARSET default is the WebName of the Encoding that
				// MarketCharset.Get(false, null) returns, read once while this constructor runs.
				// An exception thrown there surfaces as TypeInitializationException on this and on
				// every later read of Publish_News's static arrays.
				TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
					MSG_TYPE_VALUE,
					// publish news message part
					MessageConst.MarketCharset.Get(false, null).WebName,
					"1",
					string.Empty,
                    "0",
                    string.Empty,
					TAG_COUNT.ToString()};
			}
		}


		/// <summary>
		/// HeartBeat message format
		/// </summary>
		public abstract class Publish_HeartBeat
		{
            /// <summary>
            /// The smallest message: header, type and trailer only, so TAG_COUNT is 3 and each
            /// array has three entries.
            /// </summary>
            public const string MSG_TYPE_VALUE = "PUBLISH_HEARTBEAT";
            public const int TAG_COUNT = 3;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Publish_HeartBeat()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    "TAG_COUNT"};

                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Request news Story message format
        /// </summary>
        public abstract class Request_NewsStory
        {
            /// <summary>
            /// The client form of the story request, with CLIENT_CODE, BRANCH_CODE and IS_AGENT.
            /// Request_NewsStory_Dealer has LOGIN and PASSWORD in their place and no NEWS_LANG.
            /// </summary>
            public const string MSG_TYPE_VALUE = "REQ_NEWS_STORY";
            public const string SESSION_ID = "SESSION_ID";
            public const string CLIENT_CODE = "CLIENT_CODE";
            public const string BRANCH_CODE = "BRANCH_CODE";
            public const string IS_AGENT = "IS_AGENT";
            public const string NEWS_LANG = "NEWS_LANG";
            public const string NEWS_ID = "NEWS_ID";
            public const string NEWS_COMPRESSION = "NEWS_COMPRESSION";
            /// <summary>
            /// Two header entries, seven request tags and the trailer: 10.
            /// </summary>
            public const int TAG_COUNT = 10;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Request_NewsStory()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // request news message part
                    SESSION_ID,
                    CLIENT_CODE,
                    BRANCH_CODE,
                    IS_AGENT,
                    NEWS_LANG,
                    NEWS_ID,
                    NEWS_COMPRESSION,
                    "TAG_COUNT"};

                // NEWS_COMPRESSION, at index 8, is the only body tag with a default ("1").
                // NEWS_LANG, at index 6, stays empty.
                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // request news story part
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    "1",
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Request news Story dealer message format
        /// </summary>
        public abstract class Request_NewsStory_Dealer
        {
            public const string MSG_TYPE_VALUE = "REQ_NEWS_STORY_DEALER";
            public const string SESSION_ID = "SESSION_ID";
            public const string LOGIN = "LOGIN";
            public const string PASSWORD = "PASSWORD";
            public const string NEWS_ID = "NEWS_ID";
            public const string NEWS_COMPRESSION = "NEWS_COMPRESSION";
            /// <summary>
            /// Two header entries, five request tags and the trailer: 8.
            /// </summary>
            public const int TAG_COUNT = 8;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Request_NewsStory_Dealer()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // request news message part
                    SESSION_ID,
                    LOGIN,
                    PASSWORD,
                    NEWS_ID,
                    NEWS_COMPRESSION,
                    "TAG_COUNT"};

                // The "1" at index 6 matches NEWS_COMPRESSION at index 6 of TAGS_KEY, after
                // SESSION_ID, LOGIN, PASSWORD and NEWS_ID at indexes 2 to 5.
                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // request news story dealer part
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    "1",
                    TAG_COUNT.ToString()};
            }
        }

		/// <summary>
		/// Request reply message format
		/// </summary>
		public abstract class Request_Reply
		{
			/// <summary>
			/// One shape serves several replies, and these strings are the reply type names. The
			/// class has no MSG_TYPE_VALUE, so index 1 of TAGS_DEFAULT_VALUE is empty and the type
			/// is not set by the defaults.
			/// </summary>
			public const string SUBSCRIBE_NEWS_REPLY = "SUBSCRIBE_NEWS_REPLY";
			public const string UNSUBSCRIBE_NEWS_REPLY = "UNSUBSCRIBE_NEWS_REPLY";
            public const string REQUEST_NEWSSTORY_REPLY = "REQUEST_NEWSSTORY_REPLY";
            public const string REQUEST_CHART_REPLY = "REQUEST_CHART_REPLY";
			public const string POLL_NEWS_REPLY = "POLL_NEWS_REPLY";
			public const string REQUEST_NEWS_REPLY = "REQUEST_NEWS_REPLY";
			/// <summary>
			/// REPLY_STATUS is meant to take REPLY_STATUS_OK or REPLY_STATUS_FAIL. Its default is
			/// empty, which is neither of them.
			/// </summary>
			public const string REPLY_STATUS_TAG = "REPLY_STATUS";
			public const string REPLY_STATUS_OK = "OK";
			public const string REPLY_STATUS_FAIL = "FAIL";
			public const string REPLY_MSG_TAG = "REPLY_MSG";
            /// <summary>
            /// Two header entries, status, message and the trailer: 5.
            /// </summary>
            public const int TAG_COUNT = 5;

			public static readonly string[] TAGS_KEY;
			public static readonly string[] TAGS_DEFAULT_VALUE;
			
			static Request_Reply()
			{
				TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
					"MSG_TYPE",
					// request reply message part
					REPLY_STATUS_TAG,
					REPLY_MSG_TAG,
					"TAG_COUNT"};

				TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    string.Empty,
					// request reply message part
                    string.Empty,
					string.Empty,
                    TAG_COUNT.ToString()};
			}
		}

        /// <summary>
        /// Reply news Story message format
        /// </summary>
        public abstract class Reply_NewsStory
        {
            /// <summary>
            /// Story ids go under NEWSSTORY_ID here, not the NEWSSTORY_NEWSID of NewsStory_Format,
            /// although both classes use the NEWSSTORY tag for the story body.
            /// </summary>
            public const string MSG_TYPE_VALUE = "REPLY_NEWSSTORY";
            public const string NEWSSTORY_CHARSET = "NEWSSTORY_CHARSET";
            public const string NEWSSTORY_COMPRESSION = "NEWSSTORY_COMPRESSION";
            public const string NEWSSTORY_ID = "NEWSSTORY_ID";
            public const string NEWSSTORY = "NEWSSTORY";
            public const int TAG_COUNT = 7;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Reply_NewsStory()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    NEWSSTORY_CHARSET,
                    NEWSSTORY_COMPRESSION,
                    NEWSSTORY_ID,
                    NEWSSTORY,
                    "TAG_COUNT"};

                // Same charset default as Publish_News, computed separately in this constructor.
                // NEWSSTORY_COMPRESSION starts at "1"; the id and the story start empty.
                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    MarketCharset.Get(false, null).WebName,
                    "1",
                    string.Empty,
                    string.Empty,
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Subscribe Chart message format
        /// </summary>
        public abstract class Subscribe_Chart
        {
            public const string MSG_TYPE_VALUE = "SUBSCRIBE_CHART";
            public const string SESSION_ID = "SESSION_ID";
            /// <summary>
            /// The constant is named REQUEST_ID, but its value, and so the wire tag, is CHART_ID.
            /// That is the same tag Unsubscribe_Chart and Publish_Chart use, and all three default
            /// it to "-1".
            /// </summary>
            public const string REQUEST_ID = "CHART_ID";
            public const string CHART_DESC = "CHART_DESC";
            public const string CHART_INTERVAL = "CHART_INTERVAL";
            public const string CHART_POINT = "CHART_POINT";
            public const string CHART_COMPRESSION = "CHART_COMPRESSION";
            /// <summary>
            /// Two header entries, six subscribe tags and the trailer: 9.
            /// </summary>
            public const int TAG_COUNT = 9;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Subscribe_Chart()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // subscribe chart message part
                    SESSION_ID,
                    REQUEST_ID,
                    CHART_DESC,
                    CHART_INTERVAL,
                    CHART_POINT,
                    CHART_COMPRESSION,
                    "TAG_COUNT"};

                // "-1" at index 3 lines up with REQUEST_ID, and "1" at index 7 with
                // CHART_COMPRESSION. Description, interval and point at indexes 4 to 6 start
                // empty.
                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // subscribe chart message part
                    string.Empty,
                    "-1",
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    "1",
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Unsubscribe Chart message format
        /// </summary>
        public abstract class Unsubscribe_Chart
        {
            public const string MSG_TYPE_VALUE = "UNSUBSCRIBE_CHART";
            public const string SESSION_ID = "SESSION_ID";
            public const string CHART_ID = "CHART_ID";
            public const int TAG_COUNT = 5;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Unsubscribe_Chart()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // unsubscribe chart message part
                    SESSION_ID,
                    CHART_ID,
                    "TAG_COUNT"};

                // CHART_ID at index 3 defaults to "-1", the same as in Subscribe_Chart and
                // Publish_Chart.
                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // unsubscribe chart message part
                    string.Empty,
                    "-1",
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Request chart message format
        /// </summary>
        public abstract class Request_Chart
        {
            /// <summary>
            /// Unlike Subscribe_Chart, there is no SESSION_ID or CHART_ID. Only the description,
            /// interval, point and compression tags follow the type.
            /// </summary>
            public const string MSG_TYPE_VALUE = "REQ_CHART";
            public const string CHART_DESC = "CHART_DESC";
            public const string CHART_INTERVAL = "CHART_INTERVAL";
            public const string CHART_POINT = "CHART_POINT";
            public const string CHART_COMPRESSION = "CHART_COMPRESSION";
            /// <summary>
            /// Two header entries, four chart tags and the trailer: 7.
            /// </summary>
            public const int TAG_COUNT = 7;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Request_Chart()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // request chart message part
                    CHART_DESC,
                    CHART_INTERVAL,
                    CHART_POINT,
                    CHART_COMPRESSION,
                    "TAG_COUNT"};

                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // request chart message part
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    "1",
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// poll MS status message format
        /// </summary>
        public abstract class Poll_MS_Status
        {
            public const string MSG_TYPE_VALUE = "POLL_MS_STATUS";
            public const string SESSION_ID = "SESSION_ID";
            /// <summary>
            /// Two header entries, SESSION_ID and the trailer: 4.
            /// </summary>
            public const int TAG_COUNT = 4;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Poll_MS_Status()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
					"MSG_TYPE",
					// poll MS status message part
					SESSION_ID,
					"TAG_COUNT"};

                TAGS_DEFAULT_VALUE = new string[] {
					//--- generic part
					"DALSATRA",
					MSG_TYPE_VALUE,
					// poll MS status message part
					string.Empty,
					TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Reply MS Status message format
        /// </summary>
        public abstract class Reply_MS_Status
        {
            public const string MSG_TYPE_VALUE = "REPLY_MS_STATUS";
            public const string MS_STATUS = "MS_STATUS";
            /// <summary>
            /// Two header entries, MS_STATUS and the trailer: 4. MS_STATUS starts empty.
            /// </summary>
            public const int TAG_COUNT = 4;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Reply_MS_Status()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // reply MS status message part
                    MS_STATUS,
                    "TAG_COUNT"};

                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // reply MS status message part
                    string.Empty,
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Chart Format for parsing
        /// </summary>
        public abstract class Chart_Format
        {
            /// <summary>
            /// The same body tags as Publish_Chart, in the same order, minus CHART_ID, under the
            /// type ACK_CHART. The description tag is CHART_CURRDESC, not the CHART_DESC of the
            /// subscribe and request forms.
            /// </summary>
            public const string MSG_TYPE_VALUE = "ACK_CHART";
            public const string CHART_ROW_COUNT = "CHART_ROW_COUNT";
            public const string CHART_CURRDESC = "CHART_CURRDESC";
            public const string CHART_INTERVAL = "CHART_INTERVAL";
            public const string CHART_POINT = "CHART_POINT";
            public const string CHART_DATA = "CHART_DATA";
            public const string CHART_COMPRESSION = "CHART_COMPRESSION";
            /// <summary>
            /// Two header entries, six chart tags and the trailer: 9.
            /// </summary>
            public const int TAG_COUNT = 9;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Chart_Format()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // chart message part
                    CHART_ROW_COUNT,
                    CHART_CURRDESC,
                    CHART_INTERVAL,
                    CHART_POINT,
                    CHART_DATA,
                    CHART_COMPRESSION,
                    "TAG_COUNT"};

                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // chart message part
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    "1",
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Publish Chart message format
        /// </summary>
        public abstract class Publish_Chart
        {
            public const string MSG_TYPE_VALUE = "PUBLISH_CHART";
            public const string CHART_ID = "CHART_ID";
            public const string CHART_ROW_COUNT = "CHART_ROW_COUNT";
            public const string CHART_CURRDESC = "CHART_CURRDESC";
            public const string CHART_INTERVAL = "CHART_INTERVAL";
            public const string CHART_POINT = "CHART_POINT";
            public const string CHART_DATA = "CHART_DATA";
            public const string CHART_COMPRESSION = "CHART_COMPRESSION";
            /// <summary>
            /// Two header entries, seven chart tags and the trailer: 10, one more than Chart_Format
            /// because of CHART_ID.
            /// </summary>
            public const int TAG_COUNT = 10;

            public static readonly string[] TAGS_KEY;
            public static readonly string[] TAGS_DEFAULT_VALUE;

            static Publish_Chart()
            {
                TAGS_KEY = new string[]{
					//--- generic part
					"ASX",
                    "MSG_TYPE",
                    // publish chart message part
                    CHART_ID,
                    CHART_ROW_COUNT,
                    CHART_CURRDESC,
                    CHART_INTERVAL,
                    CHART_POINT,
                    CHART_DATA,
                    CHART_COMPRESSION,
                    "TAG_COUNT"};

                // "-1" at index 2 lines up with CHART_ID, and "1" at index 8 with
                // CHART_COMPRESSION.
                TAGS_DEFAULT_VALUE = new string[]{
					//--- generic part
					"DALSATRA",
                    MSG_TYPE_VALUE,
                    // publish chart message part
                    "-1",
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    "1",
                    TAG_COUNT.ToString()};
            }
        }

        /// <summary>
        /// Chart interval definitions
        /// </summary>
        public abstract class QuoteData_Interval
        {
            /// <summary>
            /// Interval codes are ints, while every CHART_INTERVAL tag holds text. The middle
            /// column of qsInterval gives each code as its decimal string, for example 1440 as
            /// "1440".
            /// </summary>
            public const int CHART_INTERVAL_TICK = 0;
            public const int CHART_INTERVAL_1_MIN = 1;
            public const int CHART_INTERVAL_5_MIN = 5;
            public const int CHART_INTERVAL_15_MIN = 15;
            public const int CHART_INTERVAL_30_MIN = 30;
            public const int CHART_INTERVAL_HOURLY = 60;
            public const int CHART_INTERVAL_4_HOURLY = 240;
            public const int CHART_INTERVAL_DAILY = 1440;
            public const int CHART_INTERVAL_WEEKLY = 32767;
            public const int CHART_INTERVAL_MONTHLY = 31; // 31 is stored for monthly

            /// <summary>
            /// Ten codes, in the same order as the ten rows of qsInterval, so index i here matches
            /// row i there. The order is not ascending, since 31 comes after 32767, so finding a
            /// code by value means scanning rather than binary search.
            /// </summary>
            public static readonly int[] qsPoint = new int[] { 
                CHART_INTERVAL_TICK, CHART_INTERVAL_1_MIN, CHART_INTERVAL_5_MIN, 
                CHART_INTERVAL_15_MIN, CHART_INTERVAL_30_MIN, CHART_INTERVAL_HOURLY, 
                CHART_INTERVAL_4_HOURLY, CHART_INTERVAL_DAILY, CHART_INTERVAL_WEEKLY,
                CHART_INTERVAL_MONTHLY};

            /// <summary>
            /// Each row holds a label, the code as text and a span text. Rows 0 and 1 share the
            /// label "1 Minute" and the span "24 Hour" and differ only in code, 0 against 1, so a
            /// search by label stops at row 0.
            /// </summary>
            public static readonly string[][] qsInterval =
                        new string[][]
                        {
                           new string[] {"1 Minute" , "0", "24 Hour"},
                           new string[] {"1 Minute" , "1", "24 Hour"},   
                           new string[] {"5 Minute" , "5", "7 Day"},  
			               new string[] {"15 Minute" , "15", "15 Day"},  
                           new string[] {"30 Minute" , "30", "15 Day"}, 
                           new string[] {"Hourly", "60", "2 Month"}, 
                           new string[] {"4 Hourly", "240", "4 Month"},
                           new string[] {"Daily", "1440", "6 Month"},     
                           new string[] {"Weekly", "32767", "52 Week"},       	
                           new string[] {"Year to date", "31", "1 Year"}         	
                        };
        }
    }
}
