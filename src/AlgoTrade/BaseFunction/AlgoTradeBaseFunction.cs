/*
 * Holds the shared state and helper calls that MQL4-style trading programs run against: market
 * prices, bar series, indicator buffers, chart-shift settings and error codes. A wrapper first
 * supplies the run mode, hooked form, chart and calling Program through the public Set methods,
 * and derived classes then read and fill the protected state. The calling Program can also be
 * found lazily from Run_Script.Programs. Reflection over that caller's fields locates a field by
 * the object it holds or by its type name. The account-info getters read the logged-in user's
 * details, and the money and margin ones throw unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Timers;
using System.Net.Sockets;
using System.Threading;
using System.Collections;

using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Reflection;

using System.Windows.Forms.DataVisualization.Charting;

using QuoteClient;

using jaldaNia;
using RS = Localization.Localizer;
using zalleVan;
using zalleVan.Common;

using zalviVo;
using pelraTro;
using pelraTro.Study;

using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.Interface;

namespace AlgoTrade.BaseFunction 
{
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        /// <summary>
        /// Keyed by array reference, because arrays do not override equality, so two arrays with
        /// equal contents are separate entries.
        /// </summary>
        protected Dictionary<Array, bool> reversedArray;
        /// <summary>
        /// Membership is also by reference, so only the exact array instances added here count as
        /// original timeseries.
        /// </summary>
        protected HashSet<Array> originalTimeseriesArray;

        /// <summary>
        /// Each account getter that returns a value resets this to 0 before reading.
        /// </summary>
        protected int _LastError;
        protected int _LastTradeError;
        protected string _LastTradeErrorMessage;

        /// <summary>
        /// The constructor starts both bufferSize and nIndicatorSize at 1, not 0.
        /// </summary>
        private int bufferSize;
        private Program.MDouble[][] buffer;
        protected List<Program.MDouble[]> m_resultSetList;
        private int nIndicatorSize;
        private bool bIndicatorBuffersSet;

        public DateTime AlgoStartTime;

        private AlgoTradeFile mql4File;

        protected int AlgoProductInterval;
        protected int AlgoProductMaxBars;
        protected int AlgoProductMarketCode;
        protected int DEFAULT_MAX_BARS;

        /// <summary>
        /// Volatile, so a read on any thread sees the latest write to these flags.
        /// </summary>
        protected volatile bool bRequestedChartUpdate;
        protected volatile bool bChartDataDidRequested;
        protected DateTime minDateTime;
        protected zalleVan.Common.ChartData chartData;
        protected List<FXChartData> productChartList;
        protected List<FXChartData> dataPointsShiftLeft;
        protected bool ShiftLeft;
        /// <summary>
        /// The constructor starts this at 5, with nMaxShiftLeftData at 25.
        /// </summary>
        private int nShiftLeftData;
        private int nMaxShiftLeftData;

        public string AlgoName;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, unless
        /// its SynchronizingObject is set.
        /// </summary>
        public System.Timers.Timer EventTimer;

        public event EventHandler<LogMessageEventArgs> LogMessage;

        private Program.MDouble _Ask;
        /// <summary>
        /// The price and bar properties can be read by anyone, but only this class and its
        /// subclasses can assign them.
        /// </summary>
        public Program.MDouble Ask
        {
            get { return _Ask; }
            protected set { _Ask = value; }
        }

        private Program.MDouble _Bid;
        public Program.MDouble Bid
        {
            get { return _Bid; }
            protected set { _Bid = value; }
        }

        private Program.MInt _Bars;
        public Program.MInt Bars
        {
            get { return _Bars; }
            protected set { _Bars = value; }
        }

        private Program.MDouble _Point;
        public Program.MDouble Point
        {
            get { return _Point; }
            protected set { _Point = value; }
        }

        private Program.MInt _Digits;
        public Program.MInt Digits
        {
            get { return _Digits; }
            protected set { _Digits = value; }
        }

        private Program.MInt _Prev_calculated;
        public Program.MInt Prev_calculated
        {
            get { return _Prev_calculated; }
            protected set { _Prev_calculated = value; }
        }

        private Program.MDateTime[] _Time;
        /// <summary>
        /// The bar series are virtual, so a subclass can replace where Time, Open, Close, High, Low
        /// and Volume come from.
        /// </summary>
        public virtual Program.MDateTime[] Time
        {
            get { return _Time; }
            protected set { _Time = value; }
        }

        private Program.MDouble[] _Open;
        public virtual Program.MDouble[] Open
        {
            get { return _Open; }
            protected set { _Open = value; }
        }

        private Program.MDouble[] _Close;
        public virtual Program.MDouble[] Close
        {
            get { return _Close; }
            protected set { _Close = value; }
        }

        private Program.MDouble[] _High;
        public virtual Program.MDouble[] High
        {
            get { return _High; }
            protected set { _High = value; }
        }

        private Program.MDouble[] _Low;
        public virtual Program.MDouble[] Low
        {
            get { return _Low; }
            protected set { _Low = value; }
        }

        private Program.MDouble[] _Volume;
        public virtual Program.MDouble[] Volume
        {
            get { return _Volume; }
            protected set { _Volume = value; }
        }

        private AlgoTradeWrapper.AlgoTradeProgramType _AlgoTradeMode;
        /// <summary>
        /// The internal setters let code in the same assembly, such as the Set methods below,
        /// assign these values, while outside code can only read them.
        /// </summary>
        public AlgoTradeWrapper.AlgoTradeProgramType AlgoTradeMode
        {
            get { return _AlgoTradeMode; }
            internal set { _AlgoTradeMode = value; }
        }

        private IAlgoTradeHookedForm _HookedForm;

        public IAlgoTradeHookedForm HookedForm
        {
            get { return _HookedForm; }
            internal set { _HookedForm = value; }
        }

        private FXChart _Chart;  

        public FXChart Chart
        {
            get { return _Chart; }
            internal set { _Chart = value; }
        }


        private FXTAStudyCustom _CustomIndicator;

        public FXTAStudyCustom CustomIndicator
        {
            get { return _CustomIndicator;}
            internal set { _CustomIndicator = value; }
        }

        private AlgoTradeWrapper.AlgoTradeWrapper _Wrapper;

        public AlgoTradeWrapper.AlgoTradeWrapper Wrapper
        {
            get { return _Wrapper; }
            set { _Wrapper = value; }
        }

        /// <summary>
        /// Sets the defaults the rest of the class depends on, then calls InitializeBaseFunction.
        /// </summary>
        public AlgoTradeBaseFunction()
        {
            //must initalize resultSetList & buffer
            this.m_resultSetList = new List<Program.MDouble[]>();

            //For local variable in hadling 'static' function in MQL4
            this.originalTimeseriesArray = new HashSet<Array>();
            this.reversedArray = new Dictionary<Array, bool>();

            bufferSize = 1;
            this.nIndicatorSize = 1;

            this._LastTradeErrorMessage = "";

            this.mql4File = new AlgoTradeFile();

            // Used as the bar limit when no other maximum is given, at 2000 bars.
            this.DEFAULT_MAX_BARS = 2000;

            this.nMaxShiftLeftData = 25; 
            this.nShiftLeftData = 5;        

            // Runs last, so every field above already holds its default when it starts.
            this.InitializeBaseFunction();
        }

        /// <summary>
        /// Raises LogMessage only when a handler is attached; with none attached, the message is
        /// dropped.
        /// </summary>
        protected virtual void OnLogMessage(string message)
        {
            if (this.LogMessage != null)
            {
                this.LogMessage(this, new LogMessageEventArgs(message));
            }
        }

        /// <summary>
        /// Prefixes the method name, so methodName "OrderSend" with message "failed" is logged as
        /// "OrderSend: failed".
        /// </summary>
        protected virtual void OnLogMessage(string methodName, string message)
        {
            this.OnLogMessage(methodName + ": " + message);
        }

        #region AlgoTradeWrapper to IF50 function

        /// <summary>
        /// These public setters are the outside route to the internal setters on the properties.
        /// </summary>
        public void SetAlgoTradeMode(AlgoTradeProgramType algoTradeMode)
        {
            this.AlgoTradeMode = algoTradeMode;
        }

        public void SetAlgoTradeHookedForm(IAlgoTradeHookedForm hookedForm)
        {
            this.HookedForm = hookedForm;
        }

        public void SetFXChart(FXChart chart)
        {
            this.Chart = chart;
        }

        private Program _caller;

        /// <summary>
        /// When no caller has been set, looks this instance up in Run_Script.Programs. On a miss,
        /// TryGetValue leaves _caller null, so the lookup is tried again on each later read until
        /// it succeeds.
        /// </summary>
        protected Program caller
        {
            get { if (_caller == null) Run_Script.Programs.TryGetValue(this, out _caller); return _caller; }
            private set { _caller = value; }
        }

        /// <summary>
        /// An explicit caller skips the Run_Script.Programs lookup from then on.
        /// </summary>
        public void SetProgramCaller(Program caller)
        {
            this.caller = caller;
        }

        public bool bApplyCustomIndicator 
        { 
            get;
            internal set;
        }

        public void IsApplyCustomIndicator(bool bApplyCustomIndicator)
        {
            this.bApplyCustomIndicator = bApplyCustomIndicator;
        }

        /// <summary>
        /// Scans the caller's public and non-public instance fields and returns the first one whose
        /// current value is this exact object, compared by reference, or null if none matches. The
        /// caller must be resolvable, or the GetType call throws.
        /// </summary>
        protected FieldInfo GetChangingField(object changingObject)
        {
            //find field name that was changed
            FieldInfo changeField = null;
            IEnumerable<FieldInfo> fields = this.caller.GetType().GetFields(BindingFlags.NonPublic
                        | BindingFlags.Instance | BindingFlags.Public);
            foreach (FieldInfo field in fields)
            {
                // The operands are typed as object, so == compares references, not contents.
                if (field.GetValue(this.caller) == changingObject) 
                { 
                    changeField = field; 
                    break; 
                }
            }
            return changeField;
        }

        /// <summary>
        /// Despite the parameter name, this matches on the field's type name, not the field name.
        /// For example, "MInt" returns the first field whose type's simple Name is exactly "MInt",
        /// with no namespace. Which field counts as first depends on the order GetFields returns,
        /// and that order is not fixed.
        /// </summary>
        protected FieldInfo GetChangingField(string sFieldName)
        {
            //find field name that was changed
            FieldInfo changeField = null;
            IEnumerable<FieldInfo> fields = this.caller.GetType().GetFields(BindingFlags.NonPublic
                        | BindingFlags.Instance | BindingFlags.Public);
            foreach (FieldInfo field in fields)
            {
                // The comparison is exact and case-sensitive, so "mint" would not match a field of
                // type MInt.
                if (field.FieldType.Name.Equals(sFieldName))
                {
                    changeField = field;
                    break;
                }
            }
            return changeField;
        }  

        #endregion

        #region unsupported IF50 function (original to MQL4)

        //these functions should be override
        //and could not be synchronized Info by change value only

        //wrapper to OrderService

        public virtual Program.MString GetAcctClientCode()     // Read the Client code
        {
            // Clears the error code before reading, because a successful read means no error.
            this._LastError = 0;
            return velveVan.FEModule.FEModule.User.sUserCode;
        }

        public virtual Program.MString GetAcctUsername()     // Read the username
        {
            this._LastError = 0;
            // Joins first and last name with one space, so empty parts still leave the space in
            // place.
            return velveVan.FEModule.FEModule.User.sFirstName + " " + velveVan.FEModule.FEModule.User.sLastName;
        }

        public virtual Program.MString GetLoginChannel()     //internet or fix 40 or not support
        {
            this._LastError = 0;
            // The name of the channel the user logged in through.
            return velveVan.FEModule.FEModule.LoginedChannelName;
        }

        public virtual Program.MString GetAcctCompany()     // Read Company Name
        {
            this._LastError = 0;
            return velveVan.FEModule.FEModule.User.sBranchCompanyName;

        }

        public virtual Program.MString GetAcctCurrencyDesc()     // Read Currency
        {
            this._LastError = 0;
            return velveVan.FEModule.FEModule.User.sBranchCurrency;
        }

        
        /// <summary>
        /// Every getter from here on throws NotSupportedException unless a subclass overrides it,
        /// so callers must expect that exception from the base class.
        /// </summary>
        public virtual Program.MDouble GetAcctBalance()     //Read Usable Balance("SoftFX: AccountInfo ==> Balance")
        {
            throw new NotSupportedException();
        }
        
        public virtual Program.MDouble GetAcctValue()     //Read Equity("SoftFX: AccountInfo ==> Equity")
        {
            throw new NotSupportedException();
        }
        
        public virtual Program.MDouble GetAcctCredit()
        {
            throw new NotSupportedException();
        }
        
        public virtual Program.MDouble GetAcctMargin()    //The used margin  ("SoftFX: AccountInfo ==> M.Margin")
        {
            throw new NotSupportedException();
        }
        
        public virtual Program.MDouble GetAcctPL()    //Floating P&L("SoftFX: AccountInfo ==> FloatingPL")
        {
            throw new NotSupportedException();
        }
        
        public virtual Program.MDouble GetAcctTradingPower()    //Usable Balance in coresponding currency(..."SoftFX: AccountInfo ==> PaymentCurrency")
        {
            throw new NotSupportedException();
        }
        
        public virtual Program.MDouble GetAcctMarginType() //"Price", "NoMargin" or "Percent" 
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The product, command and volume arguments are not read in the base version.
        /// </summary>
        public virtual Program.MDouble CheckAcctTradingPower(Program.MString product, Program.MInt cmd, Program.MDouble volume)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Per its comment, the value is 0 for percent and 1 for money, but the base version only
        /// throws.
        /// </summary>
        public virtual Program.MInt AccountStopoutMode_NotSupport()   // 0 - percent, 1 - money.
        {
            throw new NotSupportedException();
        }
        
        public virtual Program.MInt GetAcctLeverage()
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Like the other getters here, this returns nothing in the base class and only throws.
        /// </summary>
        public virtual Program.MDouble AccountStopoutLevel_NotSupport()   // If margin level get stop out level account stops out.
        {
            throw new NotSupportedException();
        }

        #endregion
    }   
}
