using System;
using System.Collections.Generic;
using static AlgoTrade.Program;
using velveVan.FEModule.ChartModule;
using belriNo.Abstractmodel;
using belriNo;
using AlgoTrade.Helper;
using RS = Localization.Localizer;
using teldaRex;
using AlgoTrade.Interface;

using zalviVo;
using jaldaNia;

#region Enumeration Type

namespace StatusCode
{
    //Constant for the various error code
    public enum ResultCode
    {
        ChangeOrderFail = 11,
        OrderNotFound = 22
    };
}// End StatusCode Namespace



#endregion


namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// This class is the core class for running the EA together with Chart and Trade Function.
    /// 
	/// This AlgoTradeFunction class is used for creating the following variable and function that are common to
    /// the current Ticking data and Historical Data.
    /// - global variables
    /// - global functions
    /// </summary>
    public partial class AlgoTradeFunction : AlgoTrade.BaseFunction.AlgoTradeBaseFunction, velveVan.FEModule.ChartModule.IFEChartRequestCaller
    {
        /// <summary>
        /// Change order for changing the existing order to the new price level
        /// provided by the EA.
        /// </summary>
        /// <param name="ticket">Order ticket number</param>
        /// <param name="price">Changing price</param>
        /// <param name="inStopLoss">EA provided reference for stop loss.</param>
        /// <param name="inTakeProfit">EA provided reference for Take profit.</param>
        /// <param name="expiration">Expiration date of the changed order</param>
        /// <param name="arrowcolor">arrow color on the graph</param>
        /// <returns>
        /// true:
        /// If change is not required, the function will simply return true. This is not failed situation because
        /// no action is required at all.
        /// False:
        /// When change of Order fail
        /// </returns>
        ///

#if MQL4BUILD
#else
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public override MBool SubmitChangeOrder(MInt ticket, MDouble price, MDouble inStopLoss, MDouble inTakeProfit, MDateTime expiration, MColor? arrowcolor)
        {
            try
            {
                int lOrderNumber = Math.Abs(ticket);

                FXOrderConsolidate lPendOrder = AlgoTradeHelper.GetConsolidateOrder(lOrderNumber, ticket < 0);

                if (lPendOrder == null || (!lPendOrder.IsLimitOrder && !lPendOrder.IsLimitSettle && !lPendOrder.IsOutstandingOrder))
                {
                    _LastError = (int)iFXMsgCode.SYSTEM_ERROR;
#if MQL4BUILD
    return (false);
#else
                    return false;
#endif
                }

                if (!AlgoTradeHelper.IsProductActive(lPendOrder.sProductName))
                {
                    _LastError = (int)iFXMsgCode.CLOSE_ONLY;
                    SetLastTradeError((int)StatusCode.ResultCode.ChangeOrderFail, RS.T("Err_Market_Inactive_Fail"));
                    OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), RS.T("Err_Market_Inactive_Fail"));
#if MQL4BUILD
 return false;
#else
                    return false;
#endif
                }


                int expiryType = AlgoTradeHelper.GetLimitOrderExpiryType(expiration);

                //Order type convert
                int lOrderType = (int)GetOrderType(lPendOrder);


                //Get TP/SL
                double? lTP = (((double)inTakeProfit) == 0) ? null : (double?)(inTakeProfit.csDouble);
                double? lSL = (((double)inStopLoss) == 0) ? null : (double?)(inStopLoss.csDouble);

                if (this.TradeMode == 0)
                {
                    AddSignalOrder(new FXSignalConsolidateOrderModel(ticket, price, lSL, lTP, expiration, arrowcolor,
                        (lOrderType == (int)OrderTypes.BuyLimit || lOrderType == (int)OrderTypes.SellLimit) ? (double)price : lTP,
                        (lOrderType == (int)OrderTypes.BuyStop || lOrderType == (int)OrderTypes.SellStop) ? (double)price : lSL, lOrderType));
#if MQL4BUILD
 return true;
#else
                    return true;
#endif
                }


                decimal? lLimitPrice = (decimal?)lTP;
                decimal? lStopPrice = (decimal?)lSL;

                System.Threading.Tasks.Task<velveVan.Trade.FXResponse> task = null;

                if (lPendOrder.IsLimitOrder)
                {
                    task = velveVan.FEModule.FEModule.TradeManager.AmendLimitOpen(lPendOrder, lPendOrder.nSize, expiryType,
                             (lOrderType == (int)OrderTypes.BuyLimit || lOrderType == (int)OrderTypes.SellLimit) ? (decimal?)price : null,
                             (lOrderType == (int)OrderTypes.BuyStop || lOrderType == (int)OrderTypes.SellStop) ? (decimal?)price : null,
                             lStopPrice, lLimitPrice, null, null, null, true, lPendOrder.sReference, 29, null);
                }
                else if (lPendOrder.IsLimitSettle)
                {
                    task = velveVan.FEModule.FEModule.TradeManager.AmendLimitSettle(lPendOrder, lPendOrder.nSize.Value, expiryType, lLimitPrice, lStopPrice, true, lPendOrder.sReference, 29, null);
                }
                else
                {
                    var settleOrders = AlgoTradeHelper.GetLimitSettleByID(lPendOrder.nID.Value);
                    if (settleOrders.Count == 0)
                    {
                        task = velveVan.FEModule.FEModule.TradeManager.SetLimitSettle(lPendOrder, lPendOrder.nOutstandingSize.Value, expiryType, lLimitPrice, lStopPrice, null, null, null, true, lPendOrder.sReference, 29, null);
                    }
                    else if (settleOrders.Count == 1)
                    {
                        lPendOrder = settleOrders[0];
                        task = velveVan.FEModule.FEModule.TradeManager.AmendLimitSettle(lPendOrder, lPendOrder.nSize.Value, expiryType, lLimitPrice, lStopPrice, true, lPendOrder.sReference, 29, null);
                    }
                    else
                    {
                        _LastError = (int)teldaRex.iFXMsgCode.ORDER_NOTFOUND;
                        SetLastTradeError((int)StatusCode.ResultCode.OrderNotFound, RS.T("Order Not Found"));
                        OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), RS.T("Order Not Found"));

#if MQL4BUILD
     return false;
#else
                        return false;
#endif
                    }
                }

                using (task)
                {
                    task.ConfigureAwait(false);
                    velveVan.Trade.FXResponse response = task.Result;
                    MBool change = (response.Reply == velveVan.WorkerConstant.SUCCESS_CODE);
                    OnLogMessage(AlgoTradeHelper.GetCurrentMethod(), response.Message);
                    
                    SetLastTradeError(response.Reply, response.Message);

                    _LastError = (int)iFXMsgCode.QUERY_SUCCESS;

                    m_logger.Log(EventLogLevel.Information, string.Format("Change Limit Order {0}, {1}, {2}, {3}, {4}: {5}", ticket, price, inStopLoss, inTakeProfit,
                        expiration, response.Reply));
                    if (change)
                    {
                        //if the amend action successfully, draw arrow on the graph
                        if (Chart != null && arrowcolor != null && (arrowcolor != Const.CLR_NONE))
                        {
                            if (lPendOrder.IsLimitOrder)
                            {
                                if ((lOrderType == (int)OrderTypes.BuyLimit || lOrderType == (int)OrderTypes.SellLimit))
                                {
                                    if (lPendOrder.numLimitPrice.Value == (decimal)price)
                                        return true;
                                }
                                else if (lOrderType == (int)OrderTypes.BuyStop || lOrderType == (int)OrderTypes.SellStop)
                                {
                                    if (lPendOrder.numStopPrice.Value == (decimal)price)
                                        return true;
                                }

                                FXOrderConsolidate lFXOrder = GetSubmittedConsolidate(TradeModeConstants.DELAYED_OPEN, lPendOrder.nTicket.Value);
                                if (lFXOrder != null)
                                {
                                    String lToolTip = CreateLimitChangeOrderToolTip(lFXOrder.sProductName, lFXOrder, expiryType, lFXOrder.nTicket.Value);
                                    DrawArrowForLimitOpenChange((MString)"Limit Open Change", (MString)lFXOrder.sProductName, arrowcolor.Value, lPendOrder, lFXOrder, lToolTip);
                                }

                            }
                            else if (lPendOrder.IsLimitSettle)
                            {
                                if ((lLimitPrice == null || lPendOrder.numLimitPrice == lLimitPrice) &&
                                    (lStopPrice == null || lPendOrder.numStopPrice == lStopPrice))
                                    return true;

                                List<FXOrderConsolidate> lastSubmittedOrders = AlgoTradeHelper.GetLimitSettleByID(lPendOrder.nID.Value);
                                if (lastSubmittedOrders.Count == 1)
                                {
                                    FXOrderConsolidate lFXOrder = lastSubmittedOrders[0];

                                    String lToolTip = CreateLimitSettleOrderToolTip(lFXOrder.sProductName, lFXOrder, expiryType, lFXOrder.nTicket.Value);
                                    DrawArrowForLimitClosedOrdersChange((MString)"Limit Settle Change", (MString)lFXOrder.sProductName, lFXOrder.nTicket.Value, arrowcolor.Value, lPendOrder, lFXOrder, lToolTip, true);
                                }
                            }
                            else
                            {
                                if ((lLimitPrice == null || lPendOrder.numLimitPrice == lLimitPrice) && (lStopPrice == null || lPendOrder.numStopPrice == lStopPrice))
                                    return true;

                                List<FXOrderConsolidate> lastSubmittedOrders = AlgoTradeHelper.GetLimitSettleByID(lPendOrder.nID.Value);
                                if (lastSubmittedOrders.Count == 1)
                                {
                                    FXOrderConsolidate lFXOrder = lastSubmittedOrders[0];

                                    String lToolTip = CreateLimitSettleOrderToolTip(lFXOrder.sProductName, lFXOrder, expiryType, lFXOrder.nTicket.Value);
                                    DrawArrowForLimitClosedOrdersChange((MString)"Limit Settle Change", (MString)lFXOrder.sProductName, lFXOrder.nTicket.Value, arrowcolor.Value, null, lFXOrder, lToolTip, true);

                                }
                            }
                        }
                    }

#if MQL4BUILD
 return change;
#else
                    return (change);
#endif
                }
            }
            catch (Exception)
            {
                _LastError = (int)iFXMsgCode.SYSTEM_ERROR;
#if MQL4BUILD
 return false;
#else
                return (false);
#endif
            }
        }

    }
}
