/*
 * Holds one branch's FX settings as a mutable set of nullable values: the trade date and its
 * format, order size and variation limits, auto-hedge and auto-settle strike points, commissions,
 * feature flags, undo limits and a list of currency-pair rates. Each property passes straight
 * through to its private backing field, so nothing here validates, converts or relates one value
 * to another. The branch code is the object's identity: Equals and GetHashCode read only
 * nBranchCode, while ToString shows the branch name. The constructor seeds only the trade date
 * format, and every other instance member starts as null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace belriNo.Abstractmodel
{
    /// <summary>
    /// The class is not sealed, and the getters for object name and change count are virtual, so
    /// derived models can extend it. Equality accepts any instance that passes the is-check,
    /// derived ones included.
    /// </summary>
    public class FXBranchSettingModel
    {
        /// <summary>
        /// Static and shared by all instances. The per-instance name in sObjName is a separate
        /// value, and this class never copies this constant into it.
        /// </summary>
        public static readonly string OBJECT_NAME = "FXBranchSetting";

        /// <summary>
        /// A public field rather than a property, and never initialized here, so it is null on a
        /// new instance. Adding entries before a caller assigns a dictionary throws
        /// NullReferenceException.
        /// </summary>
        public Dictionary<String,Object> branchParameters; 
        private string _objName;
        /// <summary>
        /// GetObjName returns this value. The constructor leaves it null, so a fresh model reports
        /// no name until a caller sets it.
        /// </summary>
        public String sObjName 
        {
            get {
                return _objName;    
            }
            set {
                _objName = value;
            }
        }
        private string _tradeDateFormat;
        /// <summary>
        /// Defaults to MM/dd/yyyy from the constructor. The value is only stored: sCurrentTradeDate
        /// stays a plain string, and nothing in this class parses or formats it with this pattern.
        /// </summary>
        public string tradeDateFormat
        {
            get
            {
                return _tradeDateFormat;
            }
            set
            {
                _tradeDateFormat = value;
            }
        }

        private int? _branchCode;
        /// <summary>
        /// Identity key of the model: Equals compares only this value and GetHashCode derives from
        /// it. Changing it while the instance is in a HashSet or is a Dictionary key leaves it
        /// filed under the old hash, so lookups miss it.
        /// </summary>
        public int? nBranchCode
        {
            get
            {
                return _branchCode;
            }
            set
            {
                _branchCode = value;
            }

        }

        private string _branchName;
        public string sBranchName
        {
            get
            {
                return _branchName;
            }
            set
            {
                _branchName = value;
            }
        }
        /// <summary>
        /// Currency type, branch type and market type are stored as raw nullable ints, and this
        /// class gives no meaning to any particular number.
        /// </summary>
        private int? _nBranchCurrencyType;
        public int? nBranchCurrencyType
        {
            get
            {
                return _nBranchCurrencyType;
            }
            set
            {
                _nBranchCurrencyType = value;
            }
        }

        private int? _nBranchType;
        public int? nBranchType
        {
            get
            {
                return _nBranchType;
            }
            set
            {
                _nBranchType = value;
            }
        }

        private int? _nMarketType;
        public int? nMarketType
        {
            get
            {
                return _nMarketType;
            }
            set
            {
                _nMarketType = value;
            }
        }

        private string _sPhone;
        public string sPhone
        {
            get
            {
                return _sPhone;
            }
            set
            {
                _sPhone = value;
            }
        }

        private string _currentTradeDate;
        /// <summary>
        /// Kept as text rather than as DateTime, unlike dtDate and ServerTradeDate. The setter does
        /// not check the string against tradeDateFormat.
        /// </summary>
        public string sCurrentTradeDate
        {
            get
            {
                return _currentTradeDate;
            }
            set
            {
                _currentTradeDate = value;
            }
        }

        /// <summary>
        /// Nullable decimals let a limit be absent, which stays distinct from an explicit zero. A
        /// reader must decide what a null limit means.
        /// </summary>
        private decimal ? _outstandingSizeLimit;
        public decimal ? numOutstandingSizeLimit
        {
            get
            {
                return _outstandingSizeLimit;
            }
            set
            {
                _outstandingSizeLimit = value;
            }
        }

        private decimal? _MinSize;
        /// <summary>
        /// Stored independently of nMaxSize, and this class never compares the two. A minimum above
        /// the maximum is accepted here, so any range check falls to the code that reads them.
        /// </summary>
        public decimal? nMinSize
        {
            get
            {
                return _MinSize;
            }
            set
            {
                _MinSize = value;
            }
        }

        private decimal? _MaxSize;
        public decimal? nMaxSize
        {
            get
            {
                return _MaxSize;
            }
            set
            {
                _MaxSize = value;
            }
        }


        /// <summary>
        /// The OCO, variation, auto-reject, undo and timeout limits are ints, while the size limits
        /// are decimals. A fractional value cannot be stored in these int properties.
        /// </summary>
        private int? _OCOLimit;
        public int? nOCOLimit
        {
            get
            {
                return _OCOLimit;
            }
            set
            {
                _OCOLimit = value;
            }
        }

        private int? _PriceLimitVariationLimit;
        public int? nPriceLimitVariationLimit
        {
            get
            {
                return _PriceLimitVariationLimit;
            }
            set
            {
                _PriceLimitVariationLimit = value;
            }
        }

        private int? _PriceStopVariationLimit;
        public int? nPriceStopVariationLimit
        {
            get
            {
                return _PriceStopVariationLimit;
            }
            set
            {
                _PriceStopVariationLimit = value;
            }
        }

        private int? _SLTPVariationLimit;
        public int? nSLTPVariationLimit
        {
            get
            {
                return _SLTPVariationLimit;
            }
            set
            {
                _SLTPVariationLimit = value;
            }
        }

        private int? _PriceLimitOpenVariationLimit;
        public int? nPriceLimitOpenVariationLimit
        {
            get
            {
                return _PriceLimitOpenVariationLimit;
            }
            set
            {
                _PriceLimitOpenVariationLimit = value;
            }
        }

        private int? _AutoRejectLimit;
        public int? nAutoRejectLimit
        {
            get
            {
                return _AutoRejectLimit;
            }
            set
            {
                _AutoRejectLimit = value;
            }
        }

        /// <summary>
        /// A decimal like the other size limits, unlike nAutoRejectLimit just above it, which is an
        /// int.
        /// </summary>
        private decimal ? _AutoSizeLimit;
        public decimal? nAutoSizeLimit
        {
            get
            {
                return _AutoSizeLimit;
            }
            set
            {
                _AutoSizeLimit = value;
            }
        }

        /// <summary>
        /// The strike points here and further down are independent nullable decimals. None is
        /// derived from another, so, for example, the auto-settle point is not computed from the
        /// auto-hedge point.
        /// </summary>
        private decimal? _numAutoHedgeStrikePoint;
        public decimal? numAutoHedgeStrikePoint
        {
            get
            {
                return _numAutoHedgeStrikePoint;
            }
            set
            {
                _numAutoHedgeStrikePoint = value;
            }
        }

        private decimal? _numAutoSettleStrikePoint;
        public decimal? numAutoSettleStrikePoint
        {
            get
            {
                return _numAutoSettleStrikePoint;
            }
            set
            {
                _numAutoSettleStrikePoint = value;
            }
        }


        private decimal? _numAgentCommissionOpen;
        public decimal? numAgentCommissionOpen
        {
            get
            {
                return _numAgentCommissionOpen;
            }
            set
            {
                _numAgentCommissionOpen = value;
            }
        }

        private decimal? _numAgentCommissionSettle;
        public decimal? numAgentCommissionSettle
        {
            get
            {
                return _numAgentCommissionSettle;
            }
            set
            {
                _numAgentCommissionSettle = value;
            }
        }

        private bool? _bFXQuote;
        /// <summary>
        /// Each flag is bool?, which has three states: true, false and null for not set. Reading
        /// .Value on an unset flag throws InvalidOperationException, while GetValueOrDefault()
        /// returns false.
        /// </summary>
        public bool? bFXQuote
        {
            get
            {
                return _bFXQuote;
            }
            set
            {
                _bFXQuote = value;
            }
        }

        private int? _UndoTimeout;
        /// <summary>
        /// Both undo settings are stored as given. This class does not check that the timeout or
        /// the limit is positive.
        /// </summary>
        public int? nUndoTimeout
        {
            get
            {
                return _UndoTimeout;
            }
            set
            {
                _UndoTimeout = value;
            }
        }

        private int? _UndoLimit;
        public int? nUndoLimit
        {
            get
            {
                return _UndoLimit;
            }
            set
            {
                _UndoLimit = value;
            }
        }

        private bool? _bAutoAccept;
        public bool? bAutoAccept
        {
            get
            {
                return _bAutoAccept;
            }
            set
            {
                _bAutoAccept = value;
            }
        }

        private bool? _bOTMarginCall;
        public bool? bOTMarginCall
        {
            get
            {
                return _bOTMarginCall;
            }
            set
            {
                _bOTMarginCall = value;
            }
        }

        private decimal? _numFXDayEndStrikePoint;
        public decimal? numFXDayEndStrikePoint
        {
            get
            {
                return _numFXDayEndStrikePoint;
            }
            set
            {
                _numFXDayEndStrikePoint = value;
            }
        }

        private decimal? _numFXWeekendStrikePoint;
        public decimal? numFXWeekendStrikePoint
        {
            get
            {
                return _numFXWeekendStrikePoint;
            }
            set
            {
                _numFXWeekendStrikePoint = value;
            }
        }

        private decimal? _numCFDDayEndStrikePoint;
        public decimal? numCFDDayEndStrikePoint
        {
            get
            {
                return _numCFDDayEndStrikePoint;
            }
            set
            {
                _numCFDDayEndStrikePoint = value;
            }
        }

        private decimal? _numCFDWeekendStrikePoint;
        public decimal? numCFDWeekendStrikePoint
        {
            get
            {
                return _numCFDWeekendStrikePoint;
            }
            set
            {
                _numCFDWeekendStrikePoint = value;
            }
        }

        private decimal? _CFDMarketClose;
        /// <summary>
        /// The backing field is _CFDMarketClose, whose name drops the StrikePoint suffix.
        /// numFXMarketCloseStrikePoint and _FXMarketClose below follow the same pattern, so search
        /// by field name when tracing assignments.
        /// </summary>
        public decimal? numCFDMarketCloseStrikePoint
        {
            get
            {
                return _CFDMarketClose;
            }
            set
            {
                _CFDMarketClose = value;
            }
        }

        private decimal? _FXMarketClose;
        public decimal? numFXMarketCloseStrikePoint
        {
            get
            {
                return _FXMarketClose;
            }
            set
            {
                _FXMarketClose = value;
            }
        }
        private bool? _bRealtimeExchangeRate;
        public bool? bRealtimeExchangeRate
        {
            get
            {
                return _bRealtimeExchangeRate;
            }
            set
            {
                _bRealtimeExchangeRate = value;
            }
        }

        private bool? _bEnableStopLossTakeProfit;
        public bool ? bEnableStopLossTakeProfit
        {
            get
            {
                return _bEnableStopLossTakeProfit;
            }
            set
            {
                _bEnableStopLossTakeProfit = value;
            }
        }

        private decimal? _USDRate;
        /// <summary>
        /// The rates from here on are separate nullable decimals with plain setters. Nothing
        /// derives a cross rate, so numEURJPYRate is not computed from numEURRate and numJPYRate,
        /// and keeping the rates consistent is left to whoever assigns them.
        /// </summary>
        public decimal? numUSDRate
        {
            get
            {
                return _USDRate;
            }
            set
            {
                _USDRate = value;
            }
        }

        private decimal? _JPYRate;
        public decimal? numJPYRate
        {
            get
            {
                return _JPYRate;
            }
            set
            {
                _JPYRate = value;
            }
        }

        private decimal? _CHFJPYRate;
        public decimal? numCHFJPYRate
        {
            get
            {
                return _CHFJPYRate;
            }
            set
            {
                _CHFJPYRate = value;
            }
        }

        private decimal? _CADJPYRate;
        public decimal? numCADJPYRate
        {
            get
            {
                return _CADJPYRate;
            }
            set
            {
                _CADJPYRate = value;
            }
        }

        private decimal? _EURRate;
        public decimal? numEURRate
        {
            get
            {
                return _EURRate;
            }
            set
            {
                _EURRate = value;
            }
        }
        private decimal? _GBPRate;
        public decimal? numGBPRate
        {
            get
            {
                return _GBPRate;
            }
            set
            {
                _GBPRate = value;
            }
        }
        private decimal? _EURJPYRate;
        public decimal? numEURJPYRate
        {
            get
            {
                return _EURJPYRate;
            }
            set
            {
                _EURJPYRate = value;
            }
        }

        private decimal? _GBPJPYRate;
        public decimal? numGBPJPYRate
        {
            get
            {
                return _GBPJPYRate;
            }
            set
            {
                _GBPJPYRate = value;
            }
        }

        private decimal? _EURGBPRate;
        public decimal? numEURGBPRate
        {
            get
            {
                return _EURGBPRate;
            }
            set
            {
                _EURGBPRate = value;
            }

        }

        private decimal? _USDIDRRate;
        public decimal? numUSDIDRRate
        {
            get
            {
                return _USDIDRRate;
            }
            set
            {
                _USDIDRRate = value;
            }
        }
        private decimal? _AUDUSDRate;
        public decimal? numAUDUSDRate
        {
            get
            {
                return _AUDUSDRate;
            }
            set
            {
                _AUDUSDRate = value;
            }
        }

        private decimal? _EURAUDRate;
        public decimal? numEURAUDRate
        {
            get
            {
                return _EURAUDRate;
            }
            set
            {
                _EURAUDRate = value;
            }
        }

        private decimal? _AUDJPYRate;
        public decimal? numAUDJPYRate
        {
            get
            {
                return _AUDJPYRate;
            }
            set
            {
                _AUDJPYRate = value;
            }
        }

        private decimal? _USDCNYRate;
        public decimal? numUSDCNYRate
        {
            get
            {
                return _USDCNYRate;
            }
            set
            {
                _USDCNYRate = value;
            }
        }

        private decimal ? _USDTWDRate;
        public decimal ? numUSDTWDRate
        {
            get
            {
                return _USDTWDRate;
            }
            set
            {
                _USDTWDRate = value;
            }
        }

        private decimal? _GBPTWDRate;
        public decimal? numGBPTWDRate
        {
            get
            {
                return _GBPTWDRate;
            }
            set
            {
                _GBPTWDRate = value;
            }
        }

        private decimal? _EURTWDRate;
        public decimal? numEURTWDRate
        {
            get
            {
                return _EURTWDRate;
            }
            set
            {
                _EURTWDRate = value;
            }
        }

        private decimal? _TWDJPYRate;
        public decimal? numTWDJPYRate
        {
            get
            {
                return _TWDJPYRate;
            }
            set
            {
                _TWDJPYRate = value;
            }
        }

        private decimal? _USDHKDRate;
        public decimal? numUSDHKDRate
        {
            get
            {
                return _USDHKDRate;
            }
            set
            {
                _USDHKDRate = value;
            }
        }

        private decimal? _GBPHKDRate;
        public decimal? numGBPHKDRate
        {
            get
            {
                return _GBPHKDRate;
            }
            set
            {
                _GBPHKDRate = value;
            }
        }

        private decimal? _EURHKDRate;
        public decimal? numEURHKDRate
        {
            get
            {
                return _EURHKDRate;
            }
            set
            {
                _EURHKDRate = value;
            }
        }

        private decimal? _HKDJPYRate;
        public decimal? numHKDJPYRate
        {
            get
            {
                return _HKDJPYRate;
            }
            set
            {
                _HKDJPYRate = value;
            }
        }


        private DateTime? _Date;
        /// <summary>
        /// A DateTime, unlike the string sCurrentTradeDate. The two are not linked here, so setting
        /// one leaves the other unchanged.
        /// </summary>
        public DateTime? dtDate
        {
            get
            {
                return _Date;
            }
            set
            {
                _Date = value;
            }
        }

        /// <summary>
        /// GetChgOverall reads this field through the nChgOverall property.
        /// </summary>
        private long? _nChgOverall;
        /// <summary>
        /// Reached through GetChgOverall, which a derived class may override. Reading the property
        /// directly skips any such override.
        /// </summary>
        public long? nChgOverall 
        {
            get { return this._nChgOverall; }
            set { this._nChgOverall = value; }
        }

        private DateTime? _server_trade_date;
        /// <summary>
        /// The setter is protected, so only this class or a derived one can assign it, and nothing
        /// in this class does. On a plain FXBranchSettingModel it stays null.
        /// </summary>
        public DateTime? ServerTradeDate
        {
            get { return this._server_trade_date; }
            protected set { this._server_trade_date = value; }
        }

        /// <summary>
        /// NoInlining, here and on the methods below, makes the JIT keep each member as a real call
        /// instead of inlining it into the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FXBranchSettingModel() {
            // The only default set at construction. Because it goes through the property, a later
            // assignment simply replaces it.
            tradeDateFormat = "MM/dd/yyyy";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(Object obj) 
        {
            // With obj typed as Object, == is a reference comparison, so the same instance matches
            // at once without reading the branch code.
            if(this == obj) 
                return true;
            // Also true for instances of derived classes, so a base model and a derived model with
            // the same branch code compare equal.
            if(obj is FXBranchSettingModel){
                // Uses Nullable<int>.Equals: codes 5 and 5 give true, 5 and 7 give false, null and
                // null give true, and null and 0 give false. Every other setting is ignored, so
                // two models with the same code but different limits or rates count as equal.
                return this.nBranchCode.Equals(((FXBranchSettingModel)obj).nBranchCode); 
            }
            // Reached when obj is null or of an unrelated type, because the is-check fails for
            // both.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Returns the branch name unchanged, so ToString yields null while sBranchName is
            // unset. Callers that concatenate or display it should expect that.
            return this.sBranchName;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // A null code hashes to 0, the same as code 0. That collision is allowed because
            // Equals still tells the two apart. Equal models always share a code and therefore a
            // hash, which keeps this consistent with Equals.
            return nBranchCode.GetValueOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual String GetObjName() 
        {
            // Virtual, so a derived model can supply its own name. The base version just echoes
            // sObjName and does not fall back to OBJECT_NAME.
            return this.sObjName;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long? GetChgOverall() 
        {
            // Returns the stored value unchanged, null included. Derived types may override it, so
            // callers wanting the overridable value should call this method rather than read
            // nChgOverall.
            return this.nChgOverall;
        }
    }
}
