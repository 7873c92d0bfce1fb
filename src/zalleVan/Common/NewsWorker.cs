/*
 * Static checks for news-related messages that have already been parsed into tag-to-value
 * dictionaries, plus a parser that turns one delimited news record into a NewsItem. Each validator
 * first checks the dictionary against a tag list from MessageConst through
 * Utilities.ValidateMessageTagValue, then checks individual field values. A failed check surfaces
 * as an exception, so the bool result is true whenever a validator returns. AppendNewsItem splits
 * a record into fields, checks them against the News_Format tags, then converts them and adds one
 * item to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;


using zalleVan.Exception;

namespace zalleVan.Common
{
    public class NewsWorker : MessageConst
    {
        public NewsWorker()
        {
        }

        /// <summary>
        /// The four Request_Reply validators have identical bodies: check the tags, then check
        /// REPLY_STATUS.
        /// </summary>
        public static bool ValidateSubscriptionReply(Dictionary<string, string> cmd)
        {
            Utilities.ValidateMessageTagValue(cmd, MessageConst.Request_Reply.TAGS_KEY);
            // The dictionary indexer throws KeyNotFoundException if REPLY_STATUS is absent and the
            // tag check before it let the message through.
            Utilities.ValidateReplyStatus(cmd[ "REPLY_STATUS" ]);
            return true;
        }

        public static bool ValidateRequestNewsStoryReply(Dictionary<string, string> cmd)
        {
            Utilities.ValidateMessageTagValue(cmd, MessageConst.Request_Reply.TAGS_KEY);
            Utilities.ValidateReplyStatus(cmd[ "REPLY_STATUS" ]);
            return true;
        }

        public static bool ValidateNewsContributionReply(Dictionary<string, string> cmd)
        {
            Utilities.ValidateMessageTagValue(cmd, MessageConst.Request_Reply.TAGS_KEY);
            Utilities.ValidateReplyStatus(cmd[ "REPLY_STATUS" ]);
            return true;
        }

        public static bool ValidateUnsubscriptionReply(Dictionary<string, string> cmd)
        {
            Utilities.ValidateMessageTagValue(cmd, MessageConst.Request_Reply.TAGS_KEY);
            Utilities.ValidateReplyStatus(cmd[ "REPLY_STATUS" ]);
            return true;
        }

        /// <summary>
        /// A publication is checked for charset, compression and two numeric fields. The numeric
        /// fields are only tested with Utilities.IsNumeric here and are not converted.
        /// </summary>
        public static bool ValidateNewsPublication(Dictionary<string, string> cmd)
        {
            Utilities.ValidateMessageTagValue(cmd, MessageConst.Publish_News.TAGS_KEY);
            Utilities.ValidateCharset(cmd[ "NEWS_CHARSET" ]);
            Utilities.ValidateCompressionCode(cmd[ "NEWS_COMPRESSION" ]);
            if(!Utilities.IsNumeric(cmd[ "NEWS_FULLUPDATE" ]))
                throw new InvalidMessageFormatException(null, null, "NEWS_FULLUPDATE is not an integer");
            if(!Utilities.IsNumeric(cmd[ "NEWS_COUNT" ]))
                throw new InvalidMessageFormatException(null, null, "NEWS_COUNT is not an integer");
            return true;
        }

       

        /// <summary>
        /// Unlike a publication, a news reply is checked for a language code rather than a charset,
        /// and it has no full-update field.
        /// </summary>
        public static bool ValidateNewsReply(Dictionary<string, string> cmd)
        {
            Utilities.ValidateMessageTagValue(cmd, MessageConst.Reply_News.TAGS_KEY);
            Utilities.ValidateLanguageCode(cmd[ "NEWS_LANG" ]);         
            Utilities.ValidateCompressionCode(cmd[ "NEWS_COMPRESSION" ]);
            if(!Utilities.IsNumeric(cmd[ "NEWS_COUNT" ]))
                throw new InvalidMessageFormatException(null, null, "NEWS_COUNT is not an integer");
            return true;
        }

        public static bool ValidateNewsStoryReply(Dictionary<string, string> cmd)
        {
            Utilities.ValidateMessageTagValue(cmd, MessageConst.Reply_NewsStory.TAGS_KEY);
            Utilities.ValidateCharset(cmd[ "NEWSSTORY_CHARSET" ]);
            Utilities.ValidateCompressionCode(cmd[ "NEWSSTORY_COMPRESSION" ]);
            return true;
        }



        public static void AppendNewsItem(List<NewsItem> newsList, string news, string charset)
        {
            Dictionary<string, string> newsItemFields = new Dictionary<string, string>();

            foreach(string desc in news.Split('\u001D'))
            {
                // An empty segment, such as one left by a trailing U+001D, has no U+001E, so it is
                // rejected here.
                if(desc.IndexOf('\u001E'.ToString()) < 0)
                    throw new InvalidMessageFormatException(null, null, "DESC_DELIMITER not found");
                string[] parts = desc.Split('\u001E');
                // Only the first two pieces are kept, and anything after a second U+001E is
                // dropped. A repeated tag makes Dictionary.Add throw ArgumentException.
                newsItemFields.Add(parts[ 0 ], parts[ 1 ]);
            }
            Utilities.ValidateMessageTagValue(newsItemFields, MessageConst.News_Format.TAGS_KEY);
            // DateTime.Parse and int.Parse throw FormatException on malformed text. When that
            // happens, nothing is added to newsList.
            newsList.Add(new NewsItem(newsItemFields[ "NEWS_ID" ],
                                      DateTime.Parse(newsItemFields[ "NEWS_LASTUPDATE" ]),
                                      DateTime.Parse(newsItemFields[ "NEWS_CREATE" ]),
                                      newsItemFields[ "NEWS_LANG" ],
                                      newsItemFields[ "NEWS_HEADLINE" ],
                                      charset,
                                      int.Parse(newsItemFields[ "NEWS_TIMEZONE" ])));
        }
    }
}
