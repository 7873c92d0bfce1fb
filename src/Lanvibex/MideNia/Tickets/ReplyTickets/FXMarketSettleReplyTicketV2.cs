/*
 * Builds the grid rows that show the results of a batch of FX market settle requests, one row per
 * reply. AddReplies fills three lists in parallel: order details, requested sizes and replies,
 * which line up by index alone. The open-order and consolidated-order overloads reduce their
 * inputs to a five-part tuple and hand it to the tuple overload. Values combines the three lists
 * into ten-column rows, and Titles sets both the row width and the Appearances length.
 */
namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    using Lanvibex.OblaNor.TelerikGrid;
    using velveVan.Trade;
    using belriNo;
    using belriNo.Abstractmodel;
    using RS = Localization.Localizer;
    using jaldaNia;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class FXMarketSettleReplyTicketV2 : IReplyTableV2
    {
        /// <summary>
        /// Item5 is the number of decimal places used for the settle price of the matching reply.
        /// </summary>
        private List<Tuple<string, DateTime?, int?, decimal?, int?>> orders;        //  Item1: Account Number, item2: Open date, item3: Order number, item4: Open price
        /// <summary>
        /// Each entry is a requested size, shown only when the reply is manual.
        /// </summary>
        private List<decimal> sizes;
        private List<MarketOrderReply> replies;

        public FXMarketSettleReplyTicketV2()
        {
            orders = new List<Tuple<string, DateTime?, int?, decimal?, int?>>();
            sizes = new List<decimal>();
            replies = new List<MarketOrderReply>();
        }

        /// <summary>
        /// The lists are not checked against each other, so every reply index must also exist in
        /// orders and sizes or Values fails.
        /// </summary>
        public void AddReplies(IEnumerable<Tuple<string, DateTime?, int?, decimal?, int?>> opens, IEnumerable<decimal> sizes, IEnumerable<MarketOrderReply> replies)
        {
            this.orders.AddRange(opens);
            this.sizes.AddRange(sizes);
            this.replies.AddRange(replies);
        }

        public void AddReplies(IEnumerable<FXOrderOpen> opens, IEnumerable<decimal> sizes, IEnumerable<MarketOrderReply> replies)
        {
            // Rounds the open price to nDecimal places and keeps nDecimal as Item5 for later
            // formatting.
            this.AddReplies(opens.Select(o => Tuple.Create(o.sClientCode, o.dtOpenTrade, o.nOpenOrder, o.numOpenPrice.Round(o.nDecimal.Value), o.nDecimal)), sizes, replies);
        }

        public void AddReplies(IEnumerable<FXOrderConsolidate> consolidates, IEnumerable<decimal> sizes, IEnumerable<MarketOrderReply> replies)
        {
            // Consolidated orders supply the processed trade date, order number and price in place
            // of the open fields.
            this.AddReplies(consolidates.Select(o => Tuple.Create(o.sClientCode, o.dtProcessedTrade, o.nOrder, o.numPrice.Round(o.nDecimal.Value), o.nDecimal)), sizes, replies);
        }


        #region IReplyTableV2 Members

        public string[] Titles
        {
            get
            {
                // The row width in Values follows the length of this array.
                return new string[] { RS.T("Account"), RS.T("Reply"), RS.T("Status"), RS.T("Ticket No."), RS.T("Order No."), RS.T("Price"), RS.T("Size"), RS.T("Open Date"), RS.T("Order No."), RS.T("Open Price") };
            }
        }

        public List<object[]> Values
        {
            get
            {
                int size = this.Titles.Length;

                List<object[]> result = new List<object[]>(this.replies.Count);

                for (int i = 0; i < this.replies.Count; i++)
                {
                    string clientCode = this.orders[i].Item1;
                    DateTime? opendate = this.orders[i].Item2;
                    int? order = this.orders[i].Item3;
                    decimal? openprice = this.orders[i].Item4;
                    int? decimals = this.orders[i].Item5;
                    string replyMessage = this.replies[i].Message;
                    // Either Result or Reply equal to 1 makes the row a success.
                    bool isSuccess = this.replies[i].Result.Value == 1 || this.replies[i].Reply.Value == 1;
                    bool isManual = this.replies[i].Manual.HasValue && this.replies[i].Manual.Value;

                    object[] row = new object[size];
                    row[0] = clientCode;
                    // A manual reply leaves the message column empty.
                    row[1] = isManual ? string.Empty : RS.T(replyMessage);
                    row[2] = isSuccess ? isManual ? RS.T("Pending") : RS.T("Success") : RS.T("Error");
                    // A manual success shows the ticket and N/A for the order, an automatic
                    // success does the reverse, and an error blanks both.
                    row[3] = isSuccess ? isManual ? this.replies[i].Ticket.ToString() : RS.T("N/A") : string.Empty;
                    row[4] = isSuccess ? isManual ? RS.T("N/A") : this.replies[i].Order.ToString() : string.Empty;
                    // A manual success has no settle price, and the others are formatted to Item5
                    // places, for example two places when Item5 is 2.
                    row[5] = isSuccess ? isManual ? string.Empty : this.replies[i].SettlePrice.Value.ToStringFormat(decimals.Value, DecimalHelper.FXDecimalRoundingMode.Round) : string.Empty;
                    // Sizes always use two places, taking the requested size for manual replies
                    // and the settled size otherwise.
                    row[6] = isSuccess ? isManual ? sizes[i].ToStringFormat(2, DecimalHelper.FXDecimalRoundingMode.Round) : this.replies[i].SettleSize.Value.ToStringFormat(2, DecimalHelper.FXDecimalRoundingMode.Round) : string.Empty;
                    // Formatting with the invariant culture keeps the date the same on any machine
                    // locale.
                    row[7] = opendate.Value.ToString(ServerProperties.Instance.ClientDateFormat, CultureInfo.InvariantCulture);
                    // The values are boxed rather than made into strings, so the grid receives
                    // numbers or null.
                    row[8] = order.HasValue ? (object)order : null;
                    row[9] = openprice.HasValue ? (object)openprice : null;

                    result.Add(row);
                }

                return result;
            }
        }

        public GridColumnAppearance[] Appearances
        {
            get
            {
                // An array of nulls, one entry per title.
                return new GridColumnAppearance[this.Titles.Length];
            }
        }

        #endregion
    }
}
