/*
 * Holds a nullable decimal under an integer tag and writes it to a GMessage as text: optional tag,
 * marker byte, length, then characters in the numeric charset or this tag's override from
 * TEncoding.
 */
using jaldaNia;
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace teldaRex.Rec
{
    public class TDecimalField : TField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TDecimalField(int tag, decimal? value) : base(tag, value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal GetDecimal(decimal valueIfNull)
        {
            return !(base.IsNull) ? ((decimal) base.Value) : valueIfNull;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal? GetDecimal()
        {
            return (decimal?) base.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
        {
            if (includeTagName)
            {
                msg.Write(Tag);
            }

            if (base.IsNull)
            {
                // Null is written as marker 40 with length zero.
                msg.Write((byte) 40);
                msg.Write((byte) 0);
                return msg;
            }

            try
            {
                // Looks up the charset by name; an unknown or null name makes Encoding.GetEncoding
                // throw, which the catch turns into a MessageException carrying the same message.
                Encoding charset = Encoding.GetEncoding(encoding.GetCharsetName(true, Tag));
                // ToString uses the invariant culture, so the decimal separator is always a dot.
                byte[] buffer = charset.GetBytes(((decimal) base.Value).ToString(System.Globalization.CultureInfo.InvariantCulture));
                // For example 12.50m becomes the five bytes of "12.50" under US-ASCII, written as
                // 40, 5, then the bytes; longer text moves to marker 41 with a short length or 42
                // with an int.
                if (buffer.Length <= 0x7f)
                {
                    msg.Write((byte) 40);
                    msg.Write((byte) buffer.Length);
                }
                else if (buffer.Length <= 0x7fff)
                {
                    msg.Write((byte) 41);
                    msg.Write((short) buffer.Length);
                }
                else
                {
                    msg.Write((byte) 0x2a);
                    msg.Write(buffer.Length);
                }
                msg.Write(buffer, 0, buffer.Length);
                return msg;
            }
            catch (Exception ex)
            {
                throw new MessageException(ex.Message);
            }
        }
    }
}
