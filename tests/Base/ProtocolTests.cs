using System;
using System.Globalization;
using System.Text;
using System.Threading;
using teldaRex;
using teldaRex.Rec;
using Xunit;

namespace Lanvibex.Tests.Base
{
    public class ProtocolTests
    {
        [Fact]
        public void GMessage_PackedAndParsedBack_KeepsHeaderPayloadAndChecksCrc()
        {
            var msg = new GMessage(true, false, true, true, 64, 64, 64);
            msg.Header = 5;
            // Payload layout read back below: a 4-byte int at 0, a 2-byte short at 4, and 3 ASCII
            // bytes at 6, 9 bytes in all.
            msg.Write(0x1234).Write((short)-2).Write(Encoding.ASCII.GetBytes("abc"), 0, 3);
            msg.Pack();
            byte[] bytes = msg.ToByteArray(false);

            var parsed = new GMessage(64, 64, 64);
            // Parse returns true only once the full MessageSize bytes are present.
            Assert.True(parsed.Parse(bytes, msg.MessageSize));
            Assert.Equal(5, parsed.Header);
            byte[] payload = parsed.Payload;
            Assert.Equal(0x1234, QuickByteBuffer.ByteArrayToInt(payload, 0));
            Assert.Equal(-2, QuickByteBuffer.ByteArrayToShort(payload, 4));
            Assert.Equal("abc", QuickByteBuffer.ByteArrayToAsciiString(payload, 6, 3));

            // Too few bytes asks for more; a changed payload byte fails the CRC.
            Assert.False(new GMessage(64, 64, 64).Parse(bytes, msg.MessageSize - 1));
            // Flipping every bit of the last byte keeps the length valid, so only the CRC check
            // can reject it.
            bytes[msg.MessageSize - 1] ^= 0xff;
            Assert.Throws<MessageException>(() => new GMessage(64, 64, 64).Parse(bytes, msg.MessageSize));
        }

        [Fact]
        public void NResultSet_WrittenAndReadBack_KeepsRecordsAndTypes()
        {
            var when = new DateTime(2024, 3, 5, 6, 7, 8, DateTimeKind.Utc);
            var rs = new NResultSet();
            // The casts pick the typed nullable Add overloads. The second record's null nKey must
            // come back as null, not 0.
            rs.Add(new NRecord().Add("sName", "EUR/USD").Add("nKey", (int?)7).Add("numPrice", (decimal?)1.2345m).Add("dtTime", (DateTime?)when));
            rs.Add(new NRecord().Add("sName", "USD/JPY").Add("nKey", (int?)null).Add("numPrice", (decimal?)150.5m).Add("dtTime", (DateTime?)when));
            // The tag set is built after all records are added and before WriteTo.
            rs.CreateTagSet();
            var msg = new GMessage(true, false, true, true, 1024, 1024, 1024);
            rs.WriteTo(msg, new NEncoding());
            msg.Pack();

            var parsed = new GMessage(1024, 1024, 1024);
            Assert.True(parsed.Parse(msg.ToByteArray(false), msg.MessageSize));
            var back = NResultSet.ReadFrom(parsed, new NEncoding());

            Assert.Equal(2, back.RecordCount);
            Assert.Equal("USD/JPY", back.Records[1].GetStringValueByTag("sName"));
            Assert.Equal(7, back.Records[0].GetIntValueByTag("nKey"));
            Assert.Null(back.Records[1].GetIntValueByTag("nKey"));
            Assert.Equal(1.2345m, back.Records[0].GetDecimalValueByTag("numPrice"));
            // The read-back time is compared as a UTC instant, since its kind on return may differ
            // from the one written.
            Assert.Equal(when, back.Records[0].GetTimestampValueByTag("dtTime").Value.ToUniversalTime());
            // An unknown tag throws rather than returning a negative index.
            Assert.Throws<FieldNotFoundException>(() => back.Records[0].IndexOf("missing"));
        }

        [Fact]
        public void TResultSet_WrittenAndReadBack_KeepsIntTags()
        {
            var rs = new TResultSet();
            // Fields here are keyed by int tags. 2023 carries a double and 2024 a long.
            rs.Add(new TRecord().Add(2001, "EUR/USD").Add(2023, (double?)1.5).Add(2024, (long?)99));
            rs.Add(new TRecord().Add(2001, "GBP/USD").Add(2023, (double?)1.25).Add(2024, (long?)100));
            var msg = new GMessage(false, false, true, true, 512, 512, 512);
            rs.WriteTo(msg, new TEncoding());
            msg.Pack();

            var parsed = new GMessage(512, 512, 512);
            Assert.True(parsed.Parse(msg.ToByteArray(false), msg.MessageSize));
            var back = TResultSet.ReadFrom(parsed);

            Assert.Equal(2, back.RecordCount);
            Assert.Equal("GBP/USD", back.Records[1].GetStringValueByTag(2001));
            Assert.Equal(1.5, back.Records[0].GetDoubleValueByTag(2023));
            Assert.Equal(100L, back.Records[1].GetLongValueByTag(2024));
        }

