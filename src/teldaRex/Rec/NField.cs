/*
 * Represents one named, typed value in a binary name-value message and decodes such values from
 * raw bytes. On the write side, WriteName emits the tag as a 16-bit byte count followed by its
 * UTF-8 bytes, and each subclass writes the rest through WriteTo. On the read side, the public
 * ReadFrom overloads reduce a QuickByteBuffer or GMessage to a byte array, a start Cursor and an
 * end index, then hand them to the internal ReadFrom. That method reads the tag when none is
 * supplied, then a one-byte type code, then the value, and moves the shared Cursor past every byte
 * it consumed. Most types have a _NULL variant that carries no value bytes, and decode errors
 * surface as MessageException.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Text;

using jaldaNia;


namespace teldaRex.Rec
{
	/// <summary>
	/// This class represents a single field in with-name-value message format
	/// </summary>
	public abstract class NField
	{
		private String m_TagValue;
		private Object m_Value;


		public String Tag { get { return m_TagValue; } internal set { m_TagValue = value; } }
		public Object Value { get { return m_Value; } internal set { m_Value = value; } }
		/// <summary>
		/// True both for the _NULL type codes and for tiny decimals or tiny byte arrays read with a
		/// zero length, because ReadFrom stores null in those cases.
		/// </summary>
		public Boolean IsNull { get { return Value == null; } }


		/// <summary>
		/// Takes a name and a value and constructs a new NField.
		/// If the given value is null, then the field
		/// is taken to be Null-valued.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public NField(String name, Object value)
		{
			// This limit counts UTF-16 characters, not encoded bytes, so WriteName checks the
			// UTF-8 size again; for example, 20000 three-byte characters pass here as 20000 but
			// fail there as 60000 bytes.
			if (name.Length > Int16.MaxValue) {
				throw new ArgumentException(String.Format("Tag name is too long: {0}, max size is: {1}", name.Length, Int16.MaxValue));
			}

			Tag = name;
			Value = value;
		}


		/// <summary>
		/// Two fields are equal when their tags match and their values are both null or
		/// Value.Equals accepts the other value; the concrete subclass is not compared on its own,
		/// so the outcome rests on the value's Equals.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			if (obj == this) {
				return true;
			}

			if (!(obj is NField)) {
				return false;
			}

			var oField = obj as NField;

			// String.Equals is ordinal and case-sensitive, so "Id" and "id" are different tags.
			if (Tag.Equals(oField.Tag)) {
				var val = oField.Value;
				if (Value == null && val == null) {
					return true;
				}
				// When exactly one side is null the method falls through to false.
				if (Value != null) {
					if (val != null) {
						return Value.Equals(val);
					}
				}
			}

			return false;
		}

		public override Int32 GetHashCode()
		{
			// Adds the tag and value hashes, with 0 for a null value, so fields that Equals treats
			// as equal get the same hash; an overflowing sum wraps in the default unchecked
			// context.
			return Tag.GetHashCode() + (Value == null ? 0 : Value.GetHashCode());
		}

		/// <summary>
		/// Produces the tag layout that ReadFrom expects when its tag argument is null: a short
		/// length, then that many UTF-8 bytes. For example, tag "id" gives length 2 followed by the
		/// two bytes 'i' and 'd'; the same msg is returned so calls can be chained.
		/// </summary>
		internal GMessage WriteName(GMessage msg)
		{
			// Write name
			var bName = Encoding.UTF8.GetBytes(Tag);
			if (bName.Length > Int16.MaxValue)
			{
				throw new ArgumentException(String.Format("Tag name is too long: {0}, max size is: {1}", bName.Length, Int16.MaxValue));
			}
			msg.Write((Int16)bName.Length);
			msg.Write(bName, 0, bName.Length);
			return msg;
		}

		/// <summary>
		/// Subclasses write their own encoding of the field; includeTagName is passed through to
		/// them.
		/// </summary>
		abstract public GMessage WriteTo(GMessage msg, NEncoding encoding, Boolean includeTagName);

		/// <summary>
		/// Ensures a decoded length is non-negative and fits in the bytes left before endIdx. For
		/// example, idx=10 and endIdx=15 accept lengths 0 to 5, and 6 throws; negative lengths come
		/// from short or int prefixes with the high bit set.
		/// </summary>
		private static void CheckLength(int idx, int length, int endIdx)
		{
			if (length < 0 || length > endIdx - idx) {
				throw new MessageException(String.Format("Field length ({0}) at index {1} passed payload ending index: {2}", length, idx, endIdx));
			}
		}

		/// <summary>
		/// Parameters are typed Object and cast inside: bytes must be a byte[], cur a Cursor, tag a
		/// String or null, and encoding an NEncoding. On success the Cursor sits just after the
		/// field, so a caller can decode consecutive fields by calling again with the same Cursor.
		/// </summary>
		internal static NField ReadFrom(Object bytes, Object cur, int endIdx, Object tag, Object encoding)
		{
			// Extract tag name (if not already known, i.e. null-tag read)
			int idx = ((Cursor)cur).Idx;
			if (idx >= endIdx) {
				throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
			}
			// Only a null tag means the name is on the wire; any non-null tag, including
			// String.Empty from ReadFromNoTag, skips the name and is used as the tag.
			if (tag == null) {
				short length = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
				idx += 2;
				if (idx >= endIdx) {
					throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
				}
				// Example: a tag length of 3 read at index 5 sits after the prefix at index 7,
				// covers bytes 7 to 9, and leaves idx at 10 for the type byte.
				CheckLength(idx, length, endIdx);
				tag = QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, length, Encoding.UTF8, false);
				idx += length;
			}

			// Extract field type
			if (idx >= endIdx) {
				throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
			}
			// The single byte is cast straight to FieldType; values with no matching case reach
			// the default branch below.
			FieldType type = (FieldType)((byte[])bytes)[idx];
			idx++;

			// Read field value
			// These are basically grouped in four groups:
			// null, static-length, short-tiny-prefixed-dynamic-length and
			// int-prefixed-dynamic-length

			NField result = null;

			// Casts, Decimal.Parse, Encoding.GetEncoding and array copies inside this block can
			// throw other exceptions, and the catch clauses at the end turn those into
			// MessageException.
			try
			{
				switch (type)
				{
				// boolean
					case FieldType.BOOLEAN:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						byte bVal = ((byte[])bytes)[idx];
						((Cursor)cur).Idx = idx + 1;
						// Only the byte value 1 decodes to true; every other value decodes to
						// false.
						result = new NBoolField((String)tag, bVal == (byte)1);
						break;
					// Null variants consume only the type byte, so the Cursor is left directly
					// after it.
					case FieldType.BOOLEAN_NULL:
						((Cursor)cur).Idx = idx;
						result = new NBoolField((String)tag, null);
						break;
					// byte
					case FieldType.BYTE:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						byte b = ((byte[])bytes)[idx];
						((Cursor)cur).Idx = idx + 1;
						result = new NByteField((String)tag, b);
						break;
					case FieldType.BYTE_NULL:
						((Cursor)cur).Idx = idx;
						result = new NByteField((String)tag, null);
						break;
					// short
					case FieldType.SHORT:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						// The value is two bytes wide, so the Cursor advances by 2; INT, LONG and
						// the time types below advance by their own width in the same way.
						short s = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
						((Cursor)cur).Idx = idx + 2;
						result = new NShortField((String)tag, s);
						break;
					case FieldType.SHORT_NULL:
						((Cursor)cur).Idx = idx;
						result = new NShortField((String)tag, null);
						break;
					// int
					case FieldType.INT:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						int i = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
						((Cursor)cur).Idx = idx + 4;
						result = new NIntField((String)tag, i);
						break;
					case FieldType.INT_NULL:
						((Cursor)cur).Idx = idx;
						result = new NIntField((String)tag, null);
						break;
					// long
					case FieldType.LONG:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						long l = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
						((Cursor)cur).Idx = idx + 8;
						result = new NLongField((String)tag, l);
						break;
					case FieldType.LONG_NULL:
						((Cursor)cur).Idx = idx;
						result = new NLongField((String)tag, null);
						break;
					// sql-timestamp
					case FieldType.SQL_TIMESTAMP:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						long ts = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
						((Cursor)cur).Idx = idx + 8;
						// The eight bytes are read as a long and treated as milliseconds by
						// DateTimeHelper; the date-only and time-only cases decode the same way.
						result = new NTimestampField((String)tag, DateTimeHelper.DateTimeFromMillisecond(ts));
						break;
					case FieldType.SQL_TIMESTAMP_NULL:
						((Cursor)cur).Idx = idx;
						result = new NTimestampField((String)tag, null);
						break;
					// sql-date-only
					case FieldType.SQL_DATE_ONLY:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						long date = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
						((Cursor)cur).Idx = idx + 8;
						result = new NDateOnlyField((String)tag, DateTimeHelper.DateTimeFromMillisecond(date));
						break;
					case FieldType.SQL_DATE_ONLY_NULL:
						((Cursor)cur).Idx = idx;
						result = new NDateOnlyField((String)tag, null);
						break;
					// sql-time-only
					case FieldType.SQL_TIME_ONLY:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						long time = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
						((Cursor)cur).Idx = idx + 8;
						result = new NTimeOnlyField((String)tag, DateTimeHelper.DateTimeFromMillisecond(time));
						break;
					case FieldType.SQL_TIME_ONLY_NULL:
						((Cursor)cur).Idx = idx;
						result = new NTimeOnlyField((String)tag, null);
						break;
					// float/double
					case FieldType.FLOAT:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						// The four bytes are read as an int and reinterpreted as a float through
						// BitConverter; GetBytes and ToSingle both use machine byte order, so the
						// bit pattern is kept unchanged.
						float asFloat = BitConverter.ToSingle(
							BitConverter.GetBytes(
								QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx)), 0);
						((Cursor)cur).Idx = idx + 4;
						result = new NFloatField((String)tag, asFloat);
						break;
					case FieldType.FLOAT_NULL:
						((Cursor)cur).Idx = idx;
						result = new NFloatField((String)tag, null);
						break;
					case FieldType.DOUBLE:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						// This is the same bit-for-bit reinterpretation as FLOAT, using eight
						// bytes through a long.
						double asDouble = BitConverter.ToDouble((byte[])
							BitConverter.GetBytes(
								QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx)), 0);
						((Cursor)cur).Idx = idx + 8;
						result = new NDoubleField((String)tag, asDouble);
						break;
					case FieldType.DOUBLE_NULL:
						((Cursor)cur).Idx = idx;
						result = new NDoubleField((String)tag, null);
						break;
					// tinyString, shortString and string
					case FieldType.TINY_STRING:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						// Tiny lengths are a single unsigned byte, so they range from 0 to 255.
						byte sLen = ((byte[])bytes)[idx];
						idx++;
						// A zero length gives an empty string rather than null, unlike
						// TINY_DECIMAL and TINY_BYTE_ARRAY, which treat zero as null.
						if (sLen == 0) {
							((Cursor)cur).Idx = idx;
							result = new NStringField((String)tag, String.Empty);
						} else {
							if (idx >= endIdx) {
								throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
							}
							CheckLength(idx, sLen, endIdx);
							((Cursor)cur).Idx = idx + sLen;
							// The charset is looked up per tag with the first argument false; the
							// decimal cases pass true. An unknown charset name makes
							// Encoding.GetEncoding throw, and the catch below turns that into
							// MessageException.
							result = new NStringField((String)tag, QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, sLen, Encoding.GetEncoding(((NEncoding)encoding).GetCharsetName(false, (String)tag)), false));
						}
						break;
					case FieldType.SHORT_STRING:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						// The short prefix is signed, so CheckLength rejects negative values and
						// the usable range is 0 to 32767.
						short sHortLen = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
						idx += 2;
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						CheckLength(idx, sHortLen, endIdx);
						((Cursor)cur).Idx = idx + sHortLen;
						result = new NStringField((String)tag, QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, sHortLen, Encoding.GetEncoding(((NEncoding)encoding).GetCharsetName(false, (String)tag)), false));
						break;
					case FieldType.STRING:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						// The int prefix is also signed; CheckLength bounds it by the bytes
						// actually left in the payload.
						int len = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
						idx += 4;
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						CheckLength(idx, len, endIdx);
						((Cursor)cur).Idx = idx + len;
						result = new NStringField((String)tag, QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, len, Encoding.GetEncoding(((NEncoding)encoding).GetCharsetName(false, (String)tag)), false));
						break;
					case FieldType.STRING_NULL:
						((Cursor)cur).Idx = idx;
						result = new NStringField((String)tag, null);
						break;
					// tinyDecimal, shortDecimal and decimal
					case FieldType.TINY_DECIMAL:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						byte dLen = ((byte[])bytes)[idx];
						idx++;
						// Here a zero length means a null decimal, not zero.
						if (dLen == 0) {
							((Cursor)cur).Idx = idx;
							result = new NDecimalField((String)tag, null);
						} else {
							if (idx >= endIdx) {
								throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
							}
							CheckLength(idx, dLen, endIdx);
							((Cursor)cur).Idx = idx + dLen;
							// The text is parsed with InvariantCulture, so "12.50" uses '.' as the
							// separator whatever the thread culture; text that does not parse
							// raises FormatException, which becomes MessageException.
							result = new NDecimalField((String)tag, Decimal.Parse(QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, dLen, Encoding.GetEncoding(((NEncoding)encoding).GetCharsetName(true, (String)tag)), false), CultureInfo.InvariantCulture));
						}
						break;
					case FieldType.SHORT_DECIMAL:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						short sHortDLen = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
						idx += 2;
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						CheckLength(idx, sHortDLen, endIdx);
						((Cursor)cur).Idx = idx + sHortDLen;
						result = new NDecimalField((String)tag, Decimal.Parse(QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, sHortDLen, Encoding.GetEncoding(((NEncoding)encoding).GetCharsetName(true, (String)tag)), false), CultureInfo.InvariantCulture));
						break;
					case FieldType.DECIMAL:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						int dLen2 = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
						idx += 4;
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						CheckLength(idx, dLen2, endIdx);
						((Cursor)cur).Idx = idx + dLen2;
						result = new NDecimalField((String)tag, Decimal.Parse(QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, dLen2, Encoding.GetEncoding(((NEncoding)encoding).GetCharsetName(true, (String)tag)), false), CultureInfo.InvariantCulture));
						break;
					// tinyByteArray and shortByteArray
					case FieldType.TINY_BYTE_ARRAY:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						byte bLen = ((byte[])bytes)[idx];
						idx++;
						// A zero length yields a null array rather than an empty one.
						if (bLen == 0) {
							((Cursor)cur).Idx = idx;
							result = new NByteArrayField((String)tag, null);
						} else {
							if (idx >= endIdx) {
								throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
							}
							CheckLength(idx, bLen, endIdx);
							((Cursor)cur).Idx = idx + bLen;
							// The value bytes are copied into a new array of exactly bLen bytes,
							// so the field does not reference the source array.
							byte[] bBytes = new byte[(int)bLen];
							Array.Copy((Array)bytes, idx, (Array)bBytes, 0, bLen);
							result = new NByteArrayField((String)tag, bBytes);
						}
						break;
					case FieldType.SHORT_BYTE_ARRAY:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						short sHortBLen = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
						idx += 2;
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						CheckLength(idx, sHortBLen, endIdx);
						((Cursor)cur).Idx = idx + sHortBLen;
						byte[] bBytes2 = new byte[(int)sHortBLen];
						Array.Copy((Array)bytes, idx, (Array)bBytes2, 0, sHortBLen);
						result = new NByteArrayField((String)tag, bBytes2);
						break;
					case FieldType.BYTE_ARRAY:
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						int bLen2 = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
						idx += 4;
						if (idx >= endIdx) {
							throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
						}
						CheckLength(idx, bLen2, endIdx);
						((Cursor)cur).Idx = idx + bLen2;
						((Cursor)cur).Idx = idx + bLen2;
						byte[] bBytes3 = new byte[bLen2];
						Array.Copy((Array)bytes, idx, (Array)bBytes3, 0, bLen2);
						result = new NByteArrayField((String)tag, bBytes3);
						break;
					default:
						// This MessageException passes through the first catch clause unchanged.
						throw new MessageException("Unknown field type: " + type);
				}
				return result;
			}
			catch (MessageException e)
			{
				// Simply re-throw
				throw e;
			}
			catch (Exception e)
			{
				// Only the message of the original exception is carried over into the
				// MessageException.
				throw new MessageException(e.Message);
			}
		}

		public static NField ReadFrom(QuickByteBuffer buff)
		{
			// A null tag makes the decoder read the tag from the bytes, and the default NEncoding
			// picks the charsets.
			return ReadFrom(buff, null, NEncoding.DefaultEncoding());
		}

		public static NField ReadFrom(QuickByteBuffer buff, String tag, NEncoding encoding)
		{
			// Decoding runs from index 0 to buff.Size with a Cursor created here, so the caller
			// cannot see how many bytes were consumed.
			return ReadFrom(buff.ToByteArrayShare(), new Cursor(0), buff.Size, tag, encoding);
		}

		public static NField ReadFrom(GMessage msg)
		{
			return ReadFrom(msg, null, NEncoding.DefaultEncoding());
		}

		public static NField ReadFrom(GMessage msg, String tag, NEncoding encoding)
		{
			// The payload window runs from PayloadStartIndex to start plus PayloadSize; for
			// example, start 12 and size 40 allow reads from bytes 12 to 51, with endIdx 52.
			int i = msg.PayloadStartIndex;
			int t = msg.PayloadSize + i;
			// The offsets above are applied to the array returned by ToByteArray(true).
			byte[] b = msg.ToByteArray(true);
			return ReadFrom(b, new Cursor(i), t, tag, encoding);
		}

		public static NField ReadFromNoTag(GMessage msg)
		{
			// Passing String.Empty instead of null means no tag is read from the bytes; decoding
			// starts at the type code, and the resulting field has an empty Tag.
			return ReadFrom(msg, string.Empty, NEncoding.DefaultEncoding());
		}
	}
}
