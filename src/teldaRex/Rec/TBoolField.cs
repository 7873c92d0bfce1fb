/*
 * Holds a tagged nullable Boolean and writes it as an optional tag, a type byte marking null or
 * value, and a value byte of 1 or 0.
 */
using System;

namespace teldaRex.Rec
{
    public class TBoolField : TField
    {
        internal TBoolField(int tag, Boolean? value)
            : base(tag, value)
        {

        }

        public Boolean GetBoolean(Boolean valueIfNull)
        {
            // Casts only when a value is present, so a null field returns the caller's default.
            return IsNull ? valueIfNull : (Boolean)Value;
        }

        public Boolean? GetBoolean()
        {
            return (Boolean?)Value;
        }

        public override GMessage WriteTo(GMessage msg, TEncoding encoding, Boolean includeTagName)
        {

            if (includeTagName)
                msg.Write(Tag);

            if (IsNull)
                msg.Write((byte)FieldType.BOOLEAN_NULL);
            else
            {
                msg.Write((byte)FieldType.BOOLEAN);
                msg.Write((byte)(((Boolean)Value) ? 1 : 0));
            }

            return msg;
        }
    }
}
