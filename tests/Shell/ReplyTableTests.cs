using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Lanvibex.MideNia.Tickets.ReplyTickets;
using Lanvibex.Tests.Engine;
using velveVan.Trade;
using Xunit;

namespace Lanvibex.Tests.Shell
{
    public class ReplyTableTests
    {
        [Fact]
        public void LimitOpenReply_FillsOneRowPerAccount_WithTheFixedTicketAndItsStatus()
        {
            // The last argument is null, so each row takes its ticket from the reply.
            var table = new FXLimitOpenReplyTicketV2(OrderSide.BUY, "EUR/USD", 1.08m, null, null, null, 1, null);
            table.AddReplies(new KeyValuePair<string, decimal>("C1", 2m), new LimitOrderReply { Ticket = 501, Result = 1, Reply = 0, Message = "Order accepted" });
            table.AddErrorReplies(new KeyValuePair<string, decimal>("C2", 1m));

            // Every title has its own appearance entry.
            Assert.Equal(table.Titles.Length, table.Appearances.Length);
            // Columns are ticket, account, size, message and status.
            Assert.Equal(new object[] { 501, "C1", 2m, "Order accepted", "Success" }, table.Values[0]);
            // An error row has ticket -1 and "N/A" as its message.
            Assert.Equal(new object[] { -1, "C2", 1m, "N/A", "Error" }, table.Values[1]);

            var fixedTicket = new FXLimitOpenReplyTicketV2(OrderSide.SELL, "EUR/USD", 1.09m, null, null, null, 1, 900);
            fixedTicket.AddErrorReplies(new KeyValuePair<string, decimal>("C3", 1m));
            // With a fixed ticket, even an error row shows 900.
            Assert.Equal(900, fixedTicket.Values[0][0]);
        }

        [Fact]
        public void MarketOpenReply_ThatSettlesPartOfTheSize_OpensTheRest_AlsoUnderACommaCulture()
        {
            // CurrentCulture belongs to the thread, which other tests may reuse, so finally puts
            // it back.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (var session = new StandInSession())
            {
                session.Login().Wait();
                try
                {
                    // de-DE uses a comma as its decimal separator. The dotted numbers in
                    // SettleExecutions must still parse, or 2000 could not be worked out.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    // 5000 asked for on EUR/USD: 3000 settle an older position, 2000 open.
                    var table = new FXMarketOpenReplyTicketV2(1, 1.08520m);
                    table.AddReplies(new[] { "C1" }, new[] { 5000m }, new[] { new MarketOrderReply { Result = 1, Reply = 1, Message = "Done", Ticket = 610, Order = 9002, OrderPrice = 1.08520m,
                        SettleExecutions = "3020937^3020297^3000.0000^08/10/17^1.15748" } });

                    List<object[]> rows = table.Values;
                    Assert.Equal(2, rows.Count);
                    Assert.Equal("Settle", rows[0][1]);
                    // The settled size stays as text from the reply, while the opened size below
                    // is a computed decimal (5000 - 3000 = 2000).
                    Assert.Equal("3000.0000", rows[0][7]);
                    // Joining a decimal to a string formats it in the current culture, so this
                    // expects "1,15748" under de-DE.
                    Assert.EndsWith(" #3020937 " + 1.15748m, (string)rows[0][8]);
                    Assert.Equal("Open", rows[1][1]);
                    Assert.Equal(9002, rows[1][5]);
                    Assert.Equal(2000m, rows[1][7]);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }

        [Fact]
        public void MarketSettleReply_ShowsTheSettlePriceInTheProductDecimals_AndAManualFillAsPending()
        {
            var table = new FXMarketSettleReplyTicketV2();
            var opened = new DateTime(2024, 3, 14);
            table.AddReplies(
                new[] { Tuple.Create("C1", (DateTime?)opened, (int?)77, (decimal?)1.08512m, (int?)5), Tuple.Create("C2", (DateTime?)opened, (int?)78, (decimal?)151.2m, (int?)3) },
                new[] { 1m, 2m },
                new[] { new MarketOrderReply { Result = 1, Reply = 1, Message = "Done", Order = 9001, SettlePrice = 1.086245m, SettleSize = 1.005m },
                        new MarketOrderReply { Result = 1, Reply = 1, Message = "Queued", Manual = true, Ticket = 42 } });

            object[] auto = table.Values[0], manual = table.Values[1];
            Assert.Equal("Success", auto[2]);
            Assert.Equal("9001", auto[4]);
            // SettlePrice 1.086245 is rounded to the product's 5 decimals (the tuple's last
            // value), with the midpoint going away from zero: 1.08625, not 1.08624.
            Assert.Equal("1.08625", auto[5]);
            // SettleSize 1.005 is shown with two decimals, likewise rounded up to 1.01.
            Assert.Equal("1.01", auto[6]);
            // Column 8 takes the tuple's third value.
            Assert.Equal(77, auto[8]);
            // A manual reply shows as Pending, with its ticket as text, no settle price, and the
            // requested size 2 as "2.00".
            Assert.Equal("Pending", manual[2]);
            Assert.Equal("42", manual[3]);
            Assert.Equal("", manual[5]);
            Assert.Equal("2.00", manual[6]);
        }
    }
}
