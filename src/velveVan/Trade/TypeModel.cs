/*
 * Base for enumeration-like types whose fixed instances carry a numeric code and text; printing
 * gives the text, hashing the code.
 */
using System;

namespace velveVan.Trade
{
    public abstract class TypeModel
    {
        public int Type { get; internal set; }
        public string Desc { get; internal set; }

        public override string ToString()
        {
            return Desc;
        }

        public override int GetHashCode()
        {
            return Type;
        }
    }

}
