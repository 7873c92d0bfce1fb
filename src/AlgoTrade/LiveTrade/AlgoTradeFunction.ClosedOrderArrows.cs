/*
 * Builds tooltip text for closed and limit-settle orders and draws arrow graphics on the chart at
 * their prices, and routes an extended order-submission call to the shorter overload. The tooltip
 * builders return strings that callers pass to the arrow-drawing methods. Each of these funnels
 * into DrawArrow, which names the graphic from a base name and a numeric key. Limit and stop
 * prices of one ticket are kept apart by adding fixed offsets to the ticket. Drawing happens only
 * on the thread whose id is stored in DataBarThreadId.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using belriNo;
using belriNo.Abstractmodel;
using RS = Localization.Localizer;
using jaldaNia;
using System.Threading;
using velveVan.FEModule;
using AlgoTrade.Helper;
using velveVan;
using teldaRex;
using AlgoTrade.BaseFunction;
using AlgoTrade.LiveTrade;
using velveVan.FEModule.ChartModule;
using System.Runtime.CompilerServices;
using static AlgoTrade.Program;

namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// AlgoTrade Function Definition
    /// </summary>
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction,IFEChartRequestCaller
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateClosedOrderToolTip(MString product, FXOrderConsolidateHistorical submittedConsolidate, long nOrderKey)
        {
            StringBuilder sbToolTip = new StringBuilder();
            // The first format argument falls back to the ticket when nOrder is null. Both prices
            // are rounded to the order's nDecimal digits before formatting.
            sbToolTip.AppendFormat(RS.T("ArrowMarketSettleToolTip", new string[] { }),
                    (submittedConsolidate.nOrder == null ? submittedConsolidate.nTicket : submittedConsolidate.nOrder),
                    FXConsolidateOrderHelper.GetsBuySell(submittedConsolidate.nSide.Value), submittedConsolidate.nSize, product,
                    DecimalHelper.Round(submittedConsolidate.numOpenPrice, submittedConsolidate.nDecimal.Value),
                    DecimalHelper.Round(submittedConsolidate.numPrice, submittedConsolidate.nDecimal.Value)
                );
            return sbToolTip.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawArrowForClosedOrders(MString name, MString product, MColor arrowColor, FXOrderConsolidateHistorical submittedConsolidate, string sToolTip, bool isLimit)
        {
            MDouble actPrice;
            long key;

            // The market price is read up front but used only in the non-limit branch.
            actPrice = (MDouble)submittedConsolidate.numPrice.Value;
            //Draw arrow with different prince for TP/SL/Limit
            if (isLimit)
            {
                // The limit and stop arrows each get their own key, so both can exist for one
                // ticket. For example, ticket 42 gives keys 100000042 and 500000042, which stay
                // apart from the plain key 42 used below.
                if (submittedConsolidate.numLimitPrice != null)
                {
                    DrawArrow(name, product, submittedConsolidate.nTicket.Value + 100000000, (MDouble)submittedConsolidate.numLimitPrice.Value, arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, false);
                }
                if (submittedConsolidate.numStopPrice != null)
                {
                    DrawArrow(name, product, submittedConsolidate.nTicket.Value + 500000000, (MDouble)submittedConsolidate.numStopPrice.Value, arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, false);
                }
            }
            else
            {
                // The ticket is preferred as the arrow key, and the order number is used only when
                // no ticket is set.
                if (submittedConsolidate.nTicket != null)
                    key = submittedConsolidate.nTicket.Value;
                else
                    key = submittedConsolidate.nOrder.Value;
                DrawArrow(name, product, key, actPrice, arrowColor, sToolTip.ToString(), submittedConsolidate.dtCreate.Value, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateLimitSettleOrderToolTip(MString product, FXOrderConsolidate submittedConsolidate, int nExpiryTypeKey, long nOrderKey)
        {
            StringBuilder sbToolTip = new StringBuilder();
            // The ticket is shown negated in the first line of the tooltip.
            sbToolTip.AppendFormat(RS.T("ArrowLimitSettleToolTip1", new string[] { }),
                    -submittedConsolidate.nTicket,
                    RS.T("Limit", new string[] { }), FXConsolidateOrderHelper.GetsBuySell(submittedConsolidate.nSide.Value), submittedConsolidate.nSize, product,
                    DecimalHelper.Round(submittedConsolidate.numOpenPrice, submittedConsolidate.nDecimal.Value)
                );
            string sOrderType = RS.T("Limit Settle", new string[] { });
            // When both prices are present, the second line reads "Limit Settle - Limit Price: x,
            // Stop Price: y" and ends in a newline. With only one price, the comma separator is
            // left out.
            sbToolTip.AppendFormat("\n{0} - ", sOrderType);
            if (submittedConsolidate.numLimitPrice != null)
            {
                sbToolTip.AppendFormat("{0}: {1}", RS.T("Limit Price", new string[] { }),
                    DecimalHelper.Round(submittedConsolidate.numLimitPrice, submittedConsolidate.nDecimal.Value));
            }
            if (submittedConsolidate.numStopPrice != null)
            {
                if (submittedConsolidate.numLimitPrice != null)
                    sbToolTip.Append(", ");
                sbToolTip.AppendFormat("{0}: {1}\n", RS.T("Stop Price", new string[] { }),
                    DecimalHelper.Round(submittedConsolidate.numStopPrice, submittedConsolidate.nDecimal.Value));
            }
            else
            {
                // Without a stop price, this newline closes the line that the limit-price branch
                // left open, so the expiry line always starts on its own row.
                sbToolTip.Append("\n");
            }
            string sExpiryDesc = AlgoTradeHelper.GetExpiryTypeDesc(nExpiryTypeKey);
            // The expiry line is added only when the helper returns a description for the key.
            if (sExpiryDesc != null)
                sbToolTip.AppendFormat("{0}: {1}\n", RS.T("Type", new string[] { }), sExpiryDesc);
            return sbToolTip.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawArrowForLimitClosedOrdersChange(MString name, MString product, long ticket, MColor arrowColor, FXOrderConsolidate originalConsolidate, FXOrderConsolidate submittedConsolidate, string sToolTip, bool isLimit)
        {
            // An arrow is redrawn only for a price that is new or differs from the original order,
            // and every present price is drawn when no original is given. The key offsets match
            // those in DrawArrowForClosedOrders, so a changed price reuses the same graphic name.
            if (submittedConsolidate.numLimitPrice != null)
            {
                if (originalConsolidate == null || originalConsolidate.numLimitPrice != submittedConsolidate.numLimitPrice)
                {
                    DrawArrow(name, product, ticket + 100000000, (MDouble)submittedConsolidate.numLimitPrice.Value, arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, false);
                }
            }
            if (submittedConsolidate.numStopPrice != null)
            {
                if (originalConsolidate == null || originalConsolidate.numStopPrice != submittedConsolidate.numStopPrice)
                {
                    DrawArrow(name, product, ticket + 500000000, (MDouble)submittedConsolidate.numStopPrice.Value, arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, false);
                }
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawArrow(MString name, MString product, long arrowKey, MDouble price1, MColor arrowColor, string sToolTip, DateTime dtCreateDate, MBool bOpenOrder)
        {

            
            // Calls made from any other thread return without drawing anything and without
            // reporting an error.
            if (DataBarThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                // The graphic name is the base name, a hyphen and the key, so a repeated key
                // produces the same name.
                CreateChartGraphic(name + "-" + arrowKey.ToString(), 
                                                24, 0, new MDateTime(dtCreateDate),price1, 
                    null, null, null, null, null, null, null, null, null, null, 
                    null, null, null, null, null, null, null, null, null, null, 
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null,
                     arrowColor, sToolTip, bOpenOrder);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MInt SubmitOpenOrder(MString product, MInt cmd, MDouble volume, MDouble price, MInt slippage,
        MDouble stoploss, MDouble takeprofit, MString? comment = null, MInt? magic = null, MDateTime? expiration = null,
        MColor? arrowcolor = null,MDouble limitprice = default(MDouble),MDouble stopprice = default(MDouble))
        {
            // A negative command sets _LastError to 4051 and returns -1 before any dispatch
            // happens.
            if (cmd < 0)
            {
                _LastError = 4051;
                return -1;
            }
            // The command values are compared through MDouble casts. Commands 0 to 5 pass stoploss
            // and takeprofit through unchanged, and the extra limit and stop prices are ignored.
            if (cmd == (MDouble)0 || cmd == (MDouble)1 || cmd == (MDouble)2 || cmd == (MDouble)3 || cmd == (MDouble)4 || cmd == (MDouble)5)
            {
                //Call normal function as limit price and stop price is same
                return SubmitOpenOrder(product, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration,arrowcolor);
            }
            else if (cmd == (MDouble)6 || cmd == (MDouble)7)
            {
                //Call function with limit and stop price seperately
                return SubmitOpenOrder(product, cmd, volume, price, slippage, stopprice, limitprice, comment, magic, expiration,arrowcolor);
            }
            else
            {
                //Invalid order type
                _LastError = 3;
                // Any command above 7 ends here with _LastError set to 3.
                return -1;
            }
        }
    }
}
