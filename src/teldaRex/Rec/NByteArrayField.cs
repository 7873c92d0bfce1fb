using jaldaNia;

namespace teldaRex.Rec
{
    /// <summary>
    /// A field that contains a byte array.
    /// </summary>
    public class NByteArrayField : NField
    {
        /// <summary>
        /// Initialize an NByteArrayField with a name and a value.
        /// </summary>
        /// <param name="name">A name.</param>
        /// <param name="value">A value.</param>
        internal NByteArrayField(string name, byte[] value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Get a byte[] value.
        /// </summary>
        /// <param name="valueIfNull">You can specify a value to return if there is no Value.</param>
        /// <returns>A byte[] value. It returns valueIfNull if this field has no Value.</returns>
        public byte[] GetByteArray(byte[] valueIfNull)
        {
            // IsNull guards the cast so that an empty field returns valueIfNull.
            if (IsNull == false)
            {
                return ((byte[])Value);
            }
            return valueIfNull;
        }


        /// <summary>
        /// Get a byte[] value.
        /// </summary>
        /// <returns>A byte[] value. It returns null if this field has no Value.</returns>
        public byte[] GetByteArray()
        {
            // An empty Value comes back as null.
            return ((byte[])Value);
        }

        /// <summary>
        /// The Write method for a GMessage.
        /// </summary>
        /// <param name="msg">The GMessage this instance writes its content to.</param>
        /// <param name="encoding">An character encoding. You should specify UTF8.</param>
        /// <param name="includeTagName">A flag that indicates whether including tag names into the Write methods outputs.</param>
        /// <returns>
        /// A GMessage instance. 
        /// This instance is the same one as the GMessage instance specified as the first argument. 
        /// </returns>
        override public GMessage WriteTo(GMessage msg, NEncoding encoding, bool includeTagName)
        {
            byte[] b;
            if (includeTagName)
            {
                WriteName(msg);
            }
            if (IsNull == false)
            {
                b = (byte[])Value;
                // The length prefix width follows the array size: 100 bytes get marker 0x32 and a
                // one-byte length, 300 bytes get 0x33 and a two-byte length, 40000 bytes get 0x34
                // and a four-byte length.
                if (b.Length <= 127) // If length is less than or equals 127.
                {
                    msg.Write((byte)0x32); // 0x32= Binary mark; write uint8 length.
                    msg.Write((byte)b.Length); // write length.
                }
                else if (b.Length <= 32767) // If length is more than 127 and less than 32767+1.
                {
                    msg.Write((byte)0x33); // Binary mark; write uint16 length.
                    // The cast to short cannot overflow here because this branch only runs for
                    // lengths up to 32767.
                    msg.Write((short)b.Length); // write length.
                }
                else    //  else.
                {
                    msg.Write((byte)0x34);  // Binary mark; write uint32 length.
                    msg.Write(b.Length); // write length.
                }
                // The payload bytes follow the length prefix, written as they stand.
                msg.Write(b, 0, b.Length);
            }
            else   // if Value is null.
            {
                // An empty field is written as a zero-length binary value, so a reader gets the
                // same bytes for null and for an empty array.
                msg.Write((byte)0x32); // 0x32= Binary mark; write uint8 length.
                msg.Write((byte)0); // write 0.
            }
            return msg;
        }
    }
}
