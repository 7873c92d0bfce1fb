/*
 * Gathers option order replies and presents them as header, row and appearance data for a reply
 * grid. Replies are appended one by one, either as returned or as placeholder error entries built
 * from a client code, before the properties are read. Values converts each stored reply, in
 * insertion order, into a 13-cell row whose indexes mirror the Titles order. Titles.Length also
 * sizes each row and the Appearances array. Nothing is cached: every property read recomputes from
 * the current replies list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using velveVan;
using RS = Localization.Localizer;
using jaldaNia;
using System.Globalization;
using Lanvibex.OblaNor.TelerikGrid;
 

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    public class DNTOpenV2 : IReplyTableV2
    {
        /// <summary>
        /// This is the single store behind Values. Rows follow the order of the Add calls, and
        /// entries are never removed here.
        /// </summary>
        protected List<velveVan.Trade.DNTOptionOrderReply> replies = new List<velveVan.Trade.DNTOptionOrderReply>();

        public DNTOpenV2() { }

        public void AddReplies(velveVan.Trade.DNTOptionOrderReply reply)
        {
            this.replies.Add(reply);
        }

        /// <summary>
        /// The placeholder keeps just the client code from the pair's key, plus Reply -1 and
        /// Message "N/A". Unless -1 equals the success code, its row reads Error with "N/A" as
        /// status.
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
                // The array is recreated and re-localized on every access. Cell indexes in Values
                // depend on this exact header order.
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
                // Taking the width from Titles, 13 entries, ties row size to the headers. An extra
                // header without a matching assignment yields a null cell.
                int length = Titles.Length;
                List<object[]> returnValue = new List<object[]>(replies.Count);

                for (int i = 0 ; i < replies.Count ; i++)
                {
                    velveVan.Trade.DNTOptionOrderReply reply = replies[i];
                    object[] values = new object[length];

                    values[0] = reply.ClientCode;
                    values[1] = (reply.Reply == velveVan.WorkerConstant.SUCCESS_CODE ? RS.T("Success") : RS.T("Error"));
                    // The status is looked up only when OptionStatusType is set. If it is missing,
                    // or GetOptionStatusType gives null, the status text is empty.
                    belriNo.FXGeneralOptionStatusType fxGeneralOptionStatusType = (reply.OptionStatusType != null) ? belriNo.FXGeneralOptionStatusType.GetOptionStatusType((int)reply.OptionStatusType) : null;
                    string strGeneralOptionStatusType = fxGeneralOptionStatusType != null ? RS.T(fxGeneralOptionStatusType.sDesc) : "";
                    // On success the Status cell holds the localized option status. On any other
                    // reply code it holds the reply's Message.
                    values[2] = (reply.Reply == velveVan.WorkerConstant.SUCCESS_CODE ? strGeneralOptionStatusType : reply.Message);
                    values[3] = reply.Order;
                    values[4] = reply.ProductName;
                    values[5] = reply.InvestmentAmount;
                    values[6] = reply.SPeriodDuration;
                    values[7] = reply.NInvestID;
                    values[8] = reply.NInvestSeq;
                    // An absent expiry gives an empty string. A present one is formatted with the
                    // server's client date format under the invariant culture, so local regional
                    // settings do not change it.
                    values[9] = reply.DtOptionExpiry.HasValue ? reply.DtOptionExpiry.Value.ToString(ServerProperties.Instance.ClientDateFormat, CultureInfo.InvariantCulture) : "";
                    // Null is stored when either the rate or its decimal count is missing. For
                    // example, a HiTrigger with NDecimal 4 goes to DecimalHelper.Round with 4 as
                    // the place count.
                    values[10] = reply.PayoutRate == null || reply.NReturnRateDecimal == null ? default(decimal?) : DecimalHelper.Round(reply.PayoutRate, (int)reply.NReturnRateDecimal);
                    values[11] = reply.HiTrigger == null || reply.NDecimal == null ? default(decimal?) : DecimalHelper.Round(reply.HiTrigger, (int)reply.NDecimal);
                    values[12] = reply.LoTrigger == null || reply.NDecimal == null ? default(decimal?) : DecimalHelper.Round(reply.LoTrigger, (int)reply.NDecimal);
                    returnValue.Add(values);
                }

                return returnValue;
            }
        }

        public GridColumnAppearance[] Appearances
        {
            get
            {
                // Yields 13 default entries, one per header, so no column gets its own appearance.
                return new GridColumnAppearance[Titles.Length];
            }
        }
    }
}
