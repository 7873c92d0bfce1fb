using System;
using jaldaNia;

namespace teldaRex.Rec
{
	/// <summary>
	/// Represents a time-of-day field.
	/// </summary>
	public class TTimeOnlyField : TField
	{
		/// <summary>
		/// Initializes a new instance of the TimeOnlyField class.
		/// </summary>
		/// <param name="tag">Tag id</param>
		/// <param name="value">Time value, or null</param>
		internal TTimeOnlyField(int tag, DateTime? value) : base(tag, value)
		{
		}

		/// <summary>
		/// Returns the stored time, or the default value
		/// specified if the value has been set to null.
		/// </summary>
		/// <param name="valueIfNull">Default value, if a null value is stored</param>
		/// <returns>Time value</returns>
		public DateTime GetTime(DateTime valueIfNull)
		{
			if (!IsNull)
				return (DateTime)this.Value;
			else
				return valueIfNull;
		}

		/// <summary>
		/// Returns the stored time, or null
		/// if no value has been specified.
		/// </summary>
		/// <returns>Time value</returns>
		public DateTime? GetTime()
		{
			return (DateTime?)this.Value;
		}

		/// <summary>
		/// The tag comes first when requested. A value writes marker 0x0f followed by the helper's
		/// millisecond value. Null writes only marker 0x10, with no payload, so readers must not
		/// expect one.
		/// </summary>
		public override GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName)
		{
			if (includeTagName)
				msg.Write(Tag);
			if (!IsNull)
			{
				msg.Write((byte)0x0f);
				msg.Write(DateTimeHelper.MillisecondFromDateTime((DateTime)Value));
				return msg;
			}

			else
			{
				msg.Write((byte)0x10);
				return msg;
			}
		}
	}
}
