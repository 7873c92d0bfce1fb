/*
 * Builds the reply grid for a limit-type order placed for one or more accounts, with one row per
 * account. The constructor stores the order's parameters. Each AddReplies or AddErrorReplies call
 * appends a reply, together with its account code and size, to two lists kept in step by index.
 * Values pairs them back by that index into five-column rows, taking the ticket number from the
 * constructor when it is set. Titles fixes the row width, and Appearances supplies one left
 * alignment per column in the same order.
 */
using Lanvibex.OblaNor;
using Lanvibex.OblaNor.TelerikGrid;
using velveVan;
using velveVan.Trade;
using belriNo;
using RS = Localization.Localizer;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    public class FXLimitOpenReplyTicketV2 : IReplyTableV2
    {
        /// <summary>
        /// Public fields set once by the constructor from the order's parameters.
        /// </summary>
        public OrderSide side;
        public string productDesc;
        public decimal? limitPrice;
        public decimal? stopPrice;
        public decimal? takeProfit;
        public decimal? stopLoss;
        public int limitOrderType;
        /// <summary>
        /// When set, this replaces every row's ticket number in Values.
        /// </summary>
        public int? nTicketNo;
        /// <summary>
        /// Parallel to clientCodeAndSizes: entry i of each list belongs to the same row. Both add
        /// methods append to both lists, so their counts stay equal; appending to only one would
        /// make Values pair the wrong account or index past the end.
        /// </summary>
        protected List<LimitOrderReply> replies = new List<LimitOrderReply>();
        protected List<KeyValuePair<string, decimal>> clientCodeAndSizes = new List<KeyValuePair<string, decimal>>();

        public FXLimitOpenReplyTicketV2(OrderSide side, string productDesc, decimal? limitPrice, decimal? stopPrice, decimal? takeProfit, decimal? stopLoss, int limitOrderType, int? nTicketNo)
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

        public void AddErrorReplies(KeyValuePair<string, decimal> clientCodeAndSize)
        {
            // Marks the account as failed with -1 for ticket, reply and result and "N/A" as
            // message; the account and size are still recorded, so the row shows them.
            LimitOrderReply item = new LimitOrderReply
            {
                Ticket = -1,
                Reply = -1,
                Result = -1,
                Message = "N/A"
            };
            replies.Add(item);
            clientCodeAndSizes.Add(clientCodeAndSize);
        }

        public string[] Titles
        {
            get
            {
                return new string[]
                {
                    RS.T("Ticket No."),
                    RS.T("Account"),
                    RS.T("Size"),
                    RS.T("Reply"),
                    RS.T("Status")
                };
            }
        }

        public List<object[]> Values
        {
            get
            {
                int columnCount = Titles.Length;
                List<object[]> rows = new List<object[]>(replies.Count);
                for (int i = 0; i < replies.Count; i++)
                {
                    KeyValuePair<string, decimal> clientCodeAndSize = clientCodeAndSizes[i];
                    LimitOrderReply limitOrderReply = replies[i];
                    object[] row = new object[columnCount];
                    int column = 0;
                    // The constructor's ticket number overrides each reply's own Ticket: with
                    // nTicketNo 5012 every row shows 5012; with null, an error row shows -1.
                    row[column++] = (nTicketNo ?? limitOrderReply.Ticket);
                    row[column++] = clientCodeAndSize.Key;
                    row[column++] = clientCodeAndSize.Value;
                    // The message goes in the fourth column, titled Reply, and the Success or
                    // Error text goes in the fifth, titled Status.
                    row[column++] = limitOrderReply.Message;
                    // A row counts as successful when either Result or Reply equals SUCCESS_CODE;
                    // Reply is checked only when Result does not match.
                    bool succeeded = limitOrderReply.Result.Value == WorkerConstant.SUCCESS_CODE || limitOrderReply.Reply.Value == WorkerConstant.SUCCESS_CODE;
                    row[column++] = (succeeded ? RS.T("Success") : RS.T("Error"));
                    rows.Add(row);
                }
                return rows;
            }
        }

        public GridColumnAppearance[] Appearances
        {
            get
            {
                // Five left-aligned entries, one for each title in order.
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
                    }
                };
            }
        }
    }
}