        // A culture that writes 1,2345 for 1.2345, as many European desktops do.
        private static CultureInfo CommaCulture()
        {
            // InvariantCulture is read-only, so a clone is needed before changing separators.
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            // With a dot as the group separator, a reader that parses with the current culture can
            // take 1.2345 as 12345 instead of failing.
            culture.NumberFormat.NumberGroupSeparator = ".";
            return culture;
        }

        /// <summary>
        /// Runs the job under a culture and restores the thread's culture even if the job throws,
        /// so a failed assert does not leak the comma culture into other tests.
        /// </summary>
        private static T InCulture<T>(CultureInfo culture, Func<T> job)
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = culture;
            try { return job(); }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        private static byte[] PackN(NRecord rec)
        {
            var msg = new GMessage(true, false, true, true, 1024, 1024, 1024);
            rec.WriteTo(msg, new NEncoding());
            msg.Pack();
            return msg.ToByteArray(false);
        }

        private static decimal? ReadN(byte[] bytes)
        {
            var parsed = new GMessage(1024, 1024, 1024);
            // The array is exactly one packed message, so its length is the message size.
            Assert.True(parsed.Parse(bytes, bytes.Length));
            return NRecord.ReadFrom(parsed, new NEncoding()).GetDecimalValueByTag("numPrice");
        }

        [Fact]
        public void NDecimalField_UnderACommaCulture_TravelsWithADot()
        {
            // A price written on a comma-culture machine is read right by the other side, and a
            // price from the other side is read right on a comma-culture machine.
            byte[] written = InCulture(CommaCulture(), () => PackN(new NRecord().Add("numPrice", (decimal?)1.2345m)));
            // Written under the comma culture, read under the invariant one.
            Assert.Equal(1.2345m, InCulture(CultureInfo.InvariantCulture, () => ReadN(written)));
            byte[] sent = InCulture(CultureInfo.InvariantCulture, () => PackN(new NRecord().Add("numPrice", (decimal?)1.2345m)));
            // Written under the invariant culture, read under the comma one.
            Assert.Equal(1.2345m, InCulture(CommaCulture(), () => ReadN(sent)));
        }

        private static byte[] PackT(TRecord rec)
        {
            var rs = new TResultSet();
            rs.Add(rec);
            var msg = new GMessage(false, false, true, true, 512, 512, 512);
            rs.WriteTo(msg, new TEncoding());
            msg.Pack();
            return msg.ToByteArray(false);
        }

        private static decimal? ReadT(byte[] bytes)
        {
            var parsed = new GMessage(512, 512, 512);
            Assert.True(parsed.Parse(bytes, bytes.Length));
            return TResultSet.ReadFrom(parsed).Records[0].GetDecimalValueByTag(2023);
        }

        [Fact]
        public void TDecimalField_UnderACommaCulture_TravelsWithADot()
        {
            // Same round trip through the int-tag encoding. Tag 2023 holds a decimal here rather
            // than the double used above.
            byte[] written = InCulture(CommaCulture(), () => PackT(new TRecord().Add(2023, (decimal?)1.2345m)));
            Assert.Equal(1.2345m, InCulture(CultureInfo.InvariantCulture, () => ReadT(written)));
            byte[] sent = InCulture(CultureInfo.InvariantCulture, () => PackT(new TRecord().Add(2023, (decimal?)1.2345m)));
            Assert.Equal(1.2345m, InCulture(CommaCulture(), () => ReadT(sent)));
        }

        [Fact]
        public void QuickByteBuffer_CompressedAndDecompressed_GivesTheSameBytes()
        {
            byte[] data = Encoding.UTF8.GetBytes(new string('x', 500) + "EUR/USD 1.2345");
            var buff = new QuickByteBuffer(4);
            // The 514 bytes go in as two writes of 100 and 414, so the buffer must hold both in
            // order.
            buff.WriteByteArray(data, 0, 100);
            buff.WriteByteArray(data, 100, data.Length - 100);

            var packed = buff.Compress();
            // The 500 repeated 'x' bytes make the data compress well below its 514 bytes.
            Assert.True(packed.Size < data.Length);
            Assert.Equal(data, packed.Decompress().ToByteArray());

            // This also shows Compress left the original buffer intact. Dropping the first 500
            // bytes leaves only the 14-byte tail.
            buff.ShiftLeft(500);
            Assert.Equal("EUR/USD 1.2345", Encoding.UTF8.GetString(buff.ToByteArray()));
        }
    }
}
