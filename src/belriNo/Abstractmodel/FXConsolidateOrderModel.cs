/*
 * Holds one forex order row whose integer nType (codes 1 to 7 in the constants below) says which
 * kind of consolidated order row it is. A derived class fills it from an NRecord by copying each
 * tagged value into a matching nullable property. The seven nType flags and GetOrderTypeDesc all
 * branch on nType, while IsOption and IsPRI look at nOrderType and nOptionType instead. Equals
 * compares a fixed set of price, size, identifier and option fields, whereas GetHashCode and
 * ToString pick identifiers by nType and handle only codes 1 to 4. Outside code can set only nType
 * and the two day-margin values; every other property has a protected setter, so only this class
 * or a derived class can change it.
 */
namespace belriNo.Abstractmodel
{
    using System;
    using System.Runtime.CompilerServices;
    using teldaRex.Rec;

    /// <summary>
    /// เก็บรายละเอียด Order
    /// </summary>
    public class FXConsolidateOrderModel
    {
        /// <summary>
        /// Codes stored in nType. GetHashCode and ToString handle only 1 to 4; codes 5, 6 and 7,
        /// and any other value, give a hash of 0 and an empty string.
        /// </summary>
        public const int CONSOLIDATE_ORDER_TYPE_OPEN = 1;
        public const int CONSOLIDATE_ORDER_TYPE_CLOSE = 2;
        public const int CONSOLIDATE_ORDER_TYPE_LIMIT_OPEN = 3;
        public const int CONSOLIDATE_ORDER_TYPE_LIMIT_CLOSE = 4;
        public const int CONSOLIDATE_ORDER_TYPE_PENDING_OPEN = 5;
        public const int CONSOLIDATE_ORDER_TYPE_PENDING_CLOSE = 6;
        public const int CONSOLIDATE_ORDER_TYPE_SLTP_ORDER = 7;

        /// <summary>
        /// Leaves every nullable property null, sObjName null and nType at 0; with nType 0 no flag
        /// is true, GetOrderTypeDesc returns an empty string and GetHashCode returns 0.
        /// </summary>
        public FXConsolidateOrderModel()
        {
        }

