/*
 * Holds a nullable DateTime under an integer tag and writes it to a GMessage as an optional tag, a
 * marker byte and, when not null, the value converted by DateTimeHelper.MillisecondFromDateTime.
 */
using jaldaNia;
using System;
using System.Runtime.CompilerServices;

namespace teldaRex.Rec
{
    public class TDateOnlyField : TField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TDateOnlyField(int tag, DateTime? value) : base(tag, value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetDate(DateTime valueIfNull)
        {
            // The fallback is returned only for a null field; otherwise the stored DateTime is
            // unboxed unchanged.
            return !(base.IsNull) ? ((DateTime) base.Value) : valueIfNull;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? GetDate()
        {
            return (DateTime?) base.Value;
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
                // Null is marker 14 alone, with no time value after it.
                msg.Write((byte) 14);
                return msg;
            }

            msg.Write((byte) 13);
            msg.Write(DateTimeHelper.MillisecondFromDateTime((DateTime) base.Value));
            return msg;
        }
    }
}
