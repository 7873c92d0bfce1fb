using System;
using System.Text;
using jaldaNia;

namespace teldaRex.Rec
{
    /// <summary>
    /// NDoubleField class.
    /// </summary>
    /// <remarks>
    /// This class's Write method writes its content as a 64-bit binary value.
    /// </remarks>
    public class NDoubleField : NField
    {
        /// <summary>
        /// Initialize an NDoubleField with a name and a value.
        /// </summary>
        /// <param name="name">a name.</param>
        /// <param name="value">a value.</param>
        internal NDoubleField(string name, double? value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Get a double value.
        /// </summary>
        /// <param name="valueIfNull">You can specify a value to return if there is no Value.</param>
        /// <returns>A double value. It returns valieIfNull if this field has no Value.</returns>
        public double GetDouble(double valueIfNull)
        {
            // The cast runs only when a value exists; otherwise valueIfNull is returned.
            if (IsNull == false)
            {
                return (double)Value;
            }
            return valueIfNull;
        }

        /// <summary>
        /// Get a double value.
        /// This method does not check whether thise field has a value.
        /// </summary>
        /// <returns>A double value. It returns null if this field has no Value.</returns>
        public virtual double? GetDouble()
        {
            // This method is virtual, so subclasses may change what is returned.
            return (double?)Value;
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
            if (IsNull == false)    // If not IsNull.
            {
                // Marker 0x13 is followed by exactly eight bytes; an empty value writes only 0x14.
                msg.Write((byte)0x13);  // Write 0x13(Format specifier for Float number).
                // The double's IEEE 754 bits are reinterpreted as an Int64 without any numeric
                // conversion, so NaN, infinities and negative zero survive. For example, 1.0
                // becomes 0x3FF0000000000000.
                msg.Write(BitConverter.ToInt64(BitConverter.GetBytes((double)this.Value), 0)); // Write int64 value.
            }
            else    // if Value is null.
            {
                msg.Write((byte)0x14);  // Write 0x14(Format specifier for null Float number).

            }
            return msg;
        }
    }
}