        /// <summary>
        /// Builds an order from a server record whose tags are the property names.
        /// </summary>
        protected FXConsolidateOrderModel(NRecord rec)
        {
            // Each property is filled from the tag of the same name. nType is the only one given a
            // fallback, so a null result becomes 0 and the order then matches no known code; every
            // other lookup result is stored as it comes, null included. sObjName is not read here
            // and stays null unless a derived class sets it.
            nType = rec.TryGetIntValueByTag("nType") ?? 0;
            sClientCode = rec.TryGetStringValueByTag("sClientCode");
            nBranchCode = rec.TryGetIntValueByTag("nBranchCode");
            sAgentCode = rec.TryGetStringValueByTag("sAgentCode");
            nOrder = rec.TryGetIntValueByTag("nOrder");
            nTicket = rec.TryGetIntValueByTag("nTicket");
            // nID and nLimitOpenID are read as longs while nSettleID and nLimitStopID are read as
            // ints; GetHashCode and ToString build their per-type keys from these four.
            nID = rec.TryGetLongValueByTag("nID");
            nSettleID = rec.TryGetIntValueByTag("nSettleID");
            nLimitOpenID = rec.TryGetLongValueByTag("nLimitOpenID");
            nLimitStopID = rec.TryGetIntValueByTag("nLimitStopID");
            dtCreate = rec.TryGetTimestampValueByTag("dtCreate");
            dtCreateTrade = rec.TryGetTimestampValueByTag("dtCreateTrade");
            dtProcessed = rec.TryGetTimestampValueByTag("dtProcessed");
            dtProcessedTrade = rec.TryGetTimestampValueByTag("dtProcessedTrade");
            nOrderType = rec.TryGetIntValueByTag("nOrderType");
            nOrderStatusType = rec.TryGetIntValueByTag("nOrderStatusType");
            nMarketCode = rec.TryGetIntValueByTag("nMarketCode");
            nSide = rec.TryGetIntValueByTag("nSide");
            nUnitContractSize = rec.TryGetIntValueByTag("nUnitContractSize");
            // Sizes use decimal? even though their names begin with n like the integer fields; go
            // by the declared type, not the prefix.
            nSize = rec.TryGetDecimalValueByTag("nSize");
            nOrgOrderSize = rec.TryGetDecimalValueByTag("nOrgOrderSize");
            nOutstandingSize = rec.TryGetDecimalValueByTag("nOutstandingSize");
            nFilledSize = rec.TryGetDecimalValueByTag("nFilledSize");
            nRemainSize = rec.TryGetDecimalValueByTag("nRemainSize");
            numPrice = rec.TryGetDecimalValueByTag("numPrice");
            numLimitPrice = rec.TryGetDecimalValueByTag("numLimitPrice");
            numStopPrice = rec.TryGetDecimalValueByTag("numStopPrice");
            numTakeProfit = rec.TryGetDecimalValueByTag("numTakeProfit");
            numStopLoss = rec.TryGetDecimalValueByTag("numStopLoss");
            numMarketPrice = rec.TryGetDecimalValueByTag("numMarketPrice");
            numInterest = rec.TryGetDecimalValueByTag("numInterest");
            numCommission = rec.TryGetDecimalValueByTag("numCommission");
            numFloatingPL = rec.TryGetDecimalValueByTag("numFloatingPL");
            numPL = rec.TryGetDecimalValueByTag("numPL");
            numOrderPL = rec.TryGetDecimalValueByTag("numOrderPL");
            sProductName = rec.TryGetStringValueByTag("sProductName");
            nDecimal = rec.TryGetIntValueByTag("nDecimal");
            nOpenOrder = rec.TryGetIntValueByTag("nOpenOrder");
            dtOpenProcessed = rec.TryGetTimestampValueByTag("dtOpenProcessed");
            dtOpenProcessedTrade = rec.TryGetTimestampValueByTag("dtOpenProcessedTrade");
            numOpenPrice = rec.TryGetDecimalValueByTag("numOpenPrice");
            nOpenSize = rec.TryGetDecimalValueByTag("nOpenSize");
            // These two day-margin values also have public setters, so outside code may later
            // overwrite what the record supplied.
            numDayMarginMBP = rec.TryGetDecimalValueByTag("numDayMarginMBP");
            numDayHedgeMarginMBP = rec.TryGetDecimalValueByTag("numDayHedgeMarginMBP");
            // From here on the values go to auto-properties that have no named backing field;
            // Equals, IsPRI and IsOption read several of them.
            nInvestID = rec.TryGetIntValueByTag("nInvestID");
            sPeriodDuration = rec.TryGetStringValueByTag("sPeriodDuration");
            numInvest = rec.TryGetDecimalValueByTag("numInvest");
            nInvestSeq = rec.TryGetIntValueByTag("nInvestSeq");
            dtOptionExpiry = rec.TryGetTimestampValueByTag("dtOptionExpiry");
            // From this option group numHiTrigger, numLoTrigger, numPayoutRate, dtOptionExpiry,
            // nStructID, nStrategy, nTimeSpanSecond and numStrikePrice are compared in Equals;
            // numPayout, numExpirePrice and both premium values are not.
            numHiTrigger = rec.TryGetDecimalValueByTag("numHiTrigger");
            numLoTrigger = rec.TryGetDecimalValueByTag("numLoTrigger");
            numPayoutRate = rec.TryGetDecimalValueByTag("numPayoutRate");
            nOptionStatusType = rec.TryGetIntValueByTag("nOptionStatusType");
            numPayout = rec.TryGetDecimalValueByTag("numPayout");
            // bRenewable is the only boolean value read from the record.
            bRenewable = rec.TryGetBooleanValueByTag("bRenewable");
            nOptionType = rec.TryGetIntValueByTag("nOptionType");
            nStructID = rec.TryGetIntValueByTag("nStructID");
            nReturnRateDecimal = rec.TryGetIntValueByTag("nReturnRateDecimal");
            dtOptionHit = rec.TryGetTimestampValueByTag("dtOptionHit");
            numOptionHitPrice = rec.TryGetDecimalValueByTag("numOptionHitPrice");
            nStrategy = rec.TryGetIntValueByTag("nStrategy");
            nTimeSpanSecond = rec.TryGetIntValueByTag("nTimeSpanSecond");
            numStrikePrice = rec.TryGetDecimalValueByTag("numStrikePrice");
            numExpirePrice = rec.TryGetDecimalValueByTag("numExpirePrice");
            numOptPremiumOpen = rec.TryGetDecimalValueByTag("numOptPremiumOpen");
            nPeriodDuration = rec.TryGetIntValueByTag("nPeriodDuration");
            nPeriod = rec.TryGetIntValueByTag("nPeriod");
            sDurationType = rec.TryGetStringValueByTag("sDurationType");
            nDeliveryType = rec.TryGetIntValueByTag("nDeliveryType");
            numOptPremium = rec.TryGetDecimalValueByTag("numOptPremium");
            // sReference and sRemark take no part in Equals, GetHashCode or ToString.
            sReference = rec.TryGetStringValueByTag("sReference");
            sRemark = rec.TryGetStringValueByTag("sRemark");
            nSourceType = rec.TryGetIntValueByTag("nSourceType");
            nOptionSettleType = rec.TryGetIntValueByTag("nOptionSettleType");
        }
        /// <summary>
        /// Object name ex. DLFX1
        /// </summary>
        private string _sObjName;

