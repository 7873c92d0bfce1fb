/*
 * Holds nullable float, int and long values under an integer tag and writes each one into a
 * GMessage. WriteTo optionally writes the tag first. It then writes a one-byte marker whose value
 * differs for null and non-null, and after that the value itself when one is present. Each getter
 * either returns the nullable value or substitutes a caller-supplied default.
 */
using System;

namespace teldaRex.Rec
{
    public class TFloatField : TField
    {
        internal TFloatField(int tag, float? value)
            : base(tag, value)
        {
        }


        public float GetFloat(float valueIfNull)
        {
            // Value holds a boxed float, so the cast unboxes it, and IsNull is checked first so
            // that a null never reaches the unboxing cast.
            return IsNull ? valueIfNull : (float)Value;
        }


        public float? GetFloat()
        {
            return (float?)Value;
        }

        public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
        {
            if (includeTagName)
                msg.Write(Tag);

            // A null value writes only the marker byte, with no payload after it.
            if (IsNull)
                msg.Write((byte)18);
            else
            {
                msg.Write((byte)17);

                // The float's IEEE bit pattern is reinterpreted as an int and written through the
                // int overload; for example, 1.0f goes out as 1065353216 (0x3F800000).
                msg.Write(BitConverter.ToInt32(BitConverter.GetBytes((float)Value), 0));
            }
            return msg;
        }



    }


    public class TIntField : TField
    {
        internal TIntField(int tag, int? value)
            : base(tag, value)
        {
        }


        public int GetInt(int valueIfNull)
        {
            return IsNull ? valueIfNull : (int)Value;
        }


        public int? GetInt()
        {
            return (int?)Value;
        }

        public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
        {
            if (includeTagName)
                msg.Write(Tag);

            if (IsNull)
                msg.Write((byte)8);
            else
            {
                // This shares the layout of the float case, with a marker byte followed by the
                // 32-bit value.
                msg.Write((byte)7);

                msg.Write((int)Value);
            }

            return msg;
        }

    }

    public class TLongField : TField
    {
        internal TLongField(int tag, long? value)
            : base(tag, value)
        {
        }


        public long GetLong(long valueIfNull)
        {
            return IsNull ? valueIfNull : (long)Value;
        }


        public long? GetLong()
        {
            return (long?)Value;
        }

        public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
        {
            if (includeTagName)
                msg.Write(Tag);

            if (IsNull)
                msg.Write((byte)10);
            else
            {
                msg.Write((byte)9);

                // The long goes through the long overload of Write, unlike the float, which is
                // sent as an int.
                msg.Write((long)Value);
            }
            return msg;
        }

    }




}
