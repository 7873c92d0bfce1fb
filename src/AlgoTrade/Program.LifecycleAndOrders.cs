/*
 * Connects a user script to the host function object it is built with. The constructor stores that
 * IAlgoTradeFunction and registers the script under it in
 * AlgoTradeBaseFunction.Run_Script.Programs, and nearly every other member forwards to that same
 * object. The virtual lifecycle methods and ObjectiveValue are defaults that derived scripts
 * override. The indicator properties keep a local value and push display settings to the host when
 * set, while the market, study and order members read from or submit through the function. Calls
 * that take a product swap a null product for SelectedProductDesc, and order calls turn omitted
 * optional arguments into fixed defaults before forwarding.
 */
#pragma warning disable 1591

namespace AlgoTrade   
{
    using AlgoTrade.BaseFunction;
    using AlgoTrade.Interface;
    using pelraTro.Study;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Resources;

    /// <summary>
    /// Provides an interface with the basic methods and properties of script for indicator 
    /// </summary>
    public abstract partial class Program
    {
        /// <summary>
        /// A base constructor runs before any derived constructor body, so when a script's own
        /// constructor runs, function is already set and the script is already registered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Program(IAlgoTradeFunction function)
        {
            // This assignment must come first because the registration on the next line passes
            // this.function as its first argument; swapping the two lines would register the
            // script under the unset value.
            this.function = function;

            AlgoTradeBaseFunction.Run_Script.Programs.Add(this.function, this);
        }

        #region - Induicator Methods -
        /// <summary>
        /// Each lifecycle hook does nothing and returns 0 unless a derived script overrides it, so
        /// a script only overrides the events it handles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int Init()
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int Deinit()
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int Start()
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int OnTick()
        {
            return 0;
        }
        /// <summary>
        /// The default ignores its arguments and returns 0; an override receives the bar totals
        /// plus parallel per-bar arrays of time, prices and volume.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int OnCalculate(MInt rates_total, MInt prev_calculated, MDateTime[] time, MDouble[] open, MDouble[] high, MDouble[] low, MDouble[] close, MDouble[] volume)
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int OnTimer()
        {
            return 0;
        }
        #endregion
        /// <summary>
        /// The default score is 0, not null, so a script that does not override this still reports
        /// a value; the nullable return type lets an override report no value at all.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual decimal? ObjectiveValue()
        {
            return 0;
        }
        /// <summary>
        /// The flag goes straight to the function's HideTestIndicators; nothing is stored in this
        /// class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideTestStudy(MBool hide)
        {
            function.HideTestIndicators(hide);
        }

