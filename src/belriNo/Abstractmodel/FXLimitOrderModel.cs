/*
 * Holds one FX limit or stop order as a mutable set of nullable values. The values come either
 * from the public setters or from a server record, where the protected constructor reads each
 * value under a tag spelled like its property. The int value nType, compared against OPEN (0) or
 * CLOSE (1), picks which identifier Equals, GetHashCode and ToString use: nLimitOpenID for OPEN,
 * and nLimitStopID (nID in ToString) for CLOSE. An object whose nType is null or any other number
 * falls through every branch: Equals returns false, GetHashCode returns -1 and ToString returns an
 * empty string.
 */
using System;
using teldaRex.Rec;

namespace belriNo.Abstractmodel
{
    public class FXLimitOrderModel
    {
        /// <summary>
        /// These are the only nType values that Equals, GetHashCode and ToString branch on; a null
        /// nType fails both lifted comparisons and takes the fallback path.
        /// </summary>
        public const int OPEN = 0;
        public const int CLOSE = 1;

        /// <summary>
        /// Leaves every nullable field null and sObjName as the empty string, so the casting
        /// getters below throw until the matching properties are set.
        /// </summary>
        public FXLimitOrderModel()
        {
        }

        /// <summary>
        /// Builds a limit order from a server record whose tags are the property names.
        /// </summary>
        protected FXLimitOrderModel(NRecord rec)
        {
            // Every assignment here goes through the public property setter, and the tags for the
            // trade timestamps follow the property names (dtLimitReachedTrade) rather than the
            // backing field names (m_dtLimitReached_Trade).
            sObjName = rec.TryGetStringValueByTag("sObjName");
            nType = rec.TryGetIntValueByTag("nType");
            nLimitOpenID = rec.TryGetLongValueByTag("nLimitOpenID");
            nID = rec.TryGetLongValueByTag("nID");
            nOrder = rec.TryGetIntValueByTag("nOrder");
            nTicket = rec.TryGetIntValueByTag("nTicket");
            sClientCode = rec.TryGetStringValueByTag("sClientCode");
            nMarketCode = rec.TryGetIntValueByTag("nMarketCode");
            nSide = rec.TryGetIntValueByTag("nSide");
            numSize = rec.TryGetDecimalValueByTag("numSize");
            nOrderType = rec.TryGetIntValueByTag("nOrderType");
            numLimitPrice = rec.TryGetDecimalValueByTag("numLimitPrice");
            numStopPrice = rec.TryGetDecimalValueByTag("numStopPrice");
            dtLimitReached = rec.TryGetTimestampValueByTag("dtLimitReached");
            dtLimitReachedTrade = rec.TryGetTimestampValueByTag("dtLimitReachedTrade");
            dtCreate = rec.TryGetTimestampValueByTag("dtCreate");
            dtCreateTrade = rec.TryGetTimestampValueByTag("dtCreateTrade");
            dtOutstanding = rec.TryGetTimestampValueByTag("dtOutstanding");
            dtOutstandingTrade = rec.TryGetTimestampValueByTag("dtOutstandingTrade");
            numStopLoss = rec.TryGetDecimalValueByTag("numStopLoss");
            numTakeProfit = rec.TryGetDecimalValueByTag("numTakeProfit");
            nOrderStatusType = rec.TryGetIntValueByTag("nOrderStatusType");
            numUpperBarrier = rec.TryGetDecimalValueByTag("numUpperBarrier");
            numLowerBarrier = rec.TryGetDecimalValueByTag("numLowerBarrier");
            dtActivated = rec.TryGetTimestampValueByTag("dtActivated");
            sProductName = rec.TryGetStringValueByTag("sProductName");
            nLimitStopID = rec.TryGetIntValueByTag("nLimitStopID");
            nSettleID = rec.TryGetIntValueByTag("nSettleID");
            nOrderSettleStatusType = rec.TryGetIntValueByTag("nOrderSettleStatusType");
            nOrderSettleType = rec.TryGetIntValueByTag("nOrderSettleType");
            dtExecute = rec.TryGetTimestampValueByTag("dtExecute");
            dtExecuteTrade = rec.TryGetTimestampValueByTag("dtExecuteTrade");
            nOpenSide = rec.TryGetIntValueByTag("nOpenSide");
            nSettleSide = rec.TryGetIntValueByTag("nSettleSide");
            nDecimal = rec.TryGetIntValueByTag("nDecimal");
            numPrice = rec.TryGetDecimalValueByTag("numPrice");
            // nOrderSize is read with the decimal reader and stored as decimal?, matching its
            // field type rather than the int readers used for the other n-prefixed values.
            nOrderSize = rec.TryGetDecimalValueByTag("nOrderSize");
            sAgentCode = rec.TryGetStringValueByTag("sAgentCode");
            nAgentGroupType = rec.TryGetIntValueByTag("nAgentGroupType");
            nChangeID = rec.TryGetIntValueByTag("nChangeID");
        }
        /// <summary>
        /// This is the only field with an initializer; all the others start as null.
        /// </summary>
        private string m_sObjName = "";
        private int? m_nType;
        private long? m_nLimitOpenID;
        private long? m_nID;
        private int? m_nOrder;
        private int? m_nTicket;
        private string m_sClientCode;
        private int? m_nMarketCode;
        private int? m_nSide;
        private decimal? m_numSize;
        private int? m_nOrderType;
        private decimal? m_numLimitPrice;
        private decimal? m_numStopPrice;
        private DateTime? m_dtLimitReached;
        private DateTime? m_dtLimitReached_Trade;
        private DateTime? m_dtCreate;
        private DateTime? m_dtCreate_Trade;
        private DateTime? m_dtOutstanding;
        private DateTime? m_dtOutstanding_Trade;
        private decimal? m_numStopLoss;
        private decimal? m_numTakeProfit;
        private int? m_nOrderStatusType;
        private decimal? m_numUpperBarrier;
        private decimal? m_numLowerBarrier;
        private DateTime? m_dtActivated;
        private string m_sProductName;
        private int? m_nLimitStopID;
        private int? m_nSettleID;
        private int? m_nOrderSettleStatusType;
        private int? m_nOrderSettleType;
        private DateTime? m_dtExecute;
        private DateTime? m_dtExecute_Trade;
        private int? m_nOpenSide;
        private int? m_nSettleSide;
        private int? m_nDecimal;
        private decimal? m_numPrice;
        private decimal? m_nOrderSize;
        private string m_sAgentCode;
        private int? m_nAgentGroupType;
        private int? m_nChangeID;

