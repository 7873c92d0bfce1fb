/*
 * Defines the shared shape of a tagged, nullable message field and decodes one field from a byte
 * range. A field is laid out as an optional tag, one type byte, then a type-specific payload, and
 * null variants carry the type byte only. The public ReadFrom overloads turn a buffer or message
 * into a byte array, a start cursor and an exclusive end index, and pass them to the internal
 * reader. That reader dispatches on the type byte, builds the matching subclass and moves the
 * cursor past the field. Subclasses write the same layout through WriteTo.
 */
using System;
using System.Text;
using System.Globalization;

namespace teldaRex.Rec
{
    public abstract class TField
    {
        private int tag;
        /// <summary>
        /// Boxed payload whose runtime type depends on the subclass; null stands for a null field.
        /// </summary>
        private object value;

        #region Base Callers (pre actual R/W)
        public abstract GMessage WriteTo(GMessage msg, TEncoding encoding, bool includeTagName);

        #endregion


		#region Getters

		public int Tag
        {
            get { return tag; }
            // Setters are internal, so code outside this assembly can read a field but not change
            // it.
            internal set { tag = value; }
        }

        public Object Value
        {
            get { return value; }
            internal set { this.value = value; }
        }

        public bool IsNull
        {
            // A field is null exactly when Value holds no object; the reader builds null-type
            // fields, and zero-length tiny decimals and byte arrays, this way.
            get { return Value == null; }
        }

        #endregion

        /// <summary>
        /// Being the only constructor and internal, it limits subclasses to this assembly.
        /// </summary>
        internal TField (int tag, Object value)
        {
            this.Tag = tag;
            this.Value = value;
        }


        #region Equals, compare

        /// <summary>
        /// Two fields are equal when their tags match and their values are both null or equal by
        /// the value's own Equals; the field's class itself is not compared, only Tag and Value.
        /// </summary>
        public override bool Equals(Object obj)
        {
            // The reference check comes first, so a field always equals itself, even with a null
            // value.
            if (this == obj)
                return true;
            else if (obj is TField)
            {
                if (this.Tag == (obj as TField).Tag)
                {
                    var dObj = (obj as TField).Value;
                    if (dObj == null)
                    {
                        if (this.Value == null)
                            return true;
                        else
                            return false;
                    }
                    else
                        return this.Value != null && this.Value.Equals(dObj);
                }
                else
                    return false;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Adds the tag to the value's hash, so fields equal under Equals get equal hashes; a
            // null value adds 0, so a null field with tag 7 hashes to 7.
            return Tag + (Value == null ? 0 : Value.GetHashCode());
        }

        #endregion


        #region Read
        /// <summary>
        /// Reads one field starting at cur.Idx, bounded by the exclusive endIdx, with bytes cast to
        /// a byte array and encoding to TEncoding where needed. When inTag has a value, the bytes
        /// hold no tag and that value is used; otherwise a four-byte tag is read first. On return
        /// cur.Idx points just past the field, so repeated calls walk a run of fields.
        /// </summary>
        internal static TField ReadFrom(object bytes, Cursor cur, int endIdx, int? inTag, object encoding)
        {
            // Works on a local index and writes back to cur only once the field's end is known.
            var idx = cur.Idx;
            // An index at endIdx means no byte is left for the field, so the read is rejected up
            // front.
            if (idx >= endIdx)
                throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

            int tag = -1;

            // read tag
            if (!inTag.HasValue)
            {
                tag = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
                idx += 4;
            }
            else
                tag = inTag.Value;

            // Checked again because reading the tag moved idx, and the type byte must still lie
            // inside the range.
            if (idx >= endIdx)
                throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

            // This one type byte selects the payload layout handled below.
            var fieldType = (FieldType)(((byte[])bytes)[idx]);
            idx++;

            try
            {
                switch (fieldType)
                {
                    case FieldType.BOOLEAN:
                    {
                        // Each case with a payload repeats this check, so a type byte at the very
                        // end of the range raises a MessageException.
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var b = ((byte[])bytes)[idx];
                        cur.Idx = idx + 1;

                        // Only a byte of exactly 1 reads as true; 0 and any other value give
                        // false.
                        return new TBoolField(tag, b == 1);
                    }

                    case FieldType.BOOLEAN_NULL:
                    {
                        // Null variants carry no payload, so the cursor stops right after the type
                        // byte.
                        cur.Idx = idx;

                        return new TBoolField(tag, null);
                    }

                    case FieldType.BYTE:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var b = ((byte[])bytes)[idx];
                        cur.Idx = idx + 1;

                        return new TByteField(tag, b);
                    }

                    case FieldType.BYTE_NULL:
                    {
                        cur.Idx = idx;

                        return new TByteField(tag, null);
                    }

                    case FieldType.SHORT:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var i = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
                        cur.Idx = idx + 2;

                        return new TShortField(tag, i);

                    }

                    case FieldType.SHORT_NULL:
                    {
                        cur.Idx = idx;

                        return new TShortField(tag, null);
                    }


                    case FieldType.INT:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var i = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
                        cur.Idx = idx + 4;

                        return new TIntField(tag, i);

                    }

                    case FieldType.INT_NULL:
                    {
                        cur.Idx = idx;

                        return new TIntField(tag, null);
                    }

                    case FieldType.LONG:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var i = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
                        cur.Idx = idx + 8;

                        return new TLongField(tag, i);

                    }

