/*
 * Holds a named nullable DateTime for a timestamp and writes it into a GMessage as the optional
 * name and a marker. Only markers 11 and 12 set it apart from NTimeOnlyField, since both convert
 * the value the same way.
 */
using System;

#pragma warning disable 1591

namespace teldaRex.Rec
{
	public class NTimestampField : NField
	{
internal NTimestampField(string name, DateTime? value)
			: base(name, value)
		{
		}

		public DateTime GetTimestamp(DateTime valueIfNull)
		{
			return IsNull ? valueIfNull : (DateTime)Value;
		}

		public DateTime? GetTimestamp()
		{
			return (DateTime?)Value;
		}

		public override GMessage WriteTo(GMessage msg, NEncoding encoding, bool includeTagName)
		{
			if (includeTagName) { WriteName(msg); }
			if (IsNull)
			{
				// Unlike the other fields, null and non-null cases share a single return below.
				msg.Write((byte)12);
			}
			else
			{
				msg.Write((byte)11);
				// The payload is whatever the millisecond helper returns for the DateTime.
				msg.Write(jaldaNia.DateTimeHelper.MillisecondFromDateTime((DateTime)Value));
			}
			return msg;
		}
	}
}

#pragma warning restore 1591
