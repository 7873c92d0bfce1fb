/*
 * Wraps one product's client parameters, picked by market code (and also by client code unless the
 * user is an agent), and derives order-entry limits and suggested prices from them. The
 * constructor picks the parameter record, then reads the server's delayed max-deviation settings.
 * Those settings decide whether the deviation range methods return a per-product range or the
 * server-wide pip bounds. The suggested-price overloads take bid and ask from a quote update or a
 * product quote and pass them to one core method. That method offsets a base price by an interval
 * derived from the product's decimals and a variation limit, then rounds the result.
 */
using System;
using System.Collections.Generic;
using velveVan.Trade;
using belriNo;
using QuoteClient;
using velveVan.FEModule;
using System.Linq;
using belriNo.Abstractmodel;
using Lanvibex.Util;

namespace Lanvibex.OblaNor.Quote
{
    public class FXOrderParam
    {
        public enum PriceField { LimitPrice, StopPrice, TakeProfit, StopLoss }

        private FXClientProductParam param;
        public FXClientProductParam Param => param;
        public int MarketCode => param.nMarketCode.Value;
        public int MinChange => param.nMinChange.Value;
        public int Decimal => param.nDecimal.Value;

        int nDelayMaxDeviationFrom = 1;
        int nDelayMaxDeviationTo = 10;
        /// <summary>
        /// Position of this product in the semicolon-separated product list, used to pick the entry
        /// at the same position in DelayMaxDeviationFromTo.
        /// </summary>
        int nDelayMaxDeviationProductIndex;
        bool isDelayMaxDeviationProduct = false;

        public FXOrderParam(string sClientCode, int nMarketCode)
        {
            List<FXClientProductParam> listProductParam = FEModule.FEControlManager.GetProductParamList();
            if (FEModule.User.bAgent)
            {
                // Agents match on market code alone and take the first record; First throws if no
                // record has this market code.
                param = listProductParam.First(p => p.nMarketCode == nMarketCode);
            }
            else
            {
                // Single throws unless exactly one record has both this client code and this
                // market code.
                param = listProductParam.Single(p => p.sClientCode.Equals(sClientCode) && p.nMarketCode == nMarketCode);
            }

            // Must run after param is set, because it reads param.nMarketCode.
            SetDelayMaxDeviationProduct();   
        }

        void SetDelayMaxDeviationProduct()
        {
            int productMarCode = param.nMarketCode.Value;
            // Empty entries are dropped, so with "5;;12" and market code 12 the match index is 1;
            // a non-numeric entry makes int.Parse throw.
            string[] delayMaxDeviationProduct = ServerProperties.Instance.DelayMaxDeviationProduct.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < delayMaxDeviationProduct.Length; i++)
            {
                if (int.Parse(delayMaxDeviationProduct[i]) == productMarCode)
                {
                    isDelayMaxDeviationProduct = true;
                    nDelayMaxDeviationProductIndex = i;
                    break;
                }
            }

