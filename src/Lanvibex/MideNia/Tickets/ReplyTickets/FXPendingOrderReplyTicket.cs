/*
 * Turns a list of consolidated historical FX orders into the titles, rows and column alignments of
 * a pending-order reply table for a grid that consumes IReplyTable. The constructor drops option
 * orders once, and RepliesCount and Values then work only on that filtered list. Values builds one
 * row per kept order, laid out by position against Titles, and Appearances sets each column's text
 * alignment by the same position. Nothing is cached, so each property read rebuilds its array and
 * localizes its strings again.
 */
using Lanvibex.OblaNor.DapforGrid;
using velveVan.FEModule;
using belriNo;
using RS = Localization.Localizer;
using jaldaNia;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    public class FXPendingOrderReplyTicket : IReplyTable
    {
        /// <summary>
        /// Holds only non-option orders; the constructor sets it once, and rows in Values follow
        /// its order.
        /// </summary>
        protected List<FXOrderConsolidateHistorical> replies;
        public int RepliesCount {
            get{return replies.Count;}
        }

        /// <summary>
        /// Copies the non-option orders into a new list, so adding or removing items in listOrder
        /// afterwards does not change which orders are shown; a null listOrder throws when the
        /// foreach starts.
        /// </summary>
        public FXPendingOrderReplyTicket(List<FXOrderConsolidateHistorical> listOrder)
        {
            List<FXOrderConsolidateHistorical> filtered = new List<FXOrderConsolidateHistorical>();
            foreach (FXOrderConsolidateHistorical order in listOrder)
            {
                if (!order.IsOption)
                    filtered.Add(order);
            }
            replies = filtered;
        }

        public string[] Titles
        {
            get {
                return new string[]{
                    RS.T("Account No."), RS.T("Open/Settle"), RS.T("Curr."), RS.T("B/S"),
                    RS.T("Status"), RS.T("Ticket No."), RS.T("Size"), RS.T("To Settle")    
                };
            }
        }

        public List<Object[]> Values
        {
            get {
                // Each row is sized to the title count of eight, so any cell a branch does not
                // assign stays null.
                int len = Titles.Length;
                List<Object[]> objs = new List<Object[]>(replies.Count);
                for (int i = 0; i < replies.Count; i++)
                {
                    FXOrderConsolidateHistorical order = replies[i];
                    // A missing ticket number is shown as 0.
                    long nTicket = order.nTicket.HasValue ? order.nTicket.Value : 0;
                    int nStatus = order.nOrderStatusType.Value;
                    Object[] item = new Object[len];
                    // The currency pair supplies both the description in cell 2 and the decimal
                    // places used to round the open price in cell 7.
                    FXCurrencyPair ccyPair = FEModule.FEControlManager.GetFXCurrencyPair(order.nMarketCode.Value);
                    // Settle rows are checked first, so an order that is both closing and
                    // outstanding is shown as a settle row.
                    if (order.IsClose)
                    {
                        item[0] = order.sClientCode;
                        item[1] = RS.T("Settle");
                        item[2] = ccyPair.sDescription;
                        // Settle rows invert the side: nSide 1 shows Sell, while 0, any other
                        // value or no value shows Buy.
                        item[3] = order.nSide.GetValueOrDefault() == 1 && order.nSide.HasValue ? RS.T("Sell") : RS.T("Buy");
                        // Only the close-status reject code reads as a price-expiry failure; every
                        // other status is shown as Timeout.
                        item[4] = nStatus == FXOrderCloseStatusType.REJECT.nType ? RS.T("Price Expired - Failed") : RS.T("Timeout");
                        // Stored as a long here but as a string in open rows, so cell 5 does not
                        // hold one type across all rows.
                        item[5] = nTicket;
                        item[6] = order.nSize;
                        // Builds the settle target as open date, open order number and rounded
                        // open price; for example, nOpenOrder 57 with no processed open date gives
                        // text starting with " #57 ", where the leading space comes from the empty
                        // date.
                        item[7] = string.Format("{0} #{1} {2}", order.dtOpenProcessedTrade.HasValue ? DateTimeHelper.Format(order.dtOpenProcessedTrade.Value, "MM/dd/yyyy") : "", order.nOpenOrder, order.numOpenPrice.Value.Round(ccyPair.nDecimal));
                    }
                    else if (order.IsOutstandingOrder)
                    {
                        item[0] = order.sClientCode;
                        item[1] = RS.T("Open");
                        item[2] = ccyPair.sDescription;
                        // Open rows keep the side as given: nSide 1 shows Buy, and anything else
                        // or no value shows Sell.
                        item[3] = order.nSide.GetValueOrDefault() == 1 && order.nSide.HasValue ? RS.T("Buy") : RS.T("Sell");
                        // Uses the open-status rejected code, not the close-status one, to choose
                        // the failure text.
                        item[4] = nStatus == FXOrderOpenStatusType.REJECTED.nType ? RS.T("Price Expired - Failed") : RS.T("Timeout");
                        item[5] = nTicket.ToString();
                        item[6] = order.nSize;
                        item[7] = RS.T("N/A");
                    }
                    // A row is appended even when neither branch ran, leaving all its cells null,
                    // so the number of rows always equals RepliesCount.
                    objs.Add(item);
                }
                return objs;
            }
        }

        /// <summary>
        /// Alignments pair with columns by index; the Size and To Settle entries are right-aligned
        /// and the others left-aligned.
        /// </summary>
        public GridColumnAppearance[] Appearances
        {
            get
            {
                return new GridColumnAppearance[]{
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleRight
                    },
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleRight
                    },
                    new GridColumnAppearance(){
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    }
                };
            }
        }
    }
}
