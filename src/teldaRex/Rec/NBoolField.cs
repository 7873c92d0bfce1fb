using jaldaNia;

namespace teldaRex.Rec
{
    /// <summary>
    /// A field that contains a bool.
    /// </summary>
    public class NBoolField : NField
    {
        /// <summary>
        /// Initialize an NBoolField with a name and a value.
        /// </summary>
        /// <param name="name">A name.</param>
        /// <param name="value">A value.</param>
        internal NBoolField(string name, bool? value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Get a bool value.
        /// </summary>
        /// <param name="valueIfNull">You can specify a value to return if there is no Value.</param>
        /// <returns>A bool value. It returns valueIfNull if this field has no Value.</returns>
        public bool GetBoolean(bool valueIfNull)
        {
            // IsNull is checked first because unboxing an empty Value to bool would throw; an
            // empty field yields valueIfNull instead.
            if (IsNull == false)
            {
                return (bool)Value;
            }
            return valueIfNull;
        }


        /// <summary>
        /// Get a bool value.
        /// </summary>
        /// <returns>A bool value. It returns null if this field has no Value.</returns>
        public bool? GetBoolean()
        {
            // The nullable cast passes an empty Value through as null rather than throwing.
            return (bool?)Value;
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
            // The name, when included, always precedes the type marker, so a reader sees name,
            // marker, payload in that order.
            if (includeTagName)
            {
                WriteName(msg);
            }
            if (IsNull) // write 2 if Value is null.
            {
                // Marker 2 alone stands for an empty bool; no value byte follows, so the field is
                // one byte long plus any name.
                msg.Write((byte)2);
            }
            else
            {
                // Marker 1 means a value follows as exactly one byte, 1 for true and 0 for false,
                // for two bytes in all.
                msg.Write((byte)1); // write 1 if Value exists.
                if ((bool)Value) // write 1 if Value is true.
                {
                    msg.Write((byte)1);
                }
                else  // write 0 if Value is false.
                {
                    msg.Write((byte)0);
                }
            }
            return msg;
        }

    }


}
