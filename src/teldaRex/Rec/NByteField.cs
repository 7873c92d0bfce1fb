using jaldaNia;

namespace teldaRex.Rec
{
    /// <summary>
    /// A field that contains a byte.
    /// </summary>
    public class NByteField : NField
    {
        /// <summary>
        /// Initialize an NByteField with a name and a value.
        /// </summary>
        /// <param name="name">A name.</param>
        /// <param name="value">A value.</param>
        internal NByteField(string name, byte? value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Get a byte value.
        /// </summary>
        /// <param name="valueIfNull">You can specify a value to return if there is no Value.</param>
        /// <returns>A byte value. It returns valueIfNull if this field has no Value.</returns>
        public byte GetByte(byte valueIfNull)
        {
            // The cast is reached only when a value exists; otherwise the fallback is returned.
            if (IsNull == false)
            {
                return (byte)Value;
            }
            return valueIfNull;
        }


        /// <summary>
        /// Get a byte value.
        /// </summary>
        /// <returns>A byte value. It returns null if this field has no Value.</returns>
        public byte? GetByte()
        {
            return (byte?)Value;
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
            if (includeTagName)
            {
                WriteName(msg);
            }
            // A present byte takes two bytes on the wire, marker 3 and the value; an empty one
            // takes only marker 4.
            if (IsNull == false)
            {
                msg.Write((byte)3); // write byte mark.
                msg.Write((byte)Value);
            }
            else
            {
                // No value byte follows this marker.
                msg.Write((byte)4); // write null mark.
            }
            return msg;
        }

    }


}
