/*
 * Turns the results of a batch of FX market settle requests into rows for a reply grid, one row
 * per reply. Three lists are filled in step by AddReplies: order details, requested sizes and
 * replies, matched only by their position in each list. The overloads that take open or
 * consolidated orders reduce each one to a five-part tuple and pass it to the tuple overload.
 * Values then walks the replies and builds ten-column rows that show status, ticket, order, price
 * and size, while Titles and Appearances describe the columns.
 */
namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    using Lanvibex.OblaNor.DapforGrid;
    using velveVan.Trade;
    using belriNo;
    using belriNo.Abstractmodel;
    using RS = Localization.Localizer;
    using jaldaNia;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class FXMarketSettleReplyTicket : IReplyTable
    {
        #region Class Members

        /// <summary>
        /// Item5 holds the decimal-place count that Values uses to format the settle price, and
        /// entries line up with replies by index, not by any key.
        /// </summary>
        private List<Tuple<string, DateTime?, int?, decimal?, int?>> orders;        //  Item1: Account Number, item2: Open date, item3: Order number, item4: Open price
        /// <summary>
        /// Each entry is the requested size, which a row shows only for a manual reply because that
        /// reply supplies no settled size.
        /// </summary>
        private List<decimal> sizes;
        private List<MarketOrderReply> replies;

        #endregion

        #region Constructors

        public FXMarketSettleReplyTicket()
        {
            orders = new List<Tuple<string, DateTime?, int?, decimal?, int?>>();
            sizes = new List<decimal>();
            replies = new List<MarketOrderReply>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The sequences are appended as given, with no length check, so callers must keep them in
        /// matching order, and Values needs at least as many orders and sizes as replies.
        /// </summary>
        public void AddReplies(IEnumerable<Tuple<string, DateTime?, int?, decimal?, int?>> opens, IEnumerable<decimal> sizes, IEnumerable<MarketOrderReply> replies)
        {
            this.orders.AddRange(opens);
            this.sizes.AddRange(sizes);
            this.replies.AddRange(replies);
        }

        public void AddReplies(IEnumerable<FXOrderOpen> opens, IEnumerable<decimal> sizes, IEnumerable<MarketOrderReply> replies)
        {
            // The open price is rounded to nDecimal places before it is stored, and nDecimal
            // itself goes into Item5.
            this.AddReplies(opens.Select(o => Tuple.Create(o.sClientCode, o.dtOpenTrade, o.nOpenOrder, o.numOpenPrice.Round(o.nDecimal.Value), o.nDecimal)), sizes, replies);
        }

        public void AddReplies(IEnumerable<FXOrderConsolidate> consolidates, IEnumerable<decimal> sizes, IEnumerable<MarketOrderReply> replies)
        {
            // Same mapping as for open orders, but it takes the processed trade date, order number
            // and price.
            this.AddReplies(consolidates.Select(o => Tuple.Create(o.sClientCode, o.dtProcessedTrade, o.nOrder, o.numPrice.Round(o.nDecimal.Value), o.nDecimal)), sizes, replies);
        }
        #endregion

        #region IReplyTable Members

        public string[] Titles
        {
            get
            {
                // Ten columns, and the row width in Values and the Appearances length are both
                // taken from this array.
                return new string[] { RS.T("Account"), RS.T("Reply"), RS.T("Status"), RS.T("Ticket No."), RS.T("Order No."), RS.T("Price"), RS.T("Size"), RS.T("Open Date"), RS.T("Order No."), RS.T("Open Price") };
            }
        }

        public List<object[]> Values
        {
            get
            {
                int size = this.Titles.Length;

                List<object[]> result = new List<object[]>(this.replies.Count);

                // The loop is driven by the reply count, so orders or sizes beyond it are ignored.
                for (int i = 0; i < this.replies.Count; i++)
                {
                    string clientCode = this.orders[i].Item1;
                    DateTime? opendate = this.orders[i].Item2;
                    int? order = this.orders[i].Item3;
                    decimal? openprice = this.orders[i].Item4;
                    int? decimals = this.orders[i].Item5;
                    string replyMessage = this.replies[i].Message;
                    // A reply counts as a success if either Result or Reply equals 1.
                    bool isSuccess = this.replies[i].Result.Value == 1 || this.replies[i].Reply.Value == 1;
                    bool isManual = this.replies[i].Manual.HasValue && this.replies[i].Manual.Value;

                    object[] row = new object[size];
                    row[0] = clientCode;
                    row[1] = isManual ? string.Empty : RS.T(replyMessage);
                    // There are three outcomes: a manual success shows Pending, an automatic
                    // success shows Success, and anything else shows Error.
                    row[2] = isSuccess ? isManual ? RS.T("Pending") : RS.T("Success") : RS.T("Error");
                    // A ticket number appears only for a manual success, while the order number
                    // below is shown only for an automatic success, and errors leave both blank.
                    row[3] = isSuccess ? isManual ? this.replies[i].Ticket.ToString() : RS.T("N/A") : string.Empty;
                    row[4] = isSuccess ? isManual ? RS.T("N/A") : this.replies[i].Order.ToString() : string.Empty;
                    // The settle price is formatted with that order's own decimal count, so an
                    // Item5 of 5 gives five places.
                    row[5] = isSuccess ? isManual ? string.Empty : this.replies[i].SettlePrice.Value.ToStringFormat(decimals.Value, DecimalHelper.FXDecimalRoundingMode.Round) : string.Empty;
                    row[6] = isSuccess ? isManual ? sizes[i].ToStringFormat(2, DecimalHelper.FXDecimalRoundingMode.Round) : this.replies[i].SettleSize.Value.ToStringFormat(2, DecimalHelper.FXDecimalRoundingMode.Round) : string.Empty;
                    // Uses the invariant culture, so the configured date pattern does not change
                    // with the machine's locale.
                    row[7] = opendate.Value.ToString(ServerProperties.Instance.ClientDateFormat, CultureInfo.InvariantCulture);
                    // The order number and open price stay as typed values and are null when
                    // absent.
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
                // Every element is null, one slot per column.
                return new GridColumnAppearance[this.Titles.Length];
            }
        }

        #endregion
    }
}
