/*
 * Holds a nullable byte under an integer tag and writes it to a GMessage as an optional tag, a
 * marker byte and, when not null, the byte itself.
 */
using System.Runtime.CompilerServices;

namespace teldaRex.Rec
{
    public class TByteField : TField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TByteField(int tag, byte? value) : base(tag, value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetByte(byte valueIfNull)
        {
            return !(base.IsNull) ? ((byte) base.Value) : valueIfNull;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte? GetByte()
        {
            // Null comes back as null rather than a fallback.
            return (byte?) base.Value;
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
                // Null is marker 4 alone, so no value byte follows.
                msg.Write((byte) 4);
                return msg;
            }

            msg.Write((byte) 3);
            msg.Write((byte) base.Value);
            return msg;
        }
    }
}
