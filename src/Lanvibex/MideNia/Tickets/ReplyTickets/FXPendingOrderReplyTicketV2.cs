/*
 * Shapes consolidated historical FX orders into the titles, rows and column alignments of a
 * pending-order reply table for a grid that consumes IReplyTableV2. Option orders are removed
 * once, when the object is built, and every later property reads that filtered list. Values maps
 * each kept order to one eight-cell row, choosing settle or open formatting per order, and
 * Appearances aligns those cells by position. Each property read builds a fresh array and
 * localizes its text again.
 */
using Lanvibex.OblaNor.TelerikGrid;
using velveVan.FEModule;
using belriNo;
using RS = Localization.Localizer;
using jaldaNia;
using System.Drawing;
using System.Collections.Generic;
using System;

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    public class FXPendingOrderReplyTicketV2 : IReplyTableV2
    {
        /// <summary>
        /// Filtered list of non-option orders, fixed after construction; Values emits rows in this
        /// order.
        /// </summary>
        protected List<FXOrderConsolidateHistorical> replies;
        public int RepliesCount
        {
            get { return replies.Count; }
        }

        /// <summary>
        /// Keeps only orders whose IsOption is false in a new list, so later additions to or
        /// removals from listOrder do not affect the table; a null listOrder throws as soon as the
        /// loop starts.
        /// </summary>
        public FXPendingOrderReplyTicketV2(List<FXOrderConsolidateHistorical> listOrder)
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
            get
            {
                return new string[]{
                    RS.T("Account No."), RS.T("Open/Settle"), RS.T("Curr."), RS.T("B/S"),
                    RS.T("Status"), RS.T("Ticket No."), RS.T("Size"), RS.T("To Settle")
                };
            }
        }

        public List<Object[]> Values
        {
            get
            {
                // Rows take their width from Titles, so cells left unassigned by both branches are
                // null.
                int len = Titles.Length;
                List<Object[]> objs = new List<Object[]>(replies.Count);
                for (int i = 0; i < replies.Count; i++)
                {
                    FXOrderConsolidateHistorical order = replies[i];
                    // Orders without a ticket number show 0.
                    long nTicket = order.nTicket.HasValue ? order.nTicket.Value : 0;
                    int nStatus = order.nOrderStatusType.Value;
                    Object[] item = new Object[len];
                    // The pair's description fills cell 2, and its decimal count rounds the open
                    // price in cell 7.
                    FXCurrencyPair ccyPair = FEModule.FEControlManager.GetFXCurrencyPair(order.nMarketCode.Value);
                    // Closing orders win over outstanding ones because this test runs first.
                    if (order.IsClose)
                    {
                        item[0] = order.sClientCode;
                        item[1] = RS.T("Settle");
                        item[2] = ccyPair.sDescription;
                        // Side is reversed for settle rows: nSide 1 becomes Sell, and every other
                        // value, including none, becomes Buy.
                        item[3] = order.nSide.GetValueOrDefault() == 1 && order.nSide.HasValue ? RS.T("Sell") : RS.T("Buy");
                        // Only a status matching the close-status reject code shows the
                        // price-expiry failure text; all other statuses show Timeout.
                        item[4] = nStatus == FXOrderCloseStatusType.REJECT.nType ? RS.T("Price Expired - Failed") : RS.T("Timeout");
                        // The ticket stays a long here, while open rows store its string form, so
                        // cell 5 mixes types across rows.
                        item[5] = nTicket;
                        item[6] = order.nSize;
                        // Joins open date, open order number and open price rounded to the pair's
                        // decimals; with no processed open date and nOpenOrder 57 the text begins
                        // " #57 ", the empty date leaving a leading space.
                        item[7] = string.Format("{0} #{1} {2}", order.dtOpenProcessedTrade.HasValue ? DateTimeHelper.Format(order.dtOpenProcessedTrade.Value, "MM/dd/yyyy") : "", order.nOpenOrder, order.numOpenPrice.Value.Round(ccyPair.nDecimal));
                    }
                    else if (order.IsOutstandingOrder)
                    {
                        item[0] = order.sClientCode;
                        item[1] = RS.T("Open");
                        item[2] = ccyPair.sDescription;
                        // Open rows show the side directly: nSide 1 gives Buy, and any other value
                        // or none gives Sell.
                        item[3] = order.nSide.GetValueOrDefault() == 1 && order.nSide.HasValue ? RS.T("Buy") : RS.T("Sell");
                        // Compares against the open-status rejected code rather than the
                        // close-status one.
                        item[4] = nStatus == FXOrderOpenStatusType.REJECTED.nType ? RS.T("Price Expired - Failed") : RS.T("Timeout");
                        item[5] = nTicket.ToString();
                        item[6] = order.nSize;
                        item[7] = RS.T("N/A");
                    }
                    // The row is added even if neither branch filled it, so the row count always
                    // matches RepliesCount.
                    objs.Add(item);
                }
                return objs;
            }
        }

        /// <summary>
        /// Entries line up with columns by index, with Size and To Settle right-aligned and the
        /// other entries left-aligned.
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
