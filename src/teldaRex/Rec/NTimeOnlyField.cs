/*
 * Holds a named nullable DateTime for a time-only value and writes it into a GMessage as the
 * optional name and marker 15, followed by the value converted to milliseconds. A null value
 * writes only marker 16.
 */
using System;

#pragma warning disable 1591

namespace teldaRex.Rec
{
	public class NTimeOnlyField : NField
	{
internal NTimeOnlyField(string name, DateTime? value)
			: base(name, value)
		{
		}

		public DateTime GetTime(DateTime valueIfNull)
		{
			return IsNull ? valueIfNull : (DateTime)Value;
		}

		public DateTime? GetTime()
		{
			return (DateTime?)Value;
		}

		public override GMessage WriteTo(GMessage msg, NEncoding encoding, bool includeTagName)
		{
			if (includeTagName) { WriteName(msg); }
			if (IsNull)
			{
				msg.Write((byte)16);
				return msg;
			}
			msg.Write((byte)15);
			// The value is converted by jaldaNia.DateTimeHelper.MillisecondFromDateTime, the same
			// call that NTimestampField uses.
			msg.Write(jaldaNia.DateTimeHelper.MillisecondFromDateTime((DateTime)Value));
			return msg;
		}
	}
}

#pragma warning restore 1591
