/*
 * Stores a nullable short field and serialises it as an optional tag, then a type byte (6 for
 * null, 5 for a value), followed by the short only when present.
 */
namespace teldaRex.Rec
{
    public class TShortField : TField
    {
        internal TShortField(int tag, short? value) : base(tag, value)
        {
        }

        /// <summary>
        /// For example, GetShort(-1) on a null field returns -1.
        /// </summary>
        public short GetShort(short valueIfNull)
        {
            if (!IsNull)
            {
                return (short)Value;
            }
            return valueIfNull;
        }

        public short? GetShort()
        {
            return (short?)Value;
        }

        public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
        {
            if (includeTagName)
            {
                msg.Write(this.Tag);
            }
            if (IsNull)
            {
                msg.Write((byte)6);
            }
            else
            {
                msg.Write((byte)5);
                msg.Write((short)Value);
            }
            return msg;
        }


    }

}
