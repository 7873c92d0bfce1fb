/*
 * Holds the per-account outcomes of a limit settle request and presents them as a seven-column
 * grid table in two forms. FXLimitSettleReplyTicketV2 serves IReplyTableV2 with Telerik grid
 * appearances, and FXLimitSettleReplyTicket serves IReplyTable with the unqualified
 * GridColumnAppearance. In both, callers add one entry per account with AddReplies or
 * AddErrorReplies, which append to two protected lists in step, and Values walks those lists by
 * index to build one row each. The limit and stop prices are the same on every row and are
 * formatted to nProductDecimal places. Ticket, account, size, reply message and status vary per
 * row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Lanvibex.OblaNor.DapforGrid;
using velveVan;
using velveVan.Trade;
using RS = Localization.Localizer;
using jaldaNia;

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    /// <summary>
    /// Implements IReplyTableV2. Its rows match those of FXLimitSettleReplyTicket; only the
    /// appearance type differs.
    /// </summary>
    public class FXLimitSettleReplyTicketV2 : IReplyTableV2
    {
        public OrderSide side;
        public string sProductDesc;
        public decimal? numLimitPrice;
        public decimal? numStopPrice;
        public int nLimitOrderType;
        public DateTime? dtOpenDate;
        public int? nOpenOrder;
        /// <summary>
        /// When set, nSettleTicket is shown in the Ticket No. column of every row in place of each
        /// reply's own ticket.
        /// </summary>
        public int? nSettleTicket;
        /// <summary>
        /// Number of decimals for the two price columns. Values reads its Value whenever a limit or
        /// stop price is present, so it must be set in that case.
        /// </summary>
        public int? nProductDecimal;
        public decimal? nOutstandingSize;
        public decimal? numOpenPrice;
        /// <summary>
        /// Index-aligned with clientCodeAndSizes: entry i of each list describes the same account.
        /// </summary>
        protected List<LimitOrderReply> replies = new List<LimitOrderReply>();
        protected List<KeyValuePair<string, decimal>> clientCodeAndSizes = new List<KeyValuePair<string, decimal>>();


        /// <summary>
        /// Only stores its arguments. Of these fields, Values reads nSettleTicket, numLimitPrice,
        /// numStopPrice and nProductDecimal.
        /// </summary>
        public FXLimitSettleReplyTicketV2(OrderSide side, string sProductDesc, decimal? numLimitPrice, decimal? numStopPrice, int nLimitOrderType, DateTime? dtOpenDate, int? nOpenOrder, int? nSettleTicket, int? nProductDecimal, decimal? nOutstandingSize, decimal? numOpenPrice)
        {
            this.side = side;
            this.sProductDesc = sProductDesc;
            this.numLimitPrice = numLimitPrice;
            this.numStopPrice = numStopPrice;
            this.nLimitOrderType = nLimitOrderType;
            this.dtOpenDate = dtOpenDate;
            this.nOpenOrder = nOpenOrder;
            this.nOutstandingSize = nOutstandingSize;
            this.numOpenPrice = numOpenPrice;
            this.nSettleTicket = nSettleTicket;
            this.nProductDecimal = nProductDecimal;
        }

        public void AddReplies(KeyValuePair<string, decimal> clientCodeAndSize, LimitOrderReply reply)
        {
            replies.Add(reply);
            clientCodeAndSizes.Add(clientCodeAndSize);
        }

        /// <summary>
        /// Adds a row for an account that produced no reply. The placeholder has Ticket, Reply and
        /// Result set to -1 and the message "N/A", which keeps Result and Reply non-null for
        /// Values.
        /// </summary>
        public void AddErrorReplies(KeyValuePair<string, decimal> clientCodeAndSize)
        {
            LimitOrderReply reply = new LimitOrderReply();
            reply.Ticket = -1;
            reply.Reply = -1;
            reply.Result = -1;
            reply.Message = "N/A";
            replies.Add(reply);
            clientCodeAndSizes.Add(clientCodeAndSize);
        }


        #region IReplyTable Members

        public string[] Titles
        {
            get
            {
                return new string[] { RS.T("Ticket No."), RS.T("Account"), RS.T("Size"), RS.T("Limit Price"), RS.T("Stop Price"), RS.T("Reply"), RS.T("Status") };
            }
        }

        public List<object[]> Values
        {
            get
            {
                // Titles fixes the row width at seven, and the j++ writes below must fill the
                // cells in the same order as the titles.
                int numOfColumns = Titles.Length;
                List<object[]> values = new List<object[]>(replies.Count);

                for (int i = 0; i < replies.Count; i++)
                {
                    KeyValuePair<string, decimal> clientCodeAndSize = clientCodeAndSizes[i];
                    LimitOrderReply reply = replies[i];

                    // Create a new object that contains all the values we need to show
                    int j = 0;
                    object[] value = new object[numOfColumns];
                    value[j++] = nSettleTicket.HasValue ? nSettleTicket : reply.Ticket;
                    value[j++] = clientCodeAndSize.Key;
                    value[j++] = clientCodeAndSize.Value;
                    // Both price columns are the same for every row. A missing price shows "N/A";
                    // a present one is formatted by DecimalHelper to nProductDecimal places.
                    value[j++] = numLimitPrice.HasValue ? DecimalHelper.ToStringFormat(numLimitPrice.Value, nProductDecimal.Value) : RS.T("N/A");
                    value[j++] = numStopPrice.HasValue ? DecimalHelper.ToStringFormat(numStopPrice.Value, nProductDecimal.Value) : RS.T("N/A");
                    value[j++] = reply.Message;
                    // Success if either Result or Reply equals WorkerConstant.SUCCESS_CODE;
                    // otherwise Error.
                    bool success = reply.Result.Value == WorkerConstant.SUCCESS_CODE || reply.Reply.Value == WorkerConstant.SUCCESS_CODE;
                    value[j++] = success ? RS.T("Success") : RS.T("Error");

                    values.Add(value);
                }

                return values;
            }
        }

        /// <summary>
        /// Seven left-aligned Telerik appearances, one per title in order; the count must stay
        /// equal to the number of Titles.
        /// </summary>
        public Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance[] Appearances
        {
            get
            {
                return new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance[] 
                        { 
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new Lanvibex.OblaNor.TelerikGrid.GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                        };
            }
        }
        #endregion
    }

    /// <summary>
    /// Same fields, rows and rules as FXLimitSettleReplyTicketV2, but implements IReplyTable and
    /// returns the unqualified GridColumnAppearance type.
    /// </summary>
    public class FXLimitSettleReplyTicket : IReplyTable
    {
        public OrderSide side;
        public string sProductDesc;
        public decimal? numLimitPrice;
        public decimal? numStopPrice;
        public int nLimitOrderType;
        public DateTime? dtOpenDate;
        public int? nOpenOrder;
        public int? nSettleTicket;
        public int? nProductDecimal;
        public decimal? nOutstandingSize;
        public decimal? numOpenPrice;
        protected List<LimitOrderReply> replies = new List<LimitOrderReply>();
        protected List<KeyValuePair<string, decimal>> clientCodeAndSizes = new List<KeyValuePair<string, decimal>>();


        public FXLimitSettleReplyTicket(OrderSide side, string sProductDesc, decimal? numLimitPrice, decimal? numStopPrice, int nLimitOrderType, DateTime? dtOpenDate, int? nOpenOrder, int? nSettleTicket, int? nProductDecimal, decimal? nOutstandingSize, decimal? numOpenPrice)
        {
            this.side = side;
            this.sProductDesc = sProductDesc;
            this.numLimitPrice = numLimitPrice;
            this.numStopPrice = numStopPrice;
            this.nLimitOrderType = nLimitOrderType;
            this.dtOpenDate = dtOpenDate;
            this.nOpenOrder = nOpenOrder;
            this.nOutstandingSize = nOutstandingSize;
            this.numOpenPrice = numOpenPrice;
            this.nSettleTicket = nSettleTicket;
            this.nProductDecimal = nProductDecimal;
        }

        public void AddReplies(KeyValuePair<string, decimal> clientCodeAndSize, LimitOrderReply reply)
        {
            replies.Add(reply);
            clientCodeAndSizes.Add(clientCodeAndSize);
        }

        /// <summary>
        /// Placeholder reply with -1 codes and the message "N/A", as in the V2 class, so the
        /// account still gets a row.
        /// </summary>
        public void AddErrorReplies(KeyValuePair<string, decimal> clientCodeAndSize)
        {
            LimitOrderReply reply = new LimitOrderReply();
            reply.Ticket = -1;
            reply.Reply = -1;
            reply.Result = -1;
            reply.Message = "N/A";
            replies.Add(reply);
            clientCodeAndSizes.Add(clientCodeAndSize);
        }


        #region IReplyTable Members

        public string[] Titles
        {
            get
            {
                return new string[] { RS.T("Ticket No."), RS.T("Account"), RS.T("Size"), RS.T("Limit Price"), RS.T("Stop Price"), RS.T("Reply"), RS.T("Status") };
            }
        }

        public List<object[]> Values
        {
            get
            {
                int numOfColumns = Titles.Length;
                List<object[]> values = new List<object[]>(replies.Count);

                for (int i = 0; i < replies.Count; i++)
                {
                    KeyValuePair<string, decimal> clientCodeAndSize = clientCodeAndSizes[i];
                    LimitOrderReply reply = replies[i];

                    // Create a new object that contains all the values we need to show
                    int j = 0;
                    object[] value = new object[numOfColumns];
                    value[j++] = nSettleTicket.HasValue ? nSettleTicket : reply.Ticket;
                    value[j++] = clientCodeAndSize.Key;
                    value[j++] = clientCodeAndSize.Value;
                    // Limit and stop prices, each "N/A" when absent; a present price requires
                    // nProductDecimal to be set.
                    value[j++] = numLimitPrice.HasValue ? DecimalHelper.ToStringFormat(numLimitPrice.Value, nProductDecimal.Value) : RS.T("N/A");
                    value[j++] = numStopPrice.HasValue ? DecimalHelper.ToStringFormat(numStopPrice.Value, nProductDecimal.Value) : RS.T("N/A");
                    value[j++] = reply.Message;
                    bool success = reply.Result.Value == WorkerConstant.SUCCESS_CODE || reply.Reply.Value == WorkerConstant.SUCCESS_CODE;
                    value[j++] = success ? RS.T("Success") : RS.T("Error");

                    values.Add(value);
                }

                return values;
            }
        }

        /// <summary>
        /// Seven left-aligned appearances, matching the seven titles.
        /// </summary>
        public GridColumnAppearance[] Appearances
        {
            get
            {
                return new GridColumnAppearance[] 
                        { 
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                            new GridColumnAppearance() { CellTextAlignment = ContentAlignment.MiddleLeft },
                        };
            }
        }
        #endregion
    }
}
