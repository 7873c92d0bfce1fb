/*
 * Wraps a byte array under an integer tag and writes it to a GMessage as optional tag, marker
 * byte, length and raw bytes; the marker tells how wide the length is.
 */
using System.Runtime.CompilerServices;

namespace teldaRex.Rec
{
    public class TByteArrayField : TField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TByteArrayField(int tag, byte[] value) : base(tag, (object) value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetByteArray(byte[] valueIfNull)
        {
            return !(base.IsNull) ? ((byte[]) base.Value) : valueIfNull;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetByteArray()
        {
            return (byte[]) base.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
        {
            if (includeTagName)
            {
                msg.Write(Tag);
            }

            if (IsNull)
            {
                // A null array is written as marker 50 with length zero, the same bytes an empty
                // array produces.
                msg.Write((byte) 50);
                msg.Write((byte) 0);
                return msg;
            }

            byte[] buffer = (byte[]) base.Value;
            // Lengths up to 127 fit one byte after marker 50, up to 32767 a short after 51,
            // otherwise an int after 52; a 200-byte array writes 51, 200, then the bytes.
            if (buffer.Length <= 0x7f)
            {
                msg.Write((byte) 50);
                msg.Write((byte) buffer.Length);
            }
            else if (buffer.Length <= 0x7fff)
            {
                msg.Write((byte) 51);
                msg.Write((short) buffer.Length);
            }
            else
            {
                msg.Write((byte) 52);
                msg.Write(buffer.Length);
            }
            msg.Write(buffer, 0, buffer.Length);
            return msg;
        }
    }
}
