/*
 * Wraps one consolidated order model and turns its fields into localized labels and optional
 * numbers for an order confirmation display. The constructor stores the model as given, while the
 * Order setter refuses null, so the getters assume a model is present. Getters read the model on
 * each access, so a replaced model shows at once. sToSettleInfo also looks up the related
 * outstanding order through the front-end control manager, and the execution type label requires
 * the model to be a signal order model.
 */
using System.Windows.Forms;
using belriNo;
using belriNo.Abstractmodel;
using AlgoTrade.LiveTrade;
namespace Lanvibex.OblaNor.Position
{
        internal class FXOpenOrderConfirmItem
        {
                /// <summary>
                /// Shared with subclasses; every getter dereferences it without a null check.
                /// </summary>
                protected FXConsolidateOrderModel order;
                /// <summary>
                /// Holds whatever form a caller assigns through TicketDialog; nothing here creates
                /// or shows it.
                /// </summary>
                protected Form ticketDialog;
                /// <summary>
                /// Stores the model without checking it, unlike the Order setter.
                /// </summary>
                public FXOpenOrderConfirmItem(FXConsolidateOrderModel orderModel)
                {
                        order = orderModel;
                }
                public FXConsolidateOrderModel Order
                {
                        get
                        {
                                return order;
                        }
                        set
                        {
                                // Rejecting null here means a set can never leave the getters with
                                // a null model.
                                if (value == null)
                                {
                                        throw new System.ArgumentNullException("Cannot be null");
                                }
                                order = value;
                        }
                }
                public virtual string sProductName
                {
                        get
                        {
                                return order.sProductName;
                        }
                }
                public virtual string sBuySell
                {
                        get
                        {
                                // No side gives the fixed text UnKnown, which is not passed
                                // through the localizer. Side 1 means Sell, and every other value,
                                // such as 0 or 2, is shown as Buy.
                                if (!order.nSide.HasValue)
                                {
                                        return "UnKnown";
                                }
                                else if (order.nSide == 1)
                                {
                                        return Localization.Localizer.T("Sell");
                                }
                                else
                                {
                                        return Localization.Localizer.T("Buy");
                                }
                        }
                }
                public virtual decimal? nSize
                {
                        get
                        {
                                return order.nSize;
                        }
                }
                public virtual decimal? numLimitPrice
                {
                        get
                        {
                                return order.numLimitPrice;
                        }
                }
                public virtual decimal? numStopPrice
                {
                        get
                        {
                                return order.numStopPrice;
                        }
                }

                /// <summary>
                /// Only positive levels are shown: null, zero and negative values all become null,
                /// since the lifted comparison with a null value is false. For example, 0 hides the
                /// field while 1.105 is returned as is.
                /// </summary>
                public virtual decimal? numTakeProfit
                {
                        get
                        {
                                return (order.numTakeProfit > 0 ? order.numTakeProfit : null);
                        }
                }
                /// <summary>
                /// Same rule as take profit: a stop loss of 0 counts as none and is shown empty.
                /// </summary>
                public virtual decimal? numStopLoss
                {
                        get
                        {
                                return order.numStopLoss > 0 ? order.numStopLoss : null;
                        }
                }
                public virtual string sExecuteType
                {
                        get
                        {
                                string result = null;
                                // The cast throws InvalidCastException when the model is not a
                                // signal order model; signal types not listed below leave the
                                // result null.
                                switch (((FXSignalConsolidateOrderModel)order).SignalTradeOrderType)
                                {
                                        case FXSignalConsolidateOrderModel.SignalTradeType.AddST:
                                                result = Localization.Localizer.T("Add Limit Settle");
                                                break;
                                        case FXSignalConsolidateOrderModel.SignalTradeType.AmendST:
                                                result = Localization.Localizer.T("Amend Limit Settle");
                                                break;
                                        case FXSignalConsolidateOrderModel.SignalTradeType.CancelST:
                                                result = Localization.Localizer.T("Cancel Limit Settle");
                                                break;
                                        case FXSignalConsolidateOrderModel.SignalTradeType.AddLimit:
                                                result = Localization.Localizer.T("Add Limit Open");
                                                break;
                                        case FXSignalConsolidateOrderModel.SignalTradeType.AmendLimit:
                                                result = Localization.Localizer.T("Amend Limit Open");
                                                break;
                                        case FXSignalConsolidateOrderModel.SignalTradeType.CancelLimit:
                                                result = Localization.Localizer.T("Cancel Limit Open");
                                                break;
                                        case FXSignalConsolidateOrderModel.SignalTradeType.MarketSettle:
                                                result = Localization.Localizer.T("Market Settle");
                                                break;
                                        case FXSignalConsolidateOrderModel.SignalTradeType.MarketOpen:
                                                result = Localization.Localizer.T("Market Open");
                                                break;
                                }
                                return result;
                        }
                }
                /// <summary>
                /// Maps the three limit duration order types to Daily, GTF or GTC; any other order
                /// type yields an empty string rather than null.
                /// </summary>
                public virtual string sDurationType
                {
                        get
                        {
                                string sTitle = "";
                                if (order.nOrderType == belriNo.FXOrderType.LIMIT_DAILY.nType)
                                {
                                        sTitle = Localization.Localizer.T("Daily");
                                }
                                else if (order.nOrderType == belriNo.FXOrderType.LIMIT_GTF.nType)
                                {
                                        sTitle = Localization.Localizer.T("GTF");

                                }
                                else if (order.nOrderType == belriNo.FXOrderType.LIMIT_GTC.nType)
                                {
                                        sTitle = Localization.Localizer.T("GTC");
                                }
                                return sTitle;
                        }
                }
                public virtual string sToSettleInfo
                {
                        get
                        {
                                // Without an ID there is nothing to look up, so the text is empty;
                                // an ID with no matching outstanding order also gives empty text.
                                if (!order.nID.HasValue) return "";
                                var toSettleOrder = velveVan.FEModule.FEModule.FEControlManager.GetOutstandingOrderByID(order.nID.Value);
                                if (toSettleOrder == null)
                                {
                                        return "";
                                }
                                // Builds the text as a date, then #order number, price and Xsize.
                                // The date is the matched order's processed time, formatted
                                // month/day/year with the invariant culture so it does not change
                                // with the user's locale. The number and price come from the
                                // matched outstanding order and the size from this order. The
                                // matched order must have a processed time, since .Value is read
                                // directly.
                                return string.Format(
                                        "{0} #{1} {2} X{3}",
                                        toSettleOrder.dtProcessed.Value.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                                        toSettleOrder.nOpenOrder,
                                        toSettleOrder.numOpenPrice,
                                        order.nSize
                                        );
                        }
                }
                /// <summary>
                /// Plain storage for the ticket form; null is accepted.
                /// </summary>
                public virtual Form TicketDialog
                {
                        get
                        {
                                return ticketDialog;
                        }
                        set
                        {
                                ticketDialog = value;
                        }
                }
        }
}
