/*
 * Runs the algo-trade runtime functions for backtesting, serving account, quote, price-series,
 * messaging and random-number calls from in-memory state instead of a live connection. A driver
 * sets up the account, product and spread through the Set* methods and then feeds one bar at a
 * time to a SetHistoricalData overload. That call sets bid/ask from the chosen price field, runs
 * CheckAllOrderSLTP and CheckAllLimitOrder, rebuilds floating P/L from openOrderFXList, and
 * records an equity point under the bar's timestamp. Account getters read the same nullable
 * balance, P/L and margin fields. Most calls leave a code in _LastError, which GetLastExecuteError
 * returns and clears, and many functions that need a live terminal throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Windows.Forms;
using AlgoTrade;
using AlgoTrade.BaseFunction;
using velveVan;
using zalviVo;
using zalleVan.Common;
using belriNo;
using pelraTro.Study;
using PortfolioEvaluator;
using static AlgoTrade.Program;
using static AlgoTrade.LiveTrade.MTError;

namespace Backtester.LanvibexAlgoTradeBacktest
{
    public partial class AlgoTradeBacktestFunction : AlgoTradeBaseFunction
    {
        /// <summary>
        /// Bounds for bufferSize, which starts at MIN_BUFFER_SIZE.
        /// </summary>
        private const int MIN_BUFFER_SIZE = 1;
        private const int MAX_BUFFER_SIZE = 512;

        private const int MIN_BUFFER_LINE_INDEX = 0;
        /// <summary>
        /// 255 shifted right by 5 gives 7.
        /// </summary>
        private const int MAX_BUFFER_LINE_INDEX = (byte.MaxValue >> 5);


        private string sAcctClientCode;
        private string sAcctUsername;
        private string sLoginChannel;
        private string sAcctCompany;
        private string sAcctCurrency;
        private int nBranchCode;
        /// <summary>
        /// All four start at 0 but are nullable. GetAcctBalance and GetAcctMargin throw
        /// BacktestException when their field is null. numAcctFPL is overwritten by RefreshFPL on
        /// every bar.
        /// </summary>
        private decimal? numAcctBalance = 0;
        private decimal? numAcctPL = 0;
        private decimal? numAcctFPL = 0;
        private decimal? numAcctMargin = 0;
        /// <summary>
        /// Must be set through SetFXClientProductParam before a bar is fed while orders are open,
        /// because RefreshFPL dereferences its market code and contract size. The product-level
        /// modes of GetCurrentQuote also need it.
        /// </summary>
        private FXClientProductParam productParam;
        
        private string sLanvibexName = "BACKTEST_LANVIBEX";
        /// <summary>
        /// Written by SetHistoricalData on each bar. GetCurrentQuote treats a value of 0 as "no bar
        /// fed yet".
        /// </summary>
        private MDouble numBid, numAsk, numLowBid, numHighBid, numTimeStamp;
        /// <summary>
        /// nHistoricalTimeInterval is the timeframe passed to every Copy* call.
        /// nBacktestPLCalculationType is forwarded unchanged to FXCalcWorker.GetBacktestPL.
        /// </summary>
        private MInt nHistoricalTimeInterval, nBacktestPLCalculationType;
        /// <summary>
        /// Starts with a time-based seed, so MathRand results vary between runs until MathSrand
        /// replaces this instance.
        /// </summary>
        private Random rand = new Random();
        public MInt _RandomSeed;
        
        /// <summary>
        /// ERR_NO_ERROR after a successful call and 2 after most failures. Reading it through
        /// GetLastExecuteError resets it.
        /// </summary>
        private int _LastError = 0;
        /// <summary>
        /// Set by SetSpread and returned for MODE_SPREAD. The ask on each bar instead uses the
        /// spread argument passed to SetHistoricalData.
        /// </summary>
        private decimal? numSpread;

        /// <summary>
        /// One entry per fed bar, keyed by the bar timestamp.
        /// </summary>
        private Dictionary<long, EquityPosition> equityCurveMap = new Dictionary<long, EquityPosition>();
        
        private MDouble[][] buffer;
        /// <summary>
        /// Filled only through the protected setters of Time, Low, High, Open and Close. Their
        /// getters copy the series again and never read these fields.
        /// </summary>
        private MDateTime[] timeSeries;
        private MDouble[] lowSeries, highSeries, openSeries, closeSeries;
        private int bufferSize = MIN_BUFFER_SIZE;
        private DateTime? dtCurrentTime;

        private string selectedCustomIndicatorDll;
        private Type type;
        private Program program;
        private Dictionary<int, List<FXChartData>> intervalFXChartDataMap;
        /// <summary>
        ///     FXChartData歷史資料
        /// </summary>
        private Dictionary<int, ChartData> historicalDataDict;
        /// <summary>
        /// Indicator study核心處理
        /// </summary>
        private AlgoTradeFile algoTradeFile = new AlgoTradeFile();
        
        private GalvoFen SelectedOrder;
        
        /// <summary>
        ///     針對Study做cache，以免每次new一個study instance，自己做參數檢查，決定是否cache
        /// </summary>
        private Dictionary<AlgoTradeStudyKey, FXTAResult> studyResultCache = new Dictionary<AlgoTradeStudyKey, FXTAResult>();
        /// <summary>
        /// 放所有開倉成功的訂單，不管有沒有平倉
        /// </summary>
        private readonly List<GalvoFen> openOrderFXList = new List<GalvoFen>();
        /// <summary>
        /// 放所有開倉成功，且已平倉成功(close完全部數量)的訂單
        /// </summary>
        private readonly List<GalvoFen> closeOrderFXList = new List<GalvoFen>();
        private readonly List<GalvoFen> limitOpenOrderList = new List<GalvoFen>();
        private readonly Dictionary<String, Trade> tradeMap = new Dictionary<string, Trade>();
        /// <summary>
        /// 回測時固定的ClientCode
        /// </summary>
        private readonly string sClientCode = "BACKTEST_CLIENT";
        /// <summary>
        /// Order and ticket counters both start at 1. Each has its own lock object, so one can be
        /// advanced without blocking the other.
        /// </summary>
        private int nOrderNumber = 1;
        private readonly object orderNumberLock = new object();
        private int nTicketNumber = 1;
        private readonly object ticketNumberLock = new object();

       
        /// <summary>
        /// Fixed currency description passed to GetBacktestPL for every P/L calculation.
        /// </summary>
        private FXBranchCurrency branchCurrency = new FXBranchCurrency(3, "USD", "$", 2);
        private decimal? numCommissionPerLot = 0;
        /// <summary>
        /// Symbol passed to every Copy* call made by the series properties and by
        /// SetHistoricalData. It is empty until assigned.
        /// </summary>
        public string _symbol = "";
        
        public AlgoTradeBacktestFunction()
        {
           
        }

        /// <summary>
        /// The account setters store values without validation. The matching Get* overrides return
        /// them as they are.
        /// </summary>
        public void SetAcctClientCode(string sAcctClientCode)
        {
            this.sAcctClientCode = sAcctClientCode;
        }

        public void SetAcctUsername(string sAcctUsername)
        {
            this.sAcctUsername = sAcctUsername;
        }

        public void SetLoginChannel(string sLoginChannel)
        {
            this.sLoginChannel = sLoginChannel;
        }

        public void SetAcctCompany(string sAcctCompany)
        {
            this.sAcctCompany = sAcctCompany;
        }

        public void SetAcctCurrency(string sAcctCurrency)
        {
            this.sAcctCurrency = sAcctCurrency;
        }
        
        public void SetBranchCode(int nBranchCode)
        {
            this.nBranchCode = nBranchCode;
        }

        public void SetAcctBalance(decimal numAcctBalance)
        {
            this.numAcctBalance = numAcctBalance;
        }
       

        public void SetAcctMargin(decimal numAcctMargin) {
            this.numAcctMargin = numAcctMargin;
        }

        /// <summary>
        /// Each string getter clears _LastError and returns the stored value, which is null if the
        /// setter was never called.
        /// </summary>
        public override MString GetAcctClientCode()
        {
            _LastError = ERR_NO_ERROR;
            return sAcctClientCode;
        }

        public override MString GetAcctUsername()
        {
            _LastError = ERR_NO_ERROR;
            return sAcctUsername;
        }

        public override MString GetLoginChannel()
        {
            _LastError = ERR_NO_ERROR;
            return sLoginChannel;
        }

        public override MString GetAcctCompany()
        {
            _LastError = ERR_NO_ERROR;
            return sAcctCompany;
        }

        public override MString GetAcctCurrencyDesc()
        {
            _LastError = ERR_NO_ERROR;
            return sAcctCurrency;
        }

        /// <summary>
        /// Returns the balance as a double. A null balance throws BacktestException and leaves code
        /// 2.
        /// </summary>
        public override MDouble GetAcctBalance()
        {
            if (numAcctBalance != null)
            {
                _LastError = ERR_NO_ERROR;
                return (double)numAcctBalance.Value;
            }
            Debug.WriteLine("Unable to retreive balance - balance is null");
            _LastError = 2;
            throw new BacktestException("Unable to retrieve balance - balance is null");
        }

        /// <summary>
        /// Equity is balance plus floating P/L. Because ?? binds looser than +, a null floating P/L
        /// makes the whole sum fall back to 0. Example: balance 10000 and FPL -250 give 9750.
        /// </summary>
        public override MDouble GetAcctValue()
        {
            if (numAcctBalance!=null)
            {
                _LastError = ERR_NO_ERROR;
                decimal numAcctValue = numAcctBalance + numAcctFPL ?? 0;
                return (double)numAcctValue;
            }
            Debug.WriteLine("Unable to retreive equity - equity is null");
            _LastError = 2;
            throw new BacktestException("Unable to retrieve equity - equity is null");
        }

        public override MDouble GetAcctCredit()
        {
            _LastError = ERR_NO_ERROR;
            return 0;
        }

        public override MDouble GetAcctMargin()
        {
            if (numAcctMargin != null)
            {
                _LastError = ERR_NO_ERROR;
                return (double)numAcctMargin.Value;
            }
            Debug.WriteLine("Unable to retrieve account margin, NM is null");
            _LastError = 2;
            throw new BacktestException("Unable to retrieve account margin, NM is null");
        }

        /// <summary>
        /// Returns floating P/L (numAcctFPL), not the realized numAcctPL.
        /// </summary>
        public override MDouble GetAcctPL()
        {
            _LastError = ERR_NO_ERROR;
            return (double)numAcctFPL.Value;
        }
        
        /// <summary>
        /// Free margin is equity minus margin, each falling back to 0 if null. Example: balance
        /// 10000, FPL 500 and margin 2000 give 8500. Any exception becomes a BacktestException with
        /// code 2.
        /// </summary>
        public override MDouble GetAcctTradingPower()
        {
            try
            {
                decimal equity = numAcctBalance + numAcctFPL ?? 0;
                _LastError = ERR_NO_ERROR;
                return (double)(equity - numAcctMargin ?? 0);
            }
            catch (Exception)
            {
                Debug.WriteLine("Unable to retrieve account free margin, EM is null");
                _LastError = 2;
                throw new BacktestException("Unable to retrieve account free margin, EM is null");
            }
        }

        public override MDouble GetAcctMarginType()
        {
            _LastError = ERR_NO_ERROR;
            return 1;
        }

        /// <summary>
        /// A volume of 0 or less throws before the try block. Otherwise the result is free margin
        /// minus ProductLeverage's required amount. Each step overwrites _LastError, so only the
        /// last assignment remains. A required amount of 0 or less returns 0 with code 1. Example:
        /// free 8500 and required 1000 return 7500 with ERR_NO_ERROR, and a result of 0 or less
        /// leaves ERR_NOT_ENOUGH_MONEY. Exceptions thrown inside, including those from
        /// GetAcctTradingPower, are rewrapped as BacktestException with code 2.
        /// </summary>
        public override MDouble CheckAcctTradingPower(MString product, MInt cmd, MDouble volume)
        {
            if (volume <= 0)
            {
                _LastError = ERR_INVALID_TRADE_VOLUME;
                throw new BacktestException("Invalid trade volume in AccountFreeMarginCheck : " + volume);
            }
            try
            {
                double now = GetAcctTradingPower();
                if (now > 0)
                    _LastError = ERR_NO_ERROR;
                else
                    _LastError = ERR_NOT_ENOUGH_MONEY;

                double required = ProductLeverage(product, cmd, volume);
                if (required > 0)
                    _LastError = ERR_NO_ERROR;
                else
                {
                    _LastError = 1;
                    return 0;
                }

                double ret = now - required;
                _LastError = (ret > 0) ? ERR_NO_ERROR : ERR_NOT_ENOUGH_MONEY;

                return ret;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                _LastError = 2;
                throw new BacktestException("Exception thrown in AccountFreeMarginCheck : " + ex.ToString());
            }
        }

        public override MInt AccountStopoutMode_NotSupport()
        {
            _LastError = ERR_NO_ERROR;
            return 0;
        }
        
        /// <summary>
        /// History-array functions are not available here and throw NotImplementedException.
        /// </summary>
        public override MInt ArrayCopyHistoricalData<T>(out T[] array, MInt series_index, MString symbol, MInt? timeframe = null)
        {
            throw new NotImplementedException("ArrayCopySeries function is not supported in backtest");
        }

        public override MBool GetHistoricalData(Array array)
        {
            throw new NotImplementedException("ArrayGetAsSeries function is not supported in backtest");
        }

        public override MBool IsHistoricalDataOrder(Array array)
        {
            throw new NotImplementedException("ArrayIsSeries function is not supported in backtest");
        }

        /// <summary>
        /// Read-and-clear: a second call right after returns ERR_NO_ERROR.
        /// </summary>
        public override MInt GetLastExecuteError()
        {
            MInt ret = _LastError;
            _LastError = ERR_NO_ERROR;
            return ret;
        }

        public void ResetLastError()
        {
            _LastError = ERR_NO_ERROR;
        }

        public override MBool IsConnected()
        {
            throw new NotImplementedException("IsConnected function is not supported in backtest");
        }

        public override MBool IsDemo()
        {
            throw new NotImplementedException("IsDemo function is not supported in backtest");
        }

        public override MBool IsAllowingDLL()
        {
            throw new NotImplementedException("IsAllowingDLL function is not supported in backtest");
        }

        public override MBool IsAlgoTradeEnabled()
        {
            throw new NotImplementedException("IsAlgoTradeEnabled function is not supported in backtest");
        }

        public override MBool IsAllowingLibraries()
        {
            throw new NotImplementedException("IsAllowingLibraries function is not supported in backtest");
        }

        public override MBool IsOptimizingMode()
        {
            throw new NotImplementedException("IsOptimizingMode function is not supported in backtest");
        }

        public override MBool IsStopped()
        {
            throw new NotImplementedException("IsStopped function is not supported in backtest");
        }

      

        /// <summary>
        /// Always true, so code branching on testing mode takes its backtest path.
        /// </summary>
        public override MBool IsTestingMode()
        {
            return true;
        }

        public override MBool IsAllowingTrade()
        {
            throw new NotImplementedException("IsAllowingTrade function is not supported in backtest");
        }

        public override MBool IsTradeContextBusy()
        {
            throw new NotImplementedException("IsTradeContextBusy function is not supported in backtest");
        }

        public override MBool IsVisualMode_NotSupported()
        {
            throw new NotImplementedException("IsVisualMode_NotSupported function is not supported in backtest");
        }

        public override MInt GetUninitReason()
        {
            throw new NotImplementedException("UninitializeReason function is not supported in backtest");
        }

        public override MString GetCompanyName()
        {
            throw new NotImplementedException("TerminalCompany function is not supported in backtest");
        }

        public override MString GetLanvibexName()
        {
            return sLanvibexName;
        }

        /// <summary>
        /// The application's base directory stands in for the installation directory. SendFTP also
        /// reads files relative to it.
        /// </summary>
        public override MString GetLanvibexInstallationDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        ///     獲取當前backtest時的equity curve，用來計算max drawdown和最終balance
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, EquityPosition> GetEquityCurveMap()
        {
            return equityCurveMap;
        }

        public void SetSpread(decimal numSpread)
        {
            this.numSpread = numSpread;
        }

        public void SetBacktestPLCalculationType(int nBacktestPLCalculationType)
        {
            this.nBacktestPLCalculationType = nBacktestPLCalculationType;
        }

        public void SetHistoricalTimeInterval(int nHistoricalTimeInterval)
        {
            this.nHistoricalTimeInterval = nHistoricalTimeInterval;
        }

        /// <summary>
        /// priceType 0 to 3 selects open, high, low or close, and any other value uses close. Bid
        /// is that price and ask adds spread. Example: close 1.1000 with spread 0.0002 gives bid
        /// 1.1000 and ask 1.1002. Quotes are set before the order checks so those checks see this
        /// bar's prices, and FPL is refreshed before the equity point is recorded so the point
        /// includes it.
        /// </summary>
        public void SetHistoricalData(long timestamp, double open, double high, double low, double close, int priceType, int priceDecimal, decimal spread)
        {
            double price = double.NaN;
            switch (priceType)
            {
                case 0:
                    price = open; break;
                case 1:
                    price = high; break;
                case 2:
                    price = low; break;
                case 3:
                    price = close; break;
                default:
                    price = close; break;
            }
            numTimeStamp = timestamp;
            numBid = price;
            numAsk = price + (double)spread;
            numLowBid = low;
            numHighBid = high;
            Bid = numBid;
            Ask = numAsk;
            CheckAllOrderSLTP();
            CheckAllLimitOrder();
            RefreshFPL();
            // A repeated timestamp keeps the first equity point recorded for it.
            if (!equityCurveMap.ContainsKey(timestamp))
            {
                equityCurveMap.Add(timestamp, new EquityPosition(timestamp, numAcctBalance.Value, numAcctPL.Value, numAcctFPL.Value, (decimal)GetAcctValue()));
            }
        }

        /// <summary>
        /// Each read copies the whole series for _symbol and nHistoricalTimeInterval, from index 0
        /// with count int.MaxValue, so every access is a fresh copy.
        /// </summary>
        public override MDateTime[] Time
        {
            get
            {
                MDateTime[] array;
                CopyTime(_symbol,nHistoricalTimeInterval , (MInt)0, int.MaxValue, out array);
                return array;
            }
            protected set { timeSeries = value; }
        }

        public override MDouble[] Low
        {
            get
            {
                MDouble[] array;
                CopyLow(_symbol, nHistoricalTimeInterval, (MInt)0, int.MaxValue, out array);
                return array;
            }
            protected set { lowSeries = value; }
        }

        public override MDouble[] High
        {
            get
            {
                MDouble[] array;
                CopyHigh(_symbol, nHistoricalTimeInterval, (MInt)0, int.MaxValue, out array);
                return array;
            }
            protected set { highSeries = value; }
        }

        public override MDouble[] Open
        {
            get
            {
                MDouble[] array;
                CopyOpen(_symbol, nHistoricalTimeInterval, (MInt)0, int.MaxValue, out array);
                return array;
            }
            protected set { openSeries = value; }
        }

        public override MDouble[] Close
        {
            get
            {
                MDouble[] array;
                CopyClose(_symbol, nHistoricalTimeInterval, (MInt)0, int.MaxValue, out array);
                return array;
            }
            protected set { closeSeries = value; }
        }
        /// <summary>
        /// Works like the raw-value overload, but also copies all five series and stores them
        /// through the property setters. This overload calls Dictionary.Add with no ContainsKey
        /// check, so a timestamp that is already recorded throws ArgumentException.
        /// </summary>
        public void SetHistoricalData(FXChartData data, int priceType, int priceDecimal, decimal spread)
        {
            double price = double.NaN;
            switch (priceType)
            {
                case 0:
                    price = data.Open.Value; break;
                case 1:
                    price = data.High.Value; break;
                case 2:
                    price = data.Low.Value; break;
                case 3:
                    price = data.Close.Value; break;
                default:
                    price = data.Close.Value; break;
            }
            numTimeStamp = data.Timestamp;
            numBid = price;
            numAsk = price + (double)spread;
            numLowBid = data.Low.Value;
            numHighBid = data.High.Value;
            Bid = numBid;
            Ask = numAsk;
            MDouble[] low, high, open, close;
            MDateTime[] time;
            CopyTime(_symbol, nHistoricalTimeInterval, (MInt)0, int.MaxValue, out time);
            CopyLow( _symbol,  nHistoricalTimeInterval,  (MInt)0,  int.MaxValue, out low);
            CopyHigh ( _symbol,  nHistoricalTimeInterval,  (MInt)0,  int.MaxValue, out high);
            CopyOpen( _symbol,  nHistoricalTimeInterval,  (MInt)0,  int.MaxValue, out open);
            CopyClose( _symbol,  nHistoricalTimeInterval,  (MInt)0, int.MaxValue, out close);
            Time = time;
            Low = low;
            High = high;
            Open = open;
            Close = close;
            CheckAllOrderSLTP();
            CheckAllLimitOrder();
            RefreshFPL();
            equityCurveMap.Add(data.Timestamp, new EquityPosition(data.Timestamp, numAcctBalance.Value, numAcctPL.Value, numAcctFPL.Value, (decimal)GetAcctValue()));
        }

        /// <summary>
        /// Sums GetBacktestPL over every entry in openOrderFXList, using each order's open price
        /// and outstanding size. A buy is valued at the current bid and any other side at the ask.
        /// </summary>
        private void RefreshFPL()
        {
            numAcctFPL = 0;
            foreach (GalvoFen galvoFen in openOrderFXList)
            {
                numAcctFPL += FXCalcWorker.GetBacktestPL(galvoFen.numOpenPrice.Value, (decimal)(galvoFen.nSide == (int)FXSide.Buy ? numBid : numAsk),
                    productParam.nMarketCode.Value, productParam.nContractSize.Value, galvoFen.numOutstandingSize, galvoFen.nSide,
                    GetServerTimeNow().csDatetime.Ticks, branchCurrency, nBacktestPLCalculationType);
            }
        }
       
        public void SetFXClientProductParam(FXClientProductParam productParam)
        {
            this.productParam = productParam;
        }

        /// <summary>
        /// Joins the ToString of each argument with commas and no trailing comma, so ("EURUSD",
        /// 1.2) shows "EURUSD,1.2", then shows it through PromptMessage.
        /// </summary>
        public override void PromptAlert(params Object[] args)
        {
            StringBuilder promt = new StringBuilder();
            for (int i = 0; i < args.Length; i++)
                promt.Append(args[i].ToString()).Append(i == (args.Length - 1) ? "" : ",");
            PromptMessage(promt.ToString());
        }

        public override void SetChartText(params Object[] args)
        {
            throw new NotImplementedException("SetChartText function is not supported in backtest");
        }

        public override MInt GetEnvironmentTickCount()
        {
            return Environment.TickCount;
        }


        /// <summary>
        /// Modes up to MODE_ASK come from the last fed bar and throw while their value is still 0.
        /// A mode in that range that no case matches falls through to the final throw. Higher modes
        /// need productParam and throw when it is null. MODE_POINT is 10 to the power of minus the
        /// digit count, so 5 digits give 0.00001.
        /// </summary>
        public override MDouble GetCurrentQuote(MString symbol, MInt type)
        {
            if (type <= MODE_ASK)
            {
                switch ((int)type)
                {
                    case MODE_LOW:
                        if (numLowBid == 0)
                            throw new BacktestException("numLowbid is 0, please initialize quote history before calling GetCurrentQuote");
                        return numLowBid;
                    case MODE_HIGH:
                        if (numHighBid == 0)
                            throw new BacktestException("numHighBid is 0, please initialize quote history before calling GetCurrentQuote");
                        return numHighBid;
                    case MODE_TIME:
                        if (numTimeStamp == 0)
                            throw new BacktestException("numTimeStamp is 0, please initialize quote history before calling GetCurrentQuote");
                        return numTimeStamp;
                    case MODE_BID:
                        if (numBid == 0)
                            throw new BacktestException("numBid is 0, please initialize quote history before calling GetCurrentQuote");
                        return numBid;
                    case MODE_ASK:
                        if (numAsk == 0)
                            throw new BacktestException("numAsk is 0, please initialize quote history before calling GetCurrentQuote");
                        return numAsk;
                }
            }
            else if (productParam != null)
            {
                switch ((int)type)
                {
                    case (int)MODE_POINT:
                    case (int)MODE_DIGITS:
                        int nDigit = productParam.nDecimal.Value;
                        return type == MODE_POINT ? Math.Pow(10, -nDigit) : nDigit;
                    case (int)MODE_SPREAD:
                        return (double)numSpread.Value;
                    case (int)MODE_STOPLEVEL:
                        return productParam.nPriceStopVariationLimit.Value;
                    case (int)MODE_LOTSIZE:
                        return productParam.nContractSize.Value;
                    // Any call with this mode throws.
                    case (int)MODE_TICKVALUE:
                        // Normally, all plugins should have a if-else that returns TICKVALUE only if MarketCode is FOREX
                        throw new NotImplementedException("TICKVALUE is not supported in backtest");
                    case (int)MODE_TICKSIZE:
                        return productParam.nMinChange.Value;
                    case (int)MODE_TRADEALLOWED:
                        // Trade is allowed only when the product's tradability is one of these two
                        // values.
                        int[] volumnList = new int[] { (int)Jalmerex.ProductTradability.PriceChangeAndDirectionAvailable, (int)Jalmerex.ProductTradability.OnlyPriceChangeInformationAvailable };
                        return volumnList.Contains(productParam.nTradability.Value);
                    case (int)MODE_MINLOT:
                        return (double)productParam.numMinTrade.Value;
                    case (int)MODE_LOTSTEP:
                        return (double)productParam.numMinTradeMultiple.Value;
                }
            }
            throw new BacktestException("Unsupported type in GetCurrentQuote() : " + type);
        }

        /// <summary>
        /// Bits 0-3 of flags select the buttons, bits 4-7 the icon and bits 8-11 the default
        /// button. A button code of 6 is shown as AbortRetryIgnore and a default-button code of
        /// 0x300 as Button1. MessageBox.Show blocks the backtest until the dialog closes, and the
        /// DialogResult is returned as an int.
        /// </summary>
        public override MInt PromptMessage(MString? text, MString? caption = null, MInt flags = default(MInt))
        {
            MessageBoxButtons btn = (MessageBoxButtons)(flags.csInt & 0x0000000f);
            if (btn == (MessageBoxButtons)0x00000006)
                btn = MessageBoxButtons.AbortRetryIgnore;

            MessageBoxIcon icon = (MessageBoxIcon)(flags.csInt & 0x000000f0);

            MessageBoxDefaultButton def = (MessageBoxDefaultButton)(flags.csInt & 0x00000f00);
            if (def == (MessageBoxDefaultButton)0x00000300)
                def = MessageBoxDefaultButton.Button1;

            DialogResult ret = MessageBox.Show(text.HasValue ? (string)text.Value : null, caption ?? "TODO: EA Name", btn, icon, def);
            return (int)ret;
        }

        public override void PlaySound(MString filename)
        {
            throw new NotImplementedException("PlaySound is not supported in backtest");
        }

        /// <summary>
        /// Arguments are concatenated with no separator and sent to OnLogMessage. The Assert runs
        /// only in debug builds.
        /// </summary>
        public override void Print(params Object[] args)
        {
            System.Diagnostics.Debug.Assert(args != null);
            StringBuilder msg = new StringBuilder();
            foreach (Object arg in args)
                msg.Append(arg.ToString());
            OnLogMessage(msg.ToString());
        }

        /// <summary>
        /// Each segment of ftp_path and the file name are URI-escaped and joined with slashes.
        /// Example: "reports/daily/" and "a b.csv" give "reports/daily/a%20b.csv". The local file
        /// is read from experts/files under the base directory.
        /// </summary>
        public override MBool SendFTP(MString filename, MString? ftp_path = null)
        {
            string sServerHost = "";
            string username = "";
            string password = "";
            
            string workingDirectory = (@ftp_path ?? "");
            string path = string.Join("/", workingDirectory.TrimEnd('/').Split('/').Select(s => Uri.EscapeDataString(s))) + "/" + Uri.EscapeDataString(filename);

            bool passive = false;

            Uri uri = new UriBuilder(Uri.UriSchemeFtp, sServerHost, -1, path).Uri;
            
            try
            {
                FtpWebRequest uploadRequest = (FtpWebRequest)WebRequest.Create(uri);
                uploadRequest.Credentials = new NetworkCredential(username,password);

                uploadRequest.Method = WebRequestMethods.Ftp.UploadFile;
                uploadRequest.UsePassive = passive;

                using (Stream requestStream = uploadRequest.GetRequestStream())
                using (FileStream fileStream = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "experts", "files", filename), FileMode.Open))
                    fileStream.CopyTo(requestStream);

                using (FtpWebResponse response = (FtpWebResponse)uploadRequest.GetResponse())
                {
                    FtpStatusCode statusCode = response.StatusCode;
                    // Success means only an FTP FileActionOK status. Any exception returns false
                    // with code 2.
                    return statusCode == FtpStatusCode.FileActionOK;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                _LastError = 2;
                return false;
            }
        }

        /// <summary>
        /// Returns nothing. Success or failure is visible only through _LastError, which is
        /// ERR_NO_ERROR on success and 2 when sending throws.
        /// </summary>
        public override void SendMail(MString subject, MString some_text)
        {
            string sSeverHost = "";
            string username = "";
            string password = "";
            string sFrom = "";
            string sTo = "";
            try
            {
                using (SmtpClient client = new SmtpClient(sSeverHost))
                {
                    client.Credentials = new NetworkCredential(username, password);

                    client.Send(sFrom, sTo, subject, some_text);
                }
                _LastError = ERR_NO_ERROR;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                _LastError = 2;
            }
        }

        public override MBool SendNotification_NotSupport(MString message)
        {
            throw new NotImplementedException("SendNotification function is not supported in backtest");
        }

        /// <summary>
        ///     Maps to MT4's MathRand
        /// </summary>
        public MDouble MathRand()
        {
            // NextDouble returns a value in [0, 1). Until MathSrand is called, rand has a
            // time-based seed.
            return rand.NextDouble();
        }

        /// <summary>
        ///     Maps to MT4's MathSrand
        /// </summary>
        public void MathSrand(int seed)
        {
            // A given seed recreates Random and reproduces the same MathRand sequence on the same
            // runtime, and _RandomSeed keeps that seed.
            _RandomSeed = seed;
            rand = new Random(seed);
        }

        public override MInt GetStudyRecalcIndex()
        {
            throw new NotImplementedException("GetStudyRecalcIndex function is not supported in backtest");
        }
        
    }
}