        /// <summary>
        /// The record constructor does not fill this name, and only this class or a derived one can
        /// set it; Equals, GetHashCode and ToString do not use it.
        /// </summary>
        public string sObjName
        {
            get { return _sObjName; }
            protected set { _sObjName = value; }
        }

        /// <summary>
        /// Type ของ Order ดึงจาก DLFXOrderConsolidate.nType ใช้เป็น key  และ sharding
        /// ค่า 1 หมายถึง order open (ยังไม่ได้ match กับ order close) : status คือ WAIT_APPROVE,CANCEL,PROCESSING
        /// ค่า 2 หมายถึง order close : status คือ WAIT_SETTLE,CANCEL,PROCESSING
        /// ค่า 3 หมายถึง limit order (ยังไม่ได้ approve) แต่จะต่างจาก open ตรงการ approve : status คือ LIMIT_WAIT_APPROVE,CANCEL,PROCESSING --- ถ้าเข้าจะเป็น outstanding order ต่อไป
        /// ค่า 4 หมายถึง limit order ที่เป็น close position : status คือ LIMIT_WAIT_SETTLE,CANCEL,PROCESSING --- ถ้าเข้าจะเป็น close order ต่อไป
        /// ค่า 5 หมายถึง pending order open ยังไม่เข้า outstanding order : PENDING_WAIT_APPROVE,CANCEL
        /// ค่า 6 หมายถึง pending order open ยังไม่เข้า close order : PENDING_WAIT_SETTLE,CANCEL
        /// ค่า 7 หมายถึง SLTP order open and close position : COMPLETED_OPEN,COMPLETED_CLOSE
        /// </summary>
        public int nType
        {
            // Unlike most properties, nType has a public setter. GetHashCode switches on it, so
            // changing it on an object already stored in a hash-based set or dictionary changes
            // its hash and the object may no longer be found there.
            get { return _nType; }
            set { _nType = value; }
        }
        /// <summary>
        /// A plain int, not nullable, so its default 0 matches none of the codes 1 to 7.
        /// </summary>
        private int _nType;
        /// <summary>
        /// Client code
        /// </summary>
        public string sClientCode
        {
            // Equals compares this with Object.Equals, so two null client codes count as equal and
            // the match is case-sensitive.
            get { return _sClientCode; }
            protected set { _sClientCode = value; }
        }
        /// <summary>
        /// Branch code
        /// </summary>
        public int? nBranchCode
        {
            get { return _nBranchCode; }
            protected set { _nBranchCode = value; }
        }
        /// <summary>
        /// Backing fields for the explicitly written properties above and below; the option-related
        /// properties further down are auto-properties and have no field here.
        /// </summary>
        private int? _nBranchCode;
        private string _sClientCode;
        private string _sAgentCode;
        private int? _nOrder;
        private int? _nTicket;
        private long? _nID;
        private int? _nSettleID;
        private long? _nLimitOpenID;
        private int? _nLimitStopID;
        private DateTime? _dtCreate;
        private DateTime? _dtCreateTrade;
        private DateTime? _dtProcessed;
        private DateTime? _dtProcessedTrade;
        private int? _nOrderType;
        private int? _nOrderStatusType;
        private int? _nMarketCode;
        private int? _nSide;
        private int? _nUnitContractSize;
        private decimal? _nSize;
        private decimal? _nOrgOrderSize;
        private decimal? _nOutstandingSize;
        private decimal? _nFilledSize;
        private decimal? _nRemainSize;
        private decimal? _numPrice;
        private decimal? _numLimitPrice;
        private decimal? _numStopPrice;
        private decimal? _numTakeProfit;
        private decimal? _numStopLoss;
        private decimal? _numMarketPrice;
        private decimal? _numInterest;
        private decimal? _numCommission;
        private decimal? _numFloatingPL;
        private decimal? _numPL;
        private decimal? _numOrderPL;
        private string _sProductName;
        private int? _nDecimal;
        private int? _nOpenOrder;
        private DateTime? _dtOpenProcessed;
        private DateTime? _dtOpenProcessedTrade;
        private decimal? _numOpenPrice;
        private decimal? _nOpenSize;
        /// <summary>
        /// รหัส Agent
        /// </summary>
        public string sAgentCode
        {
            get { return _sAgentCode; }
            protected set { _sAgentCode = value; }
        }
        /// <summary>
        /// ไว้นับ จำนวน dataset มีประโยชน์ในการนำ data มาแสดงผล
        /// </summary>
        public int? nOrder
        {
            get { return _nOrder; }
            protected set { _nOrder = value; }
        }
        /// <summary>
        /// Running หาก type = OPEN POSITION จะ update nTicket ให้ dataset close
        /// </summary>
        public int? nTicket
        {
            // nTicket takes no part in Equals, GetHashCode or ToString.
            get { return _nTicket; }
            protected set { _nTicket = value; }
        }
        /// <summary>
        /// PK หากต้องการ join กันกับ limit open หรือ limit close บ่งบอกถึง limit หลักที่แตกออกมา ตามในตาราง tbl_Trade_Limit ID ที่มี EOrderType เป็น LIMIT_WAIT_APPROVE หรือ LIMIT_WAIT_SETTLE
        /// </summary>
        public long? nID
        {
            // nID is part of the hash and leads the ToString text for codes 1, 2 and 4; for code 3
            // nLimitOpenID takes its place.
            get { return _nID; }
            protected set { _nID = value; }
        }
        public int? nSettleID
        {
            // The second hash and ToString key for a close order (code 2), after nID.
            get { return _nSettleID; }
            protected set { _nSettleID = value; }
        }
        /// <summary>
        /// PK หากต้องการ join กันกับ limit open หรือ limit close บ่งบอกถึง limit หลักที่แตกออกมา ตามในตาราง tbl_Trade_Limit ID ที่มี EOrderType เป็น LIMIT_PENDING_OPEN หรือ LIMIT_PENDING_SETTLE
        /// </summary>
        public long? nLimitOpenID
        {
            // The only key used for a limit open order (code 3) in GetHashCode and ToString.
            get { return _nLimitOpenID; }
            protected set { _nLimitOpenID = value; }
        }
        /// <summary>
        /// PK หากต้องการ join กันกับ stoploss หรือ takeprofit โดน join กันผ่าน ticket,clientcode,productcode
        /// </summary>
        public int? nLimitStopID
        {
            // Paired with nID as the hash and ToString key of a limit close order (code 4).
            get { return _nLimitStopID; }
            protected set { _nLimitStopID = value; }
        }
        /// <summary>
        /// เวลาที่ order นี้เกิดคำสั่งขึ้น สำหรับแยก create time ของ type open กับ close
        /// </summary>
        public DateTime? dtCreate
        {
            get { return _dtCreate; }
            protected set { _dtCreate = value; }
        }
        /// <summary>
        /// เปรียบเสมือนตัวบ่งช่วยระบุถึง open position เวลาที่ match order เกิดกับตัว open position
        /// </summary>
        public DateTime? dtCreateTrade
        {
            get { return _dtCreateTrade; }
            protected set { _dtCreateTrade = value; }
        }
        /// <summary>
        /// เวลาประมวลผล order
        /// </summary>
        public DateTime? dtProcessed
        {
            // dtProcessed is the only one of these order time fields compared in Equals, so a
            // difference only in dtCreate, dtCreateTrade or dtProcessedTrade does not make two
            // objects unequal.
            get { return _dtProcessed; }
            protected set { _dtProcessed = value; }
        }
        /// <summary>
        /// เวลาของ Match order
        /// </summary>
        public DateTime? dtProcessedTrade
        {
            get { return _dtProcessedTrade; }
            protected set { _dtProcessedTrade = value; }
        }
        /// <summary>
        /// รูปแบบของ order เพื่อเป็น key ตัว group สำหรับ admin
        /// </summary>
        public int? nOrderType
        {
            // IsOption compares this with ModelConst.FOREX_ORDER_TYPE_OPTION; a null value makes
            // IsOption false.
            get { return _nOrderType; }
            protected set { _nOrderType = value; }
        }
        /// <summary>
        /// Status order เพื่อเป็น  key ตัว group สำหรับ admin
        /// </summary>
        public int? nOrderStatusType
        {
            get { return _nOrderStatusType; }
            protected set { _nOrderStatusType = value; }
        }
        public int? nMarketCode
        {
            // nMarketCode and nSide appear in ToString after the M: and B/S: labels for codes 1 to
            // 4, but Equals does not compare them.
            get { return _nMarketCode; }
            protected set { _nMarketCode = value; }
        }
        public int? nSide
        {
            get { return _nSide; }
            protected set { _nSide = value; }
        }
        public int? nUnitContractSize
        {
            get { return _nUnitContractSize; }
            protected set { _nUnitContractSize = value; }
        }
        public decimal? nSize
        {
            // Compared in Equals, and printed by ToString as OS: for codes 1, 3 and 4 and as SS:
            // for code 2.
            get { return _nSize; }
            protected set { _nSize = value; }
        }
        public decimal? nOrgOrderSize
        {
            get { return _nOrgOrderSize; }
            protected set { _nOrgOrderSize = value; }
        }
        public decimal? nOutstandingSize
        {
            // Of the size fields only nSize and nOutstandingSize are compared in Equals;
            // nOrgOrderSize, nFilledSize, nRemainSize and nOpenSize are not.
            get { return _nOutstandingSize; }
            protected set { _nOutstandingSize = value; }
        }
        public decimal? nFilledSize
        {
            get { return _nFilledSize; }
            protected set { _nFilledSize = value; }
        }
        public decimal? nRemainSize
        {
            get { return _nRemainSize; }
            protected set { _nRemainSize = value; }
        }
        public decimal? numPrice
        {
            // ToString prints this after $: only for an open order (code 1).
            get { return _numPrice; }
            protected set { _numPrice = value; }
        }
        public decimal? numLimitPrice
        {
            get { return _numLimitPrice; }
            protected set { _numLimitPrice = value; }
        }
        public decimal? numStopPrice
        {
            get { return _numStopPrice; }
            protected set { _numStopPrice = value; }
        }
        public decimal? numTakeProfit
        {
            get { return _numTakeProfit; }
            protected set { _numTakeProfit = value; }
        }
        public decimal? numStopLoss
        {
            get { return _numStopLoss; }
            protected set { _numStopLoss = value; }
        }
        public decimal? numMarketPrice
        {
            get { return _numMarketPrice; }
            protected set { _numMarketPrice = value; }
        }
        public decimal? numInterest
        {
            get { return _numInterest; }
            protected set { _numInterest = value; }
        }
        public decimal? numCommission
        {
            // Equals compares numCommission, as it does numPL, numPrice, numLimitPrice,
            // numStopPrice, numStopLoss and numTakeProfit; numMarketPrice, numInterest,
            // numFloatingPL, numOrderPL and numOpenPrice are left out.
            get { return _numCommission; }
            protected set { _numCommission = value; }
        }
        public decimal? numFloatingPL
        {
            get { return _numFloatingPL; }
            protected set { _numFloatingPL = value; }
        }
        public decimal? numPL
        {
            get { return _numPL; }
            protected set { _numPL = value; }
        }
        public decimal? numOrderPL
        {
            get { return _numOrderPL; }
            protected set { _numOrderPL = value; }
        }
        public string sProductName
        {
            get { return _sProductName; }
            protected set { _sProductName = value; }
        }
        public int? nDecimal
        {
            get { return _nDecimal; }
            protected set { _nDecimal = value; }
        }
        public int? nOpenOrder
        {
            get { return _nOpenOrder; }
            protected set { _nOpenOrder = value; }
        }
        /// <summary>
        /// เวลาประมวลผล position
        /// </summary>
        public DateTime? dtOpenProcessed
        {
            get { return _dtOpenProcessed; }
            protected set { _dtOpenProcessed = value; }
        }
        /// <summary>
        /// เวลาของ Match position
        /// </summary>
        public DateTime? dtOpenProcessedTrade
        {
            get { return _dtOpenProcessedTrade; }
            protected set { _dtOpenProcessedTrade = value; }
        }
        public decimal? numOpenPrice
        {
            get { return _numOpenPrice; }
            protected set { _numOpenPrice = value; }
        }
        /// <summary>
        /// ใช้เป็น key match ตาราง position
        /// </summary>
        public decimal? nOpenSize
        {
            get { return _nOpenSize; }
            protected set { _nOpenSize = value; }
        }
        /// <summary>
        /// Apart from nType, these two are the only properties with public setters.
        /// </summary>
        public decimal? numDayMarginMBP { get; set; }
        public decimal? numDayHedgeMarginMBP { get; set; }

