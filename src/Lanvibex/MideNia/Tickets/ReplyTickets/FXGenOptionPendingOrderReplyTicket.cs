/*
 * Turns a list of consolidated historical FX orders into rows for a ten-column reply grid. The
 * grid lists option orders and shows each one's status as either a rejection or a timeout. The
 * constructor keeps only orders that are options and not PRI, and RepliesCount and Values both
 * work from that filtered list. Titles, Values and Appearances are parallel by column index.
 * Titles sets the row width that Values uses, and Appearances gives one alignment per column in
 * the same order, so adding or moving a column means changing all three together.
 */
using Lanvibex.OblaNor;
using Lanvibex.OblaNor.DapforGrid;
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
    public class FXGenOptionPendingOrderReplyTicket : IReplyTable
    {
        /// <summary>
        /// Holds only the orders that passed the constructor's filter. It is a list built in the
        /// constructor rather than the caller's list, so adding to or removing from the caller's
        /// list later does not change these rows.
        /// </summary>
        protected List<FXOrderConsolidateHistorical> replies;

        /// <summary>
        /// Counts filtered orders, so it can be lower than the caller's count; e.g. five orders, of
        /// which two are options and one of those is PRI, give 1.
        /// </summary>
        public int RepliesCount
        {
            get
            {
                return replies.Count;
            }
        }

        public FXGenOptionPendingOrderReplyTicket(List<FXOrderConsolidateHistorical> listOrder)
        {
            List<FXOrderConsolidateHistorical> list = new List<FXOrderConsolidateHistorical>();
            // A null listOrder makes the foreach throw, so a list must be passed; an empty one
            // simply yields no rows.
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
                // Each row is sized from Titles, so every index written below must stay within its
                // ten entries.
                int columnCount = this.Titles.Length;
                List<object[]> rows = new List<object[]>(this.replies.Count);
                for (int i = 0; i < this.replies.Count; i++)
                {
                    FXOrderConsolidateHistorical order = this.replies[i];
                    // A missing ticket number shows as 0 rather than as a blank cell.
                    long ticketNo = (order.nTicket == null) ? 0L : order.nTicket.Value;
                    int statusType = order.nOrderStatusType.Value;
                    object[] row = new object[columnCount];
                    // The currency pair is looked up for each order by market code and only
                    // supplies the decimal places used to round the strike.
                    FXCurrencyPair currencyPair = FEModule.FEControlManager.GetFXCurrencyPair(order.nMarketCode.Value);
                    FXBranchCurrency branchCurrency = FEModule.FEControlManager.BranchCurrency;
                    row[0] = order.sClientCode;
                    row[1] = ticketNo;
                    row[2] = order.sProductName;
                    // The open date uses the client date format, while the expiry below uses the
                    // client date-time format.
                    row[3] = DateTimeHelper.Format(order.dtCreate.Value, FEServerProperties.FEInstance.ClientDateFormat);
                    row[4] = DateTimeHelper.Format(order.dtOptionExpiry.Value, FEServerProperties.FEInstance.ClientDateTimeFormat);
                    row[5] = DecimalHelper.Round(order.numStrikePrice, currencyPair.nDecimal);
                    // The premium is formatted with the branch currency's symbol and calculation
                    // decimals, not with the order's currency pair.
                    row[6] = DecimalHelper.ToCurrencyFormat(branchCurrency.sSymbol, order.numOptPremiumOpen, branchCurrency.nCalcDecimal, true);
                    // The Type column joins five parts; e.g. IsClose false, nSide 0 and nStrategy
                    // 1 give "Open Sell Put" in the localized words.
                    string[] typeParts = new string[5];
                    typeParts[0] = (order.IsClose ? RS.T("Settle") : RS.T("Open"));
                    typeParts[1] = " ";
                    int? side = order.nSide;
                    // Only a side of exactly 0 reads as Sell; a null side or any other value reads
                    // as Buy.
                    typeParts[2] = (((side.GetValueOrDefault() == 0) && (side != null)) ? RS.T("Sell") : RS.T("Buy"));
                    typeParts[3] = " ";
                    int? strategy = order.nStrategy;
                    // Only a strategy of exactly 0 reads as Call; null or any other value reads as
                    // Put.
                    typeParts[4] = (((strategy.GetValueOrDefault() == 0) && (strategy != null)) ? RS.T("Call") : RS.T("Put"));
                    row[7] = string.Concat(typeParts);
                    row[8] = order.nSize;
                    // Only the REJECT close-status type gives "Price Expired - Failed"; every
                    // other status type shows as "Timeout".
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
                // Strike, Open Premium and Lot Size (indexes 5, 6 and 8) align right and the other
                // seven align left; the order must match Titles.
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
