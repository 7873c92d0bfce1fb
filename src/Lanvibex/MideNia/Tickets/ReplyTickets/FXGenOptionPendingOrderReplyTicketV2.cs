/*
 * Builds ten-column rows for a reply grid that lists FX option orders, taken from consolidated
 * historical orders, with a rejection or timeout status for each. Only orders that are options and
 * not PRI are kept when the object is constructed, and that filtered list feeds both RepliesCount
 * and Values. The three column properties line up by index. Titles gives the row width Values
 * allocates, and Appearances holds one alignment per column in the same order, so a column change
 * must touch all of them. Values formats fresh rows on every read, using the stored orders and the
 * current formatting settings.
 */
using Lanvibex.OblaNor;
using Lanvibex.OblaNor.TelerikGrid;
using velveVan;
using velveVan.FEModule;
using belriNo;
using RS = Localization.Localizer;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    public class FXGenOptionPendingOrderReplyTicketV2 : IReplyTableV2
    {
        /// <summary>
        /// Filled once by the constructor with a new list of the orders that pass its filter, so
        /// later edits to the caller's list are not reflected here.
        /// </summary>
        protected List<FXOrderConsolidateHistorical> replies;

        /// <summary>
        /// Reflects the filtered count; e.g. four input orders with three options, one of them PRI,
        /// give 2.
        /// </summary>
        public int RepliesCount
        {
            get
            {
                return replies.Count;
            }
        }

        public FXGenOptionPendingOrderReplyTicketV2(List<FXOrderConsolidateHistorical> listOrder)
        {
            List<FXOrderConsolidateHistorical> list = new List<FXOrderConsolidateHistorical>();
            // Iterating a null listOrder throws, so callers pass a list; an empty list yields no
            // rows.
            foreach (FXOrderConsolidateHistorical order in listOrder)
            {
                if (order.IsOption && !order.IsPRI)
                {
                    list.Add(order);
                }
            }
            this.replies = list;
        }

        public string[] Titles
        {
            get
            {
                return new string[]
                {
                    RS.T("Account No."),
                    RS.T("Ticket No."),
                    RS.T("Product"),
                    RS.T("Open Date"),
                    RS.T("Expiry Time"),
                    RS.T("Strike"),
                    RS.T("Open Premium"),
                    RS.T("Type"),
                    RS.T("Lot Size"),
                    RS.T("Status")
                };
            }
        }

        public List<object[]> Values
        {
            get
            {
                // Rows take their length from Titles, so the fixed indexes 0 to 9 below depend on
                // it having ten entries.
                int columnCount = this.Titles.Length;
                List<object[]> rows = new List<object[]>(this.replies.Count);
                for (int i = 0; i < this.replies.Count; i++)
                {
                    FXOrderConsolidateHistorical order = this.replies[i];
                    // A null ticket number is shown as 0.
                    long ticketNo = (order.nTicket == null) ? 0L : order.nTicket.Value;
                    int statusType = order.nOrderStatusType.Value;
                    object[] row = new object[columnCount];
                    // The pair is fetched for each order by market code and is used only for its
                    // decimal count when rounding the strike.
                    FXCurrencyPair currencyPair = FEModule.FEControlManager.GetFXCurrencyPair(order.nMarketCode.Value);
                    FXBranchCurrency branchCurrency = FEModule.FEControlManager.BranchCurrency;
                    row[0] = order.sClientCode;
                    row[1] = ticketNo;
                    row[2] = order.sProductName;
                    // The open date uses the client date format and the expiry uses the client
                    // date-time format, both from the FE server properties.
                    row[3] = DateTimeHelper.Format(order.dtCreate.Value, FEServerProperties.FEInstance.ClientDateFormat);
                    row[4] = DateTimeHelper.Format(order.dtOptionExpiry.Value, FEServerProperties.FEInstance.ClientDateTimeFormat);
                    row[5] = DecimalHelper.Round(order.numStrikePrice, currencyPair.nDecimal);
                    // The premium uses the branch currency's symbol and calculation decimals
                    // rather than the pair's.
                    row[6] = DecimalHelper.ToCurrencyFormat(branchCurrency.sSymbol, order.numOptPremiumOpen, branchCurrency.nCalcDecimal, true);
                    // The Type text is built from five pieces; e.g. IsClose true, nSide 1 and
                    // nStrategy 0 give "Settle Buy Call" in localized words.
                    string[] typeParts = new string[5];
                    typeParts[0] = (order.IsClose ? RS.T("Settle") : RS.T("Open"));
                    typeParts[1] = " ";
                    int? side = order.nSide;
                    // Sell appears only when the side has a value of exactly 0; null and every
                    // other value give Buy.
                    typeParts[2] = (((side.GetValueOrDefault() == 0) && (side != null)) ? RS.T("Sell") : RS.T("Buy"));
                    typeParts[3] = " ";
                    int? strategy = order.nStrategy;
                    // Call appears only when the strategy has a value of exactly 0; null and every
                    // other value give Put.
                    typeParts[4] = (((strategy.GetValueOrDefault() == 0) && (strategy != null)) ? RS.T("Call") : RS.T("Put"));
                    row[7] = string.Concat(typeParts);
                    row[8] = order.nSize;
                    // The REJECT close-status type maps to "Price Expired - Failed"; any other
                    // status type is shown as "Timeout".
                    row[9] = ((statusType == FXOrderCloseStatusType.REJECT.nType) ? RS.T("Price Expired - Failed") : RS.T("Timeout"));
                    rows.Add(row);
                }
                return rows;
            }
        }

        public GridColumnAppearance[] Appearances
        {
            get
            {
                // Right alignment is used for Strike, Open Premium and Lot Size (indexes 5, 6 and
                // 8) and left for the rest; entries must follow the Titles order.
                return new GridColumnAppearance[]
                {
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleRight
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleRight
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleRight
                    },
                    new GridColumnAppearance
                    {
                        CellTextAlignment = ContentAlignment.MiddleLeft
                    }
                };
            }
        }
    }
}
