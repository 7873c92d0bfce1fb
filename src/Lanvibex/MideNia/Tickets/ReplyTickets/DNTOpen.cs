/*
 * Collects order replies for one kind of option trade and turns them into rows for a reply grid.
 * Callers first add replies, either as received or as placeholder error entries keyed by client
 * code, and then read Titles, Values and Appearances. Values walks the stored replies in insertion
 * order and builds one 13-cell row per reply. Each cell's position must line up with the Titles
 * array, which also sets the row width and the Appearances length. The replies list is the only
 * state, and each property read rebuilds its result from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using velveVan;
using RS = Localization.Localizer;
using jaldaNia;
using System.Globalization;
using Lanvibex.OblaNor.DapforGrid;


namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    public class DNTOpen : IReplyTable
    {
        /// <summary>
        /// Replies are kept in the order they were added, Values emits rows in that same order, and
        /// nothing here removes entries.
        /// </summary>
        protected List<velveVan.Trade.DNTOptionOrderReply> replies = new List<velveVan.Trade.DNTOptionOrderReply>();

        public DNTOpen() { }

        public void AddReplies(velveVan.Trade.DNTOptionOrderReply reply)
        {
            this.replies.Add(reply);
        }

        /// <summary>
        /// Only the pair's key is copied onto the placeholder, with Reply -1 and Message "N/A", so
        /// the account still gets a row. Its Status cell shows "N/A" whenever -1 is not the success
        /// code.
        /// </summary>
        public void AddErrorReplies(KeyValuePair<string, decimal> clientCodeAndSize)
        {
            velveVan.Trade.DNTOptionOrderReply errorReply = new velveVan.Trade.DNTOptionOrderReply();
            errorReply.Reply = -1;
            errorReply.Message = "N/A";
            errorReply.ClientCode = clientCodeAndSize.Key;
            this.replies.Add(errorReply);
        }

        public string[] Titles
        {
            get
            {
                // Each read builds a new array and localizes every header again. The order here
                // fixes the index that Values writes each cell to.
                return new string[] {
                    RS.T( "Account No." ),
                    RS.T( "Reply" ),
                    RS.T( "Status" ),
                    RS.T( "Ticket No." ),
                    RS.T( "Product" ),
                    RS.T( "Investment Amount" ),
                    RS.T( "Duration" ),
                    RS.T( "Position" ),
                    RS.T( "Session" ),
                    RS.T( "Expiry Day" ),
                    RS.T( "Target Return" ),
                    RS.T( "Upper NTL" ),
                    RS.T( "Lower NTL" )
                };
            }
        }

        public List<object[]> Values
        {
            get
            {
                // Row width comes from the header count, 13 here. A header with no matching
                // assignment below leaves a null cell, and writing past index 12 would throw.
                int length = Titles.Length;
                List<object[]> returnValue = new List<object[]>( replies.Count );

                for( int i = 0 ; i < replies.Count ; i++ )
                {
                    velveVan.Trade.DNTOptionOrderReply reply = replies[i];
                    object[] values = new object[length];

                    values[0] = reply.ClientCode;
                    values[1] = ( reply.Reply == velveVan.WorkerConstant.SUCCESS_CODE ? RS.T( "Success" ) : RS.T( "Error" ) );
                    // The status lookup runs only when OptionStatusType has a value. A missing
                    // type or a lookup that returns null leaves the Status text empty.
                    belriNo.FXGeneralOptionStatusType fxGeneralOptionStatusType = ( reply.OptionStatusType != null ) ? belriNo.FXGeneralOptionStatusType.GetOptionStatusType( (int)reply.OptionStatusType ) : null;
                    string strGeneralOptionStatusType = fxGeneralOptionStatusType != null ? RS.T( fxGeneralOptionStatusType.sDesc ) : "";
                    // Successful replies show the localized status description, and any other
                    // reply shows its own Message instead.
                    values[2] = ( reply.Reply == velveVan.WorkerConstant.SUCCESS_CODE ? strGeneralOptionStatusType : reply.Message );
                    values[3] = reply.Order;
                    values[4] = reply.ProductName;
                    values[5] = reply.InvestmentAmount;
                    values[6] = reply.SPeriodDuration;
                    values[7] = reply.NInvestID;
                    values[8] = reply.NInvestSeq;
                    // A missing expiry becomes an empty string. Otherwise the server's client date
                    // format is applied with the invariant culture, so the text does not vary with
                    // local machine settings.
                    values[9] = reply.DtOptionExpiry.HasValue ? reply.DtOptionExpiry.Value.ToString(ServerProperties.Instance.ClientDateFormat, CultureInfo.InvariantCulture) : "";
                    // Each of the last three cells stays a null decimal when either the value or
                    // its decimal-place count is missing. For example, a PayoutRate with
                    // NReturnRateDecimal 2 is passed to DecimalHelper.Round with 2 as an int.
                    values[10] = reply.PayoutRate == null || reply.NReturnRateDecimal == null ? default(decimal?) : DecimalHelper.Round( reply.PayoutRate, (int)reply.NReturnRateDecimal );
                    values[11] = reply.HiTrigger == null || reply.NDecimal == null ? default(decimal?) : DecimalHelper.Round( reply.HiTrigger, (int)reply.NDecimal );
                    values[12] = reply.LoTrigger == null || reply.NDecimal == null ? default(decimal?) : DecimalHelper.Round( reply.LoTrigger, (int)reply.NDecimal );
                    returnValue.Add( values );
                }

                return returnValue;
            }
        }

        public GridColumnAppearance[] Appearances
        {
            get
            {
                // Returns an array with one default entry per column, 13 in all, and no appearance
                // is set for any column.
                return new GridColumnAppearance[Titles.Length];
            }
        }
    }
}
