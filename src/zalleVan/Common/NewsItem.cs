/*
 * Holds one news headline's metadata in properties that only the class itself can set, through one
 * of three constructors. Equality and hashing use newsID alone, while ordering puts the most
 * recently updated items first. The headline is turned into bytes in the item's own charset,
 * falling back to UTF-8. ToHeadlineTRecord copies the headline fields into a teldaRex.Rec.TRecord
 * under numeric keys.
 */
using System;

namespace zalleVan.Common
{
    public class NewsItem : IComparable
    {
        public string newsID { get; private set; }
        public DateTime lastUpdate { get; private set; }
        public DateTime create { get; private set; }
        public string lang { get; private set; }
        public string headline { get; private set; }
        public string story { get; private set; }
        public string charset { get; private set; }
        public int timezone { get; private set; }
        public bool isWithStory { get; private set; }

        public NewsItem(string newsID, DateTime lastUpdate, DateTime create, string lang, string headline, string story, string charset, int timezone, bool isWithStory)
        {
            this.newsID = newsID;
            this.lastUpdate = lastUpdate;
            this.create = create;
            this.lang = lang;
            this.headline = headline;
            this.story = story;
            this.charset = charset;
            this.timezone = timezone;
            this.isWithStory = isWithStory;
        }

        /// <summary>
        /// Leaves story null, so an item built here carries no story text even when isWithStory is
        /// true.
        /// </summary>
        public NewsItem(string newsID, DateTime lastUpdate, DateTime create, string lang, string headline, string charset, int timezone, bool isWithStory)
        {
            this.newsID = newsID;
            this.lastUpdate = lastUpdate;
            this.create = create;
            this.lang = lang;
            this.headline = headline;
            this.charset = charset;
            this.timezone = timezone;
            this.isWithStory = isWithStory;
        }

        /// <summary>
        /// Leaves story null and isWithStory at its default of false, so ToHeadlineTRecord reports
        /// the item as having no story.
        /// </summary>
        public NewsItem(string newsID, DateTime lastUpdate, DateTime create, string lang, string headline, string charset, int timezone)
        {
            this.newsID = newsID;
            this.lastUpdate = lastUpdate;
            this.create = create;
            this.lang = lang;
            this.headline = headline;
            this.charset = charset;
            this.timezone = timezone;
        }

        /// <summary>
        /// Two items with the same newsID are equal even if their timestamps or headlines differ,
        /// and GetHashCode agrees by hashing that same field; null or any non-NewsItem gives false.
        /// </summary>
        public override bool Equals(object o)
        {
            var newsItem = o as NewsItem;
            return newsItem != null && newsItem.newsID.Equals(newsID);
        }

        public override int GetHashCode() 
        {
            return newsID.GetHashCode();
        }

        public virtual int CompareTo(object o)
        {
            var newsStoryItem = o as NewsItem;
            if (newsStoryItem != null)
            {
                int result = lastUpdate.CompareTo(newsStoryItem.lastUpdate);
                if (result == 0)
                {
                    // Items updated at the same instant are told apart by an ordinal comparison of
                    // their IDs, so the order is the same under any culture.
                    result = String.CompareOrdinal(newsID, newsStoryItem.newsID);
                }
                // The sign is flipped so sorting is newest first: if this item was updated at
                // 10:00 and the other at 11:00, result is negative and 1 is returned, placing this
                // item after the newer one; the ID tie-break is flipped the same way.
                if (result == 0)
                {
                    return 0;
                }
                else if (result < 0)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }

            throw new ArgumentException("Object is not an instance of NewsItem.");
        }

        //if unsupported charset is sent, we should fallback to utf-8
        public virtual byte[] GetDecodedHeadline() 
        {
            try
            {
                // GetEncoding throws ArgumentException for an unknown charset name and its
                // subclass ArgumentNullException for a null one; both are caught below and the
                // headline is encoded as UTF-8 instead.
                return System.Text.Encoding.GetEncoding(charset).GetBytes(headline);
            }
            catch (System.Text.EncoderFallbackException)
            {
                return System.Text.Encoding.UTF8.GetBytes(headline);
            }
            catch (ArgumentException)
            {
                return System.Text.Encoding.UTF8.GetBytes(headline);
            }
        }

        public virtual teldaRex.Rec.TRecord ToHeadlineTRecord()
        {
            var record = new teldaRex.Rec.TRecord();
            // Only these five fields are copied under fixed numeric keys; story, charset, lang and
            // timezone are left out.
            record.Add(1001, newsID);
            record.Add(1004, lastUpdate);
            record.Add(1005, create);
            record.Add(1006, headline);
            record.Add(1009, isWithStory);
            return record;
        }
    }

}