            if (isDelayMaxDeviationProduct)
            {
                // The range list must run parallel to the product list: an entry "2-8" at the
                // matched index gives from 2 and to 8, and a shorter list throws.
                string[] minTomaxDelay = ServerProperties.Instance.DelayMaxDeviationFromTo.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)[nDelayMaxDeviationProductIndex].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                nDelayMaxDeviationFrom = int.Parse(minTomaxDelay[0]);
                nDelayMaxDeviationTo = int.Parse(minTomaxDelay[1]);
            }
        }

        public int MaxDeviationMaximumValue()
        {
            if (isDelayMaxDeviationProduct)
            {
                return nDelayMaxDeviationTo;
            }

            return ServerProperties.Instance.MaxDevMaximumPip;
        }

        public int MaxDeviationMinimumValue()
        {
            if (isDelayMaxDeviationProduct)
            {
                return nDelayMaxDeviationFrom;
            }

            return ServerProperties.Instance.MaxDevMinimumPip;
        }

        public List<int> GetLimitOrderType(bool isOpen)
        {
            // isOpen selects the open-limit permission value; otherwise the stop permission value
            // is used.
            return FEUtilWorker.GetOrderType(isOpen ? param.nLimitOpenPerm.Value : param.nLimitStopPerm.Value);
        }

        /// <summary>
        /// Any order type other than daily, GTF or GTC throws ArgumentOutOfRangeException.
        /// </summary>
        public static LimitType GetLimitType(string item)
        {
            int nType = FEUtilWorker.GetOrderType(item);
            if (nType == FXOrderType.LIMIT_DAILY.nType)
                return LimitType.DAILY;
            else if (nType == FXOrderType.LIMIT_GTF.nType)
                return LimitType.GTF;
            else if (nType == FXOrderType.LIMIT_GTC.nType)
                return LimitType.GTC;
            else
                throw new ArgumentOutOfRangeException("item", item, "FXOrderType");
        }     
              
        public decimal? GetSuggestedPrice(PriceField priceType, bool isOco, bool isLimitOpen, int side, QuotePriceUpdate update, decimal? numLimitPrice)
        {
            decimal? numBid = update.GetBidValue();
            decimal? numAsk = update.GetAskValue();
            return GetSuggestedPrice(priceType, isOco, isLimitOpen, side, numBid, numAsk, numLimitPrice);
        }

        public decimal? GetSuggestedPrice(PriceField priceType, bool isOco, bool isLimitOpen, int side, FXProductQuote quote, decimal? numLimitPrice)
        {
            decimal? numBid = quote.GetBidValue();
            decimal? numAsk = quote.GetAskValue();
            return GetSuggestedPrice(priceType, isOco, isLimitOpen, side, numBid, numAsk, numLimitPrice);
        }

        public decimal? GetSuggestedPrice(PriceField priceType, bool isOco, bool isLimitOpen, int side, decimal? numBid, decimal? numAsk, decimal? numLimitPrice)
        {
            decimal? numMinInterval;
            switch (priceType)
            {
                case PriceField.LimitPrice:
                case PriceField.StopPrice:
                    // Limit and stop prices use the limit or the stop variation limit depending on
                    // isLimitOpen, while take-profit and stop-loss share the SL/TP variation
                    // limit.
                    numMinInterval = FEUtilWorker.GetInterval(Decimal, isLimitOpen ? param.nPriceLimitVariationLimit.Value : param.nPriceStopVariationLimit.Value);
                    break;
                case PriceField.TakeProfit:
                case PriceField.StopLoss:
                    numMinInterval = FEUtilWorker.GetInterval(Decimal, param.nSLTPVariationLimit.Value);
                    break;
                default:
                    return null;
            }

            // Any side value other than SELL is handled as a buy.
            bool isSell = side == OrderSide.SELL.Type;
            decimal? numBasePrice;
            try
            {
                // && binds tighter than ||, so this returns null only when the side's own base
                // price (bid for sell, ask for buy) is missing.
                if (isSell && numBid == null || !isSell && numAsk == null)
                    return null;
                numBasePrice = isSell ? numBid : numAsk;
            }
            catch (Exception)
            {
                return null;
            }


            // Returns the lower of the two candidates for a sell and the higher for a buy. For
            // example, for a sell with bid 1.2000 and interval 0.0010 the stop is 1.1990. With
            // limit 1.2050 and OCO interval 0.0020 the other candidate is 1.2030, so 1.1990 is
            // returned.
            if (isOco && priceType == PriceField.StopPrice)
            {
                decimal? numMinInterestInterval = FEUtilWorker.GetInterval(Decimal, isLimitOpen ? param.nOCOLimit.Value : param.nOCOStop.Value);
                decimal? limitPrice = isSell ? numLimitPrice - numMinInterestInterval : numLimitPrice + numMinInterestInterval;
                decimal? stopPrice = isSell ? numBasePrice - numMinInterval : numBasePrice + numMinInterval;
                if (limitPrice == null)
                    return null;
                if (isSell && limitPrice >= stopPrice || !isSell && limitPrice <= stopPrice)
                    return Math.Round(stopPrice.Value, Decimal, MidpointRounding.AwayFromZero);
                return Math.Round(limitPrice.Value, Decimal, MidpointRounding.AwayFromZero);
            }

            decimal? value;
            switch (priceType)
            {
                case PriceField.LimitPrice:
                    // A sell limit sits above the bid and a buy limit below the ask; stop prices
                    // go the other way.
                    value = isSell ? numBasePrice + numMinInterval : numBasePrice - numMinInterval;
                    break;
                case PriceField.StopPrice:
                    value = isSell ? numBasePrice - numMinInterval : numBasePrice + numMinInterval;
                    break;
                case PriceField.TakeProfit:
                    // Take-profit and stop-loss are offset from numLimitPrice, not from the market
                    // price.
                    value = isSell ? numLimitPrice - numMinInterval : numLimitPrice + numMinInterval;
                    break;
                case PriceField.StopLoss:
                    // For a sell with limit 1.2000 and interval 0.0010, higher is 1.2010 and lower
                    // 1.1990, a spread of 0.0020. With a stop trigger interval of 0.0030 the
                    // spread is too small, so the value becomes 1.1990 + 0.0030 = 1.2020.
                    decimal? higher = isSell ? numLimitPrice + numMinInterval : numLimitPrice - numMinInterval;
                    decimal? lower = isSell ? numLimitPrice - numMinInterval : numLimitPrice + numMinInterval;
                    if (ServerProperties.Instance.IsCheckIfDoneOCO)
                    {
                        decimal? stopTriggerInterval = FEUtilWorker.GetInterval(Decimal, param.nOCOStop.Value);
                        value = isSell ? (higher - lower) < stopTriggerInterval ? lower + stopTriggerInterval : higher
                            : (lower - higher) < stopTriggerInterval ? lower - stopTriggerInterval : higher;
                    }
                    else
                    {
                        value = higher;
                    }
                    break;
                default:
                    return null;
            }

            try
            {
                // A null value, for example when numLimitPrice is null, makes .Value throw and
                // returns null. Otherwise midpoints round away from zero, so 1.23455 at 4 decimals
                // gives 1.2346.
                return Math.Round(value.Value, Decimal, MidpointRounding.AwayFromZero);
            }
            catch (Exception)
            {
                return null;
            }
        }         
    }
}
