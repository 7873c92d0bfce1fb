using System;
using System.Text;

namespace teldaRex.Rec
{
    /// <summary>
    /// Represents a variable-length string field.
    /// </summary>
    public class TStringField : TField
    {
        /// <summary>
        /// Initializes a new instance of the StringField class.
        /// </summary>
        /// <param name="tag">Tag id</param>
        /// <param name="value">String value, or null</param>
        internal TStringField(int tag, string value) : base(tag, value)
        {
        }

        /// <summary>
        /// Returns the stored string, or the default value
        /// specified if the value has been set to null.
        /// </summary>
        /// <param name="valueIfNull">Default value, if a null value is stored</param>
        /// <returns>String value</returns>
        public string GetString(string valueIfNull)
        {
            if (!IsNull)
                return (string)this.Value;
            else
                return valueIfNull;
        }

        /// <summary>
        /// Returns the stored string, or null
        /// if no value has been specified.
        /// </summary>
        /// <returns>String value</returns>
        public string GetString()
        {
            return (string)this.Value;
        }

        /// <summary>
        /// Layout is [tag if requested] marker [length] bytes. The length is the encoded byte
        /// count, and its width depends on that count.
        /// </summary>
        public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
        {
            if (includeTagName)
                msg.Write(Tag);

            if (IsNull)
            {
                msg.Write((byte)0x21);
                return msg;
            }

            try
            {
                // The charset is chosen per tag, so a multibyte charset can push a string into a
                // wider length form. An unknown charset name throws here.
                byte[] data = Encoding.GetEncoding(encoding.GetCharsetName(false, Tag)).GetBytes((string)Value);

                // Up to 127 bytes uses marker 0x1e and a one-byte length. Up to 32767 uses 0x1f
                // and a short, so 200 bytes writes 0x1f then 200. Anything longer uses 0x20 and an
                // int.
                if (data.Length > 127)
                {
                    if (data.Length > 32767) // if > 32k
                    {
                        msg.Write((byte)0x20);
                        msg.Write(data.Length);
                    }
                    else
                    {
                        msg.Write((byte)0x1f);
                        msg.Write((short)data.Length);
                    }
                }
                else
                {
                    msg.Write((byte)0x1e);
                    msg.Write((byte)data.Length);
                }

                msg.Write(data, 0, data.Length);
            }
            catch (Exception e)
            {
                // Every failure surfaces as MessageException carrying only the original message
                // text.
                throw new MessageException(e.Message);
            }

            return msg;
        }
    }
}
