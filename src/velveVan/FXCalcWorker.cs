/*
 * Computes necessary margin, contract value, exchange-rate conversions, profit and loss, and hedge
 * information for FX and CFD orders. GetNecessaryMargin gathers one client's outstanding
 * non-option orders into a ProductMarginSummary keyed by market code. For each matching client
 * product parameter it adds either a quote-based margin or a per-lot day margin, then rounds the
 * total in the branch currency. Quote-based paths go through GetMarginByContractValue, which reads
 * the market's quote, calls GetMargin for a side price and an ask-based hedge price, and applies
 * rounding mode and margin percentages. GetMargin converts size times contract size into branch
 * currency through a rebase matrix, a PL matrix or a fixed per-currency rate, and uses
 * GetExchangeRate and DoMatrixCalculation to do so.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using jaldaNia;
using QuoteClient;
using belriNo;
using belriNo.Abstractmodel;
using velveVan.FEModule;
using System.Runtime.CompilerServices;

namespace velveVan
{
    /// <summary>
    /// Stateless apart from two lazily created static fields, a logger and a PL manager, so every
    /// method works only from its arguments and the control managers it is given or reads from
    /// FEModule.
    /// </summary>
    public static class FXCalcWorker
    {
        /// <summary>
        /// Created on the first call to GetPIPValue and reused by every later call.
        /// </summary>
        private static FEOrderPLManager m_plManager;
        private static jaldaNia.EventLogger m_logger;
        /// <summary>
        /// Creates the logger on first access and returns the same instance afterwards.
        /// </summary>
        private static jaldaNia.EventLogger Logger
        {
            // NoInlining keeps this getter as a separate call rather than letting it be inlined
            // into callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (m_logger == null)
                {
                    m_logger = new jaldaNia.EventLogger("FXCalcWorker");
                }
                return m_logger;
            }
        }

        /// <summary>
        /// An order counts toward the per-product necessary margin only when it is outstanding and
        /// not an option. Every other order is left out of the ProductMarginSummary.
        /// </summary>
        public static bool ShouldCalcNM(FXOrderConsolidate order)
        {
            bool result = false;
            if (order.IsOutstandingOrder && !order.IsOption)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Selects only outstanding option orders on side 1 with option type 2. If any of the three
        /// conditions fails, including a null side or option type, the result is false.
        /// </summary>
        public static bool ShouldCalcOptionNM(FXOrderConsolidate order)
        {
            bool result = false;
            bool isOutstanding = order.IsOutstandingOrder;
            bool isOption = order.IsOption;
            // nSide and nOptionType are compared through lifted nullable equality, so a null value
            // gives false here instead of throwing.
            bool isSellSide = order.nSide == 1;
            bool isOptionType = order.nOptionType == 2;
            if(isOutstanding)
            {
                if (isOption)
                {
                    if (isSellSide && isOptionType)
                    {
                        result = true;
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Per-call accumulator that groups one client's outstanding orders by market code. For
        /// each market it keeps the summed outstanding size per side in a two-element array and the
        /// orders themselves in a list. Integer market codes are implicitly widened when they are
        /// used as keys of the decimal-keyed map.
        /// </summary>
        private class ProductMarginSummary
        {
            /// <summary>
            /// Index 0 holds the summed outstanding size of side 0 orders and index 1 that of side
            /// 1. The margin methods read index 0 as "sell" and index 1 as "buy".
            /// </summary>
            public Dictionary<decimal, decimal[]> mapProductOpenSizeSummary;
            public Dictionary<int, List<FXOrderConsolidate>> mapProductOrderSummary;

            /// <summary>
            /// A working copy of one order's outstanding size, side and MBP margins. numSizeLeft is
            /// reduced as the order is paired against the opposite side, so the original order
            /// object is never changed.
            /// </summary>
            private class SimpleMBPOrder : IComparable<SimpleMBPOrder>
            {
                public int nSide;

                public decimal? numDayMargin;
                public decimal? numDayHedgedMargin;

                public decimal numSize;
                public decimal numSizeLeft;

                /// <summary>
                /// Both numSize and numSizeLeft start at the order's outstanding size, and the side
                /// is read from the order itself. A null outstanding size or side makes .Value
                /// throw InvalidOperationException.
                /// </summary>
                public SimpleMBPOrder(FXOrderConsolidate order, int nSide)
                {
                    numSize = order.nOutstandingSize.Value;
                    numSizeLeft = numSize;
                    this.nSide = order.nSide.Value;

                    numDayMargin = order.numDayMarginMBP;
                    numDayHedgedMargin = order.numDayHedgeMarginMBP;
                }

                /// <summary>
                /// Sorts by hedged MBP margin in ascending order. For example, 5 against 3 gives 1
                /// and 3 against 5 gives -1. When either value is null or the two are equal, the
                /// result is 0, so such orders count as equal.
                /// </summary>
                public int CompareTo(SimpleMBPOrder order)
                {
                    if (this.numDayHedgedMargin != null && order.numDayHedgedMargin != null)
                    {
                        if (this.numDayHedgedMargin > order.numDayHedgedMargin)
                        {
                            return 1;
                        }
                        if (order.numDayHedgedMargin > this.numDayHedgedMargin)
                        {
                            return -1;
                        }
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Both maps start empty and are filled only through AddOrderMarginSummary.
            /// </summary>
            public ProductMarginSummary()
            {
                mapProductOrderSummary = new Dictionary<int, List<FXOrderConsolidate>>();
                mapProductOpenSizeSummary = new Dictionary<decimal, decimal[]>();
            }

            /// <summary>
            /// Adds one order to both maps under its market code. The order needs a non-null market
            /// code, side and outstanding size, or .Value throws. Its side must be 0 or 1, or
            /// indexing the array throws. Example: a side 0 order of 2 lots and a side 1 order of 3
            /// lots give [2, 3].
            /// </summary>
            public virtual void AddOrderMarginSummary(FXOrderConsolidate order)
            {
                int nMarketCode = order.nMarketCode.Value;
                decimal[] openSizes;
                List<FXOrderConsolidate> orders;
                if (!mapProductOpenSizeSummary.ContainsKey(nMarketCode))
                {
                    openSizes = new decimal[2];
                }
                else
                {
                    openSizes = mapProductOpenSizeSummary[nMarketCode];
                }
                // The side value is used directly as the array index, so side 0 sizes accumulate
                // in slot 0 and side 1 sizes in slot 1.
                openSizes[order.nSide.Value] += order.nOutstandingSize.Value;
                // Storing the array back is needed only when it was newly created. For an existing
                // key the same array is already in the map.
                mapProductOpenSizeSummary[nMarketCode] = openSizes;

                if (!mapProductOrderSummary.ContainsKey(nMarketCode))
                {
                    orders = new List<FXOrderConsolidate>();
                }
                else
                {
                    orders = mapProductOrderSummary[nMarketCode];
                }

                orders.Add(order);
                mapProductOrderSummary[nMarketCode] = orders;
            }

            /// <summary>
            /// Margins the net unhedged size at the day margin and each matched pair at twice the
            /// hedge margin. A null margin counts as 0. Example: sizes [5, 3], day margin 10, hedge
            /// margin 4 give min 3 and surplus 2, so 10*2 + 4*3*2 = 44. A market code missing from
            /// the map throws KeyNotFoundException.
            /// </summary>
            public virtual decimal GetProductMargin(int nMarketCode, decimal? numDayMargin, decimal? numDayHedgeMargin)
            {
                decimal[] myOrders = mapProductOpenSizeSummary[nMarketCode];
                decimal nSell = myOrders[0];
                decimal nBuy = myOrders[1];
                decimal nMin = nSell > nBuy ? nBuy : nSell;
                decimal nMax = nSell > nBuy ? nSell : nBuy;
                decimal nMaxBigger = nMax - nMin;

                decimal numProductMargin = (numDayMargin == null ? 0 : numDayMargin.Value) * nMaxBigger;
                decimal numHedged = (numDayHedgeMargin == null ? 0 : numDayHedgeMargin.Value) * nMin * 2;
                numProductMargin += numHedged;

                return numProductMargin;
            }

            /// <summary>
            /// Margin for one market from quote-based per-lot values. With no opposing positions,
            /// each order pays its own side's per-lot margin times its size. Otherwise side 0
            /// orders are paired against side 1 orders, matched lots pay the higher hedge per-lot
            /// value on both legs, and the lots still unmatched on the larger side pay the normal
            /// per-lot margin.
            /// </summary>
            public virtual decimal GetOpenByPriceMargin(FXClientProductParam cpp, FXBranchCurrency baseCurr, FXBranchSetting branchSetting, List<StreamProductTrading> latestQuotes, ControlManager controlMgr)
            {
                decimal numTotalProductMargin = 0;
                int nMarketCode = cpp.nMarketCode.Value;
                List<FXOrderConsolidate> orders = mapProductOrderSummary[nMarketCode];
                decimal[] productOrderSummary = mapProductOpenSizeSummary[nMarketCode];
                decimal sell = productOrderSummary[0];
                decimal buy = productOrderSummary[1];
                decimal nMin = Math.Min(sell, buy);
                decimal nMax = Math.Max(sell, buy);
                decimal nMaxBigger = nMax - nMin;

                // nMin is 0 when one side has no outstanding size, so no pairing is needed and
                // every order is margined on its own.
                if (nMin == 0)
                {
                    foreach (FXOrderConsolidate order in orders)
                    {
                        // A size of 1 gives the per-lot value. bReturnContractValue false means
                        // results[0] is the value with the margin percentage applied, and the size
                        // is multiplied in on the next line.
                        decimal[] productMargins = FXCalcWorker.GetMarginByContractValue(nMarketCode, 1, order.nSide.Value, cpp, branchSetting, baseCurr, latestQuotes, false, controlMgr, false);
                        decimal numMargin = productMargins[0];
                        // Multiplying by a nullable size yields null when the order has no
                        // outstanding size, and that null is then counted as 0.
                        decimal? numMarginOrder = numMargin * order.nOutstandingSize;
                        numTotalProductMargin += (numMarginOrder == null ? 0 : numMarginOrder.Value);
                    }
                }
                else
                {
                    // Each list holds only one side, sorted by hedged MBP margin from highest to
                    // lowest, so pairing starts with the orders that carry the largest hedged
                    // margin.
                    List<SimpleMBPOrder> sellOrders = SortAndBreakOrderList(orders, 0);
                    List<SimpleMBPOrder> buyOrders = SortAndBreakOrderList(orders, 1);

                    // Split hedged Position
                    decimal totalBreakSizeOfHedge = 0;
                    // Example: one side 0 order of 3 lots and two side 1 orders of 2 lots each,
                    // with hedge per-lot values 7 and 5. The first pair matches 2 lots, adding
                    // 7*2*2 = 28. The second matches the remaining 1 lot, adding 7*1*2 = 14. The
                    // matched total then reaches nMin = 3 and pairing stops.
                    for (int i = 0; i < sellOrders.Count; i++)
                    {
                        SimpleMBPOrder sellOrder = sellOrders[i];
                        if (sellOrder.numSizeLeft <= 0)
                        {
                            continue;
                        }

                        for (int j = 0; j < buyOrders.Count; j++)
                        {
                            SimpleMBPOrder buyOrder = buyOrders[j];

                            // These per-lot values depend only on market code and side, not on the
                            // orders being paired, so every iteration gets the same two numbers.
                            decimal[] sellMarginArray = FXCalcWorker.GetMarginByContractValue(nMarketCode, 1, 0, cpp, branchSetting, baseCurr, latestQuotes, false, controlMgr, false);
                            decimal[] buyMarginArray = FXCalcWorker.GetMarginByContractValue(nMarketCode, 1, 1, cpp, branchSetting, baseCurr, latestQuotes, false, controlMgr, false);
                            // Index 1 is the hedge-leg value, which GetMarginByContractValue
                            // always prices at the ask.
                            decimal sellMargin = sellMarginArray[1];
                            decimal buyMargin = buyMarginArray[1];
                            decimal numHedgedMarginPerHalfLot = 0;
                            // The minimum is 0 once either order is used up, and such a pair then
                            // adds nothing to the margin or to the matched size.
                            decimal nMin_ = Math.Min(sellOrder.numSizeLeft, buyOrder.numSizeLeft);
                            if (sellMargin > buyMargin)
                            {
                                numHedgedMarginPerHalfLot = sellMargin;
                            }
                            else
                            {
                                numHedgedMarginPerHalfLot = buyMargin;
                            }
                            // Both legs of the matched lots are charged, which is why the per-lot
                            // value is doubled.
                            numTotalProductMargin += numHedgedMarginPerHalfLot * nMin_ * 2;

                            totalBreakSizeOfHedge += nMin_;
                            sellOrder.numSizeLeft -= nMin_;
                            buyOrder.numSizeLeft -= nMin_;

                            // The inner loop ends early only when the side 0 value is strictly
                            // higher and the side 0 order is used up. Otherwise it continues
                            // through the remaining side 1 orders with a zero match size.
                            if (sellMargin > buyMargin)
                            {
                                if (sellOrder.numSizeLeft <= 0)
                                {
                                    // move to sellOrders next
                                    break;
                                }
                            }
                        }

                        // hedged size OK
                        if (totalBreakSizeOfHedge >= nMin)
                        {
                            break;
                        }
                    }

                    // normal position margin
                    List<SimpleMBPOrder> breakedOrders = null;
                    decimal numMarginByContractVal = 0;
                    // The larger side keeps the unmatched lots. When both totals are equal, the
                    // side 1 list is chosen, but pairing has already reduced every order there to
                    // zero.
                    if (sell > buy)
                    {
                        breakedOrders = sellOrders;
                        // results[0] is the normal per-lot margin with the margin percentage
                        // applied, priced at the ask for side 0.
                        decimal[] productMargins = FXCalcWorker.GetMarginByContractValue(nMarketCode, 1, 0, cpp, branchSetting, baseCurr, latestQuotes, false, controlMgr, false);
                        numMarginByContractVal = productMargins[0];
                    }
                    else
                    {
                        breakedOrders = buyOrders;
                        decimal[] productMargins = FXCalcWorker.GetMarginByContractValue(nMarketCode, 1, 1, cpp, branchSetting, baseCurr, latestQuotes, false, controlMgr, false);
                        numMarginByContractVal = productMargins[0];
                    }

                    // Only orders with size left after pairing add normal margin. Orders fully
                    // used by hedging add nothing here.
                    for (int i = 0; i < breakedOrders.Count; i++)
                    {
                        SimpleMBPOrder breakedOrder = breakedOrders[i];
                        if (breakedOrder.numSizeLeft > 0)
                        {
                            decimal? numMarginOrder = numMarginByContractVal * breakedOrder.numSizeLeft;
                            numTotalProductMargin += (numMarginOrder == null ? 0 : numMarginOrder.Value);
                        }
                    }
                }

                return numTotalProductMargin;
            }

            /// <summary>
            /// Filters the orders to one side, wraps each one in a SimpleMBPOrder, and sorts
            /// ascending by hedged margin. Reverse then makes the order descending. List.Sort is
            /// not stable, so orders whose hedged margins compare equal, including nulls, keep no
            /// guaranteed relative order.
            /// </summary>
            private static List<SimpleMBPOrder> SortAndBreakOrderList(List<FXOrderConsolidate> list, int nSide)
            {
                List<SimpleMBPOrder> sortList = new List<SimpleMBPOrder>();
                foreach (FXOrderConsolidate order in list)
                {
                    if (order.nSide == nSide)
                    {
                        sortList.Add(new SimpleMBPOrder(order, nSide));
                    }
                }

                sortList.Sort();
                sortList.Reverse();
                return sortList;
            }

            /// <summary>
            /// Uses the same pairing scheme as GetOpenByPriceMargin, but per-lot values come from
            /// stored margins rather than quotes. Margin types 0, 1, 3 and 4 use the product
            /// parameter's day and hedge margins. Types 2, 5, 6 and 7 use each order's MBP margins.
            /// Any other type prices both the unpaired and the paired branches at 0.
            /// </summary>
            public virtual decimal GetMBPMargin(FXClientProductParam cpp)
            {
                decimal nTotalProductMargin = 0;
                int nMarketCode = cpp.nMarketCode.Value;
                List<FXOrderConsolidate> list = this.mapProductOrderSummary[nMarketCode];
                decimal[] productOrderSummary = mapProductOpenSizeSummary[nMarketCode];
                decimal sell = productOrderSummary[0];
                decimal buy = productOrderSummary[1];
                decimal nMin = Math.Min(sell, buy);
                decimal nMax = Math.Max(sell, buy);
                decimal nMaxBigger = nMax - nMin;

                if (nMin == 0)
                {
                    foreach (FXOrderConsolidate order in list)
                    {
                        decimal numProductMargin = 0;
                        // This covers the case with no opposing positions: each order's
                        // outstanding size is multiplied by the per-lot day margin chosen here.
                        if (cpp.nMarginType == 0 ||
                            cpp.nMarginType == 1 ||
                            cpp.nMarginType == 3 ||
                            cpp.nMarginType == 4)
                        {
                            numProductMargin = cpp.numDayMargin.Value;
                        }
                        else if (cpp.nMarginType == 2 ||
                            cpp.nMarginType == 5 ||
                            cpp.nMarginType == 6 ||
                            cpp.nMarginType == 7)
                        {
                            // For order-based types, an order without an MBP day margin keeps a
                            // margin of 0.
                            if (order.numDayMarginMBP != null)
                            {
                                numProductMargin = order.numDayMarginMBP.Value;
                            }
                        }
                        decimal? numMarginOrder = numProductMargin * order.nOutstandingSize;
                        nTotalProductMargin += (numMarginOrder == null ? 0 : numMarginOrder.Value);
                    }
                }
                else
                {
                    List<SimpleMBPOrder> sellOrders = SortAndBreakOrderList(list, 0);
                    List<SimpleMBPOrder> buyOrders = SortAndBreakOrderList(list, 1);

                    // Split hedged Position
                    decimal totalBreakSizeOfHedge = 0;
                    for (int i = 0; i < sellOrders.Count; i++)
                    {
                        SimpleMBPOrder sellOrder = sellOrders[i];
                        if (sellOrder.numSizeLeft <= 0)
                        {
                            continue;
                        }

                        for (int j = 0; j < buyOrders.Count; j++)
                        {
                            SimpleMBPOrder buyOrder = buyOrders[j];

                            decimal sellHedgedMargin = 0;
                            decimal buyHedgedMargin = 0;
                            // Both legs get the same product hedge margin for types 0, 1, 3 and 4,
                            // so the higher-leg choice below only matters for order-based types.
                            if (cpp.nMarginType == 0 ||
                                cpp.nMarginType == 1 ||
                                cpp.nMarginType == 3 ||
                                cpp.nMarginType == 4)
                            {
                                sellHedgedMargin = cpp.numDayHedgeMargin.Value;
                                buyHedgedMargin = cpp.numDayHedgeMargin.Value;
                            }
                            else if (cpp.nMarginType == 2 ||
                                cpp.nMarginType == 5 ||
                                cpp.nMarginType == 6 ||
                                cpp.nMarginType == 7)
                            {
                                // For order-based types, a side 0 or side 1 order without a hedged
                                // MBP margin makes .Value throw InvalidOperationException.
                                sellHedgedMargin = sellOrder.numDayHedgedMargin.Value;
                                buyHedgedMargin = buyOrder.numDayHedgedMargin.Value;
                            }

                            decimal numHedgedMarginPerHalfLot = 0;
                            decimal nMin_ = Math.Min(sellOrder.numSizeLeft, buyOrder.numSizeLeft);
                            // The higher of the two legs' hedged margins is charged on both legs
                            // of the matched lots.
                            if (sellHedgedMargin > buyHedgedMargin)
                            {
                                numHedgedMarginPerHalfLot = sellHedgedMargin;
                            }
                            else
                            {
                                numHedgedMarginPerHalfLot = buyHedgedMargin;
                            }
                            // Example: hedged margins 6 and 4 with a match of 2 lots add 6*2*2 =
                            // 24.
                            nTotalProductMargin += numHedgedMarginPerHalfLot * nMin_ * 2;

                            totalBreakSizeOfHedge += nMin_;
                            sellOrder.numSizeLeft -= nMin_;
                            buyOrder.numSizeLeft -= nMin_;

                            // As in GetOpenByPriceMargin, the inner loop breaks early only when
                            // the side 0 margin is strictly higher and the side 0 order is used
                            // up.
                            if (sellHedgedMargin > buyHedgedMargin)
                            {
                                if (sellOrder.numSizeLeft <= 0)
                                {
                                    // move to sellOrders next
                                    break;
                                }
                            }
                        }

                        // hedged size OK
                        if (totalBreakSizeOfHedge >= nMin)
                        {
                            break;
                        }
                    }

                    // normal position margin
                    List<SimpleMBPOrder> breakedOrders = null;
                    // The side with the larger total holds the lots left after pairing. With equal
                    // totals nothing remains on either side.
                    if (sell > buy)
                    {
                        breakedOrders = sellOrders;
                    }
                    else
                    {
                        breakedOrders = buyOrders;
                    }

                    for (int i = 0; i < breakedOrders.Count; i++)
                    {
                        if (breakedOrders[i].numSizeLeft > 0)
                        {
                            decimal dayMargin = 0;
                            // Here an order without its own day margin falls back to the product's
                            // day margin. The unpaired branch above instead uses the product
                            // margin for types 0, 1, 3 and 4, and 0 for a missing order margin.
                            if (breakedOrders[i].numDayMargin == null)
                            {
                                dayMargin = cpp.numDayMargin.Value;
                            }
                            else
                            {
                                dayMargin = breakedOrders[i].numDayMargin.Value;
                            }
                            decimal? numMarginOrder = dayMargin * breakedOrders[i].numSizeLeft;
                            nTotalProductMargin += (numMarginOrder == null ? 0 : numMarginOrder.Value);
                        }
                    }
                }

                return nTotalProductMargin;
            }
        }

        /// <summary>
        /// Necessary margin for one client's outstanding non-option orders. Only product parameters
        /// whose client code and market code match contribute. Projected margin for margin type 2
        /// goes through the quote-based calculation, and every other case uses the stored per-lot
        /// margins. The sum is rounded once in the branch currency.
        /// </summary>
        public static decimal GetNecessaryMargin(String sClientCode, List<FXClientProductParam> clientProductList, List<FXOrderConsolidate> orderList, FXBranchCurrency baseCurr, bool isProjectedMargin, ControlManager controlMgr, FXBranchSetting branchSetting, List<StreamProductTrading> quotes)
        {
            ProductMarginSummary prodSum = new ProductMarginSummary();
            List<FXOrderConsolidate> optionOrderList = new List<FXOrderConsolidate>();
            decimal numTotalProductMargin = 0;

            foreach (FXOrderConsolidate order in orderList)
            {
                if (ShouldCalcOptionNM(order))
                {
                    optionOrderList.Add(order);
                }
                // Orders from other clients are skipped, so the summary holds only the requested
                // client's orders.
                String senderId = order.sClientCode;
                if (senderId.Equals(sClientCode))
                {
                    if (ShouldCalcNM(order))
                    {
                        prodSum.AddOrderMarginSummary(order);
                    }
                }
            }

            // With no qualifying orders, 0 is returned before any product parameter is examined or
            // any rounding is done.
            if (prodSum.mapProductOpenSizeSummary.Count == 0)
            {
                return 0;
            }

            decimal nm = 0;
            // Every parameter that matches the client and market is added. If the list holds two
            // parameters for the same client and market, that market's margin is counted twice.
            foreach (int marketCode in prodSum.mapProductOrderSummary.Keys)
            {
                foreach (FXClientProductParam param in clientProductList)
                {
                    if (param.sClientCode.Equals(sClientCode))
                    {
                        if (param.nMarketCode == marketCode)
                        {
                            try
                            {
                                // For projected margin with type 2, continue skips the
                                // stored-margin calculation, so each parameter contributes exactly
                                // one of the two margins.
                                if (isProjectedMargin)
                                {
                                    if ((param.nMarginType == 2))
                                    {                                   
                                        if (prodSum.mapProductOpenSizeSummary.ContainsKey(marketCode))
                                            nm += prodSum.GetOpenByPriceMargin(param, baseCurr, branchSetting, quotes, controlMgr);
                                        continue;
                                    }
                                }

                                if (prodSum.mapProductOpenSizeSummary.ContainsKey(marketCode))
                                    nm += prodSum.GetMBPMargin(param);
                            }
                            catch (Exception e)
                            {
                                // Any failure is logged at debug level and rethrown, so one
                                // failing product ends the whole calculation and no partial total
                                // is returned.
                                Logger.Log(EventLogLevel.DEBUG, "Error whecn calculating NM", e);
                                throw e;
                            }
                        }
                    }
                }
            }

            // Rounding is applied once to the sum, not to each product, so per-product rounding
            // differences do not accumulate.
            numTotalProductMargin = baseCurr.Round(nm);

            foreach (FXOrderConsolidate order in orderList)
            {
                String senderId = order.sClientCode;
                if (senderId.Equals(sClientCode))
                {
                    if (ShouldCalcNM(order))
                    {
                        prodSum.AddOrderMarginSummary(order);
                    }
                }
            }

            return numTotalProductMargin;
        }

        /// <summary>
        /// Margin for a single new position. Margin type 0 uses the product's day margin times
        /// size. Every other type uses the quote-based value for the given side and size, priced
        /// from previous closing prices for types 1, 3 and 4 and from live quotes for types 2, 5, 6
        /// and 7. The result is rounded in the branch currency.
        /// </summary>
        public static decimal GetProductNecessaryMargin(int nMarketCode, int nSide, decimal numSize, FXClientProductParam clientProduct, FXBranchCurrency baseCurr, ControlManager controlMgr, FXBranchSetting branchSetting, List<StreamProductTrading> quotes)
        {
            decimal productMargin = 0;

            if (clientProduct.nMarginType == 0)
            {
                productMargin = GetProductMBPMargin(clientProduct, numSize);
            }
            else
            {
                productMargin = GetProductOpenByPriceMargin(clientProduct, baseCurr, branchSetting, quotes, controlMgr, nSide, numSize);
            }

            return baseCurr.Round(productMargin);
        }

        /// <summary>
        /// Sums contract value, per-lot value times outstanding size, over one client's open
        /// orders. Each order uses the client's own parameter for its market, or the default
        /// parameter when the client has none. Orders with no parameter, option products and
        /// products whose per-lot value is not positive add nothing.
        /// </summary>
        public static decimal GetContractValue(String sClientCode, List<FXClientProductParam> productParamList, List<FXOrderOpen> orderList,
                                                FXBranchCurrency baseCurr, FXBranchSetting branchSetting, List<StreamProductTrading> latestQuotes, ControlManager controlMgr)
        {
            decimal contractVal = 0;

            for (int i = 0; i < orderList.Count; i++)
            {
                FXOrderOpen order = orderList[i];
                if (order.sClientCode.Equals(sClientCode))
                {
                    int nMarketCode = order.nMarketCode.Value;
                    FXClientProductParam cpp = null;
                    FXClientProductParam defaultCPP = null;
                    // The scan runs backwards and reassigns on every match, so the match that
                    // appears earliest in the list wins. The fallback is the parameter with an
                    // empty client code for the same market.
                    int idx = productParamList.Count;
                    while (idx-- > 0)
                    {
                        FXClientProductParam param = productParamList[idx];
                        if (param.nMarketCode == nMarketCode)
                        {
                            if (param.sClientCode.Equals(""))
                            {
                                defaultCPP = param;
                            }
                            else if (param.sClientCode.Equals(sClientCode))
                            {
                                cpp = param;
                            }
                        }
                    }

                    if (cpp == null)
                    {
                        cpp = defaultCPP;
                    }
                    if (cpp != null)
                    {
                        decimal productVal = 0;
                        try
                        {
                            // Option products are skipped before any price lookup, and continue
                            // moves straight to the next order.
                            if (isOption(cpp.nMasterType.Value))
                            {
                                continue;
                            }
                            if (order != null)
                            {
                                // bReturnContractValue true makes results[0] the contract value
                                // rounded to the branch's calculation decimals, without the margin
                                // percentage applied.
                                decimal[] productMargins = GetMarginByContractValue(order.nMarketCode.Value, 1, order.nSide.Value,
                                                            cpp, branchSetting, baseCurr, latestQuotes, true, controlMgr, false);
                                productVal = productMargins[0];
                            }
                        }
                        catch (Exception e)
                        {
                            // Any error from the price or matrix lookups is passed on to the
                            // caller unchanged in type.
                            throw e;
                        }

                        // The per-lot value stays 0 when the market has no quote or GetMargin
                        // returns 0, so such orders drop out of the total.
                        if (productVal > 0)
                        {
                            contractVal += (productVal * order.numOutstandingSize.Value);
                        }
                    }
                }
            }

            return contractVal;
        }

        /// <summary>
        /// Returns null when param is null. Otherwise it returns a two-element array: [0] for the
        /// normal leg priced on the side's price and [1] for the hedge leg priced on the ask. Both
        /// stay 0 unless both GetMargin results are positive. With bReturnContractValue the values
        /// are raw contract values, and otherwise the margin percentages are applied.
        /// </summary>
        public static decimal[] GetMarginByContractValue(int nMarketCode, decimal numSize, int nSide, FXClientProductParam param,
                                                    FXBranchSetting branchSetting, FXBranchCurrency branchCurr, List<StreamProductTrading> latestQuotes, bool bReturnContractValue, ControlManager controlMgr, bool isNumPriceRequired)
        {
            if (param == null)
            {
                return null;
            }
            decimal[] results = new decimal[2];

            decimal numBid = 0;
            decimal numAsk = 0;
            decimal numPrice = 0;

            // Side 0 uses the ask and side 1 the bid, and the hedge leg always uses the ask. When
            // no quote matches, the price stays 0, GetMargin returns 0 and both results stay 0.
            // The bid and ask strings always use a dot, so they are parsed in the invariant culture.
            for (int i = 0; i < latestQuotes.Count; i++)
            {
                StreamProductTrading quote = latestQuotes[i];
                if (quote.nMarketCode == nMarketCode)
                {
                    QuotePriceUpdate currPrice = quote.currPrice;
                    numBid = Decimal.Parse(currPrice.sBid, CultureInfo.InvariantCulture);
                    numAsk = Decimal.Parse(currPrice.sAsk, CultureInfo.InvariantCulture);
                    numPrice = nSide == 0 ? numAsk : numBid;
                    break;
                }
            }

            // An exchange rate of -1 makes GetMargin look up rates itself. Using the branch
            // calculation decimals as nPLScale rounds the intermediate value before the margin
            // percentage is applied.
            decimal contractValue = GetMargin(nMarketCode, numSize, numPrice, param, branchSetting, branchCurr,
                                           latestQuotes, branchCurr.nCalcDecimal, -1, -1, true, true, controlMgr, isNumPriceRequired);

            decimal contractValue_hedge = GetMargin(nMarketCode, numSize, numAsk, param, branchSetting, branchCurr,
                                           latestQuotes, branchCurr.nCalcDecimal, -1, -1, true, true, controlMgr, isNumPriceRequired);

            DecimalHelper.FXDecimalRoundingMode roundingType = DecimalHelper.FXDecimalRoundingMode.DEFAULT;
            object objTypemarginRoundUp = null;
            // The branch parameter is read as a string and parsed as an integer: -1 selects
            // banker's rounding, 1 rounds up, and any other number keeps the default. A value that
            // is not a string throws InvalidCastException, and a non-numeric string throws
            // FormatException.
            bool isSuccess = branchSetting.GetBranchParameters().TryGetValue("nTypeMarginRoundUp", out objTypemarginRoundUp);
            if (isSuccess == true)
            {
                switch (int.Parse((String)objTypemarginRoundUp))
                {
                    case  -1:
                        roundingType = DecimalHelper.FXDecimalRoundingMode.BANKERS_ROUNDING; break;
                    case  0:
                        roundingType = DecimalHelper.FXDecimalRoundingMode.DEFAULT; break;
                    case  1:
                        roundingType = DecimalHelper.FXDecimalRoundingMode.ROUND_UP; break;
                    default :
                        roundingType = DecimalHelper.FXDecimalRoundingMode.DEFAULT;  break;
                }
            }

           
            // If either leg is 0, for example because no quote was found, both results stay 0, so
            // callers never see a normal value without a hedge value.
            if (contractValue > 0 && contractValue_hedge > 0)
            {
                if (bReturnContractValue)
                {
                    results[0] = DecimalHelper.RoundDecimal(contractValue, branchCurr.nCalcDecimal, roundingType);
                    results[1] = DecimalHelper.RoundDecimal(contractValue_hedge, branchCurr.nCalcDecimal, roundingType);
                }
                else
                {
                    // The round-up setting is negated to give decimal places, so -2 rounds to 2
                    // places. Example: contract value 100000 with numMarginPct 4 gives
                    // 100000*4/100 = 4000. A null setting makes the cast throw
                    // InvalidOperationException.
                    int nRoundDecimal = (int)(-param.nMarginPctRoundUp);
                    decimal digitOffset = 100m;
                    results[0] = DecimalHelper.RoundDecimal((contractValue * param.numMarginPct.Value / digitOffset), nRoundDecimal, roundingType);
                    results[1] = DecimalHelper.RoundDecimal((contractValue_hedge * param.numHedgeMarginPct.Value / digitOffset), nRoundDecimal , roundingType);
                }
            }

            return results;
        }

        /// <summary>
        /// Same two-element result as GetMarginByContractValue, but the price source depends on
        /// margin type, and both legs use that one price. Types 2, 5, 6 and 7 use the live quote:
        /// ask for side 0, bid otherwise. Types 1, 3 and 4 use the previous closing price. Any
        /// other type leaves the price at 0, so GetMargin returns 0 and both results stay 0.
        /// </summary>
        public static decimal[] GetProductMarginByContractValue(int nMarketCode, decimal numSize, int nSide, FXClientProductParam param,
                                            FXBranchSetting branchSetting, FXBranchCurrency branchCurr, List<StreamProductTrading> latestQuotes, bool bReturnContractValue, ControlManager controlMgr, bool isNumPriceRequired)
        {
            if (param == null)
            {
                return null;
            }
            decimal[] results = new decimal[2];

            decimal numBid = 0;
            decimal numAsk = 0;
            decimal numPrice = 0;
            if (param.nMarginType == 2 ||
                param.nMarginType == 5 ||
                param.nMarginType == 6 ||
                param.nMarginType == 7)
            {
                for (int i = 0; i < latestQuotes.Count; i++)
                {
                    StreamProductTrading quote = latestQuotes[i];
                    if (quote.nMarketCode == nMarketCode)
                    {
                        QuotePriceUpdate currPrice = quote.currPrice;
                        numBid = Decimal.Parse(currPrice.sBid, CultureInfo.InvariantCulture);
                        numAsk = Decimal.Parse(currPrice.sAsk, CultureInfo.InvariantCulture);
                        numPrice = nSide == 0 ? numAsk : numBid;
                        break;
                    }
                }
            }
            else if (param.nMarginType == 1 ||
                    param.nMarginType == 3 ||
                    param.nMarginType == 4)
            {
                // A market without a previous closing price makes .Value throw
                // InvalidOperationException instead of producing a zero margin.
                decimal? numClosePrice = controlMgr.GetPrevClosingPrice(nMarketCode);
                numPrice = numClosePrice.Value;
            }
           
            decimal productMargin = 0;
            decimal productMargin_hedge = 0;
            // A null margin type skips both GetMargin calls, so both results stay 0.
            if (param.nMarginType != null)
            {
                productMargin = GetMargin(nMarketCode, numSize, numPrice, param, branchSetting, branchCurr,
                                           latestQuotes, branchCurr.nCalcDecimal, -1, -1, true, true, controlMgr, isNumPriceRequired);

                // Unlike GetMarginByContractValue, the hedge leg here uses the same price as the
                // normal leg rather than the ask.
                productMargin_hedge = GetMargin(nMarketCode, numSize, numPrice, param, branchSetting, branchCurr,
                                           latestQuotes, branchCurr.nCalcDecimal, -1, -1, param.nMarginType == 2, true, controlMgr, isNumPriceRequired);
            }

            DecimalHelper.FXDecimalRoundingMode roundingType = DecimalHelper.FXDecimalRoundingMode.DEFAULT;
            object objTypemarginRoundUp = null;
            bool isSuccess = branchSetting.GetBranchParameters().TryGetValue("nTypeMarginRoundUp", out objTypemarginRoundUp);
            if (isSuccess == true)
            {
                switch (int.Parse((String)objTypemarginRoundUp))
                {
                    case -1:
                        roundingType = DecimalHelper.FXDecimalRoundingMode.BANKERS_ROUNDING; break;
                    case 0:
                        roundingType = DecimalHelper.FXDecimalRoundingMode.DEFAULT; break;
                    case 1:
                        roundingType = DecimalHelper.FXDecimalRoundingMode.ROUND_UP; break;
                    default:
                        roundingType = DecimalHelper.FXDecimalRoundingMode.DEFAULT; break;
                }
            }

            if (productMargin > 0 && productMargin_hedge > 0)
            {
                if (bReturnContractValue)
                {
                    results[0] = DecimalHelper.RoundDecimal(productMargin, branchCurr.nCalcDecimal, roundingType);
                    results[1] = DecimalHelper.RoundDecimal(productMargin_hedge, branchCurr.nCalcDecimal, roundingType);
                }
                else
                {
                    int nRoundDecimal = (int)(-param.nMarginPctRoundUp);
                    decimal digitOffset = 100m;
                    results[0] = DecimalHelper.RoundDecimal((productMargin * param.numMarginPct.Value / digitOffset), nRoundDecimal , roundingType);
                    results[1] = DecimalHelper.RoundDecimal((productMargin_hedge * param.numHedgeMarginPct.Value / digitOffset), nRoundDecimal , roundingType);
                }
            }
            return results;
        }

        /// <summary>
        /// Converts size times contract size into branch currency. It returns 0 for a non-positive
        /// price, a null parameter, setting or currency, or an option product. The value is
        /// multiplied by the price and passed through the rebase matrix, the PL matrix, or a fixed
        /// per-currency rate, computed in double, and finally rounded to nPLScale with default
        /// rounding.
        /// </summary>
        public static decimal GetMargin(int nMarketCode, decimal numSize, decimal numPrice, FXClientProductParam param, FXBranchSetting setting, FXBranchCurrency baseCurr,
                                                List<StreamProductTrading> latestQuotes, int nPLScale, decimal numExchangeRate1, decimal numExchangeRate2, bool isMarginPctOpenPrice, bool bUseRebase, ControlManager controlMgr, bool isNumPriceRequired)
        {
            if (numPrice <= 0 || param == null || setting == null || baseCurr == null)
            {
                return 0;
            }
            // The calculation runs in double. The final cast back to decimal throws
            // OverflowException if the value exceeds the decimal range.
            double result = Convert.ToDouble(numSize * (decimal)param.nContractSize);

            int nConversion = 0;
            int nCurrency = 3;
            int nMasterType = 1;
            if (param != null)
            {
                FXClientProductParam cpp = param;
                nConversion = cpp.nConversionType.Value;
                nCurrency = cpp.nCurrencyType.Value;
                nMasterType = cpp.nMasterType.Value;
            }

            if (isOption(nMasterType))
            {
                return 0;
            }

            // For an IDR branch and a non-CFD product, the value is first scaled by the USDIDR
            // rate: numExchangeRate1 when positive, otherwise the looked-up rate. This happens
            // before, and in addition to, the matrix steps below.
            if (baseCurr.Equals(ModelConst.BranchCurrency.IDR) && !IsCFD(nMasterType))
            {
                result *= numExchangeRate1 > 0 ? Decimal.ToDouble(numExchangeRate1) : Decimal.ToDouble(GetExchangeRate(setting, baseCurr, latestQuotes,
                                                        ModelConst.CurrencyPair.USDIDR.nMarketCode, null).Value);
            }

            // Matrix lookup key: conversion type 1 uses (currency type, 0), a CFD or stock uses
            // (3, 0), and any other product uses (0, market code). The PL matrix on the next line
            // uses the same key.
            MatrixRebase rebaseInfo = controlMgr.GetMatrixRebase(baseCurr.nBranchCurrencyType, nConversion == 1 ? nCurrency : IsCFD(nMasterType) ? 3 : 0, nConversion == 1 ? 0 : IsCFD(nMasterType) ? 0 : nMarketCode);

            MatrixPL plInfo = controlMgr.GetMatrixPL(baseCurr.nBranchCurrencyType, nConversion == 1 ? nCurrency : IsCFD(nMasterType) ? 3 : 0, nConversion == 1 ? 0 : IsCFD(nMasterType) ? 0 : nMarketCode);
            // The rebase matrix takes precedence when it is enabled and present, and only this
            // path multiplies by the price conditionally. The PL-matrix path and the fallback
            // always multiply by the price.
            if (bUseRebase && rebaseInfo != null)
            {
                if (isNumPriceRequired)
                {
                    result *= decimal.ToDouble(numPrice);
                }

                // A close exchange rate of type 2 for this market is passed down so that
                // GetExchangeRate can prefer it over live or configured rates.
                if (rebaseInfo.nOperator1 > 0)
                {
                    CloseExRate closeEx = controlMgr.GetCloseExRate(nMarketCode);
                    CloseExRate nowCurrConversion = null;
                    if (closeEx != null && closeEx.nType == 2)
                    {
                        nowCurrConversion = closeEx;
                    }
                    // A negative incoming rate is passed as -1, which makes DoMatrixCalculation
                    // look the rate up. The second operator is applied only when the first one is
                    // active.
                    result = DoMatrixCalculation(result, decimal.ToDouble(numPrice), rebaseInfo.nOperator1.Value, rebaseInfo.nCurrency1.Value,
                                                    setting, baseCurr, latestQuotes, nowCurrConversion, numExchangeRate1 < 0 ? -1 : decimal.ToDouble(numExchangeRate1));
                    if (rebaseInfo.nOperator2 > 0)
                    {
                        result = DoMatrixCalculation(result, decimal.ToDouble(numPrice), rebaseInfo.nOperator2.Value, rebaseInfo.nCurrency2.Value,
                                                        setting, baseCurr, latestQuotes, nowCurrConversion, numExchangeRate2 < 0 ? -1 : decimal.ToDouble(numExchangeRate2));
                    }
                }
            }
            else if (plInfo != null)
            {
                result *= decimal.ToDouble(numPrice);

                if (plInfo.nOperator1 > 0)
                {
                    // On this path a negative incoming rate is passed as 1, so any currency other
                    // than 0 converts at a rate of 1 instead of being looked up.
                    result = DoMatrixCalculation(result, decimal.ToDouble(numPrice), plInfo.nOperator1.Value, plInfo.nCurrency1.Value,
                                                    setting, baseCurr, latestQuotes, null, numExchangeRate1 < 0 ? 1 : decimal.ToDouble(numExchangeRate1));
                    if (plInfo.nOperator2 > 0)
                    {
                        result = DoMatrixCalculation(result, decimal.ToDouble(numPrice), plInfo.nOperator2.Value, plInfo.nCurrency2.Value,
                                                        setting, baseCurr, latestQuotes, null, numExchangeRate2 < 0 ? 1 : decimal.ToDouble(numExchangeRate2));
                    }
                }
            }
            else
            {
                // With no matrix, the value is price times size times contract size, converted by
                // branch currency. JPY, CNY, TWD and HKD multiply by the USD pair rate, while EUR
                // and GBP divide by EURUSD or GBPUSD. Other branch currencies get no conversion. A
                // lookup that returns null makes .Value throw.
                result *= decimal.ToDouble(numPrice);

                if (baseCurr.Equals(ModelConst.BranchCurrency.JPY))
                {
                    result *= numExchangeRate1 > 0 ? Decimal.ToDouble(numExchangeRate1) : Decimal.ToDouble(GetExchangeRate(setting, baseCurr, latestQuotes,
                                                            ModelConst.CurrencyPair.USDJPY.nMarketCode, null).Value);
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.EUR))
                {
                    result /= numExchangeRate1 > 0 ? Decimal.ToDouble(numExchangeRate1) : Decimal.ToDouble(GetExchangeRate(setting, baseCurr, latestQuotes,
                                                            ModelConst.CurrencyPair.EURUSD.nMarketCode, null).Value);
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.GBP))
                {
                    result /= numExchangeRate1 > 0 ? Decimal.ToDouble(numExchangeRate1) : Decimal.ToDouble(GetExchangeRate(setting, baseCurr, latestQuotes,
                                                            ModelConst.CurrencyPair.GBPUSD.nMarketCode, null).Value);
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.CNY))
                {
                    result *= numExchangeRate1 > 0 ? Decimal.ToDouble(numExchangeRate1) : Decimal.ToDouble(GetExchangeRate(setting, baseCurr, latestQuotes,
                                                            ModelConst.CurrencyPair.USDCNY.nMarketCode, null).Value);
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.TWD))
                {
                    result *= numExchangeRate1 > 0 ? Decimal.ToDouble(numExchangeRate1) : Decimal.ToDouble(GetExchangeRate(setting, baseCurr, latestQuotes,
                                                            ModelConst.CurrencyPair.USDTWD.nMarketCode, null).Value);
                }
                else if (baseCurr.Equals(ModelConst.BranchCurrency.HKD))
                {
                    result *= numExchangeRate1 > 0 ? Decimal.ToDouble(numExchangeRate1) : Decimal.ToDouble(GetExchangeRate(setting, baseCurr, latestQuotes,
                                                    ModelConst.CurrencyPair.USDHKD.nMarketCode, null).Value);
                }
            }

            // Default rounding to nPLScale places. Callers pass the branch calculation decimals.
            return DecimalHelper.RoundDecimal((decimal)result, nPLScale, DecimalHelper.FXDecimalRoundingMode.DEFAULT);
        }

        /// <summary>
        /// Applies one matrix step. Currency 0 uses the settle price as the rate, a positive
        /// supplied rate is used directly, and otherwise the rate is looked up with nCurrency as
        /// the market code. Operator 1 multiplies, operator 2 divides, and any other operator
        /// leaves the value unchanged. Example: 100000 with operator 2 at rate 150 gives about
        /// 666.67.
        /// </summary>
        private static double DoMatrixCalculation(double numPL, double numSettlePrice, int nOperator, int nCurrency, Object setting, Object baseCurr, List<StreamProductTrading> latestQuotes, Object closeEx, double numExchangeRate)
        {
            numExchangeRate = nCurrency == 0 ? numSettlePrice :
                                        numExchangeRate > 0 ? numExchangeRate :
                                        Decimal.ToDouble(GetExchangeRate((FXBranchSetting)setting, (FXBranchCurrency)baseCurr, latestQuotes, nCurrency, (CloseExRate)closeEx).Value);
            if (nOperator == 1)
            {
                numPL *= numExchangeRate;
            }
            else if (nOperator == 2)
            {
                numPL /= numExchangeRate;
            }
            return numPL;
        }

        /// <summary>
        /// Convenience overload that passes no close exchange rate, so only live quotes and
        /// configured rates are consulted.
        /// </summary>
        public static decimal? GetExchangeRate(FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes, int nMarketCode)
        {
            return GetExchangeRate(setting, baseCurr, latestQuotes, nMarketCode, null);
        }

        /// <summary>
        /// Looks up a rate in this order: a type 2 close exchange rate for the same market, then
        /// the bid of the first matching live quote when real-time rates are enabled, then the
        /// branch setting's fixed rate for the currency pair. Market codes not listed here return
        /// null.
        /// </summary>
        public static decimal? GetExchangeRate(FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes, int nMarketCode, CloseExRate closeEx)
        {
            if (closeEx != null && closeEx.nType == 2)
            {
                if (closeEx.nMarketCodeExRate == nMarketCode)
                {
                    return closeEx.numExchangeRate;
                }
            }

            if (setting.IsRealtimeExchangeRate())
            {
                QuotePriceUpdate currQuote = null;
                // The loop stops at the first quote with this market code. If its bid is empty,
                // break falls through to the configured rates instead of searching further.
                foreach (StreamProductTrading trading in latestQuotes)
                {
                    if (trading.GetMarketCode() == nMarketCode)
                    {
                        currQuote = trading.GetCurrPrice();
                    }
                    if (currQuote != null)
                    {
                        if (currQuote.sBid != null && currQuote.sBid.Length > 0)
                        {
                            return Decimal.Parse(currQuote.sBid, CultureInfo.InvariantCulture);
                        }
                        break;
                    }
                }
            }

            // Only the branches below use this null check. The earlier branches dereference
            // setting directly.
            FXBranchSetting setMy = null;
            if (setting != null)
            {
                setMy = setting;
            }

            // For USDJPY a JPY branch reads numUSDRate and any other branch reads numJPYRate.
            if (nMarketCode == ModelConst.CurrencyPair.USDJPY.nMarketCode)
            {
                if (baseCurr.Equals(ModelConst.BranchCurrency.JPY))
                {
                    return setting.numUSDRate;
                }
                else
                {
                    return setting.numJPYRate;
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.CHFJPY.nMarketCode)
            {
                return setting.numCHFJPYRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.CADJPY.nMarketCode)
            {
                return setting.numCADJPYRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.EURUSD.nMarketCode)
            {
                return setting.numEURRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.GBPUSD.nMarketCode)
            {
                return setting.numGBPRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.EURJPY.nMarketCode)
            {
                return setting.numEURJPYRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.GBPJPY.nMarketCode)
            {
                return setting.numGBPJPYRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.EURGBP.nMarketCode)
            {
                return setting.numEURGBPRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.USDIDR.nMarketCode)
            {
                return setting.numUSDIDRRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.AUDUSD.nMarketCode)
            {
                return setting.numAUDUSDRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.EURAUD.nMarketCode)
            {
                return setting.numEURAUDRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.AUDJPY.nMarketCode)
            {
                return setting.numAUDJPYRate;
            }
            else if (nMarketCode == ModelConst.CurrencyPair.USDCNY.nMarketCode)
            {
                // For this pair and the ones below, a failure reading the rate is logged at info
                // level and the method falls through to return null.
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numUSDCNYRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numUSDCNYRate from FXBranchSettingEx", e);
                    }
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.USDTWD.nMarketCode)
            {
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numUSDTWDRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numUSDTWDRate from FXBranchSettingEx", e);
                    }
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.GBPTWD.nMarketCode)
            {
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numGBPTWDRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numGBPTWDRate from FXBranchSettingEx", e);
                    }
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.EURTWD.nMarketCode)
            {
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numEURTWDRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numEURTWDRate from FXBranchSettingEx", e);
                    }
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.TWDJPY.nMarketCode)
            {
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numTWDJPYRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numTWDJPYRate from FXBranchSettingEx", e);
                    }
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.USDHKD.nMarketCode)
            {
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numUSDHKDRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numUSDHKDRate from FXBranchSettingEx", e);
                    }
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.GBPHKD.nMarketCode)
            {
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numGBPHKDRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numGBPHKDRate from FXBranchSettingEx", e);
                    }
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.EURHKD.nMarketCode)
            {
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numEURHKDRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numEURHKDRate from FXBranchSettingEx", e);
                    }
                }
            }
            else if (nMarketCode == ModelConst.CurrencyPair.HKDJPY.nMarketCode)
            {
                if (setMy != null)
                {
                    try
                    {
                        return setMy.numHKDJPYRate;
                    }
                    catch (Exception e)
                    {
                        Logger.OnEventLog(EventLogLevel.INFO, "GetExchangeRate - fail to get numHKDJPYRate from FXBranchSettingEx", e);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Both CFD and stock master types count as CFD, which changes the matrix key in GetMargin
        /// and skips the IDR pre-conversion.
        /// </summary>
        public static bool IsCFD(int nMasterType)
        {
            return nMasterType == ModelConst.MASTER_TYPE_CFD || nMasterType == ModelConst.MASTER_TYPE_STOCK;
        }

        /// <summary>
        /// Option products yield 0 margin in GetMargin and are skipped by GetContractValue.
        /// </summary>
        public static bool isOption(int nMasterType)
        {
            return nMasterType == ModelConst.MASTER_TYPE_OPTION;
        }

        /// <summary>
        /// Price-based margin for one new position. It requests the value with the margin
        /// percentage applied and the price multiplied in, and returns only the normal leg,
        /// results[0]. Arguments of the wrong runtime type throw InvalidCastException at the casts.
        /// </summary>
        private static decimal GetProductOpenByPriceMargin(Object cpp, Object baseCurr, Object branchSetting, List<StreamProductTrading> latestQuotes, Object controlMgr, int nSide, decimal numSize)
        {
            decimal productMargin = 0;
            int nMarketCode = ((FXClientProductParam)cpp).nMarketCode.Value;

            decimal[] results = FXCalcWorker.GetProductMarginByContractValue(nMarketCode, numSize, nSide, (FXClientProductParam)cpp, (FXBranchSetting)branchSetting,
                                    (FXBranchCurrency)baseCurr, latestQuotes, false, (ControlManager)controlMgr, true);
            decimal? contractValue = results[0];

            productMargin += (contractValue == null ? 0 : contractValue.Value);
            return productMargin;
        }

        /// <summary>
        /// Day margin times size. A product without a day margin makes .Value throw
        /// InvalidOperationException.
        /// </summary>
        private static decimal GetProductMBPMargin(Object cpp, decimal numSize)
        {
            decimal productMargin = 0;
            decimal numDayMargin = ((FXClientProductParam)cpp).numDayMargin.Value;

            decimal? numMargin = numDayMargin * numSize;
            productMargin += (numMargin == null ? 0 : numMargin.Value);
            return productMargin;
        }

        /// <summary>
        /// P/L expressed in pips rather than price units, through PL type 1.
        /// </summary>
        public static decimal GetPLPerPips(decimal numOpenPrice, decimal numSettlePrice, int nMarketCode, decimal nLotSize, int nSide)
        {
            return GetPLByType(numOpenPrice, numSettlePrice, nMarketCode, nLotSize, nSide, 1);
        }

        /// <summary>
        /// Reads the product parameter with an empty client code for agent users and their own user
        /// code otherwise. Both prices are rounded to the product decimals, then the difference
        /// times lots, contract size and pip factor gives the P/L, positive for side 0 and negated
        /// otherwise. Example: nDecimal 3, nPipette 1, factor 100; 150.000 to 150.250 with 2 lots
        /// and contract size 1 gives 0.25*2*1*100 = 50.
        /// </summary>
        public static decimal GetPLByType(decimal numOpenPrice, decimal numSettlePrice, int nMarketCode, decimal nLotSize, int nSide, int nPLType)
        {
            FXClientProductParam cpp = FEModule.FEModule.FEControlManager.GetProductParam((FEModule.FEModule.User.bAgent ? "" : FEModule.FEModule.User.sUserCode), nMarketCode);
            numOpenPrice = DecimalHelper.RoundDecimal(numOpenPrice, cpp.nDecimal.Value, DecimalHelper.FXDecimalRoundingMode.DEFAULT);
            numSettlePrice = DecimalHelper.RoundDecimal(numSettlePrice, cpp.nDecimal.Value, DecimalHelper.FXDecimalRoundingMode.DEFAULT);

            decimal numPLperLot = numSettlePrice - numOpenPrice;
            decimal numContractSize = cpp.nContractSize.Value;

            //   pips -> price   : 1 * 10 ^ -(nDecimal - nPipette)       pips/price * price/pips
            //   price -> pips   : 1 / 10 ^ -(nDecimal - nPipette)
            decimal numPipetteInverse = 1;
            if (nPLType == 1)
            {
                // Pip factor 10^(nDecimal - nPipette), computed in double and converted to
                // decimal. Any PL type other than 1 keeps a factor of 1, so the P/L stays in price
                // units.
                numPipetteInverse = Convert.ToDecimal(Math.Pow(10, (cpp.nDecimal.Value - cpp.nPipette.Value)));
            }

            decimal numTotalPL = numPLperLot * nLotSize * numContractSize * numPipetteInverse * ((nSide == 0 ? 1 : -1));

            FXBranchCurrency baseCurr = FEModule.FEModule.FEControlManager.BranchCurrency;
            // Rounded with banker's rounding to the branch currency's calculation decimals.
            return DecimalHelper.RoundDecimal(numTotalPL, baseCurr.nCalcDecimal, DecimalHelper.FXDecimalRoundingMode.BANKERS_ROUNDING);
        }

        /// <summary>
        /// The result comes from GetPLByType, which reads contract size and decimals from the
        /// product parameter it looks up itself. nPLType defaults to pips.
        /// </summary>
        public static decimal GetBacktestPL(decimal numOpenPrice, decimal numSettlePrice, int nMarketCode, int nContractSize, decimal nLotSize, int nSide, long timestamp, FXBranchCurrency branchCurr, int nPLType = 1)
        {
            return GetPLByType(numOpenPrice, numSettlePrice, nMarketCode, nLotSize, nSide, nPLType);
        }

        /// <summary>
        /// Commission per lot times lot count. The result is not rounded.
        /// </summary>
        public static decimal GetBacktestCommission(decimal numCommPerLot, decimal numLotSize, int nMarketCode)
        {
            numCommPerLot = numCommPerLot * numLotSize;
            return numCommPerLot;
        }

        /// <summary>
        /// Returns -1 when any input is null. Otherwise it sets an open price one smallest price
        /// unit below the bid and asks the PL manager for the floating P/L at the bid. Example:
        /// nDecimal 3 gives a unit of 0.001, so the open price is the bid minus 0.001.
        /// </summary>
        public static decimal GetPIPValue(decimal lotNum, decimal numBid, FXClientProductParam param, FXBranchSetting setting, FXBranchCurrency baseCurr, List<StreamProductTrading> latestQuotes)
        {
            if (param == null || setting == null || baseCurr == null || latestQuotes == null)
            {
                return -1;
            }

            decimal nPIP = (decimal)Math.Pow(10, -(double)param.nDecimal);
            decimal numOpenPrice = numBid - nPIP;
            if (m_plManager == null)
            {
                m_plManager = new FEOrderPLManager();
            }

            decimal? resultNumFloatLoss = new decimal?(0);
            try
            {
                resultNumFloatLoss = m_plManager.GetFloatingPL(param.nMarketCode.Value, lotNum, 0, numOpenPrice, numBid, numBid, param, setting, baseCurr, latestQuotes, 28);
            }
            catch (OverflowException)
            {
                resultNumFloatLoss = new decimal(-1);
            }

            return resultNumFloatLoss.Value;
        }

        /// <summary>
        /// Groups open orders by client code and, for each client, lists the market codes where a
        /// later order's side differs from the first order's side in that market. Clients with no
        /// such market are left out. A null list gives an empty map, and elements that are not
        /// FXOrderOpen throw InvalidCastException.
        /// </summary>
        public static Dictionary<String, List<int>> GetHedgeSettleMap(List<Object> orderList)
        {
            Dictionary<String, List<FXOrderOpen>> mapClientCode = new Dictionary<String, List<FXOrderOpen>>();
            Dictionary<String, List<int>> mapUnhedgeMarketCode = new Dictionary<String, List<int>>();

            if (orderList == null)
            {
                return mapUnhedgeMarketCode;
            }

            foreach (Object o in orderList)
            {
                FXOrderOpen order = (FXOrderOpen)o;
                List<FXOrderOpen> aTempOpen = mapClientCode.ContainsKey(order.sClientCode) ? mapClientCode[order.sClientCode] : null;
                if (aTempOpen == null)
                {
                    List<FXOrderOpen> openOrders = new List<FXOrderOpen>();
                    openOrders.Add(order);
                    mapClientCode.Add(order.sClientCode, openOrders);
                }
                else
                {
                    aTempOpen.Add(order);
                }
            }

            foreach (KeyValuePair<String, List<FXOrderOpen>> pair in mapClientCode)
            {
                List<FXOrderOpen> orders = pair.Value;
                List<int> marketCodes = new List<int>();
                Dictionary<int, int> tempOrder = new Dictionary<int, int>();

                foreach (FXOrderOpen order in orders)
                {
                    // A null market code is grouped under 0.
                    int nMarketCode = order.nMarketCode == null ? 0 : order.nMarketCode.Value;
                    int nSide = tempOrder.ContainsKey(nMarketCode) ? tempOrder[nMarketCode] : -1;
                    if (nSide == -1)
                    {
                        // Only the first order's side per market is stored, and a null side there
                        // makes .Value throw. Later orders are compared only with this stored
                        // side.
                        tempOrder.Add(nMarketCode, order.nSide.Value);
                    }
                    else if (nSide != 2 && !nSide.Equals(order.nSide))
                    {
                        if (!marketCodes.Contains(nMarketCode))
                        {
                            marketCodes.Add(nMarketCode);
                        }
                    }
                }

                if (marketCodes.Count > 0)
                {
                    mapUnhedgeMarketCode.Add(pair.Key, marketCodes);
                }
            }
            return mapUnhedgeMarketCode;
        }

        /// <summary>
        /// Sums outstanding lots for one client and market. Side 0 counts as buy, and any other
        /// side, including null, counts as sell. Returns the smaller total, the size that is offset
        /// on both sides. Example: buy 5 and sell 3 give 3.
        /// </summary>
        public static decimal GetHedgeSize(String sClientCode, int nMarketCode, List<FXOrderOpen> orderList)
        {
            decimal numBuySize = 0;
            decimal numSellSize = 0;
            foreach (FXOrderOpen order in orderList)
            {
                if (order.sClientCode.Equals(sClientCode))
                {
                    if (order.nMarketCode != null && order.nMarketCode == nMarketCode)
                    {
                        if (order.nSide != null && order.nSide == 0)
                        {
                            numBuySize += order.GetOutstandingLot();
                        }
                        else
                        {
                            numSellSize += order.GetOutstandingLot();
                        }
                    }
                }
            }
            return Math.Min(numBuySize, numSellSize);
        }

        public static decimal RebaseValue(decimal value, FXClientProductParam product, FXBranchCurrency branchCurrency)
        {
            // Null conversion and currency types are treated as 0. Conversion type 1 looks up the
            // matrix by currency type, and any other type looks it up by market code.
            int nConversion = product.nConversionType == null ? 0 : product.nConversionType.Value;
            int nCurrency = product.nCurrencyType == null ? 0 : product.nCurrencyType.Value;
            FEControlManager controlMgr = FEModule.FEModule.FEControlManager;
            int nBranchCurrency = controlMgr.BranchSetting.nBranchCurrencyType.Value;
            controlMgr.GetMatrixRebase(nBranchCurrency, nConversion == 1 ? nCurrency : 0, nConversion == 1 ? 0 : product.nMarketCode.Value);

            return value;
        }
    }
}
