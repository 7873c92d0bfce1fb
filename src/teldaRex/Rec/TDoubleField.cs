/*
 * Holds a nullable double under an integer tag and writes it to a GMessage as optional tag, marker
 * byte and, unless null, the value's raw 64 bits.
 */
using System;
using System.Runtime.CompilerServices;

namespace teldaRex.Rec
{
    public class TDoubleField : TField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TDoubleField(int tag, double? value) : base(tag, value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetDouble(double valueIfNull)
        {
            return !(base.IsNull) ? ((double) base.Value) : valueIfNull;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? GetDouble()
        {
            return (double?) base.Value;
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
                // Null is marker 20 alone, with no eight-byte payload.
                msg.Write((byte) 20);
                return msg;
            }

            msg.Write((byte) 0x13);
            // Reinterprets the IEEE 754 bits as a long instead of converting the number, so 1.5
            // goes out as 0x3FF8000000000000.
            msg.Write(BitConverter.ToInt64(BitConverter.GetBytes((double) base.Value), 0));
            return msg;
        }
    }
}