        /// <summary>
        /// The option and investment properties from here on are auto-properties with protected
        /// setters, set by the record constructor or by a derived class.
        /// </summary>
        public int? nInvestID
        {
            get;
            protected set;
        }
        public string sPeriodDuration
        {
            get;
            protected set;
        }
        public decimal? numInvest
        {
            get;
            protected set;
        }
        public int? nInvestSeq
        {
            get;
            protected set;
        }
        public DateTime? dtOptionExpiry
        {
            get;
            protected set;
        }
        public decimal? numHiTrigger
        {
            get;
            protected set;
        }
        public decimal? numLoTrigger
        {
            get;
            protected set;
        }
        public decimal? numPayoutRate
        {
            get;
            protected set;
        }
        public int? nOptionStatusType
        {
            get;
            protected set;
        }
        public decimal? numPayout
        {
            get;
            protected set;
        }
        public bool? bRenewable
        {
            get;
            protected set;
        }
        /// <summary>
        /// IsPRI tests this value against 11; a null value gives false.
        /// </summary>
        public int? nOptionType
        {
            get;
            protected set;
        }
        public int? nStructID
        {
            get;
            protected set;
        }
        public int? nReturnRateDecimal
        {
            get;
            protected set;
        }
        public DateTime? dtOptionHit
        {
            get;
            protected set;
        }
        public decimal? numOptionHitPrice
        {
            get;
            protected set;
        }
        public int? nStrategy
        {
            get;
            protected set;
        }
        public int? nTimeSpanSecond
        {
            get;
            protected set;
        }
        public decimal? numStrikePrice
        {
            get;
            protected set;
        }
        public decimal? numExpirePrice
        {
            get;
            protected set;
        }

