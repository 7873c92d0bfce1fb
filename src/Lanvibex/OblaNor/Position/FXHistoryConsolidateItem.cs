/*
 * Presents a historical consolidated order as a grid row by reading values straight from the order
 * model handed to the base constructor. Values that do not fit the order's kind or status are
 * hidden by returning null. Floating profit and loss is never recomputed for these rows, because
 * the override does nothing.
 */
using System;
using Telerik.WinControls.UI;
using System.Windows.Forms;
using RS = Localization.Localizer;
using belriNo;
using belriNo.Abstractmodel;

namespace Lanvibex.OblaNor.Position
{
        public class FXHistoryConsolidateItem : FXOrderConsolidateItem
        {
                /// <summary>
                /// Limit, stop, take-profit and stop-loss prices pass through unchanged, so null
                /// and zero reach the display as stored.
                /// </summary>
                public override decimal? numLimitPrice
                {
                        get
                        {
                                return order.numLimitPrice;
                        }
                }
                public override decimal? numStopPrice
                {
                        get
                        {
                                return order.numStopPrice;
                        }
                }

                public override decimal? numTakeProfit
                {
                        get
                        {
                                return order.numTakeProfit;
                        }
                }
                public override decimal? numStopLoss
                {
                        get
                        {
                                return order.numStopLoss;
                        }
                }
                /// <summary>
                /// Lot is shown only for some orders. A non-option order must be outstanding, a
                /// limit order, a limit settle or a close. An option order must have nOptionType 2.
                /// For example, a non-option order that is none of those four yields null, and so
                /// does an option of any other type.
                /// </summary>
                public override decimal? numLot
                {
                        get
                        {
                                if (!order.IsOption)
                                {
                                        if (order.IsOutstandingOrder || order.IsLimitOrder || order.IsLimitSettle || order.IsClose)
                                        {
                                                return numSize;
                                        }
                                }
                                else if (order.nOptionType == 2)
                                {
                                        return numSize;
                                }

                                return null;
                        }
                }
                /// <summary>
                /// Price needs a known status. It is then shown in two cases: the order is not
                /// open-pending and is outstanding or an SL/TP order, or it is not close-pending
                /// and is a close. A null status always gives null.
                /// </summary>
                public virtual Nullable<decimal> numPrice
                {
                        get
                        {
                                if (
                                                (order.nOrderStatusType.HasValue &&
                                                !Lanvibex.Util.OrderHelper.IsOpenPending(order.nOrderStatusType.Value) &&
                                                (order.IsOutstandingOrder || order.isSLTPOrder)) ||
                                                (order.nOrderStatusType.HasValue &&
                                                !Lanvibex.Util.OrderHelper.IsClosePending(order.nOrderStatusType.Value) && order.IsClose))
                                {
                                        return order.numPrice;
                                }
                                return null;
                        }
                }
                public FXHistoryConsolidateItem(FXConsolidateOrderModel order, int nPos) :
                        base(order, nPos)
                {

                }


                /// <summary>
                /// Does nothing, so calling it on a history row leaves every value as loaded.
                /// </summary>
                public override void UpdateFloatingPL()
                {
                }

                public virtual Nullable<DateTime> dtOpenProcessed
                {
                        get
                        {
                                return order.dtOpenProcessed;
                        }
                }


        }

}
