/*
 * Reads the signed-in user's account figures from the front-end control manager and converts them
 * to MDouble. Each account getter reports status through _LastError: 0 on success, 2 when a lookup
 * throws or yields no value, and a few other codes in the trading-power check. The selected
 * product and chart settings are also kept here; SetSelectedProduct derives Digits and Point from
 * the product. Historical bars are copied into flat or two-dimensional arrays through the base
 * class's Copy* helpers, with null timeframes treated as 0. SetSelectedProduct must run before a
 * rates copy is asked for with a null symbol, because that symbol then comes from SelectedProduct.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters;

using FEModel = belriNo;
using zalleVan;
using zalleVan.Common;
using velveVan;
using belriNo;
using belriNo.Abstractmodel;
using static AlgoTrade.LiveTrade.AlgoTradeFunction;
using AlgoTrade.BaseFunction;
using zalviVo;
using pelraTro.Study;
using pelraTro;
using jaldaNia;
using static AlgoTrade.Program;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction ,velveVan.FEModule.ChartModule.IFEChartRequestCaller
    {

        #region Using of iFX OR Diamond API properties
        /// <summary>
        /// Written by SetSelectedProduct. The ArrayCopyHistoricalRates overloads read its
        /// sQSDescription as the symbol when the caller passes none, so it must be set before such
        /// a call or the cast dereferences null.
        /// </summary>
        internal FEModel.FXClientProductParam SelectedProduct;
        internal int ChartPoint;
        internal int ChartInterval;

        internal List<FXChartData> latestProductChartList = null;
        internal bool isTickData = false;
        #endregion

        private ChartData chartData;
        private bool _bInitCompleted = false;
        private readonly object m_ChartDataDidUpdatedLock = new object();


        #region private members
        private string selectedCustomIndicatorDll;
        private Type type;
        private Program program;
        // Custom indicator libraries by path and write time: an assembly is never unloaded, so
        // each file version is loaded once.
        private Dictionary<string, System.Reflection.Assembly> loadedCustomIndicators = new Dictionary<string, System.Reflection.Assembly>();
        private Dictionary<AlgoTradeStudyKey, FXTAResult>dictStudyResultCache = new Dictionary<AlgoTradeStudyKey,FXTAResult>();
        private FXConsolidateOrderModel SelectedOrder;
        private List<FXConsolidateOrderModel> _signalOrderList;
        private AlgoTradeSignalOrderDidChagnedHandler _doSignalOrderDidChangedHandler;
        // Backing field of TradeMode.
        private int _tradeMode;
        private EventLogger m_logger = new EventLogger("AlgoTradeFunction");
        private int oldVal;
        #endregion
        #region utility functions
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelectedProduct(FEModel.FXClientProductParam cpp)
        {
            // The cast is evaluated before any assignment, so a product that is not an
            // FXClientProductParamModel throws with no field changed. Point is the minimum price
            // step at the product's precision: nMinChange 5 with nDecimal 4 gives 5 × 10^-4 =
            // 0.0005.
            Digits = ((FEModel.Abstractmodel.FXClientProductParamModel)cpp).nDecimal.Value;
            SelectedProduct = cpp;
            Point = (MDouble)(((FEModel.Abstractmodel.FXClientProductParamModel)cpp).nMinChange.Value * Math.Pow(10,
                    -((FEModel.Abstractmodel.FXClientProductParamModel)cpp).nDecimal.Value));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetChartDetails(int nPoint, int nInterval)
        {
            // Both values are stored exactly as given, with no range check.
            ChartPoint = nPoint;
            ChartInterval = nInterval;

        }
        #endregion
        #region override functions from the base class

        #region Account Infomation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetAcctBalance()
        {
            try
            {
                // Any exception in the lookup or in GetBalance falls to the catch, which returns 0
                // with _LastError 2. A caller can tell a real zero balance from a failure only by
                // the error code.
                FEModel.FXClientAccount Account = velveVan.FEModule.FEModule.FEControlManager.GetClientAccount(velveVan.FEModule.FEModule.User.sUserCode);
                this._LastError = 0;
                    return (MDouble)((double)Account.GetBalance());
            }
            catch (Exception)
            {
                this._LastError = 2;
                return (MDouble)(0);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetAcctValue()
        {
            try
            {
                FEModel.FXClientAccount Account = velveVan.FEModule.FEModule.FEControlManager.GetClientAccount(velveVan.FEModule.FEModule.User.sUserCode);
                decimal nBalance = Account.GetBalance();
                decimal? fTotalFPL = velveVan.FEModule.FEModule.FEControlManager.GetClientTotalFPL(velveVan.FEModule.FEModule.User.sUserCode);
                this._LastError = 0;
                // Equity is balance plus floating P/L, for example 1000 + (-50) = 950. The sum is
                // a lifted nullable addition, so a null total P/L makes the whole sum null. The ??
                // then yields 0 rather than the balance, and _LastError is still set to 0.
                return (MDouble)((double)((nBalance + fTotalFPL) ?? 0));
            }
            catch (Exception)
            {
                this._LastError = 2;
                return (MDouble)(0);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetAcctCredit()
        {
            try
            {
                // The account lookup decides only the error code: success gives 0 with _LastError
                // 0, and a thrown lookup gives 0 with _LastError 2.
                FEModel.FXClientAccount Account = velveVan.FEModule.FEModule.FEControlManager.GetClientAccount(velveVan.FEModule.FEModule.User.sUserCode);
                this._LastError = 0;
                return (MDouble)(0);
            }
            catch (Exception)
            {
                this._LastError = 2;
                return (MDouble)(0);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetAcctMargin()
        {
            MDouble result;
            try
            {
                decimal? fNecessaryMargin = velveVan.FEModule.FEModule.FEControlManager.GetNecessaryMargin(velveVan.FEModule.FEModule.User.sUserCode);
                // A missing margin figure is reported like a thrown lookup: 0 with _LastError 2.
                if (fNecessaryMargin.HasValue)
                {
                    this._LastError = 0;
                    result = (MDouble)((double)fNecessaryMargin.Value);
                }
                else
                {
                        this._LastError = 2;
                    result = (MDouble)(0);
                }
            }
            catch (Exception)
            {
                this._LastError = 2;
                result = (MDouble)(0);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetAcctPL()
        {
            MDouble result;
            try
            {
                decimal? fTotalFPL = velveVan.FEModule.FEModule.FEControlManager.GetClientTotalFPL(velveVan.FEModule.FEModule.User.sUserCode);
                // As with margin, a null floating P/L counts as a failure rather than as zero
                // profit.
                if (fTotalFPL.HasValue)
                {
                    this._LastError = 0;
                    result = (MDouble)((double)fTotalFPL.Value);
                }
                else
                {
                    this._LastError = 2;
                    result = (MDouble)(0);
                }
            }
            catch (Exception)
            {
                this._LastError = 2;
                result = (MDouble)(0);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetAcctTradingPower()
        {
            try
            {
                FEModel.FXClientAccount Account = velveVan.FEModule.FEModule.FEControlManager.GetClientAccount(velveVan.FEModule.FEModule.User.sUserCode);
                decimal nBalance = Account.GetBalance();

                decimal? fTotalFPL = velveVan.FEModule.FEModule.FEControlManager.GetClientTotalFPL(velveVan.FEModule.FEModule.User.sUserCode);
                // Trading power is equity minus necessary margin. For example, balance 1000, P/L
                // -50 and margin 200 give 950 - 200 = 750. A null P/L makes num 0, and a null
                // margin makes the final lifted subtraction null, which becomes 0.
                decimal num = (nBalance + fTotalFPL) ?? 0;
                decimal? fNecessaryMargin = velveVan.FEModule.FEModule.FEControlManager.GetNecessaryMargin(velveVan.FEModule.FEModule.User.sUserCode);
                this._LastError = 0;
                return (MDouble)((double)((num - fNecessaryMargin) ?? 0));
            }
            catch (Exception)
            {
                this._LastError = 2;
                return (MDouble)(0);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetAcctMarginType()
        {
            this._LastError = 0;
            // A fixed margin type of 1 with no lookup, so this call cannot fail.
            return (MDouble)(1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble CheckAcctTradingPower(MString product, MInt cmd, MDouble volume)
        {
            // A zero volume is rejected before any account lookup, with code 131.
            if (volume == 0)
            {
                this._LastError = 131;
                return (MDouble)(0);
            }
            try
            {
                // GetAcctBalance sets _LastError itself and returns 0 on failure. A failed lookup
                // therefore lands in the non-positive branch and becomes 134.
                double nBalance = (double)this.GetAcctBalance();
                if (nBalance <= 0)
                {
                   this._LastError = 134;
                }
                else
                {
                    this._LastError = 0;
                }
                // GetOrderMargin comes from the base class. A non-positive margin ends the check
                // with code 1 and 0, replacing any 134 set above.
                double nMargin = (double)this.GetOrderMargin(product, cmd, volume);
                double value;
                if (nMargin <= 0)
                {
                    this._LastError = 1;
                    return (MDouble)(0);
                }
                // The reset here replaces the code from the balance branch, so the final code
                // depends only on the margin and the difference. For example, balance 1000 with
                // margin 300 gives 700 and code 0.
                this._LastError = 0;
                value = nBalance - nMargin;
                if (value <= 0)
                {
                    this._LastError = 134;
                }

                // The difference is not clamped. Balance 1000 with margin 1200 returns -200 with
                // code 134.
                return (MDouble)(value);
            }
            catch (Exception)
            {
                this._LastError = 2;
                return (MDouble)(0);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt AccountStopoutMode_NotSupport()
        {
            // Always reports mode 0 with success; no account data is read.
            this._LastError = 0;
            return (MInt)(0);
        }
        #endregion

        #region  Access to Timeseries Data
        #region  Copying functions
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt ArrayCopyHistoricalRates(out MRates[] rates_array, MString? symbol, MInt? timeframe)
        {
            // A null symbol falls back to the selected product's sQSDescription, and a null
            // timeframe becomes 0.
            string wsProductCode = (MString)(symbol ?? (MString)(((FEModel.Abstractmodel.FXClientProductParamModel)SelectedProduct).sQSDescription));
            if (timeframe == null) { timeframe = 0; }

            // Requests AlgoProductMaxBars bars starting at shift 0. The result is the number of
            // bars actually returned, or -1 when CopyRates leaves the array null.
            CopyRates(wsProductCode, timeframe.Value, (MInt)0, AlgoProductMaxBars, out rates_array);

            return (MInt)(rates_array == null ? -1 : rates_array.Count());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt ArrayCopyHistoricalRates(out MDouble[,] dest_array, MString? symbol, MInt? timeframe)
        {
            string wsProductCode = (MString)(symbol ?? (MString)(((FEModel.Abstractmodel.FXClientProductParamModel)SelectedProduct).sQSDescription));
            if (timeframe == null) { timeframe = 0; }

            MRates[] rates_array;
            CopyRates(wsProductCode, timeframe.Value, (MInt)0, AlgoProductMaxBars, out rates_array);
            if (rates_array != null)
            {
                var itemCount = rates_array.Count();
                // Each row is one bar, in the column order time, open, low, high, close. Low comes
                // before high, and column 5 is not written by this loop.
                dest_array = new MDouble[itemCount, 6];

                for (int i = 0; i < itemCount; i++)
                {
                    var ritem = rates_array[i];

                    dest_array[i, 0] = (MDouble)ritem.time;
                    dest_array[i, 1] = ritem.open;
                    dest_array[i, 2] = ritem.low;
                    dest_array[i, 3] = ritem.high;
                    dest_array[i, 4] = ritem.close;
                };
                return (MInt)(dest_array.GetLength(0));
            }

            // The out parameter must be assigned on every path, so the null case sets it to null
            // and returns -1.
            dest_array = null;
            return (MInt)(-1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt ArrayCopyHistoricalData<T>(out T[] array, MInt series_index, MString symbol, MInt? timeframe)
        {
            // Unlike the rates overloads, the symbol is passed on as given, with no fallback to
            // the selected product.
            if (timeframe == null) { timeframe = 0; }

            // Allocated before the switch so that the out parameter is assigned even when the
            // default branch returns -1.
            array = new T[AlgoProductMaxBars];

            switch ((int)series_index)
            {
                case MODE_OPEN:
                    MDouble[] openArray = new MDouble[AlgoProductMaxBars];
                    CopyOpen(symbol, timeframe.Value, (MInt)0, AlgoProductMaxBars, out openArray);
                    // Array.Copy copies exactly AlgoProductMaxBars elements from the array the
                    // Copy* call returns. That array must be non-null and at least that long, and
                    // T must accept MDouble values, or Array.Copy throws. The same rule holds for
                    // every case below.
                    System.Array.Copy(openArray, array, AlgoProductMaxBars);
                    break;
                case MODE_HIGH:
                    MDouble[] highArray = new MDouble[AlgoProductMaxBars];
                    CopyHigh(symbol, timeframe.Value, (MInt)0, AlgoProductMaxBars, out highArray);
                    System.Array.Copy(highArray, array, AlgoProductMaxBars);
                    break;
                case MODE_LOW:
                    MDouble[] lowArray = new MDouble[AlgoProductMaxBars];
                    CopyLow(symbol, timeframe.Value, (MInt)0, AlgoProductMaxBars, out lowArray);
                    System.Array.Copy(lowArray, array, AlgoProductMaxBars);
                    break;
                case MODE_CLOSE:
                    MDouble[] closeArray = new MDouble[AlgoProductMaxBars];
                    CopyClose(symbol, timeframe.Value, (MInt)0, AlgoProductMaxBars, out closeArray);
                    System.Array.Copy(closeArray, array, AlgoProductMaxBars);
                    break;
                // Times are copied as MDateTime, so T must accept MDateTime values for this index.
                case MODE_TIME:
                    MDateTime[] timeArray = new MDateTime[AlgoProductMaxBars];
                    CopyTime(symbol, timeframe.Value, (MInt)0, AlgoProductMaxBars, out timeArray);
                    System.Array.Copy(timeArray, array, AlgoProductMaxBars);
                    break;
                default:
                    // Any index other than the five price and time modes returns -1 and leaves the
                    // array all default values.
                    return (MInt)(-1);
            }

            // The array was allocated at the top, so this returns AlgoProductMaxBars whenever a
            // known mode completes.
            return (MInt)(array != null ? array.Count() : -1);


        }
        #endregion

        #endregion
        #endregion
    }
}
