/*
 * Picks the character encoding used when a field is written as text: a per-tag override wins when
 * present and non-null, otherwise the numeric or string encoding is chosen by the caller's flag.
 * DefaultEncoding hands out one shared instance with UTF-8 for strings and US-ASCII for numerics,
 * created on first call.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace teldaRex.Rec
{
    /*
     * Encodings are based on tag type, string or numeric.
     * String		- Default to UTF-8.
     * Numerics		- Default to US-ASCII.
     * Explicit      - Default per field, this allows transport overrides
     * */

    public class TEncoding
    {
        public TEncoding()
        {
            m_csString = Encoding.GetEncoding("UTF-8");
            m_csNumeric = Encoding.GetEncoding("US-ASCII");
        }

        public TEncoding(Encoding csString, Encoding csNumeric)
            : this(csString, csNumeric, null)              
        {
        }

        public TEncoding(Encoding csString, Encoding csNumeric, Dictionary<int, Encoding> overrideMap)
        {
            m_csString = Encoding.GetEncoding("UTF-8");
            m_csNumeric = Encoding.GetEncoding("US-ASCII");

            m_csString = csString;
            m_csNumeric = csNumeric;
            m_overrideMap = overrideMap;
        }

        public Encoding Get(bool numeric, int? tag)
        {
            // A null tag or absent map skips overrides; a map entry holding null also falls
            // through to the numeric or string choice.
            if (m_overrideMap != null && tag != null)
            {
                Encoding csPerTag;
                if (m_overrideMap.TryGetValue(tag.Value, out csPerTag) && csPerTag != null)
                    return csPerTag;
            }

            if (numeric == true)
                return m_csNumeric;

            return m_csString;
        }

        public string GetCharsetName(bool numeric, int? tag)
        {
            // Returns the encoding's WebName, such as utf-8 or us-ascii, or null when a
            // constructor was given a null encoding and no override applies.
            Encoding encoding = Get(numeric, tag);
            if (encoding != null)
                return encoding.WebName;
            return null;
        }

        public static TEncoding DefaultEncoding()
        {
            if (m_defaultEncoding == null)
            {
                m_defaultEncoding = new TEncoding();
            }
            return m_defaultEncoding;
        }

        private Encoding m_csString;
        private Encoding m_csNumeric;
        private Dictionary<int, Encoding> m_overrideMap;
        private static TEncoding m_defaultEncoding;
    }
}
