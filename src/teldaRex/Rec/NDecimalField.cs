using System;
using System.Text;
using jaldaNia;

namespace teldaRex.Rec
{
    /// <summary>
    /// A field that contains a decimal.
    /// </summary>
    public class NDecimalField : NField
    {
        /// <summary>
        /// Initialize an NDecimalField with a name and a value.
        /// </summary>
        /// <param name="name">a name.</param>
        /// <param name="value">a value.</param>
        internal NDecimalField(string name, decimal? value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Get a decimal value.
        /// </summary>
        /// <param name="valueIfNull">You can specify a value to return if there is no Value.</param>
        /// <returns>A decimal value. It returns valueIfNull if this field has no Value.</returns>
        public decimal GetBigDecimal(decimal valueIfNull)
        {
            // IsNull guards the unboxing so an empty field yields valueIfNull.
            if (IsNull == false)
            {
                return (decimal)Value;
            }
            return valueIfNull;
        }


        /// <summary>
        /// Get a decimal value.
        /// </summary>
        /// <returns>A decimal value. It returns null if this field has no Value.</returns>
        public decimal? GetBigDecimal()
        {
            return (decimal?)Value;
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
                // numeric is passed to GetCharsetName so the encoding can choose the charset used
                // for numeric text.
                var numeric = true;
                byte[] b;
                try
                {
                        // The decimal is sent as text from ToString with the invariant culture, so the
                        // decimal separator is always a dot. For example, 12.5 becomes
                        // the bytes of "12.5" in the chosen charset.
                        b = System.Text.Encoding.GetEncoding(encoding.GetCharsetName(numeric, this.Tag)).GetBytes(((decimal)Value).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // Text length picks the marker as for binary data: up to 127 bytes use
                        // 0x28 with one length byte, up to 32767 use 0x29 with two, longer uses
                        // 0x2A with four.
                        if (b.Length <= 127) // if length is less than or equal 127.
                        {
                            msg.Write((byte)0x28); //0x28= Numeric mark; write uint8 length.
                            msg.Write((byte)b.Length); // write length.
                        }
                        else if (b.Length <= 32767) // if length is less than or equal 32767.
                        {
                            msg.Write((byte)0x29); //0x29= Numeric mark; write uint16 length.
                            msg.Write((short)b.Length); // write length.
                        }
                        else
                        {
                            msg.Write((byte)0x2A); //0x2A= Numeric mark; write uint32 length.
                            msg.Write(b.Length); // write length.
                        }
                        msg.Write(b, 0, b.Length);
                }
                catch (Exception ex)
                {
                    // Any failure, such as an unknown charset name, is rethrown as a
                    // MessageException holding only the message text.
                    throw new MessageException(ex.Message);
                }
            }
            else  // Value is null.
            {
                // An empty decimal is written as a zero-length numeric value, marker 0x28 and
                // length 0.
                msg.Write((byte)0x28); // Write Numeric mark and length
                msg.Write((byte)0);
            }
            return msg;

        }
    }

}