        public string sObjName { get { return m_sObjName; } set { m_sObjName = value; } }
        public int? nType { get { return m_nType; } set { m_nType = value; } }
        public long? nLimitOpenID { get { return m_nLimitOpenID; } set { m_nLimitOpenID = value; } }
        public long? nID { get { return m_nID; } set { m_nID = value; } }
        public int? nOrder { get { return m_nOrder; } set { m_nOrder = value; } }
        public int? nTicket { get { return m_nTicket; } set { m_nTicket = value; } }
        public string sClientCode { get { return m_sClientCode; } set { m_sClientCode = value; } }
        public int? nMarketCode { get { return m_nMarketCode; } set { m_nMarketCode = value; } }
        public int? nSide { get { return m_nSide; } set { m_nSide = value; } }
        public decimal? numSize { get { return m_numSize; } set { m_numSize = value; } }
        public int? nOrderType { get { return m_nOrderType; } set { m_nOrderType = value; } }
        public decimal? numLimitPrice { get { return m_numLimitPrice; } set { m_numLimitPrice = value; } }
        public decimal? numStopPrice { get { return m_numStopPrice; } set { m_numStopPrice = value; } }
        public DateTime? dtLimitReached { get { return m_dtLimitReached; } set { m_dtLimitReached = value; } }
        public DateTime? dtLimitReachedTrade { get { return m_dtLimitReached_Trade; } set { m_dtLimitReached_Trade = value; } }
        public DateTime? dtCreate { get { return m_dtCreate; } set { m_dtCreate = value; } }
        public DateTime? dtCreateTrade { get { return m_dtCreate_Trade; } set { m_dtCreate_Trade = value; } }
        public DateTime? dtOutstanding { get { return m_dtOutstanding; } set { m_dtOutstanding = value; } }
        public DateTime? dtOutstandingTrade { get { return m_dtOutstanding_Trade; } set { m_dtOutstanding_Trade = value; } }
        public decimal? numStopLoss { get { return m_numStopLoss; } set { m_numStopLoss = value; } }
        public decimal? numTakeProfit { get { return m_numTakeProfit; } set { m_numTakeProfit = value; } }
        public int? nOrderStatusType { get { return m_nOrderStatusType; } set { m_nOrderStatusType = value; } }
        public decimal? numUpperBarrier { get { return m_numUpperBarrier; } set { m_numUpperBarrier = value; } }
        public decimal? numLowerBarrier { get { return m_numLowerBarrier; } set { m_numLowerBarrier = value; } }
        public DateTime? dtActivated { get { return m_dtActivated; } set { m_dtActivated = value; } }
        public string sProductName { get { return m_sProductName; } set { m_sProductName = value; } }
        public int? nLimitStopID { get { return m_nLimitStopID; } set { m_nLimitStopID = value; } }
        public int? nSettleID { get { return m_nSettleID; } set { m_nSettleID = value; } }
        public int? nOrderSettleStatusType { get { return m_nOrderSettleStatusType; } set { m_nOrderSettleStatusType = value; } }
        public int? nOrderSettleType { get { return m_nOrderSettleType; } set { m_nOrderSettleType = value; } }
        public DateTime? dtExecute { get { return m_dtExecute; } set { m_dtExecute = value; } }
        public DateTime? dtExecuteTrade { get { return m_dtExecute_Trade; } set { m_dtExecute_Trade = value; } }
        public int? nOpenSide { get { return m_nOpenSide; } set { m_nOpenSide = value; } }
        public int? nSettleSide { get { return m_nSettleSide; } set { m_nSettleSide = value; } }
        public int? nDecimal { get { return m_nDecimal; } set { m_nDecimal = value; } }
        public decimal? numPrice { get { return m_numPrice; } set { m_numPrice = value; } }
        public decimal? nOrderSize { get { return m_nOrderSize; } set { m_nOrderSize = value; } }
        public string sAgentCode { get { return m_sAgentCode; } set { m_sAgentCode = value; } }
        public int? nAgentGroupType { get { return m_nAgentGroupType; } set { m_nAgentGroupType = value; } }
        public int? nChangeID { get { return m_nChangeID; } set { m_nChangeID = value; } }

