/*
 * Collects the per-account outcomes of a limit open request and lays them out as a five-column
 * grid table through IReplyTable. Callers record each account with AddReplies, or with
 * AddErrorReplies when no server reply exists, and the grid then reads Titles, Values and
 * Appearances. The two protected lists are filled in step, so index i in each refers to the same
 * account, and Values pairs them by index to build one row per reply.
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
    /// The constructor stores the order details as public fields, but nTicketNo is the only one of
    /// them that Values reads.
    /// </summary>
    public class FXLimitOpenReplyTicket : IReplyTable
    {
        public OrderSide side;
        public string productDesc;
        public decimal? limitPrice;
        public decimal? stopPrice;
        public decimal? takeProfit;
        public decimal? stopLoss;
        public int limitOrderType;
        /// <summary>
        /// When set, nTicketNo replaces each reply's own ticket in the Ticket No. column, so every
        /// row shows the same number.
        /// </summary>
        public int? nTicketNo;

        /// <summary>
        /// Parallel to clientCodeAndSizes: both add methods append to the two lists together, and
        /// Values reads them with the same index.
        /// </summary>
        protected List<LimitOrderReply> replies = new List<LimitOrderReply>();
        protected List<KeyValuePair<string, decimal>> clientCodeAndSizes = new List<KeyValuePair<string, decimal>>();

        public FXLimitOpenReplyTicket(OrderSide side, string productDesc, decimal? limitPrice, decimal? stopPrice, decimal? takeProfit, decimal? stopLoss, int limitOrderType, int? nTicketNo)
        {
            this.side = side;
            this.productDesc = productDesc;
            this.limitPrice = limitPrice;
            this.stopPrice = stopPrice;
            this.takeProfit = takeProfit;
            this.stopLoss = stopLoss;
            this.limitOrderType = limitOrderType;
            this.nTicketNo = nTicketNo;
        }

        public void AddReplies(KeyValuePair<string, decimal> clientCodeAndSize, LimitOrderReply reply)
        {
            replies.Add(reply);
            clientCodeAndSizes.Add(clientCodeAndSize);
        }

        /// <summary>
        /// Records an account that got no reply. The placeholder reply has Ticket, Reply and Result
        /// set to -1 and the message "N/A", so the row still appears and Values can read Result and
        /// Reply.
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
                return new string[] { RS.T("Ticket No."), RS.T("Account"), RS.T("Size"), RS.T("Reply"), RS.T("Status") };
            }
        }

        public List<object[]> Values
        {
            get
            {
                // Row width comes from Titles, so a column added there needs a matching value here
                // and a matching entry in Appearances.
                int numOfColumns = Titles.Length;
                List<object[]> values = new List<object[]>(replies.Count);

                for (int i = 0; i < replies.Count; i++)
                {
                    KeyValuePair<string, decimal> clientCodeAndSize = clientCodeAndSizes[i];
                    LimitOrderReply reply = replies[i];

                    // Create a new object that contains all the values we need to show
                    int j = 0;
                    object[] value = new object[numOfColumns];
                    value[j++] = nTicketNo.HasValue ? nTicketNo : reply.Ticket;
                    value[j++] = clientCodeAndSize.Key;
                    value[j++] = clientCodeAndSize.Value;
                    value[j++] = reply.Message;
                    // A row counts as Success when either Result or Reply equals
                    // WorkerConstant.SUCCESS_CODE; otherwise Status shows Error.
                    bool success = reply.Result.Value == WorkerConstant.SUCCESS_CODE || reply.Reply.Value == WorkerConstant.SUCCESS_CODE;
                    value[j++] = success ? RS.T("Success") : RS.T("Error");

                    values.Add(value);
                }

                return values;
            }
        }

        /// <summary>
        /// Five left-aligned appearances, one per title, in column order.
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
                        };
            }
        }

        #endregion
    }
}