        /// <summary>
        /// Both window-placement setters set this to true, even when the host has no custom
        /// indicator. The setter is private, so outside code can only read it.
        /// </summary>
        public bool bSetWindowType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _bSetWindowType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _bSetWindowType = value;
            }
        }

        /// <summary>
        /// Link to the company web page.
        /// </summary>
        public MString Link
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _link;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                _link = value;
            }
        }

        /// <summary>
        /// Copyright of script. 
        /// </summary>
        public MString Copyright
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _copyright;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                _copyright = value;
            }
        }

        /// <summary>
        /// Description.
        /// </summary>
        public MString Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Sets property for placing an indicator in the main chart window of the FX Trader Desktop.
        /// </summary>
        public MBool indicator_chart_window
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only a host with a custom indicator carries a panel setting; otherwise this
                // reports false, and so does indicator_separate_window, so both can be false at
                // once.
                return function is AlgoTradeBaseFunction host && host.CustomIndicator != null && !host.CustomIndicator.bShowInExtraPanel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bSetWindowType = true;
                // Without a custom indicator on the host the request is kept only in the flag.
                if (function is AlgoTradeBaseFunction host && host.CustomIndicator != null)
                {
                    // For example, setting indicator_chart_window to true stores bShowInExtraPanel
                    // = false. After that, indicator_chart_window reads true and
                    // indicator_separate_window reads false. Setting it to false moves the
                    // indicator to the extra panel.
                    host.CustomIndicator.bShowInExtraPanel = !value;
                }
            }
        }

        /// <summary>
        /// Sets property for placing an indicator in a separate window in the FX Trader Desktop. 
        /// </summary>
        public MBool indicator_separate_window
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This getter reads the same flag as the chart-window getter, without the
                // negation. While a custom indicator exists, exactly one of the two properties is
                // true.
                return function is AlgoTradeBaseFunction host && host.CustomIndicator != null && host.CustomIndicator.bShowInExtraPanel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same rule as indicator_chart_window: the flag is set before the host check.
                bSetWindowType = true;
                if (function is AlgoTradeBaseFunction host && host.CustomIndicator != null)
                {
                    // This writes the same flag as indicator_chart_window, so whichever of the two
                    // setters runs last decides the placement.
                    host.CustomIndicator.bShowInExtraPanel = value;
                }
            }
        }

        /// <summary>
        /// Sets the total number of indicator buffers used by the custom indicator. 
        /// </summary>
        public MInt indicator_buffers  
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _indicator_buffers;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                // The count is stored before the host call. The direct cast throws
                // InvalidCastException when function is another IAlgoTradeFunction, which leaves
                // the field updated but the host unchanged. The same cast rule applies to the
                // level colour, width and style setters.
                _indicator_buffers = value;
                ((AlgoTradeBaseFunction)function).SetStudyBufferSize((int)_indicator_buffers);
            }
        }

        /// <summary>
        /// Sets the color of the indicator horizontal levels.
        /// </summary>
        public MColor indicator_levelcolor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _indicator_levelcolor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                // The two -1 arguments pass no line style and no width, so only the colour is
                // sent to the host.
                _indicator_levelcolor = value;
                ((AlgoTradeBaseFunction)function).SetLevelStyle(-1, -1, value);
            }
        }

        /// <summary>
        /// Sets the width of the line of the indicator horizontal levels.
        /// </summary>
        public MInt indicator_levelwidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _indicator_levelwidth;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                // The width is sent under the IP_LEVELWIDTH property id; setting it leaves the
                // level colour and style on the host as they were.
                _indicator_levelwidth = value;
                ((AlgoTradeBaseFunction)function).SetStudyInteger((int)EIndicatorProperty.IP_LEVELWIDTH, value);
            }
        }

        /// <summary>
        /// Sets the style of the line of the indicator horizontal levels.
        /// </summary>
        public MInt indicator_levelstyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _indicator_levelstyle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                // The style is sent under the IP_LEVELSTYLE property id, through the same
                // SetStudyInteger call that the level width uses.
                _indicator_levelstyle = value;
                ((AlgoTradeBaseFunction)function).SetStudyInteger((int)EIndicatorProperty.IP_LEVELSTYLE, value);
            }
        }

        /// <summary>
        /// To get the Ask price of the current running product
        /// </summary>
        public MDouble Ask
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Ask, Bid, Bars, Point and Digits are not cached here. Each read returns whatever
                // the function reports at that moment.
                return function.Ask;
            }
        }

        /// <summary>
        /// To get the Bid price of the current running product
        /// </summary>
        public MDouble Bid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.Bid;
            }
        }

        /// <summary>
        /// To get the number of bars in the current chart.
        /// </summary>
        public MInt Bars
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.Bars;
            }
        }

        /// <summary>
        /// To get product point size in the current chart
        /// </summary>
        public MDouble Point
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.Point;
            }
        }

        /// <summary>
        /// To get Product price digits in the current chart
        /// </summary>
        public MInt Digits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.Digits;
            }
        }

        /// <summary>
        /// Stores Open time of the current chart
        /// </summary>
        public MDateTime[] Time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This getter makes no copy of its own and hands back the function's array; Open,
                // Close, High, Low and Volume follow the same pattern.
                return function.Time;
            }
        }

        /// <summary>
        /// Stores Open price of the current chart
        /// </summary>
        public MDouble[] Open
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.Open;
            }
        }

        /// <summary>
        /// Stores close price of the current chart
        /// </summary>
        public MDouble[] Close
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.Close;

            }
        }

        /// <summary>
        /// Stores High price of the current chart
        /// </summary>
        public MDouble[] High
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.High;
            }
        }

        /// <summary>
        /// Stores Low price of the current chart
        /// </summary>
        public MDouble[] Low
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.Low;
            }
        }

        /// <summary>
        /// Stores volume of the current chart
        /// </summary>
        public MDouble[] Volume
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return function.Volume;
            }
        }

        /// <summary>
        /// Gets the function.
        /// </summary>
        /// <value>
        /// The function.
        /// </value>
        public IAlgoTradeFunction function
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Every forwarding member reads the host through this property. In this code, only
                // the constructor assigns it, through the private setter.
                return _function;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _function = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetStudyStdDev(MString product, MInt period, MInt ma_period, MInt ma_shift, MInt ma_method, MInt applied_price, MInt shift)
        {
            // A product equal to a null MString means the current chart's product, so
            // SelectedProductDesc is substituted. For example, passing null forwards the selected
            // product's description, while any other string is forwarded unchanged. The other
            // product-taking calls below repeat this rule.
            if (product == (MString)(string)null)
                product = SelectedProductDesc;

            return function.GetStudyStdDev(product, period, ma_period, ma_shift, ma_method, applied_price, shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetStudyStdDevOnArray(MDouble [] array, MInt total, MInt ma_period, MInt ma_shift, MInt ma_method, MInt shift)
        {
            // This variant works on a caller-supplied array and takes no product, so no
            // substitution happens; the array, total and moving-average settings go straight to
            // the function.
            return function.GetStudyStdDevOnArray(array, total, ma_period, ma_shift, ma_method, shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetStudyStochastic(MString product, MInt period, MInt kperiod, MInt dperiod, MInt showing, MInt method, MInt price_field, MInt mode, MInt shift)
        {
            // The null product is swapped before the stochastic call, so the K, D, method, price
            // field and mode arguments reach the function as given.
            if (product == (MString)(string)null)
                product = SelectedProductDesc;

            return function.GetStudyStochastic(product, period, kperiod, dperiod, showing, method, price_field, mode, shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetStudyWPR(MString product, MInt period, MInt interval, MInt shift)
        {
            if (product == (MString)(string)null)
                product = SelectedProductDesc;

            // The same null-product substitution applies; period, interval and shift are passed
            // unchanged.
            return function.GetStudyWPR(product, period, interval, shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetOutstandingOrderCount()
        {
            // Both order counts are returned exactly as the function reports them, with no
            // filtering in this class.
            return function.GetOutstandingOrderCount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetHistoricalOrderCount()
        {
            return function.GetHistoricalOrderCount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SelectOrder(MInt index, MInt select, MInt? pool=null)
        {
            // The pool argument is optional, and null becomes 0 before forwarding. For example,
            // SelectOrder(3, s) makes the same call as SelectOrder(3, s, 0).
            return function.SelectOrder(index, select, pool ?? 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetOrderTicket()
        {
            // The order getters take no ticket or index, so the function, not this class, decides
            // which order they describe. Each returns the function's value unchanged.
            return function.GetOrderTicket();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetOrderID()
        {
            return function.GetOrderID();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt GetOrderType()
        {
            return function.GetOrderType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetOrderProductDesc()
        {
            return function.GetOrderProductDesc();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetOrderLotSize()
        {
            return function.GetOrderLotSize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetOpenOrderPrice()
        {
            return function.GetOpenOrderPrice();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDateTime GetOpenOrderTime()
        {
            return function.GetOpenOrderTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetOrderCommission()
        {
            return function.GetOrderCommission();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble OrderSwap_NotSupport()
        {
            // This is forwarded unchanged, like the other order getters.
            return function.OrderSwap_NotSupport();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDateTime GetOrderExpiry()
        {
            return function.GetOrderExpiry();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetOrderStopLoss()
        {
            return function.GetOrderStopLoss();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetOrderTakeProfit()
        {
            return function.GetOrderTakeProfit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetOrderPL()
        {
            return function.GetOrderPL();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDouble GetOrderClosePrice()
        {
            return function.GetOrderClosePrice();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MDateTime GetOrderCloseTime()
        {
            return function.GetOrderCloseTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MString GetOrderRemark()
        {
            return function.GetOrderRemark();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrintOrderDetailsDesc()
        {
            // This only forwards the call; any output is produced by the function.
            function.PrintOrderDetailsDesc();           
        }

        /// <summary>
        /// This overload also carries limit and stop prices. It has no optional parameters, so
        /// callers must pass every argument, including the nullable ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt SubmitOpenOrder(MString product, MInt cmd, MDouble volume, MDouble price, MInt slippage, MDouble stoploss, MDouble takeprofit, 
            MString? comment, MInt? magic, MDateTime? expiration, MColor? arrowcolor,
            MDouble limitprice, MDouble stopprice)
        {
            if (product == (MString)(string)null)
                product = SelectedProductDesc;

            // Null arguments become fixed values: magic becomes 0, expiration becomes an MDateTime
            // built from 0, and the arrow colour becomes CLR_NONE. The comment is forwarded even
            // when null. For example, passing magic as null sends 0.
            return function.SubmitOpenOrder(product , cmd , volume , price , slippage , stoploss , takeprofit , comment , magic ?? 0 , expiration ?? new MDateTime(0) , arrowcolor ?? (MColor) Interface.Const.CLR_NONE ,
                 limitprice,  stopprice);
        }

        /// <summary>
        /// Shorter overload without limit and stop prices. Its trailing arguments default to null
        /// and then get the same substitutions as the longer overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt SubmitOpenOrder(MString product, MInt cmd, MDouble volume, MDouble price, MInt slippage, MDouble stoploss, MDouble takeprofit, 
            MString? comment = null , MInt? magic = null , MDateTime? expiration = null, MColor? arrowcolor = null)
        {
            if (product == (MString)(string)null)
                product = SelectedProductDesc;

            return function.SubmitOpenOrder(product , cmd , volume , price , slippage , stoploss , takeprofit , comment , magic ?? 0 , expiration ?? new MDateTime(0) , arrowcolor ?? (MColor) Interface.Const.CLR_NONE);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SubmitChangeOrder(MInt ticket, MDouble price, MDouble stoploss, MDouble takeprofit, MDateTime expiration, MColor? arrowcolor = null)
        {
            // Unlike SubmitOpenOrder, a missing arrow colour becomes default(MColor) here rather
            // than CLR_NONE. Expiration is a required argument.
            return function.SubmitChangeOrder(ticket, price, stoploss, takeprofit, expiration, arrowcolor ?? default(MColor));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SubmitChangeOrder(MInt ticket, MDouble price, MDouble stoploss, MDouble takeprofit, MDateTime? expiration, MColor? arrowcolor, MDouble limitprice, MDouble stopprice, MInt cmd)
        {
            // This overload forwards expiration as a nullable value without substitution, together
            // with the limit price, stop price and command. Only the arrow colour gets a default.
            return function.SubmitChangeOrder(ticket, price, stoploss, takeprofit, expiration, arrowcolor ?? default(MColor), limitprice, stopprice, cmd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SubmitCloseOrder(MInt ticket, MDouble lots, MDouble price, MInt slippage, MColor? arrowcolor = null)
        {
            // This overload forwards arrowcolor as given, null included, and always passes a null
            // comment; it does not apply the default(MColor) substitution used elsewhere.
            return function.SubmitCloseOrder(ticket, lots, price, slippage, arrowcolor, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SubmitCloseOrder(MInt ticket, MDouble lots, MDouble price, MInt slippage, MColor? arrowcolor, MString? comment)
        {
            // A null arrow colour becomes default(MColor) before forwarding, while the comment
            // passes through as given, null included.
            return function.SubmitCloseOrder(ticket, lots, price, slippage, arrowcolor ?? default(MColor), comment);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MBool SubmitCancelOrder(MInt ticket, MColor? arrowcolor = null)
        {
            // Only the ticket and arrow colour are sent. A missing colour becomes default(MColor),
            // the same rule as SubmitChangeOrder.
            return function.SubmitCancelOrder(ticket, arrowcolor ?? default(MColor));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt OptionOrderSend(MString product, MInt optionType, MInt cmd, MDouble volume, MDouble strike, MInt tenor)
        {
            // Option orders follow the same null-product rule as SubmitOpenOrder. Option type,
            // strike and tenor are forwarded unchanged.
            if (product == (MString)(string)null)
                product = SelectedProductDesc;

            return function.OptionOrderSend(product, optionType, cmd, volume, strike, tenor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt OptionOrderClose(MInt ticket, MDouble volume)
        {
            // Closing works by ticket alone, so no product substitution is needed; the volume is
            // passed as given.
            return function.OptionOrderClose(ticket, volume);
        }
    }
}

#pragma warning restore 1591
