/*
 * Checks that client models survive a pass through the message layer. The Reply helper writes a
 * payload into a GMessage, packs it and parses the bytes back, so each test decodes what a client
 * would receive. The tests push result sets, a login record with a compressed client list, a
 * compressed branch setting, a price map and a packed command through ModelHelper or the model
 * constructors. Each then checks the decoded fields.
 */
using System;
using System.Collections.Generic;
using belriNo;
using teldaRex;
using teldaRex.Rec;
using Xunit;

namespace Lanvibex.Tests.Models
{
    public class ModelTests
    {
        // A packed reply as the app server sends it, read back as the client receives it.
        private static GMessage Reply(byte header, Action<GMessage> write)
        {
            // The payload is written first, then the header is set and the message packed, so the
            // header and body both go into the bytes that are parsed back.
            var msg = new GMessage(true, false, true, true, 1024, 1024, 1024);
            write(msg);
            msg.Header = header;
            msg.Pack();
            var parsed = new GMessage(1024, 1024, 1024);
            // The parse must succeed here, so a packing fault fails at this point rather than as a
            // later null or missing field.
            Assert.True(parsed.Parse(msg.ToByteArray(false), msg.MessageSize));
            return parsed;
        }

        [Fact]
        public void ResultSetReply_DecodedByModelHelper_GivesTheModelsItsObjectNamesSelect()
        {
            var rs = new NResultSet();
            rs.Add(new NRecord().Add("sObjName", "FXClientAccount").Add("sClientCode", "C1")
                .Add("numBalance", (decimal?)1000.456m).Add("nCalcDecimal", (int?)2));
            rs.Add(new NRecord().Add("sObjName", "FXOrderOpen").Add("sClientCode", "C1").Add("nID", (long?)77L)
                .Add("nSide", (int?)1).Add("numPrice", (decimal?)1.2345m).Add("numOutstandingSize", (decimal?)2m));
            rs.Add(new NRecord().Add("sObjName", "FXLimitSettle").Add("nLimitStopID", (int?)5).Add("numStopPrice", (decimal?)1.1m));
            rs.Add(new NRecord().Add("sObjName", "Unknown"));
            // Header 2 is the reply kind that GetNResultSetResult accepts; the refusal check below
            // uses header 6.
            GMessage reply = Reply(2, m => rs.WriteTo(m, new NEncoding()));

            // Only records whose sObjName names a known model become objects, so the "Unknown"
            // record is skipped and four records give three models.
            List<object> models = ModelHelper.NResultSetToArrayList(ModelHelper.GetNResultSetResult(reply));

            Assert.Equal(3, models.Count);
            var account = Assert.IsType<FXClientAccount>(models[0]);
            Assert.Equal("C1", account.sClientCode);
            // numBalance 1000.456 with nCalcDecimal 2 comes back as 1000.46, rounded to the stated
            // number of decimals.
            Assert.Equal(1000.46m, account.GetBalance());
            var open = Assert.IsType<FXOrderOpen>(models[1]);
            Assert.Equal("FXOrderOpen", open.sObjName);
            Assert.Equal(77L, open.GetID());
            // The open side is the order's side: the record's nSide is not lost to the missing nOpenSide.
            Assert.Equal(1, open.nOpenSide);
            // The record's numPrice is read back as the open price.
            Assert.Equal(1.2345m, open.numOpenPrice);
            Assert.Equal(2m, open.GetOutstandingLot());
            // The record name "FXLimitSettle" decodes to an FXLimitOrderSettle.
            var settle = Assert.IsType<FXLimitOrderSettle>(models[2]);
            Assert.Equal(5, settle.nLimitStopID);
            Assert.Equal(1.1m, settle.numStopPrice);
            // A reply of another kind is refused.
            Assert.Throws<MessageException>(() => ModelHelper.GetNResultSetResult(Reply(6, m => new NRecord().WriteTo(m, new NEncoding()))));
        }

