/*
 * Holds a named nullable string and writes it into a GMessage as the optional name and a type
 * marker. A present string is then encoded with the charset the NEncoding picks for this field's
 * tag, followed by a length prefix whose width depends on the byte count, then the bytes.
 */
using System;

#pragma warning disable 1591

namespace teldaRex.Rec
{
	public class NStringField : NField
	{
internal NStringField(string name, string value)
			: base(name, value)
		{
		}

		public string GetString(string valueIfNull)
		{
			return IsNull ? valueIfNull : (string)Value;
		}

		public string GetString()
		{
			return (string)Value;
		}

		public override GMessage WriteTo(GMessage msg, NEncoding encoding, bool includeTagName)
		{
			if (includeTagName) { WriteName(msg); }
			if (IsNull) { msg.Write((byte)33); return msg; }
			try
			{
				// The charset is looked up per tag, so the same text can yield different byte
				// counts, and so a different prefix, depending on the field.
				byte[] bytes = System.Text.Encoding.GetEncoding(encoding.GetCharsetName(false, this.Tag)).GetBytes((string)Value);

				// The prefix is sized by encoded bytes, not characters; for example, 200 bytes is
				// over 127 and no more than 32767, so marker 31 and a two-byte length are written.
				if (bytes.Length <= 127)
				{
					msg.Write((byte)30);
					msg.Write((byte)bytes.Length);
				}
				else
				{
					if (bytes.Length <= 32767)
					{
						msg.Write((byte)31);
						msg.Write((short)bytes.Length);
					}
					else
					{
						msg.Write((byte)32);
						msg.Write(bytes.Length);
					}
				}
				msg.Write(bytes, 0, bytes.Length);
			}
			catch (Exception ex)
			{
				// Any failure here, including an unknown charset name, is rethrown as
				// MessageException with only the message text.
				throw new MessageException(ex.Message);
			}
			return msg;
		}
	}
}

#pragma warning restore 1591
