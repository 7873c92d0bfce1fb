/*
 * Closes an open option order by ticket number and keeps the script's bar series in step with the
 * latest chart data. Closing finds the matching consolidated order, scales the volume for pricing,
 * reads bid and ask from the quote map, asks the trade manager for a settle premium and then
 * submits the settle. It blocks on each task in turn. Each failure path sets _LastError before
 * returning. Reloading shares the latest chart list, rebuilds the Time, Open, High, Low, Close and
 * Volume arrays, refreshes quote values and recalculates cached study results; static helpers turn
 * one chart record into a price or a UTC time.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using velveVan;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using velveVan.Trade;
using teldaRex.Rec;
using zalleVan;
using belriNo;
using belriNo.Abstractmodel;
using Array = System.Array;
using zalviVo;
using static AlgoTrade.Program;
using QuoteClient;
using AlgoTrade.BaseFunction;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        /// <summary>
        /// Option type value for which the requested volume is multiplied by the product's contract
        /// size, but only for the pricing request.
        /// </summary>
        private const int ContractSizedOptionType = 2;

        /// <summary>
        /// Returns the new order number when the settle reply is a success, and -1 with _LastError
        /// 3 when the ticket is not found, the reply is null or unsuccessful, or any exception is
        /// thrown. A missing quote gives -1 with error 129, and an inactive product sets error 132.
        /// </summary>
        public override MInt OptionOrderClose(MInt ticket, MDouble volume)
        {
            List<FXOrderConsolidate> openOrders = FEModule.FEControlManager.OpenOrderConsolidateList;
            FXOrderConsolidate closeOrder = null;
            // Linear scan that stops at the first order whose order number equals the ticket, so
            // if two orders share a number the earlier one in the list is used.
            foreach (FXOrderConsolidate order in openOrders)
            {
                if (MInt.Eval(order.nOrder.Value) == ticket)
                {
                    closeOrder = order;
                    break;
                }
            }

            if(closeOrder == null)
            {
                _LastError = 3;
                return MInt.Eval(-1);
            }
            else if (!AlgoTrade.Helper.AlgoTradeHelper.IsProductActive(closeOrder.sProductName))
            {
                _LastError = 132;
                OnLogMessage(Localization.Localizer.T("Err_Market_Inactive_Fail"));
                return MInt.Eval(false);
            }

            FXClientProductParam productParam = FEModule.FEControlManager.GetProductParam(FEModule.User.sUserCode, closeOrder.nMarketCode.Value);
            decimal actualVolume;

            // For example, with volume 2 and contract size 100 the pricing volume is 200; for any
            // other option type it stays 2.
            if (closeOrder.nOptionType == ContractSizedOptionType)
            {
                actualVolume = (decimal)(volume * MDouble.Eval(productParam.nContractSize.Value));
            }
            else
            {
                actualVolume = (decimal)volume;
            }
            decimal premium;
            Task<NResultSet> pricingTask;
            Task<FXResponse> task;
            FXResponse fxResponse;
            decimal quotePrice;
            decimal underlyingPrice;
            bool isPriceNumeric;
            bool isUnderlyingPriceNumeric;
            QuotePriceUpdate quotePriceUpdate;
            try
            {
                // The quote map is keyed by the product's sQSDescription; if there is no entry,
                // nothing is priced or sent.
                if (!FEModule.FEControlManager.QSManager.GetFullQuotePriceUpdateMap().TryGetValue(productParam.sQSDescription, out quotePriceUpdate))
                {
                    _LastError = 129;
                    return MInt.Eval(-1);
                }

                // Bid becomes the quote price and Ask the underlying price, parsed with the
                // invariant culture, so "1,234.5" reads as 1234.5. A value that does not parse is
                // passed to pricing as null instead of failing the close.
                isPriceNumeric = decimal.TryParse(quotePriceUpdate.Bid, NumberStyles.Number, CultureInfo.InvariantCulture, out quotePrice);
                isUnderlyingPriceNumeric = decimal.TryParse(quotePriceUpdate.Ask, NumberStyles.Number, CultureInfo.InvariantCulture, out underlyingPrice);

                pricingTask = FEModule.TradeManager.GetOptionSettlePricing(closeOrder, actualVolume, isPriceNumeric ? (decimal?)quotePrice : null, isUnderlyingPriceNumeric ? (decimal?)underlyingPrice : null);
                pricingTask.ConfigureAwait(true);
                // Result blocks this thread until pricing finishes. A faulted task throws here,
                // and the catch below turns that into -1.
                NResultSet settlePricing = pricingTask.Result;

                // If the pricing reply has no records, the premium stays 0 and the settle is still
                // submitted with that zero premium.
                premium = 0.0m;
                if (settlePricing.RecordCount > 0)
                {
                    NRecord settlePricingReply = settlePricing.GetRecord(0);
                    premium = settlePricingReply.GetDecimalValueByTag("numOptPremium").Value;
                }

                // The settle is sent with the caller's unscaled volume; the contract-size scaling
                // above only feeds the pricing request.
                task = FEModule.TradeManager.SettleGenOptionOrder(FEModule.FEControlManager.BranchSetting.nBranchCode.Value,
                    closeOrder.sClientCode,
                    FEModule.User.bAgent,
                    closeOrder.nID.Value,
                    (decimal)volume,
                    premium);

                task.ConfigureAwait(true);
                fxResponse = task.Result;
                // A null response or a non-success reply code falls through to the final return
                // with error 3.
                if (fxResponse != null)
                {
                    if (fxResponse.Reply == WorkerConstant.SUCCESS_CODE)
                    {
                        GenOptionOrderReply genOptionOrderReply = (GenOptionOrderReply)fxResponse.ObjResponse;

                        _LastError = 0;
                        return MInt.Eval(genOptionOrderReply.Order.Value);
                    }
                }
            }
            catch (Exception) 
            {
                // Any exception, including one from the blocking waits, is reported as error 3
                // instead of propagating to the script.
                _LastError = 3;
                return MInt.Eval(-1);
            }
            _LastError = 3;
            return MInt.Eval(-1);
        }

        public override MInt GetPeriod()
        {
            // Converts the chart's interval into the script's timeframe value through the helper.
            return MInt.Eval(AlgoTrade.Helper.AlgoTradeHelper.IFXIntervalToMTTimeframe(ChartInterval));
        }

        /// <summary>
        /// Returns true only when new chart data was loaded and the series were rebuilt. It returns
        /// false with _LastError 0 when there is no data or when the last record is unchanged.
        /// </summary>
        public override MBool ReloadCachedQuote()
        {
            // Records which thread loaded the bars.
            DataBarThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            if (latestProductChartList == null || latestProductChartList.Count == 0) 
            {
                _LastError = 0;
                return MBool.Eval(false);
            } 
            else if (productChartList == null || productChartList.Count <= 0 || !productChartList.Last().Equals(latestProductChartList.Last())) 
            {
                // Takes the same list reference, not a copy, so the series below are built from
                // the latest list.
                productChartList = latestProductChartList;
            } 
            else
            {
                // The last record equals the cached one, so the data is treated as unchanged and
                // the series are left as they are.
                _LastError = 0;
                return MBool.Eval(false);
            }

            // Timestamps are milliseconds since the Unix epoch in UTC, so 86400000 becomes
            // 1970-01-02 00:00 UTC. Every series is reversed, so the last list entry lands at
            // index 0.
            Time = productChartList.Select(chartData => MDateTime.Eval(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)chartData.Timestamp))).Reverse().ToArray();
            Close = productChartList.Select(chartData => MDouble.Eval((double)chartData.Close.Value)).Reverse().ToArray();
            if(isTickData)
            {
                // Tick data carries a single price, so Open, High and Low share the same array
                // object as Close.
                Open = Close;
                High = Close;
                Low = Close;
            }
            else
            {
                Open = productChartList.Select(chartData => MDouble.Eval((double)chartData.Open.Value)).Reverse().ToArray();
                High = productChartList.Select(chartData => MDouble.Eval((double)chartData.High.Value)).Reverse().ToArray();
                Low = productChartList.Select(chartData => MDouble.Eval((double)chartData.Low.Value)).Reverse().ToArray();
            }
            Volume = productChartList.Select(chartData => MDouble.Eval((double)chartData.Volume)).Reverse().ToArray();

            // Bars matches the length of each rebuilt series.
            Bars = MInt.Eval(productChartList.Count);

            // Ask, Bid, Point and Digits are read through the market-info codes of the base
            // GetCurrentQuote, selector codes 10, 9, 11 and 12, for the selected product.
            Ask = base.GetCurrentQuote(MString.Eval(SelectedProduct.sQSDescription), MInt.Eval(10));
            Bid = base.GetCurrentQuote(MString.Eval(SelectedProduct.sQSDescription), MInt.Eval(9));
            Point = base.GetCurrentQuote(MString.Eval(SelectedProduct.sQSDescription), MInt.Eval(11));
            Digits = MInt.Eval(base.GetCurrentQuote(MString.Eval(SelectedProduct.sQSDescription), MInt.Eval(12)));

            // The error is cleared before the cached study results are recalculated from the new
            // series.
            _LastError = 0;
            RecalculateCachedStudyResult();
            return MBool.Eval(true);
        }

        public override MString GetProductDesc()
        {
            // With no selected product, error 2 is set, a message is printed and an empty string
            // is returned.
            if (SelectedProduct == null)
            {
                _LastError = 2;
                Print("Script mode won't define any product");
                return MString.Eval("");
            }
            else
            {
                _LastError = 0;
                return MString.Eval(SelectedProduct.sQSDescription);
            }
        }

        /// <summary>
        /// Each static helper casts its argument to FXChartData, so any other type throws
        /// InvalidCastException; the price helpers convert that record's decimal price to double.
        /// </summary>
        private static MDouble OpenOf(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Open.Value);
        }

        private static MDouble LowOf(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Low.Value);
        }

        private static MDouble HighOf(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).High.Value);
        }

        private static MDouble CloseOf(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Close.Value);
        }

        /// <summary>
        /// Same millisecond-epoch conversion as the series build: the timestamp is added to
        /// 1970-01-01 UTC.
        /// </summary>
        private static MDateTime TimeOf(object productChartData)
        {
            return MDateTime.Eval(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)((FXChartData)productChartData).Timestamp));
        }

        /// <summary>
        /// Performs the same timestamp conversion as TimeOf.
        /// </summary>
        private static MDateTime TimeOf2(object productChartData)
        {
            return MDateTime.Eval(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)((FXChartData)productChartData).Timestamp));
        }

        private static MDouble CloseOf2(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Close.Value);
        }

        private static MDouble HighOf2(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).High.Value);
        }
        private static MDouble LowOf2(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Low.Value);
        }
        private static MDouble OpenOf2(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Open.Value);
        }

        private static MDateTime TimeOf3(object productChartData)
        {
            return MDateTime.Eval(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)((FXChartData)productChartData).Timestamp));
        }

        private static MDouble CloseOf3(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Close.Value);
        }

        private static MDouble HighOf3(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).High.Value);
        }

        /// <summary>
        /// Performs the same UTC timestamp conversion as TimeOf, reading one record's Timestamp.
        /// </summary>
        private static MDateTime TimeOf4(object productChartData)
        {
            return MDateTime.Eval(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)((FXChartData)productChartData).Timestamp));
        }

        private static MDouble OpenOf3(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Open.Value);
        }

        private static MDouble LowOf3(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Low.Value);
        }

        private static MDouble HighOf4(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).High.Value);
        }

        private static MDouble CloseOf4(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Close.Value);
        }

        private static MDouble LowOf4(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Low.Value);
        }

        private static MDateTime TimeOf5(object productChartData)
        {
            return MDateTime.Eval(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)((FXChartData)productChartData).Timestamp));
        }

        private static MDouble OpenOf4(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Open.Value);
        }

        /// <summary>
        /// Reads the Low price of one chart record, the same as LowOf.
        /// </summary>
        private static MDouble LowOf5(object productChartData)
        {
            return MDouble.Eval((double)((FXChartData)productChartData).Low.Value);
        }
    }
}