                    case FieldType.LONG_NULL:
                    {
                        cur.Idx = idx;

                        return new TLongField(tag, null);
                    }

                    case FieldType.SQL_TIMESTAMP:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // Timestamp, date-only and time-only payloads are all eight-byte
                        // millisecond counts converted through the same helper; only the resulting
                        // field class differs.
                        var ms = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
                        cur.Idx = idx + 8;

                        return new TTimestampField(tag, jaldaNia.DateTimeHelper.DateTimeFromMillisecond(ms));
                    }
                    case FieldType.SQL_TIMESTAMP_NULL:
                    {
                        cur.Idx = idx;
                        return new TTimestampField(tag, null);
                    }
                    case FieldType.SQL_DATE_ONLY:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var ms = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
                        cur.Idx = idx + 8;

                        return new TDateOnlyField(tag, jaldaNia.DateTimeHelper.DateTimeFromMillisecond(ms));
                    }
                    case FieldType.SQL_DATE_ONLY_NULL:
                    {
                        cur.Idx = idx;
                        return new TDateOnlyField(tag, null);
                    }
                    case FieldType.SQL_TIME_ONLY:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var ms = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
                        cur.Idx = idx + 8;

                        return new TTimeOnlyField(tag, jaldaNia.DateTimeHelper.DateTimeFromMillisecond(ms));
                    }
                    case FieldType.SQL_TIME_ONLY_NULL:
                    {
                        cur.Idx = idx;
                        return new TTimeOnlyField(tag, null);
                    }

                    case FieldType.FLOAT:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // The four bytes are read as an int, and their bit pattern is
                        // reinterpreted as a float through BitConverter, so the stored bits are
                        // kept rather than the integer being converted numerically.
                        var i = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
                        cur.Idx = idx + 4;

                        return new TFloatField(tag, BitConverter.ToSingle(BitConverter.GetBytes(i), 0));

                    }

                    case FieldType.FLOAT_NULL:
                    {
                        cur.Idx = idx;

                        return new TFloatField(tag, null);
                    }

                    case FieldType.DOUBLE:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // Same bit reinterpretation as FLOAT, over eight bytes.
                        var i = QuickByteBuffer.ByteArrayToLong((byte[])bytes, idx);
                        cur.Idx = idx + 8;

                        return new TDoubleField(tag, BitConverter.ToDouble(BitConverter.GetBytes(i), 0));

                    }

                    case FieldType.DOUBLE_NULL:
                    {
                        cur.Idx = idx;

                        return new TDoubleField(tag, null);
                    }

                    case FieldType.TINY_STRING:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // Tiny strings use a one-byte length; a length of 0 gives an empty string
                        // rather than null, unlike tiny decimals and byte arrays, and consumes
                        // only the length byte.
                        if ((((byte[])bytes)[idx]) == 0)
                        {
                            cur.Idx = idx + 1;

                            return new TStringField(tag, "");
                        }
                        else
                        {
                            // Steps over the nonzero length byte, then requires at least one text
                            // byte inside the range.
                            idx++;
                            if (idx >= endIdx)
                                throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                            // The length is the byte just skipped; for example, length 3 at index
                            // 10 makes idx 11, calls CheckLength(11, 3, endIdx), decodes bytes 11
                            // to 13 and leaves the cursor at 14.
                            var len = (int)(((byte[])bytes)[idx - 1]);
                            CheckLength(idx, len, endIdx);
                            cur.Idx = idx + len;

                            // Text is decoded with the .NET Encoding named by the charset that the
                            // encoding object returns for this tag.
                            return new TStringField(tag, QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, len, Encoding.GetEncoding(((TEncoding)encoding).GetCharsetName(false, tag)), false));

                        }
                    }

                    case FieldType.SHORT_STRING:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // Two-byte length prefix; a negative result is rejected by CheckLength.
                        var len = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
                        idx += 2;
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        CheckLength(idx, len, endIdx);
                        cur.Idx = idx + len;

                        return new TStringField(tag, QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, len, Encoding.GetEncoding(((TEncoding)encoding).GetCharsetName(false, tag)), false));
                    }

                    case FieldType.STRING:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // Four-byte length prefix for longer strings, with the same checks as the
                        // shorter forms.
                        var length = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
                        idx += 4;
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        CheckLength(idx, length, endIdx);
                        cur.Idx = idx + length;

                        return new TStringField(tag, QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, length, Encoding.GetEncoding(((TEncoding)encoding).GetCharsetName(false, tag)), false));
                    }

                    case FieldType.STRING_NULL:
                    {
                        cur.Idx = idx;

                        return new TStringField(tag, null);
                    }

                    case FieldType.TINY_DECIMAL:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // Decimals travel as length-prefixed text; in the tiny form a length of 0
                        // means null.
                        var len = (((byte[])bytes)[idx]);
						idx++;
                        // A zero length consumes only the length byte.
                        if (len == 0)
                        {
                            cur.Idx = idx;
                            return new TDecimalField(tag, null);
                        }

                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        CheckLength(idx, len, endIdx);
                        cur.Idx = idx + len;
                        // The text is parsed with the invariant culture, so a period is the
                        // decimal separator whatever the thread culture; text that is not a number
                        // raises a FormatException, which is wrapped below.
                        return new TDecimalField(tag, Convert.ToDecimal(QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, len, Encoding.GetEncoding(((TEncoding)encoding).GetCharsetName(false, tag)), false), CultureInfo.InvariantCulture));

                    }

                    case FieldType.SHORT_DECIMAL:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var len = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
                        idx += 2;
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        CheckLength(idx, len, endIdx);
                        cur.Idx = idx + len;
                        return new TDecimalField(tag, Convert.ToDecimal(QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, len, Encoding.GetEncoding(((TEncoding)encoding).GetCharsetName(false, tag)), false), CultureInfo.InvariantCulture));

                    }

                    case FieldType.DECIMAL:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var len = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
                        idx += 4;
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        CheckLength(idx, len, endIdx);
                        cur.Idx = idx + len;
                        return new TDecimalField(tag, Convert.ToDecimal(QuickByteBuffer.ByteArrayToString((byte[])bytes, idx, len, Encoding.GetEncoding(((TEncoding)encoding).GetCharsetName(false, tag)), false), CultureInfo.InvariantCulture));

                    }

                    case FieldType.TINY_BYTE_ARRAY:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // A tiny byte array of length 0 yields a null field rather than an empty
                        // array.
                        var len = (int)(((byte[])bytes)[idx]);
						idx++;
                        if (len == 0)
                        {
                            cur.Idx = idx;

                            return new TByteArrayField(tag, null);
                        }

                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        CheckLength(idx, len, endIdx);
                        // The payload is copied into a new array, so the field does not share
                        // storage with the source bytes.
                        var b = new byte[len];
                        Array.Copy((byte[])bytes, idx, b, 0, len);
                        cur.Idx = idx + len;

                        return new TByteArrayField(tag, b);
                    }

                    case FieldType.SHORT_BYTE_ARRAY:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        // Two-byte length prefix; CheckLength rejects negative or overlong values
                        // before the array is allocated.
                        var length = QuickByteBuffer.ByteArrayToShort((byte[])bytes, idx);
                        idx += 2;
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        CheckLength(idx, length, endIdx);
                        var b = new byte[length];
                        Array.Copy((byte[])bytes, idx, b, 0, length);
                        cur.Idx = idx + length;

                        return new TByteArrayField(tag, b);
                    }

                    case FieldType.BYTE_ARRAY:
                    {
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        var len = QuickByteBuffer.ByteArrayToInt((byte[])bytes, idx);
                        idx += 4;
                        if (idx >= endIdx)
                            throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));

                        CheckLength(idx, len, endIdx);
                        var b = new byte[len];
                        Array.Copy((byte[])bytes, idx, b, 0, len);
                        cur.Idx = idx + len;

                        return new TByteArrayField(tag, b);
                    }

                    default:
                        // An unrecognised type byte ends reading, and the cursor is left where it
                        // was.
                        throw new MessageException(String.Format("Unknown field type: {0}", fieldType));

                }
            }
            catch (MessageException ex)
            {
                // Errors already raised as MessageException pass through with their type
                // unchanged.
                throw ex;
            }
            catch (Exception exx)
            {
                // Any other failure inside the switch, such as an index outside the array, an
                // unknown charset name or unparsable decimal text, becomes a MessageException
                // carrying only the original message, so callers handle one exception type.
                throw new MessageException(exx.Message);
            }
        }

        private static void CheckLength(int idx, int len, int endIdx)
        {
            // Written as len > endIdx - idx rather than idx + len > endIdx, so a huge length
            // cannot overflow the sum. For example, idx 20 and endIdx 24 allow at most 4 bytes, so
            // len 5 throws. Negative lengths from signed prefixes are rejected too.
            if (len < 0 || len > endIdx - idx)
                throw new MessageException(String.Format("Field length ({0}) at index {1} passes payload ending index: {2}", len, idx, endIdx));
        }

        #region Base Readers (post actual R/W)
        /// <summary>
        /// Reads one field from the buffer's start, with the tag taken from the bytes and the
        /// default encoding.
        /// </summary>
        public static TField ReadFrom(QuickByteBuffer buff)
        {
            return ReadFrom(buff, null, TEncoding.DefaultEncoding());
        }

        public static TField ReadFrom(QuickByteBuffer buff, int? inTag, TEncoding encoding)
        {
            // The read runs from index 0 up to the buffer's Size; the cursor is local, so the
            // caller does not learn where the field ended.
            return ReadFrom(buff.ToByteArrayShare(), new Cursor(0), buff.Size, inTag, encoding);
        }
        public static TField ReadFrom(GMessage msg)
        {
            return ReadFrom(msg, null, TEncoding.DefaultEncoding());
        }

        public static TField ReadFrom(GMessage msg, int? inTag, TEncoding encoding)
        {
            // The read is bounded by the message's payload start and size, applied as indexes into
            // the array that ToByteArray(true) returns.
            var bytes = msg.ToByteArray(true);

            var payloadStart = msg.PayloadStartIndex;
            var payloadEnd = payloadStart + msg.PayloadSize;

            return ReadFrom(bytes, new Cursor(payloadStart), payloadEnd, inTag, encoding);
        }

        #endregion
        #endregion
    }
}
