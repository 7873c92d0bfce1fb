/*
 * Collects option order replies one at a time and renders them, in the order added, as nine-column
 * rows for a reply grid. AddReplies stores a reply as received, while AddErrorReplies builds one
 * that marks an account as failed. Values reads the list on every access. For each row it chooses
 * between the option status description, for a successful reply, and the reply's own message
 * otherwise. Titles sets the row width.
 */
using Lanvibex.OblaNor;
using Lanvibex.OblaNor.DapforGrid;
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
    public class FXGenOptionReplyTicket : IReplyTable
    {
        /// <summary>
        /// Starts empty and only grows through the two add methods; nothing removes entries, and
        /// rows keep insertion order.
        /// </summary>
        protected List<GenOptionOrderReply> replies = new List<GenOptionOrderReply>();

        public FXGenOptionReplyTicket()
        {
        }

        public void AddReplies(GenOptionOrderReply reply)
        {
            replies.Add(reply);
        }

        /// <summary>
        /// The row shows the passed account; the size is ignored. The row gets Reply -1, so it
        /// shows as Error, with "N/A" in the Status column.
        /// </summary>
        public void AddErrorReplies(KeyValuePair<string, decimal> clientCodeAndSize)
        {
            // Only Reply, Message and ClientCode are set; the other cells of this row come from
            // whatever a new reply holds by default.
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
                // The premium is shown with its sign flipped: an InvestmentAmount of 250 shows as
                // -250, and a missing amount stays null.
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
                    // Success needs Reply to have a value equal to SUCCESS_CODE; a null Reply
                    // counts as Error.
                    row[1] = (((replyCode.GetValueOrDefault() == successCode) && replyCode.HasValue) ? RS.T("Success") : RS.T("Error"));
                    FXGeneralOptionStatusType statusType = (orderReply.OptionStatusType != null) ? FXGeneralOptionStatusType.GetOptionStatusType(orderReply.OptionStatusType.Value) : null;
                    // A missing status type, or one the lookup does not resolve, gives an empty
                    // Status text on a successful row.
                    string statusText = ((statusType != null) ? RS.T(statusType.sDesc) : "");
                    // Rows that are not successful show the reply's Message in place of the status
                    // description.
                    row[2] = (((replyCode.GetValueOrDefault() == successCode) && replyCode.HasValue) ? statusText : orderReply.Message);
                    row[3] = orderReply.Order;
                    row[4] = orderReply.ProductName;
                    decimal? investmentAmount = orderReply.InvestmentAmount;
                    row[5] = investmentAmount.HasValue ? new decimal?(investmentAmount.GetValueOrDefault() * premiumSign) : null;
                    // A missing expiry shows as an empty string; otherwise the date is formatted
                    // with the client date format under the invariant culture.
                    row[6] = (orderReply.DtOptionExpiry.HasValue ? orderReply.DtOptionExpiry.Value.ToString(ServerProperties.Instance.ClientDateFormat, CultureInfo.InvariantCulture) : "");
                    // Payout rate and strike are rounded only when both the value and its decimal
                    // count are present; otherwise the cell is null, e.g. a strike without
                    // NDecimal stays empty.
                    row[7] = ((orderReply.PayoutRate.HasValue && orderReply.NReturnRateDecimal.HasValue) ? DecimalHelper.Round(orderReply.PayoutRate, orderReply.NReturnRateDecimal.Value) : (decimal?)null);
                    row[8] = ((orderReply.Strike.HasValue && orderReply.NDecimal.HasValue) ? DecimalHelper.Round(orderReply.Strike, orderReply.NDecimal.Value) : (decimal?)null);
                    rows.Add(row);
                }
                return rows;
            }
        }

        public Lanvibex.OblaNor.DapforGrid.GridColumnAppearance[] Appearances
        {
            get
            {
                // Has one slot per column with none filled in, so each element keeps its type's
                // default and no alignment is set here.
                GridColumnAppearance[] array = new GridColumnAppearance[Titles.Length];
                return array;
            }
        }
    }
}
