/*
 * Carries the details of a market order through an event: client code, product, side, size,
 * optional bid and ask prices, an optional maximum deviation and a text for that deviation. The
 * constructor sets every value once, and the properties only read them back, so a handler sees the
 * same data for the whole life of the object.
 */
using System;

namespace Lanvibex.MideNia.Quote
{
    public class MarketOrderEventArgs : EventArgs
    {
        #region Members
        private string sClientCode;
        private string sQSProduct;
        private int nSide;
        private decimal numSize;
        /// <summary>
        /// Bid and Ask are nullable, so either price may be absent, and handlers must check
        /// HasValue before reading it.
        /// </summary>
        private decimal? numBid;
        private decimal? numAsk;
        /// <summary>
        /// The maximum deviation may also be null, separately from its description string.
        /// </summary>
        private int? nMaxDev;
        private string sMaxDevPointDesc;


        #endregion


        #region Properties
        public string ClientCode
        {
            get
            {
                return sClientCode;
            }
        }

        public string QSProduct
        {
            get
            {
                return sQSProduct;
            }
        }

        public int Side
        {
            get
            {
                return nSide;
            }
        }

        public decimal Size
        {
            get
            {
                return numSize;
            }
        }

        public decimal? Bid
        {
            get
            {
                return numBid;
            }
        }

        public decimal? Ask
        {
            get
            {
                return numAsk;
            }
        }

        public int? MaxDev
        {
            get
            {
                return nMaxDev;
            }
        }

        public string MaxDevPointDesc
        {
            get
            {
                return sMaxDevPointDesc;
            }
        }

        #endregion


        #region Constructors
        /// <summary>
        /// Each argument is stored as given, with no checks, so null strings, any int side and zero
        /// or negative sizes pass through unchanged.
        /// </summary>
        public MarketOrderEventArgs(string sClientCode, string sQSProduct, int nSide, decimal numSize, decimal? numBid, decimal? numAsk, int? nMaxDev, string sMaxDevPointDesc)
        {
            this.sClientCode = sClientCode;
            this.sQSProduct = sQSProduct;
            this.nSide = nSide;
            this.numSize = numSize;
            this.numBid = numBid;
            this.numAsk = numAsk;
            this.nMaxDev = nMaxDev;
            this.sMaxDevPointDesc = sMaxDevPointDesc;
        }

        #endregion
    }
}
