using System;
using jaldaNia;

namespace teldaRex.Rec
{
	/// <summary>
	/// Represents a timestamp field.
	/// </summary>
	public class TTimestampField : TField
	{
		/// <summary>
		/// Initializes a new instance of the TimestampField class.
		/// </summary>
		/// <param name="tag">Tag id</param>
		/// <param name="value">Timestamp value, or null</param>
		internal TTimestampField(int tag, DateTime? value) : base(tag, value)
		{
		}

		/// <summary>
		/// Returns the stored timestamp, or the default value
		/// specified if the value has been set to null.
		/// </summary>
		/// <param name="valueIfNull">Default value, if a null value is stored</param>
		/// <returns>Timestamp value</returns>
		public DateTime GetTimestamp(DateTime valueIfNull)
		{
			if (!IsNull)
				return (DateTime)this.Value;
			else
				return valueIfNull;
		}

		/// <summary>
		/// Returns the stored timestamp, or null
		/// if no value has been specified.
		/// </summary>
		/// <returns>Timestamp value</returns>
		public DateTime? GetTimestamp()
		{
			return (DateTime?)this.Value;
		}

		/// <summary>
		/// This has the same layout as the time-of-day field but different markers. A value writes
		/// 0x0b then the helper's millisecond value. Null writes only 0x0c, so the two field types
		/// stay distinguishable on the wire.
		/// </summary>
		public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
		{
			if (includeTagName)
				msg.Write(Tag);
			if (!IsNull)
			{
				msg.Write((byte)0x0b);
				msg.Write(DateTimeHelper.MillisecondFromDateTime((DateTime)Value));
				return msg;
			}

			else
			{
				msg.Write((byte)0x0c);
				return msg;
			}
		}
	}
}
