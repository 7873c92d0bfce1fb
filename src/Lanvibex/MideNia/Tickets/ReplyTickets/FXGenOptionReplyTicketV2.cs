/*
 * Gathers option order replies as they arrive and turns them into nine-column grid rows in
 * insertion order. Replies come in through AddReplies as received, or through AddErrorReplies,
 * which creates one marking an account as failed. Each read of Values walks the list again.
 * Successful replies show their option status description, and all others show their message.
 * Titles decides how wide each row is.
 */
using Lanvibex.OblaNor;
using Lanvibex.OblaNor.TelerikGrid;
using velveVan;
using velveVan.Trade;
using belriNo;
using RS = Localization.Localizer;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    public class FXGenOptionReplyTicketV2 : IReplyTableV2
    {
        /// <summary>
        /// Begins empty; entries are only ever appended by the two add methods, and none are
        /// removed.
        /// </summary>
        protected List<GenOptionOrderReply> replies = new List<GenOptionOrderReply>();

        public FXGenOptionReplyTicketV2()
        {
        }

        public void AddReplies(GenOptionOrderReply reply)
        {
            replies.Add(reply);
        }

        /// <summary>
        /// Error rows show the account of clientCodeAndSize, Error, and "N/A" as their status
        /// text; the size is not used.
        /// </summary>
        public void AddErrorReplies(KeyValuePair<string, decimal> clientCodeAndSize)
        {
            // Only Reply, Message and ClientCode are filled; the remaining cells show the new
            // reply's default values.
            GenOptionOrderReply reply = new GenOptionOrderReply();
            reply.Reply = -1;
            reply.Message = "N/A";
            reply.ClientCode = clientCodeAndSize.Key;
            replies.Add(reply);
        }

        public string[] Titles
        {
            get
            {
                return new string[]
                {
                    RS.T("Account No."),
                    RS.T("Reply"),
                    RS.T("Status"),
                    RS.T("Ticket No."),
                    RS.T("Product"),
                    RS.T("Open Premium"),
                    RS.T("Expiry Time"),
                    RS.T("Payout Rate"),
                    RS.T("Strike")
                };
            }
        }

        public List<object[]> Values
        {
            get
            {
                // Open Premium is displayed negated; e.g. an InvestmentAmount of 80 appears as
                // -80, and null stays null.
                int premiumSign = -1;
                int columnCount = Titles.Length;
                List<object[]> rows = new List<object[]>(replies.Count);
                for (int i = 0; i < replies.Count; i++)
                {
                    GenOptionOrderReply orderReply = replies[i];
                    object[] row = new object[columnCount];
                    row[0] = orderReply.ClientCode;
                    int? replyCode = orderReply.Reply;
                    int successCode = WorkerConstant.SUCCESS_CODE;
                    // A row is Success only when Reply has a value and it equals SUCCESS_CODE;
                    // null or any other code gives Error.
                    row[1] = (((replyCode.GetValueOrDefault() == successCode) && replyCode.HasValue) ? RS.T("Success") : RS.T("Error"));
                    FXGeneralOptionStatusType statusType = (orderReply.OptionStatusType != null) ? FXGeneralOptionStatusType.GetOptionStatusType(orderReply.OptionStatusType.Value) : null;
                    // The status description is empty when there is no status type or the lookup
                    // returns none.
                    string statusText = ((statusType != null) ? RS.T(statusType.sDesc) : "");
                    // Unsuccessful rows show Message in the Status column.
                    row[2] = (((replyCode.GetValueOrDefault() == successCode) && replyCode.HasValue) ? statusText : orderReply.Message);
                    row[3] = orderReply.Order;
                    row[4] = orderReply.ProductName;
                    decimal? investmentAmount = orderReply.InvestmentAmount;
                    row[5] = investmentAmount.HasValue ? new decimal?(investmentAmount.GetValueOrDefault() * premiumSign) : null;
                    // The expiry uses the client date format with the invariant culture, and a
                    // missing expiry gives an empty string.
                    row[6] = (orderReply.DtOptionExpiry.HasValue ? orderReply.DtOptionExpiry.Value.ToString(ServerProperties.Instance.ClientDateFormat, CultureInfo.InvariantCulture) : "");
                    // Rounding needs both the value and its decimal count; if either is missing
                    // the cell is null, as for a payout rate lacking NReturnRateDecimal.
                    row[7] = ((orderReply.PayoutRate.HasValue && orderReply.NReturnRateDecimal.HasValue) ? DecimalHelper.Round(orderReply.PayoutRate, orderReply.NReturnRateDecimal.Value) : (decimal?)null);
                    row[8] = ((orderReply.Strike.HasValue && orderReply.NDecimal.HasValue) ? DecimalHelper.Round(orderReply.Strike, orderReply.NDecimal.Value) : (decimal?)null);
                    rows.Add(row);
                }
                return rows;
            }
        }

        public GridColumnAppearance[] Appearances
        {
            get
            {
                // Is sized to the column count but left unfilled, so every element holds its
                // type's default and no alignment is given.
                GridColumnAppearance[] array = new GridColumnAppearance[Titles.Length];
                return array;
            }
        }
    }
}
