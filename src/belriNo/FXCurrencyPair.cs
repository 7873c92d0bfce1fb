using belriNo.Abstractmodel;
using System;

namespace belriNo
{
    /// <summary>
    /// A currency pair describes the product information supported by the chartbook.
    /// </summary>
    public class FXCurrencyPair
    {
        /// <summary>
        /// This name is copied into sObjName on every instance and sent as the packet objName, so
        /// changing it changes what the server receives.
        /// </summary>
        public static readonly string OBJECT_NAME = "FXCurrencyPair";
        
        /// <summary>
        /// Get or set the object name. 
        /// Always keep this as "FXCurrencyPair" and send it as server pakcet objName value.
        /// </summary>
        public string sObjName { private set; get; }

        /// <summary>
        /// Get product ID in the server DB
        /// </summary>
        public int nMarketCode { private set; get; }

        /// <summary>
        /// Get product description. For summary page
        /// </summary>
        public string sDescription { private set; get; }

        /// <summary>
        /// Get min. 1 code Market type.
        /// </summary>
        public int nMarketType { private set; get; }

        /// <summary>
        /// Get Loss gain info. for Bid side
        /// </summary>
        public int nBidSide { private set; get; }

        /// <summary>
        /// Get Loss gain info. for ask side
        /// </summary>
        public int nAskSide { private set; get; }

        /// <summary>
        /// Decimal A determine received by tick side. (bid, ask). if 3, 123.333; if 4 123.3333
        /// </summary>
        public int nDecimal { private set; get; }

        /// <summary>
        /// Get description for quote and pair names. 
        /// </summary>
        public string sQSDescription { private set; get; }

        /// <summary>
        /// Every property has a private setter, so a pair never changes after construction; that
        /// keeps Equals and GetHashCode stable while it sits in a hash-based collection.
        /// </summary>
        public FXCurrencyPair(int nMarketCode, string sDescription, int nMarketType, int nBidSide, int nAskSide, int nDecimal, string sQSDescription)
        {
            sObjName = OBJECT_NAME;
            this.nMarketCode = nMarketCode;
            this.sDescription = sDescription;
            this.nMarketType = nMarketType;
            this.nBidSide = nBidSide;
            this.nAskSide = nAskSide;
            // nDecimal is the number of digits after the point in bid and ask ticks, for example 3
            // gives 123.333 and 4 gives 123.3333.
            this.nDecimal = nDecimal;
            this.sQSDescription = sQSDescription;
        }

        /// <summary>
        /// Shows the product description, for example where the pair appears in a list.
        /// </summary>
        public override string ToString()
        {
            return sDescription;
        }

        /// <summary>
        /// Identity rests on nMarketCode alone: two pairs with the same code are equal even if
        /// their descriptions or decimals differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is FXCurrencyPair)) return false;
            return ((FXCurrencyPair)obj).nMarketCode.Equals(this.nMarketCode);
        }

        /// <summary>
        /// Returns a string that represents the current object name.
        /// </summary>
        /// <returns>A string that represents the current object name.</returns>
        public virtual string GetObjName()
        {
            return sObjName;
        }

        /// <summary>
        /// Returning nMarketCode keeps the hash consistent with Equals, since both depend only on
        /// the market code.
        /// </summary>
        public override int GetHashCode()
        {
            return nMarketCode;
        }
    }
}