        [Fact]
        public void LoginRecord_WithCompressedClientList_GivesLoginUserInfoAndClients()
        {
            // The client record carries the agent password and change counter so the test can see
            // them survive compression.
            var clientRec = new NRecord().Add("sObjName", "FXClient").Add("sClientCode", "C9").Add("nBranchCode", (int?)3)
                .Add("bLite", (bool?)false).Add("sLoginID", "c9").Add("sAgentPassword", "pw").Add("nChgOrder", (long?)4L);
            // The client goes through its own writer (GetNRecord), as the server-side list helper packs it.
            var clients = ModelHelper.ClientListToNResultSet(new List<FXClient> { new FXClient(clientRec) }, false);
            // clientList holds the result set as compressed bytes, which FXLogin has to decompress
            // into FXClient objects.
            var loginRec = new NRecord().Add("sLoginID", "agent1").Add("sSessionID", "S1").Add("bAgent", (bool?)true)
                .Add("bDealer", (bool?)false).Add("nLoginStatus", (int?)12).Add("nErrorLoginType", (int?)1)
                .Add("sSystemType", "FX").Add("clientList", ModelHelper.NResultSetToCompressByte(clients));
            var rs = new NResultSet();
            rs.Add(loginRec);

            var login = new FXLogin(ModelHelper.GetNResultSetResult(Reply(2, m => rs.WriteTo(m, new NEncoding()))));
            var user = new FXUserInfo(login);

            Assert.Equal("S1", login.sSessionID);
            Assert.True(user.IsAgent());
            Assert.Equal("FX", user.sSystemType);
            // An nLoginStatus of 12 with an nErrorLoginType of 1 must yield a login status type of
            // 1.
            Assert.Equal(1, user.nLoginStatusType);
            var client = Assert.IsType<FXClient>(Assert.Single(login.clientList));
            Assert.Equal("C9", client.sClientCode);
            Assert.Equal("c9", client.sLoginID);
            // The password comes back as a char array, so it is turned into a string to compare.
            Assert.Equal("pw", new string(client.sAgentPassword));
            Assert.Equal(4L, client.nChgOrder);
        }

        [Fact]
        public void CompressedBranchSetting_GivesTradeDateAndBranchParameters()
        {
            // The trade date is sent as month/day/year text and must parse to 15 March 2024.
            var rec = new NRecord().Add("nBranchCode", (int?)3).Add("sCurrentTradeDate", "03/15/2024")
                .Add("bEnableStopLossTakeProfit", (bool?)true);
            // The parameter map adds nMultiAgent as the string "1", which IsMultiAgent must read
            // as true.
            ModelHelper.AddParamMapToNRecord(new Dictionary<string, object> { { "nMultiAgent", "1" } }, rec);

            // The record is compressed and decompressed before the branch setting reads it.
            var branch = new FXBranchSetting(ModelHelper.CompressByteToNRecord(ModelHelper.NRecordToCompressByte(rec)));

            Assert.Equal(new DateTime(2024, 3, 15), branch.ServerTradeDate);
            Assert.True(branch.IsMultiAgent());
            // The record has no realtime exchange rate entry, so the flag reads as false.
            Assert.False(branch.IsRealtimeExchangeRate());
            Assert.True(branch.IsEnableSLTP());
        }

        [Fact]
        public void PriceMap_ReadBack_KeepsEmptyElementsInPlaceAndPlainStringsWhole()
        {
            // Product 1 has no closing price today yet; the previous one stays second.
            var map = new Dictionary<object, object> { { "1", new[] { "", "1.08520" } }, { "note", "10:00+08:00" } };

            // The map is compressed and read back with string keys.
            Dictionary<string, object> back = ModelHelper.CompressByteToPriceHashMap(ModelHelper.PriceHashMapToCompressByte(map));

            // The empty first element must keep index 0 rather than being dropped, which would
            // move the previous price to the front.
            Assert.Equal(new[] { "", "1.08520" }, (string[])back["1"]);
            // A plain string that holds ':' and '+' must come back as one string, not split into
            // an array.
            Assert.Equal("10:00+08:00", back["note"]);
        }

        [Fact]
        public void Command_PackedAndReadBack_KeepsNameReturnTypeAndParameters()
        {
            // The command name and version are stored under their own tags, apart from the
            // parameters.
            var cb = new CommandBuilder("OPEN_MARKET_ORDER", CommandBuilder.VERSION_2);
            cb.Add("S1");
            cb.Add(7);
            cb.Add((decimal?)1.5m);
            cb.Add(true);
            GMessage sent = cb.GetCommand();

            var parsed = new GMessage(1024, 1024, 1024);
            Assert.True(parsed.Parse(sent.ToByteArray(false), sent.MessageSize));
            // A command goes out with header 0, unlike the header-2 replies above.
            Assert.Equal(0, parsed.Header);
            TRecord cmd = TRecord.ReadFrom(parsed);

            // Tag 100 holds the command name and tag 101 the version byte; parameters take tags 0,
            // 1, 2, … in the order they were added.
            Assert.Equal("OPEN_MARKET_ORDER", cmd.GetStringValueByTag(100));
            Assert.Equal((byte)2, cmd.GetByteValueByTag(101));
            Assert.Equal("S1", cmd.GetStringValueByTag(0));
            Assert.Equal(7, cmd.GetIntValueByTag(1));
            Assert.Equal(1.5m, cmd.GetDecimalValueByTag(2));
            Assert.Equal(true, cmd.GetBooleanValueByTag(3));
        }
    }
}