        public decimal? numOptPremiumOpen
        {

            get;
            protected set;
        }
        public int? nPeriodDuration
        {
            get;
            protected set;
        }
        public int? nPeriod
        {
            get;
            protected set;
        }


        public string sDurationType
        {
            get;
            protected set;
        }

        public int? nDeliveryType
        {
            get;
            protected set;
        }

        public decimal? numOptPremium
        {
            get;
            protected set;
        }
        public string sReference
        {
            get;
            protected set;
        }
        public string sRemark
        {
            get;
            protected set;
        }
        public int? nSourceType
        {
            get;
            protected set;
        }

        public int? nOptionSettleType
        {
            get;
            protected set;
        }
        /// <summary>
        /// True only for code 1. Each of the seven nType flags tests nType against a single
        /// different code, so for any given nType at most one of them is true. NoInlining here and
        /// on the other members keeps the JIT from inlining them, so each stays a real call.
        /// </summary>
        public bool IsOutstandingOrder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nType == CONSOLIDATE_ORDER_TYPE_OPEN;
            }
        }
        public bool IsLimitOrder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nType == CONSOLIDATE_ORDER_TYPE_LIMIT_OPEN;
            }
        }
        public bool IsLimitSettle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nType == CONSOLIDATE_ORDER_TYPE_LIMIT_CLOSE;
            }
        }
        public bool IsClose
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nType == CONSOLIDATE_ORDER_TYPE_CLOSE;
            }
        }
        public bool IsPendingOpen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nType == CONSOLIDATE_ORDER_TYPE_PENDING_OPEN;
            }
        }
        public bool IsPendingClose
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nType == CONSOLIDATE_ORDER_TYPE_PENDING_CLOSE;
            }
        }
        /// <summary>
        /// Code 7; GetOrderTypeDesc labels it the same way as an open order.
        /// </summary>
        public bool isSLTPOrder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nType == CONSOLIDATE_ORDER_TYPE_SLTP_ORDER;
            }
        }
        /// <summary>
        /// Depends on nOrderType rather than nType, so it can be true together with any of the
        /// nType flags.
        /// </summary>
        public bool IsOption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nOrderType.HasValue && nOrderType.Value == ModelConst.FOREX_ORDER_TYPE_OPTION;
            }
        }
        /// <summary>
        /// Depends on nOptionType, not nType; true only when that value is 11.
        /// </summary>
        public bool IsPRI
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nOptionType.HasValue && nOptionType.Value == 11;
            }
        }

        /// <summary>
        /// Tests the nType flags in turn and returns the label of the first that is true; since
        /// each flag tests a different code, the order of the checks does not change the result.
        /// Codes 1 and 7 both give Open Position, codes 5 and 6 both give Processing, and 0 or any
        /// value outside 1 to 7 gives an empty string. Example: nType 4 fails the open, close and
        /// limit-open tests and returns Limit Settle.
        /// </summary>
        public string GetOrderTypeDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.IsOutstandingOrder)
                {
                    return "Open Position";
                }

                if (this.IsClose)
                {
                    return "Closed Position";
                }
                if (this.IsLimitOrder)
                {
                    return "Limit Open";
                }
                if (this.IsLimitSettle)
                {
                    return "Limit Settle";
                }
                if (this.IsPendingOpen)
                {
                    return "Processing";
                }
                if (this.IsPendingClose)
                {
                    return "Processing";
                }
                if (this.isSLTPOrder)
                {
                    return "Open Position";
                }
                return "";
            }
        }
        /// <summary>
        /// Two objects are equal when they are the same reference, or when obj is a
        /// FXConsolidateOrderModel or derived instance whose listed fields all match these.
        /// Nullable.Equals treats two nulls as equal and a null against a value as different.
        /// nType, sObjName, nTicket, nMarketCode, nSide and most size and time fields are not among
        /// the compared fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(Object obj)
        {
            // No == operator is declared in this class, so this is a reference comparison; a null
            // obj fails it and then returns false at the type check below.
            if (this == obj)
                return true;
            {
                // The as cast yields null both for a null obj and for an object of another type,
                // so either case returns false.
                var itemEqual = obj as FXConsolidateOrderModel;
                if (itemEqual == null)
                    return false;
                // Fields are compared one at a time and the first mismatch returns false; the
                // order of checks only decides how soon a difference is found.
                if (!Nullable.Equals(this.nStrategy, itemEqual.nStrategy))
                    return false;
                if (!Nullable.Equals(this.nReturnRateDecimal, itemEqual.nReturnRateDecimal))
                    return false;
                // Decimal equality is by value, so 1.0 and 1.00 count as equal here and in the
                // other decimal checks.
                if (!Nullable.Equals(this.numCommission, itemEqual.numCommission))
                    return false;

                if (!Nullable.Equals(this.nInvestID, itemEqual.nInvestID))
                    return false;
                if (!Nullable.Equals(this.nOptionStatusType, itemEqual.nOptionStatusType))
                    return false;
                if (!Nullable.Equals(this.numPayoutRate, itemEqual.numPayoutRate))
                    return false;
                if (!Nullable.Equals(this.numLimitPrice, itemEqual.numLimitPrice))
                    return false;
                if (!Object.Equals(this.sClientCode, itemEqual.sClientCode))
                    return false;
                if (!Nullable.Equals(this.numPL, itemEqual.numPL))
                    return false;
                if (!Nullable.Equals(this.numPrice, itemEqual.numPrice))
                    return false;
                if (!Nullable.Equals(this.nLimitStopID, itemEqual.nLimitStopID))
                    return false;
                if (!Nullable.Equals(this.nSettleID, itemEqual.nSettleID))
                    return false;
                // DateTime equality compares ticks and ignores Kind, so the same clock value
                // marked local and marked UTC counts as equal.
                if (!Nullable.Equals(this.dtProcessed, itemEqual.dtProcessed))
                    return false;
                if (!Nullable.Equals(this.nLimitOpenID, itemEqual.nLimitOpenID))
                    return false;
                if (!Object.Equals(this.sPeriodDuration, itemEqual.sPeriodDuration))
                    return false;
                if (!Nullable.Equals(this.numInvest, itemEqual.numInvest))
                    return false;
                if (!Nullable.Equals(this.nOutstandingSize, itemEqual.nOutstandingSize))
                    return false;
                if (!Nullable.Equals(this.nStructID, itemEqual.nStructID))
                    return false;
                if (!Nullable.Equals(this.numLoTrigger, itemEqual.numLoTrigger))
                    return false;
                if (!Nullable.Equals(this.dtOptionExpiry, itemEqual.dtOptionExpiry))
                    return false;
                if (!Nullable.Equals(this.numHiTrigger, itemEqual.numHiTrigger))
                    return false;
                if (!Nullable.Equals(this.nSize, itemEqual.nSize))
                    return false;
                if (!Nullable.Equals(this.nID, itemEqual.nID))
                    return false;
                if (!Nullable.Equals(this.nTimeSpanSecond, itemEqual.nTimeSpanSecond))
                    return false;
                if (!Nullable.Equals(this.numStopLoss, itemEqual.numStopLoss))
                    return false;
                if (!Nullable.Equals(this.numTakeProfit, itemEqual.numTakeProfit))
                    return false;
                if (!Nullable.Equals(this.numStopPrice, itemEqual.numStopPrice))
                    return false;
                if (!Nullable.Equals(this.numStrikePrice, itemEqual.numStrikePrice))
                    return false;
                // Reached only when every listed field matched.
                return true;
            }
        }

        /// <summary>
        /// Starts from 1 and mixes in the identifiers chosen by nType with a multiply-by-31 step; a
        /// null identifier contributes 0. Example: an open order (code 1) with nID 5 gives 31 × 1 +
        /// 5 = 36; a close order with nID 5 and nSettleID 2 gives 31 × 36 + 2 = 1118.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            int result = 0;
            result = 1;
            switch (nType)
            {
                case CONSOLIDATE_ORDER_TYPE_OPEN:
                    // With a null nID this step gives 31, since a null nullable hashes to 0.
                    result = 31 * result + nID.GetHashCode();

                    break;
                case CONSOLIDATE_ORDER_TYPE_CLOSE:
                    result = 31 * result + nID.GetHashCode();
                    result = 31 * result + nSettleID.GetHashCode();

                    break;
                case CONSOLIDATE_ORDER_TYPE_LIMIT_OPEN:
                    // A limit open order hashes by nLimitOpenID alone; nID is not used for this
                    // code.
                    result = 31 * result + nLimitOpenID.GetHashCode();

                    break;
                case CONSOLIDATE_ORDER_TYPE_LIMIT_CLOSE:
                    result = 31 * result + nID.GetHashCode();
                    result = 31 * result + nLimitStopID.GetHashCode();

                    break;
                // Codes 5, 6 and 7, the default 0 and any other value all hash to 0, so such
                // objects share one bucket in hash-based collections.
                default:
                    return 0;
            }

            return result;
        }
        /// <summary>
        /// Builds a short label from the type-specific identifiers plus market, side and size; a
        /// null value prints as nothing because string concatenation turns null into an empty
        /// string. Example: an open order with nID 5, nMarketCode 1, nSide 2, nSize 10 and numPrice
        /// 2 prints FXO:5 M:1 B/S:2 OS:10 $:2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override String ToString()
        {
            switch (nType)
            {
                case CONSOLIDATE_ORDER_TYPE_OPEN:
                    return "FXO:" + nID + " M:" + nMarketCode + " B/S:" + nSide + " OS:" + nSize + " $:" + numPrice;
                case CONSOLIDATE_ORDER_TYPE_CLOSE:
                    // A close order shows both keys separated by a comma and labels the size SS:.
                    return "FXOS:" + nID + "," + nSettleID + " M:" + nMarketCode + " B/S:" + nSide + " SS:" + nSize;
                case CONSOLIDATE_ORDER_TYPE_LIMIT_OPEN:
                    // A limit open order prints nLimitOpenID instead of nID and shows no price.
                    return "FXOLO:" + nLimitOpenID + " M:" + nMarketCode + " B/S:" + nSide + " OS:" + nSize;
                case CONSOLIDATE_ORDER_TYPE_LIMIT_CLOSE:
                    return "FXOLS:" + nID + "," + nLimitStopID + " M:" + nMarketCode + "B/S:" + nSide + " OS:" + nSize;
            }
            // Codes 5 to 7 and any unknown code print an empty string.
            return string.Empty;
        }

    }
}
