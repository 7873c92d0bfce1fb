using System;
using jaldaNia;

namespace teldaRex.Rec
{
    /// <summary>
    /// A field that contains a date only value.
    /// </summary>
    public class NDateOnlyField : NField
    {
        /// <summary>
        /// Initialize an NDateOnlyField with a name and a value.
        /// </summary>
        /// <param name="name">A name.</param>
        /// <param name="value">A value.</param>
        internal NDateOnlyField(string name, DateTime? value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Get a DateTime value.
        /// </summary>
        /// <param name="valueIfNull">You can specify a value to return if there is no Value.</param>
        /// <returns>A DateTime value. It returns valueIfNull if this field has no Value.</returns>
        public DateTime GetDate(DateTime valueIfNull)
        {
            // An empty field returns valueIfNull rather than failing the unboxing cast.
            if (IsNull == false)
            {
                return ((DateTime)Value);
            }
            return valueIfNull;
        }


        /// <summary>
        /// Get a DateTime value.
        /// </summary>
        /// <returns>A DateTime value. It returns null if this field has no Value.</returns>
        public DateTime? GetDate()
        {
            return (DateTime?)Value;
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
            if (IsNull == false)
            {
                // Marker 13 is followed by the date as milliseconds from DateTimeHelper; marker 14
                // alone marks an empty date, so the two cases differ in length.
                msg.Write((byte)13); // Write Date only mark.
                // The payload is whatever MillisecondFromDateTime returns, so its width on the
                // wire follows that method's return type.
                msg.Write(jaldaNia.DateTimeHelper.MillisecondFromDateTime((DateTime)Value));
            }
            else
            {
                msg.Write((byte)14);
            }
            return msg;
        }
    }
}
