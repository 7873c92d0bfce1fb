/*
 * Holds the full story text for one news item. Equality, hashing and ordering all use newsID
 * alone. GetDecodedStory turns the story into bytes in its declared charset, falling back to UTF-8
 * when that charset cannot be used.
 */
using System;
using System.Text;

namespace zalleVan.Common
{
    public class NewsStoryItem: IComparable
    {
        public string newsID
        {
            get;
            private set;
        }

        public string story
        {
            get;
            private set;
        }

        public string charset
        {
            get;
            private set;
        }

        public NewsStoryItem(string newsID, string story, string charset)
        {
            this.newsID = newsID;
            this.story = story;
            this.charset = charset;
        }

        //if unsupported charset is sent, we should fallback to utf-8
        public virtual byte[] GetDecodedStory()
        {
            try
            {
                // An unknown or null charset makes GetEncoding throw ArgumentException or its
                // subclass ArgumentNullException, and the catches below then encode the story as
                // UTF-8 instead of failing.
                return System.Text.Encoding.GetEncoding(charset).GetBytes(story);
            }
            catch (System.Text.EncoderFallbackException)
            {
                return System.Text.Encoding.UTF8.GetBytes(story);
            }
            catch (ArgumentException)
            {
                return System.Text.Encoding.UTF8.GetBytes(story);
            }
        }

        public override bool Equals(object o)
        {
            var newsStoryItem = o as NewsStoryItem;
            return newsStoryItem != null && newsStoryItem.newsID.Equals(newsID);
        }

        public override int GetHashCode()
        {
            return newsID.GetHashCode();
        }

        public virtual int CompareTo(object o)
        {
            var newsStoryItem = o as NewsStoryItem;
            if (newsStoryItem != null)
                return String.CompareOrdinal(newsID, newsStoryItem.newsID);
            throw new ArgumentException("Object for comparison is not an instance of NewsStoryItem.");
        }
    }
}
