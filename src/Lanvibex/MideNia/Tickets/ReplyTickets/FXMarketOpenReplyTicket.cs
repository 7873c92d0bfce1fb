/*
 * Turns the replies to a market open request, one reply per account, into grid rows that show both
 * the positions the request settled and the new position it opened. FXMarketOpenReplyTicketV2
 * serves IReplyTableV2 with Telerik appearances, and FXMarketOpenReplyTicket serves IReplyTable
 * with the unqualified GridColumnAppearance type; both build their rows the same way. Callers pass
 * account codes, requested sizes and replies to AddReplies as three matching sequences. Values
 * looks up the currency pair for nMarketCode and emits one Settle row per well-formed entry in a
 * reply's SettleExecutions. It then adds an Open row, marked as success, pending or error, for
 * whatever requested size remains unsettled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

using Lanvibex.OblaNor.DapforGrid;
using velveVan.FEModule;
using velveVan.Trade;
using belriNo;
using RS = Localization.Localizer;
using jaldaNia;

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    /// <summary>
    /// IReplyTableV2 form; its Appearances builds Telerik grid appearances.
    /// </summary>
    public class FXMarketOpenReplyTicketV2 : IReplyTableV2
    {
        /// <summary>
        /// Market code used to look up the FXCurrencyPair, whose nDecimal sets price rounding and
        /// the Price column format.
        /// </summary>
        int nMarketCode;
        decimal? openPrice;
        /// <summary>
        /// clientCodes, sizes and replies are parallel lists. Values uses reply index i to read
        /// clientCodes[i] and sizes[i], so all three must stay the same length and in the same
        /// order.
        /// </summary>
        List<string> clientCodes;
        List<decimal> sizes;
        List<MarketOrderReply> replies;

        public FXMarketOpenReplyTicketV2(int nMarketCode, decimal? openPrice)
        {
            this.nMarketCode = nMarketCode;
            this.openPrice = openPrice;
            this.clientCodes = new List<string>();
            this.sizes = new List<decimal>();
            this.replies = new List<MarketOrderReply>();
        }

        /// <summary>
        /// Appends the three sequences as given, with no length check. Callers must pass one code
        /// and one size per reply, in matching order; otherwise Values pairs the wrong entries or
        /// fails on an index.
        /// </summary>
        public void AddReplies(IEnumerable<string> clientCodes, IEnumerable<decimal> sizes, IEnumerable<MarketOrderReply> replies)
        {
            this.clientCodes.AddRange(clientCodes);
            this.sizes.AddRange(sizes);
            this.replies.AddRange(replies);
        }


        #region IReplyTable Members

        public string[] Titles
        {
            get
            {
                return new string[] { RS.T("Account No."), RS.T("Open/Settle") , RS.T("Reply"), RS.T("Status"), RS.T("Ticket No."), RS.T("Order No."), RS.T("Price"), RS.T("Size"), RS.T("To Settle") };
            }
        }

        public List<object[]> Values
        {
            get
            {
                int numOfColumns = Titles.Length;
                List<object[]> values = new List<object[]>(replies.Count);
                // Looked up once per read and used to round both the order price and the market
                // prices to the pair's decimals.
                FXCurrencyPair FXPair = FEModule.FEControlManager.GetFXCurrencyPair(nMarketCode);

                for (int i = 0; i < replies.Count; i++)
                {
                    MarketOrderReply reply = replies[i];
                    // Sum of the sizes settled for this reply, which is subtracted from the
                    // requested size below.
                    decimal dTotalSettled = 0;

                    // A reply that lists settlements produces Settle rows, followed by an Open row
                    // for any remainder of the requested size.
                    if (!string.IsNullOrEmpty(reply.SettleExecutions))
                    {
                        // e.g. Trade#^Order#^Size^OpenDate^MarketPrice
                        // 3020937^3020297^1000000^08/10/17^1.15748|3020938^3020298^3000.0000^08/10/17^1.15748
                        string[] executedTickets = reply.SettleExecutions.Split(new char[] { '|' });
                        foreach (string settlement in executedTickets)
                        {
                            string[] aSettlement = settlement.Split(new char[] { '^' });
                            // Entries with fewer than five fields are skipped and get no row.
                            // Their size is not counted in dTotalSettled, so it stays part of the
                            // Open remainder.
                            if (aSettlement.Length >= 5)
                            {
                                object[] value = new object[numOfColumns];
                                value[0] = clientCodes[i];
                                value[1] = RS.T("Settle");
                                value[2] = RS.T("Success");
                                value[3] = RS.T("Done");
                                value[4] = RS.T("N/A"); // Ticket no.
                                value[5] = aSettlement[1]; // Order No.
                                // Every Settle row from one reply shows the same price: the
                                // reply's OrderPrice, rounded to the pair's decimals. The Size
                                // column keeps the entry's raw text, such as "3000.0000".
                                value[6] = DecimalHelper.Round(reply.OrderPrice, FXPair.nDecimal); // Order Price
                                value[7] = aSettlement[2]; // Size
                                // Sizes such as "3000.0000" are parsed in the invariant culture. A
                                // malformed size throws and aborts the whole table.
                                dTotalSettled += decimal.Parse(aSettlement[2], CultureInfo.InvariantCulture);

                                // If the parse fails, TryParseExact leaves dtOpen at
                                // default(DateTime), and the format below then turns it into an
                                // empty date.
                                DateTime dtOpen = default(DateTime);
                                if (DateTime.TryParseExact(aSettlement[3], "MM/dd/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtOpen))
                                {
                                    // The parsed date is treated as server time. Subtracting
                                    // serverGMT milliseconds gives UTC, and the value is then
                                    // marked as UTC and converted to this machine's local time.
                                    dtOpen = dtOpen - TimeSpan.FromMilliseconds((double)FEModule.User.serverGMT);
                                    dtOpen = DateTime.SpecifyKind(dtOpen, DateTimeKind.Utc);
                                    dtOpen = dtOpen.ToLocalTime();
                                }
                                else
                                {
                                    Logger.Log(EventLogLevel.Error, "Error in OrderReplyTicket (MarketOpen) - dtOutstandingTrade " + aSettlement[3]);
                                }

                                // To Settle holds the date, then '#' and the trade number, then
                                // the market price rounded to the pair's decimals. For the first
                                // sample entry, that is the converted date followed by "#3020937"
                                // and the rounded 1.15748. The market price is parsed in the
                                // invariant culture and throws if malformed.
                                string sToSettleText = string.Format("{0} #{1} {2}",
                                    dtOpen == default(DateTime) ? string.Empty : dtOpen.Format("MM/dd/yyyy"),
                                    aSettlement[0],
                                    DecimalHelper.Round(decimal.Parse(aSettlement[4], CultureInfo.InvariantCulture), FXPair.nDecimal));
                                value[8] = sToSettleText;

                                values.Add(value);
                            }
                        }
                    }

                    {
                        // The Open size is the requested size less the settled total. A zero or
                        // negative remainder adds no row at all.
                        decimal numOpenTrade = sizes[i] - dTotalSettled;
                        // With the sample settlements, dTotalSettled is 1000000 + 3000 = 1003000.
                        // A requested size of 1500000 leaves 497000 for the Open row. A requested
                        // size of 1003000 leaves 0, so no Open row is added, whatever Reply and
                        // Result hold.
                        if (numOpenTrade > 0)
                        {
                            string openMessage = reply.Message;

                            // The Open row is a success when Reply or Result equals 1. If Manual
                            // is true, the row shows Pending with an empty message and price. If
                            // Manual is missing or false, it shows the message, Success and the
                            // rounded price.
                            if ((reply.Reply == 1 || reply.Result == 1))
                            {
                                object[] value = new object[numOfColumns];
                                value[0] = clientCodes[i];
                                value[1] = RS.T("Open");
                                value[2] = !reply.Manual.HasValue || !reply.Manual.Value ? openMessage : string.Empty;
                                value[3] = !reply.Manual.HasValue || !reply.Manual.Value ? RS.T("Success") : RS.T("Pending");
                                // Ticket No. falls back to "N/A" when the reply has no ticket.
                                // Size shows the unsettled remainder, not the requested size.
                                value[4] = !reply.Ticket.HasValue ? RS.T("N/A") : reply.Ticket.ToString();
                                value[5] = reply.Order;
                                value[6] = !reply.Manual.HasValue || !reply.Manual.Value ? DecimalHelper.Round(reply.OrderPrice, FXPair.nDecimal).ToString() : string.Empty; 
                                value[7] = numOpenTrade;
                                value[8] = RS.T("N/A");

                                values.Add(value);

                            }
                            else
                            {
                                // Error
                                object[] value = new object[numOfColumns];
                                // Error rows keep only the account, "Open" and the reply message
                                // (blank for manual replies); every other cell is null.
                                value[0] = clientCodes[i];
                                value[1] = RS.T("Open");
                                value[2] = !reply.Manual.HasValue || !reply.Manual.Value ? openMessage : string.Empty;
                                value[3] = RS.T("Error");
                                value[4] = null;
                                value[5] = null;
                                value[6] = null;
                                value[7] = null;
                                value[8] = null;
                                values.Add(value);
                            }
                        }
                    }
                }

                return values;
            }
        }

        /// <summary>
        /// Nine entries for nine titles; a null leaves that column at the grid default. Only Price
        /// (index 6) and Size (index 7) are right-aligned, using a price format to the pair's
        /// decimals and the lot size format.
        /// </summary>
        public Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance[] Appearances
        {
            get
            {
                return new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance[] 
                        { 
                            null, 
                            null, 
                            null, 
                            null, 
                            null, 
                            null,
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleRight, Format = Lanvibex.OblaNor.TelerikGrid.CommonFormat.PriceFormat(FEModule.FEControlManager.GetFXCurrencyPair(nMarketCode).nDecimal) },
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleRight, Format = Lanvibex.OblaNor.TelerikGrid.CommonFormat.LotSizeFormat },
                            null,
                        };
            }
        }
        #endregion
    }

    /// <summary>
    /// Same fields, parsing and rows as FXMarketOpenReplyTicketV2, but implements IReplyTable and
    /// uses the unqualified GridColumnAppearance and CommonFormat.
    /// </summary>
    public class FXMarketOpenReplyTicket : IReplyTable
    {
        int nMarketCode;
        decimal? openPrice;
        List<string> clientCodes;
        List<decimal> sizes;
        List<MarketOrderReply> replies;

        public FXMarketOpenReplyTicket(int nMarketCode, decimal? openPrice)
        {
            this.nMarketCode = nMarketCode;
            this.openPrice = openPrice;
            this.clientCodes = new List<string>();
            this.sizes = new List<decimal>();
            this.replies = new List<MarketOrderReply>();
        }

        /// <summary>
        /// Same contract as the V2 form: one code and one size per reply, in matching order.
        /// </summary>
        public void AddReplies(IEnumerable<string> clientCodes, IEnumerable<decimal> sizes, IEnumerable<MarketOrderReply> replies)
        {
            this.clientCodes.AddRange(clientCodes);
            this.sizes.AddRange(sizes);
            this.replies.AddRange(replies);
        }


        #region IReplyTable Members

        public string[] Titles
        {
            get
            {
                return new string[] { RS.T("Account No."), RS.T("Open/Settle"), RS.T("Reply"), RS.T("Status"), RS.T("Ticket No."), RS.T("Order No."), RS.T("Price"), RS.T("Size"), RS.T("To Settle") };
            }
        }

        public List<object[]> Values
        {
            get
            {
                int numOfColumns = Titles.Length;
                List<object[]> values = new List<object[]>(replies.Count);
                // Fetched once per read; its nDecimal rounds both the order price and the market
                // prices.
                FXCurrencyPair FXPair = FEModule.FEControlManager.GetFXCurrencyPair(nMarketCode);

                for (int i = 0; i < replies.Count; i++)
                {
                    MarketOrderReply reply = replies[i];
                    decimal dTotalSettled = 0;

                    // Any settlement list gives Settle rows; an Open row follows for any remainder
                    // of the requested size.
                    if (!string.IsNullOrEmpty(reply.SettleExecutions))
                    {
                        // e.g. Trade#^Order#^Size^OpenDate^MarketPrice
                        // 3020937^3020297^1000000^08/10/17^1.15748|3020938^3020298^3000.0000^08/10/17^1.15748
                        string[] executedTickets = reply.SettleExecutions.Split(new char[] { '|' });
                        foreach (string settlement in executedTickets)
                        {
                            string[] aSettlement = settlement.Split(new char[] { '^' });
                            // Short entries add no row and no settled size, so their size stays
                            // part of the Open remainder.
                            if (aSettlement.Length >= 5)
                            {
                                object[] value = new object[numOfColumns];
                                value[0] = clientCodes[i];
                                value[1] = RS.T("Settle");
                                value[2] = RS.T("Success");
                                value[3] = RS.T("Done");
                                value[4] = RS.T("N/A"); // Ticket no.
                                value[5] = aSettlement[1]; // Order No.
                                value[6] = DecimalHelper.Round(reply.OrderPrice, FXPair.nDecimal); // Order Price
                                value[7] = aSettlement[2]; // Size
                                // Parsing uses the invariant culture; one malformed size throws and
                                // stops the whole table from being built.
                                dTotalSettled += decimal.Parse(aSettlement[2], CultureInfo.InvariantCulture);

                                // A failed parse leaves dtOpen at its default value, so the date
                                // part of To Settle is empty.
                                DateTime dtOpen = default(DateTime);
                                if (DateTime.TryParseExact(aSettlement[3], "MM/dd/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtOpen))
                                {
                                    // Treats the parsed date as server time: subtracting serverGMT
                                    // milliseconds yields UTC, which is then converted to local
                                    // time.
                                    dtOpen = dtOpen - TimeSpan.FromMilliseconds((double)FEModule.User.serverGMT);
                                    dtOpen = DateTime.SpecifyKind(dtOpen, DateTimeKind.Utc);
                                    dtOpen = dtOpen.ToLocalTime();
                                }
                                else
                                {
                                    Logger.Log(EventLogLevel.Error, "Error in OrderReplyTicket (MarketOpen) - dtOutstandingTrade " + aSettlement[3]);
                                }

                                // Text is the date, then '#' plus the trade number, then the
                                // rounded market price; a malformed market price throws.
                                string sToSettleText = string.Format("{0} #{1} {2}",
                                    dtOpen == default(DateTime) ? string.Empty : dtOpen.Format("MM/dd/yyyy"),
                                    aSettlement[0],
                                    DecimalHelper.Round(decimal.Parse(aSettlement[4], CultureInfo.InvariantCulture), FXPair.nDecimal));
                                value[8] = sToSettleText;

                                values.Add(value);
                            }
                        }
                    }

                    {
                        // The requested size less whatever was settled above.
                        decimal numOpenTrade = sizes[i] - dTotalSettled;
                        // For example, settlements of 1000000 and 3000 against a requested 1003000
                        // leave 0, so no Open row is added.
                        if (numOpenTrade > 0)
                        {
                            string openMessage = reply.Message;

                            // Success needs Reply or Result equal to 1. A true Manual turns the
                            // row into Pending, with a blank message and price.
                            if ((reply.Reply == 1 || reply.Result == 1))
                            {
                                object[] value = new object[numOfColumns];
                                value[0] = clientCodes[i];
                                value[1] = RS.T("Open");
                                value[2] = !reply.Manual.HasValue || !reply.Manual.Value ? openMessage : string.Empty; 
                                value[3] = !reply.Manual.HasValue || !reply.Manual.Value ? RS.T("Success") : RS.T("Pending");
                                value[4] = !reply.Ticket.HasValue ? RS.T("N/A") : reply.Ticket.ToString();
                                value[5] = reply.Order;
                                value[6] = !reply.Manual.HasValue || !reply.Manual.Value ? DecimalHelper.Round(reply.OrderPrice, FXPair.nDecimal).ToString() : string.Empty; 
                                value[7] = numOpenTrade;
                                value[8] = RS.T("N/A");

                                values.Add(value);

                            }
                            else
                            {
                                // Error
                                object[] value = new object[numOfColumns];
                                // Error row: only the account, "Open" and the message (blank when
                                // Manual is true) are filled in.
                                value[0] = clientCodes[i];
                                value[1] = RS.T("Open");
                                value[2] = !reply.Manual.HasValue || !reply.Manual.Value ? openMessage : string.Empty; 
                                value[3] = RS.T("Error");
                                value[4] = null;
                                value[5] = null;
                                value[6] = null;
                                value[7] = null;
                                value[8] = null;
                                values.Add(value);
                            }
                        }
                    }
                }

                return values;
            }
        }

        /// <summary>
        /// Price and Size columns are right-aligned, with the price and lot size formats; null
        /// entries keep the grid defaults.
        /// </summary>
        public GridColumnAppearance[] Appearances
        {
            get
            {
                return new GridColumnAppearance[] 
                        { 
                            null, 
                            null, 
                            null, 
                            null,
                            null, 
                            null,
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleRight, Format = CommonFormat.PriceFormat(FEModule.FEControlManager.GetFXCurrencyPair(nMarketCode).nDecimal) },
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleRight, Format = CommonFormat.LotSizeFormat },
                            null
                        };
            }
        }
        #endregion
    }
}