        #region "Method"
        /// <summary>
        ///     Get Product Name
        /// </summary>
        public virtual string GetProductName()
        {
            // Returns the stored string as is, which is null when the property was never set.
            return m_sProductName;
        }

        /// <summary>
        /// Casting int? to int throws InvalidOperationException when m_nDecimal is null, so callers
        /// need nDecimal filled in first.
        /// </summary>
        public virtual int GetDecimal()
        {
            return (int)m_nDecimal;
        }

        public virtual string GetClientCode()
        {
            return m_sClientCode;
        }

        /// <summary>
        /// Throws InvalidOperationException when nMarketCode is null, for the same cast reason as
        /// GetDecimal.
        /// </summary>
        public virtual int GetMarketCode()
        {
            return (int)m_nMarketCode;
        }

        /// <summary>
        /// Returns the open side (nOpenSide), not nSide, which is the value ToString prints after
        /// "B/S:"; the cast throws when nOpenSide is null.
        /// </summary>
        public virtual int GetSide()
        {
            return (int)m_nOpenSide;
        }

        /// <summary>
        /// Returns numSize, not nOrderSize, and throws InvalidOperationException when numSize is
        /// null.
        /// </summary>
        public virtual decimal GetLot()
        {
            return (decimal)m_numSize;
        }

