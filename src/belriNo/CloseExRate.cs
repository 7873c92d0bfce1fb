/*
 * Holds the closing exchange rate from one market to another, with an optional second target
 * market and rate, and builds it either from explicit values or by reading tagged fields out of an
 * NRecord. Any failure while reading the record is rethrown as a MessageException. Equality and
 * hashing look only at the market code, the target market code and the last-update time, so the
 * rates and type do not take part. ToString gives a short comma-separated summary.
 */
namespace belriNo
{
    using System;
    using System.Text;
    using teldaRex;
    using teldaRex.Rec;

    public class CloseExRate
    {                
        /// <summary>
        /// Copied into sObjName by the record constructor and used in its parse-failure message.
        /// </summary>
        public static readonly string OBJECT_NAME = "CloseExRate";
        /// <summary>
        /// Only the record constructor sets this; after the value constructor it stays null.
        /// </summary>
        public string sObjName { get; set; }
        public int nMarketCode { get; set; }
        public int nMarketCodeExRate { get; set; }
        public decimal? numExchangeRate { get; set; }
        
        /// <summary>
        /// The record constructor stores -1 here when the record has no value for this tag.
        /// </summary>
        public int nMarketCodeExRate2 { get; set; }
        public decimal? numExchangeRate2 { get; set; }
        
        public int nType { get; set; }
        public DateTime? dtLastUpdate { get; set; }

        /// <summary>The market the rate converts to.</summary>
        public int nToMarketCode { get { return nMarketCodeExRate; } }

        /// <summary>Closing prices of this market and of the market it converts to.</summary>
        public decimal dClosingBuyPrice { get; set; }
        /// <summary>
        /// Neither constructor sets the four closing prices, so they stay 0 until a caller assigns
        /// them.
        /// </summary>
        public decimal dClosingSellPrice { get; set; }
        public decimal dToClosingBuyPrice { get; set; }
        public decimal dToClosingSellPrice { get; set; }

        /// <summary>
        /// Takes every value as given and leaves sObjName null.
        /// </summary>
        public CloseExRate(int nMarketCode, int nMarketCodeExRate, decimal? numExchangeRate, int nType, DateTime? dtLastUpdate
            , int nMarketCodeExRate2
            , decimal? numExchangeRate2
            )
        {
            this.nMarketCode = nMarketCode;
            this.nMarketCodeExRate = nMarketCodeExRate;
            this.numExchangeRate = numExchangeRate;
            this.nType = nType;
            this.dtLastUpdate = dtLastUpdate;
            this.nMarketCodeExRate2 = nMarketCodeExRate2;
            this.numExchangeRate2 = numExchangeRate2;
        }

        public CloseExRate(NRecord rec)
        {
            try
            {
                sObjName = OBJECT_NAME;
                // Calling .Value on a missing required tag throws, and the catch below turns that
                // into a MessageException; the rate tags instead stay null when absent.
                nMarketCode = (rec.GetIntValueByTag("nMarketCode")).Value;
                nMarketCodeExRate = (rec.GetIntValueByTag("nMarketCodeExRate")).Value;
                numExchangeRate = rec.GetDecimalValueByTag("numExchangeRate");
                
                nMarketCodeExRate2 = rec.GetIntValueByTag("nMarketCodeExRate2") ?? -1;
                numExchangeRate2 = rec.GetDecimalValueByTag("numExchangeRate2");
                
                nType = (rec.GetIntValueByTag("nType")).Value;
                dtLastUpdate = rec.GetTimestampValueByTag("dtLastUpdate");
            }

            #pragma warning disable RCS1075
            catch (Exception ex)
            {
                // Keeps the original exception as the inner exception so the cause is not lost.
                throw new MessageException("Failed to parse " + OBJECT_NAME, ex);
            }
            #pragma warning restore RCS1075
        }

        public override bool Equals(object o)
        {
            if (o is CloseExRate)
            {
                // Two rates for the same market pair and update time are equal even if
                // numExchangeRate or nType differ.
                return nMarketCode.Equals(((CloseExRate)o).nMarketCode)
                    && nMarketCodeExRate.Equals(((CloseExRate)o).nMarketCodeExRate)
                    && dtLastUpdate.Equals(((CloseExRate)o).dtLastUpdate);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same three fields as Equals, so equal objects always hash alike; with
            // nMarketCode 3 and nMarketCodeExRate 3 the two cancel under XOR and only the
            // timestamp hash remains.
            return nMarketCode.GetHashCode() ^ nMarketCodeExRate.GetHashCode() ^ dtLastUpdate.GetHashCode();
        }

        public override string ToString()
        {
	        // A null numExchangeRate appends nothing, giving for example "1,2,,0"; the second rate
	        // and the update time are not shown.
	        return new StringBuilder()
                        .Append(nMarketCode)
                        .Append(",")
                        .Append(nMarketCodeExRate)
                        .Append(",")
                        .Append(numExchangeRate)
                        .Append(",")
                        .Append(nType)
                        .ToString();
        }
    }
}
