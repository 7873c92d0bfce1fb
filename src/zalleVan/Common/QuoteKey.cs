/*
 * Pairs an interval with a product string as a hash key. Two keys are equal only when both parts
 * match, and the hash adds the interval to the product's hash, so a null product makes GetHashCode
 * throw.
 */
using System;
using System.Collections.Generic;
namespace zalleVan.Common
{
    //Immutable key class to allow fast look-up in an HashSet
    public class QuoteKey
    {
        public int interval { get; private set; }
        public string product { get; private set; }

        public QuoteKey(int interval,string product)
        {
            this.interval = interval;
            this.product = product;
        }

        public override int GetHashCode()
        {
            return product.GetHashCode() + interval;
        }

        public override bool Equals(object obj)
        {
			QuoteKey other = obj as QuoteKey;
			return other == null ? false : interval == other.interval && product.Equals(other.product);			
        }
    }
}
