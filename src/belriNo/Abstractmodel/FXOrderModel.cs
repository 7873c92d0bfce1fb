/*
 * Holds one order or settlement record as a flat set of nullable properties, one per record field.
 * The record constructor copies every property from a server record by a tag equal to its own
 * name, and both constructors first store the class's OBJECT_NAME through reflection. Equality,
 * hashing and text output all branch on nType. Type 0 is keyed by nID alone, and type 1 is keyed
 * by nID together with nSettleID. Every property has a public setter, so the identity fields can
 * be changed after an instance has gone into a hashed collection.
 */
using System;
using System.Runtime.CompilerServices;
using teldaRex.Rec;

namespace belriNo.Abstractmodel
{
    public partial class FXOrderModel
    {

        /// <summary>
        /// Equals, GetHashCode and ToString branch on nType using the literals 0 and 1, not these
        /// constants, so editing these values does not change those methods.
        /// </summary>
        public const int OPEN = 0;
        public const int CLOSE = 1;

        /// <summary>
        /// This field is not read from the record. Both constructors fill it through setObjName
        /// from the runtime class's OBJECT_NAME, and the public setter can replace it later.
        /// </summary>
        string _sObjName;
        public string sObjName
        {
            // Every accessor in this class carries NoInlining, so the JIT keeps each get and set
            // as a real call instead of inlining it into the caller.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sObjName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _sObjName = value; }
        }
        /// <summary>
        /// This selects the branch in Equals, GetHashCode and ToString. Only 0 and 1 have rules,
        /// and any other value, null included, makes Equals false, GetHashCode -1 and ToString
        /// empty.
        /// </summary>
        int? _nType;
        public int? nType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nType = value; }
        }
        int? _nOrder;
        public int? nOrder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOrder; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOrder = value; }
        }
        int? _nTicket;
        public int? nTicket
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nTicket; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nTicket = value; }
        }
        DateTime? _dtCreate;
        public DateTime? dtCreate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dtCreate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dtCreate = value; }
        }
        private DateTime? _dtCreateTrade;
        public DateTime? dtCreateTrade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dtCreateTrade; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dtCreateTrade = value; }
        }
        DateTime? _dtOutstanding;
        public DateTime? dtOutstanding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dtOutstanding; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dtOutstanding = value; }
        }
        private DateTime? _dtOutstandingTrade;
        public DateTime? dtOutstandingTrade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dtOutstandingTrade; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dtOutstandingTrade = value; }
        }
        string _sClientCode;
        public string sClientCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sClientCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _sClientCode = value; }
        }
        int? _nMarketCode;
        public int? nMarketCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nMarketCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nMarketCode = value; }
        }
        /// <summary>
        /// ToString prints "Buy" only when this is 0. Any other value, null included, prints "Sell"
        /// for an open order, while a settlement prints the raw value after "B/S:".
        /// </summary>
        int? _nSide;
        public int? nSide
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nSide; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nSide = value; }
        }
        /// <summary>
        /// ToString shows this size for a settlement (nType 1), while an open order shows
        /// numOutstandingSize instead.
        /// </summary>
        decimal? _numSize;
        public decimal? numSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numSize = value; }
        }
        decimal? _numPrice;
        public decimal? numPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numPrice = value; }
        }
        decimal? _numPreRequotePrice;
        public decimal? numPreRequotePrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numPreRequotePrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numPreRequotePrice = value; }
        }
        int? _nOrderType;
        public int? nOrderType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOrderType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOrderType = value; }
        }
        int? _nOrderStatusType;
        public int? nOrderStatusType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOrderStatusType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOrderStatusType = value; }
        }
        /// <summary>
        /// This is the identity key for both order kinds. It is a long, but GetHashCode casts it to
        /// int, so only its low 32 bits reach the hash.
        /// </summary>
        long? _nID;
        public long? nID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nID = value; }
        }
        int? _nUnitContractSize;
        public int? nUnitContractSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nUnitContractSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nUnitContractSize = value; }
        }
        decimal? _numOutstandingSize;
        public decimal? numOutstandingSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numOutstandingSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numOutstandingSize = value; }
        }
        string _sAgentCode;
        public string sAgentCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sAgentCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _sAgentCode = value; }
        }
        int? _nAgentGroupType;
        public int? nAgentGroupType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nAgentGroupType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nAgentGroupType = value; }
        }
        decimal? _numDayMarginMBP;
        public decimal? numDayMarginMBP
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numDayMarginMBP; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numDayMarginMBP = value; }
        }
        decimal? _numDayHedgeMarginMBP;
        public decimal? numDayHedgeMarginMBP
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numDayHedgeMarginMBP; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numDayHedgeMarginMBP = value; }
        }
        decimal? _numFloatingPL;
        public decimal? numFloatingPL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numFloatingPL; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numFloatingPL = value; }
        }
        decimal? _numInterest;
        public decimal? numInterest
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numInterest; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numInterest = value; }
        }

        string _sProductName;
        public string sProductName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sProductName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _sProductName = value; }
        }
        int? _nDecimal;
        public int? nDecimal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nDecimal; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nDecimal = value; }
        }

        decimal? _numPremium;
        public decimal? numPremium
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numPremium; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numPremium = value; }
        }

        int? _nOptionExpiryType;
        public int? nOptionExpiryType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOptionExpiryType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOptionExpiryType = value; }
        }

        private DateTime? _dtOptionExpiry;
        public DateTime? dtOptionExpiry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dtOptionExpiry; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dtOptionExpiry = value; }
        }

        decimal? _numPayoutRate;
        public decimal? numPayoutRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numPayoutRate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numPayoutRate = value; }
        }
        decimal? _numStrikeLevel;
        public decimal? numStrikeLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numStrikeLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numStrikeLevel = value; }
        }
        decimal? _numSpotPrice;
        public decimal? numSpotPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numSpotPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numSpotPrice = value; }
        }
        string _sExpiryDesc;
        public string sExpiryDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sExpiryDesc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _sExpiryDesc = value; }
        }
        int? _nOptionStatusType;
        public int? nOptionStatusType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOptionStatusType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOptionStatusType = value; }
        }
        int? _nOptionType;
        public int? nOptionType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOptionType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOptionType = value; }
        }
        /// <summary>
        /// This is the second identity key, and it is used only when nType is 1. Equals compares it
        /// after nID, and GetHashCode combines it with nID.
        /// </summary>
        int? _nSettleID;
        public int? nSettleID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nSettleID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nSettleID = value; }
        }
        int? _nOrderSettleType;
        public int? nOrderSettleType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOrderSettleType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOrderSettleType = value; }
        }
        int? _nOrderSettleStatusType;
        public int? nOrderSettleStatusType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOrderSettleStatusType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOrderSettleStatusType = value; }
        }

        /// <summary>
        /// This is one of four virtual open-side properties, together with nOpenOrder, numOpenPrice
        /// and dtOpenTrade. A subclass override of these setters runs even when the base record
        /// constructor assigns them.
        /// </summary>
        int? _nOpenSide;
        public virtual int? nOpenSide
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOpenSide; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOpenSide = value; }
        }

        int? _nSettleSide;
        public int? nSettleSide
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nSettleSide; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nSettleSide = value; }
        }

        private DateTime? _dtExecute;
        public DateTime? dtExecute
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dtExecute; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dtExecute = value; }
        }
        private DateTime? _dtExecuteTrade;
        public DateTime? dtExecuteTrade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dtExecuteTrade; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dtExecuteTrade = value; }
        }
        int? _nOpenOrder;
        public virtual int? nOpenOrder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nOpenOrder; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nOpenOrder = value; }
        }
        decimal? _numOpenPrice;
        public virtual decimal? numOpenPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numOpenPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numOpenPrice = value; }
        }
        DateTime? _dtOpenTrade;
        public virtual DateTime? dtOpenTrade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dtOpenTrade; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dtOpenTrade = value; }
        }
        decimal? _numPL;
        public decimal? numPL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numPL; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numPL = value; }
        }
        decimal? _numCommission;
        public decimal? numCommission
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numCommission; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numCommission = value; }
        }
        int? _nSourceType;
        public int? nSourceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nSourceType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nSourceType = value; }
        }
        string _sRefID;
        public string sRefID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sRefID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _sRefID = value; }
        }

        decimal? _numOrgSize;
        public decimal? numOrgSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numOrgSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numOrgSize = value; }
        }
        
        /// <summary>
        /// Only this instance's nType picks the rule. An open order (0) compares nID alone, and a
        /// settlement (1) needs both nID and nSettleID to match. The other object's nType must
        /// match, so orders of different types never compare equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            //Check for null and compare run-time types.
            if (obj is FXOrderModel)
            {
                // The is test accepts any subclass, so instances of two different subclasses
                // compare equal when nType and the ids match. The nullable != treats two null
                // nType values as equal, and it treats null against 0 as unequal.
                if (((FXOrderModel)obj).nType != nType)
                {
                    return false;
                }
                // For example, two open orders that both have nID 42 are equal whatever their
                // sizes or prices. Two open orders that both have a null nID are also equal,
                // because Nullable Equals on two empty values returns true.
                if (nType == 0)
                {
                    return ((FXOrderModel)obj).nID.Equals(nID);
                }
                else if (nType == 1)
                {
                    // The check on nID comes first, so a settlement with nID 42 and nSettleID 3
                    // equals only another type-1 model with the same pair, 42 and 3.
                    if (!((FXOrderModel)obj).nID.Equals(nID))
                    {
                        return false;
                    }
                    return ((FXOrderModel)obj).nSettleID.Equals(nSettleID);
                }
            }
            // This is reached when obj is null or not an FXOrderModel, or when nType is neither 0
            // nor 1. That includes null nType, so such an instance is not equal even to itself.
            return false;
        }

        public override string ToString()
        {
            // Null values concatenate as empty text, and no space comes before Buy or Sell. For
            // example, nID 12, nMarketCode 3, nSide 0, numOutstandingSize 1000 and numPrice 1.5
            // give "FXO:12 M:3Buy OS:1000 $: 1.5".
            if (nType == 0)
            {
                return "FXO:" + nID
                       + " M:" + nMarketCode
                       + ((nSide == 0) ? "Buy" : "Sell")
                       + " OS:" + numOutstandingSize
                       + " $: " + numPrice;
            }
            else if (nType == 1)
            {
                // For example, nID 12, nSettleID 4, nMarketCode 3, nSide 1 and numSize 500 give
                // "FXOS:12,4 M:3 B/S:1 SS:500".
                return "FXOS:" + nID
                       + "," + nSettleID
                       + " M:" + nMarketCode
                       + " B/S:" + nSide
                       + " SS:" + numSize;
            }
            else
            {
                // Any nType other than 0 or 1, null included, yields an empty string rather than
                // null.
                return String.Empty;
            }
        }
        /// <summary>
        /// This follows the key choice in Equals: type 0 hashes nID only, and type 1 hashes nID
        /// together with nSettleID. Models that Equals calls equal therefore get the same hash.
        /// Changing nType, nID or nSettleID while the model sits in a HashSet or a Dictionary key
        /// changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (nType == 0)
            {
                // A null nID hashes as 0. A long above int.MaxValue is
                // truncated to its low 32 bits in an unchecked context, so distinct identifiers
                // can share a hash.
                return (int)nID.GetValueOrDefault();
            }
            else if (nType == 1)
            {
                // Because << binds tighter than &, this evaluates as nID & (nSettleID << 16). For
                // example, nID 5 and nSettleID 1 give 5 & 65536, which is 0. A null nID or
                // nSettleID counts as 0.
                return (int)nID.GetValueOrDefault() & nSettleID.GetValueOrDefault() << 16;
            }
            // Every model whose nType is null or outside 0 and 1 gets this same value, so they all
            // share one hash bucket.
            return -1;
        }
        
        /// <summary>
        /// By default this returns the OBJECT_NAME captured at construction, or whatever was later
        /// assigned to sObjName. Because it is virtual, a subclass can return something else.
        /// </summary>
        public virtual string GetObjName()
        {
            return sObjName;
        }

        /// <summary>
        /// The record constructor chains to this one, so sObjName is set before any property is
        /// read from a record.
        /// </summary>
        public FXOrderModel()
        {
            // setObjName uses the runtime type, so a subclass instance gets the subclass's own
            // OBJECT_NAME, even though this call runs in the base constructor.
            setObjName(this);
        }

        /// <summary>
        /// Builds an order from a server record whose tags are the property names. The open-side
        /// values go first, since FXOrderOpen maps them onto nSide, nOrder, numPrice and
        /// dtCreateTrade, which the record then sets by their own tags.
        /// </summary>
        protected FXOrderModel(NRecord rec) : this()
        {
            // These four virtual setters run before nSide, nOrder, numPrice and dtCreateTrade are
            // assigned below. If an override of these setters writes those plain properties, the
            // later assignments from the record replace what it wrote. They also run before any
            // derived constructor body, so an override must not rely on state that body sets up.
            nOpenSide = rec.TryGetIntValueByTag("nOpenSide");
            nOpenOrder = rec.TryGetIntValueByTag("nOpenOrder");
            numOpenPrice = rec.TryGetDecimalValueByTag("numOpenPrice");
            dtOpenTrade = rec.TryGetTimestampValueByTag("dtOpenTrade");
            // This value and nID decide the instance's equality and hash from here on. A record
            // that leaves nType empty produces a model that Equals never matches.
            nType = rec.TryGetIntValueByTag("nType");
            nOrder = rec.TryGetIntValueByTag("nOrder");
            nTicket = rec.TryGetIntValueByTag("nTicket");
            dtCreate = rec.TryGetTimestampValueByTag("dtCreate");
            dtCreateTrade = rec.TryGetTimestampValueByTag("dtCreateTrade");
            dtOutstanding = rec.TryGetTimestampValueByTag("dtOutstanding");
            dtOutstandingTrade = rec.TryGetTimestampValueByTag("dtOutstandingTrade");
            sClientCode = rec.TryGetStringValueByTag("sClientCode");
            nMarketCode = rec.TryGetIntValueByTag("nMarketCode");
            nSide = rec.TryGetIntValueByTag("nSide");
            numSize = rec.TryGetDecimalValueByTag("numSize");
            numPrice = rec.TryGetDecimalValueByTag("numPrice");
            numPreRequotePrice = rec.TryGetDecimalValueByTag("numPreRequotePrice");
            nOrderType = rec.TryGetIntValueByTag("nOrderType");
            nOrderStatusType = rec.TryGetIntValueByTag("nOrderStatusType");
            // nID is read as a long, while nSettleID further down is read as an int, which matches
            // the property types that Equals and GetHashCode work with.
            nID = rec.TryGetLongValueByTag("nID");
            nUnitContractSize = rec.TryGetIntValueByTag("nUnitContractSize");
            numOutstandingSize = rec.TryGetDecimalValueByTag("numOutstandingSize");
            sAgentCode = rec.TryGetStringValueByTag("sAgentCode");
            nAgentGroupType = rec.TryGetIntValueByTag("nAgentGroupType");
            numDayMarginMBP = rec.TryGetDecimalValueByTag("numDayMarginMBP");
            numDayHedgeMarginMBP = rec.TryGetDecimalValueByTag("numDayHedgeMarginMBP");
            numFloatingPL = rec.TryGetDecimalValueByTag("numFloatingPL");
            numInterest = rec.TryGetDecimalValueByTag("numInterest");
            sProductName = rec.TryGetStringValueByTag("sProductName");
            nDecimal = rec.TryGetIntValueByTag("nDecimal");
            numPremium = rec.TryGetDecimalValueByTag("numPremium");
            nOptionExpiryType = rec.TryGetIntValueByTag("nOptionExpiryType");
            dtOptionExpiry = rec.TryGetTimestampValueByTag("dtOptionExpiry");
            numPayoutRate = rec.TryGetDecimalValueByTag("numPayoutRate");
            numStrikeLevel = rec.TryGetDecimalValueByTag("numStrikeLevel");
            numSpotPrice = rec.TryGetDecimalValueByTag("numSpotPrice");
            sExpiryDesc = rec.TryGetStringValueByTag("sExpiryDesc");
            nOptionStatusType = rec.TryGetIntValueByTag("nOptionStatusType");
            nOptionType = rec.TryGetIntValueByTag("nOptionType");
            nSettleID = rec.TryGetIntValueByTag("nSettleID");
            nOrderSettleType = rec.TryGetIntValueByTag("nOrderSettleType");
            nOrderSettleStatusType = rec.TryGetIntValueByTag("nOrderSettleStatusType");
            nSettleSide = rec.TryGetIntValueByTag("nSettleSide");
            dtExecute = rec.TryGetTimestampValueByTag("dtExecute");
            dtExecuteTrade = rec.TryGetTimestampValueByTag("dtExecuteTrade");
            numPL = rec.TryGetDecimalValueByTag("numPL");
            numCommission = rec.TryGetDecimalValueByTag("numCommission");
            nSourceType = rec.TryGetIntValueByTag("nSourceType");
            sRefID = rec.TryGetStringValueByTag("sRefID");
            // sObjName is the only property not read from the record, because the constructor
            // chain has already set it by reflection.
            numOrgSize = rec.TryGetDecimalValueByTag("numOrgSize");
        }

        /// <summary>
        /// Stores the OBJECT_NAME of the model's class (FXOrderOpen, FXOrderSettle ...) as its
        /// sObjName; a class without one leaves it null.
        /// </summary>
        private static void setObjName(FXOrderModel model)
        {
            // Without FlattenHierarchy, GetField with these flags finds only a public static field
            // declared on the runtime class itself. A subclass that does not declare its own
            // OBJECT_NAME gets null here, even if its base class declares one.
            var field = model.GetType().GetField("OBJECT_NAME", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            // GetValue takes null because the field is static. The cast to string throws
            // InvalidCastException if OBJECT_NAME is declared with a non-string type.
            model.sObjName = field != null ? (string)field.GetValue(null) : null;
        }
    }

}
