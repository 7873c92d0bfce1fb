/*
 * Holds a named nullable short and writes it into a GMessage as the optional name, then a one-byte
 * marker, then the two-byte value only when it is present.
 */
#pragma warning disable 1591

namespace teldaRex.Rec
{
	public class NShortField : NField
	{
internal NShortField(string name, short? value)
			: base(name, value)
		{
		}

		public short GetShort(short valueIfNull)
		{
			return IsNull ? valueIfNull : (short)Value;
		}

		public short? GetShort()
		{
			return (short?)Value;
		}

		public override GMessage WriteTo(GMessage msg, NEncoding encoding, bool includeTagName)
		{
			if (includeTagName) { WriteName(msg); }
			if (IsNull)
			{
				// A null field writes only marker 6 and no payload.
				msg.Write((byte)6);
				return msg;
			}
			msg.Write((byte)5);
			msg.Write((short)Value);
			return msg;
		}
	}
}

#pragma warning restore 1591