        /// <summary>
        /// Passes the nullable value through, so a missing limit price comes back as null instead
        /// of throwing.
        /// </summary>
        public virtual decimal? GetLimitPrice()
        {
            return m_numLimitPrice;
        }

        /// <summary>
        /// Like GetLimitPrice, returns null rather than throwing when no stop price was stored.
        /// </summary>
        public virtual decimal? GetStopPrice()
        {
            return m_numStopPrice;
        }
        #endregion "Method"


        /// <summary>
        /// Only this object's nType picks the key, so an OPEN order equals any order whose
        /// nLimitOpenID matches, whatever the other order's nType is. A null argument or a
        /// different type fails the is test and returns false. Because Nullable.Equals treats two
        /// empty values as equal, two OPEN orders that both lack nLimitOpenID compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FXLimitOrderModel)
            {
                // A lifted comparison, so a null m_nType is false here and also in the CLOSE test
                // below, leading to the final return false.
                if (m_nType == FXLimitOrderModel.OPEN)
                {
                    return ((FXLimitOrderModel)obj).nLimitOpenID.Equals(m_nLimitOpenID);
                }
                else if (m_nType == FXLimitOrderModel.CLOSE)
                {
                    // CLOSE orders are keyed by nLimitStopID (int?), while ToString labels them
                    // with nID.
                    return ((FXLimitOrderModel)obj).nLimitStopID.Equals(m_nLimitStopID);
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// Builds the text with string.Concat, which writes null array elements as nothing. For
        /// example, an OPEN order with id 42, market 3, side 1 and size 1000 gives "FXOLO:42 M:3
        /// B/S:1 OS:1000".
        /// </summary>
        public override string ToString()
        {
            object[] obj;
            if ((m_nType == FXLimitOrderModel.OPEN))
            {
                obj = new object[8];
                obj[0] = "FXOLO:";
                obj[1] = m_nLimitOpenID;
                obj[2] = " M:";
                obj[3] = m_nMarketCode;
                obj[4] = " B/S:";
                obj[5] = m_nSide;
                obj[6] = " OS:";
                obj[7] = m_numSize;

                return string.Concat(obj);
            }
            else if ((m_nType == FXLimitOrderModel.CLOSE))
            {
                obj = new object[8];
                obj[0] = "FXOLS:";
                // The CLOSE text uses nID, not the nLimitStopID that Equals and GetHashCode use
                // for CLOSE orders.
                obj[1] = m_nID;
                obj[2] = " M:";
                obj[3] = m_nMarketCode;
                obj[4] = " B/S:";
                obj[5] = m_nSide;
                obj[6] = " OS:";
                obj[7] = m_numSize;

                return string.Concat(obj);
            }

            // Any nType other than OPEN or CLOSE, including null, gives an empty string.
            return "";
        }


        /// <summary>
        /// Uses the same key as Equals for each nType, so orders with equal keys get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            if (m_nType == FXLimitOrderModel.OPEN)
            {
                // .Value throws InvalidOperationException when nLimitOpenID is null. In the
                // default unchecked context the long-to-int cast keeps only the low 32 bits, so
                // 4294967297 hashes to 1.
                return (int)m_nLimitOpenID.Value;
            }
            else if (m_nType == FXLimitOrderModel.CLOSE)
            {
                // Throws InvalidOperationException when nLimitStopID is null; no cast is needed
                // because the field is already int?.
                return m_nLimitStopID.Value;
            }
            // Every object whose nType is neither OPEN nor CLOSE shares this hash value.
            return -1;
        }

        /// <summary>
        /// Returns sObjName, which stays the empty string for an object built with the
        /// parameterless constructor until it is set.
        /// </summary>
        public virtual string GetObjName()
        {
            return m_sObjName;
        }
    }
}
